/*
 * Market feed settings. The nested MarketFeedIAP flags choose whether currency, price and item
 * count are displayed.
 */
namespace GARRAREX.ConfigurationClasses
{
    public class MarketFeed
    {
        public string url;
        public bool AutoDisplay;
        public bool V2Enabled;
        public int SceneFeedSelectionLimit;
        public MarketFeedIAP IAP;
    }

    public class MarketFeedIAP
    {
        public bool DisplayCurrency;
        public bool DisplayPrice;
        public bool DisplayItemCount;
    }
}
