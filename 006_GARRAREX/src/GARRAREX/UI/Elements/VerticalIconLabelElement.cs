/*
 * Stacks an icon above a text label and reports a preferred size for it. Width is the wider of the
 * visible children. Height sums the visible children plus m_Space, added only when both are shown,
 * and UpdateLayout pushes the label below the icon by that same amount. The colour and text
 * setters mark the element dirty, and the visibility setters mark the layout dirty only when the
 * active state actually changes.
 */
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class VerticalIconLabelElement : BaseElement
    {
        [SerializeField] GARRAREXImage m_ImgIcon;
        [SerializeField] GARRAREXTextMeshProUGUI m_TxtLabel;
        [SerializeField] bool m_WhiteIcon;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Space;

        public override float preferredWidth
        {
            get
            {
                var width = Mathf.Max(m_ImgIcon.gameObject.activeSelf ? m_ImgIcon.rectTransform.rect.width : 0,
                    m_TxtLabel.gameObject.activeSelf ? m_TxtLabel.preferredWidth : 0);
                return ClampPreferredWidth(width);
            }
        }
        
        public override float preferredHeight
        {
            get
            {
                // For example, an icon 40 high, a label 20 high and m_Space 8 give 68; with the
                // icon hidden the result is 20.
                var height = 0f;
                if (m_ImgIcon.gameObject.activeSelf)
                {
                    height += m_ImgIcon.rectTransform.rect.height;
                }

                if (m_TxtLabel.gameObject.activeSelf)
                {
                    // The label is measured at the preferred width computed above, so its height
                    // follows that width.
                    height += m_TxtLabel.GetPreferredHeight(new Vector2(preferredWidth, 0));
                }

                if (m_ImgIcon.gameObject.activeSelf && m_TxtLabel.gameObject.activeSelf)
                {
                    height += m_Space;
                }
                return ClampPreferredHeight(height);
            }
        }

        public void SetIcon(string url, bool whiteIcon = false)
        {
            m_ImgIcon.LoadImage(url);
            m_WhiteIcon = whiteIcon;
            SetDirty();
        }

        public void SetLabel(string text)
        {
            m_TxtLabel.text = text;
            SetDirty();
            // New text can change the preferred size, so the layout is marked dirty as well as the
            // visuals.
            SetLayoutDirty();
        }

        public void SetColor(Color color)
        {
            m_Color = color;
            SetDirty();
        }

        public void SetIconVisibility(bool visible)
        {
            if (m_ImgIcon.gameObject.activeSelf != visible)
            {
                m_ImgIcon.gameObject.SetActive(visible);
                SetLayoutDirty();
            }
        }
        
        public void SetLabelVisibility(bool visible)
        {
            if (m_TxtLabel.gameObject.activeSelf != visible)
            {
                m_TxtLabel.gameObject.SetActive(visible);
                SetLayoutDirty();
            }
        }

        public override void UpdateElement()
        {
            base.UpdateElement();
            // A white icon stays white but takes the alpha of m_Color, so fading still applies to
            // it; otherwise the icon is tinted like the label.
            m_ImgIcon.color = m_WhiteIcon ? new Color(1, 1, 1, m_Color.a) : m_Color;
            m_TxtLabel.color = m_Color;
        }

        public override void UpdateLayout()
        {
            // The label's top is offset by the icon height plus m_Space, matching the spacing
            // counted in preferredHeight, before a layout rebuild of this transform is requested.
            m_TxtLabel.rectTransform.SetTop(m_ImgIcon.gameObject.activeSelf ? m_ImgIcon.rectTransform.rect.height + m_Space : 0);
            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);
            base.UpdateLayout();
        }

        protected override void OnRegisterChildrenComponents()
        {
            RegisterChildrenComponent(m_ImgIcon);
            RegisterChildrenComponent(m_TxtLabel);
        }

        protected override void OnDeregisterChildrenComponents()
        {
            DeregisterChildrenComponent(m_ImgIcon);
            DeregisterChildrenComponent(m_TxtLabel);
        }
    }
}
