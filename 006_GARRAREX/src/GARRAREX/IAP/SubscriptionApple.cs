using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.IAP
{
    /// <summary>
    /// The subscription details Apple asks to be shown before buying: the tier's name and price, how
    /// it renews, and links to the terms of service and the privacy policy.
    /// </summary>
    public class SubscriptionApple : MonoBehaviour
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrice;

        private Action m_OnTermsPressed;
        private Action m_OnPrivacyPressed;

        public void Setup(SubscriptionOffer offer, Action onTermsPressed, Action onPrivacyPressed)
        {
            m_OnTermsPressed = onTermsPressed;
            m_OnPrivacyPressed = onPrivacyPressed;
            m_TxtTitle.text = offer?.TierName ?? string.Empty;
            m_TxtPrice.text = offer?.ItemProduct?.metadata?.localizedPriceString ?? string.Empty;
            gameObject.SetActive(true);
        }

        public void OnBtnTerms()
        {
            m_OnTermsPressed.AttemptInvoke();
        }

        public void OnBtnPrivacy()
        {
            m_OnPrivacyPressed.AttemptInvoke();
        }

        public void OnBtnClose()
        {
            gameObject.SetActive(false);
        }
    }
}
