using EnhancedUI.EnhancedScroller;

/// <summary>
/// A cell of the shop's search list; the shop finds it by name (the entry's id), and the state
/// that fills it does so through Panel_Shop.OnSearchCellHandling.
/// </summary>
public class ShopSearchCell : EnhancedScrollerCellView
{
}
