/*
 * Shows the learning house jump-star reward dialog and picks one of three message sets by
 * comparing PresentData.pInstance.Index with the lesson menu's _StarsToUnlockCode. Below the
 * threshold it shows a star count. When ShowReward is called with the count exactly at the
 * threshold, it shows a first-time code message. Otherwise it shows a code reminder. While the
 * dialog is shown the toolbar is non-interactive. Hiding it through the OK button hides every
 * text, clears the first-time flag, stops the voice-over pool and resets input axes. Initialize
 * must run before Show because it finds the text items.
 */
using UnityEngine;
using System;

/// <summary>
/// UiCodeDB is the class for the reward database for Learning House code.
/// </summary>
public class UiCodeDB : UiInterface
{
  LhLessonMenu mLessonMenu;

  /// <summary>
  /// Set only by ShowReward when the count equals the threshold, and cleared on hide, so a later
  /// Show(true) at the same count shows the reminder instead.
  /// </summary>
  bool mCodeEarned = false;

  UiItem mTxtJumpStarCount;   
  string mTxtJumpStarCountTemplate;
  UiItem mTxtJumpStarCongrats;    
  UiItem mTxtJumpStarMessage; 
  UiItem mTxtJumpStarUnlockedFirstTime;   
  UiItem mTxtJumpStarCodeFirstTime;   
  UiItem mTxtJumpStarUnlocked;    
  UiItem mTxtJumpStarCode;    
    
  public override void Initialize()
  {
    base.Initialize();
    
    mLessonMenu = (LhLessonMenu) GameObject.Find("PfLearningHouse").GetComponent("LhLessonMenu");
    
    mTxtJumpStarCount = FindItem( "TxtJumpStarCount" );
    // The authored text is kept as a template, so each showing replaces "XX" in the original text
    // rather than in text that was already rewritten.
    mTxtJumpStarCountTemplate = mTxtJumpStarCount.GetText();
    mTxtJumpStarCongrats = FindItem( "TxtJumpStarCongrats" );
    mTxtJumpStarMessage = FindItem( "TxtJumpStarMessage" );
    mTxtJumpStarUnlockedFirstTime = FindItem( "TxtJumpStarUnlockedFirstTime" );
    mTxtJumpStarCodeFirstTime = FindItem( "TxtJumpStarCodeFirstTime" );
    mTxtJumpStarUnlocked = FindItem( "TxtJumpStarUnlocked" );
    mTxtJumpStarCode = FindItem( "TxtJumpStarCode" );
  }
  
  public override void ProcessClicked(UiItem item)
  {
    base.ProcessClicked(item);
    if (item.GetName() == "OKBtn")
    {
      Show(false);
    }
  }

  public void ShowReward()
  {
    if ( PresentData.pInstance.Index == mLessonMenu._StarsToUnlockCode )
    {
      mCodeEarned = true;
    }
    Show(true);
  }
    
  public override void Show(bool show)
  {
    base.Show(show);
    
    mLessonMenu.mToolbarInterface.SetInteractive(!show);
    
    if (show)
    {
      if ( PresentData.pInstance.Index < mLessonMenu._StarsToUnlockCode )
      {
        // generic reward message. (not enough rewards to get secret code)
        if ( mTxtJumpStarCountTemplate.IndexOf("XX") != -1 ) 
        {
          // For example, with Index 3, "XX" becomes "3" and "s!" is appended; with Index 1, only
          // "!" is appended. A template without "XX" is shown unchanged.
          string  starCountText = mTxtJumpStarCountTemplate.Replace( "XX", PresentData.pInstance.Index.ToString() );
          if ( PresentData.pInstance.Index != 1 )
          {
            starCountText += "s";
          }
          starCountText += "!";
          mTxtJumpStarCount.SetText( starCountText );
        }
        mTxtJumpStarCount.SetVisibility(true);
        mTxtJumpStarMessage.SetVisibility(true);
        SnChannel.Play(mLessonMenu._NoCodeVO, "VO_Pool", true, this.gameObject);
      }
      else if ( mCodeEarned )
      {
        // received reward codes for the first time.
        mTxtJumpStarCongrats.SetVisibility(true);          
        mTxtJumpStarCodeFirstTime.SetVisibility(true);    
        mTxtJumpStarUnlockedFirstTime.SetVisibility(true);
        SnChannel.Play(mLessonMenu._CodeEarnedVO, "VO_Pool", true, this.gameObject);
      }
      else
      {
        mTxtJumpStarUnlocked.SetVisibility(true); 
        mTxtJumpStarCode.SetVisibility(true);
        SnChannel.Play(mLessonMenu._CodeReminderVO, "VO_Pool", true, this.gameObject);
      }
    }
    else
    {
      mTxtJumpStarCount.SetVisibility(false);
      mTxtJumpStarCongrats.SetVisibility(false);
      mTxtJumpStarMessage.SetVisibility(false);
      mTxtJumpStarUnlockedFirstTime.SetVisibility(false); 
      mTxtJumpStarCodeFirstTime.SetVisibility(false);
      mTxtJumpStarUnlocked.SetVisibility(false);  
      mTxtJumpStarCode.SetVisibility(false);      
      mCodeEarned = false;
      SnChannel.StopPool("VO_Pool");
      Input.ResetInputAxes();
    }
  }
}
