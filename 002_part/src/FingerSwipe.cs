/*
 * Records the pointer position when the mouse button is pressed and compares it on release; a
 * swipe needs at least _MinDistance pixels of horizontal travel, and more horizontal than vertical
 * travel.
 */
using UnityEngine;

// A horizontal swipe of the pointer sends "OnSwipeLeft" or "OnSwipeRight" to _MessageObj.
public class FingerSwipe : MonoBehaviour
{
    public GameObject _MessageObj;
    public float _MinDistance = 50.0f;

    private Vector2 mStart;

    private void Update()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            mStart = pos;
        }
        else if (Input.GetMouseButtonUp(0) && _MessageObj != null)
        {
            Vector2 delta = pos - mStart;
            if (Mathf.Abs(delta.x) >= _MinDistance && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                // Negative x travel, toward the screen's left, sends OnSwipeLeft, and a missing
                // receiver is ignored.
                _MessageObj.SendMessage(delta.x < 0 ? "OnSwipeLeft" : "OnSwipeRight", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
