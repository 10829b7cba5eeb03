/*
 * Metric event user_retail_shop_item_previewed. Its chainable setters write directly into the
 * inherited parameters and keep no private copies. It can be built from a ready-made dictionary or
 * from the five core values.
 */
using System.Collections.Generic;


namespace GARRAREX.Metrics
{
    public class UserRetailShopItemPreviewed : MetricEventContainer
    {
        public UserRetailShopItemPreviewed SetItemId(string value)
        {
            this.parameters["item_id"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetSource(string value)
        {
            this.parameters["source"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetCategory(string value)
        {
            this.parameters["category"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetItemIndex(long value)
        {
            this.parameters["item_index"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetItemCount(long value)
        {
            this.parameters["item_count"] = value;
            return this;
        }
        /// <summary>
        /// Neither constructor sets type, subtype, new_flag or action. Callers chain these setters
        /// after construction when they need those keys.
        /// </summary>
        public UserRetailShopItemPreviewed SetType(string value)
        {
            this.parameters["type"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetSubtype(string value)
        {
            this.parameters["subtype"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetNewFlag(bool value)
        {
            this.parameters["new_flag"] = value;
            return this;
        }
        public UserRetailShopItemPreviewed SetAction(string value)
        {
            this.parameters["action"] = value;
            return this;
        }

        /// <summary>
        /// Passes the prebuilt dictionary straight to the base, and no setter runs.
        /// </summary>
        public UserRetailShopItemPreviewed(Dictionary<string, object> parameters) : base("user_retail_shop_item_previewed", parameters)
        {
            
        }
        /// <summary>
        /// Writes item_id, source, category, item_index and item_count in that order, even for null
        /// arguments.
        /// </summary>
        public UserRetailShopItemPreviewed(string itemId, string source, string category, long itemIndex, long itemCount) : base("user_retail_shop_item_previewed")
        {
            this.SetItemId(itemId);
            this.SetSource(source);
            this.SetCategory(category);
            this.SetItemIndex(itemIndex);
            this.SetItemCount(itemCount);
        }
    }
}
