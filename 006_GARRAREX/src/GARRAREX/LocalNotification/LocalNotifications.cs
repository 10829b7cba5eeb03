/*
 * A registered ILocalNotification service that forwards interface calls to a shared static
 * implementation, which Initialise sets to LocalNotificationPC. It also stores the ids of
 * scheduled notifications as JSON in PlayerPrefManager under each notification's persistency tag,
 * and removes the delivered ones at start-up. It turns notification intent data into deep-link
 * requests. Start calls Initialise, and the forwarding methods use the instance without a null
 * check, so they must not run before it.
 */
using System;
using System.Collections.Generic;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

namespace GARRAREX.LocalNotification
{
    [ServiceImplementation(Type = typeof(ILocalNotification))]
    [DebuggableClass(Path = "Local Notifications")]
    public class LocalNotifications : MonoBehaviour, ILocalNotification
    {
        public event Action<LocalNotificationData> NotificationReceived;
        
        private const string KeyDeeplink = "deeplink";
        private const string KeyLocal = "local";
        
        /// <summary>
        /// Static, so every component and the static helpers share one implementation.
        /// </summary>
        private static ILocalNotification m_Instance;

        /// <summary>
        /// JsonUtility cannot serialise a bare list at the top level, so the id list is wrapped in
        /// this class.
        /// </summary>
        [Serializable]
        private class PersistedIds
        {
            public List<int> Ids = new List<int>();
        }

        private void Start()
        {
            Initialise();
        }

        /// <summary>
        /// Only a resume, where pauseStatus is false, handles the last notification. The null check
        /// covers the case where Initialise has not yet set the instance.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            LogService.Log("DeepL", $"LN: OnApplicationPause:{pauseStatus}");
            
            if (pauseStatus == false)
            {
                m_Instance?.HandleLastNotification();
            }
        }

        /// <summary>
        /// Builds the JSON payload stored with a notification: the deeplink, or a fixed default
        /// when it is null or empty, plus a local flag set to true.
        /// </summary>
        public static string GenerateIntentData(string deeplink)
        {
            var data = new Dictionary<string, object>
            {
                {KeyDeeplink, string.IsNullOrEmpty(deeplink) ? "avakinlife://frontend" : deeplink },
                {KeyLocal, true}
            };
            return data.GetJsonString();
        }

        /// <summary>
        /// Returns an empty string when GetValidEntry finds no usable deeplink entry.
        /// </summary>
        private static string ExtractDeepLinkData(Dictionary<string, object> data)
        {
            if (!data.GetValidEntry(KeyDeeplink, out string deeplink))
            {
                return string.Empty;
            }
            
            return deeplink;
        }
        
        /// <summary>
        /// A payload that parses to a non-empty dictionary is read for its deeplink, and only a
        /// non-empty link is passed on as a local notification. A parsed payload without a link
        /// does nothing. Anything that parses to null or an empty dictionary is passed on whole as
        /// a raw deep link.
        /// </summary>
        public static void ProcessNotificationData(string intentData)
        {
            var data = intentData.GetJsonData();
            if (data != null && data.Count > 0)
            {
                var deepLink = ExtractDeepLinkData(data);
                if (!string.IsNullOrEmpty(deepLink))
                {
                    Services.DeepLinkingService.ProcessLocalNotificationAsync(deepLink);
                }
            }
            else
            {
                Services.DeepLinkingService.ProcessDeepLinkAsync(intentData);
            }
        }

        public bool HasPermission()
        {
            return m_Instance.HasPermission();
        }

        public bool HasRequested()
        {
            return m_Instance.HasRequested();
        }

        /// <summary>
        /// Replaces the shared instance, then removes delivered ids stored under the daily-tasks
        /// key and the global tag. CleanUpNotifications needs the instance to be set first.
        /// </summary>
        public void Initialise()
        {
            m_Instance = new LocalNotificationPC();
            
            m_Instance?.Initialise();
            
            CleanUpNotifications(PlayerPrefKeys.DailyTasksLocalNotificationIDs);
            CleanUpNotifications(LocalNotificationData.GlobalPersistancyTag);
        }

