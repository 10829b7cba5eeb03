/*
 * Scene version of the draggable list demo, with the same vertical and horizontal lists and 50
 * items each. As a plain MonoBehaviour, it has no base Awake to call and no Back action.
 */
using System.Collections.Generic;
using GARRAREX.UI.Framework.Scroller;

using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_DraggableScrollerTestScene : MonoBehaviour
    {
        [SerializeField]

        private GARRAREXScrollListController m_VerticalScroller;

        [SerializeField]

        private GARRAREXScrollListController m_HorizontalScroller;

        private GARRAREXScrollData<TestData> m_VerticalScrollData;
        private GARRAREXScrollData<TestData> m_HorizontalScrollData;
        protected void Awake ()
        {
            // Holders are made in Awake so they exist before Start inserts data.
            m_VerticalScrollData = new GARRAREXScrollData<TestData>(m_VerticalScroller);
            m_HorizontalScrollData = new GARRAREXScrollData<TestData>(m_HorizontalScroller);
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

            // Both lists get 50 items, labelled by index.
            var countNum = 50;
            LogService.Log("Random Data " + countNum);
            for (var i = 0; i < countNum; i++)
            {
                returnValue.Add (new TestData (i, additionalString));
            }
            return returnValue;
        }
    }
}
