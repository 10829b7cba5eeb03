/*
 * Holds the client-side age-verification state and derives the on-screen status from it.
 * ProcessData fetches the server's account and process status, and on a transition out of
 * in_progress it pushes a result notification. While the process is in_progress it schedules a
 * delayed re-fetch, which can schedule the next one. ProcessGeneratedVerificationURL and
 * ProcessFaceCaptureRequest update the same AccountStatus, ProcessStatus, RetryAllowed, Blocked
 * and URL state from other responses. GetCurrentStatus folds all of that into one eStatus for
 * callers. A check-status deadline is persisted in PlayerPrefs as whole seconds since the Unix
 * epoch, and static helpers decide whether the feature is shown at all.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.IAP;
using static GARRAREX.LocalisationKeys;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

public class AgeVerificationData
{
    /// <summary>
    /// Parsed by member name (or numeric string) from the server's account_status field; anything
    /// unparseable becomes unknown.
    /// </summary>
    public enum eAccountStatus
    {
        not_verified = 0,
        underage = 1,
        overage = 2,
        not_eligible_to_play = 3,
        unknown = 4,
    }
    /// <summary>
    /// sync_flow_failed pairs with a face-capture retry and async_flow_failed with an
    /// ID-verification retry, as RetryFaceCapture and RetryIDVerification show.
    /// </summary>
    public enum eProcessStatus
    {
        none = 0,
        sync_flow_failed = 1,
        async_flow_failed = 2,

        pending = 3,
        in_progress = 4,
        success = 5,

        unknown = 6,
    }
    /// <summary>
    /// Caller-facing status, returned by ProcessFaceCaptureRequest and derived by GetCurrentStatus.
    /// </summary>
    public enum eStatus
    {
        NotVerified = 0,
        NotStartedIDVerification = 1,
        InProgress = 2,
        IDFailed = 3,
        Completed = 4,
        Banned = 5,
        ValidateFaceCaptureRetry = 6,
        ValidateFaceCaptureRateLimit = 7,
        Blocked = 8,
        Unknown = 9,
    }
    
    /// <summary>
    /// Matched against the "status" field of a face-capture response in ProcessFaceCaptureRequest.
    /// </summary>
    public const string ResponseSuccess             = "success";
    public const string ResponseSuspended           = "suspended";
    public const string ResponseFakeDetected        = "fake_detected";
    public const string ResponseConfidenceLow       = "confidence_too_low";

    private bool Blocked { get; set; }
    
    
    private bool RetryAllowed { get; set; } 
    
    /// <summary>
    /// Both retry flags need the server's retry_allowed and the matching failed stage, so only one
    /// of them can be true at a time.
    /// </summary>
    public bool RetryFaceCapture => RetryAllowed && ProcessStatus == eProcessStatus.sync_flow_failed;
    public bool RetryIDVerification => RetryAllowed && ProcessStatus == eProcessStatus.async_flow_failed;

    public eAccountStatus AccountStatus { get; private set; } = eAccountStatus.unknown;
    public eProcessStatus ProcessStatus { get; private set; } = eProcessStatus.unknown;
    
    public bool FirstTime { get; private set; } = true;
    
    public Action OnAutoRetryAction { get; set; }
    
    /// <summary>
    /// IdentificationExpireTime defaults to DateTime.MinValue, so this stays false until a valid
    /// expires_at later than server time has been parsed.
    /// </summary>
    public bool HasIdentificationURL   => !string.IsNullOrEmpty(IdentificationURL) && IdentificationExpireTime > WebServices.ServerTime;
    
    public string                                   IdentificationURL           { get; private set; }
    private DateTime                                IdentificationExpireTime    { get; set; }
    
    private const int RetryMinutes = 5;
    private const int RetrySeconds = 0;
    
    private const int CheckStatusMinutes = 7;

    private static string IdentificationFlowID { get; set; }
    
    public DateTime? CheckStatusTime { get; private set; }
    /// <summary>
    /// True when no deadline was ever set or loaded, or once server time has passed it.
    /// </summary>
    public bool DisplayCheckStatus => !CheckStatusTime.HasValue || WebServices.ServerTime > CheckStatusTime.Value;
    
    #region Identity Methods

    /// <summary>
    /// The fetch runs without being awaited, so AccountStatus and ProcessStatus read unknown until
    /// it completes; the saved deadline loads synchronously.
    /// </summary>
    public AgeVerificationData()
    {
        ProcessData().Forget();
        LoadCheckStatusTime();
    }

    /// <summary>
    /// Enum.TryParse here is case-sensitive, so "Overage" falls to unknown while "overage" parses.
    /// </summary>
    public static eAccountStatus ProcessAccountStatus(string status)
    {
        return Enum.TryParse(status, out eAccountStatus accountStatus) ? accountStatus : eAccountStatus.unknown;
    }
    
    public async UniTask ProcessData()
    {
        IWebRequest request = WebServices.AgeVerificationStatus();
        await request.ToUniTask();

        // Captured before the reset so the notification cases below can detect a transition out of
        // in_progress.
        eProcessStatus previousProcessStatus = ProcessStatus;
        
        // Reset happens before the response check, so a failed request leaves both as unknown, and
        // GetCurrentStatus then returns Unknown.
        AccountStatus       = eAccountStatus.unknown;
        ProcessStatus       = eProcessStatus.unknown;

        if (request.ResponseStatus == eResponseStatus.Success && request.StatusCode == 200)
        {
            if (request.ResponseData.GetValidEntry("account_status", out string account_status))
            {
                AccountStatus = ProcessAccountStatus(account_status);
            }

            // A missing or unrecognised process_status keeps the unknown set above.
            if (request.ResponseData.GetValidEntry("process_status", out string processStatus) && Enum.TryParse(processStatus, out eProcessStatus process))
            {
                ProcessStatus = process;
            }

            LogService.Log(ZString.Format("AgeVerificationData: Account:{0}, Process:{1}", AccountStatus, ProcessStatus));

            switch (ProcessStatus)
            {
                // Overage with success records the result on the user every time, but only
                // notifies when the previous fetch saw in_progress, so a plain startup fetch stays
                // silent.
                case eProcessStatus.success when AccountStatus == eAccountStatus.overage:
                {
                    ProcessSuccessfulAgeVerification();
                    if(previousProcessStatus == eProcessStatus.in_progress)
                        DisplayNotification(true);
                    break;
                }
                case eProcessStatus.success when (AccountStatus == eAccountStatus.underage || AccountStatus == eAccountStatus.not_eligible_to_play) &&
                                                 previousProcessStatus == eProcessStatus.in_progress:
                {
                    // age verification not completed as the user's age does not meet the requirements
                    DisplayNotification(false);
                    break;
                }
                // Each fetch that still sees in_progress starts another delayed fetch, which gives
                // polling every five minutes until the process leaves in_progress.
                case eProcessStatus.in_progress:
                {
                    AutoRetryProcessData().Forget();
                    break;
                }
            }

            // Example: not_verified with none gives true; any other pair, including unknown after
            // a failed parse, gives false.
            FirstTime = AccountStatus == eAccountStatus.not_verified && ProcessStatus == eProcessStatus.none;
            
            // Retry and Block information
            request.ResponseData.GetValidEntry("retry_allowed", out bool retry   , false);
            RetryAllowed     = retry;
            
            // Missing retry_allowed and blocked entries default to false, clearing any earlier
            // values.
            request.ResponseData.GetValidEntry("blocked", out bool blocked, false);
            Blocked = blocked;

            // Get Validation information
            if (request.ResponseData.GetValidEntry("url", out string url))
            {
                IdentificationURL = url;
            }
        }
        else
        {
            LogService.LogWarning($"AgeVerificationStatus: request failed: {request.StatusCode} - {request.ExtractFirstResponseError()}");
        }
    }

    public bool ProcessGeneratedVerificationURL(IWebRequest request)
    {
        // Cleared first so a failed or URL-less response cannot leave an older link in place.
        IdentificationURL = string.Empty;
        if (request.ResponseStatus == eResponseStatus.Success && request.StatusCode == 200)
        {
            // Because the URL was just cleared, this holds on every successful response, so each
            // generated flow restarts the check-status wait: config CheckStatusWait if an entry
            // exists, otherwise 7 minutes.
            if(string.IsNullOrEmpty(IdentificationURL))
            {
                int checkStatusWait = CheckStatusMinutes;
                AgeVerification ageVerification = AgeVerification.GetEntry();
                
                if(ageVerification != null)
                {
                    checkStatusWait = ageVerification.CheckStatusWait;
                }
                
                CheckStatusTime = WebServices.ServerTime.AddMinutes(checkStatusWait);
                SaveCheckStatusTime();
            }
            
            // Flow identifiers are only read and logged for developer accounts;
            // IdentificationFlowID is static and shared across instances.
            if (Services.User.DeveloperAccount)
            {
                if (request.ResponseData.GetValidEntry("flow_id", out string flowID))
                {
                    IdentificationFlowID = flowID;
                    LogService.Log(ZString.Format("ProcessGeneratedVerificationURL : flow_id - {0}", flowID));
                }
                if (request.ResponseData.GetValidEntry("external_flow_id", out string externalFlowID))
                {
                    LogService.Log(ZString.Format("ProcessGeneratedVerificationURL : external_flow_id - {0}", externalFlowID));
                }
            }
            
            // Get Validation information
            if (request.ResponseData.GetValidEntry("url", out string url))
            {
                IdentificationURL = url;
            }

            // A missing or unparseable expires_at leaves the previous expiry, which
            // HasIdentificationURL still compares against server time.
            if (request.ResponseData.GetValidEntry("expires_at", out string expiresAt))
            {
                if (DateTime.TryParseExact(expiresAt, SubscribedOffer.DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime expirationTime))
                {
                    IdentificationExpireTime = expirationTime.ToUniversalTime();
                }
            }

            // A successful response can still return false if it had no url or its expiry is not
            // later than server time.
            return HasIdentificationURL;
        }

        LogService.LogError($"Error requesting identification flow: {request.StatusCode} - {request.ExtractFirstResponseError()}");
        
        return false;
    }

    public eStatus ProcessFaceCaptureRequest(IWebRequest request)
    {
        // The status entry is required; without it the result is Unknown and no state is changed.
        if (request.ResponseStatus == eResponseStatus.Success && request.StatusCode == 200)
        {
            if (!request.ResponseData.GetValidEntry("status"        , out string status))
                return eStatus.Unknown;
            
            
            // Stored before the status switch, so a failed capture followed by retry_allowed true
            // makes RetryFaceCapture true.
            request.ResponseData.GetValidEntry("retry_allowed", out bool retryAllowed, false);
            RetryAllowed = retryAllowed;

            LogService.Log(ZString.Format("AgeVerification - response successful - estimate status:{0} - retry:{1}", status, retryAllowed));
            
            switch(status)
            {
                case ResponseSuccess:
                {
                    // Without account_status this case breaks out of the switch and falls to the
                    // age_min/age_max handling below, the only path that reaches it.
                    if (request.ResponseData.GetValidEntry("account_status", out string accountStatus))
                    {
                        AccountStatus = ProcessAccountStatus(accountStatus);
                        
                        LogService.Log(ZString.Format("AgeVerification - account status:{0}", AccountStatus));
                        
                        ProcessStatus = eProcessStatus.success;

                        if (AccountStatus == eAccountStatus.overage)
                        {
                            ProcessSuccessfulAgeVerification();
                            return eStatus.Completed;
                        }
                        // An underage or not-eligible result still returns
                        // NotStartedIDVerification, leaving the ID-document route open.
                        return eStatus.NotStartedIDVerification;
                    }
                    break;
                }
                // Both outcomes set sync_flow_failed, which pairs with retry_allowed for a
                // face-capture retry.
                case ResponseFakeDetected       :
                case ResponseConfidenceLow      :
                {
                    AccountStatus = eAccountStatus.not_verified;
                    ProcessStatus = eProcessStatus.sync_flow_failed;
                    
                    return eStatus.NotStartedIDVerification;
                }
                // Suspension marks the account blocked with a finished process, which
                // GetCurrentStatus reports as IDFailed.
                case ResponseSuspended    :
                {
                    AccountStatus = eAccountStatus.not_eligible_to_play;
                    ProcessStatus = eProcessStatus.success;
                    Blocked = true;
                    return eStatus.Banned;
                }
                default:
                    return eStatus.Unknown;
            }
            
            request.ResponseData.GetValidEntry("age_min", out int ageMin, 0);
            request.ResponseData.GetValidEntry("age_max", out int ageMax, 0);
            LogService.Log(ZString.Format("AgeVerification - age min:{0} max:{1}", ageMin, ageMax));

            ProcessStatus = eProcessStatus.success;

            // Example: age_min 20 gives Completed; age_min 17, or a missing entry defaulting to 0,
            // gives underage and NotStartedIDVerification.
            if (ageMin >= 18)
            {
                ProcessSuccessfulAgeVerification();
                AccountStatus = eAccountStatus.overage;
                return eStatus.Completed;
            }
            AccountStatus = eAccountStatus.underage;
            return eStatus.NotStartedIDVerification;

        }
        // Reached on any transport failure or non-200 code, including a successful transport with
        // another code.
        LogService.Log(ZString.Format("AgeVerification - unable to verify capture image - status_code:{0} error:{1}", request.StatusCode, request.ExtractFirstResponseError()));
        
        switch (request.StatusCode)
        {
           case 409:
            {
                // Duplicate face
                ProcessSuccessfulAgeVerification();
                AccountStatus = eAccountStatus.overage;
                ProcessStatus = eProcessStatus.success;
                return eStatus.Completed;

            }
            // Clearing retry and setting Blocked means a later GetCurrentStatus with not_verified
            // and none reports Blocked.
            case 412:
                // No face publicly visible
                RetryAllowed       = false;
                Blocked            = true;
                return eStatus.NotStartedIDVerification;
            case 429:
                return eStatus.ValidateFaceCaptureRateLimit;
        }
        
        // Any other error code lets the caller retry the capture.
        return eStatus.ValidateFaceCaptureRetry;
    }

    /// <summary>
    /// Example: not_verified with in_progress gives InProgress; not_verified with success or
    /// unknown matches no inner case and falls to Unknown, as does an unknown AccountStatus.
    /// </summary>
    public eStatus GetCurrentStatus()
    {
        switch (AccountStatus)
        {
            case eAccountStatus.not_verified:
                switch (ProcessStatus)
                {
                    case eProcessStatus.none:
                        return Blocked ? eStatus.Blocked : eStatus.NotVerified;
                    case eProcessStatus.sync_flow_failed:
                    case eProcessStatus.pending:
                        return eStatus.NotStartedIDVerification;
                    case eProcessStatus.async_flow_failed:
                        // With async_flow_failed, a permitted retry wins over the block: retry
                        // gives NotStartedIDVerification, otherwise blocked gives IDFailed, else
                        // NotVerified.
                        return RetryAllowed ? eStatus.NotStartedIDVerification : Blocked ? eStatus.IDFailed : eStatus.NotVerified;
                    case eProcessStatus.in_progress:
                        return eStatus.InProgress;
                }
                break;
            case eAccountStatus.underage:
                switch (ProcessStatus)
                {
                    case eProcessStatus.none:
                        return Blocked ? eStatus.Blocked : eStatus.NotVerified;
                    case eProcessStatus.sync_flow_failed:
                        return eStatus.NotStartedIDVerification;
                    case eProcessStatus.async_flow_failed:
                        return RetryAllowed ? eStatus.NotStartedIDVerification : Blocked ? eStatus.IDFailed : eStatus.NotVerified;
                    case eProcessStatus.in_progress:
                        return eStatus.InProgress;
                    case eProcessStatus.pending:
                    case eProcessStatus.success:
                        return Blocked ? eStatus.IDFailed : eStatus.NotStartedIDVerification;
                }
                break;
            // Overage is Completed whatever the process status.
            case eAccountStatus.overage:
                return eStatus.Completed;
            case eAccountStatus.not_eligible_to_play:
                switch (ProcessStatus)
                {
                    case eProcessStatus.none:
                        return Blocked ? eStatus.Blocked : eStatus.NotVerified;
                    case eProcessStatus.in_progress:
                        return eStatus.InProgress;
                    default:
                        return eStatus.IDFailed;
                }
        }

        return eStatus.Unknown;
    }

    #region Cancelling IDS sesssion

    public void ClearIdentificationURL()
    {
        IdentificationURL = string.Empty;
    }

    #endregion

    #endregion


    #region Process verification status

    /// <summary>
    /// Static because it only touches the shared user; the login-token refresh is skipped when no
    /// LifeClient exists.
    /// </summary>
    private static void ProcessSuccessfulAgeVerification()
    {
        Services.User.AgeVerificationStatus = eAccountStatus.overage;
        Services.LifeClient?.UpdateSFSLoginToken();
    }
    
    #endregion


    #region Check Status Methods

    private void LoadCheckStatusTime()
    {
        if (PlayerPrefs.HasKey(PlayerPrefKeys.AgeVerificationCheckTime) && long.TryParse(PlayerPrefs.GetString(PlayerPrefKeys.AgeVerificationCheckTime), out long savedCheckTime))
        {
            // Inverse of SaveCheckStatusTime: a saved "90" becomes the epoch base plus 90 seconds;
            // unparseable text leaves CheckStatusTime null.
            CheckStatusTime = new DateTime(1970, 1, 1).AddSeconds(savedCheckTime);
        }
    }
    
    private void SaveCheckStatusTime()
    {
        if (CheckStatusTime.HasValue)
        {
            // Stored as whole seconds, so a deadline 90.7 seconds past the epoch saves as "90" and
            // loads back without the fraction.
            PlayerPrefs.SetString(PlayerPrefKeys.AgeVerificationCheckTime, ((long)(CheckStatusTime.Value - new DateTime(1970, 1, 1)).TotalSeconds).ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }

    #endregion

    /// <summary>
    /// A permitted face-capture retry needs no token even when the balance is zero or negative.
    /// </summary>
    public bool RequiresPayment()
    {
        return Services.User.Currency.AgeVerificationTokens <= 0 && !RetryFaceCapture;
    }


    private async UniTask AutoRetryProcessData()
    {
        LogService.Log("RetryInProcessAgeVerification - started");
        // TimeSpan(0, 5, 0) is five minutes; Realtime delay counts real time rather than scaled
        // game time.
        await UniTask.Delay(new TimeSpan(0, RetryMinutes, RetrySeconds), DelayType.Realtime);
        LogService.Log("RetryInProcessAgeVerification - process_data");
        await ProcessData();
        
        // Invoked after the re-fetch has finished, so a listener reads the updated status.
        OnAutoRetryAction.AttemptInvoke();
    }

    void DisplayNotification(bool success)
    {
        // When an auto-retry listener is registered, the pushed notification is suppressed and the
        // listener handles the outcome instead.
        if(OnAutoRetryAction != null) return;
        
        NotificationData notification = new NotificationData(NotificationData.eNotificationType.AgeVerification)
        {
            Message = success ? $"{ModerationIdNotificationSuccess.Localise()}" : $"{ModerationIdNotificationFailed.Localise()}"
        };
        Services.UIManager.PushNotification(notification);
    }

    #region Static Methods


    /// <summary>
    /// Checks run in order and the first failing one logs its reason code; when payment is needed,
    /// at least one valid IAP offer granting age-verification tokens must exist in the store list.
    /// </summary>
    public static bool ShouldDisplay()
    {
        if (Services.User.IsAgeVerified)
        {
            LogService.Log("AgeVerification - don't show - reason 2");
            return false;
        }

        if (!Services.User.UserClaimedAgeAppropriate)
        {
            LogService.Log("AgeVerification - don't show - reason 3");
            return false;
        }

        if (Services.User.AgeVerificationData == null)
        {
            LogService.Log("AgeVerification - don't show - reason 4");
            return false;
        }

        AgeVerification ageVerification = AgeVerification.GetEntry();
        if (ageVerification == null)
        {
            LogService.Log("AgeVerification - don't show - reason 5");
            return false;
        }

        if (ageVerification is {Enabled: false})
        {
            LogService.Log("AgeVerification - don't show - reason 6");
            return false;
        }

        if (!Services.Yoti.DeviceSupportsYoti())
        {
            LogService.Log("AgeVerification - don't show - reason 7");
            return false;
        }

        if (Services.User.AgeVerificationData.RequiresPayment())
        {
            if (!Services.StoreFront.IAPManager.HasIAPOffers)
            {
                LogService.Log("AgeVerification - don't show - reason 8");
                return false;
            }

            foreach (BaseOffer baseOffer in Services.StoreFront.StoreList)
            {
                if (baseOffer is IAPOffer offer && offer.IsValid)
                {
                    StoreGoody goody = offer.Goody;
                    if (goody != null && goody.AgeVerification > 0)
                    {
                        return true;
                    }
                }
            }
            LogService.Log("AgeVerification - don't show - reason 9");
            return false;
        }

        return true;
    }
 
    /// <summary>
    /// Builds a nested dictionary of user identity, friend count, support index, balance,
    /// subscription tier and XP level and hands it to the ban-dispute conversation.
    /// </summary>
    public static void DisputeSuspension()
    {
        User user = Services.User;

        Dictionary<string, object>            userDetails = new()
        {
            ["user_id"] = user.UserID,
            ["username"] = user.Nickname,
            ["extra"] =  new Dictionary<string, object>()
            {
                ["friends_count"] = FriendsManager.FriendsCount,
                ["support_index"] = user.SupportIndex,
                ["balance"]           = user.Currency.GetData(),
                ["subscription_tier"] = (int) user.SubscriptionTier,
                ["xp"] = new Dictionary<string, object>
                {
                    ["level"] = user.XPLevel,
                },
            },
        };

        Services.HelpshiftHandler.ShowBanConversation(userDetails);
    }

    /// <summary>
    /// The {0} placeholder takes the status word, such as "started" or "cancelled".
    /// </summary>
    private const string DebugDeeplink = "avakinlife://ageverification/status={0}";

    public static void DeeplinkIdentificationCancelled()
    {
        Services.DeepLinkingService.ProcessDeepLinkAsync( ZString.Format(DebugDeeplink, "cancelled"));
    }

    public static void DeeplinkIdentificationStarted()
    {
        Services.DeepLinkingService.ProcessDeepLinkAsync( ZString.Format(DebugDeeplink, "started"));
    }

    public static void PrintCameraInfo()
    {
        LogService.Log("Camera Info: Null");
    }
    
    /// <summary>
    /// Goes through DisplayNotification, so it is also suppressed while an auto-retry listener is
    /// set.
    /// </summary>
    public static void DebugNotification(bool success)
    {
        if (Services.User.AgeVerificationData == null)
        {
            LogService.Log("Unable to Debug Notification - Age Verification Data == null");
            return;
        }
        
        Services.User.AgeVerificationData.DisplayNotification(success);
    }
    
    /// <summary>
    /// Starts a re-fetch without awaiting it; results land on the shared user's data when it
    /// completes.
    /// </summary>
    public static void ReprocessAgeVerificationFlow()
    {
        Services.User.AgeVerificationData.ProcessData().Forget();
    }
    
    #endregion
}
