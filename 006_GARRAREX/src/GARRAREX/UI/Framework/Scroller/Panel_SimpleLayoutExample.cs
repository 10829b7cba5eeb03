/*
 * Basic layout demo with a vertical and a horizontal list. Awake gives each list a data holder.
 * Start fills each list with 50 items labelled by index. Back removes the panel.
 */
using System.Collections.Generic;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_SimpleLayoutExample : Panel
    {
        [SerializeField]

        private GARRAREXScrollListController m_VerticalScroller;

        [SerializeField]

        private GARRAREXScrollListController m_HorizontalScroller;

        private GARRAREXScrollData<TestData> m_VerticalScrollData;
        private GARRAREXScrollData<TestData> m_HorizontalScrollData;

        protected override void Awake ()
        {
            base.Awake ();

            // Each list gets its own holder, so inserts into one list leave the other unchanged.
            m_VerticalScrollData = new GARRAREXScrollData<TestData>(m_VerticalScroller);
            m_HorizontalScrollData = new GARRAREXScrollData<TestData>(m_HorizontalScroller);
        }

        public void Back ()
        {
            Services.UIManager.Pop (this);
        }

        private void Start ()
        {
            var data = CreateTestData ("");
            m_VerticalScrollData.InsertItems (0, data);

            var dataH = CreateTestData ("");
            m_HorizontalScrollData.InsertItems (0, dataH);
        }

        private List<TestData> CreateTestData (string additionalString = "")
        {
            var returnValue = new List<TestData> ();

            // Both lists get 50 items.
            var countNum = 50;
            LogService.Log ("Random Data " + countNum);
            for (var i = 0; i < countNum; i++)
            {
                returnValue.Add (new TestData (i, additionalString));
            }
            return returnValue;
        }
    }
}
