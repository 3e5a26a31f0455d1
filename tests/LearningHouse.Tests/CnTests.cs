// The memory match games: a round from the activity table to the Done dialog, and the rules it rests on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CnTests : EngineTest
{
    private UtTable mActivities;

    public CnTests()
    {
        mActivities = LoadActivities();
    }

    private int ActivityOf(string inScene)
    {
        int row = mActivities.FindRecord(0, mActivities.GetFieldIndex("tfScene"), inScene);
        return mActivities.GetValue<int>(mActivities.GetFieldIndex("tfActivityID"), row);
    }

    // Starts the game as the program does; Space skips the intro, so the clicks open once the 2 s prompt ends.
    private CnBase Start(string inScene)
    {
        Host.Log.Clear();
        LhGameManager.startMiniGame(ActivityOf(inScene));
        Assert.True(RunUntil(() => Host.Log.Contains("[sound] Vo" + inScene + "ShortIntro")));
        Host.SetKey(KeyCode.Space, true);
        Host.Step();
        Host.SetKey(KeyCode.Space, false);
        Assert.True(RunUntil(() => CnBaseItemBehavior.pAllowClicks, 3f));
        // The log is cleared first so the sound checks below see only this start. Space is held
        // for exactly one step.
        Assert.Contains("[sound] VoCnFindPairs", Host.Log);
        return (CnBase)GameObject.Find(inScene).GetComponent(inScene);
    }

    private static void Click(GameObject inItem)
    {
        Click(OnScreen(inItem.transform.position));
    }

    private static CnBaseItemBehavior Item(GameObject inItem)
    {
        return inItem.GetComponent<CnBaseItemBehavior>();
    }

    [Fact]
    public void DuckyRoundFromTheActivityTablePlaysToTheRhymeAndDoneLeadsBackToTheHub()
    {
        CnBase game = Start("CnDucky");
        Assert.True(game._SlotList[4].animation.isPlaying);
        GameObject[] items = game._ItemList.Where(i => i != null).ToArray();
        foreach (IGrouping<int, GameObject> pair in items.GroupBy(i => Item(i).getPairID()))
        {
            Click(pair.First());
            Assert.True(RunUntil(() => Host.Log.Contains("[sound] " + Item(pair.First()).GetVO().name)));
            Click(pair.Last());
            Assert.True(RunUntil(() => !pair.First().active && !pair.Last().active));
        }
        // Some entries in the item list are null, so they are left out before grouping into pairs.
        Assert.True(RunUntil(() => Host.Log.Contains("[sound] VoWellDone")));
        Assert.Contains("[sound] VoCnRhyme01", Host.Log);
        Click(new Vector3(400, 300, 0));
        Host.Step();
        Assert.Equal("LearningHouse", Application.loadedLevelName);
    }

    [Fact]
    public void AThirdOrAnOpenItemStaysShutAndAMismatchFlipsBothBack()
    {
        CnBase game = Start("CnDucky");
        // A click at (400, 300) answers the Done dialog, and one step is enough to reach the hub.
        GameObject a = game._ItemList[0];
        GameObject b = game._ItemList.First(i => i != null && Item(i).getPairID() != Item(a).getPairID());
        GameObject c = game._ItemList.Last(i => i != null && i != a && i != b);
        Click(a);
        Click(a);
        Assert.Equal(1, CnBaseItemBehavior.pNumOpen);
        Click(b);
        Click(c);
        Assert.Equal(2, CnBaseItemBehavior.pNumOpen);
        Assert.False(c.animation.isPlaying);

        // A second click on an open item does not count it twice, and a third item stays shut
        // while two are open.
        Assert.True(RunUntil(() => CnBaseItemBehavior.pNumOpen == 0));
        Assert.Contains(Host.Log, l => l.StartsWith("[sound] VoCnWrong"));
        Assert.True(a.active && b.active);
        Assert.False(game._SlotList[0].animation.isPlaying);
        Click(c);
        Assert.True(c.animation["Reveal"].enabled);
    }

    [Fact]
    public void InTheBackgroundAnItemClickTurnsNothingAndBroughtBackItTurns()
    {
        CnBase game = Start("CnDucky");
        Host.Pause(true);
        Click(game._ItemList[0]);
        Assert.Equal(0, CnBaseItemBehavior.pNumOpen);
        Host.Pause(false);
        Click(game._ItemList[0]);
        Assert.Equal(1, CnBaseItemBehavior.pNumOpen);
    }

    [Fact]
    public void AMatchedLadyBugTurnsBeforeFlyingOffToOpenItsSquare()
    {
        CnBase game = Start("CnLadyBug");
        GameObject a = game._ItemList[0];
        GameObject b = game._ItemList.Last(i => i != null && Item(i).getPairID() == Item(a).getPairID());
        Click(a);
        Click(b);
        Transform root = a.transform.Find("root");
        Vector3 start = a.transform.position;
        Assert.True(RunUntil(() => root.localEulerAngles.z > 90f));
        Assert.Equal(start, a.transform.position);
        Assert.True(RunUntil(() => !a.active));
        Assert.True(a.animation["Fly"].enabled);
        Assert.True(game._SlotList[0].animation.isPlaying);
    }

    [Fact]
    public void BackLeavesMidRoundForANewClosedBoardAndDoneInRandomModeStartsTheNextGame()
    {
        CnBase game = Start("CnDucky");
        Click(game._ItemList[0]);
        Click(new Vector3(50, 560, 0));
        Host.Step();
        Assert.Equal("LearningHouse", Application.loadedLevelName);

        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        game = Start("CnDucky");
        Click(game._ItemList[0]);
        Click(game._ItemList[1]);
        Assert.True(game._ItemList[1].animation["Reveal"].enabled);
        GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>().Show(false);
        // A click at (50, 560) is Back: it leaves mid-round for the hub.
        Click(new Vector3(400, 300, 0));
        Host.Step();
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.NotEqual("LearningHouse", Application.loadedLevelName);
    }
}
