using UnityEngine;

// An object that takes clicks (through its collider) only while _Active.
public class ObClickable : MonoBehaviour
{
    public bool _Active = true;

    private void Update()
    {
        collider.enabled = _Active;
    }
}
