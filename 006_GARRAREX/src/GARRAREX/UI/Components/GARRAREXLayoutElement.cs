namespace GARRAREX.UI.Components
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Caps the RectTransform size at m_MaxHeight and m_MaxWidth. A value of -1 turns a cap off.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [Serializable]
    public class GARRAREXLayoutElement : LayoutElement
    {
        /// <summary>
        /// The height the element should try to calculate to. -1 means the element will have no max height.
        /// </summary>
        [SerializeField]
        private float m_MaxHeight = -1;

        /// <summary>
        /// The width the element should try to calculate to. -1 means the element will have no max width.
        /// </summary>
        [SerializeField]
        private float m_MaxWidth = -1;

        /// <summary>
        /// The cap is re-applied after each layout pass, dimension change and enable, because a
        /// parent layout can enlarge the rect again.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            UpdateMaxSizes();
        }

        public override void CalculateLayoutInputVertical()
        {
            base.CalculateLayoutInputVertical();

            UpdateMaxSizes();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();

            UpdateMaxSizes();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            UpdateMaxSizes();
        }

        /// <summary>
        /// Updates the size of the element down to the max size.
        /// </summary>
        private void UpdateMaxSizes()
        {
            // Caps only ever shrink the size. For example, a max height of 200 with sizeDelta.y at
            // 350 sets it to 200. A smaller size is left alone.
            if (m_MaxHeight != -1 && m_MaxHeight < GetComponent<RectTransform>().sizeDelta.y)
            {
                Vector2 newSize = GetComponent<RectTransform>().sizeDelta;
                newSize.y = m_MaxHeight;
                GetComponent<RectTransform>().sizeDelta = newSize;
                // The height path also sets preferredHeight, so layout groups ask for the capped
                // height.
                preferredHeight = m_MaxHeight;
            }

            if (m_MaxWidth != -1 && m_MaxWidth < GetComponent<RectTransform>().sizeDelta.x)
            {
                Vector2 newSize = GetComponent<RectTransform>().sizeDelta;
                newSize.x = m_MaxWidth;
                GetComponent<RectTransform>().sizeDelta = newSize;
                preferredWidth = m_MaxWidth;
            }
        }
    }
}
