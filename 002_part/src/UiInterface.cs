using System.Collections.Generic;
using UnityEngine;

// A screen of items. Its items come from the level set-up; Initialize runs when the object wakes. Each frame it
// steps its items and reads the mouse: hover enter and exit (with the tooltip sound), ProcessMouseDown on a press
// and ProcessClicked on a release over an item, while it is visible, interactive and enabled, no other interface
// is exclusive, no newer interface (drawn over it) has an item there and no interface took this frame's input.
public class UiInterface : MonoBehaviour
{
    /// <summary>
    /// While this is set, only that interface takes input. Null frees all interfaces.
    /// </summary>
    public static UiInterface _GlobalExclusiveInt = null;

    /// <summary>
    /// Kept in creation order; a later entry counts as drawn over an earlier one.
    /// </summary>
    private static List<UiInterface> mInterfaces = new List<UiInterface>();
    /// <summary>
    /// The frame in which input was claimed. For that whole frame no interface, including the one
    /// that claimed it, takes input.
    /// </summary>
    private static int mInputProcessedFrame = -1;

    public List<UiItem> _Items = new List<UiItem>();
    public bool _Visible = true;
    public bool _NotInteractive = false;
    public bool _Disabled = false;

    protected UiMenu[] mMenus = new UiMenu[0];
    private UiItem mHoverItem;

    private void Awake()
    {
        // Destroyed entries are purged here and on each global lookup, so the list does not keep
        // growing.
        RemoveDestroyedInterfaces();
        mInterfaces.Add(this);
        Initialize();
    }

    public virtual void Initialize()
    {
        foreach (UiItem item in _Items)
        {
            item.SetOwner(this, null);
        }
        mMenus = GetComponents<UiMenu>();
        foreach (UiMenu menu in mMenus)
        {
            menu.Initialize(this);
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // The loop runs over a copy, so an item's update may add or remove items.
        foreach (UiItem item in _Items.ToArray())
        {
            item.UpdateItem(Time.deltaTime);
        }
        foreach (UiMenu menu in mMenus)
        {
            menu.UpdateItems(Time.deltaTime);
        }
        // When input is not taken, hover becomes null, so the previous item still gets its
        // ProcessHoverExit.
        UiItem over = TakesInput() && !Covered() ? GetMouseOverItem() : null;
        if (over != mHoverItem)
        {
            if (mHoverItem != null)
            {
                ProcessHoverExit(mHoverItem);
            }
            mHoverItem = over;
            if (over != null)
            {
                ProcessHoverEnter(over);
                if (over.GetToolTipSoundClip() != null)
                {
                    OnToolTipSoundPlay(over);
                }
            }
        }
        // Checked again because the hover handlers may have claimed the input or changed state.
        if (over == null || !TakesInput())
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            ProcessMouseDown(over);
        }
        // Checked again because ProcessMouseDown may have claimed the input, which skips a release
        // in the same frame.
        if (Input.GetMouseButtonUp(0) && TakesInput())
        {
            // Menus get ProcessSelected before the interface's own ProcessClicked.
            foreach (UiMenu menu in mMenus)
            {
                int index = menu.IndexOf(over);
                if (index >= 0)
                {
                    menu.ProcessSelected(over, index);
                }
            }
            ProcessClicked(over);
        }
    }

    // A newer interface (drawn over this one) has an item under the mouse.
    private bool Covered()
    {
        for (int i = mInterfaces.IndexOf(this) + 1; i < mInterfaces.Count; i++)
        {
            UiInterface ui = mInterfaces[i];
            if (ui != null && ui.enabled && ui.gameObject.activeInHierarchy && ui.TakesInput() && ui.GetMouseOverItem() != null)
            {
                return true;
            }
        }
        return false;
    }

    private bool TakesInput()
    {
        // Each condition alone blocks input.
        return _Visible && !_NotInteractive && !_Disabled && mInputProcessedFrame != Time.frameCount &&
            (_GlobalExclusiveInt == null || _GlobalExclusiveInt == this);
    }

    public virtual void Show(bool inShow)
    {
        SetVisibility(inShow);
    }

    public void SetVisibility(bool inVisible)
    {
        _Visible = inVisible;
    }

    public bool IsVisible()
    {
        return _Visible;
    }

    public void SetInteractive(bool inInteractive)
    {
        _NotInteractive = !inInteractive;
    }

    public void SetDisabled(bool inDisabled)
    {
        _Disabled = inDisabled;
    }

    public virtual void ProcessClicked(UiItem inItem)
    {
    }

    public virtual void ProcessMouseDown(UiItem inItem)
    {
    }

    public virtual void ProcessHoverEnter(UiItem inItem)
    {
    }

