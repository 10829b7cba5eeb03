/*
 * Icon button that forwards click, double-tap and long-press events, and its interactable flag,
 * straight to an inner button. Background shape and colour are stored in fields and applied in
 * UpdateElement to a shape element. That element and the icon-label child are then updated
 * explicitly. UpdateLayout updates both children before requesting a rebuild of this transform.
 * The preferred size is fixed at 78 by 78 whatever the content.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class IconButtonElement : BaseElement
    {
        public enum eBackgroundColour
        {
            Dark,
            Light,
            Custom,
        }
        public enum eBackgroundShape
        {
            None,
            Circle,
            RoundRect
        }
        /// <summary>
        /// Defaults to a circle; None deactivates the shape object entirely.
        /// </summary>
        [SerializeField] private eBackgroundShape           m_BackgroundShape = eBackgroundShape.Circle;

        [SerializeField] private GARRAREXButton                 m_Button;
        [SerializeField] private BasicShapeElement          m_BasicShapeElement;
        [SerializeField] private VerticalIconLabelElement   m_IconLabelElement;
        /// <summary>
        /// Dark and Light map to fixed half-transparent colours; Custom keeps whatever colour was
        /// last pushed to the shape element.
        /// </summary>
        [SerializeField] private eBackgroundColour          m_BackgroundColour;

        public UnityEventTracker<Button.ButtonClickedEvent> onClick             => m_Button.onClick;
        public UnityEventTracker<Button.ButtonClickedEvent> onDoubleTap         => m_Button.onDoubleTap;
        public UnityEventTracker<Button.ButtonClickedEvent> OnLongPressBegin    => m_Button.OnLongPressBegin;
        public UnityEventTracker<Button.ButtonClickedEvent> OnLongPress         => m_Button.OnLongPress;
        public UnityEventTracker<Button.ButtonClickedEvent> OnLongPressEnd      => m_Button.OnLongPressEnd;
        public bool             interactable
        {
            get                 => m_Button.interactable;
            set                 => m_Button.interactable = value;
        }

        public override float preferredWidth => 78;
        public override float preferredHeight => 78;

        /// <summary>
        /// Black and white at 50% alpha, shared by all instances.
        /// </summary>
        private static readonly Color m_ColourDark = Color.black.SetAlpha(0.5f);
        private static readonly Color m_ColourLight = Color.white.SetAlpha(0.5f);

        public void SetColor(eBackgroundColour colour)
        {
            m_BackgroundColour = colour;
            SetDirty();
        }

        /// <summary>
        /// The colour goes to the shape immediately, and switching to Custom stops UpdateElement
        /// from overwriting it with a preset.
        /// </summary>
        public void SetColor(Color color) {
            m_BackgroundColour = eBackgroundColour.Custom;
            m_BasicShapeElement.SetColor(color);
            SetDirty();
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            switch (m_BackgroundShape)
            {
                case eBackgroundShape.Circle:
                    m_BasicShapeElement.gameObject.SetActive(true);
                    m_BasicShapeElement.SetShape(BasicShapeElement.eShape.Circle);
                    break;
                // Only the rounded rectangle sets fullness and corner radius; the circle case
                // leaves those settings untouched.
                case eBackgroundShape.RoundRect:
                    m_BasicShapeElement.gameObject.SetActive(true);
                    m_BasicShapeElement.SetShape(BasicShapeElement.eShape.RoundRect);
                    m_BasicShapeElement.SetFullness(BasicShapeElement.eFullness.Full);
                    m_BasicShapeElement.SetRadius(BasicShapeElement.eRadius.Size_20);
                    break;
                case eBackgroundShape.None:
                    m_BasicShapeElement.gameObject.SetActive(false);
                    break;
            }

            // Custom has no case here, so a colour set through SetColor(Color) stays in place.
            switch (m_BackgroundColour)
            {
                case eBackgroundColour.Dark:
                    m_BasicShapeElement.SetColor(m_ColourDark);
                    break;
                case eBackgroundColour.Light:
                    m_BasicShapeElement.SetColor(m_ColourLight);
                    break;
            }

            // Children are updated directly so the new shape and colour show in this same pass
            // rather than waiting for their own dirty cycle.
            m_BasicShapeElement.UpdateElement();
            m_IconLabelElement.UpdateElement();
        }

        public override void UpdateLayout()
        {
            // Children are refreshed before the rebuild is marked and before the base layout runs.
            m_BasicShapeElement.UpdateElement();
            m_IconLabelElement.UpdateElement();

            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);

            base.UpdateLayout();
        }
        
        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_BasicShapeElement);
            RegisterChildrenComponent(m_IconLabelElement);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_BasicShapeElement);
            DeregisterChildrenComponent(m_IconLabelElement);
        }
    }
}
