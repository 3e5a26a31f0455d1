/*
 * Keeps the present count in one instance that Init loads from PlayerPrefs; callers change Index,
 * then call Save to write it back.
 */
using UnityEngine;

// The child's present (star) count, kept in PlayerPrefs.
public class PresentData
{
    private static bool mIsReady;
    private static PresentData mInstance;

    public static bool pIsReady
    {
        get { return mIsReady; }
        private set { mIsReady = value; }
    }
    public static PresentData pInstance
    {
        get { return mInstance; }
        private set { mInstance = value; }
    }

    public int Index;

    public static void Init()
    {
        // Save and pInstance need Init first, because pInstance stays null until then.
        pInstance = new PresentData();
        // A missing key reads as 0, so the count starts at zero.
        pInstance.Index = PlayerPrefs.GetInt("PRESENTS");
        pIsReady = true;
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("PRESENTS", pInstance.Index);
    }
}
