using System;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Breaks a pack's crowns down into the pack's own amount, the bonus crowns it gives in place
    /// of what can't be granted, and their total. Buying from here raises OnPurchaseSelected with
    /// the offer; closing pops the panel.
    /// </summary>
    public class Panel_FallbackCurrencyBreakdown : Panel
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtInitialAmount;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtBonusAmount;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTotalAmount;
        [SerializeField] private GARRAREXButton m_BtnPurchase;
        [SerializeField] private GARRAREXButton m_BtnClose;

        private int m_InitialAmount;
        private int m_BonusAmount;
        private int m_TotalAmount;

        public event Action<IAPOffer> OnPurchaseSelected;

        public IAPOffer Offer { get; set; }

        public int InitialAmount
        {
            get => m_InitialAmount;
            set { m_InitialAmount = value; m_TxtInitialAmount.text = value.ToString(); }
        }

        public int BonusAmount
        {
            get => m_BonusAmount;
            set { m_BonusAmount = value; m_TxtBonusAmount.text = value.ToString(); }
        }

        public int TotalAmount
        {
            get => m_TotalAmount;
            set { m_TotalAmount = value; m_TxtTotalAmount.text = value.ToString(); }
        }

        protected override void Awake()
        {
            base.Awake();
            m_BtnPurchase.AddPersistentListener(OnPurchasePressed);
            m_BtnClose.AddPersistentListener(OnClosePressed);
        }

        private void OnPurchasePressed()
        {
            OnPurchaseSelected.AttemptInvoke(Offer);
        }

        private void OnClosePressed()
        {
            Services.UIManager.Pop(this);
        }
    }
}
