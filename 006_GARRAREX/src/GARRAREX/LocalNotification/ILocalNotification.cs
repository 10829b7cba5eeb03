/*
 * Contract for local notifications. Build the data, schedule it to get an int id, then cancel,
 * dismiss or check delivery by that id; a string key can also cancel. It also exposes permission
 * state, initialisation, last-notification handling and a received event.
 */
using System;
using Unity.Logging;
using UnityEngine;

namespace GARRAREX.LocalNotification
{
    public interface ILocalNotification
    {
        event Action<LocalNotificationData> NotificationReceived;
        void Initialise();
        LocalNotificationData CreateNotification(string title, string text, int secondsUntil, string deeplink);
        int ScheduleNotification(LocalNotificationData data);
        void CancelNotification(int notificationId);
        void CancelNotification(string key);
        void DismissNotification(int notificationId);
        void CancelAllScheduledNotifications();
        void DismissAllDisplayedNotifications();
        void HandleLastNotification();
        bool HasPermission();
        bool HasRequested();
        bool NotificationDelivered(int id);
    }
}
