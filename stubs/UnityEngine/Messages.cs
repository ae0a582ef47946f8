// Stand-in for the Unity engine (UnityEngine): finding and calling script messages (Awake, Update, ...) by name. Not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // An instance method of that name and parameter count, private ones too, in the type or its base classes.
        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            (Type, string, int) key = (type, name, parameterCount);
            MethodInfo found;
            if (cache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            cache[key] = found;
            return found;
        }

        // Calls it; an exception is printed and swallowed, as Unity does.
        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static object Send(Component target, string name)
        {
            MethodInfo method = Find(target.GetType(), name, 0);
            return method == null ? null : Call(target, method, null);
        }

        // With one argument when the method takes one, else without.
        internal static void Send(Component target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name, 1);
            if (method != null)
            {
                Call(target, method, new object[] { value });
                return;
            }
            Send(target, name);
        }
    }
}
