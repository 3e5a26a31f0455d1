using UnityEngine;

// The tutorials the child has been through, kept in PlayerPrefs.
public class ProductData
{
    public static bool pIsReady { get; private set; }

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
        return PlayerPrefs.GetInt("TUTORIAL_" + inKey) == 1;
    }
}
