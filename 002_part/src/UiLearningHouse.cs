/*
 * Controls the main learning-house screen, turning button clicks and touch gestures into calls on
 * the LhLessonMenu found on PfLearningHouse. It also coordinates the main menu, title, exit
 * dialog, no-connection popup and upsell screens. Flicks and drags scroll lessons, while taps only
 * stop voice-overs after a one-second wait. Upsell screens store the caller's object and method
 * name, and the close handlers forward the yes/no result to it and clear that state.
 */
using UnityEngine;

/// <summary>
/// This is a UI class for the learning house game showing up most of the time.
/// </summary>
public class UiLearningHouse : UiInterface, ITouchCallback
{
  public UiExitDB _ExitDB;
  public UiUpSellMenu _UiSellScreen;
  public UiUpSellMenuBig _UiSellBigScreen;
  public bool _UseAmazonLinkForMoreGames = true;
  public UiConnectionError _NetError;
  public bool _IsChartBoostMoreAppsShown = false;
  /// <summary>
  /// Set when More Games is clicked while online; AdLoadFailed and AdLoadSucces act only while it
  /// is set, then clear it.
  /// </summary>
  private bool _IsMoreGamesClicked = false;

  UiMainMenu mMainMenu;
  UiItem mBackBtn;
  UiItem mLoadingGear;
  LhLessonMenu mLessonMenu;
  UiTitle mTitle;

  static int mReturnToMainMenuCount;
  /// <summary>
  /// Seconds since Initialize; once it exceeds 1.0, mProcessTouch lets taps stop voice-overs.
  /// </summary>
  float mTouchWaiter = 0.0f;
  bool mProcessTouch = false;

  /// <summary>
  /// Caller to notify when an upsell screen closes, shared by the small and big screens.
  /// </summary>
  GameObject goMsg;
  string goMsgFunc;


  public override void Initialize ()
  {
    base.Initialize();
    mMainMenu = (UiMainMenu) GameObject.Find( "PfUiMainMenu" ).GetComponent( "UiMainMenu" );
    mLessonMenu = (LhLessonMenu) GameObject.Find( "PfLearningHouse" ).GetComponent( "LhLessonMenu" );
    mTitle = (UiTitle) GameObject.Find("PfUiTitle").GetComponent("UiTitle");
    mBackBtn = FindItem("XsBtnBack");
    mLoadingGear = FindItem( "AniLoading" );
    mTouchWaiter = 0f;
    mProcessTouch = false;
    mReturnToMainMenuCount ++;
  }
  
  public override void Start()
  {
    base.Start();
    TouchManager.AddListener( this, 1 );
  }
  
  public override void ProcessMouseDown( UiItem item )
  {
    if ( item.GetName () == "HatScrollLt" )
    {
      mLessonMenu.ScrollLeft ();
    }
    else if ( item.GetName () == "HatScrollRt" )
    {
      mLessonMenu.ScrollRight ();
    }
    base.ProcessMouseDown(item);
  }
  
  public void OnFingerUp (int inFingerID, Vector2 inVecPosition) { }
  public void OnFingerDown (int inFingerId, Vector2 inVecPosition) { }
  public void OnZoom (bool inZoomIn, float inDist) { }
  public void OnRotate (bool inRight) { }
  public void OnGesture (string inGesture) { }
  
  public override void Update ()
  {
    if ( !mProcessTouch )
    {
      mTouchWaiter += Time.deltaTime;
      if ( mTouchWaiter > 1.0f )
      {
        mProcessTouch = true;
      }
    }
    
    // Escape opens the main menu only when the menu is hidden, lesson input is not blocked and the
    // title component is disabled.
    if ( Input.GetKeyDown( KeyCode.Escape ) && 
         ( mMainMenu._Visible == false ) && 
         ( mLessonMenu._BlockInput == false ) && 
         ( mTitle.enabled == false ) )
    {
      mMainMenu.Show(true);
    } 
    
    base.Update();
  }
  
