/*
 * Displays one item in a recycled scroller list: its thumbnail, equipped highlight, lock overlay,
 * optional overlay sprite and a set of price and status badges. Initialise rebinds the cell: it
 * releases the previous item's thumbnail lock and ends its loading report before requesting the
 * new thumbnail. OnThumbnailLoaded ignores results for items the cell no longer holds.
 * UpdateOwnedStatus picks the badges from ownership, the price display mode and the video
 * override. SetVideoOverride only records a flag, so it takes effect on the next UpdateOwnedStatus
 * call.
 */
using System;
using Cysharp.Text;
using GARRAREX.UI.Components;
using Brivator;
using Newtonsoft.Json;
using EnhancedUI.EnhancedScroller;
using Inventory;
using Inventory.Interfaces;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using States.ItemPicker;

namespace GARRAREX.UI
{
    public class ItemPickerItemCell : EnhancedScrollerCellView
    {
        [SerializeField] private Image m_ImgBg = null;
        [SerializeField] private GameObject m_ImgSelected = null;
        [SerializeField] private RawImage m_ImgIcon = null;
        [SerializeField] private GameObject m_Purchase = null;
        [SerializeField] private GARRAREXCost m_GARRAREXCost = null;
        [SerializeField] private GameObject m_Sale = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtSale = null;
        [SerializeField] private GameObject m_New = null;
        [SerializeField] private ItemPickerCellLock m_Lock = null;
        [SerializeField] private Image m_ImgOverlay = null;
        [SerializeField] private GameObject m_ImgVideo = null;
        [SerializeField] private GameObject m_Avacraft = null;
        [SerializeField] private CanvasGroup m_Canvas = null;

        /// <summary>
        /// Subscription badge; hidden on Awake and again at the start of every UpdateOwnedStatus.
        /// </summary>
        [SerializeField] protected GameObject m_subscriptionRoot = null;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_subscriptionLabel = null;

        [SerializeField] private LayoutElement m_LayoutElement = null;

        /// <summary>
        /// When set and the item is not shown as owned, UpdateOwnedStatus shows only the video icon
        /// instead of a price.
        /// </summary>
        private bool m_HasVideoOverride = false;
        private ItemPickerData.PriceDisplay m_PriceDisplay;

        private Action<ItemPickerItemCell> m_OnPressed = null;

        /// <summary>
        /// Receives the item ID with true when a thumbnail request starts, and false when it
        /// finishes or when the cell is rebound or destroyed.
        /// </summary>
        public Action<string, bool> OnLoadingStateChangedEventHandler;

        public IItemPickerItem Data { get; private set; }

        public LayoutElement LayoutElement { get { return m_LayoutElement; } }

        void OnDestroy()
        {
            // A destroyed cell closes its outstanding loading report and releases the thumbnail it
            // holds, keyed by this GameObject.
            if (Data != null)
            {
                OnLoadingStateChangedEventHandler.AttemptInvoke(Data.ID, false);
                Data.ReleaseThumbnailLock(this.gameObject);
            }
        }

        void Awake()
        {
            m_subscriptionRoot.SetActive(false);
        }

        public void Initialise(IItemPickerItem item, ItemPickerData.PriceDisplay priceDisplay, Action<ItemPickerItemCell> callback)
        {
            // Order matters: both calls need the old item, so they run before Data is replaced.
            if (Data != null)
            {
                Data.ReleaseThumbnailLock(this.gameObject);
                OnLoadingStateChangedEventHandler.AttemptInvoke(Data.ID, false);
            }
            m_PriceDisplay = priceDisplay;
            Data = item;
            m_OnPressed = callback;
            cellIdentifier = item.ID;
            m_Avacraft.SetActive(Ugc.Core.Utils.IsUgcItem(item.ID));

            // The icon stays hidden until OnThumbnailLoaded gets a non-null texture for this item,
            // so the previous item's texture is never seen meanwhile.
            m_ImgIcon.gameObject.SetActive(false);

            if (Data != null)
            {
                OnLoadingStateChangedEventHandler.AttemptInvoke(Data.ID, true);
                Data.GetThumbnail(this.gameObject, OnThumbnailLoaded, ShopItem.ThumbnailSize.REGULAR);
            }

            UpdateOwnedStatus();
            ToggleEquipped(false);
        }

        public void SetVideoOverride(bool state)
        {
            m_HasVideoOverride = state;
        }

