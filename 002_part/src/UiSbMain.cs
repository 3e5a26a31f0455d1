using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------------------------
public class UiSbMain : UiInterface
{
  //	PUBLIC MEMBERS
  //-----------------------------------------------------------------------------
  public LetterTileData[] _LetterTileData;

  public AudioClip _IntroVO;
  public AudioClip[] _HelpVOs;
  public AudioClip[] _CorrectVOs;
  public AudioClip[] _FirstWrongVOs;
  public AudioClip[] _SecondWrongVOs;
  public AudioClip[] _ThirdWrongVOs;
  public AudioClip _QuestionPromptVO;
  public AudioClip _BackgroundMusic;

  public AudioClip _RandomHighlightSFX;
  public AudioClip _CorrectSFX;
  public AudioClip _WrongSFX;

  //-----------------------------------------------------------------------------
  //	PROTECTED/PRIVATE MEMBERS
  //-----------------------------------------------------------------------------
  private MenuSbLetters mMenu;
  private UiXsAppButtons mToolbarInterface;
  private UiXsDoneDB mDoneDB;
  private UiXsIncompleteDB mIncompleteDB;
  private UiAnim2D mSpeakerButton;
  private UtTimer mRandomHighLightTimer;
  private List<string> mLetterList;
  private int mCurrentAnswerIndex;
  private AudioClip mCurrentCorrectVO;
  private int mWrongAnswerCounter;

  private const int RANDOM_HIGHLIGHT_TIME = 75;

  private CmInterface mCM;
  private CmRK mCMRK;
  private int mCurrentQuestionNum;
  private int mMinNumQuestionsPerRound;

  private CoIdleManager mIdleMgr;
  private bool mbAnswerAttempMadeThisQuestion = false;

  //-----------------------------------------------------------------------------
  public UiSbMain()
  {
  }

  //-----------------------------------------------------------------------------
  public override void Initialize()
  {
    base.Initialize(); // call parent behavior

    // The UI stays hidden until the first question's content has been read.
    Show( true );
    SetVisibility( false );

    mSpeakerButton = (UiAnim2D) FindItem( "Speaker" );

    mRandomHighLightTimer = new UtTimer( RANDOM_HIGHLIGHT_TIME );
    mRandomHighLightTimer.Elapsed += RandomHighLightTiles;

    mIdleMgr = (CoIdleManager) gameObject.GetComponent( "CoIdleManager" );
  }

  //-----------------------------------------------------------------------------
  public override void Start()
  {
    base.Start(); // call parent behavior

    mMenu = (MenuSbLetters) GetComponent( "MenuSbLetters" );
    mMenu.SetVisibility( false );
    UtDebug.Log( "mMenu: " + mMenu.name );

    mToolbarInterface = (UiXsAppButtons) GameObject.Find( "PfUiXsAppButtons").GetComponent( "UiXsAppButtons" );
    mToolbarInterface.SetVisibility( false );

    mDoneDB = (UiXsDoneDB) GameObject.Find( "PfUiXsAppButtons").GetComponent( "UiXsDoneDB" );
    mIncompleteDB = (UiXsIncompleteDB) GameObject.Find( "PfUiXsAppButtons").GetComponent( "UiXsIncompleteDB" );

    SetAllInteractive( false );

    SnIChannel backMusic = SnChannel.Play( _BackgroundMusic, "Music_Pool", true );
    // Looping is set on the returned channel so the music repeats.
    backMusic.pAudioSource.loop = true;

    InitializeContent();
  }

  //-----------------------------------------------------------------------------
  private void InitializeContent()
  {
    // The normal pathway is that the lesson number was sent to us via LhGameManager from learning house
    //  LhGameManager has an internal Dictionary that contains the structure of the LH, with all data needed for the game
    //  This is then put into CmLessonData during the CmInterface initialization process (Start())
    //  That search is dependent on which LESSON_MODE we're in, and which minigame we entered. So, the game object calls
    //  this interface object with a Path via WaitForLessonData, and this interface object then searches through
    //  CmLessonData to find the correct data. Alternatively, there is an editor-only mechanism to allow for local
    //  testing of a minigame without using LH. The mechanism allows you to set the variables normally found in CmLessonData,
    //  via the game object.
    //
    // check for a pSetByLessonMenu flag that was set by the editor GameObject. Allows for editor's game test mode.
    if (!CmLessonData.pSetByLessonMenu)
    {
        // in Editor-only mode, we can set the minigame data here
      CmLessonData.pContentFile = "TbSbContent.xml";
      CmLessonData.pContentTableName = "tnSoundBoxLessons";
      CmLessonData.pMinQuestionsPerRound = 3;
      CmLessonData.pTargetMasteryPercentage = 10.0;   // a pretty low mastery %, for testing purposes
    }

    mCM = new CmInterface();
    // The callback is given by method name, so renaming InitialContentReady breaks startup
    // silently.
    mCM.InitCM( gameObject, "InitialContentReady" );      // normal startup
  }

