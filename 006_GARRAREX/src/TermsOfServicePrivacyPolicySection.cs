/*
 * Shows legal text with hyperlinks and opens the linked document when a link is chosen. Pointer
 * presses are passed to the text component to test against its hyperlinks. A chosen link first
 * tries the cached terms and privacy data. If that data is missing, it is loaded from the consents
 * endpoint and the link is tried again; if loading fails, the client's own terms or privacy page
 * opens instead. The cached data lives on this instance and persists between presses.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.EventSystems;
using Client = GARRAREX.Presence.Client;

public class TermsOfServicePrivacyPolicySection : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private GARRAREXTextMeshProUGUI TMP;

    /// <summary>
    /// Null until GetLegalTextForHyperlinkId succeeds; after that the cached data is reused.
    /// </summary>
    private Data_LegalText TermsData;
    private Data_LegalText PrivacyData;

    public void SetText(string text)
    {
        TMP.text = text;
    }

    /// <summary>
    /// The sound plays on every press. Because the method is async void, the caller cannot await it
    /// or observe its exceptions.
    /// </summary>
    public async void DidPressHyperlinkOnLegalText(string hyperlinkId)
    {
        Services.SFXManager.PlaySound(SFXManager.eButtonType.Select);

        if (!ProcessHyperlink(hyperlinkId))
        {
            var result = await GetLegalTextForHyperlinkId(hyperlinkId);

            if (result)
            {
                ProcessHyperlink(hyperlinkId);
            }
            else
            {
                ShowLegalSiteForHyperlinkId(hyperlinkId);
            }
        }
    }

    /// <summary>
    /// Returns false when the id is unknown or its data is not cached yet. "arabic-legal" needs
    /// both documents.
    /// </summary>
    private bool ProcessHyperlink(string hyperlinkId)
    {
        switch (hyperlinkId)
        {
            case "terms":
            {
                if (TermsData == null)
                {
                    return false;
                }

                Services.GameStateManager.Push<State_LegalText>(TermsData);
                return true;
            }

            case "privacy":
            {
                if (PrivacyData == null)
                {
                    return false;
                }

                Services.GameStateManager.Push<State_LegalText>(PrivacyData);
                return true;
            }

            case "arabic-legal":
            {
                if (PrivacyData == null || TermsData == null)
                {
                    return false;
                }

                ShowArabicLegalPopup();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each button calls ProcessHyperlink again, which reopens the cached terms or privacy text.
    /// </summary>
    private void ShowArabicLegalPopup()
    {
        PopupBottomData_ColoredButton bottomData = new();
        bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.SubscriptionTermsofService.Localise(),
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, () =>
            {
                ProcessHyperlink("terms");
            }));

        bottomData.ButtonDataList.Add(new PopupBottomData_ColoredButton.ColoredButtonData(LocalisationKeys.SubscriptionPrivacyPolicy.Localise(),
            PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, () =>
            {
                ProcessHyperlink("privacy");
            }));

        PopupData popupData = new()
        {
            VisualStyle = PopupData.Style.eTheme.White,
            PreferedWidth = PopupData.ExtraSmallSize.x,
            PreferedHeight = PopupData.ExtraSmallSize.y,
            TopData = new PopupTopData_Generic
            {
                ShowCloseButton = true,
                Title = LocalisationKeys.LegalTextPopupTitle.Localise()
            },
            BodyData = new PopupBodyData_Message
            {
                Text = LocalisationKeys.LegalTextPopupBody.Localise(),
            },
            BottomData = bottomData
        };

        PopupController.Show(popupData);
    }

    /// <summary>
    /// Only status 451 is read as carrying consent data; any other status returns false.
    /// </summary>
    private async UniTask<bool> GetLegalTextForHyperlinkId(string hyperlinkId)
    {
        IWebRequest webReq = await WebServices.GetCurrentConsents().ToUniTask();

        if (webReq.StatusCode != 451)
        {
            return false;
        }

        if (!webReq.ResponseData.GetValidEntry("consents", out Dictionary<string, object>[] consents))
        {
            return false;
        }

        string consentName = "";

        // Stops at the first consent whose name is "terms" and has a data section. That returns
        // true only when both documents are cached, possibly from earlier calls. A consent without
        // a uuid keeps the name of the one before it.
        foreach (var consent in consents)
        {
            if (consent.GetValidEntry("uuid", out string uuid))
            {
                // The name is the part before the first dot. Example: "terms.3" gives "terms".
                var parts = uuid.Split('.');
                consentName = parts[0];
            }

            if (consentName == "terms" && consent.GetValidEntry("data", out Dictionary<string, object> contentData))
            {
                if (contentData.GetValidEntry("url", out string url) &&
                    contentData.GetValidEntry("title_key", out string titleKey))
                {
                    TermsData = new Data_LegalText(titleKey, url);
                }

                if (contentData.GetValidEntry("privacy_url", out url) &&
                    contentData.GetValidEntry("privacy_title_key", out titleKey))
                {
                    PrivacyData = new Data_LegalText(titleKey, url);
                }

                return TermsData != null && PrivacyData != null;
            }
        }

        return false;
    }


    /// <summary>
    /// Only "terms" and "privacy" have a fallback page; "arabic-legal" does nothing here.
    /// </summary>
    private static void ShowLegalSiteForHyperlinkId(string hyperlinkId)
    {
        switch (hyperlinkId)
        {
            case "terms":
                Client.ShowTermsOfService();
                break;
            case "privacy":
                Client.ShowPrivacyPolicy();
                break;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        TMP.CheckPositionIntersectsWithHyperlink(eventData.position);
    }
}
