/*
 * Configuration passed to marketplace categories: the data holder and two callbacks.
 */
using System;

namespace States.Marketplace
{
    public class MarketplaceCategoriesConfig
    {
        public MarketplaceDataHolder     dataHolder;
        public Action<bool>              switchAvakinActive;
        public Action                    onViewItems;
    }
}
