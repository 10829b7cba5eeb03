/*
 * Row model for a slider whose constructor stores Value, maxValue, labelKeys, ScrollWidth (420 by
 * default) and TranslateLabels. Its ViewSize of 230 makes slider rows taller than the base 127.
 * SetValue unboxes an int, so an argument of any other type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX.UI.Settings
{
    public class ScrollerCellData_Slider : ScrollerCellData
    {
        public int Value { get; protected set; }
        public Action<int> Callback { get; private set; }
        public string titleKey { get; private set; }
        public List<string> labelKeys { get; private set; }
        public int maxValue { get; private set; }
        public float ScrollWidth { get; private set; }
        public bool TranslateLabels { get; private set; }

        public override float ViewSize => 230f;

        public override void SetValue(object val)
        {
            this.Value = (int)val;
        }

        /// <summary>
        /// localiseTitle isn't passed to the base constructor, so LocaliseTitle keeps its default
        /// of true; wide sets the base Wide flag.
        /// </summary>
        public ScrollerCellData_Slider(string cellKey, string titleKey, List<string> labelKeys, string iconKey, int value, int maxValue, float scrollWidth = 420.0f, bool translateLabels = true, bool wide = false)
            : base(cellKey, titleKey, iconKey)
        {
            Wide = wide;
            this.labelKeys = labelKeys;
            this.Value = value;
            this.maxValue = maxValue;
            this.ScrollWidth = scrollWidth;
            this.TranslateLabels = translateLabels;
        }
    }
}
