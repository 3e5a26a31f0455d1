using UnityEngine;
using System.Collections.Generic;

public class UiBuMain : UiInterface 
{
	
	// BEGIN:GENERIC LESSONS CONSTANTS
	// GENERIC
	private const int IDLE_TIME = 15000;	// 15 seconds in millis
	private const int FLASH_TIME = 150;		// 150 millis
	
	// CONTENT
	private const int NUM_COLORS = 5;		// Number of colors - Ordering is {red, orange, yellow, green, blue}
	private const int NUM_SHAPES = 5;   	// Number of shapes - Ordering is {round, square, triangle, star, oval}
	private const int MAX_BUGS = 25;		// Maximum number of bugs in play
	private const int MAX_BUGS_IN_BOX = 20;	// Number of slots in the box
	// END: GENERIC LESSONS CONSTANTS

	
	// BEGIN: GENERIC LESSONS REFERENCES OBJECTS
	protected UiXsDoneDB 			mDoneDB;
	protected UiXsIncompleteDB		mIncompleteDB;
	// END: GENERIC LESSONS REFERENCES OBJECTS
	
	
	// BEGIN: GENERIC INPUTS VARIABLES
	public AudioClip[]		_LongIntrosVO;					// Intro VOs (for when player is trying lesson for the first time)
	public AudioClip[]		_ShortIntrosVO;					// Intro VOs (for after player has already experienced this lesson once)
	public AudioClip[]		_IdleVOs;						// Idle VOs, player played Video Game, 50/50, 0=Video Game, 1=BALANCE, 2=Reading, 3=Fish Tank, 4=Book
	public AudioClip[]		_HelpVOs;						// Help VOs
	public AudioClip[] 		_WinVOs;				       	// Feedback VOs (correct)
	public AudioClip[] 		_WrongVOs;				       	// Feedback VOs (wrong, number 1 or 2)
	public AudioClip		_Wrong3VO;						// Feedback VO (wrong, number 3)
	public AudioClip		_WrongColorVO;					// Feedback VO (wrong, color
	public AudioClip		_WrongShapeVO;					// Feedback VO (wrong, shape)
	public AudioClip		_WrongColorShapeVO;				// Feedback VO (wrong, color/shape)
	public AudioClip    	_PromptVO;						// Prompt to give directions
	public AudioClip		_BackgroundMusic;					// BeachBoys' Fun Fun Fun			
	public AudioClip   		_CorrectSFX;					// Feedback correct (sound effect)
	public AudioClip  		_WrongSFX;						// Feedback wrong (sound effect)
	public AudioClip  		_PickUpBoxSFX;					// Picking a bug up from the box
	public AudioClip  		_PickUpLeavesSFX;				// Picking a bug from the leaves
	public AudioClip		_PutDownBoxSFX;					// Putting a bug into the box
	public AudioClip  		_PutDownLeavesSFX;				// Putting a bug back into the leaves
	public GameObject[]		_BugList;						// List of bugs						
	public GameObject[]		_NoteList;						// List of note icons
	public Texture[]		_ColorBlotches;					// List of color blotch textures
	public Texture[]		_BugColors;						// List of texture for different things

	public Vector3 		_NotePosOffset;					// World space offset for notepad box photos

	// END:   GENERIC INPUTS VARIABLES
	
	// BEGIN: GENERIC LESSONS PRIVATE VARIABLES
	// GENERIC
	private AudioClip mWrongFeedbackVO;
	private AudioClip mCurrentCorrectVO;
	private AudioClip mCurrentIdleVO;
	private Color mSavedColor;
	
	// CONTENT
	private GameObject mNotepadBox;
	private bool mNotepadHi;
	private GameObject mBuBackgroung;
	private GameObject mPolySurface1;
	private GameObject mPolySurface2;
	private GameObject mPolySurface3;

	// Lists for content

	private List<BuBugBehavior> mBugsInPlay;
	private List<BuBugBehavior> mBugsInBox;
	private Vector2[] mSlotsInBox;	// Array of slots inside the box on the screen
	private bool[] mSlotsUse;

	
	private int mNumberOfAttemps; 	// Shared by all - Number of attempts left for a round
	private bool mPlayingIntro;
	private bool mDisableClicks = true;
	public bool pIgnoreClick = false;
	
	// OBJECT REFERENCES
	private UiXsAppButtons mToolbarInterface;
	private UiItem mDoneButton;
	private UiAnim2D mSpeakerButton;
	private GameObject[] mNoteIcons;
	private UiItem[] mNoteColors;
	private UiText[] mNoteText;

	// GENERIC TIMERS
	private UtTimer mIdleTimer;
	private UtTimer mFlashTimer;
	
