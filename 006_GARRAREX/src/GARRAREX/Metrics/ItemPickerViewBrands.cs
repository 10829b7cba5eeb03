/*
 * Builds an "item_picker_view_brands" metric event with style, click_id and brand. The constructor
 * routes each argument through its setter. Each setter writes a private field and the matching key
 * in the inherited parameters dictionary, then returns this so later calls can be chained.
 */
namespace GARRAREX.Metrics
{
    public class ItemPickerViewBrands : MetricEventContainer
    {
        string Style;
        string ClickId;
        string Brand;

        
        public ItemPickerViewBrands SetStyle(string value)
        {
            this.Style = value;
            parameters["style"] = value;
            return this;
        }
        
        public ItemPickerViewBrands SetClickId(string value)
        {
            this.ClickId = value;
            parameters["click_id"] = value;
            return this;
        }
        
        public ItemPickerViewBrands SetBrand(string value)
        {
            this.Brand = value;
            parameters["brand"] = value;
            return this;
        }

        public ItemPickerViewBrands(string Style, string ClickId, string Brand) : base("item_picker_view_brands")
        {
            SetStyle(Style);
            SetClickId(ClickId);
            SetBrand(Brand);
        }
    }
}
