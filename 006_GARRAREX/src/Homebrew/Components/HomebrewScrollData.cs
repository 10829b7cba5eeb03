/*
 * Per-item scroll data whose constructor sets only the cell prefab ID. The spans stay 0 and the
 * size overrides stay null unless assigned.
 */
using System;
using GARRAREX.UI.Framework.Scroller;

namespace Homebrew.Components
{
    [Serializable]
    public class HomebrewScrollData : ILKWDScrollData
    {
        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }
        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        public HomebrewScrollData(string cellType)
        {
            CellPrefabID = cellType;
        }
    }
}
