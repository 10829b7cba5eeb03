/*
 * Configures one table cell from a settings object: it applies the pivot, sizes and fills the
 * text, loads an image, and sets up the button. Initialise is the entry point. When the settings
 * are null or have no valid items, it falls back to Reset, which frees both image kinds, hides the
 * cell and clears the stored settings. Images come from one of two sources. If a user id can be
 * read from the image path, the profile image manager supplies the texture through
 * OnProfileImageLoadedEvent. Otherwise a WebP download reports back through OnImageLoadedEvent. A
 * non-empty m_userId marks which source currently owns the image.
 */
using Cysharp.Text;
using GARRAREX.Data.Resources;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.UI.Panels.ContentsTableSettings;

namespace GARRAREX.UI
{
    /// <summary>
    /// A single cell within the contents table.
    /// <seealso cref="Panel_ContentsTable"/>
    /// </summary>
    public class ContentsTableCell : MonoBehaviour
    {
        #region External Inspector Variables

        [Header("Text")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_text = null;
        [SerializeField] private LayoutElement m_textLayoutElement = null;

        [Header("Image")]
        [SerializeField] private RawImage m_image = null;
        [SerializeField] private LayoutElement m_imageLayoutElement = null;
        [SerializeField] private Texture m_defaultProfilePicture = null;
        
        [Header("Button")]
        [SerializeField] private GARRAREXButton m_button = null;
        [SerializeField] private Image m_buttonImage = null;

        #endregion External Inspector Variables

        #region Fields/Properties

        /// <summary>
        /// Colour passed to UIUtils.GetColourFromHTML alongside the settings' background colour in
        /// SetupButton.
        /// </summary>
        [SerializeField] private Color m_defaultButtonImageColour = Color.white;
        /// <summary>
        /// The pending or loaded WebP download; it is non-null only for non-profile images and is
        /// disposed by DestroyTexture.
        /// </summary>
        private WebPImage m_webPImage = null;
        /// <summary>
        /// Scratch copy of a sizeDelta, reused by SetHeight so only the y component is replaced.
        /// </summary>
        private Vector2 m_sizeHelper = Vector2.zero;
        /// <summary>
        /// Filled by UIUtils.GetUserIdFromImagePath and kept non-empty only while this cell holds a
        /// profile image registration. DestroyProfileImageTexture and OnImageLoadedEvent both
        /// branch on it.
        /// </summary>
        private string m_userId = string.Empty;

        private ContentsTableSettings.Cell m_settings;
        #endregion Fields/Properties

        #region Public Methods

        /// <summary>
        /// The path is captured before m_settings is overwritten so the image is reloaded only when
        /// it changes. Because Reset nulls m_settings, the first Initialise after a Reset always
        /// reloads.
        /// </summary>
        public void Initialise(ContentsTableSettings.Cell cellSettings)
        {
            //Grab old image path
            string oldImagePath = m_settings != null && m_settings.ImageSettings != null ? m_settings.ImageSettings.ImagePath : null;
            m_settings = cellSettings;

            // Both null settings and settings without valid items are handled the same way: the
            // cell is reset and hidden.
            if(cellSettings == null || !cellSettings.HasValidItems())
            {
                Reset();
                return;
            }
            SetCellVisibility(true);

            //Apply cell pivot
            RectTransform trans = transform as RectTransform;
            if(trans != null && cellSettings.PivotSettings != null)
            {
                trans.pivot = cellSettings.PivotSettings.Pivot;
            }

            if(m_text != null && cellSettings.TextSettings != null)
            {
                m_text.gameObject.SetActive(true);
                
                //Setup text element
                SetHeight(cellSettings.TextSettings.Height, m_text.rectTransform);
                SetPreferredWidth(cellSettings.TextSettings.Width, m_textLayoutElement);
                m_text.text = cellSettings.TextSettings.Text;
                m_text.alignment = GARRAREXTextMeshProUGUI.ConvertUnityTextAnchor((TextAnchor)cellSettings.TextSettings.TextAnchor);
            }
            else if(m_text != null)
            {
                m_text.gameObject.SetActive(false);
            }

            if(m_image != null)
            {
                bool hasValidImagePath = cellSettings.ImageSettings != null && !string.IsNullOrEmpty(cellSettings.ImageSettings.ImagePath);
                // With no image path the image object is hidden, and its previous texture and
                // registration are left as they are.
                m_image.gameObject.SetActive(hasValidImagePath);
                if(hasValidImagePath)
                {
                    // With an unchanged path the current texture is kept and only the sizes are
                    // reapplied.
                    bool hasSameImagePath = oldImagePath == cellSettings.ImageSettings.ImagePath;

                    //Setup image element
                    SetHeight(cellSettings.ImageSettings.Height, m_image.rectTransform);
                    SetPreferredWidth(cellSettings.ImageSettings.Width, m_imageLayoutElement);
                    if (hasSameImagePath == false)
                    {
                        // Hide image while loading
                        m_image.color = Color.clear;
                        // Both sources are released before the new load, so a stale profile
                        // registration or WebP texture cannot outlive the path switch.
                        DestroyProfileImageTexture();
                        DestroyTexture();
                        if (UIUtils.GetUserIdFromImagePath(out m_userId, cellSettings.ImageSettings.ImagePath) == true)
                        {
                            // The cell, the id and the callback passed here are the same triple
                            // that DestroyProfileImageTexture gives to Unload. When Load returns
                            // true, the manager's default picture is shown until the callback
                            // supplies the real texture.
                            if (Services.ProfileImgManager.Load(this, m_userId, OnProfileImageLoadedEvent, ProfileImgData.eSize.x64))
                            {
                                m_image.texture = Services.ProfileImgManager.GetDefaultPicture();
                                m_image.color = Color.white;
                            }
                        }
                        else
                        {
                            m_image.gameObject.SetActive(false); // Disable the image gameobject while we update it with the downloaded image
                            // OnImageLoadedEvent reactivates the image object once a texture
                            // arrives.
                            UIUtils.LoadContentImageFromURL(out m_webPImage, cellSettings.ImageSettings.ImagePath, OnImageLoadedEvent, ImageOptions.ColorRange.REDUCED, ImageOptions.Scale.FULL);
                        }
                    }
                }
            }

            // Runs for every valid settings object, after m_settings has been replaced, so the
            // button always reflects the current cell.
            SetupButton();
        }

        /// <summary>
        /// Sets the visibility of the cell
        /// </summary>
        public void SetCellVisibility(bool visible)
        {
            gameObject.SetActive(visible);
        }

        /// <summary>
        /// Reset this cell and the associated values.
        /// </summary>
        public virtual void Reset()
        {
            // Both image sources are released before the cell is hidden, so a recycled cell starts
            // with no pending loads.
            DestroyTexture();
            DestroyProfileImageTexture();

            if (m_image != null)
            {
                // The colour is restored to white because Initialise sets it to clear while an
                // image is loading.
                m_image.color = Color.white;
                if (m_image.gameObject.activeSelf)
                {
                    m_image.gameObject.SetActive(false);
                }
            }

            if (m_text != null && m_text.gameObject.activeSelf)
            {
                m_text.gameObject.SetActive(false);
            }

            SetCellVisibility(false);
            // Clearing the settings makes the button handler a no-op and forces the next
            // Initialise to treat the image path as new.
            m_settings = null;
        }

        #endregion Public Methods

        #region Private Methods

        protected void Awake()
        {
            // Reports through Brivator.Generic.VerifyObjects if any inspector reference is not
            // assigned.
            Brivator.Generic.VerifyObjects(ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(ContentsTableCell)), m_text, m_textLayoutElement, m_image, m_imageLayoutElement, m_defaultProfilePicture, m_button, m_buttonImage);

            //Reset and assign delegate
            if(m_button != null)
            {
                // Clearing first leaves HandleOnButtonClickedEvent as the only listener on the
                // button.
                m_button.onClick.RemoveAllListeners();
                m_button.onClick.AddListener(HandleOnButtonClickedEvent);
            }
        }

