using EnhancedUI.EnhancedScroller;

/// <summary>
/// The base of the item picker editor's cells (its category and dropdown cells): the panel finds
/// them by their object's name and the state fills them by their kind.
/// </summary>
public class ItemPickerEditorBaseCell : EnhancedScrollerCellView
{
}
