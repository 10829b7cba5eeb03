/*
 * Carries one admin chat entry to the scroller: its data, the related person and whether that
 * person is the local user, under the identifier GroupChatAdmin with a height of 70.
 */
using GARRAREX.UI;
using Brivator;

namespace GARRAREX.Groups
{
    public class GroupChatAdminCell : iSingleCellInformation
    {
        private const string CellId = "GroupChatAdmin";
        private const float CellHeight = 70;

        public string CellIdentifier { get; set; } = CellId;
        public float CellSize { get; set; } = CellHeight;

        public GroupChatAdminData AdminData { get; }
        public Person Person { get; }
        public bool IsPlayer { get; }

        public GroupChatAdminCell(GroupChatAdminData data, Person person)
        {
            AdminData = data;
            Person = person;
            // False when there is no person; otherwise true only when the person's UserID equals
            // the signed-in user's.
            IsPlayer = Person != null && person.UserID == Services.User.UserID;
        }
    }
}
