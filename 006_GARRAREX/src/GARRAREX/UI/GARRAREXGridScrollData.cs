/*
 * Lays items out as a grid by packing several items into each scroller cell, one row per cell.
 * AdjustForBestFit works out how many items fit across a row (m_AdjustedCellCount) and sets
 * spacing and padding, then CalculateRowCounts splits the item list into rows stored in
 * m_CellCount. CellCount, CellIndex, StartOfRowIndex and HandleCellCreation read those row counts,
 * and fall back to a fixed ElementsPerRow when none are stored. AddCellInformation does not
 * rebuild the rows; only AdjustForBestFit does, and ElementsPerRow stays zero until it runs.
 * HandleCellCreation turns a row index into its first item index, builds that row's
 * EnhancedGridCell and keeps it in m_GridCells, so RefreshCellData and CellSizeMismatch can
 * revisit the rows.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI
{
    public class GARRAREXGridScrollData : GARRAREXAbstractScrollData
    {
        /// <summary>
        /// When true, items with different CellIdentifier values can share a row and each fetches
        /// its own template; when false, a change of identifier starts a new row.
        /// </summary>
        [SerializeField] private bool m_AllowMultiplePrefabs;
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private RectTransform m_ParentRect;

        [SerializeField] private int m_MinElementsPerRow;

        public int MinElementsPerRow => m_MinElementsPerRow;

        [SerializeField] private Vector2 m_CellSize = Vector2.zero;

        /// <summary>
        /// One entry per row, giving that row's item count; empty until CalculateRowCounts runs.
        /// </summary>
        private List<int> m_CellCount = new List<int>();

        [SerializeField] private bool m_BestFit;

        [SerializeField] private Vector2 m_BreakPointCellSize = Vector2.zero;
        [SerializeField] private float m_MinSpacing;
        [SerializeField] private float m_Spacing = 1f;

        [SerializeField] private Alignment m_Orientation;
        /// <summary>
        /// When positive and the parent rect's width (Horizontal) or height (Vertical) is at or
        /// below it, m_BreakPointCellSize replaces the normal default size.
        /// </summary>
        [SerializeField] private float m_BreakPoint;

        /// <summary>
        /// Number of items across a row, set only by AdjustForBestFit.
        /// </summary>
        private int m_AdjustedCellCount;

        public override float Spacing
        {
            get => m_Spacing;
            protected set => m_Spacing = value;
        }

        public RectOffset Padding => m_Padding;
        public Alignment Orientation { get => m_Orientation; set => m_Orientation = value; }
        public bool IsBestFit => m_BestFit;

        /// <summary>
        /// Row cells handed out by HandleCellCreation; this class only adds to the list and never
        /// removes entries.
        /// </summary>
        private List<EnhancedGridCell> m_GridCells = new List<EnhancedGridCell>();

        private void Awake()
        {
            // Loads the row prefab from Resources as the parent cell view, which ParentCell
            // exposes to the scroller.
            m_ParentCellView = (EnhancedGridCell)Resources.Load("UI/Overhaul/Misc/EnhancedGridCell", typeof(EnhancedGridCell));
            m_ParentRect = GetComponent<RectTransform>();
        }

        public override int ElementsPerRow => m_AdjustedCellCount;

        public override int CellCount(int dataCount)
        {
            // Once rows are computed, the number of scroller cells is the number of rows. Without
            // rows the items are split evenly, so 10 items at 4 per row give ceil(2.5) = 3 cells.
            if (m_CellData.Count > 0)
                return m_CellCount.Count;

            return Mathf.CeilToInt((float)dataCount / ElementsPerRow);
        }

        public int RowCount(int dataIndex)
        {
            // A row index past the stored rows, or having no stored rows, gives the full row
            // width.
            if (m_CellCount.Count <= dataIndex)
                return ElementsPerRow;

            return m_CellCount[dataIndex];
        }

        public override float CellSize(int dataIndex)
        {
            // The scroller passes a row index, which is mapped to that row's first item, so a row
            // takes its first item's size.
            dataIndex = CurrentDataIndex(dataIndex);
            // In Horizontal orientation items run along x within a row, so the row's length in the
            // scroller is the cell height; Vertical is the reverse.
            return Orientation == Alignment.Horizontal ? GetCellSize(dataIndex).y : GetCellSize(dataIndex).x;
        }

        public Vector2 GetCellSize(int dataIndex = 0)
        {
            var defaultCellSize = DefaultCellSize(dataIndex);

            if (dataIndex < m_CellData.Count)
            {
                bool isHorizontal = m_Orientation == Alignment.Horizontal;
                // Every item must implement iGridCellInformation, because the as-cast gives null
                // for any other item and reading GridSpan then throws.
                int span = (m_CellData[dataIndex] as iGridCellInformation).GridSpan;
                defaultCellSize = (m_CellData[dataIndex] as iGridCellInformation).GridCellSize;
                // Span widens an item only along the row axis and also covers the gaps it spans:
                // in Horizontal, a span of 2 on a 100x80 cell with Spacing 10 gives 200x80 and
                // then 210x80.
                defaultCellSize = new Vector2(defaultCellSize.x * (isHorizontal ? span : 1), defaultCellSize.y * (!isHorizontal ? span : 1));
                if(span > 1)
                {
                    if(isHorizontal)
                        defaultCellSize.x += ((span - 1) * Spacing);
                    else
                        defaultCellSize.y += ((span - 1) * Spacing);
                }
            }

            return defaultCellSize;
        }

        private Vector2 DefaultCellSize(int dataIndex = 0)
        {
            // An in-range item's own size is used first, otherwise the serialized m_CellSize.
            var currentCellSize = m_CellData.Count > dataIndex ? (m_CellData[dataIndex] as iGridCellInformation).GridCellSize : m_CellSize;

            // With no RectTransform found in Awake, the breakpoint is skipped.
            if (m_BreakPoint > 0 && m_ParentRect)
            {
                var currentSize = Orientation == Alignment.Horizontal ? m_ParentRect.rect.width : m_ParentRect.rect.height;
                if (currentSize <= m_BreakPoint)
                    currentCellSize = m_BreakPointCellSize;
            }

            return currentCellSize;
        }

        /// <summary>
        /// Walks the running total of row counts to find the row holding an item. With rows [3, 2,
        /// 3], index 4 stops at the second total (5), so it returns 1, and any index past all items
        /// returns the row count. Without rows it uses integer division, so index 7 at 3 per row
        /// gives 2.
        /// </summary>
        public override int CellIndex(int index)
        {
            int cellIndex = 0;
            if (m_CellCount.Count > 0)
            {
                int rowCount = 0;
                for (int i = 0; i < m_CellCount.Count; i++)
                {
                    rowCount += m_CellCount[i];
                    if (rowCount > index)
                        break;
                    else
                        cellIndex++;
                }
            }
            else
                cellIndex = Mathf.CeilToInt(index / ElementsPerRow);
            return cellIndex;
        }

        /// <summary>
        /// Returns the first item index of the row that holds startingIndex. With rows [3, 2, 3],
        /// index 6 gives 5. Without rows it rounds down to a multiple of ElementsPerRow, so 7 at 4
        /// per row gives 4.
        /// </summary>
        public int StartOfRowIndex(int startingIndex)
        {
            int rowStartIndex = 0;
            if (m_CellCount.Count > 0)
            {
                int rowCount = 0;
                rowStartIndex = 0;
                for (int i = 0; i < m_CellCount.Count; i++)
                {
                    rowCount += m_CellCount[i];
                    if (rowCount > startingIndex)
                        break;
                    else
                        rowStartIndex += m_CellCount[i];
                }
            }
            else
                rowStartIndex = Mathf.FloorToInt(startingIndex / ElementsPerRow) * ElementsPerRow;
            
            return rowStartIndex;
        }

        public override bool CellSizeMismatch()
        {
            for (int i = 0; i < m_GridCells.Count; i++)
            {
                // Each live row's sizeDelta is truncated to int and compared on the cross axis
                // with item 0's size; the first difference returns true.
                if(Orientation == Alignment.Vertical && (int)m_GridCells[i].Rect.sizeDelta.x != GetCellSize(0).x)
                {
                    return true;
                }
                else if (Orientation == Alignment.Horizontal && (int)m_GridCells[i].Rect.sizeDelta.y != GetCellSize(0).y)
                {
                    return true;
                }
            }
            return false;
        }

        public override void RefreshCellData()
        {
            for (int i = 0; i < m_GridCells.Count; i++)
            {
                // Each row cell stores its row index, which is converted to its first item index
                // before the row re-reads its data.
                m_GridCells[i].UpdateData(this, CurrentDataIndex(m_GridCells[i].CellDataIndex));
            }
        }

        /// <summary>
        /// Row index to its first item index by summing earlier rows: with [3, 2, 3], row 2 starts
        /// at 5, and a row past the last (a recycled view's old row) gives 8.
        /// </summary>
        private int CurrentDataIndex(int dataIndex)
        {
            int startIndex = 0;
            if (m_CellCount.Count > 0)
            {
                for (int i = 0; i < dataIndex && i < m_CellCount.Count; i++)
                    startIndex += m_CellCount[i];
            }
            else
                startIndex = dataIndex * ElementsPerRow;

            return startIndex;
        }

        public override bool HandleCellCreation(Func<int, GameObject, EnhancedScrollerCellView> templateCellCallback,
            EnhancedScrollerCellView createdCell, int dataIndex, int dataCount, Action<EnhancedScrollerCellView, int, int> setupCellAction)
        {
            var currentDataIndex = CurrentDataIndex(dataIndex);
            // finalCount is the number of items from this row's start to the end, which caps the
            // last row.
            var finalCount = dataCount - currentDataIndex;
            var parent = createdCell as EnhancedGridCell;
            // Stored so RefreshCellData can find this row's items again later.
            parent.CellDataIndex = dataIndex;

            // One template is fetched for the row's first item; in multi-prefab mode it is not
            // passed to Initialise.
            var templateCell = templateCellCallback(currentDataIndex, parent.gameObject);

            GameObject templateGO = null;
            if(templateCell != null)
                templateGO = templateCell.gameObject;

            // Takes the smaller of the items left and the row's count: 10 items at 4 per row, with
            // row 2 starting at 8, gives 2.
            var totalCount = (finalCount) < RowCount(dataIndex) ? (finalCount) : RowCount(dataIndex);
            //Calculate the prefab to use for each cell if it differs
            if (m_AllowMultiplePrefabs)
            {
                Dictionary<string, EnhancedScrollerCellView> templateCells = new Dictionary<string, EnhancedScrollerCellView>();
                List<string> templateIds = new List<string>();
                // Each distinct template ID is fetched once, while templateIds keeps one ID per
                // item in order, so a row of A, B, A fetches two templates and lists three IDs.
                for (int i = 0; i < totalCount; i++)
                {
                    var idColumn = ParentScrollList.GetTemplateCellID(currentDataIndex + i);
                    if (!templateCells.ContainsKey(idColumn))
                    {
                        templateCells.Add(idColumn, templateCellCallback(currentDataIndex + i, parent.gameObject));
                    }
                    templateIds.Add(idColumn);
                }
                // The setup callback captures currentDataIndex, so each item's setup receives the
                // row's first item index as its third argument.
                parent.Initialise(templateCells, templateIds, this, totalCount, (c, arg) => setupCellAction(c, arg, currentDataIndex), currentDataIndex, ParentScrollList.GetTemplateIDFromCellID(currentDataIndex));
            }
            else
                parent.Initialise(templateGO, ParentScrollList.GetTemplateCellID(currentDataIndex), this, totalCount, (c, arg) => setupCellAction(c, arg, currentDataIndex), currentDataIndex, ParentScrollList.GetTemplateIDFromCellID(currentDataIndex));

            // The Contains check keeps a cell view that is built again listed only once.
            if(!m_GridCells.Contains(parent))
                m_GridCells.Add(parent);
            return true;
        }

        /// <summary>
        /// Greedy pass over the items. A row closes before an item when the row's summed span
        /// already reaches the row width or, without multiple prefabs, when the item's identifier
        /// differs from the previous one. With width 3 and spans 1, 2, 1, 1, the rows are [2, 2].
        /// The check happens before the item is added, so spans 2 and 2 at width 3 share one row. A
        /// width of 0 puts each item in its own row, and no items give no rows.
        /// </summary>
        private bool CalculateRowCounts()
        {
            m_CellCount = new List<int>();
            var currentCount = 0;
            var totalSpan = 0;
            var lastId = "";
            var maxElementsPerRow = m_AdjustedCellCount;

            for (int i = 0; i < m_CellData.Count; i++)
            {
                if (currentCount > 0)
                {
                    //Change of prefab or items count is greater than the elements per row
                    if ((lastId != m_CellData[i].CellIdentifier && !m_AllowMultiplePrefabs) || totalSpan >= maxElementsPerRow)
                    {
                        m_CellCount.Add(currentCount);
                        currentCount = 0;
                        totalSpan = 0;
                    }
                }
                //Add the item to this row
                currentCount++;
                totalSpan += (m_CellData[i] as iGridCellInformation).GridSpan;
                lastId = m_CellData[i].CellIdentifier;

                //If this is the last field, close off
                if (i == m_CellData.Count - 1)
                {
                    m_CellCount.Add(currentCount);
                }
            }

            return true;
        }

        /// <summary>
        /// Counts how many cells fit with room to spare, then spreads the leftover space as gaps.
        /// With width 500 and cell 100, the strict &gt; test stops at 4 cells with 100 left; the
        /// next step makes that 95, and 95 split over 5 gaps gives a spacing of 19.
        /// </summary>
        public override bool AdjustForBestFit(Rect size)
        {
            if (m_BestFit)
            {
                var lastCellCount = m_AdjustedCellCount;
                float cellSize = 0f;
                float totalSize = 0f;
                var defaultCellSize = DefaultCellSize(0);

                if (m_Orientation == Alignment.Horizontal)
                {
                    cellSize = defaultCellSize.x;
                    totalSize = size.width;
                }
                else
                {
                    cellSize = defaultCellSize.y;
                    totalSize = size.height;
                }

                var remainingSize = totalSize;
                m_AdjustedCellCount = 0;

                while (cellSize != 0f && remainingSize > cellSize)
                {
                    m_AdjustedCellCount++;
                    remainingSize -= cellSize;
                }

                // Keeps at least one item per row, even when the cell is wider than the space or
                // has zero size.
                if (m_AdjustedCellCount <= 0)
                    m_AdjustedCellCount = 1;

                if (remainingSize > 5)
                    remainingSize -= 5;

                var spacing = remainingSize / (m_AdjustedCellCount + 1);
                if (spacing < m_MinSpacing)
                    spacing = m_MinSpacing;

                Spacing = spacing;

                // With a minimum spacing set, cells are removed until cells plus gaps fit, and
                // then the spacing is recomputed from the true leftover. For width 500, cell 100
                // and minimum 30: 4 cells need 550, 3 cells need 420, so 3 fit and the spacing is
                // (500 - 300) / 4 = 50.
                if (m_MinSpacing != 0)
                {
                    float totalCellSize = (m_AdjustedCellCount * cellSize) + (Spacing * (m_AdjustedCellCount + 1));
                    while (totalCellSize > totalSize && m_AdjustedCellCount > 1)
                    {
                        m_AdjustedCellCount--;
                        totalCellSize = (m_AdjustedCellCount * cellSize) + (Spacing * (m_AdjustedCellCount + 1));
                    }

                    remainingSize = totalSize - (cellSize * m_AdjustedCellCount);
                    spacing = remainingSize / (m_AdjustedCellCount + 1);
                    if (spacing < m_MinSpacing)
                        spacing = m_MinSpacing;

                    Spacing = spacing;
                }

                // The outer padding matches the gap between cells, truncated to an int.
                if (m_Orientation == Alignment.Horizontal)
                {
                    m_Padding.left = (int)spacing;
                    m_Padding.right = (int)spacing;
                }
                else
                {
                    m_Padding.top = (int)spacing;
                    m_Padding.bottom = (int)spacing;
                }
                CalculateRowCounts();

                // True only when the number of items per row changed.
                return m_AdjustedCellCount != lastCellCount;
            }
            else
            {
                // Without best fit the row width is the serialized minimum, and the method always
                // reports a change.
                m_AdjustedCellCount = MinElementsPerRow;
                CalculateRowCounts();
                return true;
            }
        }

        public enum Alignment { Horizontal, Vertical }
    }
}
