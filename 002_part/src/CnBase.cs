/*
 * Runs a picture-reveal matching game over a grid of item slots, starting with an asynchronous
 * chain: saved reveal data, then the asset bundle, then the content manager, then the content
 * file, each step started by the previous one's callback. Content pairs are split into two items
 * each, shuffled and dealt to the item objects, after which voice clips drive the game through
 * OnSnEvent: intro, prompt, item voice, comparison, feedback and hiding. Each match ends with
 * squares being revealed through RevealSquare. The ninth reveal plays a rhyme whose end closes the
 * round and shows the done or incomplete dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class CnBase : MonoBehaviour 
{
	public GameObject[]	_ItemList;
	public GameObject[]	_SlotList;
	
	protected CoIdleManager		mIdleMgr;
	/// <summary>
	/// Stays true until the first prompt finishes; PromptDone uses it to enable clicks and reveal
	/// the centre square only once.
	/// </summary>
	protected bool				mIntroPlaying = true;
	
	protected CnRevealImage		mRevealImage;
	protected AudioClip			mRhyme;
	
	public AudioClip	_LongIntroVO;			// 0
	public AudioClip	_ShortIntroVO;			// 1
	public AudioClip	_DirectionsVO;			// 2
	public AudioClip[]	_CorrectVOs;			// 3
	public AudioClip[]	_WrongVOs;				// 4
	public AudioClip[]	_IdleVOs;				// 5
	public AudioClip[]	_HelpVOs;				// 6
	public AudioClip	_WinVO;					// 7
	public AudioClip	_LeaveEarlyVO;			// 8			
	public AudioClip	_SndComplete;			// 9
	public AudioClip	_SndFlip;				// 10
	public AudioClip	_SndMatch;				// 11
	public AudioClip	_SndNoMatch;			// 12
	public AudioClip	_SndRollover;			// 13
	public AudioClip	_SndExitScreen;			// 14
	public AudioClip	_SndTileRemove;			// 15
	public AudioClip 	_BackgroundMusic;		// 16
	
	protected 	int				mRevealedSquares;
	
	/// <summary>
	/// IDs of items currently face up, in reveal order; CompareItems and HideItems read entries 0
	/// and 1.
	/// </summary>
	protected 	List<int>		mOpenSquares;
	protected	AudioClip		mCurrentItemVO;
	/// <summary>
	/// Result of the latest comparison, read later by OnItemHide to decide whether hidden items
	/// leave the screen.
	/// </summary>
	protected	bool			mFoundMatch;
	
	protected	CmInterface		mCM;
	protected	CmMCOneToOne	mContent;
	protected	List<CmPairItem> tempList;
    protected	AssetBundle		mAssets;
	protected	List<string>	mPromptVoNames;
	protected	AudioClip[]		mPromptVo;

    protected UiXsAppButtons	mToolbarInterface;
	protected UiAnim2D	mSpeakerButton;
	
	protected UiXsDoneDB   		mDoneDB;
	protected UiXsIncompleteDB 	mIncompleteDB;
	
	//for randomizing
	protected System.Random rand;

	/// <summary>
	/// True from SetUpItems until the intro voice ends; while set, Update lets a key press or touch
	/// cut the intro short.
	/// </summary>
	protected bool			mIntro;
	protected RevealData	mRD;
	
	// Use this for initialization

	public virtual void Awake()
	{
		mRevealedSquares = 0;
		mIntroPlaying = true;
	    // Without a lesson menu selection, the default content settings are written before Start
	    // reads CmLessonData.
	    if (! CmLessonData.pSetByLessonMenu)
	    {
	        // these are so we get the Ducky one-to-one content.  If nothing is set this is the default position.
	        CmLessonData.pContentFile = "DuckyContent.xml";
	        CmLessonData.pContentTableName = "DuckyContentLowItoQ";
	        CmLessonData.pAssetBundleName = "ContentLetters.unity3d";
	        CmLessonData.pMinQuestionsPerRound = 4;
	    }
	}
	
	public virtual void Start () 
	{
		mIdleMgr = (CoIdleManager)GetComponent("CoIdleManager");
		mDoneDB = (UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");	
		mIncompleteDB = (UiXsIncompleteDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB");
		// Setup the reveal image
		mRevealImage = (CnRevealImage) GameObject.Find("PfRevealPictureBG").GetComponent("CnRevealImage");
		mToolbarInterface = (UiXsAppButtons) GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
		mSpeakerButton = (UiAnim2D)mToolbarInterface.FindItem("XsBtnSpeaker");
		mToolbarInterface.SetVisibility(false);
		SnIChannel channel = SnChannel.Play(_BackgroundMusic,"Music_Pool",true);
		
		channel.pAudioSource.loop = true;
		// Slot 4 gets no item, so SetUpItems skips it, and PromptDone opens that square through
		// RevealSquare(4).
		_ItemList[4] = null;
		
		mOpenSquares = new List<int>();
		mFoundMatch = false;
		
		// First link of the load chain; RevealIndexDataReady continues it.
		WsWebService.GetRevealData(new WsServiceEventHandler(RevealIndexDataReady),null);
	}


	public void RevealIndexDataReady (WsServiceType inType, WsServiceEvent inEvent, float inProgress, System.Object inObject, System.Object inUserData)
	{
		if (inEvent == WsServiceEvent.COMPLETE) 
		{
			mRD = (RevealData) inObject;
			// Missing reveal data falls back to a fresh record with image index 0.
			if (mRD == null)
				{
					mRD = new RevealData();
					mRD.Index = 0;
				}
			CnRevealImage ri = (CnRevealImage) mRevealImage.GetComponent("CnRevealImage");
			ri.SetRevealImage(mRD.Index);
			
			string resourceURL = "RS_CONTENT/Assets/" + CmLessonData.pAssetBundleName;
			RsResourceManager.Load(resourceURL,new RsResourceEventHandler(AssetBundleReady));
		}
	}

    public void AssetBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, System.Object inFile)
    {
        if (inEvent == RsResourceLoadEvent.COMPLETE)
        {
            mAssets = (AssetBundle)inFile;

			mCM = new CmInterface();
			// The string names this component's ContentManagerReady method, so renaming that
			// method must be mirrored here.
			mCM.InitCM(gameObject,"ContentManagerReady");
        }
    }

	public void ContentManagerReady()
	{
			mCM.BeginRound();
			// The string names ContentFileReady, the next link of the chain.
			mCM.LoadContentFile("ContentFileReady");
	}

    public void ContentFileReady()
    {
       string[] imageSizes = new string[] { "85x85" };
       string[] actors = new string[] { "Host" };
        mContent = mCM.GetContent<CmMCOneToOne>(4, true, "MCContentOneToOne", actors, imageSizes, null);

		// The prompt clips come from the first pair only; PlayQuestion plays them as one queue.
		mPromptVoNames = mContent.pPairList[0].pPrompt.pAudio["Host"];
		
		mPromptVo = new AudioClip[mPromptVoNames.Count];
		for (int x = 0; x < mPromptVoNames.Count; x++)
		{
    		mPromptVo[x] = ((AudioClip)mAssets.Load(mPromptVoNames[x]));
		}
        tempList = new List<CmPairItem>();

        // Each pair adds its match item and its answer item, so N pairs give 2N entries to deal.
        for (int i = 0; i < mContent.pPairList.Length; i++)
        {
            CmPairItem pairMatch = mContent.pPairList[i].pMatchContent;
            CmPairItem pairAnswer = mContent.pPairList[i].pAnswer;
            tempList.Add(pairMatch);
            tempList.Add(pairAnswer);
        }
        // RandomCompare answers each comparison by coin flip, so the sort leaves the items in a
        // random order.
        tempList.Sort(RandomCompare);
        SetUpItems();
    }

    public virtual void SetUpItems()
    {
        // Counts dealt entries separately from i, because null slots take no entry; with nine
        // slots and slot 4 empty, x runs 0 to 7 and needs eight entries.
        int x = 0;

        for (int i = 0; i < _ItemList.Length; i++)
        {
            if (_ItemList[i] == null)
            {
                continue;
            }
            CnBaseItemBehavior itemCS = (CnBaseItemBehavior)_ItemList[i].GetComponent("CnBaseItemBehavior");
            if (itemCS == null)
            {
                UtDebug.Log("can't find the item script! item index " + i);
            }
            itemCS._ID = i;
            Texture tempTexture = ((Texture)mAssets.Load((tempList[x].pImage)["85x85"]));
            AudioClip tempVO = ((AudioClip)mAssets.Load(((tempList[x].pVo)["Host"])[0]));
            itemCS.AddContent(tempList[x], tempTexture, tempVO);
            itemCS.AddSFX(_SndRollover, _SndFlip, _SndExitScreen);
            x++;
        }
        mIntro = true;
		// When this clip ends or is stopped, OnSnEvent clears mIntro and plays the prompt.
		SnChannel.Play(_ShortIntroVO, "VO_Pool", true, gameObject);        
    }
    private void OnSnEvent(SnEvent sndEvent)
    {
        // Branches are tested in order and the first clip that matches wins, so each clip triggers
        // only one step.
        if (sndEvent.mType == SnEventType.STOP || sndEvent.mType == SnEventType.END)
        {
            if (SnUtility.SafeClipCompare(sndEvent.mClip, _LongIntroVO))
            {
                mIntro = false;
                PlayQuestion();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, _ShortIntroVO))
            {
                mIntro = false;
                PlayQuestion();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentItemVO))
            {
                // An item's voice has finished, so the open items can be compared.
                CompareItems();
            }
            else if (IsInVoList(_CorrectVOs, sndEvent.mClip))
            {
                // Feedback for a correct or wrong pair has finished, so both open items turn back.
                HideItems();
                mIdleMgr.ResetIdles();
            }
            else if (IsInVoList(_WrongVOs, sndEvent.mClip))
            {
                HideItems();
                mIdleMgr.ResetIdles();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mRhyme))
            {
                mIdleMgr.StopIdles();
				// The rhyme is played only after the ninth square, so its end finishes the round
				// and EndRound picks which dialog appears.
				if (mCM.EndRound(true))
			    	{
						mDoneDB.Show(true);
               		}
		            else
        	   		{
						mIncompleteDB.Show(true);
             		}
            }
            else if (IsInVoList(mPromptVo, sndEvent.mClip))
            {
                PromptDone();
            }
            else if (SnUtility.SafeClipCompare(sndEvent.mClip, mPromptVo[mPromptVo.Length - 1]))
            {
                PromptDone();
            }
        }
        else if (sndEvent.mType == SnEventType.END_QUEUE)
        {
            if (SnUtility.SafeClipCompare(sndEvent.mClip, mPromptVo[mPromptVo.Length - 1]))
            {
                PromptDone();
            }
        }


    }

    private void PromptDone()
    {


        // Only the first completed prompt starts play; later prompts only reset the speaker
        // button.
        if (mIntroPlaying)
        {
            mIntroPlaying = false;
            CnBaseItemBehavior.pAllowClicks = true;
            RevealSquare(4);
            mIdleMgr.StartIdles();
        }
        mSpeakerButton.Stop();
        mSpeakerButton.SetInteractive(true);
    }

    private bool IsInVoList(AudioClip[] list, AudioClip item)
    {
        // Stops at the first clip that SafeClipCompare matches; an empty array gives false.
        for (int x = 0; x < list.Length; x++)
        {
            if (SnUtility.SafeClipCompare(list[x], item))
            {
                return true;
            }
        }
        return false;
    }




	void Update ()
	{
         if (Input.GetKeyDown(KeyCode.Space) || Input.touchCount > 0)
        {
            if (mIntro)
            {
                // Stopping the pool raises a STOP event for the intro clip, which OnSnEvent treats
                // as if the intro had finished.
                SnChannel.StopPool("VO_Pool");
            }
        }

	}

    public void ProcessClicked(UiItem item)
    {
        string name = item.GetName();
        if (name == "XsBtnHelp")
        {
            UtDebug.Log("HelpBtn");
            mIdleMgr.ResetIdles();
            // The integer overload of Random.Range excludes its upper bound, so every help clip
            // can be chosen.
            int rand = UnityEngine.Random.Range(0, _HelpVOs.Length);
            AudioClip vo = _HelpVOs[rand];
            SnChannel.Play(vo, "VO_Pool", -10, false, gameObject);

        }
        else if (name == "XsBtnBack")
        {
            mIdleMgr.StopIdles();
            mToolbarInterface.SetVisibility(false);
            RsResourceManager.LoadLevel("LearningHouse");
        }
        else if (name == "SkipBtn")
        {
            mIdleMgr.StopIdles();
            mToolbarInterface.SetVisibility(false);
        }
        else if (name == "BtnDoneDB" || name == "BtnIncompleteDB")
        {
            mIdleMgr.StopIdles();
            mToolbarInterface.SetVisibility(false);
            // In random mode control goes back to the game manager instead of loading the house
            // scene.
            if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
            {
                LhGameManager.SignalMiniGameOver(true);
            }
            else
            {
                RsResourceManager.LoadLevel("LearningHouse");
            }
        }
        else if (name == "XsBtnSpeaker")
        {
            PlayQuestion();
        }
    }

    protected virtual void PlayQuestion()
    {
        // The speaker button shows as playing and stays locked until PromptDone unlocks it when
        // the prompt ends.
        SnIChannel channel = SnChannel.Play(mPromptVo, "VO_Pool", 5, false, gameObject);
        
        if (channel != null)
        {
            mSpeakerButton.Play(0, 999999, 2.0f);
            mSpeakerButton.SetInteractive(false);
        }
        
    }

	public void OnItemReveal(int itemID)
	{
		mIdleMgr.ResetIdles();
		// The ID is recorded before the voice plays, so CompareItems sees it once this clip ends.
		mOpenSquares.Add(itemID);
		CnBaseItemBehavior itemCS = (CnBaseItemBehavior)_ItemList[itemID].GetComponent("CnBaseItemBehavior");
		mCurrentItemVO = itemCS.GetVO();
		SnChannel.Play(mCurrentItemVO, "VO_Pool",10,true,gameObject);
	}


	public void CompareItems()
	{
		// Acts only once MAX_OPEN items are face up; the first item's voice ending does nothing
		// here.
		if (mOpenSquares.Count == CnBaseItemBehavior.MAX_OPEN)
		{
			CnBaseItemBehavior itemCS1 = (CnBaseItemBehavior)_ItemList[mOpenSquares[0]].GetComponent("CnBaseItemBehavior");
			CnBaseItemBehavior itemCS2 = (CnBaseItemBehavior)_ItemList[mOpenSquares[1]].GetComponent("CnBaseItemBehavior");
			// Items from the same pair share a pair ID, so equal IDs mean a match.
			if (itemCS1.getPairID() == itemCS2.getPairID())
			{
				mFoundMatch = true;
				int rand = Random.Range(0,_CorrectVOs.Length);
				SnChannel.Play(_CorrectVOs[rand],"VO_Pool",8,true,gameObject);
			}
			else
			{
				mFoundMatch = false;
				int rand = Random.Range(0,_WrongVOs.Length);
				SnChannel.Play(_WrongVOs[rand],"VO_Pool",8,true,gameObject);
			}
		}
	}


	void HideItems()
	{
		CnBaseItemBehavior itemCS1 = (CnBaseItemBehavior)_ItemList[mOpenSquares[0]].GetComponent("CnBaseItemBehavior");
		CnBaseItemBehavior itemCS2 = (CnBaseItemBehavior)_ItemList[mOpenSquares[1]].GetComponent("CnBaseItemBehavior");
	
		itemCS1.HideItem();
		itemCS2.HideItem();
	}


	public void OnItemHide(int itemID)
	{
		// Once both items are hidden the open list is empty again for the next pair.
		mOpenSquares.Remove(itemID);

		// Both hidden items see the same flag, so a matched pair leaves the screen together.
		if (mFoundMatch)
		{
			CnBaseItemBehavior itemCS = (CnBaseItemBehavior)_ItemList[itemID].GetComponent("CnBaseItemBehavior");
			itemCS.ExitScreen();
		}
	}

	

		
	public void RevealSquare(int squareID)
	{
		_SlotList[squareID].animation.Play();
		
		SnChannel.Play(_SndTileRemove,"SFX_Pool",true,gameObject);
		
		// Counts every call, including the centre square opened by PromptDone, so the ninth call
		// ends the game.
		mRevealedSquares++;
		
		if (mRevealedSquares == 9) 
		{		
			mIdleMgr.StopIdles();
			mToolbarInterface.Disable();
			
			// Success is reported with the first pair's match item key.
			mCM.SetResultSuccess(mContent.pPairList[0].pMatchContent.pRK);			
						
			mRhyme = mRevealImage.GetRhyme();			
			SnChannel.Play(mRhyme,"VO_Pool", 15, true, gameObject);
			
			CnRevealImage ri = (CnRevealImage) mRevealImage.GetComponent("CnRevealImage");
			// Saves the index of the next picture, so the next session starts with a different
			// reveal image.
			mRD.Index = ri.GetNextIndex();
			WsWebService.SetRevealData(mRD, null, null);
		}
	}
	//custom sort
	public int RandomCompare(System.Object p, System.Object q)
	{
    	// The random source is created on first use and then shared by all later comparisons.
    	if (rand == null)
        	rand = new System.Random();
    	/*
    	 * If the return value is zero, then the two items are considered equal, and relative position does not matter.  
    	 * If the return value is greater than zero, then p is considered greater than q. 
    	 * If the return value is less than zero, then p is considered less than q. For example, 
    	 * for a list of numbers you can sort in ascending or descending order by returning the result of subtracting q from p or p from q, respectively.
    	 * 
    	 * We sometimes want things to be equal, but not consitenctly. 
    	 */
    	if (p == q)
    	    return 0;
    	// Next(0, 2) returns 0 or 1, which is mapped to -1 or +1, so two different items never
    	// compare as equal.
    	int castResult = rand.Next(0, 2);
    	if (castResult == 0)
        	castResult = -1;
    	else
        	castResult = 1;
    	return castResult;
	}	
}
