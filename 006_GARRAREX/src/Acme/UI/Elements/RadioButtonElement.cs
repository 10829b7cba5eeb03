/*
 * A radio button whose selected state lives in its button component's toggle rather than in a
 * field here. UpdateElement reads that state through Selected, picks one of two presets and loads
 * the outline background, plus a filled inner circle inset by the preset padding when selected.
 * SetValue changes the toggle and marks the element dirty without raising OnValueChanged.
 * OnButtonPressed only raises that event, passing whatever Selected holds at that moment.
 * Listeners are reached through a tracker that wraps the serialized event.
 */
using UnityEngine;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using GARRAREX.UI.Components;
    using GARRAREX.UI.Style;
    using Sirenix.OdinInspector;
    using UnityEngine.Events;

    public class RadioButtonElement : BaseElement
    {
        #region Inner classes

        [System.Serializable]
        public class OnValueChangedEvent : UnityEvent<bool>
        {
        }

        /// <summary>
        /// Image paths and colors for one visual state. A null color falls back to m_BaseColour,
        /// and an empty front path hides the front image.
        /// </summary>
        private struct Preset
        {
            public string ImgBackgroundUrl;
            public string ImgFrontUrl;
            public Color? FrontColor;
            public Color? BackgroundColor;
            public Vector2 FrontPadding;
        }

        #endregion

        #region Constants

        /// <summary>
        /// The unselected state has no front image and leaves FrontColor null and FrontPadding at
        /// zero.
        /// </summary>
        private static readonly Preset m_PresetNotSelected = new()
        {
            ImgBackgroundUrl = "local://Common/circle_outline",
            ImgFrontUrl = "",
            BackgroundColor = Color.white,
        };

        /// <summary>
        /// A front padding of 0.15 insets the filled circle to the middle 70% of the outline on
        /// each axis.
        /// </summary>
        private static readonly Preset m_PresetSelected = new()
        {
            ImgBackgroundUrl = "local://Common/circle_outline",
            ImgFrontUrl = "local://Common/full_circle",
            BackgroundColor = ColorLibrary.CTA,
            FrontColor = ColorLibrary.CTA,
            FrontPadding = new Vector2(0.15f, 0.15f),
        };

        #endregion


        #region Inspector Variables

        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private GARRAREXImage m_ImgBackground;
        
        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private GARRAREXImage m_ImgFront;
        
        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private GARRAREXButton m_Button;
        
        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private RectTransform m_RTFrontImage;
        
        /// <summary>
        /// Fallback tint for any preset color that is left null.
        /// </summary>
        [BoxGroup("Base Color", centerLabel: true)]
        [SerializeField]
        private Color m_BaseColour = Color.white;

        [BoxGroup("Styles", centerLabel: true)]
        [SerializeField]
        private OnValueChangedEvent m_OnValueChanged = new();
        
        #endregion
        
        
        #region Events & Trackers

        private UnityEventTracker<OnValueChangedEvent, bool> m_OnValueChangedTracker;
        /// <summary>
        /// The tracker is created on first use and rebuilt whenever the serialized event no longer
        /// equals the one it wraps, so callers get a wrapper around the current event.
        /// </summary>
        public UnityEventTracker<OnValueChangedEvent, bool> OnValueChanged
        {
            get
            {
                if (m_OnValueChangedTracker == null || !m_OnValueChangedTracker.Event.Equals(m_OnValueChanged))
                    m_OnValueChangedTracker = new UnityEventTracker<OnValueChangedEvent, bool>(m_OnValueChanged);
                return m_OnValueChangedTracker;
            }
        }

        #endregion
        
        #region Getters

        public bool Selected => m_Button.ToggleActive;

        #endregion


        #region Public functions

        public void SetValue(bool selected)
        {
            m_Button.SetToggle(selected);
            SetDirty();
        }

        #endregion

        #region Protected functions

        public override void UpdateElement()
        {
            base.UpdateElement();

            var preset = GetPreset(Selected);
            m_ImgBackground.LoadImage(preset.ImgBackgroundUrl);
            // Both presets set BackgroundColor, so m_BaseColour would only show for a preset whose
            // background color is null.
            m_ImgBackground.color = preset.BackgroundColor ?? m_BaseColour;

            if (!string.IsNullOrEmpty(preset.ImgFrontUrl))
            {
                m_ImgFront.gameObject.SetActive(true);
                m_ImgFront.LoadImage(preset.ImgFrontUrl);
                m_ImgFront.color = preset.FrontColor ?? m_BaseColour;
                // Anchors running from the padding to one minus the padding shrink the front image
                // inside its parent; with 0.15 it spans 0.15 to 0.85 on both axes.
                m_RTFrontImage.anchorMin = preset.FrontPadding;
                m_RTFrontImage.anchorMax = Vector2.one - preset.FrontPadding;
            }
            else
            {
                // An empty front path hides the image instead of loading it.
                m_ImgFront.gameObject.SetActive(false);
            }
        }
        
        private static Preset GetPreset(bool value)
        {
            if (!value)
            {
                return m_PresetNotSelected;
            }

            return m_PresetSelected;
        }
        
        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgBackground);
            RegisterChildrenComponent(m_ImgFront);
            RegisterChildrenComponent(m_Button);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgBackground);
            DeregisterChildrenComponent(m_ImgFront);
            DeregisterChildrenComponent(m_Button);
        }

        #endregion
        
        #region Events

        public void OnButtonPressed()
        {
            // Reports the current toggle state; this method does not change the state itself.
            OnValueChanged.Invoke(Selected);
        }

        #endregion
    }
}
