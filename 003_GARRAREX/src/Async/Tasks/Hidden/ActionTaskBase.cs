/*
 * Base for Future tasks that carry a name: GetName returns the name set at construction,
 * LogException logs an exception with the concrete type and that name, and subclasses put their
 * work in Execute.
 */
using System;

namespace GARRAREX.Async.Tasks.Hidden
{
    public abstract class ActionTaskBase : Future, ITask
    {
        protected ActionTaskBase(string lName, Action<Future> lCallback)
            : base(FutureCallback<Future>.Create(lCallback))
        {
            m_Name = lName;
        }

        public string GetName()
        {
            return m_Name;
        }

        protected void LogException(Exception lException)
        {
            LogService.LogError(GetType().Name + " " + GetName() + " : threw an Exception : " + lException.Message + "\n---\n" + lException.StackTrace);
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        public string OriginStackTrace
        {
            get { return string.Empty; }
        }

        public abstract void Execute();

        private readonly string m_Name = null;
    }
}
