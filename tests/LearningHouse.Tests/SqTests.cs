// Sequence chest (SqChest), started as the program starts a mini-game: three rounds through its level set-up and
// input, then the rules they rest on: the third wrong try, the unmastered end in random mode, the drops and Back.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the sequence chest (activity 15): lettered tiles are dragged from source slots into the
/// gaps of a sequence that starts at A.
/// </summary>
public class SqTests : EngineTest
{
    /// <summary>
    /// A screen point clear of every tile and slot, used for moves and drops that should hit
    /// nothing.
    /// </summary>
    private static readonly Vector3 Away = new Vector3(400, 30, 0);

    private UiSqMain mSq;

    public SqTests()
    {
        LoadActivities();
        LhGameManager.startMiniGame(15);
        Assert.True(RunUntil(() => Host.Log.Any(l => l.StartsWith("[sound] VoSqIntro"))));
        // Each test starts a fresh round once an intro sound is logged.
        mSq = GameObject.Find("PfUiSqMain").GetComponent<UiSqMain>();
    }

    private UiItem Item(string inName)
    {
        return mSq.FindItem(inName);
    }

    // The slot that tile n belongs in: the sequences run from A.
    private UiItem SlotOf(int inTile)
    {
        // Only the tile's first character counts: tile text "C" gives 'C' - 'A' + 1 = 3, which is
        // SqDestSlot3.
        return Item("SqDestSlot" + (Item("SqSrcText" + inTile).GetText()[0] - 'A' + 1));
    }

    private static string TextOf(UiItem inSlot)
    {
        // A slot's letter is its first child's text; an empty slot reads "".
        return inSlot.FindChildItemAt(0).GetText();
    }

    // Waits for round n's prompt to end, as a child listens.
    private bool Prompted(int inRound)
    {
        // The number of logged intro ends tells the rounds apart, and 20 s leaves room for the
        // prompt's length.
        return RunUntil(() => Host.Log.Count(l => l == "[log] intro VO ended") == inRound
            && ((UiAnim2D)Item("BtnSqSpeaker")).pPlayingAnim < 0, 20f);
    }

    // Every tile into its own slot, or each into the next tile's slot; Done is enabled once the slots are full.
    private void Fill(bool inRight)
    {
        // Only the visible source slots are this round's tiles, up to eight of them.
        int[] tiles = Enumerable.Range(1, 8).Where(n => Item("SqSrcSlot" + n).IsVisible()).ToArray();
        for (int k = 0; k < tiles.Length; k++)
        {
            Assert.True(Item("BtnSqDone")._Disabled);
            // A shift of one puts each tile in the next tile's slot and the last tile in the
            // first's, so the tiles end up in one another's slots. Done stays disabled until the
            // last drop.
            Drag(Item("SqSrcSlot" + tiles[k]), At(SlotOf(tiles[(k + (inRight ? 0 : 1)) % tiles.Length])));
        }
        Assert.False(Item("BtnSqDone")._Disabled);
        Click(At(Item("BtnSqDone")));
    }

    [Fact]
    public void ThreeRoundsOfFillingTheGapsEndInTheDoneDialogThatLeadsBackToTheHub()
    {
        // A one-step Space press interrupts the intro.
        Host.SetKey(KeyCode.Space, true);
        Host.Step();
        Host.SetKey(KeyCode.Space, false);
        Assert.Contains("[log] intro VO interrupted", Host.Log);
        Assert.True(Prompted(1));

        UiItem tile = Item("SqSrcSlot1"), slot = SlotOf(1);
        Texture still = tile.GetTexture();
        // Hovering a tile swaps its texture, and moving away puts the texture back.
        Mouse(At(tile), false);
        Assert.NotSame(still, tile.GetTexture());
        Mouse(Away, false);
        Assert.Same(still, tile.GetTexture());
        Vector2 home = tile.GetAnchorOffset();
        // A tile dropped on its own slot hides, and its letter shows in the slot. Dragging from
        // the slot to Away returns the tile home and empties the slot.
        Drag(tile, At(slot));
        Assert.False(tile.IsVisible());
        Assert.Equal(Item("SqSrcText1").GetText(), TextOf(slot));
        Drag(slot, Away);
        Assert.True(tile.IsVisible() && tile.GetAnchorOffset() == home && TextOf(slot) == "");

        for (int attempt = 1; attempt <= 2; attempt++)
        {
            // Two wrong fills: after each, tile 1 comes back, and one failure is logged in all.
            Fill(false);
            Assert.True(RunUntil(() => tile.IsVisible()));
        }
        Assert.Single(Host.Log, l => l.StartsWith("[log] CM failure "));
        // After the second wrong try, tile 1's slot keeps its letter and is disabled.
        Assert.Equal(Item("SqSrcText1").GetText(), TextOf(slot));
        Assert.True(slot.FindChildItemAt(0)._Disabled);

        // Built before the right fill: one letter sound per visible gap slot, from A upward, which
        // the next prompt must read in that order.
        string[] reading = Enumerable.Range(0, Enumerable.Range(1, 8).Count(n => Item("SqDestSlot" + n).IsVisible()))
            .Select(n => "[sound] VoLtr" + (char)('A' + n)).ToArray();
        Fill(true);
        int mark = Host.Log.Count;
        Assert.True(Prompted(2));
        Assert.Equal(reading, Host.Log.Skip(mark).Where(l => l.StartsWith("[sound] VoLtr")));
        Fill(true);
        Assert.True(Prompted(3));
        Fill(true);

        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        Assert.True(RunUntil(() => done.IsVisible()));
        // Round one took wrong tries, so only 2 of 3 rounds count as correct.
        Assert.Contains("[log] CM round ends: 2 of 3 correct, mastered True", Host.Log);
        Click(At(done.FindItem("BtnDoneDB")));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }

    [Fact]
    public void AThirdWrongTryFillsInTheAnswerAndIncompleteGoesOnToTheNextRandomGame()
    {
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        for (int round = 1; round <= 3; round++)
        {
            Assert.True(Prompted(round));
            for (int attempt = 1; attempt <= 3; attempt++)
            {
                Fill(false);
                // After each wrong fill, waits for tile 1 to return or, after the third, for this
                // round's correct-sequence sound.
                Assert.True(RunUntil(() => Item("SqSrcSlot1").IsVisible() || Host.Log.Count(l => l == "[sound] VoSqCorrectSequence") == round));
            }
            // The third wrong try fills in the answer, so gap n holds 'A' + n - 1.
            Assert.True(Enumerable.Range(1, 8).Where(n => Item("SqDestSlot" + n).IsVisible())
                .All(n => TextOf(Item("SqDestSlot" + n)) == ((char)('A' + n - 1)).ToString()));
        }
        UiXsIncompleteDB incomplete = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsIncompleteDB>();
        Assert.True(RunUntil(() => incomplete.IsVisible()));
        Assert.Contains("[log] CM round ends: 0 of 3 correct, mastered False", Host.Log);

        int mark = Host.Log.Count;
        // In random mode, Incomplete loads another game rather than the hub and adds no star.
        Click(At(incomplete.FindItem("BtnIncompleteDB")));
        Assert.True(RunUntil(() => Host.Log.Skip(mark).Any(l => l.StartsWith("[level] "))));
        Assert.DoesNotContain("[level] LearningHouse", Host.Log.Skip(mark));
        Assert.Equal(0, LhGameManager.m_starCount);
    }

    [Fact]
    public void ATileDroppedOnAFilledSlotTakesItsPlaceAndOneDroppedOnAGivenLetterGoesHome()
    {
        UiItem first = Item("SqSrcSlot1"), slot = SlotOf(1);
        Vector2 home = first.GetAnchorOffset();
        Drag(first, At(slot));
        // A second tile dropped on a filled slot takes its place and sends the first tile back.
        Drag(Item("SqSrcSlot2"), At(slot));
        Assert.Equal(Item("SqSrcText2").GetText(), TextOf(slot));
        Assert.True(first.IsVisible());

        // A visible slot that shows a letter and is not the slot just used, so its letter was
        // given by the round.
        UiItem given = Enumerable.Range(1, 8).Select(n => Item("SqDestSlot" + n)).First(s => s.IsVisible() && TextOf(s) != "" && s != slot);
        string letter = TextOf(given);
        // Clicking a given letter changes nothing: the first tile stays home and interactive, and
        // the letter stays.
        Click(At(given));
        Assert.True(first.GetAnchorOffset() == home && first._Interactive && TextOf(given) == letter);
    }

    [Fact]
    public void BackLeavesForTheHubEvenInRandomMode()
    {
        LhGameManager.SetGameMode(GAME_MODE.RANDOM);
        // Back goes to the hub even in random mode.
        Click(At(GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsAppButtons>().FindItem("XsBtnBack")));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }
}
