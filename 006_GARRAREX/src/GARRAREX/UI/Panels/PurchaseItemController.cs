/*
 * Drives one purchase dialog. Each static Start builds a controller that pushes the purchase
 * panel, listens for its button result, routes the back button to Terminate and locks
 * notifications under the "PurchaseItem" key. When the panel reports a result, the caller's
 * callback receives it and Dispose undoes each setup step and pops the panel. Instance holds the
 * controller from Start until Dispose clears it.
 */
using System;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class PurchaseItemController : IDisposable
    {
        public static PurchaseItemController Instance { get; private set; }

        public static bool HasInstance => Instance != null;

        public static void Start(ShopItem item, Action<bool> onPurchase, Brivator.Friend friend = null)
        {
            Instance = new PurchaseItemController(item, onPurchase, friend);
        }

        public static void Start(string title, int itemPrice, ShopItem.Types.eCostType costType, Action<bool> onPurchase)
        {
            Instance = new PurchaseItemController(title, itemPrice, costType, onPurchase);
        }

        private Panel_PurchaseItem m_Panel = null;

        private Action<bool> m_OnPurchaseCallback = null;

        /// <summary>
        /// A null item asserts and returns before any panel is pushed, so none of the setup below
        /// happens.
        /// </summary>
        private PurchaseItemController(ShopItem item, Action<bool> onPurchase, Brivator.Friend friend = null)
        {
            if (item == null)
            {
                DebugAssert.Message($"Trying to create purchase panel with null item");
                return;
            }

            m_Panel = Services.UIManager.Push<Panel_PurchaseItem>();

            m_Panel.buttonPressCallback += buttonPressCallback;

            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Terminate);

            Services.UIManager.NotificationManager.Lock("PurchaseItem");

            m_OnPurchaseCallback = onPurchase;

            m_Panel.Setup(item, friend);
        }

        private PurchaseItemController(string title, int itemPrice, ShopItem.Types.eCostType costType, Action<bool> onPurchase)
        {
            m_Panel = Services.UIManager.Push<Panel_PurchaseItem>();

            m_Panel.buttonPressCallback += buttonPressCallback;

            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Terminate);

            Services.UIManager.NotificationManager.Lock("PurchaseItem");

            m_OnPurchaseCallback = onPurchase;

            m_Panel.Setup(title, itemPrice, costType);
        }

        /// <summary>
        /// Reverses the constructor's steps. Instance is cleared first, so HasInstance is false
        /// from here on.
        /// </summary>
        public void Dispose()
        {
            Instance = null;

            Services.UIManager.NotificationManager.Unlock("PurchaseItem");

            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);

            m_Panel.buttonPressCallback -= buttonPressCallback;

            Services.UIManager.Pop(m_Panel);
        }

        /// <summary>
        /// The caller's callback runs before Dispose, so during it Instance still refers to this
        /// controller and the panel has not yet been popped.
        /// </summary>
        private void buttonPressCallback(bool success)
        {
            m_OnPurchaseCallback.AttemptInvoke(success);

            Dispose();
        }

        public void Terminate()
        {
            Dispose();
        }
    }
}
