// The pop-up animals (PnBunny, PnCow, PnMonkey), started as the program starts a mini-game: a bunny round through
// the level set-up and the player's clicks, then a monkey's cycle (it drops instead of rising; its card goes
// back to the pool), a monkey round ended incomplete, and Back.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the pop-up animal mini-games: activity 6 is the bunny, 7 the cow and 8 the monkey. Each
/// runs in a level whose name also names its UI object.
/// </summary>
public class PnTests : EngineTest
{
    /// <summary>
    /// Runs the host's text commands, with their output discarded.
    /// </summary>
    private Commands mPlayer = new Commands(TextWriter.Null);
    private UiPnAnimal mGame;

    private void Start(int inActivity, string inLevel)
    {
        LoadActivities();
        LhGameManager.startMiniGame(inActivity);
        Assert.True(RunUntil(() => Application.loadedLevelName == inLevel));
        mGame = GameObject.Find("PfUi" + inLevel).GetComponent<UiPnAnimal>();
    }

    private IEnumerable<UiItem> Tiles()
    {
        return mGame._Items.Where(t => t.GetName().Contains("Tile"));
    }

    // A tile up and taking clicks whose card is (or is not) the one asked for.
    private UiItem Up(bool inRight)
    {
        // A tile's card is its first child. It is the asked-for card when the texture name ends
        // with DisplayArea's text upper-cased, so asked "a" matches a name ending in "A".
        string asked = mGame.FindItem("DisplayArea").GetText();
        return Tiles().FirstOrDefault(t => t.IsVisible() && t._Interactive
            && t.FindChildItemAt(0).GetTexture().name.EndsWith(asked.ToUpper()) == inRight);
    }

    private void Click(bool inRight)
    {
        // Tiles come and go, so this waits up to 60 seconds for a matching one to be up.
        Assert.True(RunUntil(() => Up(inRight) != null, 60f));
        mPlayer.Run("click " + Up(inRight).GetName());
    }

    [Fact]
    public void ABunnyRoundOfAWrongAndThreeRightCardsEndsInDoneThatLeadsToTheHub()
    {
        Start(6, "PnBunny");
        Assert.True(RunUntil(() => Heard("VoPnBunnyDirections") == 1 && Heard("VoPnFindUpper") == 1));
        Assert.Equal(1, Heard("VoPnBunnyShortIntro"));
        // One wrong click, then one right click for each of three questions. After each right
        // click, either the next prompt or the round's end is logged.
        Click(false);
        Assert.Equal(1, Heard("SfxPnWrong"));
        for (int q = 1; q <= 3; q++)
        {
            Click(true);
            Assert.Equal(q, Heard("SfxPnCorrect"));
            Assert.True(RunUntil(() => Heard("VoPnFindUpper") == q + 1 || Host.Log.Contains("[log] Round Over")));
        }
        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        Assert.True(done.IsVisible());
        // Ten seconds on, no tile is still up.
        Host.Run(10f);
        Assert.DoesNotContain(Tiles(), t => t.IsVisible());
        // The first question had a wrong click before its right one, which is why only 2 of 3 are
        // counted correct.
        Assert.Contains("[log] CM round ends: 2 of 3 correct, mastered True", Host.Log);
        mPlayer.Run("click BtnDoneDB");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void AMonkeyWaitsHiddenDropsWithACardStaysThenHidesAndGivesItBack()
    {
        Start(8, "PnMonkey");
        UiItem monkey = mGame.FindItem("AniPnMonkeyTile1");
        Vector2 hidden = monkey.GetAnchorOffset();
        Assert.True(RunUntil(() => mGame.FindItem("DisplayArea")._Interactive));
        // 4.85 s after the prompt area takes clicks, the monkey is still hidden; it shows within
        // the next 0.2 s, carrying a number card.
        Host.Run(4.85f);
        Assert.False(monkey.IsVisible());
        Assert.True(RunUntil(() => monkey.IsVisible(), 0.2f));
        Texture card = monkey.FindChildItemAt(0).GetTexture();
        Assert.StartsWith("ImgNum", card.name);
        Host.Run(0.55f);
        // Anchor y grows as the monkey drops, so the drop is positive: between 230 and 390 pixels,
        // 0.55 s after it shows.
        float drop = monkey.GetAnchorOffset().y - hidden.y;
        Assert.InRange(drop, 230, 390);
        Host.Run(4.8f);
        // It holds that height for 4.8 s, then hides within 1.3 s, back at its hidden offset.
        Assert.Equal(hidden.y + drop, monkey.GetAnchorOffset().y);
        Assert.True(RunUntil(() => !monkey.IsVisible(), 1.3f));
        Assert.Equal(hidden, monkey.GetAnchorOffset());
        Assert.True(RunUntil(() => !Tiles().Any(t => t.IsVisible()), 0.2f));
        FieldInfo pool = typeof(UiPnAnimal).GetField("mCurrentContent", BindingFlags.NonPublic | BindingFlags.Instance);
        // Six cards in the private pool once every tile hides means the monkey's card went back;
        // the field is read by name.
        Assert.Equal(6, ((List<int>)pool.GetValue(mGame)).Count);
        // The next monkey shows within 5.1 s.
        Assert.True(RunUntil(() => monkey.IsVisible(), 5.1f));
    }

    [Fact]
    public void AMonkeyRoundMissedEveryTimeEndsIncompleteAndItsButtonLeadsToTheHubOutsideRandomMode()
    {
        Start(8, "PnMonkey");
        for (int q = 1; q <= 3; q++)
        {
            // Every question gets a wrong click before the right one, so none counts and the round
            // ends incomplete. In normal mode, its button goes to the hub.
            Click(false);
            Click(true);
        }
        Assert.True(RunUntil(() => Host.Log.Contains("[log] CM round ends: 0 of 3 correct, mastered False")));
        mPlayer.Run("click BtnIncompleteDB");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void BackLeavesACowRoundForTheHubEvenInRandomMode()
    {
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        Start(7, "PnCow");
        Click(false);
        // Back, pressed after a wrong click, leaves a random-mode round for the hub rather than
        // for the next game.
        mPlayer.Run("click XsBtnBack");
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }
}
