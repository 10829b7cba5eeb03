/*
 * Builds a metric event for equipping a look, recording the gender and the click id at
 * construction.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class EditAvakinLookEquipped : MetricEventContainer
    {
        private string Gender;
        private string ClickId;
        private string ItemId;

        public EditAvakinLookEquipped SetGender(string value)
        {
            Gender = value;
            parameters["gender"] = value;
            return this;
        }

        public EditAvakinLookEquipped SetClickId(string value)
        {
            ClickId = value;
            parameters["click_id"] = value;
            return this;
        }

        /// <summary>
        /// Not called by the constructor, so the "item_id" key is present only when a caller chains
        /// this setter.
        /// </summary>
        public EditAvakinLookEquipped SetItemId(string value)
        {
            ItemId = value;
            parameters["item_id"] = value;
            return this;
        }

        public EditAvakinLookEquipped(string Gender, string ClickId) : base(eventName: "edit_avakin_look_equipped")
        {
            SetGender(Gender);
            SetClickId(ClickId);
        }
    }
}
