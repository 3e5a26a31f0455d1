// The table of levels: each level's set-up in code, as the scene would hold it.
using UnityEngine;

public static class Levels
{
    /// <summary>
    /// The hub level's name, which is registered first below.
    /// </summary>
    public const string First = "LearningHouse";

    /// <summary>
    /// Maps sixteen level names to their set-up methods; the three Cn levels and the three Pn
    /// levels share CnLevel and PnLevel, each level with its own method.
    /// </summary>
    public static void RegisterAll()
    {
        Host.RegisterLevel(First, HubLevel.SetUp);
        // These names match the type names that CnLevel's SetUp uses to build clip names, such as
        // CnDucky.
        Host.RegisterLevel("CnDucky", CnLevel.SetUpDucky);
        Host.RegisterLevel("CnKite", CnLevel.SetUpKite);
        Host.RegisterLevel("CnLadyBug", CnLevel.SetUpLadyBug);
        Host.RegisterLevel("DtDots", DtLevel.SetUpDots);
        Host.RegisterLevel("CrCrates", CrLevel.SetUpCrates);
        Host.RegisterLevel("BuBug", BuLevel.SetUpBug);
        Host.RegisterLevel("SbSoundbox", SbLevel.SetUpSoundbox);
        Host.RegisterLevel("JgJigsaw", JgLevel.SetUpJigsaw);
        Host.RegisterLevel("LbLunchbox", LbLevel.SetUpLunchbox);
        Host.RegisterLevel("SqChest", SqLevel.SetUpChest);
        Host.RegisterLevel("PtToy", PtLevel.SetUpToy);
        Host.RegisterLevel("SrStoryRetell", SrLevel.SetUpStoryRetell);
        Host.RegisterLevel("PnBunny", PnLevel.SetUpBunny);
        Host.RegisterLevel("PnCow", PnLevel.SetUpCow);
        Host.RegisterLevel("PnMonkey", PnLevel.SetUpMonkey);
    }
}
