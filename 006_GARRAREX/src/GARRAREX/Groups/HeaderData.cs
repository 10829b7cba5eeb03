/*
 * Data for a titled header row with its own cell name and height, holding a list of SelectionData
 * that starts empty.
 */
using System.Collections.Generic;

namespace GARRAREX.Groups
{
    public class HeaderData : BaseData
    {
        public List<SelectionData> SelectionData { get; }
      
        public HeaderData(string title) : base(title)
        {
            CellName = "Header";
            CellHeight = 96;
            SelectionData = new List<SelectionData>();
        }
    }
}
