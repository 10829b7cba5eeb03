/*
 * Scroll list controller that forwards category expansion: after the base refresh of each handler
 * cell, it hooks CatagoryCell instances to CatagoryExpanded, which raises OnCellExpanded when
 * something has subscribed.
 */
namespace GARRAREX.UI.Framework.Scroller
{
    public class ExpandableScroller : GARRAREXScrollListController
    {
        public System.Action<CatagoryCell> OnCellExpanded;
        public System.Action<DragCell> OnItemSelected;

        public override void ScrollCellRefresh(GARRAREXHandlerCell activeHandlerCell)
        {
            base.ScrollCellRefresh(activeHandlerCell);

            // Assigning with = replaces any earlier hook, so a cell refreshed many times still
            // calls back only once per expansion.
            if(activeHandlerCell.m_Cell is CatagoryCell)
            {
                (activeHandlerCell.m_Cell as CatagoryCell).OnCellExpanded = CatagoryExpanded;
            }
        }

        void CatagoryExpanded(CatagoryCell cell)
        {
            if(OnCellExpanded != null)
            {
                OnCellExpanded(cell);
            }
        }

        void ItemSelected(DragCell cell)
        {
            if(OnItemSelected != null)
            {
                OnItemSelected(cell);
            }
        }
    }
}
