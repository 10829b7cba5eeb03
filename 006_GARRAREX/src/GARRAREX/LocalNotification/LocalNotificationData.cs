/*
 * Holds one local notification's content and delivery settings. The constructor fills in title,
 * body, delivery time and intent data, turns auto-cancel on and sets an empty group. The icons, a
 * badge number of -1 and the global persistency tag come from property defaults, and Id stays null
 * until it is assigned.
 */
using System;

namespace GARRAREX.LocalNotification
{
    public class LocalNotificationData
    {
        public static readonly string GlobalPersistancyTag = "LocalNotifications_GlobalPersistancyTag";

        public int? Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string SmallIcon { get; set; } = "default_small";
        public string LargeIcon { get; set; } = "default_large";
        public string IntentData { get; set; }
        public int BadgeNumber { get; set; } = -1;
        public string Group { get; set; }
        public bool ShouldAutoCancel { get; set; }
        public DateTime DeliveryTime { get; set; }
        public string PersistancyTag { get; set; } = GlobalPersistancyTag;

        public LocalNotificationData(string title, string body, DateTime time, string intentData)
        {
            this.Title = title;
            this.Body = body;
            this.DeliveryTime = time;
            this.IntentData = intentData;
            this.ShouldAutoCancel = true;
            this.Group = string.Empty;
        }
    }
}
