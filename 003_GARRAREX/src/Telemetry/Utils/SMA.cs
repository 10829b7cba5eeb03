using System;
using System.Collections.Generic;
using System.Threading;

namespace GARRAREX.Telemetry.Utils
{
    /// <summary>
    /// A simple moving average of a rate: values are summed per one-second tick, and the rate is
    /// the mean over the ticks of the window.
    /// </summary>
    public sealed class SMA
    {
        public const long TICK_INTERVAL_MS = 1000;

        private readonly int m_WindowTicks;
        private readonly Queue<long> m_Ticks = new Queue<long>();
        private readonly bool m_IncludeCurrent;
        private long m_Current;

        private SMA(int lWindowTicks, bool lIncludeCurrent)
        {
            m_WindowTicks = lWindowTicks;
            m_IncludeCurrent = lIncludeCurrent;
        }

        /// <summary>
        /// A window of 60 one-second ticks. With lIncludeCurrent the tick in progress counts too.
        /// </summary>
        public static SMA OneMinuteSMA(bool lIncludeCurrent)
        {
            return new SMA(60, lIncludeCurrent);
        }

        /// <summary>
        /// A window of lWindowTicks one-second ticks.
        /// </summary>
        public static SMA WindowSMA(int lWindowTicks, bool lIncludeCurrent)
        {
            return new SMA(Math.Max(1, lWindowTicks), lIncludeCurrent);
        }

        public void Update(long lValue)
        {
            Interlocked.Add(ref m_Current, lValue);
        }

        /// <summary>
        /// Closes the current one-second tick.
        /// </summary>
        public void Tick()
        {
            long lValue = Interlocked.Exchange(ref m_Current, 0);
            lock (m_Ticks)
            {
                m_Ticks.Enqueue(lValue);
                while (m_Ticks.Count > m_WindowTicks)
                {
                    m_Ticks.Dequeue();
                }
            }
        }

        /// <summary>
        /// The mean per lTimeUnit: 120 counted over two closed ticks is 60 per SECONDS.
        /// </summary>
        public double GetRate(TimeUnit lTimeUnit)
        {
            double lSum;
            int lCount;
            lock (m_Ticks)
            {
                lSum = 0;
                foreach (long lTick in m_Ticks)
                {
                    lSum += lTick;
                }
                lCount = m_Ticks.Count;
            }

            if (m_IncludeCurrent)
            {
                lSum += Interlocked.Read(ref m_Current);
                lCount += 1;
            }

            if (lCount == 0)
            {
                return 0;
            }

            double lPerSecond = lSum / lCount;
            return lPerSecond * lTimeUnit.ToNanoseconds() / TimeUnit.SECONDS.ToNanoseconds();
        }
    }
}
