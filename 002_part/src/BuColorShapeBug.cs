/*
 * Pairs one bug's color, shape and ID with a GameObject, and moves that object in a random flat
 * wander each time UpdateBugLoc is called. A new instance is stopped, so StartBug must come before
 * any movement; StopBug freezes it again without touching its rotation. Each step alternates
 * random turns and straight runs, and it uses no ground raycast.
 */
using UnityEngine;

public class BuColorShapeBug
{
	/// <summary>
	/// Wander bounds on the X/Z plane, x -15 to 2 and z -15 to 7; the midpoints -6.5 and -4 split
	/// them into the quadrants used by GetStartLocation.
	/// </summary>
	private const float MIN_X = -15.0f;
	private const float MAX_X =   2.0f;
	private const float MIN_Z = -15.0f;
	private const float MAX_Z =   7.0f;

    private int mColor;
    private int mShape;
    private int mBugID;

    private GameObject mObject;
    private bool mBugRotate = false;
    private float mBugRotation = 0;
    private float mBugRotationCount = 0;
    private int mBugSteps = 0;
    private bool mStopped = true;
    private float mBugSpeed = 0.04f;
    private float mBugRotationStep = 0.3f;
    private int mBugRotationDir = -1;
    private float mPiDiv = (float) (System.Math.PI / 180.0);

    public BuColorShapeBug(int bugColor, int bugShape, int bugID, GameObject bugObj)
    {
        mColor = bugColor;
        mShape = bugShape;
        mBugID = bugID;
        mObject = bugObj;
        mStopped = true;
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

	public GameObject GetBugObject()
	{
		return mObject;
	}

	/// <summary>
	/// Random point at height 0 in one quadrant picked by bugID % 4: 1 is low X and low Z, 2 high X
	/// and low Z, 3 low X and high Z, anything else high X and high Z. ID 6 gives 2: x from -6.5 to
	/// 2 and z from -15 to -4.
	/// </summary>
	public static Vector3 GetStartLocation( int bugID )
	{
		Vector3 loc = new Vector3( 0.0f, 0.0f, 0.0f);
		switch( bugID % 4 )
		{
		case 1:
			loc = new Vector3( Random.Range(MIN_X,( MIN_X + MAX_X )/2.0f), 0.0f, Random.Range( MIN_Z, ( MIN_Z + MAX_Z )/2.0f ) );
			break;

		case 2:
			loc = new Vector3( Random.Range(( MIN_X + MAX_X )/2.0f,MAX_X), 0.0f, Random.Range( MIN_Z, ( MIN_Z + MAX_Z )/2.0f ) );
			break;

		case 3:
			loc = new Vector3( Random.Range(MIN_X,( MIN_X + MAX_X )/2.0f), 0.0f, Random.Range( ( MIN_Z + MAX_Z )/2.0f, MAX_Z) );
			break;

		default:
			loc = new Vector3( Random.Range(( MIN_X + MAX_X )/2.0f,MAX_X), 0.0f, Random.Range( ( MIN_Z + MAX_Z )/2.0f, MAX_Z) );
			break;
		}

		return loc;
	}

    /// <summary>
    /// Half the time the bug opens with a 30 to 199 frame straight run; otherwise steps start at 0,
    /// so the first update picks a turn at once.
    /// </summary>
    public void StartBug()
    {
        if (Random.Range(0, 2) == 1)
        {
            mBugSteps = Random.Range(30, 200);
        }
        else
        {
            mBugSteps = 0;
        }
        mStopped = false;
    }

    public void StopBug()
    {
        mStopped = true;
	}

    /// <summary>
    /// One step: turn or count down a straight run, reverse when outside the bounds, wrap the yaw,
    /// then move mBugSpeed along (-sin yaw, -cos yaw).
    /// </summary>
    public void UpdateBugLoc()
    {
        if (!mStopped)
        {
            float newRot = mObject.transform.rotation.eulerAngles.y;
            if (mBugSteps == 0)
            {
                mBugSteps = Random.Range(30, 200);
                mBugRotationStep = Random.Range(5.0f, 30.0f);
                mBugRotation = Random.Range(0.0f, 360.0f);
                mBugSpeed = Random.Range(0.015f, 0.05f);
                mBugRotate = true;
                mBugRotationCount = 0.0f;
                // Gives -10 to 9; 1 to 9 increase yaw and -10 to 0 decrease it.
                mBugRotationDir = Random.Range(-10, 10);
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

            // Outside the bounds the heading turns 180 degrees, so this step moves back the way
            // the bug came.
            if (mObject.transform.position.x < MIN_X || mObject.transform.position.z < MIN_Z ||
                mObject.transform.position.x > MAX_X || mObject.transform.position.z > MAX_Z)
            {
                newRot += 180.0f;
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
            mObject.transform.rotation = Quaternion.Euler(0.0f, newRot, 0.0f);
            mObject.transform.Translate(-mBugSpeed * (float)System.Math.Sin(newRot * mPiDiv), 0.0f, -mBugSpeed * (float)System.Math.Cos(newRot * mPiDiv), Space.World);
		}
    }
}