  //-----------------------------------------------------------------------------
  public void InitialContentReady()
  {
    mMinNumQuestionsPerRound = mCM.GetMinQuestionsPerRound();
    UtDebug.Log( "mMinNumQuestionsPerRound: " + mMinNumQuestionsPerRound );

    mCM.BeginRound();
    LoadContent();    // load and generate next question
  }

  //-----------------------------------------------------------------------------
  private void LoadContent()
  {
    // LoadContentFileReady is called by name; keep the two in step.
    mCM.LoadContentFile( "LoadContentFileReady" );       // normal startup
  }

  //-----------------------------------------------------------------------------
  public void LoadContentFileReady()
  {
    ReadContent();
  }

  //-----------------------------------------------------------------------------
  private void ReadContent()
  {
    // indicate the keys for the parameters are the image sizes, and that there are multiple sizes
    string[] imageSizeParams = { "85x85" };
    // indicate what fields are there to separate the sizes & multiple resources
    string[] nameValueAttribs = { "Host" };
    // get the value associated with the key and content table name. This handles the actual mutliple sizes & multiple CMRK resources
    CmBasicContent cont = mCM.GetContent<CmBasicContent>( 1, false, "BasicContent", nameValueAttribs, imageSizeParams );
    mCMRK = cont.pBasicList[0].pRK;

    mLetterList = new List<string>();

    // The content row must hold keys Letter1 to Letter26.
    for ( int i = 1; i <= 26; i++ )
    {
      string letter = (string) cont.pBasicList[0].pParamList[ "Letter" + i ];
      mLetterList.Add( letter );
    }

    // calculate the random answer
    int answerIndex = Random.Range( 0, mLetterList.Count );

    // determine the index and asset to use for this answer
    mCurrentAnswerIndex = System.Convert.ToInt32(mLetterList[ answerIndex ][ 0 ]) - 65;

    // The answer index is the first character's code minus 65, the code of 'A', so "C" gives 2.
    // Every letter entry must start with an uppercase A–Z, or the index falls outside
    // _LetterTileData.
    UtDebug.Log( "Current correct answer: " + _LetterTileData [ mCurrentAnswerIndex ].letterVO.name );

    mbAnswerAttempMadeThisQuestion = false;

    // Only the first question shows the UI and plays the intro. StartQuestion then waits for the
    // intro to end or for a tap. Later questions start at once.
    if ( mCurrentQuestionNum == 0 )
    {
      SetVisibility( true );
      mMenu.SetVisibility( true );
      mToolbarInterface.SetVisibility( true );

      RsResourceManager.DestroyLoadScreen();

      // play the intro VO
      SnChannel.Play( _IntroVO, "VO_Pool", true, gameObject );

      // Cleared so the tutorial won't play again.
      if (CmLessonData.pPlayTutorial)
          CmLessonData.pPlayTutorial = false;   // remove tutorial flag, so the tutorial won't play again
      mIdleMgr.StartIdles();
    }
    else
    {
      StartQuestion();
    }
  }//-----------------------------------------------------------------------------
  public override void Update()
  {
    base.Update();

    SnIChannel chan = SnChannel.FindChannel( "VO_Pool", "VOChannel" );

    if ( Input.GetMouseButtonUp( 0 ) || Input.touchCount > 0 )
    {
      // The clip is checked so that a tap during any other voiceover doesn't restart the question.
      if ( chan.pAudioSource.isPlaying && SnUtility.SafeClipCompare( chan.pAudioSource.clip, _IntroVO ) )
      {
        UtDebug.Log( "intro VO stopped" );
        chan.Stop();
        StartQuestion();
      }
    }
  }

