using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary>
    /// This delegate is sent to the enhanced scroller when the cell view becomes visible.
    /// </summary>
    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    /// This delegate is sent to the enhanced scroller when the cell view will be recycled.
    /// </summary>
    public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    /// This delegate is sent to the enhanced scroller when it scrolls.
    /// </summary>
    public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, Vector2 val, float scrollPosition);

    /// <summary>
    /// This delegate is sent to the enhanced scroller when the scrolling changes (starts or stops).
    /// </summary>
    public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

    /// <summary>
    /// This delegate is sent to the enhanced scroller when it snaps onto a cell.
    /// </summary>
    public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);

    /// <summary>
    /// This delegate is sent to the enhanced scroller when the tweening changes (starts or stops).
    /// </summary>
    public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);

    /// <summary>
    /// The interface for the enhanced scroller.
    /// </summary>
    public interface IEnhancedScrollerDelegate
    {
        /// <summary>
        /// This determines how many cells are in the data source.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <returns>The number of cells</returns>
        int GetNumberOfCells(EnhancedScroller scroller);

        /// <summary>
        /// This determines the width or height of the cell depending upon the scroll direction.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <returns>The size of the cell</returns>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        /// <summary>
        /// This is like creating the cell in a listview. This is called when a cell is needed at a particular index.
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the data size</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
        /// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looped</param>
        /// <returns>The cell for the scroller to use</returns>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }
}
