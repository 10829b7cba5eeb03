/*
 * Builds a revenue metric event for an ad placement, holding area id, scene asset path, placement
 * id, currency, net revenue and line item type. The constructor fills all six parameters through
 * the chained setters, and a caller can call any of them again to replace a value.
 */
using Google.Protobuf;

namespace GARRAREX.Metrics
{
    public class AdsGadsmeRevenue : MetricEventContainer  
    {                                   
        private int AreaId;
        private string SceneAssetPath;
        private string PlacementID;
        private string Currency;
        private float NetRevenue;
        private string LineItemType;
        public AdsGadsmeRevenue SetAreaId(int value)
        {
            AreaId = value;
            parameters["area_id"] = value;
            return this;
        }
        public AdsGadsmeRevenue SetSceneAssetPath(string value)
        {
            SceneAssetPath = value;
            parameters["scene_asset_path"] = value;
            return this;
        }
        public AdsGadsmeRevenue SetPlacementID(string value)
        {
            PlacementID = value;
            parameters["placement_id"] = value;
            return this;
        }
        public AdsGadsmeRevenue SetCurrency(string value)
        {
            Currency = value;
            parameters["currency"] = value;
            return this;
        }
        /// <summary>
        /// Revenue is held as a float, so amounts have single precision; a value like 0.1 is not
        /// stored exactly.
        /// </summary>
        public AdsGadsmeRevenue SetNetRevenue(float value)
        {
            NetRevenue = value;
            parameters["net_revenue"] = value;
            return this;
        }
        public AdsGadsmeRevenue SetLineItemType(string value)
        {
            LineItemType = value;
            parameters["line_item_type"] = value;
            return this;
        }
        /// <summary>
        /// The currency string is stored as given, with nothing here tying it to the revenue
        /// figure.
        /// </summary>
        public AdsGadsmeRevenue(int areaId, string sceneAssetPath, string placementId, string currency, float netRevenue, string lineItemType) : base(eventName:"ads_gadsme_revenue")  
        {     
            SetAreaId(areaId);
            SetSceneAssetPath(sceneAssetPath);
            SetPlacementID(placementId);
            SetCurrency(currency);
            SetNetRevenue(netRevenue);
            SetLineItemType(lineItemType);
        }                               
    }
}
