/*
 * Row model for a checkmark holding a bool. SetValue unboxes its argument, so anything but a boxed
 * bool throws InvalidCastException.
 */
namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_Checkmark : ScrollerCellData
    {
        public bool Value { get; protected set; }

        public ScrollerCellData_Checkmark(string cellKey, string titleKey, bool value, string iconKey = "", bool localiseTitle = true)
            : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = value;
        }

        public override void SetValue(object val)
        {
            Value = (bool)val;
        }
    }
}
