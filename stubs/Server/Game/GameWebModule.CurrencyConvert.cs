// Stand-in for the game's web API (006_GARRAREX's WebServices): the shop's currency conversion. The players' crowns
// and the rate are the seed's "currency_convert" ({"coins_per_crown", "crowns": {user id: crowns}}). A quote
// (shop/1/currency/1/convert_quote {"item_id", "coins", "recipient"}) makes up the coins a coin-priced item lacks with
// crowns: {"crowns", "coins": the coins they make, "signature"} (404 unknown item, 409 not coins or no coins lacking),
// signed for the player, the item, the recipient and both amounts (a key of this server's run). The purchase with that
// "convert_signature" (shop/1/item/1/purchase) takes the crowns (403 another signature, 402 with the balances when
// short), adds the coins and then buys as usual; the profile and the purchase's answer carry the player's "crowns".
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterCurrencyConvertRoutes()
        {
            WithSession("shop/1/currency/1/convert_quote", ConvertQuote);
        }

        /// <summary>A player's crowns (none when the seed gives him none).</summary>
        private static long Crowns(GameData data, long userId) => (long?)data.CurrencyConvert["crowns"]?[userId.ToString()] ?? 0;

        private static void SetCrowns(GameData data, long userId, long crowns)
        {
            if (data.CurrencyConvert["crowns"] is not JsonObject all)
            {
                data.CurrencyConvert["crowns"] = all = new JsonObject();
            }
            all[userId.ToString()] = crowns;
        }

        private string ConvertSignature(GameCall call, string itemId, long crowns, long coins)
        {
            string text = call.Account.UserId + ":" + itemId + ":" + (call.Text("recipient") ?? string.Empty) + ":" + crowns + ":" + coins;
            return crowns + ":" + coins + ":" + Convert.ToHexString(HMACSHA256.HashData(m_BundleKey, Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>The crowns that make up the coins the item lacks, at the seed's rate, and their signature.</summary>
        private GameReply ConvertQuote(GameCall call)
        {
            if (!call.Data.Catalogue.TryGetValue(call.Text("item_id") ?? string.Empty, out CatalogueItem item))
            {
                return GameReply.Error(404, "item not found");
            }
            long lacking = item.Price - call.Account.Coins;
            if (item.Currency == "gems" || lacking <= 0)
            {
                return GameReply.Error(409, "no conversion needed");
            }
            long rate = Math.Max(1, (long?)call.Data.CurrencyConvert["coins_per_crown"] ?? 1);
            long crowns = (lacking + rate - 1) / rate;
            long coins = crowns * rate;
            return GameReply.Ok(new JsonObject { ["crowns"] = crowns, ["coins"] = coins, ["signature"] = ConvertSignature(call, item.Id, crowns, coins) });
        }

        /// <summary>
        /// Turns the quoted crowns into coins before a purchase with a convert signature: null when done (the purchase
        /// goes on), else the refusal.
        /// </summary>
        private GameReply ConvertForPurchase(GameCall call, CatalogueItem item, string signature)
        {
            string[] parts = signature.Split(':');
            if (parts.Length != 3 || !long.TryParse(parts[0], out long crowns) || !long.TryParse(parts[1], out long coins)
                || signature != ConvertSignature(call, item.Id, crowns, coins))
            {
                return GameReply.Error(403, "signature invalid");
            }
            long held = Crowns(call.Data, call.Account.UserId);
            if (held < crowns)
            {
                return GameReply.Error(402, "insufficient funds", Balance(call.Account));
            }
            SetCrowns(call.Data, call.Account.UserId, held - crowns);
            call.Account.Coins += coins;
            return null;
        }
    }
}
