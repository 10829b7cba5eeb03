using System;
using GARRAREX.Contests;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_FashionVotingFront : Panel
    {
        public Action OnExitAction;
        public Action OnBackAction;
        public Action OnInfoAction;
        public Action OnVoteAction;

        [Header("Text")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextTitle;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextDescription;

        [Header("Image")]
        [SerializeField]
        private RawImage m_Image;
        [SerializeField]
        private GameObject m_LoadingGo;

        private Contest m_Contest;
        private Texture2D m_LoadedIcon;
        private WebPImage m_WebpImage;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DisposeImage();
        }

        /// <summary>
        /// Frees both possible sources: the WebP texture, and a Resources texture through
        /// Resources.UnloadAsset. It clears both references, so a second call does nothing.
        /// </summary>
        private void DisposeImage()
        {
            if (m_WebpImage != null)
            {
                m_WebpImage.DisposeTexture();
                m_WebpImage = null;
                m_Image.gameObject.SetActive(false);
            }
            if (m_LoadedIcon != null)
            {
                Resources.UnloadAsset(m_LoadedIcon);
                m_LoadedIcon = null;
            }
        }

        public void Setup(Contest contest)
        {
            // Setting up the same contest ID again does nothing, which keeps the loaded image and
            // avoids a reload.
            if ((m_Contest != null) && (m_Contest.ContestID == contest.ContestID))
            {
                return;
            }

            m_Contest = contest;

            m_TextTitle.text = m_Contest.Title;
            m_TextDescription.text = m_Contest.Description;
            DisposeImage();
            m_Image.gameObject.SetActive(false);
            m_LoadingGo.SetActive(false);

            if (!string.IsNullOrEmpty(m_Contest.ImageURL))
            {
                if (m_Contest.ImageURL.Contains("res://"))
                {
                    m_LoadingGo.SetActive(true);

                    string[] resources = m_Contest.ImageURL.Split(new[] {"res://"}, StringSplitOptions.None);

                    // Image resource is resource path
                    m_LoadedIcon = Resources.Load(resources[1]) as Texture2D;

                    OnTextureLoaded(m_LoadedIcon);
                }
                else if ((m_Contest.ImageURL.Contains("http://")) || (m_Contest.ImageURL.Contains("https://")) || (m_Contest.ImageURL.Contains("cdn://")))
                {
                    LoadWebpImage(m_Contest.ImageURL);
                }
                else
                {
                    LogService.LogError("Invalid format");
                }
            }
            else
            {
                LogService.LogError("Empty Path");
            }
        }

        private void LoadWebpImage(string url)
        {
            m_LoadingGo.SetActive(true);

            // Contest image is webp image (from webb connection)
            m_WebpImage = new WebPImage(url);
            m_WebpImage.LoadImage(OnWebpLoaded);
        }

        private void OnWebpLoaded(bool success, WebPImage image)
        {
            // Drops callbacks from an image that has since been replaced or disposed, so a slow
            // earlier load cannot overwrite the current contest's picture.
            if (image != m_WebpImage)
            {
                return;
            }
            if (success)
            {
                OnTextureLoaded(image.Texture);
            }
            else
            {
                // On failure only the spinner is hidden, and the image stays inactive as Setup
                // left it.
                m_LoadingGo.SetActive(false);
            }
        }

        private void OnTextureLoaded(Texture2D texture)
        {
            m_LoadingGo.SetActive(false);

            m_Image.gameObject.SetActive(true);
            m_Image.texture = texture;
        }

        #region Actions

        public void OnButtonBackClicked()
        {
            OnBackAction.AttemptInvoke();
        }

        public void OnButtonExitClicked()
        {
            OnExitAction.AttemptInvoke();
        }

        public void OnButtonInfoClicked()
        {
            OnInfoAction.AttemptInvoke();
        }

        public void OnButtonJudgeClicked()
        {
            OnVoteAction.AttemptInvoke();
        }

        #endregion
    }
}
