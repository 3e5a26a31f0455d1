/*
 * Forms a tree of screen items. Each item stores its layout in _Info and is linked to its
 * interface and parent by SetOwner. It finds its screen rectangle by adding its offset to a base
 * point taken from its parent or its anchor. Hit tests walk the tree with children first.
 * UpdateItem advances flashing, moves and colour blends down the tree each frame and reports
 * finished moves and blends to mInterface, so mInterface must be set before any of them ends.
 */
using System.Collections.Generic;
using UnityEngine;

// An item of a UiInterface, in screen pixels measured from the top. A top-level item's position is an offset from
// its anchor; a child's is an offset from its parent's position. With centre registration the position is the
// item's centre, else its top-left corner. Its size is its texture's unless set in pixels.
[System.Serializable]
public class UiItem
{
    public UiItemInfo _Info = new UiItemInfo();
    public string _Text = "";
    public bool _Visible = true;
    public bool _Interactive = true;
    public bool _Disabled = false;
    public bool _CenterReg = false;
    /// <summary>
    /// Zero means the texture's own size is used; SetScaleInPixels sets it.
    /// </summary>
    public Vector2 _Size;
    public Color _BlendColor = Color.white;
    public AudioClip _ToolTipSound;
    public List<UiItem> _ChildItems = new List<UiItem>();

    /// <summary>
    /// Not serialized: it is set by SetOwner or by the constructor that builds an item in code.
    /// </summary>
    [System.NonSerialized]
    protected UiInterface mInterface;
    [System.NonSerialized]
    private UiItem mParent;
    [System.NonSerialized]
    private GrBitmap mClickMask;

    /// <summary>
    /// A positive interval means flashing is running; zero means it is off.
    /// </summary>
    private float mFlashInterval;
    private int mFlashCount;
    private float mFlashTimer;
    private bool mFlashEndVisible;

    /// <summary>
    /// A move is running while its duration is positive; the positions are offsets, in the same
    /// terms as _Info._Pos.
    /// </summary>
    private Vector2 mMoveFrom;
    private Vector2 mMoveTo;
    private float mMoveTime;
    private float mMoveDuration;

    private Color mBlendFrom;
    private Color mBlendTo;
    private float mBlendTime;
    private float mBlendDuration;

    public UiItem()
    {
    }

    public UiItem(UiItemInfo inInfo)
    {
        _Info = inInfo;
    }

    /// <summary>
    /// Builds an item in code, tied to inInterface, with no parent until it is added as a child.
    /// </summary>
    public UiItem(UiInterface inInterface, Texture inTexture, int inX, int inY, int inPriority)
    {
        mInterface = inInterface;
        _Info._Bitmap = inTexture;
        _Info._Pos = new Vector2(inX, inY);
        _Info._Priority = inPriority;
    }

    // Links the item and its children to their interface and parents.
    public void SetOwner(UiInterface inInterface, UiItem inParent)
    {
        mInterface = inInterface;
        mParent = inParent;
        foreach (UiItem child in _ChildItems)
        {
            child.SetOwner(inInterface, this);
        }
    }

    public UiItem Duplicate()
    {
        // MemberwiseClone shares reference fields, so the info and the child list are rebuilt;
        // only the five info fields below carry over, and the copy's children still need SetOwner
        // on the copy to point at it.
        UiItem copy = (UiItem)MemberwiseClone();
        copy._Info = new UiItemInfo();
        copy._Info._Name = _Info._Name;
        copy._Info._Bitmap = _Info._Bitmap;
        copy._Info._Pos = _Info._Pos;
        copy._Info._Priority = _Info._Priority;
        copy._Info._Anchor = _Info._Anchor;
        copy._ChildItems = new List<UiItem>();
        foreach (UiItem child in _ChildItems)
        {
            copy._ChildItems.Add(child.Duplicate());
        }
        return copy;
    }

