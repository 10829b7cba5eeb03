/*
 * Formats the current values of every enabled counter, gauge, histogram, meter and timer as
 * "name.field : value" lines under a fixed header. It sends the text to LogService under the
 * Telemetry tag. Other metric kinds, such as timelines, add nothing. Unlike the FTP reporter, it
 * prints absolute counter values and never touches the base class cache.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace GARRAREX.Telemetry.Reporters
{
    public sealed class LogReporter : IReporter
    {
        private const string Header = "|=========== GARRAREX Telemetry Report ===========|";
        /// <summary>
        /// Reused across calls and cleared at the start of each one, so one report's text never
        /// carries into the next.
        /// </summary>
        private readonly StringBuilder m_Output = new StringBuilder(1024);

        public override void Report(IDictionary<MetricKey, Metric> lMetricCollection)
        {
            m_Output.Clear();
            m_Output.AppendLine(Header);

            foreach (KeyValuePair<MetricKey, Metric> pair in lMetricCollection)
            {
                string measurementName = pair.Key.MeasurementName;
                Metric metric = pair.Value;

                if (!metric.IsEnabled())
                {
                    continue;
                }

                if (metric is Counter counter)
                {
                    // A counter prints its running value, for example requests.count : 55, not the
                    // change since the last report.
                    m_Output.Append(measurementName).Append(".count : ").Append(counter.GetValue()).AppendLine();
                }
                else if (metric is Gauge gauge)
                {
                    m_Output.Append(measurementName).Append(".gauge : ").Append(gauge.GetValue()).AppendLine();
                }
                else if (metric is Histogram histogram)
                {
                    // Histograms and timers share the same four lines (mean, min, max and count),
                    // and the count comes from the metric rather than from the snapshot.
                    Utils.UniformSnapshot snapshot = histogram.GetSnapshot();
                    m_Output.Append(measurementName).Append(".mean : ").Append(snapshot.GetMean()).AppendLine()
                        .Append(measurementName).Append(".min : ").Append(snapshot.GetMin()).AppendLine()
                        .Append(measurementName).Append(".max : ").Append(snapshot.GetMax()).AppendLine()
                        .Append(measurementName).Append(".count : ").Append(histogram.GetCount()).AppendLine();
                }
                else if (metric is Meter meter)
                {
                    // Meters print their per-second rate first, then their count.
                    m_Output.Append(measurementName).Append(".rate_sec : ").Append(meter.GetRate(TimeUnit.SECONDS)).AppendLine()
                        .Append(measurementName).Append(".count : ").Append(meter.GetCount()).AppendLine();
                }
                else if (metric is Timer timer)
                {
                    // GetSnapshot is called without an argument here, unlike FTPCSVReporter, which
                    // passes its cached count.
                    Utils.UniformSnapshot snapshot = timer.GetSnapshot();
                    m_Output.Append(measurementName).Append(".mean : ").Append(snapshot.GetMean()).AppendLine()
                        .Append(measurementName).Append(".min : ").Append(snapshot.GetMin()).AppendLine()
                        .Append(measurementName).Append(".max : ").Append(snapshot.GetMax()).AppendLine()
                        .Append(measurementName).Append(".count : ").Append(timer.GetCount()).AppendLine();
                }
            }

            // The threshold is the header plus the platform line break. Anything longer means
            // at least one metric line was appended.
            if (m_Output.Length > Header.Length + System.Environment.NewLine.Length)
            {
                LogService.Log("Telemetry", m_Output.ToString());
            }
        }
    }
}
