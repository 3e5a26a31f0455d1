using System.Collections.Generic;
using UnityEngine;

// A list of items beside its parent interface (on the same GameObject), which initializes it and hands it the
// clicks on its items: ProcessSelected(item, index of the item's top-level entry).
public class UiMenu : MonoBehaviour
{
    public List<UiItem> _Items = new List<UiItem>();
    public bool _Visible = true;
    public bool _Interactive = true;

    protected UiInterface mParentInterface;
    private UiItem mSelectedItem;

    public virtual void Initialize(UiInterface inParent)
    {
        mParentInterface = inParent;
        foreach (UiItem item in _Items)
        {
            item.SetOwner(inParent, null);
        }
    }

    public virtual void ProcessSelected(UiItem inItem, int inIndex)
    {
    }

    public void Show(bool inShow)
    {
        SetVisibility(inShow);
    }

    public void SetVisibility(bool inVisible)
    {
        _Visible = inVisible;
    }

    public void SetInteractive(bool inInteractive)
    {
        _Interactive = inInteractive;
    }

    public int GetNumItems()
    {
        return _Items.Count;
    }

    public UiItem FindItemAt(int inIndex)
    {
        return _Items[inIndex];
    }

    public UiItem GetSelectedItem()
    {
        return mSelectedItem;
    }

    public void SetSelectedItem(UiItem inItem)
    {
        mSelectedItem = inItem;
    }

    // The index of the top-level item that holds the item, or -1.
    public int IndexOf(UiItem inItem)
    {
        UiItem top = inItem;
        while (top.GetParentItem() != null)
        {
            top = top.GetParentItem();
        }
        return _Items.IndexOf(top);
    }

    public UiItem GetItemAt(Vector2 inPoint)
    {
        if (!_Visible || !_Interactive || !enabled)
        {
            return null;
        }
        for (int i = _Items.Count - 1; i >= 0; i--)
        {
            UiItem hit = _Items[i].GetItemAt(inPoint);
            if (hit != null)
            {
                return hit;
            }
        }
        return null;
    }

    public void UpdateItems(float inDeltaTime)
    {
        foreach (UiItem item in _Items.ToArray())
        {
            item.UpdateItem(inDeltaTime);
        }
    }
}
