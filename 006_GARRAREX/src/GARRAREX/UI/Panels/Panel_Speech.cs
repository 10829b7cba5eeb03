/*
 * Shows a speech-bubble panel with a character image, text with an optional title, an optional
 * extra image, an optional small icon and optional accept/decline buttons. Setup stores the
 * SpeechData and fills in texts, images, colours, callbacks and the text's maximum width. The
 * button and back-key handlers read that stored data, so Setup must run before any of them. The
 * show tween slides the panel up from below and then scales the bubble in; the hide tween reverses
 * this. Each handler sends a LoginNewTutorials event when the data has an ID. Decline and overlay
 * taps end in Dismiss, which advances NUXManager's page for NUX speech, and after hiding
 * NUXManager is asked to process its queue.
 */
using Cysharp.Text;
using DG.Tweening;
using GARRAREX.Metrics;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public class Panel_Speech : Panel_BaseMiniGame
    {
        /// <summary>
        /// Graphics that Setup recolours for streaming or default speech; OnTweenShow also forces
        /// their alpha back to 1.
        /// </summary>
        [SerializeField] List<Graphic> m_Text;
        [SerializeField] GARRAREXTextMeshProUGUI m_MainText;
        [SerializeField] GARRAREXButton m_DeclineButton;
        [SerializeField] GARRAREXButton m_AcceptButton;
        [SerializeField] GameObject m_MiscIcon;
        [SerializeField] GameObject m_Stream;
        [SerializeField] WebPImageSO m_DefaultWebpImageSO;
        [SerializeField] GARRAREXImage m_Image;
        [SerializeField] Image m_Background;
        [SerializeField] RectTransform m_BubbleTrans;
        [SerializeField] GameObject m_ButtonsParent;

        [Header("Colour")]
        [SerializeField] Color m_DefaultBackgroundColour = Color.white;
        [SerializeField] Color m_DefaultTextColour = Color.black;
        [SerializeField] Color m_AltBackgroundColour = Color.white;
        [SerializeField] Color m_AltTextColour = Color.black;

        [Header("Page number")]
        [SerializeField] GARRAREXButton m_BtnNext;
        [SerializeField] GARRAREXButton m_BtnPrev;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtPageNumber;

        [Header("Additional Image")]
        [SerializeField] GARRAREXImage m_ImgAdditionalImageShadow;
        [SerializeField] GARRAREXImage m_ImgAdditionalImageBorder;
        [SerializeField] GARRAREXImage m_ImgAdditionalImageBackground;
        [SerializeField] GARRAREXImage m_ImgAdditionalImage;
        [SerializeField] RectTransform m_AdditionalImageParentRect;
        [SerializeField] RectTransform m_AdditionalImageRect;
        [SerializeField] Mask m_AdditionalImageMask;

        [Header("Layout Groups")]
        [SerializeField] RectTransform m_BodyRect;
        [SerializeField] HorizontalOrVerticalLayoutGroup[] m_LayoutGroups;

        /// <summary>
        /// Set only by Setup. AppendTitle, Dismiss and OnBeforeShow read it, and the click handlers
        /// dereference it without a null check.
        /// </summary>
        SpeechData m_Data;

        /// <summary>
        /// Kept so that LoadNUXCharacterImage can skip reloading the same URL and can free the
        /// texture when the image changes or the panel is destroyed.
        /// </summary>
        WebPImage m_NUXCharacterWebPImage;
        WebPImage m_MiscIconWebPImage;
        GARRAREXTextMeshProUGUI m_DeclineText;
        GARRAREXTextMeshProUGUI m_AcceptText;
        Image m_MiscIconImage;

        /// <summary>
        /// The main text as Setup left it, title included. AppendText builds from this copy, so
        /// each call replaces the previous appended part instead of stacking; ReplaceText and Next
        /// do not update it.
        /// </summary>
        string m_DefaultText;

        #region Callbacks
        Action m_OnDeclineCallback;
        Action m_OnAcceptCallback;
        Action m_OnDismissCallback;
        #endregion

        #region Override
        public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }
        public override eBackgroundFaderType BackgroundFaderType { get { return eBackgroundFaderType.Black; } }
        public override bool IsUnique { get { return false; } }
        #endregion

        #region Property
        /// <summary>
        /// When false, OnClick ignores overlay taps entirely: it sends no event and does not
        /// dismiss.
        /// </summary>
        public bool OverlayClickEnabled { get; set; } = true;

        public bool IsTweening
        {
            get { return ((AnimationState == eAnimationState.Showing || AnimationState == eAnimationState.Hiding) ? true : false); }
        }
        #endregion

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();

            // Assumes each button and the misc icon have a matching child component; the cached
            // labels are filled in by Setup.
            m_AcceptText = m_AcceptButton.transform.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
            m_DeclineText = m_DeclineButton.transform.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
            m_MiscIconImage = m_MiscIcon.GetComponentInChildren<Image>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            DisposeImage();
        }
        #endregion

        #region Panel
        protected override void OnBeforeShow(bool showAnimation)
        {
            // No Data Audio Url
            if (m_Data?.AudioURL == null)
            {
                Services.SFXManager.PlaySound(global::SFXManager.eButtonType.NUXAppear);
            }
            // The back key behaves like Decline while the panel is shown; OnAfterHide removes this
            // registration.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnDecline);
        }

        protected override void OnAfterHide()
        {
            // The Exists check avoids touching NUXManager when that service is not present.
            if (Services.Ref.NUXManager.Exists)
            {
                Services.NUXManager.ProcessQueue();
            }

            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
        }

        protected override void OnTweenShow(Action finishedCallback)
        {
            // The panel starts 1000 units below its resting spot with the bubble at zero scale.
            // The sequence runs its steps one after another: a 0.6 s slide, then a 0.25 s bubble
            // scale, so finishedCallback fires after about 0.85 s.
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector3(0, -1000, 0);

            m_BubbleTrans.localScale = Vector3.zero;

            // Restores full alpha but keeps each graphic's RGB, undoing any earlier fade.
            for (int i = 0; i < m_Text.Count; i++)
            {
                m_Text[i].color = new Color(m_Text[i].color.r, m_Text[i].color.g, m_Text[i].color.b, 1);
            }

            Sequence sequence = DOTween.Sequence();
            sequence.Append(rectTransform.DOAnchorPos(Vector3.zero, 0.6f));
            sequence.Append(m_BubbleTrans.DOScale(1, 0.25f));
            sequence.OnComplete(() =>
            {
                finishedCallback.AttemptInvoke();
            });
        }

        protected override void OnTweenHide(Action finishedCallback)
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            Interactable = true;
            StartCoroutine(OnTweenHideCR(finishedCallback));
        }

        /// <summary>
        /// Slides the panel down for 0.25 s, then shrinks the bubble for 0.25 s. Each wait matches
        /// its tween's duration, so the tweens run in sequence and the callback fires after about
        /// 0.5 s, once both have finished.
        /// </summary>
        IEnumerator OnTweenHideCR(Action finishedCallback)
        {
            GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -1000, 0), 0.25f);
            yield return new WaitForSeconds(0.25f);
            m_BubbleTrans.DOScale(0, 0.25f);
            yield return new WaitForSeconds(0.25f);
            finishedCallback.AttemptInvoke();
        }
        #endregion

        #region NUXUI
        /// <summary>
        /// Must run before the panel is shown or clicked, since the show hook and handlers read the
        /// stored data and callbacks. The Localise flag decides whether the main, title and button
        /// texts are looked up through Brivator.Localisation or used as given.
        /// </summary>
        public void Setup(SpeechData data)
        {
            m_Data = data;

            string mainText = data.Localise ? Brivator.Localisation.GetText(data.MainText) : data.MainText;
            // AppendTitle reads m_Data, which is why m_Data is assigned first.
            m_MainText.text = AppendTitle(mainText);
            m_DefaultText = m_MainText.text;
            if (data.AdditionalImage != null)
            {
                m_AdditionalImageParentRect.gameObject.SetActive(true);
                m_ImgAdditionalImage.LoadImage(data.AdditionalImage.ImageURL);
                // The border is shown only when a background is used and the border colour is not
                // fully transparent. The shadow needs both a background and the shadow flag.
                m_ImgAdditionalImageBorder.gameObject.SetActive(data.AdditionalImage.UseBackground &&
                                                     data.AdditionalImage.BorderColour.a > 0.0f);
                m_ImgAdditionalImageShadow.gameObject.SetActive(data.AdditionalImage.UseBackground &&
                                                     data.AdditionalImage.BackgroundShadow);
                m_ImgAdditionalImageBackground.enabled = data.AdditionalImage.UseBackground;
                m_AdditionalImageMask.enabled = data.AdditionalImage.UseBackground;
                if (data.AdditionalImage.UseBackground)
                {
                    m_ImgAdditionalImageBackground.color = data.AdditionalImage.BackgroundColour;
                    m_ImgAdditionalImageBorder.color = data.AdditionalImage.BorderColour;
                }

                m_AdditionalImageParentRect.sizeDelta = data.AdditionalImage.OuterSize;
                m_AdditionalImageParentRect.anchoredPosition = data.AdditionalImage.Position;
                // With InnerSize, the image gets a fixed size centred in its parent. Otherwise it
                // stretches to fill the parent, inset 4 units on each side when a background is
                // drawn. Example: an outer size of 200x200 with a background gives a 192x192
                // image.
                if (data.AdditionalImage.InnerSize != null)
                {
                    m_AdditionalImageRect.SetAnchor(AnchorPresets.MiddleCenter);
                    m_AdditionalImageRect.sizeDelta = data.AdditionalImage.InnerSize.Value;
                }
                else
                {
                    m_AdditionalImageRect.SetAnchor(AnchorPresets.StretchAll);
                    Vector2 imagePadding = data.AdditionalImage.UseBackground
                            ? new Vector2(4.0f, 4.0f) // these values must match the shadow effect
                            : Vector2.zero;
                    m_AdditionalImageRect.offsetMin = imagePadding;
                    m_AdditionalImageRect.offsetMax = imagePadding;
                }
            }
            else
            {
                m_AdditionalImageParentRect.gameObject.SetActive(false);
            }
            // There are three cases. With both callbacks, the buttons parent and both buttons are
            // shown with their labels. With only one callback, the parent is hidden and decline
            // falls back to that callback; with only OnAccept, both point to it. With neither,
            // everything is hidden and both callbacks are cleared.
            bool hasButtons = data.OnDecline != null && data.OnAccept != null;
            if (data.OnDecline != null || data.OnAccept != null)
            {
                m_ButtonsParent.SetActive(hasButtons);
                if (hasButtons)
                {
                    m_AcceptButton.gameObject.SetActive(true);
                    m_DeclineButton.gameObject.SetActive(true);
                    m_AcceptText.text = data.Localise ? Brivator.Localisation.GetText(data.AcceptButtonText) : data.AcceptButtonText;
                    m_DeclineText.text = data.Localise ? Brivator.Localisation.GetText(data.DeclineButtonText) : data.DeclineButtonText;
                }

                m_OnAcceptCallback = data.OnAccept;

                // If we do not want a 'decline' button, we can pretend that the 'accept' button is the thing we want to invoke when we press it
                m_OnDeclineCallback = data.OnDecline ?? data.OnAccept;
            }
            else
            {
                m_ButtonsParent.SetActive(false);
                m_AcceptButton.gameObject.SetActive(false);
                m_DeclineButton.gameObject.SetActive(false);

                m_OnAcceptCallback = null;
                m_OnDeclineCallback = null;
            }

            // Without a full button pair, dismissing falls back to the decline callback, so the
            // back key or an overlay tap still runs the single action. Example: only OnAccept is
            // set and OnDismiss is null, so dismiss, decline and accept are the same delegate, and
            // OnDecline runs it once, through Dismiss.
            if (!hasButtons)
            {
                m_OnDismissCallback = data.OnDismiss ?? m_OnDeclineCallback;
            }
            else
            {
                m_OnDismissCallback = data.OnDismiss;
            }

            LoadNUXCharacterImage(data.ImageURL);

            if (data.AudioURL != null)
            {
                Services.SFXManager.HandleAudioUrl(data.AudioURL, false);
            }

            // Streaming speech shows the stream element and uses the alternate colours; every
            // other type uses the defaults.
            if (data.SpeechType == SpeechData.eSpeechType.Streaming)
            {
                m_Stream.SetActive(true);
                m_Background.color = m_AltBackgroundColour;

                for (int i = 0; i < m_Text.Count; i++)
                {
                    m_Text[i].color = m_AltTextColour;
                }
            }
            else
            {
                m_Stream.SetActive(false);
                m_Background.color = m_DefaultBackgroundColour;

                for (int i = 0; i < m_Text.Count; i++)
                {
                    m_Text[i].color = m_DefaultTextColour;
                }
            }

            // The icon stays hidden until LoadMiscIconRoutine has a texture, so a failed load
            // leaves it hidden.
            m_MiscIcon.SetActive(false);

            if (!string.IsNullOrEmpty(data.MiscIconURL))
            {
                StartCoroutine(LoadMiscIconRoutine(data.MiscIconURL));
            }

            // Text width is the body width, minus every layout group's horizontal padding and minus
            // each visible or requested side element plus one spacing. Example: body 800, two
            // groups padded 20+20 each, stream 60 with spacing 10: 800-40-40-70 = 650.
            float maxWidth = m_BodyRect.rect.width;

            for (int i = 0; i < m_LayoutGroups.Length; i++)
            {
                maxWidth -= m_LayoutGroups[i].padding.horizontal;
            }

            // The spacing is taken from the last layout group in the array, which must not be
            // empty.
            float layoutGroupSpacing = m_LayoutGroups[m_LayoutGroups.Length - 1].spacing;
            if (m_Stream.activeSelf)
            {
                maxWidth -= ((RectTransform)m_Stream.transform).rect.width + layoutGroupSpacing;
            }
            // This checks the URL rather than the icon's active state, because the icon is still
            // hidden while it loads but its space must be reserved now.
            if (!string.IsNullOrEmpty(data.MiscIconURL))
            {
                maxWidth -= ((RectTransform)m_MiscIcon.transform).rect.width + layoutGroupSpacing;
            }

            m_MainText.OverrideMaxExtent = new Vector2(maxWidth, 0);
        }

        /// <summary>
        /// Completion callback for the default image; on failure the field stays null, so the next
        /// Setup loads afresh.
        /// </summary>
        void OnLocalWebPImageLoaded(bool success, WebPImage image)
        {
            if (success)
            {
                m_NUXCharacterWebPImage = image;
                CalculateImageWidthFromHeight(image);
            }
        }

        /// <summary>
        /// Fixes the image height at 460 and derives the width from the texture's aspect ratio.
        /// Example: a 512x256 texture has ratio 2, so the width becomes 920; the computed value is
        /// applied as the width.
        /// </summary>
        void CalculateImageWidthFromHeight(WebPImage webPImage)
        {
            int textureWidth = webPImage.Texture.width;
            int textureHeight = webPImage.Texture.height;

            float aspectRatio = textureWidth / (float)textureHeight;

            int imageHeight = (int)(460f * aspectRatio);

            m_Image.rectTransform.SetWidth(imageHeight);
        }

        /// <summary>
        /// There are four cases. If the loaded image already has this URL, nothing happens. If an
        /// image is loaded and the URL is empty, it is freed and the default image is shown. If
        /// nothing is loaded and the URL is empty, nothing happens. Otherwise the old images are
        /// freed and the new URL is loaded.
        /// </summary>
        void LoadNUXCharacterImage(string lImageURL)
        {
            bool hasValidImageURL = !string.IsNullOrEmpty(lImageURL);

            if (m_NUXCharacterWebPImage != null)
            {
                if (m_NUXCharacterWebPImage.URL.Equals(lImageURL))
                {
                    return;
                }

                if (!hasValidImageURL)
                {
                    m_NUXCharacterWebPImage.DisposeTexture();
                    m_NUXCharacterWebPImage = null;
                    m_Image.SetLocalWebPImage(m_DefaultWebpImageSO, OnLocalWebPImageLoaded);
                    return;
                }
            }
            else if (!hasValidImageURL)
            {
                return;
            }

            // DisposeImage also frees the misc icon's WebP texture, not only the character image.
            DisposeImage();

            if (string.IsNullOrEmpty(lImageURL))
            {
                return;
            }

            // The image stays invisible until loading ends, then fades in over 0.5 s whether or
            // not the load succeeded.
            m_Image.color = new Color(1, 1, 1, 0);

            m_NUXCharacterWebPImage = new WebPImage(lImageURL, false, 2);
            m_NUXCharacterWebPImage.LoadImage((bool lResult, WebPImage lWebPImage) =>
            {
                if (lResult)
                {
                    lWebPImage.Texture.wrapMode = TextureWrapMode.Clamp;
                    m_Image.SetTexture(lWebPImage.Texture);
                    CalculateImageWidthFromHeight(lWebPImage);
                }
                else
                {
                    LogService.LogError("Failed to Load NUX Image");
                }

                m_Image.DOFade(1, 0.5f);
            });
        }

        IEnumerator LoadMiscIconRoutine(string lIconURL)
        {
            bool lWaitingForImage;
            Texture2D lTexture = null;
            if (lIconURL.Contains("res://"))
            {
                string lResourcesPath = lIconURL;
                const string lResourcesPrefix = "://";
                int prefixIndex = lIconURL.IndexOf(lResourcesPrefix);
                if (prefixIndex > 0)
                {
                    lResourcesPath = lIconURL.Substring(prefixIndex + lResourcesPrefix.Length);
                }
                ResourceRequest lResourceRequest = Resources.LoadAsync<Texture2D>(lResourcesPath);
                yield return lResourceRequest;
                lTexture = lResourceRequest.asset as Texture2D;
            }
            else if (lIconURL.Contains("cdn://") || lIconURL.Contains("http://") || lIconURL.Contains("https://"))
            {
                // Frees the previous icon's texture before the field is replaced by the new load.
                if (m_MiscIconWebPImage != null)
                {
                    m_MiscIconWebPImage.DisposeTexture();
                }
                m_MiscIconWebPImage = new WebPImage(lIconURL, false, 2);
                lWaitingForImage = true;
                m_MiscIconWebPImage.LoadImage((bool success, WebPImage img) =>
                {
                    if (success)
                    {
                        lTexture = m_MiscIconWebPImage.Texture;
                    }
                    lWaitingForImage = false;
                });
                while (lWaitingForImage)
                {
                    yield return null;
                }
            }

            if (lTexture != null)
            {
                // Builds a sprite from the texture with its pivot at the bottom-left corner and
                // only then shows the icon.
                m_MiscIconImage.sprite = Sprite.Create(lTexture, lTexture.GetBoundingRect(), Vector2.zero);
                m_MiscIcon.SetActive(true);
            }

            yield break;
        }

        /// <summary>
        /// Releases both loaded WebP textures and clears the fields. This runs on destroy and
        /// before each new character image load.
        /// </summary>
        void DisposeImage()
        {
            if (m_NUXCharacterWebPImage != null)
            {
                m_NUXCharacterWebPImage.DisposeTexture();
                m_NUXCharacterWebPImage = null;
            }

            if (m_MiscIconWebPImage != null)
            {
                m_MiscIconWebPImage.DisposeTexture();
                m_MiscIconWebPImage = null;
            }
        }

        /// <summary>
        /// For NUX speech, asks NUXManager for its next page before running the dismiss callback.
        /// </summary>
        void Dismiss()
        {
            SpeechData data = m_Data;
            if (data != null && data.SpeechType == SpeechData.eSpeechType.NUX)
            {
                Services.NUXManager.ShowNextPage();
            }

            m_OnDismissCallback.AttemptInvoke();
        }

        /// <summary>
        /// Puts the title on its own line above the message. Example: title "Hi" and message "Go"
        /// give "Hi\nGo". Without a title, or before m_Data is set, the message is returned
        /// unchanged.
        /// </summary>
        string AppendTitle(string message)
        {
            if (m_Data != null && !string.IsNullOrEmpty(m_Data.TitleText))
            {

                message = ZString.Format("{0}\n{1}", m_Data.Localise ? Brivator.Localisation.GetText(m_Data.TitleText) : m_Data.TitleText, message);
            }

            return message;
        }

        /// <summary>
        /// Example: a stored text "A" and str "B" give "A\n\nB"; a later call with "C" gives
        /// "A\n\nC".
        /// </summary>
        public void AppendText(string str)
        {
            m_MainText.text = ZString.Format("{0}\n\n{1}", m_DefaultText, str);
        }

        public void ReplaceText(string str)
        {
            m_MainText.text = str;
        }

        /// <summary>
        /// Fades the text out over 0.25 s, swaps in the new message with its title, and rebuilds
        /// the parent's layout at once so its size is correct before the 0.25 s fade back in.
        /// </summary>
        public void Next(string message)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(m_MainText.DOFade(0, 0.25f).OnComplete(() =>
            {
                m_MainText.text = AppendTitle(message);
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_MainText.transform.parent.GetComponent<RectTransform>());
            }));
            sequence.Append(m_MainText.DOFade(1, 0.25f));
        }

        /// <summary>
        /// Toggles each button only when its state differs. With more than one page it shows
        /// "page/pageCount", such as "2/5", and turns the buttons parent on; with one page or fewer
        /// it hides only the number and leaves the parent as it was.
        /// </summary>
        public void SetPageButtons(bool next, bool prev, int page, int pageCount)
        {
            if (m_BtnNext.gameObject.activeSelf != next)
                m_BtnNext.gameObject.SetActive(next);

            if (m_BtnPrev.gameObject.activeSelf != prev)
                m_BtnPrev.gameObject.SetActive(prev);

            if (pageCount > 1)
            {
                m_TxtPageNumber.text = page + "/" + pageCount;

                m_TxtPageNumber.gameObject.SetActive(true);
                if (!m_ButtonsParent.activeSelf)
                    m_ButtonsParent.SetActive(true);
            }
            else
            {
                m_TxtPageNumber.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sends the "accept" event when an ID exists, then runs the accept callback. It does not
        /// call Dismiss itself.
        /// </summary>
        public void OnAccept()
        {
            LogService.Log("OnAccept");

            if (m_Data.ID != null)
            {
                LogService.Log("About to send accept");
                (new LoginNewTutorials(m_Data.ID, "accept")).Send();
            }
            else
            {
                LogService.Log("No Data ID");
            }
            m_OnAcceptCallback.AttemptInvoke();
        }

        /// <summary>
        /// This is also the back-key handler. The decline callback runs before Dismiss, unless it
        /// is also the dismiss callback, which Dismiss runs.
        /// </summary>
        public void OnDecline()
        {
            LogService.Log("OnDecline");
            if (m_Data.ID != null)
            {
                LogService.Log("About to send decline");
                (new LoginNewTutorials(m_Data.ID, "decline")).Send();
            }
            else
            {
                LogService.Log("No Data ID");
            }

            if (m_OnDeclineCallback != m_OnDismissCallback)
            {
                m_OnDeclineCallback.AttemptInvoke();
            }
            Dismiss();
        }

        /// <summary>
        /// An overlay tap sends "n/a" and dismisses without running the accept or decline
        /// callbacks.
        /// </summary>
        public void OnClick()
        {
            LogService.Log("OnClick");

            if (OverlayClickEnabled)
            {
                if (m_Data.ID != null)
                {
                    LogService.Log("About to send n/a");
                    (new LoginNewTutorials(m_Data.ID, "n/a")).Send();
                }
                else
                {
                    LogService.Log("No Data ID");
                }

                Dismiss();
            }
        }

        /// <summary>
        /// Only NUX speech reacts, by advancing NUXManager's page; every other type ignores the
        /// call.
        /// </summary>
        public void OnNext()
        {
            // NOTE: For NUX flow.
            switch (m_Data.SpeechType)
            {
                case SpeechData.eSpeechType.NUX:
                    Services.NUXManager.ShowNextPage();
                    break;
            }
        }

        public void OnPrev()
        {
            switch (m_Data.SpeechType)
            {
                case SpeechData.eSpeechType.NUX:
                    break;
            }
        }
        #endregion
    }
}
