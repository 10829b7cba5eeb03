/*
 * Sends metric events to Firebase Analytics, but only once Firebase is available and the user has
 * consented to the firebase service through Usercentrics. The constructor starts Firebase
 * initialisation without awaiting it. Events raised before FirebaseHandler reports availability
 * return false and are dropped, not queued. SendAppEvent turns spaces in the name into underscores
 * and makes each metadata pair a string Parameter. It then logs the event and records the metric
 * as triggered.
 */
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Firebase.Analytics;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using States.Login;


namespace Brivator.Metrics
{
    public class FirebaseMetricsTracker : IMetricsTracker
    {
        public string EventNamePrefix => "garrarex_firebase_";
        
        static bool FirebaseAvailable => GARRAREX.Services.FirebaseHandler.FirebaseAvailable;
        
        public FirebaseMetricsTracker()
        {
            LogService.Log("About to call FirebaseHandler Initialse");
            // Forget runs the initialise task without waiting, so the constructor returns before
            // it completes; FirebaseAvailable is checked on every send instead.
            GARRAREX.Services.FirebaseHandler.Initialise().Forget();
        }
        
        /// <summary>
        /// Uses the same internal keys as the AppsFlyer tracker but returns Firebase names, e.g.
        /// "LevelTwo" gives "fb_reached_lvl_2" and "ChatTen" gives
        /// "garrarex_firebase_fired_chat_ten". Keys not listed are returned unchanged.
        /// </summary>
        public string NameForMetricEvent(string metric)
        {
            switch (metric)
            {
                case "FriendsThree":
                    return "garrarex_firebase_fired_friends_three";
                case "TravelThree":
                    return "garrarex_firebase_fired_travel_three";
                case "ChatTen":
                    return "garrarex_firebase_fired_chat_ten";
                case "MailThree":
                    return "garrarex_firebase_fired_mail_three";
                case "OpenAppThree":
                    return "garrarex_firebase_fired_openapp_three";
                case "LevelTwo":
                    return "fb_reached_lvl_2";
                case "LevelThree":
                    return "fb_reached_lvl_3";
                case "LevelFive":
                    return "fb_reached_lvl_5";
                case "LevelTen":
                    return "fb_reached_lvl_10";
                case "ConsecutiveDailyAppOpensThree":
                    return "garrarex_consecutive_app_open_three";
                case "StylesSavedFive":
                    return "fb_saved_style_five";
                case "EventsJoinedOne":
                    return "fb_entered_first_ever_event";
                case "BuildMachinesCompletedOne":
                    return "fb_built_first_item";
                case "DailyTaskRewardClaimedOne":
                    return "fb_first_daily_tasks_complete";
                case "InAppPurchasesOne":
                    return "fb_first_iap_complete";
                default:
                    return metric;
            }
        }

        /// <summary>
        /// Returns true only when the event reached FirebaseAnalytics.LogEvent. A one-shot repeat,
        /// unavailable Firebase or missing consent each return false before anything is recorded.
        /// </summary>
        public bool SendAppEvent(string name, Dictionary<string, string> metaData, bool oneShot = false)
        {
            //  Check if we're a oneShot and have already fired
            if (oneShot && Services.GARRAREXMetrics.HasTriggeredMetric(name))
            {
                LogService.Log("FirebaseMetricsTracker: "+ name + " not sent due to being a one shot");
                return false;
            }

            LogService.Log("FirebaseMetricsTracker",
                metaData != null ? ZString.Format("Name: {0} :: Value: {1}", name, metaData.GetJsonString())
                    : ZString.Format("Name: {0}", name));

            if (!FirebaseAvailable)
            {
                LogService.Log("FirebaseApp is not available");
                return false;
            }

            // The helper has to exist before its consent state for the firebase service is read,
            // and both checks must pass.
            if (!GARRAREX.Services.Ref.UsercentricsHelper.Exists || !States.Login.UsercentricsHelper.HasConsented(States.Login.UsercentricsHelper.ConsentedServiceEnum.firebase))
            {
                LogService.Log("FirebaseMetricsTracker","SendAppEvent: FirebaseMetricsTracker: not initialized or consented");
                return false;
            }

            // For example, "Level Up" becomes "Level_Up". The metric is recorded under this new
            // name, while the one-shot check above used the name as passed, so the two match only
            // for names without spaces.
            name = name.Replace(" ", "_");
            


            if(metaData == null)
            {
                LogService.Log("Metrix", "Firebase Event Fired " + name)  ;
                Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
            }
            else
            {
                // Capacity is preset to the metadata count. Every value is sent as a string
                // parameter, with no numeric conversion.
                var eventParameters = new List<Parameter>(metaData.Count);
            
                foreach (var (key, value) in metaData)
                {
                    eventParameters.Add(new Parameter(key, value));
                }
            
                LogService.Log("Metrix", "Firebase Event Fired: " + name + " with value " + metaData.GetJsonString())  ;
                Firebase.Analytics.FirebaseAnalytics.LogEvent(name, eventParameters.ToArray());
            }
            
            
            
            Services.GARRAREXMetrics.RecordMetricTriggered(name);
            GARRAREX.DebugTools.MetricDebug.AddFirebaseMetric(name, metaData);
            return true;
        }

        /// <summary>
        /// Left empty, so purchases are not reported to Firebase through this tracker.
        /// </summary>
        public void TrackPurchase(Dictionary<object,object> args)
        {
        }
    }
}
