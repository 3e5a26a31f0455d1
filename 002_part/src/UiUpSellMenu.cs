/*
 * An upsell dialog that is shown and hidden only through SetDisplay. Showing stores a callback
 * object and message name, takes exclusive focus and sets the labels of the two buttons. Hiding
 * sends that message with a bool that is true after Buy Now or Close and false after Maybe Later,
 * then releases focus and disables the dialog.
 */
using UnityEngine;

public class UiUpSellMenu : UiInterface
{
    private UiItem mTxtDescription;
    private UiItem mBtnBuyNow;
    private UiItem mBtnMaybeLater;
    private UiItem mAniAllGames;
    private UiItem mBtnDbClose;
    private UiItem mBkgGenericDb;

    GameObject pGOCallBack;
    string pCallBackMsgObj;
    /// <summary>
    /// Reset to false on each show, so a hide that follows no yes press reports false.
    /// </summary>
    bool bYesBtnPressed;

    public override void Initialize()
    {
        base.Initialize();
        mTxtDescription = FindItem("TxtDescription");
        mBtnBuyNow = FindItem("BtnBuyNow");
        mBtnMaybeLater = FindItem("BtnMaybeLater");
        mAniAllGames = FindItem("AniAllGames");
        mBtnDbClose = FindItem("BtnDbClose");
        mBkgGenericDb = FindItem("BkgGenericDb");
    }

    public override void ProcessClicked(UiItem item)
    {
        base.ProcessClicked(item);
		
        if (item == mTxtDescription)
        {

        }
        else if (item == mBtnBuyNow)
        {
						UtDebug.Log("Ad : STORE_OPEN ");
                        Application.OpenURL(LhGameManager._AndroidFullVersionLink);
			
            SnChannel.MuteAll(false);

            bYesBtnPressed = true;
            // Hiding is what delivers the callback, so the flag has to be set before this call.
            SetDisplay(false, string.Empty, string.Empty, null, string.Empty);
        }
        else if (item == mBtnMaybeLater)
        {
            bYesBtnPressed = false;
            SetDisplay(false, string.Empty, string.Empty, null, string.Empty);
        }
        else if (item == mAniAllGames)
        {
        }
        else if (item == mBtnDbClose)
        {
            SnChannel.MuteAll(false);
            bYesBtnPressed = true;
            SetDisplay(false, string.Empty, string.Empty, null, string.Empty);
        }
        else if (item == mBkgGenericDb)
        {
        }
        // The click is marked as handled for every item, including items that take no action.
        MarkInputProcessed();
    }

    // main method
    public void SetDisplay(bool bDisplay, string YesBtnTxt, string NoBtnTxt, GameObject go, string MsgObj)
    {

        if (bDisplay)
        {

            bYesBtnPressed = false;
            pGOCallBack = go;
            pCallBackMsgObj = MsgObj;

            // Skips taking exclusive focus again when this menu already holds it.
            if (_GlobalExclusiveInt != this)
            {
                SetExclusive(this, new Color(0.0f, 0.0f, 0.0f, 0.5f));
            }
            mBtnBuyNow.FindChildItemAt(0).SetText(YesBtnTxt);
            mBtnMaybeLater.FindChildItemAt(0).SetText(NoBtnTxt);

            enabled = true;
            SetVisibility(true);
        }
        else
        {

            // The message is sent only if a target was given at show time; without options,
            // Unity's SendMessage expects a receiver for pCallBackMsgObj on that object.
            if (pGOCallBack)
                pGOCallBack.SendMessage(pCallBackMsgObj, bYesBtnPressed);

            pGOCallBack = null;
            pCallBackMsgObj = string.Empty;

            SetExclusive(null, new Color(0.0f, 0.0f, 0.0f, 0.5f));
            enabled = false;
            SetVisibility(false);
        }
    }
}
