using System;
using UnityEngine;
using System.Collections.Generic;

public class SrStoryBookAnimation : MonoBehaviour 
{
	/// <summary>
	/// The book has 14 pages, so mPageNum runs from 0 to 13. Index 13 is the closing page: it has
	/// an image but no text and no VO, and reaching it ends the story.
	/// </summary>
	private const int PAGE_COUNT = 14;
	public Transform _PageTextGUITextObj;
	public Transform _PageTextCamera;
	public AudioClip [] _HelpVOs;
	public AudioClip[] _IntroVOs;
	public AudioClip[] _ListenAgainVOs;
	/// <summary>
	/// Built in AssetBundleReady and indexed by mPageNum. It stays null until the bundle load
	/// reports COMPLETE.
	/// </summary>
	private SrPageData[] mPageData;
	private UiSrStoryRetell mInterface;
	private UiButton mRightButton;
	private UiButton mListenAgainButton;
	private UiButton mListenDoneButton;
	private UiButton mHelpButton;
	private UiItem mMainMenuBtn;
	private UiItem mAniMainMenu;
	private UiText mPageNumText;
	private UiXsAppButtons mToolbarInterface;
	private UiAnim2D mSpeakerButton;
	private const string mAnimName="Play";
	/// <summary>
	/// Two off-screen text bitmaps. Page 1 is the face visible at the animation's start frame and
	/// page 2 is the face revealed at its end. Each turn re-renders text into them instead of
	/// swapping materials.
	/// </summary>
	private GrBitmap mPage1TextBMP;
	private GrBitmap mPage2TextBMP;
	private Transform mJoint1Transform;
	private Material mLeftPage1Mat;
	private Material mRightPage1Mat;
	private Material mLeftPage2Mat;
	private Material mRightPage2Mat;
	private int mPageNum;
	private int mStoryNum;
	[System.NonSerialized]public CmInterface mCM;
	private CmRK mCMRK;
	private AssetBundle mAssetBundle;
	[System.NonSerialized]public bool mbStoryReadCompleted;
	public FingerSwipe _fingerSwipe;
	private bool mStarAwarded = false;

	/// <summary>
	/// DisableButtons and OnEndAnim set this to true, and EnableButtons sets it back to false.
	/// IsPageAnimating exposes it to callers.
	/// </summary>
	private bool mIsPageAnimating;

	void Awake()
	{

		// PlayerPrefs.GetInt returns 0 when the key is absent. Here the value is only logged.
		mStoryNum=PlayerPrefs.GetInt("Storybook");
		UtDebug.Log("mStoryNum: "+ mStoryNum);

		mJoint1Transform = gameObject.transform.Find("joint1");
		// Material slots 2, 4, 5 and 1 of the joint1 renderer are the four page faces. FormatPage
		// writes images into the left ones, and AssetBundleReady binds the right ones to the text
		// bitmaps.
		mLeftPage1Mat = mJoint1Transform.GetComponent<Renderer>().materials[2];
		mRightPage1Mat = mJoint1Transform.GetComponent<Renderer>().materials[4];
		mLeftPage2Mat = mJoint1Transform.GetComponent<Renderer>().materials[5];
		mRightPage2Mat = mJoint1Transform.GetComponent<Renderer>().materials[1];
		
		// Three events go on the shared turn clip: one at its end, one at time 0 and one at half
		// its length. All three call OnEndAnim, which tells them apart by stringParameter and by
		// the sign of the playing speed.
		AnimationEvent animationEvent = new AnimationEvent();
		animationEvent.functionName = "OnEndAnim";
		animationEvent.time = animation.clip.length;
		animationEvent.stringParameter = "PageTurnEnd";
		animation.clip.AddEvent(animationEvent);

		AnimationEvent animationEvent2 = new AnimationEvent();
		animationEvent2.functionName = "OnEndAnim";
		animationEvent2.time = 0f;
		animationEvent2.stringParameter = "PageTurnBackEnd";
		animation.clip.AddEvent(animationEvent2);

		AnimationEvent animationEvent3 = new AnimationEvent();
		animationEvent3.functionName = "OnEndAnim";
		animationEvent3.time = animation.clip.length/2;
		animationEvent3.stringParameter = "PageTurnMiddle";
		animation.clip.AddEvent(animationEvent3);

		
		// The default retell interface is switched off and the Andriod variant drives the scene.
		// Finger swipe messages are sent to that variant's object.
		UiSrStoryRetell defaultInterface = (UiSrStoryRetell)GameObject.Find("PfUiSrStoryRetell").GetComponent("UiSrStoryRetell");
		if (defaultInterface != null)
		{
			defaultInterface.enabled = false;
		}
		mInterface = (UiSrStoryRetell)GameObject.Find("PfUiSrStoryRetellAndriod").GetComponent("UiSrStoryRetell");
		_fingerSwipe._MessageObj = mInterface.gameObject;


	}
	
