using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.IAP
{
    /// <summary>
    /// One IAP offer of the store: its picture, banner, contents, price and timer, a buy button and,
    /// where given, a view button; a free offer has a claim button instead of a price. The parts a
    /// prefab leaves out are skipped.
    /// </summary>
    public class StoreButton : MonoBehaviour
    {
        [SerializeField] private GARRAREXImage m_ImgOffer;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;
        [SerializeField] private IAP_UIBanner m_Banner;
        [SerializeField] private IAP_UICurrencyList m_CurrencyList;
        [SerializeField] private IAP_UIPrice m_Price;
        [SerializeField] private IAP_UITimer m_Timer;
        [SerializeField] private GARRAREXButton m_BtnView;

        private Action<IAPOffer> m_OnBuyPressed;
        private Action<IAPOffer> m_OnViewPressed;

        public IAPOffer Offer { get; private set; }

        public void Setup(IAPOffer offer, Action<IAPOffer> onBuyPressed, Action<IAPOffer> onViewPressed)
        {
            Offer = offer;
            m_OnBuyPressed = onBuyPressed;
            m_OnViewPressed = onViewPressed;

            if (m_BtnView != null)
            {
                m_BtnView.gameObject.SetActive(onViewPressed != null);
            }

            Refresh();
            if (offer != null)
            {
                offer.OnRefreshUI = Refresh;
            }
        }

        /// <summary>A free offer: the buy button claims it.</summary>
        public void SetupFree(IAPOffer offer, Action<IAPOffer> onClaimPressed)
        {
            Setup(offer, onClaimPressed, null);
        }

        /// <summary>Shows the offer's current state (price, time left, availability).</summary>
        public void Refresh()
        {
            if (Offer == null)
            {
                return;
            }

            if (m_TxtName != null)
            {
                m_TxtName.text = Offer.Name;
            }

            if (m_ImgOffer != null && !string.IsNullOrEmpty(Offer.ImageURL))
            {
                m_ImgOffer.LoadImage(Offer.ImageURL);
            }

            if (m_Banner != null)
            {
                m_Banner.Initialise(Offer);
            }

            if (m_CurrencyList != null)
            {
                m_CurrencyList.Setup(Offer);
            }

            if (m_Price != null)
            {
                m_Price.Setup(Offer);
            }

            if (m_Timer != null)
            {
                m_Timer.Initialise(Offer);
            }
        }

        public void OnBtnBuyPressed()
        {
            if (Offer != null && !Offer.IsLocked)
            {
                m_OnBuyPressed.AttemptInvoke(Offer);
            }
        }

        public void OnBtnViewPressed()
        {
            m_OnViewPressed.AttemptInvoke(Offer);
        }

        private void OnDestroy()
        {
            if (Offer != null && Offer.OnRefreshUI == Refresh)
            {
                Offer.OnRefreshUI = null;
            }
        }
    }
}
