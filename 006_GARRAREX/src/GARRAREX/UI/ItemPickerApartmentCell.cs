/*
 * A scroller cell that shows one ShopItem in an item picker: thumbnail, price or sale/new badge,
 * video badge, lock, overlay and selection marker. Initialise binds the item and releases the
 * image holds of any previous, different item. It starts loading the main image under this
 * gameObject and refreshes the price area. The same holds are released in OnDestroy.
 * UpdateOwnedStatus chooses between the price panel, the video badge or neither from the
 * PriceDisplay mode, ownership and the video override.
 */
using System;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI
{
    public class ItemPickerApartmentCell : EnhancedScrollerCellView
    {
        //Colours
        [SerializeField]
        private Image m_ImgBg = null;

        //Items
        [SerializeField]
        private GameObject m_ImgSelected = null;

        [SerializeField]
        private RawImage m_ImgIcon = null;

        //Cost
        [SerializeField]
        private GameObject m_Purchase = null;

        [SerializeField]
        private Sprite m_Gem = null;

        [SerializeField]
        private Sprite m_Coin = null;

        [SerializeField]
        private Image m_ImgCost = null;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtCost = null;

        [SerializeField]
        private GameObject m_Sale = null;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtSale = null;
        
        [SerializeField]
        private GameObject m_New = null;

        //Lock
        [SerializeField]
        private ItemPickerCellLock m_Lock = null;

        [SerializeField]
        private Image m_ImgOverlay = null;

        //Video
        [SerializeField]
        private GameObject m_ImgVideo = null;

        //Transform
        [SerializeField]
        private RectTransform m_Rect = null;
        public RectTransform Rect {  get { return m_Rect; } }

        [SerializeField]
        private CanvasGroup m_Canvas = null;

        private ShopItem m_Data = null;
        public ShopItem Data {  get { return m_Data; } }

        /// <summary>
        /// When set, the video badge replaces the price panel. Only UpdateOwnedStatus reads it, so
        /// set it before Initialise or call UpdateOwnedStatus again.
        /// </summary>
        private bool m_HasVideoOverride = false;

        private ItemPickerData.PriceDisplay m_PriceDisplay = ItemPickerData.PriceDisplay.Default;

        // Event Handlers
        private Action<ItemPickerApartmentCell> m_OnPressed = null;

        /// <summary>
        /// Frees the thumbnail lock and images held under this gameObject so they are not kept for
        /// a destroyed cell.
        /// </summary>
        private void OnDestroy()
        {
            if (m_Data != null)
            {
                m_Data.ReleaseThumbnailLock(gameObject);
                m_Data.AdditionalImageParams.UnloadImages(gameObject);
            }
        }

        /// <summary>
        /// Holds are released only when the item differs by Equals, so rebinding the same item
        /// keeps its loaded images.
        /// </summary>
        public void Initialise(ShopItem item, State type, ItemPickerData.PriceDisplay priceDisplay, Action<ItemPickerApartmentCell> callback)
        {
            if ( m_Data != null && m_Data.Equals(item) == false )
            {
                m_Data.ReleaseThumbnailLock(gameObject);
                m_Data.AdditionalImageParams.UnloadImages(gameObject);
            }

            m_PriceDisplay = priceDisplay;
            m_Data = item;
            m_OnPressed = callback;
            cellIdentifier = item.ID;

            // The icon stays hidden until the main image loads, so a recycled cell does not show
            // the previous item's texture. The selection marker is also cleared, leaving callers
            // to re-apply it.
            m_ImgIcon.gameObject.SetActive(false);

            if ( m_Data != null )
            {
                m_Data.AdditionalImageParams.LoadMainImage(OnMainImageLoaded, gameObject);
                UpdateOwnedStatus();
            }

            ToggleEquipped(false);
        }

        public void SetVideoOverride( bool state )
        {
            m_HasVideoOverride = state;
        }

        public void SetBackgroundColour(Color colour)
        {
            if (m_ImgBg.color != colour)
            {
                m_ImgBg.color = colour;
            }
        }

        public void SetLock(bool isLocked, States.ItemPicker.ItemPickerState type)
        {
            m_Lock.Initialise(isLocked, m_Data, type);
        }

        public void SetOverlay(Sprite sprite)
        {
            if ( sprite != null )
            {
                m_ImgOverlay.sprite = sprite;
                m_ImgOverlay.gameObject.SetActive(true);
            }
            else
            {
                m_ImgOverlay.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// A failed load leaves the icon hidden.
        /// </summary>
        private void OnMainImageLoaded(bool success, WebPImage image)
        {
            if ( success )
            {
                m_ImgIcon.gameObject.SetActive(true);
                m_ImgIcon.texture = image.Texture;                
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

        /// <summary>
        /// The price is shown when the mode is Always or the item is unowned, but never when the
        /// mode is Never. For example, Default with an owned item shows nothing, Default unowned
        /// shows the price, and Always owned shows the price.
        /// </summary>
        public void UpdateOwnedStatus()
        {
            if ((m_PriceDisplay == ItemPickerData.PriceDisplay.Always ||
                 Services.User.IsItemOwned(m_Data, true) == false) && 
                m_PriceDisplay != ItemPickerData.PriceDisplay.Never)
            {
                if (m_HasVideoOverride == false)
                {
                    m_ImgVideo.SetActive(false);
                    m_Purchase.SetActive(true);

                    // sale
                    if (m_Data.OnSale && m_Data.SalePercent > 0)
                    {
                        m_Sale.SetActive(true);
                        m_New.SetActive(false);
                        m_TxtSale.text = $"{Localisation.GetText("Sale").ToUpper()} {m_Data.SalePercent}%";
                    }
                    else if (m_Data.New)
                    {
                        m_New.SetActive(true);
                        m_Sale.SetActive(false);
                    }
                    else
                    {
                        m_Sale.SetActive(false);
                        m_New.SetActive(false);
                    }

                    //set cost
                    m_ImgCost.overrideSprite = m_Data.CostType == ShopItem.Types.eCostType.Coins ? m_Coin : m_Gem;
                    // Any cost type other than Coins gets the gem sprite, and the shown amount is
                    // SaleCost.
                    m_TxtCost.text = Localisation.ConvertNumber(m_Data.SaleCost);
                }
                else
                {
                    m_Purchase.SetActive(false);
                    m_ImgVideo.SetActive(true);
                }
            }
            else
            {
                m_Purchase.SetActive(false);
                m_ImgVideo.SetActive(false);
            }
        }

        public void SetCanvasAlpha(float value)
        {
            m_Canvas.alpha = value;
        }
    }
}
