// Part of the engine stand-in's Instantiate: copies a component's fields into its copy as Unity's serializer does
// (public or [SerializeField] fields of a script; every field of an engine component), with references to objects
// inside the copied tree pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    internal static class Cloner
    {
        private static readonly object Skip = new object();
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void CopyFields(object inSource, object inTarget, Dictionary<object, object> inMap)
        {
            bool engine = inSource.GetType().Namespace == "UnityEngine";
            for (Type t = inSource.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!engine && !Serialized(f))
                        continue;
                    object value = Copy(f.GetValue(inSource), inMap, engine);
                    if (value != Skip)
                        f.SetValue(inTarget, value);
                }
            }
            if (inSource is Behaviour)
                ((Behaviour)inTarget).mEnabled = ((Behaviour)inSource).mEnabled;
            ((Component)inTarget).AfterCopy();
        }

        private static bool Serialized(FieldInfo inField)
        {
            if (inField.IsNotSerialized || inField.IsInitOnly)
                return false;
            return inField.IsPublic || inField.IsDefined(typeof(SerializeField), false);
        }

        private static object Element(object inValue, Dictionary<object, object> inMap, bool inEngine)
        {
            object copy = Copy(inValue, inMap, inEngine);
            return copy == Skip ? inValue : copy;
        }

        private static object Copy(object inValue, Dictionary<object, object> inMap, bool inEngine)
        {
            // A null field of a [Serializable] class stays null in the copy, whereas Unity's
            // serializer gives the copy a new default instance of that class.
            if (inValue == null || inValue is string || inValue.GetType().IsValueType)
                return inValue;
            object mapped;
            if (inMap.TryGetValue(inValue, out mapped))
                return mapped;
            if (inValue is Object)
                return inValue;
            if (inValue is Array)
            {
                Array a = (Array)inValue;
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Element(a.GetValue(i), inMap, inEngine), i);
                return copy;
            }
            // Any generic IList is copied here, while Unity's serializer keeps only List<T> among
            // generic collections.
            if (inValue is IList && inValue.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(inValue.GetType());
                foreach (object o in (IList)inValue)
                    copy.Add(Element(o, inMap, inEngine));
                return copy;
            }
            if (inEngine)
                return inValue;
            if (inValue.GetType().IsSerializable)
            {
                object copy = Activator.CreateInstance(inValue.GetType(), true);
                for (Type t = inValue.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        object value = Serialized(f) ? Copy(f.GetValue(inValue), inMap, false) : Skip;
                        if (value != Skip)
                            f.SetValue(copy, value);
                    }
                }
                return copy;
            }
            return Skip;
        }
    }
}
