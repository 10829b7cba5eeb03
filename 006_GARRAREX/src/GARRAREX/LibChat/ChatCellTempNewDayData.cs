/*
 * A day-separator row that also carries a TrackingId string and is otherwise the same as its base.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatCellTempNewDayData : ChatCellNewDayData
    {
        public string TrackingId { get; }

        public ChatCellTempNewDayData(string id, long tsn, DateTime time, string trackingId) : base(id, tsn, time)
        {
            TrackingId = trackingId;
        }
    }
}
