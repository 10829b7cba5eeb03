/*
 * Metric event user_retail_shop_category_exited. Its only parameter, category, is set by the
 * constructor through a private setter.
 */
namespace GARRAREX.Metrics
{
    public class UserRetailShopCategoryExited : MetricEventContainer
    {
        
        private void SetCategory(string value)
        {
            this.parameters["category"] = value;
        }

        public UserRetailShopCategoryExited(string Category) : base("user_retail_shop_category_exited")
        {
            this.SetCategory(Category);
        }
    }
}
