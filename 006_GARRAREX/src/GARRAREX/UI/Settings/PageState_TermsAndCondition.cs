/*
 * Shows the terms-and-conditions legal page by choosing a title and source URL and passing the URL
 * to the base legal-text loader. When GDPRDataHandler reports the extra GDPR UI, both values come
 * from the LegalDefaults configuration value. Otherwise they come from the terms entry of the
 * current-consents web response, which arrives later through OnConsentsLoaded. When the loaded
 * lines come back, PopulateText moves the first "Last Updated:" line into the panel subtitle
 * before the base class renders the rest.
 */
using Cysharp.Text;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageState_TermsAndCondition : PageState_LegalText
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            // The configuration path sets everything at once and returns, so no consents request
            // is made.
            if (GDPRDataHandler.IsGDPRExtraUIEnabled())
            {
                Services.Configuration.GetValue("LegalDefaults", out LegalDefaults legal);
                // If legal is null, a null title and a null URL are passed on.
                m_PageData.Title = legal?.terms.title_key;
                Panel.SetTitle(legal?.terms.title_key);
                LoadTextFromUrl(legal?.terms.url);
                return;
            }

            // Title and text are set only when this request finishes and OnConsentsLoaded runs.
            IWebRequest request = WebServices.GetCurrentConsents();
            request.OnFinished += OnConsentsLoaded;
        }

        private void OnConsentsLoaded(IWebRequest request)
        {
            // Only status 451 is read as a consents payload. Any other code registers itself as
            // the replacement for <ERROR>, shows a Cancel/Retry popup and loads nothing.
            if (request.StatusCode != 451)
            {
                Brivator.Localisation.AddReplacement("<ERROR>", request.StatusCode.ToString());
                PopupController.ShowMessage(
                    PopupDataFactory.eButtonType.CancelRetry,
                    Brivator.Localisation.GetText("LoginFailedTitle"),
                    Brivator.Localisation.GetText("Network_Error"),
                    () =>
                    {
                        // Retry sends a fresh request with the same handler, so a failed retry
                        // shows this popup again.
                        IWebRequest retryRequest = WebServices.GetCurrentConsents();
                        retryRequest.OnFinished += OnConsentsLoaded;
                    }
                );
                return;
            }

            Dictionary<string, object>[] consents = null;
            if (request.ResponseData.GetValidEntry("consents", out consents))
            {
                Dictionary<string, object> data = null;
                // The loop never stops early. If several uuids have "terms" before the first dot
                // (e.g. "terms.eu"), the data of the last one is kept.
                foreach (Dictionary<string, object> consent in consents)
                {
                    string uuid = string.Empty;
                    if (consent.GetValidEntry("uuid", out uuid) && uuid.Split('.')[0] == "terms")
                    {
                        consent.GetValidEntry("data", out data);
                    }
                }

                string url = string.Empty;
                string titleKey = string.Empty;
                // With no matching consent, url stays empty and LoadTextFromUrl gets an empty
                // string.
                if (data != null)
                {
                    data.GetValidEntry("url", out url);
                    data.GetValidEntry("title_key", out titleKey);
                }

                // An empty title key keeps the current title rather than blanking it.
                if (!string.IsNullOrEmpty(titleKey))
                {
                    m_PageData.Title = titleKey;
                    Panel.SetTitle(titleKey);
                }
                LoadTextFromUrl(url);
            }
            else
            {
                // A response without a valid consents array loads from a null URL.
                LoadTextFromUrl(null);
            }
        }

        protected override void PopulateText(List<string> texts)
        {
            if (texts != null)
            {
                // Only the first matching line is used. The capture keeps letters, digits and
                // whitespace only, so punctuation after the value is left out of the subtitle.
                Regex regex = new Regex("Last Updated: ([A-Za-z0-9\\s]+)");
                for (int i = 0; i < texts.Count; ++i)
                {
                    Match match = regex.Match(texts[i]);
                    if (match.Success)
                    {
                        Panel.SetSubTitle(ZString.Format("Last Updated: {0}", match.Groups[1]));
                        // The whole line is removed, including text around the match, so it isn't
                        // shown twice; the break keeps the loop index valid after removal.
                        texts.RemoveAt(i);
                        break;
                    }
                }
            }

            base.PopulateText(texts);
        }
    }
}
