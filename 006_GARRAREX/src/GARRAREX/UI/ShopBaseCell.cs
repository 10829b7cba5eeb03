/*
 * Displays one shop item in a scroller cell. Initialise binds the item and press callback, then
 * sets the tags and the price widget's mode. It does nothing when an item with the same ID is
 * already bound. Images are not loaded here: subclasses call LoadThumbnail or LoadMainImage. Each
 * load reports true for the item ID through OnLoadingStateChangedEventHandler, and its completion
 * handler reports false, shows or hides ImgItem and fades it in. CleanupImages runs before a
 * different item is bound and on destroy, so the previous item's images and loading state never
 * carry over.
 */
using System;
using System.Collections;
using Cysharp.Text;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;

namespace GARRAREX.UI
{
    public class ShopBaseCell : EnhancedScrollerCellView
    {
        [SerializeField] protected RectTransform m_Rect;
        [Header("Subscription")]
        [SerializeField] protected GameObject m_SubscriptionRoot;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_SubscriptionLabel;
        /// <summary>
        /// FormerlySerializedAs lets prefab and scene data serialized under m_ImgItem still load
        /// into this public field.
        /// </summary>
        [FormerlySerializedAs("m_ImgItem"), SerializeField] public GARRAREXImage ImgItem;
        [SerializeField] protected GARRAREXCost m_PELDENEXCost;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_TxtSale;

        [Header("Sale Banner")]
        [SerializeField] protected GameObject m_SaleBanner;

        [Header("Custom Banner")]
        [SerializeField] protected GameObject m_Banner;
        [SerializeField] protected GARRAREXImage m_BannerImg;
        [SerializeField] protected GARRAREXTextMeshProUGUI m_BannerText;

        [Header("Debug")]
        [SerializeField] private GARRAREXTextMeshProUGUI recommendedItemTag;

        [Space]
        public Action<string, bool> OnLoadingStateChangedEventHandler;
        
        /// <summary>
        /// Null until the first Initialise; Initialise compares its ID with the incoming item to
        /// skip rebinding.
        /// </summary>
        protected ShopItem m_Data;
        public RectTransform Rect => m_Rect;
        public ShopItem Data => m_Data;

        public int Index { get; set; }

        private Action<ShopBaseCell> m_OnPressed;

        /// <summary>
        /// The subscription root is optional, so it is null-checked; hiding it here keeps it hidden
        /// until UpdateDisplayTags shows it.
        /// </summary>
        private void Awake()
        {
            if (m_SubscriptionRoot != null) {
                m_SubscriptionRoot.SetActive(false);
            }
        }

        private void OnDestroy()
        {
            CleanupImages();
        }

        /// <summary>
        /// Stops this cell's coroutines, then unloads images loaded with this cell as owner
        /// (matching LoadMainImage's owner argument) and reports not loading. It then kills tweens
        /// and resets ImgItem to white, so an interrupted fade cannot leave the next item partly
        /// transparent.
        /// </summary>
        protected void CleanupImages()
        {
            StopAllCoroutines();

            if (m_Data != null)
            {
                m_Data.AdditionalImageParams.UnloadImages(this);

                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.ID, false);
            }

            ImgItem.DOKill();
            ImgItem.color = Color.white;
            ImgItem.Dispose();
        }

        public virtual void Initialise(ShopItem item, Action<ShopBaseCell> callback)
        {
            // Rebinding the same ID returns before anything is touched, including the stored
            // callback.
            if (m_Data != null && m_Data.ID == item.ID) {
                return;
            }

            CleanupImages();

            m_Data = item;
            m_OnPressed = callback;

            cellIdentifier = item.ID;
            
            if (m_Data != null) {
                UpdateDisplayTags();
                
                // Chooses the price widget mode: a local golem item shows its name, an item above
                // the player's level shows as locked, and anything else shows a price. The level
                // test is strict: with item Level 12 and player level 10 it locks, and with Level
                // 10 it shows the price.
                if (m_Data.GolemObject && m_Data.CategoryAsString == ShopUtils.CategoryIDGolemLocal) {
                    m_PELDENEXCost.InitialiseText(m_Data.Name);
                }
                else if (m_Data.Level > Services.XPManager.Level) {
                    m_PELDENEXCost.InitialiseLock(m_Data);
                }
                else {
                    m_PELDENEXCost.Initialise(m_Data);
                }
            }
        }

