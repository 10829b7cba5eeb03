// Stand-in for the Pushwoosh Unity SDK (Pushwoosh): there is no push service here, so registering for push
// notifications fails (OnFailedToRegisteredForPushNotifications is raised) and no notification arrives or opens;
// it keeps the tags, the badge number, the communication setting and the events it is given, and a hardware id.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pushwoosh
{
    static Pushwoosh s_Instance;

    public static string ApplicationCode { get; set; }
    public static string GcmProjectNumber { get; set; }

    public static Pushwoosh Instance => s_Instance ??= new Pushwoosh();

    readonly Dictionary<string, object> m_Tags = new Dictionary<string, object>();
    readonly List<KeyValuePair<string, IDictionary<string, object>>> m_Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

    public event Action<string> OnRegisteredForPushNotifications;
    public event Action<string> OnFailedToRegisteredForPushNotifications;
    public event Action<string> OnPushNotificationsReceived;
    public event Action<string> OnPushNotificationsOpened;

    /// <summary>The device's hardware id, as Pushwoosh names the device.</summary>
    public string HWID => SystemInfo.deviceUniqueIdentifier;

    public string PushToken { get; private set; }
    public int BadgeNumber { get; private set; }
    public bool CommunicationEnabled { get; private set; }
    public IReadOnlyDictionary<string, object> Tags => m_Tags;

    public void RegisterForPushNotifications()
    {
        PushToken = null;
        OnFailedToRegisteredForPushNotifications?.Invoke(string.IsNullOrEmpty(ApplicationCode)
            ? "Pushwoosh: no application code"
            : "Pushwoosh: push notifications are not available on this device");
    }

    public void UnregisterForPushNotifications()
    {
        PushToken = null;
    }

    /// <summary>The notification the app was opened from; null, as none can arrive here.</summary>
    public string GetLaunchNotification() => null;

    public void SetBadgeNumber(int number) => BadgeNumber = number;

    public void SetCommunicationEnabled(bool enabled) => CommunicationEnabled = enabled;

    public void SetIntTag(string tagName, int tagValue) => m_Tags[tagName] = tagValue;

    public void SetStringTag(string tagName, string tagValue) => m_Tags[tagName] = tagValue;

    public void PostEvent(string eventId, IDictionary<string, object> attributes)
    {
        m_Events.Add(new KeyValuePair<string, IDictionary<string, object>>(eventId, attributes));
    }
}
