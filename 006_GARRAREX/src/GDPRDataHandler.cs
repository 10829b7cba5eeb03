/*
 * Keeps the game's GDPR consent state in static fields: it fetches consent definitions from web
 * services, merges them with backend or locally saved acceptances, and works out which consents
 * still need the user's action. RefreshActionableConsents loads ConsentData, from the per-user
 * endpoint when HasBackendConsentData is set and otherwise from the actionable endpoint, then
 * compares it with LoadAcceptedConsents to fill ActionableConsentData. Choices made in the session
 * collect in ConsentsAcceptedData, and PersistAcceptedConsents either writes them into ConsentData
 * or saves them as JSON in player prefs. GetConsents reads a 451 response to set UserHasConsented,
 * and per-platform config flags gate the manage-data and extra UI features.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using Brivator;
using Newtonsoft.Json;
using WebRequestExtension = GARRAREX.WebService.WebRequestExtension;

public class GDPRDataHandler {
    
    /// <summary>
    /// Raised by SetUserConsented only when the stored flag actually changes value.
    /// </summary>
    public static event Action OnUserConsentChangedEvent;
    
    /// <summary>
    /// Consent definitions keyed by the part of the uuid before the first dot, as built by
    /// ParseConsentData; RefreshActionableConsents replaces it wholesale and sets it to null when
    /// the fetch fails.
    /// </summary>
    public static Dictionary<string, Consent> ConsentData = new Dictionary<string, Consent>();
    /// <summary>
    /// Subset of ConsentData, under the same base keys, whose uuid the user has not agreed to;
    /// rebuilt by RefreshActionableConsents and read by ConsentTypeRequiresAction.
    /// </summary>
    public static Dictionary<string, Consent> ActionableConsentData = new Dictionary<string, Consent>();
    public static Dictionary<string, object> ExtraData = new Dictionary<string, object>();
    
    public static bool ShowAgeGateAtLogin = false;
    
    /// <summary>
    /// Choices made in this session, keyed by full uuid including any suffix after the dot; they
    /// override the stored agreed flag in LoadAcceptedConsents and are written last in
    /// PersistAcceptedConsents.
    /// </summary>
    public static Dictionary<string, bool> ConsentsAcceptedData { get; } = new Dictionary<string, bool>();

    private static bool m_UserHasConsented;
    /// <summary>
    /// Read by OnGetCurrentConsents: when no session choice exists, a uuid absent from this
    /// dictionary counts as consented.
    /// </summary>
    public static Dictionary<string, object> ConsentsRejectedDict;
    
    public static bool UserHasConsented { get { return m_UserHasConsented; } }
    public static bool HasInitialised { get { return m_HasInitialised; } }
    private static bool m_HasInitialised = false;

    public static bool HasBackendConsentData { get; set; } = false;
    
    /// <summary>
    /// HasInitialised becomes true only when the awaited response has status 451, because
    /// OnGetCurrentConsents returns early for any other status.
    /// </summary>
    public static async UniTask GetConsents() {
        var webRequest = GARRAREX.WebService.WebServices.GetCurrentConsents();
        await WebRequestExtension.ToUniTask(webRequest);
        OnGetCurrentConsents(webRequest);
    }

    /// <summary>
    /// Returns null on any status other than 200, when current_consents is missing, or when it is
    /// not an array of dictionaries; callers treat null as no data.
    /// </summary>
    public static async UniTask<Dictionary<string, Consent>> GetConsentsForUser()
    {
        var webRequest = GARRAREX.WebService.WebServices.GetConsentsForUser();
        await WebRequestExtension.ToUniTask(webRequest);
        if(webRequest.StatusCode == 200 && webRequest.ResponseData.HasValidKey("current_consents"))
        {
            Dictionary<string,object>[] consentsList = webRequest.ResponseData["current_consents"] as Dictionary<string, object>[];
            if (consentsList != null) {
                return ParseConsentData(consentsList);
            }
        }
        return null;
    }

    public static Dictionary<string, bool> LoadAcceptedConsents() {

        // A session choice recorded for the consent's uuid wins over the agreed flag stored on the
        // Consent.
        bool TryGetAgreedValue(KeyValuePair<string, Consent> keyValuePair) {
            bool result;
            if (ConsentsAcceptedData.TryGetValue(keyValuePair.Value.uuid, out result)) {
                return result;
            }
            return keyValuePair.Value.agreed;
        }
        
        Dictionary<string, bool> consentsAccepted = new Dictionary<string, bool>();
        // Backend path: each entry maps its base key to the stored agreed flag, and also maps its
        // full uuid to true when the effective choice is agreed; for example base "consent" with
        // uuid "consent.3" agreed yields {"consent": true, "consent.3": true}.
        if (HasBackendConsentData && ConsentData != null) {
            foreach (var consent in ConsentData) {
                consentsAccepted.Add(consent.Key, consent.Value.agreed);
                if (TryGetAgreedValue(consent))
                    consentsAccepted.Add(consent.Value.uuid, true);
            }
            return consentsAccepted;
        }
        
        //local save
        if (DictionaryExtension.TryGetJsonData(PlayerPrefManager.GetString(PlayerPrefKeys.AcceptedConsents), out Dictionary<string, object>  acceptedConsents)) {
            foreach (var consent in acceptedConsents) {
                if (consent.Value is bool consentIsAccepted) {
                    consentsAccepted[consent.Key] = consentIsAccepted;
                }
            }
        }

        return consentsAccepted;
    }

    /// <summary>
    /// Linear search with an exact string match; a null dictionary or a missing uuid both count as
    /// not agreed.
    /// </summary>
    public static bool UserHasAgreedToConsentWithUUID(Dictionary<string, bool> acceptedConsents, string uuid) {
        if (acceptedConsents == null)
            return false;
        foreach (var kvp in acceptedConsents) {
            if (kvp.Key.Equals(uuid))
                return kvp.Value;
        }
        return false;
    }

    /// <summary>
    /// With backend data, session choices are copied into the ConsentData entries and the local
    /// save is deleted, since LoadAcceptedConsents then reads ConsentData instead. Otherwise saved
    /// and session choices are merged, with session values written last so they win, and saved as
    /// JSON.
    /// </summary>
    public static void PersistAcceptedConsents() {
        if (HasBackendConsentData) {
            UpdateConsentsData();
            PlayerPrefManager.Delete(PlayerPrefKeys.AcceptedConsents);
            return;
        }
        
        var acceptedConsents = LoadAcceptedConsents();

        var saveDictionary = new Dictionary<string, object>();
        foreach(var kvp in acceptedConsents) {
            saveDictionary[kvp.Key] = kvp.Value;
        }
        
        foreach(var kvp in ConsentsAcceptedData) {
            saveDictionary[kvp.Key] = kvp.Value;
        }
        
        PlayerPrefManager.Set(PlayerPrefKeys.AcceptedConsents, saveDictionary.GetJsonString());
        PlayerPrefManager.Save();
    }

    private static void UpdateConsentsData() {
        if (ConsentsAcceptedData.Count == 0) {
            return;
        }
        
        foreach(var kvp in ConsentsAcceptedData) {
            // A full uuid such as "consent.3" maps to base key "consent", the key ParseConsentData
            // uses; a choice with no matching base entry is skipped.
            string baseId = kvp.Key.Split('.')[0];
            if (ConsentData != null && ConsentData.TryGetValue(baseId, out var consent)) {
                consent.agreed = kvp.Value;
            }
        }
    }

    public static void ClearAcceptedConsents() {
        ConsentsAcceptedData.Clear();
    }
    
    public static void ClearActionableConsents()
    {
        ActionableConsentData.Clear();
    }

    public static void DeleteAcceptedConsents() {
        PlayerPrefManager.Delete(PlayerPrefKeys.AcceptedConsents);
    }
    
    /// <summary>
    /// Picks the ManageMyData flag for the running platform: desktop players use the Steam entry,
    /// and editors share the Android path, which switches to the Amazon entry on Amazon builds.
    /// Missing config or any other platform gives false.
    /// </summary>
    public static bool IsManageMyDataEnabled()
    {
        LogService.Log("Calling GDPRDataHandler::IsManageMyDataEnabled");

        if (!Services.Configuration.GetValue<GDPR>("GDPR", out var defaultConfig)) {
            DebugAssert.Message("GDPR Configuration is null");
            return false;
        }

        LogService.Log("GDPR Application Platform = " + UnityEngine.Application.platform);

        switch (UnityEngine.Application.platform) {
            case UnityEngine.RuntimePlatform.IPhonePlayer:
                LogService.Log("GDPR iOS PRE == " + defaultConfig.ManageMyData.iOS.Enabled);
                return defaultConfig.ManageMyData.iOS.Enabled;
            case UnityEngine.RuntimePlatform.OSXPlayer:
            case UnityEngine.RuntimePlatform.WindowsPlayer:
                LogService.Log("GDPR Steam PRE == " + defaultConfig.ManageMyData.Steam.Enabled);
                return defaultConfig.ManageMyData.Steam.Enabled;
            case UnityEngine.RuntimePlatform.WindowsEditor:
            case UnityEngine.RuntimePlatform.OSXEditor:
            case UnityEngine.RuntimePlatform.LinuxEditor:
            case UnityEngine.RuntimePlatform.Android:
                if (Hub.AmazonBuild) {
                    LogService.Log("GDPR Amazon PRE == " + defaultConfig.ManageMyData.Amazon.Enabled);
                    return defaultConfig.ManageMyData.Amazon.Enabled;
                }

                LogService.Log("GDPR Android PRE == " + defaultConfig.ManageMyData.Android.Enabled);
                return defaultConfig.ManageMyData.Android.Enabled;
        }

        return false;
    }
    
    
    /// <summary>
    /// Same platform mapping as IsManageMyDataEnabled, reading the ExtraUI flags instead and
    /// without logging.
    /// </summary>
    public static bool IsGDPRExtraUIEnabled()
    {
        if (!Services.Configuration.GetValue<GDPR>("GDPR", out var defaultConfig))
        {
            DebugAssert.Message("GDPR Configuration is null");
            return false;
        }
        
        switch (UnityEngine.Application.platform)
        {
            case UnityEngine.RuntimePlatform.IPhonePlayer:
            {
                return defaultConfig.ExtraUI.iOS.Enabled;
            } 
            case UnityEngine.RuntimePlatform.OSXPlayer:
            case UnityEngine.RuntimePlatform.WindowsPlayer:
            {
                return defaultConfig.ExtraUI.Steam.Enabled;
            }
            case UnityEngine.RuntimePlatform.WindowsEditor:
            case UnityEngine.RuntimePlatform.OSXEditor:
            case UnityEngine.RuntimePlatform.LinuxEditor:
            case UnityEngine.RuntimePlatform.Android:
            {
                if (Hub.AmazonBuild)
                {
                    return defaultConfig.ExtraUI.Amazon.Enabled;
                }
                
                return defaultConfig.ExtraUI.Android.Enabled;
            }
        }

        return false;
    }

    /// <summary>
    /// For each consent whose uuid base is "consent", a session choice for that uuid decides the
    /// flag; without one, the user counts as consented when ConsentsRejectedDict exists and lacks
    /// that uuid.
    /// </summary>
    private static void OnGetCurrentConsents(GARRAREX.WebService.IWebRequest request) {
        if (request.StatusCode != 451)
            return;

        var data = request.ResponseData;
        if(data != null && data.GetValidEntry("consents", out Dictionary<string, object>[] array)){
            if(array != null){
                foreach (var consent in array) {
                    if (consent.GetValidEntry("uuid", out string uuid)) {
                        if (uuid.Split('.')[0] == "consent") {
                            var accepted = ConsentsAcceptedData;
                            if (accepted == null && ConsentsRejectedDict == null) {
                                SetUserConsented(true);
                            }
                            else if(accepted != null){
                                if (accepted.TryGetValue(uuid, out bool consented)) {
                                    SetUserConsented(consented);
                                }
                                else if(ConsentsRejectedDict != null && !ConsentsRejectedDict.HasValidKey(uuid)){
                                    SetUserConsented(true);
                                }
                            }
                            else if (ConsentsRejectedDict != null && !ConsentsRejectedDict.HasValidKey(uuid)){
                                SetUserConsented(true);
                            }
                        }
                    }
                }
            }
            
        }
        
        // Reached only for status 451 responses because of the early return above.
        m_HasInitialised = true;
    }

    private static void SetUserConsented(bool consented)
    {
        if (m_UserHasConsented != consented)
        {
            m_UserHasConsented = consented;
            OnUserConsentChangedEvent.AttemptInvoke();
        }
    }

    /// <summary>
    /// Returns the completed request so the caller can check its status; nothing here updates local
    /// state.
    /// </summary>
    public static async UniTask<GARRAREX.WebService.IWebRequest> PostAcceptedConsents() {
        var webRequest = GARRAREX.WebService.WebServices.PostConsentsForUser();
        await WebRequestExtension.ToUniTask(webRequest);
        return webRequest;
    }

    /// <summary>
    /// Same shape as GetConsentsForUser, but reads required_consents from the actionable-consents
    /// endpoint and returns null on failure.
    /// </summary>
    public static async UniTask<Dictionary<string, Consent>> RequestConsent()
    {
        var webRequest = GARRAREX.WebService.WebServices.GetActionableConsents();
        await WebRequestExtension.ToUniTask(webRequest);
        if (webRequest.StatusCode == 200 && webRequest.ResponseData.HasValidKey("required_consents"))
        {
            Dictionary<string,object>[] consentsList = webRequest.ResponseData["required_consents"] as Dictionary<string, object>[];
            if (consentsList != null) {
                return ParseConsentData(consentsList);
            }
        }
        return null;
    }

    //Parses consentsList into consents keyed by their base uuid, keeping the highest version
    public static Dictionary<string, Consent> ParseConsentData(Dictionary<string,object>[] consentsList)
    {
        // Round-trips through JSON to turn the raw dictionaries into Consent objects.
        var deserialisedList = JsonConvert.DeserializeObject<List<Consent>>(JsonConvert.SerializeObject(consentsList));
        var newConsentsDic = new Dictionary<string, Consent>(consentsList.Length);
        foreach (var consent in deserialisedList) {
            if (consent.uuid != null) {
                 string baseConsentKey = consent.uuid.Split('.')[0];
                 // Keeps the highest Version per base key: "consent.1" at version 1 followed by
                 // "consent.2" at version 2 leaves the second; an equal or lower version keeps the
                 // earlier entry.
                 if (newConsentsDic.ContainsKey(baseConsentKey)) {
                     var prevConsent = newConsentsDic[baseConsentKey];
                     if (prevConsent != null && prevConsent.Version < consent.Version) {
                         newConsentsDic.Remove(baseConsentKey);
                         newConsentsDic.Add(baseConsentKey, consent);
                     }
                 } else {
                     newConsentsDic.Add(baseConsentKey, consent);
                 }
            }
            
            // Replaces the JArray under depends_on with a plain string array; this runs for every
            // parsed item, including ones without a uuid or not kept above.
            if (consent.data.TryGetValueAs("depends_on", out Newtonsoft.Json.Linq.JArray dependsOn)) {
                var newKeys = new string[dependsOn.Count];
                for (int i = 0; i < dependsOn.Count; i++) {
                    newKeys[i] = dependsOn[i].ToString();
                }
                consent.data["depends_on"] = newKeys;
            }
        }
        return newConsentsDic;
    }

    public static async UniTask RefreshActionableConsents()
    {
        if (GDPRDataHandler.HasBackendConsentData) {
            ConsentData = await GetConsentsForUser();
        } else {
            ConsentData = await RequestConsent();
        }
        
        // On a failed fetch ConsentData is now null and ActionableConsentData keeps its previous
        // contents.
        if (ConsentData == null) return;
        Dictionary<string, bool> acceptedConsents = GDPRDataHandler.LoadAcceptedConsents();
        ClearActionableConsents();
        // A consent is actionable unless its full uuid is mapped to true in the accepted map.
        foreach (var consentkvp in ConsentData) {
            if (!GDPRDataHandler.UserHasAgreedToConsentWithUUID(acceptedConsents, consentkvp.Value.uuid))
            {
                ActionableConsentData.Add(consentkvp.Key, consentkvp.Value);
            }
        }
    }

    /// <summary>
    /// Looks up by the base key used in ActionableConsentData; the flag is true only when the entry
    /// exists and its agreed field is false, and an absent key gives (false, null).
    /// </summary>
    public static (bool, Consent) ConsentTypeRequiresAction(string consentUUID)
    {
        if (ActionableConsentData.TryGetValue(consentUUID, out var consent))
        {
            return (!consent.agreed, consent);
        }
        return (false, null);
    }

    /// <summary>
    /// Saves right after deleting so the stored date of birth is gone from disk at once.
    /// </summary>
    public static void DeletePlayerDOB() {
        PlayerPrefManager.Delete(PlayerPrefKeys.PlayersDOB);
        PlayerPrefManager.Save();
    }
}
