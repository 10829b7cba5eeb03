/*
 * Builds a metric event for an unowned item met while editing the avatar, carrying the item id,
 * set at construction and replaceable by the chained setter.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class EditAvakinUnownedItem : MetricEventContainer
    {
        private string ItemId;

        public EditAvakinUnownedItem SetItemId(string value)
        {
            ItemId = value;
            parameters["item_id"] = value;
            return this;
        }

        public EditAvakinUnownedItem(string ItemId) : base(eventName: "edit_avakin_unowned_item")
        {
            SetItemId(ItemId);
        }
    }
}
