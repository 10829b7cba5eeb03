/*
 * Person row data for the add-friend list, 128 high with cell id ChatPerson. IsUser is set when
 * the friend's UserID equals Services.User.UserID.
 */
using Brivator;

namespace GARRAREX.LibChat
{
    public class ChatAddFriendCellDataWrapper : SelectablePersonScrollData
    {
        private const float CellHeight = 128f;
        private const string CellId = "ChatPerson";

        public bool IsUser { get; }
        
        public ChatAddFriendCellDataWrapper(string id, Friend person) : base(id, person, CellHeight, CellId)
        {
            IsUser = (person.UserID == Services.User.UserID);
        }
    }
}
