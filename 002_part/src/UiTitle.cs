/*
 * Shows the title screen until the lesson menu reports ready. It then blinks the start text every
 * half second, and a click on the text or the splash hands over to the main menu. It also runs a
 * one-time genuineness check whose completion is kept in PlayerPrefs.
 */
using UnityEngine;

public class UiTitle : UiInterface
{
    private LhLessonMenu mLessonMenu;
    private bool mReady;

    private UiItem mTxtStart;
    private UiItem mSplash;
    private UiItem mBtnLhMoreGames;
    private UiItem mbtnLhMorePreschool;
    private UiItem mAniMOL1;
    private UiItem mAniMOL2;
    private UiMainMenu mMainMenu;

    private bool mIsGenuineCheckDone;
    private float mBlinkTimer;

    public override void Initialize()
    {
        base.Initialize();
        mLessonMenu = GameObject.Find("PfLearningHouse").GetComponent<LhLessonMenu>();
        mTxtStart = FindItem("TxtStart");
        mSplash = FindItem("Splash");
        mBtnLhMoreGames = FindItem("BtnLhMoreGames");
        mbtnLhMorePreschool = FindItem("BtnLhMorePS");
        mAniMOL1 = FindItem("AniMagicOfLearning1");
		mAniMOL2 = FindItem("AniMagicOfLearning2" );
		mAniMOL2.SetVisibility(true);
        mMainMenu = GameObject.Find("PfUiMainMenu").GetComponent<UiMainMenu>();

			SocialGameNetwork.Init();
    }

    public override void Start()
    {
        // Disables the title when a lesson was launched directly or a random game is running, so
        // it never waits or blinks in those cases.
        if (LhStatics.pLaunchedLesson == true || LhGameManager.m_gameMode == GAME_MODE.RANDOM)
        {
            enabled = false;
        }
    }

    public override void Update()
    {
        if (!mReady && mLessonMenu.pIsReady)
        {
            mReady = true;
            mTxtStart.SetVisibility(true);
            if (!mIsGenuineCheckDone)
            {
                mIsGenuineCheckDone = true;
                // The stored string defaults to false, so the check repeats on later launches
                // until availability is reported once; a failed check is only logged.
                if (!bool.Parse(PlayerPrefs.GetString("GENUINE_CHECK_DONE", bool.FalseString)))
                {
                    if (iPhoneUtils.isApplicationGenuineAvailable)
                    {
                        PlayerPrefs.SetString("GENUINE_CHECK_DONE", bool.TrueString);
                        if (!iPhoneUtils.isApplicationGenuine)
                        {
                            UtDebug.Log("isApplicationGenuine  =  FALSE");
                        }
                    }
                }
            }
        }
        if (mReady && _Visible)
        {
            mBlinkTimer += Time.deltaTime;
            // The accumulated time resets to zero after each toggle, so the text flips about twice
            // a second and any excess time is dropped.
            if (mBlinkTimer > 0.5f)
            {
                mTxtStart.SetVisibility(!mTxtStart.IsVisible());
                mBlinkTimer = 0;
            }
        }
        base.Update();
    }

    public override void ProcessClicked(UiItem item)
    {
        base.ProcessClicked(item);
        // Base handling runs first, but title actions wait until the lesson menu is ready.
        if (!mLessonMenu.pIsReady) { return; }

        if (item == mTxtStart || item == mSplash)
        {
            SetVisibility(false);
            // Turning the component off stops Update from blinking the hidden text.
            enabled = false;
            mMainMenu.Show(true);
            UtDebug.Log("Ad : GAME_LAUNCH ");
        }
    }
}
