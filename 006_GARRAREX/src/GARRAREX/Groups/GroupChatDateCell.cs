/*
 * Scroller cell information for a date separator: it holds the DateTime it shows, under the
 * identifier GroupChatDate with a fixed size of 70.
 */
using System;
using GARRAREX.UI;

namespace GARRAREX.Groups
{
    public class GroupChatDateCell : iSingleCellInformation
    {
        private const string CellId = "GroupChatDate";
        private const float CellHeight = 70;

        public string CellIdentifier { get; set; } = CellId;
        public float CellSize { get; set; } = CellHeight;

        public DateTime DateTime { get; }

        public GroupChatDateCell(DateTime dateTime) { DateTime = dateTime; }
    }
}
