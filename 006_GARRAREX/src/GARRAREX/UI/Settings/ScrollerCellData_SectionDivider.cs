/*
 * Row model for a divider, with empty key, title and icon.
 */
namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_SectionDivider : ScrollerCellData
    {
        public ScrollerCellData_SectionDivider() : base(string.Empty, string.Empty, string.Empty){ }
    }
}