  //-----------------------------------------------------------------------------
  public override void ProcessClicked( UiItem item )
  {
    mIdleMgr.ResetIdles();

    base.ProcessClicked( item ); // always call the parent behavior

    string name = item.GetName();

    if ( name == "Speaker" )
    {
      PlayQuestion();
    }
    else if ( name == "XsBtnHelp" )
    {
      // play help audio queue
      int randomHelp = Random.Range( 0, _HelpVOs.Length );
      SnChannel.Play( _HelpVOs[ randomHelp ], "VO_Pool", true );
    }
    else if ( name == "XsBtnBack" )
    {
      QuitGame();
    }
    else if ( name == "SkipBtn" )
    {
      // no implementation needed for this minigame. It's used for skipping the video, and that is handled
      //  via the RsResourceManager
      SetVisibility( false );
      mToolbarInterface.SetVisibility( false );
    }
    else if ( name == "BtnDoneDB" )
    {
      UtDebug.Log( "BtnDoneDB clicked" );

      // Only random mode tells the game manager the minigame is over; other modes return to the
      // learning house.
      if ( LhGameManager.m_gameMode == GAME_MODE.RANDOM )
      {
        SetVisibility( false );
        mToolbarInterface.SetVisibility( false );
        LhGameManager.SignalMiniGameOver( true );
      }
      else
        QuitGame(); // in LH learn & test modes, back function for the minigame is same as returning to LH
    }
    else if ( name == "BtnIncompleteDB" )
    {
      UtDebug.Log( "BtnIncompleteDB clicked" );

      if ( LhGameManager.m_gameMode == GAME_MODE.RANDOM )
      {
        SetVisibility( false );
        mToolbarInterface.SetVisibility( false );
        LhGameManager.startRandomMiniGame();
      }
      else
        QuitGame(); // in LH learn & test modes, back function for the minigame is same as returning to LH
    }
    else if ( name.StartsWith( "Help" ) )
    {
      UtDebug.Log( "letter clicked: " + name );
      UtDebug.Log( "letter clicked letter: " + name[ 4 ] );

      // Item names are "Help" plus a letter, so name[4] is the letter after that prefix: "HelpC"
      // gives index 2. A name of only four characters would throw here.
      int letterIndex = System.Convert.ToInt32( name[ 4 ] ) - 65;
      UtDebug.Log( "letter index: " + letterIndex );

      ProcessAnswer( letterIndex ); // image name of letter is appended
    }
  }

