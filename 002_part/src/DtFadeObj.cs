/*
 * Fades a renderer's material alpha toward a target each frame and, once close enough, notifies a
 * listener by message. FadeIn or FadeOut stores the listener, message and type, sets the target
 * and starts the fade, while Update steps the alpha and copies it onto an optional UiText.
 */
using UnityEngine;

public class DtFadeTarget {
  public GameObject pObj;
  public string pType;
  
  public DtFadeTarget(GameObject inObj, string inType) {
    pObj = inObj;
    pType = inType;
  }
}

public class DtFadeObj : MonoBehaviour {
  /// <summary>
  /// Multiplied by frame time to give the Lerp factor, so each frame closes a fraction of the gap.
  /// At 60 fps, 0.3 gives about 0.005, an easing that never lands exactly, which is why the
  /// tolerance is needed.
  /// </summary>
  public float      _FadeRate = 0.3f;
  public float      _Tolerance = 0.02f;
  
  private MonoBehaviour mListener;
  private string      mMsg;
  private string      mType;
  private float     mFadeInAlpha = 1.0f;
  /// <summary>
  /// Left at the float default of 0, so FadeOut fades to fully transparent.
  /// </summary>
  private float     mFadeOutAlpha;
  private Color     mCurTarget; 
  private bool      mFade;
  
  private UiText      mTxt = null;
  
  // Use this for initialization
  void Start () {
  }
  
  // Update is called once per frame
  void Update () {
    if (mFade) {
      Color curColor = renderer.material.color;
      
      // The fade ends once alpha is within the tolerance. The stored message is then sent to the
      // listener with this object and the fade type.
      if (Mathf.Abs(curColor.a - mCurTarget.a) <= _Tolerance) {
        mFade = false;
        mTxt = null;

        if (mMsg != string.Empty) {
          DtFadeTarget tar = new DtFadeTarget(this.gameObject, mType);
          mListener.SendMessage(mMsg, tar);
        }
      } else {
        renderer.material.color = Color.Lerp(curColor, mCurTarget, Time.deltaTime * _FadeRate);
        if (mTxt != null) {
          Color blendColor = mTxt.GetBlendColor();
          blendColor.a = renderer.material.color.a;
          mTxt.SetBlendColor(blendColor);
        }
      }
    }
  }
  
  public void SetUiText(UiText inTxt) {
    mTxt = inTxt;
  }

  public void ClearUiText() {
    mTxt = null;
  }
  
  public void FadeIn(MonoBehaviour inListener, string inMsg, string inType) {
  mListener = inListener;
    mMsg = inMsg;
    mType = inType;
    // The target copies the current RGB, so only alpha changes during the fade.
    mCurTarget = renderer.material.color;
    mCurTarget.a = mFadeInAlpha;
    mFade = true;
  }
  
  public void FadeOut(MonoBehaviour inListener, string inMsg, string inType) {
    mListener = inListener;
    mMsg = inMsg;
    mType = inType;
    mCurTarget = renderer.material.color;
    mCurTarget.a = mFadeOutAlpha;
    mFade = true;
  }
}