	// END: GENERIC LESSONS PRIVATE VARIABLES
	
	
	// BEGIN: CUSTOM LESSONS PRIVATE VARIABLES
	// CONTENT
	private CmInterface mCM;
	private CmRK 		mCMRK;									// Represents the key to the row enty we will be logging
	private int mCurrentQuestionNum;							// This round's question number							
	private int mMinNumQuestionsPerRound;						// Content Manager hook
	private int mNumberOfAttributes; 							// Number of attributes (1 = color, 2 = color+shape)
	private int mNumberOfTypes;  								// Number of types for bugs.
	private int mQuantityMin;
	private int mQuantityMax;
	private int mDistracters;
	private BuBugTypeDescription[] mBugTypeList;				// Holds information on the bug desired and the desired quantity to assist with questions
	// END: CUSTOM LESSONS PRIVATE VARIABLES
	
	public override void Initialize()
	{
		UtDebug.Log("Initialize");
		base.Initialize();
		
		// Set up button references
		SetVisibility(false);
		mDoneButton   = FindItem("BtnBuDone");
		mSpeakerButton   = (UiAnim2D)FindItem("BtnBuSpeaker");
		
		mBuBackgroung = GameObject.Find("/PfBugBackground/BuBackground");
		mPolySurface1 = GameObject.Find("/PfBugBackground/BuUpperLeaves/polySurface1");
		mPolySurface2 = GameObject.Find("/PfBugBackground/BuUpperLeaves/polySurface2");
		mPolySurface3 = GameObject.Find("/PfBugBackground/BuUpperLeaves/polySurface3");
		
		mNotepadBox   = GameObject.Find("/PfBugBackground/BuNotepadBox");
		// The original notepad color is captured before any flashing so StopSpeakerAnim and
		// FlashTimerHandler can restore it.
		mSavedColor   = mNotepadBox.renderer.material.color;
		SetBackgroundVisibility(false);
		
		mToolbarInterface = (UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
		mToolbarInterface.SetInteractive(false);
		mToolbarInterface.SetVisibility(false);
		
		mNoteColors = new UiItem[3];
		mNoteColors[0] = FindItem("ColorBlob01");
		mNoteColors[1] = FindItem("ColorBlob02");
		mNoteColors[2] = FindItem("ColorBlob03");
		
		mNoteText = new UiText[3];
		mNoteText[0] = (UiText)FindItem("TxtNum01");
		mNoteText[1] = (UiText)FindItem("TxtNum02");
		mNoteText[2] = (UiText)FindItem("TxtNum03");

		mSlotsInBox = new Vector2[MAX_BUGS_IN_BOX];
		mSlotsUse   = new bool[MAX_BUGS_IN_BOX];
		for (int i = 0; i < MAX_BUGS_IN_BOX; i++)
		{
			// Lays the 20 slots out as 4 columns by 5 rows, filled row by row. For example, i=0
			// gives (13.5, -5.55), i=5 (column 1, row 1) gives (11.14, -2.8), and i=19 gives
			// (6.42, 5.45).
			mSlotsInBox[i] = new Vector2(13.5f - ((i % 4) * 2.36f), ((i / 4) * 2.75f) - 5.55f);
			mSlotsUse[i] = false;
		} // end for()
		
		mIdleTimer = new UtTimer(IDLE_TIME);
		mIdleTimer.Elapsed += new UtTimer.ElapsedEventHandler(IdleTimerHandler);	
		
		mFlashTimer = new UtTimer(FLASH_TIME);
		mFlashTimer.Elapsed += new UtTimer.ElapsedEventHandler(FlashTimerHandler);	

		
	} // end Initialize()
	
	public override void Start()
	{
		UtDebug.Log("Start");
		
		base.Start();
		
		mDoneDB 	   = (UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");
		mIncompleteDB  = (UiXsIncompleteDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB");


		// play looped background music
		SnIChannel chan =  SnChannel.Play(_BackgroundMusic, "Music_Pool", true);
		chan.pAudioSource.loop = true;
		
		EnableClickShield();

		InitializeContent();

	} // end Start()
	
	
	private void InitializeContent()
	{
			// These defaults let the lesson start when it is opened directly instead of through
			// the lesson menu.
			if (CmLessonData.pSetByLessonMenu == false) // when we go to directly to this lesson we still need some default values to process the lesson
			{
				CmLessonData.pContentFile = "BugCatcherContent.xml";
				CmLessonData.pContentTableName = "BugCatcherContent1to10";		//BugCatcherContent10to20, BugCatcherContent1to10, BugCatcherContent20to30
				CmLessonData.pMinQuestionsPerRound = 3;
				CmLessonData.pTargetMasteryPercentage = 10;
			}
				
			mCM = new CmInterface();
			// The callback is passed by name as a string. Renaming InitialContentReady breaks it
			// without a compile error.
			mCM.InitCM(gameObject, "InitialContentReady");
	} // end InitializeContent()
	
	//After content manager is up we start reading content	
	public void InitialContentReady()
	{
		mMinNumQuestionsPerRound = mCM.GetMinQuestionsPerRound();
		UtDebug.Log("mMinNumQuestionsPerRound: " + mMinNumQuestionsPerRound);
		
		mCM.BeginRound();
		LoadItemContent();
	} //end InitialContentReady()
	
	private void LoadItemContent()
	{
		// Same string callback: LoadItemContentFileReady must keep this name.
		mCM.LoadContentFile("LoadItemContentFileReady");
	} // end LoadItemContent
	
	public void LoadItemContentFileReady()
	{
		ReadItemContent();
	}
	
	private void ReadItemContent()
	{
		string[] widthHeights = {"85x85"};
		string[] inputTypes = {"Host"};
		CmBasicContent result = mCM.GetContent<CmBasicContent>(1, false, "BasicContent", widthHeights, inputTypes, null);

		//temporary hook to get the key for the first row
		mCMRK = result.pBasicList[0].pRK;
		
		//extract row data
		mNumberOfAttributes =(int)result.pBasicList[0].pParamList["NumberOfAttributes"];
		mNumberOfTypes =(int)result.pBasicList[0].pParamList["NumberOfTypes"];
		mQuantityMin =(int)result.pBasicList[0].pParamList["QuantityMin"];
		mQuantityMax =(int)result.pBasicList[0].pParamList["QuantityMax"];
		mDistracters =(int)result.pBasicList[0].pParamList["Distracters"];
		
		//print out content variables
		UtDebug.Log("NumberOfAttributes: " + mNumberOfAttributes);
		UtDebug.Log("NumberOfTypes: " + mNumberOfTypes);
		UtDebug.Log("QuantityMin: " + mQuantityMin);
		UtDebug.Log("QuantityMax: " + mQuantityMax);
		UtDebug.Log("Distracters: " + mDistracters);
		
		// Old bugs and icons are removed before the lists are recreated. ChooseBugs must run
		// before ShowNoteBook, which reads mBugTypeList.
		CleanUpQuestion();
			
		mBugsInPlay = new List<BuBugBehavior>();	// Clean List of Bugs out of the yard
		mBugsInBox = new List<BuBugBehavior>();	// Clean list of Bugs inside the box
		ChooseBugs();								// Pick our bugs for the current round.
		ShowNoteBook();								// Bug the notepad on what bugs they need	
		DisplayBugs();	

		// show UI elements 
		SetVisibility(true);
		SetBackgroundVisibility(true);
		mToolbarInterface.SetVisibility(true);
		mToolbarInterface.SetInteractive(true);
		
		RsResourceManager.DestroyLoadScreen();
		
		// Start audio and ui animation
		SnChannel.Play(_ShortIntrosVO, "VO_Pool", 5, true, gameObject);
		mPlayingIntro = true;
		
		DisableClickShield();
		mDoneButton.Enable();
		mSpeakerButton.Enable();
		
		// From the second question on, the prompt is played right away.
		if (mCurrentQuestionNum > 0) // after intro and first question is done we can play the message to instruct the player
		{
			PlayRoundInstructions();
		}
		
	} // end ReadItemContent()
	
	private void SetUpContent()
	{
	}
	
	public void AddBugToPlay(BuBugBehavior theBug)
	{
		mBugsInPlay.Add(theBug);
		mToolbarInterface.SetInteractive(true);
		mDoneButton.Enable();
		mSpeakerButton.Enable();
		// ProcessClicked resets this flag on the next click.
		pIgnoreClick = true;
		SnChannel.Play(_PutDownLeavesSFX, "SFX_Pool", true);
	}
	
	public void RemoveBugFromPlay(BuBugBehavior theBug)
	{
		mBugsInPlay.Remove(theBug);
		SnChannel.Play(_PickUpLeavesSFX, "SFX_Pool", true);
	}
	
	public bool AddBugToBox(BuBugBehavior theBug, Vector2 mousePos)
	{
		// The hit cell is one column step wide (slot 1 minus slot 0 = 2.36) and one row step high
		// (slot 4 minus slot 0 = 2.75). This only holds while the grid above keeps 4 slots per
		// row.
		Rect boundingBox = new Rect(0,0,Vector2.Distance(mSlotsInBox[1], mSlotsInBox[0]), Vector2.Distance(mSlotsInBox[4], mSlotsInBox[0]));
		
		bool placeIt = false;
		
		for (int i = 0; i < MAX_BUGS_IN_BOX; i++)
		{
			boundingBox.x = mSlotsInBox[i].x - boundingBox.width/2;
			boundingBox.y = mSlotsInBox[i].y - boundingBox.height/2;
			
			if (boundingBox.Contains(mousePos)) // check if its inside box
			{
				// A drop on an occupied cell goes to the lowest free slot instead. If every slot
				// is used, placeIt stays false and the method returns false.
				if (mSlotsUse[i]) // spot is used
				{
					//if used get next open slot
					for (int j = 0; j < MAX_BUGS_IN_BOX; j++)
					{
						if (!mSlotsUse[j])
						{
							i = j;
							placeIt = true;
							break;
						}
					}
				}
				else
				{
					placeIt = true;
				}
			}
			
			if (placeIt)
			{
				// The slot's y value is world z; height 5 rests the bug in the box, while
				// RemoveBug lifts a held bug to 15.
				theBug.gameObject.transform.position = new Vector3(mSlotsInBox[i].x, 5, mSlotsInBox[i].y);
				mSlotsUse[i] = true;
				theBug.SetSlotID(i);
				mBugsInBox.Add(theBug);
				break;
			}
		}
		if (placeIt) // has the bug been put in the box?
		{
			mToolbarInterface.SetInteractive(true);
			mDoneButton.Enable();
			mSpeakerButton.Enable();
			pIgnoreClick = true;
			SnChannel.Play(_PutDownBoxSFX, "SFX_Pool", true);
		}

		return placeIt;
	}
	
	public void RemoveBugFromBox(BuBugBehavior theBug)
	{
		mBugsInBox.Remove(theBug);
		mSlotsUse[theBug.GetSlotID()] = false;
		// 0 is also a real slot index, so this ID alone does not mean the bug is boxed; membership
		// in mBugsInBox does.
		theBug.SetSlotID(0);
		SnChannel.Play(_PickUpBoxSFX, "SFX_Pool", true);
	}	
	
	public void RemoveBug(BuBugBehavior theBug)
	{
		// The bug is taken from whichever list holds it; a bug in neither list is only lifted.
		if (mBugsInPlay.IndexOf(theBug) != -1)
		{
			RemoveBugFromPlay(theBug);
		}
		else if (mBugsInBox.IndexOf(theBug) != -1)
		{
			RemoveBugFromBox(theBug);
		}
		
		// A picked-up bug is raised to height 15. The toolbar, Done and speaker stay disabled
		// until AddBugToPlay or a successful AddBugToBox enables them again.
		theBug.gameObject.transform.position =  new Vector3(theBug.gameObject.transform.position.x, 15, theBug.gameObject.transform.position.z);
		
		mToolbarInterface.SetInteractive(false);
		mDoneButton.Disable();
		mSpeakerButton.Disable();
	}
	
	private void PlayRoundInstructions()
	{
		SnChannel.Play(_PromptVO, "VO_Pool", true, gameObject);
		PlaySpeakerAnim();
	}
	
	public void OnSnEvent(SnEvent sndEvent)
	{
		if (sndEvent.mType == SnEventType.END ||
			sndEvent.mType == SnEventType.PAUSE || 
			sndEvent.mType == SnEventType.STOP)
		{
			// this is what happens after an audio clip is done playing (or stopped),
			
			// Intro
			if (mPlayingIntro && SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntrosVO[3])) // intro VO and animation are done playing
			{
				UtDebug.Log("intro VO ended");
				mPlayingIntro = false;
				DisableClickShield();
				PlayRoundInstructions();
				mIdleTimer.Start(); // start timer now that player can interact with menu
			}
			else if (SnUtility.SafeClipCompare(sndEvent.mClip, _PromptVO))
			{
				StopSpeakerAnim();
			}
			else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentCorrectVO))
			{
				NextRound();
			}
			else if (SnUtility.SafeClipCompare(sndEvent.mClip, mWrongFeedbackVO) ||
					 SnUtility.SafeClipCompare(sndEvent.mClip, _WrongVOs[0]) ||
					 SnUtility.SafeClipCompare(sndEvent.mClip, _WrongVOs[1]) ||
					 SnUtility.SafeClipCompare(sndEvent.mClip, _Wrong3VO))
			{
				// After the third wrong answer the question moves on without another try.
				if (mNumberOfAttemps == 3)
				{
					NextRound();
				}
				else
				{
					DisableClickShield();
					mDoneButton.Enable();
					mSpeakerButton.Enable();
				}
			}			
			else if(SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentIdleVO))
			{
				ResetIdleTimer();
			}
			// else some other audio play ended
		}
		
	} //OnSnEvent()
	
	private void PlaySpeakerAnim()
	{	// We need to know when to play the speaker animation when issuing a new instruction.
		
		// Start Timer for flashing color
		mSpeakerButton.Play(0, 999999, 2.0f);
		// The speaker stays non-interactive until the prompt VO ends and StopSpeakerAnim runs.
		mSpeakerButton.SetInteractive(false);
		mFlashTimer.Start();
	} // end PlaySpeakerAnim()
	
	private void StopSpeakerAnim()
	{	// We need to know when to stop the speaker animation. If a new instruction needs to be started we must stop the animation.
		
		// Stop flashing color
		mFlashTimer.Stop();
		mNotepadHi = false;
		// Restores the saved color in case the flash stopped on yellow.
		mNotepadBox.renderer.material.color = mSavedColor;
		mSpeakerButton.Stop(); 
		mSpeakerButton.SetInteractive(true);  
		
	} // end StopSpeakerAnim()
	
	private void NextRound()
	{
		mCurrentQuestionNum++;
		if (mCurrentQuestionNum < mMinNumQuestionsPerRound)
		{
			// The attempt count is reset only for a further question; the last value is left as is
			// when the round ends.
			mNumberOfAttemps = 0;
			LoadItemContent();
		}
		else
		{
			mIdleTimer.Stop();
			EndRound();
		}
	} // end NextRound()
	
	private void EndRound()
	{	// All lessons must do this to communicate back to the content manager
		
		// The content manager decides mastery; the result picks which end dialog is shown.
		if (mCM.EndRound(true)) // true = stop round since no min or max questions are being used
		{
			UtDebug.Log("Completed (Mastered)");
			mDoneDB.Show(false); // No need to play the audio for the doneDB.  We're doing it here because I think the SFX makes more sense?
		}
		else
		{
			UtDebug.Log("Not completed (Didn't Master)");
			mIncompleteDB.Show();
		}
		return;
	} // end EndRound()
	
	//BEGIN CUSTOM ROUND LOGIC
	private void ChooseBugs()
	{
		mWrongFeedbackVO = _WrongColorShapeVO;
		if (mNumberOfAttributes == 2) // color and shape
		{
			mWrongFeedbackVO = _WrongColorShapeVO;
			ChooseColorShapes();
		}
		else if (Random.Range(0, 2) == 1) // only color or shape.
		{
			mWrongFeedbackVO = _WrongColorVO;
			ChooseColors();
		}
		else
		{
			mWrongFeedbackVO = _WrongShapeVO;
			ChooseShapes();
		}
		
		ChooseDistracters();
	} // end ChooseBugs()
	
	private void ChooseColors()
	{
		int color = 0;
		int colors, size;
		mBugTypeList = new BuBugTypeDescription[mNumberOfTypes];
		int[] indexTrackList = new int[mNumberOfTypes];
		for (int k = 0; k < mNumberOfTypes; k++)
		{
			// Filled with -1 because a zeroed array would make color 0 look already taken.
			indexTrackList[k] = -1;
		}
		for (colors = 0; colors < mNumberOfTypes; colors++)
		{
			bool goodValue = false;
			// Rejection sampling keeps each type's color distinct. This loops forever if
			// mNumberOfTypes exceeds NUM_COLORS.
			while (!goodValue)
			{
				color = Random.Range(0, NUM_COLORS);
				goodValue = (System.Array.IndexOf(indexTrackList, color) == -1);
			}
			indexTrackList[colors] = color;
			// Random.Range with ints excludes the upper bound, so +1 makes QuantityMax reachable.
			int count = Random.Range(mQuantityMin, mQuantityMax + 1);
			mBugTypeList[colors] = new BuBugTypeDescription(color, -1, count);
			UtDebug.Log("bug count: " + count);
			// First pass, all shapes, no distractors
			int shapeRand = 1;
			for (size = 0; size < count; size++)
			{
				shapeRand = Random.Range(0, NUM_SHAPES); // same color, different shape
				mBugsInPlay.Add(CreateBug(color, shapeRand, mBugsInPlay.Count));
			}
		} // end for()
	
	} // end ChooseColors()
	
	public bool IsPaused()
    {
        return UiExitGameDB.mIsExitGameDBVisible;
    }
	
	private void ChooseShapes()
	{
		int shape = 0;
		int colors, size;
		mBugTypeList = new BuBugTypeDescription[mNumberOfTypes];
		int[] indexTrackList = new int[mNumberOfTypes];
		for (int k = 0; k < mNumberOfTypes; k++)
		{
			indexTrackList[k] = -1;
		}
		for (colors = 0; colors < mNumberOfTypes; colors++)
		{
			bool goodValue = false;
			while (!goodValue)
			{
				// Same distinct-pick loop over shapes; mNumberOfTypes must not exceed NUM_SHAPES.
				shape = Random.Range(0, NUM_SHAPES);
				goodValue = (System.Array.IndexOf(indexTrackList, shape) == -1);
			}
			indexTrackList[colors] = shape;
			int count = Random.Range(mQuantityMin, mQuantityMax + 1);
			mBugTypeList[colors] = new BuBugTypeDescription(-1, shape, count);
			UtDebug.Log("bug count: " + count);
			// First pass, all shapes, no distractors
			int colorRand = 1;
			for (size = 0; size < count; size++)
			{
				colorRand = Random.Range(0, NUM_COLORS); // different color, same shape
				mBugsInPlay.Add( CreateBug(colorRand, shape, mBugsInPlay.Count));
			}
		} // end for()
	} // end ChooseShapes()
	
	private void ChooseColorShapes()
	{
		int color = 0;
		int colors, size;
		mBugTypeList = new BuBugTypeDescription[mNumberOfTypes];
		int[] indexTrackList = new int[mNumberOfTypes];
		for (int k = 0; k < mNumberOfTypes; k++)
		{
			indexTrackList[k] = -1;
		}
		for (colors = 0; colors < mNumberOfTypes; colors++)
		{
			bool goodValue = false;
			while (!goodValue)
			{
				color = Random.Range(0, NUM_COLORS);
				goodValue = (System.Array.IndexOf(indexTrackList, color) == -1);
			}
			indexTrackList[colors] = color;
			// Only colors are kept distinct here; two types may share a shape.
			int shapeIndex = Random.Range(0, NUM_SHAPES);
			int count = Random.Range(mQuantityMin, mQuantityMax + 1);
			mBugTypeList[colors] = new BuBugTypeDescription(color, shapeIndex, count);
			UtDebug.Log("bug count: " + count);
			// First pass, all shapes, no distractors
			for (size = 0; size < count; size++)
			{
				mBugsInPlay.Add( CreateBug(color, shapeIndex, mBugsInPlay.Count));
			}
		} // end for()
		
	} // end ChooseColorShapes()
	
	private void ChooseDistracters()
	{
		// If Distracters + numberInPlay > MAX_BUGS, Distractors +=...
		if (mDistracters + mBugsInPlay.Count > MAX_BUGS)
		{
			// Caps the total at MAX_BUGS (25). If the target bugs alone exceed 25, this goes
			// negative and no distracters are added.
			mDistracters = MAX_BUGS - mBugsInPlay.Count;
		}
		
		for (int i = 0; i < mDistracters; i++)
		{
			// Distracters are unrestricted, so one may also match a target type and raise how many
			// matching bugs are on screen.
			int color = Random.Range(0, NUM_COLORS);		// Random number from 0-4 - what color for distractor
			int shape = Random.Range(0, NUM_SHAPES);		// Random number from 0-4 - what shape for distractor
			mBugsInPlay.Add(CreateBug(color,shape,mBugsInPlay.Count));
		}
		
	}
			
	//END CUSTOM ROUND LOGIC
	
	private BuBugBehavior CreateBug(int colorIndex, int shapeIndex, int bugID)
	{
		GameObject newBug = (GameObject)Object.Instantiate(_BugList[shapeIndex], BuBugBehavior.GetStartLocation(bugID), Quaternion.identity);
		// The bugID suffix gives each clone its own name so the GameObject.Find path below reaches
		// this instance. IDs come from mBugsInPlay.Count, so they run 0..n-1 within a question.
		newBug.name = newBug.name + bugID;
		
        string path = "/" + newBug.name + "/MainRoot";
		GameObject mainBugRoot = GameObject.Find(path);
		mainBugRoot.renderer.materials[0].SetTexture("_MainTex", _BugColors[colorIndex]);

		BuBugBehavior bugRef = (BuBugBehavior)newBug.GetComponent("BuBugBehavior");
		bugRef.SetBugProperties(colorIndex, shapeIndex, bugID);
		return bugRef;
		
	}
	
	/// <param name='colorIndex'>
	/// Color index OR
	/// -1 if asking for color blob
	/// </param>
	/// <param name='shapeIndex'>
	/// Shape index OR
	/// -1 if asking for circle blob
	/// </param>
	/// <param name='pos'>
	/// Position of bug on level.
	/// </param>
	private GameObject CreateNoteIcon(int colorIndex, int shapeIndex, Vector3 pos)
	{
		GameObject newIcon;
		// A shape-only type (color -1) gets an untextured grey icon.
		if (colorIndex == -1)
		{
			//circle colors...  Hardcodedish?! hurry!
			newIcon = (GameObject)Object.Instantiate(_NoteList[shapeIndex], pos, Quaternion.identity);
			
			string path = "/" + newIcon.name + "/MainRoot";
			GameObject mainBugRoot = GameObject.Find(path);
			mainBugRoot.renderer.materials[0].SetTexture("_MainTex", null);
			mainBugRoot.renderer.materials[0].SetColor("_Color",Color.grey);
		}
		else if (shapeIndex == -1)
		{
			// create color blotches
			newIcon = null;
		}
		else
		{
			newIcon = (GameObject)Object.Instantiate(_NoteList[shapeIndex], pos, Quaternion.identity);
			
			string path = "/" + newIcon.name + "/MainRoot";
			GameObject mainBugRoot = GameObject.Find(path);
			mainBugRoot.renderer.materials[0].SetTexture("_MainTex", _BugColors[colorIndex]);
		}
		return newIcon;
		
	} // end CreateNoteIcon()
	
	private void ShowNoteBook()
	{
		// Cleanup previous
		mNoteIcons = new GameObject[mNumberOfTypes];
		// Three fixed note positions, like the three mNoteColors and mNoteText entries. Because of
		// that, mNumberOfTypes may be at most 3.
		float[] positionXs = {13.2f, 11, 8.75f};
		float positionY = 6.5f;
		float positionZ = -11.6f;
		
		for (int i = 0; i < mNumberOfTypes; i++)
		{
			// A color-only type shows a color blotch in the UI instead of a 3D icon. Its
			// mNoteIcons entry is set to null so CleanUpQuestion skips it.
			if(mBugTypeList[i].GetShape() == -1)
			{
				// create color blob.
				mNoteColors[i].SetTexture(_ColorBlotches[mBugTypeList[i].GetColor()]);
				mNoteColors[i].SetVisibility(true);
				mNoteIcons[i] = null;
			}
			else
			{
				// create bug icon object.
				Vector3 pos = new Vector3(positionXs[i], positionY, positionZ);
				mNoteIcons[i] = CreateNoteIcon(mBugTypeList[i].GetColor(),mBugTypeList[i].GetShape(), pos);
			}
			// Add number here
			mNoteText[i].SetText(mBugTypeList[i].GetNumDesired() + "");
			mNoteText[i].SetVisibility(true);
		}
	} // end ShowNoteBook()
	
	private void DisplayBugs()
	{
		for (int i = 0; i < mBugsInPlay.Count; i++)
		{
			mBugsInPlay[i].StartBug();
		}
	} //end DisplayBugs()
		// END BUG STUFF
		
	
	public override void Update()
	{
		base.Update();
		
		// To allow the user to use the skip keys when playing a lesson, we will need to add a call to Input.GetKeyDown() with the key value
		if (Input.GetKeyDown(KeyCode.Space))
		{
			UtDebug.Log("space key was pressed");
			
			// to skip the lesson intro
			if (mPlayingIntro)
			{
				SkipIntro();
			}
		}
	} // end Update()
	
	public override void ProcessClicked(UiItem item)
	{
		base.ProcessClicked(item);
		
		// Reset idle timer
		ResetIdleTimer();
		
		if (pIgnoreClick)
		{
			pIgnoreClick = false;
		}
		
		string name = item.GetName();
		switch (name)
		{
		case "BtnBuDone":
			CheckNotepadConditions();
			break;
			
		case "BtnBuSpeaker":
			PlayRoundInstructions();
			break;
			
		case "XsBtnBack":
			{
				mIdleTimer.Stop();
				// Bugs and icons are destroyed before leaving the scene. The same teardown is used
				// by the other exit buttons below.
				CleanUpQuestion();
				SetVisibility(false);
				SetBackgroundVisibility(false);
				mToolbarInterface.SetVisibility(false);
				RsResourceManager.LoadLevel("LearningHouse");
			}
			break;
			
		case "BtnIncompleteDB": // THIS IS FOR THE RANDOM LESSON SEQUENCE
			{
				//go back and play again next mini game
				mIdleTimer.Stop();
				CleanUpQuestion();
				SetVisibility(false);
				SetBackgroundVisibility(false);
				mToolbarInterface.SetVisibility(false);
				if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
				{
					LhGameManager.startRandomMiniGame();
				}
				else
				{
					RsResourceManager.LoadLevel("LearningHouse");
				}
			}
			break;
		case "BtnDoneDB": // Should only be used without pressing back to the LH
			UtDebug.Log("Got back or ok btn");	
			mIdleTimer.Stop();
			CleanUpQuestion();
			SetVisibility(false);
			SetBackgroundVisibility(false);
			mToolbarInterface.SetVisibility(false);
			
			if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{
				LhGameManager.SignalMiniGameOver(true);
			}
			else
			{
				RsResourceManager.LoadLevel("LearningHouse");
			}
			break;
		case "SkipBtn":
			{
				// skip to paying the question
				SetVisibility(false);
				mToolbarInterface.SetVisibility(false);
			}
			break;
		} // end switch(name)
	} // end ProcessClicked()
	
	private void CheckNotepadConditions()
	{	// First check the types of bugs needed
		// Second check the number of bugs needed
		// Third check the total amount of bugs
		
		bool finalResult = false;
		
		int totalBugsDesired = 0;
		
		// Done and speaker are disabled while feedback plays. They are enabled again when a
		// wrong-feedback clip ends, or the round advances when the correct clip ends.
		mDoneButton.Disable();
		mSpeakerButton.Disable();
		EnableClickShield();
		
		// Check if the types are right
		for (int i = 0; i < mBugTypeList.Length; i++)
		{
			BuBugTypeDescription currentType = mBugTypeList[i];
			int shapeOrColorQuantity = 0;
			for (int j = 0; j < mBugsInBox.Count; j++)
			{
				BuBugBehavior bugCheck = mBugsInBox[j];
				if (currentType.GetColor() == -1 || bugCheck.GetColor() == currentType.GetColor())
				{
					if (currentType.GetShape() == -1 || bugCheck.GetShape() == currentType.GetShape())
					{
						shapeOrColorQuantity++;
					}
				}
			} // end for
			totalBugsDesired += currentType.GetNumDesired();
			// Each type must be matched exactly; the first mismatch ends the check. A -1 in the
			// type is a wildcard for that attribute.
			if (currentType.GetNumDesired() == shapeOrColorQuantity)
			{
				finalResult = true;
			}
			else
			{
				finalResult = false;
				break;
			}
		}
		
		// Last check if the number is right
		if (totalBugsDesired != mBugsInBox.Count)
		{
			finalResult = false;
		}
		
		++mNumberOfAttemps;
		if (finalResult) // Good answer
		{
			// Only the first attempt of a question is reported to the content manager, as either
			// success or failure.
			if(mNumberOfAttemps == 1)
        	{
            	mCM.SetResultSuccess(mCMRK);
        	}
			
			mCurrentCorrectVO = _WinVOs[Random.Range(0, _WinVOs.Length)];
			SnChannel.Play(mCurrentCorrectVO, "VO_Pool", true, gameObject);
			SnChannel.Play(_CorrectSFX, "SFX_Pool", true);
		}
		else
		{
			SnChannel.Play(_WrongSFX, "SFX_Pool", true);
			//set correctness
            if (mNumberOfAttemps == 1)
            {
                mCM.SetResultFailure(mCMRK);
            }
			
			// The feedback VO depends on the attempt. When any of these clips ends, OnSnEvent
			// moves on after the third attempt or re-enables the buttons otherwise.
			switch (mNumberOfAttemps)
			{
			case 1:
				// collect feedback and play it when player is ready
				SnChannel.Play(mWrongFeedbackVO, "VO_Pool", true, gameObject);
				break;
				
			case 2:
				int index = Random.Range(0, _WrongVOs.Length);
				SnChannel.Play(_WrongVOs[index], "VO_Pool", true, gameObject);
				break;
				
			case 3:
				SnChannel.Play(_Wrong3VO, "VO_Pool", true, gameObject);
				break;
				
			default:
				break;
			} // end switch
			
			
		} // end else
	} // end CheckNotepadConditions()
	
	private void CleanUpQuestion()
	{
		if (mBugsInPlay != null) // do we have a list first?
		{
			for (int i = 0; i < mBugsInPlay.Count; i++)
			{
				// Destroy only takes effect at the end of the frame, so the bug is renamed first.
				// New bugs made in the same frame are then found by their own "/name/MainRoot"
				// path and not by one that is about to be destroyed.
				mBugsInPlay[i].gameObject.name = "DestroyMePlay"+i;
				Destroy(mBugsInPlay[i].gameObject);
			}
			mBugsInPlay.Clear();
			mBugsInPlay = null;
		}
		
		if (mBugsInBox != null)
		{
			for (int i = 0; i < mBugsInBox.Count; i++)
			{
				mBugsInBox[i].gameObject.name = "DestroyMeBox"+i;
				Destroy(mBugsInBox[i].gameObject);
			}
			mBugsInBox.Clear();
			mBugsInBox = null;
		}
		
		if (mNoteIcons != null)
		{
			for (int i = 0; i < mNoteIcons.Length; i++)
			{
				if (mNoteIcons[i] != null)
				{
					mNoteIcons[i].name = "DestroyNote"+i;
					Destroy(mNoteIcons[i]);
				}
			}
			mNoteIcons = null;
		}
		
		for (int i = 0; i < mNoteColors.Length; i++)
		{
				mNoteColors[i].SetVisibility(false);
		}
		
		for (int i = 0; i < mNoteText.Length; i++)
		{
				mNoteText[i].SetVisibility(false);
		}
		
		for (int i = 0; i < MAX_BUGS_IN_BOX; i++)
		{
			mSlotsUse[i] = false;
		}
		
		mBugTypeList = null;
	} // end CleanUpQuestion()
	
	private void ResetIdleTimer()
	{
		mIdleTimer.Stop();
		// The interval is set again in case it was changed elsewhere.
		mIdleTimer.Interval = IDLE_TIME;	// In Millis
		mIdleTimer.Start();
	} // end ResetIdleTimer()
	
	private void IdleTimerHandler (System.Object source)
	{
		// When Elapsed... do this
		
		mIdleTimer.Stop(); // We stop so that if the VO take too long to play we don't playback before VO ends.
		
		SnIChannel theChan;
		theChan = SnChannel.FindChannel("VO_Pool", "VOChannel");
		if (theChan.pAudioSource.isPlaying) // make sure that the channel isn't already playing the audio
		{
			// The VO channel is busy, so this waits another full IDLE_TIME before trying again.
			mIdleTimer.Start(); // Restart timer for a new timeout.
		}
		else
		{
			mCurrentIdleVO = _IdleVOs[Random.Range(0, _IdleVOs.Length)];
			SnChannel.Play(mCurrentIdleVO, "VO_Pool", true, gameObject);
		}
	}
	
	private void FlashTimerHandler (System.Object source)
	{
		// Each elapse switches the notepad between its saved color and yellow.
		if (mNotepadHi)
		{
			mNotepadBox.renderer.material.color = mSavedColor;
		}
		else
		{
			mNotepadBox.renderer.material.color = Color.yellow;
		}
		mNotepadHi = !mNotepadHi;
	}
	
	private void SetBackgroundVisibility(bool bFlag)
	{
		mBuBackgroung.SetActiveRecursively(bFlag);
		mNotepadBox.SetActiveRecursively(bFlag);
		mPolySurface1.SetActiveRecursively(bFlag);
		mPolySurface2.SetActiveRecursively(bFlag);
		mPolySurface3.SetActiveRecursively(bFlag);
	}
	
	private void SkipIntro()
	{	// Allow the player to skip the animations and audio for the lesson intro
		// Stop audio
		UtDebug.Log("intro VO interrupted");
		// Cleared before stopping the pool, so the STOP event it raises does not run the
		// intro-ended branch a second time.
		mPlayingIntro = false;
		SnChannel.StopPool ("VO_Pool");
		DisableClickShield();
		PlayRoundInstructions();
		// start idle timer
		mIdleTimer.Start();
	} // end SkipIntro()
	
	private void EnableClickShield()
	{
		mDisableClicks = true;
		mToolbarInterface.SetInteractive(false);
	} // end EnableClickShield()
	
	private void DisableClickShield()
	{
		mDisableClicks = false;
		mToolbarInterface.SetInteractive(true);
	} // end DisableClickShield()
	
	public bool IsClickShieldEnabled()
    {
        return mDisableClicks;
    } // end IsClickShieldEnabled()
}
