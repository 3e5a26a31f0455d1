// Lunchbox (LbLunchbox): a round started as the program starts a mini-game, through its level set-up and the
// player's input; then each picture's own word, and the long intro the first time a lesson card starts it.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the lunchbox mini-game (activity 4). Three pictures are packed into three boxes using the
/// host's text commands.
/// </summary>
public class LbTests : EngineTest
{
    // Each puzzle's pictures in their right order, and the word each says.
    private static readonly string[] Pictures = { "ImgLbPencilShort", "ImgLbPencilMedium", "ImgLbPencilLong",
        "ImgLbBallSmall", "ImgLbBallMedium", "ImgLbBallBig", "ImgLbTreeShort", "ImgLbTreeMedium", "ImgLbTreeTall" };
    /// <summary>
    /// Parallel to Pictures: the word for Pictures[i] is Words[i], found through Array.IndexOf.
    /// </summary>
    private static readonly string[] Words = { "VoLbShortPencil", "VoLbPencil", "VoLbLongPencil",
        "VoLbMarble", "VoLbBaseball", "VoLbBeachBall", "VoLbBush", "VoLbAppleTree", "VoLbPineTree" };
    /// <summary>
    /// Left to right, matching Pack's argument order and the animation values checked in the first
    /// test.
    /// </summary>
    private static readonly string[] Boxes = { "LunchboxLeft", "LunchboxMiddle", "LunchboxRight" };

    private UiLbMain mLb;

    private void StartGame()
    {
        LoadActivities();
        LhGameManager.startMiniGame(4);
        // One step after the start is enough for the main UI object to exist; the intro is not
        // waited for here.
        Host.Step();
        mLb = GameObject.Find("PfUiLbMain").GetComponent<UiLbMain>();
    }



    // The round's pictures in their right order.
    private string[] RightOrder()
    {
        // A finished round's pictures are removed, so FindItem returns null for them. The result
        // keeps Pictures' order, which lets the test index it from 0 to 2.
        return Pictures.Where(p => mLb.FindItem(p) != null).ToArray();
    }

    private void Pack(string inLeft, string inMiddle, string inRight)
    {
        Run("drag " + inLeft + " LunchboxLeft", "drag " + inMiddle + " LunchboxMiddle", "drag " + inRight + " LunchboxRight");
    }

    [Fact]
    public void ThreeRoundsOfPackingInOrderEndInTheDoneDialogThatLeadsBackToTheHub()
    {
        StartGame();
        Assert.True(mLb.FindItem("DoneButton")._Disabled);
        Assert.True(RunUntil(() => Heard("VoLbPutTheThingsFrom") > 0));
        // The left label is hidden while the speaker animates and shows again once no animation
        // plays (pPlayingAnim below zero).
        Assert.True(RunUntil(() => !mLb.FindItem("LeftLabel").IsVisible()));
        Assert.True(RunUntil(() => ((UiAnim2D)mLb.FindItem("Speaker")).pPlayingAnim < 0));
        Assert.True(mLb.FindItem("LeftLabel").IsVisible());

        for (int round = 0; round < 3; round++)
        {
            string[] right = RightOrder();
            if (round < 2)
            {
                // Reversed packing leaves only the middle right. The two wrong boxes play
                // animation 1 and the middle plays 0. The two wrong pictures rise to y 100 while
                // the middle one stays at -170.
                Pack(right[2], right[1], right[0]);
                Run("click DoneButton");
                Assert.Equal(new[] { 1, 0, 1 }, Boxes.Select(b => ((UiAnim2D)mLb.FindItem(b)).pPlayingAnim));
                Assert.True(RunUntil(() => mLb.FindItem(right[0]).GetAnchorOffset().y == 100f));
                Assert.Equal(new[] { 100f, -170f, 100f }, right.Select(p => mLb.FindItem(p).GetAnchorOffset().y));
            }
            // The second round is wrong again: the pictures are put right for the child.
            Pack(right[round == 1 ? 2 : 0], right[1], right[round == 1 ? 0 : 2]);
            Run("click DoneButton");
            if (round == 1)
                Assert.True(RunUntil(() => mLb.FindItem(right[0]).GetAnchorOffset().x == -320f));
            // A round is over once its pictures are gone from the UI.
            Assert.True(RunUntil(() => mLb.FindItem(right[0]) == null));
        }
        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        Assert.True(RunUntil(() => done.IsVisible()));
        Assert.Contains("[log] CM round ends: 2 of 4 correct, mastered True", Host.Log);
        Run("click BtnDoneDB");
        // In normal mode, Done loads the hub at once, with no wait needed.
        Assert.Equal("LearningHouse", Application.loadedLevelName);
    }

    [Fact]
    public void EachPictureSaysItsOwnWordAfterTheShuffle()
    {
        // Seed 3 makes the shuffle repeatable, so the check below that the item order differs from
        // the right order holds every run.
        Random.InitState(3);
        StartGame();
        Assert.True(RunUntil(() => Heard("VoLbTo") > 0));
        Assert.True(RunUntil(() => ((UiAnim2D)mLb.FindItem("Speaker")).pPlayingAnim < 0));
        string[] right = RightOrder();
        Assert.NotEqual(right, mLb._Items.Select(i => i.GetName()).Where(n => n.StartsWith("ImgLb")));
        foreach (string p in right)
        {
            Rect r = mLb.FindItem(p).GetScreenRect();
            int mark = Host.Log.Count;
            // Aims at the centre of the picture's screen rect, with y flipped against 600. The
            // mouse is moved there without a press, and one step is enough to play the word.
            Host.SetMouse(new Vector3(r.x + r.width / 2, 600 - r.y - r.height / 2, 0), false);
            Host.Step();
            Assert.Contains("[sound] " + Words[System.Array.IndexOf(Pictures, p)], Host.Log.Skip(mark));
            // Lets the word finish before the next picture.
            Host.Run(1.1f);
        }
    }

    [Fact]
    public void ALessonCardPlaysTheLongIntroTheFirstTimeSpaceSkipsItAndBackGoesHome()
    {
        Levels.RegisterAll();
        Application.LoadLevel(Levels.First);
        Assert.True(RunUntil(() => GameObject.Find("PfLearningHouse").GetComponent<LhLessonMenu>().CanAcessMenuItems));
        PlayerPrefs.SetInt("INTRO_PLAYED", 1);
        // Goes through the hub from its first level with text commands; each wait is in seconds of
        // game time.
        Run("click Splash", "wait 2", "click NormalMode", "wait 4", "click Hat03", "wait 3", "click PfLhCard01", "wait 1.5");
        Assert.True(Heard("VoLbLongIntro02") > 0);
        // Space stops the long intro, and the instructions follow at once.
        Run("key Space");
        Assert.Contains("[log] long intro VO stopped", Host.Log);
        Assert.True(Heard("VoLbPutTheThingsFrom") > 0);
        Run("click XsBtnBack", "wait 3", "click PfLhCard01", "wait 1");
        // On the second entry to the same card, the long intro is not played.
        Assert.Contains("[log] bLongIntro: False", Host.Log);
    }
}
