/*
 * Shows a consent document in a virtualised scroller and relays the panel's buttons to public
 * callbacks. SetTextFromUrl starts one download. OnTextLoaded decodes the bytes as UTF-8 or
 * substitutes a localised error text, splits the text into chunks with SplitIntoChunks(1000) and
 * reloads the scroller. As the scroller's delegate, this panel then supplies the cell count, each
 * cell's height and a filled cell. Accept and Reject become interactable only after a successful
 * load.
 */
using UnityEngine;
using UnityEngine.UI;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.Downloading;
using System.Collections.Generic;
using System.Text;
using GARRAREX.Async;

namespace GARRAREX.UI.Panels
{
    public class Panel_Consent : Panel, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate
    {
        private const string CornerPath = "Login/PolaroidCorners";

        [SerializeField] private EnhancedUI.EnhancedScroller.EnhancedScroller m_Scroller = null;
        [SerializeField] private TextCell m_Cell = null;
        [SerializeField] private RawImage[] m_CornerImages = null;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TitleText = null;

        [SerializeField] private GARRAREXButton m_BackButton = null;
        [SerializeField] private GARRAREXButton m_AcceptButton = null;
        [SerializeField] private GARRAREXButton m_RejectButton = null;

        [SerializeField] private ToggleSwitchSection m_AppsFlyerMarketingOptIn = null;

        [SerializeField] private GARRAREXButton m_TermsButton = null;
        [SerializeField] private GARRAREXButton m_PrivacyPolicyButton = null;

        /// <summary>
        /// Set by whoever opens the panel; each is fired by the matching button handler further
        /// down.
        /// </summary>
        public System.Action OnBackPressed;
        public System.Action OnAcceptPressed;
        public System.Action OnRejectPressed;
        public System.Action OnTermsOfServicePressed;
        public System.Action OnPrivacyPolicyPressed;

        /// <summary>
        /// Write-only switches: these setters just show or hide their button.
        /// </summary>
        public bool PrivacyButtonEnabled
        {
            set
            {
                m_PrivacyPolicyButton.gameObject.SetActive(value);
            }
        }

        public bool TermsButtonEnabled
        {
            set
            {
                m_TermsButton.gameObject.SetActive(value);
            }
        }

        public string ToggleSwitchSectionLabelText
        {
            set
            {
                m_AppsFlyerMarketingOptIn.ToggleText = value;
            }
        }

        /// <summary>
        /// Reads and writes the opt-in section's toggle state directly.
        /// </summary>
        public bool ToggleSwitchSectionEnabled { get => m_AppsFlyerMarketingOptIn.ToggleEnabled; set => m_AppsFlyerMarketingOptIn.ToggleEnabled = value; }

        private List<string> m_TextChunks = null;
        public override bool IsUnique => false;

        private Future<Download> m_TextDownload = null;

        public void HideToggleSwitchSection()
        {
            m_AppsFlyerMarketingOptIn.gameObject.SetActive(false);
        }

        public void ShowToggleSwitchSection()
        {
            m_AppsFlyerMarketingOptIn.gameObject.SetActive(true);
        }

        /// <summary>
        /// Loads the shared corner texture from Resources once and assigns it to every corner
        /// image. It also starts m_TextChunks empty, so the scroller reports zero cells until text
        /// arrives.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Texture2D tex = Resources.Load(CornerPath) as Texture2D;
            for (int i = 0; i < m_CornerImages.Length; i++)
                m_CornerImages[i].texture = tex;

            m_TextChunks = new List<string>();
        }

