/*
 * Keeps one shared metric per name and Type, and decides which metrics are enabled from the
 * filters last given to Setup. All the typed accessors go through Get, which adds a metric on
 * first use and enables it if Matches accepts its key. Setup then rewrites the filters, re-enables
 * or disables every stored metric, and builds a reporter and a ReportScheduler over the same
 * dictionary. s_Lock guards the filters and the factory table, so Matches always sees a name list
 * and a type list that came from the same Setup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GARRAREX.Telemetry.Reporters;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Telemetry
{
    /// <summary>
    /// The registry of every metric by name and kind. Setup turns reporting on: it picks which
    /// metrics are enabled (name filters with * wildcards, and kinds) and starts a reporter on a
    /// schedule.
    /// </summary>
    public static class TelemetrySystem
    {
        /// <summary>
        /// Keyed by name and Type together, so one name used under different Type values gives
        /// separate entries.
        /// </summary>
        private static readonly ConcurrentDictionary<MetricKey, Metric> s_Metrics = new ConcurrentDictionary<MetricKey, Metric>();
        private static readonly Dictionary<string, Func<IDictionary<string, object>, IReporter>> s_ReporterFactories = new Dictionary<string, Func<IDictionary<string, object>, IReporter>>();
        private static readonly object s_Lock = new object();
        /// <summary>
        /// Until Setup runs, every name matches and no type list applies.
        /// </summary>
        private static string[] s_Filters = { "*" };
        private static string[] s_FilterTypes;
        private static ReportScheduler s_Scheduler;

        /// <summary>
        /// Hands out the live dictionary itself, so callers also see metrics added after the call.
        /// </summary>
        public static IDictionary<MetricKey, Metric> Metrics => s_Metrics;

        public static Counter Counter(string lName) => Get(lName, () => new Counter());

        public static Gauge Gauge(string lName) => Get(lName, () => new Gauge());

        public static Meter Meter(string lName) => Get(lName, () => new Meter());

        public static Histogram Histogram(string lName) => Get(lName, () => new Histogram());

        public static Timer Timer(string lName) => Get(lName, () => new Timer());

        public static Timeline Timeline(string lName) => Get(lName, () => new Timeline());

        /// <summary>
        /// Reporter types that Setup may name besides "log" and "ftpcsv".
        /// </summary>
        public static void RegisterCustomReporterFactory(string lType, Func<IDictionary<string, object>, IReporter> lFactory)
        {
            lock (s_Lock)
            {
                // Registering a type again replaces its earlier factory.
                s_ReporterFactories[lType] = lFactory;
            }
        }

        /// <summary>
        /// Reads "enabled", "filters", "filter_types" and "reporter" ({"type", "interval" in
        /// seconds, and the reporter's own settings}). A second Setup replaces the first.
        /// </summary>
        public static IReporter Setup(IDictionary<string, object> lConfiguration)
        {
            lConfiguration.GetValidEntry("enabled", out bool lEnabled, false);
            lock (s_Lock)
            {
                // A missing or null "filters" entry falls back to matching every name; a null
                // "filter_types" means no type restriction.
                s_Filters = ToStrings(lConfiguration, "filters") ?? new[] { "*" };
                s_FilterTypes = ToStrings(lConfiguration, "filter_types");
                foreach (KeyValuePair<MetricKey, Metric> lPair in s_Metrics)
                {
                    // With "enabled" false or absent, every stored metric is turned off whatever
                    // the filters say.
                    lPair.Value.SetEnabled(lEnabled && Matches(lPair.Key));
                }
            }

            s_Scheduler = null;
            // No scheduler runs when reporting is off, the "reporter" entry is missing, or that
            // entry is not a string-keyed dictionary; Setup then returns null.
            if (!lEnabled || !lConfiguration.TryGetValue("reporter", out object lReporterEntry) || !(lReporterEntry is IDictionary<string, object> lReporterConfig))
            {
                return null;
            }

            IReporter lReporter = CreateReporter(lReporterConfig);
            if (lReporter != null)
            {
                // The interval is read in seconds and defaults to 10.
                lReporterConfig.GetValidEntry("interval", out double lInterval, 10.0);
                s_Scheduler = new ReportScheduler(TimeSpan.FromSeconds(lInterval), s_Metrics, lReporter);
            }
            return lReporter;
        }

        private static IReporter CreateReporter(IDictionary<string, object> lConfig)
        {
            lConfig.GetValidEntry("type", out string lType, "log");
            Func<IDictionary<string, object>, IReporter> lFactory;
            lock (s_Lock)
            {
                // Registered factories are looked up first, so a factory registered as "log" or
                // "ftpcsv" takes the place of the built-in reporter; the factory itself runs
                // outside the lock.
                s_ReporterFactories.TryGetValue(lType, out lFactory);
            }
            if (lFactory != null)
            {
                return lFactory(lConfig);
            }

            switch (lType)
            {
                case "log":
                    return new LogReporter();
                case "ftpcsv":
                    lConfig.GetValidEntry("username", out string lUser, null);
                    lConfig.GetValidEntry("password", out string lPassword, null);
                    lConfig.GetValidEntry("output_path", out string lPath, null);
                    return new FTPCSVReporter(lUser, lPassword, lPath);
                default:
                    // An unknown type yields null, and Setup then starts no scheduler.
                    LogService.LogWarning("Telemetry", "TelemetrySystem: no reporter of type " + lType);
                    return null;
            }
        }

        private static T Get<T>(string lName, Func<T> lCreate) where T : Metric
        {
            // A fresh metric is built on every call to learn its Type; when the key is already
            // stored, this instance is dropped and the stored one is returned.
            T lMetric = lCreate();
            var lKey = new MetricKey(lName, lMetric.Type);
            Metric lStored = s_Metrics.GetOrAdd(lKey, _ =>
            {
                lock (s_Lock)
                {
                    // Takes s_Lock so the filters can't change under Matches while Setup is
                    // rewriting them.
                    lMetric.SetEnabled(Matches(lKey));
                }
                return lMetric;
            });
            return (T)lStored;
        }

        private static bool Matches(MetricKey lKey)
        {
            if (s_FilterTypes != null && Array.IndexOf(s_FilterTypes, lKey.Type) < 0)
            {
                return false;
            }
            foreach (string lFilter in s_Filters)
            {
                // Regex.Escape turns * into \*, which is then replaced by .*; the filter "ui.*"
                // gives ^ui\..*$, which matches "ui.load" but not "uiXload". Trim lets comma lists
                // such as "a, b" match.
                string lPattern = "^" + Regex.Escape(lFilter.Trim()).Replace("\\*", ".*") + "$";
                // A null name is tested as the empty string, which "*" still matches.
                if (Regex.IsMatch(lKey.MeasurementName ?? string.Empty, lPattern))
                {
                    return true;
                }
            }
            return false;
        }

        private static string[] ToStrings(IDictionary<string, object> lConfiguration, string lKey)
        {
            if (!lConfiguration.TryGetValue(lKey, out object lValue) || lValue == null)
            {
                return null;
            }
            // Strings are checked before IEnumerable because a string is itself enumerable and
            // would otherwise be split into characters.
            if (lValue is string lText)
            {
                return lText.Split(',');
            }
            if (lValue is System.Collections.IEnumerable lList)
            {
                var lResult = new List<string>();
                foreach (object lItem in lList)
                {
                    // Each item is kept as its ToString text.
                    lResult.Add(lItem?.ToString());
                }
                return lResult.ToArray();
            }
            // A value of any other type counts as no entry.
            return null;
        }
    }
}
