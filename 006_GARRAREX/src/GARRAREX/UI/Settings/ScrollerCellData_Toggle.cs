/*
 * Data for an on/off settings row: the state, the wide and white style flags, and whether the
 * title is localised.
 */
namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_Toggle : ScrollerCellData
    {
        public bool Value { get; protected set; }
        /// <summary>The row is drawn on the white (light) style.</summary>
        public bool IsWhite { get; protected set; }

        public ScrollerCellData_Toggle(string cellKey, string titleKey, bool value, string iconKey = "", bool localiseTitle = true, bool wide = false, bool isWhite = false) : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = value;
            Wide = wide;
            IsWhite = isWhite;
        }

        public override void SetValue(object val)
        {
            // The object must box a bool, or the cast throws.
            Value = (bool)val;
        }
    }
}
