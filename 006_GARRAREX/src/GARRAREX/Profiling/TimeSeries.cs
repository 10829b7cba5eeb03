/*
 * Records named, timestamped float samples with lower and upper bounds in a 64-slot
 * ConcurrentRingBuffer, which GetValue reads back. Samples arrive directly through PlotEvent, or
 * through the disposable from NewEvent, which plots its sample when disposed. Reset clears the
 * buffer.
 */
using System;
using GARRAREX.Containers;
using GARRAREX.Telemetry;
using GARRAREX.Utils;

namespace GARRAREX.Profiling
{
    public sealed class TimeSeries
    {
        public bool HasMinMax => m_MinMax;
        const int EVENT_BUFFER_CAPACITY = 64;
        readonly ConcurrentRingBuffer<TimelineValue<float>> m_EventBuffer;
        readonly bool m_MinMax;
        
        public struct TimelineValue<T>
        {
            public string m_Name;
            public long m_Time;
            public T m_Value;
            public T m_MinValue;
            public T m_MaxValue;
        }

        internal TimeSeries(bool minMax = true)
        {
            m_EventBuffer = new ConcurrentRingBuffer<TimelineValue<float>>(EVENT_BUFFER_CAPACITY, null, true);
            m_MinMax = minMax;
        }

        public TimelineValue<float>[] GetValue()
        {
            // Asks the buffer for as many entries as it currently reports holding.
            return m_EventBuffer.Take(m_EventBuffer.CurrentLength);
        }

        /// <summary>
        /// The default bounds of float.MaxValue and float.MinValue leave the range open; the
        /// maximum parameter comes before the minimum.
        /// </summary>
        public void PlotEvent(string lName, long lTime, float lValue,
            float lMax = float.MaxValue, float lMin = float.MinValue)
        {
            var lVal = new TimelineValue<float>
            {
                m_Name = lName,
                m_Time = lTime,
                m_Value = lValue,
                m_MinValue = lMin,
                m_MaxValue = lMax
            };
            m_EventBuffer.Put(lVal);
        }

        public IDisposable NewEvent(string lCategory, string lName, float lValue,
            float lMax = float.MaxValue, float lMin = float.MinValue)
        {
            // The timestamp is taken here, at creation, so the plotted time marks the start rather
            // than the moment of disposal.
            long lStart = UnixTime.NowUTCMilliSeconds();
            // Disposing the result, for example at the end of a using block, plots the captured
            // values.
            return new DisposableAction(() => PlotEvent(lName, lStart, lValue, lMax, lMin));
        }

        public void Reset()
        {
            m_EventBuffer.Reset();
        }
    }
}
