/*
 * Base for live drawer content views: it fetches the RectTransform lazily, reports its width and
 * moves the top edge when the top bar is shown.
 */
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public abstract class LiveDrawerView : MonoBehaviour
    {
        protected const float TopBarDrawerOffsetY = -107f;
        protected const float DefaultDrawerOffsetY = 0f;

        protected RectTransform m_CachedRT;

        public float Width
        {
            get
            {
                if (m_CachedRT == null)
                {
                    m_CachedRT = GetComponent<RectTransform>();
                }

                return m_CachedRT.rect.width;
            }
        }

        public void SetTopOffset(bool topBar)
        {
            if (m_CachedRT == null)
            {
                m_CachedRT = GetComponent<RectTransform>();
            }
            // With the top bar shown, offsetMax.y is -107, so the top edge sits 107 units below
            // its anchor; otherwise it is 0.
            m_CachedRT.offsetMax = new Vector2(0, topBar ? TopBarDrawerOffsetY : DefaultDrawerOffsetY);
        }

    }
}
