/*
 * Receives the events TouchManager sends to each listener in priority order, one method per kind
 * of touch, tap, drag, zoom, rotate, gesture or flick.
 */
using UnityEngine;

public interface ITouchCallback
{
    void OnTouch();
    void OnTap(int inFingers, Vector2 inPosition);
    void OnFingerUp(int inFingerID, Vector2 inPosition);
    void OnFingerDown(int inFingerID, Vector2 inPosition);
    void OnZoom(bool inZoomIn, float inDistance);
    void OnRotate(bool inRight);
    void OnDragStart(Vector2 inPosition, int inFinger);
    /// <summary>
    /// Both the new and the previous pointer positions come in, so the move is their difference.
    /// </summary>
    void OnDrag(Vector2 inNewPosition, Vector2 inOldPosition, int inFinger);
    void OnDragEnd(Vector2 inPosition, int inFinger);
    void OnGesture(string inGesture);
    void OnFlick(int inFinger, Vector2 inPosition, Vector2 inDelta, int inDirection, int inMagnitude);
}
