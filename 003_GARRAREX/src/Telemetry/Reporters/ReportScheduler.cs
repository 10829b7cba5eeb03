/*
 * The constructor starts an endless loop that waits the given interval and then hands the shared
 * metric collection to the reporter. The loop has no exit, so reporting runs until the process
 * ends or Report throws. A null reporter leaves the loop running with nothing to do.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

namespace GARRAREX.Telemetry.Reporters
{
    public class ReportScheduler
    {
        private readonly TimeSpan m_Interval;
        private readonly IDictionary<MetricKey, Metric> m_MetricCollection;
        private readonly IReporter m_Reporter;

        public ReportScheduler(
            TimeSpan lInterval,
            IDictionary<MetricKey, Metric> lMetricCollection,
            IReporter lReporter = null)
        {
            m_Interval = lInterval;
            m_MetricCollection = lMetricCollection;
            m_Reporter = lReporter;
            // Only whole milliseconds are kept, so an interval of 1.5 ms becomes 1.
            long reportInterval = (long) m_Interval.TotalMilliseconds;
            
            UniTask.RunOnThreadPool(() => RunReportAsync(reportInterval).Forget(), true);
        }

        private async UniTaskVoid RunReportAsync(long delay)
        {
            var interval = TimeSpan.FromMilliseconds(delay);
            while (true)
            {
                await UniTask.Delay(interval);
                RunReport();
            }
        }

        private void RunReport()
        {
            m_Reporter?.Report(m_MetricCollection);
        }
    }
}
