using System.Collections.Generic;
using UnityEngine;

// Turns the pointer (one finger) into touch events for its listeners, in priority order: touch and finger down on
// a press; drag start, drag and drag end while it moves held; on release finger up, then a tap if it barely moved
// or a flick if it moved fast, with its direction 1 (up) to 8 clockwise and its speed in tens of pixels a second.
// A level that uses touch holds one, made before its interfaces so that a frame's touch comes first.
public class TouchManager : MonoBehaviour
{
    private const float TAP_DISTANCE = 10.0f;
    private const float FLICK_SPEED = 500.0f;
    private const float FLICK_WINDOW = 0.1f;

    private static List<KeyValuePair<int, ITouchCallback>> mListeners = new List<KeyValuePair<int, ITouchCallback>>();

    private Vector2 mStart;
    private Vector2 mLast;
    private bool mDragging;
    private List<KeyValuePair<float, Vector2>> mTrail = new List<KeyValuePair<float, Vector2>>();

    public static void AddListener(ITouchCallback inListener, int inPriority)
    {
        int index = 0;
        while (index < mListeners.Count && mListeners[index].Key <= inPriority)
        {
            index++;
        }
        mListeners.Insert(index, new KeyValuePair<int, ITouchCallback>(inPriority, inListener));
    }

    // The listeners still alive, in priority order.
    private static List<ITouchCallback> Listeners()
    {
        List<ITouchCallback> listeners = new List<ITouchCallback>();
        int index = 0;
        while (index < mListeners.Count)
        {
            ITouchCallback listener = mListeners[index].Value;
            if (listener is Object && (Object)listener == null)
            {
                mListeners.RemoveAt(index);
            }
            else
            {
                listeners.Add(listener);
                index++;
            }
        }
        return listeners;
    }

    private void Update()
    {
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            mStart = mLast = pos;
            mDragging = false;
            mTrail.Clear();
            foreach (ITouchCallback l in Listeners())
            {
                l.OnTouch();
                l.OnFingerDown(0, pos);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (!mDragging && Vector2.Distance(pos, mStart) >= TAP_DISTANCE)
            {
                mDragging = true;
                foreach (ITouchCallback l in Listeners())
                {
                    l.OnDragStart(mStart, 0);
                }
            }
            if (mDragging && pos != mLast)
            {
                foreach (ITouchCallback l in Listeners())
                {
                    l.OnDrag(pos, mLast, 0);
                }
            }
            mLast = pos;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Released(pos);
        }
        mTrail.Add(new KeyValuePair<float, Vector2>(Time.time, pos));
        int index = 0;
        while (index < mTrail.Count)
        {
            if (mTrail[index].Key < Time.time - FLICK_WINDOW)
            {
                mTrail.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }
    }

    private void Released(Vector2 inPos)
    {
        Vector2 delta = inPos - mTrail[0].Value;
        float speed = delta.magnitude / FLICK_WINDOW;
        foreach (ITouchCallback l in Listeners())
        {
            l.OnFingerUp(0, inPos);
            if (mDragging)
            {
                l.OnDragEnd(inPos, 0);
            }
            if (Vector2.Distance(inPos, mStart) < TAP_DISTANCE)
            {
                l.OnTap(1, inPos);
            }
            else if (speed >= FLICK_SPEED)
            {
                int direction = 1 + Mathf.RoundToInt(Mathf.Repeat(Mathf.Atan2(delta.x, delta.y) * Mathf.Rad2Deg, 360.0f) / 45.0f) % 8;
                l.OnFlick(0, inPos, delta, direction, (int)(speed / 100.0f));
            }
        }
        mDragging = false;
    }
}
