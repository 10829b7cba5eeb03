/*
 * Runs a coroutine as a Future with two, three or four typed arguments. The constructor stores the
 * coroutine factory and bundles the arguments with the task into a Context; Begin hands Process to
 * CoroutineService, and Process steps the inner coroutine itself so exceptions can be caught,
 * logged and turned into a rejection. The inner coroutine settles the task through
 * Context.Complete or Context.Reject and must do so before it ends, otherwise Process throws
 * InvalidOperationException.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Cysharp.Text;
using JetBrains.Annotations;
using GARRAREX.Coroutines;
using UnityEngine;

namespace GARRAREX.Async.Tasks
{
    [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
    [UsedImplicitly]
    public class UnityCoroutineTask<A1, A2> : Future
    {
        /// <summary>
        /// Nothing runs yet: the factory is first invoked inside Process, after Begin.
        /// </summary>
        public UnityCoroutineTask(Func<Context, IEnumerator> lCoroutine, A1 lArg1, A2 lArg2, Action<Future> lCallback = null)
            : base(FutureCallback<Future>.Create(lCallback))
        {
            m_Coroutine = lCoroutine;
            m_Context = new Context(lArg1, lArg2, this);
        }

        public void Begin()
        {
            CoroutineService.StartCoroutine(Process());
        }

        private readonly Context m_Context = null;
        private readonly Func<Context, IEnumerator> m_Coroutine = null;

        /// <summary>
        /// yield return can't sit inside a try block that has a catch clause, so MoveNext runs
        /// inside try/catch and Current is yielded outside it.
        /// </summary>
        private IEnumerator Process()
        {
            #region WrapInner
            IEnumerator lInnerCoroutine = null;

            try
            {
                lInnerCoroutine = m_Coroutine(m_Context);
            }
            catch (Exception lException)
            {
                LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                Reject(lException);
            }
            #endregion

            // Reached when the factory threw (already rejected) or returned null; in the null case
            // the task is left neither completed nor rejected.
            if (lInnerCoroutine == null)
            {
                yield break;
            }

            while (true)
            {
                #region WrapInner
                while (true)
                {
                    try
                    {
                        // Each MoveNext advances the inner coroutine one step; false means it
                        // finished normally.
                        if (lInnerCoroutine.MoveNext() == false)
                        {
                            break;
                        }
                    }
                    catch (Exception lException)
                    {
                        LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                        // A throw mid-run rejects the task and stops stepping, so the inner
                        // coroutine's later steps never run.
                        Reject(lException);
                        yield break;
                    }

                    // Passes each yielded value, such as a wait instruction, through unchanged, so
                    // whatever drives Process waits on it as if the inner coroutine ran directly.
                    yield return lInnerCoroutine.Current;
                }
                #endregion

                // Ending without Complete or Reject having settled the task makes the wrapper
                // throw; the outer while runs only once because of the break.
                if (IsDone == false)
                {
                    throw new InvalidOperationException();
                }

                break;
            }
        }

        /// <summary>
        /// new hides an inherited member named Context. Gives the inner coroutine its arguments and
        /// a way to settle or check the owning task; Process never reads IsCancelled, so the inner
        /// coroutine must poll it to stop early.
        /// </summary>
        public new class Context
        {
            public Context(A1 lArg1, A2 lArg2, Future lFuture)
            {
                m_Arg1 = lArg1;
                m_Arg2 = lArg2;
                m_Future = lFuture;
            }

            public A1 Arg1
            {
                get { return m_Arg1; }
            }

            public A2 Arg2
            {
                get { return m_Arg2; }
            }

            public bool IsCancelled
            {
                get { return m_Future.IsCancelled; }
            }

            /// <summary>
            /// Settles the owning task; Process requires this or Reject before the inner coroutine
            /// ends.
            /// </summary>
            public void Complete()
            {
                m_Future.Complete();
            }

            public void Reject(Exception lException)
            {
                m_Future.Reject(lException);
            }

            private readonly Future m_Future = null;
            private readonly A1 m_Arg1;
            private readonly A2 m_Arg2;
        }
    }

    /// <summary>
    /// Same flow as the two-argument class, with a third argument carried in Context.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
    [UsedImplicitly]
    public class UnityCoroutineTask<A1, A2, A3> : Future
    {
        public UnityCoroutineTask(Func<Context, IEnumerator> lCoroutine, A1 lArg1, A2 lArg2, A3 lArg3, Action<Future> lCallback = null)
            : base(FutureCallback<Future>.Create(lCallback))
        {
            m_Coroutine = lCoroutine;
            m_Context = new Context(lArg1, lArg2, lArg3, this);
        }

        public void Begin()
        {
            CoroutineService.StartCoroutine(Process());
        }

        private readonly Context m_Context = null;
        private readonly Func<Context, IEnumerator> m_Coroutine = null;

        /// <summary>
        /// Same wrapping as the two-argument Process: factory and MoveNext guarded, Current yielded
        /// outside the try, and an unsettled task at the end throws.
        /// </summary>
        private IEnumerator Process()
        {
            #region WrapInner
            IEnumerator lInnerCoroutine = null;

            try
            {
                lInnerCoroutine = m_Coroutine(m_Context);
            }
            catch (Exception lException)
            {
                LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                Reject(lException);
            }
            #endregion

            if (lInnerCoroutine == null)
            {
                yield break;
            }

            while (true)
            {
                #region WrapInner
                while (true)
                {
                    try
                    {
                        if (lInnerCoroutine.MoveNext() == false)
                        {
                            break;
                        }
                    }
                    catch (Exception lException)
                    {
                        LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                        Reject(lException);
                        yield break;
                    }

                    yield return lInnerCoroutine.Current;
                }
                #endregion

                if (IsDone == false)
                {
                    throw new InvalidOperationException();
                }

                break;
            }
        }

        /// <summary>
        /// Adds Arg3; cancellation still has to be polled by the inner coroutine through
        /// IsCancelled.
        /// </summary>
        public new class Context
        {
            public Context(A1 lArg1, A2 lArg2, A3 lArg3, Future lFuture)
            {
                m_Arg1 = lArg1;
                m_Arg2 = lArg2;
                m_Arg3 = lArg3;
                m_Future = lFuture;
            }

            public A1 Arg1
            {
                get { return m_Arg1; }
            }

            public A2 Arg2
            {
                get { return m_Arg2; }
            }

            public A3 Arg3
            {
                get { return m_Arg3; }
            }

            public bool IsCancelled
            {
                get { return m_Future.IsCancelled; }
            }

            public void Complete()
            {
                m_Future.Complete();
            }

            public void Reject(Exception lException)
            {
                m_Future.Reject(lException);
            }

            private readonly Future m_Future = null;
            private readonly A1 m_Arg1;
            private readonly A2 m_Arg2;
            private readonly A3 m_Arg3;
        }
    }

    /// <summary>
    /// Same flow again, with four arguments.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
    [UsedImplicitly]
    public class UnityCoroutineTask<A1, A2, A3, A4> : Future
    {
        public UnityCoroutineTask(Func<Context, IEnumerator> lCoroutine, A1 lArg1, A2 lArg2, A3 lArg3, A4 lArg4, Action<Future> lCallback = null)
            : base(FutureCallback<Future>.Create(lCallback))
        {
            m_Coroutine = lCoroutine;
            m_Context = new Context(lArg1, lArg2, lArg3, lArg4, this);
        }

        public void Begin()
        {
            CoroutineService.StartCoroutine(Process());
        }

        private readonly Context m_Context = null;
        private readonly Func<Context, IEnumerator> m_Coroutine = null;

        /// <summary>
        /// Same guarded stepping and settle check as the smaller forms.
        /// </summary>
        private IEnumerator Process()
        {
            #region WrapInner
            IEnumerator lInnerCoroutine = null;

            try
            {
                lInnerCoroutine = m_Coroutine(m_Context);
            }
            catch (Exception lException)
            {
                LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                Reject(lException);
            }
            #endregion

            if (lInnerCoroutine == null)
            {
                yield break;
            }

            while (true)
            {
                #region WrapInner
                while (true)
                {
                    try
                    {
                        if (lInnerCoroutine.MoveNext() == false)
                        {
                            break;
                        }
                    }
                    catch (Exception lException)
                    {
                        LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                        Reject(lException);
                        yield break;
                    }

                    yield return lInnerCoroutine.Current;
                }
                #endregion

                if (IsDone == false)
                {
                    throw new InvalidOperationException();
                }

                break;
            }
        }

        /// <summary>
        /// Carries all four arguments plus the owning task for Complete, Reject and IsCancelled.
        /// </summary>
        public new class Context
        {
            public Context(A1 lArg1, A2 lArg2, A3 lArg3, A4 lArg4, Future lFuture)
            {
                m_Arg1 = lArg1;
                m_Arg2 = lArg2;
                m_Arg3 = lArg3;
                m_Arg4 = lArg4;
                m_Future = lFuture;
            }

            public A1 Arg1
            {
                get { return m_Arg1; }
            }

            public A2 Arg2
            {
                get { return m_Arg2; }
            }

            public A3 Arg3
            {
                get { return m_Arg3; }
            }

            public A4 Arg4
            {
                get { return m_Arg4; }
            }

            public bool IsCancelled
            {
                get { return m_Future.IsCancelled; }
            }

            public void Complete()
            {
                m_Future.Complete();
            }

            public void Reject(Exception lException)
            {
                m_Future.Reject(lException);
            }

            private readonly Future m_Future = null;
            private readonly A1 m_Arg1;
            private readonly A2 m_Arg2;
            private readonly A3 m_Arg3;
            private readonly A4 m_Arg4;
        }
    }
}