	// Use this for initialization
	void Start () 
	{
		// The interface stays hidden until the story bundle has loaded, and AssetBundleReady shows
		// it.
		mInterface.SetVisibility(false);
		mRightButton = (UiButton)mInterface.FindItem("BtnSrScrollRight");
		// On Android and iPhone the scroll-right button is only hidden. EnableButtons and
		// DisableButtons still toggle it.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			mRightButton.SetVisibility(false);
		}
		
		mListenAgainButton = (UiButton)mInterface.FindItem("BtnSrListenAgain");
		// The end-of-story buttons start fully transparent and non-interactive.
		// FadeInListenAgainButton brings them in once the last page is reached.
		mListenAgainButton.SetBlendColor(new Color(1f,1f,1f,0f));
		mListenAgainButton.SetInteractive(false);

		mListenDoneButton = (UiButton)mInterface.FindItem("BtnSrListenDone");
		mListenDoneButton.SetBlendColor(new Color(1f,1f,1f,0f));
		mListenDoneButton.SetInteractive(false);

		mMainMenuBtn = mInterface.FindItem("BtnMenu");
		mMainMenuBtn.SetBlendColor(new Color(1f,1f,1f,0f));
		mMainMenuBtn.SetInteractive(false);

		mAniMainMenu = mInterface.FindItem ("AniMenu");
		mAniMainMenu.SetBlendColor(new Color(1f,1f,1f,0f));
		mAniMainMenu.SetInteractive(false);

		mPageNumText = (UiText)mInterface.FindItem("PageNumberText");
		UtDebug.Log("mPageNumText: "+ mPageNumText.GetName());
		DisplayPageNum();

		mToolbarInterface = (UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
		mToolbarInterface.SetVisibility(false);
		mToolbarInterface.SetMessageForwardObject(mInterface.gameObject);

		mSpeakerButton = (UiAnim2D)mToolbarInterface.FindItem("XsBtnSpeaker");
		mHelpButton=(UiButton)mToolbarInterface.FindItem("XsBtnHelp");
		// Buttons stay disabled until the intro VO ends or is tapped away, as handled in Update
		// and OnSnEvent.
		DisableButtons();

		// Loading runs as a callback chain named by strings: InitCM calls InitialContentReady,
		// LoadContentFile calls LoadContentFileReady, and RsResourceManager.Load then calls
		// AssetBundleReady. Renaming any of these methods silently breaks the chain.
		InitializeContent();
	}

	private void InitializeContent()
	{
		// When no lesson menu has set the lesson data, fixed defaults are used instead.
		if(!CmLessonData.pSetByLessonMenu)
		{
			CmLessonData.pContentFile = "RetellStoryContent.xml";
			CmLessonData.pContentTableName = "RetellStoryContentEleanor";
			CmLessonData.pMinQuestionsPerRound = 1;
			CmLessonData.pTargetMasteryPercentage = 10;
		}
		
		mCM = new CmInterface();
		mCM.InitCM( gameObject, "InitialContentReady" );
	}
	
