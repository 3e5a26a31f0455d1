using UnityEngine;

// The mini-games' toolbar (XsBtnBack, XsBtnHelp, XsBtnSpeaker, SkipBtn): a click reaches ProcessClicked on the
// message forward object, the game.
public class UiXsAppButtons : UiInterface
{
    public GameObject _MessageForwardObject;

    public void SetMessageForwardObject(GameObject inObject)
    {
        _MessageForwardObject = inObject;
    }

    public void Disable()
    {
        SetDisabled(true);
    }

    public override void ProcessClicked(UiItem inItem)
    {
        base.ProcessClicked(inItem);
        Forward(inItem);
    }

    // The app sent to the background or brought back: the game hears it as PauseGame, if it has one.
    private void OnApplicationPause(bool inPause)
    {
        if (_MessageForwardObject != null)
        {
            _MessageForwardObject.SendMessage("PauseGame", inPause, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Forward(UiItem inItem)
    {
        if (_MessageForwardObject != null)
        {
            _MessageForwardObject.SendMessage("ProcessClicked", inItem, SendMessageOptions.DontRequireReceiver);
        }
    }
}
