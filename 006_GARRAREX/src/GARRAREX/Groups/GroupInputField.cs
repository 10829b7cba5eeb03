/*
 * Wraps a text input with a character counter, a status icon and optional server-side checks.
 * OnEndEdit trims the text, checks the minimum length, and then either reports straight away or
 * starts ValidateInput. ValidateInput runs sift validation, then an optional group-name
 * availability check, reports through the callback given to SetCallback, and sets the final icon.
 * The current icon state decides what tapping the icon does in OnBtnPressed. While the component
 * is enabled, a per-frame loop shows the scrollbar only when the content overflows.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.Groups
{
    public class GroupInputField : MonoBehaviour
    {
        private enum IconType
        {
            Edit,
            MinimumLength,
            Validating,
            FailedValidation,
            FailedNameCheck
        }

        private const string SpriteEdit = "local://Common/EditableIcon";
        private const string SpriteLoading = "local://Common/Loading";
        private const string SpriteWarning = "local://Common/warning_icon";

        [SerializeField]
        private LKWDTMPInputField m_InputField;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtInputLimit;
        [SerializeField]
        private Scrollbar m_Scrollbar;
        [SerializeField]
        private GARRAREXImage m_ImgIcon;
        [SerializeField]
        private RectTransform m_RectIcon;
        [Header("Colors")]
        [SerializeField]
        private Color EditColor = new Color(0.718f, 0.718f, 0.718f);
        [SerializeField]
        private Color InvalidColor = new Color(1f, 0.34f, 0f);
        [Header("Sift Validation")]
        [SerializeField]
        private bool m_SiftValidation = true;
        [SerializeField]
        private WebServices.eSiftType m_SiftType;
        [Header("Check Group Name Exists")]
        [SerializeField]
        private bool m_CheckNameExists;

        /// <summary>
        /// The default of 32 stays until SetInputLimits runs, and that call also copies it to the
        /// field's characterLimit.
        /// </summary>
        private int m_MaximumLimit = 32;
        private int m_MinimumLimit;
        /// <summary>
        /// Starts as Edit, the enum's first member, so a first SetIconState(Edit) returns early and
        /// loads no sprite.
        /// </summary>
        private IconType m_CurrentIconType;
        /// <summary>
        /// Only the Validating state creates this tween. It is killed on every state change, on
        /// disable and on destroy.
        /// </summary>
        private Tweener m_LoadingTween;
        private Action<string> OnInputEditEnded;

        /// <summary>
        /// Owns the cancellation of the scrollbar polling loop started in EnableScrollUpdate.
        /// </summary>
        private CancellationTokenSource CancelToken { get; set; }
        public bool IsInputValid { get; private set; }
        public bool IsNameAvailable { get; private set; }

        public string InputValue { get; private set; }

        public LocalisationKey SiftErrorKey { get; set; }

        public LocalisationKey CheckNameKey { get; set; }

        private void Awake()
        {
        }

        private void OnDestroy()
        {
            m_LoadingTween.Kill(complete: false);
        }

        private void OnEnable()
        {
            EnableScrollUpdate();
        }

        private void OnDisable()
        {
            m_LoadingTween.Kill(complete: false);
            DisableScrollUpdate();
        }

        public void SetCallback(Action<string> callback)
        {
            OnInputEditEnded = callback;
        }

        public void SetInputLimits(int maxCount, int minCount)
        {
            m_MinimumLimit = minCount;
            m_MaximumLimit = maxCount;
            m_InputField.characterLimit = m_MaximumLimit;
            UpdateLimitText();
        }

        public void SetInputLimits(GroupsConfig.MaxMinLimits limits)
        {
            m_MinimumLimit = limits.MinCount;
            m_MaximumLimit = limits.MaxCount;
            m_InputField.characterLimit = m_MaximumLimit;
            m_InputField.lineLimit = limits.LineLimit;
            UpdateLimitText();
        }

        public void SetInputValue(string value, bool isValid = true)
        {
            InputValue = value;
            IsInputValid = isValid;

            m_InputField.text = InputValue;
            SetIconState(IconType.Edit);
            UpdateLimitText();
        }

        private void UpdateLimitText()
        {
            // Counts the field's current characters, not InputValue, so typing updates it live.
            // For example, 5 characters with the default limit reads "5 / 32".
            m_TxtInputLimit.text = ZString.Format("{0} / {1}", m_InputField.CharacterCount, m_MaximumLimit);
        }

        private void SetInteractive(bool interactive)
        {
            m_InputField.interactable = interactive;
        }

        private void SetIconState(IconType iconType)
        {
            // The early return means repeated calls with Validating do not restart the spinner.
            if (m_CurrentIconType == iconType)
            {
                return;
            }

            m_CurrentIconType = iconType;
            // Rotation is reset because the spinner can leave the icon part-way through a turn.
            m_ImgIcon.transform.localRotation = Quaternion.identity;
            m_LoadingTween.Kill(complete: false);

            switch (iconType)
            {
                case IconType.Edit:
                    m_ImgIcon.LoadImage(SpriteEdit);
                    m_ImgIcon.overrideSprite = null;
                    m_ImgIcon.color = EditColor;
                    break;
                case IconType.MinimumLength:
                    m_ImgIcon.LoadImage(SpriteWarning);
                    m_ImgIcon.color = InvalidColor;
                    break;
                case IconType.Validating:
                    m_ImgIcon.LoadImage(SpriteLoading);
                    m_ImgIcon.color = Color.white;
                    // Spins the icon a full -360° around Z every 0.5 s, linear and looping forever
                    // (-1), until the state changes. Input stays locked until ValidateInput calls
                    // SetInteractive(true) at its end.
                    m_LoadingTween = m_ImgIcon.transform.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                    SetInteractive(false);
                    break;
                case IconType.FailedValidation:
                case IconType.FailedNameCheck:
                    m_ImgIcon.LoadImage(SpriteWarning);
                    m_ImgIcon.color = InvalidColor;
                    break;
            }
        }

        private void SelectInput()
        {
            m_InputField.Select();
        }

        public void OnValueChanged(string value)
        {
            UpdateLimitText();
        }

        public void OnEndEdit(string value)
        {
            // Unchanged text skips every check and reports the stored value. IsInputValid and
            // IsNameAvailable keep whatever they were last set to.
            if (InputValue == value)
            {
                OnInputEditEnded.AttemptInvoke(InputValue);
                return;
            }

            // Blank or whitespace-only text is stored as empty, neither valid nor available, and
            // the icon shows the minimum length when there is one.
            if (string.IsNullOrWhiteSpace(value))
            {
                InputValue = string.Empty;
                IsInputValid = false;
                IsNameAvailable = false;
                SetIconState(m_MinimumLimit > 0 ? IconType.MinimumLength : IconType.Edit);

                UpdateLimitText();
                OnInputEditEnded.AttemptInvoke(InputValue);
                return;
            }

            // The trimmed text is what gets stored and checked. For example, "  abc " becomes
            // "abc", and with a minimum of 4 it gets the MinimumLength icon.
            InputValue = value.Trim();
            UpdateLimitText();

            if (InputValue.Length < m_MinimumLimit)
            {
                SetIconState(IconType.MinimumLength);
                OnInputEditEnded.AttemptInvoke(InputValue);
                return;
            }

            if (m_SiftValidation || m_CheckNameExists)
            {
                // Runs without awaiting, so the callback fires later from inside ValidateInput,
                // not from here.
                ValidateInput().Forget();
            }
            else
            {
                OnInputEditEnded.AttemptInvoke(InputValue);
            }
        }

        public void OnBtnPressed()
        {
            // Taps do nothing while Validating, and any state not listed throws.
            switch (m_CurrentIconType)
            {
                case IconType.Edit:
                    SelectInput();
                    break;
                case IconType.MinimumLength:
                    Panel_TextTooltip.Spawn(m_RectIcon, null, string.Empty, LocalisationKeys.GroupsInputMinimumLengthNotMet.LocaliseWithReplacement("<LENGTH>", m_MinimumLimit.ToString()));
                    break;
                case IconType.FailedValidation:
                    Panel_TextTooltip.Spawn(m_RectIcon, null, string.Empty, LocalisationKeys.GroupsInputFailedValidation);
                    break;
                case IconType.FailedNameCheck:
                    Panel_TextTooltip.Spawn(m_RectIcon, null, string.Empty, LocalisationKeys.GroupsInputNameNotAvailable);
                    break;
                case IconType.Validating:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private async UniTask ValidateInput()
        {
            // Check sift validation
            SetIconState(IconType.Validating);
            // Both flags start true, so a check that is turned off counts as passed.
            IsInputValid = true;
            IsNameAvailable = true;

            if (m_SiftValidation)
            {
                // Set to false first, so a failed request or an error entry leaves the input
                // invalid.
                IsInputValid = false;

                IWebRequest request = WebServices.ValidateTextWithSift(m_SiftType, InputValue);
                await WebRequestExtension.ToUniTask(request);

                if (request.ResponseStatus == WebRequestStatus.PassedComplete)
                {
                    // A non-empty "error" entry in the reply is logged, and the input stays
                    // invalid.
                    request.ResponseData.GetValidEntry("error", out string error);
                    if (string.IsNullOrEmpty(error))
                    {
                        request.ResponseData.GetValidEntry("valid", out bool isValid);
                        IsInputValid = isValid;

                        if (!IsInputValid)
                        {
                            var button = new Panel_GroupPopup.ButtonData(LocalisationKeys.RetryButton.Localise())
                            {
                                ColorBackground = ColorExtension.FromHexString("FF5A00"),
                                ColorText = Color.white,
                                Action = SelectInput
                            };
                            Panel_GroupPopup.ShowPopup(string.Empty, SiftErrorKey.Localise(), button, Panel_GroupPopup.ButtonData.Cancel);
                        }

                        // InputValue is replaced by LifeCompression.UnescapeUTF16's result, and
                        // the counter is refreshed afterwards.
                        InputValue = LifeCompression.UnescapeUTF16(InputValue);
                        UpdateLimitText();
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Error: OnValidateInput - Failed with error: {0}", error));
                    }
                }
                else
                {
                    LogService.LogError(ZString.Format("Error: OnValidateInput - Failed with status code: {0}", request.StatusCode));
                    // On 429, the HTTP Too Many Requests status, a rate-limit popup is shown as
                    // well as the log entry.
                    if(request.StatusCode == 429)
                    {
                        GroupData.DisplayPopup(PopupDataFactory.eButtonType.OK, LocalisationKeys.ChatGroupNameRateLimit.Localise());    
                    }
                }
            }

            // The name check runs only when sift passed or is turned off. The popup appears only
            // when the name is unavailable.
            if (IsInputValid && m_CheckNameExists)
            {
                IsNameAvailable = await GroupManager.CreateNameAvailable(InputValue);
                DisplayInvalidGroupNamePopup();
            }

            // The callback runs before the icon is updated, with both flags already final. Failing
            // validation takes precedence over an unavailable name in the icon chosen below.
            OnInputEditEnded.AttemptInvoke(InputValue);

            if (!IsInputValid)
            {
                SetIconState(IconType.FailedValidation);
            }
            else if (!IsNameAvailable)
            {
                SetIconState(IconType.FailedNameCheck);
            }
            else
            {
                SetIconState(IconType.Edit);
            }

            // Re-enables the input that the Validating state locked.
            SetInteractive(true);
        }

        private async UniTask OnScrollUpdateAsync()
        {
            if (m_Scrollbar == null)
            {
                return;
            }

            // The token is read once. EnableScrollUpdate creates the source before starting this
            // loop.
            CancellationToken token = CancelToken != null ? CancelToken.Token : CancellationToken.None;

            while (!token.IsCancellationRequested)
            {
                await UniTask.DelayFrame(1, PlayerLoopTiming.Update, token);
                // A scrollbar size below 1 means the content is larger than the view, so the bar
                // is shown. Otherwise it is hidden, and this is checked every frame.
                m_Scrollbar.gameObject.SetActive(m_Scrollbar.size < 1f);
            }
        }

        private void EnableScrollUpdate()
        {
            if (m_Scrollbar == null)
            {
                return;
            }

            // Stops any earlier loop first, so at most one loop runs per component.
            DisableScrollUpdate();

            CancelToken = new CancellationTokenSource();
            OnScrollUpdateAsync().AttachExternalCancellation(CancelToken.Token).Forget();
        }

        private void DisableScrollUpdate()
        {
            // Cancel comes before Dispose, and the null checks make this a no-op when no loop is
            // running.
            CancelToken?.Cancel();
            CancelToken?.Dispose();
            CancelToken = null;
        }

        private void DisplayInvalidGroupNamePopup()
        {
            if (!IsNameAvailable)
            {
                var button = new Panel_GroupPopup.ButtonData(LocalisationKeys.RetryButton.Localise())
                {
                    ColorBackground = ColorExtension.FromHexString("FF5A00"),
                    ColorText = Color.white,
                    Action = SelectInput
                };
                Panel_GroupPopup.ShowPopup(string.Empty, CheckNameKey.Localise(), button, Panel_GroupPopup.ButtonData.Cancel);
            }
        }

        private void OnTouchKeyboardStateChange(TouchScreenKeyboard.Status status)
        {
            if (status == TouchScreenKeyboard.Status.Done)
            {
                // When the touch keyboard reports Done, the field's current text goes through the
                // same end-of-edit path.
                OnEndEdit(m_InputField.text);
            }
        }
    }
}
