// Jigsaw (JgJigsaw), its level loaded directly (the demo locks its hat): a round in random mode through its level
// set-up and input, then the rules of a drop and the way back.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the jigsaw mini-game (activity 9) through the test host. Loose pieces are found by name,
/// and each drop is aimed from the game's own private table of piece places.
/// </summary>
public class JgTests : EngineTest
{
    private UiJgMain mJg;

    /// <summary>
    /// Sets the mode before the mini-game starts, so the round is built in that mode. The UI is
    /// looked up only after the short intro sound is logged, because every helper reads mJg.
    /// </summary>
    private void Start(GAME_MODE inMode)
    {
        LoadActivities();
        LhGameManager.SetGameMode(inMode);
        LhGameManager.startMiniGame(9);
        Assert.True(RunUntil(() => Host.Log.Contains("[sound] VoJgShortIntro")));
        mJg = GameObject.Find("PfUiJgMain").GetComponent<UiJgMain>();
    }

    private static void Drag(Vector3 inFrom, Vector3 inTo)
    {
        // The press starts on inFrom itself at i = 0, and five more held steps reach inTo (t =
        // 0.2, 0.4 … 1) before the release lands there. A call with the same start and end
        // therefore acts as a click.
        Mouse(inFrom, false);
        for (int i = 0; i <= 5; i++)
            Mouse(Vector3.Lerp(inFrom, inTo, i / 5f), true);
        Mouse(inTo, false);
    }

    // The loose piece on top, the one a press on its centre takes.
    private UiItem Top()
    {
        // A placed piece stops being interactive, so it drops out of this search; null means every
        // piece is placed.
        return mJg._Items.LastOrDefault(i => i.GetName().StartsWith("Piece") && i._Interactive);
    }

    // The top-left corner of the piece's place.
    private Vector2 Home(UiItem inPiece)
    {
        FieldInfo field = typeof(UiJgMain).GetField("mPiecePosLists", BindingFlags.NonPublic | BindingFlags.Instance);
        // Index 0 picks the first list of places. The piece's index is its name after the five
        // letters "Piece", so "Piece3" reads entry 3. If the private field is renamed, GetField
        // returns null and this line throws.
        return ((List<Vector2[]>)field.GetValue(mJg))[0][int.Parse(inPiece.GetName().Substring(5))];
    }

    // Where to let go of the piece to put its top-left corner inOffX, inOffY pixels (right, down) from its place.
    private Vector3 Place(UiItem inPiece, int inOffX = 0, int inOffY = 0)
    {
        Texture t = inPiece.GetTexture();
        // Places are top-left offsets with y growing downward, so half the texture is added to
        // reach the centre and y is flipped against a 600-pixel screen. For example, place (100,
        // 200), a texture 80 by 60 and no offset give (140, 370).
        return new Vector3(Home(inPiece).x + t.width / 2 + inOffX, 600 - (Home(inPiece).y + t.height / 2 + inOffY), 0);
    }

    [Fact]
    public void SixPiecesPutInPlaceSayThePicturesWordAndDoneStartsTheNextRandomGame()
    {
        Start(GAME_MODE.RANDOM);
        // 21 is the length of the prefix "[log] answerItem vo: ", so what is left is the word's
        // clip name.
        string word = Host.Log.First(l => l.StartsWith("[log] answerItem vo: ")).Substring(21);
        UiItem piece = Top();
        // A drop far from any place leaves the piece where it fell, still loose, and the last
        // sound logged is the drop.
        Drag(At(piece), new Vector3(700, 450, 0));
        Assert.Equal(new Vector3(700, 450, 0), At(piece));
        Assert.True(piece._Interactive);
        Assert.Equal("[sound] SfxJgDrop", Host.Log.Last());

        for (int n = 0; n < 6; n++)
        {
            int placed = Host.Log.Count(l => l == "[sound] SfxJgCorrect");
            piece = Top();
            Drag(At(piece), Place(piece));
            Assert.Equal(placed + 1, Host.Log.Count(l => l == "[sound] SfxJgCorrect"));
        }
        Assert.Null(Top());
        UiXsDoneDB done = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsDoneDB>();
        Assert.False(done.IsVisible());
        // The picture's word is already heard while the Done dialog is still hidden.
        Assert.Contains("[sound] " + word, Host.Log);
        Assert.True(RunUntil(() => done.IsVisible()));
        int mark = Host.Log.Count;
        Drag(At(done.FindItem("BtnDoneDB")), At(done.FindItem("BtnDoneDB")));
        // In random mode, Done counts a star and a new level load follows.
        Assert.Equal(1, LhGameManager.m_starCount);
        Assert.True(RunUntil(() => Host.Log.Skip(mark).Any(l => l.StartsWith("[level] "))));
    }

    [Fact]
    public void APieceSnapsOnlyWithinHalfItsSizeOfItsPlaceAndStaysThereAndBackLeavesAtAnyTime()
    {
        Start(GAME_MODE.NORMAL);
        UiItem piece = Top();
        Texture t = piece.GetTexture();
        // A miss of exactly half the width here, or of half the height below, does not snap. The
        // bound is strict, with integer halves, so a texture 80 wide snaps at 39 pixels off but
        // not at 40.
        Drag(At(piece), Place(piece, t.width / 2, 0));
        Assert.True(piece._Interactive);
        Drag(At(piece), Place(piece, 0, -(t.height / 2)));
        Assert.True(piece._Interactive);
        // One pixel inside both bounds does snap: the piece takes its exact place and stops taking
        // input.
        Drag(At(piece), Place(piece, t.width / 2 - 1, 1 - t.height / 2));
        Assert.False(piece._Interactive);
        Assert.Equal(Home(piece), piece.GetAnchorOffset());

        int mark = Host.Log.Count;
        // A placed piece ignores a later drag: it stays put and no pickup sound plays.
        Drag(At(piece), new Vector3(700, 450, 0));
        Assert.Equal(Home(piece), piece.GetAnchorOffset());
        Assert.DoesNotContain("[sound] SfxJgPickup", Host.Log.Skip(mark));
        // Back is pressed mid-round, with pieces still loose, and still leads to the hub.
        UiItem back = GameObject.Find("PfUiXsAppButtons").GetComponent<UiXsAppButtons>().FindItem("XsBtnBack");
        Drag(At(back), At(back));
        Assert.True(RunUntil(() => Application.loadedLevelName == "LearningHouse"));
    }
}
