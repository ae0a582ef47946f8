// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of objects with their serialized fields. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            copy.name = source.name + "(Clone)";

            Transform t = copy.transform;
            if (placed)
            {
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            else if (parent != null && worldPositionStays)
            {
                t.localPos = source.transform.position;
                t.localRot = source.transform.rotation;
                t.localScl = source.transform.lossyScale;
                t.SetParent(parent, true);
            }
            else
            {
                t.SetParent(parent, false);
            }

            // Enters the scene now: Awake and OnEnable when active.
            copy.SetActive(source.activeSelf);
            return original is Component ? map[original] : copy;
        }

        // The copy's root is left inactive until everything is in place.
        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelfFlag = false;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
                copy.activeSelfFlag = source.activeSelfFlag;
            }
            copy.tag = source.tag;
            Transform from = source.transform;
            Transform to = copy.transform;
            to.localPos = from.localPos;
            to.localRot = from.localRot;
            to.localScl = from.localScl;
            map[source] = copy;
            map[from] = to;

            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component.nextOwner = copy;
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                added.go = copy;
                Component.nextOwner = null;
                if (c is Behaviour)
                {
                    ((Behaviour)added).enabledFlag = ((Behaviour)c).enabledFlag;
                }
                copy.components.Add(added);
                map[c] = added;
            }
            foreach (Transform child in from.children)
            {
                CopyHierarchy(child.gameObject, to, map);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(type))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            }
        }

        // References into the copied hierarchy point at the copy; others stay; arrays, lists and [Serializable] classes are copied.
        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array array = (Array)value;
                Type element = type.GetElementType();
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), element, map), i);
                }
                return result;
            }
            if (Serialization.IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    result.Add(CopyValue(item, element, map));
                }
                return result;
            }
            if (Serialization.IsSerializableClass(value.GetType()))
            {
                object result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, value.GetType(), map);
                return result;
            }
            return value;
        }
    }
}
