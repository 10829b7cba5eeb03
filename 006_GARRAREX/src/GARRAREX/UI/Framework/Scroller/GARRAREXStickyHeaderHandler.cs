/*
 * Pins sticky header handlers, keyed by cell index, by parenting them to the viewport instead of
 * the content. On each scroll change ScrollPositionchanged sorts headers by index and counts those
 * the scroll position has reached. When more are reached than MaxHeaders allows, the
 * lowest-indexed surplus headers are pushed out and the rest stack. TransformCellView computes
 * each offset and writes it to the handler's OverridePosition before calling TransformView.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Solution to the scroll rect weird limitation with sticky headers blocking each other.
    /// </summary>

    public class GARRAREXStickyHeaderHandler
    {
        /// <summary>
        /// Final stacked offset from the last ScrollPositionchanged; zero before any call.
        /// </summary>
        public float ViewOffset => m_CurrentStickyOffset;
        
        private GARRAREXScrollViewController m_ViewController;
        private GARRAREXScrollListController m_ScrollController;
        private float m_CurrentStickyOffset = 0;
        
        
        Dictionary<int,GARRAREXScrollViewHandler> m_StickyHeaders = new Dictionary<int, GARRAREXScrollViewHandler>();
        private int m_MaxActiveHeaders = 1;

        public Dictionary<int, GARRAREXScrollViewHandler> ActiveHeaders
        {
            get => m_StickyHeaders;
            set => m_StickyHeaders = value;
        }

        public GARRAREXStickyHeaderHandler(GARRAREXScrollViewController viewController)
        {
            m_ViewController = viewController;
            m_ScrollController = m_ViewController.ScrollController;
            m_MaxActiveHeaders = m_ScrollController.MaxHeaders;
        }
        
        /// <summary>
        /// Ignored when the CellIndex is already registered. The root keeps its world position when
        /// reparented, and disabling recycling makes TransformView use OverridePosition.
        /// </summary>
        public void AddStickyHeader(GARRAREXScrollViewHandler handler)
        {
            if (!m_StickyHeaders.ContainsKey(handler.CellIndex))
            {
                handler.CanRecycle = false;
                handler.RootTransform.SetParent(m_ScrollController.ViewPort, true);
                m_StickyHeaders.Add(handler.CellIndex, handler);
            }
        }
        
        /// <summary>
        /// Reverses AddStickyHeader and recycles the handler unless the view controller still lists
        /// it as visible.
        /// </summary>
        public void RemoveStickyHeader(GARRAREXScrollViewHandler handler)
        {
            if (m_StickyHeaders.ContainsKey(handler.CellIndex))
            {
                handler.CanRecycle = true;
                m_StickyHeaders.Remove(handler.CellIndex);
                handler.RootTransform.SetParent(m_ScrollController.Content, true);
                if (!m_ViewController.VisibleHandlers.Contains(handler))
                {
                    m_ViewController.RecycleCell(handler);
                }
            }
        }

        public bool StickyHeaderActive(int cellIndex)
        {
            return m_StickyHeaders.ContainsKey(cellIndex);
        }
        
        /// <summary>
        /// Only looks up a registered header and returns null otherwise; nothing is created.
        /// </summary>
        public GARRAREXScrollViewHandler ActivateStickyHeader(int cellIndex)
        {
            if (m_StickyHeaders.ContainsKey(cellIndex))
            {
                return m_StickyHeaders[cellIndex];
            }

            return null;
        }

        /// <summary>
        /// If newCI is already registered, Add throws after the old entry has been removed.
        /// </summary>
        public void ReindexHandle(int prevCI, int newCI, int newStartDI)
        {
            if (m_StickyHeaders.ContainsKey(prevCI))
            {
                var previousHeader = m_StickyHeaders[prevCI];
                previousHeader.ReindexHandler(newCI, newStartDI);
                m_StickyHeaders.Remove(prevCI);
                m_StickyHeaders.Add(newCI, previousHeader);
            }
        }
        
        public void ScrollPositionchanged(int cellIndex, float scrollPos)
        {
            List<KeyValuePair<int, GARRAREXScrollViewHandler>> sortedHeaders = new List<KeyValuePair<int, GARRAREXScrollViewHandler>>();
            foreach (var header in m_StickyHeaders.OrderBy(key => key.Key))
            {
                sortedHeaders.Add(header);
            }
            
            int toDeactivate = 0;
            int activeCount = 0;

            m_CurrentStickyOffset = 0;
            // Header k counts once scrollPos plus the stack so far reaches ViewOffsets[k] minus
            // its size; with offset 500, size 50 and an empty stack, that is from scrollPos 450.
            for (int i = 0; i < sortedHeaders.Count; i++)
            {
                float cellSize = m_ViewController.ScrollController.GetViewHandlerSize(sortedHeaders[i].Key);
                if (scrollPos - (m_ViewController.ScrollController.ViewOffsets[sortedHeaders[i].Key] - cellSize) + m_CurrentStickyOffset >= 0)
                {
                    m_CurrentStickyOffset += cellSize;
                    activeCount++;
                }
            }
            m_CurrentStickyOffset = 0;
            toDeactivate = 0;
            // A MaxHeaders of zero or less removes the limit. With limit 1 and three reached
            // headers, toDeactivate is 2, so only the third sticks, at offset 0.
            if (m_MaxActiveHeaders > 0)
            {
                toDeactivate = activeCount - m_MaxActiveHeaders;
            }

            for (int i = 0; i < sortedHeaders.Count; i++)
            {
                bool shouldStickHeader = toDeactivate <= 0 || !(i < toDeactivate);
                
                var size = TransformCellView(sortedHeaders[i].Value, m_CurrentStickyOffset, sortedHeaders[i].Key, scrollPos, shouldStickHeader);
                if (shouldStickHeader)
                {
                    // Spacing is added even when TransformCellView returned 0 for a header not yet
                    // reached.
                    m_CurrentStickyOffset += size + m_ScrollController.Spacing;
                }
            }
        }
        
        /// <summary>
        /// Returns the length this header adds to the stack: its controller size, or 0 if not yet
        /// reached. Along the scroll axis the size comes from the controller, across it from the
        /// viewport.
        /// </summary>
        private float TransformCellView(GARRAREXScrollViewHandler  viewHandler, float cellOffset, int cellIndex, float scrollPos, bool stickHandler)
        {
            Vector2 diemnsions = new Vector2(m_ScrollController.ViewPort.rect.width, m_ScrollController.ViewPort.rect.height);
            
            var viewHandlerSize = m_ViewController.ScrollController.GetViewHandlerSize(cellIndex);
            var dif = (scrollPos - (m_ViewController.ScrollController.ViewOffsets[cellIndex] - viewHandlerSize));
            
            Vector2 handlerSize = new Vector2(m_ScrollController.IsHorizontal ? viewHandlerSize : diemnsions.x, m_ScrollController.IsHorizontal ? diemnsions.y : viewHandlerSize);
            var axisSize = m_ScrollController.IsHorizontal ? viewHandler.Size.x : viewHandler.Size.y;
            // Not yet reached: the header sits at its natural place relative to the scroll
            // position.
            if (dif + cellOffset < 0)
            {
                viewHandlerSize = 0;
                cellOffset = m_ViewController.ScrollController.ViewOffsets[cellIndex] - scrollPos - axisSize;
            }

            if (!stickHandler)
            {
                // Unpinned headers move to minus their axis size once dif exceeds it, otherwise to
                // their natural place.
                cellOffset = dif - axisSize > 0 ? 0 - axisSize : m_ViewController.ScrollController.ViewOffsets[cellIndex] - scrollPos - axisSize;
            }
                    
            // Vertical offsets are negated so headers move down as the stack grows.
            Vector2 offset = new Vector2(m_ScrollController.IsHorizontal ? cellOffset : 0, m_ScrollController.IsHorizontal ? 0 - 0 : 0 - cellOffset);
            viewHandler.OverridePosition = offset;
            
            viewHandler.TransformView(offset, handlerSize);
            
            return viewHandlerSize;
        }
    }
}
