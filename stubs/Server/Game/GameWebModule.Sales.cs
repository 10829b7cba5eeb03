// Stand-in for the game's web API (006_GARRAREX's WebServices): the shop's sales. The seed's "shop_sales" ({"user_ids",
// "item_id", "price"}) run for the players they name; the profile hands each player his as "sale_items", by server
// date as the game reads them ({"YYYY-MM-DD": {item id: sale price}}, today and tomorrow), and his purchase of such an
// item (shop/1/item/1/purchase) takes the sale price.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>The sale price of each item on sale for the player.</summary>
        private static JsonObject SalePrices(GameData data, long userId)
        {
            var prices = new JsonObject();
            foreach (JsonNode sale in data.ShopSales.Where(s => s["user_ids"] is JsonArray ids && ids.Any(id => (long)id == userId)))
            {
                prices[(string)sale["item_id"]] = (long)sale["price"];
            }
            return prices;
        }

        /// <summary>The player's sales by server date, today's and tomorrow's.</summary>
        private static JsonObject SaleItems(GameData data, long userId)
        {
            DateTime today = DateTime.UtcNow.Date;
            return new JsonObject
            {
                [today.ToString("yyyy-MM-dd")] = SalePrices(data, userId),
                [today.AddDays(1).ToString("yyyy-MM-dd")] = SalePrices(data, userId),
            };
        }

        /// <summary>The item at its sale price when it is on sale for the player, else the item.</summary>
        private static CatalogueItem OnSale(GameData data, long userId, CatalogueItem item)
        {
            return SalePrices(data, userId)[item.Id] is JsonNode price
                ? new CatalogueItem { Id = item.Id, Name = item.Name, Price = (long)price, Currency = item.Currency }
                : item;
        }
    }
}