	public void InitialContentReady()
	{
		mCM.BeginRound();
		LoadContent();
	}
	
	private void LoadContent()
	{
		mCM.LoadContentFile( "LoadContentFileReady" );
	}
	
	public void LoadContentFileReady()
	{
		ReadContent();
	}
	
	private void ReadContent()
	{
		string[] imageSizes = { "85x85" };
		string[] actors = { "Host" };
		
		// Only the first returned item is used. Its RK is kept so the story can be marked exposed
		// on the last page, and its StoryName parameter selects the bundle.
		CmBasicContent contentStory = mCM.GetContent<CmBasicContent>(1, false, "BasicContent", actors, imageSizes, null );
		mCMRK = contentStory.pBasicList[0].pRK;
		foreach(KeyValuePair<string, object> kvpair in contentStory.pBasicList[0].pParamList)
		{
			UtDebug.Log("pParamList kvpair key: " + kvpair.Key + " value :" + kvpair.Value);
		}
		string storyName=(string)contentStory.pBasicList[0].pParamList["StoryName"];
		UtDebug.Log("bundleName: "+ storyName);
		// For a StoryName of "Abc", the URL ends in "SrStoryRetell/Abc.unity3d".
		string url = "RS_CONTENT/ContentStoryBooks/SrStoryRetell/" + storyName + ".unity3d";
		RsResourceManager.Load(url, AssetBundleReady);
	}
	
