// The story book (SrStoryRetell), started as the program starts a mini-game: a round in RandomMode through its level
// set-up and the player's swipes and buttons; then the lesson mode's end through the page button, and Back.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SrTests : EngineTest
{
    /// <summary>
    /// Command output goes to TextWriter.Null and is discarded. Each command is either "drag x,y
    /// x,y" or "click" with an item name or a point.
    /// </summary>
    private Commands mPlayer = new Commands(TextWriter.Null);
    private UiSrStoryRetell mSr;

    /// <summary>
    /// mSr is only set here, so Item and Turn can only be used after StartGame. The lookup comes
    /// after one Host.Step so that the started mini-game has had a frame.
    /// </summary>
    private void StartGame()
    {
        LoadActivities();
        LhGameManager.startMiniGame(12);
        Host.Step();
        mSr = GameObject.Find("PfUiSrStoryRetellAndriod").GetComponent<UiSrStoryRetell>();
    }

    private UiItem Item(string inName)
    {
        return mSr.FindItem(inName);
    }

    // A command, then the page turned (its number shown) and its words heard.
    private void Turn(string inCommand, int inPage)
    {
        // The count is taken before the command, so the later check needs one new play of that
        // page's clip. For example, page 1's clip heard once before must reach 2.
        int heard = Heard("VO" + inPage);
        mPlayer.Run(inCommand);
        // The shown number is one-based, so page index 13 shows "14 of 14".
        Assert.True(RunUntil(() => Item("PageNumberText").GetText() == inPage + 1 + " of 14"));
        // The last page (13) is checked only for its number, not for a clip.
        if (inPage < 13)
            Assert.True(RunUntil(() => Heard("VO" + inPage) == heard + 1));
    }

    [Fact]
    public void ARandomRoundReadsThePagesTurnedBySwipeAndButtonAddsAStarOnceAndStartsTheNextGame()
    {
        // The mode is set before StartGame so the round starts in it.
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        StartGame();
        Assert.True(RunUntil(() => Heard("VO0") == 1));
        Assert.Equal(1, Heard("VoSrIntro02"));
        // In this mode page 0 hides the right button, so turning starts with swipes. A drag from x
        // 600 to 200 turns forward, and 200 to 600 turns back.
        Assert.False(Item("BtnSrScrollRight").IsVisible());
        Turn("drag 600,300 200,300", 1);
        // The book's pages are materials on the joint1 renderer: index 1 carries the page text and
        // index 5 the picture.
        Material[] pages = GameObject.Find("joint1").GetComponent<Renderer>().materials;
        Assert.Equal("Eleanor found a\nlittle bag of seeds\nin the shed.", ((Texture2D)pages[1].mainTexture).text);
        Assert.Equal("Image1", pages[5].mainTexture.name);
        Turn("click BtnSrScrollLeft", 0);
        Turn("drag 600,300 200,300", 1);
        Turn("drag 600,300 200,300", 2);
        Turn("drag 200,300 600,300", 1);
        // This loop swipes forward from page 2 to the last page, 13.
        for (int p = 2; p <= 13; p++)
            Turn("drag 600,300 200,300", p);

        Assert.Contains("[log] CM exposed SrEleanor", Host.Log);
        Assert.True(RunUntil(() => Heard("VoSrListenAgain02") == 1));
        Assert.True(Item("TxtGameName").IsVisible());
        Assert.Equal("Lunchbox", Item("TxtGameName").GetText());
        Assert.Equal("IcoLbLunchbox", Item("AniGameImg").GetTexture().name);
        Assert.False(Item("BtnMenu").IsVisible());
        // The reader turns back to 12 and ahead to 13 again, yet the star count stays 1, so
        // reaching the end a second time adds no star.
        Turn("drag 200,300 600,300", 12);
        Turn("drag 600,300 200,300", 13);
        Assert.Equal(1, LhGameManager.m_starCount);

        Assert.True(RunUntil(() => Item("TxtGameName").IsVisible()));
        // The next game's icon and then the done button must be clicked before LbLunchbox loads.
        mPlayer.Run("click AniGameImg");
        mPlayer.Run("click BtnDoneDB");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LbLunchbox"));
    }

    [Fact]
    public void InALessonTheButtonTurnsOnListenAgainStartsOverAndBackAfterTheEndEndsTheRound()
    {
        // With the platform set and the default mode, the intro clip is VoSrIntro01 and the right
        // button turns pages.
        Application.platform = RuntimePlatform.WindowsPlayer;
        StartGame();
        Assert.True(RunUntil(() => Heard("VoSrIntro01") == 1));
        // A click during the intro stops it, and page 0's clip has then played exactly once.
        mPlayer.Run("click 600,300");
        Assert.Contains("[log] intro VO stopped", Host.Log);
        Assert.Equal(1, Heard("VO0"));
        for (int p = 1; p <= 13; p++)
            Turn("click BtnSrScrollRight", p);
        Assert.True(RunUntil(() => Item("TxtMenu").IsVisible()));
        Assert.False(Item("BtnSrListenDone").IsVisible());

        // Listen Again goes back to page 0 ("1 of 14") and hides its own text.
        Turn("click BtnSrListenAgain", 0);
        Assert.False(Item("TxtListenAgain").IsVisible());
        // Back after the end logs the round as ended with 0 of 0 correct and mastered True; the
        // done button then returns to LearningHouse.
        mPlayer.Run("click XsBtnBack");
        Assert.Contains("[log] CM round ends: 0 of 0 correct, mastered True", Host.Log);
        mPlayer.Run("click BtnDoneDB");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void BackBeforeTheEndLeavesForTheHubAtOnce()
    {
        StartGame();
        Assert.True(RunUntil(() => Heard("VO0") == 1));
        // Back before the end goes straight to LearningHouse and logs no round end.
        mPlayer.Run("click XsBtnBack");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("[log] CM round ends"));
    }
}
