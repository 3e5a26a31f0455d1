// The toy finder (PtToy), started as the program starts a mini-game: a round through its level set-up and the
// mouse, then the rules it rests on: the box a click is judged from after a wrong click, and the way on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the toy finder (activity 14). Twelve boxes, numbered in rows of four, hide one present,
/// and a mouse says which way to go.
/// </summary>
public class PtTests : EngineTest
{
    private Commands mPlayer = new Commands(TextWriter.Null);
    private UiPtMain mGame;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh round. Space cuts the
    /// long intro, and the prompt must follow.
    /// </summary>
    public PtTests()
    {
        LoadActivities();
        LhGameManager.startMiniGame(14);
        Assert.True(RunUntil(() => Heard("VoPtLongIntro") == 1));
        mGame = GameObject.Find("PfUiPtMain").GetComponent<UiPtMain>();
        mPlayer.Run("key Space");
        Assert.NotEqual(0, Heard("VoPtPrompt"));
    }

    // Whether inPet lies the way the mouse sends the child from inFrom to inPresent, counted from the box inAt.
    private static bool Toward(int inFrom, int inPresent, int inPet, int inAt)
    {
        // Column is i % 4 and row is i / 4. If the column changes from inFrom to inPresent, the
        // hint is left or right and columns are compared from inAt; otherwise rows are compared.
        // Example: from 5 toward present 7 (dx 2), box 6 counts from 5 but box 4 does not, and box
        // 1 does not either, because its column sign is 0.
        int dx = inPresent % 4 - inFrom % 4;
        return dx != 0 ? Math.Sign(inPet % 4 - inAt % 4) == Math.Sign(dx)
            : Math.Sign(inPet / 4 - inAt / 4) == Math.Sign(inPresent / 4 - inFrom / 4);
    }

    private void Click(int inPet)
    {
        // Clicks are refused while the boxes are blocked, so this waits until they are free.
        Assert.True(RunUntil(() => !mGame.blockSquares));
        mPlayer.Run("click " + mGame.petList[inPet].name);
    }

    private static void DoneLeadsTo(Func<bool> inWhere)
    {
        Assert.True(RunUntil(() => GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>().IsVisible()));
        // Done shows only together with the success log.
        Assert.Contains("[log] CM success Pt1", Host.Log);
        new Commands(TextWriter.Null).Run("click BtnDoneDB");
        Assert.True(RunUntil(inWhere));
    }

    [Fact]
    public void ARoundOfARightAndAWrongClickFindsThePresentAndDoneLeadsToTheHub()
    {
        Click(5);
        int p = mGame.petWithPresent;
        // The first click gets one direction word, and exactly the boxes the hint points to from
        // box 5 are highlighted.
        Assert.Equal(1, Heard("VoPtLeft") + Heard("VoPtRight") + Heard("VoPtAbove") + Heard("VoPtBelow"));
        Assert.All(Enumerable.Range(0, 12).Where(i => i != 5), i => Assert.Equal(Toward(5, p, i, 5),
            mGame.petList[i].boxMaterial.GetTexture("_MainTex").name == "PtBoxHilite"));

        // A box in the hinted direction that is not the present is a good way and brings a second
        // direction word. The next click, against the direction from that box, is not a good way.
        int right = Enumerable.Range(0, 12).First(i => i != 5 && i != p && Toward(5, p, i, 5));
        Click(right);
        Assert.Equal(1, HeardAny("VoPtGoodWay"));
        Assert.True(RunUntil(() => Heard("VoPtLeft") + Heard("VoPtRight") + Heard("VoPtAbove") + Heard("VoPtBelow") == 2));
        Click(Enumerable.Range(0, 12).First(i => i != 5 && i != right && i != p && !Toward(right, p, i, right)));
        Assert.Equal(1, HeardAny("VoPtNotThatWay"));
        Click(p);
        Assert.Equal(1, HeardAny("VoPtYouFoundIt"));
        DoneLeadsTo(() => Application.loadedLevelName == "LearningHouse");
    }

    [Fact]
    public void AfterAWrongClickTheNextIsJudgedFromTheBoxTheMouseSpokeFromAndBackLeadsToTheHub()
    {
        Click(5);
        int p = mGame.petWithPresent;
        // w is wrong from box 5, and q lies toward the present when judged from w but not when
        // judged from 5.
        var clicks = (from w in Enumerable.Range(0, 12) where w != 5 && w != p && !Toward(5, p, w, 5)
                      from q in Enumerable.Range(0, 12) where q != 5 && q != p && q != w && Toward(5, p, q, w) && !Toward(5, p, q, 5)
                      select new { w, q }).First();
        Click(clicks.w);
        Click(clicks.q);
        // Both clicks are "not that way": after a wrong click, the next one is still judged from
        // box 5, where the mouse spoke.
        Assert.True(RunUntil(() => HeardAny("VoPtNotThatWay") == 2));
        Assert.Equal(0, HeardAny("VoPtGoodWay"));

        mPlayer.Run("click XsBtnBack");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void InRandomModeDoneCountsAStarAndStartsTheNextGame()
    {
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        Click(5);
        Click(mGame.petWithPresent);
        // Waits for a third logged level load. The level then is not the hub, and one star has
        // been counted.
        DoneLeadsTo(() => Host.Log.Count(l => l.StartsWith("[level] ")) == 3);
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
    }
}