        private void OnDestroy()
        {
            DestroyProfileImageTexture();
            DestroyTexture();
        }

        private void DestroyTexture()
        {
            // Dispose of the webp image
            if(m_webPImage != null)
            {
                m_webPImage.DisposeTexture();
                m_webPImage = null;
            }
        }

        private void DestroyProfileImageTexture()
        {
            // Runs only when a profile registration is held. Afterwards m_userId is empty, so WebP
            // results are accepted again.
            if (string.IsNullOrEmpty(m_userId) == false)
            {
                ProfileImgManager manager = Services.ProfileImgManager;
                manager.Unload(this, m_userId, OnProfileImageLoadedEvent);
                m_userId = string.Empty;
                if(m_image != null)
                {
                  m_image.texture = manager.GetDefaultPicture();
                }
            }
        }

        private void OnImageLoadedEvent(bool lRequestResult, WebPImage image)
        {
            // A WebP result is applied only while no profile image owns the cell, so a late
            // download cannot replace a profile picture. The success flag itself is not checked;
            // only the image reference is.
            if (image != null && string.IsNullOrEmpty(m_userId))
            {
                if(m_image != null)
                {
                    m_image.gameObject.SetActive(true); // Make sure the game object is active
                    m_image.color = Color.white;
                    image.Texture.wrapMode = TextureWrapMode.Clamp;
                    m_image.texture = image.Texture;
                }
            }
        }

