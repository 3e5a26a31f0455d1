using UnityEngine;

// A menu whose items are added at run time, each placed below the one before.
public class UiScrollMenu : UiMenu
{
    public virtual void Start()
    {
        mParentInterface = GetComponent<UiInterface>();
    }

    public void AddItem(UiItem inItem)
    {
        if (_Items.Count > 0)
        {
            UiItem last = _Items[_Items.Count - 1];
            inItem.SetPosition(last.GetAnchorOffset().x, last.GetAnchorOffset().y + last.GetScreenRect().height);
        }
        _Items.Add(inItem);
        inItem.SetOwner(mParentInterface, null);
    }

    public void ClearItems()
    {
        _Items.Clear();
        SetSelectedItem(null);
    }

    public int GetSelectedItemIndex()
    {
        return _Items.IndexOf(GetSelectedItem());
    }
}
