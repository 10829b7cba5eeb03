/*
 * Shows the privacy policy text, choosing its source URL and title in one of two ways. When
 * GDPRDataHandler.IsGDPRExtraUIEnabled() is true, the title key and URL come straight from the
 * "LegalDefaults" configuration entry. Otherwise a current-consents web request is sent, and
 * OnConsentsLoaded picks the title and URL out of the response, offering a retry popup on failure.
 * Both paths end in LoadTextFromUrl, and the loaded lines come back through PopulateText, which
 * lifts a "Last Updated" line into the subtitle before the base class renders the rest.
 */
using Cysharp.Text;
using Brivator;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GARRAREX.UI.Settings
{
    public class PageState_PrivacyPolicy : PageState_LegalText
    {
        protected override void OnEnter()
        {
            base.OnEnter();

            // proceed with introducing new gdfr extra ui flow if the new flow is enabled
            if(GDPRDataHandler.IsGDPRExtraUIEnabled())
            {
                // If legalDefaults is null, the null-conditional accesses below yield null for
                // both the title and the URL.
                Services.Configuration.GetValue("LegalDefaults", out GARRAREX.ConfigurationClasses.LegalDefaults legalDefaults);

                m_PageData.Title = legalDefaults?.privacy.title_key;
                Panel.SetTitle(legalDefaults?.privacy.title_key);
                LoadTextFromUrl(legalDefaults?.privacy.url);

                // Returning here skips the consents request, so the two sources are never mixed on
                // one entry.
                return;
            }

            IWebRequest request = WebServices.GetCurrentConsents();
            request.OnFinished += OnConsentsLoaded;
        }

        private void OnConsentsLoaded(IWebRequest request)
        {
            // Only status 451 goes on to parsing; any other status code shows a Cancel/Retry popup
            // instead.
            if(request.StatusCode != 451)
            {
                string errorCode = "<ERROR>";
                // The numeric status is registered as the replacement for the <ERROR> token before
                // the message text is fetched below.
                Localisation.AddReplacement(errorCode, request.StatusCode.ToString());

                PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelRetry, Localisation.GetText("LoginFailedTitle"), Localisation.GetText("Network_Error"), () =>
                {
                    // Retry sends a fresh request wired back to this same handler, so each new
                    // failure shows the popup again. Cancel passes null and does nothing further.
                    IWebRequest newRequest = WebServices.GetCurrentConsents();
                    newRequest.OnFinished += OnConsentsLoaded;
                }, null);
                return;
            }

            Dictionary<string, object>[] consents = null;
            // A response without a valid "consents" array still loads text, with a null URL.
            if (request.ResponseData.GetValidEntry("consents", out consents) == false)
            {
                LoadTextFromUrl(null);
                return;
            }

            Dictionary<string, object> privacyConsent = null;
            Dictionary<string, object> termsConsent = null;
            foreach (Dictionary<string, object> consent in consents)
            {
                string uuid = string.Empty;
                if (consent.GetValidEntry("uuid", out uuid))
                {
                    // The consent type is the uuid text before the first dot, so "privacy.v2"
                    // gives "privacy". If several entries share a type, each later one is read
                    // over the earlier one.
                    string preffix = uuid.Split('.')[0];
                    if (preffix == "privacy")
                        consent.GetValidEntry("data", out privacyConsent);
                    if (preffix == "terms")
                        consent.GetValidEntry("data", out termsConsent);
                }
            }
            string url = string.Empty;
            string titleKey = string.Empty;
            // A privacy consent wins. The privacy-specific fields of the terms consent are used
            // only when no privacy consent was found.
            if (privacyConsent != null)
            {
                privacyConsent.GetValidEntry("url", out url);
                privacyConsent.GetValidEntry("title_key", out titleKey);
            }
            else if (termsConsent != null)
            {
                termsConsent.GetValidEntry("privacy_url", out url);
                termsConsent.GetValidEntry("privacy_title_key", out titleKey);
            }
            
            // An empty or missing title key keeps the title the page already has, but the URL is
            // loaded either way.
            if (!string.IsNullOrEmpty(titleKey))
            {
                m_PageData.Title = titleKey;
                Panel.SetTitle(titleKey);
            }
            LoadTextFromUrl(url);
        }

        protected override void PopulateText(List<string> texts)
        {
            if (texts != null)
            {
                // Captures the run of letters, digits and whitespace after "Last Updated: "
                // anywhere in a line and stops at any other character, so "Last Updated: Rev 4,
                // draft" yields "Rev 4".
                Regex dateRegex = new Regex("Last Updated: ([A-Za-z0-9\\s]+)");
                for (int i = 0; i < texts.Count; i++)
                {
                    Match match = dateRegex.Match(texts[i]);
                    if (match.Success)
                    {
                        Panel.SetSubTitle(ZString.Format("Last Updated: {0}", match.Groups[1]), false);
                        // Removing the line keeps it out of the body text. The break means only
                        // the first matching line is moved, and it also keeps RemoveAt from
                        // shifting the loop index.
                        texts.RemoveAt(i);
                        break;
                    }
                }
            }

            // Called even when texts is null.
            base.PopulateText(texts);
        }
    }
}
