/*
 * A chip made of an icon-and-label, a shape background and an optional close button, laid out by a
 * horizontal layout group. Its preferred width is worked out from those parts rather than from its
 * own rect. Updates are passed down to the child elements. A layout update marks the layout group
 * for rebuild so it picks up the new child sizes.
 */
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class ChipElement : BaseElement
    {
        public override float preferredWidth
        {
            get
            {
                // Example: a label width of 80 and padding of 12 + 12 give 104. A visible close
                // button 24 wide with a spacing of 4 adds 28, giving 132 before the min/max clamp
                // is applied.
                var width = m_IconLabel.preferredWidth + m_LayoutGroup.padding.horizontal;
                
                if (m_RTCloseButton.gameObject.activeSelf)
                {
                    width += m_RTCloseButton.rect.width;
                    width += m_LayoutGroup.spacing;
                }

                return ClampPreferredWidth(width);
            }
        }

        public void SetIcon(string url)
        {
            m_IconLabel.SetIcon(url, false);
            SetDirty();
        }

        public void SetLabel(string label)
        {
            m_IconLabel.SetLabel(label);
            // A new label changes both the width and the text shown, so both layout and visuals
            // are marked dirty.
            SetLayoutDirty();
            SetDirty();
        }

        public void SetIconVisibility(bool visible)
        {
            m_IconLabel.SetIconVisibility(visible);
            SetLayoutDirty();
        }

        public void SetCloseButtonVisibility(bool visible)
        {
            // Layout is marked dirty only when the visibility actually changes, so repeated calls
            // with the same value cost nothing.
            if (m_RTCloseButton.gameObject.activeSelf != visible)
            {
                m_RTCloseButton.gameObject.SetActive(visible);
                SetLayoutDirty();
            }
        }

        public override void UpdateElement()
        {
            base.UpdateElement();
            m_IconLabel.UpdateElement();
            m_Background.UpdateElement();
        }

        public override void UpdateLayout()
        {
            m_IconLabel.UpdateLayout();
            m_Background.UpdateLayout();
            // Children recalculate first, and then the layout group is marked for rebuild so it
            // reads their new preferred sizes. The base call comes last and clears the layout
            // flag.
            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);
            base.UpdateLayout();
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_IconLabel);
            RegisterChildrenComponent(m_Background);
            RegisterChildrenComponent(m_Button);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_IconLabel);
            DeregisterChildrenComponent(m_Background);
            DeregisterChildrenComponent(m_Button);
        }

        [SerializeField] private HorizontalIconLabelElement m_IconLabel;
        [SerializeField] private BasicShapeElement m_Background;
        [SerializeField] private HorizontalLayoutGroup m_LayoutGroup;
        [SerializeField] private GARRAREXButton m_Button;
        [SerializeField] private RectTransform m_RTCloseButton;
    }
}
