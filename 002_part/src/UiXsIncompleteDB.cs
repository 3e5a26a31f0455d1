using UnityEngine;

// The mini-games' "try again" dialog (BtnIncompleteDB), beside the toolbar; its button's click goes to the game.
public class UiXsIncompleteDB : UiInterface
{
    public AudioClip _IncompleteVO;

    public void Show()
    {
        Show(true);
    }

    public override void Show(bool inPlayAudio)
    {
        SetVisibility(true);
        if (inPlayAudio)
        {
            SnChannel.Play(_IncompleteVO, "VO_Pool", true);
        }
    }

    public override void ProcessClicked(UiItem inItem)
    {
        base.ProcessClicked(inItem);
        SetVisibility(false);
        GetComponent<UiXsAppButtons>().Forward(inItem);
    }
}
