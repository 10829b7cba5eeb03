/*
 * Demo panel for directory-style lists with sticky headers. Both controllers get a data holder in
 * Awake. Start fills only the vertical list, with two directory entries.
 */
using System.Collections.Generic;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_StickyHeaderExample : Panel
    {
        [SerializeField]

        private GARRAREXScrollListController m_VerticalScroller;
        private GARRAREXScrollData<ILKWDScrollData> m_VerticalScrollData;

        [SerializeField]

        private GARRAREXScrollListController m_HorizontalScroller;
        private GARRAREXScrollData<ILKWDScrollData> m_HorizontalScrollData;

        protected override void Awake()
        {
            base.Awake();

            m_VerticalScrollData = new GARRAREXScrollData<ILKWDScrollData>(m_VerticalScroller);
            m_HorizontalScrollData = new GARRAREXScrollData<ILKWDScrollData>(m_HorizontalScroller);
        }

        public void Back()
        {
            Services.UIManager.Pop(this);
        }

        private void Start()
        {
            // Only the vertical holder receives data; the horizontal list is left empty.
            var data = CreateCatagories();
            m_VerticalScrollData.InsertItems(0, data);
        }

        List<ILKWDScrollData> CreateCatagories()
        {
            var returnValue = new List<ILKWDScrollData>();
            var length = 2;
            for (int i = 0; i < length; i++)
            {
                // Each directory is named after its index and also given that index.
                returnValue.Add(new DirectoryData(i.ToString(), i));
            }
            return returnValue;
        }
    }
}
