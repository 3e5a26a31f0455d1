/*
 * Runs a sequencing mini-game in which a sequence from the content manager is laid out over up to
 * eight answer slots, and items marked DIST become source tiles that the player drags into the
 * empty slots before pressing Done. Startup is a chain of callbacks (Start, AssetBundleReady,
 * ContentManagerReady, LoadItemContentFileReady) that ends in ReadItemContent, which shows the
 * scene and plays an intro. OnSnEvent drives the rest by matching each finished clip against the
 * clip fields it stored: the intro leads to the prompt, a correct answer to a slot-by-slot
 * readback, and a wrong answer to a retry or a reveal. mDestItems and mSrcItems hold sequence
 * indices, with -1 meaning empty, and a slot is correct when it holds its own index. Questions
 * repeat until the content manager's minimum count is reached, and then a done or incomplete
 * dialog is shown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class UiSqMain : UiInterface
{
	/// <summary>
	/// Slot, text and index arrays are all sized to this, and it is passed to the content request
	/// as MaxSeqLength.
	/// </summary>
	private const int MAX_SEQ_LENGTH = 8;
	private const int MAX_CRAB_STATES = 4;
	
	/// <summary>
	/// Milliseconds the fully revealed answer stays on screen after a third wrong try before
	/// mStartNextRound is raised.
	/// </summary>
	private const int CORRECT_SEQ_TIME = 2000;
	/// <summary>
	/// Milliseconds without input before CrabIdleHandler turns the crab sleepy; ResetIdleTimer
	/// restarts the count.
	/// </summary>
	private const int CRAB_IDLE_TIME = 10000;
	
	protected UiXsDoneDB mDoneDB = null ;
	protected UiXsIncompleteDB mIncompleteDB = null ;
	
	public AudioClip[] _LongIntrosVO;
	public AudioClip[] _HelpVOs;
	public AudioClip[] _CorrectVOs;
	public AudioClip[] _WrongVOs;
	public AudioClip _CorrectSeqVO;
	
	public AudioClip _BackgroundMusic;
	public AudioClip[] _CrabWinSFX;
	public AudioClip[] _CrabLoseSFX;
	public AudioClip _CrabIdleSFX;
	public AudioClip _CrabSleepSFX;
	public AudioClip _FallSFX;
	public AudioClip _PickUpSFX;
	public AudioClip _PutDownSFX;
	
	public Texture _SlotStill;
	public Texture _SlotHi;
	public Texture _SquareCorrect;
	public Texture _SquareHi;
	public Texture _SquareIncorrect;
	public Texture _SquareStill;
	
	/// <summary>
	/// Indexed by (int)crabState, so the order must match the enum: idle, lose, sleepy, win. The
	/// stopped state has no entry, and PlayCrabAnim never indexes with it.
	/// </summary>
	private string[] mCrabAnimNames = new string[] {"Idle", "Lose", "Sleepy", "Win"};
	
	/// <summary>
	/// The randomly picked correct and wrong clips are kept so OnSnEvent can tell which clip ended;
	/// mCurrentItemVO is the clip currently being read back.
	/// </summary>
	private AudioClip mCurrentCorrectVO;
	private AudioClip mCurrentWrongVO;
	private AudioClip mCurrentItemVO;
	private AudioClip mPromptVO;
	private AudioClip[] mItemVOs;
	
	private GameObject mBackground;
	private GameObject mJewels;
	
	private GameObject mCrab;
	private crabState mCrabState;
	
	protected CoIdleManager mIdleMgr;
	private bool mPlayingIntro;
	
	private UiXsAppButtons mToolbarInterface;
	
	
	/// <summary>
	/// Source tile that follows the pointer, or null when nothing is held. mPickedUpItemThisFrame
	/// lets Update skip the release check on the frame of pickup.
	/// </summary>
	private UiItem mDragItem;
	private bool mPickedUpItemThisFrame;
	private UiItem mDoneButton;
	private UiAnim2D mSpeakerButton;
	
	private UiItem[] mDestSlots;
	private UiItem[] mSrcSlots;
	private UiText[] mDestTexts;
	private UiText[] mSrcTexts;
	/// <summary>
	/// Each entry is a sequence index or -1 for empty. mDestItems[i] is what answer slot i holds;
	/// mSrcItems[k] is the sequence index carried by source tile k.
	/// </summary>
	private int[] mDestItems;
	private int[] mSrcItems;
	
	/// <summary>
	/// Next sequence index for the correct-answer readback in EndItemVO.
	/// </summary>
	private int mSoundToPlay;
	/// <summary>
	/// Anchor offsets captured in Initialize so tiles can be sent back to their home positions.
	/// </summary>
	private Vector2[] mSrcPositions;
	
	/// <summary>
	/// Texture the hovered item showed before highlighting, restored by ProcessHoverExit; pickup
	/// and drop overwrite it so the exit restores the slot's new state.
	/// </summary>
	private Texture mSavedTexture;
	
	/// <summary>
	/// Full-screen button added by EnableClickShield and removed by DisableClickShield.
	/// </summary>
	private UiButton mClickShield;
	
	private UtTimer mCorrectTimer;
	private UtTimer mCrabIdleTimer;
	
	private CmSequence mSequence;	
	
	protected AssetBundle mAssets = null ;
	private CmInterface mCM;	
	
	private int mCurrentQuestionNum;
	private int mMinNumQuestionsPerRound;
	/// <summary>
	/// Done presses on the current question: the first decides success or failure, the second adds
	/// hints, and the third reveals the answer.
	/// </summary>
	private int mNumberOfAttemps;
	/// <summary>
	/// Set by CorrectTimerHandler and consumed in Update, so NextRound runs from the frame loop
	/// rather than from the timer callback.
	/// </summary>
	private bool mStartNextRound;

	
	/// <summary>
	/// Values double as indices into mCrabAnimNames; stopped freezes the crab after EndRound.
	/// </summary>
	public enum crabState
	{
		idle,
		lose,
		sleepy,
		win,
		stopped	
	}
	
	
	public UiSqMain()
	{

	}	
	
	/// <summary>
	/// Caches the named slots and texts, hides the scene objects until content is loaded, and wires
	/// both timers. Names are 1-based, so SqDestSlot1 lands in mDestSlots[0].
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();
	
		SetVisibility( false );
		
		mDoneButton = FindItem( "BtnSqDone" );
		mSpeakerButton = ( UiAnim2D )FindItem( "BtnSqSpeaker" );
		
		mBackground = GameObject.Find( "SqBackground" );
		mJewels = GameObject.Find( "SqBackgroundJewels" );
		mCrab = GameObject.Find( "SqChestCrab" );
		
		mBackground.SetActiveRecursively( false );
		mJewels.SetActiveRecursively( false );		
		mCrab.SetActiveRecursively( false );
		
		mDestSlots = new UiItem[MAX_SEQ_LENGTH];
		mSrcSlots = new UiItem[MAX_SEQ_LENGTH];
		mDestTexts = new UiText[MAX_SEQ_LENGTH];
		mSrcTexts = new UiText[MAX_SEQ_LENGTH];
		mDestItems = new int[MAX_SEQ_LENGTH];
		mSrcItems = new int[MAX_SEQ_LENGTH];
		mSrcPositions = new Vector2[MAX_SEQ_LENGTH];
		
		for( int i = 0; i < MAX_SEQ_LENGTH; ++i )
		{
			mDestSlots[i] = FindItem( "SqDestSlot" + ( i + 1 ) );
			mSrcSlots[i] = FindItem( "SqSrcSlot" + ( i + 1 ) );
			
			mDestTexts[i] = ( UiText )FindItem( "SqDestText" + ( i + 1 ) );
			mSrcTexts[i] = ( UiText )FindItem( "SqSrcText" + ( i + 1 ) );
			
			mSrcPositions[i] = mSrcSlots[i].GetAnchorOffset();
		}
		
		mCorrectTimer = new UtTimer( CORRECT_SEQ_TIME );
		mCorrectTimer.Elapsed += new UtTimer.ElapsedEventHandler( CorrectTimerHandler );
		
		mCrabIdleTimer = new UtTimer( CRAB_IDLE_TIME );
		mCrabIdleTimer.Elapsed += new UtTimer.ElapsedEventHandler( CrabIdleHandler );		
	}
	//Load custom content
	private void InitializeContent()
	{
		// Falls back to a fixed content file, table, bundle and thresholds when the lesson menu
		// has not set them; it runs before Start builds the bundle URL from pAssetBundleName.
		if(!CmLessonData.pSetByLessonMenu)
		{
			CmLessonData.pContentFile = "ChestContent.xml";
			CmLessonData.pContentTableName = "ChestContentAtoH";
			CmLessonData.pAssetBundleName = "ContentLetters.unity3d";
			CmLessonData.pMinQuestionsPerRound = 3;
			CmLessonData.pTargetMasteryPercentage = 10.0;
		}
	}
	
	/// <summary>
	/// Starts looping music and puts up the click shield with the toolbar disabled while loading,
	/// then begins the asynchronous chain by loading the asset bundle.
	/// </summary>
	public override void Start()
	{
		base.Start();
	
		mDoneDB = ( UiXsDoneDB ) GameObject.Find( "PfUiXsAppButtons" ).GetComponent( "UiXsDoneDB" ) ;
		mIncompleteDB = ( UiXsIncompleteDB ) GameObject.Find( "PfUiXsAppButtons" ).GetComponent( "UiXsIncompleteDB" ) ;
		
		mIdleMgr = ( CoIdleManager ) GetComponent( "CoIdleManager" );

		SnIChannel mChannel = SnChannel.Play(_BackgroundMusic,"Music_Pool", true);
		mChannel.pAudioSource.loop = true;
		
		// Covers the 800 by 600 area; InitialSlotSetUp removes it once the slots are ready.
		mClickShield = AddButton( new Rect( 0, 0, 800, 600 ), 1 );
		
		mToolbarInterface = (UiXsAppButtons) GameObject.Find( "PfUiXsAppButtons" ).GetComponent( "UiXsAppButtons" );
		
		mToolbarInterface.SetInteractive( false );
		mToolbarInterface.SetVisibility( false );
		
		EnableClickShield();
			
		InitializeContent();
		
		// Load the asset bundle this scene depends upon
		string inURL = "RS_CONTENT/Assets/" + CmLessonData.pAssetBundleName ;
				
		// AssetBundleReady is called back with load events, and only COMPLETE continues the chain.
		RsResourceManager.Load( inURL, AssetBundleReady );
	}
	//This function will be called when the asset bundle has finished loading
	public void AssetBundleReady( string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile )
	{
		// Other events, such as progress, are ignored. The bundle is kept in mAssets because
		// InitialSlotSetUp loads every voice clip from it.
		if(inEvent == RsResourceLoadEvent.COMPLETE)
		{
			mAssets=(AssetBundle)inFile;

			UtDebug.Log("Loaded assets bundle: " + mAssets.name);

			// Create an instance of content manager class		
			mCM = new CmInterface();
			// The content manager calls back ContentManagerReady on this game object by name.
			mCM.InitCM(gameObject, "ContentManagerReady");
		}
	}
	//Once content manager is ready Load Selector Files
	public void ContentManagerReady()
	{
		// Reads the question count and begins the round once; only LoadItemContent is repeated by
		// NextRound for each question.
		mMinNumQuestionsPerRound = mCM.GetMinQuestionsPerRound();

		UtDebug.Log("mMinNumQuestionsPerRound: " + mMinNumQuestionsPerRound);
		
		mCM.BeginRound();
		
		LoadItemContent();
	}
	//Load item content file and read item content
	private void LoadItemContent()
	{
		mCM.LoadContentFile("LoadItemContentFileReady");
	}

	public void LoadItemContentFileReady()
	{
		ReadItemContent();
	}


	/// <summary>
	/// Requests one sequence of at most MAX_SEQ_LENGTH items using the Host audio set and builds
	/// the slots, then reveals the scene and plays a random long intro. It runs again for every
	/// question.
	/// </summary>
	private void ReadItemContent()
	{
		string[] sizesWanted = new string[]{"50x50"};
		string[] typesWanted = new string[]{"Host"};

		Dictionary <string, object> param = new Dictionary <string, object>();
		param.Add("MaxSeqLength", MAX_SEQ_LENGTH);
		CmSeqContent content = mCM.GetContent<CmSeqContent>(1, false, "SeqContent", typesWanted, sizesWanted, param );
		mSequence = content.pSeqList[0];
		
		InitialSlotSetUp();
		
		mIdleMgr.StartIdles();
		mCrabIdleTimer.Start();
		
		SetVisibility( true );
		
		//--- turn on all the stuff that was just loaded
		mBackground.SetActiveRecursively( true );
		mJewels.SetActiveRecursively( true );		
		mCrab.SetActiveRecursively( true );
		mToolbarInterface.SetVisibility( true );
		mToolbarInterface.SetInteractive( true );		
		
		RsResourceManager.DestroyLoadScreen();
		
		// Range with int arguments excludes the upper bound, so every intro clip can be picked.
		int randVO = UnityEngine.Random.Range( 0, _LongIntrosVO.Length );
		SnChannel.Play( _LongIntrosVO[randVO], "VO_Pool", 0, true, gameObject );
		// Lets Update skip the intro on Space or touch until OnSnEvent sees the intro end.
		mPlayingIntro = true;
	}
	
	/// <summary>
	/// Clears all eight slots and sends each source tile home, then walks the sequence. slotIndex
	/// always equals i, so answer slot i maps to sequence item i. DIST items go to the next free
	/// source tile and leave their slot empty, while any other type is pre-filled with its own
	/// index. Example: types INFORMATION, DIST, INFORMATION, DIST give mDestItems {0,-1,2,-1} and
	/// mSrcItems {1,3,-1,...}.
	/// </summary>
	private void InitialSlotSetUp()
	{
		int slotIndex = 0;
		int srcIndex = 0;
		
		mDoneButton.Disable();

		for( int i = 0; i < MAX_SEQ_LENGTH; ++i )
		{
			mSrcItems[i] = -1;
			mDestItems[i] = -1;
			
			mSrcSlots[i].SetVisibility( false );
			mDestSlots[i].SetVisibility( false );
			
			mSrcTexts[i].SetText( string.Empty );
			mDestTexts[i].SetText( string.Empty );
			
			ResetSrcItem( i );
		}
		
		mItemVOs = new AudioClip[mSequence.pSeq.Count];
		// Audio is keyed by Host, matching typesWanted in ReadItemContent, and the first clip is
		// taken.
		mPromptVO = ( AudioClip )mAssets.Load(mSequence.pPrompt.pAudio["Host"][0] );
		
		for( int i = 0; i < mSequence.pSeq.Count; ++i )
		{
			CmSeqItem item = mSequence.pSeq[i];
			
			mItemVOs[i] = ( AudioClip )mAssets.Load( item.pVo["Host"][0] );
			
			if( item.pDisplayType == CmSeqItem.slotType.DIST )
			{
				mSrcItems[srcIndex] = i;
				mSrcTexts[srcIndex].SetText( item.pText[0] );
				mSrcSlots[srcIndex].SetVisibility( true );
				srcIndex++;
				
				mDestSlots[slotIndex].SetTexture( _SlotStill );
			}
			else
			{
				mDestItems[slotIndex] = i;
				mDestTexts[slotIndex].SetText( item.pText[0] );
				mDestSlots[slotIndex].SetTexture( _SquareStill );
			}
			
			mDestSlots[slotIndex].SetVisibility( true );
			
			slotIndex++;
		}

		// Removing the shield here re-enables input after loading, and again when each new
		// question is set up.
		DisableClickShield();
	}
	
	/// <summary>
	/// The speaker stays animated and non-interactive until OnSnEvent sees mPromptVO end.
	/// </summary>
	private void PlayRoundInstructions()
	{
		SnChannel.Play( mPromptVO, "VO_Pool", true, gameObject );
		PlaySpeakerAnim();
	}
	
	/// <summary>
	/// END, PAUSE and STOP are all treated as the clip finishing, so a stopped clip advances the
	/// flow like a completed one. Branches are checked in order, and only the first matching clip
	/// is handled.
	/// </summary>
	public void OnSnEvent( SnEvent sndEvent )
	{
		if( sndEvent.mType == SnEventType.END || 
		    sndEvent.mType == SnEventType.PAUSE || 
			sndEvent.mType == SnEventType.STOP)
		{
			// Compares against the first three entries of _LongIntrosVO.
			if( SnUtility.SafeClipCompare( sndEvent.mClip, _LongIntrosVO[0] ) ||
			    SnUtility.SafeClipCompare( sndEvent.mClip, _LongIntrosVO[1] ) ||
			    SnUtility.SafeClipCompare( sndEvent.mClip, _LongIntrosVO[2] ) )
			{
				UtDebug.Log( "intro VO ended" );
				mPlayingIntro = false;
				PlayRoundInstructions();
				ResetIdleTimer();
			}
			else if( SnUtility.SafeClipCompare( sndEvent.mClip, mCurrentCorrectVO ) )
			{
				EndCorrectVO();
			}
			else if( SnUtility.SafeClipCompare( sndEvent.mClip, mCurrentWrongVO ) )
			{
				EndWrongVO();
			}
			else if( SnUtility.SafeClipCompare( sndEvent.mClip, mCurrentItemVO ) )
			{
				EndItemVO();
			}
			else if( SnUtility.SafeClipCompare( sndEvent.mClip, mPromptVO ) )
			{
				// Re-enables the speaker button and player input once the prompt finishes.
				StopSpeakerAnim();
				DisableClickShield();
			}
		}		
	}
	
	/// <summary>
	/// Highlights a hovered slot or tile and speaks its item unless a tile is being dragged. A
	/// filled answer slot, or any INFORMATION slot, plays the clip of the sequence index it holds.
	/// An empty answer slot only highlights, so its -1 index never reaches mItemVOs.
	/// </summary>
	public override void ProcessHoverEnter( UiItem item )
	{
		bool playSound = false;
		int index = 0;
		int soundIndex = 0 ;
		base.ProcessHoverEnter( item );
		
		string itemName = item.GetName();
		
		mSavedTexture = null;
		
		// IndexOf is used because the names carry a slot number after the prefix.
		if( itemName.IndexOf( "SqDestSlot" ) != -1 )
		{
			index = GetDestIndexFromName( itemName );
			soundIndex = mDestItems[index];
			
			mSavedTexture = item.GetTexture();
			
			if( mSequence.pSeq[index].pDisplayType != CmSeqItem.slotType.INFORMATION )
			{
				if( mDestItems[index] == -1 )
				{
					item.SetTexture( _SlotHi );
				}
				else
				{
					item.SetTexture( _SquareHi );
					playSound = true;
				}
			}
			else
			{
				playSound = true;
			}
		}
		else if( itemName.IndexOf( "SqSrcSlot" ) != -1 )
		{
			index = GetSrcIndexFromName( itemName );
			soundIndex = mSrcItems[index];
			
			mSavedTexture = item.GetTexture();
			item.SetTexture( _SquareHi );
			
			playSound = true;
		}
		
		if( playSound && mDragItem == null )
		{	//play vo
			SnChannel.Play( mItemVOs[soundIndex],"VO_Pool", -10, false, gameObject );
		}
	}
	
	public override void ProcessHoverExit( UiItem item )
	{
		base.ProcessHoverExit( item );
		if( mSavedTexture != null )
		{
			item.SetTexture( mSavedTexture );
		}
	}
	
	/// <summary>
	/// Buttons are left to ProcessClicked. Pressing anything else starts a drag when none is
	/// active, so a tile is picked up on press and dropped on a later click.
	/// </summary>
	public override void ProcessMouseDown( UiItem item )
	{
		base.ProcessMouseDown( item );
		
		ResetIdleTimer();
		PlayCrabAnim();
		
		string itemName = item.GetName();
		
		switch( itemName )
		{
		case "BtnSqDone":
		case "BtnSqSpeaker":
		case "XsBtnHelp":
		case "XsBtnBack":
		case "BtnDoneDB":
		case "BtnIncompleteDB":
			{
				break;
			}
		
		default:
			{
				if( mDragItem == null )
				{
					PickUpItem( item );
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Every click resets the sleep timer and replays the crab. The outer switch separates named
	/// buttons from slots and background; within it, Done, speaker and help act directly, and the
	/// remaining names leave the game.
	/// </summary>
	public override void ProcessClicked( UiItem item )
	{
		base.ProcessClicked( item );
		
		ResetIdleTimer();
		PlayCrabAnim();
		
		string itemName = item.GetName();
		int randIndex;
		int destIndex;
		
		switch( itemName )
		{
		case "BtnSqDone":
		case "BtnSqSpeaker":
		case "XsBtnHelp":

		case "SkipBtn":
	    case "XsBtnBack":
		case "BtnDoneDB" :
		case "BtnIncompleteDB" :
		{
			switch( itemName )
			{
				case "BtnSqDone":
				{
					CheckIfSequenceIsCorrect();
					break;
				}
				
				case "BtnSqSpeaker":
				{
					PlayRoundInstructions();
					
					if( mDragItem != null )	
					{
						DropItemOnBackGround();
					}
					
					break;
				}
				
				case "XsBtnHelp":
				{
					randIndex = UnityEngine.Random.Range( 0, _HelpVOs.Length );
					SnChannel.Play( _HelpVOs[randIndex], "VO_Pool", true, gameObject );
					break;
				}
				
				// SkipBtn only hides the scene here. Back, and the two dialog buttons outside
				// random mode, load the LearningHouse level; in random mode the dialog buttons
				// report the result to the game manager instead.
				default:
				{
					mIdleMgr.StopIdles();
					mCrabIdleTimer.Stop();
					
					SetVisibility( false );
					mBackground.SetActiveRecursively( false );
					mJewels.SetActiveRecursively( false );		
					mCrab.SetActiveRecursively( false );
					mToolbarInterface.SetVisibility( false );
					if(itemName != "SkipBtn")
					{
						if(LhGameManager.m_gameMode == GAME_MODE.RANDOM)
						{
							if(itemName == "BtnDoneDB")
							{
								LhGameManager.SignalMiniGameOver(true);
							}
							else if(itemName == "BtnIncompleteDB")
							{
								LhGameManager.SignalMiniGameOver(false);
							}
							else
							{
								RsResourceManager.LoadLevel( "LearningHouse" );
							}

						}
						else{
							RsResourceManager.LoadLevel( "LearningHouse" );
						}
					}
					break;
				}
			}
			
			break;
		}	
		
		default:
		{
			// A click with a tile in hand is the drop. Onto a non-INFORMATION answer slot it fills
			// the slot; anywhere else the tile goes back home.
			if( mDragItem != null )
			{
				if( itemName.IndexOf( "SqDestSlot" ) == -1 )
				{
					DropItemOnBackGround();
				}
				else
				{
					destIndex = GetDestIndexFromName( itemName );
					
					if( mSequence.pSeq[destIndex].pDisplayType != CmSeqItem.slotType.INFORMATION )
					{
						DropItemOnSlot( destIndex );
					}
					else
					{
						DropItemOnBackGround();
					}
				}
			}
			
			break;
		}
		}
	}
	
	/// <summary>
	/// A source tile is picked up directly. Pressing a filled answer slot empties it and hands the
	/// source tile holding that index back to the drag, so the answer can be moved. INFORMATION and
	/// empty slots do nothing.
	/// </summary>
	private void PickUpItem( UiItem item )
	{
		string itemName = item.GetName();
		int index;
		
		if( itemName.IndexOf( "SqSrcSlot" ) != -1 )
		{
			DragItem( item );
		}
		else if( itemName.IndexOf( "SqDestSlot" ) != -1 )
		{
			index = GetDestIndexFromName( item.GetName() );
			
			if( mSequence.pSeq[index].pDisplayType != CmSeqItem.slotType.INFORMATION )
			{
				if( mDestItems[index] != -1 )
				{
					// Looked up before mDestItems[index] is cleared, since the search matches on
					// that value.
					UiItem srcItem = GetSrcItemFromDestIndex( index );
					
					mDestSlots[index].SetTexture( _SlotHi );	//Hack to help down sounds
					mSavedTexture = _SlotStill;
					
					if( mSequence.pSeq[index].pDisplayType == CmSeqItem.slotType.SAMPLE )
					{
						// A slot turned into SAMPLE by EndWrongVO shows its hint text again when
						// emptied.
						mDestTexts[index].SetText( mSequence.pSeq[index].pText[0] );
					}
					else
					{
						mDestTexts[index].SetText( string.Empty );
					}
					
					mDestItems[index] = -1;
					
					if( srcItem != null )
					{
						DragItem( srcItem );
					}
					
					// The sequence is no longer complete, so Done is disabled.
					mDoneButton.Disable();
				}
			}
		}
	}
	
	/// <summary>
	/// Centers the tile and its first child on the pointer and makes the tile non-interactive, so
	/// the click that drops it can reach the slot underneath.
	/// </summary>
	private void DragItem( UiItem item )
	{		
		mDragItem = item;
		mDragItem.SetCenterReg( true );
		mDragItem.FindChildItemAt( 0 ).SetCenterReg( true );		
		mDragItem.SetInteractive( false );		
		mDragItem.SetVisibility( true );
		
		mPickedUpItemThisFrame = true;
	}
	
	/// <summary>
	/// Returns the dragged tile to the position recorded in Initialize and clears mDragItem; the
	/// tile stays visible and can be picked up again.
	/// </summary>
	private void DropItemOnBackGround()
	{
		int index = GetSrcIndexFromName( mDragItem.GetName() );
		
		mDragItem.SetCenterReg( false );		
		mDragItem.FindChildItemAt( 0 ).SetCenterReg( false );
		mDragItem.SetPosition( mSrcPositions[index].x, mSrcPositions[index].y );
		mDragItem.SetInteractive( true );
		
		mDragItem = null;
	}
	
	/// <summary>
	/// Writes the tile's sequence index and text into the slot and hides the tile. If the slot
	/// already held an answer, that answer's tile is fetched before the overwrite and becomes the
	/// new drag, which swaps the two. Done is enabled only when every sequence slot is filled.
	/// </summary>
	private void DropItemOnSlot( int slotIndex )
	{
		int index = GetSrcIndexFromName( mDragItem.GetName() );
		UiItem item = null;
		
		mDestSlots[slotIndex].SetTexture( _SquareHi );		//Hack to help down sounds
		mSavedTexture = _SquareStill;
		
		if( mDestItems[slotIndex] != -1 )
		{
			item = GetSrcItemFromDestIndex( slotIndex );
		}
		
		mDestItems[slotIndex] = mSrcItems[index];		
		mDestTexts[slotIndex].SetText( mSrcTexts[index].GetText() );
		
		mDragItem.SetVisibility( false );
		mDragItem = null;
		
		if( item != null )
		{
			DragItem( item );
		}
		
		if( CanWeGo() )
		{
			mDoneButton.Enable();
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		//Start a new animation if the old one has finished
		if( mCrabState != crabState.stopped &&
			!mCrab.animation.isPlaying )
		{
			PlayCrabAnim();
		}
		
		if( mDragItem != null )
		{		
			// On iPhone, lifting every finger drops the tile. Elsewhere the tile follows the
			// mouse, with y flipped because mousePosition counts from the bottom of the screen.
			if( Application.platform == RuntimePlatform.IPhonePlayer && Input.touchCount == 0 )
			{
				DropItemOnBackGround();
			}
			else
			{
				mDragItem.SetToScreenPosition( Input.mousePosition.x, Screen.height - Input.mousePosition.y );
				
				// The release of the press that picked the tile up is ignored. A later release
				// over no item sends the tile home; one over an item is left to ProcessClicked.
				if( mPickedUpItemThisFrame)
				{
					mPickedUpItemThisFrame = false;
				}
				else if( Input.GetMouseButtonUp( 0 ) && GetMouseOverItem() == null)
				{
					DropItemOnBackGround();
				}
			}
		}
		
		// Space or any touch skips the intro while it plays.
		if( Input.GetKeyDown( KeyCode.Space) || Input.touchCount > 0 )
		{
			if( mPlayingIntro )
			{
				SkipIntro();
			}
		}
		
		// Raised by the correct-answer timer.
		if( mStartNextRound )
		{
			mStartNextRound = false;
			NextRound();
		}
	}
	
	private void PlaySpeakerAnim()
	{
		// Keeps the speaker non-interactive while the prompt plays; StopSpeakerAnim undoes this
		// from OnSnEvent.
		mSpeakerButton.Play( 0, 999999, 2.0f );
		mSpeakerButton.SetInteractive( false );
	}
	
	private void StopSpeakerAnim()
	{
		mSpeakerButton.Stop();
		mSpeakerButton.SetInteractive( true );
	}
	
	/// <summary>
	/// Counts the finished question. While fewer than the minimum are done, attempts are reset and
	/// new content is fetched, which runs ReadItemContent again. Example: with a minimum of 3, the
	/// third call brings the count to 3 and ends the round.
	/// </summary>
	private void NextRound()
	{
		ResetIdleTimer();
		
		mCurrentQuestionNum++;
		if(mCurrentQuestionNum < mMinNumQuestionsPerRound)
		{
			mNumberOfAttemps = 0;
			LoadItemContent();
		}
		else
		{
			EndRound();
		}
	}
	/// <summary>
	/// Freezes the crab, timers and sound, then shows the done dialog when the content manager's
	/// EndRound reports mastery and the incomplete dialog otherwise.
	/// </summary>
	private void EndRound()
	{
		mIdleMgr.StopIdles();
		mCrabIdleTimer.Stop();
		
		mCrabState = crabState.stopped;
		mCrab.animation.Stop();
		
		SnChannel.StopAll();
		
		if( mCM.EndRound( true ) )
		{
			UtDebug.Log("Completed (Mastered)");
			mDoneDB.Show( true ) ;
		}
		else
		{
			UtDebug.Log("Not completed (Didn't Master)");
			mIncompleteDB.Show( true ) ;
		}
	}
	
	/// <summary>
	/// Only the first pSeq.Count entries matter; slots beyond the sequence stay -1 and are ignored.
	/// </summary>
	private bool CanWeGo()
	{
		bool retValue = true;
		
		for( int i = 0; i < mSequence.pSeq.Count; ++i )
		{
			if( mDestItems[i] == -1 )
			{
				retValue = false;
				break;
			}
		}
		
		return retValue;
	}
	
	/// <summary>
	/// Grades every slot against its own index, colors it, and picks the win or lose path. The
	/// shield stays up until a VO-end handler removes it or the next question is set up. Only the
	/// first attempt is reported, keyed by the first item's pRK.
	/// </summary>
	private void CheckIfSequenceIsCorrect()
	{
		bool allGood = true;
		bool slotCorrect;

		EnableClickShield();
		mIdleMgr.ResetIdles(); //Hide idle if person does something else
		mNumberOfAttemps++;
		
		for( int i = 0; i < mSequence.pSeq.Count; ++i )
		{
			// Example: slot 2 holding sequence index 2 is correct; holding 3 is wrong.
			slotCorrect = (mDestItems[i] == i);
			allGood &= slotCorrect;

			if( slotCorrect )
			{
				mDestSlots[i].SetTexture( _SquareCorrect );
			}
			else
			{
				mDestSlots[i].SetTexture( _SquareIncorrect );
			}
		}
		
		if( allGood )
		{
			// Only track success if it is the first time through
			if( mNumberOfAttemps == 1 )
			{
				mCM.SetResultSuccess(mSequence.pSeq[0].pRK);
			}

			mCrabState = crabState.win;
			mCurrentCorrectVO = _CorrectVOs[UnityEngine.Random.Range( 0, _CorrectVOs.Length )];
			SnChannel.Play(mCurrentCorrectVO, "VO_Pool", true, gameObject );
		}
		else
		{
			// Only track failure if it is the first time through
			if( mNumberOfAttemps == 1 )
			{
				mCM.SetResultFailure(mSequence.pSeq[0].pRK);
			}

			mCrabState = crabState.lose;
			mCurrentWrongVO = _WrongVOs[UnityEngine.Random.Range( 0, _WrongVOs.Length )];
			SnChannel.Play( mCurrentWrongVO, "VO_Pool", true, gameObject );
		}	
		
		PlayCrabAnim();
	}
	
	/// <summary>
	/// Starts the readback: item 0 is highlighted and spoken, with mSoundToPlay pointing at the
	/// next item for EndItemVO.
	/// </summary>
	private void EndCorrectVO()
	{
		for( int i = 0; i < mSequence.pSeq.Count; ++i )
		{
			mDestSlots[i].SetTexture( _SquareStill );
		}
		
		mSoundToPlay = 1;
		mDestSlots[0].SetTexture( _SquareCorrect );
		mCurrentItemVO = mItemVOs[0];
		SnChannel.Play( mCurrentItemVO, "VO_Pool", true, gameObject );
	}
	
	/// <summary>
	/// After the first or second wrong try, only the wrong slots are emptied and their tiles
	/// returned; after the second, those slots also turn SAMPLE and show the expected text disabled
	/// as a hint. From the third try the full answer is shown, and the correct-answer timer moves
	/// on to the next question.
	/// </summary>
	private void EndWrongVO()
	{
		ResetIdleTimer();
		int i;
		
		if( mNumberOfAttemps < 3 )
		{
			for( i = 0; i < mSequence.pSeq.Count; ++i )
			{
				if( mDestItems[i] != i )
				{
					DetachItem( i );
					
					if( mNumberOfAttemps == 2 )
					{
						// Changes the sequence item itself, so hover, pickup and drop treat the
						// slot as SAMPLE for the rest of this question.
						mSequence.pSeq[i].pDisplayType = CmSeqItem.slotType.SAMPLE;
						mDestTexts[i].SetText( mSequence.pSeq[i].pText[0] );
						mDestTexts[i].SetDisabled( true );
					}
				}
			}
			
			mDoneButton.Disable();
			DisableClickShield();
		}
		else
		{
			SnChannel.Play( _CorrectSeqVO, "VO_Pool", true, gameObject );
			
			for( i = 0; i < mSequence.pSeq.Count; ++i )
			{
				mDestTexts[i].SetText( mSequence.pSeq[i].pText[0] );
				mDestSlots[i].SetTexture( _SquareCorrect );
				mDestItems[i] = i;
			}
			
			mCorrectTimer.Start();
		}
	}
	
	/// <summary>
	/// Chains the readback one clip per VO end. Example with three items: clips 0, 1 and 2 play in
	/// turn, mSoundToPlay reaches 3, and the next end calls NextRound.
	/// </summary>
	private void EndItemVO()
	{
		mDestSlots[mSoundToPlay-1].SetTexture( _SquareStill );	
		
		if( mSoundToPlay < mSequence.pSeq.Count )
		{
			mDestSlots[mSoundToPlay].SetTexture( _SquareCorrect );
			mCurrentItemVO = mItemVOs[mSoundToPlay];
			mSoundToPlay++;
			SnChannel.Play( mCurrentItemVO, "VO_Pool", true, gameObject );
		}
		else
		{
			// Cleared so the end of a hover clip that uses the same item audio does not reach
			// EndItemVO.
			mCurrentItemVO = null;
			NextRound();
		}
	}
	
	/// <summary>
	/// Finds the source tile carrying the slot's index, sends it home visible and interactive, and
	/// empties the slot.
	/// </summary>
	private void DetachItem( int index )
	{
		int srcIndex = GetSrcIndexFromDestIndex( index );
		
		ResetSrcItem( srcIndex );
		
		mSrcSlots[srcIndex].SetVisibility( true );
		
		mDestSlots[index].SetTexture( _SlotStill );
		mDestItems[index] = -1;
		mDestTexts[index].SetText( string.Empty );
	}
	
	/// <summary>
	/// Undoes DragItem's centering and non-interactive state and puts the tile back at its saved
	/// position.
	/// </summary>
	private void ResetSrcItem( int index )
	{
		mSrcSlots[index].SetCenterReg( false );		
		mSrcSlots[index].FindChildItemAt( 0 ).SetCenterReg( false );	
		mSrcSlots[index].SetPosition( mSrcPositions[index].x, mSrcPositions[index].y );
		mSrcSlots[index].SetInteractive( true );
	}
	
	/// <summary>
	/// Does nothing after EndRound, so the stopped crab stays frozen. Otherwise it restarts the
	/// sleep countdown and returns the crab to idle.
	/// </summary>
	private void ResetIdleTimer()
	{
		if( mCrabState != crabState.stopped )
		{
			mIdleMgr.ResetIdles();
			mCrabIdleTimer.Stop();
			mCrabIdleTimer.Start();
		
			mCrabState = crabState.idle;
		}
	}
	
	/// <summary>
	/// Stopping keeps the timer from firing again; the change of question is left to Update via
	/// mStartNextRound.
	/// </summary>
	private void CorrectTimerHandler( object source )
	{
		mCorrectTimer.Stop();
		
		mStartNextRound = true;
	}
	
	private void CrabIdleHandler( object source )
	{
		// Update plays the Sleepy animation once the current one finishes.
		mCrabState = crabState.sleepy;
	}
	
	/// <summary>
	/// Win and lose play once and switch back to idle, so Update's loop follows them with Idle.
	/// Idle and sleepy repeat, with their sound, each time the clip ends.
	/// </summary>
	private void PlayCrabAnim()
	{
		if( mCrabState != crabState.stopped )
		{
			mCrab.animation.Play( mCrabAnimNames[(int)mCrabState] );
			
			int randIndex;

			switch( mCrabState )
			{			
			case crabState.idle:
				SnChannel.Play( _CrabIdleSFX, "SFX_Pool", true, gameObject );
				break;
				
			case crabState.sleepy:
				SnChannel.Play( _CrabSleepSFX, "SFX_Pool", true, gameObject );
				break;
				
			case crabState.win:
				randIndex = UnityEngine.Random.Range( 0, _CrabWinSFX.Length );
				
				SnChannel.Play( _CrabWinSFX[randIndex], "SFX_Pool", true, gameObject );				
				mCrabState = crabState.idle;	//set back to idle			
				break;
				
			case crabState.lose:
				randIndex = UnityEngine.Random.Range( 0, _CrabLoseSFX.Length );
				
				SnChannel.Play( _CrabLoseSFX[randIndex], "SFX_Pool", true, gameObject );
				mCrabState = crabState.idle;	//set back to idle			
				break;
			}
		}
	}
	
	private int GetDestIndexFromName( string itemName )
	{
		// Names are a prefix plus a 1-based number. SqDestSlot has 10 characters, so SqDestSlot3
		// gives 3 - 1 = 2.
		return int.Parse( itemName.Substring(10) ) - 1;
	}
	
	private int GetSrcIndexFromName( string itemName )
	{
		// SqSrcSlot has 9 characters, so SqSrcSlot5 gives index 4; this is also applied to the
		// dragged tile's name.
		return int.Parse( itemName.Substring(9) ) - 1;
	}
	
	/// <summary>
	/// Returns the source tile carrying the sequence index held by answer slot index, or null when
	/// none matches.
	/// </summary>
	private UiItem GetSrcItemFromDestIndex( int index )
	{
		for( int i = 0; i < MAX_SEQ_LENGTH; ++i )
		{
			if( mSrcItems[i] == mDestItems[index] )
			{
				return mSrcSlots[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same search as GetSrcItemFromDestIndex, returning the tile's position or -1.
	/// </summary>
	private int GetSrcIndexFromDestIndex( int index )
	{
		for( int i = 0; i < MAX_SEQ_LENGTH; ++i )
		{
			if( mSrcItems[i] == mDestItems[index] )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// OnSnEvent treats a STOP for an intro clip like its end, which clears mPlayingIntro and plays
	/// the prompt.
	/// </summary>
	private void SkipIntro()
	{
		UtDebug.Log( "intro VO interrupted" );
		SnChannel.StopPool( "VO_Pool" );
	}
	
	/// <summary>
	/// Inserts the shield at the end of this interface's item list and disables the toolbar with
	/// it; DisableClickShield reverses both.
	/// </summary>
	private void EnableClickShield()
	{
		InsertItemAt( mClickShield, GetNumItems() );
		
		mToolbarInterface.SetInteractive( false );
	}
	
	private void DisableClickShield()
	{
		RemoveItem( mClickShield );
		
		mToolbarInterface.SetInteractive( true );
	}
}
