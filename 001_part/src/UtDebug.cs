/*
 * Thin wrappers over Unity's Debug logging; Assert only logs an error when its condition is false
 * and never throws or stops execution.
 */
using UnityEngine;

public class UtDebug
{
    public static void Log(string inMessage)
    {
        Debug.Log(inMessage);
    }

    public static void LogWarning(string inMessage)
    {
        Debug.LogWarning(inMessage);
    }

    public static void LogError(string inMessage)
    {
        Debug.LogError(inMessage);
    }

    public static void Assert(bool inCondition, string inMessage)
    {
        if (!inCondition)
        {
            Debug.LogError("Assert failed: " + inMessage);
        }
    }
}
