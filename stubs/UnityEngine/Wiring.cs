// Stand-in for the Unity engine (UnityEngine): the scene's wiring. Unity fills serialized fields from the scene file, which is not
// written here, so a still-null field gets what the object's hierarchy or the scene holds, else a blank placeholder (a new object
// named after the field, "", an empty array or list); each method below says its rule. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Wiring
    {
        // Every game component in the scene, and those on the placeholders made on the way.
        internal static void WireScene()
        {
            WireAll(EngineLoop.FindAll<Component>(true));
        }

        // A prefab template just built: placeholders it needs are scene objects outside it.
        internal static void WireTemplate(GameObject root)
        {
            WireAll(new List<Component>(root.GetComponentsInChildren<Component>(true)));
        }

        static void WireAll(List<Component> work)
        {
            bool building = EngineLoop.BuildingTemplate;
            EngineLoop.BuildingTemplate = false;
            try
            {
                for (int i = 0; i < work.Count; i++)
                {
                    if (Serialization.IsGameType(work[i].GetType()) && !work[i].IsDestroyed)
                    {
                        WireComponent(work[i], work);
                    }
                }
            }
            finally
            {
                EngineLoop.BuildingTemplate = building;
            }
        }

        static void WireComponent(Component c, List<Component> work)
        {
            foreach (FieldInfo f in Serialization.Fields(c.GetType()))
            {
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                Type type = f.FieldType;
                if (type == typeof(GameObject))
                {
                    f.SetValue(c, NewPlaceholder(f.Name).gameObject);
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    f.SetValue(c, FindOrMake(type, f.Name, c, work));
                }
                else if (type.IsArray || Serialization.IsList(type))
                {
                    f.SetValue(c, FoundBelow(type, c));
                }
                else
                {
                    f.SetValue(c, Blank(type));
                }
            }
        }

        // In the object's hierarchy from its root down; else for a game type the scene's; else a placeholder carrying it.
        // A Transform field stands for another object, so it always gets a placeholder's.
        static Component FindOrMake(Type type, string fieldName, Component owner, List<Component> work)
        {
            if (!typeof(Transform).IsAssignableFrom(type))
            {
                foreach (Component found in owner.transform.root.GetComponentsInChildren<Component>(true))
                {
                    if (type.IsInstanceOfType(found))
                    {
                        return found;
                    }
                }
            }
            if (Serialization.IsGameType(type))
            {
                foreach (Component found in EngineLoop.FindAll<Component>(true))
                {
                    if (type.IsInstanceOfType(found))
                    {
                        return found;
                    }
                }
                if (type.IsAbstract)
                {
                    return null;
                }
                Component made = NewPlaceholder(fieldName).gameObject.AddComponent(type);
                work.Add(made);
                return made;
            }
            return NewPlaceholder(fieldName).gameObject.GetComponent(type);
        }

        // A new GameObject named after the field, under a blank root of its own.
        static Transform NewPlaceholder(string fieldName)
        {
            GameObject root = new GameObject("(placeholder)");
            GameObject go = new GameObject(fieldName);
            go.placeholder = true;
            go.transform.SetParent(root.transform, false);
            return go.transform;
        }

        // Arrays and lists: of components those found below the object, else empty.
        static object FoundBelow(Type type, Component owner)
        {
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            List<Component> found = new List<Component>();
            if (typeof(Component).IsAssignableFrom(element))
            {
                foreach (Component c in owner.GetComponentsInChildren<Component>(true))
                {
                    if (element.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, found.Count);
                for (int i = 0; i < found.Count; i++)
                {
                    array.SetValue(found[i], i);
                }
                return array;
            }
            IList list = (IList)Activator.CreateInstance(type);
            foreach (Component c in found)
            {
                list.Add(c);
            }
            return list;
        }

        // What Unity gives a field the scene file leaves out: "" for strings, empty arrays and lists, a new [Serializable] object
        // (blank in turn, its references left null).
        internal static object Blank(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (Serialization.IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (Serialization.IsSerializableClass(type))
            {
                object result = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in Serialization.Fields(type))
                {
                    if (f.GetValue(result) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(result, Blank(f.FieldType));
                    }
                }
                return result;
            }
            return null;
        }

        // An engine component a placeholder can add when asked for it.
        internal static bool IsAddableEngineType(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !Serialization.IsGameType(type)
                && !typeof(Transform).IsAssignableFrom(type) && ConcreteEngineType(type) != null;
        }

        // The type itself, or for an abstract one (Collider, Renderer...) its first concrete engine subclass by name.
        internal static Type ConcreteEngineType(Type type)
        {
            if (!type.IsAbstract)
            {
                return type;
            }
            Type best = null;
            foreach (Type t in typeof(Object).Assembly.GetTypes())
            {
                if (!t.IsAbstract && type.IsAssignableFrom(t) && (best == null || string.CompareOrdinal(t.Name, best.Name) < 0))
                {
                    best = t;
                }
            }
            return best;
        }
    }
}
