// Touch input, swipes and bitmaps.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TouchTests : EngineTest
{
    /// <summary>
    /// Every instance writes to one static list, tagging each entry with its GameObject's name, so
    /// the order across listeners can be checked. The list is cleared at the start of each test
    /// because it outlives them.
    /// </summary>
    private class Listener : MonoBehaviour, ITouchCallback
    {
        public static List<string> sHeard = new List<string>();

        public void OnTouch() { }
        public void OnTap(int inFingers, Vector2 inPosition) { sHeard.Add(name + ":tap"); }
        public void OnFingerUp(int inFingerID, Vector2 inPosition) { }
        public void OnFingerDown(int inFingerID, Vector2 inPosition) { sHeard.Add(name + ":down"); }
        public void OnZoom(bool inZoomIn, float inDistance) { }
        public void OnRotate(bool inRight) { }
        public void OnDragStart(Vector2 inPosition, int inFinger) { sHeard.Add(name + ":dragstart"); }
        public void OnDrag(Vector2 inNewPosition, Vector2 inOldPosition, int inFinger) { }
        public void OnDragEnd(Vector2 inPosition, int inFinger) { sHeard.Add(name + ":dragend"); }
        public void OnGesture(string inGesture) { }
        public void OnFlick(int inFinger, Vector2 inPosition, Vector2 inDelta, int inDirection, int inMagnitude) { sHeard.Add(name + ":flick" + inDirection); }
        /// <summary>
        /// This method is private and matches no ITouchCallback method, so it is reached only by a
        /// message sent by name.
        /// </summary>
        private void OnSwipeLeft() { sHeard.Add(name + ":swipeleft"); }
    }

    /// <summary>
    /// Position and held state are set together and then one frame is stepped, so each change is
    /// seen in its own frame.
    /// </summary>
    private static void Press(float inX, float inY, bool inHeld)
    {
        Host.SetMouse(new Vector3(inX, inY, 0), inHeld);
        Host.Step();
    }

    [Fact]
    public void TapDragAndFlickReachListenersInPriorityOrder()
    {
        Listener.sHeard.Clear();
        new GameObject("PfTouchManager").AddComponent<TouchManager>();
        // Late is added first with 20 and Early second with 1. The expected order puts Early first
        // each time, so the lower number is called first.
        TouchManager.AddListener(new GameObject("Late").AddComponent<Listener>(), 20);
        TouchManager.AddListener(new GameObject("Early").AddComponent<Listener>(), 1);
        // Hover, press, then release 2 px away gives down and tap, not a drag.
        Press(100, 100, false);
        Press(100, 100, true);
        Press(102, 100, false);
        Assert.Equal(new[] { "Early:down", "Late:down", "Early:tap", "Late:tap" }, Listener.sHeard);

        Listener.sHeard.Clear();
        // The press starts at x 100, moves in 40 px steps to 380 and releases at 400, 300 px to
        // the right. That yields dragstart, then per listener dragend followed by flick with
        // direction 3.
        Press(100, 100, true);
        for (int x = 140; x <= 400; x += 40)
            Press(x, 100, true);
        Press(400, 100, false);
        Assert.Equal(new[] { "Early:down", "Late:down", "Early:dragstart", "Late:dragstart", "Early:dragend", "Early:flick3", "Late:dragend", "Late:flick3" }, Listener.sHeard);
    }

    [Fact]
    public void SwipeLeftMessagesTheBook()
    {
        Listener.sHeard.Clear();
        Listener book = new GameObject("Book").AddComponent<Listener>();
        // FingerSwipe sends its messages to the book's GameObject.
        new GameObject("Swipe").AddComponent<FingerSwipe>()._MessageObj = book.gameObject;
        // The finger moves 300 px left and drifts 10 px in y, which gives exactly one swipeleft.
        Press(600, 300, false);
        Press(600, 300, true);
        Press(300, 310, true);
        Press(300, 310, false);
        Assert.Equal(new[] { "Book:swipeleft" }, Listener.sHeard);
    }

    [Fact]
    public void MaskedBlitTakesTheMasksAlphaAndThePicturesColours()
    {
        // The picture is 4x4 with yellow at (3,3), and the mask is 2x2 with clear at (0,0).
        Texture2D picture = new Texture2D(4, 4);
        picture.SetPixel(3, 3, Color.yellow);
        Texture2D mask = new Texture2D(2, 2);
        mask.SetPixel(0, 0, Color.clear);
        GrBitmap pictureBmp = new GrBitmap(picture, false, Color.white);
        // The picture blends One/Zero and the mask Zero/One, and the mask is blitted first.
        pictureBmp.SetBlendMode(BlendOp.One, BlendOp.Zero, RepeatMode.NO_REPEAT);
        GrBitmap maskBmp = new GrBitmap(mask, false, Color.white);
        maskBmp.SetBlendMode(BlendOp.Zero, BlendOp.One, RepeatMode.NO_REPEAT);
        GrBitmap piece = new GrBitmap(new Texture2D(2, 2), true, Color.white);

        maskBmp.BlitTo(piece, 0, 0);
        // Source rect (2,2,2,2) maps onto piece (0,0,2,2), so picture (3,3) lands on piece (1,1).
        // Piece (0,0) ends white with alpha 0, as in the mask.
        pictureBmp.BlitTo(piece, new Rect(2, 2, 2, 2), new Rect(0, 0, 2, 2));

        Assert.Equal(new Color(1, 1, 1, 0), piece._Texture.GetPixel(0, 0));
        Assert.Equal(Color.yellow, piece._Texture.GetPixel(1, 1));
    }
}
