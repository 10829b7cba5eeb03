/*
 * Lays visible button data into a grid of up to ten views per column, reusing pooled cell views.
 * When a new block of ten starts, Populate inserts a padding cell first, and the total stops at
 * forty views. ResizeDrawer sets the column count and width, then fills the last column with
 * padding when there is more than one column. Its return value tells the caller whether the width
 * changed.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerView_SquaredButton : LiveDrawerView
    {
        [SerializeField] private RectTransform m_Container = default;
        [SerializeField] private RectTransform m_RecycledPool = default;
        [SerializeField] private LiveDrawerCellView_SquaredButton m_Prefab = default;

        List<LiveDrawerCellView_SquaredButton> m_PopulatedViews = new List<LiveDrawerCellView_SquaredButton>();
        List<LiveDrawerCellView_SquaredButton> m_RecycledViews = new List<LiveDrawerCellView_SquaredButton>();
        private GridLayoutGroup _gridLayoutGroup;
        private RectTransform _rectTransform;
        private int _columnCount;
        
        private const int CellPadding = 45;
        private const int ColumnWidth = 80;
        private const int ColumnBtnLimit = 10;
        /// <summary>
        /// Padding cells count toward this limit too.
        /// </summary>
        private const int BtnLimit = 40;

        public bool Populate(List<LiveDrawerCellData_SquaredButton> list)
        {
            RecycleAll();
            foreach (var dat in list)
            {
                if (!dat.m_Visible) continue;

                LiveDrawerCellView_SquaredButton view;
                // A padding cell opens each new block of ten. For 12 visible items, "exit_row_01"
                // lands at position 11, then the items follow, giving 13 views.
                if (m_PopulatedViews.Count != 0 && m_PopulatedViews.Count % ColumnBtnLimit == 0)
                {
                    view = RecycleOrCellView();
                    view.Setup(LiveDrawerCellData_SquaredButton.PaddingBtn($"exit_row_{  m_PopulatedViews.Count / ColumnBtnLimit:D2}"));
                    m_PopulatedViews.Add(view);
                }
                
                view = RecycleOrCellView();
                view.Setup(dat);
                m_PopulatedViews.Add(view);

                
                // When the limit is reached, the remaining data is dropped and an error is logged.
                if (m_PopulatedViews.Count == BtnLimit)
                {
                    LogService.LogError("Sidebar button has reached size limit of " + BtnLimit + " cells.");
                    break;
                }
            }
            return ResizeDrawer();
        }

        private bool ResizeDrawer()
        {
            if (_gridLayoutGroup == null)
            {
                _gridLayoutGroup = GetComponentInChildren<GridLayoutGroup>();
            }
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }
            
            var rebuild = false;
            // Ceiling division: 13 views give 2 columns, and the width becomes 2 × 80 + 45 = 205.
            int numOfColumns = m_PopulatedViews.Count / ColumnBtnLimit;
            if (m_PopulatedViews.Count % ColumnBtnLimit > 0)
            {
                numOfColumns++;
            }
                
            // _columnCount starts at 0, so the first non-empty fill reports a rebuild, and an
            // empty list reports none.
            if (numOfColumns != _columnCount)
            {
                _gridLayoutGroup.constraintCount = numOfColumns;
                var width = numOfColumns * ColumnWidth + CellPadding;
                _rectTransform.SetWidth(width);
                rebuild = true;
                _columnCount = numOfColumns;
            }
                
            // A single column gets no trailing padding. With 2 columns and 13 views, seven padding
            // cells bring the total to 20.
            if (_columnCount > 1)
            {
                var remainder = ColumnBtnLimit * _columnCount  - m_PopulatedViews.Count;
                for (int i = 0; i < remainder; i++)
                {
                    var view = RecycleOrCellView();
                    view.Setup(LiveDrawerCellData_SquaredButton.PaddingBtn($"padding_{i:D2}"));
                    m_PopulatedViews.Add(view);
                }
            }

            return rebuild;
        }

        LiveDrawerCellView_SquaredButton RecycleOrCellView()
        {
            LiveDrawerCellView_SquaredButton view;
            // The first pooled view is reused if there is one; otherwise a new one is made from
            // the prefab.
            if (m_RecycledViews.Count > 0)
            {
                view = m_RecycledViews[0];
                m_RecycledViews.Remove(view);
            }
            else
            {
                view = Instantiate(m_Prefab);
            }

            // Position and scale are reset because pooled views come back from a different parent.
            view.transform.SetParent(m_Container);
            view.transform.localPosition = Vector3.zero;
            view.transform.localScale = Vector3.one;
            return view;
        }

        void    RecycleAll()
        {
            foreach (var view in m_PopulatedViews)
            {
                // Each view is parked under the pool, hidden and has its icon scale reset before
                // it can be reused.
                view.transform.SetParent(m_RecycledPool);
                view.gameObject.SetActive(false);
                view.ResetIconScale();
                m_RecycledViews.Add(view);
            }
            m_PopulatedViews.Clear();
        }

        public void RefreshAllPopulatedCells()
        {
            for (var i = 0; i < m_PopulatedViews.Count; i++)
            {
                // Redraws each cell from its data, which UpdateMood has changed in place.
                m_PopulatedViews[i].Refresh();
            }
        }

        void OnDestroy()
        {
            // Only the lists are cleared here; the views themselves are not destroyed by this
            // method.
            m_PopulatedViews.Clear();
            m_RecycledViews.Clear();
        }
    }
}
