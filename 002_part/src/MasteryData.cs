/*
 * Records mastered lessons as PlayerPrefs flags keyed by activity and lesson; Init only sets
 * pIsReady.
 */
using UnityEngine;

// The lessons the child has mastered, kept in PlayerPrefs.
public class MasteryData
{
    private static bool mIsReady;

    public static bool pIsReady
    {
        get { return mIsReady; }
        private set { mIsReady = value; }
    }

    public static void Init()
    {
        pIsReady = true;
    }

    public static void AddLesson(int inActivityID, int inLessonID)
    {
        PlayerPrefs.SetInt(Key(inActivityID, inLessonID), 1);
    }

    public static bool IsMastered(int inActivityID, int inLessonID)
    {
        // A key that was never set reads as 0, so the lesson counts as not mastered.
        return PlayerPrefs.GetInt(Key(inActivityID, inLessonID)) == 1;
    }

    private static string Key(int inActivityID, int inLessonID)
    {
        // Example: activity 3, lesson 12 gives the key MASTERED_A3L12.
        return "MASTERED_A" + inActivityID + "L" + inLessonID;
    }
}
