/*
 * Runs a 3-by-4 grid game in which the player finds which pet holds a present by following spoken
 * direction clues. Initialize and Start hide the scene and block input, then content loads through
 * a chain of callbacks: InitCM, InitialContentReady, LoadContentFile, LoadItemContentFileReady and
 * ReadItemContent. That chain builds the grid and starts the intro. Clicks go to ProcessDirection,
 * which checks the pick against petWithPresent and the last clue. OnSnEvent reacts when each voice
 * clip ends: it moves the reference pet, gives the next clue or ends the round. The click shield
 * and an idle timer gate input and play reminders while the player waits.
 */
using UnityEngine;

public class UiPtMain : UiInterface
{
    #region member data
	// Doctypes
    protected UiXsDoneDB mDoneDB;
    protected UiXsIncompleteDB mIncompleteDB;
	
    #region Public
    /// <summary>
    /// Interval for the idle timer, restored in full by ResetIdleTimer on every click and after
    /// each idle clip ends.
    /// </summary>
    private const int IDLE_TIME = 15000;

    /// <summary>
    /// Cast to int, these values index _BoxTextures (DOWN reads element 4) and are passed to
    /// blinkBox and fadeOut.
    /// </summary>
    public enum PetBoxTypes
    {
        EMPTY = 1,
        UP = 2,
        HILITE = 3,
        DOWN = 4,
        FULL = 5,
        WRONG = 6
    }

    public AudioClip _BackgroundMusic;

    // Turn VO
    public AudioClip _LeftVO;
    /// <summary>
    /// AnalyzePresentLocation picks one of these four clips and stores it in mCurrentMouseVO so
    /// PlayCurrentMouseVO can repeat it.
    /// </summary>
    public AudioClip _RightVO;
    public AudioClip _AboveVO;
    public AudioClip _BelowVO;

    public AudioClip _PromptVO;
    #endregion

    #region Private
    /// <summary>
    /// A full 800x600 button that sits at the end of the item list while input must be blocked. It
    /// is removed again to let clicks through.
    /// </summary>
    private UiButton mClickShield;

    private UtTimer mIdleTimer;

    private CmInterface mCM;
    private CmRK mCMRK;
    /// <summary>
    /// True from the moment the long intro starts until it ends or Space skips it.
    /// </summary>
    private bool mPlayingIntro = false;
   
    public AudioClip _LongIntroVO;
    public AudioClip _ShortIntroVO;

    /// <summary>
    /// The mCurrent fields keep the clip chosen last, so OnSnEvent can tell which sound just ended.
    /// </summary>
    private AudioClip mCurrentIdleVO;
    private AudioClip mCurrentWrongVO;
    private AudioClip mCurrentCorrectVO;
    private AudioClip mCurrentWinVO;
    private AudioClip mCurrentMouseVO;
    public AudioClip[] _IdleVOs;
    public AudioClip[] _HelpVOs;
    public AudioClip[] _WinVOs;
    public AudioClip[] _LooseVOs;
    public AudioClip[] _WrongVOs;

    private UiXsAppButtons mToolbarInterface;

    private UiAnim2D mSpeakerButton;

    public Texture[] _BoxTextures;
    public GameObject[] _PetTypesList;
    public GameObject _BoxFrame;

    private GameObject mWinParticle;
    private GameObject mMouse;
    private GameObject mToyFinderBG;
    
    /// <summary>
    /// The pet the current direction clue is measured from. Null until the first click of a round.
    /// </summary>
    private PtPetBehavior mLastProcessedPet;

    /// <summary>
    /// Both arrays are indexed by k = row * 4 + column and hold 12 entries after InitialSlotSetUp.
    /// </summary>
    public PtPetBehavior[] petList;
    public GameObject[] boxList;

	/// <summary>
	/// False until the first pick of a round. That first pick only sets the reference pet and gets
	/// no right or wrong judgement.
	/// </summary>
	public bool questionStarted = false;
	public bool blockSquares = false;
    /// <summary>
    /// Id of the pet holding the present, compared with the clicked id. The default of -1 matches
    /// none of the ids 0 to 11.
    /// </summary>
    public int petWithPresent = -1;

	private int mPetId;
	private int mPetX;
	private int mPetY;
	private int mPresentX;
	private int mPresentY;

    /// <summary>
    /// One of "L", "R", "U" or "D", set by AnalyzePresentLocation. While it is null, the direction
    /// switches match no case.
    /// </summary>
    private string mLastDirection;
    #endregion
    #endregion

