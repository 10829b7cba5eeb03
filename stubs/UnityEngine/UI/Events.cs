// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent and UnityAction; the listeners set in the editor
// (m_PersistentCalls: a target object and a method name, given a prefab's data) are called first, then those added
// in code, in order. A persistent method takes no argument, the event's arguments, or the argument the editor set
// for it (m_Mode Int, Float, String or Bool with m_Arguments; Object: none set, null).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode
    {
        EventDefined = 0,
        Void = 1,
        Object = 2,
        Int = 3,
        Float = 4,
        String = 5,
        Bool = 6
    }

    public enum UnityEventCallState
    {
        Off = 0,
        EditorAndRuntime = 1,
        RuntimeOnly = 2
    }

    [Serializable]
    public abstract partial class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_Listeners = new List<Delegate>();
        [SerializeField] internal PersistentCallGroup m_PersistentCalls = new PersistentCallGroup();

        public int GetPersistentEventCount() => m_PersistentCalls.m_Calls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls.m_Calls[index].m_Target;
        public string GetPersistentMethodName(int index) => m_PersistentCalls.m_Calls[index].m_MethodName;
        /// <summary>
        /// The given state is ignored, and every call still runs. Unity stores the state per
        /// persistent listener, and Off stops that listener from being called.
        /// </summary>
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }
        public UnityEventCallState GetPersistentListenerState(int index) => UnityEventCallState.RuntimeOnly;

        public void RemoveAllListeners() => m_Listeners.Clear();

        protected void AddDelegate(Delegate d)
        {
            if (d != null) m_Listeners.Add(d);
        }

        protected void RemoveDelegate(Delegate d)
        {
            // Only the last matching delegate is removed, so a listener added twice stays once.
            // Unity removes every runtime listener that matches the target and method.
            int i = m_Listeners.FindLastIndex(x => x.Equals(d));
            if (i >= 0) m_Listeners.RemoveAt(i);
        }


        /// <summary>Calls each persistent listener's method on its target, with the event's arguments if it takes them.</summary>
        protected void InvokePersistent(params object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.m_Calls)
            {
                if (call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName)) continue;
                if (call.m_Mode == PersistentListenerMode.Object)
                {
                    // An Object-mode call takes the object the editor set; the file sets none, so it takes null.
                    MethodInfo takesObject = call.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == call.m_MethodName && m.GetParameters().Length == 1 && typeof(Object).IsAssignableFrom(m.GetParameters()[0].ParameterType));
                    try
                    {
                        takesObject?.Invoke(call.m_Target, new object[] { null });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    continue;
                }
                if (call.Argument is object argument)
                {
                    MethodInfo set = call.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == call.m_MethodName && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == argument.GetType());
                    try
                    {
                        set?.Invoke(call.m_Target, new[] { argument });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException);
                    }
                    continue;
                }
                // For modes other than Object, Int, Float, String and Bool, the stub takes the
                // first method of that name with no parameters or with as many parameters as the
                // event has arguments. Parameter types are not checked. Unity chooses the method
                // by the call's mode and matches the parameter types exactly.
                MethodInfo method = call.m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == call.m_MethodName && (m.GetParameters().Length == 0 || m.GetParameters().Length == args.Length
                        || (args.Length == 0 && m.GetParameters().Length == 1 && (m.GetParameters()[0].ParameterType == typeof(int) || m.GetParameters()[0].ParameterType == typeof(bool)))));
                if (method == null) continue;
                try
                {
                    // A method of one int or bool that the event does not feed takes the call's own argument (m_Arguments).
                    object[] given = method.GetParameters().Length == 0 ? null : args.Length > 0 ? args
                        : method.GetParameters()[0].ParameterType == typeof(bool) ? new object[] { call.m_Arguments?.m_BoolArgument ?? false }
                        : new object[] { call.m_Arguments?.m_IntArgument ?? 0 };
                    method.Invoke(call.m_Target, given);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
            => obj?.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null);

        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in m_Listeners.ToArray())
            {
                // An exception from a listener is logged here and the remaining listeners still
                // run. In Unity, the exception leaves Invoke, and the later listeners are not
                // called.
                try
                {
                    ((UnityAction)d)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (Delegate d in m_Listeners.ToArray())
            {
                try
                {
                    ((UnityAction<T0>)d)(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistent(arg0, arg1);
            foreach (Delegate d in m_Listeners.ToArray())
            {
                try
                {
                    ((UnityAction<T0, T1>)d)(arg0, arg1);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            InvokePersistent(arg0, arg1, arg2);
            foreach (Delegate d in m_Listeners.ToArray())
            {
                try
                {
                    ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public UnityEvent() { }

        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            InvokePersistent(arg0, arg1, arg2, arg3);
            foreach (Delegate d in m_Listeners.ToArray())
            {
                try
                {
                    ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>The listeners set in the editor.</summary>
    [Serializable]
    internal class PersistentCallGroup
    {
        [SerializeField] internal List<PersistentCall> m_Calls = new List<PersistentCall>();
    }

    /// <summary>One listener set in the editor: the method of that name on the target (a prefab binds the target by
    /// m_TargetAssemblyTypeName to the nearest such component at or above the event's object).</summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_TargetAssemblyTypeName;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;
        [SerializeField] internal ArgumentCache m_Arguments = new ArgumentCache();

        /// <summary>The argument the editor set for the call (m_Mode Int, Float, String or Bool), else null.</summary>
        internal object Argument => m_Mode switch
        {
            PersistentListenerMode.Int => m_Arguments.m_IntArgument,
            PersistentListenerMode.Float => m_Arguments.m_FloatArgument,
            PersistentListenerMode.String => m_Arguments.m_StringArgument,
            PersistentListenerMode.Bool => m_Arguments.m_BoolArgument,
            _ => null,
        };
    }

    [Serializable]
    internal class ArgumentCache
    {
        [SerializeField] internal int m_IntArgument;
        [SerializeField] internal float m_FloatArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal bool m_BoolArgument;
    }
}
