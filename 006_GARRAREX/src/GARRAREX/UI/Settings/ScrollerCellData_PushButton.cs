/*
 * Row model for a push button. Value holds the button text key given to the constructor, and the
 * base SetValue leaves it unchanged.
 */
using EnhancedUI.EnhancedScroller;
using System;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_PushButton : ScrollerCellData
    {
        public Action Callback { get; protected set; }
        public string Value { get; protected set; }

        public ScrollerCellData_PushButton(string cellKey, string titleKey, string buttonTextKey, string iconKey = "", bool localiseTitle = true)
            : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = buttonTextKey;
        }
    }
}
