// The game between screens: random mode's chain of mini-games, the child's progress, the social plug-in, reveal data.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.lordario.psgn.unity;
using UnityEngine;
using Xunit;

public class FlowTests : EngineTest
{
    [Fact]
    public void RandomModeChainsGamesOfTheDemoCountsWonOnesAndKeepsOneManager()
    {
        LoadActivities();
        LhGameManager manager = LhGameManager.pInstance;
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);

        LhGameManager.SignalMiniGameOver(true);
        Host.Step();
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
        LhGameManager.SignalMiniGameOver(false);
        Host.Step();
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.Equal(3, Host.Log.Count(l => l.StartsWith("[level] ")));

        HashSet<int> drawn = new HashSet<int>();
        for (int i = 0; i < 100; i++)
            drawn.Add(LhGameManager.getNextRandomLevel());
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, drawn.OrderBy(id => id));

        Application.LoadLevel("LearningHouse");
        Host.Step();
        Assert.Same(manager, LhGameManager.pInstance);
        Assert.Single(Host.AllObjects(), go => go.GetComponent<LhGameManager>() != null);
    }

    [Fact]
    public void ProgressIsKeptAcrossAReloadOfPlayerPrefs()
    {
        Assert.False(MasteryData.pIsReady || ProductData.pIsReady || PresentData.pIsReady);
        MasteryData.Init();
        ProductData.Init();
        PresentData.Init();
        Assert.True(MasteryData.pIsReady && ProductData.pIsReady && PresentData.pIsReady);

        MasteryData.AddLesson(3, 2);
        ProductData.AddTutorial("A3L2");
        PresentData.pInstance.Index += 4;
        PresentData.Save();
        SceneData.AddGoldStar("Dots");
        Assert.Equal(2, SceneData.AddGoldStar("Dots"));
        string file = Path.GetTempFileName();
        PlayerPrefs.SaveFile(file);
        PlayerPrefs.DeleteAll();
        Assert.False(MasteryData.IsMastered(3, 2));

        PlayerPrefs.LoadFile(file);
        File.Delete(file);
        PresentData.Init();
        Assert.True(MasteryData.IsMastered(3, 2));
        Assert.False(MasteryData.IsMastered(2, 3));
        Assert.True(ProductData.TutorialComplete("A3L2"));
        Assert.False(ProductData.TutorialComplete("LearningHouse"));
        Assert.Equal(4, PresentData.pInstance.Index);
        Assert.Equal(2, SceneData.GetGoldStars("Dots"));
    }

    [Fact]
    public void SocialNetworkTakesTheAndroidShimOnlyOnAndroid()
    {
        Application.platform = RuntimePlatform.WindowsEditor;
        SocialGameNetwork.Init();
        SocialGameNetwork.ShowIcon(true);
        Assert.False(PSGNUnity.Initialized || PSGNUnity.IconShown);

        Application.platform = RuntimePlatform.Android;
        SocialGameNetwork.Init();
        SocialGameNetwork.ShowIcon(true);
        Assert.True(PSGNUnity.Initialized && PSGNUnity.Started && PSGNUnity.IconShown);
        SocialGameNetwork.ShowIcon(false);
        Assert.False(PSGNUnity.IconShown);
    }

    [Fact]
    public void RevealDataIsStoredAndReadBack()
    {
        List<string> heard = new List<string>();
        WsServiceEventHandler handler = (type, ev, progress, data, user) => heard.Add(ev + ":" + (data == null ? "none" : ((RevealData)data).Index.ToString()));
        WsWebService.GetRevealData(handler, null);
        WsWebService.SetRevealData(new RevealData { Index = 3 }, null, null);
        WsWebService.GetRevealData(handler, null);
        Assert.Equal(new[] { "COMPLETE:none", "COMPLETE:3" }, heard);
    }
}
