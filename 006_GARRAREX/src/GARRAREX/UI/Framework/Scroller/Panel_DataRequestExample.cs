/*
 * Demo panel with a vertical and a horizontal list that load more items when the scroller asks for
 * them. Awake wraps each controller in a data holder and routes its OnDataRequest to a coroutine.
 * The coroutine waits one second, tells the request handler the request is done, then inserts 50
 * new items at the front or end. Start fills both lists with 50 items each.
 */
using System.Collections;
using System.Collections.Generic;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_DataRequestExample : Panel
    {
        [SerializeField]

        private GARRAREXScrollListController m_VerticalScroller;
        private GARRAREXScrollData<TestData> m_VerticalScrollData;

        [SerializeField]

        private GARRAREXScrollListController m_HorizontalScroller;
        private GARRAREXScrollData<TestData> m_HorizontalScrollData;

        /// <summary>
        /// Set to 50 by each call to CreateTestData, then used as its loop bound.
        /// </summary>
        private int m_DataRequestCount;

        protected override void Awake ()
        {
            base.Awake ();

            m_VerticalScrollData = new GARRAREXScrollData<TestData>(m_VerticalScroller);

            // The request type, start or end, is passed through so the coroutine knows where to
            // insert.
            m_VerticalScroller.OnDataRequest = (GARRAREXScrollDataRequestHandler.DataRequestType startType)=>
            {
                OnDataRequest(startType);
            };

            m_HorizontalScrollData = new GARRAREXScrollData<TestData>(m_HorizontalScroller);
            m_HorizontalScroller.OnDataRequest = (GARRAREXScrollDataRequestHandler.DataRequestType startType) =>
            {
                OnHorizontalDataRequest(startType);
            };
        }

        public void Back ()
        {
            Services.UIManager.Pop (this);
        }

        private IEnumerator RequestData (GARRAREXScrollDataRequestHandler.DataRequestType startType, GARRAREXScrollListController scroller, GARRAREXScrollData<TestData> data)
        {
            var timeToWait = 1.0f;
            // The one-second wait stands in for a slow data source before any data arrives.
            yield return new WaitForSeconds(timeToWait);

            if (scroller.DataRequestHandler != null)
            {
                scroller.DataRequestHandler.OnDataRequestComplete(startType);
            }
            var newData = CreateTestData("Requested");

            // With snapping off the value is -1. A start request snaps to 1. An end request with
            // 50 items present snaps to 50 + 50 - 1 = 99, the last new item.
            var snapToIndex = (!scroller.DataRequestHandler.SnapToData) ? -1 :
                          (startType == GARRAREXScrollDataRequestHandler.DataRequestType.StartData ? 1 :
                                (data.Count + newData.Count - 1));

            // Start requests insert at 0, ahead of the existing items; end requests append at
            // data.Count.
            data.InsertItems(startType == GARRAREXScrollDataRequestHandler.DataRequestType.StartData ? 0 : data.Count,
                newData, !scroller.DataRequestHandler.SnapToData, snapToIndex);
        }

        private void OnDataRequest (GARRAREXScrollDataRequestHandler.DataRequestType startType)
        {
            StartCoroutine (RequestData (startType, m_VerticalScroller, m_VerticalScrollData));
        }
        private void OnHorizontalDataRequest (GARRAREXScrollDataRequestHandler.DataRequestType startType)
        {
            StartCoroutine (RequestData (startType, m_HorizontalScroller, m_HorizontalScrollData));
        }

        private void Start ()
        {
            var data = CreateTestData ("");
            m_VerticalScrollData.InsertItems (0, data, true);

            var dataH = CreateTestData ("");
            m_HorizontalScrollData.InsertItems (0, dataH, true);
        }

        /// <summary>
        /// Every item gets its loop index plus the given label, so requested items are told apart
        /// only by their label.
        /// </summary>
        private List<TestData> CreateTestData (string additionalString = "")
        {
            var returnValue = new List<TestData> ();

            m_DataRequestCount = 50;
            for (var i = 0; i < m_DataRequestCount; i++)
            {
                returnValue.Add (new TestData (i, additionalString));
            }
            return returnValue;
        }
    }
}
