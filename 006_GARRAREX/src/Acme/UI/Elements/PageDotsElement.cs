namespace Acme.UI.Elements
{
    using GARRAREX.UI.Elements;
    using UnityEngine;
    using GARRAREX.Utils.Extensions;
    using GARRAREX.UI.Components;
    using System.Collections.Generic;
    using Sirenix.OdinInspector;
    using Sirenix.Serialization;

    /// <summary>
    /// Represents a dot UI element indicating the current active page.
    /// Supports up to 5 pages, with each page represented by a dot. The active page is highlighted.
    /// </summary>
    public class PageDotsElement : BaseElement
    {
        #region Consts
        
        /// <summary>
        /// The maximum number of pages the element can hold.
        /// </summary>
        private const int MaxPageCount = 5;
        
        private static readonly Color m_ActiveColour = Color.white;
        private static readonly Color m_InactiveColour = "353435".FromHexString();
        
        #endregion
        
        #region Inspector variables
        
        [BoxGroup("State Defaults", center: true)]
        [SerializeField]
        [Range(0, MaxPageCount)]
        private int m_PageCount = 3;
        
        [BoxGroup("Prefab Setup", centerLabel: true)]
        [SerializeField]
        private List<GARRAREXImage> m_ImgDots = new(MaxPageCount);
        
        #endregion
        
        #region Variables

        // The index of the currently active page (0-indexed).
        private int m_ActivePageIdx;
        
        #endregion
        
        
        #region Getters

        /// The index of the currently active page (0-indexed).
        public int ActivePageIdx => m_ActivePageIdx;

        /// <summary>
        /// The total number of pages. Capped at <see cref="MaxPageCount"/>.
        /// </summary>
        public int PageCount => m_PageCount;
        #endregion

        #region Public functions

        /// <summary>
        /// Set the index of the currently active page (0-indexed).
        /// </summary>
        public void SetActivePage(int page)
        {
            // E.g. with 3 pages, 7 becomes 2 and -1 becomes 0.
            m_ActivePageIdx = Mathf.Clamp(page, 0, m_PageCount - 1);
            SetDirty();
        }
        
        /// <summary>
        /// Set the total number of pages. Capped at <see cref="MaxPageCount"/>.
        /// </summary>
        public void SetPageCount(int pageCount)
        {
            m_PageCount = Mathf.Clamp(pageCount, 0, MaxPageCount);
            // Keeps the active dot inside the new count: shrinking from 5 to 2 pages with index 4
            // gives index 1. With 0 pages the index becomes -1 and no dot is highlighted.
            if(m_ActivePageIdx > m_PageCount - 1)
                m_ActivePageIdx = m_PageCount - 1;
            SetDirty();
        }

        public override void UpdateElement()
        {
            base.UpdateElement();

            for (var i = 0; i < m_ImgDots.Count; i++)
            {
                var img = m_ImgDots[i];
                var isActive = i < m_PageCount;
                // Checking activeSelf first avoids redundant SetActive calls on every update.
                if (img.gameObject.activeSelf != isActive) img.gameObject.SetActive(isActive);
                // Hidden dots are recoloured too, so they already have the right colour when the
                // count grows again.
                img.color = m_ActivePageIdx == i ? m_ActiveColour : m_InactiveColour;
            }
        }

        #endregion
        
        
        #region Protected functions
        
        protected override void OnRegisterChildrenComponents()
        {
            for (int i = 0; i < m_ImgDots.Count; i++)
            {
                // Empty list slots are skipped.
                if (m_ImgDots[i] != null)
                    RegisterChildrenComponent(m_ImgDots[i]);
            }
        }

        protected override void OnDeregisterChildrenComponents()
        {
            for (var i = 0; i < m_ImgDots.Count; i++)
            {
                if (m_ImgDots[i] != null)
                    DeregisterChildrenComponent(m_ImgDots[i]);
            }
        }

        #endregion
    }
}
