/*
 * Converts enabled metrics into a list of dictionaries with type, measure and payload keys. When
 * the list is not empty, it passes the list under a data key to the submit action through an
 * ActionTask run with ExecuteOnMainThread. Counters, gauges and meters each add one entry with a
 * single value, and each timeline adds one entry listing its events. Values are current readings,
 * and the base class cache is not used.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Async.Tasks;

namespace GARRAREX.Telemetry.Reporters
{
    public class WarehouseReporter : IReporter
    {
        /// <summary>
        /// Called at most once per report, with the whole batch.
        /// </summary>
        private readonly Action<Dictionary<string, object>> m_SubmitTelemetry;

        public WarehouseReporter(Action<Dictionary<string, object>> lSubmitAction)
        {
            m_SubmitTelemetry = lSubmitAction;
        }

        public override void Report(IDictionary<MetricKey, Metric> lMetricCollection)
        {
            // Each element becomes one entry, for example type counter, measure fps, payload {
            // values: [60] }.
            List<Dictionary<string, object>> allMetrics = new List<Dictionary<string, object>>();
            Dictionary<string, object> telemetryPayload = null;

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
                    telemetryPayload = new Dictionary<string, object>
                    {
                        { "values", new[] { counter.GetValue() } },
                    };
                    
                    allMetrics.Add(new Dictionary<string, object>
                    {
                        { "type", "counter" },
                        { "measure", measurementName },
                        { "payload", telemetryPayload }
                    });
                    
                }
                else if (metric is Gauge gauge)
                {
                    telemetryPayload = new Dictionary<string, object>
                    {
                        { "values", new[] { gauge.GetValue() } },
                    };
                    
                    allMetrics.Add(new Dictionary<string, object>
                    {
                        { "type", "gauge" },
                        { "measure", measurementName },
                        { "payload", telemetryPayload }
                    });
                }
                else if (metric is Meter meter)
                {
                    // A meter is sent as type counter, and its single value is its per-second
                    // rate, not its count.
                    telemetryPayload = new Dictionary<string, object>
                    {
                        { "values", new[] { meter.GetRate(TimeUnit.SECONDS) } },
                    };
                    
                    allMetrics.Add(new Dictionary<string, object>
                    {
                        { "type", "counter" },
                        { "measure", measurementName },
                        { "payload", telemetryPayload }
                    });
                }
                else if (metric is Timer timer)
                {
                    
                }
                else if (metric is Histogram histogram)
                {
                    
                }
                else if (metric is Timeline timeline)
                {
                    Timeline.Event[] events = timeline.Take();
                    
                    if (events.Length > 0)
                    {
                        // Array.Sort needs an IComparer<Timeline.Event>, and the first event
                        // serves as one; the length check above keeps events[0] from throwing on
                        // an empty array.
                        Array.Sort<Timeline.Event>(events, events[0]);
                        
                        var eventsPayload = new List<IDictionary<string, object>>();
                        
                        for (int i = 0; i < events.Length; i++)
                        {
                            Timeline.Event evt = events[i];
                            long duration = evt.m_End - evt.m_Start;
                            
                            // Each event becomes a category and duration pair; an event Load from
                            // 100 to 160 and an event Draw from 200 to 215 give values 60 and 15.
                            eventsPayload.Add(new Dictionary<string, object>
                            {
                                {"category", evt.m_Name },
                                {"value", duration }
                            });
                        }
                        
                        if (eventsPayload.Count > 0)
                        {
                            // The timeline entry is labelled milliseconds and carries a list of
                            // these pairs instead of a values array.
                            allMetrics.Add(new Dictionary<string, object>
                            {
                                { "type", "timer" },
                                { "measure", measurementName },
                                { "unit", "milliseconds" },
                                { "payload", eventsPayload }
                            });
                        }
                    }
                }
            }

            // Nothing is submitted when no metric produced an entry, so the action never receives
            // an empty batch.
            if (allMetrics.Count > 0)
            {
                // The submit action runs through ActionTask with this payload and label via
                // ExecuteOnMainThread, rather than being called directly here.
                new ActionTask<Dictionary<string, object>>(
                        m_SubmitTelemetry, 
                new Dictionary<string, object>
                {
                    { "data", allMetrics }
                },
                "WarehouseReporter.Submit")
                .ExecuteOnMainThread();
            }
        }
    }
}
