/*
 * A name row that also carries a TrackingId string. Its height follows the same IsPlayer rule as
 * its base.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatCellTempNameData : ChatCellNameData
    {
        public string TrackingId { get; }

        public ChatCellTempNameData(string id, long tsn, ChatMember member, DateTime time, string trackingId) : base(
            id, tsn, member, time)
        {
            TrackingId = trackingId;
        }
    }
}
