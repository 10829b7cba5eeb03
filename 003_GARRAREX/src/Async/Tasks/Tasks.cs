using System;
using GARRAREX.Async.Tasks.Hidden;

namespace GARRAREX.Async.Tasks
{
    /// <summary>
    /// Runs an action with its arguments when executed; the future completes after it, or rejects
    /// with what it threw.
    /// </summary>
    public class ActionTask : ActionTaskBase
    {
        private readonly Action m_Action;

        public ActionTask(Action lAction, string lName = null, Action<Future> lCallback = null)
            : base(lName, lCallback)
        {
            m_Action = lAction;
        }

        public override void Execute()
        {
            try
            {
                m_Action();
                Complete();
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
            }
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class ActionTask<A1> : ActionTaskBase
    {
        private readonly Action<A1> m_Action;
        private readonly A1 m_Arg1;

        public ActionTask(Action<A1> lAction, A1 lArg1, string lName = null, Action<Future> lCallback = null)
            : base(lName, lCallback)
        {
            m_Action = lAction;
            m_Arg1 = lArg1;
        }

        public override void Execute()
        {
            try
            {
                m_Action(m_Arg1);
                Complete();
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
            }
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class ActionTask<A1, A2> : ActionTaskBase
    {
        private readonly Action<A1, A2> m_Action;
        private readonly A1 m_Arg1;
        private readonly A2 m_Arg2;

        public ActionTask(Action<A1, A2> lAction, A1 lArg1, A2 lArg2, string lName = null, Action<Future> lCallback = null)
            : base(lName, lCallback)
        {
            m_Action = lAction;
            m_Arg1 = lArg1;
            m_Arg2 = lArg2;
        }

        public override void Execute()
        {
            try
            {
                m_Action(m_Arg1, m_Arg2);
                Complete();
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
            }
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class ActionTask<A1, A2, A3> : ActionTaskBase
    {
        private readonly Action<A1, A2, A3> m_Action;
        private readonly A1 m_Arg1;
        private readonly A2 m_Arg2;
        private readonly A3 m_Arg3;

        public ActionTask(Action<A1, A2, A3> lAction, A1 lArg1, A2 lArg2, A3 lArg3, string lName = null, Action<Future> lCallback = null)
            : base(lName, lCallback)
        {
            m_Action = lAction;
            m_Arg1 = lArg1;
            m_Arg2 = lArg2;
            m_Arg3 = lArg3;
        }

        public override void Execute()
        {
            try
            {
                m_Action(m_Arg1, m_Arg2, m_Arg3);
                Complete();
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
            }
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    /// <summary>
    /// Runs a function with its arguments when executed; the future resolves with its result, or
    /// rejects with what it threw.
    /// </summary>
    public class FuncTask<R> : FuncTaskBase<R>
    {
        private readonly Func<R> m_Func;

        public FuncTask(Func<R> lFunc, string lName = null, Action<Future<R>> lCallback = null)
            : base(lName, lCallback)
        {
            m_Func = lFunc;
        }

        public override void Execute()
        {
            R lResult;
            try
            {
                lResult = m_Func();
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
                return;
            }
            Resolve(lResult);
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class FuncTask<A1, R> : FuncTaskBase<R>
    {
        private readonly Func<A1, R> m_Func;
        private readonly A1 m_Arg1;

        public FuncTask(Func<A1, R> lFunc, A1 lArg1, string lName = null, Action<Future<R>> lCallback = null)
            : base(lName, lCallback)
        {
            m_Func = lFunc;
            m_Arg1 = lArg1;
        }

        public override void Execute()
        {
            R lResult;
            try
            {
                lResult = m_Func(m_Arg1);
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
                return;
            }
            Resolve(lResult);
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class FuncTask<A1, A2, R> : FuncTaskBase<R>
    {
        private readonly Func<A1, A2, R> m_Func;
        private readonly A1 m_Arg1;
        private readonly A2 m_Arg2;

        public FuncTask(Func<A1, A2, R> lFunc, A1 lArg1, A2 lArg2, string lName = null, Action<Future<R>> lCallback = null)
            : base(lName, lCallback)
        {
            m_Func = lFunc;
            m_Arg1 = lArg1;
            m_Arg2 = lArg2;
        }

        public override void Execute()
        {
            R lResult;
            try
            {
                lResult = m_Func(m_Arg1, m_Arg2);
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
                return;
            }
            Resolve(lResult);
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class FuncTask<A1, A2, A3, R> : FuncTaskBase<R>
    {
        private readonly Func<A1, A2, A3, R> m_Func;
        private readonly A1 m_Arg1;
        private readonly A2 m_Arg2;
        private readonly A3 m_Arg3;

        public FuncTask(Func<A1, A2, A3, R> lFunc, A1 lArg1, A2 lArg2, A3 lArg3, string lName = null, Action<Future<R>> lCallback = null)
            : base(lName, lCallback)
        {
            m_Func = lFunc;
            m_Arg1 = lArg1;
            m_Arg2 = lArg2;
            m_Arg3 = lArg3;
        }

        public override void Execute()
        {
            R lResult;
            try
            {
                lResult = m_Func(m_Arg1, m_Arg2, m_Arg3);
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
                return;
            }
            Resolve(lResult);
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }

    public class FuncTask<A1, A2, A3, A4, R> : FuncTaskBase<R>
    {
        private readonly Func<A1, A2, A3, A4, R> m_Func;
        private readonly A1 m_Arg1;
        private readonly A2 m_Arg2;
        private readonly A3 m_Arg3;
        private readonly A4 m_Arg4;

        public FuncTask(Func<A1, A2, A3, A4, R> lFunc, A1 lArg1, A2 lArg2, A3 lArg3, A4 lArg4, string lName = null, Action<Future<R>> lCallback = null)
            : base(lName, lCallback)
        {
            m_Func = lFunc;
            m_Arg1 = lArg1;
            m_Arg2 = lArg2;
            m_Arg3 = lArg3;
            m_Arg4 = lArg4;
        }

        public override void Execute()
        {
            R lResult;
            try
            {
                lResult = m_Func(m_Arg1, m_Arg2, m_Arg3, m_Arg4);
            }
            catch (Exception lException)
            {
                LogException(lException);
                Reject(lException);
                return;
            }
            Resolve(lResult);
        }

        /// <summary>
        /// Runs Execute now on the main thread, else queues it on the player loop.
        /// </summary>
        public void ExecuteOnMainThread() => Utils.Extensions.ITaskExtensions.ExecuteOnMainThread(this);
    }
}
