/*
 * Shows a popup with a title, a description and an optional image downloaded through WebPImage,
 * with a spinner while the image loads. The device back button is tied to OnExitClicked from Awake
 * until OnDestroy, which also disposes of the downloaded texture. Exiting runs m_ExitAction and
 * then pops the popup.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_MiniGamePopup : Panel
    {
        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;
        public Action m_ExitAction;


        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextTitle;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TextDescription;
        [SerializeField]
        private GameObject m_ImageContainer;
        [SerializeField]
        private RawImage m_RawImage;
        [SerializeField]
        private GameObject m_LoaderGo;

        private WebPImage m_ImageDownloader;

        protected override void Awake()
        {
            base.Awake();
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnExitClicked);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            }
            
            if (m_ImageDownloader != null)
            {
                m_ImageDownloader.DisposeTexture();
                m_ImageDownloader = null;
            }
        }

        /// <summary>
        /// With no URL, no downloader is created, so the spinner and the image container stay
        /// hidden. With a URL, the raw image stays hidden until the download callback runs.
        /// </summary>
        public void Setup(string title, string description, string imageURL)
        {
            m_TextTitle.text = title;
            m_TextDescription.text = description;

            if (!string.IsNullOrEmpty(imageURL))
            {
                m_ImageDownloader = new WebPImage(imageURL, false, 2);
                m_ImageDownloader.LoadImage(LoadImageCallback);
                m_RawImage.gameObject.SetActive(false);
            }

            m_LoaderGo.SetActive(m_ImageDownloader != null);
            m_ImageContainer.SetActive(m_ImageDownloader != null);
        }

        /// <summary>
        /// The spinner is hidden whatever the result. After a failure the container stays visible
        /// but empty.
        /// </summary>
        private void LoadImageCallback(bool success, WebPImage image)
        {
            m_LoaderGo.SetActive(false);

            if (success)
            {
                image.Texture.wrapMode = TextureWrapMode.Clamp;
                m_RawImage.gameObject.SetActive(true);
                m_RawImage.texture = image.Texture;
                // Scales the width by the texture's aspect ratio. For example, a 512×256 texture
                // gives an x scale of 2.
                m_RawImage.transform.localScale = new Vector3((float)image.Texture.width / image.Texture.height, 1, 1);
            }
        }

        /// <summary>
        /// The exit action runs before the popup is popped.
        /// </summary>
        public void OnExitClicked()
        {
            m_ExitAction.AttemptInvoke();
            Services.UIManager.Pop(this);
        }
    }
}
