/*
 * Runs the learning house's main menu. Initialize picks up the lesson menu and toolbar, and each
 * time the menu is shown it freezes the lesson menu, and plays the welcome intro only the first
 * time. Clicks start normal or random play, open the sell screen or open the news screen, and all
 * are ignored while the lesson menu refuses menu access. Escape opens a quit prompt through the
 * sell screen, which reports back by name to ExitPromptCallBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UiMainMenu : UiInterface
{
    private UiItem mBtnNormalMode;
    private UiItem mBtnRandomMode;
    private UiItem mBtnFullVersion;
    private UiItem mBtnNews;
    private LhLessonMenu mLessonMenu;
    private UiLearningHouse mToolbarInterface;
    public UiNotificationNews mNotificationNews;
	private UiItem mBtnBack;
	public UiExitDB 				_ExitDB;

	/// <summary>
	/// Static, so the intro plays only on the first show in the process, not on each new menu
	/// instance.
	/// </summary>
	private static bool mFirstTime = true;


	public override void Initialize()
    {
        base.Initialize();
        mLessonMenu = GameObject.Find("PfLearningHouse").GetComponent<LhLessonMenu>();
        mToolbarInterface = GameObject.Find("PfLearningHouseUi").GetComponent<UiLearningHouse>();
        mBtnBack = mToolbarInterface.FindItem("XsBtnBack");
        mBtnNormalMode = FindItem("NormalMode");
        mBtnRandomMode = FindItem("RandomMode");
        mBtnFullVersion = FindItem("BtnFullVersion");
        mBtnNews = FindItem("News");

    }

		public override void Start() {

				}

		public override void Update ()
		{
				base.Update ();
				if (Input.GetKeyDown (KeyCode.Escape)) {
						
						PopExitPrompt();
				}
				// The flag is cleared before the click so the news opens once; while the lesson
				// menu blocks access the flag stays set and is tried again next frame.
				if (LhGameManager.pInstance.pNotificationsAvailable && IsVisible() && mLessonMenu.CanAcessMenuItems) {
						LhGameManager.pInstance.pNotificationsAvailable = false;
						ProcessClicked(mBtnNews);
				}
		}

		public void PopExitPrompt() {
				
				// Skips the prompt when the menu is hidden or the exit dialog is already up, so
				// repeated Escape presses do not stack prompts.
				if(_Visible && !_ExitDB._Visible) {
						
						UiLearningHouse learningHouseUI = GameObject.Find("PfLearningHouseUi").GetComponent<UiLearningHouse>();
						// Passes this object and the callback name so the sell screen can send the
						// player's answer to ExitPromptCallBack.
						if( learningHouseUI != null )
								learningHouseUI.DisplaySellScreen(gameObject, "ExitPromptCallBack",string.Empty,"QUIT");
						
						// Lesson input, all sound channels and idle voices are silenced while the
						// prompt is up.
						mLessonMenu._BlockInput = true;
						SnChannel.MuteAll(true);
						mLessonMenu.PlayIdleVos(false);
				}
		}

	public void ExitPromptCallBack( bool bYesBtnPressed ) {

				// The game quits only when the answer is false; a true answer does nothing here.
				if( !bYesBtnPressed )
						StartCoroutine("QuitGame");
		}

		IEnumerator QuitGame() {
				yield return new WaitForSeconds(0.5f);
				Application.Quit();
		}

		public override void Show(bool t)
    {
        base.Show(t);
        if (t)
        {
						// Freezes the lesson menu while this menu is up; the normal-mode branch
						// below turns update and input back on.
						mLessonMenu.mUpdateActive = false;
						mLessonMenu._BlockInput = true;
						mLessonMenu.BackToMainMenu();
				
						if( mFirstTime ) {
								mFirstTime = false;
								mLessonMenu.PlayWelcomeIntro();	
						} else
								UtDebug.Log("Ad : MAIN_MENU ");
						mToolbarInterface.ShowBackButton(false);
        }
    }

    void CloseNewsScreen()
    {
        SetVisibility(true);
    }

    public override void ProcessClicked(UiItem item)
    {
        if (!mLessonMenu.CanAcessMenuItems)
        {
            return;
        }

        base.ProcessClicked(item);

        if (item == mBtnNormalMode)
        {

						SnChannel.StopPool ("VO_Pool");
			
            //load the lesson menu
            LhGameManager.SetGameMode(GAME_MODE.NORMAL);
            // Undoes the freeze applied in Show before the lesson menu takes over.
            mLessonMenu._BlockInput = false;
						mLessonMenu.mUpdateActive = true;
						SetVisibility(false);
						mLessonMenu.BackFromMainMenu();
						mLessonMenu.StartTutorial(false);
						mToolbarInterface.ShowBackButton(true);

        }
        else if (item == mBtnRandomMode)
        {
						SnChannel.StopPool ("VO_Pool");
            mToolbarInterface.SetVisibility(false);
            SetVisibility(false);
            // The mode is set before startRandomMiniGame so the started game sees RANDOM.
            LhGameManager.SetGameMode(GAME_MODE.RANDOM);
            LhGameManager.startRandomMiniGame();
            LhStatics.pReturningUser = true;
						mToolbarInterface.ShowBackButton(true);

        }
				else if (item == mBtnFullVersion)
				{
						UiLearningHouse learningHouseUI = GameObject.Find( "PfLearningHouseUi" ).GetComponent< UiLearningHouse >( );

						// A null target and empty callback name mean no answer comes back, unlike
						// the quit prompt.
						if( learningHouseUI != null )
								learningHouseUI.DisplaySellScreen(null, string.Empty,string.Empty,string.Empty);
						else
								UtDebug.LogError( "Full Version Error" );
			UtDebug.LogWarning("Full version button clicked");
				}
        else if (item == mBtnNews)
        {
            Debug.Log("News page");

            SetVisibility(false);
            mNotificationNews.enabled = true;
            // Hands the news screen this object as its message target; CloseNewsScreen brings the
            // menu back afterwards.
            mNotificationNews._MessageObject = this.gameObject;
        }

    }



}
