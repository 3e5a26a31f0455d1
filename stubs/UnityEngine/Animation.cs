// Stand-in for the legacy Animation component: named clips with the length the level set-up gives them, states
// that run with time (speed, wrap mode), and clip events sent as messages when the time passes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter;
        public AnimationState animationState;
    }

    // A clip is an asset shared by every object that plays it, events included.
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        internal List<AnimationEvent> mEvents = new List<AnimationEvent>();

        public AnimationClip()
        {
        }

        public AnimationClip(string inName, float inLength)
        {
            name = inName;
            length = inLength;
        }

        // The same event added again (a script that adds its events each time it starts) is kept once.
        public void AddEvent(AnimationEvent inEvent)
        {
            foreach (AnimationEvent e in mEvents)
            {
                if (e.functionName == inEvent.functionName && e.time == inEvent.time && e.stringParameter == inEvent.stringParameter)
                    return;
            }
            mEvents.Add(inEvent);
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public bool enabled;
        internal bool mFresh;

        public string name { get { return clip.name; } }
        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        // The clips, set by the level set-up.
        public AnimationClip[] clips = new AnimationClip[0];
        private Dictionary<string, AnimationState> mStates;

        private Dictionary<string, AnimationState> States
        {
            get
            {
                if (mStates == null)
                {
                    mStates = new Dictionary<string, AnimationState>();
                    foreach (AnimationClip c in clips)
                        mStates[c.name] = new AnimationState { clip = c };
                    if (clip != null && !mStates.ContainsKey(clip.name))
                        mStates[clip.name] = new AnimationState { clip = clip };
                }
                return mStates;
            }
        }

        public AnimationState this[string inName]
        {
            get
            {
                AnimationState s;
                return States.TryGetValue(inName, out s) ? s : null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States.Values).GetEnumerator();
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States.Values)
                {
                    if (s.enabled)
                        return true;
                }
                return false;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Starts the state where its time stands (0 unless the caller set it), stopping the others.
        public bool Play(string inName)
        {
            AnimationState s = this[inName];
            if (s == null)
                return false;
            foreach (AnimationState other in States.Values)
            {
                if (other != s && other.enabled)
                {
                    other.enabled = false;
                    other.time = 0f;
                }
            }
            if (!s.enabled)
            {
                s.enabled = true;
                s.mFresh = true;
            }
            return true;
        }

        public bool Play(string inName, PlayMode inMode)
        {
            // The play mode is ignored and every other state is stopped, as Unity does only with
            // StopAll; Unity's StopSameLayer stops just the states on the same layer.
            return Play(inName);
        }

        public void CrossFade(string inName)
        {
            // Switches at once with no blend, unlike Unity, which fades the weights over a default
            // of 0.3 seconds.
            Play(inName);
        }

        public void Stop()
        {
            foreach (AnimationState s in States.Values)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Stop(string inName)
        {
            AnimationState s = this[inName];
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        internal override void AfterCopy()
        {
            mStates = null;
        }

        internal override void Tick()
        {
            foreach (AnimationState s in new List<AnimationState>(States.Values))
            {
                if (s.enabled)
                    Advance(s, Time.deltaTime);
            }
        }

        private void Advance(AnimationState inState, float inDelta)
        {
            WrapMode mode = inState.wrapMode != WrapMode.Default ? inState.wrapMode : wrapMode != WrapMode.Default ? wrapMode : inState.clip.wrapMode;
            float from = inState.time;
            float to = from + inDelta * inState.speed;
            float length = inState.length;
            bool fresh = inState.mFresh;
            inState.mFresh = false;
            // PingPong wraps back to the start like Loop, while Unity plays it backwards on every
            // other pass.
            bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            if (loops && length > 0f && to >= length)
            {
                Fire(inState, from, length, fresh);
                inState.time = to - length;
                Fire(inState, 0f, inState.time, true);
                return;
            }
            bool ends = to >= length || to < 0f;
            to = Mathf.Clamp(to, 0f, length);
            inState.time = to;
            Fire(inState, from, to, fresh);
            if (ends && mode != WrapMode.ClampForever && inState.enabled)
            {
                inState.enabled = false;
                inState.time = 0f;
            }
        }

        // Events whose time lies between the two times (the starting time itself only on a fresh start).
        private void Fire(AnimationState inState, float inFrom, float inTo, bool inIncludeStart)
        {
            foreach (AnimationEvent e in inState.clip.mEvents.ToArray())
            {
                bool passed = inTo >= inFrom
                    ? (e.time > inFrom || (inIncludeStart && e.time == inFrom)) && e.time <= inTo
                    : (e.time < inFrom || (inIncludeStart && e.time == inFrom)) && e.time >= inTo;
                if (passed && gameObject.activeInHierarchy)
                {
                    e.animationState = inState;
                    // An event with no matching method is dropped silently, whereas Unity logs an
                    // error that the event has no receiver.
                    gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
