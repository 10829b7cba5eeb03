/*
 * Shows a space's welcome dialog, with its title, welcome message, owner name and a snapshot
 * image, and closes it when the accept button is pressed. Awake fills everything from the current
 * apartment header: the owner name comes from a username lookup coroutine, and the snapshot comes
 * from the photo service, falling back to the shop item's images. SetupPanel can later overwrite
 * the labels and load a picture from a URL. Whatever texture is shown is stored with its own
 * release callback, and UnloadSnapShot invokes that callback before any replacement and on
 * destroy. A report button, shown only in private areas when enabled by configuration, builds a
 * report whose success hides the button again.
 */
using Cysharp.Text;
using DG.Tweening;
using Inventory.Interfaces;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.UI.Emoji;
using GARRAREX.UI.Panels;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_Welcome : DialogPanel
    {
        /// <summary>
        /// Plain values that SetupPanel copies into the labels, the accept button text and an image
        /// download.
        /// </summary>
        public class WelcomePanelSetup
        {
            public string m_spaceNameLabel;
            public string m_welcomeMessageLabel;
            public string m_thumbnailImageURL;
            public string m_acceptText;
        }

        // --- CURRENT STATE --- //
        HeaderData m_currentHeaderData;
        /// <summary>
        /// The texture currently shown; it is non-null only while m_unloadCallback holds the
        /// matching release action, or null if the photo service should release it.
        /// </summary>
        Texture2D m_thumbnail;
        Action<Texture2D> m_unloadCallback;
        /// <summary>
        /// Non-null while a username lookup is running, so SetUsername never starts a second one.
        /// </summary>
        Coroutine m_UsernameCoroutine;


        // --- ANIMATIONS --- //
        [Header("Animations")]
        [SerializeField]
        RectTransform m_panelTransform;

        [SerializeField]
        CanvasGroup m_canvasGroup;

        /// <summary>
        /// Kept so OnDestroy can kill the show tween if the panel is destroyed mid-animation.
        /// </summary>
        Sequence m_animationSequence;


        [Header("Button")]
        [SerializeField]
        Button m_acceptButton;

        [SerializeField]
        Button m_reportButton;


        // --- OBJECTS REFERENCES --- //
        [Header("Labels")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_titleLabel;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_spaceNameLabel;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_welcomeMessageLabel;


        [Header("Images")]
        [SerializeField]
        GARRAREXImage m_thumbnailImage;
        /// <summary>
        /// Holds the URL image loaded by SetupPanel; SetImageCallback disposes its texture.
        /// </summary>
        private WebPImage m_CustomImage;

        public override eBackgroundFaderType BackgroundFaderType
        {
            get
            {
                return eBackgroundFaderType.Black;
            }
        }

        public override ePanelLocation PanelLocation
        {
            get
            {
                return ePanelLocation.Game;
            }
        }

        /// <summary>
        /// The header data must be read before SetupFromHeaderData, because every setter below
        /// reads m_currentHeaderData.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            Brivator.Generic.VerifyObjects(ZString.Format("Not all 'Buttons' objects are present within {0} ({1})!", name, typeof(Panel_Welcome)), new object[]
            {
                m_acceptButton
            });
            Brivator.Generic.VerifyObjects(ZString.Format("Not all 'Labels' objects are present within {0} ({1})!", name, typeof(Panel_Welcome)), new object[]
            {
                m_titleLabel, m_spaceNameLabel, m_welcomeMessageLabel
            });
            Brivator.Generic.VerifyObjects(ZString.Format("Not all 'Images' objects are present within {0} ({1})!", name, typeof(Panel_Welcome)), new object[]
            {
                m_thumbnailImage
            });

            DisplayReportButton();
            HookupButtonEvents();
            m_currentHeaderData = Services.Apartment.HeaderData;
            SetupFromHeaderData();
        }

        /// <summary>
        /// Hides the button outside private areas; inside them it is shown only when the
        /// UserReporting_UGC config exists and enables welcome-message reports, so a missing config
        /// hides it.
        /// </summary>
        void DisplayReportButton()
        {
            if (Services.Main.AreaState != Main.eAreaState.Private)
            {
                m_reportButton.gameObject.SetActive(false);
                return;
            }

            ConfigurationClasses.UserReporting config;
            Services.Configuration.GetValue("UserReporting_UGC", out config);
            m_reportButton.gameObject.SetActive(config?.EnabledWelcomeMessage ?? false);
        }

        void HookupButtonEvents()
        {
            if (m_acceptButton != null)
            {
                m_acceptButton.onClick.AddListener(OnAcceptButtonClicked);
            }

            if (m_reportButton != null)
            {
                m_reportButton.onClick.AddListener(OnReportButtonClicked);
            }
        }
        void OnAcceptButtonClicked()
        {
            Services.UIManager.Pop(this, true);
        }

        /// <summary>
        /// Repeats the private-area check at click time, because the area state can change after
        /// Awake.
        /// </summary>
        void OnReportButtonClicked()
        {
            void OnReportReady(DataReport data)
            {
                Services.GameStateManager.Push<State_UserReporting>(data);
            }

            if (Services.Main.AreaState != Main.eAreaState.Private)
            {
                m_reportButton.gameObject.SetActive(false);
                return;
            }

            var context = new Dictionary<string, object>
            {
                ["log"] = Services.Main.ReportEventLogCallback(),
                ["sfs_language"] = Services.LifeClient.LanguageSelection.Selection
            };
            // OnReportReady pushes the reporting game state with the data once the report has
            // gathered what it needs.
            var dataReport = new Data_ApartmentReporting(Services.LifeClient.m_CurrentArea.header, DataReport.eReportLocation.welcome_info, context, OnReportReady);
            // A successful report hides the button so the same welcome message is not reported
            // twice.
            dataReport.OnReportComplete = OnReportComplete;
        }

        void OnReportComplete(bool success)
        {
            if (success)
            {
                m_reportButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Starts from zero scale and full transparency; after 0.12 s the scale grows for 0.23 s
        /// with an overshoot ease, while the fade starts at 0.13 s and ends at 0.36 s.
        /// </summary>
        protected override void OnBeforeShow(bool showAnimation)
        {
            if (showAnimation && m_panelTransform != null)
            {
                m_panelTransform.localScale = Vector3.zero;
                m_canvasGroup.alpha = 0f;

                m_animationSequence = DOTween.Sequence()
                    .AppendInterval(0.12f)
                    .Append(m_panelTransform.DOScale(Vector3.one, 0.23f).SetEase(Ease.OutBack))
                    .Insert(0.13f, m_canvasGroup.DOFade(1f, 0.23f));
            }

            base.OnBeforeShow(showAnimation);
        }

        /// <summary>
        /// Releases the displayed snapshot through its stored callback before the references are
        /// dropped.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            UnloadSnapShot();

            DOTween.Kill(m_animationSequence);

            m_currentHeaderData = null;
        }

        private void SetupFromHeaderData()
        {
            SetSpaceTitle();
            SetWelcomeMessage();
            SetUsername();
            SetSpaceSnapshot();
            // The accept button is shown even before the username and snapshot have finished
            // loading.
            m_acceptButton.gameObject.SetActive(true);
        }

        private void SetUsername()
        {
            if (m_UsernameCoroutine == null)
            {
                m_UsernameCoroutine = StartCoroutine(SetUsernameCoroutine(m_currentHeaderData.ownerId));
            }
        }

        private IEnumerator SetUsernameCoroutine(string userID)
        {
            var usernameGet = Services.Username.LookUp(userID);
            yield return usernameGet;

            // The unknown-owner title is set first and stays in place when the lookup fails or
            // returns a blank name.
            m_titleLabel.text = Localisation.GetText("Region_unknown_Title");

            if (usernameGet.IsSuccess)
            {
                var usernameData = usernameGet.Get();
                if (!usernameData.Name.IsNullOrWhiteSpace())
                {
                    m_titleLabel.SetProcessedText(usernameData.ProcessedName, null, unprocessedText: usernameData.Name);
                }
            }

            // Cleared at the end so a later SetUsername call can run another lookup.
            m_UsernameCoroutine = null;
        }

        /// <summary>
        /// A null setup leaves the header-derived content unchanged.
        /// </summary>
        public void SetupPanel(WelcomePanelSetup setup)
        {
            if (setup != null)
            {
                m_spaceNameLabel.text = setup.m_spaceNameLabel;
                m_welcomeMessageLabel.text = setup.m_welcomeMessageLabel;
                SetButtonText(m_acceptButton, setup.m_acceptText);

                // When loading finishes, SetImageCallback replaces any header snapshot already
                // shown.
                m_CustomImage = new WebPImage(setup.m_thumbnailImageURL);
                m_CustomImage.LoadImage(SetImageCallback);
            }
        }

        /// <summary>
        /// Writes to the first text component found under the button; a button without one keeps
        /// its old text and only logs.
        /// </summary>
        private void SetButtonText(Button button, string message)
        {
            LogService.Log(message);
            if (button == null)
            {
                LogService.Log("No Button!");
                return;
            }
            GARRAREXTextMeshProUGUI text = button.gameObject.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
            if (text != null)
            {
                LogService.Log("OK ADDED");
                text.text = message;
            }
            else
            {
                LogService.Log("No Button Text!");
            }
        }

        private void SetSpaceTitle()
        {
            m_spaceNameLabel.text = m_currentHeaderData.Title;
        }

        private void SetWelcomeMessage()
        {
            m_welcomeMessageLabel.text = m_currentHeaderData.welcomeMessage;
        }

        private void SetSpaceSnapshot()
        {
            StartCoroutine(DownloadSpaceSnapshotCoroutine());
        }

        private IEnumerator DownloadSpaceSnapshotCoroutine()
        {
            // The flag is set before each request and cleared by whichever callback finishes it,
            // so the coroutine stays alive until an image has been set or every fallback has
            // failed.
            bool waitingForTask = false;

            // Default thumbnail
            SetSnapShotTextureTo(null, null);

            // No snapshot? This happens for example when trying to play
            // a UGC level with no official snapshot associaed to it.
            if (string.IsNullOrEmpty(m_currentHeaderData.snapshotUuid))
            {
                waitingForTask = true;
                DownloadDefaultSnapshot(delegate { waitingForTask = false; });
            }
            else
            {
                #region Attempt download by snapshot UUID

                waitingForTask = true;

                // Request snapshot image
                var snapShot = new List<HeaderData>
                {
                    m_currentHeaderData
                };

                Services.PhotoServiceManager.GetSpaceSnapshots(snapShot,
                        Brivator.Photo.PhotoServiceManager.PicSizeRequested.Default,
                        this,
                        delegate (HeaderData data, Texture2D texture)
                        {
                            if (texture != null)
                            {
                                SetSnapShotTextureTo(
                                    texture,
                                    lTexture => Services.PhotoServiceManager.ReleaseMediaEntry(lTexture));

                                waitingForTask = false;
                            }
                            else
                            {
                                // A null texture from the photo service falls back to the shop
                                // item's images, and the flag stays set until that fallback
                                // finishes.
                                DownloadDefaultSnapshot(delegate { waitingForTask = false; });
                            }
                        }
                );

                #endregion
            }

            // wait for image to load!
            while (waitingForTask)
            {
                // Polls once per frame; if a callback already ran synchronously, the loop exits at
                // once.
                yield return null;
            }
        }

        /// <summary>
        /// Every branch calls onFinished, on success or failure, so the waiting coroutine always
        /// ends.
        /// </summary>
        private void DownloadDefaultSnapshot(Action onFinished)
        {
            // Snapshot couldn't be loaded
            if (m_currentHeaderData.shopItem == null)
            {
                // With no shop item, the thumbnail stays hidden from the earlier null texture.
                onFinished?.Invoke();
                return;
            }

            // Let's use main image from Image Params if applys
            if (m_currentHeaderData.shopItem.AdditionalImageParams != null)
            {
                // Delegate handling done loading image callback
                Action<bool, WebPImage> OnMainImageLoaded = delegate (bool success, WebPImage webPImage)
                {
                    // A failed or empty load leaves the current image as it is and only reports
                    // completion.
                    if (success)
                    {
                        if (webPImage != null)
                        {
                            SetSnapShotTextureTo(webPImage.Texture, delegate (Texture2D a)
                            {
                                // Releasing unloads the shop item's images owned by this panel.
                                m_currentHeaderData.shopItem.AdditionalImageParams.UnloadImages(this);
                            });
                        }
                    }

                    onFinished?.Invoke();
                };

                // Load main image (perhaps an override image is set and we should load that instead)
                if (string.IsNullOrEmpty(m_currentHeaderData.imageOverrideName))
                {
                    // The override name, when set, picks a different image from the same image
                    // params.
                    m_currentHeaderData.shopItem.AdditionalImageParams.LoadMainImage(OnMainImageLoaded, this);
                }
                else
                {
                    m_currentHeaderData.shopItem.AdditionalImageParams.LoadOverrideImage(
                        OnMainImageLoaded, m_currentHeaderData.imageOverrideName);
                }
            }
            else
            {
                // Otherwise let's load the standard thumbnail for the item!
                m_currentHeaderData.shopItem.GetThumbnail(this,
                    delegate (IThumbnailItem item)
                    {
                        if (item != null)
                        {
                            SetSnapShotTextureTo(item.Thumbnail, delegate (Texture2D a)
                            {
                                // The thumbnail lock taken for this panel is released when the
                                // texture is replaced or the panel is destroyed.
                                item.ReleaseThumbnailLock(this);
                            });
                        }

                        onFinished?.Invoke();
                    }
                );
            }
        }

        /// <summary>
        /// Always releases the previous texture first, so passing null hides the image and leaves
        /// nothing held.
        /// </summary>
        private void SetSnapShotTextureTo(Texture2D texture, Action<Texture2D> unloadCallback)
        {
            // Unload current snapshot texture
            UnloadSnapShot();

            // Require GARRAREX Image component
            if (m_thumbnailImage == null)
            {
                return;
            }

            // No thumbnail
            if (texture == null)
            {
                m_thumbnailImage.gameObject.SetActive(false);
                return;
            }

            // Store on local value
            m_thumbnail = texture;
            m_unloadCallback = unloadCallback;

            // Change dimensions of our area image to fit snapshot size
            float width = (float)m_thumbnail.width / m_thumbnail.height;
            RectTransform rectTransform = m_thumbnailImage.GetComponent<RectTransform>();
            Vector2 sizeDelta = rectTransform.sizeDelta;
            // Keeps the rect's height and sets width = height × texture aspect; a 1024×512 texture
            // in a 200-high rect gets a width of 400.
            sizeDelta.x = sizeDelta.y * width;
            rectTransform.sizeDelta = sizeDelta;

            // Set snapshot texture to image
            m_thumbnailImage.SetTexture(m_thumbnail);

            m_thumbnailImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// On success the WebP texture is shown and disposed later through the unload callback; on
        /// failure it is disposed at once.
        /// </summary>
        private void SetImageCallback(bool successful, WebPImage image)
        {
            if (successful)
            {
                SetSnapShotTextureTo(image.Texture, delegate (Texture2D a) { image.DisposeTexture(); });
                return;
            }

            image.DisposeTexture();
        }

        private void UnloadSnapShot()
        {
            // Just in case...
            if (m_thumbnail != null)
            {
                // The owner's callback releases the texture. The photo service release runs only
                // when there is no callback and the service exists. Clearing m_thumbnail makes a
                // second call a no-op.
                m_unloadCallback.AttemptInvoke(m_thumbnail);

                // Let PhotoService handle lifecycle
                if (m_unloadCallback == null && Services.Ref.PhotoServiceManager.Exists)
                {
                    Services.PhotoServiceManager.ReleaseMediaEntry(m_thumbnail);
                }

                m_thumbnail = null;
                m_unloadCallback = null;
            }
        }
    }
}
