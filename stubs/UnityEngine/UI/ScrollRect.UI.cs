// Stand-in for Unity UI (UnityEngine.UI.ScrollRect): where the content was when a drag began, and the view and content bounds.
namespace UnityEngine.UI
{
    public partial class ScrollRect
    {
        protected Vector2 m_ContentStartPosition = Vector2.zero;
        protected Bounds m_ViewBounds;
        protected Bounds m_ContentBounds;

        /// <summary>
        /// The view's rect and the content's rect (moved by its anchored position), both in the
        /// view's space.
        /// </summary>
        protected void UpdateBounds()
        {
            RectTransform view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            Rect viewRect = view != null ? view.rect : new Rect();
            m_ViewBounds = new Bounds(viewRect.center, viewRect.size);

            if (m_Content == null)
            {
                m_ContentBounds = new Bounds();
                return;
            }

            Rect contentRect = m_Content.rect;
            m_ContentBounds = new Bounds(contentRect.center + m_Content.anchoredPosition, contentRect.size);
        }
    }
}
