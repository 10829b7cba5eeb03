/*
 * Data for a roster-change row: a member joining, leaving or changing auth level, plus the chat
 * width for layout. Unlike the other chat cells, the height comes from the caller. Each
 * constructor fills a different subset of members and leaves the rest at their defaults.
 */
using LibChat;

namespace GARRAREX.LibChat
{
    public class ChatCellRosterData : ChatBaseCellData
    {
        private const string CellId = "ChatRoster";

        public enum RosterChangeType
        {
            Join,
            Leave,
            AuthChange
        }

        public readonly float ChatWidth;
        public readonly RosterChangeType RosterChangedType;

        public ChatMember Member { get; }
        public ChatMember AdminWhoAddedTheUser { get; }
        public global::LibChat.API.AuthLevel From { get; }
        public global::LibChat.API.AuthLevel To { get; }
        
        /// <summary>
        /// Leaves AdminWhoAddedTheUser null and From and To at their defaults. A six-argument call
        /// binds here rather than to the third constructor.
        /// </summary>
        public ChatCellRosterData(string id, long tsn, float cellHeight, ChatMember user, RosterChangeType rosterChangeType, float chatWidth)
            : base(id, cellHeight, CellId, tsn)
        {
            Member = user;
            RosterChangedType = rosterChangeType;
            ChatWidth = chatWidth;
        }

        /// <summary>
        /// The only constructor that records which admin added the member.
        /// </summary>
        public ChatCellRosterData(string id, long tsn, float cellHeight, ChatMember user, ChatMember adminWhoAddedTheUser, RosterChangeType rosterChangeType, float chatWidth)
            : base(id, cellHeight, CellId, tsn)
        {
            Member = user;
            AdminWhoAddedTheUser = adminWhoAddedTheUser;
            RosterChangedType = rosterChangeType;
            ChatWidth = chatWidth;
        }
        
        /// <summary>
        /// The only constructor that sets From and To, the auth levels before and after the change.
        /// Any omitted value stays at its default.
        /// </summary>
        public ChatCellRosterData(string id, long tsn, float cellHeight, ChatMember user, RosterChangeType rosterChangeType, float chatWidth, global::LibChat.API.AuthLevel from = default(global::LibChat.API.AuthLevel), global::LibChat.API.AuthLevel to = default(global::LibChat.API.AuthLevel))
            : base(id, cellHeight, CellId, tsn)
        {
            Member = user;
            RosterChangedType = rosterChangeType;
            ChatWidth = chatWidth;
            From = from;
            To = to;
        }
    }
}
