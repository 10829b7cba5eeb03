/*
 * Wishlist item metric named wishlist_item_status, built on CoreClient. Its wishlist id is fixed
 * to "default", and sources are lowercased before being stored. Item id and action, one of the add
 * and remove constants, are chained on after construction.
 */
using System;


namespace GARRAREX.Metrics
{
    public class WishlistItems : CoreClient
    {
        public const string ActionAdd = "add";
        public const string ActionRemove = "remove";

        private void SetWishlistId(string value)
        {
            this.parameters["wishlist_id"] = value;
        }
        public WishlistItems SetItemId(string value)
        {
            this.parameters["item_id"] = value;
            return this;
        }
        public WishlistItems SetAction(string value)
        {
            this.parameters["action"] = value;
            return this;
        }
        /// <summary>
        /// The value is lowercased, so it must not be null; for example, "Shop" is stored as
        /// "shop".
        /// </summary>
        public WishlistItems SetSource(string value)
        {
            this.parameters["source"] = value.ToLower();
            return this;
        }
        /// <summary>
        /// Unlike the other public setters this returns void, so it cannot be chained. It also
        /// lowercases, so null must not be passed.
        /// </summary>
        public void SetSecondarySource(string value)
        {
            this.parameters["secondary_source"] = value.ToLower();
        }

        public WishlistItems(string Source, string SecondarySource) : base("wishlist_item_status")
        {
            this.SetWishlistId("default");
            this.SetSource(Source);
            this.SetSecondarySource(SecondarySource);
        }
    }
}
