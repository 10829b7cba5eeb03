/*
 * Shows and edits a group's settings: Initialise copies a GroupData into two text inputs, the
 * language and location flags, the interest labels and two privacy ticks, and each user
 * interaction is passed on to a public Action that the owner assigns. The panel itself only keeps
 * the privacy ticks consistent. It reads privacy back from which tick GameObject is active, so
 * IsPrivateGroup and IsApprovalRequired reflect the UI rather than the GroupData. Message and
 * description text arrive two frames after Initialise, while the other values are set at once.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Language = Brivator.Localisation.Language;

namespace GARRAREX.Groups
{
    public class Panel_GroupSettings : Panel
    {
        private const float PANEL_ANIMATE_IN = 0.25f;

        private const float PANEL_ANIMATE_OUT = 0.25f;

        [Header("Save Button")]
        [SerializeField]
        private GARRAREXButton m_BtnSave;

        [Header("Message Input")]
        [SerializeField]
        private GroupInputField m_MessageInputField;

        [Header("Description Input")]
        [SerializeField]
        private GroupInputField m_DescriptionInputField;

        [Header("Language")]
        [SerializeField]
        private GroupFlagComponent m_LanguageFlag;

        [Header("Location")]
        [SerializeField]
        private GroupFlagComponent m_LocationFlag;

        [Space]
        [SerializeField]
        private FlagGraphicsSO m_FlagGraphics;

        [Header("Interests")]
        [SerializeField]
        private List<GARRAREXTextMeshProUGUI> m_TxtInterest;

        [Header("Options (additional)")]
        [SerializeField]
        private GameObject m_PrivateTick;

        [SerializeField]
        private RectTransform m_ApproveRect;

        [SerializeField]
        private CanvasGroup m_ApproveCanvas;

        [SerializeField]
        private GameObject m_ApproveTick;

        [Header("Animation")]
        [SerializeField]
        private Transform AnimateTransform;

        [SerializeField]
        private CanvasGroup AnimateCanvas;

        public FlagGraphicsSO FlagData => this.m_FlagGraphics;

        /// <summary>
        /// Derived from the tick's own activeSelf, so the tick GameObject is the only store of this
        /// flag; SetPrivacy and OnPrivatePressed change it by toggling that object.
        /// </summary>
        public bool IsPrivateGroup => this.m_PrivateTick.activeSelf;

        public bool IsApprovalRequired => this.m_ApproveTick.activeSelf;

        public Action OnCancelAction;

        public Action OnSaveAction;

        public Action<string> OnMessageAction;

        public Action<string> OnDescriptionAction;

        public Action OnLanguageAction;

        public Action OnLocationAction;

        public Action<int> OnInterestAction;

        public Action OnPrivacyAction;

        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Blur;

        public void Initialise(GroupData data, GroupsConfig config)
        {
            // Input limits and change callbacks are set first, so the fields are configured before
            // SetMessage and SetDescription write into them two frames later.
            InitialiseInputFields(config);
            SetMessage(data.Message).Forget();
            SetDescription(data.Description).Forget();
            SetLanguage(data.Language);
            SetLocation(data.Location);
            SetInterest(data.Interests);
            SetPrivacy(data.Privacy);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Kills tweens on both animated targets and any tween whose target is this panel, so
            // no tween started in OnBeforeShow keeps running on destroyed objects.
            this.AnimateTransform.DOKill();
            this.AnimateCanvas.DOKill();
            DOTween.Kill(this);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            if (showAnimation)
            {
              // Scale starts at zero and grows to one with an OutBack overshoot while alpha fades
              // from 0 to 1, both over 0.25 seconds; without showAnimation, scale and alpha are
              // left as they were.
              this.AnimateTransform.localScale = Vector3.zero;
              this.AnimateTransform.DOScale(Vector3.one, PANEL_ANIMATE_IN).SetEase(Ease.OutBack);
              this.AnimateCanvas.alpha = 0.0f;
              this.AnimateCanvas.DOFade(1f, PANEL_ANIMATE_IN);
            }
        }

        public void SetLanguage(Language language) => this.m_LanguageFlag.SetLanguage(language, this.m_FlagGraphics);

        public void SetLocation(eFlagNames location) => this.m_LocationFlag.SetLocation(location, this.m_FlagGraphics);

        public void SetInterest(eInterests[] interests)
        {
            // Label i is written from interests[i]; an array longer than m_TxtInterest throws, and
            // labels past interests.Length keep their earlier text.
            for (int index = 0; index < interests.Length; ++index)
              this.m_TxtInterest[index].text = GroupData.GetInterestName(interests[index]);
        }

        private void SetPrivacy(GroupData.PrivacyState privacyState)
        {
            // Maps the state onto at most one active tick: OPEN clears both, PRIVATE sets only the
            // private tick, and REQUESTINVITE sets only the approval tick. Any other value leaves
            // both ticks as they were, but the approval alpha is still refreshed.
            switch (privacyState)
            {
              case GroupData.PrivacyState.OPEN:
                this.m_PrivateTick.SetActive(false);
                this.m_ApproveTick.SetActive(false);
                break;
              case GroupData.PrivacyState.PRIVATE:
                this.m_PrivateTick.SetActive(true);
                this.m_ApproveTick.SetActive(false);
                break;
              case GroupData.PrivacyState.REQUESTINVITE:
                this.m_PrivateTick.SetActive(false);
                this.m_ApproveTick.SetActive(true);
                break;
            }
            this.SetApprovalButtonAlpha();
        }

        /// <summary>
        /// Dims the approval option to half alpha while the group is private; OnApprovalPressed
        /// refuses the toggle in that same case.
        /// </summary>
        private void SetApprovalButtonAlpha() => this.m_ApproveCanvas.alpha = this.IsPrivateGroup ? 0.5f : 1f;

        private async UniTaskVoid SetMessage(string value)
        {
            // Waits two Update frames before writing the value, so code that reads the field right
            // after Initialise still sees its previous contents.
            await UniTask.DelayFrame(2, PlayerLoopTiming.Update);
            this.m_MessageInputField.SetInputValue(value);
        }

        private async UniTaskVoid SetDescription(string value)
        {
            await UniTask.DelayFrame(2, PlayerLoopTiming.Update);
            this.m_DescriptionInputField.SetInputValue(value);
        }

        private void InitialiseInputFields(GroupsConfig config)
        {
            this.m_MessageInputField.SetInputLimits(config.DescriptionLimits);
            this.m_MessageInputField.SetCallback(new Action<string>(this.OnMessageCallback));
            this.m_MessageInputField.SiftErrorKey = LocalisationKeys.GroupsInputSiftError;
            this.m_DescriptionInputField.SetInputLimits(config.DescriptionLimits);
            this.m_DescriptionInputField.SetCallback(new Action<string>(this.OnDescriptionCallback));
            this.m_DescriptionInputField.SiftErrorKey = LocalisationKeys.GroupsInputSiftError;
        }

        private void OnMessageCallback(string value) => this.OnMessageAction.AttemptInvoke(value);

        private void OnDescriptionCallback(string value) => this.OnDescriptionAction.AttemptInvoke(value);

        public void SetSaveInteractable(bool interactable) => this.m_BtnSave.interactable = interactable;

        public void OnCancelPressed() => this.OnCancelAction.AttemptInvoke();

        public void OnSavePressed() => this.OnSaveAction.AttemptInvoke();

        public void OnLanguagePressed() => this.OnLanguageAction.AttemptInvoke();

        public void OnLocationPressed() => this.OnLocationAction.AttemptInvoke();

        public void OnInterestsPressed(int index) => this.OnInterestAction.AttemptInvoke(index);

        public void OnPrivatePressed()
        {
            // Toggles private and clears the approval tick if it was on, so this path never leaves
            // both ticked; for example, approval on and private off becomes private on and
            // approval off. OnPrivacyAction fires only after the ticks and the alpha are updated.
            this.m_PrivateTick.SetActive(!this.IsPrivateGroup);
            if (this.IsApprovalRequired)
              this.m_ApproveTick.SetActive(false);
            this.SetApprovalButtonAlpha();
            this.OnPrivacyAction.AttemptInvoke();
        }

        public void OnApprovalPressed()
        {
            // While the group is private, approval cannot be toggled; a tooltip anchored to
            // m_ApproveRect is shown instead, and OnPrivacyAction is not raised.
            if (this.IsPrivateGroup)
            {
              Panel_TextTooltip.Spawn(this.m_ApproveRect, this, string.Empty, LocalisationKeys.GroupsApprovalRequiredTooltip);
              return;
            }
            this.m_ApproveTick.SetActive(!this.IsApprovalRequired);
            this.OnPrivacyAction.AttemptInvoke();
        }
    }
}
