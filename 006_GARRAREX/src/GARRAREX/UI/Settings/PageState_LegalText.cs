/*
 * Base class for settings pages that show downloaded legal text. Entering shows a throbber and
 * mutes ambient item audio, and LoadTextFromUrl fetches the text. OnTextLoaded then splits either
 * the text or a localised error message into chunks for the view. Exiting unmutes the audio and
 * deregisters this page from menu music.
 */
using GARRAREX.Async;
using GARRAREX.Downloading;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using System.Collections.Generic;

namespace GARRAREX.UI.Settings
{
    public abstract class PageState_LegalText : PageState
    {
        protected PageView_LegalText m_View;
        protected override PageView.eType m_PageViewType => PageView.eType.LegalText;
        /// <summary>
        /// Holds the pending download; a non-null value means a request is in flight, and
        /// OnTextLoaded clears it.
        /// </summary>
        protected Future<Download> m_TextDownload;

        protected override void OnEnter()
        {
            base.OnEnter();
            m_View = m_PageView as PageView_LegalText;
            m_View.ToggleThrobber(true);

            //Also just put a mute of ambient items here for now...
            Services.AudioManager.Mute(this, AudioManager.AudioType.Ambient_Items);
        }

        protected override void OnExit()
        {
            base.OnExit();

            MusicManager.DeregisterSceneMenuMusicObject(this);
            // Unmutes with the same owner object that OnEnter passed to Mute.
            Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
        }

        protected void LoadTextFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                // A null or empty URL skips the download and goes straight to the error text path.
                OnTextLoaded(null);
                return;
            }

            url = GDPRUtilities.EvaluatePolicyURL(url);
            
            // A second call while a download is pending is ignored.
            if (m_TextDownload == null)
            {
                m_View.ToggleThrobber(true);
                m_TextDownload = Services.DownloadManager.LoadAsync(url, default(IDownloader.Options), OnTextLoaded);
            }
        }

        private void OnTextLoaded(Async.Future<Downloading.Download> download)
        {
            m_View.ToggleThrobber(false);
            List<string> chunks;
            // Success needs both the future to succeed and the download to report Succeeded;
            // anything else, including a null future, shows the error text.
            if (download != null && download.IsSuccess && download.Get().DownloadState == Downloading.Download.State.Succeeded)
            {
                chunks = System.Text.Encoding.UTF8.GetString(download.Get().Data).SplitIntoChunks(1000);
            }
            else
            {   
                chunks = Localisation.GetTextWithReplacements("ErrorInitialising", new KeyValuePair<string, string>("<ERROR>", ((int)ErrorMessage.eType.CouldNotDecodeRecordName).ToString())).SplitIntoChunks(1000);
            }
            // Both paths feed PopulateText chunks of the same size, 1000, so subclasses receive
            // one shape of input.
            PopulateText(chunks);
            m_TextDownload = null;
        }

        protected virtual void PopulateText(List<string> texts)
        {
            m_View.PopulateText(texts);
        }
    }
}
