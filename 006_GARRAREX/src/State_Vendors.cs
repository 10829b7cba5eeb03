/*
 * Shows the consent vendor screen, stores the player's consent choices and reports each action as
 * metrics. AttachData must supply a PushStateData before OnEnter. OnEnter waits for the player's
 * country, snapshots the accepted consents, then pushes and wires Panel_Vendors. Each choice
 * button writes true or false per consent uuid into GDPRDataHandler.ConsentsAcceptedData, persists
 * it and calls DismissCMP(true). Dismissing from Settings calls DismissCMP(false), first restoring
 * the snapshot if the player confirms discarding changes. Each action sends two metrics, linked by
 * a ConsentGuid that is regenerated on every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.LocalisationKeys;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

// ReSharper disable once CheckNamespace
public class State_Vendors : GameState
{
    /// <summary>
    /// Attached by the pusher before entry; Consents is keyed by consent id and is edited in place,
    /// since the "age" entry is removed from this same dictionary.
    /// </summary>
    public class PushStateData
    {
        public enum PushSource
        {
            Launch,
            Settings
        }
        
        public Dictionary<string, Consent> Consents;
        /// <summary>
        /// Called with true after choices are persisted, and with false when the screen is
        /// dismissed without saving.
        /// </summary>
        public Action<bool> DismissCMP;
        public PushSource Source;
    }
    
    private Panel_Vendors Panel;
    private PushStateData Data;
    private string ConsentGuid;
    
    /// <summary>
    /// Copy of ConsentsAcceptedData taken on entry, used to detect and undo unsaved edits when
    /// dismissing.
    /// </summary>
    private Dictionary<string, bool> EnteredConsent = new Dictionary<string, bool>();
    
    /// <summary>
    /// Stays "Unknown" if the player was already located before entry; set to "Error" when locating
    /// fails.
    /// </summary>
    private string CountryCode { get; set; } = "Unknown";
    
    protected override async void OnEnter()
    {
        ConsentGuid = Guid.NewGuid().ToString();
        // Waits until locating succeeds or fails, so CountryCode is settled before the panel can
        // send any metric.
        await HandleUserLocationAsync();
        
        StorePreviousAcceptedConsent();
        
        // remove the age consent because we don't want to display it on the vendor screen. It is handled by the age gate
        Data.Consents.Remove("age");
        
        Panel = Services.UIManager.Push<Panel_Vendors>();
        Panel.Initialise(Data.Consents.Values.ToList());
        Panel.OnPrivacyPolicyPressed = OnPrivacyPolicy;
        Panel.OnTermsPressed = OnTerms;
        Panel.OnDenyAllPressed = OnDenyAll;
        Panel.OnCustomisePressed = OnCustomise;
        Panel.OnCustomiseBackPressed = OnCustomiseBack;
        Panel.OnCustomiseSavePressed = OnCustomiseSaved;
        Panel.OnAcceptAllPressed = OnAcceptAll;
        if (Data.Source == PushStateData.PushSource.Settings)
        {
            Panel.ShowDismissButton();
            Panel.OnDismissPressed = OnDismiss;
            Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnDismiss);
        }

        Services.UIManager.Get<Panel_LoadingScreen>()?.Hide(false);
    }

    public override void AttachData(object obj)
    {
        if (obj is PushStateData pushStateData)
        {
            Data = pushStateData;
        }
    }

    private void OnTerms()
    {
        // Looks in the consents passed in first, then falls back to the handler's full consent
        // data; if neither has a "terms" entry, nothing opens and no metric is sent.
        if (Data.Consents.TryGetValue("terms", out Consent consent) ||
            GDPRDataHandler.ConsentData.TryGetValue("terms", out consent))
        {
            State_AgeGating.PushLegalTextState(data:consent.data);
            SendMetric("terms");
        }
    }

    private void OnPrivacyPolicy()
    {
        if (Data.Consents.TryGetValue("terms", out Consent consent) ||
            GDPRDataHandler.ConsentData.TryGetValue("terms", out consent))
        {
            // The privacy title key and URL are read from the "terms" consent's data, and the URL
            // passes through EvaluatePolicyURL before being shown.
            consent.data.GetValidEntry("privacy_title_key", out string titleKey);
            consent.data.GetValidEntry("privacy_url", out string url);
            Services.GameStateManager.Push<State_LegalText>(new Data_LegalText(
                titleKey
                ,GDPRUtilities.EvaluatePolicyURL(url))
            );
            SendMetric("privacy_policy");
        }
    }

    private void OnDismiss()
    {
        SendMetric("back");
        // With unsaved edits, reverting and dismissing happen only if the player confirms the
        // popup; cancelling keeps the screen open.
        if (HasAcceptedConsentChanged())
        {
            PopupController.ShowMessageNew(PopupDataFactory.eButtonType.CancelOK, null,
                ExitWithUnsavedChanges.Localise(), () =>
                {
                    RevertAcceptedConsent();
                    Data.DismissCMP.AttemptInvoke(false);
                }
            );
        }
        else
        {
            Data.DismissCMP.AttemptInvoke(false);
        }
    }

    /// <summary>
    /// Writes by uuid, so consents absent from Data.Consents, such as the removed "age" entry, keep
    /// their stored value.
    /// </summary>
    private void SetRequiredConsents(bool accepted)
    {
        foreach (Consent consent in Data.Consents.Values.Where((consent) => consent.required))
        {
            GDPRDataHandler.ConsentsAcceptedData[consent.uuid] = accepted;
        }
    }
    
    private void SetOptionalConsents(bool accepted)
    {
        foreach (Consent consent in Data.Consents.Values.Where((consent) => !consent.required))
        {
            GDPRDataHandler.ConsentsAcceptedData[consent.uuid] = accepted;
        }
    }

    private void OnDenyAll()
    {
        SetRequiredConsents(true);
        SetOptionalConsents(false);
        GDPRDataHandler.PersistAcceptedConsents();
        SendMetric("decline");
        Data.DismissCMP.AttemptInvoke(true);
    }

    private void OnCustomise()
    {
        SendMetric("customize");
    }

    private void OnCustomiseBack()
    {
        SendMetric("customize_back");
    }

    private void OnCustomiseSaved(List<string> acceptedConsentUUIDs)
    {
        // Resets to the deny-all baseline first, so any optional consent not in the list ends up
        // false; e.g. optional A and B with the list [A] gives A true and B false.
        SetRequiredConsents(true);
        SetOptionalConsents(false);
        
        foreach (string acceptedConsentUUID in acceptedConsentUUIDs)
        {
            GDPRDataHandler.ConsentsAcceptedData[acceptedConsentUUID] = true;
        }

        GDPRDataHandler.PersistAcceptedConsents();
        SendMetric("customize_save_and_continue");
        Data.DismissCMP.AttemptInvoke(true);
    }
    
    private void OnAcceptAll()
    {
        SetRequiredConsents(true);
        SetOptionalConsents(true);
        
        GDPRDataHandler.PersistAcceptedConsents();
        SendMetric("accept");
        Data.DismissCMP.AttemptInvoke(true);
    }

    /// <summary>
    /// Sends the action metric, then a snapshot of the persisted consents reduced to the latest
    /// version of each consent type.
    /// </summary>
    private async void SendMetric(string action)
    {
        new SteamConsentSettings(
            ConsentGuid,
            action,
            Data.Source.ToString().ToLower(),
            CountryCode
        ).Send();
        
        Dictionary<string, bool> consentsData = GDPRDataHandler.LoadAcceptedConsents();
        Dictionary<string, object> updatedConsent = new Dictionary<string, object>();
        foreach (var (consentId, status) in consentsData)
        {
            var parts = consentId.Split('.');
            // Only ids shaped "type.version" with an integer version are counted; e.g. "ads.3"
            // gives type "ads" and version 3, while "ads" or "ads.x.2" are skipped.
            if (parts.Length == 2 && int.TryParse(parts[1], out int version))
            {
                var consentType = parts[0];

                Dictionary<string, object> consent = new Dictionary<string, object>
                {
                    { "status", status },
                    { "version", version }
                };
                
                // Whatever the enumeration order, the highest version wins: "ads.2" then "ads.3"
                // replaces the entry, while "ads.3" then "ads.2" keeps it, because the older one
                // removes nothing and ContainsKey blocks the add.
                RemoveOlderDuplicates(updatedConsent, consentType, version);

                if (!updatedConsent.ContainsKey(consentType))
                {
                    updatedConsent.Add(consentType, consent);
                }
            }
        }
        
        new SteamConsentDetails(
            ConsentGuid,
            updatedConsent.GetJsonString()
        ).Send();
    }

    /// <summary>
    /// Removes the stored entry only when the incoming version is strictly higher; an equal version
    /// leaves the first entry in place.
    /// </summary>
    private static void RemoveOlderDuplicates(Dictionary<string, object> consents, string consentType, int consentVersion)
    {
        if (consents.TryGetValue(consentType, out object entry))
        {
            if (entry is Dictionary<string, object> consent && consent.TryGetValue("version", out object value) &&
                consentVersion > (int)value)
            {
                consents.Remove(consentType);
            }
        }
    }

    private async Task HandleUserLocationAsync()
    {
        // Either handler sets this flag, which ends the wait below.
        var hasLocation = Brivator.Location.UserLocated();

        if (!Brivator.Location.UserLocated())
        {
            void LocatedHandler(object sender, Brivator.Location.LocationEventAgs args)
            {
                // Each handler unsubscribes both handlers, so only the first event to fire updates
                // CountryCode.
                Brivator.Location.UserLocatedEventHandler -= LocatedHandler;
                Brivator.Location.UserLocationFailedEventHandler -= FailedHandler;
                hasLocation = true;
                CountryCode = args.CountryCode;
            }

            void FailedHandler(object sender, EventArgs e)
            {
                Brivator.Location.UserLocatedEventHandler -= LocatedHandler;
                Brivator.Location.UserLocationFailedEventHandler -= FailedHandler;
                hasLocation = true;
                CountryCode = "Error";
            }

            Brivator.Location.LocateUser();

            Brivator.Location.UserLocatedEventHandler += LocatedHandler;
            Brivator.Location.UserLocationFailedEventHandler += FailedHandler;
        }
        
        // UniTask.WaitUntil checks the predicate once per player loop frame; if the player was
        // already located, it completes at once.
        await UniTask.WaitUntil(() => hasLocation);
    }

    protected override void OnExit()
    {
        // show the loading sscreen
        Services.UIManager.Get<Panel_LoadingScreen>()?.Show(true);

        Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
        Services.UIManager.Pop<Panel_Vendors>();
        Panel = null;
    }
    
    private void StorePreviousAcceptedConsent()
    {
        // Cleared first so that keys from an earlier visit do not linger; values are copied so
        // later edits to the live dictionary leave the snapshot intact.
        EnteredConsent.Clear();
        foreach ((string key, bool value) in GDPRDataHandler.ConsentsAcceptedData)
        {
            EnteredConsent[key] = value;
        }
    }
    
    private void RevertAcceptedConsent()
    {
        // Clearing before copying also drops any keys added during this visit.
        GDPRDataHandler.ConsentsAcceptedData.Clear();
        foreach ((string key, bool value) in EnteredConsent)
        {
            GDPRDataHandler.ConsentsAcceptedData[key] = value;
        }
    }
    
    private bool HasAcceptedConsentChanged()
    {
        if (GDPRDataHandler.ConsentsAcceptedData.Count == 0)
        {
            return false;
        }

        // Only keys present now are compared, so a key found only in the snapshot does not count
        // as a change; e.g. snapshot {a:true} against current {a:false} returns true.
        foreach ((string key, bool value) in GDPRDataHandler.ConsentsAcceptedData)
        {
            if (!EnteredConsent.TryGetValue(key, out bool storedValue) || storedValue != value)
            {
                return true;
            }
        }
    
        return false;
    }
}
