/*
 * Marks finished tutorials as PlayerPrefs flags named TUTORIAL_ plus the key; Init only sets
 * pIsReady.
 */
using UnityEngine;

// The tutorials the child has been through, kept in PlayerPrefs.
public class ProductData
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

    public static void AddTutorial(string inKey)
    {
        PlayerPrefs.SetInt("TUTORIAL_" + inKey, 1);
    }

    public static bool TutorialComplete(string inKey)
    {
        // A tutorial whose key was never set reads 0, so it counts as not complete.
        return PlayerPrefs.GetInt("TUTORIAL_" + inKey) == 1;
    }
}
