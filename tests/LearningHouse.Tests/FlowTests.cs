// The game between screens: random mode's chain of mini-games and the social plug-in.
using System.Collections.Generic;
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

        // In random mode a won game adds a star and loads the next game. A lost game loads the
        // next one but adds no star.
        LhGameManager.SignalMiniGameOver(true);
        Host.Step();
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
        LhGameManager.SignalMiniGameOver(false);
        Host.Step();
        Assert.Equal(1, LhGameManager.m_starCount);
        // Three level loads in the log in all since the test began.
        Assert.Equal(3, Host.Log.Count(l => l.StartsWith("[level] ")));

        HashSet<int> drawn = new HashSet<int>();
        // A hundred draws yield only ids 1 to 5, and every one of them.
        for (int i = 0; i < 100; i++)
            drawn.Add(LhGameManager.getNextRandomLevel());
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, drawn.OrderBy(id => id));

        // Reloading the hub keeps the same manager and creates no second one.
        Application.LoadLevel("LearningHouse");
        Host.Step();
        Assert.Same(manager, LhGameManager.pInstance);
        Assert.Single(Host.AllObjects(), go => go.GetComponent<LhGameManager>() != null);
    }

    [Fact]
    public void SocialNetworkTakesTheAndroidShimOnlyOnAndroid()
    {
        // On a non-Android platform, Init and ShowIcon leave the plug-in uninitialised and its
        // icon hidden.
        Application.platform = RuntimePlatform.WindowsEditor;
        SocialGameNetwork.Init();
        SocialGameNetwork.ShowIcon(true);
        Assert.False(PSGNUnity.Initialized || PSGNUnity.IconShown);

        Application.platform = RuntimePlatform.Android;
        // On Android, Init initialises and starts the plug-in, and ShowIcon shows or hides its
        // icon.
        SocialGameNetwork.Init();
        SocialGameNetwork.ShowIcon(true);
        Assert.True(PSGNUnity.Initialized && PSGNUnity.Started && PSGNUnity.IconShown);
        SocialGameNetwork.ShowIcon(false);
        Assert.False(PSGNUnity.IconShown);
    }
}
