/*
 * Drives two loading spinners, one for the start and one for the end of a scroll list, and asks
 * for more data when the user scrolls past either end. The constructor builds one RequestHandle
 * per end and caches the viewport length. Each UpdateScroll call lets both spinners decide whether
 * to start a request, raises OnDataRequest with the matching end when one does, and then resizes
 * the viewport through SetViewSize. When the data arrive, OnDataRequestComplete or
 * OnRequestComplete finishes that spinner's request, and ReleaseRequest unlocks both spinners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXScrollDataRequestHandler
    {
        private GARRAREXScrollViewController                                m_ViewController;

        private Dictionary<DataRequestType, RequestHandle>              m_DataRequests;

        private GARRAREXScrollListController                                m_ScrollController;

        /// <summary>
        /// Viewport length along the scroll axis, read once in the constructor; SetViewSize divides
        /// the spinner offsets by it to get anchor fractions.
        /// </summary>
        private float                                                   m_CachedViewportSize;

        public float                                                    RequestTimeout => m_ViewController.ScrollController.RequestTimeout;
        public bool                                                     SnapToData => m_ViewController.ScrollController.SnapToRequestedData;

        public float                                                    StartOffset => m_DataRequests[DataRequestType.StartData].CurrentOffset;
        public float                                                    EndOffset => m_DataRequests[DataRequestType.EndData].CurrentOffset;

        public enum DataRequestType
        {
            StartData = 0,
            EndData,
        }

        public void OnDataRequestComplete(DataRequestType requestType)
        {
            m_DataRequests[requestType].RequestComponent.FinishRequest();

            SetViewSize();
            
            // When start data arrive with the scroll position at 5 or below, the position is
            // lowered by a further 100 units.
            if(requestType == DataRequestType.StartData && m_ViewController.ScrollRect.ScrollPosition <= 5f)
            {
                m_ViewController.ScrollRect.ScrollPosition -= 100;
            }
        }

        public void OnRequestComplete(DataRequestType requestType)
        {
            m_DataRequests[requestType].RequestComponent.FinishRequest();

            // Locks stay held while the primary mouse button is down; ReleaseRequest must then be
            // called later to free them.
            if(!Input.GetMouseButton(0))
            {
                ReleaseRequest();
            }
        }

        public void ReleaseRequest()
        {
            LogService.Log("RELEASEING REQUEST ");

            m_DataRequests[DataRequestType.StartData].RequestComponent.ReleaseRequestLock();
            m_DataRequests[DataRequestType.EndData].RequestComponent.ReleaseRequestLock();
        }

        public class RequestHandle
        {
            private DataRequestSpinner                                  m_DataRequestSpinner;
            public DataRequestSpinner                                   RequestComponent => m_DataRequestSpinner;

            public float                                                CurrentOffset => m_DataRequestSpinner.CurrentOffset;

            public RequestHandle(GARRAREXScrollListController scrollController,
                                RectTransform handleParent,
                                DataRequestType handleType)
            {
                // Each handle instantiates its own copy of the LoadingSpinner prefab from
                // Resources and adds the spinner component at run time.
                GameObject prefab = Resources.Load("LoadingSpinner") as GameObject;

                var obj = GameObject.Instantiate(prefab);
                m_DataRequestSpinner = obj.AddComponent<DataRequestSpinner>();
                m_DataRequestSpinner.Initialise(scrollController, handleParent, handleType);
            }
        }

        public GARRAREXScrollDataRequestHandler(GARRAREXScrollViewController viewController)
        {
            m_ViewController = viewController;
            m_ScrollController = m_ViewController.ScrollController;

            RectTransform scrollContainer = m_ScrollController.ViewPort.parent as RectTransform;

            m_DataRequests = new Dictionary<DataRequestType, RequestHandle>(){
                {DataRequestType.StartData, new RequestHandle(m_ScrollController, scrollContainer, DataRequestType.StartData)},
                {DataRequestType.EndData, new RequestHandle(m_ScrollController, scrollContainer, DataRequestType.EndData)}
            };
            m_CachedViewportSize = m_ScrollController.IsHorizontal ? m_ScrollController.ViewPort.rect.width : m_ScrollController.ViewPort.rect.height;
        }

        public void UpdateScroll(float scrollPosition,  float normalisedPosition)
        {
            // UpdateRequest decides from the position and total scroll size whether a request
            // should start; both ends are checked on every call, so both can fire in one update.
            if(m_DataRequests[DataRequestType.StartData].RequestComponent.UpdateRequest(scrollPosition, m_ViewController.ScrollRect.ScrollSize))
            {
                LogService.Log("REQUESTING UPPER!!");
                m_ScrollController.OnDataRequest.AttemptInvoke(DataRequestType.StartData);
                m_DataRequests[DataRequestType.StartData].RequestComponent.StartDataRequest();
            }
            if(m_DataRequests[DataRequestType.EndData].RequestComponent.UpdateRequest(scrollPosition, m_ViewController.ScrollRect.ScrollSize))
            {
                LogService.Log("REQUESTING LOER!!");
                m_ScrollController.OnDataRequest.AttemptInvoke(DataRequestType.EndData);
                m_DataRequests[DataRequestType.EndData].RequestComponent.StartDataRequest();
            }

            SetViewSize(scrollPosition);
        }

        /// <summary>
        /// Shrinks the viewport to leave room for each spinner whose offset is positive; the room
        /// is (offset + Spacing) / viewport size, scaled by how far the view has scrolled past that
        /// end until SizedContainer is set. Example: start offset 50, Spacing 10, viewport 600 and
        /// scroll position -25 give a normalised value of 1 - 0.5 = 0.5 and a fraction of 0.1 × 0.5
        /// = 0.05.
        /// </summary>
        private void SetViewSize(float scrollPosition = 0f)
        {
            float beginningOffset = StartOffset;
            float scrolledStartOffset = 0f;

            if(beginningOffset > 0f)
            {
                // Any position at or above 0 gives a ratio of 0 or less, clamped to 0, so the
                // normalised value is 1; the default position 0 passed from OnDataRequestComplete
                // therefore marks the start spinner as sized.
                float normalisedOffset = 1f - Mathf.Clamp01(scrollPosition / (0f - beginningOffset));
                if(normalisedOffset >= 1f)
                {
                    // Nothing here clears this flag, so once it is set the full offset is reserved
                    // regardless of later scrolling.
                    m_DataRequests[DataRequestType.StartData].RequestComponent.SizedContainer = true;
                }

                scrolledStartOffset = ((beginningOffset + m_ScrollController.Spacing) / m_CachedViewportSize) * (m_DataRequests[DataRequestType.StartData].RequestComponent.SizedContainer ? 1f : normalisedOffset);
            }

            // In a horizontal list the start side is the left edge (anchorMin.x); in a vertical
            // one it is the top (anchorMax.y). The size or position offsets are zeroed so the rect
            // follows the anchors alone.
            if(m_ScrollController.IsHorizontal)
            {
                m_ScrollController.ViewPort.anchorMin = new Vector2(scrolledStartOffset, 0f);
                m_ScrollController.ViewPort.sizeDelta = Vector2.zero;
            }
            else
            {
                m_ScrollController.ViewPort.anchorMax = new Vector2(1f, 1f - scrolledStartOffset);
                m_ScrollController.ViewPort.anchoredPosition = Vector2.zero;
            }

            float endOffset = EndOffset;
            float scrolledEndOffset = 0f;

            if(endOffset > 0f)
            {
                // Measured from the far end: while the position stays within ScrollSize the ratio
                // clamps to 0 and the value is 1; past it by d units the value is 1 - d /
                // endOffset.
                float normalisedEndOffset = 1f - Mathf.Clamp01((m_ViewController.ScrollRect.ScrollSize - scrollPosition) / (0f - endOffset));
                scrolledEndOffset = ((endOffset + m_ScrollController.Spacing) / m_CachedViewportSize) * (m_DataRequests[DataRequestType.EndData].RequestComponent.SizedContainer ? 1f : normalisedEndOffset);

                if(normalisedEndOffset >= 1f)
                {
                    m_DataRequests[DataRequestType.EndData].RequestComponent.SizedContainer = true;
                }
            }

            if(m_ScrollController.IsHorizontal)
            {
                m_ScrollController.ViewPort.anchorMax = new Vector2(1f - scrolledEndOffset, 1f);
                m_ScrollController.ViewPort.anchoredPosition = Vector2.zero;
            }
            else
            {
                m_ScrollController.ViewPort.anchorMin = new Vector2(0f, scrolledEndOffset);

                m_ScrollController.ViewPort.sizeDelta = Vector2.zero;
            }
        }
    }
}