  public override void ProcessClicked (UiItem item)
  {
    if( item.GetName() == "InventoryBtn")
    {
    }
    else if( item.GetName() == "XsBtnBack")
    {
      // Back pops the exit prompt if the main menu is up; otherwise it opens the menu unless
      // lesson input is blocked.
      if ( mMainMenu._Visible == true )
      {
        mMainMenu.PopExitPrompt();
      }
      else if ( mMainMenu._Visible == false && mLessonMenu._BlockInput == false )
      {
        mMainMenu.Show(true);
      }
    }
    else if( item.GetName() == "BtnTutorial")
    {
      if ( mMainMenu._Visible == true )
      {
          mLessonMenu.PlayButtonTutorial();
      } 
      else
      {
        mLessonMenu.ForceTutorial ();
      }      
    }
    else if ( item.GetName() == "HatScrollLt" )
    {
      mLessonMenu.ScrollLeft ();
    }
    else if ( item.GetName() == "HatScrollRt" )
    {
      mLessonMenu.ScrollRight ();
    }
    else if ( item.GetName() == "CardScrollLt" )
    {
      mLessonMenu.ScrollCardLeft();
    }
    else if ( item.GetName() == "CardScrollRt" )
    {
      mLessonMenu.ScrollCardRight();
    }
    else if ( item.GetName() == "BackBtn" )
    {
      // Returns to the title: hides and disables this UI, resets the lesson menu's short
      // voice-over and re-enables the title.
      SetVisibility( false );
      SetInteractive( false );
      mLessonMenu.ResetShortVO();
      mTitle.SetVisibility( true );
      mTitle.enabled = true;
    }
    else if(item.GetName() == "BtnLhMoreGames" )
    {
      // When online, the click only sets a flag for the ad callbacks; when offline, ShowMoreGames
      // takes its no-connection branch.
      if (UtUtilities.IsConnectedToWWW())
      {
        _IsMoreGamesClicked = true;
        UtDebug.Log("Ad : MORE_GAMES ");
      }
      else
      {
        ShowMoreGames();
      }
    }

    base.ProcessClicked( item );
  }

  private void ShowMoreGames()
  {
    if ( UtUtilities.IsConnectedToWWW() )
    {
      Application.OpenURL( LhGameManager.pInstance._AndroidMoreApplsLink );
    }
    else
    {
      // Hides this UI and the main menu, blocks lesson input, mutes all channels and pauses idle
      // voice-overs; UiConnectionError's OK button reverses each of these steps.
      SetVisibility(false);
      _NetError.SetVisibility(true);
      mMainMenu.SetVisibility(false);
      _NetError.SetMessage("No internet connection detected.");
      mLessonMenu._BlockInput = true;
      SnChannel.MuteAll(true);
      mLessonMenu.PlayIdleVos(false);
    }
  }

  void OnDestroy() { }
  
  private void AdLoadFailed()
  {
    if (_IsMoreGamesClicked)
    {   
      UtDebug.Log ("ad failed to load");
      _IsMoreGamesClicked = false;
      ShowMoreGames();
    }
  }
  
  private void AdLoadSucces()
  {
    if (_IsMoreGamesClicked)
    {
      UtDebug.Log ("ad shown");
      _IsMoreGamesClicked = false;
    }
  }
  
  // This displays a loading gear
  private void ShowLoading( bool show )
  {
    // While loading, this UI becomes non-interactive, and the visible main menu, or else the
    // lesson menu if currently interactive, gets the same setting.
    SetInteractive( !show );
    if ( mLoadingGear != null )
    {
      mLoadingGear.SetVisibility( show );
    }
    if ( mMainMenu.IsVisible() == true )
    {
      mMainMenu.SetInteractive( !show );
    }
    else
    {
      if ( mLessonMenu.IsLessonMenuInteractive() == true )
      {
        mLessonMenu.SetLessonMenuInteractive( !show );
      }
    }
  }

  public bool IsSellScreenVisible()
  {
    return _UiSellScreen._Visible;
  }

