// Stand-in for UnityEngine.GameObject: components, activity (active and activeInHierarchy),
// Find by name or path among active objects, and SendMessage to public or non-public methods.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mInScene;
        private Transform mTransform;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string inName)
        {
            name = inName;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Host.Register(this);
        }

        // A prefab: kept as an asset, outside the scene, until it is instantiated.
        internal GameObject(string inName, bool inAsset)
        {
            name = inName;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (!inAsset)
                Host.Register(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = mTransform.parent;
                return mActiveSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool inActive)
        {
            if (mActiveSelf == inActive)
                return;
            List<GameObject> before = Host.CollectActiveTree(this);
            mActiveSelf = inActive;
            Host.ActivationChanged(this, before);
        }

        public void SetActiveRecursively(bool inActive)
        {
            List<GameObject> before = Host.CollectActiveTree(this);
            foreach (Transform t in mTransform.AllInTree())
                t.gameObject.mActiveSelf = inActive;
            Host.ActivationChanged(this, before);
        }

        public Component AddComponent(Type inType)
        {
            Component c = (Component)Activator.CreateInstance(inType, true);
            c.mGameObject = this;
            mComponents.Add(c);
            Host.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string inClassName)
        {
            return AddComponent(Host.FindType(inClassName));
        }

        public Component GetComponent(Type inType)
        {
            foreach (Component c in mComponents)
            {
                if (inType.IsInstanceOfType(c) && !c.mDestroyed)
                    return c;
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        // By the name of its class or of a base class, as GetComponent(Type) finds subclasses.
        public Component GetComponent(string inClassName)
        {
            foreach (Component c in mComponents)
            {
                for (Type t = c.GetType(); t != null && !c.mDestroyed; t = t.BaseType)
                {
                    if (t.Name == inClassName)
                        return c;
                }
            }
            return null;
        }

        public Component[] GetComponents(Type inType)
        {
            List<Component> found = new List<Component>();
            foreach (Component c in mComponents)
            {
                if (inType.IsInstanceOfType(c) && !c.mDestroyed)
                    found.Add(c);
            }
            return found.ToArray();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return Array.ConvertAll(GetComponents(typeof(T)), c => (T)c);
        }

        public Component GetComponentInChildren(Type inType)
        {
            foreach (Transform t in mTransform.AllInTree())
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                Component c = t.gameObject.GetComponent(inType);
                if (c != null)
                    return c;
            }
            return null;
        }

        public Component[] GetComponentsInChildren(Type inType)
        {
            return GetComponentsInChildren(inType, false);
        }

        public Component[] GetComponentsInChildren(Type inType, bool inIncludeInactive)
        {
            List<Component> found = new List<Component>();
            foreach (Transform t in mTransform.AllInTree())
            {
                if (inIncludeInactive || t.gameObject.activeInHierarchy)
                    found.AddRange(t.gameObject.GetComponents(inType));
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T)), c => (T)c);
        }

        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
        public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }
        public ParticleEmitter particleEmitter { get { return (ParticleEmitter)GetComponent(typeof(ParticleEmitter)); } }

        public void SendMessage(string inMethodName)
        {
            SendMessage(inMethodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string inMethodName, object inValue)
        {
            SendMessage(inMethodName, inValue, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string inMethodName, SendMessageOptions inOptions)
        {
            SendMessage(inMethodName, null, inOptions);
        }

        public void SendMessage(string inMethodName, object inValue, SendMessageOptions inOptions)
        {
            bool received = false;
            // A destroyed object here gets no message and, with RequireReceiver, only logs the
            // no-receiver error, whereas Unity throws a MissingReferenceException when a destroyed
            // GameObject is used.
            if (activeInHierarchy && !mDestroyed)
            {
                foreach (Component c in mComponents.ToArray())
                {
                    if (c is MonoBehaviour && !c.mDestroyed && Host.Invoke(c, inMethodName, inValue))
                        received = true;
                }
            }
            if (!received && inOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + inMethodName + " has no receiver!");
        }

        public static GameObject Find(string inName)
        {
            if (inName.Contains("/"))
            {
                bool rootOnly = inName.StartsWith("/");
                string[] parts = inName.TrimStart('/').Split(new char[] { '/' }, 2);
                foreach (GameObject go in Host.AllObjects())
                {
                    if (go.name != parts[0] || (rootOnly && go.transform.parent != null))
                        continue;
                    Transform t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Host.AllObjects())
            {
                if (go.name == inName && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }
}
