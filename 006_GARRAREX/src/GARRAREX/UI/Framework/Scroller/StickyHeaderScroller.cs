/*
 * Scroll controller that, after each cell refresh, hooks directory and file cells to its own
 * handlers. Expanding a directory adds a sticky header for that cell's parent handler, and
 * collapsing removes it. Both events are passed on to public callbacks.
 */
using System;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class StickyHeaderScroller : GARRAREXScrollListController
    {
        public Action<DirectoryCell> OnDirectoryExpanded;
        public Action<FileCell> OnItemSelected;
        public override void ScrollCellRefresh(GARRAREXHandlerCell activeHandlerCell)
        {
            // The base refresh runs first; then the callbacks are assigned, not added, so
            // refreshing a reused cell never stacks them.
            base.ScrollCellRefresh(activeHandlerCell);
            if (activeHandlerCell.m_Cell is DirectoryCell)
            {
                (activeHandlerCell.m_Cell as DirectoryCell).OnCellExpanded = DirectoryExpanded;
            }
            if (activeHandlerCell.m_Cell is FileCell)
            {
                (activeHandlerCell.m_Cell as FileCell).OnCellExpanded = FileSelected;
            }
        }

        void DirectoryExpanded(DirectoryCell cell)
        {
            if (cell.Expanded)
            {
                // The header is tied to the directory cell's ParentHandler, the handler that holds
                // it.
                AddStickyHeader(cell.ParentHandler);
            }
            else
            {
                RemoveStickyHeader(cell.ParentHandler);
            }
            OnDirectoryExpanded?.Invoke(cell);
        }

        void FileSelected(FileCell cell)
        {
            OnItemSelected?.Invoke(cell);
        }
    }
}
