/*
 * Opens the Helpshift support page in the system browser, either for the signed-in player or for a
 * player shown a ban popup. Both public entry points start the same coroutine. It gathers custom
 * issue fields, posts a form to the game's Helpshift endpoint and stores the returned URL in
 * m_HelpshiftURL. The screen-mode check then opens that URL, leaving fullscreen first, either at
 * once or from a confirmation popup. SetSDKLanguage should run beforehand, since the locale it
 * stores is what goes out as the language parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Norravik.Graphics;
using JsonFx.Json;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.Utils;
using States.Login;
using UnityEngine;

namespace Helpshift.Brivator
{
    public class HelpshiftHandler_API : MonoBehaviour
    {
        /// <summary>
        /// Sent unchanged as the app_id value at the head of the form body.
        /// </summary>
        private const string HelpshiftAppID = "YOUR_HELPSHIFT_APP_ID";
        /// <summary>
        /// Relative path handed to WebServices.CreateRequest for the request whose response carries
        /// the support URL.
        /// </summary>
        private const string HelpshiftEndpoint = "auth/1/helpshift/1/qrcode";
        /// <summary>
        /// Written as the platform custom field, and only in the normal flow; the ban flow never
        /// sets platform.
        /// </summary>
        private const string HelpshiftPlatform = "Steam";

        /// <summary>
        /// Goes out as the language form parameter; it stays null until SetSDKLanguage runs, and
        /// string concatenation turns null into an empty value.
        /// </summary>
        private string m_SDKLocale;

        /// <summary>
        /// Filled from the url field of a successful response and read later by OpenURL, possibly
        /// from a popup callback. A failed request leaves it holding the previous URL.
        /// </summary>
        private string m_HelpshiftURL;

        public void ShowHelp(HelpshiftHandler.EntryPoints entryPoint, string sectionID = null, string faqID = null)
        {
            // Without consent no coroutine starts, so no token request, no form post and no
            // browser.
            if (!UsercentricsHelper.HasConsented(UsercentricsHelper.ConsentedServiceEnum.helpshift))
            {
                GARRAREX.LogService.Log("User has not consented to use of helpshift - returning");
                return;
            }

            // The Normal path: the coroutine may fetch a refund token and builds the standard
            // fields from the live User and UserStats services; the chat widget flag stays off.
            StartCoroutine(SetupAndInitialiseHelpshift(
                GARRAREX.Services.User.SouqaID,
                GARRAREX.Services.User.Nickname,
                SetupType.Normal,
                faqId: faqID, sectionId: sectionID,
                entryPoint: entryPoint));
        }

        public void ShowBanConversation(Dictionary<string, object> lockElementData)
        {
            // A missing user_id falls back to -1, so the banned flow sends "-1" as uid and
            // X-Norravik-User.
            lockElementData.GetValidEntry<long>("user_id", out long userId, -1);
            // If this yields null, the coroutine still sends an empty name because it escapes
            // username ?? string.Empty.
            lockElementData.GetValidEntry<string>("username", out string username);

            // Empty faq and section ids add neither help_faq nor help_section, and openChatWidget
            // adds webchat_widget=open, so the page opens on the chat widget.
            StartCoroutine(SetupAndInitialiseHelpshift(userId.ToString(), username, SetupType.BannedUser, faqId: "", sectionId: "",
                openChatWidget: true, HelpshiftHandler.EntryPoints.BanPopup, lockElementData));
        }

        /// <summary>
        /// In fullscreen the URL is not opened here: the local Action is passed to the CancelOK
        /// popup as its callback, so OpenURL runs only through that popup. In windowed mode it
        /// opens straight away.
        /// </summary>
        private void CheckScreenModeAndWarnUserIfNecessary()
        {
            void Action() => OpenURL();

            if(GARRAREX.Services.QualitySettingsController.GetIsInFullscreenMode())
            {
                PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, string.Empty,
                    GARRAREX.LocalisationKeys.ConfirmHelpshiftWindowMode, Action);
            }
            else
            {
                OpenURL();
            }
        }

        private void OpenURL()
        {
            // Re-checks the mode because OpenURL can run later from the popup callback. It
            // switches to windowed before Application.OpenURL hands the URL to the system browser.
            if(GARRAREX.Services.QualitySettingsController.GetIsInFullscreenMode())
            {
                GARRAREX.Services.QualitySettingsController.SetDisplayMode(QualitySettingsController.DisplayMode.Windowed);
            }

            Application.OpenURL(m_HelpshiftURL);
        }

        /// <summary>
        /// Coroutine behind both flows. entryPoint only affects the Normal path, since the banned
        /// fields hard-code BanPopup. Steps run in order: config gate, optional refund-token
        /// request, custom fields, form post, then URL handling.
        /// </summary>
        private IEnumerator SetupAndInitialiseHelpshift(string userId, string username, SetupType setupType, string faqId = "", string sectionId = "",
            bool openChatWidget = false, HelpshiftHandler.EntryPoints entryPoint = HelpshiftHandler.EntryPoints.BanPopup,
            Dictionary<string, object> lockElementData = null)
        {
            GARRAREX.Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.Helpshift>("Helpshift", out var configHelpshift);

            // Ends silently, with no request and no log, when the Helpshift configuration or its
            // general section is missing; configHelpshift is read only for this check.
            if (configHelpshift == null || configHelpshift.general == null)
                yield break;

            // Stays empty when setupType is Normal but userId is null or empty, and then no
            // custom_fields parameter is appended.
            var customIssueFieldDataJSON = new Dictionary<string, object>();
            if (setupType == SetupType.Normal && !string.IsNullOrEmpty(userId))
            {
                // Stays "" if the request fails or the response has no token;
                // GetStandardCustomIssueFields then leaves refund_auth_token out.
                var refundToken = "";

                var lRequest = WebServices.CreateRequest(endpoint: "steam/1/steam/1/generate_refund_token", paramText: null, requestType: eWebRequestType.RequiresSession | eWebRequestType.Replayable | eWebRequestType.RawJSONContent | eWebRequestType.Microservice | eWebRequestType.SSLPinned, httpMethod: eHTTPMethod.POST);
                yield return WebServices.SubmitRequest(lRequest);

                // Both the transport status and HTTP 200 must hold before the token is read.
                if (lRequest.ResponseStatus == eWebRequestResponseStatus.OK && lRequest.StatusCode == 200)
                {
                    lRequest.ResponseData.GetValidEntry<string>("token", out refundToken);
                }
                // Runs whether or not the token request succeeded, so the standard fields are sent
                // either way.
                customIssueFieldDataJSON = GetStandardCustomIssueFields(GARRAREX.Services.User, GARRAREX.Services.UserStats, entryPoint, refundToken);
            }
            else if (setupType == SetupType.BannedUser)
            {
                customIssueFieldDataJSON = GetBannedUserCustomIssueFieldsJSON(lockElementData);
            }

            // Form body built by plain concatenation, in this order; the name and custom_fields
            // values are percent-escaped.
            StringBuilder sb = new StringBuilder();
            sb.Append("app_id=" + HelpshiftAppID);
            sb.Append("&uid=" + userId);
            sb.Append("&language=" + m_SDKLocale);
            sb.Append("&name=" + Uri.EscapeDataString(username ?? string.Empty));
            sb.Append("&user_auth_token=" + WebServices.Session.HelpshiftHMAC);

            // faqId takes priority: with faqId "12" and sectionId "3", only help_faq=12 is sent.
            if (!string.IsNullOrEmpty(faqId))
            {
                sb.Append("&help_faq=" + faqId);
            }
            else if (!string.IsNullOrEmpty(sectionId))
            {
                sb.Append("&help_section=" + sectionId);
            }
            if (openChatWidget)
            {
                sb.Append("&webchat_widget=open");
            }
            // The flat string map becomes JSON such as {"level":"7",...} and is then
            // percent-escaped, so quotes become %22 and braces become %7B and %7D.
            if (customIssueFieldDataJSON.Count > 0)
            {
                sb.Append("&custom_fields=");
                var jsonData = JsonWriter.Serialize(customIssueFieldDataJSON);
                sb.Append(Uri.EscapeDataString(jsonData));
            }

            // The same HMAC travels in the form body as user_auth_token and in the X-Norravik-HS-Hmac
            // header.
            var lWebRequest = WebServices.CreateRequest(HelpshiftEndpoint, sb.ToString(), eWebRequestType.FormURLEncoded, eHTTPMethod.POST);
            lWebRequest.AddHeader("X-Norravik-User", userId);
            lWebRequest.AddHeader("X-Norravik-HS-Hmac", WebServices.Session.HelpshiftHMAC);

            // Unlike the token request, this one goes on the Usernames channel and is awaited
            // through WaitForCompletionEnumerator before the result is read.
            yield return WebServices.SubmitRequest(lWebRequest, WebServices.eRequestChannel.Usernames).WaitForCompletionEnumerator();

            // Only the HTTP code and non-null data are checked here. A 200 response without a url
            // entry still leads to the screen-mode check.
            if (lWebRequest.StatusCode == 200 && lWebRequest.ResponseData != null)
            {
                lWebRequest.ResponseData.GetValidEntry<string>("url", out m_HelpshiftURL);
                CheckScreenModeAndWarnUserIfNecessary();
            }
            else
            {
                // Only a warning is logged: no popup is shown, no browser opens and m_HelpshiftURL
                // keeps its previous value.
                GARRAREX.LogService.LogWarning("HelpshiftHandler:HelpshiftEndpoint WebRequest Failed");
            }
        }

        /// <summary>
        /// Takes effect from the next form post; a request already in flight has its body built
        /// already.
        /// </summary>
        public void SetSDKLanguage(string lang)
        {
            m_SDKLocale = lang;
        }

        /// <summary>
        /// Every value is a plain string. Booleans are lowercased, subscription_tier appears only
        /// for subscribers, registration uses the round-trip "o" ISO 8601 form only when
        /// RegisteredDT has a value, and refund_auth_token appears only when non-empty.
        /// </summary>
        private Dictionary<string, object> GetStandardCustomIssueFields(global::Brivator.User user, UserStats stats,
            HelpshiftHandler.EntryPoints entryPoint, string refundAuthToken = "")
        {
            Dictionary<string, object> customDataFields = new Dictionary<string, object>();

            customDataFields["user_id"] = user.SouqaID.ToString();
            customDataFields["username"] = user.Nickname;
            customDataFields["platform"] = HelpshiftPlatform;
            customDataFields["entry_point"] = entryPoint.ToString();
            customDataFields["support_index"] = user.SupportIndex.ToString();
            // bool.ToString gives "True" or "False", and ToLower turns these into "true" or
            // "false", matching the ban flow's values.
            customDataFields["subscription"] = user.IsSubscribed.ToString().ToLower();
            if (user.IsSubscribed)
            {
                customDataFields["subscription_tier"] = user.SubscriptionTier.ToString();
            }
            customDataFields["level"] = user.XPLevel.ToString();
            customDataFields["paid"] = stats.IAPBought.ToString().ToLower();
            customDataFields["coins"] = user.Currency.Coins.ToString();
            customDataFields["gems"] = user.Currency.Gems.ToString();
            customDataFields["crowns"] = user.Currency.Crowns.ToString();
            customDataFields["packs_bought"] = stats.CoinPacksBought.ToString();
            customDataFields["pack_coins_earnt"] = stats.CoinPacksCoinsEarned.ToString();
            if (user.RegisteredDT.HasValue)
            {
                customDataFields["registration"] = user.RegisteredDT.Value.ToString("o");
            }

            if (!string.IsNullOrEmpty(refundAuthToken))
            {
                customDataFields["refund_auth_token"] = refundAuthToken;
            }

            return customDataFields;
        }

        /// <summary>
        /// Rebuilds the standard field names from the lock payload rather than from live services.
        /// Each field is added only when its entry is found with the expected type, so a sparse
        /// payload yields few fields; entry_point is always BanPopup.
        /// </summary>
        private Dictionary<string, object> GetBannedUserCustomIssueFieldsJSON(Dictionary<string, object> lockElementData)
        {
            Dictionary<string, object> customDataFields = new Dictionary<string, object>();
            customDataFields["entry_point"] = HelpshiftHandler.EntryPoints.BanPopup.ToString();
            // db_lock and expiry hold Unix seconds, converted to UTC and formatted with "o"; the
            // timestamp variable is reused for expiry.
            if (lockElementData.GetValidEntry<int>("db_lock", out int timestamp))
            {
                customDataFields["ban_start"] = UnixTime.SecondsToDateTimeUTC(timestamp).ToString("o");
            }

            if (lockElementData.GetValidEntry<int>("expiry", out timestamp))
            {
                customDataFields["ban_end"] = UnixTime.SecondsToDateTimeUTC(timestamp).ToString("o");
            }

            if (lockElementData.GetValidEntry<string>("reason", out string reason))
            {
                customDataFields["ban_reason"] = reason;
            }

            if (lockElementData.GetValidEntry<Dictionary<string, object>>("extra", out Dictionary<string, object> userProfileData))
            {
                if (userProfileData.GetValidEntry<float>("support_index", out float rSupportIndex))
                {
                    customDataFields["support_index"] = rSupportIndex.ToString();
                }

                if (userProfileData.GetValidEntry<Dictionary<string, object>>("xp", out Dictionary<string, object> xpData))
                {
                    if (xpData.GetValidEntry<int>("level", out int rLevel))
                    {
                        customDataFields["level"] = rLevel.ToString();
                    }
                }

                if (userProfileData.GetValidEntry<Dictionary<string, object>>("stats", out Dictionary<string, object> statsData))
                {
                    if (statsData.GetValidEntry<int>("prof_coinspacks", out int rCoinPacksBought))
                    {
                        // paid is derived from the pack count: prof_coinspacks 3 gives paid "true"
                        // and packs_bought "3", while 0 gives paid "false" and packs_bought "0".
                        customDataFields["paid"] = (rCoinPacksBought > 0).ToString().ToLower();
                        customDataFields["packs_bought"] = rCoinPacksBought.ToString();
                    }

                    if (statsData.GetValidEntry<int>("prof_coinspacks_coins", out int rCoinPacksCoinsEarned))
                    {
                        customDataFields["pack_coins_earnt"] = rCoinPacksCoinsEarned.ToString();
                    }
                }

                if (userProfileData.GetValidEntry<Dictionary<string, object>>("balance", out Dictionary<string, object> balanceData))
                {
                    if (balanceData.GetValidEntry<int>("coins", out int coins))
                    {
                        customDataFields["coins"] = coins.ToString();
                    }

                    if (balanceData.GetValidEntry<int>("gems", out int gems))
                    {
                        customDataFields["gems"] = gems.ToString();
                    }

                    if (balanceData.GetValidEntry<int>("crowns", out int crowns))
                    {
                        customDataFields["crowns"] = crowns.ToString();
                    }
                }

                if (userProfileData.GetValidEntry<int>("subscription_tier", out int rSubscriptionTierInt))
                {
                    var rSubscriptionTier = (eSubscriptionTier) rSubscriptionTierInt;
                    // Tier 0 gives subscription "false" and no subscription_tier. A positive tier
                    // gives "true" plus the enum name.
                    var rSubscribed = rSubscriptionTier > 0;
                    customDataFields["subscription"] = rSubscribed.ToString().ToLower();
                    if (rSubscribed)
                    {
                        customDataFields["subscription_tier"] = rSubscriptionTier.ToString();
                    }
                }
            }

            return customDataFields;
        }

        /// <summary>
        /// Decides which custom fields the coroutine builds, and whether the refund-token request
        /// runs at all (Normal only).
        /// </summary>
        public enum SetupType
        {
            Normal = 0,
            BannedUser = 1,
        }
    }
}
