// Stand-in for BrunoMikoski's DebugTools (BrunoMikoski.DebugTools): the attributes that put classes, fields, lists and methods on
// the in-game debug panel, and DebugPanel, which keeps the registered actions and debuggable objects and finds the active
// [DebuggableClass] behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace BrunoMikoski.DebugTools
{
    public abstract class DebuggableAttributeBase : Attribute
    {
        public string Path { get; set; }
        public string SubTitle { get; set; }
        public bool ReadOnly { get; set; }
        public bool UpdateEveryFrame { get; set; }
        public string OnBeforeGetValueMethodName { get; set; }
        public string OnAfterSetValueMethodName { get; set; }
        public string NameLookupMethodName { get; set; }
        public string SubtitleLookupMethodName { get; set; }
        public string InvokeMethodName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
    public sealed class DebuggableClassAttribute : DebuggableAttributeBase { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DebuggableFieldAttribute : DebuggableAttributeBase { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class DebuggableListAttribute : DebuggableAttributeBase { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DebuggableMethodAttribute : DebuggableAttributeBase { }

    /// <summary>The debug panel (a prefab the game instantiates) and its registry: actions by path, and the objects whose [DebuggableMethod] members it lists.</summary>
    public class DebugPanel : UnityEngine.MonoBehaviour
    {
        static readonly Dictionary<string, Action> s_Actions = new Dictionary<string, Action>();
        static readonly List<object> s_Debuggables = new List<object>();

        public static event Action OnRefresh;

        public static IReadOnlyDictionary<string, Action> Actions => s_Actions;
        public static IReadOnlyList<object> Debuggables => s_Debuggables;

        public static void AddAction(string path, Action action)
        {
            if (string.IsNullOrEmpty(path) || action == null) return;
            s_Actions[path] = action;
        }

        public static void RemoveAction(string path) => s_Actions.Remove(path ?? string.Empty);

        /// <summary>Runs the action at that path, else the registered object's [DebuggableMethod] at that path; false when there is none.</summary>
        public static bool InvokeAction(string path)
        {
            if (path != null && s_Actions.TryGetValue(path, out Action action))
            {
                action();
                return true;
            }
            foreach (KeyValuePair<string, (object, MethodInfo)> entry in DebuggableMethods())
            {
                if (entry.Key != path) continue;
                entry.Value.Item2.Invoke(entry.Value.Item1, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The methods marked [DebuggableMethod] (those that take no argument) of the registered objects and, as the package
        /// loads them when the panel opens, of the active MonoBehaviours whose class is marked [DebuggableClass], by path: the
        /// class's Path (else its type's name), then the method's Path (else its name), as the package's pages list them.
        /// </summary>
        public static List<KeyValuePair<string, (object, MethodInfo)>> DebuggableMethods()
        {
            var methods = new List<KeyValuePair<string, (object, MethodInfo)>>();
            var targets = new List<object>(s_Debuggables);
            foreach (UnityEngine.MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
            {
                if (behaviour.isActiveAndEnabled && behaviour.GetType().GetCustomAttribute<DebuggableClassAttribute>() != null && !targets.Contains(behaviour))
                {
                    targets.Add(behaviour);
                }
            }
            foreach (object target in targets)
            {
                Type type = target.GetType();
                string page = type.GetCustomAttribute<DebuggableClassAttribute>()?.Path ?? type.Name;
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    DebuggableMethodAttribute attribute = method.GetCustomAttribute<DebuggableMethodAttribute>();
                    if (attribute == null || method.GetParameters().Length > 0) continue;
                    methods.Add(new KeyValuePair<string, (object, MethodInfo)>(page + "/" + (attribute.Path ?? method.Name), (target, method)));
                }
            }
            return methods;
        }

        public static void RegisterDebuggable(object target)
        {
            if (target != null && !s_Debuggables.Contains(target)) s_Debuggables.Add(target);
        }

        public static void UnregisterDebuggable(object target) => s_Debuggables.Remove(target);

        public static void RefreshCurrentPage() => OnRefresh?.Invoke();

        bool m_Open;

        /// <summary>The panel made from the prefab (a root object) stays from scene to scene, as the package's panel does.</summary>
        void Awake()
        {
            if (transform.parent == null) DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// The panel on the screen once the game has made it from its prefab (the prefab the game holds, here a blank object
        /// under the systems, is not drawn): its button opens the list of actions by path; pressing one runs it.
        /// </summary>
        void OnGUI()
        {
            if (transform.parent != null) return;
            if (UnityEngine.GUILayout.Button(m_Open ? "Close debug panel" : "Debug panel")) m_Open = !m_Open;
            if (!m_Open) return;
            foreach (string path in new List<string>(s_Actions.Keys))
            {
                if (UnityEngine.GUILayout.Button(path)) InvokeAction(path);
            }
            foreach (KeyValuePair<string, (object, MethodInfo)> entry in DebuggableMethods())
            {
                if (UnityEngine.GUILayout.Button(entry.Key)) entry.Value.Item2.Invoke(entry.Value.Item1, null);
            }
        }
    }
}

namespace BrunoMikoski.DebugPanel
{
    /// <summary>The debug panel's page kinds (the game imports this namespace and names no member of it).</summary>
    public enum DebugPageType { Actions, Debuggables }
}

namespace BrunoMikoski.AnimationSequencer
{
    /// <summary>Stand-in for the AnimationSequencer package's sequence component (the game imports the namespace and calls none of its members).</summary>
    public partial class AnimationSequencerController : UnityEngine.MonoBehaviour
    {
    }
}