        public void SetBackgroundColour(Color colour)
        {
            if (m_ImgBg.color != colour)
                m_ImgBg.color = colour;
        }

        public void SetLock(bool isLocked, ItemPickerState type)
        {
            m_Lock.Initialise(isLocked, Data, type);
        }

        public void SetOverlay(Sprite sprite)
        {
            if (sprite != null)
            {
                m_ImgOverlay.sprite = sprite;
                m_ImgOverlay.gameObject.SetActive(true);
            }
            else
            {
                m_ImgOverlay.gameObject.SetActive(false);
            }
        }

        private void OnThumbnailLoaded(IThumbnailItem item)
        {
            // The cell may have been rebound to another item before the load finished. A load for
            // an item the cell no longer shows is neither reported nor shown.
            if (item != Data)
                return;

            OnLoadingStateChangedEventHandler.AttemptInvoke(Data.ID, false);
            if (item.Thumbnail != null)
            {
                m_ImgIcon.gameObject.SetActive(true);
                m_ImgIcon.texture = item.Thumbnail;
            }
        }

        public void OnBtnPressed()
        {
            m_OnPressed.AttemptInvoke(this);
        }

        public void ToggleEquipped(bool state)
        {
            m_ImgSelected.SetActive(state);
        }

        public void UpdateOwnedStatus()
        {
            // Every badge is cleared first so a reused cell never keeps badges from its previous
            // item; the branches below switch back on only the ones that apply.
            m_subscriptionRoot.SetActive(false);
            m_New.SetActive(false);
            m_Sale.SetActive(false);
            m_Purchase.SetActive(false);
            m_ImgVideo.SetActive(false);

            // Unless prices are forced on, the owned display applies to an owned item, or to any
            // item when prices are set to Never. It shows only the New and Subscription badges and
            // no cost. With PriceDisplay.Always, even an owned item falls through to the cost
            // below.
            if ((m_PriceDisplay != ItemPickerData.PriceDisplay.Always) && (Services.User.IsItemOwned(Data, includeTutorialItems: true) || m_PriceDisplay == ItemPickerData.PriceDisplay.Never))
            {
                m_New.SetActive(Data is ShopItem { New: true });

                if (Data is ShopItem { Subscription: true })
                {
                    m_subscriptionLabel.text = LocalisationKeys.Subscription.Localise();
                    m_subscriptionRoot.SetActive(true);
                }

                return;
            }

            // The video override replaces the cost panel only for items that reach this point,
            // that is, items not shown as owned.
            if (m_HasVideoOverride)
            {
                m_ImgVideo.SetActive(true);
                return;
            }

            if (Data is ShopItem shopItem)
            {
                m_GARRAREXCost.Initialise(shopItem, true);
                m_Purchase.SetActive(true);

                // At most one badge joins the cost, in this priority: subscription discount,
                // subscription, sale with a positive percent, then New. A 20% sale shows the
                // localised sale word upper-cased followed by 20%.
                if (shopItem.HaveSubscriptionDiscount())
                {
                    m_subscriptionLabel.text = Services.User.GetSubscriptionDiscountDisplay();
                    m_subscriptionRoot.SetActive(true);
                }
                else if (shopItem.Subscription)
                {
                    m_subscriptionLabel.text = LocalisationKeys.Subscription.Localise();
                    m_subscriptionRoot.SetActive(true);
                }
                else if (shopItem.OnSale && shopItem.SalePercent > 0)
                {
                    m_Sale.SetActive(true);
                    m_TxtSale.text = ZString.Format("{0} {1}%", LocalisationKeys.Sale.Localise().ToUpper(), shopItem.SalePercent);
                }
                else if (shopItem.New)
                {
                    m_New.SetActive(true);
                }
            }
        }

        public void SetCanvasAlpha(float value)
        {
            m_Canvas.alpha = value;
        }

        public void SetAvacraftActive(bool state)
        {
            m_Avacraft.SetActive(state);
        }

        /// <summary>
        /// Shows any currency and amount in the purchase panel. UpdateOwnedStatus hides that panel,
        /// so this must run after it to stay visible.
        /// </summary>
        public void ShowOwnedItemCost(string currency, int cost)
        {
            m_GARRAREXCost.InitialiseDefinition(currency, cost, false, false);
            m_Purchase.SetActive(true);
        }
    }
}
