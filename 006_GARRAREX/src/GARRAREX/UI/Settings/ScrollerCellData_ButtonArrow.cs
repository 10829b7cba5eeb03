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
        /// <summary>The row is drawn on the white (light) style.</summary>
        public bool IsWhite { get; protected set; }
        /// <summary>Pressing the row refreshes the list; off for rows whose press changes nothing shown.</summary>
        public bool ForceRefreshOnPress { get; protected set; }

        public ScrollerCellData_ButtonArrow(string cellKey, string titleKey, string value = "", string iconKey = "", bool localiseTitle = true, bool localiseValue = false, bool wide = false, bool showToast = true, bool isWhite = false, bool forceRefreshOnPress = true)
            : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = value;
            LocaliseValue = localiseValue;
            Wide = wide;
            ShowToast = showToast;
            IsWhite = isWhite;
            ForceRefreshOnPress = forceRefreshOnPress;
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
