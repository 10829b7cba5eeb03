/*
 * Builds an "item_picker_equipped" metric event. The constructor passes its three arguments
 * through the fluent setters, and each setter stores the value in a private field and under a
 * snake_case key in the inherited parameters dictionary. A later setter call overwrites the value
 * the constructor wrote.
 */
namespace GARRAREX.Metrics
{
    public class ItemPickerEquipped : MetricEventContainer
    {
        string Style;
        string ClickId;
        string ItemId;

        
        public ItemPickerEquipped SetStyle(string value)
        {
            this.Style = value;
            parameters["style"] = value;
            return this;
        }
        
        public ItemPickerEquipped SetClickId(string value)
        {
            this.ClickId = value;
            parameters["click_id"] = value;
            return this;
        }
        
        public ItemPickerEquipped SetItemId(string value)
        {
            this.ItemId = value;
            parameters["item_id"] = value;
            return this;
        }

        public ItemPickerEquipped(string Style, string ClickId, string ItemId) : base("item_picker_equipped")
        {
            SetStyle(Style);
            SetClickId(ClickId);
            SetItemId(ItemId);
        }
    }
}
