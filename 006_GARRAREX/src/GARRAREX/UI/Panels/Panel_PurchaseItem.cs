/*
 * Shows a confirmation dialog for buying or gifting a shop item, or for buying a named item at a
 * given price and cost icon or type. A `Setup` overload fills the message, the confirm label and
 * the cost display, then `OnBuy` and `OnCancel` report true or false through
 * `buttonPressCallback`. Notifications are locked from one frame after `Start` until the panel is
 * destroyed.
 */
using System;
using System.Collections;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
namespace GARRAREX.UI.Panels
{
    public class Panel_PurchaseItem : Panel
    {
        [UnityEngine.SerializeField]
        private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_Text;
        [UnityEngine.SerializeField]
        private GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_TextConfirmButton;
        [UnityEngine.SerializeField]
        private global::GARRAREXCost m_GARRAREXCost;
        public override eBackgroundFaderType BackgroundFaderType
        {
            get
            {
                return eBackgroundFaderType.Black;
            }
        }
        public event System.Action<bool> buttonPressCallback;
        public void Setup(global::ShopItem item, Brivator.Friend friend)
        {
            if (item == null)
            {
                DebugAssert.Message("Trying to setup purchase panel with null item");
                return;
            }
            // Bundles always pass true. Single items pass true only for a purchase for oneself
            // where the item has a subscription discount; a gift gets none.
            bool discount = true;
            if (item.IsBundle)
            {
                // A non-null friend turns the dialog into a gift confirmation.
                m_Text.text = (friend == null ? LocalisationKeys.AreYouSurePurchaseBundle : LocalisationKeys.AreYouSureGiftBundle).Localise();
            }
            else
            {
                m_Text.text = (friend == null ? LocalisationKeys.AreYouSurePurchase : LocalisationKeys.AreYouSureGift).Localise();
                discount = ((friend == null) && item.HaveSubscriptionDiscount());
            }
            m_TextConfirmButton.text = (friend == null ? LocalisationKeys.Buy : LocalisationKeys.Gift).Localise();
            m_GARRAREXCost.Initialise(item, discount);
        }
        public void Setup(string itemName, int itemPrice, global::ShopItem.Types.eCostType type)
        {
            Setup(itemName);
            m_GARRAREXCost.Initialise(type, itemPrice, false);
        }
        public void Setup(string itemName, int itemPrice, string iconPath)
        {
            Setup(itemName);
            m_GARRAREXCost.Initialise(iconPath, itemPrice);
        }
        private void Setup(string itemName)
        {
            // Shows the item name as given, not localised, and always labels the confirm button
            // with the "Buy" text.
            this.m_Text.text = itemName;
            this.m_TextConfirmButton.text = Brivator.Localisation.GetText("Buy");
        }
        public void OnBuy()
        {
            buttonPressCallback.AttemptInvoke(true);
        }
        public void OnCancel()
        {
            buttonPressCallback.AttemptInvoke(false);
        }
        private IEnumerator Start()
        {
            // The lock is deferred by one frame after `Start`.
            yield return null;
            Services.UIManager.NotificationManager.Lock(gameObject);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // At teardown the UI manager may already be gone; the unlock is then skipped.
            if (Services.Ref.UIManager.Exists)
            {
                Services.UIManager.NotificationManager.Unlock(base.gameObject);
            }
        }
    }
}
