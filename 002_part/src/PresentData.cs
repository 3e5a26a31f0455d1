using UnityEngine;

// The child's present (star) count, kept in PlayerPrefs.
public class PresentData
{
    public static bool pIsReady { get; private set; }
    public static PresentData pInstance { get; private set; }

    public int Index;

    public static void Init()
    {
        pInstance = new PresentData();
        pInstance.Index = PlayerPrefs.GetInt("PRESENTS");
        pIsReady = true;
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("PRESENTS", pInstance.Index);
    }
}
