/*
 * Row data for one Friend in a group member list, with a fixed cell identifier and a height of 128
 * for the scroller.
 */
using GARRAREX.UI;
using Brivator;

namespace GARRAREX.Groups
{
    public class GroupUserCellData : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
        private const string CellId = "GroupMember";
        private const float CellHeight = 128;
        
        public string CellIdentifier { get; set; }
        public float CellSize { get; set; }
        
        public long Id { get; }
        public Friend Person { get; }
        public bool IsUser { get; }

        public GroupUserCellData(Friend person)
        {
            CellIdentifier = CellId;
            CellSize = CellHeight;
            
            Id = person.UserID;
            Person = person;
            // Decided once, at construction, against the signed-in user id.
            IsUser = person.UserID == Services.User.UserID;
        }
    }
}
