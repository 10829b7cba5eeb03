/*
 * Demo panel that shows eight packed test items in one vertical list. Awake wraps the controller
 * in a data holder, and Start inserts the items at index 0.
 */
using System.Collections.Generic;

using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;

using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_PackedGrid : Panel
    {
        [SerializeField]
        private GARRAREXScrollListController m_VerticalScroller;

        private GARRAREXScrollData<TestPackedData> m_VerticalScrollData;

        protected override void Awake()
        {
            base.Awake();

            // The holder is made in Awake, before Start inserts data.
            m_VerticalScrollData = new GARRAREXScrollData<TestPackedData>(m_VerticalScroller);
        }

        public void Back()
        {
            Services.UIManager.Pop(this);
        }

        private void Start()
        {
            var data = CreateTestData("");
            m_VerticalScrollData.InsertItems(0, data);
        }

        private List<TestPackedData> CreateTestData(string additionalString = "")
        {
            var returnValue = new List<TestPackedData>();

            // Eight items, each built from its index and the empty label.
            var countNum = 8;
            LogService.Log("Random Data " + countNum);
            for (var i = 0; i < countNum; i++)
            {
                returnValue.Add(new TestPackedData(i, additionalString));
            }
            return returnValue;
        }
    }
}
