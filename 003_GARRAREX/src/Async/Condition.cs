using System;
using System.Linq;

namespace GARRAREX.Async
{
    /// <summary>
    /// A test that FutureMonitor polls until it holds.
    /// </summary>
    public class Condition
    {
        private readonly Func<bool> m_Test;

        public Condition(Func<bool> lTest)
        {
            m_Test = lTest;
        }

        public bool IsMet()
        {
            return m_Test == null || m_Test();
        }

        /// <summary>
        /// Holds once every future given is done (succeeded, failed or cancelled); null entries
        /// count as done.
        /// </summary>
        public static Condition CreateFutureCondition(params IFuture[] lFutures)
        {
            return new Condition(() => lFutures == null || lFutures.All(lFuture => lFuture == null || lFuture.IsDone));
        }

        public static implicit operator Condition(Func<bool> lTest)
        {
            return new Condition(lTest);
        }
    }
}
