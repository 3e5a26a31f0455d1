// The table of levels: each level's set-up in code, as the scene would hold it.
using UnityEngine;

public static class Levels
{
    public const string First = "LearningHouse";

    public static void RegisterAll()
    {
        Host.RegisterLevel("BuBug", BuLevel.SetUpBug);
    }
}
