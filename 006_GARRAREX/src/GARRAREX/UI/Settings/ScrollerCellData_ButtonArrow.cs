using System;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_ButtonArrow : ScrollerCellData
    {
        public string Value { get; protected set; }
        public bool LocaliseValue { get; protected set; }
        public Action Callback { get; protected set; }
        /// <summary>
        /// Pressing the row shows its feedback toast; off for rows that leave the game.
        /// </summary>
        public bool ShowToast { get; protected set; }

        public ScrollerCellData_ButtonArrow(string cellKey, string titleKey, string value = "", string iconKey = "", bool localiseTitle = true, bool localiseValue = false, bool wide = false, bool showToast = true)
            : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = value;
            LocaliseValue = localiseValue;
            Wide = wide;
            ShowToast = showToast;
        }

        /// <summary>
        /// val must not be null, because calling ToString on null throws. Any other object is
        /// stored as its string form.
        /// </summary>
        public override void SetValue(object val)
        {
            Value = val.ToString();
        }
    }
}
