/*
 * A small badge made of a shaped background and a text label, sized by one of two fixed presets.
 * UpdateElement applies the selected preset's shape, text style and background size, then marks
 * the layout dirty so parents pick up the new size. preferredWidth and preferredHeight report that
 * size from the background rect. With ePreset.None the prefab's own shape, style and size are left
 * untouched. SetLabel and SetBackgroundColor write straight to the child components without
 * marking the element dirty.
 */
using UnityEngine;

namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using GARRAREX.UI.Components;
    using GARRAREX.UI.Style;
    using Sirenix.OdinInspector;
    using TMPro;

    public class NotificationBadgeElement : BaseElement
    {
        /// <summary>
        /// Background size, shape and text style that UpdateElement applies together.
        /// </summary>
        private struct Preset
        {
            public Vector2 BackgroundSize;
            public BasicShapeElement.eShape Shape;
            public TextStyleLibrary.eTextStyle TextStyle;
        }

        public enum ePreset
        {
            /// <summary>
            /// None is -1, so RoundRect and Circle keep the values 0 and 1; None skips the preset
            /// step in UpdateElement.
            /// </summary>
            None = -1,
            RoundRect,
            Circle,
        }

        #region Constants

        /// <summary>
        /// A 48 by 40 rounded rectangle with Caption2 text, wider than the 40 by 40 circle preset.
        /// </summary>
        private static readonly Preset m_RoundRectPreset = new Preset
        {
            BackgroundSize = new Vector2(48, 40),
            Shape = BasicShapeElement.eShape.RoundRect,
            TextStyle = TextStyleLibrary.eTextStyle.Caption2,
        };

        private static readonly Preset m_CirclePreset = new Preset
        {
            BackgroundSize = new Vector2(40, 40),
            Shape = BasicShapeElement.eShape.Circle,
            TextStyle = TextStyleLibrary.eTextStyle.Caption3,
        };

        #endregion


        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private RectTransform m_RTBackground;
        
        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private BasicShapeElement m_Background;
        
        [BoxGroup("Prefab Setup", centerLabel: true)]
       
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtLabel;
        
        [BoxGroup("Styles", centerLabel: true)]
        [SerializeField]
        private ePreset m_Preset;
        
        #region Properties
        /// <summary>
        /// Both sizes come from the background rect, so they reflect a preset's size only after
        /// UpdateElement has written sizeDelta.
        /// </summary>
        public override float preferredWidth => ClampPreferredWidth(m_RTBackground.rect.width);
        public override float preferredHeight=> ClampPreferredHeight(m_RTBackground.rect.height);

        #endregion

        public override void UpdateElement()
        {
            base.UpdateElement();
            
            //Apply preset
            if (m_Preset != ePreset.None)
            {
                var preset = GetPreset(m_Preset);

                m_Background.SetShape(preset.Shape);
                m_TxtLabel.SetTextStyle(preset.TextStyle);
                m_RTBackground.sizeDelta = preset.BackgroundSize;

                // The background size may have changed, so the layout is flagged for a rebuild.
                SetLayoutDirty();
            }
            
            // The background is updated after the preset has set its shape.
            m_Background.UpdateElement();
        }

        #region Public functions

        public void SetPreset(ePreset preset)
        {
            m_Preset = preset;
            // This only stores the preset and marks the element dirty; the preset is applied in
            // UpdateElement.
            SetDirty();
        }

        public void SetLabel(string text)
        {
            m_TxtLabel.text = text;
        }

        public void SetBackgroundColor(Color color)
        {
            m_Background.SetColor(color);
        }

        #endregion

        #region Private functions

        private Preset GetPreset(ePreset preset)
        {
            switch (preset)
            {
                case ePreset.RoundRect:
                    return m_RoundRectPreset;
                case ePreset.Circle:
                    return m_CirclePreset;
                default:
                    // Unlisted values fall back to a default Preset, with zero size and each
                    // enum's zero value; UpdateElement never asks for None.
                    return new Preset();
            }
        }
        
        protected override void OnRegisterChildrenComponents()
        {
            // The background and label are registered as child components, and the same pair is
            // deregistered below.
            RegisterChildrenComponent(m_Background);
            RegisterChildrenComponent(m_TxtLabel);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_Background);
            DeregisterChildrenComponent(m_TxtLabel);
        }

        #endregion

    }
}