    public virtual void ProcessHoverExit(UiItem inItem)
    {
    }

    public virtual void OnToolTipSoundPlay(UiItem inItem)
    {
        SnChannel.Play(inItem.GetToolTipSoundClip(), "VO_Pool", false);
    }

    public virtual void EndMoveTo(UiItem inItem)
    {
    }

    public virtual void EndColorBlendTo(UiItem inItem)
    {
    }

    public virtual void OnAnimEnd(UiAnim2D inItem, int inAnim)
    {
    }

    public UiItem FindItem(string inName)
    {
        foreach (UiItem item in _Items)
        {
            if (item.GetName() == inName)
            {
                return item;
            }
            UiItem found = item.FindChildItem(inName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public UiItem AddItem(UiItem inItem)
    {
        int index = 0;
        // A new item goes after every item of equal or higher priority. For example, adding a 3 to
        // priorities [5,3,3,1] puts it at index 3, before the 1.
        while (index < _Items.Count && _Items[index]._Info._Priority >= inItem._Info._Priority)
        {
            index++;
        }
        _Items.Insert(index, inItem);
        inItem.SetOwner(this, null);
        return inItem;
    }

    public UiItem AddItem(Texture inTexture, int inX, int inY, int inPriority)
    {
        return AddItem(new UiItem(this, inTexture, inX, inY, inPriority));
    }

    public UiButton AddButton(Rect inRect, int inPriority)
    {
        UiButton button = new UiButton();
        button.SetName("Button" + _Items.Count);
        button._Info._Pos = new Vector2(inRect.x, inRect.y);
        button._Info._Priority = inPriority;
        button._Size = new Vector2(inRect.width, inRect.height);
        AddItem(button);
        return button;
    }

    // Puts the item at that place in the drawing order (the last is on top), moving it if it is there already.
    public void InsertItemAt(UiItem inItem, int inIndex)
    {
        int current = _Items.IndexOf(inItem);
        if (current >= 0)
        {
            _Items.RemoveAt(current);
        }
        // The index is counted after the item is removed. Anything past the end appends; a
        // negative index throws.
        _Items.Insert(Mathf.Min(inIndex, _Items.Count), inItem);
        inItem.SetOwner(this, null);
    }

    public void RemoveItem(UiItem inItem)
    {
        _Items.Remove(inItem);
    }

    public int GetNumItems()
    {
        return _Items.Count;
    }

    // A copy of the item and its children, owned by this interface but not yet placed in it.
    public UiItem DuplicateItem(UiItem inItem)
    {
        UiItem copy = inItem.Duplicate();
        copy.SetOwner(this, null);
        return copy;
    }

    // The topmost visible, interactive item under the mouse, the menus' items first.
    public UiItem GetMouseOverItem()
    {
        // Input.mousePosition counts y up from the bottom, but items count it down from the top.
        // For example, with a height of 600, a mouse y of 100 becomes 500.
        Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        foreach (UiMenu menu in mMenus)
        {
            UiItem hit = menu.GetItemAt(mouse);
            if (hit != null)
            {
                return hit;
            }
        }
        // The search runs from the last item, the topmost, downward.
        for (int i = _Items.Count - 1; i >= 0; i--)
        {
            UiItem hit = _Items[i].GetItemAt(mouse);
            if (hit != null)
            {
                return hit;
            }
        }
        return null;
    }

    // The item under the mouse in any interface on screen.
    public static UiItem GetGlobalMouseOverItem()
    {
        RemoveDestroyedInterfaces();
        // This goes oldest first, so where interfaces overlap the oldest one's item wins.
        // Interactivity is not checked here.
        foreach (UiInterface ui in mInterfaces)
        {
            if (ui.enabled && ui.gameObject.activeInHierarchy && ui._Visible)
            {
                UiItem hit = ui.GetMouseOverItem();
                if (hit != null)
                {
                    return hit;
                }
            }
        }
        return null;
    }

    private static void RemoveDestroyedInterfaces()
    {
        int index = 0;
        while (index < mInterfaces.Count)
        {
            if (mInterfaces[index] == null)
            {
                mInterfaces.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }
    }

    // No other interface takes this frame's click.
    public static void MarkInputProcessed()
    {
        // This lasts only for the current frame number; input resumes on the next frame.
        mInputProcessedFrame = Time.frameCount;
    }

    public void SetExclusive(UiInterface inTarget)
    {
        // This sets the shared static value, so any interface can make any other one exclusive.
        _GlobalExclusiveInt = inTarget;
    }

    // The dim colour over the other interfaces is not drawn here.
    public void SetExclusive(UiInterface inTarget, Color inDim)
    {
        SetExclusive(inTarget);
    }
}
