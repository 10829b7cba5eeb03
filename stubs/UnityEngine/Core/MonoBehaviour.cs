// Stand-in for the Unity engine (UnityEngine.CoreModule): MonoBehaviour (coroutines, Invoke, print);
// the player loop (EngineLoop) sends it the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;
        internal readonly long m_Sequence = EngineLoop.NextSequence();

        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }

        /// <summary>Cancelled when the behaviour is destroyed.</summary>
        public System.Threading.CancellationToken destroyCancellationToken
        {
            get
            {
                if (m_DestroyCancellation == null)
                {
                    m_DestroyCancellation = new System.Threading.CancellationTokenSource();
                    if (m_Destroyed) m_DestroyCancellation.Cancel();
                }
                return m_DestroyCancellation.Token;
            }
        }
        internal System.Threading.CancellationTokenSource m_DestroyCancellation;

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            if (routine == null) return null;
            // An inactive or destroyed object makes this overload return null without logging
            // anything. In Unity, both StartCoroutine overloads log the "game object is inactive"
            // error in that case.
            if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed) return null;
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }

        [Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) => StartCoroutine(routine);

        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.m_Root == routine);
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            EngineLoop.StopCoroutines(this, c => c == routine);
        }
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this, c => true);

        // ---- invoke ----

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineLoop.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineLoop.IsInvoking(this, methodName);
    }
}
