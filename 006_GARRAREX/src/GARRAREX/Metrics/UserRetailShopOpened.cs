/*
 * Metric event named user_retail_shop_opened; this class adds no parameters.
 */
namespace GARRAREX.Metrics
{
    public class UserRetailShopOpened : MetricEventContainer
    {
        public UserRetailShopOpened() : base("user_retail_shop_opened") { }
    }
}