    public string GetName() { return _Info._Name; }
    public void SetName(string inName) { _Info._Name = inName; }
    public string GetText() { return _Text; }
    public void SetText(string inText) { _Text = inText; }
    public Texture GetTexture() { return _Info._Bitmap; }
    public void SetTexture(Texture inTexture) { _Info._Bitmap = inTexture; }
    public bool IsVisible() { return _Visible; }
    public void SetVisibility(bool inVisible) { _Visible = inVisible; }
    public void SetInteractive(bool inInteractive) { _Interactive = inInteractive; }
    public void SetDisabled(bool inDisabled) { _Disabled = inDisabled; }
    public void Enable() { _Disabled = false; }
    public void Disable() { _Disabled = true; }
    public void SetCenterReg(bool inCenter) { _CenterReg = inCenter; }
    public void SetScaleInPixels(int inWidth, int inHeight) { _Size = new Vector2(inWidth, inHeight); }
    public Color GetBlendColor() { return _BlendColor; }
    public void SetBlendColor(Color inColor) { _BlendColor = inColor; }
    public void SetToolTipSound(AudioClip inClip) { _ToolTipSound = inClip; }
    public AudioClip GetToolTipSoundClip() { return _ToolTipSound; }
    public UiItem GetParentItem() { return mParent; }
    /// <summary>
    /// Returns the stored offset from the anchor or parent, not a screen point.
    /// </summary>
    public Vector2 GetAnchorOffset() { return _Info._Pos; }

    public void SetPosition(float inX, float inY)
    {
        _Info._Pos = new Vector2(inX, inY);
    }

    public void SetPosition(float inX, float inY, bool inOnScreen)
    {
        if (inOnScreen)
        {
            SetToScreenPosition(inX, inY);
        }
        else
        {
            SetPosition(inX, inY);
        }
    }

    public void SetToScreenPosition(float inX, float inY)
    {
        // Example: a CENTER-anchored item on an 800 by 600 screen has base (400, 300), so screen
        // point (500, 350) is stored as offset (100, 50).
        _Info._Pos = new Vector2(inX, inY) - GetBasePoint();
    }

    private Vector2 GetBasePoint()
    {
        // A parent's screen point overrides the anchor, so a child moves with its parent; for a
        // centre-registered parent that point is the parent's centre.
        if (mParent != null)
        {
            return mParent.GetScreenPoint();
        }
        switch (_Info._Anchor)
        {
            case AnchorSide.TOP:
                // The halving is integer division, so a width of 801 gives 400.
                return new Vector2(Screen.width / 2, 0);
            case AnchorSide.CENTER:
                return new Vector2(Screen.width / 2, Screen.height / 2);
            case AnchorSide.BOTTOM:
                return new Vector2(Screen.width / 2, Screen.height);
        }
        // Any other anchor measures from the screen's top-left corner.
        return Vector2.zero;
    }

    public Vector2 GetScreenPoint()
    {
        return GetBasePoint() + _Info._Pos;
    }

    public Rect GetScreenRect()
    {
        Vector2 size = _Size;
        if (size == Vector2.zero && _Info._Bitmap != null)
        {
            size = new Vector2(_Info._Bitmap.width, _Info._Bitmap.height);
        }
        Vector2 p = GetScreenPoint();
        // Example: a 64 by 32 texture at screen point (100, 100) with centre registration gives
        // the rect (68, 84, 64, 32); with neither a size nor a bitmap the rect is empty and takes
        // no clicks.
        if (_CenterReg)
        {
            p -= size / 2;
        }
        return new Rect(p.x, p.y, size.x, size.y);
    }

    // The visible, interactive, enabled item (a child before its parent) under a screen point.
    public UiItem GetItemAt(Vector2 inPoint)
    {
        if (!_Visible)
        {
            return null;
        }
        // Later children count as on top; a hidden item hides its whole subtree, but a child can
        // still be hit where its parent is not interactive.
        for (int i = _ChildItems.Count - 1; i >= 0; i--)
        {
            UiItem hit = _ChildItems[i].GetItemAt(inPoint);
            if (hit != null)
            {
                return hit;
            }
        }
        if (_Interactive && !_Disabled && GetScreenRect().Contains(inPoint) && HitsMask(inPoint))
        {
            return this;
        }
        return null;
    }

    // Only the mask's opaque pixels take clicks.
    public void SetClickMask(GrBitmap inMask)
    {
        mClickMask = inMask;
    }

    private bool HitsMask(Vector2 inPoint)
    {
        if (mClickMask == null)
        {
            return true;
        }
        Rect r = GetScreenRect();
        // Maps the point into mask pixels and flips y, because texture rows count from the bottom:
        // a 100-pixel rect at the origin with a 50-pixel mask takes point (10, 20) to pixel (5,
        // 40).
        int x = (int)((inPoint.x - r.x) * mClickMask._Texture.width / r.width);
        int y = (int)((r.yMax - inPoint.y) * mClickMask._Texture.height / r.height);
        return mClickMask._Texture.GetPixel(x, y).a > 0.0f;
    }

