using System.Threading;

namespace GARRAREX.Utils
{
    /// <summary>
    /// A long that threads may read, set and swap without a lock.
    /// </summary>
    public sealed class AtomicLong
    {
        private long m_Value;

        public AtomicLong(long lValue = 0)
        {
            m_Value = lValue;
        }

        public long Value
        {
            get { return Interlocked.Read(ref m_Value); }
            set { Interlocked.Exchange(ref m_Value, value); }
        }

        /// <summary>
        /// Sets lNew only if the value is still lExpected; true when it did.
        /// </summary>
        public bool CompareAndSet(long lExpected, long lNew)
        {
            return Interlocked.CompareExchange(ref m_Value, lNew, lExpected) == lExpected;
        }

        public long IncrementAndGet(long lDelta = 1)
        {
            return Interlocked.Add(ref m_Value, lDelta);
        }

        public long GetAndSet(long lNew)
        {
            return Interlocked.Exchange(ref m_Value, lNew);
        }
    }

    /// <summary>
    /// A bool that threads may read, set and swap without a lock.
    /// </summary>
    public sealed class AtomicBoolean
    {
        private int m_Value;

        public AtomicBoolean(bool lValue = false)
        {
            m_Value = lValue ? 1 : 0;
        }

        public bool Value
        {
            get { return Volatile.Read(ref m_Value) != 0; }
            set { Interlocked.Exchange(ref m_Value, value ? 1 : 0); }
        }

        public bool CompareAndSet(bool lExpected, bool lNew)
        {
            int lExpectedInt = lExpected ? 1 : 0;
            return Interlocked.CompareExchange(ref m_Value, lNew ? 1 : 0, lExpectedInt) == lExpectedInt;
        }
    }
}
