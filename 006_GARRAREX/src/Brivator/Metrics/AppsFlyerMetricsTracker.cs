/*
 * Sends game metric events to AppsFlyer through Services.AppsFlyer.Steam, and holds them in a
 * queue while no valid customer ID is set. SendAppEvent is the public path: it filters one-shot
 * repeats, hands the event to SendAppsFlyerEvent, then records the metric as triggered and passes
 * it to MetricDebug. SendAppsFlyerEvent does one of three things with an event: it queues it, it
 * drops it, or it converts its string metadata to objects and logs it. For purchases it also turns
 * af_revenue into a double. Queued events go out only one per call to SendNextQueuedEvent.
 */
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.DebugTools;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator.Metrics
{
    public class AppsFlyerMetricsTracker : IMetricsTracker
    {
        /// <summary>
        /// Holds the event name and the same metadata dictionary reference it was given, so changes
        /// the caller makes to that dictionary show up when the queued event is sent.
        /// </summary>
        public class QueuedAppEvent
        {
            
            public string m_Name { get;}
            public Dictionary<string, string> m_MetaData { get; }
            
            public QueuedAppEvent(string name, Dictionary<string, string> metaData)
            {
                m_Name = name;
                m_MetaData = metaData;
            }
        }

        /// <summary>
        /// SendAppsFlyerEvent fills this whenever the customer ID is not valid, and
        /// SendNextQueuedEvent drains it first-in first-out.
        /// </summary>
        private Queue<QueuedAppEvent> m_QueuedAppEvents = new Queue<QueuedAppEvent>();
        
        /// <summary>
        /// The verbose asserts below pass !VerboseAssertDebugging as their condition, so their
        /// trace messages depend on this readonly flag.
        /// </summary>
        private readonly bool VerboseAssertDebugging = false;
        
        private void QueueAppEvent(string name, Dictionary<string, string> metaData)
        {
            m_QueuedAppEvents.Enqueue(new QueuedAppEvent(name, metaData));
        }
        
        /// <summary>
        /// Returns true whenever an event was dequeued, even if SendAppsFlyerEvent put it back at
        /// the end of the queue because the ID is still not valid. Returns false only when the
        /// queue is empty.
        /// </summary>
        public bool SendNextQueuedEvent()
        {
            if (m_QueuedAppEvents.Count> 0)
            {
                var queuedAppEvent = m_QueuedAppEvents.Dequeue();
                SendAppsFlyerEvent(queuedAppEvent.m_Name, queuedAppEvent.m_MetaData);
                return true;
            }
            return false;
        }
        
        private void SendAppsFlyerEvent(string name, Dictionary<string, string> metaData)
        {
            DebugAssert.Assert(!VerboseAssertDebugging, "SendAppsFlyerEvent Entered at least! EventType: {0}", name);

            // This check comes before the Steam null check, so events raised before the ID is set
            // are kept even when no AppsFlyer object exists yet.
            if (!GARRAREX.Services.AppsFlyer.IsValidCustomerIDSet())
            {
                QueueAppEvent(name,metaData);
                DebugAssert.Assert(!VerboseAssertDebugging, "SendAppsFlyerEvent - Services.AppsFlyer.IsValidCustomerIDSet is not set. This will QUEUE the event until it is");
                return;
            }
            // Make sure we've a valid appsFlyer object in our service
            if (GARRAREX.Services.AppsFlyer.Steam != null)
            {
                Dictionary<string, object> eventParams = new Dictionary<string, object>();

                // Make sure we've some meta data to check
                if (metaData != null)
                {
                    // Values become object so that af_revenue can be replaced by a double below.
                    // When metaData is null, the empty dictionary created above is sent.
                    eventParams = metaData.ToDictionary(kvp => kvp.Key, kvp => kvp.Value as object);
                
                    DebugAssert.Assert(!VerboseAssertDebugging, "SendAppsFlyerEvent - Checking if event is PURCHASE and we have REVENUE");
                
                    // Ensure we're sending a valid revenue event
                    if (name == "af_purchase")
                    {
                        if (!metaData.TryGetValue("af_revenue", out string revenueStr))
                        {                    
                            DebugAssert.Assert(!VerboseAssertDebugging, "AFInAppEvents.REVENUE - Missing/invalid AFInAppEvents.REVENUE field on a AFInAppEvents.PURCHASE");
                            return;
                        }
                        // With no format provider, double.TryParse uses the current culture, so
                        // the decimal separator it accepts depends on device settings.
                        if (!double.TryParse(revenueStr, out double parsedValue))
                        {
                            DebugAssert.Assert(false, "AFInAppEvents.REVENUE - Failed to convert '{0}' to a double! Please check what is wrong", revenueStr);
                            return;
                        }
                        if (double.IsNaN(parsedValue) || double.IsInfinity(parsedValue)) 
                        {
                            DebugAssert.Assert(false, "AFInAppEvents.REVENUE - revenue IsNaN or IsInfinity");
                            return;
                        }
                        eventParams["af_revenue"] = parsedValue;
                        DebugAssert.Assert(!VerboseAssertDebugging, "AFInAppEvents.REVENUE Is a Valid double {0}! - THIS SHOULD SEND THROUGH TO SF :)", eventParams["af_revenue"].ToString());
                        DebugAssert.Assert(!VerboseAssertDebugging, "AFInAppEvents.PURCHASE is going to be sent! Thank the Lord!");
                    }
                }
                DebugAssert.Assert(!VerboseAssertDebugging, "SendAppsFlyerEvent - Sending EventType: {0} {1}", name, "- Events should show within 2hrs in actual AppsFlyer Live events");
                GARRAREX.Services.AppsFlyer.Steam.LogEvent(name, eventParams);
                
            }
            else
            {
                if (VerboseAssertDebugging)
                {
                    DebugAssert.Assert(!VerboseAssertDebugging, "Services.AppsFlyer.Steam is not null!\n There is no AppsFlyer System to post to");
                }
            }
        }

        /// <summary>
        /// Maps internal metric keys to AppsFlyer event names, e.g. "LevelFive" gives
        /// "af_reached_lvl_5". Any key not listed is returned unchanged.
        /// </summary>
        public string NameForMetricEvent(string metric)
        {
            switch (metric)
            {
                case "FriendsThree":
                    return "af_friends_three";
                case "TravelThree":
                    return "af_travel_three";
                case "ChatTen":
                    return "af_chat_ten";
                case "MailThree":
                    return "af_mail_three";
                case "OpenAppThree":
                    return "af_openapp_three";
                case "LevelTwo":
                    return "af_reached_lvl_2";
                case "LevelThree":
                    return "af_reached_lvl_3";
                case "LevelFive":
                    return "af_reached_lvl_5";
                case "LevelTen":
                    return "af_reached_lvl_10";
                case "ConsecutiveDailyAppOpensThree":
                    return "af_consecutive_app_open_three";
                case "StylesSavedFive":
                    return "af_saved_style_5";
                case "EventsJoinedOne":
                    return "af_entered_first_ever_event";
                case "BuildMachinesCompletedOne":
                    return "af_built_first_item";
                case "DailyTaskRewardClaimedOne":
                    return "af_first_daily_tasks_complete";
                case "InAppPurchasesOne":
                    return "af_first_iap_complete";
                default:
                
                    return metric;
            }
        }
        
        /// <summary>
        /// The one-shot check uses the name exactly as passed. The metric is recorded and true is
        /// returned even when SendAppsFlyerEvent queued or dropped the event, so a queued one-shot
        /// event will fail the check if it is raised again.
        /// </summary>
        public bool SendAppEvent(string name, Dictionary<string, string> metaData, bool oneShot = false)
        {
            LogService.Log("AppsFlyerMetricsTracker: " + name);
            
            // Check if we're a oneShot and have already fired
            if (oneShot && Services.GARRAREXMetrics.HasTriggeredMetric(name))
            {
                LogService.Log("AppsFlyerMetricsTracker: "+ name + " not sent due to being a one shot");
                return false;
            }

            if (metaData != null)
            {
                LogService.Log("AppsFlyerMetricsTracker: " + metaData.GetJsonString());
            }
            
            SendAppsFlyerEvent(name, metaData);

            Services.GARRAREXMetrics.RecordMetricTriggered(name);
            MetricDebug.AddAppsFlyerMetric(name, metaData);
            
            return true;
        }     

        /// <summary>
        /// Only Amazon and Steam builds send purchases from here; other builds do nothing. args
        /// must hold af_currency, af_revenue and af_quantity with non-null values, or the indexer
        /// or ToString throws. Revenue is turned into a string here and parsed back by
        /// SendAppsFlyerEvent. Unlike SendAppEvent, this path skips the one-shot check and records
        /// no metric.
        /// </summary>
        public void TrackPurchase(Dictionary<object,object> args)
        {
            if (Hub.AmazonBuild || Hub.SteamBuild)
            {
                LogService.Log("Calling Track Purcase with args");
                var stringParams = new Dictionary<string, string>()
                {
                    {"af_currency" , args["af_currency"].ToString()},
                    {"af_revenue" , args["af_revenue"].ToString()},
                    {"af_quantity" , args["af_quantity"].ToString()}
                };
            
                SendAppsFlyerEvent("af_purchase", stringParams);
                MetricDebug.AddAppsFlyerMetric("af_purchase", stringParams);            
            }
        }
    }
}
