/*
 * Drives the no-connection popup, whose OK button reverses the error state set when More Games
 * fails offline. It hides itself, unmutes sound, unblocks lesson input, shows the learning-house
 * UI and resumes idle voice-overs.
 */
using UnityEngine;

/// <summary>
/// UiConnectionError is the class of No Internet Connection screen.
/// </summary>
public class UiConnectionError : UiInterface 
{
  public UiLearningHouse _Learning;
  public LhLessonMenu _lessonMenu;
  public UiMainMenu _MainMenu;
  
  private UiItem  mOk;
  private UiItem mTitle;
  
  public override void Initialize()
  {
    base.Initialize ();
    mOk = FindItem("BtnOk");
    mTitle = FindItem("TxtTitle");
  }
   
  public override void ProcessClicked(UiItem item)
  {
     if( item == mOk)
    {
      SetVisibility(false);
      
      SnChannel.MuteAll(false);
      _lessonMenu._BlockInput = false;
      _Learning.SetVisibility(true);
      _lessonMenu.PlayIdleVos(true);
      // The main menu is shown again only when _lessonMenu.mUpdateActive is false.
      if (!_lessonMenu.mUpdateActive) 
      {
        _MainMenu.SetVisibility(true);
      }
      // Clears input state so the OK click is not picked up again by other UI.
      Input.ResetInputAxes();
      UiInterface.MarkInputProcessed();
    }
  }
    
  public void SetMessage(string msgText)
  {
    mTitle.SetText(msgText);
  }
}
