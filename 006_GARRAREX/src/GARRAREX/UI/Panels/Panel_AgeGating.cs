/*
 * Collects the player's age on one of two inputs, a slider or a date-of-birth carousel, chosen
 * from config when Initialise runs. Initialise derives a cutoff date from server time, disables
 * Continue and then configures the chosen input. The carousel path is re-validated every
 * LateUpdate, while the slider path is re-validated on each value change. Both paths write into
 * the single AgeData instance, which is handed to OnAgeUpdated on every change and to
 * OnContinuePressed when the player confirms. SetLocked swaps the entry view for a locked view,
 * and the terms setters choose which legal text and buttons appear.
 */
using System;
using DG.Tweening;
using GARRAREX.ConfigurationClasses;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static State_LoginStart;
using Newtonsoft.Json;
using ZString = Cysharp.Text.ZString;
using GARRAREX.WebService;

namespace GARRAREX.UI.Panels
{
    public class Panel_AgeGating : Panel
    {
        private const string CornerPath = "Login/PolaroidCorners";

        [SerializeField]
        private Transform EnterAgeTransform;
        [SerializeField]
        private Transform LockedTransform;

        [SerializeField] private GARRAREXTextMeshProUGUI m_Title;

        [SerializeField] private GARRAREXButton m_ContinueButton;
        [SerializeField] private GARRAREXButton m_BackButton;

        [SerializeField] private GARRAREXTextMeshProUGUI m_TimerText;

        [SerializeField] private RawImage[] m_CornerImages;