        /// <summary>
        /// Resets all tags, then shows only the first that applies: subscription discount,
        /// subscription, sale, then the custom banner. Returning early when there is no
        /// subscription root also leaves the debug recommended tag below untouched.
        /// </summary>
        private void UpdateDisplayTags()
        {
            ResetDisplayTags();
            m_PELDENEXCost.Text.color = Color.black;

            if (m_Data.HaveSubscriptionDiscount())
            {
                if (m_SubscriptionRoot == null)
                {
                    return;
                }

                m_SubscriptionLabel.text = Services.User.GetSubscriptionDiscountDisplay();
                m_SubscriptionRoot.SetActive(true);
            }
            else if (m_Data.Subscription)
            {
                if (m_SubscriptionRoot == null)
                {
                    return;
                }
                m_SubscriptionLabel.text = m_Data.VIPEarlyAccess ? LocalisationKeys.SubscriptionEarlyAccess.Localise() : LocalisationKeys.Subscription.Localise();

                m_SubscriptionRoot.SetActive(true);
            }
            else if(m_Data.OnSale && m_Data.SalePercent > 0)
            {
                m_SaleBanner.SetActive(true);

                // With SalePercent 25 this gives the upper-cased sale label, a space, then "25%".
                m_TxtSale.text = ZString.Format("{0} {1}%", Brivator.Localisation.GetText(ShopItem.LocaKeySale).ToUpper(), m_Data.SalePercent);
                // Only the sale branch changes the price colour from the default black.
                m_PELDENEXCost.Text.color = ShopItem.ColorSale;
            }
            else
            {
                SetDisplayBanner(m_Data.ShopCellBanner());
            }

            // Shown only to debug clients, and only for recommended items.
            if (m_Data.Recommended && Services.User.DebugClient)
            {
                recommendedItemTag.gameObject.SetActive(true);
                recommendedItemTag.text = ZString.Format("recommended: {0}", m_Data.RecommendedIndex);
            }
            else
            {
                recommendedItemTag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides every tag so a recycled cell does not keep the previous item's banners.
        /// </summary>
        private void ResetDisplayTags()
        {
            m_SaleBanner.SetActive(false);
            m_Banner.SetActive(false);

            if (m_SubscriptionRoot != null) {
                m_SubscriptionRoot.SetActive(false);
            }
        }

        private void SetDisplayBanner(ShopItemCellConfig.BannerEntry banner)
        {
            // A null or disabled banner leaves it hidden, as ResetDisplayTags left it.
            if (banner != null && banner.Enabled) {
                m_Banner.SetActive(true);
                m_BannerImg.color = banner.BannerColor;
                m_BannerText.text = banner.BannerText;
                m_BannerText.color = banner.BannerTextColor;
            }
        }

        protected void LoadThumbnail()
        {
            StartCoroutine(DelayedThumbnailLoad());
        }

        /// <summary>
        /// The image load is requested at once. The yield only makes this a coroutine, so
        /// StopAllCoroutines in CleanupImages can end it.
        /// </summary>
        private IEnumerator DelayedThumbnailLoad()
        {
            if (m_Data != null) {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.ID, true);
            }

            ImgItem.LoadImage(m_Data, OnThumbnailLoaded);

            yield return null;
        }

        /// <summary>
        /// Does nothing without data. The cell is passed as owner so CleanupImages can unload the
        /// same image.
        /// </summary>
        protected void LoadMainImage()
        {
            if (m_Data != null)
            {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.ID, true);
                ImgItem.SetLoadingState(true);

                m_Data.AdditionalImageParams.LoadMainImage(OnMainImageLoaded, this);
            }
        }

        private void OnThumbnailLoaded(bool success)
        {
            if (m_Data != null) {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.ID, false);
            }

            // SetActive is called only when visibility actually changes.
            if (ImgItem.gameObject.activeSelf != success) {
                ImgItem.gameObject.SetActive(success);
            }

            if (success)
            {
                // Completing any running tween first means From() fades up to the final alpha
                // rather than a mid-fade value.
                ImgItem.DOComplete();
                ImgItem.DOFade(0.0f, 0.5f).From();
            }
        }

        /// <summary>
        /// The loading indicator is cleared whether or not the load succeeded; the texture is
        /// applied only on success.
        /// </summary>
        private void OnMainImageLoaded(bool success, WebPImage image)
        {
            ImgItem.SetLoadingState(false);

            if (m_Data != null) {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.ID, false);
            }

            if (ImgItem.gameObject.activeSelf != success) {
                ImgItem.gameObject.SetActive(success);
            }

            if (success) {
                ImgItem.SetTexture(image.Texture);
                ImgItem.DOComplete();
                ImgItem.DOFade(0.0f, 0.5f).From();
            }
        }

        /// <summary>
        /// Forwards this cell to the callback given in Initialise.
        /// </summary>
        public void OnBtnPressed()
        {
            m_OnPressed.AttemptInvoke(this);
        }
    }
}
