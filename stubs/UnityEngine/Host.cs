// The host's side of the engine stand-in (what the Unity player does around the scripts): the scene's objects,
// the table of levels and LoadLevel, the frame loop with a fixed time step, the lifecycle messages, coroutines,
// the input the host sets for the next frame, and the printed log of what happens. After a level's objects wake,
// OnLevelWasLoaded(index) goes to every behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;

        private static List<GameObject> sObjects = new List<GameObject>();
        private static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        private static List<Component> sTickers = new List<Component>();
        private static List<Coroutine> sCoroutines = new List<Coroutine>();
        private static List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
        private static List<GameObject> sPendingWake = new List<GameObject>();
        private static Dictionary<string, Action> sLevels = new Dictionary<string, Action>();
        private static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
        private static int sDeferWake;
        private static bool sInFrame;
        private static string sPendingLevel;
        private static GameObject sMouseOver;
        private static GameObject sMouseDownOn;

        public static readonly List<string> Log = new List<string>();
        public static bool Echo = true;

        public static void Print(string inLine)
        {
            Log.Add(inLine);
            if (Echo)
                Console.WriteLine(inLine);
        }

        // Forget everything: the scene, the levels, time, input, prefs and the log; the same random draws (a test's
        // fresh start).
        public static void Reset()
        {
            foreach (GameObject go in sObjects)
            {
                go.mDestroyed = true;
                foreach (Component c in go.mComponents)
                    c.mDestroyed = true;
            }
            sObjects.Clear();
            sBehaviours.Clear();
            sTickers.Clear();
            sCoroutines.Clear();
            sDestroyQueue.Clear();
            sPendingWake.Clear();
            sLevels.Clear();
            sDeferWake = 0;
            sInFrame = false;
            sPendingLevel = null;
            sMouseOver = null;
            sMouseDownOn = null;
            Log.Clear();
            Time.time = 0f;
            Time.deltaTime = FrameTime;
            Time.frameCount = 0;
            Input.sMouseHeld = Input.sMouseWasHeld = Input.sReset = false;
            Input.sKeysHeld.Clear();
            Input.sKeysWereHeld.Clear();
            PlayerPrefs.sValues.Clear();
            // Application.platform reads Android after Reset on whatever machine runs the code,
            // whereas Unity reports the platform actually running.
            Application.platform = RuntimePlatform.Android;
            iPhoneSettings.generation = iPhoneGeneration.Unknown;
            Random.InitState(0);
            Application.isQuitting = false;
            Application.loadedLevelName = null;
        }

        public static void RegisterLevel(string inName, Action inSetUp)
        {
            sLevels[inName] = inSetUp;
        }

        public static bool HasLevel(string inName)
        {
            return sLevels.ContainsKey(inName);
        }

        internal static void LoadLevel(string inName)
        {
            if (sInFrame)
            {
                sPendingLevel = inName;
                return;
            }
            Action setUp;
            if (!sLevels.TryGetValue(inName, out setUp))
            {
                Debug.LogError("Level '" + inName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Print("[level] " + inName);
            foreach (GameObject go in sObjects.ToArray())
            {
                if (go.transform.parent == null && !go.mKeepOnLoad)
                    DestroyNow(go);
            }
            Application.loadedLevelName = inName;
            BeginSetUp();
            setUp();
            EndSetUp();
            // The index sent is the level's position among the names given to RegisterLevel, in
            // the dictionary's key order, whereas Unity passes the level's index in the build
            // settings.
            SendToAll("OnLevelWasLoaded", new List<string>(sLevels.Keys).IndexOf(inName));
        }

        // A message with its value to every running behaviour.
        private static void SendToAll(string inMessage, object inValue)
        {
            foreach (MonoBehaviour mb in sBehaviours.ToArray())
            {
                if (Runs(mb))
                    Invoke(mb, inMessage, inValue);
            }
        }

        // Objects made between these two calls wake (Awake, OnEnable) together at the end, as a loaded scene does.
        public static void BeginSetUp()
        {
            sDeferWake++;
        }

        public static void EndSetUp()
        {
            if (--sDeferWake > 0)
                return;
            List<GameObject> pending = new List<GameObject>(sPendingWake);
            sPendingWake.Clear();
            foreach (GameObject go in pending)
                Wake(go);
        }

        // A prefab: an object kept as an asset, outside the scene; Instantiate puts a copy into the scene.
        public static GameObject Prefab(string inName)
        {
            return new GameObject(inName, true);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            return sObjects.ToArray();
        }

        internal static void Register(GameObject inObject)
        {
            inObject.mInScene = true;
            sObjects.Add(inObject);
        }

        internal static void ComponentAdded(Component inComponent)
        {
            GameObject go = inComponent.gameObject;
            if (!go.mInScene)
                return;
            AddToLists(inComponent);
            if (sDeferWake > 0)
            {
                if (!sPendingWake.Contains(go))
                    sPendingWake.Add(go);
            }
            else if (go.activeInHierarchy && inComponent is MonoBehaviour)
            {
                WakeBehaviour((MonoBehaviour)inComponent);
            }
        }

        private static void AddToLists(Component inComponent)
        {
            if (inComponent is MonoBehaviour)
                sBehaviours.Add((MonoBehaviour)inComponent);
            MethodInfo tick = inComponent.GetType().GetMethod("Tick", BindingFlags.Instance | BindingFlags.NonPublic);
            if (tick != null && tick.DeclaringType != typeof(Component))
                sTickers.Add(inComponent);
        }

        private static void Wake(GameObject inObject)
        {
            if (inObject.mDestroyed || !inObject.activeInHierarchy)
                return;
            foreach (Component c in inObject.mComponents.ToArray())
            {
                if (c is MonoBehaviour)
                    WakeBehaviour((MonoBehaviour)c);
            }
        }

        private static void WakeBehaviour(MonoBehaviour inBehaviour)
        {
            if (inBehaviour.mDestroyed || !inBehaviour.gameObject.activeInHierarchy)
                return;
            if (!inBehaviour.mAwoken)
            {
                inBehaviour.mAwoken = true;
                Invoke(inBehaviour, "Awake", null);
            }
            if (inBehaviour.mEnabled && !inBehaviour.mOnEnableDone && inBehaviour.gameObject.activeInHierarchy)
            {
                inBehaviour.mOnEnableDone = true;
                Invoke(inBehaviour, "OnEnable", null);
            }
        }

        private static void Disable(MonoBehaviour inBehaviour)
        {
            if (!inBehaviour.mOnEnableDone)
                return;
            inBehaviour.mOnEnableDone = false;
            Invoke(inBehaviour, "OnDisable", null);
        }

        internal static List<GameObject> CollectActiveTree(GameObject inRoot)
        {
            List<GameObject> active = new List<GameObject>();
            foreach (Transform t in inRoot.transform.AllInTree())
            {
                if (t.gameObject.activeInHierarchy)
                    active.Add(t.gameObject);
            }
            return active;
        }

        internal static void ActivationChanged(GameObject inRoot, List<GameObject> inActiveBefore)
        {
            if (!inRoot.mInScene)
                return;
            foreach (Transform t in inRoot.transform.AllInTree())
            {
                GameObject go = t.gameObject;
                bool was = inActiveBefore.Contains(go);
                bool now = go.activeInHierarchy;
                if (now && !was)
                {
                    if (sDeferWake > 0)
                    {
                        if (!sPendingWake.Contains(go))
                            sPendingWake.Add(go);
                    }
                    else
                    {
                        Wake(go);
                    }
                }
                else if (was && !now)
                {
                    foreach (Component c in go.mComponents.ToArray())
                    {
                        if (c is MonoBehaviour)
                            Disable((MonoBehaviour)c);
                    }
                    sCoroutines.RemoveAll(r => r.mOwner.gameObject == go);
                }
            }
        }

        internal static void EnabledChanged(Behaviour inBehaviour)
        {
            MonoBehaviour mb = inBehaviour as MonoBehaviour;
            if (mb == null || !mb.gameObject.mInScene || sPendingWake.Contains(mb.gameObject))
                return;
            if (mb.mEnabled)
                WakeBehaviour(mb);
            else
                Disable(mb);
        }

        public static Type FindType(string inName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in a.GetTypes())
                {
                    if (t.Name == inName && typeof(Component).IsAssignableFrom(t))
                        return t;
                }
            }
            throw new ArgumentException("No component class named " + inName);
        }

        // The method inName on the type or a base type, public or not; with inValue, one taking it is preferred.
        internal static MethodInfo FindMethod(Type inType, string inName, object inValue)
        {
            string key = inType.FullName + ":" + inName + ":" + (inValue == null ? "" : inValue.GetType().FullName);
            MethodInfo found;
            if (sMethods.TryGetValue(key, out found))
                return found;
            for (Type t = inType; t != null && found == null; t = t.BaseType)
            {
                MethodInfo noArgs = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != inName)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (inValue == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(inValue)))
                        found = m;
                    else if (ps.Length == 0)
                        noArgs = m;
                }
                if (found == null)
                    found = noArgs;
            }
            sMethods[key] = found;
            return found;
        }

        // Calls the method by name, as a message; false when the component has none.
        internal static bool Invoke(Component inTarget, string inName, object inValue)
        {
            MethodInfo m = FindMethod(inTarget.GetType(), inName, inValue);
            if (m == null)
                return false;
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { inValue };
            try
            {
                object result = m.Invoke(inTarget, args);
                if (result is IEnumerator && inTarget is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)inTarget, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Print("[exception] " + e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour inOwner, IEnumerator inRoutine)
        {
            Coroutine c = new Coroutine();
            c.mOwner = inOwner;
            c.mRoutine = inRoutine;
            sCoroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine inRoutine)
        {
            bool more;
            try
            {
                more = inRoutine.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Print("[exception] " + e);
                more = false;
            }
            if (!more)
            {
                inRoutine.mDone = true;
                sCoroutines.Remove(inRoutine);
                return;
            }
            object y = inRoutine.mRoutine.Current;
            inRoutine.mWaitFor = null;
            // Any yielded value other than WaitForSeconds, a Coroutine or an IEnumerator resumes
            // the routine on the next frame after Update; this includes null, WaitForEndOfFrame
            // and WaitForFixedUpdate. Unity resumes WaitForEndOfFrame at the end of the same frame
            // and WaitForFixedUpdate after the next FixedUpdate.
            inRoutine.mWakeTime = Time.time + FrameTime / 2f;
            if (y is WaitForSeconds)
                inRoutine.mWakeTime = Time.time + ((WaitForSeconds)y).mSeconds - FrameTime / 2f;
            else if (y is Coroutine)
                inRoutine.mWaitFor = (Coroutine)y;
            else if (y is IEnumerator)
                inRoutine.mWaitFor = StartCoroutine(inRoutine.mOwner, (IEnumerator)y);
        }

        public static Object Instantiate(Object inOriginal, Vector3? inPosition, Quaternion? inRotation)
        {
            GameObject source = inOriginal as GameObject;
            if (inOriginal is Component)
                source = ((Component)inOriginal).gameObject;
            if (source == null)
                return inOriginal.CloneAsset();

            Dictionary<object, object> map = new Dictionary<object, object>();
            BeginSetUp();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (inPosition.HasValue)
                copy.transform.position = inPosition.Value;
            if (inRotation.HasValue)
                copy.transform.rotation = inRotation.Value;
            foreach (KeyValuePair<object, object> kv in map)
            {
                if (kv.Key is Component && !(kv.Key is Transform))
                    Cloner.CopyFields(kv.Key, kv.Value, map);
            }
            // When Instantiate runs inside an outer BeginSetUp and EndSetUp, as during a level's
            // set-up, the clones' Awake and OnEnable wait for the outer EndSetUp and so come after
            // Instantiate returns, whereas Unity calls Awake on an active instance before
            // Instantiate returns.
            EndSetUp();
            return (Object)map[inOriginal];
        }

        private static GameObject CloneTree(GameObject inSource, Dictionary<object, object> inMap)
        {
            GameObject copy = new GameObject(inSource.name);
            copy.mActiveSelf = inSource.mActiveSelf;
            copy.layer = inSource.layer;
            copy.tag = inSource.tag;
            inMap[inSource] = copy;
            inMap[inSource.transform] = copy.transform;
            copy.transform.localPosition = inSource.transform.localPosition;
            copy.transform.localRotation = inSource.transform.localRotation;
            copy.transform.localScale = inSource.transform.localScale;
            foreach (Component c in inSource.mComponents)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.mGameObject = copy;
                copy.mComponents.Add(cc);
                inMap[c] = cc;
            }
            foreach (Transform child in inSource.transform.mChildren)
            {
                GameObject childCopy = CloneTree(child.gameObject, inMap);
                childCopy.transform.SetParentLocal(copy.transform);
            }
            foreach (Component c in copy.mComponents)
            {
                if (!(c is Transform))
                    ComponentAdded(c);
            }
            if (!sPendingWake.Contains(copy))
                sPendingWake.Add(copy);
            return copy;
        }

        internal static void Destroy(Object inObject, float inDelay)
        {
            if (!(bool)inObject)
                return;
            sDestroyQueue.Add(new KeyValuePair<Object, float>(inObject, Time.time + inDelay));
            // Destruction happens at the end of Step, after LateUpdate and OnGUI, or at once when
            // called outside a frame with no delay; a delayed destroy outside a frame waits for a
            // later Step. Unity always delays destruction until after the current Update loop and
            // never destroys inside the Destroy call.
            if (!sInFrame && inDelay <= 0f)
                FlushDestroyed();
        }

        private static void FlushDestroyed()
        {
            foreach (KeyValuePair<Object, float> kv in sDestroyQueue.ToArray())
            {
                if (kv.Value > Time.time + FrameTime / 2f)
                    continue;
                sDestroyQueue.Remove(kv);
                DestroyNow(kv.Key);
            }
        }

        private static void DestroyNow(Object inObject)
        {
            if (inObject.mDestroyed)
                return;
            if (inObject is GameObject)
            {
                GameObject go = (GameObject)inObject;
                List<Transform> tree = go.transform.AllInTree();
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.mComponents.ToArray())
                    {
                        if (c is MonoBehaviour)
                            Disable((MonoBehaviour)c);
                    }
                }
                foreach (Transform t in tree)
                {
                    foreach (Component c in t.gameObject.mComponents.ToArray())
                        DestroyComponent(c);
                    t.gameObject.mDestroyed = true;
                    sObjects.Remove(t.gameObject);
                    sPendingWake.Remove(t.gameObject);
                }
                if (go.transform.parent != null)
                    go.transform.parent.mChildren.Remove(go.transform);
            }
            else if (inObject is Component)
            {
                Component c = (Component)inObject;
                if (c is MonoBehaviour)
                    Disable((MonoBehaviour)c);
                DestroyComponent(c);
                c.gameObject.mComponents.Remove(c);
            }
            else
            {
                inObject.mDestroyed = true;
            }
        }

        private static void DestroyComponent(Component inComponent)
        {
            MonoBehaviour mb = inComponent as MonoBehaviour;
            if (mb != null)
            {
                if (mb.mAwoken)
                    Invoke(mb, "OnDestroy", null);
                sCoroutines.RemoveAll(r => r.mOwner == mb);
                sBehaviours.Remove(mb);
            }
            sTickers.Remove(inComponent);
            inComponent.mDestroyed = true;
        }

        // The app sent to the background (true) or brought back: OnApplicationPause to every running behaviour.
        public static void Pause(bool inPaused)
        {
            Print(inPaused ? "[app] Paused" : "[app] Resumed");
            SendToAll("OnApplicationPause", inPaused);
        }

        // Host input for the frames that follow.
        public static void SetMouse(Vector3 inScreenPosition, bool inHeld)
        {
            Input.sMousePosition = inScreenPosition;
            Input.sMouseHeld = inHeld;
        }

        public static void SetKey(KeyCode inKey, bool inHeld)
        {
            if (inHeld)
                Input.sKeysHeld.Add(inKey);
            else
                Input.sKeysHeld.Remove(inKey);
        }

        private static bool Runs(MonoBehaviour inBehaviour)
        {
            return !inBehaviour.mDestroyed && inBehaviour.mEnabled && inBehaviour.mAwoken && inBehaviour.gameObject.activeInHierarchy;
        }

        // One frame: Start, FixedUpdate, the mouse messages, Update, coroutines, the engine's animation and sound,
        // LateUpdate, OnGUI; then destruction and a level load that the frame asked for.
        public static void Step()
        {
            Time.frameCount++;
            // Every frame lasts exactly FrameTime, so 50 calls to Step advance Time.time by one
            // second, whereas in Unity deltaTime is the measured length of the last frame.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            sInFrame = true;
            try
            {
                MonoBehaviour[] all = sBehaviours.ToArray();
                foreach (MonoBehaviour mb in all)
                {
                    if (Runs(mb) && !mb.mStarted)
                    {
                        mb.mStarted = true;
                        Invoke(mb, "Start", null);
                    }
                }
                // FixedUpdate runs exactly once per frame, before Update, with the same time step,
                // whereas Unity runs it zero or more times per frame, once for each fixed time
                // step that has passed.
                CallAll(all, "FixedUpdate");
                MouseMessages();
                CallAll(all, "Update");
                foreach (Coroutine c in sCoroutines.ToArray())
                {
                    if (c.mDone || c.mWakeTime > Time.time || (c.mWaitFor != null && !c.mWaitFor.mDone))
                        continue;
                    Advance(c);
                }
                foreach (Component c in sTickers.ToArray())
                {
                    if (!c.mDestroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).mEnabled))
                        c.Tick();
                }
                CallAll(all, "LateUpdate");
                GUI.BeginFrame();
                // OnGUI is called once per frame here, with GUI.Drawn cleared just before, whereas
                // Unity calls OnGUI several times per frame, once for each GUI event such as
                // layout and repaint.
                CallAll(all, "OnGUI");
            }
            finally
            {
                sInFrame = false;
            }
            FlushDestroyed();
            Input.sMouseWasHeld = Input.sMouseHeld;
            Input.sKeysWereHeld = new HashSet<KeyCode>(Input.sKeysHeld);
            Input.sReset = false;
            if (sPendingLevel != null)
            {
                string level = sPendingLevel;
                sPendingLevel = null;
                LoadLevel(level);
            }
        }

        private static void CallAll(MonoBehaviour[] inBehaviours, string inMessage)
        {
            foreach (MonoBehaviour mb in inBehaviours)
            {
                if (Runs(mb) && mb.mStarted)
                    Invoke(mb, inMessage, null);
            }
        }

        public static void Run(float inSeconds)
        {
            int frames = (int)Math.Round(inSeconds / FrameTime);
            for (int i = 0; i < frames && !Application.isQuitting; i++)
                Step();
        }

        // OnMouseEnter/Over/Exit/Down/Up to the collider under the pointer, through the main camera and its layers.
        private static void MouseMessages()
        {
            Camera cam = Camera.main;
            GameObject over = null;
            RaycastHit hit;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, cam.cullingMask))
                over = hit.collider.gameObject;
            if (over != sMouseOver)
            {
                if (sMouseOver)
                    SendMouse(sMouseOver, "OnMouseExit");
                sMouseOver = over;
                if (over != null)
                    SendMouse(over, "OnMouseEnter");
            }
            if (sMouseOver)
                SendMouse(sMouseOver, "OnMouseOver");
            if (Input.GetMouseButtonDown(0) && sMouseOver)
            {
                sMouseDownOn = sMouseOver;
                SendMouse(sMouseDownOn, "OnMouseDown");
            }
            // Unity also sends OnMouseDrag on each frame the button stays held after OnMouseDown,
            // but that message is never sent here.
            if (Input.GetMouseButtonUp(0) && sMouseDownOn)
            {
                GameObject downOn = sMouseDownOn;
                sMouseDownOn = null;
                SendMouse(downOn, "OnMouseUp");
                if (downOn == sMouseOver)
                    SendMouse(downOn, "OnMouseUpAsButton");
            }
        }

        private static void SendMouse(GameObject inObject, string inMessage)
        {
            foreach (Component c in inObject.mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Runs(mb))
                    Invoke(mb, inMessage, null);
            }
        }
    }
}
