// The hub level as a child meets it, through the player's level set-up and commands.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class HubTests : EngineTest
{

    /// <summary>
    /// Looked up each time it is used, because loading a level replaces the scene's objects.
    /// </summary>
    private static LhLessonMenu LessonMenu { get { return GameObject.Find("PfLearningHouse").GetComponent<LhLessonMenu>(); } }

    private static T Ui<T>(string inObject) where T : UiInterface
    {
        return GameObject.Find(inObject).GetComponent<T>();
    }

    private void Start()
    {
        // Registers every level, loads the first one, and steps frames until the lesson menu
        // accepts input.
        Levels.RegisterAll();
        Application.LoadLevel(Levels.First);
        Assert.True(RunUntil(() => LessonMenu.CanAcessMenuItems));
    }



    private void ToTheHats()
    {
        Start();
        // INTRO_PLAYED is the flag the tutorial test shows being saved. Setting it first lets
        // NormalMode lead to the hats, which the later wait gives time to appear.
        PlayerPrefs.SetInt("INTRO_PLAYED", 1);
        Run("click Splash", "wait 2", "click NormalMode", "wait 4");
    }

    [Fact]
    public void TitleLeadsToTheMainMenuWithWelcomeThenWelcomeBackOnTheNextRun()
    {
        Start();
        // The start text shows within one second of game time.
        Assert.True(RunUntil(() => Ui<UiTitle>("PfUiTitle").FindItem("TxtStart").IsVisible(), 1f));
        Run("click Splash");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
        Assert.True(Heard("VoLhWelcome") > 0);

        // NewRun keeps PlayerPrefs, so the second run greets with the welcome-back voice instead
        // of the welcome.
        NewRun();
        Start();
        Run("click Splash");
        Assert.True(Heard("VoLhWelcomeBack") > 0);
    }

    [Fact]
    public void NormalModeRunsTheTutorialOnceAndSpaceSkipsIt()
    {
        Start();
        Run("click Splash", "wait 2", "click NormalMode");
        Assert.True(Heard("VoLhLongIntro1") > 0);
        // Space cuts to the second part of the intro, and INTRO_PLAYED is then saved as 1.
        Run("key Space");
        Assert.True(Heard("VoLhLongIntro2") > 0);
        Assert.Equal(1, PlayerPrefs.GetInt("INTRO_PLAYED"));
    }

    [Fact]
    public void TheWelcomePlaysOutAndTheTutorialRunsToItsEndAndIsSaved()
    {
        Start();
        Run("wait 1", "click Splash");
        // Clicking Splash after one second plays no tutorial-button voice.
        Assert.Equal(0, Heard("VoLhTutorialButton"));
        Run("wait 2", "click NormalMode");
        // Left to run, the tutorial marks itself complete for LearningHouse within 30 seconds,
        // after every part of the intro has played.
        Assert.True(RunUntil(() => ProductData.TutorialComplete("LearningHouse"), 30f));
        Assert.True(Heard("VoLhLongIntro3") > 0 && Heard("VoLhLongIntro4") > 0 && Heard("VoLhShortIntro") > 0);
    }

    [Fact]
    public void OneEscapeOnTheHatsIsOneStepAndTheExitPromptsXGivesTheSoundBack()
    {
        ToTheHats();
        // The first Escape from the hats returns to the main menu without the exit prompt. The
        // second Escape, on the menu, opens it.
        Run("key Escape");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
        UiUpSellMenu prompt = Ui<UiUpSellMenu>("PfUiUpSellMenu");
        Assert.False(prompt._Visible);
        Run("key Escape");
        Assert.True(prompt._Visible);
        Run("click BtnDbClose");
        Assert.False(prompt._Visible);
        int from = Host.Log.Count;
        // After the prompt is closed, no sound started by NormalMode is muted.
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
        // Eleven frames move the mouse from Hat06 to Hat03. The button is up on the first frame
        // and held on the others.
        for (int i = 0; i <= 10; i++)
        {
            Host.SetMouse(Vector3.Lerp(from, to, i / 10f), i > 0);
            Host.Step();
        }
        float released = hat.position.x;
        // While held, the hat followed the drag to a world x between 3 and 4.6.
        Assert.InRange(released, 3f, 4.6f);
        // Releasing after a moving drag is a flick, and the hat keeps moving right over the next
        // 0.1 seconds.
        Host.SetMouse(to, false);
        Host.Run(0.1f);
        Assert.True(hat.position.x > released);
    }

    [Fact]
    public void ATappedHatSpeaksShowsItsBoardAndCardsThenACardLoadsItsGame()
    {
        ToTheHats();
        // Tapping Hat04 speaks its voice, puts its icon on the board, and puts the lesson icon on
        // the first card.
        Run("click Hat04", "wait 3");
        Assert.True(Heard("VoSbSoundbox") > 0);
        Assert.Equal("IcoSbSoundbox", GameObject.Find("PfLhBoard").renderer.materials[0].mainTexture.name);
        Assert.Equal("IcoLesSbSoundbox1", GameObject.Find("PfLhCard01").renderer.materials[1].mainTexture.name);

        // The card loads SbSoundbox and sets the lesson data to its content file, marked as set by
        // the lesson menu.
        Run("click PfLhCard01", "wait 0.2");
        Assert.Equal("SbSoundbox", Application.loadedLevelName);
        Assert.Equal("TbSbContent.xml", CmLessonData.pContentFile);
        Assert.True(CmLessonData.pSetByLessonMenu);
    }

    [Fact]
    public void ACardOfALockedHatDoesNothing()
    {
        ToTheHats();
        // Hat06 is locked: it still speaks, but its card loads nothing and the hat shows its
        // locked texture.
        Run("click Hat06", "wait 3", "click PfLhCard01", "wait 0.2");
        Assert.True(Heard("VoPnCow") > 0);
        Assert.Equal("LearningHouse", Application.loadedLevelName);
        Assert.Equal("IcoPnCowLocked", GameObject.Find("Hat06").renderer.materials[0].mainTexture.name);
    }

    [Fact]
    public void AMasteredLessonBringsAPresentTheDecorFlightAndAStar()
    {
        ToTheHats();
        Run("click Hat04", "wait 3", "click PfLhCard01");
        Assert.True(RunUntil(() => Application.loadedLevelName == "SbSoundbox"));
        UiSbMain game = Ui<UiSbMain>("PfUiSbMain");
        MenuSbLetters tiles = game.GetComponent<MenuSbLetters>();
        for (int q = 0; q < 3; q++)
        {
            // Before question q, waits until q correct sounds have played and both the game and
            // its tiles accept input.
            Assert.True(RunUntil(() => Heard("SfxSbCorrect") == q && !game._NotInteractive && tiles._Interactive, 30f));
            // The last log line naming the correct answer gives the Help button to click, taken
            // from its last character ([^1]).
            Run("click Help" + Host.Log.FindLast(l => l.StartsWith("[log] Current correct answer: "))[^1]);
        }
        Assert.True(RunUntil(() => GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>().IsVisible()));
        Run("click BtnDoneDB");
        // Back in the hub, the code dialog shows within 20 seconds.
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse" && Ui<UiCodeDB>("PfUiCodeDB")._Visible, 20f));
        Assert.True(Heard("VoLhMastered") > 0);
        Assert.True(Heard("SfxLhPresent") > 0);
        Assert.NotNull(GameObject.Find("decorSparkle"));
        // The star count reads 1, mastery is recorded for 5, 1, and the card shows the mastered
        // texture.
        Assert.Equal("1", Ui<UiLearningHouse>("PfLearningHouseUi").FindItem("TxtCount").GetText());
        Assert.True(MasteryData.IsMastered(5, 1));
        Assert.Equal("LhCardMastered", GameObject.Find("PfLhCard01").renderer.materials[0].mainTexture.name);
    }

    [Fact]
    public void RandomModePlaysADemoGameAndBackBringsHomeOnlyTheStarsOfItsOwnSession()
    {
        Start();
        Run("click Splash", "wait 2", "click RandomMode", "wait 0.2");
        // Random mode loads one of the five demo games.
        Assert.Contains(Application.loadedLevelName, new[] { "CnDucky", "CnKite", "CnLadyBug", "LbLunchbox", "SbSoundbox" });
        // A win is signalled, then the hub is loaded through the resource manager.
        LhGameManager.SignalMiniGameOver(true);
        Host.Run(0.2f);
        RsResourceManager.LoadLevel("LearningHouse");
        Assert.True(RunUntil(() => LessonMenu.CanAcessMenuItems));
        // The present index reaches 1, the main menu shows, and the title is disabled.
        Assert.Equal(1, PresentData.pInstance.Index);
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
        Assert.False(Ui<UiTitle>("PfUiTitle").enabled);
        Assert.True(RunUntil(() => Ui<UiLearningHouse>("PfLearningHouseUi").FindItem("TxtCount").GetText() == "1", 20f));

        // A second random session with no win brings no new present, and the mastered voice is
        // still heard only once.
        Run("click OKBtn", "click RandomMode", "wait 0.2");
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
        RsResourceManager.LoadLevel("LearningHouse");
        Assert.True(RunUntil(() => LessonMenu.CanAcessMenuItems));
        Assert.Equal(1, PresentData.pInstance.Index);
        Assert.Equal(1, Heard("VoLhMastered"));
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksToExitAndQuitQuits()
    {
        Start();
        Run("click Splash", "wait 2", "key Escape");
        // On the main menu, the exit prompt's BtnMaybeLater reads QUIT, and clicking it quits the
        // application.
        Assert.Equal("QUIT", Ui<UiUpSellMenu>("PfUiUpSellMenu").FindItem("BtnMaybeLater").FindChildItemAt(0).GetText());
        Run("click BtnMaybeLater", "wait 1");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void FullVersionUpSellOpensTheStore()
    {
        Start();
        Run("click Splash", "wait 2", "click BtnFullVersion", "click BtnBuyNow");
        // Buy Now passes the full-version link to OpenURL, which the host logs.
        Assert.Contains("[app] OpenURL " + LhGameManager._AndroidFullVersionLink, Host.Log);
    }

    [Fact]
    public void NewsListsTheMessagesAndOpensOne()
    {
        Start();
        Run("click Splash", "wait 2", "click News", "wait 0.5");
        UiNotificationNews news = Ui<UiNotificationNews>("PfUiNotificationNews");
        UiNotificationScroll scroll = news.GetComponent<UiNotificationScroll>();
        // Two messages are listed, each with its own icon; the second icon is 32 pixels wide.
        Assert.Equal(2, scroll.GetNumItems());
        Assert.Equal("NewsIcon1", scroll.FindItemAt(0).FindChildItem("IconMessage").GetTexture().name);
        Assert.Equal("NewsIcon2", scroll.FindItemAt(1).FindChildItem("IconMessage").GetTexture().name);
        Assert.Equal(32, scroll.FindItemAt(1).FindChildItem("IconMessage").GetTexture().width);
        // news_1 opens the message at index 1, whose text the description dialog shows.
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
        Assert.True(Heard("VoLhLongIntro1") > 0);
        // Back on the toolbar returns to the main menu after the replayed tutorial.
        Run("wait 8", "click XsBtnBack");
        Assert.True(Ui<UiMainMenu>("PfUiMainMenu")._Visible);
    }

    [Fact]
    public void MoreGamesOfflineShowsTheNoConnectionScreenUntilOk()
    {
        Start();
        // More Games shows the connection-error screen; OK hides it and the main menu is back.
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
        // Key 1 draws the overlay. Its lines are joined and the texture and clip counts are parsed
        // out of them.
        Run("key 1");
        string overlay = string.Join("\n", GUI.Drawn);
        Assert.True(int.Parse(Regex.Match(overlay, @"Textures (\d+)").Groups[1].Value) >= 15);
        Assert.True(int.Parse(Regex.Match(overlay, @"AudioClips (\d+)").Groups[1].Value) >= 15);
    }

    [Fact]
    public void OnlyTheDemoWindowsHatsOpenAndTheActivityListKeepsFreeDeviceAndBoughtPacks()
    {
        Start();
        // Hat04 is enabled and Hat05 is not.
        Assert.True(GameObject.Find("Hat04").GetComponent<LhMagicHat>().mEnabled);
        Assert.False(GameObject.Find("Hat05").GetComponent<LhMagicHat>().mEnabled);

        // The list as the resource manager hands it: activity 1 in the free pack 24, 2 in the device pack 36, 3 in pack 7.
        string list = "<Tables><Table name=\"tnLGActivityList\" fields=\"tfStarterKit:int tfActivityID:int\">"
            + "<R tfStarterKit=\"24\" tfActivityID=\"1\"/><R tfStarterKit=\"36\" tfActivityID=\"2\"/><R tfStarterKit=\"7\" tfActivityID=\"3\"/></Table></Tables>";
        // Feeds the list to ActivityListReady as a completed load, then reads back the kept
        // activity ids in table order as one string.
        System.Func<string> kept = () =>
        {
            LessonMenu.ActivityListReady("RS_CONTENT/TbLearningActivities_DroidPS2.xml", RsResourceLoadEvent.COMPLETE, 1f, list);
            UtTable table = LhStatics.pActivityTable;
            string ids = "";
            for (int row = 0; row < table.GetRecordCount(); row++)
                ids += table.GetValue<int>(table.GetFieldIndex("tfActivityID"), row);
            return ids;
        };
        // By default, activities 1 and 2 are kept and 3 is dropped.
        Assert.Equal("12", kept());
        InAppPurchase.pInstance.AddPurchasedPack(7);
        Application.platform = RuntimePlatform.IPhonePlayer;
        iPhoneSettings.generation = iPhoneGeneration.iPhone3G;
        // After pack 7 is bought, on an iPhone 3G, activity 3 is kept and 2 is dropped.
        Assert.Equal("13", kept());
    }
}
