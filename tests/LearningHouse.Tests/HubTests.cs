// The hub level as a child meets it, through the player's level set-up and commands.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HubTests : EngineTest
{
    private Commands mPlayer = new Commands(TextWriter.Null);

    private static LhLessonMenu LessonMenu { get { return GameObject.Find("PfLearningHouse").GetComponent<LhLessonMenu>(); } }

    private static T Ui<T>(string inObject) where T : UiInterface
    {
        return GameObject.Find(inObject).GetComponent<T>();
    }

    private void Start()
    {
        Levels.RegisterAll();
        Application.LoadLevel(Levels.First);
        Assert.True(RunUntil(() => LessonMenu.CanAcessMenuItems));
    }

    private void Run(params string[] inCommands)
    {
        foreach (string c in inCommands)
            mPlayer.Run(c);
    }

    private static bool Heard(string inClip)
    {
        return Host.Log.Contains("[sound] " + inClip);
    }

    private void ToTheHats()
    {
        Start();
        PlayerPrefs.SetInt("INTRO_PLAYED", 1);
        Run("click Splash", "wait 2", "click NormalMode", "wait 4");
    }

    [Fact]
    public void TitleLeadsToTheMainMenuWithWelcomeThenWelcomeBackOnTheNextRun()
    {
        Start();
        Assert.True(RunUntil(() => Ui<UiTitle>("PfUiTitle").FindItem("TxtStart").IsVisible(), 1f));
        Run("click Splash");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
        Assert.True(Heard("VoLhWelcome"));

        NewRun();
        Start();
        Run("click Splash");
        Assert.True(Heard("VoLhWelcomeBack"));
    }

    [Fact]
    public void NormalModeRunsTheTutorialOnceAndSpaceSkipsIt()
    {
        Start();
        Run("click Splash", "wait 2", "click NormalMode");
        Assert.True(Heard("VoLhLongIntro1"));
        Run("key Space");
        Assert.True(Heard("VoLhLongIntro2"));
        Assert.Equal(1, PlayerPrefs.GetInt("INTRO_PLAYED"));
    }

    [Fact]
    public void TheWelcomePlaysOutAndTheTutorialRunsToItsEndAndIsSaved()
    {
        Start();
        Run("wait 1", "click Splash");
        Assert.False(Heard("VoLhTutorialButton"));
        Run("wait 2", "click NormalMode");
        Assert.True(RunUntil(() => ProductData.TutorialComplete("LearningHouse"), 30f));
        Assert.True(Heard("VoLhLongIntro3") && Heard("VoLhLongIntro4") && Heard("VoLhShortIntro"));
    }

    [Fact]
    public void OneEscapeOnTheHatsIsOneStepAndTheExitPromptsXGivesTheSoundBack()
    {
        ToTheHats();
        Run("key Escape");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
        UiUpSellMenu prompt = Ui<UiUpSellMenu>("PfUiUpSellMenu");
        Assert.False(prompt._Visible);
        Run("key Escape");
        Assert.True(prompt._Visible);
        Run("click BtnDbClose");
        Assert.False(prompt._Visible);
        int from = Host.Log.Count;
        Run("click NormalMode", "wait 3");
        List<string> sounds = Host.Log.GetRange(from, Host.Log.Count - from).FindAll(l => l.StartsWith("[sound]"));
        Assert.NotEmpty(sounds);
        Assert.DoesNotContain(sounds, l => l.EndsWith("(muted)"));
    }

    [Fact]
    public void HatsFollowADragRightAndSpinOnAFlick()
    {
        ToTheHats();
        Transform hat = GameObject.Find("Hat06").transform;
        Vector3 from = Camera.main.WorldToScreenPoint(hat.position);
        Vector3 to = Camera.main.WorldToScreenPoint(GameObject.Find("Hat03").transform.position);
        for (int i = 0; i <= 10; i++)
        {
            Host.SetMouse(Vector3.Lerp(from, to, i / 10f), i > 0);
            Host.Step();
        }
        float released = hat.position.x;
        Assert.InRange(released, 3f, 4.6f);
        Host.SetMouse(to, false);
        Host.Run(0.1f);
        Assert.True(hat.position.x > released);
    }

    [Fact]
    public void ATappedHatSpeaksShowsItsBoardAndCardsThenACardLoadsItsGame()
    {
        ToTheHats();
        Run("click Hat04", "wait 3");
        Assert.True(Heard("VoSbSoundbox"));
        Assert.Equal("IcoSbSoundbox", GameObject.Find("PfLhBoard").renderer.materials[0].mainTexture.name);
        Assert.Equal("IcoLesSbSoundbox1", GameObject.Find("PfLhCard01").renderer.materials[1].mainTexture.name);

        Run("click PfLhCard01", "wait 0.2");
        Assert.Equal("SbSoundbox", Application.loadedLevelName);
        Assert.Equal("TbSbContent.xml", CmLessonData.pContentFile);
        Assert.True(CmLessonData.pSetByLessonMenu);
    }

    [Fact]
    public void ACardOfALockedHatDoesNothing()
    {
        Host.RegisterLevel("PnCow", () => new GameObject("CowGame"));
        ToTheHats();
        Run("click Hat06", "wait 3", "click PfLhCard01", "wait 0.2");
        Assert.True(Heard("VoPnCow"));
        Assert.Equal("LearningHouse", Application.loadedLevelName);
        Assert.Equal("IcoPnCowLocked", GameObject.Find("Hat06").renderer.materials[0].mainTexture.name);
    }

    [Fact]
    public void AMasteredLessonBringsAPresentTheDecorFlightAndAStar()
    {
        ToTheHats();
        Host.RegisterLevel("SbSoundbox", () =>
        {
            CmLessonData.pCurMastered = true;
            RsResourceManager.LoadLevel("LearningHouse");
        });
        Run("click Hat04", "wait 3", "click PfLhCard01");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse" && Ui<UiCodeDB>("PfUiCodeDB")._Visible, 20f));
        Assert.True(Heard("VoLhMastered"));
        Assert.True(Heard("SfxLhPresent"));
        Assert.NotNull(GameObject.Find("decorSparkle"));
        Assert.Equal("1", Ui<UiLearningHouse>("PfLearningHouseUi").FindItem("TxtCount").GetText());
        Assert.True(MasteryData.IsMastered(5, 1));
        Assert.Equal("LhCardMastered", GameObject.Find("PfLhCard01").renderer.materials[0].mainTexture.name);
    }

    [Fact]
    public void RandomModePlaysADemoGameAndBackBringsHomeOnlyTheStarsOfItsOwnSession()
    {
        Start();
        Run("click Splash", "wait 2", "click RandomMode", "wait 0.2");
        Assert.Contains(Application.loadedLevelName, new[] { "CnDucky", "CnKite", "CnLadyBug", "LbLunchbox", "SbSoundbox" });
        LhGameManager.SignalMiniGameOver(true);
        Host.Run(0.2f);
        RsResourceManager.LoadLevel("LearningHouse");
        Assert.True(RunUntil(() => LessonMenu.CanAcessMenuItems));
        Assert.Equal(1, PresentData.pInstance.Index);
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
        Assert.False(Ui<UiTitle>("PfUiTitle").enabled);
        Assert.True(RunUntil(() => Ui<UiLearningHouse>("PfLearningHouseUi").FindItem("TxtCount").GetText() == "1", 20f));

        Run("click OKBtn", "click RandomMode", "wait 0.2");
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
        RsResourceManager.LoadLevel("LearningHouse");
        Assert.True(RunUntil(() => LessonMenu.CanAcessMenuItems));
        Assert.Equal(1, PresentData.pInstance.Index);
        Assert.Equal(1, EngineTest.Heard("VoLhMastered"));
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksToExitAndQuitQuits()
    {
        Start();
        Run("click Splash", "wait 2", "key Escape");
        Assert.Equal("QUIT", Ui<UiUpSellMenu>("PfUiUpSellMenu").FindItem("BtnMaybeLater").FindChildItemAt(0).GetText());
        Run("click BtnMaybeLater", "wait 1");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void FullVersionUpSellOpensTheStore()
    {
        Start();
        Run("click Splash", "wait 2", "click BtnFullVersion", "click BtnBuyNow");
        Assert.Contains("[app] OpenURL " + LhGameManager._AndroidFullVersionLink, Host.Log);
    }

    [Fact]
    public void NewsListsTheMessagesAndOpensOne()
    {
        Start();
        Run("click Splash", "wait 2", "click News", "wait 0.5");
        UiNotificationNews news = Ui<UiNotificationNews>("PfUiNotificationNews");
        UiNotificationScroll scroll = news.GetComponent<UiNotificationScroll>();
        Assert.Equal(2, scroll.GetNumItems());
        Assert.Equal("NewsIcon1", scroll.FindItemAt(0).FindChildItem("IconMessage").GetTexture().name);
        Assert.Equal("NewsIcon2", scroll.FindItemAt(1).FindChildItem("IconMessage").GetTexture().name);
        Run("click news_1");
        Assert.Equal(ArrayOfMarketingMessage.pMarketingMessageData.MarketingMessages[1].MessageText,
            Ui<UiNotificationDescription>("PfUiNotificationDescription(Clone)").FindItem("TxtDescription").GetText());
        Run("click BtnClose");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
    }

    [Fact]
    public void ToolbarBackReturnsToTheMenuAndTutorialReplaysIt()
    {
        ToTheHats();
        Run("wait 3", "click BtnTutorial");
        Assert.True(Heard("VoLhLongIntro1"));
        Run("wait 8", "click XsBtnBack");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
    }

    [Fact]
    public void MoreGamesOfflineShowsTheNoConnectionScreenUntilOk()
    {
        Start();
        Run("click Splash", "wait 2", "click BtnLhMoreGames");
        UiConnectionError error = Ui<UiConnectionError>("PfUiConnectionError");
        Assert.True(error._Visible);
        Run("click BtnOk");
        Assert.False(error._Visible);
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
    }

    [Fact]
    public void TheObjectStatsOverlayCountsTheTexturesAndClipsTheLevelHolds()
    {
        Start();
        Run("key 1");
        string overlay = string.Join("\n", GUI.Drawn);
        Assert.True(int.Parse(Regex.Match(overlay, @"Textures (\d+)").Groups[1].Value) >= 15);
        Assert.True(int.Parse(Regex.Match(overlay, @"AudioClips (\d+)").Groups[1].Value) >= 15);
    }

    [Fact]
    public void OnlyTheDemoWindowsHatsAndTheFreeDeviceAndBoughtPacksAreAvailable()
    {
        Start();
        LhLessonMenu lm = LessonMenu;
        MethodInfo isAvailable = typeof(LhLessonMenu).GetMethod("IsAvailable", BindingFlags.Instance | BindingFlags.NonPublic);
        System.Func<int, bool> available = pack => (bool)isAvailable.Invoke(lm, new object[] { pack });
        Assert.True(available(24));
        Assert.True(available(36));
        Assert.False(available(7));
        InAppPurchase.pInstance.AddPurchasedPack(7);
        Assert.True(available(7));
        Application.platform = RuntimePlatform.IPhonePlayer;
        iPhoneSettings.generation = iPhoneGeneration.iPhone3G;
        Assert.False(available(36));

        Assert.True(GameObject.Find("Hat04").GetComponent<LhMagicHat>().mEnabled);
        Assert.False(GameObject.Find("Hat05").GetComponent<LhMagicHat>().mEnabled);
    }
}