    #region member functions
    #region base class overrides
    /// <summary>
    /// Finds the scene objects this screen drives, keeps them hidden until content is ready, and
    /// creates the idle timer without starting it.
    /// </summary>
    public override void Initialize()
    {
        UtDebug.Log("Initialize");
        base.Initialize();

        // Hide the UI until the content is loaded
        SetVisibility(false);

        mSpeakerButton = (UiAnim2D)FindItem("BtnPtSpeaker");

        mToolbarInterface = (UiXsAppButtons)(GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons"));
        mToolbarInterface.SetInteractive(false);
        
        mWinParticle = GameObject.Find("PtWinParticle");
        mWinParticle.active = false;
        
        mMouse = GameObject.Find("PfPtToyMouse");
        PtMouseBehavior mp = (PtMouseBehavior)mMouse.GetComponent("PtMouseBehavior");
        mp.PtMain = this;
        
        // For some reason, the renderer needs to be turned off initially, but turned on for the game to appear
        GameObject.Find("PfPtToyMouse/MainRoot/jRoot").renderer.enabled = true; 
        
        mToyFinderBG = GameObject.Find("ToyFinderBG");
        
        mMouse.SetActiveRecursively(false);
        mWinParticle.SetActiveRecursively(false);
        mToyFinderBG.SetActiveRecursively(false);

        // Create the idle timer (not enabled yet)
        mIdleTimer = new UtTimer(IDLE_TIME);
        // The handler runs each time the interval elapses. It is only armed once the intro ends or
        // is skipped.
        mIdleTimer.Elapsed += IdleTimerHandler;
    }
    
    /// <summary>
    /// Gets the end-of-round dialogs, starts looping music, builds the click shield and starts the
    /// content chain.
    /// </summary>
    public override void Start()
    {
        UtDebug.Log("Start");
        base.Start();
        mDoneDB = (UiXsDoneDB)(GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB"));
        mIncompleteDB = (UiXsIncompleteDB)(GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB"));

        // Play the Background music
        SnIChannel BackgroundMusicChannel = SnChannel.Play(_BackgroundMusic, "Music_Pool", true);
        BackgroundMusicChannel.pAudioSource.loop = true;

        // Create the click shield and add it to the list of interface items
        mClickShield = AddButton(new Rect (0, 0, 800, 600), 1);
       
        // Remove the click shield from the list of interface items (we don't want other things to interact with us just yet)
        RemoveItem(mClickShield);
        
        // Disable normal click handling for the next little bit...the games intro is playing
        EnableClickShield();

        // Loading continues asynchronously. The UI stays hidden and shielded until ReadItemContent
        // runs.
        InitializeContent();
    }

    /// <summary>
    /// Replays the last direction clue. After a win mCurrentMouseVO is null, so nothing plays.
    /// </summary>
    public void PlayCurrentMouseVO()
    {
        if(mCurrentMouseVO)
        {
            SnChannel.Play(mCurrentMouseVO, "VO_Pool", true);
        }
    }
    #endregion
    
    private void InitializeContent()
    {
        UtDebug.Log("InitializeContent");

        // These defaults apply only when the game was not launched from the lesson menu.
        if (!CmLessonData.pSetByLessonMenu)
        {
            CmLessonData.pContentFile = "ToyFinderContent.xml";
            CmLessonData.pContentTableName = "ToyFinderContentPresSearch";
        }

        mCM = new CmInterface();
        // The string passed here matches the name of InitialContentReady below. Keep the two in
        // step.
        mCM.InitCM(gameObject, "InitialContentReady");
    }

    public bool IsPlayingIntro()
    {
        return mPlayingIntro;
    }

    /// <summary>
    /// Starts the round, then asks for the item content file. Its readiness arrives in
    /// LoadItemContentFileReady.
    /// </summary>
    public void InitialContentReady()
    {
        UtDebug.Log("InitialContentReady");

        mCM.BeginRound();

        LoadItemContent();
    }

    private void LoadItemContent()
    {
        UtDebug.Log("LoadItemContent");

        // The string again names the public method below that continues the chain.
        mCM.LoadContentFile("LoadItemContentFileReady");
    }

    public void LoadItemContentFileReady()
    {
        UtDebug.Log("LoadItemContentFileReady");

        ReadItemContent();
    }

    /// <summary>
    /// Reads the content, builds the grid, then reveals the scene and plays the long intro. Input
    /// stays shielded until the intro ends or is skipped.
    /// </summary>
    private void ReadItemContent()
    {
        UtDebug.Log("ReadItemContent");

        string[] assets = new string[] { "85x85" };
        string[] colNames = new string[] { "Host" };
        CmBasicContent basicContent = mCM.GetContent<CmBasicContent>(1, false, "BasicContent", assets, colNames);

        // Reads only the first basic entry and expects at least one. Its pRK is what
        // SetResultSuccess records at a win.
        mCMRK = basicContent.pBasicList[0].pRK;

        InitialSlotSetUp();

        SetVisibility(true);
        mToolbarInterface.SetVisibility(true);
        mToolbarInterface.SetInteractive(true);
        
        mMouse.SetActiveRecursively(true);
        mWinParticle.SetActiveRecursively(true);
        mToyFinderBG.SetActiveRecursively(true);

        mMouse.animation.Play("Empty");
        mMouse.animation.wrapMode = WrapMode.Loop;

        // We're good to go, destroy the load screen
        RsResourceManager.DestroyLoadScreen();

        // The end of this clip is handled in OnSnEvent, which clears mPlayingIntro and releases
        // the click shield.
        SnChannel.Play(_LongIntroVO, "VO_Pool", 0, true, this.gameObject);
        mPlayingIntro = true;
    }

    /// <summary>
    /// Lays out 3 rows of 4 boxes, each with a pet. Example k = 6 (i = 1, j = 2): the box goes to
    /// (3.8, 0, 9.35) and the pet to (3.7, -2.9, 12). Row index grows downward on screen.
    /// </summary>
    private void InitialSlotSetUp()
    {
        questionStarted = false;
        petList = new PtPetBehavior[12];
        boxList = new GameObject[12];
        int savedPet = -1;
		for(int i = 0; i < 3; i++)
		{
			for(int j = 0; j < 4; j++)
			{
				int k = i * 4 + j;
				
				GameObject box = (GameObject)Instantiate(_BoxFrame, new Vector3(-11.2f + (j * 7.5f), 7.5f - (i * 7.5f), 9.35f), Quaternion.identity);
                box.name += k;
                boxList[k] = box;
				
				int index;
				// Random.Range with ints excludes the maximum, so only the first four pet types
				// are used. Repeating the draw makes two pets placed one after another differ,
				// including the last pet of a row and the first of the next.
				do
				{
					index = Random.Range(0, 4);
				}
				while (index == savedPet);
				
				GameObject newPet = (GameObject)Instantiate(_PetTypesList[index], new Vector3(-11.1f + (j * 7.4f), 4.5f - (i * 7.4f), 12f), _PetTypesList[index].transform.rotation);
                newPet.name += k;
				PtPetBehavior mp = (PtPetBehavior)newPet.GetComponent("PtPetBehavior");
				mp.PtMain = this;
				mp.petId = k;
                mp.boxObj = box;
				petList[mp.petId] = mp;
				savedPet = index;
			}
		}
    }
	
    /// <summary>
    /// Space only matters while the intro is playing. It then skips straight to the round
    /// instructions.
    /// </summary>
    public override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Space))
        {
            UtDebug.Log("space key was pressed");

            if (mPlayingIntro)
            {
                SkipIntro();
            }
        }
    }

