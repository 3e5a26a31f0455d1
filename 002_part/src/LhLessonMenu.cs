/*
 * Runs the learning-house lesson menu: a wrapping carousel of activity hats, up to three lesson
 * cards for the chosen hat, and a present-and-decor reward after a lesson. Start finds the UI
 * objects and initialises the data stores, and Update polls until mastery, product and present
 * data are ready. The activity table is then loaded or reused from LhStatics, filtered by pack,
 * and the lesson XML is read before ReadActivityList builds the hats. Drag, scroll and hat
 * callbacks feed mDargDistance and mRotationSpeed, which Update turns into hat motion. OnSnEvent
 * advances the voice-over tutorial chain when clips end.
 */
using UnityEngine;

public class LhLessonMenu : MonoBehaviour 
{
    /// <summary>
    /// Only sets the x at which new hats first spawn, half of 15 spacings right of the start
    /// marker; MoveHats then lays them out by the real activity count.
    /// </summary>
    private const int MAX_HATS = 15;
    private const int MAX_HATS_FIT = 4;
    
    //Store a reference to the main camera
    public Camera _MainCamera;

    // Store a reference to the bunny
    public GameObject   _Bunny;

    public Texture[]    _ActIconList;                   //textures for Activies hats
    public Texture[]    _ActIconListDisabled;           //disabled textures for Activies hats
    public AudioClip[]    _ActVoList;                     //list of vo for each activity hat
    public Texture[]    _ActThumbnailList;              //list of textures for activity thumbnails
    public GameObject   _Board;                         //stores a reference to the board for replacing the thumbnail texture
    public Texture      _BoardBlankTexture;             //the blank texture for the board
    public Texture[]    _LessonIconList;                //the lesson cards textures
    public GameObject[] _HatMarkers;                    //stores a reference to the hat markers
    public GameObject   _HatMarkerStart;
    public GameObject   _HatMarkerEnd;
    public Texture      _HatNormalTexture;              //the texture for a non highlighted hat
    public Texture      _HatHighlightTexture;           //the texture for a highlighted hat
    public Texture      _HatDisabledTexture;            //the texture for a locked hat
    public GameObject[] _CardList;                      //stores a reference to the cards
    public GameObject[] _CardMarkers;                   //stores a reference to the markers
    public Texture      _CardMasteredTex;               //the texture for a mastered lesson card
    public Texture      _CardNormalTex;                 //the texture for a non mastered lesson card
    public GameObject   _HatParent = null;              //the parent of the hats
    public GameObject   _HatPrefab;                     //the hat prefab to spawn
    public GameObject   _CardParticles;                 //the particle system for the cards
    public GameObject   _PresentParticles;              //the particles system for the present
    public GameObject[] _Presents;                      //the presents
    public GameObject   _PresentsScore;                 //the score text on the presents
    public GameObject   _DiscDecor;                     //the decor
    public GameObject   _CenterMarker;                  //the marker in the center of the screen
    public GameObject   _PresentStartMarker;            //where to put the present at start
    public GameObject   _PresentEndMarker;              //where to put the present at finish
    public bool         _BlockInput = false;            //set true to stop input while popup messages are up.

    //this is for the tutorial to prevent going beyond the valid parts of the tutorial
    private bool mMenuActive = false;
    public UiExitDB _ExitDB;
    public UiConnectionError _NetError;

    private CoIdleManager mIdleMgr; //used to see if the player is clicking enough

    private System.Collections.Generic.List<LhMagicHat> mHatList = null; //the list of hats

    /// <summary>
    /// Row count of the filtered activity table; hat indices at or beyond it are wrapped by
    /// subtracting it once.
    /// </summary>
    private int mNumActivities;

    private int mCurLeftIdx;    //the first hat on the left hand side
    private int mHatsCreated;

    /// <summary>
    /// World-space x distance between neighbouring hats; the carousel span is HAT_SPACING times the
    /// activity count, so changing it changes the wrap width too.
    /// </summary>
    public float HAT_SPACING = 1f;

    /// <summary>
    /// Offset of the first of the three visible cards within the current lesson table; copied to
    /// LhStatics.pCurLessonScrollIdx when a lesson launches so the same window reopens afterwards.
    /// </summary>
    private int mCurLessonScrollIdx;

    public AudioClip[] _LongIntroVO;                     //the VO for the learning house intro
    public AudioClip _ShortIntroVO;                      //the VO for the learning house intro short
    public AudioClip _WlcomeVO;                  //set vo
    public AudioClip _WlcomeBackVO;                  //set vo
    public AudioClip _TutButtonSelectVO;                  //set vo
    public AudioClip[] _HelpVOs;                       //the vo played when the help button is pushed
    public AudioClip _MasteredVO;
    public AudioClip _MasteredMoreVO;
    public AudioClip _NotMasteredVO;
    public AudioClip _AllGamesVO;
    public AudioClip _NoCodeVO;
    public AudioClip _CodeEarnedVO;
    public AudioClip _CodeReminderVO;
    public AudioClip _SndHatSelect;
    public AudioClip _SndCardSelect;
    public AudioClip _SndPresent;
    public AudioClip _BackgroundMusic;

    /// <summary>
    /// Clip that StartIntro plays: the short intro normally, or the not-mastered clip after
    /// returning from a lesson.
    /// </summary>
    private AudioClip mIntroVO;

    //used for cheating
    private string mCheatContentToLoad = "-1";
    /// <summary>
    /// Activity index whose cards are shown, -1 when none; ShowCards sets it and HideCards clears
    /// it.
    /// </summary>
    private int mHatSelected = -1;
    /// <summary>
    /// Holds the selected hat while the main menu covers the lesson menu, so BackFromMainMenu can
    /// re-highlight it.
    /// </summary>
    private int mLastHatSelected = -1;
    [System.NonSerialized]
    public UiMainMenu mMainMenu;
    public UiLearningHouse mToolbarInterface;

    private UiButton mScrollCardLeft;
    private UiButton mScrollCardRight;
    private UiButton mScrollHatLeft;
    private UiButton mScrollHatRight;
    private UiItem mTxtCount;
    private bool mShowCheat = false;
    private UiItem mTutButton;

    /// <summary>
    /// mMovingCards counts active cards sent moving and mDoneMovingCards counts those finished;
    /// DoneRevealCard runs its final step once the two are equal.
    /// </summary>
    private int mMovingCards = 0;
    private int mDoneMovingCards = 0;
    private bool mDisplayCards = false; //set to true to show the cards on the next click
    private bool mAwardPresent = false; //set to true to award a present on the next click
    private bool mNewMastery = false; //See if we have a new mastery       
    /// <summary>
    /// Index into _Presents of the present being shown; AwardPresent sets it to 0.
    /// </summary>
    private int mCurrentPresent;
    /// <summary>
    /// Countdown from DoneRevealPresent to DecorSwap, run by Update while mPresentTimerActive is
    /// set.
    /// </summary>
    private float mPresentTimer = 0.5f;
    private bool mPresentTimerActive;
    private GameObject mDecor = null;
    private float mDecorScale = 1.0f;
    /// <summary>
    /// Countdown from DecorSwap to DecorMove, run by Update while mDecorTimerActive is set.
    /// </summary>
    private float mDecorTimer = 0.3f;
    private bool mDecorTimerActive;
    /// <summary>
    /// Spline mover that DecorMove adds to the decor; Update polls its end flag to finish the
    /// reward.
    /// </summary>
    private LhDecorSpline mDecorSpline = null;
    private LhMagicBunny mBunny;    //the bunny

    public bool pLongVOPlaying
    {
        get { return mLongVOPlaying; }
    }

    public bool pIntroPlaying { get { return mIntro; } }

    private bool mLongVOPlaying = false; //if the long vo is playing
    private bool mIntro = false; //used to play the long vo instead of the short one
    private int mHelpIdx;           //the idx of the next help message

    public bool isTutorialVOPlaying
    {
        get { return mTutorialVOPlaying; }
    }
    
    private bool mTutorialVOPlaying = false;
    private bool mInitialized = false;

    public bool pIsReady
    {
        get { return mIsReady; }
    }
    private bool mIsReady = false;

    public bool CanAcessMenuItems
    {
        get { return mLoadingDone; }
    }
    
    public float _RotationSpeed;
    public float _RotationDrag;
    public float _MaxRotationSpeed = 25;
    public int _StarsToUnlockCode = 25;
    
    /// <summary>
    /// Carousel velocity: Scroll adds to it, Update moves the hats by it each frame and damps it
    /// toward zero.
    /// </summary>
    private float mRotationSpeed;
    /// <summary>
    /// Horizontal world distance gathered by ScrollDrag since the last frame; Update applies it and
    /// resets it to zero.
    /// </summary>
    private float mDargDistance;
    /// <summary>
    /// Seconds the carousel has been at rest; the nearest hat is only auto-highlighted after 0.4 s.
    /// </summary>
    private float mIdleTimer;
    /// <summary>
    /// Activity index that Update steers to the start marker, -1 for none.
    /// </summary>
    private int mHatHighlighted = -1;
    private bool mDragging = false;
    /// <summary>
    /// Set by HatHighLighted so Update skips its nearest-hat search while a chosen hat is being
    /// steered to the marker; a drag clears it.
    /// </summary>
    private bool mSnapToCenter;
    
    /// <summary>
    /// Enables the centring and nearest-hat logic in Update; ReadActivityList sets it when
    /// returning from a lesson outside random mode.
    /// </summary>
    public bool mUpdateActive;
    private bool mLoadingDone=false;

    /// <summary>
    /// Frames counted after pIsReady; on the fifth, mLoadingDone and so CanAcessMenuItems become
    /// true.
    /// </summary>
    private int delayCnt=0;
    /// <summary>
    /// Set once the highlighted hat is within 0.001 of the marker, or at once in random mode; a
    /// pending present waits for it.
    /// </summary>
    private bool mIsHatsSettled;
    /// <summary>
    /// Keeps Update from asking the bunny to tap the hat more than once for a pending present.
    /// </summary>
    private bool mHasBunnyTapped;

    /// <summary>
    /// Allocates the hat list in Awake so it exists before Start and before loadFirstHats fills it.
    /// </summary>
    private void Awake()
    {

        mHatList = new System.Collections.Generic.List<LhMagicHat>();
        mSnapToCenter = false;
        mIsHatsSettled = false;
    }    

