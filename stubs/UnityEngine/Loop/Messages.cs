// Stand-in for the Unity engine: finds and sends MonoBehaviour messages (Awake, Update, ...) by reflection.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> s_Cache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The instance method of that name with that many parameters, looked up from the type to its bases.</summary>
        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            return s_Cache.GetOrAdd((type, name, parameterCount), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == key.Item2 && m.GetParameters().Length == key.Item3 && !m.IsAbstract && !m.ContainsGenericParameters) return m;
                    }
                }
                return null;
            });
        }

        internal static bool Has(Type type, string name) => Find(type, name, 0) != null;

        /// <summary>Calls the message if the behaviour has it; an exception is logged as the engine does. Returns what the method returned.</summary>
        internal static object Call(object target, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = Find(target.GetType(), name, hasArg ? 1 : 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, hasArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target as Object);
            }
            return null;
        }

        /// <summary>SendMessage: calls the method with or without the value; true if there was one.</summary>
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m != null)
            {
                Call(target, name, value, true);
                return true;
            }
            m = Find(target.GetType(), name, 0);
            if (m != null)
            {
                Call(target, name);
                return true;
            }
            return false;
        }
    }
}
