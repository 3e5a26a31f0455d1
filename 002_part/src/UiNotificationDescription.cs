/*
 * A dialog that shows the description of one news item. Both of its buttons notify _MessageObject
 * and then destroy the dialog. Close sends CloseNewsScreen, so the receiver can shut the whole
 * news screen. OK sends DescriptionDlgClosed, so only the detail view ends.
 */
using UnityEngine;

public class UiNotificationDescription : UiInterface
{
    private UiItem mBtnClose;
    private UiItem mBtnOK;

    public GameObject _MessageObject;

    public override void Initialize()
    {
        base.Initialize();
        mBtnClose = FindItem("BtnClose");
        mBtnOK = FindItem("BtnOK");
    }

    public override void ProcessClicked(UiItem inItem)
    {
        base.ProcessClicked(inItem);

        if (inItem == mBtnClose)
        {
            //close the news dialog
            CloseNewsScreen();
        }
        else if (inItem == mBtnOK)
        {
            CloseDescriptionDlg();
        }
    }

    public void CloseDescriptionDlg()
    {
        // _MessageObject may be unset here, and DontRequireReceiver means a target with no handler
        // raises no error.
        if (_MessageObject)
        {
            _MessageObject.SendMessage("DescriptionDlgClosed", SendMessageOptions.DontRequireReceiver);
        }

        //close this dialog.
        Object.Destroy(gameObject);
    }

    public void CloseNewsScreen()
    {
        if (_MessageObject)
        {
            _MessageObject.SendMessage("CloseNewsScreen", SendMessageOptions.DontRequireReceiver);
        }

        //close this dialog.
        Object.Destroy(gameObject);
    }

}
