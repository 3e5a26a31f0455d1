// Connect the stars (DtDots): a round from the activity table to the hub, wrong stars, a set of one star, the way out.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DtTests : EngineTest
{
    /// <summary>
    /// Every test starts mini-game 10, the DtDots level, after loading the hub.
    /// </summary>
    public DtTests()
    {
        LoadActivities();
        LhGameManager.startMiniGame(10);
    }

    private static DtDotsMain Game { get { return GameObject.Find("PfDtMain").GetComponent<DtDotsMain>(); } }



    /// <summary>
    /// Stars are scene objects, not UI items, so their screen point comes from the main camera.
    /// </summary>
    private static Vector3 At(string inObject)
    {
        return OnScreen(GameObject.Find(inObject).transform.position);
    }


    [Fact]
    public void ARoundConnectsBothSetsRevealsThePictureAndGoesBackToTheHub()
    {
        Assert.Equal("DtDots", Application.loadedLevelName);
        Assert.True(RunUntil(() => Heard("VoDtDirections") > 0));
        // Lets the directions play on for 1.5 seconds before the first hover.
        Host.Run(1.5f);
        // Hovering the first star speaks its number.
        Mouse(At("Dot00"), false);
        Assert.True(Heard("DgHostNum01") > 0);
        Vector3 last = Vector3.zero;
        UiInterface labels = GameObject.Find("PfUiDots").GetComponent<UiDtDots>();
        // Two sets of five stars. Numbering runs on across sets, so the second set's first star
        // reads 6.
        foreach (string first in new[] { "1", "6" })
        {
            Assert.True(RunUntil(() => GameObject.Find("Dot00") != null, 5f));
            Assert.Equal(first, labels.FindItem("TxtDot00").GetText());
            for (int i = 0; i < 5; i++)
                Click(At("Dot0" + i));
            // The last star's position, kept so the end of the drawn line can be checked against
            // it.
            last = GameObject.Find("Dot04").transform.position;
            // Dot00 disappearing marks the end of the set.
            Assert.True(RunUntil(() => GameObject.Find("Dot00") == null, 30f));
        }
        Assert.True(RunUntil(() => Heard("VoWellDone") > 0, 30f));
        Assert.True(Heard("VoDtWin") > 0);
        Vector3[] line = GameObject.Find("LR2").GetComponent<LineRenderer>().positions;
        // The drawn line ends within 0.2 of the second set's last star, and the full picture has
        // faded in past alpha 0.9.
        Assert.True(Vector2.Distance(line[line.Length - 1], last) < 0.2f);
        Assert.True(Game._FullImagePlane.renderer.material.color.a > 0.9f);
        Click(At(GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>().FindItem("BtnDoneDB")));
        Assert.Equal("LearningHouse", Application.loadedLevelName);
    }

    [Fact]
    public void WrongStarsShowWrongAndAfterTwoTheNextStarPulses()
    {
        Assert.True(RunUntil(() => Heard("VoDtDirections") > 0));
        // Clicking a star out of order swaps its texture to the wrong one and plays the wrong
        // effect.
        Click(At("Dot02"));
        Assert.Equal("DtStarWrong", GameObject.Find("Dot02").renderer.material.mainTexture.name);
        Assert.True(Heard("SfxDtWrong") > 0);
        // After a second wrong star and one second of game time, Dot02 is back to normal. The next
        // star due, Dot00, has grown past 1.5, while Dot01 stays at scale 1.
        Click(At("Dot03"));
        Host.Run(1f);
        Assert.Equal("DtStar", GameObject.Find("Dot02").renderer.material.mainTexture.name);
        Assert.True(GameObject.Find("Dot00").transform.localScale.x > 1.5f);
        Assert.Equal(1f, GameObject.Find("Dot01").transform.localScale.x);
    }

    // Each set's last star's fade ends the set, also in a set of one star.
    [Fact]
    public void ASetOfOneStarEndsAndTheNextBegins()
    {
        // Replaces the coordinates with two tables of one star each, before the first star
        // appears.
        Game._ContentDataTextAsset = new TextAsset("Coords", "<Tables>" +
            "<Table name=\"DtHouse01\" fields=\"tfTotalItems:int tfDotX:int tfDotY:int\"><R tfTotalItems=\"1\" tfDotX=\"100\" tfDotY=\"100\"/></Table>" +
            "<Table name=\"DtHouse02\" fields=\"tfTotalItems:int tfDotX:int tfDotY:int\"><R tfTotalItems=\"1\" tfDotX=\"300\" tfDotY=\"300\"/></Table></Tables>");
        Assert.True(RunUntil(() => Heard("VoDtDirections") > 0));
        Click(At("Dot00"));
        Assert.True(RunUntil(() => Heard("VoDtSetDone") > 0, 30f));
        Assert.True(RunUntil(() => GameObject.Find("Dot00") != null, 5f));
        // The second set's only star is labelled 2.
        Assert.Equal("2", GameObject.Find("PfUiDots").GetComponent<UiDtDots>().FindItem("TxtDot00").GetText());
    }

    [Fact]
    public void BackLeavesForTheHubAndInRandomModeDoneStartsTheNextGame()
    {
        Assert.True(RunUntil(() => Heard("VoDtIntroShort") > 0));
        Click(At(GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsAppButtons>().FindItem("XsBtnBack")));
        Assert.Equal("LearningHouse", Application.loadedLevelName);

        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        LhGameManager.startMiniGame(10);
        // One frame lets the started level come up.
        Host.Step();
        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        // Shows the done dialog directly instead of playing a round.
        done.Show(false);
        Click(At(done.FindItem("BtnDoneDB")));
        // Done in random mode counts a won game and loads another game rather than the hub.
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.Equal(5, Host.Log.Count(l => l.StartsWith("[level] ")));
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
    }
}
