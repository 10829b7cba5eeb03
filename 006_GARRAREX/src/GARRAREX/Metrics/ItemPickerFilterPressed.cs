/*
 * Builds an "item_picker_filter_pressed" metric event carrying style and filter_hash. The
 * constructor runs both setters, and each setter returns this, so further calls can be chained to
 * replace a value.
 */
namespace GARRAREX.Metrics
{
    public class ItemPickerFilterPressed : MetricEventContainer
    {
        string Style;
        string FilterHash;

        
        public ItemPickerFilterPressed SetStyle(string value)
        {
            this.Style = value;
            parameters["style"] = value;
            return this;
        }
        
        public ItemPickerFilterPressed SetFilterHash(string value)
        {
            this.FilterHash = value;
            parameters["filter_hash"] = value;
            return this;
        }

        public ItemPickerFilterPressed(string Style, string FilterHash) : base("item_picker_filter_pressed")
        {
            SetStyle(Style);
            SetFilterHash(FilterHash);
        }
    }
}
