/*
 * Static fields shared by every item on a board gate clicks: pAllowClicks, pGamePaused and
 * pNumOpen, with at most MAX_OPEN items turned over at once. A click raises pNumOpen and plays
 * Reveal forward. The animation's events call OnEndAnim, which reports the reveal to mCnBase; on
 * the reversed play that HideItem starts, it lowers pNumOpen and reports the hide instead.
 * ExitScreen sets mLeaving and starts a looping sound, and Update then moves the item upward until
 * it is well above the screen, deactivates it and reveals its square.
 */
using UnityEngine;

// An item of the memory match board: a click turns it over ("Reveal", whose end event tells the game), HideItem
// turns it back (the same clip reversed), and a matched item leaves the board (turning first if mRotating) to open
// its square.
public abstract class CnBaseItemBehavior : MonoBehaviour
{
    public const int MAX_OPEN = 2;
    private const float EXIT_SPEED = 8.0f;
    private const float TURN_SPEED = 360.0f;
    private const float EXIT_TURN = 180.0f;

    public static bool pAllowClicks;
    public static bool pGamePaused;
    public static int pNumOpen;

    public int _ID;
    public GameObject _MainSceneObj;

    protected CnBase mCnBase;
    protected Transform mRotationTransform;
    protected bool mLeaving;
    // Turned over or turning, until it is turned back.
    protected bool mFlipping;
    protected bool mRotating;
    protected int mPairID;
    protected string mContentVOName;
    protected string mContentTextureName;
    protected Texture mContentTexture;
    protected AudioClip mContentVoClip;
    protected AudioClip mSndExitScreen;
    protected SnIChannel mExitSndCh;

    private AudioClip mSndRollover;
    private AudioClip mSndFlip;
    private float mTurned;

    // A new board starts closed.
    public virtual void Awake()
    {
        // Because these fields are static, every item's Awake resets them for the whole board, and
        // clicks stay blocked until pAllowClicks is set again.
        pAllowClicks = false;
        pNumOpen = 0;
    }

    public virtual void Start()
    {
    }

    public abstract void AddContent(CmPairItem inContent, Texture inTexture, AudioClip inVO);

    public void AddSFX(AudioClip inRollover, AudioClip inFlip, AudioClip inExitScreen)
    {
        mSndRollover = inRollover;
        mSndFlip = inFlip;
        mSndExitScreen = inExitScreen;
    }

    public AudioClip GetVO()
    {
        return mContentVoClip;
    }

    public int getPairID()
    {
        return mPairID;
    }

    public void HideItem()
    {
        AnimationState reveal = animation["Reveal"];
        // Playing from the clip's end at speed -1 runs Reveal backwards, which is what lets the
        // FlipBackEnd branch of OnEndAnim fire.
        reveal.speed = -1.0f;
        reveal.time = reveal.length;
        animation.Play("Reveal");
        SnChannel.Play(mSndFlip, "SFX_Pool", true);
    }

    public virtual void ExitScreen()
    {
        mLeaving = true;
        PlayExitAnim();
        SnSettings settings = new SnSettings();
        settings._Loop = true;
        mExitSndCh = SnChannel.Play(mSndExitScreen, settings, true);
    }

    public virtual void PlayExitAnim()
    {
    }

    private void OnMouseEnter()
    {
        SnChannel.Play(mSndRollover, "SFX_Pool", false);
    }

    private void OnMouseDown()
    {
        // pNumOpen is raised here, not when the reveal ends, so a third click during two running
        // reveals is already refused; mFlipping blocks a second click on the same item.
        if (pAllowClicks && !pGamePaused && pNumOpen < MAX_OPEN && !mLeaving && !mFlipping)
        {
            pNumOpen++;
            mFlipping = true;
            SnChannel.Play(mSndFlip, "SFX_Pool", true);
            animation.Play("Reveal");
        }
    }

    // The clip's events fire at both ends whichever way it plays: each counts only in its own direction.
    private void OnEndAnim(AnimationEvent inEvent)
    {
        if (inEvent.stringParameter == "RevealEnd" && inEvent.animationState.speed > 0.0f)
        {
            mCnBase.OnItemReveal(_ID);
        }
        else if (inEvent.stringParameter == "FlipBackEnd" && inEvent.animationState.speed < 0.0f)
        {
            // The speed is set back to forward so the next click's Play runs Reveal forwards
            // again.
            inEvent.animationState.speed = 1.0f;
            mFlipping = false;
            pNumOpen--;
            mCnBase.OnItemHide(_ID);
        }
    }

    private void Update()
    {
        if (mRotating)
        {
            // The last step is clamped so the total turn is exactly EXIT_TURN; at 60 frames per
            // second each step is 6 degrees, and the turn ends after 30 frames.
            float turn = Mathf.Min(TURN_SPEED * Time.deltaTime, EXIT_TURN - mTurned);
            mRotationTransform.Rotate(new Vector3(0.0f, 0.0f, turn));
            mTurned += turn;
            if (mTurned >= EXIT_TURN)
            {
                mRotating = false;
                PlayExitAnim();
            }
        }
        else if (mLeaving)
        {
            transform.position += Vector3.up * (EXIT_SPEED * Time.deltaTime);
            // The item counts as gone once its screen y passes 1.25 times the screen height, and
            // only then are the exit sound stopped and the square revealed.
            if (Camera.main.WorldToScreenPoint(transform.position).y > Screen.height * 1.25f)
            {
                mExitSndCh.Stop();
                gameObject.SetActive(false);
                mCnBase.RevealSquare(_ID);
            }
        }
    }
}
