/*
 * Moves an object along a path. Start builds the nodes: the object's own pose first, then each
 * child of SplineObject in order, each stamped with its cumulative distance and the time to reach
 * it at Speed. Update advances a clock, finds the segment holding it and interpolates position and
 * rotation within that segment. Scale follows the progress of the whole run.
 */
using System.Collections.Generic;
using UnityEngine;

// Moves its object from where it stands through the child nodes of SplineObject at Speed (units a second),
// turning with the nodes and scaling toward _EndScale; at the end it starts again if Looping, else sets mEndReached.
public class LhDecorSpline : MonoBehaviour
{
    public Transform SplineObject;
    public float Speed = 1.0f;
    public bool Looping = false;
    public Vector3 _EndScale = Vector3.one;
    public bool mEndReached = false;

    private List<SplineNode> mNodes;
    private Vector3 mStartScale;
    private float mTime;

    private void Start()
    {
        mNodes = new List<SplineNode>();
        mStartScale = transform.localScale;
        AddNode(transform.position, transform.rotation);
        foreach (Transform node in SplineObject)
        {
            AddNode(node.position, node.rotation);
        }
    }

    private void AddNode(Vector3 inPoint, Quaternion inRotation)
    {
        SplineNode node = new SplineNode();
        node.mPoint = inPoint;
        node.mQuat = inRotation;
        if (mNodes.Count > 0)
        {
            SplineNode last = mNodes[mNodes.Count - 1];
            // Example: with Speed 2 and legs of 3 and 4 units, the nodes get distances 0, 3 and 7
            // and times 0, 1.5 and 3.5.
            node.mDistance = last.mDistance + Vector3.Distance(last.mPoint, inPoint);
            node.mTime = node.mDistance / Speed;
        }
        mNodes.Add(node);
    }

    private void Update()
    {
        if (mEndReached)
        {
            return;
        }
        mTime += Time.deltaTime;
        SplineNode end = mNodes[mNodes.Count - 1];
        if (mTime >= end.mTime)
        {
            if (Looping)
            {
                mTime = 0.0f;
            }
            else
            {
                mTime = end.mTime;
                mEndReached = true;
            }
        }
        // The scan stops at the last node at most, so nodes i-1 and i always form a segment, even
        // when mTime is past every node time.
        int i = 1;
        while (i < mNodes.Count - 1 && mNodes[i].mTime < mTime)
        {
            i++;
        }
        SplineNode from = mNodes[i - 1];
        SplineNode to = mNodes[i];
        // Two nodes with the same time give a zero-length segment, and the object snaps to the
        // later node instead of dividing by zero.
        float t = to.mTime > from.mTime ? (mTime - from.mTime) / (to.mTime - from.mTime) : 1.0f;
        transform.position = Vector3.Lerp(from.mPoint, to.mPoint, t);
        transform.rotation = Quaternion.Slerp(from.mQuat, to.mQuat, t);
        transform.localScale = Vector3.Lerp(mStartScale, _EndScale, end.mTime > 0.0f ? mTime / end.mTime : 1.0f);
    }
}
