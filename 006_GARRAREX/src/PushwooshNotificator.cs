/*
 * Connects the Pushwoosh push SDK to the game's services. When local-notification permission
 * exists, Initialise subscribes to Pushwoosh's register, receive and open events, then requests
 * registration and posts a Launch event. The token from OnRegisteredForPushNotifications is stored
 * and, if RegisterDevice asked for it earlier, sent to the game backend. A failed registration is
 * retried on a 10-second timer, and the fourth failure sets m_Failed. Received or opened payloads
 * are searched for a deep link under "custom" or "link", which is prefixed and handed to the
 * deep-linking service, and the push uid goes into a static field. Other methods send user stats
 * and shop viewing times to Pushwoosh as tags and events.
 */
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Instance fields hold the token, hardware id, retry count and deferral flags filled in by
/// Pushwoosh callbacks. The actioned push uid is static and so is shared by every instance.
/// </summary>
[ServiceImplementation]
public class PushwooshNotificator : MonoBehaviour
{
    /// <summary>
    /// A push notification's payload (its JSON): the custom data its sender attached, under
    /// "userdata" (or "u"), as an object or as JSON text; empty when there is none.
    /// </summary>
    private class Payload
    {
        /// <summary>
        /// Starts as an empty dictionary so lookups on it never meet null, even when the payload
        /// text is empty or cannot be read.
        /// </summary>
        public readonly Dictionary<string, object> m_UserData = new Dictionary<string, object>();

        public Payload(string payloadText)
        {
            // Null or empty text skips parsing, and a null from GetJsonData also leaves m_UserData
            // empty.
            Dictionary<string, object> payload = string.IsNullOrEmpty(payloadText) ? null : payloadText.GetJsonData();
            if (payload == null)
            {
                return;
            }
            // "u" is consulted only when "userdata" is absent. A missing key leaves userData null,
            // which matches neither branch below.
            if (!payload.TryGetValue("userdata", out object userData))
            {
                payload.TryGetValue("u", out userData);
            }
            // The user data may already be a parsed object, or a string holding JSON that needs a
            // second parse. Any other type keeps the empty dictionary.
            if (userData is Dictionary<string, object> data)
            {
                m_UserData = data;
            }
            else if (userData is string text && text.GetJsonData() is Dictionary<string, object> parsed)
            {
                m_UserData = parsed;
            }
        }
    }

    /// <summary>
    /// Keys read from the userData passed to UpdateExtraStats; a missing key falls back to 0.
    /// </summary>
    private const string OWNED_APARTMENT = "owned_apartments";
    private const string OWNED_FURNITURE = "owned_furniture";
    private const string OWNED_MALE = "owned_male_clothes";
    private const string OWNED_FEMALE = "owned_female_clothes";

    /// <summary>
    /// Raised with each token that OnRegisteredForPushNotifications receives.
    /// </summary>
    public static event Action<string> PushTokenChangedEventHandler;

    /// <summary>
    /// Empty string until Pushwoosh reports a successful registration.
    /// </summary>
    public string PushToken
    {
        get
        {
            return m_PushToken;
        }
    }

    // Private Service Members
    private int m_RegisterAttempts;
    /// <summary>
    /// Pushwoosh's HWID, captured together with the token and sent to the backend with it.
    /// </summary>
    private string m_HardwareID;
    /// <summary>
    /// Empty rather than null means "no token yet"; RegisterDevice tests it with IsNullOrEmpty.
    /// </summary>
    private string m_PushToken = string.Empty;
    /// <summary>
    /// Set after the fourth failed registration; from then on RegisterDevice returns at once.
    /// </summary>
    private bool m_Failed;
    /// <summary>
    /// Set when RegisterDevice runs before a token exists, and consumed once by
    /// OnRegisteredForPushNotifications.
    /// </summary>
    private bool m_RegisterWhenAvailable;
    private bool m_PostLoginEventWithStats; // RunOncePerSession - Post the login event with its related stats if the stats have been collected
    /// <summary>
    /// PostLoginEvent posts LoggedIn only while this is true; otherwise it just sets
    /// m_PostLoginEventWithStats.
    /// </summary>
    private bool m_StatsSetThisSession; // RunOncePerSession - Ensure stats are only calculated once per session

