// Stand-in for the game's web API (006_GARRAREX's WebServices): the mail service's routes. Each account's mail is kept
// in the game's own Message form ({"message_id", "sender_id", "sender_nickname", "sender_flags", "mail_type", "mail_data",
// "params_data", "date_sent", "read", "deleted"}, an invite also its "signature"); the seed's "mail" lists mail already waiting ({"to", "from",
// "mail_type", "mail_data", "params_data"}). A reward attached to a mail (params_data.reward_list, ids of the seed's
// "rewards") is collected once by its receiver: 404 for a reward no mail of hers holds, 409 once collected.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterMailRoutes()
        {
            // MessageManager asks for the mail sent since it last looked (Unix milliseconds, as the game shows dates) and keeps it on the device.
            WithSession("msg/1/message/1/list", call => GameReply.Ok(new JsonObject
            {
                ["messages"] = new JsonArray(call.Account.Messages.Where(m => (long)m["date_sent"] >= call.Long("last_accessed")).Select(m => m.DeepClone()).ToArray()),
            }));
            WithSession("msg/1/message/1/send", SendMail);
            WithSession("reward/1/reward/1/receive", ReceiveMailReward);
        }

        /// <summary>One mail in the game's Message form, from that sender, sent now.</summary>
        internal static JsonObject Mail(GameData data, Account sender, string type, JsonNode mailData, JsonNode paramsData)
        {
            return new JsonObject
            {
                ["message_id"] = data.NextId(), ["sender_id"] = sender.UserId, ["sender_nickname"] = sender.Username,
                ["sender_flags"] = new JsonObject { ["admin"] = sender.Admin },
                ["mail_type"] = type, ["mail_data"] = mailData?.DeepClone(), ["params_data"] = paramsData?.DeepClone(),
                ["date_sent"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["read"] = false, ["deleted"] = false,
            };
        }

        private GameReply SendMail(GameCall call)
        {
            var sent = new JsonArray();
            JsonNode data = call.Body["data"];
            foreach (JsonNode node in call.Body["recipients"]?.AsArray() ?? new JsonArray())
            {
                if (long.TryParse((string)node, out long id) && call.Data.Accounts.TryGetValue(id, out Account recipient))
                {
                    // A normal mail's text is its data's "message"; the rest of the data rides along as its parameters.
                    JsonNode text = call.Text("type") == "normal" ? data?["message"] : data;
                    JsonObject mail = Mail(call.Data, call.Account, call.Text("type"), text, data);
                    // The game makes an invite's link only from a signed invite (Message: its "signature").
                    if (call.Text("type") == "invite")
                    {
                        mail["signature"] = Convert.ToHexString(HMACSHA256.HashData(m_BundleKey, Encoding.UTF8.GetBytes(data?.ToJsonString() ?? string.Empty)));
                    }
                    recipient.Messages.Add(mail);
                    Hint(id, "Mail");
                    sent.Add(id);
                }
            }
            return sent.Count == 0 ? GameReply.Error(412, "user not found") : GameReply.Ok(new JsonObject { ["sent"] = sent });
        }

        private GameReply ReceiveMailReward(GameCall call)
        {
            string reward = call.Text("reward_id");
            bool attached = reward != null && call.Account.Messages.Any(m => m["params_data"]?["reward_list"] is JsonArray list && list.Any(r => (string)r == reward));
            if (!attached || !call.Data.Rewards.TryGetValue(reward, out JsonObject definition))
            {
                return GameReply.Error(404, "reward not found");
            }
            if (!call.Account.AwardedRewards.Add(reward))
            {
                return GameReply.Error(409, "already collected");
            }
            long coins = (long?)definition["coins"] ?? 0;
            call.Account.Coins += coins;
            JsonObject reply = Balance(call.Account);
            // The prize box reads the coins paid as the reward's "monetary_value", and the game takes the reward's
            // entry as the balance after it (State_Mail.GetRewardAmounts), so the entry carries the balance too.
            JsonObject entry = Balance(call.Account);
            entry["monetary_value"] = coins;
            reply[reward] = entry;
            return GameReply.Ok(reply);
        }
    }
}