        [Header("Terms Components")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_TermsText;
        [SerializeField] private GARRAREXButton m_TermsButton;
        [SerializeField] private GARRAREXButton m_PrivacyButton;

        [Header("Date Components")]
        [SerializeField] private GARRAREXDateCarousel DateCarousel;
        [SerializeField] private GARRAREXSlider AgeSlider;
        [SerializeField] private GARRAREXTextMeshProUGUI m_SliderAgeText;

        [Header("Date Hint")]
        [SerializeField] private GameObject m_HintButton;
        [SerializeField] private RectTransform m_HintTooltipRect;

        /// <summary>
        /// Created once and never replaced, so listeners receive the same instance on every
        /// callback and see later changes made to it.
        /// </summary>
        private AgeData AgeData { get; } = new AgeData();

        /// <summary>
        /// Carousel cutoff: a date of birth must be strictly earlier than this for Continue to be
        /// enabled.
        /// </summary>
        private DateTime ValidDateTime { get; set; }

        /// <summary>
        /// Slider upper bound kept apart from AgeSlider.maxValue; both the validation and the "N+"
        /// label compare against it.
        /// </summary>
        private int MaxSliderAge { get; set; }

        private AgeGateType AgeGatingMethod { get; set; }

        public Action<AgeData> OnContinuePressed;
        public Action OnBackPressed;
        public Action OnTermsPressed;
        public Action OnPrivacyPressed;

        public Action<AgeData> OnAgeUpdated;

        private enum AgeGateType
        {
            Slider,
            DateCarousel,
        }

        #region Init + Callbacks
        protected override void Awake()
        {
            base.Awake();

            Texture2D cornerTexture = Resources.Load(CornerPath) as Texture2D;

            foreach (RawImage raw in m_CornerImages)
            {
                raw.texture = cornerTexture;
            }
        }

        public void Initialise(AgeGatingPanelConfig config, DateTime dob)
        {
            // The cutoff is the server date minus three years, then minus six months, with time of
            // day dropped by Date. For example, 31 August becomes 31 August three years back, then
            // 28 or 29 February, because AddMonths clamps to the month's last day.
            DateTime sanitizedDateTime = GARRAREX.WebService.WebServices.ServerTime.Date;
            sanitizedDateTime = sanitizedDateTime.AddYears(-3);
            ValidDateTime = sanitizedDateTime.AddMonths(-6);
            // Continue starts disabled; the mode set up next decides when validation may enable
            // it.
            SetContinueButtonInteractable(false);

            SetupAgeGateMethod(config, dob);
        }

        private void LateUpdate()
        {
            // Runs only in carousel mode; the slider path validates in OnSliderValue instead.
            if (AgeGatingMethod == AgeGateType.DateCarousel)
            {
                // Clearing the date while the carousel moves makes IsDateValid return false, so
                // Continue stays off mid-scroll until OnDateSelected writes a new date.
                if (DateCarousel.IsScrolling())
                {
                    AgeData.SetDob(null);
                }

                SetContinueButtonInteractable(IsDateValid());
            }
        }

        private void SetupAgeGateMethod(AgeGatingPanelConfig config, DateTime dob)
        {
            // The slider is used when SliderEnabled is true; otherwise the carousel is used.
            AgeGatingMethod = config.SliderEnabled ? AgeGateType.Slider : AgeGateType.DateCarousel;

            switch (AgeGatingMethod)
            {
                case AgeGateType.Slider:
                    m_Title.text = LocalisationKeys.AgeGatingEnterSliderUpdated.Localise();
                    AgeSlider.gameObject.SetActive(true);

                    AgeSlider.SetValueWithoutNotify(config.SliderAge);
                    AgeSlider.minValue = config.SliderMinAge;
                    AgeSlider.maxValue = config.SliderMaxAge;

                    MaxSliderAge = config.SliderMaxAge;

                    DateCarousel.gameObject.SetActive(false);
                    break;
                case AgeGateType.DateCarousel:
                    m_Title.text = LocalisationKeys.AgeGatingEnterUpdated.Localise();
                    DateCarousel.gameObject.SetActive(true);
                    // Plain assignment replaces any handler set by an earlier Initialise call
                    // rather than adding a second one.
                    DateCarousel.OnDateSelected = OnDateSelected;

                    DateCarousel.SetSelectionDate(dob);

                    // Seeding AgeData with the given date lets LateUpdate enable Continue straight
                    // away when that date is already before the cutoff.
                    AgeData.SetDob(dob);

                    AgeSlider.gameObject.SetActive(false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        public void SetBackButtonEnabled(bool active)
        {
            m_BackButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Re-applies the mode-based visibility of the carousel and slider, so it depends on
        /// AgeGatingMethod. Before Initialise runs, that field still holds its enum default,
        /// Slider.
        /// </summary>
        public void SetLocked(bool locked)
        {
            EnterAgeTransform.gameObject.SetActive(!locked);
            LockedTransform.gameObject.SetActive(locked);

            DateCarousel.gameObject.SetActive(!locked && AgeGatingMethod == AgeGateType.DateCarousel);
            AgeSlider.gameObject.SetActive(!locked && AgeGatingMethod == AgeGateType.Slider);

        }

        public void SetTimerText(string text)
        {
            m_TimerText.text = text;
        }

        public void SetTermsButtonEnabled(bool active)
        {
            m_TermsButton.gameObject.SetActive(active);
        }

        public void SetPrivacyButtonEnabled(bool active)
        {
            m_PrivacyButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Picks one of four texts: terms and policy, terms only, policy only, or consent only when
        /// neither is active.
        /// </summary>
        public void SetTermsText(bool termsActive, bool policyActive)
        {
            if (termsActive)
            {
                m_TermsText.text = policyActive
                    ? LocalisationKeys.AgeGatingTerms.Localise()
                    : LocalisationKeys.AgeGatingTermsOnly.Localise();
            }
            else
            {
                m_TermsText.text = policyActive
                    ? LocalisationKeys.AgeGatingPolicyOnly.Localise()
                    : LocalisationKeys.AgeGatingConsentOnly.Localise();
            }
        }

        /// <summary>
        /// Writes only on a change, and the hint button is toggled opposite to Continue, so it is
        /// visible exactly while Continue is not interactable.
        /// </summary>
        public void SetContinueButtonInteractable(bool interactable)
        {
            if (m_ContinueButton.m_DisableCanvasGroup.interactable != interactable)
            {
                m_ContinueButton.m_DisableCanvasGroup.interactable = interactable;
                m_HintButton.SetActive(!interactable);
            }
        }

        /// <summary>
        /// Carousel: valid only with a date strictly before ValidDateTime, so the null date set
        /// while scrolling fails. Slider: the age must be positive and lie between the slider
        /// minimum and MaxSliderAge inclusive; for example, min 13 and max 18 accept 13 to 18 and
        /// reject 12.
        /// </summary>
        private bool IsDateValid()
        {
            if (AgeGatingMethod == AgeGateType.DateCarousel)
            {
                if (AgeData.Dob != null)
                {
                    return AgeData.Dob < ValidDateTime;
                }
            }
            else if (AgeGatingMethod == AgeGateType.Slider)
            {
                return (AgeData.UserAge > 0 && AgeData.UserAge >= AgeSlider.minValue && AgeData.UserAge <= MaxSliderAge);
            }

            return false;
        }

        private void OnDateSelected(DateTime dateTime)
        {
            AgeData.SetDob(dateTime);

            OnAgeUpdated.AttemptInvoke(AgeData);
        }

        public void OnSliderValue(float value)
        {
            // Floor drops any fraction from the slider value, so 17.9 becomes 17.
            AgeData.SetAge((int)Math.Floor(value));
            OnAgeUpdated.AttemptInvoke(AgeData);

            // At the maximum the label reads, for example, "18+" for a max of 18; any other age
            // shows as a plain number.
            m_SliderAgeText.text = AgeData.UserAge != MaxSliderAge ? AgeData.UserAge.ToString() : $"{MaxSliderAge}+";
            // Continue is enabled only while the slider age passes validation.
            SetContinueButtonInteractable(IsDateValid());
        }

        public void OnContinueButtonPressed()
        {
            OnContinuePressed.AttemptInvoke(AgeData);
        }

        public void OnContinueHintButtonPressed()
        {
            // The tooltip appears only when the carousel is at rest and the input is still
            // invalid; its text follows the active mode.
            if (!DateCarousel.IsScrolling() && !IsDateValid())
            {
                string text = AgeGatingMethod == AgeGateType.DateCarousel
                    ? LocalisationKeys.AgeGatingTooltip.Localise()
                    : LocalisationKeys.AgeGatingSliderTooltip.Localise();

                Panel_TextTooltip.Spawn(m_HintTooltipRect, this, string.Empty, text);
            }
        }

        public void OnBackButtonPressed()
        {
            OnBackPressed.AttemptInvoke();
        }

        public void OnTermsButtonPressed()
        {
            OnTermsPressed.AttemptInvoke();
        }

        public void OnPrivacyButtonPressed()
        {
            OnPrivacyPressed.AttemptInvoke();
        }

      
        #endregion

    }
}