    // Use this for initialization
    private void Start()
    {
        // Looked up by scene object name, so the scene must contain PfLearningHouseUi and
        // PfUiMainMenu.
        mToolbarInterface = (UiLearningHouse)(GameObject.Find("PfLearningHouseUi")).GetComponent("UiLearningHouse");
        mToolbarInterface.SetVisibility(false);
        mTutButton = mToolbarInterface.FindItem("BtnTutorial");

        mMainMenu = (UiMainMenu)(GameObject.Find("PfUiMainMenu")).GetComponent("UiMainMenu");
        // The main menu stays non-interactive until ReadActivityList has built the hats.
        mMainMenu.SetInteractive(false);

        mIdleMgr = (CoIdleManager)GetComponent("CoIdleManager");

        mBunny = (LhMagicBunny)_Bunny.GetComponent("LhMagicBunny");

        mNewMastery = false;
        mIntro = false;

        // Only the card layer mask changes here; the scroll buttons are still null, and HideCards
        // checks for that.
        HideCards();
        
        mInitialized = false;

        // These stores load on their own; Update polls the ready flags of the last three and calls
        // ServerDataReady once all three are ready.
        ProductConfig.Init();     
        MasteryData.Init();
        ProductData.Init();
        PresentData.Init();
		
        _BlockInput = false;
    }  

    public void PlayIdleVos(bool bAllow)
    {
        if(bAllow==true)
        {
            mIdleMgr.StartIdles();
        }
        else
        {
            mIdleMgr.StopIdles();
        }
        return;
    }

    public void ServerDataReady()
    {
        LoadActivityList();        
    }

    /// <summary>
    /// Points the intro back at the short clip and clears the new-mastery and launched-lesson flags
    /// that ReadActivityList checks.
    /// </summary>
    public void ResetShortVO()
    {
        mIntroVO = _ShortIntroVO;
        mNewMastery = false;
        LhStatics.pLaunchedLesson = false;
    }   

    public void LoadActivityList()
    {
        // The filtered activity table is cached in LhStatics, so a later entry skips both XML
        // loads and builds straight away, reusing the lesson XML and mastery table from the
        // earlier load.
        if(LhStatics.pActivityTable == null)
        {
            string fileName = "RS_CONTENT/TbLearningActivities_DroidPS2.xml";
        
            // The load completes asynchronously into ActivityListReady, which then chains the
            // lessons XML load.
            RsResourceManager.Load(fileName, ActivityListReady);
        }
        else
        {
            ReadActivityList();
        }
    }

