/*
 * An ILocalNotification implementation that does no platform notification work. Its members log a
 * message, queries return false, and scheduling returns -1. CreateNotification is the one member
 * with real output, and LocalNotifications passes on the data it builds. Nothing in this class
 * raises NotificationReceived.
 */
using System;
using Cysharp.Text;

namespace GARRAREX.LocalNotification
{
    public class LocalNotificationPC : ILocalNotification
    {
        public event Action<LocalNotificationData> NotificationReceived;

        public void Initialise()
        {
            LogService.Log("LocalNotificationPC - Dummy Initialise");
        }
        
        /// <summary>
        /// The fire time is local DateTime.Now plus secondsUntil, so 20 gives a time 20 seconds
        /// ahead. The deeplink goes through GenerateIntentData, which uses a default link when the
        /// deeplink is null or empty.
        /// </summary>
        public LocalNotificationData CreateNotification(string title, string text, int secondsUntil, string deeplink)
        {
            return new LocalNotificationData(title, text, DateTime.Now.AddSeconds(secondsUntil),
                LocalNotifications.GenerateIntentData(deeplink));
        }

        /// <summary>
        /// Nothing is scheduled, but LocalNotifications still stores the returned -1 under the
        /// data's tag.
        /// </summary>
        public int ScheduleNotification(LocalNotificationData data)
        {
            LogService.Log("LocalNotificationPC - Dummy ScheduleNotification");
            
            return -1;
        }

        public void CancelNotification(int notificationId)
        {
            LogService.Log(ZString.Format("LocalNotificationPC - Dummy CancelNotification: {0}", notificationId));
        }
        
        public void CancelNotification(string key)
        {
            LogService.Log(ZString.Format("LocalNotificationPC - Dummy CancelNotification: {0}", key));
        }

        public void DismissNotification(int notificationId)
        {
            LogService.Log(ZString.Format("LocalNotificationPC - Dummy DismissNotification: {0}", notificationId));
        }
        
        public void CancelAllScheduledNotifications()
        {
            LogService.Log("LocalNotificationPC - Dummy CancelAllScheduledNotifications");
        }
        
        public void DismissAllDisplayedNotifications()
        {
            LogService.Log("LocalNotificationPC - Dummy DismissAllDisplayedNotifications");
        }
        
        public void HandleLastNotification()
        {
            LogService.Log("LocalNotificationPC - Dummy HandleLastNotification");
        }

        /// <summary>
        /// Returns false whatever the device state.
        /// </summary>
        public bool HasPermission()
        {
            LogService.Log("LocalNotificationPC - Dummy HasPermission");
            return false;
        }

        public bool HasRequested()
        {
            LogService.Log("LocalNotificationPC - Dummy HasPermission");
            return false;
        }

        public void CleanupNotifications()
        {
            LogService.Log("LocalNotificationPC - Dummy CleanupNotifications");
        }

        /// <summary>
        /// Returns false, so LocalNotifications.CleanUpNotifications drops no id while this
        /// implementation is in use.
        /// </summary>
        public bool NotificationDelivered(int id)
        {
            LogService.Log("LocalNotificationPC - Dummy NotificationDelivered");
            return false;
        }
    }
}
