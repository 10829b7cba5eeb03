/*
 * Shows an on-demand video panel. Setup reads its options from the data's custom dictionary, may
 * mute ambient and music audio, loads an optional background image and starts playback through the
 * video manager. Awake binds the display to the shared media player and registers a media-event
 * callback. That callback resizes the player rect whenever the video's resolution changes.
 * OnDestroy clears the callback and lifts the mutes. A button, shown only when there is a deep
 * link, dismisses the panel and then processes the link.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
  
namespace Brivator
{
    public class OnDemand_Video : OnDemand_Base
    {
        [SerializeField] private VideoManager m_VideoManager;
        [SerializeField] RectTransform m_VideoPlayerRectTransform;
        [SerializeField] RawImage m_Background;
        [SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private GARRAREXTextMeshProUGUI m_ButtonText;
        [SerializeField] RenderHeads.Media.AVProVideo.DisplayUGUI m_DisplayUGUI;

        /// <summary>
        /// Fraction of the panel's height, and in the width fallback also of its width, that the
        /// video fills when not full screen.
        /// </summary>
        const float ImageScreenHeightPercent = 0.75f;

        /// <summary>
        /// Set from maintain_ambient_audio in Setup. False means Setup muted ambient and music
        /// audio with this object as owner, and OnDestroy unmutes them with the same owner.
        /// </summary>
        bool m_UsingAmbientSound;

        bool m_FullScreen;

        void Awake()
        {
            // This is a plain assignment, so it replaces any handler the video system held before
            // and only this panel receives media events.
            Services.VideoSystem.OnMediaEvent = OnMediaEvent;
            
            m_DisplayUGUI.Player = Services.VideoSystem.MediaPlayer;

            base.Awake();
        }

        void OnDestroy()
        {
            base.OnDestroy();

            // Cleared so the video system stops calling back into this destroyed panel.
            Services.VideoSystem.OnMediaEvent = null;

            if (!m_UsingAmbientSound)
            {
                Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient);
                Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
            }
        }

        public override bool Setup(Panel_OnDemand panel, OnDemandData data, string originUrl)
        {
            base.Setup(panel, data, originUrl);

            data.CustomDict.GetValidEntry("background_url", out string backgroundUrl);
            data.CustomDict.GetValidEntry("video_url", out string videoUrl);

            // Without a video URL the panel dismisses itself at once, before any audio is muted or
            // playback started, and Setup still returns true.
            if (string.IsNullOrEmpty(videoUrl))
            {
                Dismiss();
                return true;
            }

            data.CustomDict.GetValidEntry("maintain_ambient_audio", out m_UsingAmbientSound, defaultValue: false);
            if (!m_UsingAmbientSound)
            {
                Services.AudioManager.Mute(this, AudioManager.AudioType.Ambient);
                Services.AudioManager.Mute(this, AudioManager.AudioType.Music);
            }

            m_Button.gameObject.SetActive(!string.IsNullOrEmpty(m_Data.DeepLink));

            data.CustomDict.GetValidEntry("button", out string buttonText);
            m_ButtonText.text = buttonText;

            data.CustomDict.GetValidEntry("fullscreen", out m_FullScreen, defaultValue: false);

            // With no background URL the RawImage is set to plain black. Otherwise it stays
            // unchanged until the WebP load reports success.
            if (!string.IsNullOrEmpty(backgroundUrl))
            {
                RegisterWebPImage(backgroundUrl, LoadBackgroundCallback, autoRelease: true);
            }
            else
            {
                m_Background.color = Color.black;
            }

            string url = videoUrl;
            // Both full and bare cdn-prefixed URLs are resolved by Globals.EvaluateCDNUrl. Any
            // other URL is played unchanged.
            if (videoUrl.StartsWith("https://cdn") || videoUrl.StartsWith("cdn"))
            {
                url = Globals.EvaluateCDNUrl(videoUrl);
            }
            m_VideoManager.PlayVideo(url);
            return true;
        }

        void LoadBackgroundCallback(bool success, WebPImage image)
        {
            // On failure nothing is changed, so the background keeps its earlier colour and
            // texture. Clamp stops the texture repeating at its edges.
            if (success)
            {
                image.Texture.wrapMode = TextureWrapMode.Clamp;
                m_Background.color = Color.white;
                m_Background.texture = image.Texture;
            }
        }

        void OnMediaEvent(RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType newEvent)
        {
            switch (newEvent)
            {
                case RenderHeads.Media.AVProVideo.MediaPlayerEvent.EventType.ResolutionChanged:
                    float aspectRatio = Services.VideoSystem.GetVideoAspectRatio();
                    // A zero ratio skips resizing, so the player rect keeps its current size.
                    if (aspectRatio != 0f)
                    {
                        RectTransform rect = this.gameObject.GetComponent<RectTransform>();
                        float rectRatio = rect.rect.width / rect.rect.height;

                        // Fits by height first, then refits by width if the result is too wide.
                        // For a 1000x800 panel and a 16:9 video shown windowed, height 600 gives
                        // width 1066.7, which exceeds 1000, so the width becomes 750 and the
                        // height 421.9. Full screen, height 800 gives width 1422, so the size
                        // becomes 1000x562.5.
                        float height = m_FullScreen ? rect.rect.height : rect.rect.height * ImageScreenHeightPercent;
                        float width = height * aspectRatio;
                        if (width > rect.rect.width)
                        {
                            width = m_FullScreen ? rect.rect.width : rect.rect.width * ImageScreenHeightPercent;
                            height = width / aspectRatio;
                        }

                        m_VideoPlayerRectTransform.SetWidth(width);
                        m_VideoPlayerRectTransform.SetHeight(height);
                    }
                    break;
            }
        }

        public void OnButtonPressed()
        {
            // Dismiss runs before the deep link is handled. The link is processed asynchronously
            // and is not awaited.
            Dismiss();

            Services.DeepLinkingService.ProcessDeepLinkAsync(m_Data.DeepLink);
        }
    }
}
