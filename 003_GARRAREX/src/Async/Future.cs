using System;
using System.Collections;

namespace GARRAREX.Async
{
    /// <summary>
    /// The result of work that finishes later: pending until it is completed, rejected or cancelled,
    /// then settled for good. The callback runs once, on the thread that settles it. A coroutine can
    /// yield a Future to wait for it.
    /// </summary>
    public class Future : IFuture
    {
        public enum eState
        {
            PENDING,
            SUCCESS,
            FAILURE,
            CANCELLED
        }

        private readonly object m_Lock = new object();
        private Action<Future> m_Callback;
        private volatile eState m_State = eState.PENDING;
        private Exception m_Failure;

        protected Future(FutureCallback<Future> lCallback)
        {
            m_Callback = lCallback?.Action;
        }

        public static Future Create(Action<Future> lCallback = null)
        {
            return new Future(FutureCallback<Future>.Create(lCallback));
        }

        public eState State => m_State;

        public bool IsDone => m_State != eState.PENDING;

        public bool IsPending => m_State == eState.PENDING;

        public bool IsSuccess => m_State == eState.SUCCESS;

        public bool IsFailure => m_State == eState.FAILURE;

        public bool IsCancelled => m_State == eState.CANCELLED;

        /// <summary>
        /// From 0 to 1, as far as the work reports it.
        /// </summary>
        public float Progress { get; set; }

        /// <summary>
        /// Whatever the creator wants to keep with the work.
        /// </summary>
        public object Context { get; set; }

        public Exception GetFailure()
        {
            return m_Failure;
        }

        public void Complete()
        {
            Settle(eState.SUCCESS, null);
        }

        /// <summary>Succeeds with a value of any type: a typed future takes it as its own (null as default).</summary>
        public virtual void ResolveUntyped(object lValue)
        {
            Complete();
        }

        /// <summary>Blocks the calling thread until the future is settled (for one settled off this thread).</summary>
        public void Wait()
        {
            System.Threading.SpinWait.SpinUntil(() => IsDone);
        }

        public void Reject(Exception lException)
        {
            Settle(eState.FAILURE, lException);
        }

        /// <summary>
        /// Settles the future as a finished task ended: cancelled, rejected with the task's first
        /// failure, or completed.
        /// </summary>
        public void SetFromTask(System.Threading.Tasks.Task lTask)
        {
            if (lTask.IsCanceled)
                AttemptCancel();
            else if (lTask.IsFaulted)
                Reject(lTask.Exception.InnerException ?? lTask.Exception);
            else
                Complete();
        }

        /// <summary>
        /// Cancels a pending future; a settled one stays as it is and this returns false.
        /// </summary>
        public bool AttemptCancel()
        {
            return Settle(eState.CANCELLED, null);
        }

        /// <summary>
        /// Settles a pending future; lStore runs first, under the same lock, to keep its result.
        /// </summary>
        protected bool Settle(eState lState, Exception lFailure, Action lStore = null)
        {
            Action<Future> lCallback;
            lock (m_Lock)
            {
                if (m_State != eState.PENDING)
                {
                    return false;
                }

                lStore?.Invoke();
                m_Failure = lFailure;
                if (lState == eState.SUCCESS)
                {
                    Progress = 1.0f;
                }
                m_State = lState;
                lCallback = m_Callback;
                m_Callback = null;
            }

            if (lCallback != null)
            {
                try
                {
                    lCallback(this);
                }
                catch (Exception lException)
                {
                    LogService.LogError(GetType().Name + " : callback threw an Exception : " + lException.Message + "\n---\n" + lException.StackTrace);
                }
            }

            return true;
        }

        #region IEnumerator
        object IEnumerator.Current => null;

        bool IEnumerator.MoveNext()
        {
            return !IsDone;
        }

        void IEnumerator.Reset()
        {
        }
        #endregion
    }

    /// <summary>
    /// A Future that carries a value when it succeeds.
    /// </summary>
    public class Future<T> : Future
    {
        private T m_Value;

        protected Future(Action<Future<T>> lCallback)
            : base(lCallback == null ? null : FutureCallback<Future>.Create(lFuture => lCallback((Future<T>)lFuture)))
        {
        }

        public static Future<T> Create(Action<Future<T>> lCallback = null)
        {
            return new Future<T>(lCallback);
        }

        /// <summary>
        /// Succeeds with the value; a future already settled keeps what it had.
        /// </summary>
        public void Resolve(T lValue)
        {
            Settle(eState.SUCCESS, null, () => m_Value = lValue);
        }

        public override void ResolveUntyped(object lValue)
        {
            Resolve(lValue is T lTyped ? lTyped : default(T));
        }

        /// <summary>
        /// As Future.SetFromTask, resolving with the task's result when it ran to completion.
        /// </summary>
        public void SetFromTask(System.Threading.Tasks.Task<T> lTask)
        {
            if (lTask.IsCanceled || lTask.IsFaulted)
                base.SetFromTask(lTask);
            else
                Resolve(lTask.Result);
        }

        /// <summary>
        /// The value once resolved; default(T) before that or after a failure.
        /// </summary>
        public T Get()
        {
            return IsSuccess ? m_Value : default(T);
        }

        /// <summary>
        /// True with the value once resolved; false with default(T) before that or after a failure.
        /// </summary>
        public bool TryGet(out T lValue)
        {
            lValue = Get();
            return IsSuccess;
        }
    }

    /// <summary>
    /// A callback for a future of type F, passed to the Future constructors.
    /// </summary>
    public sealed class FutureCallback<F> where F : Future
    {
        internal Action<Future> Action { get; }

        private FutureCallback(Action<Future> lAction)
        {
            Action = lAction;
        }

        /// <summary>
        /// A null callback gives null.
        /// </summary>
        public static FutureCallback<F> Create(Action<F> lCallback)
        {
            return lCallback == null ? null : new FutureCallback<F>(lFuture => lCallback((F)lFuture));
        }
    }
}
