/*
 * Data for a sender header row, holding the member and a time. The height is 40 when the member's
 * IsPlayer is set and 100 otherwise.
 */
using System;

namespace GARRAREX.LibChat
{
    public class ChatCellNameData : ChatBaseCellData
    {
        private const string CellId = "ChatName";
        private const float NameCellHeight = 100f;
        private const float TimeCellHeight = 40f;

        public DateTime Time { get; }
        public ChatMember ChatMember { get; }

        public ChatCellNameData(string id, long tsn, ChatMember member, DateTime time) : base(id, member.IsPlayer ? TimeCellHeight : NameCellHeight,CellId, tsn)
        {
            ChatMember = member;
            Time = time;
        }
    }
}
