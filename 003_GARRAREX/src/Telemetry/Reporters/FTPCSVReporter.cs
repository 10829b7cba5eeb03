/*
 * Turns each enabled metric into one or more comma-separated rows and appends them to a remote
 * file over FTP, using credentials fixed at construction. Counters and timers report only what
 * changed since the previous call by keeping their last count in the base class's per-name cache.
 * Timelines write one row per event returned by Take. Rows are built in a reused StringBuilder and
 * written to the request stream one metric at a time. Any failure is caught and logged as a
 * warning, so Report never throws to the scheduler.
 */
using Cysharp.Text;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using GARRAREX.Utils;

namespace GARRAREX.Telemetry.Reporters
{
    public class FTPCSVReporter : IReporter
    {
        private static readonly string DEFAULT_OUTPUT_PATH = "/metrics.csv";

        private readonly StringBuilder m_Output = new StringBuilder(1024);
        private readonly NetworkCredential m_Credentials;
        private readonly string m_OutputPath;

        public FTPCSVReporter(string lUsername, string lPassword, string lOutputPath = null)
        {
            if (lOutputPath == null)
            {
                lOutputPath = DEFAULT_OUTPUT_PATH;
            }
                
            m_OutputPath = lOutputPath;
            m_Credentials = new NetworkCredential(lUsername, lPassword);
        }

        public override void Report(IDictionary<MetricKey, Metric> lMetricCollection)
        {
            // Clears anything left in the buffer if an earlier call threw part-way through a
            // metric.
            m_Output.Length = 0;
            // One timestamp is taken per report, so every row written by this call carries the
            // same time.
            var UnixTimeNow = UnixTime.NowUTCMilliSeconds();

            try
            {
                // The cast requires the path to produce an FTP request; any other kind throws
                // InvalidCastException, which the catch below logs.
                FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create(m_OutputPath);
                // AppendFile adds rows to the end of the remote file, so successive reports build
                // up in one CSV.
                ftp.Method = WebRequestMethods.Ftp.AppendFile;
                ftp.UsePassive = true;
                ftp.UseBinary = true;
                ftp.Credentials = m_Credentials;

                using (Stream rs = ftp.GetRequestStream())
                {
                    StreamWriter sw = new StreamWriter(rs);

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
                            long counterValue = counter.GetValue();
                            // The cache starts at 0 for each name, so the first row carries the
                            // full value; for example, a cached 40 and a current 55 give a delta
                            // of 15 and leave 55 cached.
                            long deltaValue = counterValue - GetMeasurementCacheValue(measurementName);
                            SetMeasurementCacheValue(measurementName, counterValue);

                            m_Output.Append(UnixTimeNow).Append(",")
                                .Append(measurementName).Append(",")
                                .Append("counter,")
                                .Append(deltaValue).AppendLine();
                        }
                        else if (metric is Gauge gauge)
                        {
                            m_Output.Append(UnixTimeNow).Append(",")
                                .Append(measurementName).Append(",")
                                .Append("gauge,")
                                .Append(gauge.GetValue()).AppendLine();
                        }
                        else if (metric is Histogram histogram)
                        {
                            // Histogram columns after the type are mean, min, max and standard
                            // deviation, then the values at the 75th, 90th, 95th and 99th
                            // percentiles.
                            Utils.UniformSnapshot snapshot = histogram.GetSnapshot();
                            m_Output.Append(UnixTimeNow).Append(",")
                                .Append(measurementName).Append(",")
                                .Append("histogram,")
                                .Append(snapshot.GetMean()).Append(",")
                                .Append(snapshot.GetMin()).Append(",")
                                .Append(snapshot.GetMax()).Append(",")
                                .Append(snapshot.GetStdDev()).Append(",")
                                .Append(snapshot.GetValue(0.75)).Append(",")
                                .Append(snapshot.GetValue(0.90)).Append(",")
                                .Append(snapshot.GetValue(0.95)).Append(",")
                                .Append(snapshot.GetValue(0.99)).AppendLine();
                        }
                        else if (metric is Meter meter)
                        {
                            m_Output.Append(UnixTimeNow).Append(",")
                                .Append(measurementName).Append(",")
                                .Append("meter,")
                                .Append(meter.GetCount()).Append(",")
                                .Append(meter.GetRate(TimeUnit.SECONDS)).AppendLine();
                        }
                        else if (metric is Timer timer)
                        {
                            // The count cached at the previous report is passed to GetSnapshot,
                            // cast to int and 0 the first time, and only then is the current count
                            // cached. A row is written only when that snapshot is non-empty.
                            Utils.UniformSnapshot snapshot = timer.GetSnapshot((int)GetMeasurementCacheValue(measurementName));
                            SetMeasurementCacheValue(measurementName, timer.GetCount());

                            if (snapshot.Size() > 0)
                            {
                                m_Output.Append(UnixTimeNow).Append(",")
                                    .Append(measurementName).Append(",")
                                    .Append("timer,")
                                    .Append(timer.GetCount()).Append(",")
                                    .Append(timer.GetRate(TimeUnit.SECONDS)).Append(",")
                                    .Append(snapshot.GetMean()).Append(",")
                                    .Append(snapshot.GetMin()).Append(",")
                                    .Append(snapshot.GetMax()).Append(",")
                                    .Append(snapshot.GetStdDev()).Append(",")
                                    .Append(snapshot.GetValue(0.75)).Append(",")
                                    .Append(snapshot.GetValue(0.90)).Append(",")
                                    .Append(snapshot.GetValue(0.95)).Append(",")
                                    .Append(snapshot.GetValue(0.99)).AppendLine();
                            }
                        }
                        else if (metric is Timeline timeline)
                        {
                            // Each event from Take becomes one row with name, thread id, start,
                            // end, end minus start and attributes; a start of 1000 and an end of
                            // 1250 give a duration column of 250.
                            Timeline.Event[] events = timeline.Take();
                            foreach (Timeline.Event e in events)
                            {
                                m_Output.Append(UnixTimeNow).Append(",")
                                    .Append(measurementName).Append(",")
                                    .Append("timeline,")
                                    .Append(e.m_Name).Append(",")
                                    .Append(e.m_ThreadID).Append(",")
                                    .Append(e.m_Start).Append(",")
                                    .Append(e.m_End).Append(",")
                                    .Append(e.m_End - e.m_Start).Append(",")
                                    .Append(e.m_Attributes?.ToString() ?? "")
                                    .AppendLine();
                            }
                        }

                        // Writing and clearing the buffer per metric keeps it holding only one
                        // metric's rows at a time.
                        sw.Write(m_Output.ToString());
                        m_Output.Length = 0;
                    }
                    // The StreamWriter is never disposed, so this Flush is what pushes its
                    // buffered text into the request stream before the using block closes it.
                    sw.Flush();
                }
            }
            catch (System.Exception exc)
            {
                // The message, stack trace and target path are logged together to show which
                // upload failed.
                LogService.LogWarning(Cysharp.Text.ZString.Format("FTPWriter :: {0} - {1} - {2}", exc.Message, exc.StackTrace, m_OutputPath));
            }
        }
    }
}
