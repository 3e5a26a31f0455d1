/*
 * Drives the screen shown around the end of a storybook activity: swipes and clicks turn pages on
 * the scene's storybook animation, and buttons quit, replay or move on to another mini game.
 * Initialize caches the screen's items by name, and Start relies on those cached items when it
 * hides captions and sets up the buttons by game mode. The IsGoToNextGame and IsGoToMenu flags are
 * set by the click that opens the done dialog. When that dialog's done button is clicked, the
 * flags choose between starting the picked mini game, signalling the game over, or loading the
 * LearningHouse level. EndColorBlendTo ties each button's captions and clickability to the end of
 * its fade.
 */
using UnityEngine;

public class UiSrStoryRetell : UiInterface {
	
	private SrStoryBookAnimation mStoryBookAnim;
	public float _TopButtonYPosition;
	public float _BottomButtonYPosition;
	public float _MiddleButtonYPosition;
	public float _BtnsXPosition;
	private UiXsAppButtons mToolbarInterface;
	private UiXsDoneDB mDoneDB;
	/// <summary>
	/// Index of the next help voice-over to play; it cycles through _HelpVOs and wraps to zero.
	/// </summary>
	private int mToggleHelpVOBit;
	
	/// <summary>
	/// Set only in random mode; it indexes _TextureList and _ActivityNames and is later passed to
	/// startMiniGame.
	/// </summary>
	private int mNextActivityId; 
	public Texture[] _TextureList;
	public string[] _ActivityNames ;
	
	private UiItem mNextGameBtn;
	private UiItem mListenAgainBtn;
	private UiItem mNextGameName;
	private UiItem mNextGameImg;
	
	private UiItem mTxtListenAgain;
	private UiItem mMainMenuBtn;
	private UiItem mTxtMenu;
	private UiItem mAniMenu;
	
	/// <summary>
	/// Set when a back or menu click opens the done dialog; checked and cleared when BtnDoneDB is
	/// clicked.
	/// </summary>
	private bool IsGoToMenu = false;
	/// <summary>
	/// Set when a next-game click opens the done dialog; it is checked before IsGoToMenu when
	/// BtnDoneDB is clicked.
	/// </summary>
	private bool IsGoToNextGame = false;
	
	public override void Initialize () {
		base.Initialize ();
		
		mNextGameBtn = FindItem ("BtnSrListenDone");
		mListenAgainBtn = FindItem ("BtnSrListenAgain");
		
		mNextGameName = FindItem ("TxtGameName");
		mNextGameImg = FindItem ("AniGameImg");
		
		mTxtListenAgain = FindItem ("TxtListenAgain");
		mMainMenuBtn = FindItem ("BtnMenu");
		mTxtMenu = FindItem ("TxtMenu");
		mAniMenu = FindItem ("AniMenu");
	}
	
	// Use this for initialization
	override public void Start () 
	{
		base.Start();
		
		Texture tex = null;
		
		// Captions start hidden; EndColorBlendTo shows them once their button has fully faded in.
		mNextGameName.SetVisibility (false);
		mNextGameImg.SetVisibility (false);
		
		mTxtListenAgain.SetVisibility (false);
		mTxtMenu.SetVisibility (false);
		
		if (LhGameManager.m_gameMode == GAME_MODE.RANDOM)
		{
			mNextActivityId = LhGameManager.getNextRandomLevel();
			// If the first pick is 12, a second pick is drawn once and used without further
			// checks.
			if (mNextActivityId == 12) {
				mNextActivityId = LhGameManager.getNextRandomLevel();
			}
			Debug.Log ("Next Activity : " + mNextActivityId);
			// _TextureList and _ActivityNames must both hold an entry at this id.
			tex = _TextureList[mNextActivityId];
		}
		
		mStoryBookAnim = (SrStoryBookAnimation)GameObject.Find("PfSrStoryBookObject").GetComponent("SrStoryBookAnimation");
		mToolbarInterface=(UiXsAppButtons)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsAppButtons");
		mDoneDB=(UiXsDoneDB)GameObject.Find("PfUiXsAppButtons").GetComponent("UiXsDoneDB");
		
		UtDebug.Log("mStoryBookAnim: "+ mStoryBookAnim);
		
		if (LhGameManager.m_gameMode == GAME_MODE.RANDOM) {
			mNextGameBtn.SetVisibility (true);
			mMainMenuBtn.SetVisibility (false);
			mNextGameImg.SetTexture (tex);
			mNextGameName.SetText (_ActivityNames[mNextActivityId]);
		} else {
			mNextGameBtn.SetVisibility (false);
			mMainMenuBtn.SetVisibility (true);
		}
	}
	
	public void OnSwipeRight()
	{
		// Swipes are ignored while a page is still animating or while the done dialog or exit
		// dialog is showing.
		if(mStoryBookAnim != null && 
		   !mStoryBookAnim.IsPageAnimating() && 
		   !mDoneDB._Visible && 
		   !UiExitGameDB.mIsExitGameDBVisible) 
		{
			mStoryBookAnim.TurnPageBack();
			// Turning back hides every caption until the buttons fade fully in again.
			mNextGameImg.SetVisibility(false);
			mNextGameName.SetVisibility(false);
			
			mTxtListenAgain.SetVisibility(false);
			mTxtMenu.SetVisibility(false);
		}
	}
	
	public void OnSwipeLeft()
	{
		if(mStoryBookAnim != null && 
		   !mStoryBookAnim.IsPageAnimating() && 
		   !mDoneDB._Visible && 
		   !UiExitGameDB.mIsExitGameDBVisible) 
		{
			mStoryBookAnim.TurnPage();
		}
	}