    // Update is called once per frame  
    void Update()
    {
        // Once the menu is ready, waits five frames before menu items may be accessed.
        if(pIsReady==true && mLoadingDone==false)
        {
            delayCnt++;
            if(delayCnt > 4)
            {
                mLoadingDone = true;   
            }
        }
        // Polls every frame until all three stores are ready, then starts loading the activity
        // list once.
        if(mInitialized==false)
        {
            if(MasteryData.pIsReady==true &&
                ProductData.pIsReady==true &&
                PresentData.pIsReady==true)
            {
                mInitialized=true;
                ServerDataReady();
            }
        }        

        // A pending present waits until the hats have settled at the marker, then the bunny taps
        // the hat once; PlayHatTap then awards it while mAwardPresent is still set.
        if (mAwardPresent && mIsHatsSettled && !mHasBunnyTapped)
        {
            mBunny.TapHat();
            mHasBunnyTapped = true;
        }

        // Reward step two: 0.5 s after DoneRevealPresent the present is swapped for the decor.
        if (mPresentTimerActive == true)
        {
            mPresentTimer -= Time.deltaTime;
            if (mPresentTimer <= 0.0f)
            {
                mPresentTimerActive = false;
                DecorSwap();
            }
        }

        // Reward step three: 0.3 s after the swap the decor starts moving along the spline.
        if (mDecorTimerActive == true)
        {
            mDecorTimer -= Time.deltaTime;
            if (mDecorTimer <= 0.0f)
            {
                mDecorTimerActive = false;
                DecorMove();
            }
        }

        // Final reward step: when the decor reaches the spline end it is destroyed and control
        // returns to the player, with the present count refreshed and the code reward shown.
        if (mDecorSpline != null)   //check if the decor is moving
        {
            if (mDecorSpline.mEndReached == true)
            {
                mDecor.active = false;
                Destroy(mDecor);
                mDecor = null;
                mIdleMgr.ResetIdles();
                mIntro = false;
                mToolbarInterface.SetInteractive(true);
                EnableHatScroll();
                mBunny.ResetFidget();
                mTxtCount.SetText(PresentData.pInstance.Index.ToString());
                ((UiCodeDB)GameObject.Find("PfUiCodeDB").GetComponent("UiCodeDB")).ShowReward();
            }
        }

        // During the intro the space key stops all voice-over; OnSnEvent reacts to STOP events the
        // same as END, so the stopped clip's handler still runs.
        if (mIntro)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                SnChannel.StopPool("VO_Pool");
            }
        }

        // A drag moves the hats directly by the distance gathered since the last frame; the
        // velocity path below only runs while not dragging.
        if (mDragging)
        {
            MoveHats(mDargDistance);
            mDargDistance = 0.0f;
        }
        else
        {
            //if we are moving, then update the position of the hats
            if (mRotationSpeed != 0.0f)
            {
                Vector3 curPos = _HatParent.transform.position;
                float x = curPos.x;
                // The per-frame step is clamped to ±45 units; for example a speed of 25 over a
                // 0.02 s frame gives 0.5.
                float rotation = mRotationSpeed * Time.deltaTime;

                if (rotation > 45.0f)
                    rotation = 45.0f;
                if (rotation < -45.0f)
                    rotation = -45.0f;

                MoveHats(rotation);

                //apply damping so the hats slow down at the end
                Mathf.SmoothDamp(mRotationSpeed, 0.0f, ref mRotationSpeed, _RotationDrag);

                // mRotationSpeed changes only through SmoothDamp's ref velocity argument; once its
                // magnitude drops under 1 it is zeroed, and the centring and idle logic below
                // treat zero as at rest.
                if (Mathf.Abs(mRotationSpeed) < 1.0f)
                    mRotationSpeed = 0.0f;
            }
        }
        
        if (mUpdateActive)
        {
            //if the highlit hat is not in the center, force it there
            //we need to reset the click timer until it's in the center

            if ((mHatHighlighted != -1) && (mRotationSpeed == 0.0f && !mDragging))
            {                            
                // distFromCenter is positive when the hat is left of the marker, and the step
                // direction follows its sign.
                Vector3 highlitPos = _HatMarkerStart.transform.position;
                float distFromCenter = highlitPos.x - mHatList[mHatHighlighted].gameObject.transform.position.x;    
            
                //we are going to just a simple version of what we do when scrolling, we can't
                //just set the position of the hats to the marker because the hats are circling,
                //it would look bad
                float direction = (distFromCenter > 0.0f) ? _RotationSpeed : -_RotationSpeed;
                // For example _RotationSpeed 20 and a 0.02 s frame give a step of 0.008; a smaller
                // remaining distance replaces the step, so the hat lands exactly on the marker.
                float rotation = direction * Time.deltaTime / 50.0f; //same constant as used after scrolling

                //check to make sure we don't overcompute                
                if (System.Math.Abs(rotation) > System.Math.Abs(distFromCenter))
                    rotation = distFromCenter;

                MoveHats(rotation);

                //see if we have settled, if we have began the intro
                if ((mIsHatsSettled == false) && (Mathf.Abs(distFromCenter) < 0.001f))
                {
                    // A settled carousel releases a pending present in the block near the top of
                    // Update on the next frame.
                    mIsHatsSettled = true;
                }
            }

            // minDist starts at 100, so a hat farther than 100 units from the marker is never
            // picked as nearest.
            int highlitActWithinTolerance = -1;
            float minDist = 100.0f;
            int actIdx = 0;

            //snap to the center hat

            //first find which should be the snap one        
            if (!mSnapToCenter)
            {
                foreach (LhMagicHat curHat in mHatList)
                {
                    if (Mathf.Abs(_HatMarkerStart.transform.position.x - curHat.transform.position.x) < minDist)
                    {
                        highlitActWithinTolerance = actIdx;
                        minDist = Mathf.Abs(_HatMarkerStart.transform.position.x - curHat.transform.position.x);
                    }
                    actIdx++;
                }

                // When the nearest hat differs from the selected one: after 0.4 s at rest with no
                // tutorial VO it is highlighted; while moving, the selected hat is unhighlighted
                // and the cards hidden.
                if ((highlitActWithinTolerance != -1) && (mHatSelected != highlitActWithinTolerance))
                {
                    if ((mRotationSpeed == 0.0f && !mDragging) && mIdleTimer > 0.4f &&
                        !mTutorialVOPlaying)
                    {
                        mHatList[highlitActWithinTolerance].SetHighlight(true);
                    }
                    else
                    {
                        if (mHatSelected != -1)
                        {
                            mHatList[mHatSelected].SetHighlight(false);
                        }
                        HideCards();
                    }
                }
            }

            // Counts rest time only; any rotation resets it, so no hat is auto-highlighted
            // mid-spin.
            if (mRotationSpeed == 0.0f)
                mIdleTimer += Time.deltaTime;
            else
                mIdleTimer = 0.0f;
        }
    }
    
    /// <summary>
    /// Moves every hat by distX, folds each back into one carousel span, then scales it by its
    /// distance from the marker. Positions are rebuilt from hat 0's x stepping left by HAT_SPACING,
    /// so hat i goes to hat0.x + distX − i·HAT_SPACING before wrapping.
    /// </summary>
    private void MoveHats(float distX)
    {
        float numIconsSpacing = (HAT_SPACING * LhStatics.pActivityTable.GetRecordCount());

        //set the hats
        float newPos;
        float centerX;
        float leftX;

        // The span runs from centerX − numIconsSpacing up to centerX, half a span right of the
        // marker. Example: 10 activities, spacing 1 and the marker at 0 give centerX 5, leftX −10
        // and a span of 10.
        centerX = _HatMarkerStart.transform.position.x + (HAT_SPACING * (LhStatics.pActivityTable.GetRecordCount() / 2.0f));
        leftX = _HatMarkerStart.transform.position.x - numIconsSpacing;

        float refPos = mHatList[0].transform.position.x;
                        
        foreach (LhMagicHat curHat in mHatList)
        {                    
            //center X, but set so the cards will place in the right position
            newPos = refPos + distX;
            
            //This is where we need to do fancy wrapping

            //if off the right, move to the left
            if (centerX < newPos)
            {
                // Past the right edge: with the example numbers a hat at 5.5 gives offset 5.5 and
                // moves to −10 + 5.5 = −4.5, one span to the left.
                float offset = (newPos - _HatMarkerStart.transform.position.x);
                
                newPos = leftX + (offset % (numIconsSpacing));
            }
            //otherwise wrap it back within the span left of the center
            else
            {
                // Otherwise folded back within the span: a hat at −6 gives offset 11, 11 % 10 = 1,
                // so it lands at 4; a hat already inside keeps its x.
                float offset = centerX - newPos;

                newPos = centerX - (offset % (numIconsSpacing));
            }

            //repostion the hat
            curHat.transform.position = new Vector3(newPos,
                                         curHat.transform.position.y,
                                         curHat.transform.position.z);
            
            // The next hat's reference is one spacing further left of hat 0's original x.
            refPos -= HAT_SPACING;

            // Scale falls linearly with distance from the marker: 0.25 away gives 0.75, and one
            // unit or more gives 0.
            float ratio = 1 - (Mathf.Abs(curHat.transform.position.x - _HatMarkerStart.transform.position.x));
            if( ratio < 0.0f )
                ratio = 0.0f;

            curHat.SetScaleRatio( ratio );
        }
    }
        
    /// <summary>
    /// Hands the screen to the main menu: remembers and clears the selected hat, hides scroll
    /// buttons and cards, starts unrevealing each card and deactivates hats and board;
    /// BackFromMainMenu undoes this.
    /// </summary>
    public void BackToMainMenu()
    {
        // While set, DoneRevealCard hides the cards and the end of the first long intro VO does
        // not continue into the hat demonstration.
        mMenuActive = true;
        SnChannel.StopPool("VO_Pool");
        mToolbarInterface.SetVisibility(true);
        if (mHatSelected != -1)
        {
            mLastHatSelected = mHatSelected;
            mHatList[mHatSelected].SetHighlight(false);
            mHatSelected = -1;
            mHatHighlighted = -1;
        }
        HideHatScroll();

        //this will return the cards to their origional position
        HideCards();

        // Active cards are counted into mMovingCards so DoneRevealCard's completion check includes
        // these unreveal movements.
        for (int i = 0; i < 3; i++)
        {

            if (_CardList[i].active == true)
            {
                mMovingCards++;
            }
            LhMagicCard curCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");
            curCard.UnReveal();
        }

        mIdleMgr.StopIdles();
        _HatParent.SetActiveRecursively(false);
        _Board.SetActiveRecursively(false);
    }

    /// <summary>
    /// True only when no popup blocks input, the intro is over, the toolbar is interactive, the
    /// menu is ready and no level load is in progress.
    /// </summary>
    public bool IsLessonMenuInteractive()
    {
        if ((_BlockInput == true) || (mIntro == true) ||
                (mToolbarInterface._NotInteractive == true) ||
                (pIsReady == false) ||
                RsResourceManager.mLevelProgress != null)
            return false;

        return true;
    }

    public void SetLessonMenuInteractive(bool val)
    {
        _Board.active = val;
        _HatParent.active = val;
    }

    /// <summary>
    /// Reactivates board and hats, blanks the board and re-highlights the hat remembered by
    /// BackToMainMenu, then clears that memory.
    /// </summary>
    public void BackFromMainMenu()
    {
        mMenuActive = false;
        _Board.SetActiveRecursively(true);
        
        UtUtilities.SetObjectTexture(_Board, 0, _BoardBlankTexture);

        _HatParent.SetActiveRecursively(true);

        if (mLastHatSelected != -1)
        {
            mHatList[mLastHatSelected].SetHighlight(true);
            mLastHatSelected = -1;
        }
    }
    
    /// <summary>
    /// Pack ids 1, 2, 3, 4 and 24 are available outright; 36 is available except on the listed
    /// older iPhone and iPod touch generations; any other id only when it is among the purchased
    /// packs.
    /// </summary>
    bool IsAvailable(int packId)
    {
        if (packId == 1 || packId == 2 || packId == 24 || packId == 3 || packId == 4)
        {
            return true;
        }
        else if (packId == 36)
        {
            //older devices are exluded from the vigilance pack
            if (Application.platform == RuntimePlatform.IPhonePlayer && (iPhoneSettings.generation == iPhoneGeneration.iPhone || iPhoneSettings.generation == iPhoneGeneration.iPhone3G ||
            iPhoneSettings.generation == iPhoneGeneration.iPhone3GS || iPhoneSettings.generation == iPhoneGeneration.iPodTouch1Gen || iPhoneSettings.generation == iPhoneGeneration.iPodTouch2Gen ||
            iPhoneSettings.generation == iPhoneGeneration.iPodTouch3Gen))
            {
                return false;
            }
			else
			{
				return true;
			}
        }

        // Linear scan of the purchased pack ids; a match returns true, no match falls through to
        // false.
        for (int i = 0; i < InAppPurchase.pInstance.GetNumberOfPack(); ++i)
        {
            if (packId == InAppPurchase.pInstance.GetPurchasedPackId(i))
            {
                return true;
            }
			if (packId == 24)
			{
				//External parts and vocabulary pack gets added to the learning house only if the person has purchased language & lit 1 or lang&lit2 or both
				if ((InAppPurchase.pInstance.GetPurchasedPackId(i) == 2) || (InAppPurchase.pInstance.GetPurchasedPackId(i) == 4))
				{
					return true;
				}
			}
        }

        return false;
    }

    /// <summary>
    /// Keeps only activity rows whose tfStarterKit pack passes IsAvailable, stores the filtered
    /// table in LhStatics, then requests the lessons XML. Events other than COMPLETE are ignored.
    /// </summary>
    public void ActivityListReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            string loadedText = (string)inFile; 

            UtTableXMLReader curXO = new UtTableXMLReader();
            curXO.LoadString(loadedText);

            //load the table        
            UtTable qTable = curXO["tnLGActivityList"];

            // Field definitions are copied first so added rows keep the same columns and field
            // indices.
            UtTable newTable = new UtTable();
            newTable.AppendFields(qTable);
            
            int txSharedIndex = 1;

            int starterKitFieldIdx = qTable.GetFieldIndex("tfStarterKit");

            for (UtTable.Record row = new UtTable.Record(qTable, 0); row.Exists(); row++)
            {
                if (IsAvailable(row.GetValue<int>(starterKitFieldIdx)))
                {
                    newTable.AddRecord(row);
                }
            }

            LhStatics.pActivityTable = newTable;

            string fileName = "RS_CONTENT/TbLGLessons.xml";
            
            RsResourceManager.Load(fileName, LessonListReady);
        }
    }
    
    /// <summary>
    /// Parses the lessons XML into LhStatics, builds the all-false mastery table from it and the
    /// filtered activities, then builds the menu; SetUpMasteryStatus reads mNumActivities, so it is
    /// set first.
    /// </summary>
    public void LessonListReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            string loadedText = (string)inFile;
            LhStatics.pLessonXML = new UtTableXMLReader();
            LhStatics.pLessonXML.LoadString(loadedText);                       

            mNumActivities = LhStatics.pActivityTable.GetRecordCount();

            SetUpMasteryStatus();
            
            ReadActivityList();                                                                           
        }
    }

    /// <summary>
    /// Builds the menu once both tables exist: starts looping music, finds the scroll buttons,
    /// creates the hats and either restores the activity the player came back from or starts fresh.
    /// It then marks the menu ready and, after a mastery or earned stars, starts the present
    /// reward.
    /// </summary>
    private void ReadActivityList()
    {
        RsResourceManager.DestroyLoadScreen();

        // Play the sound
        if (_BackgroundMusic != null)
        {
            //Play this 2D and on the music layer
            SnIChannel newChannel = SnChannel.Play(_BackgroundMusic, "Music_Pool", true);
            newChannel.pAudioSource.loop = true;
        }
        else
        {
            Debug.Log("Audio clip is null");
        }

        // Until these are found the buttons are null, which HideCards, HideHatScroll,
        // ShowHatScroll, DisableHatScroll and EnableHatScroll check for.
        mScrollCardLeft = (UiButton)mToolbarInterface.FindItem("CardScrollLt");
        mScrollCardRight = (UiButton)mToolbarInterface.FindItem("CardScrollRt");
        mScrollHatLeft = (UiButton)mToolbarInterface.FindItem("HatScrollLt");
        mScrollHatRight = (UiButton)mToolbarInterface.FindItem("HatScrollRt");        


        mTxtCount = mToolbarInterface.FindItem("TxtCount"); 
        mTxtCount.SetVisibility(true);
        mTxtCount.SetText(PresentData.pInstance.Index.ToString());

        HideCards();
                
        //initial one
        mNumActivities = LhStatics.pActivityTable.GetRecordCount();

        //set up next long index
        mIntroVO = _ShortIntroVO;

        //select starting hat        
        if (LhStatics.pLaunchedLesson == true)
        {
            string key;
            // Records the tutorial of the lesson just left as seen; for activity 7, lesson 3 the
            // key is A7L3.
            key = "A" + LhStatics.pActivityID + "L" + CmLessonData.pLessonID;
            ProductData.AddTutorial(key);

            // The hat left of the returning activity, wrapping from 0 to the last activity.
            mCurLeftIdx = LhStatics.pActivityIndex - 1;
            if (mCurLeftIdx < 0)
                mCurLeftIdx = (mNumActivities - 1);

            loadFirstHats();

            // Records a mastery earned in that lesson, which sets mNewMastery for the reward check
            // below.
            UpdateMasteryData();

            //don't snap to the hat
            if (LhGameManager.m_gameMode != GAME_MODE.RANDOM)
            {
                // Outside random mode the returning activity is re-selected by force, past the
                // input checks and without the hat sound; since pLaunchedLesson is still set, its
                // cards show at once.
                mUpdateActive = true;
                BackFromMainMenu();
           
                HatSelected(LhStatics.pActivityIndex, true);
            }

            mIntroVO = _NotMasteredVO;                        
        }
        else
        {   
            // Fresh entry: the card window starts at the first lesson.
            LhStatics.pCurLessonScrollIdx = 0;
            mCurLeftIdx = 0;
            loadFirstHats();
            mIntroVO = _ShortIntroVO;
        }
   
        ShowHatScroll();

        mIsReady = true;

        // mIntro blocks hat, card and scroll input until an intro VO ends or is skipped;
        // mLoadingDone is reset so Update's five-frame delay starts again.
        mIntro = true;

        mLoadingDone = false;

        // A new mastery or earned stars spawns the reward decor and locks the toolbar; otherwise a
        // return from a lesson plays mIntroVO, here the not-mastered clip, through StartIntro.
        if (mNewMastery || LhGameManager.m_starCount > 0)
        {
            mToolbarInterface.SetVisibility(true);
            mToolbarInterface.SetInteractive(false);
            GetCurrentDecor(-1);            
        }
        else if (LhStatics.pLaunchedLesson == true)
        {
            LhStatics.pLaunchedLesson = false;
            StartIntro(false);
        }

        mMainMenu.SetInteractive(true);
        // Random mode shows the main menu at once and marks the hats settled, since no hat is
        // steered to the marker.
        if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
        {
            mMainMenu.Show(true);
            mIsHatsSettled = true;
        }
    }
    
    /// <summary>
    /// New users get the long intro the first time or when forced: the first long VO plays, the hat
    /// scroll buttons flash and the carousel spins at speed 15, and OnSnEvent continues the chain.
    /// If the intro already played, the menu is unlocked and the user marked returning. Returning
    /// users only get an interactive toolbar.
    /// </summary>
    public void StartTutorial(bool force)
    {
        mToolbarInterface.SetVisibility(true);
        mToolbarInterface.SetInteractive(false);
        if (LhStatics.pReturningUser == false)
        {
            if ((PlayerPrefs.GetInt("INTRO_PLAYED") != 1) || force)
            {
                mTutorialVOPlaying = true;
                mTutButton.SetDisabled(true);
                // The PlayerPrefs flag keeps the long intro to one play unless forced.
                PlayerPrefs.SetInt("INTRO_PLAYED", 1);
                mBunny.ResetFidget();
                SnChannel.Play(_LongIntroVO[0], "VO_Pool", true, gameObject);
                EnableHatScroll();
                mScrollHatLeft.StartFlashing(1.0f, 10, false);
                mScrollHatRight.StartFlashing(1.0f, 10, false);
                mRotationSpeed = 15;
            }
            else
            {
                EnableHatScroll();
                mToolbarInterface.SetInteractive(true);
                mIdleMgr.StartIdles();
                mBunny.ResetFidget();
                mIntro = false;
                LhStatics.pReturningUser = true;
            }
        }
        else
        {
            mToolbarInterface.SetInteractive(true);
        }
    }

    /// <summary>
    /// Only returning users hear mIntroVO here; for others the call just shows the toolbar.
    /// </summary>
    public void StartIntro(bool force)
    {
        mToolbarInterface.SetVisibility(true);
        if (LhStatics.pReturningUser == true)
        {
            mLongVOPlaying = true;
            mBunny.ResetFidget();
            SnChannel.Play(mIntroVO, "VO_Pool", true, gameObject);
        }        
    }

    /// <summary>
    /// The first call plays the welcome VO and sets the flag; later calls play welcome-back. When
    /// the welcome VO ends, OnSnEvent may start the button tutorial.
    /// </summary>
    public void PlayWelcomeIntro()
    {
        if (PlayerPrefs.GetInt("WELCOME_INTRO_PLAYED") != 1)
        {
            PlayerPrefs.SetInt("WELCOME_INTRO_PLAYED", 1);
            SnChannel.Play(_WlcomeVO, "VO_Pool", true, gameObject);
        }
        else
        {
            SnChannel.Play(_WlcomeBackVO, "VO_Pool", true, gameObject);
        }
    }
    
    /// <summary>
    /// Starts the reward: spawns a copy of the decor, adds to the present count (the star count in
    /// random mode, one otherwise) and saves it, plays the mastered VO and flags a present for a
    /// later hat tap.
    /// </summary>
    public void GetCurrentDecor(int desiredDecor)
    {
        //spawn the prefab, scale and position is set by the lesson hat now
        mDecor = (GameObject)Instantiate(_DiscDecor, _DiscDecor.transform.position, _DiscDecor.transform.rotation);
        mDecor.name = "DecorReward";

        if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
        {
            PresentData.pInstance.Index += LhGameManager.m_starCount;            
        }
        else
        {
            PresentData.pInstance.Index += 1;                      
        }

        PresentData.Save();

        mBunny.ResetFidget();
        // More than one star selects the mastered-more VO.
        if (LhGameManager.m_starCount > 1)
        {
            SnChannel.Play(_MasteredMoreVO, "VO_Pool", true, gameObject);
        }
        else
        {
            SnChannel.Play(_MasteredVO, "VO_Pool", true, gameObject);
        }

        mAwardPresent = true;
        // Clearing mDisplayCards makes PlayHatTap choose the present over the cards.
        mDisplayCards = false;
    }

    /// <summary>
    /// Creates one hat per activity row in table order, so a hat's list index equals its activity
    /// index; hats inside the inclusive demo range are enabled, the rest disabled. MoveHats(0) then
    /// lays them out and wraps them.
    /// </summary>
    private void loadFirstHats()
    {
        mHatsCreated = 0;
       
        //one hat per activity, enabled only within the demo hat range
        for (int i = 0; i < LhStatics.pActivityTable.GetRecordCount(); i++)
        {
            LhMagicHat newHat;
            if (i >= LhGameManager.pInstance._EnableDemoHatStart && i <= LhGameManager.pInstance._EnableDemoHatEnd)
            {
                newHat = CreateNewHat(i, i, true); //Mark essential hats as enabled.
            }
            else
            {
                newHat = CreateNewHat(i, i, false);
            }
            
            mHatList.Add(newHat);
            newHat.SetActive(true);
        }

        MoveHats(0.0f);
    }

    //creates a new hat to use
    private LhMagicHat CreateNewHat(int ActIndex, int startPos, bool enableHat)
    {
        //get the position to start
        float centerX = _HatMarkerStart.transform.position.x + (HAT_SPACING * MAX_HATS / 2.0f);

        Vector3 newPos = new Vector3(centerX,
                                    _HatMarkerStart.transform.position.y,
                                    _HatMarkerStart.transform.position.z);

        GameObject newHat = (GameObject)Instantiate(_HatPrefab, newPos, _HatMarkerStart.transform.rotation);
        newHat.name = "Hat0" + mHatsCreated;
        // Each hat starts startPos spacings left of the spawn point, e.g. startPos 3 with spacing
        // 1 sits 3 units left. Names use the running counter: Hat00, Hat01, up to Hat010 and
        // beyond.
        newHat.transform.Translate(new Vector3(-HAT_SPACING * startPos, 0.0f, 0.0f));
        newHat.transform.parent = _HatParent.transform;
        // LessonSelected checks this flag before launching a lesson for the hat's activity.
        newHat.GetComponent<LhMagicHat>().mEnabled = enableHat; //Mark hat as enabled or disabled.

        return SetHatActivity(newHat, !enableHat, ActIndex, startPos);
    }

    //set the texture, name and activity of the new hat
    private LhMagicHat SetHatActivity(GameObject newHat, bool bDisabled, int ActIndex, int startPos)
    {
        //set the texture
        Texture hatTex;
        AudioClip vo;

        // Icon and VO names come from the activity row; textures and clips are matched by asset
        // name in the inspector lists.
        int iconIndex = LhStatics.pActivityTable.GetFieldIndex("tfIcon");
        int voIndex = LhStatics.pActivityTable.GetFieldIndex("tfVO");

        //if index exceeds, wraparound
        if (ActIndex >= mNumActivities)
        {
            // One subtraction wraps indices below twice the activity count, e.g. 12 with 10
            // activities becomes 2.
            ActIndex -= mNumActivities;
        }

        bool bIsLocked = false;

        //find the hat texture and default context for the hat
        if (bDisabled)
        {
            // Disabled hats get the disabled icon, and below the disabled frame for both normal
            // and highlight states, so highlighting them shows no change.
            hatTex = FindActDisabledTexture(LhStatics.pActivityTable.GetValue<string>(iconIndex, ActIndex));
        }
        else
        {
            hatTex = FindActTexture(LhStatics.pActivityTable.GetValue<string>(iconIndex, ActIndex));
        }

        vo = FindActVO(LhStatics.pActivityTable.GetValue<string>(voIndex, ActIndex));

        UtUtilities.SetObjectTexture(newHat, 0, hatTex);

        LhMagicHat newScript = (LhMagicHat)newHat.GetComponent("LhMagicHat");

        // pIdx is the activity index that HatHighLighted compares against.
        newScript.pIdx = ActIndex;
        if (bDisabled)
        {
            newScript.SetTextures(_HatDisabledTexture, _HatDisabledTexture);
        }
        else
        {
            newScript.SetTextures(_HatNormalTexture, _HatHighlightTexture);
        }

        newScript.SetHighlight(false);
        newScript.SetVo(vo);

        // bIsLocked is not changed above, so each hat is created unlocked.
        newScript.SetLocked(bIsLocked);

        mHatsCreated++;

        return newScript;
    }

    /// <summary>
    /// Replays the tutorial on demand, only when no intro is running; it clears the highlight and
    /// selection and marks the user non-returning so StartTutorial takes the long path.
    /// </summary>
    public void ForceTutorial()
    {
        if (mIntro == false)
        {
            mHatHighlighted = -1;
            mHatSelected = -1;
            HideCards();
            mIntro = true;
            LhStatics.pReturningUser = false;
            StartTutorial(true);
        }
    }
    
    //scroll public methods

    //called when the left scroll button is pressed
    public void ScrollLeft()
    {
        //increment rotation counter more when mouse up, more than flick
        Scroll(_RotationSpeed);
    }
    
    //called when the right scroll button is pressed
    public void ScrollRight()
    {
        //increment rotation counter more when mouse up, more than flick
        Scroll(-_RotationSpeed);
    }


    //compute in world space
    public void ScrollDrag(Vector2 start, Vector2 end)
    {       
        // Ignored while input is blocked, during the intro, while the toolbar is locked or a level
        // is loading.
        if (_BlockInput || mIntro ||
            mToolbarInterface._NotInteractive || RsResourceManager.mLevelProgress != null)
            return;

        // Both points are projected at depth 8 in front of the camera, so the world x difference
        // depends on that depth.
        Vector3 startPos3 = _MainCamera.ScreenToWorldPoint(new Vector3(start.x, start.y, 8));
        Vector3 endPos3 = _MainCamera.ScreenToWorldPoint(new Vector3(end.x, end.y, 8));

        float dist = endPos3.x - startPos3.x;  
        
        if (dist != 0)
        {
            mBunny.BreatheIdle();
            mIdleMgr.ResetIdles();
        }

        // Accumulated rather than applied, since several drag events can arrive between frames;
        // Update consumes the total.
        mDargDistance += dist;
    }

    //called when the scrolling needs to be adjusted
    public void Scroll(float speed)
    {
        if (_BlockInput || mIntro ||
            mToolbarInterface._NotInteractive || RsResourceManager.mLevelProgress != null)
            return;

        // Any non-zero speed counts as activity for the bunny and the idle manager; a zero speed
        // stops the carousel.
        if (speed != 0.0f)
        {
            mBunny.BreatheIdle();
            mIdleMgr.ResetIdles();
        }

        //increment rotation counter more when mouse up, more than flick
        if (speed != 0.0f)
            mRotationSpeed += speed;
        else
        {
            mRotationSpeed = 0;
        }

        // Clamp: with a maximum of 25, a speed of 20 plus 15 becomes 25.
        if (mRotationSpeed > _MaxRotationSpeed)
            mRotationSpeed = _MaxRotationSpeed;
        else if (mRotationSpeed < -_MaxRotationSpeed)
            mRotationSpeed = -_MaxRotationSpeed;
    }

    //called when the user uses click and slide/drag with the mouse
    public void DragStart(Vector2 position)
    {
        // Drags starting with y above half the screen height are ignored and leave mDragging
        // false.
        if (_BlockInput || mIntro || mToolbarInterface._NotInteractive || position.y > Screen.height / 2 || RsResourceManager.mLevelProgress != null)
            return;

        mDragging = true;
        mBunny.BreatheIdle();
        mIdleMgr.ResetIdles();
    }

    public void Drag(Vector2 newPosition, Vector2 oldPosition)
    {
        //if we are about to move too far up we will cancel the drag kind of like with cards
        if (oldPosition.y > Screen.height / 2)
        {
            return;
        }

        //flag to snap the highlit hat to the center as we move, only happens
        //if we were already at rest and someone clicked
        mSnapToCenter = false;

        // Old then new position is passed, so a rightward drag gives a positive world distance.
        this.ScrollDrag(oldPosition, newPosition);
    }
    
    //when the drag ends to allow for things to react, intertia or whatever 
    public void DragEnd(Vector2 position)
    {
        // Nothing is added to mRotationSpeed here; after a drag the hats only move by any
        // remaining velocity or by centring.
        mDragging = false;
    }

    //called from lhmagicHat

    //when a hat is selected and the mouse/finger has been lifted, but this cannot get the sphere
    //overlaps if there are cards up
    public void MouseUpHat(int ActIndex)
    {
        // A hat release goes straight to selection; HatSelected highlights first, then fills the
        // cards.
        HatSelected(ActIndex, false);
	}


    /// <summary>
    /// Ends the intro early: unlocks hat scroll and toolbar, starts idles, marks the user returning
    /// and re-enables the tutorial button; does nothing when no intro runs.
    /// </summary>
    public void SkipIntro()
	{
		if (mIntro == true)
		{
			EnableHatScroll();
			mToolbarInterface.SetInteractive(true);
			mIdleMgr.StartIdles();
			mBunny.ResetFidget();
			mIntro = false;
			LhStatics.pReturningUser = true;
            mTutorialVOPlaying = false;
            mTutButton.SetDisabled(false);
        }
	}
	
	/// <summary>
	/// Makes ActIndex the hat to steer to the marker and unhighlights every other hat. A non-forced
	/// tap during the intro first skips the intro, so that same tap is then handled normally.
	/// </summary>
	public void HatHighLighted(int ActIndex, bool bForce)
	{
        if (mIntro && !bForce)
        {
            SkipIntro();
        }

        // Forced calls pass the input checks, but a level load in progress stops forced and
        // unforced calls alike.
        if ((_BlockInput || mIntro || mToolbarInterface._NotInteractive) && !bForce
            || RsResourceManager.mLevelProgress != null)
            return;


        //if index exceeds, wraparound
        if (ActIndex >= mNumActivities)
        {
            ActIndex -= mNumActivities;
        }

        if (mHatHighlighted != ActIndex)
        {
            // A different hat blanks the board thumbnail until HatSelected sets the new one.
            UtUtilities.SetObjectTexture(_Board, 0, _BoardBlankTexture);
        }

        mIdleMgr.ResetIdles();

        //we won't hide cards if it's the same
        if (ActIndex != LhStatics.pActivityIndex)
        {
            // Cards stay up only when re-highlighting the activity they belong to.
            HideCards();
        }

        mHatHighlighted = ActIndex;
        // Stops Update's nearest-hat search, so centring steers this hat instead.
        mSnapToCenter = true;

        //cancel all highlighted hats
        foreach (LhMagicHat hat in mHatList)
        {
            if (hat.pIdx != ActIndex)
            {
                hat.SetHighlight(false);
            }
        }
    }

    /// <summary>
    /// Selects an activity: highlights it, blocks hat scrolling, records it in LhStatics, shows its
    /// thumbnail on the board, picks its lesson table and fills up to three cards. Cards show at
    /// once when returning from a lesson; otherwise the bunny taps the hat and PlayHatTap shows
    /// them later.
    /// </summary>
    public void HatSelected(int ActIndex, bool bForce)
    {
        //make sure the index you want to highlight is selected
        HatHighLighted(ActIndex, bForce);

        if ((_BlockInput || mIntro || mToolbarInterface._NotInteractive || !pIsReady)
           && !bForce || RsResourceManager.mLevelProgress != null)
            return;
        
        // Re-tapping the hat whose cards are already shown does nothing unless forced.
        if ((ActIndex == mHatSelected) && !bForce)
            return;
        
        DisableHatScroll();

        if (!bForce)
        {
            SnChannel.Play(_SndHatSelect, "SFX_Pool", true, gameObject);
        }

        //if index exceeds, wraparound
        if (ActIndex >= mNumActivities)
        {
            ActIndex -= mNumActivities;
        }

        // Switching activity resets the card window to the first lesson.
        if (ActIndex != LhStatics.pActivityIndex)
        {
            LhStatics.pCurLessonScrollIdx = 0;
        }
        LhStatics.pActivityIndex = ActIndex;

        int actIdIdx = LhStatics.pActivityTable.GetFieldIndex("tfActivityID");
        LhStatics.pActivityID = LhStatics.pActivityTable.GetValue<int>(actIdIdx, ActIndex);


        int lessonTblIdx = LhStatics.pActivityTable.GetFieldIndex("tfLessonTable");

        string lessonTable = LhStatics.pActivityTable.GetValue<string>(lessonTblIdx, ActIndex);
        

        int thumbIDx = LhStatics.pActivityTable.GetFieldIndex("tfIcon");

        Texture thumbTexture = FindActThumbnailTexture(LhStatics.pActivityTable.GetValue<string>(thumbIDx, ActIndex));


        UtUtilities.SetObjectTexture(_Board, 0, thumbTexture);
        
        LhStatics.pLessonTable = LhStatics.pLessonXML[lessonTable];
        
        //temporary thing to truncate the table if we are not at the full product version
        LhGameManager.m_starCount = 0;
        // Rows of this table are kept by 1-based position between min and max; IsAvailable returns
        // true for ids 2 and 4, so both branches run and rows 1 to 6 are kept.
        if (lessonTable == "LesRetellStory")
        {
            UtTable origTbl = LhStatics.pLessonXML[lessonTable];
            UtTable tempTbl = new UtTable();
            tempTbl.AppendFields(origTbl);

            UtTable.Record record = new UtTable.Record(origTbl, 0);

            int min = 0;
            int max = 0;

            //only the lessons of the purchased packs are shown
            if (IsAvailable(2))
            {
                min = 1;
                if (max == 0)
                {
                    max = 3;
                }
            }
            if(IsAvailable(4))
            {
                max = 6;
                if (min == 0)
                {
                    min = 4;
                }
            }

            int i = 0;
            for (; record.Exists(); ++record)
            {
                ++i;
                if (i >= min && i <= max)
                {
                    tempTbl.AddRecord(record);
                }
            }

            LhStatics.pLessonTable = tempTbl;
        }

        int lessonCount = LhStatics.pLessonTable.GetRecordCount();
		int lessonImgIdx = LhStatics.pLessonTable.GetFieldIndex("tfIcon");
		int lessonIDIdx = LhStatics.pLessonTable.GetFieldIndex("tfLessonID");


        //get mastery status
        GetLessonStatus();		        
        
        int lessonId;
        
        Texture tempTex;
        LhMagicCard tempCard;

        //jump out early if the act only supports 1 lesson
        if (lessonCount == 1)
        {
            // A single lesson goes in the middle card slot, with the side cards and card scroll
            // buttons off.
            mScrollCardLeft.SetVisibility(false);
            mScrollCardRight.SetVisibility(false);
            _CardList[0].active = false;
            _CardList[2].active = false;
            
            //start index should be 0
            tempTex = FindLessonTexture(LhStatics.pLessonTable.GetValue<string>(lessonImgIdx, 0));
            UtUtilities.SetObjectTexture(_CardList[1], 1, tempTex);

            lessonId = LhStatics.pLessonTable.GetValue<int>(lessonIDIdx, 0);
            SetCardTexture(1, lessonId);
                        
            //revert name and hide card              
            tempCard = (LhMagicCard)_CardList[1].GetComponent("LhMagicCard");
            tempCard.InitCard(0);
        }
        else if (lessonCount <= 3)
        {
            // Two or three lessons fill slots from the left; slot 2 is turned off and turned back
            // on only when there are three.
            mScrollCardLeft.SetVisibility(false);
            mScrollCardRight.SetVisibility(false);
            _CardList[2].active = false;

            for (int i = 0; i < lessonCount; i++)
            {
                _CardList[i].active = true;
                tempTex = FindLessonTexture(LhStatics.pLessonTable.GetValue<string>(lessonImgIdx, i));
                UtUtilities.SetObjectTexture(_CardList[i], 1, tempTex);
                               
                //revert name and hide card              
                tempCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");
                tempCard.InitCard(i);

                lessonId = LhStatics.pLessonTable.GetValue<int>(lessonIDIdx, i);
                SetCardTexture(i, lessonId);
            }
        }
        else
        {        
            // Four or more show a three-card window from the saved scroll offset, e.g. offset 2
            // shows lesson rows 2, 3 and 4.
            for (int i = 0; i < 3; i++)
            {
                _CardList[i].active = true;
                tempTex = FindLessonTexture(LhStatics.pLessonTable.GetValue<string>(lessonImgIdx, i + LhStatics.pCurLessonScrollIdx));
                UtUtilities.SetObjectTexture(_CardList[i], 1, tempTex);
                               
                //revert name and hide card              
                tempCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");
                tempCard.InitCard(i + LhStatics.pCurLessonScrollIdx);

                lessonId = LhStatics.pLessonTable.GetValue<int>(lessonIDIdx, i + LhStatics.pCurLessonScrollIdx);
                SetCardTexture(i, lessonId);
            }
                 
            mCurLessonScrollIdx = LhStatics.pCurLessonScrollIdx;
       }

        // With mDisplayCards set, the next PlayHatTap shows the cards; clearing mAwardPresent
        // drops a pending present in favour of them.
        mDisplayCards = true;
        mAwardPresent = false;      //if we had an award waiting and hit another hat since we aren't moving here 
        
        //if we are short circuiting the menu setup for a puzzle when opening
        if (LhStatics.pLaunchedLesson)
        {
            mIdleMgr.ResetIdles();
            // Returning from a lesson shows the cards at once without particles.
            ShowCards(false);
        }
        else
        {
            mBunny.TapHat();
        }
    }
    
    /// <summary>
    /// Material slot 0 of a card gets the frame, mastered or normal for the current activity's
    /// lesson; slot 1 holds the lesson icon.
    /// </summary>
    public void SetCardTexture(int i, int lessonID)
    {
        if(MasteryData.IsMastered(LhStatics.pActivityID, lessonID))
        {
            UtUtilities.SetObjectTexture(_CardList[i], 0, _CardMasteredTex);
        }
        else
        {
            UtUtilities.SetObjectTexture(_CardList[i], 0, _CardNormalTex);
        }
    }

    //called when the left scroll button is pressed
    public void ScrollCardLeft()
    {
        mIdleMgr.ResetIdles();

        // Already at the first window: only the button states are set.
        if (mCurLessonScrollIdx == 0)
        {
            mScrollCardLeft.Disable();
            mScrollCardRight.Enable();
            return;
        }

        mCurLessonScrollIdx--;

        //need to set what cards are on and off, and their texture and name vars and script var

        int lessonCount = LhStatics.pLessonTable.GetRecordCount();
        int lessonImgIdx = LhStatics.pLessonTable.GetFieldIndex("tfIcon");
        int i;
        Texture tempTex;
        LhMagicCard tempCard;
        
        int lessonId;

        int lessonIDIdx = LhStatics.pLessonTable.GetFieldIndex("tfLessonID");
        
        // Refills all three cards from the new offset, e.g. moving from offset 2 to 1 shows rows
        // 1, 2 and 3.
        for (i = 0; i < 3; i++)
        {
            _CardList[i].active = true;
            tempTex = FindLessonTexture(LhStatics.pLessonTable.GetValue<string>(lessonImgIdx, i + mCurLessonScrollIdx));
            UtUtilities.SetObjectTexture(_CardList[i], 1, tempTex);
                           
            //revert name and hide card              
            tempCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");                
            tempCard.InitCard(i + mCurLessonScrollIdx);

            lessonId = LhStatics.pLessonTable.GetValue<int>(lessonIDIdx, i + mCurLessonScrollIdx);

            SetCardTexture(i, lessonId);
        }

        if (mCurLessonScrollIdx == 0)
        {
            mScrollCardLeft.Disable();
            mScrollCardRight.Enable();
        }
        // Right is enabled whenever lessons remain past the window.
        if (mCurLessonScrollIdx + 3 < lessonCount)
        {
            mScrollCardRight.Enable();
        }

        //act like all cards were clicked, so we can normalize the system once done
        //we really don't need to recheck that they are all on the wall since they should be after
        //the reveals called
        this.RevealCards();
    }

    //called when the right scroll button is pressed
    public void ScrollCardRight()
    {
        mIdleMgr.ResetIdles();

        int lessonCount = LhStatics.pLessonTable.GetRecordCount();
        int lessonImgIdx = LhStatics.pLessonTable.GetFieldIndex("tfIcon");

        // At the last window, where offset + 3 reaches the lesson count, the press only sets the
        // buttons. With 5 lessons the offsets run 0, 1, 2, and at 2 right is disabled.
        if (mCurLessonScrollIdx + 3 >= lessonCount)
        {
            mScrollCardLeft.Enable();
            mScrollCardRight.Disable();
            return;
        }

        mCurLessonScrollIdx++;

        //need to set what cards are on and off, and their texture and name vars and script var
        int i;
        Texture tempTex;
        LhMagicCard tempCard;

        int lessonId;

        int lessonIDIdx = LhStatics.pLessonTable.GetFieldIndex("tfLessonID");
        
        for (i = 0; i < 3; i++)
        {
            _CardList[i].active = true;
            tempTex = FindLessonTexture(LhStatics.pLessonTable.GetValue<string>(lessonImgIdx, i + mCurLessonScrollIdx));
            UtUtilities.SetObjectTexture(_CardList[i], 1, tempTex);
                           
            //revert name and hide card              
            tempCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");                
            tempCard.InitCard(i + mCurLessonScrollIdx);

            lessonId = LhStatics.pLessonTable.GetValue<int>(lessonIDIdx, i + mCurLessonScrollIdx);
            SetCardTexture(i, lessonId);
        }

        if (mCurLessonScrollIdx + 3 >= lessonCount)
        {
            mScrollCardLeft.Enable();
            mScrollCardRight.Disable();
        }
        if (mCurLessonScrollIdx > 0)
        {
            mScrollCardLeft.Enable();
        }

        //act like all cards were just clicked so we can reveal their names again
        this.RevealCards();
    }   

    /// <summary>
    /// A card tap runs its lesson in normal game mode.
    /// </summary>
    public void CardSelected(int lesson)
    {
        LhGameManager.m_gameMode = GAME_MODE.NORMAL;
        LessonSelected(lesson);
    }

    public void LessonSelected(int lesson)
    {
        // Needs a selected activity and an unblocked, ready menu.
        if (_BlockInput || mIntro || LhStatics.pActivityIndex == -1 ||
            mToolbarInterface._NotInteractive || pIsReady == false
            || RsResourceManager.mLevelProgress != null)
            return;

        Debug.Log("LhStatics.pActivityIndex:" + LhStatics.pActivityIndex);
        // The hat list index equals the activity index because loadFirstHats creates hats in table
        // order.
        if(!mHatList[LhStatics.pActivityIndex].GetComponent<LhMagicHat>().mEnabled)
        {
            // Do not call into lesson if the activity is disabled.
            return;
        }       

        mBunny.StopFidget(); 

        DisableHatScroll();

        SnChannel.Play(_SndCardSelect, "SFX_Pool", true, gameObject);

        // lesson is the row index into the current lesson table for every field read below.
        LhStatics.pLessonIndex = lesson;        
        LhStatics.pLaunchedLesson = true;
        // Saved so ReadActivityList and HatSelected reopen the same card window after the lesson.
        LhStatics.pCurLessonScrollIdx = mCurLessonScrollIdx;
        
        int lessonSceneIndex = LhStatics.pActivityTable.GetFieldIndex("tfScene");
        LhStatics.pSceneName = LhStatics.pActivityTable.GetValue<string>(lessonSceneIndex, LhStatics.pActivityIndex);

        int actIdIdx = LhStatics.pActivityTable.GetFieldIndex("tfActivityID");
        LhStatics.pActivityID = LhStatics.pActivityTable.GetValue<int>(actIdIdx, LhStatics.pActivityIndex);
        CmLessonData.pActivityID = LhStatics.pActivityID;

        int lessonNameIdx = LhStatics.pLessonTable.GetFieldIndex("tfLessonName");
        CmLessonData.pLessonDisplayName = LhStatics.pLessonTable.GetValue<string>(lessonNameIdx, LhStatics.pLessonIndex );

		//Info needed for lesson tables version checking
        int lessonIdIdx = LhStatics.pLessonTable.GetFieldIndex( "tfLessonID" );
        CmLessonData.pLessonID = LhStatics.pLessonTable.GetValue<int>(lessonIdIdx, LhStatics.pLessonIndex );

        int contentFileIdx = LhStatics.pLessonTable.GetFieldIndex("tfContentCaptureFile");				
        // Extensions are appended here: .xml for the content file and .unity3d for the asset
        // bundle below.
        CmLessonData.pContentFile = LhStatics.pLessonTable.GetValue<string>(contentFileIdx, LhStatics.pLessonIndex ) + ".xml";

        int contentTableNameIdx = LhStatics.pLessonTable.GetFieldIndex("tfContentCaptureTable");
        CmLessonData.pContentTableName = LhStatics.pLessonTable.GetValue<string>(contentTableNameIdx, LhStatics.pLessonIndex );


        int bundleIdx = LhStatics.pLessonTable.GetFieldIndex("tfAssetBundle");
        CmLessonData.pAssetBundleName = LhStatics.pLessonTable.GetValue<string>(bundleIdx, LhStatics.pLessonIndex ) + ".unity3d";


        int minQIdx = LhStatics.pLessonTable.GetFieldIndex("tfMinQuestionPerRound");
        CmLessonData.pMinQuestionsPerRound = LhStatics.pLessonTable.GetValue<int>(minQIdx, LhStatics.pLessonIndex );

        int exIdx = LhStatics.pLessonTable.GetFieldIndex("tfExposure");
        int intExp = LhStatics.pLessonTable.GetValue<int>(exIdx, LhStatics.pLessonIndex);

        // tfExposure is an integer flag; only 1 means exposure.
        CmLessonData.pIsExposure = (intExp == 1) ? true : false;

        //Compare wtih database. Set true if this tutorial is already played
        CmLessonData.pPlayTutorial = false;

        // The tutorial plays unless this activity-and-lesson key is already recorded;
        // ReadActivityList records it on return.
        string tutorailID = "A" + LhStatics.pActivityID + "L" + CmLessonData.pLessonID;
        CmLessonData.pPlayTutorial = ProductData.TutorialComplete(tutorailID) ? false : true;

        CmLessonData.pCurMastered = false;
        // Previous mastery comes from the table built by SetUpMasteryStatus and updated by
        // UpdateMasteryData.
        CmLessonData.pPrevMastered = LhStatics.pMasteryStatus[LhStatics.pActivityID][CmLessonData.pLessonID];
        CmLessonData.pSetByLessonMenu = true;

        // Only scenes named in this list are loaded; any other activity scene only logs an error.
        System.Collections.Generic.List<string> sceneNameList = new System.Collections.Generic.List<string>();

        sceneNameList.Add("CnDucky");
        sceneNameList.Add("CnKite");
        sceneNameList.Add("CnLadyBug");
        sceneNameList.Add("LbLunchbox");
        sceneNameList.Add("SbSoundbox");
        sceneNameList.Add("PnBunny");
        sceneNameList.Add("PnCow");
        sceneNameList.Add("PnMonkey");
        sceneNameList.Add("SrStoryRetell");
        sceneNameList.Add("JgJigsaw");
        sceneNameList.Add("DtDots");
        sceneNameList.Add("BuBug");
        sceneNameList.Add("CrCrates");
        sceneNameList.Add("CpCritter");
        sceneNameList.Add("PtToy");
        sceneNameList.Add("SqChest");
        sceneNameList.Add("StStoryBook");

        if (sceneNameList.IndexOf(LhStatics.pSceneName) != -1)
        {
            mIdleMgr.StopIdles();
            HideHatScroll();
            HideCards();
            mToolbarInterface.SetVisibility(false);
                        
            RsResourceManager.LoadLevel(LhStatics.pSceneName);
        }
        else
        {    
            Debug.LogError("The Activity " + LhStatics.pSceneName + " isn't ready yet");
        }
    }

    //the next hat tap after award present and display cards calls this
    public void PlayHatTap()
    {
        if(mDisplayCards == true)
        {
            mDisplayCards = false;
            ShowCards(true);
        }
        else if(mAwardPresent == true)
        {
            mAwardPresent = false;
            AwardPresent();
        }
    }
    
    /// <summary>
    /// Starts the reveal on all three cards, active or not; used after the card window scrolls.
    /// </summary>
    private void RevealCards()
    {
        //start the reveal timer on the cards
        for (int i = 0; i < 3; i++)
        {
            LhMagicCard currentCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");
            currentCard.Reveal();
        }
    }

    //diplsay the cards above the selected hat
    private void ShowCards(bool withParticles)
    {
        // Adds layer 11 to the camera's mask, making the cards visible; HideCards removes it.
        _MainCamera.cullingMask |= 1 << 11;   //turn on the cards
        SnChannel.Play(_SndHatSelect, "SFX_Pool", true, gameObject);

        if (withParticles == true)
        {
            ParticleEmitter particles = (ParticleEmitter)_CardParticles.GetComponent(typeof(ParticleEmitter));
            particles.Emit();
        }

        // Counters restart so DoneRevealCard's final step runs after exactly the active cards
        // finish.
        mMovingCards = 0;
        mDoneMovingCards = 0;

        //start the movement timer on the selected cards
        for (int i = 0; i < 3; i++)
        {
            if (_CardList[i].active == true)
            {
                mMovingCards++;
            }
            LhMagicCard currentCard = (LhMagicCard)_CardList[i].GetComponent("LhMagicCard");
            // Each card moves from the centre marker to its own marker; inactive cards get the
            // call too but are not counted.
            currentCard.ShowCard(_CenterMarker.transform.position, _CardMarkers[i].transform.position);
        }
        mHatSelected = LhStatics.pActivityIndex;
    }

    private void HideCards()
    {
        // Assigns a mask of every layer except 11, so any other layer that was culled becomes
        // visible again.
        _MainCamera.cullingMask = ~(1 << 11);//turn off the cards
                
        if (mScrollCardLeft != null)
        {
            mScrollCardLeft.SetVisibility(false);
            mScrollCardRight.SetVisibility(false);
        }
        mHatSelected = -1;
    }

    private void HideHatScroll()
    {
        if (mScrollHatLeft != null)
        {
            mScrollHatLeft.SetVisibility(false);
            mScrollHatRight.SetVisibility(false);
        }
    }

    /// <summary>
    /// On iPhone and Android the hat scroll buttons stay hidden; elsewhere they are shown.
    /// </summary>
    private void ShowHatScroll()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            HideHatScroll();
        }
        else if (mScrollHatLeft != null)
        {
            mScrollHatLeft.SetVisibility(true);
            mScrollHatRight.SetVisibility(true);
        }
    }

    /// <summary>
    /// Blocks all menu input through _BlockInput as well as the buttons; EnableHatScroll clears it.
    /// </summary>
    private void DisableHatScroll()
    {
        _BlockInput = true;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            HideHatScroll();
        }
        else if (mScrollHatLeft != null)
        {            
            mScrollHatLeft.Disable();
            mScrollHatRight.Disable();
        }
    }

    private void EnableHatScroll()
    {
        // Input stays blocked while the exit dialog or the connection error popup is visible.
        if (_ExitDB._Visible == false && _NetError._Visible == false)
        {
            _BlockInput = false;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            HideHatScroll();
        }
        else if (mScrollHatLeft != null)
        {
            mScrollHatLeft.Enable();
            mScrollHatRight.Enable();
        }
    }

    /// <summary>
    /// Counts one finished card per call. When all moving cards are done it either hides the cards
    /// while the main menu is up, or unlocks hat scrolling after the intro, plays the third long VO
    /// for new users during it, clears the sparkles and sets the card scroll buttons.
    /// </summary>
    private void DoneRevealCard()
    {
        mDoneMovingCards++;
        
        if (mDoneMovingCards == mMovingCards)
        {
            if (mMenuActive)    //if we just left the main menu go back to the lesson page
            {
                HideCards();
            }
            else
            {
                if (!mIntro)
                {
                    EnableHatScroll();
                }
                if (mIntro && !LhStatics.pReturningUser)
                {
                    SnChannel.Play(_LongIntroVO[2], "VO_Pool", true, gameObject);
                }
                                
                //delete the cards sparkles
                ParticleEmitter particles = (ParticleEmitter)_CardParticles.GetComponent(typeof(ParticleEmitter));
                particles.ClearParticles();

                int lessonCount = LhStatics.pLessonTable.GetRecordCount();

                if (lessonCount > 3)
                {
                    mScrollCardLeft.SetVisibility(true);
                    mScrollCardRight.SetVisibility(true);

                    // Edge windows disable the matching scroll button; middle windows leave both
                    // as they were.
                    if (mCurLessonScrollIdx == 0)
                    {
                        mScrollCardLeft.Disable();
                        mScrollCardRight.Enable();
                    }
                    else if (mCurLessonScrollIdx + 3 >= lessonCount)
                    {
                        mScrollCardLeft.Enable();
                        mScrollCardRight.Disable();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows present 0 travelling from the start marker to the end marker, with the star count
    /// printed on it only in random mode with stars earned.
    /// </summary>
    private void AwardPresent()
    {       
        mCurrentPresent = 0;
                
        _Presents[mCurrentPresent].transform.position = _PresentStartMarker.transform.position;
        _Presents[mCurrentPresent].transform.localScale = _PresentStartMarker.transform.localScale;
          
        _Presents[mCurrentPresent].active = true;

        if (LhGameManager.m_starCount > 0 && LhGameManager.m_gameMode == GAME_MODE.RANDOM)
        {
            _PresentsScore.GetComponent<TextMesh>().text = string.Empty + LhGameManager.m_starCount;
        }
        else
        {
            _PresentsScore.GetComponent<TextMesh>().text = string.Empty;
        }

        LhMagicPresent curPresent = (LhMagicPresent)_Presents[mCurrentPresent].GetComponent("LhMagicPresent");
        
        curPresent.ShowPresent(_PresentStartMarker.transform.position, _PresentEndMarker.transform.position);                                
    }

    /// <summary>
    /// Arms the 0.5 s countdown that Update uses to call DecorSwap.
    /// </summary>
    public void DoneRevealPresent()
    {
        mPresentTimer = 0.5f;
        mPresentTimerActive = true;
    }

    /// <summary>
    /// Replaces the present with the decor spawned by GetCurrentDecor, placed at the end marker
    /// with a sparkle burst, then arms the 0.3 s countdown to DecorMove; mDecor must already exist.
    /// </summary>
    public void DecorSwap()
    {
        SnChannel.Play(_SndPresent, "SFX_Pool", true, gameObject);

        if (_PresentParticles == null)
        {
            Debug.Log("_PresentParticles is null");
        }

        GameObject decorSparkle = (GameObject)Instantiate(_PresentParticles, _PresentParticles.transform.position, _PresentParticles.transform.rotation);
        decorSparkle.name = "decorSparkle";
        ParticleEmitter sparkleParticles = (ParticleEmitter)decorSparkle.GetComponent(typeof(ParticleEmitter));
        sparkleParticles.Emit();
        //dissappear the present
        _Presents[mCurrentPresent].SetActiveRecursively(false);

        //display and scale decors
        mDecor.transform.position = _PresentEndMarker.transform.position;
        mDecor.transform.localScale = new Vector3(mDecorScale, mDecorScale, mDecorScale);

        mDecor.active = true;

        mDecorTimer = 0.3f;
        mDecorTimerActive = true;
    }

    /// <summary>
    /// Attaches a spline mover to the decor, copying path and end scale from the scene's
    /// PfLhDecorSpline object, at speed 2.25 without looping; Update watches its end flag.
    /// </summary>
    public void DecorMove()
    {
        GameObject decorSpline = GameObject.Find("PfLhDecorSpline");
        mDecorSpline = (LhDecorSpline)mDecor.AddComponent("LhDecorSpline");
        mDecorSpline._EndScale = decorSpline.GetComponent<LhDecorSpline>()._EndScale;
        mDecorSpline.SplineObject = decorSpline.transform;
        mDecorSpline.Speed = 2.25f;
        mDecorSpline.Looping = false;
    }

    //****************************new mastery status****************//
    public void SetUpMasteryStatus()
    {       
        // Rebuilt from scratch: every lesson of every filtered activity starts as not mastered,
        // keyed by activity id and then lesson id.
        LhStatics.pMasteryStatus = new LhActivityStatus();
                
        //go through each act, grab it's lessons, store each lesson
        //as not played.
        int actID;
        int numActivities = mNumActivities;
        int actIdIndex = LhStatics.pActivityTable.GetFieldIndex("tfActivityID");
        int lessonTblIdx = LhStatics.pActivityTable.GetFieldIndex("tfLessonTable");
        string lessonTable;

        for (int i = 0; i < numActivities; ++i )
        {
            actID = LhStatics.pActivityTable.GetValue<int>(actIdIndex, i);
            LhStatics.pMasteryStatus[actID] = new LhLessonStatus();

            lessonTable = LhStatics.pActivityTable.GetValue<string>(lessonTblIdx, i );
            // Each activity names its own lesson table in the lessons XML.
            UtTable lessonStatusTbl = LhStatics.pLessonXML[lessonTable];
            
            int lessonStatusID;
            int lessonIdIndex = lessonStatusTbl.GetFieldIndex("tfLessonID");

            int lessonCount = lessonStatusTbl.GetRecordCount();
            for (int x = 0; x < lessonCount; ++x)
            {
                lessonStatusID = lessonStatusTbl.GetValue<int>(lessonIdIndex, x);
                LhStatics.pMasteryStatus[actID][lessonStatusID] = false;
            }
        }
    }

    //****************************new mastery status****************//
    public void GetLessonStatus()
    {        
        //Server call not made anymore        
    }

    /// <summary>
    /// A mastery reported in CmLessonData is stored in the status table and MasteryData and sets
    /// mNewMastery, which makes ReadActivityList start the reward.
    /// </summary>
    public void UpdateMasteryData()
    {       
        int actId = LhStatics.pActivityID;
        int lesId = CmLessonData.pLessonID;

        if (CmLessonData.pCurMastered)
        {
            mNewMastery = true;
            LhStatics.pMasteryStatus[actId][lesId] = CmLessonData.pCurMastered;         
            MasteryData.AddLesson(actId, lesId);
        }
        else
        {
            mNewMastery = false;
        }
    }

    /// <summary>
    /// Drives the voice-over chain from clip END or STOP events. Long intro: clip 0 ends, clip 1
    /// plays with activity row 5 selected by force, the card reveal plays clip 2, then clip 3, then
    /// the short intro, and its end completes the tutorial. Other clips unlock the menu or free the
    /// tutorial button.
    /// </summary>
    public void OnSnEvent(SnEvent sndEvent)
  	{
        if (sndEvent.mType == SnEventType.STOP || sndEvent.mType == SnEventType.END)
  		{
  			if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO[0]))
  			{
				if (mIntro)
				{
					// If the main menu was opened during the intro, the chain stops here and the
					// tutorial button is freed.
					if(!mMenuActive)
					{
						SnChannel.Play(_LongIntroVO[1], "VO_Pool", true, gameObject);
                        mScrollHatLeft.StopFlashing();
                        mScrollHatRight.StopFlashing();
                        DisableHatScroll();
		   				mBunny.ResetFidget();
		   				// Forced, because mIntro would block a normal selection.
		   				HatSelected(5, true);
		   			}
		   			else
		   			{
		   				mTutorialVOPlaying = false;
                        mTutButton.SetDisabled(false);
                    }
				}
				else
				{
					mTutorialVOPlaying = false;
                    mTutButton.SetDisabled(false);
                }
  			}
  			else if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO[1]))
            {
                mTutorialVOPlaying = false;
                mTutButton.SetDisabled(false);
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO[2]))
            {
	            if (mIntro)
	            {
	            	mBunny.ResetFidget();
		            SnChannel.Play(_LongIntroVO[3], "VO_Pool", true, gameObject);
				
		        }
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO[3]))
            {
            	if (mIntro)
            	{
		            HideCards();            
		            // -1 means no activity is selected, and LessonSelected refuses to run until a
		            // hat is selected again.
		            LhStatics.pActivityIndex = -1;
                    mBunny.ResetFidget();
                    SnChannel.Play(_ShortIntroVO, "VO_Pool", true, gameObject);
                }
                mToolbarInterface.SetInteractive(true);
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntroVO))
            {
                //tutorial finished playing to completion
                if (mIntro == true)
                {
                    // End of the full tutorial: unlocks everything and records the LearningHouse
                    // tutorial as done.
                    LhStatics.pReturningUser = true;
                    mToolbarInterface.SetInteractive(true);
                    EnableHatScroll();
                    mIdleMgr.StartIdles();
                    mBunny.ResetFidget();
                    mIntro = false;
                    LhStatics.pActivityIndex = -1;
					ProductData.AddTutorial("LearningHouse");
				}
                else
                {            
                    // Plain short intro for a returning user: clears the long-VO flag and unlocks.
                    mLongVOPlaying = false;
                    mToolbarInterface.SetInteractive(true);                
                    mIdleMgr.StartIdles();
                    mBunny.ResetFidget();
                }
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _MasteredVO))
            {
                mToolbarInterface.SetInteractive(true);
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _NotMasteredVO))
            {
                mLongVOPlaying = false;

                EnableHatScroll();

                mToolbarInterface.SetInteractive(true);
            
                mIdleMgr.StartIdles();

                mBunny.ResetFidget();

                mIntro = false;
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _WlcomeVO))
            {
                if(mMainMenu._Visible)         //this is so that we don't play this while loading another lesson
                {
                    PlayButtonTutorial();
                }                
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _TutButtonSelectVO))
            {
                mTutorialVOPlaying = false;
                mTutButton.SetDisabled(false);
            }
        }
  	}

    /// <summary>
    /// Locks the tutorial button while its VO plays; OnSnEvent frees it when that clip ends.
    /// </summary>
    public void PlayButtonTutorial()
    {
        mTutButton.SetDisabled(true);
        mTutorialVOPlaying = true;
        SnChannel.Play(_TutButtonSelectVO, "VO_Pool", true, gameObject);
    }
    
    /// <summary>
    /// Tears down the menu UI and loads the Neighborhood level, with the avatar starting at the
    /// learning-house exit marker.
    /// </summary>
    public void HandleExit()
    {
        HideHatScroll();
        HideCards();
        mIdleMgr.StopIdles();
        
        mToolbarInterface.SetVisibility(false);

        AvAvatar.pStartLocation = "PfMarker_LearningHouseExit";
        RsResourceManager.LoadLevel("Neighborhood");
    }

    /// <summary>
    /// Plays help clips in turn and wraps to the first: with three clips the order is 0, 1, 2, 0
    /// and so on.
    /// </summary>
    public void PlayHelp()
    {
        mIdleMgr.ResetIdles();
        SnChannel.Play(_HelpVOs[mHelpIdx], "VO_Pool", -10, false, gameObject);

        //get the next index
        mHelpIdx++;
        if (mHelpIdx >= _HelpVOs.Length)
        {
            mHelpIdx = 0;
        }
    }
    
    /// <summary>
    /// Linear search by asset name; a missing name logs an error and falls back to the first entry,
    /// so the list needs at least one clip.
    /// </summary>
    private AudioClip FindActVO(string strName)
    {
        int i = 0;
        while (i < _ActVoList.Length && _ActVoList[i].name != strName)
        {
            i++;
        }
        if (i >= _ActVoList.Length)
        {
            Debug.LogError("Error: Activity vo not found: " + strName);
            return _ActVoList[0];
        }
        return _ActVoList[i];
    }
    
    private Texture FindActTexture(string strName)
    {
        int i = 0;
        while (i < _ActIconList.Length && _ActIconList[i].name != strName)
        {
            i++;
        }
        if (i >= _ActIconList.Length)
        {
            Debug.LogError("Error: Activity texture not found: " + strName);

            return _ActIconList[0];
        }
        return _ActIconList[i];
    }

    /// <summary>
    /// Finds the name in the enabled icon list and returns the same index from the disabled list,
    /// so both arrays must be in the same order.
    /// </summary>
    private Texture FindActDisabledTexture(string strName)
    {
        int i = 0;
        while (i < _ActIconList.Length && _ActIconList[i].name != strName)
        {
            i++;
        }
        if (i >= _ActIconList.Length)
        {
            Debug.LogError("Error: Activity texture not found: " + strName);

            return _ActIconListDisabled[0];
        }
        return _ActIconListDisabled[i];
    }

    /// <summary>
    /// Thumbnails are matched by the same tfIcon name as the hat icons.
    /// </summary>
    private Texture FindActThumbnailTexture(string strName)
    {
        int i = 0;
        while (i < _ActThumbnailList.Length && _ActThumbnailList[i].name != strName)
        {
            i++;
        }
        if (i >= _ActThumbnailList.Length)
        {
            Debug.LogError("Error: Activity texture not found: " + strName);

            return _ActThumbnailList[0];
        }
        return _ActThumbnailList[i];
    }

    /// <summary>
    /// Lesson card icons are found the same way, with the first entry as fallback.
    /// </summary>
    private Texture FindLessonTexture(string strName)
    {
        int i = 0;
        while (i < _LessonIconList.Length && _LessonIconList[i].name != strName)
        {
            i++;
        }
        if (i >= _LessonIconList.Length)
        {
            Debug.LogError("Error: Lesson texture not found: " + strName);

            return _LessonIconList[0];	            
        }
        return _LessonIconList[i];
    }
}
