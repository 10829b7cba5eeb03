/*
 * Shows one feed entry full screen, with its title, message, an asynchronously loaded picture, a
 * category icon, a button label and optional in-app purchase details. Setup binds the entry and
 * the two button callbacks. If the entry has changed, it first gives up its hold on the previous
 * entry's picture, then registers an image lock on the new one. The picture is applied at once if
 * it is already loaded, and otherwise through the OnImageLoaded callback. ShowIAPInfo runs last
 * because showing a price hides the category icon that Setup has just configured.
 */
using DG.Tweening;
using Brivator;
using GARRAREX.IAP;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_MarketFeedItem : Panel
    {
        public FeedItem FeedItem { get; private set; }
        public override ePanelLocation PanelLocation => ePanelLocation.All;
        public override bool IsFullScreen => true;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtDescription;
        [SerializeField]
        private GARRAREXImage m_ImgBackground;
        [SerializeField]
        private GARRAREXImage m_ImgMain;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtButtonLabel;
        [SerializeField]
        private RectTransform m_RTMainImage;
        [SerializeField]
        private GARRAREXImage m_CategoryIcon;

        [Header("IAP Information")]
        [SerializeField]
        private IAP_UICurrencyList m_CurrencyList;
        [SerializeField]
        private GameObject m_GOItemCount;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtItemCount;
        [SerializeField]
        private GameObject m_GOPrice;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtPrice;

        [Space()]
        [SerializeField]
        private SpriteInfoList m_IconList;

        private Action OnViewPressedEvent;
        private Action OnBackPressedEvent;

        public void Setup(FeedItem item, Action viewAction, Action backAction)
        {
            // DisposeImage reads FeedItem, so it has to run before the assignment below while
            // FeedItem still holds the old entry. Rebinding the same entry keeps its image.
            if (FeedItem != item)
            {
                DisposeImage();
            }

            FeedItem = item;
            OnViewPressedEvent = viewAction;
            OnBackPressedEvent = backAction;

            m_TxtTitle.text = item.Title;
            m_TxtDescription.text = item.Message;
            // Starts the main image at 0.6 scale so OnImageLoaded can tween it up to full size
            // once the texture is there.
            m_RTMainImage.localScale = new Vector3(0.6f, 0.6f, 0.6f);

            FeedItem.RegisterImageLock(this);

            // handle image
            if (item.ImageTexture == null)
            {
                // While loading, the background sprite is cleared and the main image is made
                // transparent, so no leftover picture from an earlier binding shows.
                m_ImgBackground.sprite = null;
                m_ImgMain.color = Color.clear;
                item.LoadImage(OnImageLoaded);
            }
            else
            {
                OnImageLoaded(item);
            }

            // trigger string
            string triggerText = string.Empty;
            // The label is "Visit" only for an owned shop item whose category string is exactly
            // "Apartment". Anything else, including an entry with no shop item, falls back to
            // "GoNow".
            ShopItem shopItem = item.Item;
            if (shopItem != null && Services.User.IsItemOwned(shopItem))
            {
                if (shopItem.CategoryAsString == "Apartment")
                {
                    triggerText = Localisation.GetText("Visit");
                }
            }

            if (string.IsNullOrEmpty(triggerText))
            {
                triggerText = Localisation.GetText("GoNow");
            }

            // The icon is looked up by the entry's category. It is hidden when the list has no
            // entry or the entry has no UI sprite.
            var spriteInfo = m_IconList.GetSpriteInfo(item.Category);
            if (spriteInfo != null && spriteInfo.SpriteUnityUI != null)
            {
                m_CategoryIcon.sprite = spriteInfo.SpriteUnityUI;
                m_CategoryIcon.gameObject.SetActive(true);
            }
            else
            {
                m_CategoryIcon.gameObject.SetActive(false);
            }

            m_TxtButtonLabel.text = triggerText;

            // handle IAP
            ShowIAPInfo();
        }

        /// <summary>
        /// Hides all three purchase widgets when no entry is bound, the coinpack ID is empty, or
        /// the store front has no offer for that ID. Otherwise each widget follows its own
        /// FeedManager display flag.
        /// </summary>
        private void ShowIAPInfo()
        {
            if (FeedItem == null || string.IsNullOrEmpty(FeedItem.CoinpackID))
            {
                HideIAPInfo();
                return;
            }

            IAPOffer offer = Services.StoreFront.FindViaUniqueID(FeedItem.CoinpackID);
            if (offer == null)
            {
                HideIAPInfo();
                return;
            }

            // currency display
            if (Services.FeedManager.IAPDisplayCurrency)
            {
                m_CurrencyList.gameObject.SetActive(true);
                m_CurrencyList.Setup(offer);
            }
            else
            {
                m_CurrencyList.gameObject.SetActive(false);
            }

            // item count display
            bool showItemCount = Services.FeedManager.IAPDisplayItemCount && offer.Goody != null && offer.Goody.HasItems;
            m_GOItemCount.SetActive(showItemCount);
            if (showItemCount)
            {
                m_TxtItemCount.text = string.Format("x{0}", offer.Goody.Items.Count);
            }

            // price display
            if (Services.FeedManager.IAPDisplayPrice)
            {
                m_GOPrice.SetActive(true);
                // When a price is shown, the category icon is hidden so the two don't appear
                // together.
                m_CategoryIcon.gameObject.SetActive(false);
                // Free offers show the localised "Free" text. Other offers show the store
                // product's localised price string.
                m_TxtPrice.text = offer.FreeItem ? Localisation.GetText("Free") : offer.ItemProduct.metadata.localizedPriceString;
            }
            else
            {
                m_GOPrice.SetActive(false);
            }
        }

        private void HideIAPInfo()
        {
            m_CurrencyList.gameObject.SetActive(false);
            m_GOPrice.SetActive(false);
            m_GOItemCount.SetActive(false);
        }

        /// <summary>
        /// Slides the panel up by one screen height over 0.3 seconds at linear speed, then reports
        /// that it has finished.
        /// </summary>
        protected override void OnTweenHide(Action finishedCallback)
        {
            CachedTrans.DOLocalMoveY(Services.UIManager.ScreenSize.y, 0.3f, true).SetEase(Ease.Linear).OnComplete(() =>
            {
                finishedCallback.AttemptInvoke();
            });
        }

        /// <summary>
        /// Releases the bound entry's image lock and image when the panel is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            DisposeImage();
        }

        /// <summary>
        /// Uses the entry passed in by the loader, not FeedItem. A null texture leaves the panel in
        /// its transparent loading state. On success the tint returns to white, the same texture
        /// fills both images, and the scale tweens from 0.6 to 1 over 0.2 seconds.
        /// </summary>
        private void OnImageLoaded(FeedItem item)
        {
            if (item.ImageTexture == null)
            {
                return;
            }

            m_ImgMain.color = Color.white;

            m_ImgMain.SetTexture(item.ImageTexture);
            m_ImgBackground.SetTexture(item.ImageTexture);
            m_RTMainImage.DOScale(1f, 0.2f);
        }

        private void DisposeImage()
        {
            // Releases this panel's lock before asking the entry to dispose of its image. It does
            // nothing when no entry is bound.
            if (FeedItem != null)
            {
                FeedItem.ReleaseImageLock(this);
                FeedItem.DisposeImage();
            }
        }

        /// <summary>
        /// Both button handlers forward to the actions given to the latest Setup call.
        /// </summary>
        public void OnBtnViewPressed()
        {
            OnViewPressedEvent.AttemptInvoke();
        }

        public void OnBackPressed()
        {
            OnBackPressedEvent.AttemptInvoke();
        }
    }
}
