/*
 * Moves a comet object from star to star, draws a line behind it, and circles the last target once
 * nothing more is waiting. DtDotsMain passes each target through MoveComet, and before the first
 * star of a set it hands over a fresh line object through SetLR. Targets that arrive while the
 * comet is still flying are queued, and Update replays them one at a time. When the comet reaches
 * a target and the queue is empty, it switches to orbiting and sends CometDoneMoving back to
 * DtDotsMain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DtComet : MonoBehaviour {
  
  private List<GameObject> mLR = null; 
  
  private DtDotsMain mDtMain;
  
  private bool mOrbit;
  private bool mMoving;
  private Vector3 mDest;
  /// <summary>
  /// Index into mLR of the line being drawn. It stays -1 until SetLR is first called, so a
  /// MoveComet with pos 0 needs SetLR to run before it.
  /// </summary>
  private int mCurLR = -1;
  private int pNumVertices;
  private bool pAddVertex;
  
  public int pPos = - 1;
  
  private float mRadAngle;
  private float mRadIncrement;
  private float mRotTime = 100;

  private bool mDrawLine;
  private LineRenderer mLineRenderer = null;
  private TrailRenderer mTrailRenderer = null;

  private Queue<Vector3> mQueue;

  // Use this for initialization
  void Start () {
  	mDtMain = (DtDotsMain)GameObject.Find("PfDtMain").GetComponent("DtDotsMain");
    mRadAngle = 0.0f;
    // Update adds this step to the angle once per frame, so a full circle takes mRotTime frames:
    // 2π/100 radians per frame.
    mRadIncrement = (2.0f * Mathf.PI) / mRotTime;
    mQueue = new Queue<Vector3>();
    mLR = new List<GameObject>();
  }
  
  // Update is called once per frame
  void Update () {
  
    if (mMoving) {
      float epsilon = 0.1f;
      // The Lerp below only approaches the target and never lands on it exactly, so arrival is
      // judged per axis within epsilon rather than by equality.
      if (Mathf.Abs(mDest.x - transform.position.x) <= epsilon &&
        Mathf.Abs(mDest.y - transform.position.y) <= epsilon &&
        Mathf.Abs(mDest.z - transform.position.z) <= epsilon) {

        GameObject star = GameObject.Find("Dot0"+pPos);
        DtStar ds = (DtStar)star.GetComponent("DtStar");
        ds.StopSpin();
        
        if (mQueue.Count == 0) {
          UtDebug.Log("reached target location, stop moving");
          mMoving = false;
          mOrbit = true;
          mDtMain.SendMessage("CometDoneMoving");
        }
        else {   
          // mMoving must be cleared before calling MoveComet, or the point would only be queued
          // again instead of starting the next leg. pPos is advanced here because queued points
          // carry no index.
          mMoving = false;
          ++pPos;
          MoveComet(mQueue.Dequeue(), pPos, mDest);  
        }
        
      } else {        
        // Each frame covers a fraction deltaTime*2 of the remaining distance, so the comet slows
        // as it nears mDest.
        transform.position = Vector3.Lerp(transform.position, mDest, Time.deltaTime * 2.0f);
        if (mDrawLine) {
          // On the first frame of a leg one vertex is appended. Every later frame moves that last
          // vertex to the comet, so the line grows behind it.
          if (pAddVertex) {
            ++pNumVertices;
            mLineRenderer.SetVertexCount(pNumVertices);
            pAddVertex = false;
          }
        
          mLineRenderer.SetPosition(pNumVertices-1, transform.position);
        }
      }
    
    } else if (mOrbit) {
    
      // Circles mDest with radius 1.1 in x and y and keeps the current z.
      float x_pos = 1.1f * Mathf.Cos(mRadAngle);  
      float y_pos = 1.1f * Mathf.Sin(mRadAngle);
      
      mRadAngle += mRadIncrement;
      transform.position = new Vector3(x_pos+mDest.x, y_pos+mDest.y, transform.position.z);
    }  
  }
  
  public void MoveComet(Vector3 inDest, int pos, Vector3 prevPos)  
  {  
    Vector3 dest = new Vector3(inDest.x, inDest.y, 0.5f);
    Vector3 prev = new Vector3(prevPos.x, prevPos.y, 0.5f);
    
    // A move requested mid-flight is queued. Its pos argument is dropped, and Update rebuilds it
    // by incrementing pPos.
    if (mMoving) { 
      mQueue.Enqueue(dest);
    } else {
      mOrbit = false;
      pPos = pos;
      mDest = dest;
      mMoving = true;
      mDrawLine = true;
      pAddVertex = true;
    
      // The first star of a line only seeds vertex 0 at the star and moves the line object there.
      // No line follows the comet on this leg.
      if (pos == 0) {
        UtDebug.Log("set up LineRenderer vertex 0");
        mDrawLine = false;
        ++pNumVertices;
        mLineRenderer.SetVertexCount(pNumVertices);
        mLineRenderer.SetPosition(pNumVertices-1, dest);

        mLR[mCurLR].transform.position = dest;
      }
    
      else {
        // Later legs add a fixed vertex at the previous star, and Update then appends the vertex
        // that tracks the comet.
        ++pNumVertices;
        mLineRenderer.SetVertexCount(pNumVertices);
        mLineRenderer.SetPosition(pNumVertices-1, prev);  
      }
    }   
  } 
  
  public void StopOrbit () {
    mOrbit = false;
  }
  
  public void FadeOut() {
    DtFadeObj fo = (DtFadeObj)this.gameObject.GetComponent("DtFadeObj");
    fo.FadeOut(mDtMain, "", "comet");

    // Every line handed over by SetLR fades along with the comet.
    for (int count = 0; count < mLR.Count; ++count) {
      LineRenderer lr = (LineRenderer)mLR[count].GetComponent(typeof(LineRenderer));
      DtFadeObj fo2 = (DtFadeObj)lr.GetComponent("DtFadeObj");
      fo2.FadeOut(mDtMain, "", "line");
    }  
    
    EllipsoidParticleEmitter ep = (EllipsoidParticleEmitter)GameObject.Find("PfPrtCometSparkle").GetComponent("EllipsoidParticleEmitter");
    ep.emit = false;
  }
 
  public void SetLR(GameObject inLR) {
    mLR.Add(inLR);
    ++mCurLR;
    // A new line resets the vertex count, so MoveComet builds it from vertex 0 again.
    pNumVertices = 0;
    mLineRenderer = (LineRenderer)mLR[mCurLR].GetComponent(typeof(LineRenderer));

    float r = 248f/255f;
    float g = 1.0f;
    float b = 208f/255f;
    mLineRenderer.SetColors(new Color(r,g,b,1.0f), new Color(r,g,b,1.0f));
  }
}
