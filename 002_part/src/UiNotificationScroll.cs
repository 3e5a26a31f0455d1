/*
 * A scroll list for the news screen. On a selection it marks the picked item's parent as selected,
 * then tells the owning UiNotificationNews to open that item's description.
 */
using UnityEngine;

public class UiNotificationScroll : UiScrollMenu
{
    private UiNotificationNews mUiNotificationNews;

    public override void Start()
    {
        base.Start();
        mUiNotificationNews = (UiNotificationNews)mParentInterface;
    }

    public override void ProcessSelected(UiItem item, int idx)
    {
        base.ProcessSelected(item, idx);

        UtDebug.Log("item = " + item.GetName());
        UtDebug.Log("parent = " + item.GetParentItem().GetName());

        SetSelectedItem(item.GetParentItem());
        
       //select item
        mUiNotificationNews.SeletedNewsItem();
    }
}
