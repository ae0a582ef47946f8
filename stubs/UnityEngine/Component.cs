// Stand-in for the Unity engine (UnityEngine): Component and Behaviour. Not the real engine.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        // Set by GameObject just before it creates a component, so constructors already see their object.
        [ThreadStatic] internal static GameObject nextOwner;

        internal GameObject go;
        internal bool awoken;
        internal bool started;

        public Component()
        {
            go = nextOwner;
            nextOwner = null;
        }

        internal override bool IsDestroyed
        {
            get { return destroyed || (!ReferenceEquals(go, null) && go.destroyed); }
        }

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return go.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        // Turning a behaviour off sends OnDisable, on sends OnEnable (when its object is active); coroutines keep running.
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                EngineLoop.EnabledChanged(this);
            }
        }
    }
}
