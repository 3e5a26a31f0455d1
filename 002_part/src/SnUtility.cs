/*
 * Two clips match only when both are non-null and equal.
 */
using UnityEngine;

public class SnUtility
{
    public static bool SafeClipCompare(AudioClip inA, AudioClip inB)
    {
        return inA != null && inB != null && inA == inB;
    }
}
