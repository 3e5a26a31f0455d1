/*
 * Drives one bug object that wanders over a ground surface and can be dragged with the mouse
 * between the open play area and a box region. Update runs every frame unless the main UI reports
 * a pause. A left press inside the bug's MainRoot bounds claims it through the shared static drag
 * slot and removes it from the main UI's tracking. The bug then follows the cursor, and on release
 * it is handed back through AddBugToPlay or AddBugToBox. While not stopped, each frame also steers
 * it through random turns and straight runs and snaps it onto the surface found by a downward ray.
 */
using UnityEngine;
using System;

public class BuBugBehavior : MonoBehaviour
{
    /// <summary>
    /// Play area bounds on the world X/Z plane; GetStartLocation spawns on these edges and
    /// wandering bugs that cross them are turned back.
    /// </summary>
    private const float PLAY_AREA_MIN_X = -16.0f;
    private const float PLAY_AREA_MAX_X = 6.0f;
    private const float PLAY_AREA_MIN_Z = -16.0f;
    private const float PLAY_AREA_MAX_Z = 9.0f;
    /// <summary>
    /// Range of the world distance moved per frame, picked anew at the start of each straight run.
    /// </summary>
    private const float BUG_SPEED_MIN = 0.01f;
    private const float BUG_SPEED_MAX = 0.07f;

    protected UiBuMain mBuMain;

    /// <summary>
    /// Bug currently held, shared by all instances; a press only picks up a bug while this is null,
    /// so at most one is dragged at a time.
    /// </summary>
    public static BuBugBehavior mDragItem = null;


    private GameObject mMainRoot;
    /// <summary>
    /// Box region on the X/Z plane: x 5 to 15 and z -7 to 6.5.
    /// </summary>
    private static Rect mBoxRect = new Rect(5.0f, -7.0f, 10.0f, 13.5f);
    /// <summary>
    /// Built from the constants: x -16 to 6 and z -16 to 9, so width 22 and height 25.
    /// </summary>
    private static Rect mPlayArea = new Rect(PLAY_AREA_MIN_X, PLAY_AREA_MIN_Z, PLAY_AREA_MAX_X - PLAY_AREA_MIN_X, PLAY_AREA_MAX_Z - PLAY_AREA_MIN_Z);

    private int mColor;
    private int mShape;
    private int mBugID;
    private int mSlotID;
    private bool mDragging = false;
    /// <summary>
    /// Static, so once one bug claims a press every other instance ignores it.
    /// </summary>
    private static BuBugBehavior mClickedBug = null;

    /// <summary>
    /// Wander state: while mBugRotate is set the yaw moves mBugRotationStep degrees per frame until
    /// mBugRotationCount reaches mBugRotation; otherwise mBugSteps counts down a straight run, and
    /// reaching 0 picks a new turn.
    /// </summary>
    private bool mBugRotate = false;
    private float mBugRotation = 0;
    private float mBugRotationCount = 0;
    private int mBugSteps = 0;
    private bool mStopped = true;
    private float mBugSpeed = 0.04f;
    private float mBugRotationStep = 0.3f;
    private int mBugRotationDir = -1;
    private float mPiDiv = (float)(Math.PI / 180.0);


    public virtual void Awake ()
    {

    }

    public virtual void Start()
    {

        // Update dereferences mBuMain every frame, so the scene must hold PfUiBuMain with a
        // UiBuMain component before this runs.
        mBuMain = (UiBuMain)GameObject.Find("PfUiBuMain").GetComponent("UiBuMain");

        // Expects a root-level object named after this bug with a MainRoot child; its renderer
        // bounds are the click target, and SetMainRoot can replace it.
        string path = "/" + this.gameObject.name + "/MainRoot";
        mMainRoot = GameObject.Find(path);
    }

    /// <summary>
    /// Spawn point on one play area edge chosen by bugID % 4, at a random height of 1 to 3. For
    /// example, ID 5 gives 1, the min-X edge with z from -16 to -8; multiples of 4 and negative
    /// remainders fall to the max-Z edge.
    /// </summary>
    public static Vector3 GetStartLocation(int bugID)
    {
        Vector3 loc = new Vector3(0.0f, 0.0f, 0.0f);
        float height = UnityEngine.Random.Range(1.0f, 3.0f);
        switch (bugID % 4)
        {
            case 1:
                loc = new Vector3(PLAY_AREA_MIN_X, height, UnityEngine.Random.Range(PLAY_AREA_MIN_Z, -8.0f));
                break;

            case 2:
                loc = new Vector3(UnityEngine.Random.Range(-8.0f, PLAY_AREA_MAX_X), height, PLAY_AREA_MIN_Z);
                break;

            case 3:
                loc = new Vector3(PLAY_AREA_MAX_X, height, UnityEngine.Random.Range(-8.0f, PLAY_AREA_MAX_Z));
                break;

            default:
                loc = new Vector3(UnityEngine.Random.Range(-8.0f, PLAY_AREA_MAX_X), height, PLAY_AREA_MAX_Z);
                break;
        }

        return loc;
    }

