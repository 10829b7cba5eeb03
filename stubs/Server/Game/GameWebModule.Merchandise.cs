// Stand-in for the game's external shop service (006_GARRAREX's NativeECom through WebServices, ecom/1/shop/1/*): real
// merchandise from the seed's "merchandise": its products (each with its offer, price, variants, colour, size and
// stock) and each player's shop account (linked or not, its code, addresses and cards). An order is prepared for a
// linked account (its default address, the price and the seed's shipping), its address may be changed, and placing it
// is billing: answered unpaid (402), as nothing here takes a payment.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public partial class GameWebModule
    {
        private const string MerchandiseRoute = "ecom/1/shop/1/";

        /// <summary>The player's shop account, or null.</summary>
        private static JsonObject MerchandiseAccount(GameData data, long userId) => data.Merchandise["accounts"]?[userId.ToString(CultureInfo.InvariantCulture)] as JsonObject;

        private static JsonObject MerchandiseProduct(GameData data, ulong itemId) => data.Merchandise["products"]?.AsArray()
            .FirstOrDefault(p => (ulong)p["itemId"] == itemId) as JsonObject;

        /// <summary>The prepared orders by contract id: the player, the item and the order as it travels.</summary>
        private readonly System.Collections.Generic.Dictionary<string, (long UserId, JsonObject Order)> m_MerchandiseOrders = new System.Collections.Generic.Dictionary<string, (long, JsonObject)>();

        private void RegisterMerchandiseRoutes()
        {
            WithSession(MerchandiseRoute + "products", call =>
            {
                var items = new JsonArray();
                foreach (JsonNode id in call.Body["item_ids"]?.AsArray() ?? new JsonArray())
                {
                    if (MerchandiseProduct(call.Data, (ulong)id) is JsonObject product)
                    {
                        items.Add(product.DeepClone());
                    }
                }
                return items.Count == 0 ? GameReply.Error(404, "product not found") : GameReply.Ok(new JsonObject { ["items"] = items });
            });
            WithSession(MerchandiseRoute + "account_status", call => GameReply.Ok(new JsonObject
            {
                ["linked"] = (bool?)MerchandiseAccount(call.Data, call.Account.UserId)?["linked"] == true,
            }));
            WithSession(MerchandiseRoute + "account", call => MerchandiseAccount(call.Data, call.Account.UserId) is JsonObject account && (bool?)account["linked"] == true
                ? GameReply.Ok(new JsonObject
                {
                    ["payload"] = new JsonObject
                    {
                        ["accountId"] = account["accountId"]?.DeepClone(),
                        ["addresses"] = account["addresses"]?.DeepClone(),
                        ["payments"] = account["payments"]?.DeepClone(),
                    },
                })
                : GameReply.Error(404, "account not linked"));
            WithSession(MerchandiseRoute + "account_link", call =>
            {
                if (!(MerchandiseAccount(call.Data, call.Account.UserId) is JsonObject account) || call.Text("auth_code") != (string)account["auth_code"])
                {
                    return GameReply.Error(403, "code invalid");
                }
                if ((bool?)account["linked"] == true)
                {
                    return GameReply.Error(409, "already linked");
                }
                account["linked"] = true;
                return GameReply.Ok(new JsonObject { ["linked"] = true });
            });
            WithSession(MerchandiseRoute + "account_unlink", call =>
            {
                if (!(MerchandiseAccount(call.Data, call.Account.UserId) is JsonObject account) || (bool?)account["linked"] != true)
                {
                    return GameReply.Error(404, "account not linked");
                }
                account["linked"] = false;
                return GameReply.Ok(new JsonObject { ["linked"] = false });
            });
            WithSession(MerchandiseRoute + "prepare_order", PrepareMerchandiseOrder);
            WithSession(MerchandiseRoute + "shipping_address", call =>
            {
                if (!m_MerchandiseOrders.TryGetValue(call.Text("contract_id") ?? string.Empty, out var prepared) || prepared.UserId != call.Account.UserId)
                {
                    return GameReply.Error(404, "order not found");
                }
                JsonNode address = MerchandiseAccount(call.Data, call.Account.UserId)?["addresses"]?.AsArray().FirstOrDefault(a => (string)a["id"] == call.Text("address_id"));
                if (address == null)
                {
                    return GameReply.Error(404, "address not found");
                }
                prepared.Order["deliveryAddress"] = address.DeepClone();
                return GameReply.Ok(new JsonObject { ["payload"] = prepared.Order.DeepClone() });
            });
            // Billing: the order's payment cannot be taken here.
            WithSession(MerchandiseRoute + "place_order", call => m_MerchandiseOrders.TryGetValue(call.Text("contract_id") ?? string.Empty, out var prepared) && prepared.UserId == call.Account.UserId
                ? new GameReply { Status = 402, Body = new JsonObject { ["errors"] = new JsonArray(new JsonObject { ["code"] = "PAYMENT_NOT_VERIFIED", ["message"] = "payment not verified" }) } }
                : GameReply.Error(404, "order not found"));
        }

        /// <summary>An order of the product for the player's linked account, to his default address, with its transaction id in the header.</summary>
        private GameReply PrepareMerchandiseOrder(GameCall call)
        {
            if (!(MerchandiseAccount(call.Data, call.Account.UserId) is JsonObject account) || (bool?)account["linked"] != true)
            {
                return GameReply.Error(403, "account not linked");
            }
            ulong itemId = (ulong)call.Long("item_id");
            if (!(MerchandiseProduct(call.Data, itemId) is JsonObject product) || (string)product["offerId"] != call.Text("offer_id"))
            {
                return GameReply.Error(404, "product not found");
            }
            if ((string)product["stock"] != "Available")
            {
                return GameReply.Error(409, "out of stock");
            }
            long quantity = Math.Max(1, call.Long("quantity", 1));
            decimal subTotal = (decimal)product["salePrice"] * quantity;
            decimal shipping = (decimal?)call.Data.Merchandise["shipping"] ?? 0m;
            string contract = Guid.NewGuid().ToString("N");
            var order = new JsonObject
            {
                ["purchaseContractId"] = contract,
                ["tenderPlanId"] = "plan_" + contract,
                ["deliveryAddress"] = account["addresses"]?.AsArray().FirstOrDefault(a => (bool?)a["isDefault"] == true)?.DeepClone(),
                ["totals"] = new JsonObject
                {
                    ["subTotal"] = subTotal,
                    ["shippingTotal"] = shipping,
                    ["taxTotal"] = 0m,
                    ["feesTotal"] = 0m,
                    ["grandTotal"] = subTotal + shipping,
                },
                ["taxes"] = new JsonArray(),
                ["fees"] = new JsonArray(),
            };
            m_MerchandiseOrders[contract] = (call.Account.UserId, order);
            GameReply reply = GameReply.Ok(new JsonObject { ["payload"] = order.DeepClone() });
            reply.Headers["X-Norravik-Transaction-Id"] = Guid.NewGuid().ToString("N");
            return reply;
        }
    }
}
