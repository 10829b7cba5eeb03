/*
 * A button made of an icon-and-label content over a shaped background, coloured by one of four
 * schemes. Its click and long-press trackers and its interactable flag pass straight through to
 * the inner button, so listeners attach to that button. Preferred size is the label's preferred
 * size plus fixed padding. UpdateElement picks text and background colours from ColorLibrary
 * according to m_Style, pushes them into both children and then refreshes them.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Style;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class ContainedButtonElement : BaseElement
    {
        #region Constants

        /// <summary>
        /// Added on both sides: a label 100 wide gives 148 before clamping.
        /// </summary>
        private const float Horizontal_Padding = 24.0f;
        /// <summary>
        /// Added top and bottom: a label 40 high gives 56 before clamping.
        /// </summary>
        private const float Vertical_Padding = 8.0f;

        #endregion Constants

        #region Inspector

        [SerializeField] private HorizontalIconLabelElement m_IconLabelElement;
        [SerializeField] private BasicShapeElement m_BasicShapeElement;

        [SerializeField] private GARRAREXButton m_Button;

        /// <summary>
        /// Chooses which ColorLibrary button scheme UpdateElement applies.
        /// </summary>
        [SerializeField] private eStyle m_Style;

        public enum eStyle
        {
            CallToAction,
            Secondary,
            Tertiary,
            Ghost
        }

        #endregion Inspector

        #region Properties

        /// <summary>
        /// Each tracker is read from m_Button when accessed, so the button must be assigned before
        /// anything subscribes.
        /// </summary>
        public UnityEventTracker<Button.ButtonClickedEvent> onClick => m_Button.onClick;
        public UnityEventTracker<Button.ButtonClickedEvent> onDoubleTap => m_Button.onDoubleTap;
        public UnityEventTracker<Button.ButtonClickedEvent> OnLongPressBegin => m_Button.OnLongPressBegin;
        public UnityEventTracker<Button.ButtonClickedEvent> OnLongPress => m_Button.OnLongPress;
        public UnityEventTracker<Button.ButtonClickedEvent> OnLongPressEnd => m_Button.OnLongPressEnd;

        public bool interactable
        {
            get => m_Button.interactable;
            set => m_Button.interactable = value;
        }

        public override float preferredWidth
        {
            get
            {
                float prefWidth = m_IconLabelElement.preferredWidth + Horizontal_Padding * 2;
                return ClampPreferredWidth(prefWidth);
            }
        }

        public override float preferredHeight
        {
            get
            {
                float prefHeight = m_IconLabelElement.preferredHeight + Vertical_Padding * 2;
                return ClampPreferredHeight(prefHeight);
            }
        }

        #endregion Properties

        #region Methods

        public void SetLabel(string text)
        {
            m_IconLabelElement.SetLabel(text);
        }

        public void SetIcon(string url, bool whiteIcon = false)
        {
            m_IconLabelElement.SetIcon(url, whiteIcon);
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            ColorLibrary.Button btnColor;
            switch (m_Style)
            {
                case eStyle.Secondary: 
                    btnColor = ColorLibrary.ButtonSecondary;
                    break;
                case eStyle.Tertiary:
                    btnColor = ColorLibrary.ButtonTertiary;
                    break;
                case eStyle.Ghost:
                    btnColor = ColorLibrary.ButtonGhost;
                    break;
                // CallToAction has no case of its own; it and any value outside the enum get the
                // CTA colours here.
                default:
                    btnColor = ColorLibrary.ButtonCTA;
                    break;
            }

            m_IconLabelElement.SetColor(btnColor.Text);
            m_BasicShapeElement.SetColor(btnColor.Background);

            // The children are refreshed only after their colours are set, so this single update
            // shows the new style.
            m_IconLabelElement.UpdateElement();
            m_BasicShapeElement.UpdateElement();
        }

        /// <summary>
        /// The children lay out first so their preferred sizes are current before this transform is
        /// marked for rebuild and the base layout runs.
        /// </summary>
        public override void UpdateLayout()
        {
            m_IconLabelElement.UpdateLayout();
            m_BasicShapeElement.UpdateLayout();

            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);

            base.UpdateLayout();
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_Button);
            RegisterChildrenComponent(m_BasicShapeElement);
            RegisterChildrenComponent(m_IconLabelElement);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_Button);
            DeregisterChildrenComponent(m_BasicShapeElement);
            DeregisterChildrenComponent(m_IconLabelElement);
        }

        #endregion Methods
    }
}
