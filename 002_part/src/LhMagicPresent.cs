/*
 * Animates a present from a start point to a destination, growing it from a tenth of full scale.
 * ShowPresent starts the motion, and Update eases it each frame with the same rate and tolerance
 * as LhMagicCard. On arrival it notifies the LhLessonMenu on PfLearningHouse with
 * DoneRevealPresent.
 */
using UnityEngine;

public class LhMagicPresent : MonoBehaviour 
{
  LhLessonMenu mLhLessonMenu;
  Vector3 mDest;
  Vector3 mFullScale;
  bool mReveal;
    
  void Start () 
  {
     mReveal = false;
     mFullScale = new Vector3 (1.00f, 1.00f, 1.00f);
     mLhLessonMenu = (LhLessonMenu) GameObject.Find( "PfLearningHouse" ).GetComponent( "LhLessonMenu" );
  }
  
  void Update () 
  {
    if ( mReveal )
    {
      float moveTolerance = 0.05f;
      // Stops when every axis is within 0.05 units of mDest, then snaps the scale to 1 and reports
      // once, since mReveal is cleared first.
      if ( ( Mathf.Abs( mDest.x - transform.position.x ) <= moveTolerance ) && 
          ( System.Math.Abs( mDest.y - transform.position.y ) <= moveTolerance ) && 
          ( System.Math.Abs( mDest.z - transform.position.z ) <= moveTolerance ) )
      {
        mReveal = false;
        transform.localScale = mFullScale;
        UtDebug.Log( "present reached target location, stop moving" );
        mLhLessonMenu.SendMessage( "DoneRevealPresent" );
      }
      else
      {
        transform.position = Vector3.Lerp( transform.position, mDest, Time.deltaTime * 2.6f * 2.5f );	
        transform.localScale = Vector3.Lerp( transform.localScale, mFullScale, Time.deltaTime * 2.6f * 2.5f );
      }
    }
  }
  
  public void ShowPresent(Vector3 start, Vector3 dest)
  {
    mDest = dest;
    this.transform.position = start;
    this.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
    mReveal = true;
  }
}
