// Stand-in for UnityEngine.MonoBehaviour: the lifecycle messages (Awake, OnEnable, Start, Update, FixedUpdate,
// LateUpdate, OnGUI, OnDisable, OnDestroy) are called by the frame loop in Host; coroutines run there too.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mOnEnableDone;

        public Coroutine StartCoroutine(IEnumerator inRoutine)
        {
            return Host.StartCoroutine(this, inRoutine);
        }

        public Coroutine StartCoroutine(string inMethodName)
        {
            return StartCoroutine(inMethodName, null);
        }

        public Coroutine StartCoroutine(string inMethodName, object inValue)
        {
            MethodInfo m = Host.FindMethod(GetType(), inMethodName, inValue);
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { inValue };
            return Host.StartCoroutine(this, (IEnumerator)m.Invoke(this, args));
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;

        public WaitForSeconds(float inSeconds)
        {
            mSeconds = inSeconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal bool mDone;
        internal float mWakeTime;
        internal Coroutine mWaitFor;
    }
}
