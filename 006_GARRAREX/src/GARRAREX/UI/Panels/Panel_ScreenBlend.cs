/*
 * Fades a full-screen overlay in or out by changing a CanvasGroup's alpha from a coroutine. It can
 * first capture the current camera view into a downscaled texture that is shown under the fade.
 * The static ScreenBlend entry reuses the panel if one exists or pushes a new one, then Setup
 * resets alpha, rate, callbacks and the capture flag. The coroutine is started only when none is
 * running, so a call made during a fade changes the loop that is already running. Each pass of the
 * loop captures the screen once if asked, fires the ready callback once, then moves alpha one
 * frame's step.
 */
using System;
using System.Collections;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_ScreenBlend : Panel
    {
        #region SERIALISED FIELDS

        [SerializeField] private RawImage m_BlendImage;
        [SerializeField] private CanvasGroup m_CanvasGroup;

        #endregion
        
        #region PRIVATE MEMBERS

        private eFadeType m_FadeType;
        private Texture2D m_BlendTexture;
        private bool m_ScreenGrab;
        private float m_BlendTime;
        private Coroutine m_BlendCoroutine;
        private Action m_OnFinishCallback;
        private Action m_OnReadyCallback;

        #endregion
        
        #region MAIN

        private const int MAX_WIDTH_DEVICE_HIGH = 1024;
        private const int MAX_WIDTH_DEVICE_LOW = 512;

        public override ePanelLocation PanelLocation => ePanelLocation.All;

        /// <summary>
        /// If a blend panel is already showing, it is reused, so callbacks passed in an earlier
        /// call are replaced rather than queued.
        /// </summary>
        public static Panel_ScreenBlend ScreenBlend(eFadeType type, float time, bool screenGrab = false,
            Action OnFinishCallback = null, Action OnReadyCallback = null)
        {
            var panel = Services.UIManager.Get<Panel_ScreenBlend>();

            if (panel == null)
            {
                panel = Services.UIManager.Push<Panel_ScreenBlend>();
            }
            
            panel.Setup(type, time, screenGrab, OnFinishCallback, OnReadyCallback);
            return panel;
        }

        private void Setup(eFadeType type, float time, bool screenGrab = false, Action OnFinishCallback = null, Action OnReadyCallback = null)
        {
            // Fade in starts fully transparent and fade out starts fully opaque, so each fade runs
            // the whole 0..1 range whatever the alpha was before.
            m_CanvasGroup.alpha = type == eFadeType.In ? 0.0f : 1.0f;
            m_FadeType = type;
            // Stored as a rate per second rather than a duration: a time of 0.5 gives 2, so alpha
            // crosses the full range in half a second.
            m_BlendTime = 1.0f / time;
            m_OnFinishCallback = OnFinishCallback;
            m_OnReadyCallback = OnReadyCallback;
            m_ScreenGrab = screenGrab;

            // With no captured texture the image is plain black, so a fade without a screen grab
            // fades to or from black.
            if (m_BlendTexture == null)
            {
                m_BlendImage.texture = null;
                m_BlendImage.color = Color.black;
            }
            
            // m_BlendCoroutine is cleared only when a fade out completes. After a fade in, the
            // loop keeps running with type None, so later Setup calls reuse it.
            if (m_BlendCoroutine is null)
            {
                m_BlendCoroutine = StartCoroutine(UpdateCoroutine());
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DestroyTexture();
        }

        /// <summary>
        /// Loops once per frame until a fade out completes. While m_FadeType is None it only
        /// yields.
        /// </summary>
        private IEnumerator UpdateCoroutine()
        {
            while (true)
            {
                #region INSANE PERFORMANCE HACK TO GET AROUND EXIT TO MENU SLOWDOWN
                if (m_ScreenGrab)
                {
                    // The image is hidden and the flag is cleared before waiting, so the old
                    // overlay is left out of the capture and each request grabs only once.
                    m_BlendImage.enabled = false;
                    m_ScreenGrab = false;
                    // We should wait until end of frame before reading the pixels
                    yield return new WaitForEndOfFrame();

                    Camera camera = Camera.main;

                    // Have to get the length and height before setting the target texture;
                    // otherwise it won't work.
                    int width = Screen.width;
                    int height = Screen.height;

                    // Caps the capture width at 1024 on devices whose AverageLevel is above 3, and
                    // at 512 otherwise.
                    int maxWidth = (int)DeviceIdentifier.Info.AverageLevel > 3 ? MAX_WIDTH_DEVICE_HIGH : MAX_WIDTH_DEVICE_LOW;
                    if (width > maxWidth)
                    {
                        // Height is scaled by the same ratio to keep the aspect: a 2048x1536
                        // screen on a high-level device becomes 1024x768.
                        float ratio = (float)maxWidth / width;

                        width = maxWidth;
                        height = (int)(height * ratio);                        
                    }
                    
                    // The main camera renders into a temporary render texture of the reduced size
                    // with a 24-bit depth buffer.
                    RenderTexture renderTexture = camera.targetTexture =  RenderTexture.GetTemporary(width, height, 24);
                    
                    camera.Render();
                    // ReadPixels reads from the active render texture, so it must be set before
                    // the read.
                    RenderTexture.active = renderTexture;
                    // Frees the previous capture before allocating the new one, so only one
                    // captured texture is held at a time.
                    DestroyTexture();
                    m_BlendTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
                    m_BlendTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                    m_BlendTexture.Apply();

                    // The camera's target is reset to null before the temporary texture is
                    // released, so the camera draws to the screen again.
                    camera.targetTexture = null;
                    RenderTexture.ReleaseTemporary(renderTexture);

                    m_BlendImage.texture = m_BlendTexture;
                    // A white tint shows the captured texture in its own colours instead of the
                    // black used when there is no capture.
                    m_BlendImage.color = Color.white;
                    m_BlendImage.enabled = true;
                }

                // The ready callback fires once, 0.05 seconds after any capture, and is then
                // cleared so later passes skip this wait.
                if (m_OnReadyCallback != null)
                {
                    yield return new WaitForSeconds(0.05f);
                    m_OnReadyCallback.AttemptInvoke();
                    m_OnReadyCallback = null;
                }
                #endregion
                
                // Fade Function
                switch (m_FadeType)
                {
                    case eFadeType.In:
                        m_CanvasGroup.alpha += m_BlendTime * Time.deltaTime;
                        if (m_CanvasGroup.alpha >= 1)
                        {
                            m_CanvasGroup.alpha = 1;
                            // Switching to None stops further alpha changes. The overlay stays
                            // fully shown until another Setup call.
                            m_FadeType = eFadeType.None;
                            m_OnFinishCallback.AttemptInvoke();
                        }
                        break;
                    case eFadeType.Out:
                        m_CanvasGroup.alpha -= m_BlendTime * Time.deltaTime;
                        if (m_CanvasGroup.alpha <= 0)
                        {
                            m_CanvasGroup.alpha = 0;
                            // Cleared before popping so that the next Setup call starts a new
                            // coroutine.
                            m_BlendCoroutine = null;
                            Services.UIManager.Pop(this, false);
                            m_OnFinishCallback.AttemptInvoke();
                            yield break;
                        }
                        break;
                }

                yield return null;
            }
        }
        public void SetTexture(Texture texture)
        {
            m_BlendImage.texture = texture;
        }

        /// <summary>
        /// Clears the image reference first so it never points at a destroyed texture. Only the
        /// texture this panel captured is destroyed, not one passed to SetTexture.
        /// </summary>
        public void DestroyTexture()
        {
            m_BlendImage.texture = null;
            if (m_BlendTexture != null)
            {
                Destroy(m_BlendTexture);
                m_BlendTexture = null;
            }
        }

        public enum eFadeType
        {
            None=0,
            In,
            Out,
        }
        #endregion
    }
}
