// Stand-in for UnityEngine.Transform: a hierarchy of local positions, rotations and scales, with world values
// computed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's local position, rotation and scale and derives world values by
    /// walking up through mParent, combining the parent's rotation, lossy scale and position.
    /// </summary>
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component, IEnumerable
    {
        private Transform mParent;
        internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            // Keeps the world position and rotation but leaves localScale unchanged, unlike
            // Unity's parent setter, which also adjusts local scale so that the world scale stays
            // the same.
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                if (mParent != null)
                    mParent.mChildren.Remove(this);
                mParent = value;
                if (mParent != null)
                    mParent.mChildren.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        internal void SetParentLocal(Transform inParent)
        {
            mParent = inParent;
            inParent.mChildren.Add(this);
        }

        public Transform root { get { return mParent == null ? this : mParent.root; } }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }

        // This transform and all below it, depth first.
        internal List<Transform> AllInTree()
        {
            List<Transform> all = new List<Transform>();
            all.Add(this);
            for (int i = 0; i < all.Count; i++)
                all.AddRange(all[i].mChildren);
            return all;
        }

        public Transform Find(string inPath)
        {
            Transform cur = this;
            foreach (string part in inPath.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.mChildren)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                    return null;
                cur = next;
            }
            return cur;
        }

        public Vector3 lossyScale
        {
            get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
            set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 inPoint)
        {
            return position + rotation * Vector3.Scale(lossyScale, inPoint);
        }

        public Vector3 InverseTransformPoint(Vector3 inPoint)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (inPoint - position);
            Vector3 s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public Vector3 TransformDirection(Vector3 inDirection)
        {
            return rotation * inDirection;
        }

        public void Translate(Vector3 inTranslation)
        {
            Translate(inTranslation, Space.Self);
        }

        public void Translate(Vector3 inTranslation, Space inRelativeTo)
        {
            position += inRelativeTo == Space.World ? inTranslation : rotation * inTranslation;
        }

        public void Translate(float inX, float inY, float inZ)
        {
            Translate(new Vector3(inX, inY, inZ));
        }

        public void Translate(float inX, float inY, float inZ, Space inRelativeTo)
        {
            Translate(new Vector3(inX, inY, inZ), inRelativeTo);
        }

        public void Rotate(Vector3 inEulerAngles)
        {
            Rotate(inEulerAngles, Space.Self);
        }

        public void Rotate(Vector3 inEulerAngles, Space inRelativeTo)
        {
            Quaternion q = Quaternion.Euler(inEulerAngles);
            if (inRelativeTo == Space.Self)
                localRotation = localRotation * q;
            else
                rotation = q * rotation;
        }

        public void Rotate(float inX, float inY, float inZ)
        {
            Rotate(new Vector3(inX, inY, inZ));
        }

        public void Rotate(float inX, float inY, float inZ, Space inRelativeTo)
        {
            Rotate(new Vector3(inX, inY, inZ), inRelativeTo);
        }

        public void LookAt(Transform inTarget)
        {
            LookAt(inTarget.position);
        }

        public void LookAt(Vector3 inWorldPosition)
        {
            Vector3 dir = inWorldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir);
        }

        public void LookAt(Vector3 inWorldPosition, Vector3 inWorldUp)
        {
            Vector3 dir = inWorldPosition - position;
            if (dir.sqrMagnitude > 0f)
                rotation = Quaternion.LookRotation(dir, inWorldUp);
        }
    }
}
