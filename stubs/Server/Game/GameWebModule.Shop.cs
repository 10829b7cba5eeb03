// Stand-in for the game's web API (006_GARRAREX's WebServices): the bundle shop. The list hands out the seed's
// "bundles" as the BundlesService reads them ({"itemID", "signature", "order", "bundleType"}), each signed for the
// player who asked (a key of this server's run over bundle, player and price); a bundle's purchase
// (shop/1/item/1/purchase with that "signature") is refused without it (403), once owned (409) or when the balance
// is short (402), else it takes the price and gives the bundle and each of its items not yet owned. The mystery box
// (seed "mystery_box"): its odds (shop/1/mysterybox/1/odds) and its opening (shop/1/mysterybox/1/open, "currency"
// coins or gems), which takes the box's price (402 when short) and draws a prize by the odds. The store's coin packs
// (iap/1/store/1/products: the seed's "coin_packs" as the storefront's "coinpacks"). Flash (lightning) sales: a
// player's own purchase of an item that a seed "flash_sales" entry follows ("after") answers "recommendations", each
// sale item he does not own at its sale price, signed for him, with its end ("exp", Unix seconds); the purchase of such
// an item with that signature takes the sale price (403 another signature, 410 ended, 409 owned, 402 short). The
// special offers (shop/1/offer/1/special) hand the sales of the scope asked ("scope", such as ShopOpen) that are for the
// player ("user_ids") and not ended ("end_date") in the same form under {"data": {"sales"}}, each once a run. The
// popup service (ws/1/popup/1/list) hands the seed's "popups" as OnDemandManager reads them, signed for the player
// (one with "user_ids" only to those players).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private readonly byte[] m_BundleKey = RandomNumberGenerator.GetBytes(32);

        /// <summary>The bundles on offer, in the seed's order, each signed for the player.</summary>
        private GameReply BundleList(GameCall call)
        {
            var bundles = new JsonArray();
            for (int i = 0; i < call.Data.Bundles.Count; i++)
            {
                JsonObject bundle = call.Data.Bundles[i];
                bundles.Add(new JsonObject
                {
                    ["itemID"] = (string)bundle["id"],
                    ["signature"] = BundleSignature(bundle, call.Account),
                    ["order"] = call.Data.Bundles.Count - i,
                    ["bundleType"] = "single",
                });
            }
            return GameReply.Ok(new JsonObject { ["client_bundle"] = new JsonObject { ["bundles"] = bundles } });
        }

        /// <summary>The seed's bundle of that id, or null.</summary>
        private static JsonObject FindBundle(GameData data, string id) => data.Bundles.FirstOrDefault(b => (string)b["id"] == id);

        private string BundleSignature(JsonObject bundle, Account account)
        {
            string text = (string)bundle["id"] + ":" + account.UserId + ":" + (long)bundle["price"] + ":" + (string)bundle["currency"];
            return Convert.ToBase64String(HMACSHA256.HashData(m_BundleKey, Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>Buys a bundle with the signature its list gave the player.</summary>
        private GameReply PurchaseBundle(GameCall call, JsonObject bundle)
        {
            string id = (string)bundle["id"];
            if (call.Text("signature") != BundleSignature(bundle, call.Account))
            {
                return GameReply.Error(403, "signature invalid");
            }
            if (call.Account.Items.Contains(id))
            {
                return GameReply.Error(409, "owned");
            }
            long price = (long)bundle["price"];
            bool gems = (string)bundle["currency"] == "gems";
            if ((gems ? call.Account.Gems : call.Account.Coins) < price)
            {
                return GameReply.Error(402, "insufficient funds", Balance(call.Account));
            }
            if (gems)
            {
                call.Account.Gems -= price;
            }
            else
            {
                call.Account.Coins -= price;
            }
            var items = new JsonArray(id);
            call.Account.Items.Add(id);
            foreach (string item in bundle["items"]?.AsArray().Select(n => (string)n) ?? Enumerable.Empty<string>())
            {
                if (call.Account.Items.Add(item))
                {
                    items.Add(item);
                }
            }
            call.Account.Xp += 10;
            JsonObject reply = Balance(call.Account);
            reply["item_id"] = id;
            reply["items"] = items;
            reply["xp"] = call.Account.Xp;
            return GameReply.Ok(reply);
        }

        /// <summary>The flash-sale offers handed out, by signature: the item, the player, the sale price and its end.</summary>
        private readonly Dictionary<string, (string Item, long UserId, long Price, long Expires)> m_FlashSaleOffers = new Dictionary<string, (string, long, long, long)>();

        /// <summary>The sales for a scope already offered to each player: each is offered once a run.</summary>
        private readonly HashSet<(long UserId, JsonNode Sale)> m_FlashSalesOffered = new HashSet<(long, JsonNode)>();

        /// <summary>After a player's own purchase, offers the flash sales that follow the item bought ("recommendations").</summary>
        private void AddFlashSales(GameCall call, CatalogueItem bought, JsonObject reply)
        {
            var offers = new JsonArray();
            foreach (JsonNode sale in call.Data.FlashSales)
            {
                if ((string)sale["after"] == bought.Id && FlashSaleOffer(call, sale) is JsonObject offer)
                {
                    offers.Add(offer);
                }
            }
            if (offers.Count > 0)
            {
                reply["recommendations"] = offers;
            }
        }

        /// <summary>
        /// The special offers for the scope asked (shop/1/offer/1/special): {"data": {"sales": [...]}}, the seed's sales of
        /// that "scope" for the player ("user_ids") not yet ended ("end_date"), each offered to him once a run.
        /// </summary>
        private GameReply SpecialOffers(GameCall call)
        {
            var offers = new JsonArray();
            foreach (JsonNode sale in call.Data.FlashSales)
            {
                if ((string)sale["scope"] == call.Text("scope") && sale["user_ids"] is JsonArray users && users.Any(u => (long)u == call.Account.UserId)
                    && !(sale["end_date"] is JsonNode end && DateTimeOffset.Parse((string)end, CultureInfo.InvariantCulture) <= DateTimeOffset.UtcNow)
                    && !m_FlashSalesOffered.Contains((call.Account.UserId, sale)) && FlashSaleOffer(call, sale) is JsonObject offer)
                {
                    m_FlashSalesOffered.Add((call.Account.UserId, sale));
                    offers.Add(offer);
                }
            }
            return GameReply.Ok(new JsonObject { ["data"] = new JsonObject { ["sales"] = offers } });
        }

        /// <summary>A sale's offer to the player, its item at the sale price, signed for him; null when he owns the item.</summary>
        private JsonObject FlashSaleOffer(GameCall call, JsonNode sale)
        {
            string id = (string)sale["item_id"];
            if (call.Account.Items.Contains(id) || !call.Data.Catalogue.TryGetValue(id, out CatalogueItem item))
            {
                return null;
            }
            long price = (long)sale["price"];
            long expires = DateTimeOffset.UtcNow.AddMinutes((long)sale["minutes"]).ToUnixTimeSeconds();
            string signature = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            m_FlashSaleOffers[signature] = (id, call.Account.UserId, price, expires);
            return new JsonObject
            {
                ["itemID"] = id,
                ["signature"] = signature,
                ["price"] = new JsonObject { [item.Currency] = price },
                ["exp"] = expires,
            };
        }

        /// <summary>Buys an item at the flash-sale price of the offer that the signature names.</summary>
        private GameReply PurchaseOnSale(GameCall call, CatalogueItem item, string signature)
        {
            if (!m_FlashSaleOffers.TryGetValue(signature, out var offer) || offer.Item != item.Id || offer.UserId != call.Account.UserId)
            {
                return GameReply.Error(403, "signature invalid");
            }
            if (DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= offer.Expires)
            {
                return GameReply.Error(410, "sale ended");
            }
            if (call.Account.Items.Contains(item.Id))
            {
                return GameReply.Error(409, "owned");
            }
            bool gems = item.Currency == "gems";
            if ((gems ? call.Account.Gems : call.Account.Coins) < offer.Price)
            {
                return GameReply.Error(402, "insufficient funds", Balance(call.Account));
            }
            if (gems)
            {
                call.Account.Gems -= offer.Price;
            }
            else
            {
                call.Account.Coins -= offer.Price;
            }
            m_FlashSaleOffers.Remove(signature);
            call.Account.Items.Add(item.Id);
            call.Account.Xp += 10;
            JsonObject reply = Balance(call.Account);
            reply["item_id"] = item.Id;
            reply["items"] = new JsonArray(item.Id);
            reply["xp"] = call.Account.Xp;
            return GameReply.Ok(reply);
        }

        /// <summary>
        /// The on-demand pop-ups for the player: {"signature", "popups": {"popups": [...]}}, as OnDemandManager reads them;
        /// a pop-up with "user_ids" is for those players only.
        /// </summary>
        private GameReply PopupList(GameCall call)
        {
            var popups = new JsonArray();
            foreach (JsonNode popup in call.Data.Popups)
            {
                if (popup["user_ids"] is JsonArray users && !users.Any(u => (long)u == call.Account.UserId))
                {
                    continue;
                }
                JsonObject copy = popup.DeepClone().AsObject();
                copy.Remove("user_ids");
                popups.Add(copy);
            }
            return GameReply.Ok(new JsonObject
            {
                ["signature"] = Convert.ToBase64String(HMACSHA256.HashData(m_BundleKey, Encoding.UTF8.GetBytes("popups:" + call.Account.UserId))),
                ["popups"] = new JsonObject { ["popups"] = popups },
            });
        }

        private void RegisterShopRoutes()
        {
            WithSession("shop/1/mysterybox/1/odds", call => call.Data.MysteryBox == null
                ? GameReply.Error(404, "no mystery box")
                : GameReply.Ok(new JsonObject { ["odds"] = call.Data.MysteryBox["prizes"].DeepClone() }));
            WithSession("shop/1/mysterybox/1/open", OpenMysteryBox);
            // The store's coin packs (billing stays unpaid: buying one is refused by the receipt routes).
            WithSession("iap/1/store/1/products", call => GameReply.Ok(new JsonObject
            {
                ["storefront"] = new JsonObject { ["coinpacks"] = call.Data.CoinPacks.DeepClone() },
            }));
        }

        /// <summary>Takes the box's price in the currency asked and gives a prize drawn by the odds.</summary>
        private static GameReply OpenMysteryBox(GameCall call)
        {
            JsonObject box = call.Data.MysteryBox;
            if (box == null)
            {
                return GameReply.Error(404, "no mystery box");
            }
            bool gems = call.Text("currency") == "gems";
            long price = gems ? (long)box["gem_cost"] : (long)box["cost"];
            if ((gems ? call.Account.Gems : call.Account.Coins) < price)
            {
                return GameReply.Error(402, "insufficient funds", Balance(call.Account));
            }
            if (gems)
            {
                call.Account.Gems -= price;
            }
            else
            {
                call.Account.Coins -= price;
            }
            JsonArray prizes = box["prizes"].AsArray();
            decimal draw = (decimal)Random.Shared.NextDouble() * prizes.Sum(p => decimal.Parse((string)p["odds"], CultureInfo.InvariantCulture));
            JsonNode prize = prizes[prizes.Count - 1];
            foreach (JsonNode p in prizes)
            {
                draw -= decimal.Parse((string)p["odds"], CultureInfo.InvariantCulture);
                if (draw < 0)
                {
                    prize = p;
                    break;
                }
            }
            string value = (string)prize["value"];
            switch ((string)prize["type"])
            {
                case "coins":
                    call.Account.Coins += long.Parse(value, CultureInfo.InvariantCulture);
                    break;
                case "gems":
                    call.Account.Gems += long.Parse(value, CultureInfo.InvariantCulture);
                    break;
                default:
                    call.Account.Items.Add(value);
                    break;
            }
            JsonObject reply = Balance(call.Account);
            reply["prize"] = prize.DeepClone();
            return GameReply.Ok(reply);
        }
    }
}
