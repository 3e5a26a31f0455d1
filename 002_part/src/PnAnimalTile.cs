using UnityEngine;

// One pop-up animal of UiPnAnimal. While active it waits a random time out of sight, takes a card from its owner,
// pops up with it (indicator and reveal sound), stays a random time, hides and gives the card back. Its moves end
// in the owner's EndMoveTo, which hands them on here.
public class PnAnimalTile
{
    private UiPnAnimal mOwner;
    private UiAnim2D mTile;
    private UiItem mContentImage;
    private UiAnim2D mIndicator;
    private float mMoveDir;
    private float mRevealSecs;
    private float mHideSecs;
    private float mMinHideMs;
    private float mMaxHideMs;
    private Vector2 mHidePosition;
    private UtTimer mHideTimer;
    private PnAnimalContentAsset mCard;
    private bool mbActive;
    private bool mbHidden = true;
    private bool mbHiding;
    private bool mbNotifyNextQuestion;

    public PnAnimalTile(UiPnAnimal inOwner, UiAnim2D inTile, UiItem inContentImage, UiAnim2D inIndicator, float inMoveDir,
        float inRevealSecs, float inHideSecs, float inHideFastSecs, float inMinHideMs, float inMaxHideMs)
    {
        mOwner = inOwner;
        mTile = inTile;
        mContentImage = inContentImage;
        mIndicator = inIndicator;
        mMoveDir = inMoveDir;
        mRevealSecs = inRevealSecs;
        mHideSecs = inHideSecs;
        mMinHideMs = inMinHideMs;
        mMaxHideMs = inMaxHideMs;
        mHidePosition = inTile.GetAnchorOffset();
        // The card is part of the animal: clicks go to the animal.
        mContentImage.SetInteractive(false);
        mHideTimer = new UtTimer(0);
        mHideTimer.Elapsed += HideTimerElapsed;
    }

    public void Activate()
    {
        mbActive = true;
        if (mbHidden)
        {
            StartHideTimer();
        }
    }

    public void Deactivate()
    {
        mbActive = false;
        mHideTimer.Stop();
    }

    public void SetInteractive(bool inInteractive)
    {
        mTile.SetInteractive(inInteractive);
    }

    public void SetVisibility(bool inVisible)
    {
        mTile.SetVisibility(inVisible);
    }

    public bool IsInHidePosition()
    {
        return mbHidden;
    }

    public void StopHideTimer()
    {
        mHideTimer.Stop();
    }

    public void SetNotifyNextQuestionStarting()
    {
        mbNotifyNextQuestion = true;
    }

    public void MoveToHidePosition(float inSecs)
    {
        mHideTimer.Stop();
        mbHiding = true;
        mTile.MoveTo(mHidePosition, inSecs);
    }

    public void EndMoveTo()
    {
        if (!mbHiding)
        {
            StartHideTimer();
            return;
        }
        mbHiding = false;
        mbHidden = true;
        mTile.SetVisibility(false);
        mOwner.ReleaseContentTexture(mCard.pTexture);
        mCard = null;
        if (mbNotifyNextQuestion)
        {
            mbNotifyNextQuestion = false;
            mOwner.NextQuestion();
        }
        else if (mbActive)
        {
            StartHideTimer();
        }
    }

    public void OnAnimEnd(UiAnim2D inItem, int inAnimIdx)
    {
        if (inItem == mIndicator)
        {
            mIndicator.SetVisibility(false);
        }
    }

    private void StartHideTimer()
    {
        mHideTimer.Interval = (int)Random.Range(mMinHideMs, mMaxHideMs);
        mHideTimer.Start();
    }

    // Out of sight: pop up with a card; up: hide.
    private void HideTimerElapsed(object inSource)
    {
        mHideTimer.Stop();
        if (!mbHidden)
        {
            MoveToHidePosition(mHideSecs);
            return;
        }
        mbHidden = false;
        mCard = mOwner.GetContentTexture();
        mContentImage.SetTexture(mCard.pTexture);
        mTile.SetToolTipSound(mCard.pVO);
        mTile.SetVisibility(true);
        mTile.SetInteractive(true);
        mIndicator.SetVisibility(true);
        mIndicator.Play(0);
        SnChannel.Play(mOwner._IndicatorSFX);
        SnChannel.Play(mOwner._RevealSFX, "SFX_Pool", false);
        mTile.MoveTo(mHidePosition - new Vector2(0.0f, mOwner.GetMoveDistance() * mMoveDir), mRevealSecs);
    }
}
