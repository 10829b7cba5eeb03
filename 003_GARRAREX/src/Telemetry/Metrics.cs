/*
 * Holds measurements that can be updated from any thread through interlocked operations or locks,
 * and that reporters read. Counters and gauges hold interlocked longs. A meter feeds a moving
 * average and ticks it lazily by elapsed wall-clock time. A histogram keeps a bounded window of
 * recent values, and a timer pairs a histogram with a meter. A timeline buffers start/end events
 * until a reporter takes them. DisposableAction lets a using block close a timed section, and
 * MetricKey identifies a metric by name and kind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GARRAREX.Telemetry.Utils;
using GARRAREX.Utils;

namespace GARRAREX.Telemetry
{
    /// <summary>
    /// Names a metric: its measurement name and its kind.
    /// </summary>
    public readonly struct MetricKey : IEquatable<MetricKey>
    {
        public readonly string MeasurementName;
        public readonly string Type;

        public MetricKey(string lMeasurementName, string lType)
        {
            MeasurementName = lMeasurementName;
            Type = lType;
        }

        public bool Equals(MetricKey lOther)
        {
            // string == compares by value and accepts null, so two keys with null parts can still
            // be equal.
            return MeasurementName == lOther.MeasurementName && Type == lOther.Type;
        }

        public override bool Equals(object lOther)
        {
            return lOther is MetricKey lKey && Equals(lKey);
        }

        public override int GetHashCode()
        {
            // Combines the two hashes with multiplier 31; a null part counts as 0, in line with
            // Equals treating two nulls as equal.
            return (MeasurementName?.GetHashCode() ?? 0) * 31 + (Type?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return Type + ":" + MeasurementName;
        }
    }

    /// <summary>
    /// A measurement. Reporters skip it while it is disabled.
    /// </summary>
    public abstract class Metric
    {
        /// <summary>
        /// volatile so a change made on one thread is seen by reporters on another without a lock.
        /// </summary>
        private volatile bool m_Enabled = true;

        public abstract string Type { get; }

        public bool IsEnabled()
        {
            return m_Enabled;
        }

        public void SetEnabled(bool lEnabled)
        {
            m_Enabled = lEnabled;
        }
    }

    /// <summary>
    /// A count that goes up (or down) by steps.
    /// </summary>
    public sealed class Counter : Metric
    {
        private long m_Value;

        public override string Type => "counter";

        public void Increment(long lDelta = 1)
        {
            Interlocked.Add(ref m_Value, lDelta);
        }

        public void Decrement(long lDelta = 1)
        {
            Interlocked.Add(ref m_Value, -lDelta);
        }

        public long GetValue()
        {
            // Interlocked.Read gives an untorn 64-bit read, even on 32-bit platforms.
            return Interlocked.Read(ref m_Value);
        }

        public void Reset()
        {
            Interlocked.Exchange(ref m_Value, 0);
        }
    }

    /// <summary>
    /// The last value set.
    /// </summary>
    public sealed class Gauge : Metric
    {
        private long m_Value;

        public override string Type => "gauge";

        public void Update(long lValue)
        {
            Interlocked.Exchange(ref m_Value, lValue);
        }

        public long GetValue()
        {
            return Interlocked.Read(ref m_Value);
        }
    }

    /// <summary>
    /// A rate of events: the count and its one-minute moving average.
    /// </summary>
    public sealed class Meter : Metric
    {
        private readonly SMA m_Rate;
        /// <summary>
        /// Starts at construction time, so the first Mark or GetRate ticks for the time elapsed
        /// since the meter was made.
        /// </summary>
        private readonly AtomicLong m_LastTick = new AtomicLong(UnixTime.NowUTCMilliSeconds());
        private long m_Count;

        public Meter()
        {
            m_Rate = SMA.OneMinuteSMA(true);
        }

        /// <summary>
        /// A meter whose rate averages over lWindowTicks one-second ticks.
        /// </summary>
        public Meter(int lWindowTicks)
        {
            m_Rate = SMA.WindowSMA(lWindowTicks, true);
        }

        public override string Type => "meter";

        public void Mark(long lCount = 1)
        {
            // Ticks first so that elapsed whole intervals are closed before the new count lands in
            // the current one.
            TickIfNecessary();
            Interlocked.Add(ref m_Count, lCount);
            m_Rate.Update(lCount);
        }

        public long GetCount()
        {
            return Interlocked.Read(ref m_Count);
        }

        public double GetRate(TimeUnit lTimeUnit)
        {
            TickIfNecessary();
            return m_Rate.GetRate(lTimeUnit);
        }

        private void TickIfNecessary()
        {
            long lOld = m_LastTick.Value;
            long lNow = UnixTime.NowUTCMilliSeconds();
            long lAge = lNow - lOld;
            if (lAge > SMA.TICK_INTERVAL_MS && m_LastTick.CompareAndSet(lOld, lNow - lAge % SMA.TICK_INTERVAL_MS))
            {
                for (long i = 0; i < lAge / SMA.TICK_INTERVAL_MS; ++i)
                {
                    m_Rate.Tick();
                }
            }
        }
    }

    /// <summary>
    /// The spread of values, kept in a reservoir of the latest ones.
    /// </summary>
    public sealed class Histogram : Metric
    {
        private readonly List<long> m_Values = new List<long>();
        private readonly int m_Capacity;
        private long m_Count;

        public Histogram(int lCapacity = 1028)
        {
            m_Capacity = lCapacity;
        }

        public override string Type => "histogram";

        public void Update(long lValue)
        {
            lock (m_Values)
            {
                // Once full, the oldest value is dropped, so the list holds the latest m_Capacity
                // values while m_Count keeps counting every update.
                if (m_Values.Count == m_Capacity)
                {
                    m_Values.RemoveAt(0);
                }
                m_Values.Add(lValue);
                ++m_Count;
            }
        }

        public long GetCount()
        {
            lock (m_Values)
            {
                return m_Count;
            }
        }

        public UniformSnapshot GetSnapshot()
        {
            return GetSnapshot(0);
        }

        /// <summary>
        /// The values recorded after the first lSince of all recorded, as far as the reservoir
        /// still holds them.
        /// </summary>
        public UniformSnapshot GetSnapshot(int lSince)
        {
            lock (m_Values)
            {
                // With count 1500 and lSince 1400, the last 100 values are taken. With lSince 200,
                // 1300 are new but at the default capacity only 1028 are held, so 1028 are taken.
                // An lSince above the count gives an empty snapshot.
                long lNew = Math.Max(0, m_Count - lSince);
                int lTake = (int)Math.Min(lNew, m_Values.Count);
                // GetRange copies the values, so later updates do not change the snapshot.
                return new UniformSnapshot(m_Values.GetRange(m_Values.Count - lTake, lTake));
            }
        }
    }

    /// <summary>
    /// Durations in milliseconds, with their rate.
    /// </summary>
    public sealed class Timer : Metric
    {
        private readonly Histogram m_Histogram = new Histogram();
        private readonly Meter m_Meter = new Meter();

        public override string Type => "timer";

        public void Update(long lDurationMs)
        {
            m_Histogram.Update(lDurationMs);
            // Each duration marks the meter once, so the rate counts timed events, not
            // milliseconds.
            m_Meter.Mark();
        }

        /// <summary>
        /// Times until the returned handle is disposed.
        /// </summary>
        public IDisposable Time()
        {
            var lWatch = Stopwatch.StartNew();
            // The elapsed time is read only when the handle is disposed.
            return new DisposableAction(() => Update(lWatch.ElapsedMilliseconds));
        }

        public long GetCount()
        {
            return m_Histogram.GetCount();
        }

        public double GetRate(TimeUnit lTimeUnit)
        {
            return m_Meter.GetRate(lTimeUnit);
        }

        public UniformSnapshot GetSnapshot()
        {
            return m_Histogram.GetSnapshot();
        }

        public UniformSnapshot GetSnapshot(int lSince)
        {
            return m_Histogram.GetSnapshot(lSince);
        }
    }

    public sealed class DisposableAction : IDisposable
    {
        private Action m_Action;

        public DisposableAction(Action lAction)
        {
            m_Action = lAction;
        }

        public void Dispose()
        {
            // Swapping the action for null before invoking it means repeated or concurrent Dispose
            // calls run it once.
            Interlocked.Exchange(ref m_Action, null)?.Invoke();
        }
    }

    /// <summary>
    /// Named events with a start and an end (Unix milliseconds), kept until a reporter takes them.
    /// </summary>
    public sealed class Timeline : Metric
    {
        private readonly List<Event> m_Events = new List<Event>();

        public override string Type => "timeline";

        public readonly struct Attribute
        {
            public readonly string Name;
            public readonly object Value;

            public Attribute(string lName, object lValue)
            {
                Name = lName;
                Value = lValue;
            }

            public override string ToString()
            {
                return Name + "=" + Value;
            }
        }

        /// <summary>
        /// One recorded event. As a comparer it orders events by start, then end.
        /// </summary>
        public sealed class Event : IComparer<Event>
        {
            public string m_Name;
            public int m_ThreadID;
            public int m_Channel;
            public long m_Start;
            public long m_End;
            public AttributeList m_Attributes;

            public int Compare(Event a, Event b)
            {
                // Compare uses only its two arguments, so any Event instance can serve as the
                // comparer.
                int lResult = a.m_Start.CompareTo(b.m_Start);
                return lResult != 0 ? lResult : a.m_End.CompareTo(b.m_End);
            }
        }

        public sealed class AttributeList : List<Attribute>
        {
            public override string ToString()
            {
                // Joins attributes as name=value with '#'; for example, a=1 and b=x give
                // "a=1#b=x".
                return string.Join("#", this);
            }
        }

        /// <summary>
        /// Starts an event now; it is recorded when the handle is disposed.
        /// </summary>
        public IDisposable NewEvent(string lName, string lKey1 = null, object lValue1 = null, string lKey2 = null, object lValue2 = null, int lChannel = -1)
        {
            // Start is taken now and end at disposal, both in Unix milliseconds.
            long lStart = UnixTime.NowUTCMilliSeconds();
            var lAttributes = new List<Attribute>();
            // A pair is kept only when its key is non-null, so a value given with a null key is
            // dropped.
            if (lKey1 != null)
            {
                lAttributes.Add(new Attribute(lKey1, lValue1));
            }
            if (lKey2 != null)
            {
                lAttributes.Add(new Attribute(lKey2, lValue2));
            }
            // PlotEvent runs on the disposing thread, so that thread's ID is the one recorded.
            return new DisposableAction(() => PlotEvent(lName, lStart, UnixTime.NowUTCMilliSeconds(), lChannel, lAttributes.ToArray()));
        }

        public void PlotEvent(string lName, long lStart, long lEnd, int lChannel, params Attribute[] lAttributes)
        {
            // An event with no attributes keeps a null list, not an empty one.
            var lEvent = new Event
            {
                m_Name = lName,
                m_ThreadID = Thread.CurrentThread.ManagedThreadId,
                m_Channel = lChannel,
                m_Start = lStart,
                m_End = lEnd,
                m_Attributes = lAttributes == null || lAttributes.Length == 0 ? null : new AttributeList()
            };
            lEvent.m_Attributes?.AddRange(lAttributes);

            lock (m_Events)
            {
                m_Events.Add(lEvent);
            }
        }

        /// <summary>
        /// Hands over the events recorded so far and forgets them.
        /// </summary>
        public Event[] Take()
        {
            lock (m_Events)
            {
                // Copying and clearing under one lock hands each event to exactly one Take call.
                Event[] lEvents = m_Events.ToArray();
                m_Events.Clear();
                return lEvents;
            }
        }
    }
}
