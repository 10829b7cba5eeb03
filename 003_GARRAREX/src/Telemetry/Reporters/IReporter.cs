/*
 * Abstract base for telemetry reporters: subclasses implement Report and may keep one long per
 * measurement name between calls, reading 0 for any name never stored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Telemetry.Reporters
{
    public abstract class IReporter
    {
        /// <summary>
        /// Not synchronized; each reporter instance owns its own cache.
        /// </summary>
        private readonly Dictionary<string, long> m_MeasurementCache = new Dictionary<string, long>();

        public abstract void Report(IDictionary<MetricKey, Metric> lMetricCollection);

        protected long GetMeasurementCacheValue(string lKey)
        {
            long value;
            if (!m_MeasurementCache.TryGetValue(lKey, out value))
            {
                value = 0L;
            }
            return value;
        }

        protected void SetMeasurementCacheValue(string lKey, long lValue)
        {
            m_MeasurementCache[lKey] = lValue;
        }
    }
}
