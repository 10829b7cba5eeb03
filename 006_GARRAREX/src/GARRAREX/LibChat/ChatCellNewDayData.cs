/*
 * Data for a day-separator row with cell id ChatNewDay, 70 high, holding the time it marks.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatCellNewDayData : ChatBaseCellData
    {
        private const string CellId = "ChatNewDay";
        private const float CellHeight = 70f;
        
        public DateTime Time { get; }

        public ChatCellNewDayData(string id, long tsn, DateTime time) : base(id, CellHeight,CellId, tsn)
        {
            Time = time;
        }
    }
}
