/*
 * Row model for a key-select row holding a PromptManager.PromptType value. Its prefab's press
 * reports to OnCellViewKeyPressed. SetValue unboxes to that enum, so an argument of another type
 * throws InvalidCastException.
 */
using System;
using UI.Overhaul.Components.ButtonPrompts;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_KeySelect : ScrollerCellData
    {
        public PromptManager.PromptType Value { get; protected set; }
        public Action Callback { get; protected set; }

        public ScrollerCellData_KeySelect(string cellKey, string titleKey, PromptManager.PromptType value, string iconKey = "", bool localiseTitle = true)
            : base(cellKey, titleKey, iconKey, localiseTitle)
        {
            Value = value;
        }

        public override void SetValue(object val)
        {
            Value = (PromptManager.PromptType)val;
        }
    }
}
