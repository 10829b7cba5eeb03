/*
 * Lays out an optional icon and an optional text label side by side with a fixed gap, both tinted
 * by one colour. Preferred width and height come from whichever of the two are active, and
 * UpdateLayout moves the label's left edge past the icon. The setters store data and mark the
 * content or the layout dirty. UpdateElement applies the colour, forcing the icon to white but
 * keeping the alpha when m_WhiteIcon is set.
 */
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Elements
{
    public class HorizontalIconLabelElement : BaseElement
    {
        #region Inspector

        [SerializeField] private GARRAREXImage m_ImgIcon;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLabel;

        [SerializeField] private Color m_Color = Color.white;

        /// <summary>
        /// Gap between icon and label; it counts only when both are active.
        /// </summary>
        [SerializeField] private float m_Space = 16.0f;

        [SerializeField] private bool m_WhiteIcon;

        #endregion Inspector

        #region Properties

        public override float preferredWidth
        {
            get
            {
                // Example: an icon 40 wide, a label 100 wide and a gap of 16 give 156; with the
                // label hidden the result is 40.
                float width = 0;
                // Checks each child's own active flag, so a child hidden only by an inactive
                // parent still counts.
                if (m_ImgIcon.gameObject.activeSelf)
                {
                    width += m_ImgIcon.rectTransform.rect.width;
                }

                if (m_TxtLabel.gameObject.activeSelf)
                {
                    width += m_TxtLabel.preferredWidth;
                }

                if (m_ImgIcon.gameObject.activeSelf && m_TxtLabel.gameObject.activeSelf)
                {
                    width += m_Space;
                }

                return ClampPreferredWidth(width);
            }
        }

        public override float preferredHeight
        {
            get
            {
                // Takes the taller of icon and label, measuring the label's wrapped height at
                // preferredWidth minus 80, then caps the result at 80. Example: an icon 40 high
                // and a label 60 high give 60; a label that wraps to 120 gives 80.
                float height = Mathf.Max(m_ImgIcon.gameObject.activeSelf ? m_ImgIcon.rectTransform.rect.height : 0, m_TxtLabel.gameObject.activeSelf ? m_TxtLabel.GetPreferredHeight( new Vector2(preferredWidth - 80f, 0) ) : 0 );
                height = Mathf.Min(80, height);
                return ClampPreferredHeight(height);
            }
        }

        #endregion Properties

        #region Methods

        public void SetIcon(string url, bool whiteIcon = false)
        {
            m_ImgIcon.LoadImage(url);
            m_WhiteIcon = whiteIcon;
            SetDirty();
        }

        public void SetLabel(string text)
        {
            m_TxtLabel.text = text;
            // Text length changes the width, so both the content and the layout are marked dirty.
            SetDirty();
            SetLayoutDirty();
        }

        public void SetColor(Color color)
        {
            m_Color = color;
            SetDirty();
        }

        public void SetIconVisibility(bool visible)
        {
            // The layout is marked dirty only when visibility actually changes.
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

            // With m_WhiteIcon set, the icon keeps only the alpha: a colour of (0,0,0,0.5) gives
            // an icon of (1,1,1,0.5) and black text at half alpha.
            m_ImgIcon.color = m_WhiteIcon ? new Color(1, 1, 1, m_Color.a) : m_Color;
            m_TxtLabel.color = m_Color;
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();

            // The label's left offset is the icon's width plus the gap when the icon shows, for
            // example 40+16=56; otherwise it is 0, so the label starts at the edge.
            m_TxtLabel.rectTransform.SetLeft(m_ImgIcon.gameObject.activeSelf ? m_ImgIcon.rectTransform.rect.width + m_Space : 0);
            LayoutRebuilder.MarkLayoutForRebuild(cachedTrans);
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

        #endregion Methods
    }
}
