/*
 * Drives one clickable star. It reports clicks with its index to the DtDotsMain component on
 * PfDtMain, plays a rollover voice clip, and shows visual feedback. Update runs three independent
 * effects: a spin that stops near zero rotation, a one-second wrong texture, and a scale pulse.
 * ResetStar clears the wrong and pulse states together.
 */
using UnityEngine;

public class DtStar : MonoBehaviour {
  public Texture   _DefaultTexture;
  public Texture   _WrongTexture;
  
  private DtDotsMain  mDtMain;
  
  private int     mIdx;
  private AudioClip mRolloverVo;
  
  private bool    mSpin;
  private bool    mStopping;
  
  private float   mWrongTimer;
  private bool    mWrongTimerActive;

  private bool    mPulseActive;
  private Vector3   mOrigScale;
  private Vector3   mPulseScale = new Vector3(2.3f,2.3f,2.3f);
  private Vector3   mCurTargetScale;

  private bool mActive = true;

  public int pIdx {
    get { return mIdx; }
    set { mIdx = value; }
  }

  // Use this for initialization
  void Start () {
    mDtMain = (DtDotsMain)GameObject.Find("PfDtMain").GetComponent("DtDotsMain");
    mOrigScale = transform.localScale;
    UtUtilities.SetObjectTexture(this.gameObject, 0, _DefaultTexture);
  }
  
  // Update is called once per frame
  void Update () {
  
    if (mSpin) {
      // Rotates 200 degrees per second about the z axis.
      transform.Rotate(Vector3.forward * Time.deltaTime * 200.0f);
      
      // Once stopping, the spin continues until the rounded z angle is within 10 degrees of 0 or
      // 360. For example, 355 gives a delta of 5, and the rotation then snaps to exactly zero.
      if (mStopping) {
        Vector3 curRotation = transform.eulerAngles;
        int curZ = Mathf.RoundToInt(curRotation.z);
        int targetZ1 = 0;
        int targetZ2 = 360;
        int acceptableDelta = 10;
      
        if (Mathf.Abs(targetZ1 - curZ) <= acceptableDelta || Mathf.Abs(targetZ2 - curZ) <= acceptableDelta ) {
          mSpin = false;
          mStopping = false;
          transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }
      }
    }
    
    if (mWrongTimerActive) {
      mWrongTimer -= Time.deltaTime;
      if (mWrongTimer <= 0.0f) {
        // After one second the default texture comes back. This also cancels any pulse and
        // restores the original scale.
        ResetStar();
      }
    }
    
    if (mPulseActive) {
      float acceptableDelta = 0.05f;
      // When the scale is within 0.05 on every axis, the target flips between the pulse scale and
      // the original, so the star throbs between them.
      if (Mathf.Abs(mCurTargetScale.x - transform.localScale.x) <= acceptableDelta &&
        Mathf.Abs(mCurTargetScale.y - transform.localScale.y) <= acceptableDelta &&
        Mathf.Abs(mCurTargetScale.z - transform.localScale.z) <= acceptableDelta) {

        if (mCurTargetScale == mPulseScale) {
          mCurTargetScale = mOrigScale;
        } else {
          mCurTargetScale = mPulseScale;
        }
      }
      
      transform.localScale = Vector3.Lerp(transform.localScale, mCurTargetScale, Time.deltaTime * 2.0f);
    }
  }
  
  void OnMouseUp() {
    // Clicks are ignored after SpinStar or while the exit dialog is visible.
    if (!mActive || UiExitGameDB.mIsExitGameDBVisible) {
      return;
    }
    mDtMain.SendMessage("DotSelected", mIdx);
  }
  
  public void SpinStar() {
    // Disables clicks and rollover for this star. ResetStar first clears any wrong or pulse state
    // before spinning.
    mActive = false;
    ResetStar();
    mSpin = true;
    mStopping = false;
  }
  
  public void StopSpin() {
    mStopping = true;
  }
  
  public void ShowWrong() {
    UtUtilities.SetObjectTexture(this.gameObject, 0, _WrongTexture);
    mWrongTimer = 1.0f;
    mWrongTimerActive = true;
  }
  
  public void ShowNext() {
    // The resting scale is captured only when no pulse is running, so a repeat call does not
    // record an enlarged scale as the original.
    if (!mPulseActive) {
      mOrigScale = transform.localScale;
    }
    mCurTargetScale = mPulseScale;
    mPulseActive = true;
  }
  
  private void ResetStar () {
    mWrongTimerActive = false;
    mPulseActive = false;
    transform.localScale = mOrigScale;
    UtUtilities.SetObjectTexture(this.gameObject, 0, _DefaultTexture);
  }
  
  public void SetVO(AudioClip inVo) {
    mRolloverVo = inVo;
  }
  
  void OnMouseEnter() {
    if (!mActive) {
      return;
    }
    if (mRolloverVo != null) {
      SnChannel.Play(mRolloverVo, "VO_Pool", -5, false, this.gameObject);
    }
  }
}
