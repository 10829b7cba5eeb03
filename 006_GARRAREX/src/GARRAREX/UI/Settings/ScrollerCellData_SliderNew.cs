/*
 * Data for a stepped slider settings row: the current value, its upper bound, the label keys and
 * whether they are localised, plus a slider width that defaults to 420 and a fixed row height of
 * 230.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_SliderNew : ScrollerCellData
    {
        public int Value { get; protected set; }
        public Action<int> Callback { get; private set; }
        public string titleKey { get; private set; }
        public List<string> labelKeys { get; private set; }
        public int maxValue { get; private set; }
        public float ScrollWidth { get; private set; } = 420f;

        public bool TranslateLabels { get; private set; }

        public override float ViewSize { get { return 230f; } }

        public override void SetValue(object val)
        {
            // Unboxes straight to int, so a value boxed as any other type throws
            // InvalidCastException.
            Value = (int)val;
        }
        public ScrollerCellData_SliderNew(string cellKey, string titleKey, List<string> labelKeys, string iconKey, int value, int maxValue,
                                float scrollWidth = 420, bool translateLabels = true) : base(cellKey, titleKey, iconKey, true)
        {
            this.labelKeys = labelKeys;
            Value = value;
            this.maxValue = maxValue;
            ScrollWidth = scrollWidth;
            TranslateLabels = translateLabels;
        }
    }
}
