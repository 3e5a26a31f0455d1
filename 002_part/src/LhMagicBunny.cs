/*
 * Drives the bunny's animation loop. The bunny breathes on a loop, and after each _FidgetInterval
 * seconds of breathing it plays the next of three idle clips once, then goes back to breathing.
 * TapHat interrupts this with the Play clip, and animation events added in Start tell the lesson
 * menu to play its hat tap and then return the bunny to breathing. Those events only raise
 * mStartBeathe; Update does the crossfade on a later frame. mPlayHatTap keeps fidget timing and
 * idle-end events from restarting breathing until the Play clip has reported.
 */
using UnityEngine;

/// <summary>
/// Handling logic of magic bunny in learning house, including animations, sounds, and messages to hat and lesson menu.
/// </summary>
public class LhMagicBunny : MonoBehaviour
{
  public float _FidgetInterval = 15.0f;
  
  LhLessonMenu mLhLessonMenu;
  int mFidgetIdx = 1;
  /// <summary>
  /// Animation events set this flag, and Update clears it before calling BreatheIdle, so each event
  /// leads to one crossfade.
  /// </summary>
  bool mStartBeathe = false;
  float mFidgetTimer;
  bool mFidgetTimerActive;
  /// <summary>
  /// True from TapHat until a Play clip event handles the hat tap. While it is set, ResetFidget
  /// leaves the timer off and OnEndFidget does not restart breathing.
  /// </summary>
  bool mPlayHatTap;
  
  void Start()
  {
    mLhLessonMenu = (LhLessonMenu) GameObject.Find("PfLearningHouse").GetComponent("LhLessonMenu");
    
    // The event at 1.33 s sends the hat tap partway through the clip. The event 0.05 s before the
    // end sends it again only if the first did not clear the flag, and in either case it queues
    // breathing.
    AnimationEvent inEvent = new AnimationEvent();
    inEvent.functionName = "OnEndAnim";
    inEvent.time = 1.33f;
    inEvent.stringParameter = "PlayHatTap";
    animation["Play"].clip.AddEvent( inEvent );
    
    AnimationEvent inEndEvent = new AnimationEvent();
    inEndEvent.functionName = "OnEndAnim";
    inEndEvent.time = animation["Play"].length - 0.05f;
    inEndEvent.stringParameter = "PlayEnd";
    animation["Play"].clip.AddEvent( inEndEvent );
    
    // Each idle clip reports at its full length, so breathing resumes only after that idle has
    // played to its end.
    AnimationEvent inEndIdleEvent1 = new AnimationEvent();
    inEndIdleEvent1.functionName = "OnEndFidget";
    inEndIdleEvent1.time = animation["Idle1"].length;
    inEndIdleEvent1.stringParameter = "IdleEnd";
    animation["Idle1"].clip.AddEvent( inEndIdleEvent1 );
    
    AnimationEvent inEndIdleEvent2 = new AnimationEvent();
    inEndIdleEvent2.functionName = "OnEndFidget";
    inEndIdleEvent2.time = animation["Idle2"].length;
    inEndIdleEvent2.stringParameter = "IdleEnd";
    animation["Idle2"].clip.AddEvent( inEndIdleEvent2 );
    
    AnimationEvent inEndIdleEvent3 = new AnimationEvent();
    inEndIdleEvent3.functionName = "OnEndFidget";
    inEndIdleEvent3.time = animation["Idle3"].length;
    inEndIdleEvent3.stringParameter = "IdleEnd";
    animation["Idle3"].clip.AddEvent( inEndIdleEvent3 );
    
    ResetFidget();
  }
  
  void Update() 
  {
    if ( mFidgetTimerActive )
    {
      mFidgetTimer -= Time.deltaTime;
      if ( mFidgetTimer <= 0.0f )
      {
        PlayIdle();
      }
    }
    if ( mStartBeathe )
    {
      mStartBeathe = false;
      BreatheIdle();    
    }
  }
  
  private void OnEndAnim ( AnimationEvent inEvent )
  {
    if ( inEvent.stringParameter == "PlayHatTap" )
    {
      mLhLessonMenu.SendMessage("PlayHatTap");
      mPlayHatTap = false;
    }
    else if ( inEvent.stringParameter == "PlayEnd" )
    {
      if ( mPlayHatTap )
      {
        mLhLessonMenu.SendMessage("PlayHatTap");
      }
      mPlayHatTap = false;
      mStartBeathe = true;
    }
  }
  
  private void OnEndFidget ( AnimationEvent inEvent )
  {
    if ( mPlayHatTap == false )
    {
      mStartBeathe = true;
    }
  }
  
  public void TapHat()
  {
    mPlayHatTap = true;
    StopFidget();
    animation.wrapMode = WrapMode.Once;
    animation.CrossFade("Play");  
  }
  
  public void BreatheIdle()
  {
    ResetFidget();
    animation.wrapMode = WrapMode.Loop;
    animation.CrossFade("BreatheIdle");    
  }
  
  void PlayIdle()
  {
    mFidgetTimerActive = false;    
    animation.wrapMode = WrapMode.Once;
    // Cycles through Idle1, Idle2 and Idle3: with mFidgetIdx at 3 this plays Idle3 and wraps the
    // index to 1. The timer stays off until that idle's end event leads to BreatheIdle.
    animation.Play("Idle" + mFidgetIdx);
    mFidgetIdx ++;
    if ( mFidgetIdx > 3 )
    {
      mFidgetIdx = 1;
    }       
  }
  
  public void ResetFidget()
  {
    if ( mPlayHatTap )
    {
      return;
    }
    mFidgetTimerActive = true;
    mFidgetTimer = _FidgetInterval;
  }
  
  public void StopFidget()
  {
    mFidgetTimerActive = false;
  }
}
