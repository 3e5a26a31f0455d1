/*
 * Plain data holder for one spline node: position, rotation, time values and distance.
 */
using UnityEngine;

public class SplineNode
{
    public Vector3 mPoint = new Vector3(0f, 0f, 0f);
    public Quaternion mQuat = new Quaternion(0f, 0f, 0f, 0f);

    public float mTime = 0f;
    public float mTimeFactor = 0f;
    public float mDistance = 0f;
}
