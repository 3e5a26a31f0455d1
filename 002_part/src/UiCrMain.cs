/*
 * Runs a two-round drag-and-drop sorting mini-game: four floating cloud buttons each carry an
 * answer image, and the player drops each cloud onto one of two baskets, each of which shows a
 * prompt image. Setup is a chain of callbacks: Start loads the asset bundle, AssetBundleReady
 * creates the content manager, ContentManagerReady begins the round, and ContentFileReady builds
 * the scene through ReadItemContent. After that, OnSnEvent drives the voice-over sequence from
 * sound end events, while Update animates the balloons and clouds and handles the dragged item.
 * Four answers end a round: the balloons slide away, NextRound loads new content, and the second
 * round's end shows the done or incomplete dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UiCrMain : UiInterface 
{
	
	//------------------------------------------------------------------------
	// CONSTANTS
	//------------------------------------------------------------------------
	private const int IDLE_TIME = 15000;
	
	//------------------------------------------------------------------------
	// MEMBERS
	//------------------------------------------------------------------------
	
	protected UiXsDoneDB		mDoneDB;
	protected UiXsIncompleteDB	mIncompleteDB;
	private UiXsAppButtons 		mToolbarInterface;
	
	private UiAnim2D mSpeakerButton;
	
	private UiButton mClickShield;

	/// <summary>
	/// Index 2 is the resting basket texture; the highlight timer toggles between 1 and 2, a
	/// correct drop sets 0 and a wrong drop sets 3.
	/// </summary>
	public Texture[] _BasketTextures;
	
	private UtTimer mIdleTimer;
	private UtTimer mHighlightTimer;
	
	/// <summary>
	/// Per-cloud bobbing phases; mAng and mAng2 drive the first and second basket pairs.
	/// </summary>
	private double[] mCloudAng = new double[4];
	private double mAng;
	private double mAng2;
	
	private double[] mBgBaloonAng = new double[5];
	private float[] mBgBaloonItemsPosY;

	protected CmMCManyToMany mContent;
	protected AssetBundle mAssets;
	protected List<string> mPromptVoNames;
	protected AudioClip[] mPromptVo;
	/// <summary>
	/// Cloud background items; each one holds its "BtnCrCloudN" button as child 0, and that button
	/// holds the answer image as its own child 0.
	/// </summary>
	private UiItem[] mCloudItems;
	/// <summary>
	/// Anchor positions of the cloud backgrounds as laid out, saved so that ReadItemContent can put
	/// the clouds back after a slide has moved them sideways.
	/// </summary>
	private Vector2[] mCloudItemCoords;
	/// <summary>
	/// Interleaved array: even indices are display balloons and odd indices are baskets, so [1] is
	/// BtnCrBasket1 and [3] is BtnCrBasket2.
	/// </summary>
	private UiItem[] mBaloonItems;
	private UiItem[] mBgBaloonItems;
	/// <summary>
	/// Resting y values for a balloon and its basket, which sit 230 apart. The bobbing branch uses
	/// these starting values until the first slide finishes and overwrites them.
	/// </summary>
	private float[] mBaloonsInitPosY = new float[2] {-720f, -490f};
	
	private CmInterface mCM;
	
	private bool mPlayingIntro;
	private bool mPlayingAnswer;
	private string mCurrentOverItemName;
	
	public AudioClip _LongIntroVO;
	public AudioClip _ShortIntroVO;
	public AudioClip _WinVO;
	public AudioClip _BackgroundMusic;
	
	/// <summary>
	/// At least two clips are needed, because OnSnEvent compares against [0] and [1].
	/// </summary>
	public AudioClip[] _LoseVOs;

	private bool mPlayInstructions;
	/// <summary>
	/// Tracks which of the four prompt clips is playing, so that an end event continues the prompt
	/// chain only from the expected step.
	/// </summary>
	private int mPromptId;
	
	private UiItem mHighlightItem;
	private bool mNextRound;
	
	private int mBaloonsSpeed;
	private bool mAnimateBaloons;
	
	/// <summary>
	/// Stops the mouse-up check from running on the same frame that the pickup happened.
	/// </summary>
	private bool mPickedUpItemThisFrame;
	private UiItem mDragItem;
	private int mCorrectAnswers;
	private int mAnsweredQuestions;
	private int mCurrentRoundNum;
	private int mMinNumQuestionsPerRound;
	/// <summary>
	/// When set, Update eases the dragged item back to mItemInitPos instead of letting it follow
	/// the mouse.
	/// </summary>
	private bool mDropBack;
	private Vector2 mItemInitPos;
	
	public AudioClip _IdleVO;
	public AudioClip[] _HelpVOs;
	public AudioClip[] _DirectionsVOs;
	
	public AudioClip _PickupSFX;
	public AudioClip _SelectedSFX;
	public AudioClip _CorrectSFX;
	public AudioClip _WrongSFX;
	public AudioClip _WinSFX;
	
	/// <summary>
	/// Two clips per basket: [0] and [1] belong to basket 1, [2] and [3] to basket 2.
	/// </summary>
	private AudioClip[] mCurrentPromptVOs;
	/// <summary>
	/// Maps each answer's voice file name, which is also the answer item's name, to its group
	/// index; group 0 belongs to basket 1.
	/// </summary>
	private Dictionary<string, int> mAnswers;
	private Dictionary<string, CmRK> mAnswerRKs;
	private bool mIsGameOver;
	
	//------------------------------------------------------------------------
	// MEMBER FUNCTIONS
	//------------------------------------------------------------------------
	
	public UiCrMain(){} // Empty constructor


	/// <summary>
	/// Each cloud button is moved under its cloud background at offset (5,5) and both are hidden.
	/// The balloon loop steps by 2, so with ctr at 1 and then 2 it fills [0],[1] and then [2],[3].
	/// </summary>
	public override void Initialize()
	{
		UtDebug.Log("Initialize");
		base.Initialize();
		
		SetVisibility(false);
		mCurrentRoundNum = 0;
		
		mSpeakerButton = (UiAnim2D)FindItem("BtnCrSpeaker");
		
		mCloudItemCoords = new Vector2[4];
		
		mCloudItems = new UiItem[4];
		UiItem child;
		for (int i = 0; i < mCloudItems.Length; i++)
		{
			mCloudItems[i] = FindItem("CrCloudBkg"+(i+1));
			child = FindItem("BtnCrCloud"+(i+1));
			RemoveItem(child);
			mCloudItems[i].AddChildItem(child);
			child.SetPosition(5,5);
			mCloudItemCoords[i] = mCloudItems[i].GetAnchorOffset();
			Debug.Log("mCloudItemCoords[i] "+mCloudItemCoords[i].x+" : "+mCloudItemCoords[i].y);
			
			mCloudItems[i].SetVisibility(false);
			child.SetVisibility(false);
		}
		
		mBaloonItems = new UiItem[4];
		int ctr = 0;
		for (int j = 0; j < mBaloonItems.Length; j+=2)
		{
			ctr++;
			mBaloonItems[j] = FindItem("CrDisplayBaloon"+ctr);
			mBaloonItems[j+1] = FindItem("BtnCrBasket"+ctr);
		}
		
		mBgBaloonItemsPosY = new float[5];
		
		mBgBaloonItems = new UiItem[5];
		for (int i = 0; i < mBgBaloonItems.Length; i++)
		{
			mBgBaloonItems[i] = FindItem("CrBaloon"+(i+1));
			mBgBaloonItemsPosY[i] = mBgBaloonItems[i].GetAnchorOffset().y;
		}
		
		// The idle timer goes off after IDLE_TIME without a reset, and the highlight timer ticks
		// every 250 to blink the basket.
		mIdleTimer = new UtTimer(IDLE_TIME); 
        mIdleTimer.Elapsed += new UtTimer.ElapsedEventHandler(IdleTimerHandler);
		
		mHighlightTimer = new UtTimer(250); 
        mHighlightTimer.Elapsed += new UtTimer.ElapsedEventHandler(HighlightTimerHandler);
	}
	
	/// <summary>
	/// Defaults apply only when the lesson menu has not already filled in CmLessonData.
	/// </summary>
	private void InitializeContent()
	{
		UtDebug.Log("InitializeContent");
		if (! CmLessonData.pSetByLessonMenu)
		{
			CmLessonData.pContentFile = "CratesContent.xml";
			CmLessonData.pContentTableName = "CratesContentShapes";
			CmLessonData.pMinQuestionsPerRound = 4;
			CmLessonData.pAssetBundleName = "ContentShapesColors.unity3d";
		}
	}

	public override void Start()
	{
		UtDebug.Log("Start");
		base.Start();
		
		mCorrectAnswers = 0;
		
		mDoneDB = (UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");
		mIncompleteDB = (UiXsIncompleteDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB");
		
		SnIChannel music = SnChannel.Play(_BackgroundMusic, "Music_Pool", true);
		music.pAudioSource.loop = true;
		
		// An 800x600 button covers the screen and catches clicks while the shield is inserted. It
		// starts active and stays so until the intro ends or is skipped.
		mClickShield = AddButton(new Rect(0, 0, 800, 600), 1);
		
		mToolbarInterface = (UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
		mToolbarInterface.SetInteractive(false);
		mToolbarInterface.SetVisibility(false);
		EnableClickShield();
		
		InitializeContent();
		string resource_url = "RS_CONTENT/Assets/" + CmLessonData.pAssetBundleName;
		
		// Load the asset bundle
        RsResourceManager.Load(resource_url, new RsResourceEventHandler(AssetBundleReady));

	}
	
	/// <summary>
	/// Events other than COMPLETE are ignored, so the content manager is created only once the
	/// bundle has fully loaded.
	/// </summary>
	public void  AssetBundleReady (string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
	{
		if (inEvent == RsResourceLoadEvent.COMPLETE)
		{
			mAssets = (AssetBundle)inFile;
			UtDebug.Log("Loaded assets bundle: " + mAssets.name);
			mCM = new CmInterface();
			mCM.InitCM(gameObject,"ContentManagerReady");
		}
	}
	
	public void ContentManagerReady()
	{
		mMinNumQuestionsPerRound = mCM.GetMinQuestionsPerRound();
		UtDebug.Log("mMinNumQuestionsPerRound: "+mMinNumQuestionsPerRound);

		// BeginRound is called only here, once; later rounds reload content through
		// LoadItemContent without starting a new round.
		mCM.BeginRound();
		LoadItemContent();
	}
	
	private void LoadItemContent()
	{
		UtDebug.Log("LoadItemContent");		
		mCM.LoadContentFile("ContentFileReady");
	}
	
	public void ContentFileReady()
	{
		ReadItemContent();

	}

    /// <summary>
    /// The index maths assumes two groups with two answers each, filling slots 0 to 3. Every answer
    /// voice name must be unique within a round, because Dictionary.Add throws on a repeated key;
    /// both maps are rebuilt each round.
    /// </summary>
    private void ReadItemContent()
    {
    	string[] img_sizes = {"85x85"};
		string[] audio_actors = {"Host"};
		
		Dictionary<string, object> selection_args = new Dictionary<string, object>() {
			{"NumCorrect", 2},
			{"NumDistract", 0},
			{"UseDisplay", true},
			{"AllowDups", true}
		};
		
		mContent = mCM.GetContent<CmMCManyToMany>(2, true, "MCContentMany", audio_actors, img_sizes, selection_args);
		
		mAnswers = new Dictionary<string, int>();
		mAnswerRKs = new Dictionary<string, CmRK>();
		
		mAnsweredQuestions = 0;
		mCurrentPromptVOs = new AudioClip[4];
		string file_name;
		for (int i = 0; i < mContent.pGroupList.Length; i++)
		{
			file_name = mContent.pGroupList[i].pPrompt.pAudio[audio_actors[0]][0];
			mCurrentPromptVOs[i*2] = (AudioClip)mAssets.Load(file_name);
			
			file_name = mContent.pGroupList[i].pPrompt.pAudio[audio_actors[0]][1];
			mCurrentPromptVOs[i*2+1] = (AudioClip)mAssets.Load(file_name);
			
			UiItem child = new UiItem(this, (Texture)mAssets.Load(mContent.pGroupList[i].pDisplayArea.pImage[img_sizes[0]]), 25, 80, 20); 
			mBaloonItems[i*2+1].AddChildItem(child); 
			child.SetInteractive(false);
		}
		
		UiItem[] char_items = new UiItem[4];
		for (int i = 0; i < mContent.pGroupList.Length; i++)
		{
			CmQuestionItem group = mContent.pGroupList[i];
			for (int j = 0; j < group.pAnswerList.Count; j++)
			{
				CmAnswerItem answer = group.pAnswerList[j];
				UiItem item = new UiItem(this, (Texture)mAssets.Load(answer.pImage[img_sizes[0]]), 35, 20, 20);
				RemoveItem(item);
			    file_name = mContent.pGroupList[i].pAnswerList[j].pVo[audio_actors[0]][0];
				item.SetName(file_name);
				mAnswers.Add(file_name, i);
				mAnswerRKs.Add(file_name, answer.pRK);
				char_items[i*2+j] = item;
				item.SetInteractive(false);
				
				// Resets the cloud to its saved layout position and makes its button visible
				// again, since a button dropped on a basket in the previous round was hidden.
				mCloudItems[i*2+j].SetPosition(mCloudItemCoords[i*2+j].x, mCloudItemCoords[i*2+j].y);
				mCloudItems[i*2+j].SetVisibility(true);
				mCloudItems[i*2+j].FindChildItemAt(0).SetVisibility(true);
			}
		}
		
		// Shuffles the answers so that cloud order does not reveal which basket an answer belongs
		// to.
		char_items = RandomizeCloudItemsOrder(char_items);
		
		for (int j = 0; j < mCloudItems.Length; j++)
		{
			mCloudItems[j].FindChildItemAt(0).AddChildItem(char_items[j]);
		}
        
        // A positive speed slides the balloons down into view; Update stops them once balloon 0
        // reaches y -400.
        moveBaloons(true);
        
        SetVisibility(true);
		
		mToolbarInterface.SetVisibility(true);
		mToolbarInterface.SetInteractive(true);
		
		RsResourceManager.DestroyLoadScreen();
		SnChannel.Play(_LongIntroVO, "VO_Pool", 0, true, this.gameObject);
		mPlayingIntro = true;
    }
    
    /// <summary>
    /// Draws without replacement: each pass picks a random remaining index (the upper bound of
    /// Random.Range is exclusive for ints) and removes it. Four items give a uniform random order
    /// in a new array.
    /// </summary>
    private UiItem[] RandomizeCloudItemsOrder(UiItem[] srcItems)
    {
    	List<UiItem> tempList = new List<UiItem>(); 
    	for (int i = 0; i < srcItems.Length; i++)
		{
			tempList.Add(srcItems[i]);
		}
		
		UiItem[] destItems = new UiItem[srcItems.Length];
		int randNum;
		for (int i = 0; i < destItems.Length; i++)
		{
			randNum = UnityEngine.Random.Range(0, tempList.Count);
			destItems[i] = tempList[randNum];
			tempList.RemoveAt(randNum);
		}
		return destItems;
    }

	/// <summary>
	/// STOP and PAUSE are handled like END, so interrupting a clip still advances the sequence. The
	/// branch order matters: after the directions, prompt 0 leads to 1, then, during instructions,
	/// to basket 2's highlight and prompts 2 and 3. Outside instructions, the end of prompt 1 or 3
	/// just stops the highlight.
	/// </summary>
	public void  OnSnEvent (SnEvent sndEvent)
    {
        if (sndEvent.mType == SnEventType.END || sndEvent.mType == SnEventType.STOP || sndEvent.mType == SnEventType.PAUSE)
        {
        	UtDebug.Log("soundend: "+sndEvent.mClip.name);
        	UtDebug.Log("mPlayInstructions: "+mPlayInstructions+"; mPromptId: "+mPromptId);
        	if (SnUtility.SafeClipCompare(sndEvent.mClip ,_LongIntroVO)) 
			{
				PlayRoundInstructions();
				mIdleTimer.Start();
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,_SelectedSFX))
			{
				// The hover sound has finished, so the code now acts on the last item hovered: a
				// basket replays its prompt pair, and a cloud speaks its answer unless a drag is
				// under way.
				if (mCurrentOverItemName != null)
				{
					UiItem char_item;
					switch (mCurrentOverItemName)
					{
						case "BtnCrBasket1":
							if (mPlayingAnswer)
							{
								mHighlightItem.SetTexture(_BasketTextures[2]);
							}
							if (mPlayInstructions)
							{
								StopSpeakerAnim();
							}
							SnChannel.Play(mCurrentPromptVOs[0], "VO_Pool", 5, true, this.gameObject);
							StartHighlight(mBaloonItems[1]);
							mPromptId = 0;
							break;
						case "BtnCrBasket2":
							if (mPlayingAnswer)
							{
								mHighlightItem.SetTexture(_BasketTextures[2]);
							}
							if (mPlayInstructions)
							{
								StopSpeakerAnim();
							}
							SnChannel.Play(mCurrentPromptVOs[2], "VO_Pool", 5, true, this.gameObject);
							StartHighlight(mBaloonItems[3]);
							mPromptId = 2;
							break;
						case "BtnCrCloud1":
						case "BtnCrCloud2":
						case "BtnCrCloud3":
						case "BtnCrCloud4":
							if (mPlayingAnswer)
							{
								mHighlightItem.SetTexture(_BasketTextures[2]);
							}
							StopHighlight();
							if (mDragItem == null)
							{
								if (mPlayInstructions)
								{
									StopSpeakerAnim();
								}
							 	char_item = FindItem(mCurrentOverItemName).FindChildItemAt(0);
								// The answer item's name is its voice file name, so it loads
								// straight from the bundle.
								SnChannel.Play((AudioClip)mAssets.Load(char_item.GetName()), "VO_Pool", 5, true, this.gameObject);
							}
							break;
					}
				}
				mCurrentOverItemName = null;
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,_CorrectSFX)||SnUtility.SafeClipCompare(sndEvent.mClip ,_WrongSFX))
			{
				mHighlightItem.SetTexture(_BasketTextures[2]);
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,_WinVO)||SnUtility.SafeClipCompare(sndEvent.mClip ,_LoseVOs[0])||SnUtility.SafeClipCompare(sndEvent.mClip ,_LoseVOs[1]))
			{
				mPlayingAnswer = false;
				// After the fourth answer's feedback, negative speed slides the balloons away;
				// Update calls NextRound when they stop.
				if (mAnsweredQuestions == 4)
				{
					UtDebug.Log("next round");
					moveBaloons(false);
					mAnsweredQuestions = 0;
					mNextRound = true;
				}
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,_DirectionsVOs[0]))
			{
				SnChannel.Play(_DirectionsVOs[1], "VO_Pool", 5, true, this.gameObject);
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,_DirectionsVOs[1]))
			{
				if (mPlayingIntro)
				{
					UtDebug.Log("intro VO ended");
					StopSpeakerAnim();
			        DisableClickShield();
			        mPlayingIntro = false;
					// StopSpeakerAnim clears mPlayInstructions, so it is set again here to let the
					// prompt chain cover both baskets.
					mPlayInstructions = true;
				}
				SnChannel.Play(mCurrentPromptVOs[0], "VO_Pool", 5, true, this.gameObject);
				StartHighlight(mBaloonItems[1]);
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,mCurrentPromptVOs[0])&&mPromptId == 0)
			{
				SnChannel.Play(mCurrentPromptVOs[1], "VO_Pool", 5, true, this.gameObject);
				mPromptId = 1;
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,mCurrentPromptVOs[2])&&mPromptId == 2)
			{
				SnChannel.Play(mCurrentPromptVOs[3], "VO_Pool", 5, true, this.gameObject);
				mPromptId = 3;
			}else if (mPlayInstructions && SnUtility.SafeClipCompare(sndEvent.mClip ,mCurrentPromptVOs[1])&&mPromptId == 1)
			{
				StartHighlight(mBaloonItems[3]);
				SnChannel.Play(mCurrentPromptVOs[2], "VO_Pool", 5, true, this.gameObject);
				mPromptId = 2;
			}else if (mPlayInstructions && SnUtility.SafeClipCompare(sndEvent.mClip ,mCurrentPromptVOs[3])&&mPromptId == 3)
			{
				StopSpeakerAnim();
			}else if (SnUtility.SafeClipCompare(sndEvent.mClip ,mCurrentPromptVOs[1])||SnUtility.SafeClipCompare(sndEvent.mClip ,mCurrentPromptVOs[3]))
			{
				StopHighlight();
			}else if(SnUtility.SafeClipCompare(sndEvent.mClip ,_IdleVO))
			{
				ResetIdleTimer();
			}
        }
    }
	
	public override void ProcessHoverEnter(UiItem item)
	{
		base.ProcessHoverEnter(item);
		
		string itemName = item.GetName();
		
		switch (itemName)
		{
			case "BtnCrBasket1":
			case "BtnCrBasket2":
			case "BtnCrCloud1":
			case "BtnCrCloud2":
			case "BtnCrCloud3":
			case "BtnCrCloud4":
				mCurrentOverItemName = itemName;
				SnChannel.Play(_SelectedSFX, "SFX_Pool",0, true, this.gameObject);
				break;
		}
	}
	
	

	public override void ProcessMouseDown(UiItem item)
    {
    	string itemName = item.GetName();
		base.ProcessMouseDown(item);
		
		UtDebug.Log("item name: "+itemName);
		
		ResetIdleTimer();
	
		switch(itemName)
		{	
		    case "BtnCrCloud1":
		    case "BtnCrCloud2":
		    case "BtnCrCloud3":
		    case "BtnCrCloud4":
		   		if (mDragItem == null)
		   		{
		    		DragItem(item);
		    	}
		    	break;
		}

    }
	
    public override void ProcessClicked(UiItem item)
    {
    	string itemName = item.GetName();
    	
    	UtDebug.Log("item name: "+itemName);
    	
		base.ProcessClicked(item);
		
		// While the intro plays, any click only skips it.
		if (mPlayingIntro)
		{
			SkipIntro();
			return;
		}
		
		UtDebug.Log("item name: "+itemName);
		
		ResetIdleTimer();
		
		switch(itemName)
		{	
		    case "BtnCrCloud1":
		    case "BtnCrCloud2":
		    case "BtnCrCloud3":
		    case "BtnCrCloud4":
		   		if (mDragItem != null)
                {
                	dropItemBack();
                }
		    	break;
			case "BtnCrSpeaker":
				PlayRoundInstructions();
				break;
			case "XsBtnHelp":
				if (mPlayingAnswer == false)
				{
					int vo = UnityEngine.Random.Range(0, _HelpVOs.Length);
					if (mPlayInstructions)
					{
						StopSpeakerAnim();
					}
					SnChannel.Play(_HelpVOs[vo], "VO_Pool", 5, false, this.gameObject);
				}
				break;
			case "XsBtnBack":
			case "BtnDoneDB":
			case "BtnIncompleteDB":
			case "SkipBtn":
				UtDebug.Log("Got back or ok btn");
				mIdleTimer.Stop();
				SetInteractive(false);
				SetVisibility(false);
				mToolbarInterface.SetInteractive(false);
				mToolbarInterface.SetVisibility(false);
				mSpeakerButton.SetInteractive(false);
				// In RANDOM mode, Done and Incomplete report the result to the game manager and
				// Back leaves to LearningHouse. In other modes, all three leave to LearningHouse,
				// and SkipBtn only hides the game.
				if (itemName != "SkipBtn")
				{
					if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
					{
						if (itemName == "BtnDoneDB")
						{
							LhGameManager.SignalMiniGameOver(true);
						}
						else if (itemName == "BtnIncompleteDB")
						{
							LhGameManager.SignalMiniGameOver(false);
						}
						else
						{
							RsResourceManager.LoadLevel("LearningHouse");
						}
					}
					else
					{
						RsResourceManager.LoadLevel("LearningHouse");
					}
				}
			break;
      }
    }
    
    private void moveBaloons(bool down)
    {
    	mAnimateBaloons = true;
    	if (down)
    	{
    		mBaloonsSpeed = 5;
    	}else
    	{
    		mBaloonsSpeed = -5;
    	}
    }
    
    /// <summary>
    /// While sliding, each frame moves the balloons by mBaloonsSpeed in y and the clouds by 2.5
    /// times that in x. At speed 5 from y -720, balloon 0 needs 64 frames to reach -400. Once it
    /// stops, the new resting y values are saved and bobbing begins.
    /// </summary>
    public override void Update()
    {
        base.Update();
        
        if (mAnimateBaloons)
        {
	        for (int i = 0; i < 4; i++)
	        {
	        	Vector2 pos = mBaloonItems[i].GetAnchorOffset();
	        	Vector2 cloudpos = mCloudItems[i].GetAnchorOffset(); 
	        	mCloudItems[i].SetPosition(cloudpos.x+(mBaloonsSpeed*2.5f),cloudpos.y);
	        	if (i == 0)
	        	{
	        		if ((mBaloonsSpeed > 0 && pos.y >= -400 ) || (mBaloonsSpeed < 0 && pos.y <= -700 ))
	        		{
	        			mAnimateBaloons = false;
	        			mBaloonsInitPosY[0] = pos.y;
	        			mBaloonsInitPosY[1] = pos.y+230;
	        			DisableClickShield();
	        			if (mNextRound)
	        			{
	        				mNextRound = false;
	        				NextRound();
	        			}
	        			break;
	        		}
	        	}
	        	mBaloonItems[i].SetPosition(pos.x,pos.y+mBaloonsSpeed);
	        }
        }else
        {
        	// Math.Sin takes radians, so the modulo 360 only keeps the angle bounded, and the 90,
        	// i*33 and i*16 values are radian phase shifts. Each item bobs within plus or minus 10
        	// of its base.
        	mAng = (mAng+0.01)%360;
			
			float dy = 10*(float)Math.Sin(mAng);

			Vector2 pos = mBaloonItems[0].GetAnchorOffset();
        	mBaloonItems[0].SetPosition(pos.x, mBaloonsInitPosY[0]+dy);
        	pos = mBaloonItems[1].GetAnchorOffset();
			mBaloonItems[1].SetPosition(pos.x, mBaloonsInitPosY[1]+dy);

			mAng2 = (mAng2+0.007)%360;
		
			dy = 10*(float)Math.Sin(90+mAng2);
			pos = mBaloonItems[2].GetAnchorOffset();
        	mBaloonItems[2].SetPosition(pos.x, mBaloonsInitPosY[0]+dy);
        	pos = mBaloonItems[3].GetAnchorOffset();
			mBaloonItems[3].SetPosition(pos.x, mBaloonsInitPosY[1]+dy);

			for (int i = 0; i < 4; i++)
			{
				mCloudAng[i] = (mCloudAng[i]+0.008)%360;
				dy = 10*(float)Math.Sin(mCloudAng[i]+i*33);
				Vector2 cloudpos = mCloudItems[i].GetAnchorOffset();
				mCloudItems[i].SetPosition(cloudpos.x,80+dy);
			}
			
			for (int i = 0; i < 5; i++)
			{
				mBgBaloonAng[i] = (mBgBaloonAng[i]+0.002)%360;
				dy = 10*(float)Math.Sin(mBgBaloonAng[i]+i*16);
				Vector2 bgpos = mBgBaloonItems[i].GetAnchorOffset();
				mBgBaloonItems[i].SetPosition(bgpos.x,mBgBaloonItemsPosY[i]+dy);
			}
        }
		
		if (mDragItem != null)
		{	
			if (mDropBack)
			{
				// Each frame covers a tenth of the remaining distance, for example 100 then 90
				// then 81, and snaps an axis once it is within 2.
				Vector2 pos = mDragItem.GetAnchorOffset();
				float newx = pos.x + (mItemInitPos.x - pos.x)/10;
				float newy = pos.y + (mItemInitPos.y - pos.y)/10;
				
				int thres = 2;
				if (Math.Abs((mItemInitPos.x - pos.x)) < thres)
				{
					newx = mItemInitPos.x;
				}
				if (Math.Abs((mItemInitPos.y - pos.y)) < thres)
				{
					newy = mItemInitPos.y;
				}
				mDragItem.SetPosition(newx,newy);
				if ((int)newx == (int)mItemInitPos.x && (int)newy == (int)mItemInitPos.y)
				{
					RemoveItem(mDragItem);
					// Splitting on 'd' takes the trailing digit: "BtnCrCloud3" gives "3", so the
					// index is 2.
					string[] srcName = mDragItem.GetName().Split("d"[0]);
					int srcId = int.Parse(srcName[srcName.Length-1])-1;
					mCloudItems[srcId].AddChildItem(mDragItem);
					mDragItem.SetCenterReg(false);
					mDragItem.SetPosition(5,5);
					
					UiItem child = mDragItem.FindChildItemAt(0);
					Vector2 childPos = child.GetAnchorOffset();
					// Undoes the half-texture shift that DragItem applied to the child when it
					// switched on centre registration.
					child.SetPosition(childPos.x+mDragItem.GetTexture().width/2,childPos.y+mDragItem.GetTexture().height/2);
					
					mDragItem.SetInteractive(true);
					Screen.showCursor = true;
					mDragItem = null;
					mDropBack =false;
				}
			}else
			{
				// Unity's mouse y counts from the bottom, so it is flipped to match the UI's
				// top-down positions.
				mDragItem.SetToScreenPosition(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
				if (mPickedUpItemThisFrame)
				{
				    mPickedUpItemThisFrame = false; 
				}else if (Input.GetMouseButtonUp(0))
				{
					UtDebug.Log("GetMouseButtonUp");
					UiItem item = GetMouseOverItem();
					if (item == null)
					{
						dropItemBack();
					}else
					{
						string itemName = item.GetName();
						string answer = null;
						if (mDragItem != null)
						{
							string id = mDragItem.FindChildItemAt(0).GetName();
							// Group 0 answers belong to basket 1; any other group index maps to
							// basket 2.
							switch (mAnswers[id])
							{
								case 0:
									answer = "BtnCrBasket1";
									break;
								default:
									answer = "BtnCrBasket2";
									break;
							}
						}
						
						switch(itemName)
						{	
							case "BtnCrBasket1":
							case "BtnCrBasket2":
								if (answer == itemName)
								{
									UtDebug.Log("OK!");
									// CheckAnswer must run before DropDragItemAtBaloon, because it
									// reads mDragItem and the basket under the mouse before the
									// drag is cleared.
									CheckAnswer(true);
								}else
								{
									UtDebug.Log("WRONG!");
									CheckAnswer(false);
								}
								DropDragItemAtBaloon();
						    	break;
							default:
								dropItemBack();
								break;
						}
					}
		        }
			}
		}	
		
		if (mDragItem == null)
		{
			// Recomputed every frame: the speaker is clickable only when nothing is being dragged
			// and neither end dialog is visible.
			switch (mDoneDB._Visible || mIncompleteDB._Visible)
			{
			    case false:
			    	mSpeakerButton.SetInteractive(true);
			        break;
			    default:
			    	mSpeakerButton.SetInteractive(false);
			        break;
			}
		}else
		{
			mSpeakerButton.SetInteractive(false);
		}
		
		if (Input.GetKeyDown(KeyCode.Space) || Input.touchCount > 0)
		{
			if (mPlayingIntro)
			{
				SkipIntro();
			}
		} 
    }
    
    /// <summary>
    /// mPlayingAnswer blocks the pickup sound and help voice until OnSnEvent sees the win or lose
    /// voice end. The result is recorded against the answer's CmRK, and the basket under the mouse
    /// shows the result texture until the effect sound ends.
    /// </summary>
    private void CheckAnswer(bool bIsCorrect)
    {
    	mPlayingAnswer = true;
    	mAnsweredQuestions++;
    	if (bIsCorrect)
    	{
    		mCM.SetResultSuccess(mAnswerRKs[mDragItem.FindChildItemAt(0).GetName()]);
    		mCorrectAnswers++;
			SnChannel.Play(_CorrectSFX, "SFX_Pool", true , this.gameObject);
			SnChannel.Play(_WinVO, "VO_Pool", true , this.gameObject);
			StopHighlight();
			mHighlightItem = GetMouseOverItem();
			mHighlightItem.SetTexture(_BasketTextures[0]);
		}else
		{
			mCM.SetResultFailure(mAnswerRKs[mDragItem.FindChildItemAt(0).GetName()]);
			SnChannel.Play(_WrongSFX, "SFX_Pool", true , this.gameObject);
			int vo = UnityEngine.Random.Range(0, _LoseVOs.Length);
			SnChannel.Play(_LoseVOs[vo], "VO_Pool", true , this.gameObject);
			StopHighlight();
			mHighlightItem = GetMouseOverItem();
			mHighlightItem.SetTexture(_BasketTextures[3]);
		}
		// Blocks input after the fourth answer until the balloons have slid away and the next
		// round has loaded.
		if (mAnsweredQuestions == 4)
		{
			EnableClickShield();
		}
		
	}
    
    /// <summary>
    /// Cloud buttons that were dropped on a basket remain in this interface's items, so each button
    /// is cleared of its answer, removed, and put back under its cloud. Basket prompt images are
    /// cleared as well.
    /// </summary>
    private void clearScene()
    {
    	for (int i = 0; i < 4; i++)
    	{
    		UiItem child = FindItem("BtnCrCloud"+(i+1));
    		child.ClearChildItems();
    		RemoveItem(child);
    		mCloudItems[i].AddChildItem(child);
    	}

    	for (int i = 0; i < mBaloonItems.Length; i+=2)
    	{
    		mBaloonItems[i+1].ClearChildItems();
    	}
    }
    
    private void dropItemBack()
    {
    	mDropBack = true;
    }
    
    /// <summary>
    /// The return point is the cloud's anchor, plus the button's offset of 5, plus half the
    /// texture, because the item switches to centre registration. The child is shifted by the same
    /// half texture, and the item is re-added after all current items.
    /// </summary>
    private void DragItem(UiItem item)
    {
    	mDragItem = item;
		
		string[] srcName = item.GetName().Split("d"[0]);
		int srcId = int.Parse(srcName[srcName.Length-1])-1;
		mItemInitPos = mCloudItems[srcId].GetAnchorOffset();
		mItemInitPos.x += (5 + mDragItem.GetTexture().width/2);
		mItemInitPos.y += (5 + mDragItem.GetTexture().height/2);
    	
    	mDragItem.SetCenterReg(true);
		UiItem child = mDragItem.FindChildItemAt(0);
		Vector2 childPos = child.GetAnchorOffset();
		child.SetPosition(childPos.x-mDragItem.GetTexture().width/2,childPos.y-mDragItem.GetTexture().height/2);
    	
		mDragItem.SetInteractive(false);
		mCloudItems[srcId].RemoveChildItem(item);
		
		InsertItemAt(mDragItem, GetNumItems());
		
		Screen.showCursor = false;
		
		if (mPlayingAnswer == false)
		{
			SnChannel.Play(_PickupSFX, "SFX_Pool", true);
		}
		
		mPickedUpItemThisFrame = true;
    }
    
    /// <summary>
    /// The dropped button stays hidden and is not returned to its cloud; clearScene moves it back
    /// before the next round.
    /// </summary>
    private void DropDragItemAtBaloon()
    {
    	UiItem droppedItem = mDragItem;
    	mDragItem = null;
    	droppedItem.SetVisibility(false);
    	droppedItem.SetCenterReg(false);
    	droppedItem.SetPosition(5,5);
    	droppedItem.SetInteractive(true);
    	Screen.showCursor = true;
    }
    
    /// <summary>
    /// Restarts the full countdown; called on every press or click and when the idle voice ends.
    /// </summary>
    private void ResetIdleTimer()
    {
    	mIdleTimer.Stop();
 	    mIdleTimer.Interval = IDLE_TIME; 
 	    mIdleTimer.Start();
    }
    
    /// <summary>
    /// Stopping first restores the previously highlighted basket to its resting texture.
    /// </summary>
    private void StartHighlight(UiItem item)
    {
    	StopHighlight();
    	mHighlightItem = item;
    	mHighlightTimer.Start();
    }
    
    private void StopHighlight()
    {
    	mHighlightTimer.Stop();
    	if (mHighlightItem != null)
    	{
			mHighlightItem.SetTexture(_BasketTextures[2]);
    	}
    }

	private void HighlightTimerHandler(System.Object source)
	{
		if (mHighlightItem.GetTexture() == _BasketTextures[1])
		{
			mHighlightItem.SetTexture(_BasketTextures[2]);
		}else
		{
			mHighlightItem.SetTexture(_BasketTextures[1]);
		}
		
	}

	/// <summary>
	/// If the VO channel is busy, the timer restarts and the idle voice waits for a later check.
	/// </summary>
	private void IdleTimerHandler(System.Object source)
	{
		mIdleTimer.Stop();
		SnIChannel idlevo = SnChannel.FindChannel("VO_Pool", "VOChannel");		
		if (idlevo.pAudioSource.isPlaying == true)
		{
			//channel is busy, so reset the timer
			mIdleTimer.Start();
		}else
		{
			//channel is free, play idle vo...
			SnChannel.Play(_IdleVO, "VO_Pool", true, this.gameObject);
		}
	}
	
	private void EnableClickShield()
	{
		InsertItemAt(mClickShield, GetNumItems());
		mToolbarInterface.SetInteractive(false);
	}
	
	private void DisableClickShield()
	{
		RemoveItem(mClickShield);
		mToolbarInterface.SetInteractive(true);
	}
	
	/// <summary>
	/// Only two rounds are played: round 0 reloads content, and reaching round 2 ends the game.
	/// </summary>
	private void NextRound()
	{
		UtDebug.Log("NextRound "+mCurrentRoundNum);
		mCurrentRoundNum++;
		clearScene();
		if (mCurrentRoundNum < 2)
		{
			LoadItemContent();
			PlayRoundInstructions();
		}else
		{
			UtDebug.Log("Mastery "+mCorrectAnswers/2+" "+mMinNumQuestionsPerRound);
			mSpeakerButton.SetInteractive(false);
			mIdleTimer.Stop();
			EndRound();
		}
	}
	
	private void EndRound()
	{
		mIsGameOver = true;
		
		// The content manager decides mastery, and its result picks which dialog to show.
		if (mCM.EndRound( true ))
		{
			UtDebug.Log("Completed (Mastered)");
		    mDoneDB.Show(true);
	   	}else
	   	{
	   		UtDebug.Log("Not completed (Didn't Master)");
	   		mIncompleteDB.Show(true);
	   	}
	}
	
	/// <summary>
	/// Skipping goes straight to the basket prompts, with mPlayInstructions set so the chain covers
	/// both baskets.
	/// </summary>
	private void SkipIntro()
	{
		mPlayingIntro = false;
		UtDebug.Log("intro VO interrupted");
		DisableClickShield();
		StopSpeakerAnim();
		SnChannel.Play(mCurrentPromptVOs[0], "VO_Pool", true, this.gameObject);
		StartHighlight(mBaloonItems[1]);
		mPlayInstructions = true;
		mIdleTimer.Start();
	}
	
	/// <summary>
	/// Stopping the VO pool and resetting mPromptId to 0 restart the sequence from the directions,
	/// with basket 1 first.
	/// </summary>
	private void PlayRoundInstructions()
	{
		SnChannel.StopPool("VO_Pool");
		mPromptId = 0;
		SnChannel.Play(_DirectionsVOs[0], "VO_Pool", 5, true, this.gameObject);
		PlaySpeakerAnim();
		StopHighlight();
	}
	
	private void PlaySpeakerAnim()
	{
		mSpeakerButton.Play(0, 999999, 2.0f);
		mSpeakerButton.SetInteractive(false);
		mPlayInstructions = true;
	}
	
	/// <summary>
	/// Clearing mPlayInstructions means that later prompt ends only stop the highlight instead of
	/// chaining on.
	/// </summary>
	private void StopSpeakerAnim()
	{
		mSpeakerButton.Stop();
		mSpeakerButton.SetInteractive(true);
		mPlayInstructions = false;
		StopHighlight();
	}
}