    /// <summary>
    /// Lights every cell lying strictly in the clue direction from the given pet, across whole rows
    /// or columns. Example: petId 6 gives x = 2 and y = 1, and "L" lights ids 0, 1, 4, 5, 8 and 9.
    /// </summary>
    public void hiliteValidBoxes(int petId)
    {
		int petX = petId % 4;
		int petY = petId / 4;
		
		for(int i = 0; i < 3; i++)
		{
			for(int j = 0; j < 4; j++)
			{
				bool valid = false;

                switch (mLastDirection)
                {
                    case "L":
                        if (j < petX)
                        {
                            valid = true;
                        }
                        break;
                    case "R":
                        if (j > petX)
                        {
                            valid = true;
                        }
                        break;
                    case "U":
                        if (i < petY)
                        {
                            valid = true;
                        }
                        break;
                    case "D":
                        if (i > petY)
                        {
                            valid = true;
                        }
                        break;
                }

				if(valid)
				{
					petList[(i * 4) + j].setHint();
				}	
			}
		}
    }
    
    /// <summary>
    /// Either the present is found (win branch), or the pick is judged against the clue given from
    /// the reference pet.
    /// </summary>
    public void ProcessDirection(int petId)
	{
		if(petId == petWithPresent)
		{
			// The win particle is moved 3 units above the winning pet.
			mWinParticle.active = true;
			Vector3 pos = petList[petId].transform.position;
			pos.y += 3;
			mWinParticle.transform.position = pos;
					
			petList[petId].blinkBox(0);
			
						
			int rand = Random.Range(0, _WinVOs.Length);						
			mCurrentWinVO = _WinVOs[rand];		

			SnChannel.Play(mCurrentWinVO, "VO_Pool", true, this.gameObject);
			petList[petId].animation.Play("LGWin");
			for(int i = 0; i < 12; i++)
			{
				if(i != petId)
				{
					petList[i].PlayCheer();
				}
			}
			
            // Clearing the clue makes later speaker replays silent. The win clip's end in
            // OnSnEvent closes the round.
            mCurrentMouseVO = null;
            mMouse.animation.wrapMode = WrapMode.Once;
			mMouse.animation.Play("EmptyFidget");
		}
		else
		{
            int petX = petId % 4;
            int petY = petId / 4;

            bool valid = false;

            // Validity must be worked out before mPetX and mPetY are overwritten below. Here they
            // briefly hold the reference pet's coordinates.
            if (questionStarted)
            {
                mPetX = mLastProcessedPet.petId % 4;
                mPetY = mLastProcessedPet.petId / 4;
                switch (mLastDirection)
                {
                    case "L":
                        if (petX < mPetX)
                        {
                            valid = true;
                        }
                        break;
                    case "R":
                        if (petX > mPetX)
                        {
                            valid = true;
                        }
                        break;
                    case "U":
                        if (petY < mPetY)
                        {
                            valid = true;
                        }
                        break;
                    case "D":
                        if (petY > mPetY)
                        {
                            valid = true;
                        }
                        break;
                }
            }

			this.mPetId = petId;
			mPetX = petX;
			mPetY = petY;
			// Example: petWithPresent 7 gives present column 3 and row 1.
			mPresentX = petWithPresent % 4;
			mPresentY = petWithPresent / 4;
			UtDebug.Log("PROCESS DIR " + mPetX + ", " + mPetY + "  " + mPresentX + ", " + mPresentY);
			
			// First Click
			if(!questionStarted)
			{
				// The first pick becomes the reference, and a clue follows at once.
				questionStarted = true;
				
				mLastProcessedPet = petList[petId];

                AnalyzePresentLocation();
			}
			else    // Other Clicks
			{

				if(valid)
				{
					// A valid pick draws its response from _LooseVOs. When that clip ends,
					// OnSnEvent makes this pet the new reference.
					int rand = Random.Range(0, _LooseVOs.Length);
					mCurrentCorrectVO = _LooseVOs[rand];		
					SnChannel.Play(mCurrentCorrectVO, "VO_Pool", true, this.gameObject);
					petList[petId].animation.Play("LGCorrect");						
					petList[petId].blinkBox(0);
                }
				else
				{
					// When the wrong clip ends, OnSnEvent fades this pet out and repeats the clue
					// from the unchanged reference.
					int rand = Random.Range(0, _WrongVOs.Length);
					mCurrentWrongVO = _WrongVOs[rand];		
					SnChannel.Play(mCurrentWrongVO, "VO_Pool", true, this.gameObject);
					petList[petId].animation.Play("LGWrong");
					petList[petId].blinkBox((int)PetBoxTypes.WRONG);
				}
			}
		}
	}
	
