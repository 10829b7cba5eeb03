/*
 * Shows a long text fetched from a URL in a scroller, with the panel acting as the scroller's
 * delegate. SetTextFromUrl starts a download, or shows an error text at once when the URL is
 * empty. OnTextLoaded decodes the reply as UTF-8 or falls back to the same error text. In every
 * case the text is split into chunks, one per cell, and the scroller is given this delegate and
 * reloaded. The serialized m_Cell serves both as the cell prefab and as the template used to
 * measure cell heights.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Async;
using GARRAREX.Downloading;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using static Brivator.Localisation;
using UnityEngine;
using Brivator;

namespace GARRAREX.UI.Panels
{
    public class Panel_LegalText : Panel, IEnhancedScrollerDelegate
    {
        [SerializeField] private EnhancedScroller m_Scroller;
        [SerializeField] private TextCell m_Cell;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TitleText;

        public Action OnBackPressed;

        /// <summary>
        /// Empty after Awake, so the scroller has no rows until text arrives.
        /// </summary>
        private List<string> m_TextChunks;
        
        /// <summary>
        /// Non-null while a download is running; OnTextLoaded clears it.
        /// </summary>
        private Future<Download> m_TextDownload;
        
        protected override void Awake()
        {
            base.Awake();
            m_TextChunks = new List<string>();
        }

        public void SetTitleText(string text)
        {
            m_TitleText.text = text;
        }

        public void SetTextFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                // The error code's integer value replaces <ERROR> in the localised
                // ErrorInitialising text.
                var errorString = Localisation.GetTextWithReplacements("ErrorInitialising", new  KeyValuePair<string, string>("<ERROR>", ((int)ServiceLayerException.ErrorCode.ErrorParsingJson).ToString()));
                m_TextChunks = errorString.SplitIntoChunks();
                m_Scroller.Delegate = this;
                m_Scroller.ReloadData();
                return;
            }
            
            // A call made while a download is still running is ignored, even for a different URL.
            if (m_TextDownload == null)
            {
                var options = default(IDownloader.Options);
                m_TextDownload = Services.DownloadManager.LoadAsync(new Uri(url), in options, OnTextLoaded);
            }
        }
        
        private void OnTextLoaded(Future<Download> download)
        {
            string text = null;
            // Text is used only when the future succeeded and the download reached SUCCESS. Anything
            // else shows the error text.
            if (download.IsSuccess && download.Get().DownloadState == Download.State.SUCCESS)
            {
                text = Encoding.UTF8.GetString(download.Get().Data);
            }
            else
            {
                text = Localisation.GetTextWithReplacements("ErrorInitialising", new  KeyValuePair<string, string>("<ERROR>", ((int)ServiceLayerException.ErrorCode.ErrorParsingJson).ToString()));
            }
            
            m_TextChunks = text.SplitIntoChunks();
            m_Scroller.Delegate = this;
            m_Scroller.ReloadData();
            // Clearing the future lets a later SetTextFromUrl call start a new download.
            m_TextDownload = null;
        }

        
        public void OnBackButtonPressed()
        {
            OnBackPressed.AttemptInvoke();
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return m_TextChunks.Count;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            var height = 0.0f;
            var comp = m_Cell.Text;
            if (comp != null)
            {
                // The height is measured on the template's text component at its current rect size
                // with this chunk, plus 5 units; it is 0 when the template has no text component.
                height = comp.GetPreferredHeight(comp.rectTransform.rect.size, m_TextChunks[dataIndex], true);
                height += 5.0f;
            }
            return height;
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            // The scroller returns a reused or new instance of the m_Cell prefab, which is then
            // filled with the chunk for this row.
            var cell = scroller.GetCellView(m_Cell) as TextCell;
            cell.Setup(m_TextChunks[dataIndex]);
            return cell;
        }
    }
}
