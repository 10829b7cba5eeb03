/*
 * Holds the view data for one earn-coins entry. It localises the config texts once at construction
 * and prepares WebP images for the entry and reward artwork without downloading them. A download
 * starts only when a Load method is called, and later calls are answered directly from the
 * existing texture. Interactable raises OnInteractabilityChanged only when its value actually
 * changes, so views bound to it redraw only on real transitions. The owner must call
 * DisposeTextures to free the downloaded textures.
 */
using GARRAREX.ConfigurationClasses;
using GARRAREX.Data;
using GARRAREX.Data.Resources;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.UI
{
    public class EarnCoinsCellData
    {
        #region Private Vars

        private WebPImage m_WebEntryImage   = null;
        private WebPImage m_WebRewardImage  = null;
        /// <summary>
        /// Starts true, so an entry is interactable until told otherwise.
        /// </summary>
        private bool m_Interactable = true;

        #endregion Private Vars

        #region Public Defs

        public EarnCoinsConfig.EntryConfig Config { get; private set; }

        public Brivator.EarnCoinsManager.EarnCoinsType Type { get { return Config.EnumType; } }
        public bool IsNew { get { return Config.New; } }
        
        public string DeepLinkURL { get { return Config.Urls.Deeplink; } }
        
        public Texture2D EntryImageTexture { get { return m_WebEntryImage?.Texture; } }
        /// <summary>
        /// True whenever the config gave a URL, even before the image is loaded or after its
        /// texture is disposed.
        /// </summary>
        public bool HasEntryImage { get { return m_WebEntryImage != null; } }

        public Texture2D RewardImageTexture { get { return m_WebRewardImage?.Texture; } }
        public bool HasRewardImage { get { return m_WebRewardImage != null; } }

        public string TitleText { get; }
        public string DescriptionText { get; }
        /// <summary>
        /// This text is settable, unlike the other texts, so it can be replaced after construction.
        /// </summary>
        public string BottomDescriptionText { get; set; }
        public string RewardAmount { get; }

        public Action OnInteractabilityChanged;
        public bool Interactable
        {
            get { return m_Interactable; }
            set
            {
                // Setting the same value again does not raise the event.
                if (m_Interactable != value)
                {
                    m_Interactable = value;
                    OnInteractabilityChanged.AttemptInvoke();
                }
            }
        }

        #endregion Public Defs

        public EarnCoinsCellData(EarnCoinsConfig.EntryConfig entry)
        {
            // With a null entry, Config and all texts remain unset.
            if (entry != null)
            {
                Config = entry;
                TitleText = Brivator.Localisation.GetText(Config.Title);
                DescriptionText = Brivator.Localisation.GetText(Config.Description);
                BottomDescriptionText = !string.IsNullOrEmpty(Config.DescriptionBottom) ? Brivator.Localisation.GetText(Config.DescriptionBottom) : string.Empty;
                // For example, a Cost of 50 shows "50", a Cost of 0 shows "???", and any negative
                // Cost shows nothing.
                if (Config.Cost >= 0)
                {
                    RewardAmount = Config.Cost > 0 ? Config.Cost.ToString() : "???";
                }
                else
                {
                    RewardAmount = string.Empty;
                }

                bool reducedColourRange;
                // These configuration flags apply to both images. A reduced colour range and a
                // half scale are hints set on the image options before any download.
                Services.Configuration.GetValue("earncoins.reduced_color_range", out reducedColourRange);
                bool reducedScale;
                Services.Configuration.GetValue("earncoins.reduced_scale", out reducedScale);

                WebPImage SetupImage(string url, bool useReducedColourRange, bool useReducedScale)
                {
                    if (string.IsNullOrEmpty(url))
                    {
                        return null;
                    }

                    // Config URLs are relative and are expanded through Globals.ContentDataURL
                    // before the download object is built.
                    WebPImage webPImage = new WebPImage(Globals.ContentDataURL(url));
                    if (useReducedColourRange)
                    {
                        webPImage.Options.SetColorRangeHint(ImageOptions.ColorRange.REDUCED);
                    }
                    if (useReducedScale)
                    {
                        webPImage.Options.SetScaleHint(ImageOptions.Scale.HALF);
                    }
                    return webPImage;
                }

                m_WebEntryImage = SetupImage(Config.Urls.EntryImage, reducedColourRange, reducedScale); 
                m_WebRewardImage = SetupImage(Config.Urls.RewardImage, reducedColourRange, reducedScale);
            }
        }

        public void LoadEntryImage(Action<Texture2D, bool> lLoadCallback)
        {
            LoadImage(m_WebEntryImage, lLoadCallback);
        }

        public void LoadRewardImage(Action<Texture2D, bool> lLoadCallback)
        {
            LoadImage(m_WebRewardImage, lLoadCallback);
        }

        public void DisposeTextures()
        {
            // Only images that have a texture are disposed. The WebPImage objects themselves are
            // kept, so the Has… properties stay true.
            if (m_WebEntryImage != null && m_WebEntryImage.Texture != null)
            {
                m_WebEntryImage.DisposeTexture();
            }

            if (m_WebRewardImage != null && m_WebRewardImage.Texture != null)
            {
                m_WebRewardImage.DisposeTexture();
            }
        }

        #region Helpers

        private static void LoadImage(WebPImage image, Action<Texture2D, bool> callback)
        {
            // With no image configured, the callback is never called, so callers must not wait on
            // it.
            if (image == null) { return; }
            if (image.Texture == null)
            {
                image.LoadImage((bool success, WebPImage lWebPImage) =>
                {
                    callback.AttemptInvoke(lWebPImage?.Texture, success);
                });
            }
            else
            {
                // An already loaded texture is returned synchronously with success set to true,
                // and no second download is started.
                callback.Invoke(image.Texture, true);
            }
        }

        #endregion Helpers
    }
}
