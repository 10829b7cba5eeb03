/*
 * Shows a panel that offers the player one shop badge, lets them apply it as their selected badge,
 * and then confirms it with a continue button. SetupPanel clears any earlier state through Reset,
 * checks that the first settings argument is a Settings object, then calls SetupUI. SetupUI fills
 * the texts and buttons, subscribes the handlers and waits for the avatar model to load. When the
 * model loads, the intro tweens start and a coroutine that makes the avatar point at the badge is
 * scheduled. Applying the badge switches to the confirmation view. Every way of closing goes
 * through Reset before the panel is popped, which unsubscribes the handlers and releases the badge
 * thumbnail lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// A panel that allows the users to equip a new badge
    /// </summary>
    public class Panel_EquipBadge : Panel_BaseMiniGame
    {
        /// <summary>
        /// Settings for the panel
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// The badge to equip
            /// </summary>
            public ShopItem Badge;
            
            /// <summary>
            /// The 'how to apply badge' text
            /// </summary>
            public string ApplyBadgeText;
            
            /// <summary>
            /// The apply button text
            /// </summary>
            public string ApplyBadgeButtonText;
            
            /// <summary>
            /// The apply later button text
            /// </summary>
            public string ApplyLaterButtonText;

            /// <summary>
            /// The background URL
            /// </summary>
            public string BackgroundURL = "";
            
            /// <summary>
            /// The apply later button background colour
            /// </summary>
            public string ApplyLaterButtonBackgroundColour;
            
            /// <summary>
            /// The apply badge button background colour
            /// </summary>
            public string ApplyBadgeButtonBackgroundColour = "#00FF96";
            
            /// <summary>
            /// The 'badge applied' message text
            /// </summary>
            public string BadgeAppliedMessage;
            
            /// <summary>
            /// The final continue button text
            /// </summary>
            public string ContinueButtonText;
            
            /// <summary>
            /// The final continue button background colour
            /// </summary>
            public string ContinueButtonBackgroundColour = "#00FF96";
            
            /// <summary>
            /// The avatar effect colour
            /// </summary>
            public string AvatarEffectColour;
            
            /// <summary>
            /// The avatar mood
            /// </summary>
            public Person.eMood AvatarMood;
            
            /// <summary>
            /// Should the Avakin lighting be enabled?
            /// </summary>
            public bool EnableAvakinLighting;
        }
        
        #region UI Variables
        /// <summary>
        /// Background image; it stays tinted black until its URL image finishes loading.
        /// </summary>
        [SerializeField]
        private GARRAREXImage m_BackgroundImg;
        
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TitleText;
        
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_MessageText;
        
        /// <summary>
        /// Shown with the message text before the badge is applied; hidden once it is applied.
        /// </summary>
        [SerializeField]
        private ButtonDataUI m_ApplyBadgeButtonData;
        
        [SerializeField]
        private ButtonDataUI m_ApplyLaterButtonData;
        
        /// <summary>
        /// Hidden until the badge is applied, then wired to close the panel.
        /// </summary>
        [SerializeField]
        private ButtonDataUI m_ContinueButtonData;
        
        /// <summary>
        /// Holds a localised note that is cleared when the badge-applied view is shown.
        /// </summary>
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_BadgeChangeInfoMessage;
        
        /// <summary>
        /// Avatar model; the intro animations start from its modelLoadedCallback.
        /// </summary>
        [Header("Avatar")]
        [SerializeField]
        private LKWDUIModel m_Model;
        
        /// <summary>
        /// Outer glow behind the avatar; its tint comes from Settings.AvatarEffectColour, and its x
        /// position is where the avatar model slides to.
        /// </summary>
        [SerializeField]
        private RawImage m_AvatarEffectImage;
        
        [SerializeField]
        private RawImage m_AvatarInnerEffectImage;

        /// <summary>
        /// Shows the player's name with the offered badge applied.
        /// </summary>
        [Header("Name Tag")]
        [SerializeField]
        private NameTagDataUI m_NameTag;

        /// <summary>
        /// Turned on by Reset and then set from Settings.EnableAvakinLighting in SetupUI.
        /// </summary>
        [Header("Direction Lighting")] 
        [SerializeField]
        private GameObject m_DirectionLightGo;

        /// <summary>
        /// Timings in seconds, all measured from model load. The move runs 0.2 to 1.0 s, the effect
        /// fade runs 0.8 to 1.3 s, and the pointing animation starts at 1.5 s, after both have
        /// finished.
        /// </summary>
        private const float m_EffectAnimationDelay = 0.8f;
        private const float m_EffectAnimationDuration = 0.5f;
        private const float m_AvatarPointAtBadgeAnimationDelay = 1.5f;
        private const float m_AvatarMoveAnimationDelay = 0.2f;
        private const float m_AvatarMoveAnimationDuration = 0.8f;
        /// <summary>
        /// Handle of the pending pointing coroutine, kept so Reset and SetBadgeAppliedView can stop
        /// it before it fires.
        /// </summary>
        private Coroutine m_AnimationCR = null;
        #endregion
        
        #region Internal Variables
        /// <summary>
        /// Clip path played by the pointing coroutine once its 1.5 s delay has passed.
        /// </summary>
        private static readonly string m_AvatarLoadedAnimation = "pose_14dayrewards01/pose_14dayrewards01";
        /// <summary>
        /// Clip path played once the badge has been applied.
        /// </summary>
        private static readonly string m_AppliedBadgeAnimation = "action_gunfingers/gunpoint_action";

        /// <summary>
        /// Null before setup and after Reset; SetupUI and the handlers read the badge and texts
        /// from it.
        /// </summary>
        private Settings m_CurrentSettings = null;
        private Action m_OnCloseButtonClickedCallback;
        #endregion
        
        #region Public Panel Handling
        /// <inheritdoc />
        public override bool SetupPanel(string panelID, int openedActionID, params object[] settings)
        {
            // Reset runs before the settings are checked. This clears the previous badge's
            // thumbnail lock and handler subscriptions even if this setup fails.
            base.SetupPanel(panelID, openedActionID, settings);
            
            Reset();

            // With no settings, or a first argument that is not Settings, the panel logs, pops
            // itself and returns false without building any UI.
            if (settings == null || settings.Length < 1)
            {
                LogService.LogError("Invalid settings parameters passed", null, "C:\\Users\\BuildUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\UI\\Overhaul\\Panel\\MiniGame\\Panel_EquipBadge.cs");
                Services.UIManager.Pop(this);
                return false;
            }
            
            if (!(settings[0] is Settings parsedSettings))
            {
                LogService.LogError("Invalid first settings parameter. Expected Settings", null, "C:\\Users\\BuildUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\UI\\Overhaul\\Panel\\MiniGame\\Panel_EquipBadge.cs");
                Services.UIManager.Pop(this);
                return false;
            }

            m_CurrentSettings = parsedSettings;
            
            // The hardware back action goes through the same close path as the apply-later button.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, HandleOnCloseButtonCallback);
            SetupUI();
            return true;
        }

        /// <inheritdoc/>
        protected override void OnBeforeHide()
        {
            base.OnBeforeHide();
            
            // The avatar model is hidden before the panel itself is hidden.
            m_Model.gameObject.SetActive(false);
        }

        /// <inheritdoc/>
        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();

            // Reset here unsubscribes from the model and buttons and releases the thumbnail lock,
            // so no callbacks reach a destroyed panel.
            Reset();
        }

        /// <inheritdoc />
        protected override void Awake()
        {
            base.Awake();
            
            // Checks the listed serialized references and reports the panel name and type if any
            // are missing. m_BackgroundImg and m_Model are not in the list, and other code
            // null-checks them.
            Brivator.Generic.VerifyObjects(
                ZString.Format("Not all objects are present within {0} ({1})!", name, typeof(Panel_EquipBadge)),
                m_TitleText,
                m_MessageText,
                m_ApplyBadgeButtonData,
                m_ApplyLaterButtonData,
                m_ContinueButtonData,
                m_BadgeChangeInfoMessage,
                m_NameTag,
                m_AvatarEffectImage,
                m_AvatarInnerEffectImage,
                m_DirectionLightGo
            );
        }
        #endregion

        #region Data Handling
        /// <summary>
        /// Resets the panel back to starting values
        /// </summary>
        private void Reset()
        {
            // Stopping the pending coroutine stops the pointing animation from playing on a panel
            // that has been reset or reused.
            if (m_AnimationCR != null)
            {
                StopCoroutine(m_AnimationCR);
                m_AnimationCR = null;
            }
            
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            
            if (m_Model != null)
            {
                // Unsubscribing here pairs with the += in SetupUI, so setting the panel up again
                // never adds the handler twice.
                m_Model.modelLoadedCallback -= HandleOnAvatarLoadedEvent;
            }

            if (m_TitleText != null)
            {
                m_TitleText.text = string.Empty;
            }
            
            if (m_MessageText != null)
            {
                m_MessageText.text = string.Empty;
            }

            // The lock is released through the stored settings. That is why m_CurrentSettings is
            // cleared only at the end of this method.
            if (m_CurrentSettings?.Badge != null)
            {
                m_CurrentSettings.Badge.ReleaseThumbnailLock(this);
            }

            if (m_AvatarEffectImage != null && m_AvatarEffectImage.gameObject.activeInHierarchy)
            {
                m_AvatarEffectImage.gameObject.SetActive(false);
            }

            if (m_NameTag != null)
            {
                m_NameTag.Reset();
                m_NameTag.gameObject.SetActive(false);
            }

            // Each button is reset, hidden and unsubscribed from the handler that SetupUI or
            // SetBadgeAppliedView attached.
            if (m_ContinueButtonData != null)
            {
                m_ContinueButtonData.Reset();
                m_ContinueButtonData.SetVisibility(false);
                m_ContinueButtonData.OnButtonClickedEvent -= HandleOnCloseButtonCallback;
            }
            
            if (m_ApplyBadgeButtonData != null)
            {
                m_ApplyBadgeButtonData.Reset();
                m_ApplyBadgeButtonData.SetVisibility(false);
                m_ApplyBadgeButtonData.OnButtonClickedEvent -= HandleOnApplyBadgeButtonClicked;
            }

            if (m_ApplyLaterButtonData != null)
            {
                m_ApplyLaterButtonData.Reset();
                m_ApplyLaterButtonData.SetVisibility(false);
                m_ApplyLaterButtonData.OnButtonClickedEvent -= HandleOnCloseButtonCallback;
            }

            if (m_DirectionLightGo != null)
            {
                m_DirectionLightGo.SetActive(true);
            }
            
            m_CurrentSettings = null;
        }
        
        /// <summary>
        /// Sets up the UI within the panel
        /// </summary>
        private void SetupUI()
        {
            // Returns early when there are no settings or the badge is null; this property pattern
            // covers both cases.
            if (m_CurrentSettings is not { Badge: { } })
            {
                return;
            }
            
            if (m_TitleText != null)
            {
                m_TitleText.text = m_CurrentSettings.Badge.Name;
            }

            if (m_MessageText != null)
            {
                m_MessageText.text = m_CurrentSettings.ApplyBadgeText;
            }
            
            if (m_BadgeChangeInfoMessage != null)
            {
                m_BadgeChangeInfoMessage.text = Localisation.GetText("Badge_screen_2_note");
            }

            // Uses the Unity object bool conversion, so a destroyed button counts as absent as
            // well as a null one.
            if (m_ApplyBadgeButtonData)
            {
                m_ApplyBadgeButtonData.Setup(m_CurrentSettings.ApplyBadgeButtonText);
                m_ApplyBadgeButtonData.SetBackgroundColour(UIUtils.GetColourFromHTML(Color.white, m_CurrentSettings.ApplyBadgeButtonBackgroundColour));
                m_ApplyBadgeButtonData.SetVisibility(true);
                m_ApplyBadgeButtonData.OnButtonClickedEvent += HandleOnApplyBadgeButtonClicked;
            }

            if (m_ApplyLaterButtonData != null)
            {
                m_ApplyLaterButtonData.Setup(m_CurrentSettings.ApplyLaterButtonText);
                m_ApplyLaterButtonData.SetVisibility(true);
                m_ApplyLaterButtonData.OnButtonClickedEvent += HandleOnCloseButtonCallback;

                // The background colour is applied only when one is given; otherwise the button
                // keeps its existing colour.
                if (!string.IsNullOrEmpty(m_CurrentSettings.ApplyLaterButtonBackgroundColour))
                {
                    m_ApplyLaterButtonData.SetBackgroundColour(UIUtils.GetColourFromHTML(Color.black, m_CurrentSettings.ApplyLaterButtonBackgroundColour));
                }
            }
            
            // Skipped when BackgroundURL is empty, its default. The image is tinted black during
            // the load, and OnBackgroundLoaded tints it white to show the image, or leaves it
            // black if the load fails.
            if (!string.IsNullOrEmpty(m_CurrentSettings.BackgroundURL) && m_BackgroundImg != null)
            {
                m_BackgroundImg.LoadImage(m_CurrentSettings.BackgroundURL, OnBackgroundLoaded);
                m_BackgroundImg.color = Color.black;
            }

            if (m_Model != null)
            {
                // The avatar intro waits for this callback, so the tweens and the coroutine start
                // only once the model exists.
                m_Model.modelLoadedCallback += HandleOnAvatarLoadedEvent;
            }
            
            if (m_AvatarEffectImage != null)
            {
                m_AvatarEffectImage.color = UIUtils.GetColourFromHTML(Color.white, m_CurrentSettings.AvatarEffectColour);
            }
            
            if (m_NameTag != null)
            {
                var player = Services.User;
                m_NameTag.gameObject.SetActive(true);
                // The callback ignores its bool. It sets up the name tag for the current user and
                // then puts the offered badge texture on it, reading m_CurrentSettings when it
                // runs rather than at this point.
                m_NameTag.SetDefaultBadgeTexture(player, delegate(bool b)
                {
                    m_NameTag.Setup(player, LifeSettings.ChatColour);
                    if (m_CurrentSettings.Badge != null)
                    {
                        m_NameTag.gameObject.SetActive(true);
                        m_NameTag.SetBadgeTexture(m_CurrentSettings.Badge, Services.User.XPLevel, false);
                    }
                });
            }

            if (m_DirectionLightGo != null)
            {
                m_DirectionLightGo.SetActive(m_CurrentSettings.EnableAvakinLighting);
            }
        }

        /// <summary>
        /// Called when the background has been loaded
        /// </summary>
        /// <param name="success">Whether the image was loaded or not</param>
        private void OnBackgroundLoaded(bool success)
        {
            // A white tint shows the loaded image with its own colours; black hides a failed load.
            m_BackgroundImg.color = success ? Color.white : Color.black;
        }
        #endregion

        #region Panel Callbacks
        /// <summary>
        /// Called when the close button is pressed
        /// </summary>
        private void HandleOnCloseButtonCallback()
        {
            m_OnCloseButtonClickedCallback?.Invoke();

            Reset();
            Services.UIManager.Pop(this);
        }
        
        /// <summary>
        /// Sets the badge applied view up
        /// </summary>
        private void SetBadgeAppliedView()
        {
            // A click during the first 1.5 s cancels the pending pointing animation, so it cannot
            // replace the applied-badge animation started below.
            if (m_AnimationCR != null)
            {
                StopCoroutine(m_AnimationCR);
                m_AnimationCR = null;
            }
            
            if (m_CurrentSettings != null)
            {
                if (m_MessageText != null)
                {
                    m_MessageText.text = m_CurrentSettings.BadgeAppliedMessage;
                }

                if (m_ApplyBadgeButtonData != null)
                {
                    m_ApplyBadgeButtonData.SetVisibility(false);
                }

                if (m_ApplyLaterButtonData != null)
                {
                    m_ApplyLaterButtonData.SetVisibility(false);
                }

                if (m_BadgeChangeInfoMessage != null)
                {
                    m_BadgeChangeInfoMessage.text = string.Empty;
                }

                if (m_ContinueButtonData != null)
                {
                    m_ContinueButtonData.SetVisibility(true);
                    m_ContinueButtonData.Setup(m_CurrentSettings.ContinueButtonText);
                    m_ContinueButtonData.SetBackgroundColour(UIUtils.GetColourFromHTML(Color.white, m_CurrentSettings.ContinueButtonBackgroundColour));
                    m_ContinueButtonData.OnButtonClickedEvent += HandleOnCloseButtonCallback;
                }
                
                if (m_Model != null)
                {
                    AvakinUIHelper.PlayAnimation(m_Model.AvakinController, m_AppliedBadgeAnimation);
                }
            }
        }
        
        /// <summary>
        /// Called when the apply badge button is clicked
        /// </summary>
        /// <param name="buttonData">The button that was clicked</param>
        private void HandleOnApplyBadgeButtonClicked(ButtonDataUI buttonData)
        {
            // Sets the badge ID on the user, passes it to the badges manager's update method, then
            // to its save method, and only after that changes the view. This handler is subscribed
            // only after SetupUI has confirmed that the settings and badge are present.
            Services.User.SelectedBadgeId = m_CurrentSettings.Badge.ID;
            Services.BadgesManager.UpdateSelectedBadge(m_CurrentSettings.Badge.ID);
            Services.BadgesManager.SaveSelectedBadgeData(m_CurrentSettings.Badge.ID);
            
            SetBadgeAppliedView();
        }
        
        /// <summary>
        /// Called when the close button is pressed
        /// </summary>
        private void HandleOnCloseButtonCallback(ButtonDataUI buttonData)
        {
            m_OnCloseButtonClickedCallback?.Invoke();

            Reset();
            Services.UIManager.Pop(this);
        }
        
        /// <summary>
        /// Called when the avatar has loaded
        /// </summary>
        private void HandleOnAvatarLoadedEvent()
        {
            // Sets the configured mood first. The coroutine later changes it to Happy when the
            // pointing animation starts.
            m_Model.AvakinController.ChangeMood(ConvertPersonMood(m_CurrentSettings.AvatarMood));
            PlayAvatarIntroAnimation();
            m_AnimationCR = StartCoroutine(PlayAvatarPointAtBadgeAnimation());
        }
        
        /// <summary>
        /// Takes the mood from the person and turns it into an avakin mood
        /// </summary>
        /// <param name="mood">The mood to convert</param>
        /// <returns>The converted mood</returns>
        private static eMood ConvertPersonMood(Person.eMood mood)
        {
            // Each listed Person mood maps to the matching mood of the same name, except Sexy,
            // which maps to Seductive. Any other value falls back to Happy.
            return mood switch
            {
                Person.eMood.Neutral => eMood.Neutral,
                Person.eMood.Happy => eMood.Happy,
                Person.eMood.Sad => eMood.Sad,
                Person.eMood.Ecstatic => eMood.Ecstatic,
                Person.eMood.Bored => eMood.Bored,
                Person.eMood.Angry => eMood.Angry,
                Person.eMood.Sexy => eMood.Seductive,
                Person.eMood.Surprised => eMood.Surprised,
                _ => eMood.Happy
            };
        }

        /// <summary>
        /// Plays the animation for the avatar pointing at the badge
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayAvatarPointAtBadgeAnimation()
        {
            // Waits 1.5 s after model load, so the intro move (which ends at 1.0 s) and the effect
            // fade (which ends at 1.3 s) are finished.
            yield return new WaitForSeconds(m_AvatarPointAtBadgeAnimationDelay);
            
            if (m_Model != null)
            {
                if (m_Model.AvakinController != null)
                {
                    m_Model.AvakinController.ChangeMood(eMood.Happy);
                }
                
                AvakinUIHelper.PlayAnimation(m_Model.AvakinController, m_AvatarLoadedAnimation);
            }
        }
        
        /// <summary>
        /// Plays the animation to move the avatar next to the badge
        /// </summary>
        private void PlayAvatarMoveAnimation()
        {
            if (m_Model != null)
            {
                // After a 0.2 s interval, slides the model horizontally over 0.8 s with OutCubic
                // easing to the effect image's current x. Only the x coordinate changes.
                var seq = DOTween.Sequence();
                seq.PrependInterval(m_AvatarMoveAnimationDelay);
                seq.Append(m_Model.transform.DOMoveX(m_AvatarEffectImage.transform.position.x, m_AvatarMoveAnimationDuration)
                    .SetEase(Ease.OutCubic)
                );
            }
        }

        /// <summary>
        /// Plays the effect animation to fade into view
        /// </summary>
        private void PlayEffectFadeInAnimation()
        {
            if (m_AvatarInnerEffectImage != null)
            {
                // The target colour keeps the current tint at full alpha. The image is then set to
                // the same colour at zero alpha, activated, and after 0.8 s faded to the target
                // over 0.5 s.
                var colour = m_AvatarInnerEffectImage.color;
                colour.a = 1.0f;

                var startColour = m_AvatarInnerEffectImage.color;
                startColour.a = 0.0f;
                m_AvatarInnerEffectImage.color = startColour;
                m_AvatarInnerEffectImage.gameObject.SetActive(true);
                
                var seq = DOTween.Sequence();
                seq.SetDelay(m_EffectAnimationDelay);
                seq.Append(m_AvatarInnerEffectImage.DOColor(colour, m_EffectAnimationDuration));
            }
            
            if (m_AvatarEffectImage != null)
            {
                // The outer effect follows the same steps. Its current tint is the
                // AvatarEffectColour set in SetupUI, so the fade ends on that colour at full
                // alpha.
                var colour = m_AvatarEffectImage.color;
                colour.a = 1.0f;

                var startColour = m_AvatarEffectImage.color;
                startColour.a = 0.0f;
                m_AvatarEffectImage.color = startColour;
                m_AvatarEffectImage.gameObject.SetActive(true);
                
                var seq = DOTween.Sequence();
                seq.SetDelay(m_EffectAnimationDelay);
                seq.Append(m_AvatarEffectImage.DOColor(colour, m_EffectAnimationDuration));
            }
        }
        
        /// <summary>
        /// Plays the avatar intro animation
        /// </summary>
        private void PlayAvatarIntroAnimation()
        {
            // The move and the fade start at the same moment and overlap according to their
            // delays; the name tag animations start alongside them.
            PlayAvatarMoveAnimation();
            PlayEffectFadeInAnimation();
            if (m_NameTag != null)
            {
                m_NameTag.PlayBadgeAnimation();
                m_NameTag.PlayFadeInAnimation();
            }
        }
        #endregion
    }
}
