/*
 * Scroll data entry for a feed scroller. It exposes the layout properties of ILKWDScrollData as
 * settable properties and records the start data index given to its constructor.
 */
using GARRAREX.UI.Framework.Scroller;
using Norravik.Utils.EnhancedScrollerExtension;
using BrunoMikoski.DebugPanel;
using GARRAREX.UI.Framework.Scroller;

namespace GARRAREX.UI.Panels
{
	public class ScrollerV2FeedItem : ILKWDScrollData
    {
        #region ILKWDScrollData Interface

        public string    CellPrefabID     { get; set; }
        public int       HandlerColumnSpan{ get; set; }
        public int       HandlerRowSpan   { get; set; }
        public float?    HeightOverride   { get; set; }
        public float?    WidthOverride    { get; set; }

        /// <summary>
        /// No request object is supplied; callers always get null.
        /// </summary>
        public object RequestDataObject ()
        {
            return null;
        }

        public int m_StartDataIndex;

        public ScrollerV2FeedItem(int startIndex)
        {
            this.m_StartDataIndex = startIndex;
        }

        #endregion
	}
}
