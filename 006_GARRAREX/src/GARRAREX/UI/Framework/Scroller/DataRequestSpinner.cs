using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// The pull-to-load spinner at one end of a scroll list. Pulling the list past that end by
    /// more than the spinner's size asks for more data once; the spinner then keeps its space
    /// (CurrentOffset) until the data arrives (FinishRequest), and a new request waits until the
    /// pointer has let go (ReleaseRequestLock).
    /// </summary>
    public class DataRequestSpinner : MonoBehaviour
    {
        private GARRAREXScrollListController m_ScrollController;
        private GARRAREXScrollDataRequestHandler.DataRequestType m_Type;
        private RectTransform m_RectTransform;
        private float m_Size;
        private bool m_Requesting;
        private bool m_Locked;

        /// <summary>
        /// The space the spinner takes at its end of the list: its size while a request runs,
        /// else 0.
        /// </summary>
        public float CurrentOffset => m_Requesting ? m_Size : 0f;

        /// <summary>
        /// Set once the list has been resized to make room for the running request.
        /// </summary>
        public bool SizedContainer { get; set; }

        public bool Requesting => m_Requesting;

        public void Initialise(GARRAREXScrollListController scrollController, RectTransform parent, GARRAREXScrollDataRequestHandler.DataRequestType type)
        {
            m_ScrollController = scrollController;
            m_Type = type;
            m_RectTransform = transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
            m_RectTransform.SetParent(parent, false);

            bool start = type == GARRAREXScrollDataRequestHandler.DataRequestType.StartData;
            if (scrollController.IsHorizontal)
            {
                float x = start ? 0f : 1f;
                m_RectTransform.anchorMin = new Vector2(x, 0.5f);
                m_RectTransform.anchorMax = new Vector2(x, 0.5f);
                m_RectTransform.pivot = new Vector2(start ? 0f : 1f, 0.5f);
                m_Size = m_RectTransform.rect.width;
            }
            else
            {
                float y = start ? 1f : 0f;
                m_RectTransform.anchorMin = new Vector2(0.5f, y);
                m_RectTransform.anchorMax = new Vector2(0.5f, y);
                m_RectTransform.pivot = new Vector2(0.5f, start ? 1f : 0f);
                m_Size = m_RectTransform.rect.height;
            }

            m_RectTransform.anchoredPosition = Vector2.zero;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// True the first time the list is pulled past this end by more than the spinner's size
        /// while no request runs and the lock is free.
        /// </summary>
        public bool UpdateRequest(float scrollPosition, float scrollSize)
        {
            float overscroll = m_Type == GARRAREXScrollDataRequestHandler.DataRequestType.StartData
                ? -scrollPosition
                : scrollPosition - scrollSize;

            // The spinner shows while the list is pulled past its end.
            bool pulled = overscroll > 0f;
            if (!m_Requesting && gameObject.activeSelf != pulled)
            {
                gameObject.SetActive(pulled);
            }

            return !m_Requesting && !m_Locked && overscroll > Mathf.Max(m_Size, 1f);
        }

        public void StartDataRequest()
        {
            m_Requesting = true;
            m_Locked = true;
            SizedContainer = false;
            gameObject.SetActive(true);
        }

        public void FinishRequest()
        {
            m_Requesting = false;
            SizedContainer = false;
            gameObject.SetActive(false);
        }

        public void ReleaseRequestLock()
        {
            m_Locked = false;
        }
    }
}