  //-----------------------------------------------------------------------------
  private void OnSnEvent( SnEvent sndEvent )
  {
    bool bStopRandomHighLightingTiles = SnUtility.SafeClipCompare( sndEvent.mClip, _QuestionPromptVO ) && ( sndEvent.mType == SnEventType.STOP );
    // The prompt's END is deliberately not matched here, because that END must fall through and
    // play the letter clip. Highlighting stops when the letter clip ends, or when either clip is
    // stopped early.
    bStopRandomHighLightingTiles |= SnUtility.SafeClipCompare( sndEvent.mClip, _LetterTileData[ mCurrentAnswerIndex ].letterVO ) && ( ( sndEvent.mType == SnEventType.END ) || ( sndEvent.mType == SnEventType.STOP ) );

    if ( bStopRandomHighLightingTiles )
    {
      EndRandomHighLightTiles();
      SetAllInteractive( true );

      mSpeakerButton.Stop();
      mSpeakerButton.SetInteractive( true );
    }
    else if (sndEvent.mType == SnEventType.END )
    {
      if ( SnUtility.SafeClipCompare( sndEvent.mClip, _IntroVO ) )
      {
        UtDebug.Log( "intro VO ended" );
        StartQuestion();
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, _QuestionPromptVO ) )
      {
        SnChannel.Play( _LetterTileData[ mCurrentAnswerIndex ].letterVO, "VO_Pool", true, gameObject );
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, _CorrectSFX ) )
      {
        int randomCorrect = Random.Range( 0, _CorrectVOs.Length );
        // Kept so that this clip's END can be recognised below and move on to the next question.
        mCurrentCorrectVO = _CorrectVOs[ randomCorrect ];
        SnChannel.Play( mCurrentCorrectVO, "VO_Pool", true, gameObject );
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, mCurrentCorrectVO ) )
      {
        UtDebug.Log( "OnSnEnd mCurrentCorrectVO" );

        mMenu.SetSelectedItem( null );
        NextQuestion();
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, _WrongSFX ) )
      {
        if ( mWrongAnswerCounter == 0 )
        {
          // first and last wrong answer plays one of two vo queues
          int randomFirstWrong = Random.Range( 0, _FirstWrongVOs.Length );
          SnChannel.Play( _FirstWrongVOs[ randomFirstWrong ], "VO_Pool", true, gameObject );
        }
        else if ( mWrongAnswerCounter == 1 )
        {
          // on the second wrong answer, automatically highlight the correct tile
          UiButton tile = (UiButton) mMenu.FindItemAt( mCurrentAnswerIndex );
          mMenu.SetSelectedItem( tile );

          // second wrong answer has one voiceover queue
          int randomSecondWrong = Random.Range( 0, _SecondWrongVOs.Length );
          SnChannel.Play( _SecondWrongVOs[ randomSecondWrong ], "VO_Pool", true, gameObject );
        }
        else if ( mWrongAnswerCounter == 2 )
        {
          // first and last wrong answer plays one of two vo queues
          int randomThirdWrong = Random.Range( 0, _ThirdWrongVOs.Length );
          SnChannel.Play( _ThirdWrongVOs[ randomThirdWrong ], "VO_Pool", true, gameObject );
        }

        // The counter moves up after its clip is chosen. The third wrong answer ends the question,
        // and StartQuestion sets it back to zero.
        mWrongAnswerCounter++;
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, _FirstWrongVOs[ 0 ] ) || SnUtility.SafeClipCompare( sndEvent.mClip, _FirstWrongVOs[ 1 ] ) )
      {
        UtDebug.Log( "OnSnEnd _FirstWrongVOs" );

        mMenu.SetSelectedItem( null );
        SetAllInteractive( true );
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, _SecondWrongVOs[ 0 ] ) || SnUtility.SafeClipCompare( sndEvent.mClip, _SecondWrongVOs[ 1 ] ) )
      {
        UtDebug.Log( "OnSnEnd _SecondWrongVOs" );

        SetAllInteractive( true );
      }
      else if ( SnUtility.SafeClipCompare( sndEvent.mClip, _ThirdWrongVOs[ 0 ] ) || SnUtility.SafeClipCompare( sndEvent.mClip, _ThirdWrongVOs[ 1 ] ) )
      {
        UtDebug.Log( "OnSnEnd _ThirdWrongVOs" );

        mMenu.SetSelectedItem( null );
        NextQuestion();
      }
    }
  }

  //-----------------------------------------------------------------------------
  public override void OnToolTipSoundPlay( UiItem item )
  {
    SnChannel.Play( item.GetToolTipSoundClip(), "VO_Pool", false );
  }

  //-----------------------------------------------------------------------------
  private void StartQuestion()
  {
    // Each question starts with a fresh wrong-answer count.
    mWrongAnswerCounter = 0;
    StartRandomHighLightTiles();
    PlayQuestion();
  }

  //-----------------------------------------------------------------------------
  private void NextQuestion()
  {
    mCurrentQuestionNum++;
    // With a minimum of 3, questions 0, 1 and 2 are played before the round ends. At least one
    // question is always played.
    if ( mCurrentQuestionNum < mMinNumQuestionsPerRound )
    {
      LoadContent(); // repeat game state to load next content
    }
    else
    {
      EndRound(); // end the minigame
    }
  }

  // end the game and decide where to go to next
  //-----------------------------------------------------------------------------
  private void EndRound()
  {
    UtDebug.Log( "Round Over" );
    SetInteractive( false );
    mMenu.SetInteractive( false );
    mIdleMgr.StopIdles();

    // The returned value picks which end dialog is shown.
    if ( mCM.EndRound( true ) ) // force completion of the round
    {
      UtDebug.Log( "Completed (Mastered)" );
      mDoneDB.Show( true );
    }
    else
    {
      UtDebug.Log( "Not completed (Didn't Master)" );
      mIncompleteDB.Show( true );
    }
  }

  //-----------------------------------------------------------------------------
  private void PlayQuestion()
  {
    // The speaker keeps animating until highlighting ends, where it is stopped and made clickable
    // again.
    mSpeakerButton.Play( 0, 999999, 2.0f);
    mSpeakerButton.SetInteractive( false );
    SnChannel.Play( _QuestionPromptVO, "VO_Pool", true, gameObject );
  }

  //-----------------------------------------------------------------------------
  private void ProcessAnswer( int index )
  {
    // Clips are compared rather than indices, so any tile sharing the answer's clip also counts as
    // correct.
    if ( _LetterTileData[ index ].letterVO == _LetterTileData[ mCurrentAnswerIndex ].letterVO )
    {
      UtDebug.Log( "Correct answer" );
      // Only the first attempt of a question is reported to the content manager. The flag is set
      // below and cleared only when the next question's content is read.
      if ( !mbAnswerAttempMadeThisQuestion )
      {
        mCM.SetResultSuccess( mCMRK );
      }
      SnIChannel channel = SnChannel.Play( _CorrectSFX, "VO_Pool", true, gameObject );
      // A looping clip would never raise END, and the END handlers drive every next step.
      channel.pAudioSource.loop = false;
    }
    else
    {
      UtDebug.Log( "Wrong answer" );
      if ( !mbAnswerAttempMadeThisQuestion )
      {
        mCM.SetResultFailure( mCMRK );
      }
      SnIChannel channel = SnChannel.Play( _WrongSFX, "VO_Pool", true, gameObject );
      channel.pAudioSource.loop = false;
    }

    mbAnswerAttempMadeThisQuestion = true;
    // always disable user input until afer this correct / incorrect answer section
    SetAllInteractive( false );
  }

  //-----------------------------------------------------------------------------
  private void StartRandomHighLightTiles()
  {
    mRandomHighLightTimer.Start();

    SnIChannel channel = SnChannel.Play( _RandomHighlightSFX, "SFX_Pool", true );
    // Loops until EndRandomHighLightTiles stops the SFX channel.
    channel.pAudioSource.loop = true;
  }

  //-----------------------------------------------------------------------------
  private void EndRandomHighLightTiles()
  {
    mRandomHighLightTimer.Stop();

    SnIChannel channel = SnChannel.FindChannel("SFX_Pool", "SFXChannel");
    channel.Stop();

    ResetTiles();
  }

  //-----------------------------------------------------------------------------
  private void RandomHighLightTiles( object source )
  {
    // Tiles can't be clicked while they flicker; ResetTiles turns input back on.
    mMenu.SetInteractive(false);

    for ( int i = 0; i < _LetterTileData.Length; i++ )
    {
      UiItem tile = mMenu.FindItemAt(i);
      // Yields 0 or 1, so about half the tiles are dimmed to 40% grey on each tick.
      int randomAlpha = Random.Range( 0, 2 );
      if ( randomAlpha == 0 )
      {
        float alpha = 0.4f;
        tile.SetBlendColor( new Color( alpha, alpha, alpha, 1.0f ) );
      }
      else
      {
        tile.SetBlendColor( Color.white );
      }
    }
  }

  //-----------------------------------------------------------------------------
  private void ResetTiles()
  {
    mMenu.SetInteractive(true);

    for ( int i = 0; i < _LetterTileData.Length; i++ )
    {
      UiItem tile = mMenu.FindItemAt(i);
      tile.SetBlendColor( Color.white );
    }
  }

  //-----------------------------------------------------------------------------
  private void SetAllInteractive(bool bInteractive)
  {
    SetInteractive( bInteractive );
    mToolbarInterface.SetInteractive( bInteractive );
  }

  //-----------------------------------------------------------------------------
  private void QuitGame()
  {
    UtDebug.Log( "Quitting game" );
    SetVisibility( false );
    mToolbarInterface.SetVisibility( false );
    RsResourceManager.LoadLevel( "LearningHouse" );
  }

  //-----------------------------------------------------------------------------
  private void PauseGame( bool inPause )
  {
    UiInterface.MarkInputProcessed();
  }
}

// CLASS END

[System.Serializable]
public class LetterTileData
{
  public AudioClip letterVO;
  public AudioClip rollOverVO;
}
