/*
 * Debug panel for one vertical list whose items are given random sizes. The inspector fields
 * choose where and how many items the Remove and Add buttons change. Start loads 50 items.
 */
using System.Collections.Generic;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_DebugSscroller : Panel
    {
        [SerializeField]

        private GARRAREXScrollListController m_VerticalScroller;

        private GARRAREXScrollData<TestData> m_VerticalScrollData;

        [SerializeField]
        private int m_StartRemoveIdx = 0;
        [SerializeField]
        private int m_RemoveCount = 2;
        private GARRAREXScrollData<TestData> m_HorizontalScrollData;

        protected override void Awake ()
        {
            base.Awake ();

            m_VerticalScrollData = new GARRAREXScrollData<TestData>(m_VerticalScroller);
        }

        /// <summary>
        /// Removes m_RemoveCount items starting at m_StartRemoveIdx.
        /// </summary>
        public void RemoveData ()
        {
            m_VerticalScrollData.RemoveItems(m_StartRemoveIdx, m_RemoveCount);
        }
        /// <summary>
        /// Inserts as many "Added" items at the same index as RemoveData removes, so pressing both
        /// restores the count.
        /// </summary>
        public void AddData()
        {
            m_VerticalScrollData.InsertItems(m_StartRemoveIdx, CreateTestData("Added", m_RemoveCount));
        }
        public void Back ()
        {
            Services.UIManager.Pop (this);
        }

        private void Start ()
        {
            var data = CreateTestData ("");
            m_VerticalScrollData.InsertItems (0, data);
        }

        private List<TestData> CreateTestData (string additionalString = "", int count = 50)
        {
            var returnValue = new List<TestData> ();

            LogService.Log("Random Data " + count);
            for (var i = 0; i < count; i++)
            {
                var testData = new TestData(i, additionalString);
                // Each size is drawn between 50 and 300, so every cell gets a different height and
                // width.
                testData.HeightOverride = Random.Range(50f, 300f);
                testData.WidthOverride = Random.Range(50f, 300f);
                returnValue.Add(testData);
            }
            return returnValue;
        }
    }
}
