// The sound box (SbSoundbox), started as the program starts a mini-game: a round through its level set-up and the
// mouse, then the rules it rests on: the intro's skip, no answer during the flicker, the mastery and the way on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the sound box (activity 5): the child finds the letter asked for among the Help tiles.
/// </summary>
public class SbTests : EngineTest
{
    private Commands mPlayer = new Commands(TextWriter.Null);
    private UiSbMain mGame;
    private MenuSbLetters mMenu;

    public SbTests()
    {
        LoadActivities();
        LhGameManager.startMiniGame(5);
        // Each test gets a fresh round, which starts once the intro is heard.
        Assert.True(RunUntil(() => Heard("VoSbIntro") == 1));
        mGame = GameObject.Find("PfUiSbMain").GetComponent<UiSbMain>();
        mMenu = mGame.GetComponent<MenuSbLetters>();
    }

    // The letter asked for, as the game logs it.
    private static char Answer()
    {
        // The letter is the last character of the latest answer line, so each new question is read
        // from its own new line.
        return Host.Log.Last(l => l.StartsWith("[log] Current correct answer: ")).Last();
    }

    // The tiles take clicks: the letter's sound has been heard, or a wrong answer's words.
    private bool Ready()
    {
        // True once both the game and the letter menu accept input; false if that does not happen
        // within RunUntil's limit.
        return RunUntil(() => !mGame._NotInteractive && mMenu._Interactive);
    }

    /// <summary>
    /// Taking an object lets a char or a string build the tile name "Help" plus the letter.
    /// </summary>
    private void Click(object inLetter)
    {
        Assert.True(Ready());
        mPlayer.Run("click Help" + inLetter);
    }

    private void Wrong(int inTimes)
    {
        for (int i = 0; i < inTimes; i++)
            Click(Answer() == 'A' ? 'B' : 'A');
    }

    [Fact]
    public void ARoundOfARightAnAnswerShownAfterTwoWrongAndThreeWrongEndsInDoneThatLeadsToTheHub()
    {
        Assert.True(RunUntil(() => Heard("VoSbFindTheLetter") == 1));
        Assert.Equal(1, Heard("SfxSbHighlight"));
        // The highlight flicker tints tiles away from white. Clicks are taken only after the
        // letter's sound has played and every tile is white again.
        Assert.True(RunUntil(() => mMenu._Items.Any(t => t.GetBlendColor() != Color.white)));
        Assert.True(RunUntil(() => Heard("VoSbLetter" + Answer()) == 1));
        Assert.True(Ready());
        Assert.All(mMenu._Items, t => Assert.Equal(Color.white, t.GetBlendColor()));

        Click(Answer());
        Assert.True(RunUntil(() => Heard("VoSbFindTheLetter") == 2));
        Assert.Equal(1, Heard("SfxSbCorrect"));
        // One wrong click brings one of the two first-wrong words; a second wrong click selects
        // the answer's tile for the child.
        Wrong(1);
        Assert.True(RunUntil(() => Heard("VoSbFirstWrong01") + Heard("VoSbFirstWrong02") == 1));
        Wrong(1);
        Assert.True(RunUntil(() => mMenu.GetSelectedItem() != null));
        Assert.Equal("Help" + Answer(), mMenu.GetSelectedItem().GetName());
        Click(Answer());
        Assert.True(RunUntil(() => Heard("VoSbFindTheLetter") == 3));
        // The selection clears once the next question starts.
        Assert.Null(mMenu.GetSelectedItem());
        // Three wrong clicks end the last question with a third-wrong word, and with it the round.
        // Only the first question was right on the first try, hence 1 of 3.
        Wrong(3);

        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        Assert.True(RunUntil(() => done.IsVisible()));
        Assert.Equal(1, Heard("VoSbThirdWrong01") + Heard("VoSbThirdWrong02"));
        Assert.Contains("[log] CM round ends: 1 of 3 correct, mastered True", Host.Log);
        mPlayer.Run("click BtnDoneDB");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void AClickSkipsTheIntroTheTilesWaitForTheLetterAndBackLeavesForTheHub()
    {
        // A click during the intro stops it and starts the question. The second click comes before
        // the tiles are ready, so it is not taken as an answer.
        mPlayer.Run("click HelpA");
        Assert.Contains("[log] intro VO stopped", Host.Log);
        Assert.Equal(1, Heard("VoSbFindTheLetter"));
        mPlayer.Run("click HelpA");
        Assert.DoesNotContain("[log] letter clicked: HelpA", Host.Log);

        Assert.True(Ready());
        // Back is pressed once the tiles are ready and leads to the hub.
        mPlayer.Run("click XsBtnBack");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void OnlyFirstTriesCountAndInRandomModeIncompleteStartsTheNextGame()
    {
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        for (int q = 1; q <= 3; q++)
        {
            // Each question's first try is wrong, so even with every answer found the round counts
            // 0 of 3 and shows Incomplete.
            Wrong(1);
            Click(Answer());
            Assert.True(RunUntil(() => Heard("SfxSbCorrect") == q));
        }

        UiXsIncompleteDB incomplete = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsIncompleteDB>();
        Assert.True(RunUntil(() => incomplete.IsVisible()));
        Assert.Contains("[log] CM round ends: 0 of 3 correct, mastered False", Host.Log);
        mPlayer.Run("click BtnIncompleteDB");
        // In random mode, the Incomplete button loads another game instead of the hub.
        Assert.True(RunUntil(() => Host.Log.Count(l => l.StartsWith("[level] ")) == 3));
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
    }
}
