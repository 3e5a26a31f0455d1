using UnityEngine;

// Gold stars per module, kept in PlayerPrefs, which are read at once.
public class SceneData
{
    public static bool pIsReady
    {
        get { return true; }
    }

    public static int GetGoldStars(string inModule)
    {
        return PlayerPrefs.GetInt("GOLD_STARS_" + inModule);
    }

    public static int AddGoldStar(string inModule)
    {
        int stars = GetGoldStars(inModule) + 1;
        PlayerPrefs.SetInt("GOLD_STARS_" + inModule, stars);
        return stars;
    }
}