  public void DisplaySellScreen( GameObject pGoMsg, string pGoMsgFunc, string YesBtnTxt, string NoBtnTxt )
  {
    // Only empty strings get default labels; a null label is passed through unchanged.
    if ( YesBtnTxt == string.Empty )
    {
      YesBtnTxt = "BUY NOW";
    }

    if ( NoBtnTxt == string.Empty )
    {
      NoBtnTxt = "MAYBE LATER";
    }
    
    goMsg = pGoMsg;
    goMsgFunc = pGoMsgFunc;
    _NotInteractive = true;
    _UiSellScreen.SetDisplay( true, YesBtnTxt, NoBtnTxt, gameObject, "SellScreenClosed" );
  }
      
  public void SellScreenClosed( bool IsYesBtn )
  {
    if ( goMsg != null )
    {
      // Forwards the button result to the stored method, then clears the caller so a later close
      // cannot reach it.
      goMsg.SendMessage( goMsgFunc, IsYesBtn );
    }
    goMsg = null;
    goMsgFunc = string.Empty;
    _NotInteractive = false;
  }

  public void DisplaySellScreenBig( GameObject pGoMsg, string pGoMsgFunc )
  {
    // Skipped while the small upsell screen is visible, since both screens share goMsg and
    // goMsgFunc.
    if ( IsSellScreenVisible() )
    {
      return;
    }
    
    goMsg = pGoMsg;
    goMsgFunc = pGoMsgFunc;
    _NotInteractive = true;
    _UiSellBigScreen.SetDisplay( true, gameObject, "SellScreenBigClosed" );  
  }
  
  public void SellScreenBigClosed( bool IsYesBtn )
  {
    if ( goMsg != null )
    {
      goMsg.SendMessage( goMsgFunc, IsYesBtn );
    }
    goMsg = null;
    goMsgFunc = string.Empty;
    _NotInteractive = false;
  }

  public void ShowBackButton( bool isShow )
  {
    // The social icon is shown exactly when the back button is hidden.
    SocialGameNetwork.ShowIcon( !isShow );
    mBackBtn.SetVisibility ( isShow );
  }

  public void OnTouch()
  {
    mLessonMenu.Scroll( 0f );
  }

  public void OnTap( int intFingers, Vector2 vecPosition )
  {
    if ( mLessonMenu.pIntroPlaying || mLessonMenu.pLongVOPlaying )
    {
      // Taps during an intro or a long voice-over stop the VO_Pool channel, but not in the first
      // second or while the exit dialog is visible.
      if ( mProcessTouch && !_ExitDB._Visible )
      {
        SnChannel.StopPool( "VO_Pool" );
      }
    }
  }

  public void OnFlick( int intFingers, Vector2 vecPosition, Vector2 inDeltaPos, int intDirection, int intMagnitude )
  {
    // Flicks starting above mid-screen are ignored; screen y grows upward, so with a height of 800
    // only flicks at y up to 400 scroll.
    if ( vecPosition.y > Screen.height / 2 )
    {
      return;
    }
    
    // Directions 2 to 4 scroll by +magnitude, 6 and above by -magnitude; 0, 1 and 5 are ignored.
    if ( intDirection > 1 && intDirection < 5 )
    {
      mLessonMenu.Scroll( intMagnitude );
    } 
    else if ( intDirection > 5 )
    {
      mLessonMenu.Scroll( -intMagnitude );
    }
  }

  public void OnDragStart( Vector2 vecPosition, int finger )
  {
    // Drag start, move and end go straight to the lesson menu, and the finger id is dropped.
    mLessonMenu.DragStart( vecPosition );
  }

  public void OnDrag( Vector2 newPosition, Vector2 oldPosition, int finger )
  {
    mLessonMenu.Drag( newPosition, oldPosition );
  }

  public void OnDragEnd( Vector2 vecPosition, int finger )
  {
    mLessonMenu.DragEnd( vecPosition );
  }
}
