using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.IAP
{
    /// <summary>
    /// One subscription tier of the store: its card, name and price, a purchase button that shows
    /// whether the tier can be bought now, an info button (Apple's terms) and, for developer
    /// accounts, a debug button.
    /// </summary>
    public class SubscriptionButton : MonoBehaviour
    {
        [SerializeField] private GARRAREXImage m_ImgCard;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPrice;
        [SerializeField] private GARRAREXButton m_BtnPurchase;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPurchase;
        [SerializeField] private GARRAREXButton m_BtnInfo;
        [SerializeField] private GARRAREXButton m_BtnDebug;

        private Action<SubscriptionButton> m_OnPressed;
        private Action<SubscriptionOffer> m_OnInfoPressed;
        private Action<SubscriptionOffer> m_OnDebugPressed;

        public SubscriptionOffer Offer { get; private set; }

        /// <summary>Where tooltips about this tier point.</summary>
        public RectTransform BtnRect => m_BtnPurchase != null ? (RectTransform)m_BtnPurchase.transform : (RectTransform)transform;

        public void Setup(SubscriptionOffer offer, Action<SubscriptionButton> onPressed, Action<SubscriptionOffer> onInfoPressed, Action<SubscriptionOffer> onDebugPressed)
        {
            Offer = offer;
            m_OnPressed = onPressed;
            m_OnInfoPressed = onInfoPressed;
            m_OnDebugPressed = onDebugPressed;

            if (m_TxtName != null)
            {
                m_TxtName.text = offer.TierName;
                m_TxtName.color = offer.BtnTextColor;
            }

            if (m_TxtPrice != null)
            {
                m_TxtPrice.text = offer.ItemProduct?.metadata?.localizedPriceString ?? string.Empty;
            }

            if (m_ImgCard != null && !string.IsNullOrEmpty(offer.ImageCardURL))
            {
                m_ImgCard.LoadImage(offer.ImageCardURL);
            }

            if (m_BtnDebug != null)
            {
                m_BtnDebug.gameObject.SetActive(Services.User.DeveloperAccount);
            }

            RefreshPurchaseButton();
        }

        /// <summary>
        /// The purchase button says whether the tier can be bought now; it stays pressable, so the
        /// store can say why not.
        /// </summary>
        public void RefreshPurchaseButton()
        {
            if (m_TxtPurchase != null && Offer != null)
            {
                m_TxtPurchase.text = Brivator.Localisation.GetText(IAPSubscription.CanBePurchased(Offer) ? "Subscription_Subscribe" : "Subscription_Subscribed");
            }
        }

        public void OnBtnPurchasePressed()
        {
            m_OnPressed.AttemptInvoke(this);
        }

        public void OnBtnInfoPressed()
        {
            m_OnInfoPressed.AttemptInvoke(Offer);
        }

        public void OnBtnDebugPressed()
        {
            m_OnDebugPressed.AttemptInvoke(Offer);
        }
    }
}
