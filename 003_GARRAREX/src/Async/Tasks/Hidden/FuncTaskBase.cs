/*
 * Generic counterpart for tasks producing a T: the optional callback goes straight to Future<T>,
 * the name set at construction feeds GetName and LogException, and subclasses do their work in
 * Execute.
 */
using System;

namespace GARRAREX.Async.Tasks.Hidden
{
    public abstract class FuncTaskBase<T> : Future<T>, ITask
    {
        protected FuncTaskBase(string lName, Action<Future<T>> lCallback = null)
            : base(lCallback)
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
        /// Always returns an empty string.
        /// </summary>
        public string OriginStackTrace
        {
            get { return string.Empty; }
        }

        public abstract void Execute();

        private readonly string m_Name = null;
    }
}
