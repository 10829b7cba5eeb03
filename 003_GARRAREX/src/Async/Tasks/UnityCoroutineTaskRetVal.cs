/*
 * Runs coroutines that produce a value on the coroutine service, with zero, one or three
 * arguments, and settles a Future<R> with their outcome. Each task builds a Context wrapping
 * itself. Begin passes RetValProcess.Run a lambda that calls the coroutine with that Context, so
 * the factory call happens inside Run's try. The Contexts that carry arguments derive from the
 * zero-argument Context and share its Resolve, Reject and IsCancelled. Run logs and rejects on any
 * exception, and it rejects the future rather than throwing when the coroutine ends with the
 * future still pending.
 */
using System;
using System.Collections;
using Cysharp.Text;
using GARRAREX.Coroutines;

namespace GARRAREX.Async.Tasks
{
    /// <summary>
    /// A coroutine that resolves a value: Begin runs it on the coroutine service; it settles the
    /// future through its Context (Resolve or Reject). An exception rejects it; finishing unsettled
    /// rejects it with InvalidOperationException.
    /// </summary>
    public class UnityCoroutineTaskRetVal<R> : Future<R>
    {
        public UnityCoroutineTaskRetVal(Func<Context, IEnumerator> lCoroutine, Action<Future<R>> lCallback = null)
            : base(lCallback)
        {
            m_Coroutine = lCoroutine;
            // The Context holds this task, so Resolve and Reject called inside the coroutine
            // settle the task's own result.
            m_Context = new Context(this);
        }

        private readonly Func<Context, IEnumerator> m_Coroutine;
        private readonly Context m_Context;

        public void Begin()
        {
            // The lambda delays m_Coroutine(m_Context) until Run calls it inside its try, so an
            // exception thrown by the factory rejects the future instead of escaping Begin.
            CoroutineService.StartCoroutine(RetValProcess.Run(this, () => m_Coroutine(m_Context)));
        }

        public class Context
        {
            /// <summary>
            /// The field is protected so the derived Contexts reuse the same future without storing
            /// it a second time.
            /// </summary>
            protected readonly Future<R> m_Future;

            public Context(Future<R> lFuture)
            {
                m_Future = lFuture;
            }

            public bool IsCancelled => m_Future.IsCancelled;

            public void Resolve(R lValue)
            {
                m_Future.Resolve(lValue);
            }

            public void Reject(Exception lException)
            {
                m_Future.Reject(lException);
            }
        }
    }

    public class UnityCoroutineTaskRetVal<R, A1> : Future<R>
    {
        public UnityCoroutineTaskRetVal(Func<Context, IEnumerator> lCoroutine, A1 lArg, Action<Future<R>> lCallback = null)
            : base(lCallback)
        {
            m_Coroutine = lCoroutine;
            // The argument is stored in the Context, which is the only way the coroutine receives
            // it.
            m_Context = new Context(lArg, this);
        }

        private readonly Func<Context, IEnumerator> m_Coroutine;
        private readonly Context m_Context;

        public void Begin()
        {
            CoroutineService.StartCoroutine(RetValProcess.Run(this, () => m_Coroutine(m_Context)));
        }

        /// <summary>
        /// Deriving from the zero-argument Context means only Arg is added here; Resolve, Reject
        /// and IsCancelled come from the base.
        /// </summary>
        public class Context : UnityCoroutineTaskRetVal<R>.Context
        {
            public Context(A1 lArg, Future<R> lFuture) : base(lFuture)
            {
                Arg = lArg;
            }

            public A1 Arg { get; }
        }
    }

    public class UnityCoroutineTaskRetVal<R, A1, A2, A3> : Future<R>
    {
        public UnityCoroutineTaskRetVal(Func<Context, IEnumerator> lCoroutine, A1 lArg1, A2 lArg2, A3 lArg3, Action<Future<R>> lCallback = null)
            : base(lCallback)
        {
            m_Coroutine = lCoroutine;
            // The three arguments are passed in order to Arg1, Arg2 and Arg3 on the Context.
            m_Context = new Context(lArg1, lArg2, lArg3, this);
        }

        private readonly Func<Context, IEnumerator> m_Coroutine;
        private readonly Context m_Context;

        public void Begin()
        {
            CoroutineService.StartCoroutine(RetValProcess.Run(this, () => m_Coroutine(m_Context)));
        }

        public class Context : UnityCoroutineTaskRetVal<R>.Context
        {
            public Context(A1 lArg1, A2 lArg2, A3 lArg3, Future<R> lFuture) : base(lFuture)
            {
                Arg1 = lArg1;
                Arg2 = lArg2;
                Arg3 = lArg3;
            }

            public A1 Arg1 { get; }

            public A2 Arg2 { get; }

            public A3 Arg3 { get; }
        }
    }

    internal static class RetValProcess
    {
        /// <summary>
        /// Steps the inner coroutine; an exception rejects the future, and finishing while it is
        /// still pending rejects it too.
        /// </summary>
        internal static IEnumerator Run(Future lFuture, Func<IEnumerator> lStart)
        {
            IEnumerator lInner = null;
            try
            {
                // If lStart throws, lInner stays null. The loop below is then skipped, and control
                // reaches the pending check with the future already rejected.
                lInner = lStart();
            }
            catch (Exception lException)
            {
                LogService.LogError(ZString.Format("UnityCoroutineTaskRetVal : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                lFuture.Reject(lException);
            }

            // lInner is not reassigned inside the loop, so this null test only matters before the
            // first pass. The loop ends at the break or the yield break.
            while (lInner != null)
            {
                try
                {
                    // Only MoveNext is guarded, because C# forbids yield return inside a try block
                    // that has a catch clause.
                    if (!lInner.MoveNext())
                    {
                        break;
                    }
                }
                catch (Exception lException)
                {
                    LogService.LogError(ZString.Format("UnityCoroutineTaskRetVal : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                    lFuture.Reject(lException);
                    yield break;
                }
                yield return lInner.Current;
            }

            // Example: a coroutine yields once and then calls Resolve(5) and ends. Run forwards
            // the first yielded value, the next MoveNext calls Resolve(5) and returns false, and
            // the loop breaks. This check therefore runs only after Resolve(5) has been called.
            if (lFuture.IsPending)
            {
                lFuture.Reject(new InvalidOperationException("UnityCoroutineTaskRetVal : the coroutine ended without settling its future"));
            }
        }
    }
}
