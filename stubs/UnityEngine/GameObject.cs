// Stand-in for the Unity engine (UnityEngine): GameObject, its components, active state and tag. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool activeSelfFlag = true;
        internal bool inScene;
        internal bool placeholder;
        string tagName = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            inScene = !EngineLoop.BuildingTemplate;
            Component.nextOwner = this;
            rectTransform = new RectTransform();
            components.Add(rectTransform);
            if (inScene)
            {
                EngineLoop.AddSceneObject(this);
            }
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            set { tagName = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            // An undefined tag only compares unequal here, while Unity reports that the tag is not
            // defined.
            return tagName == tag;
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        // Templates (loaded prefabs) are never active in the hierarchy.
        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed)
                {
                    return false;
                }
                for (Transform t = rectTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            EngineLoop.ActiveChanged(this, wasActive);
        }

        public Component AddComponent(Type componentType)
        {
            // This adds only the component named by m_Type0. Unity's RequireComponent can also
            // name a second and a third type, and Unity adds those as well.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (FindComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component.nextOwner = this;
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.go = this;
            Component.nextOwner = null;
            components.Add(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // A placeholder made by the scene wiring answers for any engine component by adding it.
        public Component GetComponent(Type type)
        {
            // Unity's GetComponent only finds a component that already exists and never adds one.
            // The adding branch below, used for placeholders, goes beyond Unity.
            Component found = FindComponent(type);
            if (found == null && placeholder && !destroyed && Wiring.IsAddableEngineType(type))
            {
                found = AddComponent(Wiring.ConcreteEngineType(type));
            }
            return found;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(rectTransform, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
        {
            GameObject go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.children)
            {
                CollectInChildren(child, includeInactive, list);
            }
        }

    }
}
