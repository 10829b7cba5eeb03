/*
 * Metric event user_retail_shop_category_selected. Its only parameter, category, is set by the
 * constructor through a private setter.
 */
namespace GARRAREX.Metrics
{
    public class UserRetailShopCategorySelected : MetricEventContainer
    {
        
        private void SetCategory(string value)
        {
            this.parameters["category"] = value;
        }

        public UserRetailShopCategorySelected(string Category) : base("user_retail_shop_category_selected")
        {
            this.SetCategory(Category);
        }
    }
}