        public LocalNotificationData CreateNotification(string title, string text, int secondsUntil, string deeplink)
        {
            return m_Instance.CreateNotification(title, text, secondsUntil, deeplink);
        }

        /// <summary>
        /// The returned id is stored under data.PersistancyTag whatever its value, so each
        /// scheduled notification adds to that tag's list.
        /// </summary>
        public int ScheduleNotification(LocalNotificationData data)
        {
            var id = m_Instance.ScheduleNotification(data);
            PersistIdentifier(data.PersistancyTag, id);
            return id;
        }

        /// <summary>
        /// Reads, changes and rewrites the id list. An absent key starts a new list, the id is
        /// appended even if it is already present, and the whole list is written back.
        /// </summary>
        public static void PersistIdentifier(string key, int notificationIdentifier)
        {
            List<int> toPersist = null;
            if (!PlayerPrefManager.HasKey(key))
            {
                toPersist = new List<int>();
            }
            else
            {
                toPersist = JsonUtility.FromJson<PersistedIds>(PlayerPrefManager.GetString(key)).Ids;
            }
            
            toPersist.Add(notificationIdentifier);
            PlayerPrefManager.Set(key, JsonUtility.ToJson(new PersistedIds { Ids = toPersist }), true);
        }

        /// <summary>
        /// Asks the implementation whether each stored id was delivered and drops those that were.
        /// The list is rewritten even when nothing changed, and an absent key stays absent.
        /// </summary>
        private static void CleanUpNotifications(string forKey)
        {
            LogService.Log("CleanUpNotifications called");
            if (!PlayerPrefManager.HasKey(forKey))
                return;
            
            List<int> toPersist = JsonUtility.FromJson<PersistedIds>(PlayerPrefManager.GetString(forKey)).Ids;
            // Loops over a copy because removing items from a list while a foreach runs over it
            // would throw. When an id appears twice, each entry in the copy removes one
            // occurrence.
            foreach (var id in toPersist.ToArray())
            {
                LogService.Log($"checking id {id}");
                if (m_Instance.NotificationDelivered(id))
                {
                    LogService.Log($"removing id {id}");
                    toPersist.Remove(id);
                }
            }
            
            PlayerPrefManager.Set(forKey, JsonUtility.ToJson(new PersistedIds { Ids = toPersist }), true);
        }

        public bool NotificationDelivered(int id)
        {
            return m_Instance.NotificationDelivered(id);
        }

        public void CancelNotification(string key)
        {
            m_Instance.CancelNotification(key);
        }

        public void CancelNotification(int  notificationId)
        {
            m_Instance.CancelNotification(notificationId);
        }

        public void DismissNotification(int notificationId)
        {
            m_Instance.DismissNotification(notificationId);
        }
        
        public void CancelAllScheduledNotifications()
        {
            m_Instance.CancelAllScheduledNotifications();
        }
        
        public void DismissAllDisplayedNotifications()
        {
            m_Instance.DismissAllDisplayedNotifications();
        }
        
        public void HandleLastNotification()
        {
            m_Instance.HandleLastNotification();
        }
        
        /// <summary>
        /// A debug action that builds a test notification 20 seconds ahead through the registered
        /// service, schedules it and logs the id it gets back.
        /// </summary>
        [DebuggableMethod(Path = "Send Notification")]
        private void ScheduleNotification()
        {
            var notificationData = Services.LocalNotification.CreateNotification(Localisation.GetText("avakinlife") + "(Test)", 
                                            Localisation.GetText("Daily_Reward_Notification") + "(Test)", 
                                                         20, "avakinlife://shop");
            int identifier = Services.LocalNotification.ScheduleNotification(notificationData);
            LogService.Log(
                ZString.Format("Benchmark: LocalNotifications.Instance.ScheduleNotification:{0} - {1}",
                    identifier, notificationData.Id));
        }
        
        [DebuggableMethod(Path = "Last Notification")]
        private void LastNotification()
        {
            Services.LocalNotification.HandleLastNotification();
        }
    }
}
