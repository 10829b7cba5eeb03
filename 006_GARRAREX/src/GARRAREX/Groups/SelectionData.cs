/*
 * Row data for a selection list: the title goes to BaseData, the row is always 96 high, and Result
 * holds an untyped value that callers cast back.
 */
using GARRAREX.UI;

namespace GARRAREX.Groups
{
    public class SelectionData : BaseData
    {
        public object Result { get; }

        public FlagGraphicsSO.Entry FlagEntry { get; }

        public SelectionData(
          string cellName,
          object result,
          string title,
          FlagGraphicsSO.Entry entry,
          bool selected)
          : base(title)
        {
            this.CellName = cellName;
            this.CellHeight = 96;
            this.Result = result;
            this.FlagEntry = entry;
            this.Selected = selected;
        }
    }
}
