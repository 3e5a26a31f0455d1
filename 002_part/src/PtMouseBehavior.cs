/*
 * Mouse presses on this object play PtMain's current voice-over, but are ignored while its intro
 * is playing.
 */
using UnityEngine;

public class PtMouseBehavior : MonoBehaviour
{
	public UiPtMain	PtMain;

    void Start ()
    {
	
	}
	
    void Update ()
    {
	
	}

    private void OnMouseDown()
    {
        if (PtMain.IsPlayingIntro())
        {
            return;
        }

        PtMain.PlayCurrentMouseVO();
    }

}
