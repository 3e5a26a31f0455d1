/*
 * Pairs a sound event type with the clip that the event is about.
 */
using UnityEngine;

public class SnEvent
{
    public SnEventType mType;
    public AudioClip mClip;

    public SnEvent(SnEventType inType, AudioClip inClip)
    {
        mType = inType;
        mClip = inClip;
    }
}