	/// <summary>
	/// Columns are compared before rows, so a clue only says up or down once the column matches.
	/// Example: pet 6 at (2, 1) and present 7 at (3, 1) give "R". Because row index grows downward,
	/// a larger petY gives "U". If neither coordinate differs, no branch runs and the old direction
	/// stays.
	/// </summary>
	private void AnalyzePresentLocation()
	{
		// Determine Correct Snap
		int petX = mLastProcessedPet.petId % 4;
		int petY = mLastProcessedPet.petId / 4;

        mMouse.animation.wrapMode = WrapMode.Once;
		if(petX > mPresentX)
		{
            mCurrentMouseVO = _LeftVO;
			SnChannel.Play(_LeftVO, "VO_Pool", true, this.gameObject);
			mMouse.animation.Play("Left");
            mLastDirection = "L";
		}
		else if(petX < mPresentX)
		{
            mCurrentMouseVO = _RightVO;
			SnChannel.Play(_RightVO, "VO_Pool", true, this.gameObject);
			mMouse.animation.Play("Right");
            mLastDirection = "R";
		}
		else if (petY > mPresentY)
		{
            mCurrentMouseVO = _AboveVO;
			SnChannel.Play(_AboveVO, "VO_Pool", true, this.gameObject);
			mMouse.animation.Play("Up");
            mLastDirection = "U";
		}
		else if (petY < mPresentY)
		{
            mCurrentMouseVO = _BelowVO;
			mMouse.animation.Play("Down");
            mLastDirection = "D";
			SnChannel.Play(_BelowVO, "VO_Pool", true, this.gameObject);
		}

        hiliteValidBoxes(mLastProcessedPet.petId);	
    }