	/// <summary>
	/// Called when an item is clicked.
	/// </summary>
	/// <param name='item'>
	/// Item.
	/// </param>
	public override void ProcessClicked (UiItem item)
	{
		base.ProcessClicked (item);

		string itemName = item.GetName ();
		if (itemName == "BtnSrScrollLeft") {
			mStoryBookAnim.TurnPageBack ();
		} else if (itemName == "BtnSrScrollRight") {
			mStoryBookAnim.TurnPage ();
		} else if (itemName == "BtnSrListenAgain") {
			mStoryBookAnim.TurnPageBackToStartFromEnd ();
			mNextGameName.SetVisibility (false);
			mNextGameImg.SetVisibility (false);
			
			mTxtListenAgain.SetVisibility (false);
			mTxtMenu.SetVisibility (false);
		} else if (item == mNextGameImg || item == mNextGameBtn) {
			if (LhGameManager.m_gameMode == GAME_MODE.RANDOM) {
				SetVisibility (false);
				mToolbarInterface.SetVisibility (false);
				mDoneDB.Show (true);
				IsGoToNextGame = true;
			} else {
				QuitGame ();
			}
		} else if (itemName == "XsBtnSpeaker") {
			mStoryBookAnim.PlayPageVO ();
		} else if (itemName == "SkipBtn") {
			// The round is ended only when the story has been read to completion; the screen and
			// toolbar are hidden in either case.
			if (mStoryBookAnim.mbStoryReadCompleted) {
				SetInteractive (false);
				mStoryBookAnim.mCM.EndRound (true);
			}
			SetVisibility (false);
			mToolbarInterface.SetVisibility (false);
		} else if (itemName == "BtnDoneDB") {
			// In random mode, IsGoToNextGame starts the picked game. Otherwise the game-over
			// signal is sent unless IsGoToMenu is set, in which case the code quits and clears the
			// flag. Outside random mode it always quits.
			if (LhGameManager.m_gameMode == GAME_MODE.RANDOM) {
				SetVisibility (false);
				mToolbarInterface.SetVisibility (false);
				if (IsGoToNextGame) {
					LhGameManager.startMiniGame (mNextActivityId);
				} else if (!IsGoToMenu) {
					LhGameManager.SignalMiniGameOver (true);
				} else {
					QuitGame ();
					IsGoToMenu = false;
				}
			} else {
				QuitGame ();
			}
		} else if (itemName == "XsBtnHelp") {
			SnChannel.Play (mStoryBookAnim._HelpVOs [mToggleHelpVOBit], "VO_Pool", true);
			// For example, with three help clips the index runs 0, 1, 2, 0.
			mToggleHelpVOBit = (mToggleHelpVOBit + 1) % mStoryBookAnim._HelpVOs.Length;
		} else if (itemName == "XsBtnBack" || item == mMainMenuBtn) {
			// With the story finished, the quit is deferred to the done dialog's button through
			// IsGoToMenu; otherwise the code quits at once.
			if (mStoryBookAnim.mbStoryReadCompleted) {
				SetInteractive (false);
				mStoryBookAnim.mCM.EndRound (true);
				mDoneDB.Show (true);
				IsGoToMenu = true;
			} else {
				QuitGame ();
			}
		}
	}
	
	public override void EndColorBlendTo (UiItem item)
	{
		base.EndColorBlendTo (item);
		
		if (item.GetName () == "BtnSrListenAgain" || item.GetName () == "BtnSrListenDone" || item == mMainMenuBtn) {
			// Only an alpha of exactly 1 counts as fully shown and makes the button clickable with
			// its captions visible; any other alpha disables it and hides them.
			if (item.GetBlendColor ().a == 1) {
				item.SetInteractive (true);
				
				if (item.GetName () == "BtnSrListenDone") {
					mNextGameName.SetVisibility (true);
					mNextGameImg.SetVisibility (true);
				}
				
				if (item.GetName () == "BtnSrListenAgain") {
					mTxtListenAgain.SetVisibility (true);
				}
				
				if (item == mMainMenuBtn) {
					mTxtMenu.SetVisibility (true);
				}
				
			} else {
				item.SetInteractive (false);
				
				if (item.GetName () == "BtnSrListenDone") {
					mNextGameName.SetVisibility (false);
					mNextGameImg.SetVisibility (false);
				}
				
				if (item.GetName () == "BtnSrListenAgain") {
					mTxtListenAgain.SetVisibility (false);
				}
				
				if (item == mMainMenuBtn) {
					mTxtMenu.SetVisibility (false);
				}
			}
		} 
	}
	
	private void QuitGame ()
	{
		// The screen and toolbar are hidden before the LearningHouse level is requested.
		SetVisibility (false);
		mToolbarInterface.SetVisibility (false);
		RsResourceManager.LoadLevel ("LearningHouse");
	}
	
	/// <summary>
	/// In random mode the next-game button goes to the bottom Y and listen-again to the top Y.
	/// Otherwise only listen-again moves, to the middle Y.
	/// </summary>
	private void SetBtnsPosition (bool isRandomMode)
	{
		if (isRandomMode) {
			mNextGameBtn.SetPosition (_BtnsXPosition, _BottomButtonYPosition);
			mListenAgainBtn.SetPosition (_BtnsXPosition, _TopButtonYPosition);
		} else {
			mListenAgainBtn.SetPosition (_BtnsXPosition, _MiddleButtonYPosition);
		}
	}
}
