using System;
using System.Collections.Generic;
using EnhancedUI;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using EnhancedUI.EnhancedScroller;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Class responsible for managing the contents of a GARRAREXScrollView
    /// </summary>
    public class GARRAREXScrollViewController
    {
        /// <summary>
        /// GARRAREXScrollListController component for this ScrollView
        /// </summary>
        private GARRAREXScrollListController m_ScrollController;
        /// <summary>
        /// GARRAREXScrollRect component responsible for handling some scroll logic
        /// </summary>
        private GARRAREXScrollRect m_ScrollRect;
        /// <summary>
        /// Handler for drag logic
        /// </summary>
        private GARRAREXDragHandler m_DragHandler;

        private GARRAREXScrollListController m_Scrollinterface;
 
        /// <summary>
        /// Keeps track of sticky header logic
        /// </summary>
        private GARRAREXStickyHeaderHandler m_GarrarexStickyHeaderHandler;
        /// <summary>
        /// Handler that requests additional data when near the ends of scroll area
        /// </summary>
        private GARRAREXScrollDataRequestHandler m_DataRequestHandler;
        /// <summary>
        /// Keeps track of the full size of loaded items in Content Container
        /// </summary>
        private float m_FullHandlerSize;
        /// <summary>
        /// Keeps track of the threshold before changing to loop position
        /// </summary>
        private float m_MinLoopThreshold;
        private float m_MaxLoopThreshold;

        /// <summary>
        /// RectTransform component of the ScrollList's content container
        /// </summary>
        private RectTransform m_ContentRect;
        /// <summary>
        /// Kept in ascending CellIndex order by inserting new start cells at the front and new end
        /// cells at the back.
        /// </summary>
        private List<GARRAREXScrollViewHandler> m_VisibleItems;

        /// <summary>
        /// Cached view handlers states
        /// </summary>
        private GARRAREXCachedHandlerState m_CachedHandlerState;

        /// <summary>
        /// Keeps track of which Cell views have been modified in a pass
        /// </summary>
        private Dictionary<string, List<int>> m_ViewStateChanges;

        public System.Action<int> OnScrolledToIndex;

        /// <summary>
        /// Pool of handlers released by RecycleCell and reused by CreateCellView.
        /// </summary>
        private SmallList<GARRAREXScrollViewHandler> m_RecycleItemList = new SmallList<GARRAREXScrollViewHandler>();
        private int m_StartCellIndex;
        private int m_EndCellIndex;
        private int m_CurrentCellIndex;

        /// <summary>
        /// Internal use
        /// Interface for accessing the underlying template/data sources
        /// </summary>
        public GARRAREXScrollListController ScrollController => m_Scrollinterface;

        /// <summary>
        /// Internal use
        /// The GARRAREXScrollRect component responsible for handling scroll logic
        /// </summary>
        public GARRAREXScrollRect ScrollRect => m_ScrollRect;

        /// <summary>
        /// Internal use
        /// For accessing additional data requests
        /// </summary>
        public GARRAREXScrollDataRequestHandler DataRequestHandler => m_DataRequestHandler;

        /// <summary>
        /// Internal use
        /// For accessing the drag handler
        /// </summary>
        public GARRAREXDragHandler DragHandler => m_DragHandler;

        /// <summary>
        /// Internal use
        /// Calculated with the current Handler sizes
        /// </summary>
        public float HandlerViewArea { get; private set; }
        /// <summary>
        /// Internal use
        /// Cached Handler infomation
        /// </summary>
        public GARRAREXCachedHandlerState CachedViewState => m_CachedHandlerState;
        /// <summary>
        /// Internal use
        /// The header for sticky header implementations
        /// </summary>
        public GARRAREXStickyHeaderHandler GarrarexStickyHandler => m_GarrarexStickyHeaderHandler;
        /// <summary>
        /// Internal use
        /// The currently instantiated handler for the view
        /// </summary>
        public List<GARRAREXScrollViewHandler> VisibleHandlers { get { return m_VisibleItems; } set { m_VisibleItems = value; } }
        /// <summary>
        /// Internal use
        /// Used when scrolling to a certain index
        /// </summary>
        public int CurrentCellIndex => m_CurrentCellIndex;

        /// <summary>
        /// Internal use
        /// Width of the cell view area
        /// </summary>
        float ViewWidth
        {
            get
            {
                Vector2 viewArea = new Vector2(m_ScrollController.ViewPort.rect.width, m_ScrollController.ViewPort.rect.height);
                // Here "width" means the extent across the scroll direction. It is the viewport
                // height for horizontal lists.
                return !m_ScrollController.IsHorizontal ? viewArea.x : viewArea.y;
            }
        }
        /// <summary>
        /// Internal use
        /// Height of the cell view area
        /// </summary>
        float ViewHeight
        {
            get
            {
                Vector2 viewArea = new Vector2(m_ScrollController.ViewPort.rect.width, m_ScrollController.ViewPort.rect.height);
                // Here "height" means the extent along the scroll direction. It is the viewport
                // width for horizontal lists.
                return !m_ScrollController.IsHorizontal ? viewArea.y : viewArea.x;
            }
        }
        /// <summary>
        /// Internal use
        /// </summary>
        public int StartActiveRange => m_StartCellIndex;
        /// <summary>
        /// Internal use
        /// </summary>
        public int EndActiveRange => m_EndCellIndex;

        /// <summary>
        /// Can the drag operation take place
        /// </summary>
        public virtual bool DragEnabled { get => m_DragHandler.DragEnabled; set => m_DragHandler.DragEnabled = value; }

        public bool RefreshView { get; set; }

        /// <summary>
        /// Internal use
        /// Starts a drag operation
        /// </summary>
        /// <param name="draggingCell"></param>
        public void BeginDrag(GARRAREXHandlerCell draggingCell)
        {
            m_DragHandler.StartDrag(draggingCell);
        }

        /// <summary>
        /// Internal use
        /// Ends a drag operation
        /// </summary>
        public void EndDrag()
        {
            m_DragHandler.EndDrag();
        }

        /// <summary>
        /// Internal use
        /// Turns the scroll rect input on or off
        /// </summary>
        /// <param name="enabled"></param>
        public void EnableScrollRect(bool enabled)
        {
            m_ScrollRect.enabled = enabled;
        }

        /// <summary>
        /// Internal use
        /// Continues a drag operation
        /// </summary>
        public void UpdateDragHandler()
        {
            m_DragHandler.UpdateDrag();
        }

        /// <summary>
        /// Internal use
        /// Handles requests for extra data when close to start/end of scroll range
        /// </summary>
        /// <param name="scrollPosition"></param>
        /// <param name="normalisedPosition"></param>
        public void UpdateDataRequestHandler(float scrollPosition, float normalisedPosition)
        {
            if (m_DataRequestHandler != null)
            {
                m_DataRequestHandler.UpdateScroll(scrollPosition, normalisedPosition);
            }
        }

        /// <summary>
        /// Constructor for the module. Called internally by the GARRAREXScrollListController
        /// </summary>
        /// <param name="scrollInterface"></param>
        public GARRAREXScrollViewController(GARRAREXScrollListController scrollInterface)
        {
            m_VisibleItems = new List<GARRAREXScrollViewHandler>();
            m_ViewStateChanges = new Dictionary<string, List<int>>();
            m_ViewStateChanges.Add("NewStartCells", new List<int>());
            m_ViewStateChanges.Add("NewEndCells", new List<int>());
            m_ViewStateChanges.Add("RecycledCells", new List<int>());

            m_ScrollController = scrollInterface;
            m_Scrollinterface = scrollInterface;
            m_ContentRect = m_ScrollController.Content;
            // The sticky header and data request handlers exist only when their flags are on, and
            // every use checks them for null.
            if (m_ScrollController.StickHeaderActive)
            {
                m_GarrarexStickyHeaderHandler = new GARRAREXStickyHeaderHandler(this);
            }

            if (m_ScrollController.DataRequestActive)
            {
                m_DataRequestHandler = new GARRAREXScrollDataRequestHandler(this);
            }

            // The content rect is laid out before the scroll rect is added to it and initialised.
            SetupContainer(scrollInterface);
            m_ScrollRect = m_ContentRect.gameObject.AddOrGetComponent<GARRAREXScrollRect>();
            m_ScrollRect.Init(scrollInterface, this);
            // DragEnabled reads through m_DragHandler, so it is only usable once this line has
            // run.
            m_DragHandler = new GARRAREXDragHandler(this);
        }

        /// <summary>
        /// Internal use
        /// Initial container layout setup
        /// </summary>
        /// <param name="scrollInterface"></param>
        private void SetupContainer(GARRAREXScrollListController scrollInterface)
        {
            // Vertical content is anchored across the top with a top-centre pivot so it grows
            // downward. Horizontal content is anchored along the left with a left-middle pivot so
            // it grows rightward.
            m_ContentRect.SetAnchor(ScrollController.IsHorizontal ? AnchorPresets.StretchLeft : AnchorPresets.StretchTop);
            m_ContentRect.sizeDelta = Vector2.zero;
            m_ContentRect.anchoredPosition = Vector2.zero;

            if (ScrollController.IsHorizontal)
            {
                m_ContentRect.anchorMin = Vector2.zero;
                m_ContentRect.anchorMax = Vector2.up;
                m_ContentRect.pivot = new Vector2(0, 0.5f);
            }
            else
            {
                m_ContentRect.anchorMin = Vector2.up;
                m_ContentRect.anchorMax = Vector2.one;
                m_ContentRect.pivot = new Vector2(0.5f, 1);
            }

            m_ContentRect.offsetMax = Vector2.zero;
            m_ContentRect.offsetMin = Vector2.zero;
            m_ContentRect.anchoredPosition3D = Vector3.zero;
            m_ContentRect.localRotation = Quaternion.identity;
            m_ContentRect.localScale = Vector3.one;

            if (!string.IsNullOrEmpty(scrollInterface.ContentPivot))
            {
                // The name must match a PivotPresets member, or Enum.Parse throws.
                PivotPresets pivot = (PivotPresets)Enum.Parse(typeof(PivotPresets), scrollInterface.ContentPivot);
                m_ContentRect.SetPivot(pivot);
            }
        }

        /// <summary>
        /// Internal use
        /// Calculates the total view port area taking padding into account
        /// </summary>
        /// <returns></returns>
        private float CalculateViewHandlerArea()
        {
            float viewArea = ViewWidth;
            var padding = m_ScrollController.ContentPadding;
            // This is the cross-axis extent minus left and right padding, so 400 with padding 10
            // and 10 gives 380.
            return viewArea - (padding.left + padding.right);
        }

        /// <summary>
        /// Internal use
        /// </summary>
        private void HandleViewStateChange()
        {
            // Handlers are collected by index first and removed afterwards, because removing
            // during the index loop would shift the remaining indexes.
            List<int> recycledCells = m_ViewStateChanges["RecycledCells"];
            List<GARRAREXScrollViewHandler> recycledItems = new List<GARRAREXScrollViewHandler>();
            foreach (var index in recycledCells)
            {
                recycledItems.Add(m_VisibleItems[index]);
            }

            foreach (var handler in recycledItems)
            {
                m_VisibleItems.Remove(handler);
                RecycleCell(handler);
            }

            List<int> newStartCells = m_ViewStateChanges["NewStartCells"];
            foreach (var index in newStartCells)
            {
                // A handler held over from the last reload is reused before a pooled or new one is
                // taken.
                m_VisibleItems.Insert(0, m_CachedHandlerState?.GetCachedHandler(index) ?? CreateCellView(index));
            }

            List<int> newEndCells = m_ViewStateChanges["NewEndCells"];
            foreach (var index in newEndCells)
            {
                m_VisibleItems.Add(m_CachedHandlerState?.GetCachedHandler(index) ?? CreateCellView(index));
            }

            TransformActiveCellViews();

            // Runs after the transform pass, so cached handlers that were not placed back into the
            // view go to the recycle pool.
            m_CachedHandlerState?.RecycleRemainingCells(RecycleCell);
        }

        /// <summary>
        /// Actions to take after a template view is refreshed
        /// </summary>
        public void ReloadViewState(int startIndex = -1, int dataRange = default, bool keepPosition = false, int snapToIndex = -1, bool snapToData = true, float cellOffset = 0)
        {
            // Read before CalculateDataIndexing and CalculateViewOffsets run, so the cached state
            // receives the indexing and offsets from before this reload.
            var prevContainerPos = ScrollRect.ScrollPosition;
            var prevDataIndexing = m_Scrollinterface.DataIndexing;
            var prevViewOffsets = m_Scrollinterface.ViewOffsets;

            HandlerViewArea = CalculateViewHandlerArea();
            m_Scrollinterface.CalculateDataIndexing();
            var newContainerSize = m_Scrollinterface.CalculateViewOffsets();
            // Built before m_VisibleItems is replaced, so while this constructor runs
            // VisibleHandlers still returns the previous handlers.
            m_CachedHandlerState = new GARRAREXCachedHandlerState(this, startIndex, dataRange, prevDataIndexing, prevViewOffsets, keepPosition);
            
            m_VisibleItems = new List<GARRAREXScrollViewHandler>();

            // Only the scroll axis takes the new size. The cross axis keeps its current sizeDelta.
            Vector2 newSize = m_ScrollController.IsHorizontal ? new Vector2(newContainerSize, m_ContentRect.sizeDelta.y) : new Vector2(m_ContentRect.sizeDelta.x, newContainerSize);
            m_ScrollRect.UpdateContainerSize(newSize);

            if (!keepPosition)
            {
                // A negative snapToIndex means start from the first cell.
                m_StartCellIndex = m_EndCellIndex = snapToIndex >= 0 ? snapToIndex : 0;
                if (m_ScrollController.Loop)
                {
                    // Moves the start into the repeated data. A snap index of 2 with 10 items
                    // gives 11.
                    m_StartCellIndex += (int)Mathf.Ceil(m_Scrollinterface.DataCount()) - 1;
                }

                if (prevDataIndexing.Count > 0)
                {
                    var snapToViewIndex = m_Scrollinterface.HandlerIndexFromDataIndex(m_StartCellIndex);
                    // A later reload scrolls to the cell with a tween time of 0.5. The first load
                    // sets the position directly from the ViewOffsets entry for that cell.
                    ScrollToViewHandlerIndex(snapToViewIndex, snapToData, 0.5f, cellOffset);
                }
                else
                {
                    m_ScrollRect.ScrollPosition = m_Scrollinterface.ViewOffsets[ScrollController.HandlerIndexFromDataIndex(m_StartCellIndex)];
                }
            }
            else
            {
                ScrollRect.ScrollPosition = prevContainerPos;
                if (startIndex <= m_StartCellIndex && m_FullHandlerSize > 0 && ScrollController.DataRequestActive)
                {
                    // This runs when data was inserted at or before the first visible cell. The
                    // growth in size is negative here: old 1000 and new 1400 gives -400, so
                    // subtracting it moves the position forward by 400 and keeps the same rows on
                    // screen. m_FullHandlerSize is 0 on the first reload, so this is skipped then.
                    float diff = m_FullHandlerSize - newContainerSize;
                    if (startIndex == 0)
                    {
                        // Only a prepend at index 0 also shifts ContentStartPos. Vertical content
                        // moves up (+y) and horizontal content moves left (-x) by the added size.
                        var pos = m_ScrollRect.ContentStartPos;
                        if (m_ScrollController.IsHorizontal)
                        {
                            pos.x += diff;
                        }
                        else
                        {
                            pos.y -= diff;
                        }
                        m_ScrollRect.ContentStartPos = pos;
                    }
                    m_ScrollRect.ScrollPosition -= diff;
                }

                if (m_ScrollController.Loop)
                {
                    // This is integer division, so 30 offsets give index 9, the last cell of the
                    // first copy.
                    var viewIndex = Mathf.CeilToInt(m_Scrollinterface.ViewOffsets.Count / 3) - 1;
                    m_ScrollRect.ScrollPosition = m_Scrollinterface.ViewOffsets[viewIndex];
                }
            }

            // Computed after the position is set and before the range check, which compares
            // against these thresholds.
            if (m_ScrollController.Loop)
            {
                // Loop mode lays the data out three times over, and the thresholds sit a sixth of
                // the container in from each end. A container of 3000 gives a minimum of 500 and a
                // maximum of 2500.
                m_MinLoopThreshold = m_MaxLoopThreshold = ScrollRect.ContainerSize / 6;
                m_MaxLoopThreshold = ScrollRect.ContainerSize - m_MinLoopThreshold;
            }
            RecalculateViewHandlerRange();
            m_FullHandlerSize = newContainerSize;

            if (m_ScrollController.DisableScrollWhenFit)
            {
                // A list that fits inside the viewport along the scroll axis gets no scrolling.
                // Scrolling is also left off while dragging is enabled.
                m_ScrollRect.enabled = newContainerSize > ViewHeight && !m_DragHandler.DragEnabled;
            }
        }

        /// <summary>
        /// Internal use
        /// Transforms and sets the data for all of the active handlers
        /// </summary>
        private void TransformActiveCellViews()
        {
            UpdateStickyHeaders();

            float stickyOffset = 0;
            if (m_GarrarexStickyHeaderHandler != null)
            {
                stickyOffset = -m_GarrarexStickyHeaderHandler.ViewOffset;
            }
            foreach (GARRAREXScrollViewHandler viewHandler in m_VisibleItems)
            {
                // Handlers that refuse recycling are left exactly as they are, with no move, no
                // show or hide, and no data refresh.
                if (!viewHandler.CanRecycle)
                {
                    continue;
                }
                var offScreen = m_Scrollinterface.GetViewHandlerSize(viewHandler.CellIndex);
                // ViewOffsets holds the end offset of each cell. A cell whose end lies before the
                // scroll position plus the sticky header's offset is hidden rather than
                // positioned.
                if (-m_Scrollinterface.ViewOffsets[viewHandler.CellIndex] > -m_ScrollRect.ScrollPosition + stickyOffset)
                {
                    viewHandler.RootTransform.gameObject.SetActive(false);
                    continue;
                }

                if (!viewHandler.RootTransform.gameObject.activeSelf)
                {
                    viewHandler.RootTransform.gameObject.SetActive(true);
                }


                var cellIndex = viewHandler.CellIndex;
                var dataIndex = m_Scrollinterface.DataIndexing[cellIndex];

                var count = m_Scrollinterface.DataCount();

                var index = cellIndex;
                var dataIndexingCount = m_Scrollinterface.DataIndexing.Count;
                if (m_ScrollController.Loop)
                {
                    dataIndexingCount = dataIndexingCount / 3;
                    index %= dataIndexingCount;
                }

                // This is the number of data items the cell covers, taken as the gap to the next
                // DataIndexing entry or to DataCount for the last cell. With [0,3,5] and 7 items
                // the sizes are 3, 2 and 2. In loop mode the lookup is folded into one copy, so
                // with 9 entries cell 7 uses index 1.
                var size = index + 1 < dataIndexingCount ? m_Scrollinterface.DataIndexing[index + 1] - m_Scrollinterface.DataIndexing[index] : count - m_Scrollinterface.DataIndexing[index];

                TransformCellView(viewHandler, cellIndex);

                viewHandler.RefreshViewHandler(dataIndex, size);
            }
        }

        public void UpdateStickyHeaders()
        {
            if (m_GarrarexStickyHeaderHandler != null)
            {
                m_GarrarexStickyHeaderHandler.ScrollPositionchanged(GetCellViewIndexAtPosition(m_ScrollRect.ScrollPosition), m_ScrollRect.ScrollPosition);
            }
        }

        /// <summary>
        /// Internal use
        /// Calculates if cell chunks need to be modified in this pass
        /// </summary>
        public void RecalculateViewHandlerRange(bool forceRefresh = false)
        {
            // The loop jump happens before the range is measured, so the visible cells are worked
            // out from the position after the jump. Both checks can fire in one pass.
            if (m_ScrollController.Loop)
            {
                if (m_ScrollRect.ScrollPosition < m_MinLoopThreshold)
                {
                    HandleLoopList(true);
                }
                if (m_ScrollRect.ScrollPosition + m_ScrollRect.ViewportSize > m_MaxLoopThreshold)
                {
                    HandleLoopList(false);
                }
            }
            CalculateActiveCellRange(out int startIndex, out int endIndex);
            if ((startIndex != m_StartCellIndex || endIndex != m_EndCellIndex || m_VisibleItems.Count <= 0) || forceRefresh)
            {
                ResetVisibleViewHandlers();
            }
        }

        /// <summary>
        /// Internal use
        /// </summary>
        /// <param name="minThreshold"></param>
        private void HandleLoopList(bool minThreshold)
        {
            // Velocity is read before the move and written back afterwards, so the value left by
            // the position change does not survive the jump.
            var velocity = m_ScrollRect.velocity;
            // Jumps one copy of the tripled content instead of wrapping to zero. With a container
            // of 3000 the threshold is 500 and one copy is 1000. Dropping below 500 lands at 1495,
            // and passing the end threshold lands at 505. The 5-unit margin keeps the new position
            // inside the thresholds so the jump does not fire again on the next check.
            float scrollPos = minThreshold ? m_MinLoopThreshold * 3 - 5 : m_MinLoopThreshold + 5;
            m_ScrollRect.ScrollPosition = scrollPos;
            var newPos = m_ScrollRect.ContentStartPos;
            if (m_ScrollController.IsHorizontal)
            {
                newPos.x = -m_ScrollRect.ScrollPosition;
            }
            else
            {
                newPos.y = m_ScrollRect.ScrollPosition;
            }

            m_ScrollRect.ContentStartPos = newPos;

            // Clearing the stored range makes the next range check see a change and rebuild,
            // unless the new range is also 0..0.
            m_StartCellIndex = m_EndCellIndex = 0;
            m_ScrollRect.velocity = velocity;
        }

        /// <summary>
        /// Internal use
        /// Updates the current cell view state
        /// </summary>
        private void ResetVisibleViewHandlers()
        {
            m_ViewStateChanges["NewEndCells"].Clear();
            m_ViewStateChanges["NewStartCells"].Clear();
            m_ViewStateChanges["RecycledCells"].Clear();
            // With no data the list is emptied and the range reset to 0..0, and no handlers are
            // created.
            if (m_Scrollinterface.DataCount() == 0)
            {
                m_VisibleItems.Clear();
                m_StartCellIndex = 0;
                m_EndCellIndex = 0;
                return;
            }

            CalculateActiveCellRange(out int startCellIndex, out int endCellIndex);

            List<int> handlersToKeep = new List<int>();
            // The index lists below read handlersToKeep[0] as the lowest kept cell and the last
            // entry as the highest. That relies on m_VisibleItems being in ascending CellIndex
            // order.
            for (int i = 0; i < m_VisibleItems.Count; i++)
            {
                if (m_VisibleItems[i].CellIndex < startCellIndex || m_VisibleItems[i].CellIndex > endCellIndex)
                {
                    m_ViewStateChanges["RecycledCells"].Add(i);
                }
                else
                {
                    handlersToKeep.Add(m_VisibleItems[i].CellIndex);
                }
            }

            // If nothing overlaps the new range, every cell in it is created fresh and appended in
            // ascending order.
            if (handlersToKeep.Count == 0)
            {
                for (int i = startCellIndex; i <= endCellIndex; i++)
                {
                    m_ViewStateChanges["NewEndCells"].Add(i);
                }
            }
            else
            {
                // Collected from high to low, so inserting each one at position 0 in
                // HandleViewStateChange leaves them ascending. If cells 5..7 are kept, 4 is queued
                // and then 3, which ends as 3,4,5,6,7.
                for (int index = endCellIndex; index >= startCellIndex; index--)
                {
                    if (index >= handlersToKeep[0])
                    {
                        continue;
                    }
                    m_ViewStateChanges["NewStartCells"].Add(index);
                }
                for (int index = startCellIndex; index <= endCellIndex; index++)
                {
                    if (index <= handlersToKeep[handlersToKeep.Count - 1])
                    {
                        continue;
                    }
                    m_ViewStateChanges["NewEndCells"].Add(index);
                }
            }
            m_StartCellIndex = startCellIndex;
            m_EndCellIndex = endCellIndex;

            HandleViewStateChange();
        }

        /// <summary>
        /// Internal use
        /// Creates or returns a cell view
        /// </summary>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        private GARRAREXScrollViewHandler CreateCellView(int cellIndex)
        {
            // Cells that own a sticky header are served by the sticky header handler, not the
            // pool.
            if (m_GarrarexStickyHeaderHandler != null && m_GarrarexStickyHeaderHandler.StickyHeaderActive(cellIndex))
            {
                return m_GarrarexStickyHeaderHandler.ActivateStickyHeader(cellIndex);
            }

            GARRAREXScrollViewHandler viewHandler;
            if (m_RecycleItemList.Count > 0)
            {
                // Pooled handlers are taken from the front, and the pool marker is stripped from
                // the object name.
                viewHandler = m_RecycleItemList.RemoveStart();
                viewHandler.RootTransform.gameObject.name = viewHandler.RootTransform.gameObject.name.Replace("_RecycleHandler", "");
            }
            else
            {
                var dataIndex = m_Scrollinterface.DataIndexing[cellIndex];
                viewHandler = NewViewHandler(dataIndex);
            }

            // Clears state left over from the handler's previous use and puts it back at z = 0 and
            // scale one.
            viewHandler.PreviousHandlerPosition = null;
            viewHandler.CellIndex = cellIndex;
            viewHandler.RootTransform.localScale = Vector3.one;

            Vector3 zDepthFix = viewHandler.RootTransform.anchoredPosition3D;
            zDepthFix.z = 0;
            viewHandler.RootTransform.anchoredPosition3D = zDepthFix;
            return viewHandler;
        }

        private void TransformCellView(GARRAREXScrollViewHandler viewHandler, int cellIndex)
        {
            var cellViewSize = new Vector2(m_ScrollController.ViewPort.rect.width, m_ScrollController.ViewPort.rect.height);
            float handlerSize = m_Scrollinterface.GetViewHandlerSize(cellIndex);
            // The cell fills the whole viewport across the scroll axis.
            Vector2 sizeDelta = new Vector2(m_ScrollController.IsHorizontal ? handlerSize : cellViewSize.x, m_ScrollController.IsHorizontal ? cellViewSize.y : handlerSize);

            // This is the start of the cell, taken as its end offset minus its size. An offset of
            // 300 with a size of 100 places a vertical cell at y = -200 under the top pivot, or a
            // horizontal cell at x = 200.
            float cellPosition = -(m_Scrollinterface.ViewOffsets[cellIndex] - handlerSize);
            Vector2 position = new Vector2(m_ScrollController.IsHorizontal ? -cellPosition : 0, m_ScrollController.IsHorizontal ? 0 : cellPosition);
            viewHandler.TransformView(position, sizeDelta);
        }

        /// <summary>
        /// Internal use
        /// Recycles a cell view and prepares it for future state changes
        /// </summary>
        /// <param name="cellViewHandler"></param>
        public void RecycleCell(GARRAREXScrollViewHandler cellViewHandler)
        {
            //If the handler is in a state where it can be recycled
            //Check for HandlerCell's canRecycle
            if (!cellViewHandler.CanRecycle)
            {
                return;
            }
            m_RecycleItemList.Add(cellViewHandler);
            // The name suffix marks pooled objects and is removed again in CreateCellView.
            cellViewHandler.RootTransform.gameObject.name += "_RecycleHandler";
            cellViewHandler.OnRecycle();
        }

        public GARRAREXScrollViewHandler NewViewHandler(int dataIndex)
        {
            GARRAREXScrollViewHandler scrollViewHandler = new GARRAREXScrollViewHandler();
            scrollViewHandler.InitViewHandler(m_Scrollinterface, CreateCellObject(), this);
            return scrollViewHandler;
        }

        

        /// <summary>
        /// Internal use
        /// Calculates the current startIndex and endIndex for the current view state
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        private void CalculateActiveCellRange(out int startIndex, out int endIndex)
        {
            startIndex = 0;
            endIndex = 0;
            float currentPosition = m_ScrollRect.ScrollPosition;
            float upperLimit = currentPosition + (m_ScrollController.IsHorizontal ? m_ScrollController.ViewPort.rect.width : m_ScrollController.ViewPort.rect.height);
            CurrentViewPositionLimits(out currentPosition, out upperLimit);
            startIndex = GetCellViewIndexAtPosition(currentPosition);
            endIndex = GetCellViewIndexAtPosition(upperLimit);
        }

        public void CurrentViewPositionLimits(out float startLimit, out float upperLimit)
        {
            startLimit = m_ScrollRect.ScrollPosition;
            upperLimit = m_ScrollRect.ScrollPosition + ViewHeight;
        }

        /// <summary>
        /// Binary search for the view cell index from a view offsets position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public int GetCellViewIndexAtPosition(float position)
        {
            return _GetCellIndexAtPosition(position, 0, m_Scrollinterface.ViewOffsets.Count - 1);
        }

        /// <summary>
        /// Scrolls the current view to a neighboring cell to the current cell index
        /// </summary>
        public void ScrollToNeighbourPage(bool leftSide, bool snap = false, float tweenTime = 0.25f, float cellOffset = 0)
        {
            var currentCell = _GetCellIndexAtPosition(m_ScrollRect.ScrollPosition + (ViewHeight / 2), m_StartCellIndex, m_EndCellIndex);
            // The target stays within 0..ViewOffsets.Count-1, so at either end the current cell is
            // used.
            if (leftSide && currentCell > 0)
            {
                currentCell -= 1;
            }
            else if (!leftSide && currentCell + 1 < m_Scrollinterface.ViewOffsets.Count)
            {
                currentCell += 1;
            }

            ScrollToViewHandlerIndex(currentCell, snap, tweenTime, cellOffset);
        }

        /// <summary>
        /// Scrolls the current view to the view offset index position
        /// </summary>
        public void ScrollToViewHandlerIndex(int viewHandlerIndex, bool snap = false, float tweenTime = 0.25f,
            float cellOffset = 0)
        {
            // A cell starts where the previous one ends, and cell 0 starts at 0.
            var newViewPortOffset = viewHandlerIndex - 1 >= 0 ? m_Scrollinterface.ViewOffsets[viewHandlerIndex - 1] : 0;
            float scrollToPos = newViewPortOffset;
            var size = m_Scrollinterface.GetViewHandlerSize(viewHandlerIndex);

            m_CurrentCellIndex = viewHandlerIndex;
            // cellOffset is a fraction of the target cell's size. A start of 500, a size of 120
            // and 0.5 give 560.
            m_ScrollRect.ScrollToPosition(ClampedScrollToPosition(scrollToPos, size * cellOffset), snap, tweenTime, OnScrolledToPosition);
        }

        /// <summary>
        /// Scrolls the current view to nearest cell from scroll position
        /// </summary>
        public void ScrollToNearestPage()
        {
            // Velocity is stopped first so leftover inertia does not carry the view off the
            // target.
            m_ScrollRect.velocity = Vector2.zero;
            // The search is limited to the current active range of cells.
            var currentCell = _GetCellIndexAtPosition(m_ScrollRect.ScrollPosition + (ViewHeight / 2), m_StartCellIndex, m_EndCellIndex);
            var size = m_Scrollinterface.GetViewHandlerSize(currentCell);
            // The target is the cell centre minus half the viewport, which centres the cell. An
            // end offset of 600, a size of 200 and a view of 400 give 500 - 200 = 300.
            var currentPos = m_Scrollinterface.ViewOffsets[currentCell] - (size / 2);
            var newPos = currentPos - (ViewHeight / 2);

            m_CurrentCellIndex = currentCell;
            m_ScrollRect.ScrollToPosition(ClampedScrollToPosition(newPos), false, m_ScrollController.SnapTweenTime, OnScrolledToPosition);
        }

        private void OnScrolledToPosition()
        {
            OnScrolledToIndex.AttemptInvoke(m_CurrentCellIndex);
        }

        /// <summary>
        /// Sets the clamping for scroll to position locations.
        /// NewPos cannot be less tan zero
        /// </summary>
        /// <param name="scrollPos"></param>
        /// <param name="cellOffset"></param>
        /// <returns></returns>
        private float ClampedScrollToPosition(float scrollPos, float cellOffset = 0.0f)
        {
            float newPos = scrollPos;
            // A negative position is replaced by cellOffset before cellOffset is added. With an
            // offset of 0 the result is 0, and with 30 it is 60.
            if (newPos < 0)
            {
                newPos = cellOffset;
            }
            return newPos + cellOffset;
        }

        /// <summary>
        /// Binary search for the view cell index from a view offsets position
        /// </summary>
        /// <param name="position"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        private int _GetCellIndexAtPosition(float position, int startIndex, int endIndex)
        {
            if (startIndex >= endIndex)
            {
                return startIndex;
            }

            int dataIndex = (startIndex + endIndex) / 2;
            // This is a lower-bound search: it finds the first cell whose end offset plus leading
            // padding reaches the position. ViewOffsets must be ascending. With offsets
            // [100,200,300], no padding and position 150, the result is 1. A position past the end
            // gives endIndex, and an empty list gives startIndex.
            if (m_Scrollinterface.ViewOffsets[dataIndex] + (m_ScrollController.IsHorizontal ? m_ScrollController.ContentPadding.left : m_ScrollController.ContentPadding.top) >= position)
            {
                return _GetCellIndexAtPosition(position, startIndex, dataIndex);
            }

            return _GetCellIndexAtPosition(position, dataIndex + 1, endIndex);
        }

        /// <summary>
        /// Internal use
        /// Creates a new Cell View GameObject
        /// </summary>
        /// <returns></returns>
        protected RectTransform CreateCellObject()
        {
            GameObject currentCell = new GameObject("ScrollCell", typeof(RectTransform));
            currentCell.transform.SetParent(m_ScrollController.Content);
            RectTransform currentCellRect = currentCell.transform as RectTransform;
            // Vertical cells stretch across the top edge, and horizontal cells are anchored
            // middle-left.
            currentCellRect.SetAnchor(!m_ScrollController.IsHorizontal ? AnchorPresets.TopStretch : AnchorPresets.MiddleLeft, stretch: true);
            return currentCellRect;
        }
    }
}