    /// <summary>
    /// Any click restarts the idle countdown before the item is handled by name.
    /// </summary>
    public override void ProcessClicked(UiItem item)
    {
        base.ProcessClicked(item);

        string itemName = item.GetName();
        UtDebug.Log("item name: " + itemName);

        ResetIdleTimer();

        switch (itemName)
        {
            case "BtnPtSpeaker":

                PlayRoundInstructions();
                break;

            // Stops the timer, hides and destroys the grid, then returns to the LearningHouse
            // level.
            case "XsBtnBack":
                mIdleTimer.Stop();
                this.SetVisibility(false);
                mToolbarInterface.SetVisibility(false);
                mMouse.SetActiveRecursively(false);
                mWinParticle.SetActiveRecursively(false);
                mToyFinderBG.SetActiveRecursively(false);
                CleanUpStage();
                RsResourceManager.LoadLevel("LearningHouse");
                break;

            case "BtnDoneDB":
            case "BtnIncompleteDB":
                mIdleTimer.Stop();
                this.SetVisibility(false);
                mToolbarInterface.SetVisibility(false);
                mMouse.SetActiveRecursively(false);
                mWinParticle.SetActiveRecursively(false);
                mToyFinderBG.SetActiveRecursively(false);
                CleanUpStage();
                mToolbarInterface.SetVisibility(false);
                // In random mode the mini game signals it is over instead of loading the level
                // directly.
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
                this.SetVisibility(false);
                mToolbarInterface.SetVisibility(false);
                break;
        }
    }

    /// <summary>
    /// Stopping first and restoring the interval makes the countdown start again from the full
    /// IDLE_TIME.
    /// </summary>
    private void ResetIdleTimer()
    {
        mIdleTimer.Stop();
        mIdleTimer.Interval = IDLE_TIME;
        mIdleTimer.Start();
    }

    /// <summary>
    /// If the voice channel is busy, the timer restarts to try later. Otherwise it stays stopped
    /// while the idle clip plays, and OnSnEvent rearms it when the clip ends.
    /// </summary>
    private void IdleTimerHandler(object source)
    {
        //stop the timer until the idle VO is complete
        mIdleTimer.Stop();

        //if a vo other than this one is playing restart the timer
        SnIChannel pChan = SnChannel.FindChannel("VO_Pool", "VOChannel");
        if (pChan.pAudioSource.isPlaying)
        {
            mIdleTimer.Start();
            return;
        }

        mCurrentIdleVO = _IdleVOs[Random.Range(0, _IdleVOs.Length)];
        SnChannel.Play(mCurrentIdleVO, "VO_Pool", true, this.gameObject);
    }
    
    /// <summary>
    /// Inserting at GetNumItems() appends the shield after every other item. The toolbar is locked
    /// along with it.
    /// </summary>
    private void EnableClickShield()
    {
        UtDebug.Log("EnableClickShield");

        InsertItemAt(mClickShield, GetNumItems());
        mToolbarInterface.SetInteractive(false);
    }

    private void DisableClickShield()
    {
        UtDebug.Log("DisableClickShield");

        RemoveItem(mClickShield);
        mToolbarInterface.SetInteractive(true);
    }

    /// <summary>
    /// The speaker animates and stays locked until OnSnEvent sees _PromptVO end and calls
    /// StopSpeakerAnim.
    /// </summary>
    void PlayRoundInstructions()
    {
        SnChannel.Play(_PromptVO, "VO_Pool", true, this.gameObject);
        PlaySpeakerAnim();
    }

