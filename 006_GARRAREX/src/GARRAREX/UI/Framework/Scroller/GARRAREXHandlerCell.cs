/*
 * Pairs one cell view with the scroll data it shows and the handler that holds it, plus per-cell
 * state for animation: a lifecycle state, the running tween and an optional previous position. The
 * constructor looks up a GARRAREXCellAnimator on the cell's GameObject and, when one is found,
 * initialises it with this object. SetData only stores new data, and RefreshCellData pushes the
 * stored data into the cell through UpdateCell.
 */
using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXHandlerCell
    {
        // Storage
        public GARRAREXAbstractScrollCell m_Cell;
        public ILKWDScrollData m_CellData;

        GARRAREXScrollViewHandler m_HandlerContainer;
        #region Curent state var
        HandlerCellState m_CurrentState = HandlerCellState.None;

        public HandlerCellState CurrentState 
        { 
            get
            {
                return m_CurrentState;
            }

            set
            {
                m_CurrentState = value;
            }
        }
        #endregion
        public int NeededDragHandlerIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the cell's GameObject has no GARRAREXCellAnimator.
        /// </summary>
        public GARRAREXCellAnimator m_CellAnimator = null;
        public GARRAREXCellAnimator Animator
        {
            get
            {
                return m_CellAnimator;
            }
        }
        #region TWEENING VALUES
        // TWEEN
        Tween m_CurrentAnimation;

        /// <summary>
        /// The DOTween tween held for this cell, null until one is assigned.
        /// </summary>
        public Tween CurrentAnimation
        {
            get
            {
                return m_CurrentAnimation;
            }
            set
            {
                m_CurrentAnimation = value;
            }
        }
        #endregion
        #region Old Position values

        /// <summary>
        /// Null means no earlier position has been recorded.
        /// </summary>
        Vector3? m_PreviousPosition;

        #endregion

        public GARRAREXScrollViewHandler ParentViewHandler
        {
            get
            {
                return m_HandlerContainer;
            }

            set
            {
                m_HandlerContainer = value;
            }
        }

        public Vector3? PreviousPosition
        {
            get
            {
                return m_PreviousPosition;
            }

            set
            {
                m_PreviousPosition = value;
            }
        }

        /// <summary>
        /// New instances start in None.
        /// </summary>
        public enum HandlerCellState
        {
            None,
            Created,
            ChangedIndex,
            Recycled
        };

        public GARRAREXHandlerCell(GARRAREXAbstractScrollCell cell, ILKWDScrollData cellData, GARRAREXScrollViewHandler parentHandler)
        {
            m_HandlerContainer = parentHandler;
            m_Cell = cell;
            m_CellAnimator = m_Cell.gameObject.GetComponent<GARRAREXCellAnimator>();
            if(m_CellAnimator != null)
            {
                m_CellAnimator.Initialise(this);
            }
            m_CellData = cellData;
        }

        public void SetData(ILKWDScrollData cellData)
        {
            // Does not redraw the cell; RefreshCellData must follow for the new data to show.
            m_CellData = cellData;
        }

        public void RefreshCellData()
        {
            m_Cell.UpdateCell(m_CellData);
        }
    }
}
