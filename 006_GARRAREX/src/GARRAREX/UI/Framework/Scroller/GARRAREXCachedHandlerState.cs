/*
 * Records one data change against the handlers currently visible, for use while the view is
 * rebuilt: a positive range is an insert and a negative range a removal. The constructor notes
 * which data indices were added or removed, caches each recyclable visible handler by its
 * CellIndex, and reindexes sticky headers at or after the change. GetCachedHandler hands each
 * cached handler out once and falls back to active sticky headers. RecycleRemainingCells passes
 * every unclaimed handler to a callback and then clears the tracked state, so it belongs after the
 * lookups.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXCachedHandlerState
    {
        int m_StartIndex;
        int m_DataRange;
        bool m_KeepPosition;

        /// <summary>
        /// Per handler, each list holds the first data index that handler shows, read as ascending
        /// by the lookups below; the new one comes from the scroll controller and the previous one
        /// from the caller.
        /// </summary>
        List<int> m_NewStateDataIndexing = new List<int>();
        List<int> m_PreviousDataIndexing = new List<int>();

        int m_SartHandlerIndex = -1;
        int m_EndHandlerIndx = -1;

        Dictionary<int, GARRAREXScrollViewHandler> m_CachedHandlerData; // Queue of handlers to be used

        GARRAREXScrollViewController m_ViewController;

        public bool AnimateChange
        {
            get;
            private set;
        }

        List<int> m_AddedDataIndicies = new List<int>();
        List<int> m_RemovedDataIndicies = new List<int>();
        List<float> m_PreviousViewOffsets = new List<float>();

        public GARRAREXCachedHandlerState(GARRAREXScrollViewController viewController, int startIndex, int dataRange, List<int> previousDataIndexing, List<float> previousViewOffsets, bool keepPosition)
        {
            m_ViewController = viewController;
            m_StartIndex = startIndex;
            m_DataRange = dataRange;
            m_KeepPosition = keepPosition;
            m_AddedDataIndicies = new List<int>();
            m_CachedHandlerData = new Dictionary<int, GARRAREXScrollViewHandler>();
            m_PreviousViewOffsets = previousViewOffsets;

            m_NewStateDataIndexing = m_ViewController.ScrollController.DataIndexing;
            m_PreviousDataIndexing = previousDataIndexing;

            m_SartHandlerIndex = HandlerIndexFromDataIndex(m_StartIndex);
            m_EndHandlerIndx = HandlerIndexFromDataIndex(m_StartIndex + Mathf.Abs(m_DataRange));

            // Needs a previous layout and the controller's AnimateData flag; the added-index list
            // is filled only when this is true, so otherwise NewDataEntry is false for every
            // index.
            AnimateChange = previousDataIndexing != null && previousDataIndexing.Count > 0 && viewController.ScrollController.AnimateData;

            // Track all added indexes
            if (m_DataRange > 0 && AnimateChange)
            {
                // Example: startIndex 5 with dataRange 3 records 5, 6 and 7.
                for (int i = 0; i < m_DataRange; ++i)
                {
                    m_AddedDataIndicies.Add(startIndex + i);
                }
            }

            for (int j = 0; j < m_ViewController.VisibleHandlers.Count; ++j)
            {
                int handlerDataIndex = m_ViewController.VisibleHandlers[j].CellIndex;

                List<int> DI = m_DataRange >= 0 ? m_NewStateDataIndexing : m_PreviousDataIndexing;

                int dataCount = m_ViewController.VisibleHandlers[j].DataCount;
                List<GARRAREXHandlerCell> activeCells = m_ViewController.VisibleHandlers[j].HandlerLayout.ActiveCells;
                // Removals are taken only from handlers at or after the one containing startIndex,
                // for cells whose data index lies in [startIndex, startIndex + |dataRange|). For
                // example, 5 with -2 records 5 and 6 if those cells are active. Unlike additions,
                // this does not depend on AnimateChange.
                if (handlerDataIndex >= m_SartHandlerIndex)
                {
                    for (int k = 0; k < activeCells.Count; ++k)
                    {
                        int dataIndex = activeCells[k].m_Cell.DataIndex;

                        // REmove Data
                        if (m_DataRange < 0 && dataIndex >= startIndex && dataIndex < (startIndex + Mathf.Abs(m_DataRange)))
                        {
                            m_RemovedDataIndicies.Add(dataIndex);
                        }
                    }
                }

                // Only CanRecycle handlers are cached; Dictionary.Add throws if two of them share
                // a CellIndex.
                if (m_ViewController.VisibleHandlers[j].CanRecycle)
                {
                    m_CachedHandlerData.Add(m_ViewController.VisibleHandlers[j].CellIndex, m_ViewController.VisibleHandlers[j]);
                }
            }

            // Handle reindexing of sticky headers values
            HandleStickyHeaders();
        }

        public bool NewDataEntry(int dataIndex)
        {
            return m_AddedDataIndicies.Contains(dataIndex);
        }

        public bool RemovedDataEntry(int dataIndex)
        {
            return m_RemovedDataIndicies.Contains(dataIndex);
        }

        /// <summary>
        /// Returns the handler whose range contains dataIndex: the first i with DI[i + 1] &gt;
        /// dataIndex, or the last handler when none matches. With DI = [0, 4, 8], index 5 gives 1,
        /// index 9 gives 2, and an empty list gives -1. Removals read the previous indexing because
        /// the removed entries exist only there.
        /// </summary>
        int HandlerIndexFromDataIndex(int dataIndex)
        {
            List<int> DI = m_DataRange < 0 ? m_PreviousDataIndexing : m_NewStateDataIndexing;

            for(int i = 0; i < DI.Count - 1 ; i++)
            {
                if(DI[i + 1] > dataIndex)
                {
                    return i;
                }
            }

            return DI.Count - 1;
        }

        public GARRAREXScrollViewHandler GetCachedHandler(int cellIndex)
        {
            // A hit removes the handler from the cache so it is never handed out twice; a sticky
            // header is returned without removal, and null tells the caller to obtain another
            // handler.
            if (m_CachedHandlerData.ContainsKey(cellIndex))
            {
                GARRAREXScrollViewHandler cachedData = m_CachedHandlerData[cellIndex];
                m_CachedHandlerData.Remove(cellIndex);
                return cachedData;
            }

            if(m_ViewController.GarrarexStickyHandler == null)
            {
                return null;
            }

            if (m_ViewController.GarrarexStickyHandler.ActiveHeaders.ContainsKey(cellIndex))
            {
                return m_ViewController.GarrarexStickyHandler.ActiveHeaders[cellIndex];
            }

            return null;
        }

        public void RecycleRemainingCells(System.Action<GARRAREXScrollViewHandler> OnRecycle)
        {
            // Every handler not claimed through GetCachedHandler goes to OnRecycle. Reset then
            // empties the cache and the index lists, so NewDataEntry and RemovedDataEntry return
            // false from then on.
            var cacheEnum = m_CachedHandlerData.GetEnumerator();
            while (cacheEnum.MoveNext())
            {
                LogService.Log("Recycle Remaining! " + cacheEnum.Current.Value.CellIndex);
                OnRecycle(cacheEnum.Current.Value);
            }

            Reset();
        }

        private void Reset()
        {
            m_CachedHandlerData = new Dictionary<int, GARRAREXScrollViewHandler>();
            m_NewStateDataIndexing = new List<int>();
            m_PreviousDataIndexing = new List<int>();

            m_SartHandlerIndex = -1;
            m_EndHandlerIndx = -1;

            m_AddedDataIndicies = new List<int>();
            m_RemovedDataIndicies = new List<int>();

            m_DataRange = 0;
        }

        /// <summary>
        /// Shifts each active sticky header whose start data index is at or after the change by
        /// dataRange and looks up its new cell index; a change at 5 with range -2 moves a header at
        /// 10 to 8, and a header at exactly 5 moves too. The values are copied to a list first, so
        /// ReindexHandle can alter ActiveHeaders without breaking the loop.
        /// </summary>
        private void HandleStickyHeaders()
        {
            if (m_ViewController.GarrarexStickyHandler == null) return;

            List<GARRAREXScrollViewHandler> stickyHeaders = Enumerable.ToList(m_ViewController.GarrarexStickyHandler.ActiveHeaders.Values);
            for(int i = 0; i < stickyHeaders.Count; i++)
            {
                if(m_StartIndex <= stickyHeaders[i].StartDataIndex)
                {
                    int oldCellIdx = stickyHeaders[i].CellIndex;
                    int newDI = stickyHeaders[i].StartDataIndex + m_DataRange;
                    int newCellIdx = GetCellIdxFromDI(newDI);

                    m_ViewController.GarrarexStickyHandler.ReindexHandle(oldCellIdx, newCellIdx, newDI);
                }
            }
        }

        /// <summary>
        /// Returns the first handler whose start index is at or beyond newDI, unlike
        /// HandlerIndexFromDataIndex, which returns the handler containing it: with [0, 4, 8], 4
        /// gives 1 and 5 gives 2. Past the end it gives the last handler, and an empty list gives
        /// -1.
        /// </summary>
        public int GetCellIdxFromDI(int newDI)
        {
            for(int i = 0; i < m_NewStateDataIndexing.Count; i++ )
            {
                if(m_NewStateDataIndexing[i] >= newDI)
                {
                    return i;
                }
            }
            return m_NewStateDataIndexing.Count - 1;
        }
    }
}
