/*
 * Holds the data for one sender header row in the group chat scroller: the sender, the message
 * timestamp and whether the sender is the local user.
 */
using GARRAREX.UI;
using Brivator;

namespace GARRAREX.Groups
{
    public class GroupChatUserCell : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        #region Cell Fields

        private const string CellId = "GroupChatUser";
        private const float CellHeight = 100f;

        #endregion

        #region Properties

        public string CellIdentifier { get; set; } = CellId;
        public float CellSize { get; set; } = CellHeight;

        public Person Person { get; }
        public long TimeStamp { get; }
        public bool IsPlayer { get; }

        #endregion

        #region Constructor

        public GroupChatUserCell(Person person, long timestamp)
        {
            Person = person;
            TimeStamp = timestamp;
            // Computed once here; person must be non-null since its UserID is read.
            IsPlayer = person.UserID == Services.User.UserID;
        }

        #endregion
    }
}
