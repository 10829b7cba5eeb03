/*
 * Couples a colour wheel, a brightness slider and an optional hex input so that editing any one of
 * them updates the others, and re-raises the wheel's colour as this element's OnColourChanged. The
 * wheel holds the actual colour: Colour reads from it and SetColour writes to it. Wheel changes
 * fan out to the hex input and the slider, while slider and hex changes are written back into the
 * wheel. Each callback compares values before writing, so an update that echoes back to where it
 * began finds them equal and stops instead of looping.
 */
using System;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.Events;

namespace GARRAREX.UI.Elements
{
    public class ColourPickerElement : BaseElement
    {
        #region Inspector

        [SerializeField] private GARRAREXColourWheel m_ColourWheel;

        [SerializeField] private VerticalSliderElement m_BrightnessSlider;

        [SerializeField] private ColourHexInputElement m_ColourHexInput;

        [SerializeField]
        private OnColourChangedEvent m_OnColourChanged = new OnColourChangedEvent();

        [Serializable]
        public class OnColourChangedEvent : UnityEvent<Color>
        { }

        #endregion Inspector

        #region Tracker Properties

        /// <summary>
        /// The getter rebuilds this wrapper whenever it is missing or wraps a different event
        /// instance than m_OnColourChanged.
        /// </summary>
        private UnityEventTracker<OnColourChangedEvent, Color> m_OnColourChangedTracker;
        public UnityEventTracker<OnColourChangedEvent, Color> OnColourChanged
        {
            get
            {
                if (m_OnColourChangedTracker == null || !m_OnColourChangedTracker.Event.Equals(m_OnColourChanged))
                {
                    m_OnColourChangedTracker = new UnityEventTracker<OnColourChangedEvent, Color>(m_OnColourChanged);
                }

                return m_OnColourChangedTracker;
            }
        }

        #endregion Tracker Properties

        #region Properties

        public Color Colour => m_ColourWheel.Colour;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Writes only to the wheel. The slider, the hex input and OnColourChanged follow only
        /// through the wheel's own change event.
        /// </summary>
        public void SetColour(Color color)
        {
            m_ColourWheel.Colour = color;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            m_ColourWheel.OnColourChanged.RemoveListener(OnColourWheelChanged);
            m_ColourWheel.OnColourChanged.AddListener(OnColourWheelChanged);

            // Live slider changes and end-of-drag changes share one handler. After the first call
            // applies a value, the Approximately check makes a repeat call with the same value do
            // nothing. Removing before adding avoids duplicate subscriptions if initialisation
            // runs again.
            m_BrightnessSlider.OnValueChanged.RemoveListener(OnBrightnessSliderChanged);
            m_BrightnessSlider.OnValueChanged.AddListener(OnBrightnessSliderChanged);
            m_BrightnessSlider.OnValueChangeEnd.RemoveListener(OnBrightnessSliderChanged);
            m_BrightnessSlider.OnValueChangeEnd.AddListener(OnBrightnessSliderChanged);

            // The hex input is optional. Its colour is seeded from the wheel before the listener
            // is attached, so this first SetColour does not feed back into the wheel.
            if (m_ColourHexInput != null)
            {
                m_ColourHexInput.SetColour(Colour);
                m_ColourHexInput.OnColourChanged.RemoveListener(OnColourHexInputChanged);
                m_ColourHexInput.OnColourChanged.AddListener(OnColourHexInputChanged);
            }
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            if (m_ColourHexInput != null)
            {
                m_ColourHexInput.UpdateElement();
            }
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ColourWheel);
            RegisterChildrenComponent(m_BrightnessSlider);
            if (m_ColourHexInput != null)
            {
                RegisterChildrenComponent(m_ColourHexInput);
            }
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ColourWheel);
            DeregisterChildrenComponent(m_BrightnessSlider);
            if (m_ColourHexInput != null)
            {
                DeregisterChildrenComponent(m_ColourHexInput);
            }
        }

        #region Callbacks

        /// <summary>
        /// Example: typing a colour into the hex field writes it to the wheel. The wheel's change
        /// then reaches OnColourWheelChanged, where the hex input already holds that colour, so
        /// SetColour is skipped.
        /// </summary>
        private void OnColourHexInputChanged(Color colour)
        {
            if (m_ColourHexInput != null && m_ColourWheel.Colour != colour)
            {
                m_ColourWheel.Colour = colour;
            }
        }

        private void OnColourWheelChanged(Color colour)
        {
            if (m_ColourHexInput != null && m_ColourHexInput.Colour != colour)
            {
                m_ColourHexInput.SetColour(colour);
            }

            // Brightness is pushed to the slider only when it differs beyond float tolerance. Any
            // value the slider reports back then finds the wheel already at that brightness.
            if (!Mathf.Approximately(m_ColourWheel.Brightness, m_BrightnessSlider.Value))
            {
                m_BrightnessSlider.SetValue(m_ColourWheel.Brightness);
            }

            // Raised for every wheel change, whichever control the edit started from.
            OnColourChanged.Invoke(colour);
        }

        private void OnBrightnessSliderChanged(float brightness)
        {
            // Tolerance comparison stops tiny float differences from rewriting the wheel's
            // brightness and sending its change back around the loop.
            if (!Mathf.Approximately(m_ColourWheel.Brightness, brightness))
            {
                m_ColourWheel.Brightness = brightness;
            }
        }

        #endregion Callbacks

        #endregion Methods
    }
}
