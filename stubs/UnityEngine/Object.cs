// Stand-in for UnityEngine.Object: names, Unity's null semantics (a destroyed object equals null),
// Instantiate as a deep copy, Destroy at the end of the frame, DontDestroyOnLoad; FindObjectsOfTypeAll lists the
// scene's objects and components and the assets they hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object with names, equality in which a destroyed object counts as null,
    /// Instantiate and Destroy handed to Host, DontDestroyOnLoad and a search over the scene.
    /// ToString here gives the short type name, as "name (GameObject)", where Unity also prints the
    /// namespace, as "name (UnityEngine.GameObject)".
    /// </summary>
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
            return (Object)MemberwiseClone();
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

        /// <summary>
        /// Unlike Unity's search over every loaded object, this returns only the scene's
        /// GameObjects, their components, and the textures, audio clips, meshes and materials
        /// reached from those components' fields.
        /// </summary>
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
            foreach (Object asset in LiveAssets())
            {
                if (inType.IsInstanceOfType(asset))
                    found.Add(asset);
            }
            return found.ToArray();
        }

        // The loaded assets (textures, audio clips, meshes, materials): as Unity keeps loaded what the scene
        // references, those reached through the fields of the scene's components, their lists and the game's own
        // objects that they hold.
        private static List<Object> LiveAssets()
        {
            HashSet<object> seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
            List<Object> assets = new List<Object>();
            foreach (GameObject go in Host.AllObjects())
            {
                foreach (Component c in go.mComponents)
                    Reach(c, seen, assets);
            }
            return assets;
        }

        private static void Reach(object inValue, HashSet<object> inSeen, List<Object> inAssets)
        {
            if (inValue == null || inValue is string || inValue.GetType().IsValueType || inValue is GameObject || !inSeen.Add(inValue))
                return;
            if (inValue is Texture || inValue is AudioClip || inValue is Mesh || inValue is Material)
            {
                if (!((Object)inValue).mDestroyed)
                    inAssets.Add((Object)inValue);
                if (!(inValue is Material))
                    return;
            }
            if (inValue is Array && inValue.GetType().GetElementType().IsValueType)
                return;
            if (inValue is IDictionary)
            {
                foreach (object v in ((IDictionary)inValue).Values)
                    Reach(v, inSeen, inAssets);
                return;
            }
            if (inValue is IEnumerable && !(inValue is Object))
            {
                foreach (object v in (IEnumerable)inValue)
                    Reach(v, inSeen, inAssets);
                return;
            }
            for (Type t = inValue.GetType(); t != null && !(t.Namespace ?? "").StartsWith("System"); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    Reach(f.GetValue(inValue), inSeen, inAssets);
            }
        }

    }
}
