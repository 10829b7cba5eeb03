/*
 * Shows a long consent text in a scrolling list, with accept, reject and back buttons whose clicks
 * are forwarded to public Actions. SetText splits the text into chunks of size 1000 and makes this
 * panel the scroller's delegate, then reloads. The scroller then calls GetNumberOfCells,
 * GetCellViewSize and GetCellView, which read the chunk list, so each chunk becomes one cell.
 * Awake puts a single texture loaded from Resources on every corner image and starts the chunk
 * list empty. If the text is empty, a localised error message is shown instead and accept and
 * reject are disabled.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Async;
using GARRAREX.Downloading;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Overhaul.Panel.Marketplace
{
    public class Panel_MarketplaceConsent : GARRAREX.UI.Panels.Panel, IEnhancedScrollerDelegate
    {
        #region Constants
        /// <summary>
        /// Resources path of the texture that Awake puts on every entry of m_CornerImages.
        /// </summary>
        private const string CornerPath = "Login/PolaroidCorners";
        #endregion

        #region Fields
#pragma warning disable
        [SerializeField] private EnhancedScroller m_Scroller;
        [SerializeField] private TextCell m_Cell;
        [SerializeField] private RawImage[] m_CornerImages;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TitleText;
        [SerializeField] private GARRAREXButton m_BackButton;
        [SerializeField] private GARRAREXButton m_AcceptButton;
        [SerializeField] private GARRAREXButton m_RejectButton;
        [SerializeField] private GARRAREXTextMeshProUGUI m_AcceptButtonText;
        [SerializeField] private GARRAREXTextMeshProUGUI m_RejectButtonText;

        #region Callback Events
        public Action OnBackPressed;
        public Action OnAcceptPressed;
        public Action OnRejectPressed;
        #endregion
#pragma warning restore
        /// <summary>
        /// One entry per scroller cell. It starts empty in Awake and SetText replaces it.
        /// </summary>
        List<string> m_TextChunks;
        private Future<Download> m_TextDownload;
        #endregion

        #region Unity Methods
        protected override void Awake()
        {
            base.Awake();
            
            // Resources.Load returns null when nothing is at the path, and the `as` cast also
            // gives null for a non-texture asset. Either way the images receive a null texture.
            Texture2D im = Resources.Load(CornerPath) as Texture2D;
            for (int i = 0; i < m_CornerImages.Length; i++)
            {
                m_CornerImages[i].texture = im;
            }

            m_TextChunks = new List<string>();
        }
        #endregion

        public void SetText(string text)
        {
            // This should never really happen, but potentially if we cannot grab the text file from the service we will get nothing
            // In this scenario we need to provide something to the reader as we will not be able to carry on without it.
            if (string.IsNullOrEmpty(text))
            {
                // The error text is the localised "ErrorInitialising" string with "<ERROR>"
                // replaced by the numeric value of the MarketplaceConsentTextNull error.
                string errorText = Brivator.Localisation.GetTextWithReplacements("ErrorInitialising", new KeyValuePair<string, string>("<ERROR>", ((int) Ugc.Marketplace.Errors.TextErrors.MarketplaceConsentTextNull).ToString()));
                m_TextChunks = errorText.SplitIntoChunks(1000);
                // We need to disable interaction with the accept and reject buttons.
                m_AcceptButton.m_DisableCanvasGroup.interactable = false;
                // Both answer buttons are made non-interactive through their canvas groups, so the
                // user cannot accept or reject a text they never saw. The back button is left as
                // it was.
                m_RejectButton.m_DisableCanvasGroup.interactable = false;
            }
            else
            {
                m_TextChunks = text.SplitIntoChunks(1000);
            }
            // The delegate is assigned before ReloadData so that the reload queries this panel for
            // cell count, sizes and views.
            m_Scroller.Delegate = this;
            m_Scroller.ReloadData(false, false);
        }
        
        public void SetAcceptText(string key)
        {
            m_AcceptButtonText.text = key;
        }
        
        public void SetRejectText(string key)
        {
            m_RejectButtonText.text = key;
        }
        
        public void SetBackButtonEnabled(bool enabled)
        {
            m_BackButton.gameObject.SetActive(enabled);
        }
        
        public void SetTitleText(string key)
        {
            m_TitleText.text = key;
        }
        
        #region Delegate Methods
        public void OnBackButtonPressed()
        {
            OnBackPressed.AttemptInvoke();
        }
        
        public void OnAcceptButtonPressed()
        {
            OnAcceptPressed.AttemptInvoke();
        }

        public void OnRejectButtonPressed()
        {
            OnRejectPressed.AttemptInvoke();
        }

        #endregion

        /// <summary>
        /// Hides the reject button entirely rather than making it non-interactive.
        /// </summary>
        public void SetActiveRejectButton(bool state)
        {
            m_RejectButton.gameObject.SetActive(state);
        }

        #region IEnhancedScrollerDelegate
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return m_TextChunks.Count;
        }
        
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            float sizeY = 0;
            var textComponent = m_Cell.Text;
            if (textComponent != null)
            {
                // Each chunk's height is measured with the template cell's text component at its
                // current rect size, plus 5 of padding. If the template has no text component, the
                // cell height is 0.
                sizeY = textComponent.GetPreferredHeight(textComponent.rectTransform.rect.size, m_TextChunks[dataIndex], true);
                sizeY += 5;
            }

            return sizeY;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // Takes a view built from the m_Cell template, adds an LKWDTMPHyperlink component to
            // it, and then fills it with the chunk for dataIndex.
            TextCell cellView = scroller.GetCellView(m_Cell) as TextCell;
            cellView.gameObject.AddComponent<LKWDTMPHyperlink>();
            cellView.Setup(m_TextChunks[dataIndex]);
            return cellView;
        }
        #endregion
    }
}
