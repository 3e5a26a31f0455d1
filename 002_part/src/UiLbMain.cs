/*
 * Runs a drag-and-drop ordering game: three icons from a random content-table record are shuffled
 * into a bottom row, and the player drags them into three lunchbox slots in the record's own
 * order, then presses Done to check. Setup is a chain of callbacks: Start loads an asset bundle,
 * AssetBundleReady parses the XML content and starts the CM interface, InitialContentReady builds
 * the slot arrays, and ReadItemContent fills one question. The end of each clip arrives in
 * OnSnEvent, which drives the spoken prompt sequence, the move to the next question after a
 * correct answer and the feedback after a wrong one. The held item, the two slot rows and the
 * click shield are shared state that every input and audio handler reads and changes. A round ends
 * once the CM's minimum number of questions has been answered.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiLbMain : UiInterface
{
    /////////////
    // Constants
    /////////////
    private const string SHORTEST = "Shortest";
    private const string LONGEST = "Longest";
    private const string SMALLEST = "Smallest";
    private const string TALLEST = "Tallest";
    private const string BIGGEST = "Biggest";
    /// <summary>
    /// Seconds between showing the corrected answer after a second wrong check and clearing the
    /// lunchboxes for the next question; Update compares it against Time.time.
    /// </summary>
    private const float WRONG_ANSWER_CORRECTION_DELAY = 1.5f;

    ////////////////////////
    // Design-Time Members
    ////////////////////////
    public string ContentBundleName = "ContentLbImages.unity3d";
    /// <summary>
    /// Parsed once in InitializeContent; each question then looks up one of its tables by the
    /// content's PuzzleGroup parameter.
    /// </summary>
    public TextAsset _ContentDataTextAsset;
    /// <summary>
    /// Searched by clip name in FindItemVO; the names come from the table's tfVo fields.
    /// </summary>
    public AudioClip[] _ItemVOs;
    /// <summary>
    /// OnSnEvent compares ending clips against elements 0 to 2 only, so the short intros are
    /// expected to have three entries.
    /// </summary>
    public AudioClip[] _ShortIntrosVO;
    /// <summary>
    /// Played as one queue; OnSnEvent indexes element 4, so the array needs at least five entries.
    /// </summary>
    public AudioClip[] _LongIntrosVO;
    public AudioClip _PromptPlaceVO;
    public AudioClip _PromptToVO;
    public AudioClip _ShortestVO;
    public AudioClip _LongestVO;
    public AudioClip _SmallestVO;
    public AudioClip _TallestVO;
    public AudioClip _BiggestVO;
    public AudioClip[] _HelpVOs;
    public AudioClip[] _CorrectVOs;
    public AudioClip _Wrong1VO;
    public AudioClip _Wrong2VO;
    public AudioClip[] _DefaultIdleVOs;
    public AudioClip _ClickCheckMarkIdleVO;
    public AudioClip _BackgroundMusic;
    public AudioClip _PickupSFX;
    public AudioClip _PutDownSFX;

    ////////////////
    // Run-Time Members
    ////////////////
    AssetBundle mAssetBundle;
    /// <summary>
    /// Picked at random for each correct answer; when this clip ends, OnSnEvent clears the
    /// lunchboxes and moves to the next question.
    /// </summary>
    AudioClip mCurrentCorrectVO;

    UiXsAppButtons mToolbarInterface;
    UiXsDoneDB mDoneDB;
    UiXsIncompleteDB mIncompleteDB;

    /// <summary>
    /// The item following the pointer, or null when nothing is held; only one item can be held at a
    /// time.
    /// </summary>
    UiItem mDragItem;

    /// <summary>
    /// Three bottom slots; a null entry is an empty slot that FindOpenBottomSlot can fill.
    /// </summary>
    UiItem[] mBottomRowItems;
    ScreenPos[] mBottomRowPositions;

    /// <summary>
    /// Slot i holds a correct answer only when its item's name equals mCurrentContent[i].
    /// </summary>
    UiItem[] mLunchBoxSlotItems;
    ScreenPos[] mLunchBoxSlotRowPositions;
    /// <summary>
    /// Indexed left, middle, right, the same order as the slots; animation 0 marks a right answer
    /// and 1 a wrong one.
    /// </summary>
    UiAnim2D[] mLunchBoxItems;

    /// <summary>
    /// Set on pickup so that Update ignores the mouse release of that same frame instead of
    /// dropping the item again at once.
    /// </summary>
    bool mPickedUpItemThisFrame;

    /// <summary>
    /// Icon names in tfIcon1..tfIcon3 order, which is the answer order; it is never shuffled.
    /// </summary>
    string[] mCurrentContent;

    UiItem mDoneButton;
    UiAnim2D mSpeakerButton;
    UiText mLeftLabel;
    UiText mRightLabel;
    AudioClip mLeftLabelVO;
    AudioClip mRightLabelVO;

    /// <summary>
    /// Failed checks for the current question; NextRound resets it to zero.
    /// </summary>
    int mNumberOfAttemps;

    /// <summary>
    /// Full-screen button that blocks input while feedback audio plays.
    /// </summary>
    UiButton mClickShield;
    bool mWrongAnswerCorrectionTimerActive;
    float mWrongAnswerCorrectionTime;
    CoIdleManager mIdleMgr;

    UtTable mContentTable;
    /// <summary>
    /// Row of mContentTable used for the current question.
    /// </summary>
    int mContentIndex;
    UtTableXMLReader mContentFile;

    CmInterface mCM;
    CmRK mCMRK;
    /// <summary>
    /// Questions finished this round; zero means the first question, which also reveals the UI and
    /// plays an intro.
    /// </summary>
    int mCurrentQuestionNum;
    int mMinNumQuestionsPerRound;

    /// <summary>
    /// True while the long intro queue plays, so Update can let space or a touch skip it.
    /// </summary>
    bool mbLongIntroIsPlaying;
    /// <summary>
    /// Once true, DisableClickShield leaves the toolbar non-interactive.
    /// </summary>
    bool mRoundOver = false;

    ///////////
    // Methods
    ///////////
    public override void Initialize()
    {
        ////// Base //////
        base.Initialize();

        ////// Visibility //////
        SetVisibility(false);

        ////// Find Items //////
        mDoneButton = FindItem("DoneButton");
        mSpeakerButton = (UiAnim2D)FindItem("Speaker");
        mLeftLabel = (UiText)FindItem("LeftLabel");
        mRightLabel = (UiText)FindItem("RightLabel");

        // Lunchboxes
        mLunchBoxItems = new UiAnim2D[3];
        // The array order here is the slot index that ProcessClicked maps lunchbox names to.
        mLunchBoxItems[0] = (UiAnim2D)FindItem("LunchboxLeft");
        mLunchBoxItems[1] = (UiAnim2D)FindItem("LunchboxMiddle");
        mLunchBoxItems[2] = (UiAnim2D)FindItem("LunchboxRight");

        // Idle Manager
        mIdleMgr = (CoIdleManager)gameObject.GetComponent("CoIdleManager");
    }
    public override void Start()
    {
        base.Start();
        SnIChannel ch = SnChannel.Play( _BackgroundMusic, "Music_Pool", true);
        // Loop is set on the audio source explicitly as well.
        ch.pAudioSource.loop = true;

        // Covers an 800 by 600 rect; DisableClickShield removes it once an intro ends or is
        // skipped, and EnableClickShield puts it back on top during feedback.
        mClickShield = AddButton(new Rect(0f, 0f, 800f, 600f), 1);

        // The toolbar stays hidden and inactive until the first question is shown.
        mToolbarInterface = (UiXsAppButtons) GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
        mToolbarInterface.SetInteractive(false);
        mToolbarInterface.SetVisibility(false);

        mDoneDB = (UiXsDoneDB) GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");
        mIncompleteDB = (UiXsIncompleteDB) GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB");


        // Loading is asynchronous; AssetBundleReady is called back with load events and progress.
        RsResourceManager.Load( "RS_CONTENT/Assets/" + ContentBundleName, AssetBundleReady);

        mRoundOver = false;
    }

    public void AssetBundleReady( string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile )
    {
        // Other events are ignored, so content setup starts only after the bundle finishes
        // loading.
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            UtDebug.Log("Loaded assets bundle: " + ((AssetBundle)inFile).name);
            mAssetBundle = (AssetBundle)inFile;
            InitializeContent();
        }
    }

    void InitializeContent()
    {
        mContentFile = new UtTableXMLReader();
        mContentFile.LoadString(_ContentDataTextAsset.text);

        // overriding for learning house
        if (!CmLessonData.pSetByLessonMenu)
        {
            // These defaults are written only when no lesson menu has set the lesson data, and
            // they are assigned before InitCM is called.
            CmLessonData.pContentFile = "TbLbContent.xml";
            CmLessonData.pContentTableName = "tnLunchbox_4_1_12";
            CmLessonData.pMinQuestionsPerRound = 3;
            CmLessonData.pTargetMasteryPercentage = 10;
        }

        // CM Initialization ends in callback in this field "InitialContentReady"
        mCM = new CmInterface();
        mCM.InitCM(gameObject, "InitialContentReady");
    }

    public void InitialContentReady()
    {
        mMinNumQuestionsPerRound = mCM.GetMinQuestionsPerRound();
        UtDebug.Log("mMinNumQuestionsPerRound: " + mMinNumQuestionsPerRound);

        // InitialSlotSetUp must run before the first content load because SetUpContent reads the
        // slot positions it creates.
        mCM.BeginRound();
        InitialSlotSetUp();
        LoadItemContent();
    }

    void LoadItemContent()
    {
        // Completes by calling LoadItemContentFileReady, named here as a string.
        mCM.LoadContentFile("LoadItemContentFileReady");
    }

    public void LoadItemContentFileReady()
    {
        ReadItemContent();
    }

    void ReadItemContent()
    {
        string[] imageSizes = new string[] {
            "85x85"
        };
        string[] actors = new string[] {
            "Host"
        };
        // Asks for one content item; only the first list entry is used.
        CmBasicContent q = mCM.GetContent<CmBasicContent>(1, false, "BasicContent", actors, imageSizes);
        // Kept for the SetResultSuccess and SetResultFailure calls made when the answer is
        // checked.
        mCMRK = q.pBasicList[0].pRK;

        // The PuzzleGroup parameter names which table of the parsed XML this question uses.
        string lTableId =
            (string)q.pBasicList[0].pParamList["PuzzleGroup"];

        mContentTable =
            mContentFile[lTableId];

        // The integer Range excludes its upper bound, so with 5 records the index is 0 to 4.
        mContentIndex =
            UnityEngine.Random.Range(0, mContentTable.GetRecordCount());

        mCurrentContent = new string[ 3 ];
        // Reads tfIcon1, tfIcon2 and tfIcon3 in order; this order defines the correct answer.
        for (int i = 0; i < 3; i++)
        {
            mCurrentContent[i] =
                mContentTable.GetValue<string>(
                    mContentTable.GetFieldIndex("tfIcon" + (i+1)), mContentIndex);
        }

        SetUpContent();


        // Only the first question reveals the UI, closes the load screen and plays an intro; later
        // questions go straight to the prompt.
        if (mCurrentQuestionNum == 0)
        {
            SetVisibility(true);
            mToolbarInterface.SetVisibility(true);
            RsResourceManager.DestroyLoadScreen();

            bool bLongIntro =
                CmLessonData.pPlayTutorial;
            UtDebug.Log("bLongIntro: " + bLongIntro);
            // The long intro keeps the click shield up until it ends in OnSnEvent or is skipped in
            // Update.
            if (bLongIntro)
            {
                SnChannel.Play(_LongIntrosVO, "VO_Pool", 0, true, gameObject);
                mbLongIntroIsPlaying = true;
            }
            else
            {
                // The short intro removes the shield at once, so the player can start while it
                // plays; the prompt follows when it ends.
                DisableClickShield();
                int introVOIndex = UnityEngine.Random.Range(0, _ShortIntrosVO.Length);
                SnChannel.Play(_ShortIntrosVO[introVOIndex], "VO_Pool", true, gameObject);
            }
        }
        else
        {
            PlayRoundInstructions();
        }
    }

    void InitialSlotSetUp()
    {
        mBottomRowItems = new UiItem[3];
        mBottomRowPositions = new ScreenPos[3];

        mLunchBoxSlotItems = new UiItem[3];
        mLunchBoxSlotRowPositions = new ScreenPos[3];

        for (int i = 0; i < 3; ++i)
        {
            mBottomRowItems[i] = null;
            // Bottom x is -270 + 170i, giving -270, -100 and 70 at y 100; lunchbox x is -320 +
            // 245i, giving -320, -75 and 170 at y -170.
            mBottomRowPositions[i] = new ScreenPos(-270 + i*170,  100);

            mLunchBoxSlotItems[i] = null;
            mLunchBoxSlotRowPositions[i] = new ScreenPos(-320 + i*245, -170);
        }
    }

    void SetUpContent()
    {
        // Shuffled so the bottom row does not show the answer order; mCurrentContent itself stays
        // unshuffled.
        string[] shuffledContent =
            RandomizeContentSlotOrder();

        for (int i = 0; i < 3; ++i)
        {
            UtDebug.Log("content[i]: " + shuffledContent[i]);

            UiItemInfo uii = new UiItemInfo();
            uii._Name = shuffledContent[i];
            uii._Bitmap = FindItemTexture(shuffledContent[i]);
            uii._Pos = new Vector2(mBottomRowPositions[i].x, mBottomRowPositions[i].y);
            uii._Priority = 50;
            uii._Anchor = AnchorSide.CENTER;
            UiButton newItem = new UiButton(uii);

            mBottomRowItems[i] = AddItem(newItem);
            // The tfVo field is chosen by the item's position in mCurrentContent, not in the
            // shuffled row: if shuffled[0] equals mCurrentContent[2], tfVo3 is read. With
            // duplicate names IndexOf returns the first match.
            string voOfItem =
                mContentTable.GetValue<string>(
                    mContentTable.GetFieldIndex("tfVo" + (System.Array.IndexOf(mCurrentContent, shuffledContent[i]) + 1)), mContentIndex);
            mBottomRowItems[i].SetToolTipSound(
                FindItemVO(voOfItem));
        }


        // Only tfLabel1 and tfLabel3 are read, for the left and right labels; GetLabelVO turns
        // each text into its clip.
        string leftLabel =
            mContentTable.GetValue<string>(
                mContentTable.GetFieldIndex("tfLabel1"), mContentIndex);
        mLeftLabel.SetText(leftLabel);
        mLeftLabelVO = GetLabelVO(leftLabel);

        string rightLabel =
            mContentTable.GetValue<string>(
                mContentTable.GetFieldIndex("tfLabel3"), mContentIndex);
        mRightLabel.SetText(rightLabel);
        mRightLabelVO = GetLabelVO(rightLabel);


    }

    void PlayRoundInstructions()
    {
        // Starts a chain kept going by OnSnEvent: place prompt, then left label, then the "to"
        // prompt, then right label, then the speaker stops.
        SnChannel.Play(_PromptPlaceVO, "VO_Pool", true, gameObject);
        PlaySpeakerAnim();
    }

    void OnSnEvent(SnEvent sndEvent)
    {
        if (sndEvent.mType == SnEventType.END_QUEUE) // VO queue ended
        {
            // Only element 4 of the long intro queue is matched here.
            if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntrosVO[4]))
            {
                UtDebug.Log("long intro VO ended");
                mbLongIntroIsPlaying = false;
                // Clearing the flag means only this first question treats the tutorial as pending.
                if (CmLessonData.pPlayTutorial)
                {
                    CmLessonData.pPlayTutorial = false;
                }

                DisableClickShield();
                PlayRoundInstructions();

                mIdleMgr.StartIdles();
            }
        }
        else if (sndEvent.mType == SnEventType.END) // VO ended
        {
            // Any of the first three short intros ending moves on to the prompt and starts idles.
            if (SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntrosVO[0]) ||
                    SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntrosVO[1]) ||
                        SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntrosVO[2]))
            {
                UtDebug.Log("short intro VO ended");

                PlayRoundInstructions();
                mIdleMgr.StartIdles();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _PromptPlaceVO))
            {
                SnChannel.Play(mLeftLabelVO, "VO_Pool", true, gameObject); // left VO button "shortest"
                mLeftLabel.StartFlashing(1000, -1, false);
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mLeftLabelVO))
            {
                mLeftLabel.StopFlashing();
                SnChannel.Play(_PromptToVO, "VO_Pool", true, gameObject);
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _PromptToVO))
            {
                SnChannel.Play(mRightLabelVO, "VO_Pool", true, gameObject);
                mRightLabel.StartFlashing(1000, -1, false);
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mRightLabelVO))
            {
                mRightLabel.StopFlashing();
                StopSpeakerAnim();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentCorrectVO))
            {
                StopDisplayingAnswerAnimForAllLunchboxes();
                DeleteItemsInRow(ref mLunchBoxSlotItems);
                DisableClickShield();
                NextRound();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _Wrong1VO))
            {
                // First wrong answer: misplaced items go back to the bottom row, correct ones
                // stay, and the player can try again.
                PruneWrongAnswersFromLunchBoxes();
                DisableClickShield();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _Wrong2VO))
            {
                RearrangeAllItemsIntoCorrectLunchBoxes(); // start timer
            }

        }
        else if (sndEvent.mType == SnEventType.STOP)
        {
            if (SnUtility.SafeClipCompare(sndEvent.mClip, mLeftLabelVO))
            {
                mLeftLabel.StopFlashing();
                StopSpeakerAnim();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mRightLabelVO))
            {
                mRightLabel.StopFlashing();
                StopSpeakerAnim();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _PromptPlaceVO) ||
                        SnUtility.SafeClipCompare(sndEvent.mClip, _PromptToVO))
            {
                StopSpeakerAnim();
            }
        }
    }

    public override void OnToolTipSoundPlay(UiItem item)
    {
        if (item.GetToolTipSoundClip() != null)
        {
            SnChannel.Play( item.GetToolTipSoundClip(), "VO_Pool", false );
        }
    }

    public override void ProcessHoverEnter(UiItem item)
    {
        base.ProcessHoverEnter(item);

        string itemName = item.GetName();
        // Hovering a label replays its clip; the names match those used with FindItem in
        // Initialize.
        if( itemName == "LeftLabel" )
        {
            SnChannel.Play( mLeftLabelVO, "VO_Pool", false );
        }
        else if ( itemName == "RightLabel" )
        {
            SnChannel.Play( mRightLabelVO, "VO_Pool", false );
        }
    }

    void PlaySpeakerAnim()
    {
        // The speaker is non-interactive while the prompt plays; note that Update also sets its
        // interactivity every frame from the drag state.
        mSpeakerButton.Play( 0, -1, 1f );
        mSpeakerButton.SetInteractive( false );
    }

    void StopSpeakerAnim()
    {
        mSpeakerButton.Stop();
        mSpeakerButton.SetInteractive( true );
    }

    Texture FindItemTexture( string strName )
    {
        // Needs mAssetBundle, so it can be used only after AssetBundleReady has stored the bundle.
        return (Texture)this.mAssetBundle.Load( strName, typeof(Texture) );
    }

    AudioClip FindItemVO( string strName )
    {
        // Linear search by clip name; when the loop runs off the end, i equals Length and null is
        // returned, which OnToolTipSoundPlay then skips.
        int i =0;
        for (; i < this._ItemVOs.Length; ++i)
        {
            if (this._ItemVOs[i].name == strName)
            {
                break;
            }
        }

        if (i >= this._ItemVOs.Length)
        {
            UtDebug.LogError("Error: content item VO not found");
            return null;
        }

        return this._ItemVOs[i];
    }

    public override void Update()
    {
        base.Update();

        if (mDragItem != null)
        {
            mSpeakerButton.SetInteractive( false );
            // Unity measures mouse y from the bottom of the screen; subtracting from Screen.height
            // turns it into a value measured from the top.
            mDragItem.SetToScreenPosition(Input.mousePosition.x, Screen.height - Input.mousePosition.y);

            // The release in the pickup frame is skipped so the item stays held.
            if (mPickedUpItemThisFrame)
            {
                mPickedUpItemThisFrame = false;
            }
            else if (Input.GetMouseButtonUp(0) && GetMouseOverItem() == null)
            {
                DropItemOnBackGround(-1);
            }
        }
        else if (mSpeakerButton != null)
        {
            mSpeakerButton.SetInteractive( true );
        }

        SnIChannel ch = SnChannel.FindChannel("VO_Pool", "VOChannel");
        // Space or any touch skips the long intro, but only while the VO channel is playing and
        // the long-intro flag is set; the steps match the END_QUEUE handler.
        if (Input.GetKeyDown(KeyCode.Space) || Input.touchCount > 0)
        {
            if (ch.pAudioSource.isPlaying && mbLongIntroIsPlaying)
            {
                UtDebug.Log("long intro VO stopped");
                mbLongIntroIsPlaying = false;
                ch.Stop();
                DisableClickShield();
                PlayRoundInstructions();

                mIdleMgr.StartIdles();
            }
        }

        // The timer is polled each frame; the flag is cleared before the handler runs, so it fires
        // once.
        if (mWrongAnswerCorrectionTimerActive && Time.time > mWrongAnswerCorrectionTime)
        {
            mWrongAnswerCorrectionTimerActive = false;
            WrongAnswerCorrectionTimerHandler();
        }
    }

    public override void ProcessMouseDown(UiItem item)
    {
        base.ProcessMouseDown(item);

        mIdleMgr.ResetIdles();

        // Any mouse-down item is passed on; PickUpItem ignores items that are not in either row.
        if (mDragItem == null)
        {
            PickUpItem(item);
        }
    }

    public override void ProcessClicked( UiItem item )
    {
        base.ProcessClicked(item);

        mIdleMgr.ResetIdles();

        string itemName = item.GetName();
        if (itemName == "DoneButton")
        {
            CheckIfSequenceIsCorrect();
        }
        else if (itemName == "Speaker")
        {
            PlayRoundInstructions();
        }
        else if (itemName == "XsBtnHelp")
        {
            int helpVOIndex = UnityEngine.Random.Range(0, _HelpVOs.Length);
            SnChannel.Play( _HelpVOs[helpVOIndex], "VO_Pool", true, gameObject );
        }
        else if (itemName == "XsBtnBack")
        {
            QuitGame();
        } 
        else if (itemName == "BtnDoneDB")
		{
			mIdleMgr.StopIdles();
			mToolbarInterface.SetVisibility(false);
			SetVisibility(false);
			
			// In random mode the game manager is told the game is over; otherwise the learning
			// house level loads.
			if(LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{
				LhGameManager.SignalMiniGameOver(true);
			}
			else
			{
				RsResourceManager.LoadLevel ("LearningHouse");
			}
        }
        else if (itemName == "BtnIncompleteDB")
		{
			mIdleMgr.StopIdles();
			SetVisibility(false);
			mToolbarInterface.SetVisibility(false);
			
			if(LhGameManager.m_gameMode == GAME_MODE.RANDOM)
			{
				LhGameManager.startRandomMiniGame();
			}
			else
			{
				RsResourceManager.LoadLevel ("LearningHouse");
			}
        }
        else if (itemName == "SkipBtn")
        {
            SetVisibility(false);
            mToolbarInterface.SetVisibility(false);
        }

        // While an item is held, a click also decides where to drop it, after the button handling
        // above.
        if (mDragItem != null)
        {
            if (itemName == "LunchboxLeft" || itemName == "LunchboxMiddle" || itemName == "LunchboxRight")
            {
                int lunchBox = 0;
                if (itemName == "LunchboxLeft")
                {
                    lunchBox = 0;
                }
                else if (itemName == "LunchboxMiddle")
                {
                    lunchBox = 1;
                }
                else if (itemName == "LunchboxRight")
                {
                    lunchBox = 2;
                }
                DropItemOnLunchBox(lunchBox);
            }
            else
            {
                // A click on an item in a lunchbox drops into that slot and swaps; a click on a
                // bottom-row item swaps with that bottom slot.
                int index = -1;
                for (int i = 0; i < 3; ++i)
                {
                    if (item == mLunchBoxSlotItems[i])
                    {
                        index = i;
                        break;
                    }
                }

                if (index != -1)
                {
                    DropItemOnLunchBox(index);
                }
                else
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        if (item == mBottomRowItems[i])
                        {
                            index = i;
                            break;
                        }
                    }

                    if (index != -1)
                    {
                        DropItemOnBackGround(index);
                    }
                }
            }
        }
    }

    void PickUpItem(UiItem item)
    {
        bool picked = false;
        // Looks in the bottom row first, then the lunchboxes; the slot found is emptied before the
        // item is held.
        for (int i = 0; i < 3; ++i)
        {
            if (item == mBottomRowItems[i])
            {
                mBottomRowItems[i] = null;
                picked = true;
                break;
            }
        }

        if (!picked)
        {
            for (int i = 0; i < 3; ++i)
            {
                if (item == mLunchBoxSlotItems[i])
                {
                    mLunchBoxSlotItems[i] = null;
                    picked = true;

                    // With a slot just emptied the boxes are no longer full, so Done is disabled
                    // and the idle prompt goes back to the defaults every 30 seconds.
                    if (AreLunchBoxesFull() == false)
                    {
                        mDoneButton.Disable();
                        mIdleMgr._VOs = _DefaultIdleVOs;
                        mIdleMgr._Interval = 30.0f;
                        mIdleMgr.StartIdles();
                    }
                    break;
                }
            }
        }
        if (picked)
        {
            DragItem(item);
        }

    }

    void DropItemOnBackGround(int slotIndex)
    {
        // Index -1 means a drop on empty background, which fills the first open bottom slot.
        if (slotIndex == -1)
        {
            if (mDragItem == null)
            {
                return;
            }

            int openSlot = FindOpenBottomSlot();
            DropDragItemOnSlot(ref mBottomRowItems[openSlot], mBottomRowPositions[openSlot]);
        }
        else
        {
            // The index comes from matching a clicked bottom item, so the slot is occupied; the
            // held item takes it and the old occupant is picked up.
            UiItem overlappedItem = mBottomRowItems[slotIndex];
            DropDragItemOnSlot(ref mBottomRowItems[slotIndex], mBottomRowPositions[slotIndex]);
            DragItem(overlappedItem);
        }
    }

    void DropItemOnLunchBox(int slotIndex)
    {
        if (mDragItem == null)
        {
            return;
        }

        // An empty slot takes the held item; an occupied one swaps, leaving the previous item
        // held.
        if (mLunchBoxSlotItems[slotIndex] == null)
        {
            DropDragItemOnSlot(ref mLunchBoxSlotItems[slotIndex], mLunchBoxSlotRowPositions[slotIndex]);
        }
        else
        {
            // overlap
            UiItem overlappedItem = mLunchBoxSlotItems[slotIndex];
            DropDragItemOnSlot(ref mLunchBoxSlotItems[slotIndex], mLunchBoxSlotRowPositions[slotIndex]);
            DragItem(overlappedItem);
        }

        // When all three slots are filled, Done is enabled and the idle prompt becomes the
        // check-mark clip every 10 seconds.
        if (AreLunchBoxesFull())
        {
            mDoneButton.Enable();
            mIdleMgr._VOs = new AudioClip[] {_ClickCheckMarkIdleVO};
            mIdleMgr._Interval = 10.0f;
            mIdleMgr.StartIdles();
        }
    }

    void DragItem(UiItem item)
    {
        mDragItem = item;
        mDragItem.SetCenterReg(true);
        // Held items are non-interactive; ProcessClicked matches clicks against slot items and
        // lunchboxes to decide the drop.
        mDragItem.SetInteractive(false);

        // Removing and reinserting moves the item to the end of the item list, where
        // EnableClickShield also places the shield.
        RemoveItem( mDragItem );
        InsertItemAt( mDragItem, GetNumItems() );

        SnChannel.Play( _PickupSFX, "SFX_Pool", true);
        // Read by Update so this frame's mouse release does not drop the item.
        mPickedUpItemThisFrame = true;
    }

    void DropDragItemOnSlot(ref UiItem slotItem, ScreenPos pos)
    {
        // The ref parameter writes straight into the array element; callers that swap must read
        // the old occupant before calling.
        slotItem = mDragItem;
        mDragItem = null;

        slotItem.SetCenterReg(false);
        slotItem.SetPosition(pos.x, pos.y);

        slotItem.SetInteractive(true);

        SnChannel.Play( _PutDownSFX, "SFX_Pool", true);
    }

    int FindOpenBottomSlot()
    {
        // Returns the first null index from 0: for [A, null, B] it returns 1.
        int slot = 0;

        while (mBottomRowItems[slot] != null)
        {
            slot++;
            if (slot == 3)
            {
                UtDebug.LogError("Error: no open bottom slot");
                break;
            }
        }

        return slot;
    }

    string[] RandomizeContentSlotOrder()
    {
        List<string> lstCurrentContent = new List<string>();
        for (int i = 0; i < mCurrentContent.Length; ++i)
        {
            lstCurrentContent.Add(mCurrentContent[i]);
        }

        string[] randomContent = new string[3];

        // Draws without replacement, so the result is a permutation; for [a, b, c] with r = 1
        // first, b comes first and [a, c] remain.
        for (int i = 0; i < randomContent.Length; ++i)
        {
            int r = UnityEngine.Random.Range(0, lstCurrentContent.Count);
            randomContent[i] = lstCurrentContent[r];
            lstCurrentContent.RemoveAt(r);
        }

        return randomContent;
    }

    bool AreLunchBoxesFull()
    {
        return (mLunchBoxSlotItems[0] != null && mLunchBoxSlotItems[1] != null && mLunchBoxSlotItems[2] != null);
    }

    void CheckIfSequenceIsCorrect()
    {
        // Right only when slot i holds the item named mCurrentContent[i] for all three slots; Done
        // is enabled only once every slot is filled.
        bool rightAnswer =
            (
                mLunchBoxSlotItems[0].GetName() == mCurrentContent[0] &&
                    mLunchBoxSlotItems[1].GetName() == mCurrentContent[1] &&
                        mLunchBoxSlotItems[2].GetName() == mCurrentContent[2]
            );

        if (rightAnswer)
        {
            mCM.SetResultSuccess(mCMRK);
            mCurrentCorrectVO = _CorrectVOs[UnityEngine.Random.Range(0, _CorrectVOs.Length)];
            SnChannel.Play( mCurrentCorrectVO, "VO_Pool", true, gameObject );
        }
        else
        {
            // Only the first failure is reported to the CM; a second failure plays _Wrong2VO,
            // whose end in OnSnEvent shows the answer.
            if (mNumberOfAttemps == 0)
            {
                mCM.SetResultFailure(mCMRK);
                mNumberOfAttemps++;
                SnChannel.Play( _Wrong1VO, "VO_Pool", true, gameObject );
            }
            else if (mNumberOfAttemps == 1)
            {
                SnChannel.Play( _Wrong2VO, "VO_Pool", true, gameObject );
            }
        }

        // After any check Done is disabled and the shield goes up; OnSnEvent or the correction
        // timer takes it down again.
        mDoneButton.Disable();
        HighlightRightAndWrongAnswersInLunchBoxs();
        EnableClickShield();
    }

    void NextRound()
    {
        mCurrentQuestionNum++;
        // With a minimum of 3, the third finished question makes the count 3, which is not less
        // than 3, so EndRound runs.
        if (mCurrentQuestionNum < mMinNumQuestionsPerRound)
        {
            mNumberOfAttemps = 0;
            LoadItemContent();
        }
        else
        {
            EndRound();
        }
    }

    void EndRound()
    {
        UtDebug.Log("Round Over");

        SetInteractive(false);
        mIdleMgr.StopIdles();
        // The result of the CM's EndRound decides between the done and incomplete dialogs.
        bool lStatus = mCM.EndRound(true);

        if (lStatus)
        {
            UtDebug.Log("Completed (Mastered)");
            mDoneDB.Show(true);
        }
        else
        {
            UtDebug.Log("Not completed (Didn't Master)");
            mIncompleteDB.Show(true);
        }

        mToolbarInterface.SetInteractive(false);
        // Set last so that a DisableClickShield called after NextRound leaves the toolbar
        // inactive.
        mRoundOver = true;
    }

    void DeleteItemInSlot(ref UiItem slotItem)
    {
        // Empty slots are skipped; the ref clears the array element itself.
        if (slotItem != null)
        {
            RemoveItem( slotItem );
            slotItem = null;
        }
    }

    void DeleteItemsInRow(ref UiItem[] row)
    {
        for (int i = 0; i < 3; ++i)
        {
            DeleteItemInSlot(ref row[i]);
        }
    }

    void HighlightRightAndWrongAnswersInLunchBoxs()
    {
        for (int i = 0; i < 3; ++i)
        {
            if (mLunchBoxSlotItems[i] != null)
            {
                // Empty slots get no animation; filled slots play 0 when their name matches
                // mCurrentContent[i] and 1 otherwise.
                if (mLunchBoxSlotItems[i].GetName() == mCurrentContent[i])
                {
                    mLunchBoxItems[i].Play(0, -1, 1.0f);
                }
                else
                {
                    mLunchBoxItems[i].Play(1, -1, 1.0f);
                }
            }
        }
    }

    void RearrangeAllItemsIntoCorrectLunchBoxes()
    {
        // All items are gathered and the slots cleared, then each slot i takes the gathered item
        // named mCurrentContent[i]; this runs only after a check, when all slots are full.
        List<UiItem> lunchBoxItems = new List<UiItem>();
        for (int i = 0; i < mLunchBoxSlotItems.Length; ++i)
        {
            lunchBoxItems.Add(mLunchBoxSlotItems[i]);
            mLunchBoxSlotItems[i] = null;
        }

        for (int i = 0; i < mLunchBoxSlotItems.Length; ++i)
        {
            int lunchBoxIndex = 0;
            // For slots [c, a, b] and answer [a, b, c]: slot 0 finds a at index 1, leaving [c, b];
            // slot 1 finds b at index 1; slot 2 takes c.
            while (lunchBoxIndex < lunchBoxItems.Count && lunchBoxItems[lunchBoxIndex].GetName() != mCurrentContent[i])
            {
                lunchBoxIndex++;
            }
            mLunchBoxSlotItems[i] = lunchBoxItems[lunchBoxIndex];
            lunchBoxItems.RemoveAt(lunchBoxIndex);
            mLunchBoxSlotItems[i].SetPosition(mLunchBoxSlotRowPositions[i].x, mLunchBoxSlotRowPositions[i].y);
        }

        HighlightRightAndWrongAnswersInLunchBoxs();
        StartWrongAnswerCorrectionTimer();
    }

    void StartWrongAnswerCorrectionTimer()
    {
        mWrongAnswerCorrectionTimerActive = true;
        // Started at Time.time 12.0, the handler runs on the first frame after 13.5.
        mWrongAnswerCorrectionTime = Time.time + WRONG_ANSWER_CORRECTION_DELAY;
        UtDebug.Log("StartWrongAnswerCorrectionTimer Time.time: " + Time.time);
        UtDebug.Log("StartWrongAnswerCorrectionTimer mWrongAnswerCorrectionTime: " + mWrongAnswerCorrectionTime);
    }

    void WrongAnswerCorrectionTimerHandler()
    {
        // Same cleanup as the correct-answer path, but the shield comes down after NextRound.
        StopDisplayingAnswerAnimForAllLunchboxes();
        DeleteItemsInRow(ref mLunchBoxSlotItems);
        NextRound();
        DisableClickShield();
    }

    void StopDisplayingAnswerAnimForAllLunchboxes()
    {
        for (int i = 0; i < mLunchBoxItems.Length; ++i)
        {
            mLunchBoxItems[i].Stop();
        }
    }

    void PruneWrongAnswersFromLunchBoxes()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Misplaced items go to the first open bottom slot; correct ones stay where they are.
            if (mLunchBoxSlotItems[i] != null && mLunchBoxSlotItems[i].GetName() != mCurrentContent[i])
            {
                int openSlot = FindOpenBottomSlot();
                mBottomRowItems[openSlot] = mLunchBoxSlotItems[i];
                mLunchBoxSlotItems[i] = null;
                mBottomRowItems[openSlot].SetPosition(mBottomRowPositions[openSlot].x, mBottomRowPositions[openSlot].y);
            }

            // Every lunchbox animation is stopped, whether its slot was right, wrong or empty.
            mLunchBoxItems[i].Stop();
        }
    }

    AudioClip GetLabelVO(string labelText)
    {
        AudioClip returnClip = null;

        // Matching is exact and case-sensitive; empty, null or unknown text yields a null clip.
        if (!string.IsNullOrEmpty(labelText))
        {
            switch (labelText)
            {
                case SHORTEST:
                    returnClip = _ShortestVO;
                    break;
                case LONGEST:
                    returnClip = _LongestVO;
                    break;
                case SMALLEST:
                    returnClip = _SmallestVO;
                    break;
                case TALLEST:
                    returnClip = _TallestVO;
                    break;
                case BIGGEST:
                    returnClip = _BiggestVO;
                    break;
            }
        }
        
        return returnClip;
    }

    void EnableClickShield()
    {
        // The shield is inserted at the end of the item list and the toolbar is switched off while
        // it is up.
        InsertItemAt(mClickShield, GetNumItems());
        mToolbarInterface.SetInteractive(false);
    }

    void DisableClickShield()
    {
        RemoveItem(mClickShield);
        // After EndRound the toolbar stays inactive even when the shield is removed.
        if (!mRoundOver)
        {
            mToolbarInterface.SetInteractive(true);
        }
    }

    void QuitGame()
    {
        UtDebug.Log("Quitting game");
        SetVisibility(false);
        mToolbarInterface.SetVisibility(false);
        // The incomplete dialog is hidden if it is showing before the learning house level loads.
        if (mIncompleteDB._Visible)
        {
            mIncompleteDB._Visible = false;
        }
        RsResourceManager.LoadLevel("LearningHouse");
    }
}
