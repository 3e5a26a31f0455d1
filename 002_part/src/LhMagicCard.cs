/*
 * Runs a face-down lesson card that flies in, grows to full size and reports clicks to the
 * LhLessonMenu on PfLearningHouse. ShowCard places it at a start point at a tenth of full scale
 * and starts the motion. Update eases it toward the destination each frame and sends
 * DoneRevealCard on arrival. A mouse-up, or a tap whose ray hits its collider, sends CardSelected
 * with the index given to InitCard. InitCard and UnReveal disable the collider, and ShowCard and
 * Reveal enable it.
 */
using UnityEngine;

/// <summary>
/// Handle behaviors of the magic card. (face-down card to reveal lessons.)
/// This does message passing to the LhLessonMenu instance under PfLearningHouse when user clicks the card.
/// </summary>
public class LhMagicCard : MonoBehaviour, ITouchCallback
{
  LhLessonMenu mLhLessonMenu;
  /// <summary>
  /// Lesson index sent with CardSelected; it stays -1 until InitCard is called.
  /// </summary>
  int pLessonIdx;
  BoxCollider mCollider = null;
  Vector3 mDest;
  Vector3 mFullScale;

  /// <summary>
  /// True while the card is still travelling; Update does nothing once it is false.
  /// </summary>
  public bool mReveal = false;
  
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
  
  void Start () 
  {
    mReveal = false;
    mFullScale = new Vector3 (1.00f, 1.00f, 1.00f);
    pLessonIdx = -1;
    mLhLessonMenu = (LhLessonMenu) GameObject.Find( "PfLearningHouse" ).GetComponent( "LhLessonMenu" );
    TouchManager.AddListener( this, 20 );
    mCollider = gameObject.GetComponent<BoxCollider>();
  }
  
  void Update ()
  { 
    if ( mReveal )
    {
      float moveTolerance = 0.05f;
      // Arrival is judged separately on each axis, within 0.05 units, so the card stops near mDest
      // rather than exactly on it.
      if ( ( Mathf.Abs( mDest.x - transform.position.x ) <= moveTolerance ) && 
           ( System.Math.Abs( mDest.y - transform.position.y ) <= moveTolerance ) && 
           ( System.Math.Abs( mDest.z - transform.position.z ) <= moveTolerance ) )
      {
        mReveal = false;
        transform.localScale = mFullScale;
        mLhLessonMenu.SendMessage( "DoneRevealCard" );
      }
      else
      {
        // Each frame covers a fraction deltaTime*6.5 of the remaining distance, about 0.108 at 60
        // fps, so the motion slows as the card nears the target.
        transform.position = Vector3.Lerp( transform.position, mDest, Time.deltaTime * 2.6f * 2.5f );	
        transform.localScale = Vector3.Lerp( transform.localScale, mFullScale, Time.deltaTime * 2.6f * 2.5f );
      }
    }
  }
  
  void OnMouseUp ()
  {
    mLhLessonMenu.SendMessage( "CardSelected", pLessonIdx ); 
  }
  
  public void OnTap (int intFingers, Vector2 vecPosition) 
  {
    Ray vRay = Camera.main.ScreenPointToRay (vecPosition);
    RaycastHit vHit = new RaycastHit ();
    // Only taps whose screen ray hits this card's own collider within 100 units select it.
    bool vResult = collider.Raycast(vRay, out vHit, 100);
    if( vResult ) 
    { 
      mLhLessonMenu.SendMessage( "CardSelected", pLessonIdx ); 
    }
  }
  
  public void InitCard( int idx )
  {
    pLessonIdx = idx;
    mReveal = false;
    if ( mCollider != null )
    {
      mCollider.enabled = false;
    }
  }

  public void UnReveal()
  {
    mReveal = false;
    if ( mCollider != null )
    {
      mCollider.enabled = false;
    }
  }
  
  public void Reveal()
  {
    mReveal = true;
    if ( mCollider != null )
    {
      mCollider.enabled = true;
    }
  }
  
  public void ShowCard(Vector3 start, Vector3 dest)
  {
    mDest = dest;
    this.transform.position = start;
    this.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
    mReveal = true;
    if ( mCollider != null )
    {
      mCollider.enabled = true;
    }
  }
}
