// Stand-in for the Usercentrics Unity SDK (Unity.Usercentrics): the consent manager. Its service list comes from the
// Usercentrics servers, which are not here, so it knows no services; no banner can be shown, so a layer is dismissed
// at once without interaction (the consents stay as they were). It keeps the settings it is given.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Unity.Usercentrics
{
    public enum UsercentricsUserInteraction { AcceptAll, DenyAll, Granular, NoInteraction }

    public enum UsercentricsConsentType { Explicit, Implicit }

    [Serializable]
    public class UsercentricsConsentHistoryEntry
    {
        public bool status;
        public UsercentricsConsentType type;
        public long timestampInMillis;
    }

    [Serializable]
    public class UsercentricsServiceConsent
    {
        public string templateId;
        public bool status;
        public List<UsercentricsConsentHistoryEntry> history = new List<UsercentricsConsentHistoryEntry>();
        public UsercentricsConsentType? type;
        public string dataProcessor;
        public string version;
        public bool isEssential;
    }

    [Serializable]
    public class UsercentricsReadyStatus
    {
        public bool shouldCollectConsent;
        public List<UsercentricsServiceConsent> consents = new List<UsercentricsServiceConsent>();
    }

    [Serializable]
    public class UsercentricsConsentUserResponse
    {
        public string controllerId;
        public UsercentricsUserInteraction userInteraction;
        public List<UsercentricsServiceConsent> consents = new List<UsercentricsServiceConsent>();
    }

    [Serializable]
    public class TCFData
    {
        public string tcString = string.Empty;
        public override string ToString() => "TCFData(" + tcString + ")";
    }

    public class GeneralStyleSettings { }
    public class FirstLayerStyleSettings { }
    public class SecondLayerStyleSettings { }

    public class BannerSettings
    {
        public GeneralStyleSettings generalStyleSettings;
        public FirstLayerStyleSettings firstLayerStyleSettings;
        public SecondLayerStyleSettings secondLayerStyleSettings;
        public string variantName;

        public BannerSettings() { }

        public BannerSettings(GeneralStyleSettings generalStyleSettings, FirstLayerStyleSettings firstLayerStyleSettings, SecondLayerStyleSettings secondLayerStyleSettings, string variantName)
        {
            this.generalStyleSettings = generalStyleSettings;
            this.firstLayerStyleSettings = firstLayerStyleSettings;
            this.secondLayerStyleSettings = secondLayerStyleSettings;
            this.variantName = variantName;
        }
    }

    public class UsercentricsAndroidOptions
    {
        public bool DisableSystemBackButton;
    }

    public class UsercentricsOptions
    {
        public UsercentricsAndroidOptions Android = new UsercentricsAndroidOptions();
    }

    public class Usercentrics
    {
        static Usercentrics s_Instance;

        public static Usercentrics Instance => s_Instance ?? (s_Instance = new Usercentrics());

        public string SettingsID = string.Empty;
        public string RulesetID = string.Empty;
        public UsercentricsOptions Options = new UsercentricsOptions();
        public bool IsInitialized { get; private set; }

        readonly List<UsercentricsServiceConsent> m_Consents = new List<UsercentricsServiceConsent>();
        string m_ControllerId = string.Empty;
        bool m_Answered;

        /// <summary>Ready when a settings or ruleset id is set (the failure callback says so otherwise).</summary>
        public void Initialize(UnityAction<UsercentricsReadyStatus> onSuccess, UnityAction<string> onFailure)
        {
            // Both callbacks run before Initialize returns, while the real SDK answers only after
            // it has fetched the settings from the Usercentrics servers.
            if (string.IsNullOrEmpty(SettingsID) && string.IsNullOrEmpty(RulesetID))
            {
                onFailure?.Invoke("Usercentrics: no SettingsID or RulesetID");
                return;
            }
            IsInitialized = true;
            if (m_ControllerId.Length == 0) m_ControllerId = Guid.NewGuid().ToString("N");
            onSuccess?.Invoke(ReadyStatus());
        }

        UsercentricsReadyStatus ReadyStatus() => new UsercentricsReadyStatus { shouldCollectConsent = !m_Answered, consents = new List<UsercentricsServiceConsent>(m_Consents) };

        UsercentricsConsentUserResponse Dismissed() => new UsercentricsConsentUserResponse
        {
            controllerId = m_ControllerId,
            userInteraction = UsercentricsUserInteraction.NoInteraction,
            consents = new List<UsercentricsServiceConsent>(m_Consents)
        };

        public void ShowFirstLayer(UnityAction<UsercentricsConsentUserResponse> onDismissCallback) => onDismissCallback?.Invoke(Dismissed());

        /// <summary>
        /// The banner settings are ignored here, whereas the real SDK uses them to style the layer
        /// it shows; this call goes straight to the immediate dismissal.
        /// </summary>
        public void ShowFirstLayer(BannerSettings bannerSettings, UnityAction<UsercentricsConsentUserResponse> onDismissCallback) => ShowFirstLayer(onDismissCallback);

        public void ShowSecondLayer(BannerSettings bannerSettings, UnityAction<UsercentricsConsentUserResponse> onDismissCallback) => onDismissCallback?.Invoke(Dismissed());

        public string GetControllerId() => m_ControllerId;

        public List<UsercentricsServiceConsent> GetConsents() => new List<UsercentricsServiceConsent>(m_Consents);

        /// <summary>
        /// This stub always gives an empty TC string, whereas the real SDK reports the IAB TCF
        /// consent string when the setting uses TCF.
        /// </summary>
        public void GetTCFData(UnityAction<TCFData> callback) => callback?.Invoke(new TCFData());

        /// <summary>Forgets the consents and the answer; a new controller id is made.</summary>
        public void ClearUserSession(UnityAction<UsercentricsReadyStatus> onSuccess, UnityAction<string> onError)
        {
            if (!IsInitialized)
            {
                onError?.Invoke("Usercentrics: not initialized");
                return;
            }
            m_Consents.Clear();
            m_Answered = false;
            m_ControllerId = Guid.NewGuid().ToString("N");
            onSuccess?.Invoke(ReadyStatus());
        }
    }
}
