/*
 * Builds a metric event for an avatar name change, recording gender, the new name and a change id
 * at construction; the item id is added only when SetItemId is chained afterwards.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class EditAvakinNameChanged : MetricEventContainer
    {
        private string Gender;
        private string NewName;
        private string ChangeId;
        private string ItemId;

        public EditAvakinNameChanged SetGender(string value)
        {
            Gender = value;
            parameters["gender"] = value;
            return this;
        }

        public EditAvakinNameChanged SetNewName(string value)
        {
            // The new name is stored exactly as given, with no trimming or length limit applied
            // here.
            NewName = value;
            parameters["new_name"] = value;
            return this;
        }

        public EditAvakinNameChanged SetChangeId(string value)
        {
            ChangeId = value;
            parameters["change_id"] = value;
            return this;
        }

        public EditAvakinNameChanged SetItemId(string value)
        {
            ItemId = value;
            parameters["item_id"] = value;
            return this;
        }

        public EditAvakinNameChanged(string Gender, string NewName, string ChangeId) : base(eventName: "edit_avakin_name_changed")
        {
            SetGender(Gender);
            SetNewName(NewName);
            SetChangeId(ChangeId);
        }
    }
}
