// Stand-in for UnityEngine.Component: a part of a GameObject, with the GameObject's shortcuts.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public override string name
        {
            get { return mGameObject != null ? mGameObject.name : base.name; }
            set
            {
                if (mGameObject != null)
                    mGameObject.name = value;
                else
                    base.name = value;
            }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public Renderer renderer { get { return mGameObject.renderer; } }
        public Collider collider { get { return mGameObject.collider; } }
        public Animation animation { get { return mGameObject.animation; } }
        public AudioSource audio { get { return mGameObject.audio; } }
        public Camera camera { get { return mGameObject.camera; } }
        public GUIText guiText { get { return mGameObject.guiText; } }
        public ParticleEmitter particleEmitter { get { return mGameObject.particleEmitter; } }

        // Engine components that change with time (animation, sound) step here once a frame.
        internal virtual void Tick()
        {
        }

        // Engine components fix their own state after Instantiate copied their fields.
        internal virtual void AfterCopy()
        {
        }

        public Component GetComponent(Type inType)
        {
            return mGameObject.GetComponent(inType);
        }

        public T GetComponent<T>() where T : Component
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(string inClassName)
        {
            return mGameObject.GetComponent(inClassName);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return mGameObject.GetComponents<T>();
        }

        public Component GetComponentInChildren(Type inType)
        {
            return mGameObject.GetComponentInChildren(inType);
        }

        public Component[] GetComponentsInChildren(Type inType)
        {
            return mGameObject.GetComponentsInChildren(inType);
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return mGameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string inMethodName)
        {
            mGameObject.SendMessage(inMethodName);
        }

        public void SendMessage(string inMethodName, object inValue)
        {
            mGameObject.SendMessage(inMethodName, inValue);
        }

        public void SendMessage(string inMethodName, SendMessageOptions inOptions)
        {
            mGameObject.SendMessage(inMethodName, inOptions);
        }

        public void SendMessage(string inMethodName, object inValue, SendMessageOptions inOptions)
        {
            mGameObject.SendMessage(inMethodName, inValue, inOptions);
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                    return;
                mEnabled = value;
                Host.EnabledChanged(this);
            }
        }
    }
}
