/*
 * A larger upsell dialog that uses the same show-and-hide callback scheme as UiUpSellMenu. It has
 * no button labels to set, and it takes exclusive focus on every show.
 */
using UnityEngine;

public class UiUpSellMenuBig : UiInterface
{

    private UiItem mBtnClose;
    private UiItem mBtnFullVersion;
    private UiItem mBtnMayBeLater;

    GameObject pGOCallBack;
    string pCallBackMsgObj;
    bool pIsYesBtnPressed;

    public override void Initialize()
    {
        base.Initialize();
        mBtnClose = FindItem("BtnClose");
        mBtnFullVersion = FindItem("BtnFullVersion");
        mBtnMayBeLater = FindItem("BtnMayBeLater");
    }

    public override void ProcessClicked(UiItem item)
    {
        // Close and Full Version report true to the callback, while Maybe Later leaves the flag at
        // the false value set on the last show.
        if (item == mBtnClose)
        {
            pIsYesBtnPressed = true;
            SetDisplay(false, null, string.Empty);
        }
        else if (item == mBtnFullVersion)
        {
            pIsYesBtnPressed = true;
            Application.OpenURL(LhGameManager._AndroidFullVersionLink);
            SetDisplay(false, null, string.Empty);
        }
        else if (item == mBtnMayBeLater)
        {
            SetDisplay(false, null, string.Empty);
        }

    }

    public void SetDisplay(bool bDisplay, GameObject go, string MsgObj)
    {

        if (bDisplay)
        {
            // Cleared on each show so that a yes press from an earlier display is never reported.
            pIsYesBtnPressed = false;
            pGOCallBack = go;
            pCallBackMsgObj = MsgObj;

            SetExclusive(this, new Color(0.0f, 0.0f, 0.0f, 0.5f));
            enabled = true;
            SetVisibility(true);
        }
        else
        {

            // The result goes to the object given at show time, carrying whether a yes button was
            // pressed, before the stored references are cleared.
            if (pGOCallBack)
                pGOCallBack.SendMessage(pCallBackMsgObj, pIsYesBtnPressed);

            pGOCallBack = null;
            pCallBackMsgObj = string.Empty;

            SetExclusive(null, new Color(0.0f, 0.0f, 0.0f, 0.5f));
            enabled = false;
            SetVisibility(false);
        }
    }
}
