/*
 * Metric event user_retail_shop_avacoins_open. The constructor writes the source parameter through
 * SetSource, which also keeps it in a private field and returns this.
 */
namespace GARRAREX.Metrics
{
    public class UserRetailShopAvacoinsOpen : MetricEventContainer
    {
        private string Source = null;

        public UserRetailShopAvacoinsOpen SetSource(string value)
        {
            this.Source = value;
            this.parameters["source"] = value;
            return this;
        }

        public UserRetailShopAvacoinsOpen(string Source) : base("user_retail_shop_avacoins_open")
        {
            this.SetSource(Source);
        }
    }
}