    // Sent when a push is actioned upon opening the app.
    private static string m_ActionedPushUid;

    /// <summary>
    /// Runs before the class is first used, so the Pushwoosh application code and project number
    /// are in place before Setup touches Pushwoosh.Instance.
    /// </summary>
    static PushwooshNotificator()
    {
        Pushwoosh.ApplicationCode = "YOUR_PUSHWOOSH_APP_CODE";
        Pushwoosh.GcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";
    }

    /// <summary>
    /// Without local-notification permission nothing is subscribed and no registration is
    /// requested. On mobile, a later RegisterDevice then only sets m_RegisterWhenAvailable, because
    /// no token callback arrives.
    /// </summary>
    public void Initialise()
    {
        LogService.Log("Initialise", null);
        LogService.Log("Calling LocalNotification HasPermission", null);

        if (!GARRAREX.Services.LocalNotification.HasPermission())
        {
            LogService.Log("No Permission Granted", null);
            return;
        }

        Setup();
    }

    private void Setup()
    {
        LogService.Log("Setup called", null);
        // Listen for pushwoosh events
        if (Pushwoosh.Instance != null)
        {
            // The handlers are attached before registration is requested below, so the result of
            // that request reaches them.
            Pushwoosh.Instance.OnRegisteredForPushNotifications += OnRegisteredForPushNotifications;
            Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications += OnFailedToRegisteredForPushNotifications;
            Pushwoosh.Instance.OnPushNotificationsReceived += onPushNotificationsReceived;
            Pushwoosh.Instance.OnPushNotificationsOpened += OnPushNotificationsOpened;

            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // As it is a local notification the badge numbers will be removed
                Pushwoosh.Instance.SetBadgeNumber(0);
            }

            // Enable Push Messages
            Pushwoosh.Instance.SetCommunicationEnabled(true);

            // The outcome comes back through OnRegisteredForPushNotifications or
            // OnFailedToRegisteredForPushNotifications.
            Pushwoosh.Instance.RegisterForPushNotifications();
            // If this launch came from a push, handle the result.
            string lPushPayload = Pushwoosh.Instance.GetLaunchNotification();
            string lMetricName = "Launch";
            Dictionary<string, object> lAttrs = new Dictionary<string, object>()
                {
                    {"version", BuildData.BuildVersion},
                    {"fromPush", lPushPayload != null} // When a push opens the app pushwoosh registers as a login!
                };
            PostEvent(lMetricName, lAttrs);
        }
    }

    /// <summary>
    /// Always returns Unknown, whatever the platform; this is the device type that RegisterToken
    /// sends to the backend.
    /// </summary>
    public int GetDeviceType()
    {
        return (int)PushwooshNotificator.eDeviceType.Unknown;
    }

    /// <summary>
    /// Created lazily on first access. It is keyed by ShopItem.ID and holds the Time.time at which
    /// viewing started.
    /// </summary>
    private Dictionary<string, float> _ShopTimerStart;
    private Dictionary<string, float> ShopTimerStart
    {
        get { return _ShopTimerStart ?? (_ShopTimerStart = new Dictionary<string, float>()); }
    }

    /// <summary>
    /// Accumulated viewing seconds per item ID, summed across repeated views.
    /// </summary>
    private Dictionary<string, float> _ShopTimerElapsed;
    private Dictionary<string, float> ShopTimerElapsed
    {
        get { return _ShopTimerElapsed ?? (_ShopTimerElapsed = new Dictionary<string, float>()); }
    }

    /// <summary>
    /// The item whose timer is currently running; ShopRankEnd resets it to null.
    /// </summary>
    private ShopItem _prevShopItem;

    /// <summary>
    /// Starting a different item first closes the previous one, so only one timer runs at a time.
    /// For example, start A at 5s, then start B at 12s: A gains 7s and B starts at 12. Restarting
    /// the same ID only resets its start time.
    /// </summary>
    public void ShopRankStart(ShopItem item)
    {
        if (_prevShopItem != null && _prevShopItem.ID != item.ID)
        {
            ShopRankEnd(_prevShopItem);
        }
        LogService.Log("ShopRankStart(" + item.ID + ")", null);
        ShopTimerStart[item.ID] = Time.time;
        _prevShopItem = item;
    }

    /// <summary>
    /// Adds Time.time minus the start time to the running total. With 3s already stored, a start at
    /// 10 and an end at 14, the total becomes 7s. The start entry is kept, so a second End with no
    /// new Start measures from the same start time again.
    /// </summary>
    public void ShopRankEnd(ShopItem item)
    {
        LogService.Log("ShopRankEnd(" + item.ID + ")", null);
        if (ShopTimerStart.ContainsKey(item.ID))
        {
            float elased = 0.0f;
            if (ShopTimerElapsed.ContainsKey(item.ID))
            {
                elased = ShopTimerElapsed[item.ID];
            }
            ShopTimerElapsed[item.ID] = elased + Time.time - ShopTimerStart[item.ID];
            LogService.Log(string.Format("ShopRankEnd: View item {0} for {1} seconds", item.ID, ShopTimerElapsed[item.ID]), null);
        }
        else
        {
            // An End with no recorded Start only logs a warning; _prevShopItem is still cleared
            // below.
            LogService.LogWarning("Where is " + item.ID + " start in shop?");
        }
        _prevShopItem = null;
        UpdateStats();
    }

    /// <summary>
    /// Acts only on iOS or Android and only when a Pushwoosh instance exists. The four counts
    /// default to 0 when absent from userData.
    /// </summary>
    public void UpdateExtraStats(Dictionary<string, object> userData)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Pushwoosh.Instance == null)
            {
                return;
            }
            int ownedApartments;
            userData.GetValidEntry(OWNED_APARTMENT, out ownedApartments, 0);

            int ownedFurniture;
            userData.GetValidEntry(OWNED_FURNITURE, out ownedFurniture, 0);

            int ownedMaleClothes;
            userData.GetValidEntry(OWNED_MALE, out ownedMaleClothes, 0);

            int ownedFemaleClothes;
            userData.GetValidEntry(OWNED_FEMALE, out ownedFemaleClothes, 0);

            SetIntTag("ApartmentsOwned", ownedApartments);
            SetIntTag("FurnitureOwned", ownedFurniture);
            // The sum is a float, so the division below is floating point. For example, 3 female
            // and 1 male gives 3 / 4 * 100 = 75.
            float totalClothes = ownedFemaleClothes + ownedMaleClothes;
            // When both counts are 0 the percentage tag is not sent at all, which avoids dividing
            // by zero.
            if (totalClothes > 0.0f)
            {
                int percentFemaleClothes = (int)((ownedFemaleClothes / totalClothes) * 100.0f);
                SetIntTag("PercentFemaleClothes", percentFemaleClothes);
            }
            UserRelatedStats();
        }
    }

    private void UserRelatedStats()
    {
        LogService.Log("UserRelatedStats", null);
        var emailAddress = GARRAREX.Services.User.EmailAddress;
        // Sent as 1 when an email address is present and 0 otherwise.
        SetIntTag("HasRegisteredEmail", emailAddress.Length > 0 ? 1 : 0);
        LogService.Log($"HasRegisteredEmail = {(emailAddress.Length > 0 ? 1 : 0)}", null);
        var subTier = GARRAREX.Services.User.SubscriptionTier.ToString();
        SetStringTag("SubscriptionTier", subTier);
        SetIntTag("IsNewsFeedEnabled", LifeSettings.NewsFeedOn ? 1 : 0);

        // Categories
        foreach (var category in Brivator.User.CategoryCounts)
        {
            // Get log to see what prefix these get in metrics
            LogService.Log("CategoryKey," + category.Key, null);
            // Each category key becomes a tag name of its own, with its count as the value; the
            // same is done for brands below.
            SetIntTag(category.Key, category.Value);
        }

        // Brands
        foreach (var brand in Brivator.User.BrandCounts)
        {
            // Get log to see what prefix these get in metrics
            LogService.Log("BrandKey," + brand.Key, null);
            SetIntTag(brand.Key, brand.Value);
        }

        var accountBitmask = GARRAREX.Services.User.GetNumberOfLinkedAccounts();

        // Special logic to add email account if they linked it past the binary data stage
        if (!string.IsNullOrEmpty(GARRAREX.Services.User.EmailAddress) && GARRAREX.Services.User.HasPassword)
        {
            // Adds one more when an email is set and the user has a password.
            accountBitmask++;
        }

        SetIntTag("LinkedAccounts", accountBitmask);
    }

    private void UpdateStats()
    {
    }

    /// <summary>
    /// Sorts items by elapsed time, highest first, and groups equal times. It takes the first three
    /// groups and tags every item in them as ShopItemLinger1, 2, and so on. For times 10, 10, 8, 5,
    /// 2 the groups are {10,10}, {8} and {5}, which gives four tags, so ties can produce more than
    /// three.
    /// </summary>
    private void ShopRanks()
    {
        var num = 1;
        foreach (var item in ShopTimerElapsed.OrderByDescending(x => x.Value).GroupBy(x => x.Value).Take(3))
        {
            foreach (var thing in item)
            {
                LogService.Log(string.Format("Item {0} has value {1}", thing.Key, thing.Value), null);
                var key = "ShopItemLinger" + num.ToString();
                SetStringTag(key, thing.Key);
                num++;
            }
        }
    }

    /// <summary>
    /// Before stats are set this session it only records the request. Otherwise it posts LoggedIn,
    /// and rewardsDone is true when the daily bonus is not available.
    /// </summary>
    public void PostLoginEvent()
    {
        if (!m_StatsSetThisSession)
        {
            m_PostLoginEventWithStats = true;
            return;
        }
        string lMetricName = "LoggedIn";
        Dictionary<string, object> lAttrs = new Dictionary<string, object>()
            {
                {"version", BuildData.BuildVersion},
                {"friends", GARRAREX.Services.User.FriendCount},
                {"rewardsDone", !GARRAREX.Services.Main.IsDailyBonusAvailable()}
            };
        PostEvent(lMetricName, lAttrs);
    }

    /// <summary>
    /// Does nothing after a permanent failure or off mobile. With a token it registers with the
    /// backend now; without one it defers, and the token callback later makes the same three calls.
    /// </summary>
    public void RegisterDevice()
    {
        if (m_Failed)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (!string.IsNullOrEmpty(m_PushToken))
            {
                RegisterToken(m_PushToken, m_HardwareID, GetDeviceType());
                UpdateStats();
                SendActionedPushMetric();
            }
            else
            {
                LogService.Log("PushSocial", "Pushwoosh - RegisterDevice - Token Not Ready. Waiting.");
                m_RegisterWhenAvailable = true;
            }
        }
    }

    /// <summary>
    /// Language is the first hyphen segment of the user's locale, so "en-GB" becomes "en". The UTC
    /// offset is sent in whole seconds, so +01:00 becomes 3600.
    /// </summary>
    private static void RegisterToken(string token, string hwid, int deviceType)
    {
        LogService.Log("PushSocial", ZString.Format("Pushwoosh - Registering with our backend. Token: {0}, Device Type: {1}", token, deviceType));
        TimeSpan lOffset = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now);

        var lLocales = GARRAREX.Services.User.Locale.Split('-');
        var lLanguage = "en";
        if (lLocales.Length > 0)
            lLanguage = lLocales[0];

        var lRequest = WebServices.PushRegister(token, lLanguage, hwid, (int)lOffset.TotalSeconds, deviceType);
        // The backend response is only checked for errors to log.
        lRequest.OnFinished += OnPushRegisterFinished;
    }

    private static void OnPushRegisterFinished(IWebRequest obj)
    {
        obj.LogResponseError("PushSocial");
    }

    public void UnRegisterDevice()
    {

    }

    /// <summary>
    /// Pushwoosh unregistration is attempted only after the backend reports success; on failure the
    /// Pushwoosh registration is left as it is.
    /// </summary>
    private void OnUnregisterForPushNotifications(IWebRequest request)
    {
        if (request.ResponseStatus == ResponseStatus.Success)
        {
            LogService.Log("PushSocial", "Pushwoosh - Succesfully unregistered pushes from the back end. Attempting to unregister from Pushwoosh");
            Pushwoosh.Instance.UnregisterForPushNotifications();
        }
        else
        {
            request.LogResponseError(null);
        }
    }

    private void HandleMetrics()
    {
    }

    /// <summary>
    /// Stores the token and HWID, notifies listeners, and carries out any registration that
    /// RegisterDevice deferred.
    /// </summary>
    private void OnRegisteredForPushNotifications(string lToken)
    {
        LogService.Log("PushSocial", ZString.Format("Pushwoosh - Registered for notifications, Token: {0}", lToken));
        m_PushToken = lToken;
        m_HardwareID = Pushwoosh.Instance.HWID;

        PushTokenChangedEventHandler.AttemptInvoke(lToken);

        HandleMetrics();

        if (m_RegisterWhenAvailable)
        {
            m_RegisterWhenAvailable = false;
            RegisterToken(m_PushToken, m_HardwareID, GetDeviceType());
            UpdateStats();
            SendActionedPushMetric();
        }

        // Both registration handlers are detached after the first token, so later registration
        // callbacks no longer reach this instance.
        Pushwoosh.Instance.OnRegisteredForPushNotifications -= OnRegisteredForPushNotifications;
        Pushwoosh.Instance.OnFailedToRegisteredForPushNotifications -= OnFailedToRegisteredForPushNotifications;
    }

    private void SendSuccessMetric()
    {
        LogService.Log("Sending LoginNewPopups with action allow");
        new GARRAREX.Metrics.LoginNewPopups("notifications", "allow").SendOnce();
    }

    /// <summary>
    /// Only logs the stored uid, and only when one is present.
    /// </summary>
    private void SendActionedPushMetric()
    {
        if (!string.IsNullOrEmpty(m_ActionedPushUid))
        {
            LogService.Log("PushSocial", ZString.Format("Pushwoosh - Sending metric push actioned metric. {0}", m_ActionedPushUid));
        }
    }

    /// <summary>
    /// Failures 1 to 3 schedule a retry after 10 seconds. The timer callback removes its timer x
    /// and then requests registration again. The fourth failure sends the fail metric and sets
    /// m_Failed.
    /// </summary>
    private void OnFailedToRegisteredForPushNotifications(string lError)
    {
        m_RegisterAttempts++;
        LogService.Log("PushSocial", ZString.Format("Pushwoosh - Registration attempt {0} failed, Error: {1}", m_RegisterAttempts, lError));

        if (m_RegisterAttempts < 4)
        {
            new Brivator.Timer(10.0f, x => { x.Remove(); Pushwoosh.Instance.RegisterForPushNotifications(); }, Brivator.Timer.eMode.TimeDelta);
        }
        else
        {
            SendFailMetric();
            m_Failed = true;
        }
    }

    private void SendFailMetric()
    {
        LogService.Log("Sending LoginNewPopups with action dont_allow");
        new GARRAREX.Metrics.LoginNewPopups("notifications", "dont_allow").SendOnce();
    }

    /// <summary>
    /// A deep link is handled here only while the Main service does not exist yet, which is the
    /// case for a push that launched the game; in that case the uid is also recorded. Payloads with
    /// no link are routed by their "origin" field instead.
    /// </summary>
    private void onPushNotificationsReceived(string payloadText)
    {
        LogService.Log("PushSocial", ZString.Format("Pushwoosh - Payload RECEIVED Pay load Text: {0}", payloadText));
        LogService.Log("**** OnPushNotificationsReceived called **** " + payloadText);

        string lUrl = null;
        if (TryGetDeeplinkFromPushPayload(payloadText, out lUrl))
        {
            // Use different logic if it's the startup Push that launched the game, it is a different format
            if (!GARRAREX.Services.Ref.Main.Exists)
            {
                lUrl = "avakinlife://" + lUrl;
                LogService.Log("PushSocial", ZString.Format("Pushwoosh - Handle Deep Link URL : {0}", lUrl));
                // Push Payload, Handle now! 
                GARRAREX.Services.DeepLinkingService.ProcessDeepLinkAsync(lUrl);
                m_ActionedPushUid = GetActionedPushUid(payloadText);
            }
        }
        else
        {
            Dictionary<string, object> jsonData = payloadText.GetJsonData();

            string origin;
            // A missing origin becomes "", so the Contains check fails and the origin is logged as
            // unknown.
            jsonData.GetValidEntry("origin", out origin, "");
            // The match is case-insensitive, and the payload is forwarded only if that handler
            // service exists.
            if (origin.Contains("helpshift", StringComparison.OrdinalIgnoreCase))
            {
                LogService.Log("PushSocial", "Payload is from helpshift.");

                if (GARRAREX.Services.Ref.HelpshiftHandler.Exists)
                {
                    GARRAREX.Services.HelpshiftHandler.HandlePushPayload(jsonData);
                }
            }
            else
            {
                LogService.Log("PushSocial", "Unable to determine payload origin.");
            }
        }
    }

    private void OnPushNotificationsOpened(string payloadText)
    {
        LogService.Log("PushSocial", ZString.Format("Pushwoosh - Payload - OPENED Pay load Text: {0}", payloadText));
        // The uid is recorded before the link check, so it is kept even when the payload has no
        // link.
        m_ActionedPushUid = GetActionedPushUid(payloadText);
        string lUrl = null;
        if (TryGetDeeplinkFromPushPayload(payloadText, out lUrl))
        {
            lUrl = "avakinlife://" + lUrl;
            LogService.Log("PushSocial", ZString.Format("Pushwoosh - Handle Deep Link URL : {0}", lUrl));
            GARRAREX.Services.DeepLinkingService.ProcessDeepLinkAsync(lUrl);
        }
        else
        {
            LogService.Log("PushSocial", "Payload was missing 'custom' or 'link' data entries");
        }
    }

    /// <summary>
    /// "md" may be an object or a JSON string, and its "uid" may be a string or a long. For
    /// example, {"md":"{\"uid\":123}"} yields "123". Returns "" when "md" is missing.
    /// </summary>
    public static string GetActionedPushUid(string payloadText)
    {
        Dictionary<string, object> lJsonData = payloadText.GetJsonData();
        Dictionary<string, object> lMessageDetails;
        string lPushUid;
        if (!lJsonData.GetValidEntry("md", out lMessageDetails, null))
        {
            string lMessageDetailsString;
            if (!lJsonData.GetValidEntry("md", out lMessageDetailsString, null))
            {
                LogService.LogError("PushSocial", "Pushwoosh - Unable to find message details.");
                return "";
            }
            lMessageDetails = lMessageDetailsString.GetJsonData();
        }

        if (!lMessageDetails.GetValidEntry("uid", out lPushUid, null))
        {
            long lUidLong;
            if (!lMessageDetails.GetValidEntry("uid", out lUidLong, 0))
            {
                LogService.LogError("PushSocial", "Pushwoosh - Unable to find uid.");
                return lPushUid;
            }
            lPushUid = lUidLong.ToString();
        }

        LogService.Log("PushSocial", ZString.Format("Pushwoosh - Found push ID as String : {0}", lPushUid));
        return lPushUid;
    }

    /// <summary>
    /// Clears the static uid only when the request succeeds, so a failed send keeps it.
    /// </summary>
    private static void OnNotificationActionedResponse(IWebRequest obj)
    {
        if (obj.ResponseStatus != ResponseStatus.Success)
        {
            obj.LogResponseError("PushSocial");
        }
        else
        {
            LogService.Log("PushSocial", "Pushwoosh - Action metric sent successfully.");
            m_ActionedPushUid = null;
        }
    }

    /// <summary>
    /// First looks in the Payload's user data, where "custom" wins over "link" because of
    /// short-circuiting. If nothing is found it re-parses the raw text, reads "u" as a JSON string,
    /// and searches that for the same keys. A deserialization exception is logged and the result
    /// stays false.
    /// </summary>
    private static bool TryGetDeeplinkFromPushPayload(string payloadText, out string url)
    {
        url = null;

        // So we can read values out of it's UserData
        Payload lPushPayload = new Payload(payloadText);
        bool lResult = lPushPayload.m_UserData.GetValidEntry("custom", out url) || lPushPayload.m_UserData.GetValidEntry("link", out url);
        LogService.Log("PushSocial", ZString.Format("Pushwoosh - TryGetDeeplinkFromPushPayload: First result == {0}", lResult.ToString()));

        // Pushwoosh Root app based notifications
        if (!lResult)
        {
            try
            {
                Dictionary<string, object> lJsonData = JsonReader.Deserialize<Dictionary<string, object>>(payloadText);
                string lDataString = null;
                LogService.Log("PushSocial", ZString.Format("Pushwoosh - TryGetDeeplinkFromPushPayload: lJsonData == {0}", lJsonData.GetJsonString()));
                if (lJsonData.GetValidEntry("u", out lDataString))
                {
                    lJsonData = JsonReader.Deserialize<Dictionary<string, object>>(lDataString);
                    lResult = lJsonData.GetValidEntry("custom", out url) || lJsonData.GetValidEntry("link", out url);
                    LogService.Log("PushSocial", ZString.Format("Pushwoosh - TryGetDeeplinkFromPushPayload: result == {0}, url == {1}.", lResult.ToString(), url));
                }
            }
            catch (Exception iException)
            {
                LogService.Log("PushSocial", ZString.Format("Pushwoosh - Failed to Deserialize JSON Payload from Pushwoosh notification : {0}", iException.Message));
            }
        }

        return lResult;
    }

    /// <summary>
    /// A null name is replaced with "" after a warning; the value goes straight to
    /// Pushwoosh.Instance.
    /// </summary>
    public void SetIntTag(string tagName, int tagValue)
    {
        if (tagName == null)
        {
            LogService.LogWarning("PushSocial", "WARNING! PushwooshNotificator::SetIntTag tagname is null");
            tagName = "";
        }
        Pushwoosh.Instance.SetIntTag(tagName, tagValue);
    }

    /// <summary>
    /// A null name or a null value is each replaced with "" after a warning.
    /// </summary>
    public void SetStringTag(string tagName, string tagValue)
    {
        if (tagName == null)
        {
            LogService.LogWarning("PushSocial", "WARNING! PushwooshNotificator::SetStringTag tagname is null");
            tagName = "";
        }
        if (tagValue == null)
        {
            LogService.LogWarning("PushSocial", "WARNING! PushwooshNotificator::SetStringTag tagValue is null");
            tagValue = "";
        }
        Pushwoosh.Instance.SetStringTag(tagName, tagValue);
    }

    /// <summary>
    /// Same null handling as SetStringTag; the date is sent as a string tag.
    /// </summary>
    public void SetDateTag(string tagName, string tagValue)
    {
        if (tagName == null)
        {
            LogService.LogWarning("PushSocial", "WARNING! PushwooshNotificator::SetDateTag tagname is null");
            tagName = "";
        }
        if (tagValue == null)
        {
            LogService.LogWarning("PushSocial", "WARNING! PushwooshNotificator::SetDateTag tagValue is null");
            tagValue = "";
        }
        Pushwoosh.Instance.SetStringTag(tagName, tagValue);
    }

    public enum eDeviceType
    {
        iOS = 1,
        Android = 3,
        Amazon = 9,
        Unknown = 10
    }

    public void PostEvent(string eventId, IDictionary<string, object> attributes)
    {
        Pushwoosh.Instance.PostEvent(eventId, attributes);
    }

    /// <summary>
    /// Every platform reaches the same case and available is never changed, so listeners always
    /// receive true.
    /// </summary>
    public void CheckDeviceNotificationAvailability()
    {
        bool available = true;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            default:
            {
                DeviceNotificationAvailabilityEventHandler.AttemptInvoke(available);
            }
                break;
        }
    }

    /// <summary>
    /// Raised only by CheckDeviceNotificationAvailability.
    /// </summary>
    public event Action<bool> DeviceNotificationAvailabilityEventHandler;
}
