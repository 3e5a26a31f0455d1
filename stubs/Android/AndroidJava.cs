// Stand-in for Unity's Android bridge (AndroidJNI, AndroidJavaClass, AndroidJavaObject): a Java class is found as
// the C# class of the same full name in this folder, and its static methods and fields are called by reflection.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            // Does nothing and returns 0, whereas Unity attaches the calling thread to the Java VM
            // and returns 0 on success.
            return 0;
        }
    }

    public class AndroidJavaObject
    {
        public string mJavaClass;

        public AndroidJavaObject(string inClassName)
        {
            mJavaClass = inClassName;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private Type mType;

        public AndroidJavaClass(string inClassName) : base(inClassName)
        {
            mType = typeof(AndroidJavaClass).Assembly.GetType(inClassName);
            if (mType == null)
                throw new Exception("java.lang.ClassNotFoundException: " + inClassName);
        }

        public void CallStatic(string inMethod, params object[] inArgs)
        {
            Call(inMethod, inArgs);
        }

        public T CallStatic<T>(string inMethod, params object[] inArgs)
        {
            return (T)Call(inMethod, inArgs);
        }

        public T GetStatic<T>(string inField)
        {
            FieldInfo f = mType.GetField(inField, BindingFlags.Static | BindingFlags.Public);
            if (f == null)
                throw new Exception("java.lang.NoSuchFieldError: " + inField);
            return (T)f.GetValue(null);
        }

        private object Call(string inMethod, object[] inArgs)
        {
            Type[] types = Array.ConvertAll(inArgs, a => a == null ? typeof(object) : a.GetType());
            MethodInfo m = mType.GetMethod(inMethod, BindingFlags.Static | BindingFlags.Public, null, types, null);
            if (m == null)
                throw new Exception("java.lang.NoSuchMethodError: " + inMethod);
            return m.Invoke(null, inArgs);
        }
    }
}
