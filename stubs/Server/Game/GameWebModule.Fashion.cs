// Stand-in for the game's web API (006_GARRAREX's WebServices): fashion contest outfit checks (against the player's
// items and the contest's requirements, from the seed's fashion_contests) and signed fashion rewards sent by mail.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterFashionRoutes()
        {
            // {"contest_id", "items"} -> {"valid", "invalid_items", "failures": [{"item_id", "reason"}],
            // "requirements": [{"id", "satisfied"}]}. A requirement lists "items", one of which must be worn.
            WithSession("fashion/1/contest/1/validate", call =>
            {
                long contestId = call.Long("contest_id");
                JsonObject contest = call.Data.FashionContests
                    .SelectMany(group => group["contests"]?.AsArray() ?? new JsonArray())
                    .OfType<JsonObject>()
                    .FirstOrDefault(c => (long?)c["id"] == contestId);
                if (contest == null)
                {
                    return GameReply.Error(404, "contest not found");
                }

                List<string> items = (call.Body["items"]?.AsArray() ?? new JsonArray()).Select(i => (string)i).Where(i => i != null).ToList();
                var failures = new JsonArray(items.Where(i => !call.Account.Items.Contains(i))
                    .Select(i => (JsonNode)new JsonObject { ["item_id"] = i, ["reason"] = "not_owned" }).ToArray());
                var requirements = new JsonArray((contest["requirements"]?.AsArray() ?? new JsonArray()).OfType<JsonObject>()
                    .Select(r => (JsonNode)new JsonObject
                    {
                        ["id"] = (string)r["id"],
                        ["satisfied"] = (r["items"]?.AsArray() ?? new JsonArray()).Any(i => items.Contains((string)i)),
                    }).ToArray());
                bool valid = items.Count > 0 && failures.Count == 0 && requirements.All(r => (bool)r["satisfied"]);
                return GameReply.Ok(new JsonObject
                {
                    ["valid"] = valid,
                    ["invalid_items"] = new JsonArray(failures.Select(f => (JsonNode)(string)f["item_id"]).ToArray()),
                    ["failures"] = failures,
                    ["requirements"] = requirements,
                });
            });
            // {"contest_id", "items", "image" (base64 PNG)} -> {"entry": {"entry_id", "user_id", "image_uuid", "score"}}; the
            // entry is kept as the player's entry in that contest (one each: a second is refused, 409). The image is not kept.
            WithSession("fashion/1/contest/1/submit", call =>
            {
                long contestId = call.Long("contest_id");
                if (!call.Data.FashionContests.SelectMany(group => group["contests"]?.AsArray() ?? new JsonArray())
                        .OfType<JsonObject>().Any(c => (long?)c["id"] == contestId))
                {
                    return GameReply.Error(404, "contest not found");
                }
                if (string.IsNullOrEmpty(call.Text("image")))
                {
                    return GameReply.Error(400, "image missing");
                }
                string key = "fashion_entry_" + contestId;
                if (call.Account.Objects.ContainsKey(key))
                {
                    return GameReply.Error(409, "already entered");
                }
                var entry = new JsonObject
                {
                    ["entry_id"] = call.Data.NextId(),
                    ["user_id"] = call.Account.UserId,
                    ["image_uuid"] = System.Guid.NewGuid().ToString("N"),
                    ["score"] = 0,
                };
                call.Account.Objects[key] = entry;
                return GameReply.Ok(new JsonObject { ["entry"] = entry.DeepClone() });
            });
            // {"signature"} -> the new balances; a signature is claimed once (409 after). The stand-in sends no fashion
            // reward mail, so any signature it is given names no reward and gives nothing.
            WithSession("fashion/1/reward/1/redeem", call =>
            {
                string signature = call.Text("signature");
                if (string.IsNullOrEmpty(signature))
                {
                    return GameReply.Error(400, "signature missing");
                }
                if (!call.Account.AwardedRewards.Add("fashion_" + signature))
                {
                    return GameReply.Error(409, "already redeemed");
                }
                return GameReply.Ok(Balance(call.Account));
            });
        }
    }
}
