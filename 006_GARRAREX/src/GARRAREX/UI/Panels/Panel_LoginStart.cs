/*
 * Drives the login start screen, where a new user proves their age with either a date carousel or
 * an age slider, as chosen by the config passed to Initialise. The new-user button is enabled only
 * while the entered value passes IsDateValid. Initialise must run first, because it sets the
 * server-based cutoff date and the gate type that LateUpdate, the slider callback and the hint
 * handlers all branch on. A lock reason pushed in through UpdateLockAccountReason overrides the
 * age check and switches the maintenance view. User choices are reported through the public Action
 * fields.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Panels
{
    public class Panel_LoginStart : Panel
    {
        #region Unity Components

        /// <summary>
        /// Every entry is loaded in Awake and unloaded again in OnDestroy.
        /// </summary>
        [Header("Images Components")]
        [SerializeField]
        private List<ResourceSprite> m_ResourceSprites;

        [Header("New User Components")]
        [SerializeField]
        private GARRAREXButton m_NewUserButton;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_NewUserTitleText;
        
        [Header("Date Carousel")]
        [SerializeField]
        private GARRAREXDateCarousel DateCarousel;

        [Header("Age Slider")]
        [SerializeField]
        private GARRAREXSlider m_SliderAge;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_SliderAgeText;

        [Header("Terms Panels")]
        [SerializeField]
        private HyperlinkHandler m_HyperlinkHandler;

        [Header("Maintenance Components")]
        [SerializeField]
        private GameObject m_Maintenance;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtMaintenance;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtMaintenanceTimer;

        [Header("Reason Hint")]
        [SerializeField]
        private RectTransform m_ReasonHintRect;
        
        [Header("Date Hint")]
        [SerializeField]
        private GameObject m_HintButton;
        [SerializeField]
        private RectTransform m_HintTooltipRect;

        #endregion Unity Components
        
        #region Properties

        private State_LoginStart.AgeData AgeData { get; } = new State_LoginStart.AgeData();
        /// <summary>
        /// Latest birth date the carousel accepts, exclusive; set by Initialise.
        /// </summary>
        private DateTime ValidDateTime { get; set; }
        /// <summary>
        /// Copy of the config's slider maximum, used both as the upper age bound and to show the
        /// top value with a plus sign.
        /// </summary>
        private int MaxSliderAge { get; set; }
        /// <summary>
        /// Any value other than None blocks new-user creation regardless of the entered age.
        /// </summary>
        private LockedAccountReason LockedAccountCreation { get; set; }
        /// <summary>
        /// Chosen once in SetupAgeGateMethod; the frame update, validation and hint handlers all
        /// branch on it.
        /// </summary>
        private AgeGateType AgeGatingMethod { get; set; }

        #endregion Properties
        
        #region Events

        public Action OnExistingUserPressed;
        public Action<State_LoginStart.AgeData> OnNewUserPressed;
        public Action OnTermsPressed;
        public Action OnPrivacyPressed;
        public Action OnArabicLegalPressed;
        public Action<State_LoginStart.AgeData> OnAgeUpdated;

        #endregion Events
        
        #region Monobehaviours

        /// <summary>
        /// Subscribes to hyperlink presses and loads the sprites; OnDestroy reverses both, so the
        /// two must stay paired.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_HyperlinkHandler.OnHyperlinkPressed += OnHyperlinkPressed;
            
            foreach (var success in m_ResourceSprites)
            {
                success.Load();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_HyperlinkHandler.OnHyperlinkPressed -= OnHyperlinkPressed;
            foreach (var success in m_ResourceSprites)
            {
                success.Unload();
            }
        }

        #endregion Monobehaviours
        
        /// <summary>
        /// Must be called before the panel is used: it sets the cutoff date, starts with the
        /// new-user button disabled and configures the chosen gate. dob seeds the carousel and is
        /// ignored in slider mode.
        /// </summary>
        public void Initialise(GARRAREX.ConfigurationClasses.AgeGatingPanelConfig config, DateTime dob)
        {
            // Based on server time rather than the device clock; a carousel date must fall
            // strictly before the resulting cutoff to pass.
            var tempDate = GARRAREX.WebService.WebServices.ServerTime.Date;
            
            // Subtract 3 years and 6 months to that date.
            tempDate = tempDate.AddYears(-3);
            ValidDateTime = tempDate.AddMonths(-6);

            // Starts disabled; carousel mode re-enables it from LateUpdate, while slider mode
            // enables it only once OnSliderValue or UpdateLockAccountReason finds the age valid.
            SetNewUserButtonInteractable(false);
            
            SetupAgeGateMethod(config, dob);
        }

        /// <summary>
        /// Polls every frame in carousel mode only; slider mode updates the button from
        /// OnSliderValue instead.
        /// </summary>
        private void LateUpdate()
        {
            if (AgeGatingMethod != AgeGateType.DateCarousel)
            {
                return;
            }

            if (DateCarousel.IsScrolling())
            {
                // Clearing the date while scrolling keeps the button disabled until OnDateSelected
                // stores the date the carousel settles on.
                AgeData.SetDob(null);
            }

            SetNewUserButtonInteractable(IsDateValid());
        }
        
        /// <summary>
        /// Decides which setup this should take based off the config provided.
        /// </summary>
        private void SetupAgeGateMethod(GARRAREX.ConfigurationClasses.AgeGatingPanelConfig config, DateTime dob)
        {
            // SliderEnabled alone picks the mode; false means the date carousel.
            AgeGatingMethod = config.SliderEnabled ? AgeGateType.Slider : AgeGateType.DateCarousel;

            switch (AgeGatingMethod)
            {
                case AgeGateType.Slider:
                    m_NewUserTitleText.text = LocalisationKeys.LoginStartNewUserTitleSlider.Localise();
                    m_SliderAge.gameObject.SetActive(true);
                    m_SliderAge.SetValueWithoutNotify(config.SliderAge); // Set starting age from the config.
                    m_SliderAge.minValue = config.SliderMinAge;
                    m_SliderAge.maxValue = config.SliderMaxAge;
                    // Stored apart from the slider so that IsDateValid and the age label use the
                    // configured maximum.
                    MaxSliderAge = config.SliderMaxAge;
                    DateCarousel.gameObject.SetActive(false);
                    break;
                case AgeGateType.DateCarousel:
                    m_NewUserTitleText.text = LocalisationKeys.LoginStartNewUserTitleDatePicker.Localise();
                    DateCarousel.gameObject.SetActive(true);
                    // Assigned rather than added, so it replaces any earlier handler on the
                    // carousel.
                    DateCarousel.OnDateSelected = OnDateSelected;
                    DateCarousel.SetSelectionDate(dob); // Set starting date.

                    // Seeds AgeData with the starting date so the first LateUpdate can enable the
                    // button if that date already passes the cutoff.
                    AgeData.SetDob(dob);
                    m_SliderAge.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns early when the state is unchanged, so the hint button is toggled only on an
        /// actual change, and then always to the inverse of the new state.
        /// </summary>
        public void SetNewUserButtonInteractable(bool interactable)
        {
            if (m_NewUserButton.m_DisableCanvasGroup.interactable == interactable)
            {
                return;
            }

            m_NewUserButton.m_DisableCanvasGroup.interactable = interactable;
            m_HintButton.SetActive(!interactable);
        }

        /// <summary>
        /// Any lock reason fails the check first. Carousel mode needs a stored date strictly before
        /// ValidDateTime. Slider mode needs a positive age from the slider minimum up to
        /// MaxSliderAge inclusive; e.g. with a range of 13 to 18, 12 fails while 13 and 18 both
        /// pass.
        /// </summary>
        private bool IsDateValid()
        {
            if (LockedAccountCreation != LockedAccountReason.None)
            {
                return false;
            }
            
            switch (AgeGatingMethod)
            {
                case AgeGateType.DateCarousel:
                    return AgeData.Dob != null && AgeData.Dob.Value < ValidDateTime;
                case AgeGateType.Slider:
                    return AgeData.UserAge > 0 && AgeData.UserAge >= m_SliderAge.minValue && AgeData.UserAge <= MaxSliderAge;
            }
            
            return false;
        }

        /// <summary>
        /// Recomputes the button state under the new reason and then sets the hint explicitly,
        /// because SetNewUserButtonInteractable skips the hint when the button state does not
        /// change.
        /// </summary>
        public void UpdateLockAccountReason(LockedAccountReason reason)
        {
            LockedAccountCreation = reason;
            var lockAccountCreation = !IsDateValid();
            SetNewUserButtonInteractable(!lockAccountCreation);
            m_HintButton.SetActive(lockAccountCreation);

            if (reason == LockedAccountReason.Maintenance)
            {
                ShowMaintenancePanel();
            }
            else
            {
                ShowTermsPolicyPanel();
            }
            
            // Closes any open text tooltip, whose message may no longer match the new reason.
            Services.UIManager.Pop<Panel_TextTooltip>();
        }

        public void SetMaintenanceMessage(string message)
        {
            m_TxtMaintenance.text = message;
        }

        public void SetMaintenanceTimer(string time)
        {
            m_TxtMaintenanceTimer.text = time;
        }

        private void ShowMaintenancePanel()
        {
            m_Maintenance.SetActive(true);
        }

        private void ShowTermsPolicyPanel()
        {
            m_Maintenance.SetActive(false);
        }
        
        /// <summary>
        /// Carousel callback that stores the chosen date and reports it; the button itself is
        /// refreshed by the next LateUpdate.
        /// </summary>
        private void OnDateSelected(DateTime dateTime)
        {
            AgeData.SetDob(dateTime);
            
            OnAgeUpdated.AttemptInvoke(AgeData);
        }

        public void OnSliderValue(float value)
        {
            // flooring is taking place because the slider outputs decimals and I don't want to have some weird decimal output
            // for some users

            var age = (int)Math.Floor(value);
            AgeData.SetAge(age);
            
            OnAgeUpdated.AttemptInvoke(AgeData);
            
            // Update age text.
            m_SliderAgeText.text = AgeData.UserAge == MaxSliderAge ? MaxSliderAge + "+" : AgeData.UserAge.ToString();

            // Update whether the new user button is interactable.
            SetNewUserButtonInteractable(IsDateValid());
        }
        
        #region Unity Events

        public void OnExistingUserButtonPressed()
        {
            OnExistingUserPressed.AttemptInvoke();
        }

        /// <summary>
        /// Carousel mode proceeds only when the carousel is not scrolling and a date is stored, and
        /// the cutoff itself is checked only through the button's interactable state. Slider mode
        /// proceeds without any check here.
        /// </summary>
        public void OnNewUserButtonPressed()
        {
            // Checks for the age hint state. If dragging, do not proceed.
            if (AgeGatingMethod == AgeGateType.DateCarousel)
            {
                if (DateCarousel.IsScrolling())
                {
                    return;
                }

                // Check if date is set.
                if (AgeData.Dob != null)
                {
                    // Date is set. Continue to next panel.
                    OnNewUserPressed.AttemptInvoke(AgeData);
                }
            }

            if (AgeGatingMethod == AgeGateType.Slider)
            {
                OnNewUserPressed.AttemptInvoke(AgeData);
            }
        }
        
        /// <summary>
        /// Error and Maintenance each show a fixed message, the latter with two buttons that open
        /// outside pages. For no lock reason, an age tooltip appears only when the input fails
        /// IsDateValid and the carousel is not scrolling.
        /// </summary>
        public void OnNewUserHintButtonPressed()
        {
            // Spawn the tooltip panel based on the state of the age hint.
            switch (LockedAccountCreation)
            {
                case LockedAccountReason.Error:
                    Panel_TextTooltip.Spawn(m_HintTooltipRect, this, string.Empty, LocalisationKeys.GenericError.Localise());
                    break;
                case LockedAccountReason.Maintenance:
                    Panel_TextTooltip.SpawnDiscord(m_HintTooltipRect, this, LocalisationKeys.AppMaintenance.Localise(), OnDiscordButtonPressed, OnStatusButtonPressed);
                    break;
                default:
                {
                    // Checks for the age hint state. If dragging, do not proceed.
                    if (AgeGatingMethod == AgeGateType.DateCarousel && DateCarousel.IsScrolling())
                    {
                        break;
                    }

                    if (!IsDateValid())
                    {
                        var text = AgeGatingMethod == AgeGateType.DateCarousel ?
                            LocalisationKeys.AgeGatingTooltip.Localise() :
                            LocalisationKeys.AgeGatingSliderTooltip.Localise();
                        
                        Panel_TextTooltip.Spawn(m_HintTooltipRect, this, string.Empty, text);
                    }

                    break;
                }  
            }
        }
        
        /// <summary>
        /// Outside fullscreen the page opens at once; in fullscreen a Cancel/OK popup asks first,
        /// and the link opens only on confirmation.
        /// </summary>
        private static void OpenURL(string url)
        {
            if (!Services.QualitySettingsController.GetIsInFullscreenMode())
            {
                Application.OpenURL(url);
                return;
            }

            PopupController.ShowMessage(
                PopupDataFactory.eButtonType.CancelOK,
                string.Empty,
                LocalisationKeys.ConfirmWebSwitch,
                () => Application.OpenURL(url),
                null,
                false);
        }
        
        private static void OnDiscordButtonPressed() => OpenURL("https://invite.example/community");

        private static void OnStatusButtonPressed() => OpenURL("https://status.example/");
        
        /// <summary>
        /// Explains why the age is asked, worded for the active gate; unlike the new-user hint it
        /// ignores the lock reason.
        /// </summary>
        public void OnAgeHintButtonPressed()
        {
            Services.SFXManager.PlaySound(SFXManager.eButtonType.Select, 1f);
            
            var text = AgeGatingMethod == AgeGateType.DateCarousel ? LocalisationKeys.LoginStartAgeReasonHint.Localise() : LocalisationKeys.LoginStartAgeReasonSliderHint.Localise();
            
            Panel_TextTooltip.Spawn(m_ReasonHintRect, this, string.Empty, text);
        }

        /// <summary>
        /// Ids are matched exactly and case-sensitively; any other id only logs a warning.
        /// </summary>
        private void OnHyperlinkPressed(string hyperlinkId)
        {
            switch (hyperlinkId)
            {
                case "terms":
                    OnTermsPressed.AttemptInvoke();
                    break;
                case "privacy":
                    OnPrivacyPressed.AttemptInvoke();
                    break;
            
                case "arabic-legal":
                    OnArabicLegalPressed.AttemptInvoke();
                    break;
            
                default:
                    LogService.LogWarning($"Hyperlink '{hyperlinkId}' not handled in {nameof(Panel_LoginStart)}.", null);
                    break;
            }
        }

        #endregion Unity Events
        
        /// <summary>
        /// Private to the panel; the mode is fixed by each Initialise call.
        /// </summary>
        private enum AgeGateType
        {
            Slider,
            DateCarousel
        }
        
        /// <summary>
        /// Public so callers can pass a reason to UpdateLockAccountReason; None is the only value
        /// that lets the age check pass.
        /// </summary>
        public enum LockedAccountReason
        {
            None,
            Error,
            Maintenance
        }
    }
}
