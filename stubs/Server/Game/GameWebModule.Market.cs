// Stand-in for the game's web API (006_GARRAREX's WebServices): the player-made item marketplace's routes
// (UgcMarketplaceController, MarketplaceWallet, MarketplaceAccountLinking, Ownership). Its data is the seed's
// "ugc_market": "listings" ({"item_id", "creator_id", "name", "summary", "price", "date_added", "tags"}), craft-coin
// "wallets" by user id ({"balance", "pending"}), the items each user owns ("ownerships"), the users whose market
// account is "linked", and the market's "terms"; the "thumbnails" the builder (Avacraft) uploads, by item id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterMarketRoutes()
        {
            WithSession("ugc/marketplace/browse-marketplace", BrowseMarketplace);
            WithSession("ugc/marketplace/purchase-item", PurchaseMarketItem);
            // MarketplaceWallet reads an int "balance", "deficit" and "pending".
            WithSession("ugc/marketplace/wallet", call =>
            {
                JsonObject wallet = MarketWallet(call);
                return GameReply.Ok(new JsonObject { ["balance"] = (int)wallet["balance"], ["deficit"] = 0, ["pending"] = (int)wallet["pending"] });
            });
            // MarketplaceAccountLinking reads the terms' "html", "links.terms.text" and "buttons.agree/disagree.text".
            WithSession("ugc/marketplace/modio-terms", call => GameReply.Ok(call.Data.UgcMarket["terms"]?.DeepClone() ?? new JsonObject()));
            WithSession("ugc/marketplace/link-account-status", call => GameReply.Ok(new JsonObject { ["linked"] = IsMarketLinked(call) }));
            // Linking needs the terms agreed; a linked account answers 409, which the game takes as linked.
            WithSession("ugc/marketplace/link-account", call =>
            {
                if (!call.Bool("terms_agreed"))
                {
                    return GameReply.Error(400, "TERMS_NOT_AGREED");
                }
                if (IsMarketLinked(call))
                {
                    return GameReply.Error(409, "ALREADY_LINKED");
                }
                MarketLinked(call).Add(call.Account.UserId);
                return GameReply.Ok(new JsonObject { ["linked"] = true });
            });
            WithSession("ugc/marketplace/unlink-account", call =>
            {
                if (!IsMarketLinked(call))
                {
                    return GameReply.Error(400, "NOT_LINKED");
                }
                JsonArray linked = MarketLinked(call);
                linked.Remove(linked.First(node => (long)node == call.Account.UserId));
                return GameReply.Ok(new JsonObject { ["linked"] = false });
            });
            WithSession("ugc/ownership/api/get_ownerships/user", GetMarketOwnerships);
            // The upload address the builder's script hands UgcProxyComponent's ugc_generate_thumbnail: the rendered
            // picture of a listed item, kept as base64.
            m_App.MapPut("/ugc/thumbnail/{itemId}", (string itemId, HttpContext context) => PutUgcThumbnailAsync(itemId, context));
        }

        private async Task<IResult> PutUgcThumbnailAsync(string itemId, HttpContext context)
        {
            using var body = new MemoryStream();
            await context.Request.Body.CopyToAsync(body);
            lock (Data.Lock)
            {
                if (!(Data.UgcMarket["listings"]?.AsArray() ?? new JsonArray()).Any(node => (string)node["item_id"] == itemId))
                {
                    return Results.NotFound();
                }
                if (body.Length == 0)
                {
                    return Results.BadRequest();
                }
                if (Data.UgcMarket["thumbnails"] is not JsonObject thumbnails)
                {
                    Data.UgcMarket["thumbnails"] = thumbnails = new JsonObject();
                }
                thumbnails[itemId] = Convert.ToBase64String(body.ToArray());
            }
            return Results.Ok();
        }

        /// <summary>
        /// The listings that carry, of each kind of tag asked for (comma-separated "tags"; the kind is the part before the
        /// first "_", as the game groups them), one of its values, sorted by "sort_by" ("date_added" or
        /// "price", a leading minus for descending), one page of "limit" from "offset"; "result_total" counts them all.
        /// Each listing carries its item id and creator in "metadata_blob" (a JSON text) and its tags as [{"name"}].
        /// </summary>
        private GameReply BrowseMarketplace(GameCall call)
        {
            string[] tags = (call.Text("tags") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            IEnumerable<JsonObject> listings = MarketListings(call)
                .Where(listing => tags.GroupBy(tag => tag.Split('_')[0]).All(kind => kind.Any(tag => listing["tags"].AsArray().Any(node => (string)node == tag))));
            string sortBy = call.Text("sort_by") ?? "-date_added";
            string key = sortBy.TrimStart('-');
            listings = sortBy.StartsWith("-", StringComparison.Ordinal)
                ? listings.OrderByDescending(listing => (long)listing[key])
                : listings.OrderBy(listing => (long)listing[key]);
            List<JsonObject> found = listings.ToList();
            int offset = (int)Math.Max(0, call.Long("offset"));
            int limit = (int)call.Long("limit", 100);

            var data = new JsonArray();
            foreach (JsonObject listing in found.Skip(offset).Take(limit))
            {
                var listingTags = new JsonArray();
                foreach (JsonNode tag in listing["tags"].AsArray())
                {
                    listingTags.Add(new JsonObject { ["name"] = (string)tag });
                }
                data.Add(new JsonObject
                {
                    ["name"] = (string)listing["name"],
                    ["summary"] = (string)listing["summary"],
                    ["price"] = (int)listing["price"],
                    ["date_added"] = (long)listing["date_added"],
                    ["tags"] = listingTags,
                    ["metadata_blob"] = new JsonObject { ["item_id"] = (string)listing["item_id"], ["avakin_user_id"] = ((long)listing["creator_id"]).ToString() }.ToJsonString(),
                });
            }
            return GameReply.Ok(new JsonObject { ["data"] = data, ["result_count"] = data.Count, ["result_total"] = found.Count });
        }

        /// <summary>
        /// Buys a listing with craft coins: the account must be linked (403), the item listed (404) at the price the game
        /// shows (409), not yet owned (304) and within the wallet (402); the coins go from the buyer's balance to the
        /// creator's pending coins and the buyer owns the item.
        /// </summary>
        private GameReply PurchaseMarketItem(GameCall call)
        {
            if (!IsMarketLinked(call))
            {
                return GameReply.Error(403, "ACCOUNT_NOT_LINKED");
            }
            string itemId = call.Text("item_id") ?? string.Empty;
            JsonObject listing = MarketListings(call).FirstOrDefault(entry => (string)entry["item_id"] == itemId);
            if (listing == null)
            {
                return GameReply.Error(404, "ITEM_NOT_FOUND");
            }
            int price = (int)listing["price"];
            if (call.Long("price", -1) != price)
            {
                return GameReply.Error(409, "PRICE_CHANGED");
            }
            JsonArray owned = MarketOwned(call.Data, call.Account.UserId);
            if (owned.Any(node => (string)node == itemId))
            {
                return new GameReply { Status = 304 };
            }
            JsonObject wallet = MarketWallet(call);
            if ((int)wallet["balance"] < price)
            {
                return GameReply.Error(402, "INSUFFICIENT_FUNDS");
            }
            wallet["balance"] = (int)wallet["balance"] - price;
            JsonObject creatorWallet = MarketWallet(call.Data, (long)listing["creator_id"]);
            creatorWallet["pending"] = (int)creatorWallet["pending"] + price;
            owned.Add(itemId);
            return GameReply.Ok(new JsonObject { ["item_id"] = itemId, ["balance"] = (int)wallet["balance"] });
        }

        /// <summary>
        /// The items each of "owner_ids" owns ({"payload": {owner: [{"id", "item": {"moderation_etag"}, "for_sale"}]}}):
        /// those bought, and those the owner made and has listed (for sale).
        /// </summary>
        private GameReply GetMarketOwnerships(GameCall call)
        {
            var payload = new JsonObject();
            foreach (JsonNode node in call.Body["owner_ids"]?.AsArray() ?? new JsonArray())
            {
                string ownerText = node is JsonValue value && value.TryGetValue(out string text) ? text : node?.ToJsonString();
                if (!long.TryParse(ownerText, out long ownerId))
                {
                    continue;
                }
                var items = new JsonArray();
                foreach (JsonNode item in MarketOwned(call.Data, ownerId))
                {
                    items.Add(new JsonObject { ["id"] = (string)item, ["item"] = new JsonObject { ["moderation_etag"] = "approved" }, ["for_sale"] = false });
                }
                foreach (JsonObject listing in MarketListings(call).Where(entry => (long)entry["creator_id"] == ownerId))
                {
                    items.Add(new JsonObject { ["id"] = (string)listing["item_id"], ["item"] = new JsonObject { ["moderation_etag"] = "approved" }, ["for_sale"] = true });
                }
                payload[ownerText] = items;
            }
            return GameReply.Ok(new JsonObject { ["payload"] = payload });
        }

        private static IEnumerable<JsonObject> MarketListings(GameCall call)
        {
            return (call.Data.UgcMarket["listings"]?.AsArray() ?? new JsonArray()).Select(node => node.AsObject());
        }

        private static JsonArray MarketLinked(GameCall call)
        {
            if (call.Data.UgcMarket["linked"] is not JsonArray linked)
            {
                call.Data.UgcMarket["linked"] = linked = new JsonArray();
            }
            return linked;
        }

        private static bool IsMarketLinked(GameCall call) => MarketLinked(call).Any(node => (long)node == call.Account.UserId);

        private static JsonArray MarketOwned(GameData data, long userId)
        {
            if (data.UgcMarket["ownerships"] is not JsonObject ownerships)
            {
                data.UgcMarket["ownerships"] = ownerships = new JsonObject();
            }
            string key = userId.ToString();
            if (ownerships[key] is not JsonArray owned)
            {
                ownerships[key] = owned = new JsonArray();
            }
            return owned;
        }

        private static JsonObject MarketWallet(GameCall call) => MarketWallet(call.Data, call.Account.UserId);

        /// <summary>A user's craft-coin wallet; a user without one starts at nothing.</summary>
        private static JsonObject MarketWallet(GameData data, long userId)
        {
            if (data.UgcMarket["wallets"] is not JsonObject wallets)
            {
                data.UgcMarket["wallets"] = wallets = new JsonObject();
            }
            string key = userId.ToString();
            if (wallets[key] is not JsonObject wallet)
            {
                wallets[key] = wallet = new JsonObject { ["balance"] = 0, ["pending"] = 0 };
            }
            return wallet;
        }
    }
}