        private void OnProfileImageLoadedEvent(string usedId, Texture2D texture)
        {
            // A null texture keeps whatever is currently shown, such as the default picture.
            if (texture == null)
            {
                return;
            }

            if (m_image != null)
            {
                m_image.gameObject.SetActive(true); // Make sure the game object is active
                m_image.color = Color.white;
                m_image.texture = texture;
            }
        }

        private void SetPreferredWidth(float preferredWidth, LayoutElement layoutElement)
        {
            // A width of zero or less leaves the layout element's preferred width untouched.
            if(preferredWidth > 0 && layoutElement != null)
            {
                layoutElement.preferredWidth = preferredWidth;
            }
        }

        private void SetHeight(float height, RectTransform rectTransform)
        {
            // For example, a sizeDelta of (200, 50) with height 80 becomes (200, 80). A height of
            // zero or less changes nothing.
            if(height > 0 && rectTransform != null)
            {
                m_sizeHelper = rectTransform.sizeDelta;
                m_sizeHelper.y = height;
                rectTransform.sizeDelta = m_sizeHelper;
            }
        }

        private void SetupButton()
        {
            if(m_settings != null)
            {
                // The button is interactable when there is a deep link path or a click callback.
                // The background image is shown when a background colour is given, or when the
                // button is interactable.
                bool interactable = !string.IsNullOrEmpty(m_settings.DeepLinkPath) || m_settings.OnButtonClickedCallback != null;
                if(m_button != null)
                {
                    m_button.enabled = interactable;
                }
                if(m_buttonImage != null)
                {
                    m_buttonImage.color = UIUtils.GetColourFromHTML(m_defaultButtonImageColour, m_settings.BackGroundColour);
                    m_buttonImage.enabled = m_settings.BackGroundColour != null || interactable;
                }
            }
        }

        private void HandleOnButtonClickedEvent()
        {
            if(m_settings != null)
            {
                // When both a deep link and a callback are present, both run: the deep link is
                // started first, then the callback.
                if(!string.IsNullOrEmpty(m_settings.DeepLinkPath))
                {
                    Services.DeepLinkingService.ProcessDeepLinkAsync(m_settings.DeepLinkPath, m_settings.ForceDeepLink, DeepLinking.Service.eOrigin.None);
                }
                if(m_settings.OnButtonClickedCallback != null)
                {
                    m_settings.OnButtonClickedCallback.Invoke();
                }
            }
        }

        #endregion Private Methods

        #region Accesors

        #endregion Accesors
    }
}
