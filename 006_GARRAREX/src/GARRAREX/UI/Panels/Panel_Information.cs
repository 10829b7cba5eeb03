/*
 * Shows a dialog with a title, body text, accept-button text and a thumbnail downloaded from a
 * URL. SetupPanel fills the labels, stores the accept action and starts a WebPImage load.
 * SetImageCallback then sizes the thumbnail to the texture's aspect ratio and shows it. Clicking
 * accept runs the stored action and then pops the panel. The downloaded texture stays in
 * m_thumbnail until a newer one replaces it or the panel is destroyed; at that point
 * UnloadSnapShot releases it.
 */
using System;
using Cysharp.Text;
using Brivator;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_Information : DialogPanel
    {
        private global::HeaderData m_currentHeaderData;
        /// <summary>
        /// Texture currently shown in the thumbnail, or null when none is shown; UnloadSnapShot
        /// releases it exactly once and then clears it.
        /// </summary>
        private Texture2D m_thumbnail;
        private Action<Texture2D> m_unloadCallback;
        /// <summary>
        /// Set by SetupPanel from the setup data and run by OnAcceptButtonClicked before the panel
        /// is popped.
        /// </summary>
        private Action m_acceptAction;

        [SerializeField] private Button m_acceptButton;

        [SerializeField] private global::GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_titleLabel;
        [SerializeField] private global::GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_bodyLabel;
        [SerializeField] private global::GARRAREX.UI.Components.GARRAREXTextMeshProUGUI m_acceptButtonLabel;

        [SerializeField] private global::GARRAREX.UI.Components.GARRAREXImage m_thumbnailImage;

        /// <summary>
        /// The most recent image load started by SetupPanel; its result arrives in
        /// SetImageCallback.
        /// </summary>
        private WebPImage m_CustomImage;

        public override eBackgroundFaderType BackgroundFaderType
        {
            get { return eBackgroundFaderType.Black; }
        }

        public override ePanelLocation PanelLocation
        {
            get { return ePanelLocation.Game; }
        }

        /// <summary>
        /// Plain data handed to SetupPanel: the three strings go straight into the labels, the URL
        /// feeds the thumbnail download, and the action becomes the accept action.
        /// </summary>
        public class InformationPanelSetup
        {
            public string m_titleLabel;
            public string m_bodyLabel;
            public string m_thumbnailImageURL;
            public string m_acceptText;
            public Action m_acceptAction;
        }

        /// <summary>
        /// Each VerifyObjects call checks a group of serialized references and builds a message
        /// naming this object and type; the button listener is added only after these checks.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Generic.VerifyObjects(
                ZString.Format("Not all 'Buttons' objects are present within {0} ({1})!", base.name,
                    typeof(Panel_Information)), m_acceptButton);
            Generic.VerifyObjects(
                ZString.Format("Not all 'Labels' objects are present within {0} ({1})!", base.name,
                    typeof(Panel_Information)), m_titleLabel, m_titleLabel, m_bodyLabel);
            Generic.VerifyObjects(
                ZString.Format("Not all 'Images' objects are present within {0} ({1})!", base.name,
                    typeof(Panel_Information)), m_thumbnailImage);

            HookupButtonEvents();
        }

        private void HookupButtonEvents()
        {
            if (m_acceptButton != null)
            {
                // Added once here in Awake, so each click calls OnAcceptButtonClicked exactly
                // once.
                m_acceptButton.onClick.AddListener(OnAcceptButtonClicked);
            }
        }

        private void OnAcceptButtonClicked()
        {
            if (m_acceptAction != null)
            {
                m_acceptAction.Invoke();
            }

            // The accept action runs before Pop, so it executes while this panel is still on the
            // UI stack.
            Services.UIManager.Pop(this);
        }

        protected override void OnAfterShow(bool shouldAnimate)
        {
            // When animating and no enabled Animator exists, the method returns before
            // base.OnAfterShow, so the base handling runs only when no animation was requested or
            // when the trigger was set.
            if (shouldAnimate)
            {
                if (m_Animator == null || !m_Animator.enabled)
                {
                    return;
                }

                m_Animator.SetTrigger("Show");
            }

            base.OnAfterShow(shouldAnimate);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the held thumbnail texture so it outlives the panel only through whatever
            // the unload callback and photo service keep.
            UnloadSnapShot();
        }

        public void SetupPanel(InformationPanelSetup setup)
        {
            // A null setup leaves the labels, action and thumbnail exactly as they were.
            if (setup != null)
            {
                m_titleLabel.text = setup.m_titleLabel;
                m_bodyLabel.text = setup.m_bodyLabel;
                m_acceptButtonLabel.text = setup.m_acceptText;
                m_acceptAction = setup.m_acceptAction;
                // A new WebPImage is created for each SetupPanel call; its result is delivered to
                // SetImageCallback.
                m_CustomImage = new WebPImage(setup.m_thumbnailImageURL);
                m_CustomImage.LoadImage(SetImageCallback);
            }
        }

        private void SetImageCallback(bool successful, WebPImage image)
        {
            // `this != null` uses Unity's overloaded equality, which is false once the component
            // is destroyed, so a download finishing after OnDestroy never touches the panel.
            if (successful && this != null)
            {
                // The previous thumbnail is released before the new texture is stored, so only one
                // texture is held at a time.
                UnloadSnapShot();
                this.m_thumbnail = image.Texture;
                // The float cast avoids integer division. For example, a 200x100 texture gives a
                // ratio of 2, and a rect height of 150 then becomes a width of 300.
                float textureRatio = (float)this.m_thumbnail.width / this.m_thumbnail.height;

                RectTransform rectTransform = m_thumbnailImage.GetComponent<RectTransform>();
                Vector2 sizeDelta = rectTransform.sizeDelta;
                // The height set in the layout is kept, and only the width follows the texture's
                // aspect ratio.
                sizeDelta.x = sizeDelta.y * textureRatio;
                rectTransform.sizeDelta = sizeDelta;

                m_thumbnailImage.SetTexture(m_thumbnail);
                m_thumbnailImage.gameObject.SetActive(true);
            }
            else
            {
                // On failure, or once the panel is destroyed, the download's texture is disposed,
                // and any thumbnail already shown stays as it was.
                image.DisposeTexture();
            }
        }

        /// <summary>
        /// Does nothing when no thumbnail is held. Otherwise it hands the texture to the unload
        /// callback, releases its media entry if the photo service exists, and clears the field.
        /// </summary>
        private void UnloadSnapShot()
        {
            if (this.m_thumbnail != null)
            {
                m_unloadCallback.AttemptInvoke(this.m_thumbnail);

                if (Services.Ref.PhotoServiceManager.Exists)
                {
                    Services.PhotoServiceManager.ReleaseMediaEntry(this.m_thumbnail);
                }

                // Clearing the field means a second call, for example from OnDestroy after a
                // replacement, does not release the same texture again.
                this.m_thumbnail = null;
            }
        }
    }
}
