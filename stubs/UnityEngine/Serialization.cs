// Stand-in for the Unity engine (UnityEngine): which fields Unity would serialize (used by Instantiate, the wiring and the prefab reader). Not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // A type of the game's own (any assembly but this one).
        internal static bool IsGameType(Type type)
        {
            return type.Assembly != typeof(Object).Assembly;
        }

        static bool IsEngineBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour)
                || type == typeof(MonoBehaviour) || type == typeof(Transform) || type == typeof(RectTransform);
        }

        // Serialized fields of a component or [Serializable] class, base classes too: for game types the public and
        // [SerializeField] ones, for engine types every field (an engine component keeps all of its state);
        // never static, const, readonly or [NonSerialized], and only of types Unity can serialize.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (cache.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
            {
                bool game = IsGameType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializable(f.FieldType))
                    {
                        continue;
                    }
                    if (game && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            result = list.ToArray();
            cache[type] = result;
            return result;
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializable(type.GetElementType());
            }
            if (IsList(type))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            return type.IsValueType ? !type.IsGenericType : IsSerializableClass(type);
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        // A [Serializable] class of the game or the engine (not the framework's own collections or delegates).
        internal static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(type);
        }
    }
}