    public void AddChildItem(UiItem inItem)
    {
        _ChildItems.Add(inItem);
        // The new child and its whole subtree take this item's interface, and the child takes this
        // item as its parent.
        inItem.SetOwner(mInterface, this);
    }

    public void RemoveChildItem(UiItem inItem)
    {
        if (_ChildItems.Remove(inItem))
        {
            // Cleared only when the item was listed; without a parent the item measures from its
            // anchor again.
            inItem.mParent = null;
        }
    }

    public void ClearChildItems()
    {
        foreach (UiItem child in _ChildItems)
        {
            child.mParent = null;
        }
        _ChildItems.Clear();
    }

    public UiItem FindChildItemAt(int inIndex)
    {
        return inIndex < _ChildItems.Count ? _ChildItems[inIndex] : null;
    }

    public UiItem FindChildItem(string inName)
    {
        // Depth first: each child's own name is checked before its descendants, and the first
        // match wins.
        foreach (UiItem child in _ChildItems)
        {
            if (child.GetName() == inName)
            {
                return child;
            }
            UiItem found = child.FindChildItem(inName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // Toggles visibility every interval, inCount times (-1: until stopped).
    protected void Flash(float inInterval, int inCount, bool inEndHidden)
    {
        mFlashInterval = inInterval;
        mFlashCount = inCount;
        mFlashTimer = 0.0f;
        mFlashEndVisible = !inEndHidden;
    }

    public void StopFlashing()
    {
        // Does nothing unless flashing, so it never overrides visibility that other code has set.
        if (mFlashInterval > 0.0f)
        {
            mFlashInterval = 0.0f;
            _Visible = mFlashEndVisible;
        }
    }

    public void MoveTo(Vector2 inPosition, float inSeconds)
    {
        mMoveFrom = _Info._Pos;
        mMoveTo = inPosition;
        mMoveTime = 0.0f;
        // The floor keeps zero seconds valid: the move then finishes, and its end is reported, on
        // the next update.
        mMoveDuration = Mathf.Max(inSeconds, 0.0001f);
    }

    public void StopMoveTo()
    {
        // Freezes the item where it is, and no end is reported.
        mMoveDuration = 0.0f;
    }

    public void ColorBlendTo(Color inFrom, Color inTo, float inSeconds)
    {
        mBlendFrom = inFrom;
        mBlendTo = inTo;
        mBlendTime = 0.0f;
        mBlendDuration = Mathf.Max(inSeconds, 0.0001f);
        _BlendColor = inFrom;
    }

    // Flashing, moves and colour blends over time; the owner hears when a move or blend ends.
    public virtual void UpdateItem(float inDeltaTime)
    {
        if (mFlashInterval > 0.0f)
        {
            mFlashTimer += inDeltaTime;
            if (mFlashTimer >= mFlashInterval)
            {
                mFlashTimer = 0.0f;
                _Visible = !_Visible;
                // Example: interval 0.5 and count 3 toggle at 0.5, 1.0 and 1.5 seconds, then
                // StopFlashing sets the end state; a count of -1 or 0 never reaches zero here.
                if (mFlashCount > 0 && --mFlashCount == 0)
                {
                    StopFlashing();
                }
            }
        }
        if (mMoveDuration > 0.0f)
        {
            mMoveTime += inDeltaTime;
            // Lerp clamps the fraction, so the last step lands exactly on the target even when
            // time overshoots.
            _Info._Pos = Vector2.Lerp(mMoveFrom, mMoveTo, mMoveTime / mMoveDuration);
            if (mMoveTime >= mMoveDuration)
            {
                // Cleared before the report, so a handler that starts a new move is not cancelled.
                mMoveDuration = 0.0f;
                mInterface.EndMoveTo(this);
            }
        }
        if (mBlendDuration > 0.0f)
        {
            mBlendTime += inDeltaTime;
            _BlendColor = Color.Lerp(mBlendFrom, mBlendTo, mBlendTime / mBlendDuration);
            if (mBlendTime >= mBlendDuration)
            {
                mBlendDuration = 0.0f;
                mInterface.EndColorBlendTo(this);
            }
        }
        // Iterates over a snapshot, so children added or removed during an update do not break the
        // loop.
        foreach (UiItem child in _ChildItems.ToArray())
        {
            child.UpdateItem(inDeltaTime);
        }
    }
}
