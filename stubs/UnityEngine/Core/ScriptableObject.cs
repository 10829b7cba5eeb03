// Stand-in for the Unity engine (UnityEngine.CoreModule): ScriptableObject (CreateInstance sends Awake and OnEnable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ScriptableObject : Object
    {
        static readonly List<ScriptableObject> s_Live = new List<ScriptableObject>();

        public ScriptableObject() { }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className, false);
                if (t != null && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            }
            Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
            return null;
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogWarning("Instance of " + type + " couldn't be created.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            lock (s_Live) s_Live.Add(so);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }

        internal static ScriptableObject[] Live()
        {
            lock (s_Live) return s_Live.ToArray();
        }

        internal static void Forget(ScriptableObject so)
        {
            lock (s_Live) s_Live.Remove(so);
        }

        /// <summary>
        /// An empty body, so nothing is marked as changed in this stub, while in Unity this call
        /// marks the object dirty for the editor to save.
        /// </summary>
        public void SetDirty() { }
    }
}
