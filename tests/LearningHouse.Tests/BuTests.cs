// The bug catcher: a round of three requests through its level and the mouse, the answer's rules, the way out.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BuTests : EngineTest
{
    private UiBuMain mGame;

    public BuTests()
    {
        LoadActivities();
        // Seeding Random with 7 makes the game's random draws repeat from run to run; the
        // constructor then waits for the first prompt, so every test starts with a request
        // showing.
        Random.InitState(7);
        LhGameManager.startMiniGame(11);
        Assert.True(RunUntil(() => Heard("VoBuPrompt") == 1));
        mGame = GameObject.Find("PfUiBuMain").GetComponent<UiBuMain>();
    }

    private BuBugTypeDescription[] Wanted()
    {
        // Reads the game's private request list by reflection: one entry per bug type asked for on
        // the notepad.
        return (BuBugTypeDescription[])typeof(UiBuMain).GetField("mBugTypeList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mGame);
    }

    private static bool Fits(BuBugTypeDescription inType, BuBugBehavior inBug)
    {
        // A colour or shape of -1 in a request matches any bug, so a request for shape 2 with
        // colour -1 takes a bug of shape 2 in any colour.
        return (inType.GetColor() == -1 || inType.GetColor() == inBug.GetColor()) && (inType.GetShape() == -1 || inType.GetShape() == inBug.GetShape());
    }

    private static Vector2 Flat(Component inObject)
    {
        // The ground-plane position: x and z, leaving out y, which is the height a bug is lifted
        // to.
        return new Vector2(inObject.transform.position.x, inObject.transform.position.z);
    }

    // A bug in the leaves that inWhich accepts, with no other bug close enough to be picked instead.
    private static BuBugBehavior Free(System.Func<BuBugBehavior, bool> inWhich)
    {
        BuBugBehavior found = null;
        List<BuBugBehavior> bugs = null;
        // found is set on each bug that Any tries, so when Any stops it holds the match; the list
        // is rebuilt each frame, and a bug is taken only if every other bug is more than 1.5 away
        // on the ground, so the press lands on it alone.
        Assert.True(RunUntil(() => (bugs = Host.AllObjects().Select(g => g.GetComponent<BuBugBehavior>()).Where(b => b != null).ToList())
            .Any(b => (found = b).transform.position.x < 6.3f && inWhich(b) && bugs.All(o => o == b || (Flat(o) - Flat(b)).magnitude > 1.5f))));
        return found;
    }

    private static void Drag(BuBugBehavior inBug, Vector3 inTo)
    {
        Mouse(OnScreen(inBug.transform.position), true);
        // The press must pick this exact bug; the move with the button still held carries it, and
        // the release drops it.
        Assert.Same(inBug, BuBugBehavior.mDragItem);
        Mouse(OnScreen(inTo), true);
        Mouse(OnScreen(inTo), false);
    }

    private static T Bar<T>() where T : Component
    {
        return GameObject.Find("PfUiXsAppButtons").GetComponent<T>();
    }

    private static Vector3 Box()
    {
        return GameObject.Find("BuBox").transform.position;
    }

    // The notepad's request, read, and its bugs put in the box.
    private void Answer()
    {
        BuBugTypeDescription[] wanted = Wanted();
        for (int i = 0; i < wanted.Length; i++)
        {
            // The count shown in TxtNum01, TxtNum02 and so on is checked against each request's
            // wanted number before its bugs are dragged.
            Assert.Equal(wanted[i].GetNumDesired().ToString(), mGame.FindItem("TxtNum0" + (i + 1)).GetText());
            for (int n = 0; n < wanted[i].GetNumDesired(); n++)
                Drag(Free(b => Fits(wanted[i], b)), Box());
        }
    }

    private void Done()
    {
        Click(At(mGame.FindItem("BtnBuDone")));
        // Waits until the click shield is off or either end dialog is showing, so the next step
        // sees the result of this press.
        Assert.True(RunUntil(() => !mGame.IsClickShieldEnabled() || Bar<UiXsDoneDB>()._Visible || Bar<UiXsIncompleteDB>()._Visible));
    }

    [Fact]
    public void ThreeRequestsRightFirstRightSecondTryRightThenDoneLeadsToTheHub()
    {
        Answer();
        Done();
        Assert.Single(Host.Log, l => l.StartsWith("[log] CM success"));

        BuBugBehavior bug = Free(b => Wanted().Any(t => Fits(t, b)));
        Drag(bug, Box());
        // A bug dropped in the box rests at height 5; dragging it back out leaves the request one
        // bug short, so the next Done is a failure.
        Assert.Equal(5f, bug.transform.position.y);
        Drag(bug, new Vector3(-5f, 0f, -3.5f));
        Assert.True(bug.transform.position.x < 6f);
        Assert.Equal(0f, mGame.transform.position.y); // picking a bug up lifts the bug, not the game
        Done();
        Assert.Single(Host.Log, l => l.StartsWith("[log] CM failure"));
        Assert.Equal(1, Heard("VoBuWrongColor") + Heard("VoBuWrongShape") + Heard("VoBuWrongColorShape"));
        Answer();
        Done();
        Answer();
        Done();

        Assert.Equal(3, Heard("VoBuPrompt"));
        Assert.Equal(3, Heard("SfxBuCorrect"));
        Assert.True(Bar<UiXsDoneDB>()._Visible);
        Click(At(Bar<UiXsDoneDB>().FindItem("BtnDoneDB")));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void AnExtraBugOrThreeWrongTriesFailAndInRandomModeIncompleteStartsTheNextGame()
    {
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        Answer();
        Drag(Free(b => !Wanted().Any(t => Fits(t, b))), Box()); // every type right, one bug too many
        Done();
        Assert.Equal(1, Heard("SfxBuWrong"));
        Done();
        Done();
        Assert.Equal(1, Heard("VoBuLetsTryAnother"));
        Assert.Equal(2, Heard("VoBuPrompt"));
        // Each request allows three tries, so six more failing presses use up the last two
        // requests.
        for (int i = 0; i < 6; i++)
            Done();

        Assert.DoesNotContain(Host.Log, l => l.StartsWith("[log] CM success"));
        Assert.True(Bar<UiXsIncompleteDB>()._Visible);
        Click(At(Bar<UiXsIncompleteDB>().FindItem("BtnIncompleteDB")));
        Assert.True(RunUntil(() => Host.Log.Count(l => l.StartsWith("[level] ")) == 3));
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
    }

    [Fact]
    public void BackLeadsToTheHubDuringARequest()
    {
        Click(At(Bar<UiXsAppButtons>().FindItem("XsBtnBack")));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }
}
