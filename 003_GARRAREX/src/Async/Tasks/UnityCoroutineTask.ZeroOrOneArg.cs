/*
 * Runs a coroutine on the coroutine service, with one argument or none, and ties its outcome to
 * the task itself as a Future. The constructor wraps the task in a Context, through which the
 * coroutine settles the task with Complete or Reject and can poll IsCancelled. Begin hands Process
 * to CoroutineService. Process calls the coroutine factory, then steps the returned enumerator one
 * MoveNext at a time and forwards each yielded value. If the factory or any step throws, the
 * exception is logged and the task is rejected. If the coroutine ends without settling the task,
 * Process throws InvalidOperationException.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Cysharp.Text;
using JetBrains.Annotations;
using GARRAREX.Coroutines;

namespace GARRAREX.Async.Tasks
{
    /// <summary>
    /// One-argument form. It behaves like the two-argument task.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
    [UsedImplicitly]
    public class UnityCoroutineTask<A1> : Future
    {
        public UnityCoroutineTask(Func<Context, IEnumerator> lCoroutine, A1 lArg1, Action<Future> lCallback = null)
            : base(FutureCallback<Future>.Create(lCallback))
        {
            m_Coroutine = lCoroutine;
            // The Context is given this task as its Future, so Complete and Reject called inside
            // the coroutine settle this task directly.
            m_Context = new Context(lArg1, this);
        }

        public void Begin()
        {
            // Nothing runs until Begin is called. Each call builds a new Process iterator, which
            // calls the coroutine factory again.
            CoroutineService.StartCoroutine(Process());
        }

        private readonly Context m_Context = null;
        private readonly Func<Context, IEnumerator> m_Coroutine = null;

        /// <summary>
        /// Same stepping rules as the two-argument Process: errors reject the future, and finishing
        /// unsettled throws.
        /// </summary>
        private IEnumerator Process()
        {
            #region WrapInner
            IEnumerator lInnerCoroutine = null;

            try
            {
                // This only creates the enumerator. When the factory is an iterator method, none
                // of its body runs until the first MoveNext below.
                lInnerCoroutine = m_Coroutine(m_Context);
            }
            catch (Exception lException)
            {
                LogService.LogError(ZString.Format("UnityCorountineTask : threw an Exception : {0} - {1}", lException.Message, lException.StackTrace));
                // The task is rejected, but Process does not stop here: lInnerCoroutine is still
                // null, so the check below ends it.
                Reject(lException);
            }
            #endregion

            if (lInnerCoroutine == null)
            {
                yield break;
            }

            // The outer loop runs its body once, since it always ends at the break or the throw
            // that follow the stepping loop.
            while (true)
            {
                #region WrapInner
                while (true)
                {
                    try
                    {
                        // MoveNext sits inside the try and the yield sits outside it, because C#
                        // does not allow yield return inside a try block that has a catch clause.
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

                    // Forwarding Current hands whatever the inner coroutine yielded to the
                    // coroutine service, as if Process had yielded it itself.
                    yield return lInnerCoroutine.Current;
                }
                #endregion

                // Reaching here means the coroutine ended without an exception. If it never called
                // Complete or Reject, the task is not done, and the throw leaves it unsettled for
                // whoever steps Process to see.
                if (IsDone == false)
                {
                    throw new InvalidOperationException();
                }

                break;
            }
        }

        /// <summary>
        /// Same as the two-argument Context, with one argument.
        /// </summary>
        public new class Context
        {
            /// <summary>
            /// lFuture is the owning task, passed in by its constructor.
            /// </summary>
            public Context(A1 lArg1, Future lFuture)
            {
                m_Arg1 = lArg1;
                m_Future = lFuture;
            }

            public A1 Arg1
            {
                get { return m_Arg1; }
            }

            /// <summary>The task's one argument (Arg1).</summary>
            public A1 Arg
            {
                get { return m_Arg1; }
            }

            public bool IsCancelled
            {
                // The value is read from the task on every access, so the coroutine can check it
                // between yields.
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
        }
    }

    /// <summary>
    /// Form without arguments. It behaves like the two-argument task.
    /// </summary>
    [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
    [UsedImplicitly]
    public class UnityCoroutineTask : Future
    {
        public UnityCoroutineTask(Func<Context, IEnumerator> lCoroutine, Action<Future> lCallback = null)
            : base(FutureCallback<Future>.Create(lCallback))
        {
            m_Coroutine = lCoroutine;
            // The wiring matches the one-argument task: the Context wraps this task and is the
            // coroutine's only input.
            m_Context = new Context(this);
        }

        public void Begin()
        {
            CoroutineService.StartCoroutine(Process());
        }

        private readonly Context m_Context = null;
        private readonly Func<Context, IEnumerator> m_Coroutine = null;

        /// <summary>
        /// Same stepping rules as the two-argument Process: errors reject the future, and finishing
        /// unsettled throws.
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
                // A throwing factory rejects the task and leaves lInnerCoroutine null, so Process
                // stops without stepping anything.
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

                // Finishing without calling Context.Complete or Context.Reject throws here instead
                // of rejecting the task.
                if (IsDone == false)
                {
                    throw new InvalidOperationException();
                }

                break;
            }
        }

        /// <summary>
        /// Same as the two-argument Context, without arguments.
        /// </summary>
        public new class Context
        {
            public Context(Future lFuture)
            {
                m_Future = lFuture;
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
        }
    }
}
