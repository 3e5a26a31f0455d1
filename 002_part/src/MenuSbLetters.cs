/*
 * Shows a letters menu, gives each item the rollover voice clip from the parent's letter tile data
 * at the same index, then leaves it non-interactive; selection just defers to the base.
 */
using UnityEngine;

public class MenuSbLetters : UiMenu
{
    private UiSbMain mParent;

    // Interface
    public override void Initialize(UiInterface parentInt)
    {
        base.Initialize(parentInt);

        Show(true);

        mParent = (UiSbMain)parentInt;

        for (int i = 0; i < GetNumItems(); i++)
        {
            UiItem item = FindItemAt(i);
            item.SetToolTipSound(mParent._LetterTileData[i].rollOverVO);
        }

        SetInteractive(false);
    }

    //UiItem: item that was selected
    public override void ProcessSelected(UiItem item, int idx)
    {
        base.ProcessSelected(item, idx);
    }
}