    /// <summary>
    /// Only stop, pause and end events count. The else-if chain tests which clip ended in a fixed
    /// order, and the first match wins: prompt, intro, wrong or correct response, win, idle.
    /// </summary>
    public void OnSnEvent(SnEvent sndEvent)
    {
        if (sndEvent.mType == SnEventType.STOP
            || sndEvent.mType == SnEventType.PAUSE
            || sndEvent.mType == SnEventType.END)
        {
            UtDebug.Log("soundend: " + sndEvent.mClip.name);
            if (SnUtility.SafeClipCompare(sndEvent.mClip, _PromptVO))
            {
                StopSpeakerAnim();
            }
            else if (mPlayingIntro && SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO))
            {
                UtDebug.Log("intro VO ended");

                mPlayingIntro = false;

                DisableClickShield();
                PlayRoundInstructions();

                ResetIdleTimer();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentWrongVO)
                || SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentCorrectVO))
            {
                // -1 ends the blinking started in ProcessDirection.
                petList[mPetId].blinkBox(-1);
                
                if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentWrongVO))
                {
                    petList[mPetId].animation.Play("LGSleepIn");
                    petList[mPetId].fadeOut((int)PetBoxTypes.EMPTY);
                }
                else
                {
					// Check for null (for the case where the user pressed 'Mouse'
					// Without choosing another box first)
					if(mLastProcessedPet != null)
					{
	                    mLastProcessedPet.animation.Play("LGSleepIn");
	                    mLastProcessedPet.fadeOut((int)PetBoxTypes.EMPTY);
					}
						
	                // The correctly chosen pet becomes the reference, and its box shows the DOWN
	                // texture.
	                mLastProcessedPet = petList[mPetId];
					petList[mPetId].boxMaterial.SetTexture("_MainTex", _BoxTextures[(int)PetBoxTypes.DOWN]); 
                }

                // The next clue is measured from the current reference and replays its direction
                // clip.
                AnalyzePresentLocation();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentWinVO))
            {
                petList[mPetId].blinkBox(-1);
                // Records success against the content key, stops idle reminders and shields input
                // before the result dialog appears.
                mCM.SetResultSuccess(mCMRK);
                mIdleTimer.Stop();
                EnableClickShield();
                EndRound();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentIdleVO))
            {
                ResetIdleTimer();
            }
        }
    }

    /// <summary>
    /// When mCM.EndRound(true) returns true, the UI is disabled and the done dialog shown.
    /// Otherwise the incomplete dialog appears.
    /// </summary>
    private void EndRound()
    {
        UtDebug.Log("Round Over");
        mSpeakerButton.SetInteractive(false);
        if (mCM.EndRound(true))
        {
            UtDebug.Log("Completed (Mastered)");
            SetDisabled(true);
            mDoneDB.Show(true);
        }
        else
        {
            UtDebug.Log("Not completed (Didn't Master)");
            mIncompleteDB.Show(true);
        }
    }

    /// <summary>
    /// Destroys the boxes and pets made by InitialSlotSetUp. The null checks cover leaving before
    /// the grid was built.
    /// </summary>
    private void CleanUpStage()
    {
		if(boxList != null)
		{
	        for(int i = 0; i < boxList.Length; i++)
	        {
	            GameObject.Destroy(boxList[i]);
	        }
		}
		
		if(petList != null)
		{
	        for(int i = 0; i < petList.Length; i++)
	        {
	            GameObject.Destroy(petList[i].gameObject);
	        }
		}
    }

    /// <summary>
    /// Clearing mPlayingIntro first means the later end event of _LongIntroVO no longer enters the
    /// intro branch in OnSnEvent.
    /// </summary>
    private void SkipIntro()
    {
        mPlayingIntro = false;
        UtDebug.Log("intro VO interrupted");
        DisableClickShield();
        PlayRoundInstructions();
		mIdleTimer.Start();
    }

    private void PlaySpeakerAnim()
    {
        mSpeakerButton.Play(0, 999999, 2);
        // The speaker is locked while the prompt plays, so it cannot be restarted until
        // StopSpeakerAnim.
        mSpeakerButton.SetInteractive(false);
    }

    private void StopSpeakerAnim()
    {
        mSpeakerButton.Stop();
        mSpeakerButton.SetInteractive(true);
    }


    #endregion member functions
    #region properties
    #endregion properties
}
