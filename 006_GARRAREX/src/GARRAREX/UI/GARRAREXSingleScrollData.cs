/*
 * Sizes a plain one-item-per-cell list: each item's own CellSize when its index is in range,
 * otherwise the serialized m_CellSize, with serialized spacing; it builds no cells itself and has
 * nothing to refresh.
 */
using System;
using UnityEngine;
using EnhancedUI.EnhancedScroller;

namespace GARRAREX.UI
{
    public class GARRAREXSingleScrollData : GARRAREXAbstractScrollData
    {
        [SerializeField] private float m_Spacing = 1f;
        [SerializeField] private float m_CellSize;

        public override float Spacing
        {
            get => m_Spacing;
            protected set => m_Spacing = value;
        }

        public override float CellSize(int dataIndex)
        {
            var cellSize = m_CellSize;
            if (m_CellData.Count > dataIndex)
            {
                // Items must implement iSingleCellInformation, because the as-cast gives null for
                // anything else.
                cellSize = (m_CellData[dataIndex] as iSingleCellInformation).CellSize;
            }
            return cellSize;
        }

        public override void RefreshCellData() { }

        public override bool HandleCellCreation(Func<int, GameObject, EnhancedScrollerCellView> templateCellCallback,
            EnhancedScrollerCellView createdCell, int dataIndex, int dataCount, Action<EnhancedScrollerCellView, int, int> setupCellAction)
        {
            return false;
        }

    }
}
