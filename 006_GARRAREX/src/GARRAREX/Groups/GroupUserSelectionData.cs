/*
 * Row data for one friend in the user selection list. It carries a cell id and a height for the
 * list, plus the two status flags that GroupUserSelectionCell reads.
 */
using Brivator;
using GARRAREX.UI;

namespace GARRAREX.Groups
{
    public class GroupUserSelectionData : iSingleCellInformation
    {
        private const string CellId = "UserSelection";
        private const float CellHeight = 128f;
        
        public string Id => Person.SouqaID;
        public Friend Person { get; }
        public bool HasGroup { get; private set; }
        public bool ShowStatus { get; private set; }
        public string CellIdentifier { get; set; } = CellId;
        public float CellSize { get; set; } = CellHeight;

        public GroupUserSelectionData(Friend friend)
        {
            Person = friend;
        }
        
        /// <summary>
        /// Also turns ShowStatus on, so call SetShowStatus after this to hide the status. Both
        /// setters return this for chaining.
        /// </summary>
        public GroupUserSelectionData SetHasGroup(bool hasGroup)
        {
            HasGroup = hasGroup;
            ShowStatus = true;
            return this;
        }
        
        public GroupUserSelectionData SetShowStatus(bool showStatus)
        {
            ShowStatus = showStatus;
            return this;
        }
    }
}
