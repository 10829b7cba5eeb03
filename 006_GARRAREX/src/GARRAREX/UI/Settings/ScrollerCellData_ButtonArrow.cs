using System;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_ButtonArrow : ScrollerCellData
    {
        public string Value { get; protected set; }
        public bool LocaliseValue { get; protected set; }
        public Action Callback { get; protected set; }

        public ScrollerCellData_ButtonArrow(string cellKey, string titleKey, string value = "", string iconKey = "", bool localiseTitle = true, bool localiseValue = false)
            : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = value;
            LocaliseValue = localiseValue;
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