    public void SetBugProperties(int bugColor, int bugShape, int bugID)
    {
        mColor = bugColor;
        mShape = bugShape;
        mBugID = bugID;
    }

    public void SetMainRoot(GameObject mainRoot)
    {
        mMainRoot = mainRoot;
    }

    public int GetColor()
    {
        return mColor;
    }

    public int GetShape()
    {
        return mShape;
    }

    public int GetID()
    {
        return mBugID;
    }

    public int GetSlotID()
    {
        return mSlotID;
    }

    public void SetSlotID(int slotID)
    {
        mSlotID = slotID;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the first straight run lasts 30 to 199
    /// frames.
    /// </summary>
    public void StartBug()
    {
        mBugSteps = UnityEngine.Random.Range(30, 200);
        mStopped = false;
    }

    /// <summary>
    /// Resets the heading to world-aligned; Update then leaves position and rotation alone until
    /// StartBug.
    /// </summary>
    public void StopBug()
    {
        mStopped = true;
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
    }

    private void Update()
    {
        if ( mBuMain.IsPaused() )
        {
            return;
        }

        // Press: only a bug whose MainRoot footprint holds the cursor claims it, and only while
        // the click shield is off and nothing else is held.
        if (Input.GetMouseButtonDown(0) && mClickedBug == null && !mBuMain.IsClickShieldEnabled())
        {
            Vector3 mouseLoc = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 newMouse = new Vector2(mouseLoc.x, mouseLoc.z);

            if (mMainRoot != null)
            {
                Rect mainRootWorldRect = new Rect(mMainRoot.renderer.bounds.min.x, mMainRoot.renderer.bounds.min.z, mMainRoot.renderer.bounds.size.x, mMainRoot.renderer.bounds.size.z);

                if (mainRootWorldRect.Contains(newMouse) && mDragItem == null)
                {
                    mClickedBug = this;
                    mDragItem = this;
                    mDragging = true;
                    StartBug();

                    // Out of the main UI's tracking for the whole drag; every release branch below
                    // adds it back to play or to the box.
                    mBuMain.RemoveBug(this);
                    if ( ! gameObject.animation.isPlaying )
                    {
                        gameObject.animation.Play();
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0) && mClickedBug != null && mDragging)
        {
            Vector3 mouseLoc = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 newMouse = new Vector2(mouseLoc.x, mouseLoc.z);

            if (mDragging)
            {
                // The play area is tested first, so a drop at x 5 to 6, where it overlaps the box,
                // lands in play.
                if (mPlayArea.Contains(newMouse))
                {
                    mClickedBug = null;
                    mDragging = false;
                    mDragItem = null;
                    mBuMain.AddBugToPlay(this);
                    // The movement step later in this same frame raycasts down and snaps the bug
                    // onto the surface.
                    transform.position = new Vector3(mouseLoc.x, UnityEngine.Random.Range(1.0f, 3.0f), mouseLoc.z);
                    gameObject.animation.Play();
                    StartBug();
                }
                else if (mBoxRect.Contains(newMouse))
                { 
                    mClickedBug = null;
                    mDragging = false;
                    mDragItem = null;
                    // The main UI decides whether the box takes the bug at that point; on success
                    // it stops there, otherwise it returns to play.
                    if ( mBuMain.AddBugToBox(this, newMouse) )
                    {
                        gameObject.animation.Stop();
                        StopBug();
                    }
                    else
                    {
                        mClickedBug = null;
                        mDragging = false;
                        mDragItem = null;
                        mBuMain.AddBugToPlay(this);
                        // Play area center: x -16 + 22 / 2 = -5 and z -16 + 25 / 2 = -3.5.
                        transform.position = new Vector3(mPlayArea.x + mPlayArea.width / 2.0f, UnityEngine.Random.Range(1.0f, 3.0f), mPlayArea.y + mPlayArea.height / 2.0f);
                        gameObject.animation.Play();
                        StartBug();
                    }
                }
                else
                {
                    mClickedBug = null;
                    mDragging = false;
                    mDragItem = null;
                    mBuMain.AddBugToPlay(this);
                    transform.position = new Vector3(mPlayArea.x + mPlayArea.width / 2.0f, UnityEngine.Random.Range(1.0f, 3.0f), mPlayArea.y + mPlayArea.height / 2.0f);
                    gameObject.animation.Play();
                    StartBug();
                }
            }
        }

        // A held bug tracks the cursor's X/Z at a fixed height of 10.
        if ( mDragging )
        {
            Vector3 mouseLoc = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(mouseLoc.x, 10.0f, mouseLoc.z);
        }

        if (!mStopped)
        {
            float newRot = transform.rotation.eulerAngles.y;
            // Straight run finished: choose a total turn of 0 to 360 degrees in 5 to 30 degree
            // steps, a new speed and the next run length.
            if (mBugSteps == 0)
            {
                mBugSteps = UnityEngine.Random.Range(30, 200);
                mBugRotationStep = UnityEngine.Random.Range(5.0f, 30.0f);
                mBugRotation = UnityEngine.Random.Range(0.0f, 360.0f);
                mBugSpeed = UnityEngine.Random.Range(BUG_SPEED_MIN, BUG_SPEED_MAX);
                mBugRotate = true;
                mBugRotationCount = 0.0f;
                // Gives -10 to 9, so yaw increases for 9 of the 20 values and decreases for the
                // other 11.
                mBugRotationDir = UnityEngine.Random.Range(-10, 10);
            }

            if (mBugRotate)
            {
                if (mBugRotationDir > 0)
                {
                    newRot += mBugRotationStep;
                }
                else
                {
                    newRot -= mBugRotationStep;
                }
                // The count is checked after stepping, so a 100 degree turn at 30 degree steps
                // takes 4 frames and ends at 120.
                mBugRotationCount += mBugRotationStep;
                if (mBugRotationCount >= mBugRotation)
                {
                    mBugRotate = false;
                }
            }
            else
            {
                mBugSteps--;
            }
            Vector2 newPos = new Vector2(transform.position.x,transform.position.z);
            // A free bug outside the play area gets a heading aimed back inward, chosen by which
            // edge it crossed with X checked before Z, and starts a fresh straight run.
            if (!mPlayArea.Contains(newPos) && !mDragging )
            {
                if (transform.position.x > PLAY_AREA_MAX_X)
                {
                    newRot = UnityEngine.Random.Range(10.0f, 170.0f);
                } 
                else if (transform.position.x < PLAY_AREA_MIN_X)
                {
                    newRot = UnityEngine.Random.Range(170.0f, 350.0f);
                }
                else if (transform.position.z > PLAY_AREA_MAX_Z)
                {
                    // This range passes 360; the wrap below maps values over 360 back, so 400
                    // becomes 40.
                    newRot = UnityEngine.Random.Range(280.0f, 440.0f);
                }
                else
                {
                    newRot = UnityEngine.Random.Range(100.0f, 260.0f);
                }

                mBugRotate = false;
                mBugSteps = UnityEngine.Random.Range(30, 200);
            }
            if (newRot < 0)
            {
                if (newRot < -360.0f)
                {
                    newRot += 360.0f;
                }
            }
            else if (newRot > 360.0f)
            {
                newRot -= 360.0f;
            }
            transform.rotation = Quaternion.Euler(0.0f, newRot, 0.0f);
            if ( ! mDragging )
            {
                // Moves mBugSpeed along (-sin yaw, -cos yaw) in world space, opposite to the
                // forward of a yaw-only rotation; yaw 90 moves toward -X.
                transform.Translate(-mBugSpeed * (float)Math.Sin(newRot * mPiDiv), 0.0f, -mBugSpeed * (float)Math.Cos(newRot * mPiDiv), Space.World);

                // Casts from 5 units above the bug for up to 100 units; with no hit the bug keeps
                // its flat pose and height.
                Vector3 start = new Vector3(transform.position.x, transform.position.y + 5.0f, transform.position.z);
                Vector3 dir = new Vector3(0.0f, -1.0f, 0.0f);
                RaycastHit hitInfo = new RaycastHit();
                if (Physics.Raycast(start, dir, out hitInfo, 100.0f))
                {
                    transform.position = hitInfo.point;
                    // Two cross products project the forward direction onto the hit surface, so
                    // the bug faces along it with the normal as up and tilts with the slope.
                    Vector3 lookat = Vector3.Cross(hitInfo.normal, transform.forward);
                    lookat = Vector3.Cross(lookat, hitInfo.normal);
                    transform.LookAt(transform.position + lookat, hitInfo.normal);
                    transform.Translate(0.0f, 1.7f, 0.0f, Space.World);
                }
            }
        }
    }
}
