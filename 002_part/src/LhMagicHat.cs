/*
 * Makes one selectable hat. A tap whose raycast hits this object highlights it: the highlight
 * swaps the texture on material slot 1, moves the hat to layer 0, tells the lesson menu which hat
 * (pIdx) was chosen and plays the hat's voice-over. The public setters supply the textures,
 * voice-over, scale, and active and locked state. Taps are ignored while the hat is inactive or
 * locked, while the menu blocks input or plays its intro, and while a UI item is under the
 * pointer. Removing the highlight restores the normal texture and layer 13.
 */
using UnityEngine;

/// <summary>
/// Handle behaviors of the magic hat, including animations, sounds, and messages to the lesson menu.
/// </summary>
public class LhMagicHat : MonoBehaviour, ITouchCallback 
{
  const float HIGHLIGHT_SCALE = 1.00f;
  const float NORMAL_SCALE = 0.65f;
  const float SCALE_RATIO = 0.4f;
  const float SCALE_RATIO_CLOSER = 0.18f;
  
  Texture mNormalTexture;
  Texture mHighlightTexture;
  AudioClip mVo;
  Transform mTransform;
  LhLessonMenu mLhLessonMenu;
  float mOriginalY;
  public int pIdx;  
  bool mActive = false;
  bool mHighlighting = false;
  bool mLocked = false;
  [System.NonSerialized]
  public bool mEnabled = true;
  float mScale = 0.8f;
  
  public bool pLocked
  {
    get
    {
      return mLocked;
    }
  }
  
  /// <summary>
  /// Of the ITouchCallback members, only OnTap does any work; the rest are left empty.
  /// </summary>
  public void OnTouch () { }
  public void OnFingerUp (int inFingerID, Vector2 inVecPosition) { }
  public void OnFingerDown (int inFingerId, Vector2 inVecPosition) { }
  public void OnZoom (bool inZoomIn, float inDist) { }
  public void OnRotate (bool inRight) { }
  public void OnDragStart (Vector2 inPosition, int inFingerID) { }
  public void OnDragEnd (Vector2 inPosition, int inFingerID) { }
  public void OnDrag (Vector2 inNewPosition, Vector2 inOldPosition, int inFingerID) { }
  public void OnGesture (string inGesture) { }
  public void OnFlick (int inFingerID,
      Vector2 inVecPosition, 
      Vector2 inDeltaPos,
      int inDirection, int inMagnitude) { }
  
  void Awake () 
  {
    // The transform is cached in Awake, so SetScaleRatio can scale the hat before Start runs;
    // SetScaleRatio still checks for null.
    if ( mTransform == null )
    {
      mTransform = gameObject.transform;
    } 
  }

  void Start () 
  {
    mLhLessonMenu = (LhLessonMenu) GameObject.Find( "PfLearningHouse" ).GetComponent( "LhLessonMenu" );
    mHighlighting = false;
    TouchManager.AddListener( this, 10 );
    mOriginalY = mTransform.position.y;
  }
  
  void OnMouseUp () 
  { 
    if( mLhLessonMenu.mToolbarInterface._NotInteractive
      || !mActive || mLocked )
    {
      return; 
    }
    
    // Mouse-up highlighting happens only in the editor; outside it, only the OnTap path highlights
    // the hat.
    if ( Application.isEditor )
    {
      SetHighlight( true );
    }
  }

  void OnMouseEnter()
  {
    if ( !mActive )
    {
      return;
    }  
  }
  
  void OnMouseExit() { }
  
  public void OnTap (int intFingers, Vector2 vecPosition) 
  {
    if ( mLhLessonMenu._BlockInput || mLocked || mLhLessonMenu.pIntroPlaying || !mActive || ( UiInterface.GetGlobalMouseOverItem() != null ) )
    {
      return;
    }
    Ray vRay = Camera.main.ScreenPointToRay (vecPosition);
    RaycastHit vHit = new RaycastHit ();
    // Casts up to 100 units from the main camera through the tap point and acts only if the hit is
    // this hat. A hat that is already highlighted is not selected again.
    bool vResult = Physics.Raycast(vRay, out vHit, 100);
    if( vResult && ( vHit.transform == transform ) )
    { 
      if ( mHighlighting == false )
      {
        SetHighlight( true );
      }
    }
  }
  
  public void SetScaleRatio( float range )
  {
    // The slope changes from 0.4 to 0.18 at range 1.2. For example, range 1.0 gives 0.65 + 0.4 =
    // 1.05, and range 2.0 gives 0.65 + 0.36 = 1.01.
    if ( range < 1.2f )
    {
      mScale = NORMAL_SCALE +  range * SCALE_RATIO;
    }
    else
    {
      mScale = NORMAL_SCALE +  range * SCALE_RATIO_CLOSER;
    }
    if ( mTransform != null )
    {
      mTransform.localScale = new Vector3( mScale, mScale, mScale );
    }
  }
  
  public void SetLocked( bool inLocked )
  {
    mLocked = inLocked;
  }

  public void SetHighlight( bool highlight )
  {
    // Acts only on a real change of state and while UiExitDB.mIsDbOpen is false, so repeated calls
    // do not resend MouseUpHat or replay the voice-over.
    if ( ( mHighlighting != highlight ) && !UiExitDB.mIsDbOpen )
    {
      mHighlighting = highlight;
      if ( highlight )
      {
        // SetHighlight can run before Start has looked up the lesson menu, for example through
        // SetTextures, so the menu is found here when needed.
        if ( mLhLessonMenu == null )
        {
          mLhLessonMenu = (LhLessonMenu) GameObject.Find( "PfLearningHouse" ).GetComponent( "LhLessonMenu" );
        }
        mLhLessonMenu.SendMessage( "MouseUpHat", pIdx );
        UtUtilities.SetObjectTexture( gameObject, 1, mHighlightTexture );
        UtUtilities.SetLayerRecursively( gameObject, 0 );
        if ( ( mLhLessonMenu != null ) && ( mLhLessonMenu.pIntroPlaying == false ) && ( mVo != null ) )
        {
          SnChannel.Play( mVo, "VO_Pool", -15, true, this.gameObject );
        }
      }
      else
      {
        UtUtilities.SetObjectTexture( gameObject, 1, mNormalTexture );
        UtUtilities.SetLayerRecursively( gameObject, 13 );
      }
    }
  }
  
  public void SetActive( bool active )
  {
    mActive = active;
  }
  
  public void SetTextures( Texture inNormal, Texture inHighlight )
  {
    mNormalTexture = inNormal;
    mHighlightTexture = inHighlight;
    // Setting mHighlighting to true lets the following SetHighlight(false) pass its change check
    // and apply the normal texture and layer.
    mHighlighting = true;
    SetHighlight( false );   
  }
  
  public void SetVo( AudioClip inVo )
  {
    mVo = inVo;
  }
}