	public void AssetBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile)
	{
		// Only the COMPLETE event is handled. Any other event leaves mPageData null and the
		// interface hidden.
		if(inEvent == RsResourceLoadEvent.COMPLETE)
		{
			mAssetBundle = (AssetBundle)inFile;
			UtDebug.Log("Loaded assest inURL: " + inURL);

			mPageData = new SrPageData[PAGE_COUNT];
			UtTableXMLReader xmlReader = new UtTableXMLReader(); 
			TextAsset dataTextAsset = (TextAsset)mAssetBundle.Load("TbSrStoryRetell");
			xmlReader.LoadString(dataTextAsset.text);
			UtTable storyTable=xmlReader["Story"];
			// Pages 0 to 12 take their text from the tfPage column at that row and load the clips
			// "VO0" to "VO12". Page 13 gets empty text and a null VO. All 14 pages load "Image0"
			// to "Image13".
			for(int pageCount=0; pageCount <PAGE_COUNT; pageCount++)
			{
				mPageData[pageCount]=new SrPageData();
				if(pageCount != 13)
				{
					mPageData[pageCount]._text=storyTable.GetValue<string>(storyTable.GetFieldIndex("tfPage"), pageCount);
				}
				else
				{
					mPageData[pageCount]._text=string.Empty;
				}
				mPageData[pageCount]._texture=(Texture)mAssetBundle.Load("Image" + pageCount);
				if(pageCount != 13)
				{
					mPageData[pageCount]._VO=(AudioClip)mAssetBundle.Load("VO" + pageCount);
				}
			}
			Texture2D page1 = new Texture2D(302, 404, TextureFormat.ARGB32, false);
			page1.name = "Page1Text";
			mPage1TextBMP = new GrBitmap(page1, false, Color.white);
			mPage1TextBMP.InitializeTextRenderer(_PageTextCamera, _PageTextGUITextObj);
			
			Texture2D page2 = new Texture2D(302, 404, TextureFormat.ARGB32, false);
			page2.name = "Page2Text";
			mPage2TextBMP = new GrBitmap(page2, false, Color.white);
			mPage2TextBMP.InitializeTextRenderer(_PageTextCamera, _PageTextGUITextObj);

			// The right pages show the text bitmaps for the life of the scene, so FormatPage only
			// needs to re-render text.
			mRightPage1Mat.mainTexture=mPage1TextBMP._Texture; 
			mRightPage2Mat.mainTexture=mPage2TextBMP._Texture; 
			// The animation is frozen at its first frame. With mPageNum at 0, page 1 shows page 0
			// and the hidden page 2 is pre-filled with page 1.
			GotoStartTurnPage();
			FormatPage(mPageNum+1, mPage2TextBMP, mLeftPage2Mat);
			FormatPage(mPageNum, mPage1TextBMP, mLeftPage1Mat);
			DisableButtons();
			mInterface.SetVisibility(true);
			mToolbarInterface.SetVisibility(true);
			
			RsResourceManager.DestroyLoadScreen();

			#region Tutorial
			if(CmLessonData.pPlayTutorial)
			{
				CmLessonData.pPlayTutorial = false;
			}
			#endregion
			// The intro clips play as one queue. When _IntroVOs[1] finishes, OnSnEvent enables the
			// buttons and starts the first page's VO.
			SnChannel.Play(_IntroVOs, "VO_Pool", 0, true, gameObject);

		}
	}

	void Update ()
	{
		// This is polled every frame. A mouse-up during either intro clip stops the intro and
		// jumps straight to the page VO.
		SnIChannel voChannel=SnChannel.FindChannel("VO_Pool", "VOChannel");

		if (Input.GetMouseButtonUp(0) && voChannel.pAudioSource.isPlaying)
		{
			if (voChannel.pAudioSource.clip == _IntroVOs[0] || voChannel.pAudioSource.clip == _IntroVOs[1])
			{
				UtDebug.Log("intro VO stopped");
				voChannel.Stop();
				EnableButtons();
				PlayPageVO();
			}
		}
	}

	protected virtual void OnSnEvent(SnEvent sndEvent)
	{

		if(SnUtility.SafeClipCompare(sndEvent.mClip, _IntroVOs[1]) && sndEvent.mType == SnEventType.END_QUEUE)
		{
			UtDebug.Log("intro VO ended");
			EnableButtons();
			PlayPageVO();
		}

		else if(SnUtility.SafeClipCompare(sndEvent.mClip, mPageData[mPageNum]._VO))
		{
			if(sndEvent.mType == SnEventType.END ||
			   sndEvent.mType == SnEventType.STOP)
			{
				mSpeakerButton.Stop();
				mSpeakerButton.SetInteractive(true);
			}
		}
	}

	public void PlayTurnPage()
	{
		// The forward turn plays at double speed from the start. The reverse turn runs at -2 from
		// the end, which lets the time-0 event mark its finish.
		animation[mAnimName].speed=2;
		animation[mAnimName].normalizedTime=0.0f;
		animation.Play(mAnimName);
	}

	public void PlayTurnPageReverse()
	{
		animation[mAnimName].speed=-2;
		animation[mAnimName].normalizedTime=1.0f;
		animation.Play(mAnimName);
	}
	private void OnEndAnim(AnimationEvent inEvent)
	{
		Debug.Log("OnEndAnim:" + inEvent.animationState);
		// The speed check rejects the event sitting at the position a turn starts from, so a
		// forward turn only reacts to PageTurnEnd and a reverse turn only to PageTurnBackEnd. A
		// frozen clip at speed 0 matches neither.
		if((inEvent.animationState.speed > 0 && inEvent.stringParameter == "PageTurnEnd") ||
		   (inEvent.animationState.speed < 0 && inEvent.stringParameter == "PageTurnBackEnd"))
		{
			// When the interface is non-interactive, only the page number updates, and
			// mIsPageAnimating stays true.
			if(!mInterface._NotInteractive)
			{
				if(mPageNum != (PAGE_COUNT - 1))
				{
					PlayPageVO();
				}
				mIsPageAnimating = false;

				if(mPageNum != (PAGE_COUNT - 1))
				{
					EnableButtons();
				}
				else
				{
					// On the last page no page VO plays and the buttons stay disabled. The content
					// result is marked exposed and the closing VOs play instead.
					mCM.SetResultExposed(mCMRK);

					//We are on the last page
					mbStoryReadCompleted = true;
					//Play the final VO and wait for the completion before displaying postgame exit buttons
					SnChannel.Play(_ListenAgainVOs, "VO_Pool", 0, true, gameObject);
				}
			}
			DisplayPageNum();
		}
		else if(inEvent.stringParameter == "PageTurnMiddle" &&
			    mPageNum == (PAGE_COUNT - 1))
		{
			//We are on the last page and ready to transition to the end buttons
			if(!mStarAwarded)
			{
				// The star is added only once per instance, even if the reader returns to the last
				// page again.
				mStarAwarded = true;
				LhGameManager.m_starCount ++;
			}

			FadeInListenAgainButton();
		}
	}
	
	public void GotoStartTurnPage()
	{
		animation[mAnimName].speed=0;
		animation[mAnimName].normalizedTime=0.0f;
		animation.Play(mAnimName);
	}
	
	public void GotoEndTurnPage()
	{
		// Play first, then freeze at normalizedTime 1. This leaves the page fully turned so that a
		// reverse turn starts from the page 2 face.
		animation.Play(mAnimName);
		animation[mAnimName].speed=0;
		animation[mAnimName].normalizedTime=1.0f;
	}
	
	/// <summary>
	/// Page 0 is centred and every other page is left-aligned. The alignment is set on the shared
	/// GUIText before rendering, because both bitmaps render through that same text object.
	/// </summary>
	private void FormatPage(int pageNum, GrBitmap pageTextBMP, Material leftPageMat)
	{
		if(pageNum == 0)
		{
			_PageTextGUITextObj.gameObject.guiText.alignment = TextAlignment.Center;
		}
		else
		{
			_PageTextGUITextObj.gameObject.guiText.alignment = TextAlignment.Left;
		}
		// Text is word-wrapped with a width of 19 before it is rendered into the bitmap, and the
		// page image goes onto the left face.
		string wrappedText = UtStringUtil.Wordwrap(mPageData[pageNum]._text, 19);	
		pageTextBMP.RenderText(wrappedText, false);
		leftPageMat.mainTexture=mPageData[pageNum]._texture; 
	}
	
	/// <summary>
	/// The current page is rendered onto the start face before mPageNum advances. For example, from
	/// page 13 mPageNum becomes 14, is clamped back to 13, and the method returns with no turn and
	/// the buttons unchanged.
	/// </summary>
	public void TurnPage()
	{
		SnChannel.StopPool("VO_Pool");
		GotoStartTurnPage();
		FormatPage(mPageNum, mPage1TextBMP, mLeftPage1Mat);
		mPageNum++;
		if(mPageNum >= PAGE_COUNT)
		{
			mPageNum = PAGE_COUNT - 1;
			return;
		}
		
		FormatPage(mPageNum, mPage2TextBMP, mLeftPage2Mat);
		PlayTurnPage();
		DisableButtons();
	}

	/// <summary>
	/// This mirrors TurnPage, freezing at the end face instead. From page 0, mPageNum becomes -1
	/// and is clamped back to 0 with no reverse turn.
	/// </summary>
	public void TurnPageBack()
	{
		//If the last page is being displayed, we will need to transition the gui back to the initial state
		if(mPageNum == (PAGE_COUNT - 1))
		{
			FadeOutListenAgainButton();
		}

		GotoEndTurnPage();
		FormatPage(mPageNum, mPage2TextBMP, mLeftPage2Mat);
		mPageNum--;
		if(mPageNum < 0)
		{
			mPageNum = 0;
			return;
		}
		
		FormatPage(mPageNum, mPage1TextBMP, mLeftPage1Mat);
		SnChannel.StopPool("VO_Pool");
		PlayTurnPageReverse();
		DisableButtons();

	}

	/// <summary>
	/// Page 2 still holds the content left by the previous turn, and page 1 receives page 0. The
	/// reverse turn then reveals page 0, and the page number updates at PageTurnBackEnd.
	/// </summary>
	public void TurnPageBackToStartFromEnd ()
	{
		FadeOutListenAgainButton();

		//Set page number to front 2 pages of book
		mPageNum = 0;

		//Show content on pages
		FormatPage(mPageNum, mPage1TextBMP, mLeftPage1Mat);

		//Turn book in reverse direction
		SnChannel.StopPool("VO_Pool");
		PlayTurnPageReverse();
		DisableButtons();
	}
	
	public void PlayPageVO()
	{
		// The speaker keeps animating and stays non-interactive until OnSnEvent sees this page's
		// VO end or stop.
		mSpeakerButton.Play(0, 999999, 2.0f);
		mSpeakerButton.SetInteractive(false);
		SnChannel.Play(mPageData[mPageNum]._VO, "VO_Pool", true, gameObject);
	}

	private void FadeInListenAgainButton()
	{
		float fadeDuration = 0.5f;

		// Each of the four end buttons blends from transparent to opaque white over half a second.
		mListenAgainButton.ColorBlendTo(new Color(1f,1f,1f,0f),Color.white,fadeDuration);
		mListenDoneButton.ColorBlendTo(new Color(1f,1f,1f,0f),Color.white,fadeDuration);
		mMainMenuBtn.ColorBlendTo(new Color(1f,1f,1f,0f),Color.white,fadeDuration);
		mAniMainMenu.ColorBlendTo(new Color(1f,1f,1f,0f),Color.white,fadeDuration);
	}

	private void FadeOutListenAgainButton()
	{
		float fadeDuration = 0.5f;

		//Don't respond to button events even though it is an invisible button and it's possible to click it.
		mListenAgainButton.SetInteractive(false);
		mListenAgainButton.ColorBlendTo(Color.white,new Color(1f,1f,1f,0f),fadeDuration);
		mListenDoneButton.SetInteractive(false);
		mListenDoneButton.ColorBlendTo(Color.white,new Color(1f,1f,1f,0f),fadeDuration);

		mMainMenuBtn.SetInteractive(false);
		mMainMenuBtn.ColorBlendTo(Color.white,new Color(1f,1f,1f,0f),fadeDuration);
		mAniMainMenu.SetInteractive(false);
		mAniMainMenu.ColorBlendTo(Color.white,new Color(1f,1f,1f,0f),fadeDuration);
	}
	/// <summary>
	/// Determines whether this instance is flipping page.
	/// </summary>
	/// <returns><c>true</c> if this instance is flipping page; otherwise, <c>false</c>.</returns>
	public bool IsPageAnimating()
	{
		return mIsPageAnimating;
	}

	/// <summary>
	/// Enables the navigation buttons.
	/// </summary>
	private void EnableButtons()
	{
		mIsPageAnimating = false;
		mHelpButton.Enable();
		mRightButton.Enable();
		//Enable the "play" button and allow the VO playback
		mSpeakerButton.Enable();
	}

	/// <summary>
	/// Disables the navigation buttons.
	/// </summary>
	private void DisableButtons()
	{
		mIsPageAnimating = true;
		mHelpButton.Disable();
		mRightButton.Disable();
		//Cause the speaker button to reset its animation state
		mSpeakerButton.Stop();
		//Disable interaction with the "play" button during page transitions
		mSpeakerButton.SetInteractive(true);
		mSpeakerButton.Disable();
	}

	private void DisplayPageNum()
	{
		// For example, mPageNum 0 shows "1 of 14".
		mPageNumText.SetText( (mPageNum + 1) + " of " + PAGE_COUNT);
	}
}

/// <summary>
/// Holds one page's image, text and VO, with _VO left null on the closing page.
/// </summary>
public class SrPageData
{
	public Texture _texture;
	public string _text;
	public AudioClip _VO;
}
