// The UI framework: mouse dispatch, hover and tooltips, exclusivity, items, flashing and blends, the toolbar.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UiTests : EngineTest
{
    /// <summary>
    /// Each callback is appended with its item's name, so both the order and the receiver of events
    /// can be checked.
    /// </summary>
    public class RecordingScreen : UiInterface
    {
        public List<string> mHeard = new List<string>();

        public override void ProcessClicked(UiItem inItem) { mHeard.Add("click:" + inItem.GetName()); }
        public override void ProcessMouseDown(UiItem inItem) { mHeard.Add("down:" + inItem.GetName()); }
        public override void ProcessHoverEnter(UiItem inItem) { mHeard.Add("enter:" + inItem.GetName()); }
        public override void ProcessHoverExit(UiItem inItem) { mHeard.Add("exit:" + inItem.GetName()); }
        public override void EndColorBlendTo(UiItem inItem) { mHeard.Add("blended:" + inItem.GetName()); }
    }

    /// <summary>
    /// A click hides this screen, shows mNext and marks the input processed. The test checks that
    /// the same click reaches neither Under nor the newly shown Next.
    /// </summary>
    public class Opener : RecordingScreen
    {
        public UiInterface mNext;

        public override void ProcessClicked(UiItem inItem)
        {
            base.ProcessClicked(inItem);
            SetVisibility(false);
            mNext.SetVisibility(true);
            MarkInputProcessed();
        }
    }

    /// <summary>
    /// Game is a plain MonoBehaviour whose private ProcessClicked can only be reached by forwarded
    /// messages.
    /// </summary>
    private class Game : MonoBehaviour
    {
        public List<string> mHeard = new List<string>();

        private void ProcessClicked(UiItem inItem) { mHeard.Add(inItem.GetName()); }
    }

    /// <summary>
    /// Each button is 100x50 pixels, so one at 0,0 contains the point (50, 25) used by the tests.
    /// </summary>
    private static UiButton Button(string inName, float inX, float inY)
    {
        UiButton b = new UiButton();
        b.SetName(inName);
        b.SetPosition(inX, inY);
        b.SetScaleInPixels(100, 50);
        return b;
    }

    /// <summary>
    /// Items are added between BeginSetUp and EndSetUp, so the screen's set-up sees them already in
    /// place.
    /// </summary>
    private static T NewScreen<T>(string inName, params UiItem[] inItems) where T : UiInterface
    {
        Host.BeginSetUp();
        T ui = new GameObject(inName).AddComponent<T>();
        ui._Items.AddRange(inItems);
        Host.EndSetUp();
        return ui;
    }

    /// <summary>
    /// The y argument counts from the top of a 600-pixel-high screen, so 25 from the top becomes
    /// 575.
    /// </summary>
    private static void Mouse(float inX, float inYFromTop, bool inHeld)
    {
        Host.SetMouse(new Vector3(inX, 600 - inYFromTop, 0), inHeld);
        Host.Step();
    }

    [Fact]
    public void PressOnOneItemAndReleaseOnAnotherWithHoverAndTooltip()
    {
        UiButton tile = Button("Tile", 0, 0);
        tile.SetToolTipSound(new AudioClip("SayTile", 1f));
        UiButton box = Button("Box", 300, 0);
        // Label is a non-interactive child of Box; the release over Box still clicks Box, and
        // FindItem still finds the child.
        UiItem label = Button("Label", 10, 10);
        box.AddChildItem(label);
        label.SetInteractive(false);
        RecordingScreen ui = NewScreen<RecordingScreen>("Ui", tile, box);

        // The sequence is hover, press on Tile, drag onto Box, release, then move away. The click
        // goes to Box, where the button was released, and no click reaches Tile. Hovering Tile
        // plays its tooltip sound.
        Mouse(50, 25, false);
        Mouse(50, 25, true);
        Mouse(350, 25, true);
        Mouse(350, 25, false);
        Mouse(700, 500, false);

        Assert.Equal(new[] { "enter:Tile", "down:Tile", "exit:Tile", "enter:Box", "click:Box", "exit:Box" }, ui.mHeard);
        Assert.Contains("[sound] SayTile", Host.Log);
        Assert.Same(label, ui.FindItem("Label"));
    }

    [Fact]
    public void ExclusiveNewerAndProcessedInputKeepOtherInterfacesOut()
    {
        // All three screens have a button at 0,0, and Next starts hidden.
        RecordingScreen under = NewScreen<RecordingScreen>("Under", Button("Under", 0, 0));
        Opener opener = NewScreen<Opener>("Opener", Button("Open", 0, 0));
        RecordingScreen next = NewScreen<RecordingScreen>("Next", Button("Next", 0, 0));
        next._Visible = false;
        opener.mNext = next;
        // While Opener is exclusive with Under, only Under gets the press and click, and Opener
        // hears nothing.
        opener.SetExclusive(under);
        Mouse(50, 25, true);
        Mouse(50, 25, false);
        Assert.Equal(new[] { "enter:Under", "down:Under", "click:Under" }, under.mHeard);
        Assert.Empty(opener.mHeard);

        // Once exclusivity is cleared, Opener gets the click. Under hears no click after its first
        // three entries, and Next, which Opener shows during that click, gets none either.
        opener.SetExclusive(null);
        Mouse(50, 25, true);
        Mouse(50, 25, false);
        Assert.Contains("click:Open", opener.mHeard);
        Assert.DoesNotContain("click:Under", under.mHeard.GetRange(3, under.mHeard.Count - 3));
        Assert.Empty(next.mHeard.FindAll(h => h.StartsWith("click")));
    }

    [Fact]
    public void InsertMovesAnItemAndFlashAndBlendRunOut()
    {
        UiButton a = Button("A", 0, 0);
        UiButton b = Button("B", 0, 0);
        RecordingScreen ui = NewScreen<RecordingScreen>("Ui", a, b);
        // Inserting A at the end leaves the count at 2, so A is moved rather than added twice, and
        // a click at its spot lands on A.
        ui.InsertItemAt(a, ui.GetNumItems());
        Assert.Equal(2, ui.GetNumItems());
        Mouse(50, 25, true);
        Mouse(50, 25, false);
        Assert.Contains("click:A", ui.mHeard);

        // The flash uses a 0.1 s step and a count of 2: B is hidden at 0.12 s and visible again by
        // 0.32 s.
        b.StartFlashing(0.1f, 2, false);
        Host.Run(0.12f);
        Assert.False(b.IsVisible());
        Host.Run(0.2f);
        Assert.True(b.IsVisible());

        // After 0.3 s, past the 0.2 s blend, the colour has reached clear and EndColorBlendTo has
        // been called for A.
        a.ColorBlendTo(Color.white, Color.clear, 0.2f);
        Host.Run(0.3f);
        Assert.Equal(Color.clear, a.GetBlendColor());
        Assert.Contains("blended:A", ui.mHeard);
    }

    [Fact]
    public void ToolbarAndDialogForwardClicksToAMonoBehaviourGame()
    {
        Game game = new GameObject("Game").AddComponent<Game>();
        Host.BeginSetUp();
        // The toolbar and the done dialog share one GameObject, and the toolbar forwards to Game.
        // Both the Back click and the done click reach Game, and the done click hides the dialog.
        GameObject bar = new GameObject("PfUiXsAppButtons");
        UiXsAppButtons toolbar = bar.AddComponent<UiXsAppButtons>();
        toolbar._Items.Add(Button("XsBtnBack", 0, 0));
        toolbar._MessageForwardObject = game.gameObject;
        UiXsDoneDB done = bar.AddComponent<UiXsDoneDB>();
        done._Items.Add(Button("BtnDoneDB", 300, 300));
        done._Visible = false;
        Host.EndSetUp();

        Mouse(50, 25, true);
        Mouse(50, 25, false);
        done.Show(false);
        Mouse(350, 325, true);
        Mouse(350, 325, false);
        Assert.Equal(new[] { "XsBtnBack", "BtnDoneDB" }, game.mHeard);
        Assert.False(done._Visible);
    }
}
