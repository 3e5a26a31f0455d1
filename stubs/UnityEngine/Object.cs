// Stand-in for UnityEngine.Object: names, Unity's null semantics (a destroyed object equals null),
// Instantiate as a deep copy, Destroy at the end of the frame, DontDestroyOnLoad.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string mName = "";
        internal bool mDestroyed;
        internal bool mKeepOnLoad;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static implicit operator bool(Object inObject)
        {
            return !ReferenceEquals(inObject, null) && !inObject.mDestroyed;
        }

        public static bool operator ==(Object inA, Object inB)
        {
            bool aNull = !(bool)inA;
            bool bNull = !(bool)inB;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(inA, inB);
        }

        public static bool operator !=(Object inA, Object inB)
        {
            return !(inA == inB);
        }

        public override bool Equals(object inOther)
        {
            return inOther is Object && this == (Object)inOther;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        // The copy of an asset such as a Material or a Mesh: a shallow field copy.
        internal virtual Object CloneAsset()
        {
            Object copy = (Object)MemberwiseClone();
            return copy;
        }

        public static Object Instantiate(Object inOriginal)
        {
            return Host.Instantiate(inOriginal, null, null);
        }

        public static Object Instantiate(Object inOriginal, Vector3 inPosition, Quaternion inRotation)
        {
            return Host.Instantiate(inOriginal, inPosition, inRotation);
        }

        public static void Destroy(Object inObject)
        {
            Host.Destroy(inObject, 0f);
        }

        public static void Destroy(Object inObject, float inDelay)
        {
            Host.Destroy(inObject, inDelay);
        }

        public static void DontDestroyOnLoad(Object inObject)
        {
            GameObject go = inObject as GameObject;
            if (inObject is Component)
                go = ((Component)inObject).gameObject;
            if (go != null)
                go.transform.root.gameObject.mKeepOnLoad = true;
            else if (inObject != null)
                inObject.mKeepOnLoad = true;
        }

        public static Object[] FindObjectsOfTypeAll(Type inType)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.AllObjects())
            {
                if (inType.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.mComponents)
                {
                    if (inType.IsInstanceOfType(c))
                        found.Add(c);
                }
            }
            return found.ToArray();
        }

    }
}
