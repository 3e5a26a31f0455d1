using UnityEngine;

// The mini-games' "done" dialog (BtnDoneDB), beside the toolbar; its button's click goes to the game.
public class UiXsDoneDB : UiInterface
{
    public AudioClip _DoneVO;

    public override void Show(bool inPlayAudio)
    {
        SetVisibility(true);
        if (inPlayAudio)
        {
            SnChannel.Play(_DoneVO, "VO_Pool", true);
        }
    }

    public override void ProcessClicked(UiItem inItem)
    {
        base.ProcessClicked(inItem);
        SetVisibility(false);
        GetComponent<UiXsAppButtons>().Forward(inItem);
    }
}