        public void SetTextFromUrl(string url)
        {
            // A missing URL shows the error text at once and leaves Accept and Reject
            // non-interactable.
            if (string.IsNullOrEmpty(url))
            {
                string errorText = Brivator.Localisation.GetTextWithReplacements("ErrorInitialising", new KeyValuePair<string, string>("<ERROR>", 3.ToString()));
                m_TextChunks = errorText.SplitIntoChunks(1000);
                m_Scroller.Delegate = this;
                m_Scroller.ReloadData();
                m_AcceptButton.m_DisableCanvasGroup.interactable = false;
                m_RejectButton.m_DisableCanvasGroup.interactable = false;
                return;
            }

            // ??= starts a download only when none is pending. Calls made while a download is
            // still loading are ignored, and a call made after OnTextLoaded has cleared the field
            // starts a new download.
            m_TextDownload ??= Services.DownloadManager.LoadAsync(url, new OnDownloadLoaded(OnTextLoaded));
        }

        private void OnTextLoaded(Future<Download> download)
        {
            string text;
            // Success needs both a successful future and a download in the Loaded state; anything
            // else shows the error text.
            if (download.IsSuccess && download.Get().DownloadState == Download.State.Loaded)
            {
                text = Encoding.UTF8.GetString(download.Get().Data);
                m_AcceptButton.m_DisableCanvasGroup.interactable = true;
                m_RejectButton.m_DisableCanvasGroup.interactable = true;
            }
            else
            {
                text = Brivator.Localisation.GetTextWithReplacements("ErrorInitialising", new KeyValuePair<string, string>("<ERROR>", 3.ToString()));
                m_AcceptButton.m_DisableCanvasGroup.interactable = false;
                m_RejectButton.m_DisableCanvasGroup.interactable = false;
            }
            // Each chunk becomes one scroller cell, so a long document is measured and laid out
            // piece by piece.
            m_TextChunks = text.SplitIntoChunks(1000);
            // The delegate is set before ReloadData, so the reload queries this panel for its
            // cells.
            m_Scroller.Delegate = this;
            m_Scroller.ReloadData();

            // Invalidate the future so that we don't try to manipulate a dead one.
            m_TextDownload = null;
        }

        public void SetBackButtonEnabled(bool enabled)
        {
            m_BackButton.gameObject.SetActive(enabled);
        }

        /// <summary>
        /// Assigns the given string to the title as it is; no localisation lookup happens here.
        /// </summary>
        public void SetTitleText(string key)
        {
            m_TitleText.text = key;
        }

        public void OnBackButtonPressed() => OnBackPressed.AttemptInvoke();

        public void OnAcceptButtonPressed() => OnAcceptPressed.AttemptInvoke();

        public void OnRejectButtonPressed() => OnRejectPressed.AttemptInvoke();

        public void OnTermsOfServiceButtonPressed() => OnTermsOfServicePressed.AttemptInvoke();

        public void OnPrivacyPolicyButtonPressed() => OnPrivacyPolicyPressed.AttemptInvoke();

        public int GetNumberOfCells(EnhancedUI.EnhancedScroller.EnhancedScroller scroller)
        {
            return m_TextChunks.Count;
        }

        /// <summary>
        /// Measures the chunk with the template cell's text component at its current rect size and
        /// adds 5 units of padding; a chunk measuring 240 gives 245. Without a text component the
        /// cell gets a height of 0.
        /// </summary>
        public float GetCellViewSize(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex)
        {
            float preferredHeight = 0.0f;

            GARRAREX.UI.Components.GARRAREXTextMeshProUGUI text = m_Cell.Text;
            if (text != null)
            {
                preferredHeight = text.GetPreferredHeight(text.rectTransform.rect.size, m_TextChunks[dataIndex], true);
                preferredHeight += 5.0f;
            }

            return preferredHeight;
        }

        public EnhancedUI.EnhancedScroller.EnhancedScrollerCellView GetCellView(EnhancedUI.EnhancedScroller.EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller hands back a recycled or new view of m_Cell's type, which is filled
            // with this chunk's text.
            TextCell cellView = scroller.GetCellView(m_Cell) as TextCell;
            cellView.Setup(m_TextChunks[dataIndex]);
            return cellView;
        }
    }
}
