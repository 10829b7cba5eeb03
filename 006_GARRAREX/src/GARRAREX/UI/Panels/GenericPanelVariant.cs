/*
 * One visual variant of a generic panel, shown or hidden as a whole by SetEnabled and matched to
 * settings through VariantType. It can show a currency icon loaded from a URL, a shop item
 * thumbnail and one button. Reset undoes this: it frees the downloaded icon texture, hides both
 * images and gives back the shop item's thumbnail lock.
 */
using DarkTonic.MasterAudio;
using GARRAREX.Utils;
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// A single variation of a Generic Panel
    /// </summary>
    public class GenericPanelVariant : MonoBehaviour
    {
        public enum eVariantType
        {
            DEFAULT,
            VARIANT_1,
            VARIANT_2,
            VARIANT_3
        }

        /// <summary>
        /// Set per prefab in the inspector; the field default is VARIANT_1, not DEFAULT.
        /// </summary>
        [SerializeField] private eVariantType m_variantType = eVariantType.VARIANT_1;
        [SerializeField] private RawImage m_currencyIcon = null;
        [SerializeField] private RawImage m_shopItemImage = null;
        [SerializeField] private ButtonDataUI m_button = null;

        // Web image
        private WebPImage m_iconWebPImage = null;
        private ShopItem m_shopItem = null;

        public eVariantType VariantType => m_variantType;

        public void SetEnabled(bool enabled)
        {
            gameObject.SetActive(enabled);
        }

        public void Reset()
        {
            DestroyTexture();

            if (m_currencyIcon != null)
            {
                m_currencyIcon.gameObject.SetActive(false);
            }

            if (m_shopItemImage != null)
            {
                m_shopItemImage.gameObject.SetActive(false);
            }

            // The lock is released, and the item forgotten, only when this variant holds it;
            // otherwise the reference is kept.
            if ((m_shopItem != null) && (m_shopItem.IsLockedBy(this)))
            {
                m_shopItem.ReleaseThumbnailLock(this);
                m_shopItem = null;
            }
        }

        /// <summary>
        /// Null settings hide the button; otherwise it is filled in and made clickable only when a
        /// callback is supplied.
        /// </summary>
        private void SetupButton(DialogButtonSettings buttonSettings)
        {
            if (m_button != null)
            {
                if (buttonSettings == null)
                {
                    m_button.gameObject.SetActive(false);
                }
                else
                {
                    m_button.Setup(buttonSettings.ButtonText, buttonSettings.ButtonIconUrl, buttonSettings.ButtonCallback);
                    m_button.SetButtonInteractible(buttonSettings.ButtonCallback != null);
                }
            }
        }

        private void LoadIconFromURL(string iconURL)
        {
            if (!string.IsNullOrEmpty(iconURL) && (m_currencyIcon != null))
            {
                // The previous texture is disposed before a new request overwrites the handle, so
                // only one downloaded icon is held at a time.
                DestroyTexture();

                UIUtils.LoadContentImageFromURL(out m_iconWebPImage, iconURL, OnButtonImageLoadedEvent);
            }
        }

        /// <summary>
        /// Free loaded resource
        /// </summary>
        private void DestroyTexture()
        {
            if (m_iconWebPImage != null)
            {
                m_iconWebPImage.DisposeTexture();
                m_iconWebPImage = null;
            }
        }

        private void OnButtonImageLoadedEvent(bool lRequestResult, WebPImage image)
        {
            // Only a non-null image and icon are needed; the request result flag is not checked.
            // Clamp wrapping stops edge pixels repeating across the icon's borders.
            if ((image != null) && (m_currencyIcon != null))
            {
                image.Texture.wrapMode = TextureWrapMode.Clamp;
                m_currencyIcon.texture = image.Texture;
                m_currencyIcon.gameObject.SetActive(true);
            }
        }

        private void HandleOnShopItemImageLoaded(ShopItem item)
        {
            if ((m_shopItemImage != null) && (item != null))
            {
                m_shopItemImage.texture = item.Thumbnail;
                m_shopItemImage.gameObject.SetActive(true);
            }
        }
    }
}
