/*
 * Multiple-choice round in which tiles show answer images and the player clicks the one matching
 * the prompt. Start loads an asset bundle, and its completion starts a callback chain:
 * InitializeContent, then InitialContentReady, then LoadContent, then LoadContentFileReady, then
 * ReadContent, which fetches the question groups and plays music and the intro the first time.
 * When the directions finish or the intro is skipped, StartQuestion fills a pool of answer indexes
 * that tiles draw from and plays the prompt; the prompt's end activates the tiles. ProcessAnswer
 * records the first answer of each question, and NextQuestion advances until
 * mMinNumQuestionsPerRound is reached, then EndRound shows a result dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UiPnAnimal : UiInterface {

	public AudioClip _ShortIntroVO;
	public AudioClip _LongIntroVO;
	public AudioClip _DirectionsVO;
	public AudioClip[] _HelpVOs;
	public AudioClip[] _CorrectVOs;
	public AudioClip[] _WrongVOs;

	public AudioClip _BackgroundMusic;
	public AudioClip _CorrectSFX;
	public AudioClip _WrongSFX;
	public AudioClip _RevealSFX;
	public AudioClip _IndicatorSFX;
	public AudioClip _TileRolloverSFX;

	protected AudioClip mQuestionPromptVO;
	protected AudioClip mDisplayAreaVO;
	/// <summary>
	/// Static, so every instance shares one generator, and each Initialize call replaces it.
	/// </summary>
	protected static System.Random mRand;
	protected bool mbLongIntro = true;

	protected UiXsAppButtons mToolbarInterface;

	// End-of-round dialog boxes.
	UiXsDoneDB mDoneDB;
	UiXsIncompleteDB mIncompleteDB;

    protected PnAnimalTile[] mAnimalTiles; 
	protected string mTileBaseName;
	protected UiText mDisplayArea;
	/// <summary>
	/// Pool of answer indexes that tiles draw from. A correct answer is added twice, so it comes up
	/// more often than each distractor.
	/// </summary>
	protected List <int> mCurrentContent;
	/// <summary>
	/// Tile chosen by the last ProcessAnswer; the sound events for the correct or wrong reply act
	/// on this tile.
	/// </summary>
	protected int mCurrentSelectedTileIndex;
	protected AudioClip mCurrentCorrectVO;
	protected AudioClip mCurrentWrongVO;
	
	protected CmInterface mCM;
	protected CmMCManyToMany mCMarkContent;
	protected int mCurrentQuestionNum;
	protected int mMinNumQuestionsPerRound;
	
	/// <summary>
	/// True from StartQuestion until the prompt first ends, so the tiles and toolbar are activated
	/// only once per question.
	/// </summary>
	protected bool mbStartingQuestion = true;
	
	protected AssetBundle mAssets;
	
	protected UiAnim2D mSpeakerButton;
	
	/// <summary>
	/// Number of clicks on the current question; only the click made while it is 0 is reported as a
	/// result.
	/// </summary>
	protected int mNumTimesQuestionAnswered;

	protected CoIdleManager mIdleMgr;

	public override void Initialize() {
        base.Initialize();
       
        // Stays hidden until ReadContent has content to show.
        SetVisibility(false);
        
		UiPnAnimal.mRand = new System.Random();
		
		mDisplayArea = (UiText)FindItem("DisplayArea");
		
		mIdleMgr = (CoIdleManager)gameObject.GetComponent("CoIdleManager");		
		
		mCurrentContent = new List <int>();
	}
	
	public override void Start() {
		base.Start();

		// Need to set this interface up FIRST so that it is available when the
		// AssetBundleReady() callback is invoked below.
		mToolbarInterface = (UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent ("UiXsAppButtons");
		mToolbarInterface.SetVisibility(false);

		// Both dialogs are components on the same toolbar object as the buttons.
		mDoneDB = (UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");
		mIncompleteDB = (UiXsIncompleteDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsIncompleteDB");
		
		mSpeakerButton = (UiAnim2D)mToolbarInterface.FindItem("XsBtnSpeaker");
		UtDebug.Log("mSpeakerButton: " + mSpeakerButton.GetName());

		// disabled this button until the DisplayArea item is clicked from game start play of instructions
		mToolbarInterface.SetInteractive(false);
	
		if (CmLessonData.pSetByLessonMenu) {
			UtDebug.Log("FromLessonMenu:");
			UtDebug.Log("CmLessonData.pContentFile: " + CmLessonData.pContentFile);
			UtDebug.Log("CmLessonData.pContentTableName: " + CmLessonData.pContentTableName);
			UtDebug.Log("CmLessonData.pAssetBundleName: " + CmLessonData.pAssetBundleName);
			UtDebug.Log("CmLessonData.pMinQuestionsPerRound: " + CmLessonData.pMinQuestionsPerRound);
		}
	
		// The bundle path is built from the lesson's bundle name, and AssetBundleReady is given as
		// the handler for its load events.
		string abName = "RS_CONTENT/Assets/" + CmLessonData.pAssetBundleName;
		RsResourceManager.Load(abName, new RsResourceEventHandler(AssetBundleReady));
    }
	
	public void AssetBundleReady(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile) {
		// Only the COMPLETE event moves on; any other event is ignored, so the content chain does
		// not start without it.
		if (inEvent == RsResourceLoadEvent.COMPLETE) {
			mAssets = (AssetBundle)inFile;
			UtDebug.Log("Loaded assest bundle: " + mAssets.name);
			InitializeContent();
		}
	}
	
	protected virtual void InitializeContent() {
		mCM = new CmInterface ();
		// The second argument names the method to call back once the content system is
		// initialised.
		mCM.InitCM (gameObject, "InitialContentReady");
	}
	
	protected virtual void InitialContentReady() {
		// The question count read here is reused later as the length of the round in NextQuestion.
		mMinNumQuestionsPerRound = mCM.GetMinQuestionsPerRound ();
		UtDebug.Log("mMinNumQuestionsPerRound: " + mMinNumQuestionsPerRound);
		
		mCM.BeginRound ();
		LoadContent();
	}
	
	protected virtual void LoadContent() {
		mCM.LoadContentFile ("LoadContentFileReady");
	}

	protected virtual void LoadContentFileReady() {
		ReadContent ();
	}
	
	protected virtual void ReadContent() {
		string[] displayKeyList = {"85x85"};
		string[] audienceList = {"Host"};
		
		Dictionary <string,object> extraParams = new Dictionary <string,object> ();
		// Each group is requested with one correct answer and four distractors, with no
		// duplicates. The "85x85" display key and the "Host" audience are the same keys later used
		// to look up images and voice clips.
		extraParams.Add ("UseDisplay", true);
		extraParams.Add ("NumCorrect", 1);
		extraParams.Add ("NumDistract", 4);
		extraParams.Add ("AllowDups", false);
		mCMarkContent = mCM.GetContent <CmMCManyToMany> (
			mMinNumQuestionsPerRound, true, "MCContentMany", audienceList, displayKeyList, extraParams);
		
		// Only the first load, before any question has advanced, starts the music, shows the UI,
		// clears the load screen and plays the intro.
		if (mCurrentQuestionNum == 0) {
			SnIChannel channel = SnChannel.Play (_BackgroundMusic, "Music_Pool", true);
			channel.pAudioSource.loop = true;
			channel.pAudioSource.volume = 0.5f;
	
			SetVisibility(true);
			
			mToolbarInterface.SetVisibility(true);
			RsResourceManager.DestroyLoadScreen();
			
			mbLongIntro = CmLessonData.pPlayTutorial;
			UtDebug.Log("mbLongIntro: " + mbLongIntro);
			if (mbLongIntro) {
				// The intro is queued ahead of the directions. The END_QUEUE event for the
				// directions, handled in OnSnEvent, starts the first question.
				SnChannel.Play (new AudioClip[] {_LongIntroVO, _DirectionsVO}, "VO_Pool", 0, true, gameObject);
			} else {
				SnChannel.Play (new AudioClip[] {_ShortIntroVO, _DirectionsVO}, "VO_Pool", 0, true, gameObject);
			}
			
			mIdleMgr.StartIdles();
		}
	}
	
	
	/// <summary>
	/// mAnimalTiles must already hold at least numTiles entries, and contentOffsetX needs one value
	/// per tile. With numTiles of 0, mTileBaseName stays null, so tile clicks are never recognised.
	/// </summary>
	protected virtual void InitTiles(
		int numTiles, string tileBaseName, string indicatorBaseName, 
		int [] contentOffsetX, int contentOffsetY, 
		float moveDir, 
		float moveToRevealTime, float moveToHideTime, float moveToHideFastTime, 
		float minHideTime, float maxHideTime) {
		
		for (int idx = 0; idx < numTiles; ++idx) {
			mTileBaseName = tileBaseName;
			UiAnim2D tileItem = (UiAnim2D)FindItem(tileBaseName + (idx + 1));
			
			UiAnim2D indicatorItem = (UiAnim2D)FindItem(indicatorBaseName + (idx + 1));
			
			// Every tile starts with the first answer image of the first group as a placeholder
			// texture.
			Texture tex = (Texture) mAssets.Load(mCMarkContent.pGroupList[0].pAnswerList[0].pImage["85x85"]);
		
			UiItem tileImageItem = AddItem(tex, contentOffsetX[idx], contentOffsetY, 10);
			// The image is removed from the interface's own items and re-parented under the tile,
			// so it moves with the tile. ProcessAnswer later reads it back as child 0.
			RemoveItem(tileImageItem);
			tileItem.AddChildItem(tileImageItem);
			tileImageItem.SetName("tileContentItem" + (idx + 1));
			
			mAnimalTiles[idx] = new PnAnimalTile(this, tileItem, tileImageItem, indicatorItem, moveDir,
				moveToRevealTime, moveToHideTime, moveToHideFastTime, minHideTime, maxHideTime);
		}		
	}
	
	
	/// <summary>
	/// Lets other code run the base click handling without the game-specific dispatch below.
	/// </summary>
	public void ProcessClickedBase(UiItem item) {
		base.ProcessClicked(item);
	}
		
	
	public override void ProcessClicked( UiItem item ) {
		// Any click resets the idle prompts.
		mIdleMgr.ResetIdles();

		base.ProcessClicked( item );
		
		string itemName = item.GetName();
		if (itemName == "XsBtnBack") {
			SetVisibility(false);
			mIdleMgr.StopIdles();
			RsResourceManager.LoadLevel("LearningHouse");
		} else if (itemName == "XsBtnHelp") {
			// The upper bound of Random.Range is exclusive for ints, so any help clip can be
			// chosen.
			int index = UnityEngine.Random.Range (0, _HelpVOs.Length);
			SnChannel.Play(_HelpVOs[index], "VO_Pool", true);
		} else if (itemName == "BtnDoneDB") {
			UtDebug.Log("BtnDoneDB clicked");

            QuitGame();
		} else if (itemName == "BtnIncompleteDB") {
			UtDebug.Log("BtnIncompleteDB clicked");
			
			SetVisibility(false); //Hide the big dialog
			mIdleMgr.StopIdles();
			mToolbarInterface.SetVisibility(false);
			
			// Go to next game.
			if (LhGameManager.m_gameMode == GAME_MODE.RANDOM) {
				LhGameManager.startRandomMiniGame();
			} else {
				RsResourceManager.LoadLevel("LearningHouse");
			}
		} else if (itemName == "SkipBtn") {
			SetVisibility(false); //Hide the big dialog
			mToolbarInterface.SetVisibility(false);
		} else if (itemName == "DisplayArea" || itemName == "XsBtnSpeaker") {
			PlayQuestion();
		} else if (mTileBaseName != null && itemName.StartsWith(mTileBaseName)) {
			ProcessAnswer((UiAnim2D)item);
		}
	}
		
	public override void ProcessHoverEnter( UiItem item ) {
		base.ProcessHoverEnter( item );
		
		string itemName = item.GetName();
		if (itemName == "DisplayArea") {
			SnChannel.Play (mDisplayAreaVO, "VO_Pool", -10, false, null);
		} else if (mTileBaseName != null && itemName.StartsWith(mTileBaseName)) {
			SnChannel.Play (_TileRolloverSFX);
		}
	}
	
	
	public override void Update() {
		base.Update();
		
        SnIChannel vo = SnChannel.FindChannel("VO_Pool", "VOChannel");

		// During the long intro, Space or a touch skips it; during the short intro, a mouse
		// release does. The skip only applies while the voice channel is playing.
		if ((mbLongIntro && (Input.GetKeyDown(KeyCode.Space) || Input.touchCount > 0) && vo.pAudioSource.isPlaying) ||
			(!mbLongIntro && Input.GetMouseButtonUp(0) && vo.pAudioSource.isPlaying)) {
			// The skip is allowed only while the intro or the directions clip is playing, so
			// answer feedback voice cannot be cut off this way.
			if ((mbLongIntro && SnUtility.SafeClipCompare(vo.pAudioSource.clip, _LongIntroVO)) ||
				(!mbLongIntro && SnUtility.SafeClipCompare(vo.pAudioSource.clip, _ShortIntroVO)) || 
					SnUtility.SafeClipCompare(vo.pAudioSource.clip, _DirectionsVO)) {
				UtDebug.Log("intro VO stopped");
				vo.Stop();
				
				StartQuestion();
			}
		}
		
	}
	
	public override void EndMoveTo(UiItem item) {
		base.EndMoveTo(item);
		// Animation callbacks are routed to the matching tile object through the item's name.
		int tileIndex = GetAnimalTileIndex(item);
		mAnimalTiles[tileIndex].EndMoveTo();
	}
	
	public override void OnAnimEnd(UiAnim2D item, int aidx) {
		base.OnAnimEnd(item, aidx);
		int tileIndex = GetAnimalTileIndex(item);
		mAnimalTiles[tileIndex].OnAnimEnd(item, aidx);
    }
	
	// ---- Simple Audio Notifications ----
	protected virtual void OnSnEvent( SnEvent sndEvent ) {
		// When the directions finish, the tutorial flag is cleared so that later loads pick the
		// short intro.
		if (SnUtility.SafeClipCompare(sndEvent.mClip, _DirectionsVO) && sndEvent.mType == SnEventType.END_QUEUE) {
			if (CmLessonData.pPlayTutorial) {
				CmLessonData.pPlayTutorial = false;
			}
			StartQuestion();
		} else if ((SnUtility.SafeClipCompare(sndEvent.mClip, mDisplayAreaVO) && sndEvent.mType == SnEventType.END_QUEUE) ||
			((SnUtility.SafeClipCompare(sndEvent.mClip, mQuestionPromptVO) || SnUtility.SafeClipCompare(sndEvent.mClip, mDisplayAreaVO)) && 
				sndEvent.mType == SnEventType.STOP)) {
			// The prompt ending, or either question clip being stopped, unlocks input. The tiles
			// and toolbar are enabled only on the first unlock of a question; the display area and
			// speaker are re-enabled every time.
			if (mbStartingQuestion) {
				mbStartingQuestion = false;
				for (int idx = 0; idx < mAnimalTiles.Length; ++idx) {
					mAnimalTiles[idx].Activate();
				}
				mToolbarInterface.SetInteractive(true);
			}
			mDisplayArea.SetInteractive(true);
			mSpeakerButton.Stop();
			mSpeakerButton.SetInteractive(true);
		} else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentWrongVO) && 
		           (sndEvent.mType == SnEventType.END || sndEvent.mType == SnEventType.STOP)) {
			mAnimalTiles[mCurrentSelectedTileIndex].MoveToHidePosition(GetMoveToHideFastTime());
		} else if (SnUtility.SafeClipCompare(sndEvent.mClip, mCurrentCorrectVO) && 
			sndEvent.mType == SnEventType.END) {
			mAnimalTiles[mCurrentSelectedTileIndex].MoveToHidePosition(GetMoveToHideFastTime());
			
			mAnimalTiles[mCurrentSelectedTileIndex].Deactivate();
			 
			mAnimalTiles[mCurrentSelectedTileIndex].SetNotifyNextQuestionStarting();
		}
	}
		
	/// <summary>
	/// Draws a random pool entry and removes it, so two tiles do not show the same copy at once.
	/// With five answers and one correct, the pool holds six entries and the correct answer has a
	/// 2-in-6 chance. Missing assets are only logged, and null is still returned inside the asset.
	/// </summary>
	public virtual PnAnimalContentAsset GetContentTexture() {
		int rand = mRand.Next(0, mCurrentContent.Count);
		int index = mCurrentContent[rand];
		mCurrentContent.RemoveAt(rand);
		
		Texture tex = (Texture) mAssets.Load(mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[index].pImage["85x85"]);
		if (tex == null) {
			UtDebug.LogWarning("Texture not found in bundle: " + mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[index].pImage["85x85"]);
		}
		
		AudioClip voClip = (AudioClip) mAssets.Load(mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[index].pVo["Host"][0]);
		if (voClip == null) {
			UtDebug.LogWarning("voclip not found in bundle: " + mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[index].pVo["Host"][0]);
		}
		
		return new PnAnimalContentAsset(tex, voClip);
	}
	
	public virtual void ReleaseContentTexture(Texture tex) {
		// Returns the entry to the pool by matching the texture's name, so the texture's name must
		// equal the answer's image name.
		mCurrentContent.Add(GetContentIndexFromTexture(tex));
	}
	
	protected int GetContentIndexFromTexture(Texture tex) {
		int index = 0;
		// Linear search on the image name. When nothing matches, an error is logged and the answer
		// count is returned.
		for (; 
			index < mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList.Count && 
				mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[index].pImage["85x85"] != tex.name; 
			++index);
		if (index >= mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList.Count) {
			UtDebug.LogError("Error: content texture not found");
		}
		
		return index;
	}
	
	protected virtual void StartQuestion() {
		mbStartingQuestion = true;
		mNumTimesQuestionAnswered = 0;
		// Rebuilds the pool for the new question from its answer list.
		mCurrentContent.Clear();
		
		for (int idx = 0; idx < mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList.Count; ++idx) {
			mCurrentContent.Add(idx);
			if (mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[idx].pbCorrect) {
				mCurrentContent.Add(idx);
			}
		}	
		
		mDisplayArea.SetText(mCMarkContent.pGroupList[mCurrentQuestionNum].pDisplayArea.pText[0]);

		mQuestionPromptVO = (AudioClip) mAssets.Load(mCMarkContent.pGroupList[mCurrentQuestionNum].pPrompt.pAudio["Host"][0]);
		// The prompt uses the first Host clip, and the display area uses the second Host clip.
		mDisplayAreaVO = (AudioClip) mAssets.Load(mCMarkContent.pGroupList[mCurrentQuestionNum].pDisplayArea.pVo["Host"][1]);
		
		PlayQuestion();
	}	
	
	
	protected virtual void ProcessAnswer(UiAnim2D answerItem) {		
		// Child 0 is the content image that InitTiles attached to the tile.
		UiItem tileContentItem = answerItem.FindChildItemAt(0);
		int contentIndex = GetContentIndexFromTexture(tileContentItem.GetTexture());
		int animalTileIndex = GetAnimalTileIndex(answerItem);
		
		if (mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[contentIndex].pbCorrect) {
			//Trace correct answer (i.e. no wrong buttons)
			if (mNumTimesQuestionAnswered == 0) {
				mCM.SetResultSuccess(mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[0].pRK);
			}
			answerItem.Play(0);
			
			//Deactivate the other tiles
			int idx;
			// After a correct answer, every other tile is locked, hidden if it is showing, and
			// deactivated.
			for (idx = 0; idx < mAnimalTiles.Length; ++idx) {
				if (idx != animalTileIndex) {
					mAnimalTiles[idx].SetInteractive(false);
					if (!mAnimalTiles[idx].IsInHidePosition()) {
						mAnimalTiles[idx].MoveToHidePosition(GetMoveToHideFastTime());
					}
					mAnimalTiles[idx].Deactivate();
				}
			}
			
			int randIndex = mRand.Next(0, _CorrectVOs.Length);
			SnChannel.Play(_CorrectVOs[randIndex], "VO_Pool", true, gameObject);
			// The chosen clip is kept so that OnSnEvent can recognise when it ends.
			mCurrentCorrectVO = _CorrectVOs[randIndex];

			SnChannel.Play(_CorrectSFX, "SFX_Pool", true);
			
			mToolbarInterface.SetInteractive(false);
			mDisplayArea.SetInteractive(false);
		}
		else {
			//Trace incorrect answer (clicked a wrong button)
			if (mNumTimesQuestionAnswered == 0) {
				mCM.SetResultFailure(mCMarkContent.pGroupList[mCurrentQuestionNum].pAnswerList[0].pRK);
			}
			answerItem.Play(1);
			int randIndex = mRand.Next(0, _WrongVOs.Length);
			SnChannel.Play(_WrongVOs[randIndex], "VO_Pool", true, gameObject);
			mCurrentWrongVO = _WrongVOs[randIndex];
			SnChannel.Play(_WrongSFX, "SFX_Pool", true);
		}
		
		// Both branches then freeze the clicked tile: its movement and hide timer stop, and it
		// takes no more clicks.
		++mNumTimesQuestionAnswered;		
		mCurrentSelectedTileIndex = animalTileIndex;
		answerItem.StopMoveTo();
		
		mAnimalTiles[mCurrentSelectedTileIndex].StopHideTimer();
		
		answerItem.SetInteractive(false);
	}
	
	
    public virtual void NextQuestion() {
		++mCurrentQuestionNum;

		// Example: with a minimum of 5, the click that raises the number from 4 to 5 ends the
		// round.
		if (mCurrentQuestionNum < mMinNumQuestionsPerRound) {
			StartQuestion();			
		} else {
			EndRound ();	
		}
	}
	
	protected virtual void EndRound() {
		UtDebug.Log ("Round Over");
		for (int idx = 0; idx < mAnimalTiles.Length; ++idx) {
			mAnimalTiles[idx].SetVisibility(false);
			
		}	
		SetInteractive(false);
		mIdleMgr.StopIdles();

		//Start Sequence for Big end dialog here

        // Show the mastered or not-mastered dialog depending on the round result.
        if (mCM.EndRound(true)) {
			UtDebug.Log("Completed (Mastered)");
			mDoneDB.Show(true);
		} else {
			UtDebug.Log("Not completed (Didn't Master)");
			mIncompleteDB.Show(true);
		}
    }
	
	// ---------- Help methods ------------
	
	protected virtual void PlayQuestion() {
		// The speaker and display area are locked while the prompt plays, and OnSnEvent unlocks
		// them when it ends or is stopped.
		mSpeakerButton.Play(0, 999999, 2.0f);
		mSpeakerButton.SetInteractive(false);
		mDisplayArea.SetInteractive(false);	
		SnChannel.Play(new AudioClip[] { mQuestionPromptVO, mDisplayAreaVO }, "VO_Pool", 0, true, gameObject);
	}
	
	protected virtual int GetAnimalTileIndex(UiItem tileItem) {
		string tileName = tileItem.GetName();
		// Reads only the last character and subtracts the code of '1' (49), so "Tile3" gives 51 -
		// 49 = 2. Only names ending in 1 to 9 map to 0 to 8.
		return Convert.ToInt32(tileName[tileName.Length - 1]) - 49;
	}
	
	public virtual float GetMoveToHideFastTime() {
		// The base version returns zero; subclasses can override it to set the hide speed and move
		// distance.
		return 0.00f;
	}
	
	public virtual float GetMoveDistance() {
		return 0.00f;
	}

    // Allow the user to quit the game from any modal window in progress
	
	protected virtual void QuitGame() {
		SetVisibility(false);
		mIdleMgr.StopIdles();
		mToolbarInterface.SetVisibility(false);

        // In random mode, the game manager is told the mini-game is over; otherwise the
        // LearningHouse level loads.
        if (LhGameManager.m_gameMode == GAME_MODE.RANDOM) {
            LhGameManager.SignalMiniGameOver(true);       
        }
        else {
		    RsResourceManager.LoadLevel("LearningHouse");
        }
	}

    // Handle being backgrounded.
    void PauseGame(bool inPause) {
        // inPause is ignored, so input is marked as processed whether the game is paused or
        // resumed.
        UiInterface.MarkInputProcessed();
    }
}
