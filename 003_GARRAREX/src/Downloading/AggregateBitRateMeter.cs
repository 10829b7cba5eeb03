/*
 * Feeds marked bit counts into m_1Rate and advances it once per elapsed second. Any seconds that
 * were missed are caught up lazily whenever a value is marked or the rate is read.
 */
using GARRAREX.Telemetry;
using GARRAREX.Telemetry.Utils;
using GARRAREX.Utils;

namespace GARRAREX.Downloading
{
	public class AggregateBitRateMeter
	{
		private readonly SMA m_1Rate;
		private readonly AtomicLong m_LastTick;
		private static readonly long TICK_INTERVAL = TimeUnitExtensions.ToMilliseconds (TimeUnit.SECONDS, 1);

		public AggregateBitRateMeter()
		{
			m_1Rate = SMA.OneMinuteSMA (true);
			m_LastTick = new AtomicLong (UnixTime.NowUTCMilliSeconds ());
		}

		public void Mark(long bits)
		{
			TickIfNecessary ();

			m_1Rate.Update (bits);
		}

		private void TickIfNecessary()
		{
			long oldTick = m_LastTick.Value;
			long newTick = UnixTime.NowUTCMilliSeconds ();
			long age = newTick - oldTick;

			if (age > TICK_INTERVAL)
			{
				// Aligns the stored start to whole seconds: with an age of 3500 ms the new start
				// is newTick - 500 and three ticks run, and CompareAndSet lets only one racing
				// caller run them.
				long newIntervalStartTick = newTick - age % TICK_INTERVAL;

				if (m_LastTick.CompareAndSet (oldTick, newIntervalStartTick))
				{
					long requiredTicks = age / TICK_INTERVAL;
					for (long i = 0; i < requiredTicks; i++)
					{
						m_1Rate.Tick ();
					}

				}
			}
		}

		public double GetAverageBitRate (TimeUnit lTimeUnit)
		{
			TickIfNecessary ();

			return m_1Rate.GetRate (lTimeUnit);
		}
	}
}
