/*
 * Data for the history-loading row, 40 high. A ChatCell_History showing it calls OnLoadHistory
 * with LoadTsn, and tsn defaults to 0.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatCellLoadHistoryData : ChatBaseCellData
    {
        private const string CellId = "CellHistory";
        private const float CellHeight = 40f;

        public Action<long> OnLoadHistory { get; set; }
        public long LoadTsn { get; set; }
            
        public ChatCellLoadHistoryData(string id, long tsn = 0) : base(id, CellHeight, CellId, tsn)
        {}
    }
}
