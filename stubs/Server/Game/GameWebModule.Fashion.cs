// Stand-in for the game's web API (006_GARRAREX's WebServices): fashion contests from the seed's fashion_contests (groups
// whose periods are given in hours from the server's start, their contests and the entries made in them), outfit checks
// against the player's items and the contest's requirements, entries (fee paid), head-to-head votes and the vote bonus
// (the seed's fashion_voting), leaderboards counted from the votes, and the contest rewards they sign.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private static readonly string[] s_FashionPeriods = { "submit_start", "voting_start", "results_start", "results_end" };
        private readonly long m_FashionStart = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        private JsonObject m_FashionVoting;
        /// <summary>Per voter: votes cast since the last bonus, and the pairs voted on ("contest/low/high").</summary>
        private readonly Dictionary<long, int> m_FashionVotes = new Dictionary<long, int>();
        private readonly Dictionary<long, HashSet<string>> m_FashionVotedPairs = new Dictionary<long, HashSet<string>>();
        /// <summary>Per player: the fashion XP their contest rewards gave.</summary>
        private readonly Dictionary<long, long> m_FashionXp = new Dictionary<long, long>();
        private const long k_FashionXpPerLevel = 100;

        /// <summary>The seed's fashion_voting: {"votes_for_bonus", "bonus": {"type", "value"}}.</summary>
        private JsonObject FashionVoting => m_FashionVoting ??= JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "Data", "seed.json")))["fashion_voting"]?.AsObject()
            ?? new JsonObject { ["votes_for_bonus"] = 5, ["bonus"] = new JsonObject { ["type"] = "Coins", ["value"] = 0 } };

        private void RegisterFashionRoutes()
        {
            // -> {"groups": [... with unix times and each contest's "entry" (the player's) and "reward_waiting"], "voting",
            // "vote_bonus" (always on offer here), "featured" (the best entry of a contest whose results are out)}.
            WithSession("fashion/1/contest/1/list", call =>
            {
                var groups = new JsonArray();
                JsonObject featured = null;
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                foreach (JsonObject group in call.Data.FashionContests)
                {
                    JsonObject sent = FashionGroupTimes(group);
                    var contests = new JsonArray();
                    foreach (JsonObject contest in group["contests"]?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                    {
                        JsonObject c = contest.DeepClone().AsObject();
                        c.Remove("entries");
                        c["group_id"] = sent["id"]?.DeepClone();
                        foreach (string period in s_FashionPeriods.Skip(1))
                        {
                            c[period] = sent[period]?.DeepClone();
                        }
                        JsonObject entry = FashionEntryOf(contest, call.Account.UserId);
                        if (entry != null)
                        {
                            c["entry"] = entry.DeepClone();
                            c["reward_waiting"] = (long)sent["results_start"] <= now && !call.Account.AwardedRewards.Contains("fashion_" + FashionSignature(contest, entry));
                        }
                        if ((long)sent["results_start"] <= now && featured == null && FashionRanked(contest).FirstOrDefault() is JsonObject best)
                        {
                            call.Data.Accounts.TryGetValue((long)best["user_id"], out Account winner);
                            featured = new JsonObject { ["username"] = winner?.Username ?? string.Empty, ["image_url"] = string.Empty, ["profile_image_url"] = string.Empty };
                        }
                        contests.Add(c);
                    }
                    sent["contests"] = contests;
                    groups.Add(sent);
                }
                var reply = new JsonObject { ["groups"] = groups, ["voting"] = FashionVotingProgress(call.Account.UserId) };
                reply["vote_bonus"] = new JsonObject { ["available"] = true, ["end"] = 0 };
                if (featured != null)
                {
                    reply["featured"] = featured;
                }
                return GameReply.Ok(reply);
            });
            // {"contest_id"} -> {"entry"} (the player's, with the score its votes gave it); none when absent.
            WithSession("fashion/1/contest/1/entry", call =>
            {
                JsonObject contest = FashionContest(call.Data, call.Long("contest_id"));
                JsonObject entry = contest == null ? null : FashionEntryOf(contest, call.Account.UserId);
                return entry != null ? GameReply.Ok(new JsonObject { ["entry"] = entry.DeepClone() }) : GameReply.Ok();
            });
            // {"contest_id", "items"} -> {"valid", "invalid_items", "failures": [{"item_id", "reason"}],
            // "requirements": [{"id", "satisfied"}]}. A requirement lists "items", one of which must be worn; a shop item
            // the player does not own fails as "not_owned".
            WithSession("fashion/1/contest/1/validate", call =>
            {
                JsonObject contest = FashionContest(call.Data, call.Long("contest_id"));
                if (contest == null)
                {
                    return GameReply.Error(404, "contest not found");
                }
                return GameReply.Ok(FashionValidate(call.Data, contest, call.Account, FashionItems(call)));
            });
            // {"contest_id", "items", "image" (base64 PNG)} -> {"entry": {"entry_id", "user_id", "image_uuid", "score"}, "balance"}:
            // an outfit that fails the contest's rules is refused (400), a fee above the coins (402), a contest whose
            // submissions are closed (410), a second entry (409). The fee is taken; the image is not kept.
            WithSession("fashion/1/contest/1/submit", call =>
            {
                JsonObject contest = FashionContest(call.Data, call.Long("contest_id"), out JsonObject group);
                if (contest == null)
                {
                    return GameReply.Error(404, "contest not found");
                }
                JsonObject times = FashionGroupTimes(group);
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                if (now < (long)times["submit_start"] || now >= (long)times["voting_start"])
                {
                    return GameReply.Error(410, "submissions closed");
                }
                if (string.IsNullOrEmpty(call.Text("image")))
                {
                    return GameReply.Error(400, "image missing");
                }
                if (FashionEntryOf(contest, call.Account.UserId) != null)
                {
                    return GameReply.Error(409, "already entered");
                }
                if (!(bool)FashionValidate(call.Data, contest, call.Account, FashionItems(call))["valid"])
                {
                    return GameReply.Error(400, "outfit breaks the contest's rules");
                }
                long fee = (long?)contest["entry_fee"] ?? 0;
                if (fee > call.Account.Coins)
                {
                    return GameReply.Error(402, "not enough coins");
                }
                call.Account.Coins -= fee;
                var entry = new JsonObject
                {
                    ["entry_id"] = call.Data.NextId(),
                    ["user_id"] = call.Account.UserId,
                    ["image_uuid"] = Guid.NewGuid().ToString("N"),
                    ["score"] = 0,
                    ["items"] = new JsonArray(FashionItems(call).Select(i => (JsonNode)i).ToArray()),
                };
                if (!(contest["entries"] is JsonArray entries))
                {
                    contest["entries"] = entries = new JsonArray();
                }
                entries.Add(entry);
                return GameReply.Ok(new JsonObject { ["entry"] = entry.DeepClone(), ["balance"] = Balance(call.Account) });
            });
            // {"contest_id", "skip_id", "skip_other_id" (the pair skipped)} -> {"entries": [two entries of others, a pair the player has not judged,
            // another than the one skipped where there is one]}; none left: an empty list.
            WithSession("fashion/1/vote/1/pair", call =>
            {
                JsonObject contest = FashionContest(call.Data, call.Long("contest_id"), out JsonObject group);
                if (contest == null)
                {
                    return GameReply.Error(404, "contest not found");
                }
                if (!FashionInPeriod(group, "voting_start", "results_start"))
                {
                    return GameReply.Error(410, "voting closed");
                }
                List<JsonObject> others = (contest["entries"]?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                    .Where(e => (long)e["user_id"] != call.Account.UserId).ToList();
                HashSet<string> voted = m_FashionVotedPairs.TryGetValue(call.Account.UserId, out HashSet<string> v) ? v : new HashSet<string>();
                long skipA = call.Long("skip_id"), skipB = call.Long("skip_other_id");
                string skipped = (long)contest["id"] + "/" + Math.Min(skipA, skipB) + "/" + Math.Max(skipA, skipB);
                JsonArray again = new JsonArray(); // the pair skipped, given again when no other is left
                for (int a = 0; a < others.Count; a++)
                {
                    for (int b = a + 1; b < others.Count; b++)
                    {
                        string pair = FashionPair(contest, others[a], others[b]);
                        if (!voted.Contains(pair))
                        {
                            again = new JsonArray(FashionPublic(others[a]), FashionPublic(others[b]));
                            if (pair != skipped)
                            {
                                return GameReply.Ok(new JsonObject { ["entries"] = again });
                            }
                        }
                    }
                }
                return GameReply.Ok(new JsonObject { ["entries"] = again });
            });
            // {"contest_id", "entry_id" (chosen), "other_id"} -> {"voting"}: the chosen entry scores a point; a pair is judged once (409).
            WithSession("fashion/1/vote/1/cast", call =>
            {
                JsonObject contest = FashionContest(call.Data, call.Long("contest_id"), out JsonObject group);
                if (contest == null)
                {
                    return GameReply.Error(404, "contest not found");
                }
                if (!FashionInPeriod(group, "voting_start", "results_start"))
                {
                    return GameReply.Error(410, "voting closed");
                }
                List<JsonObject> entries = contest["entries"]?.AsArray().OfType<JsonObject>().ToList() ?? new List<JsonObject>();
                JsonObject chosen = entries.FirstOrDefault(e => (long)e["entry_id"] == call.Long("entry_id"));
                JsonObject other = entries.FirstOrDefault(e => (long)e["entry_id"] == call.Long("other_id"));
                if (chosen == null || other == null || chosen == other || (long)chosen["user_id"] == call.Account.UserId || (long)other["user_id"] == call.Account.UserId)
                {
                    return GameReply.Error(400, "not a pair to judge");
                }
                if (!m_FashionVotedPairs.TryGetValue(call.Account.UserId, out HashSet<string> voted))
                {
                    m_FashionVotedPairs[call.Account.UserId] = voted = new HashSet<string>();
                }
                if (!voted.Add(FashionPair(contest, chosen, other)))
                {
                    return GameReply.Error(409, "already voted");
                }
                chosen["score"] = (long)chosen["score"] + 1;
                m_FashionVotes[call.Account.UserId] = m_FashionVotes.GetValueOrDefault(call.Account.UserId) + 1;
                return GameReply.Ok(new JsonObject { ["voting"] = FashionVotingProgress(call.Account.UserId) });
            });
            // -> {"bonus": {"type", "value"}, "balance", "voting"} once enough votes are cast (the count starts again); 409 before.
            WithSession("fashion/1/vote/1/bonus", call =>
            {
                int needed = (int?)FashionVoting["votes_for_bonus"] ?? 5;
                if (m_FashionVotes.GetValueOrDefault(call.Account.UserId) < needed)
                {
                    return GameReply.Error(409, "bonus not earned");
                }
                m_FashionVotes[call.Account.UserId] -= needed;
                JsonObject bonus = FashionVoting["bonus"]?.AsObject() ?? new JsonObject();
                long value = (long?)bonus["value"] ?? 0;
                switch ((string)bonus["type"])
                {
                    case "Gems":
                        call.Account.Gems += value;
                        break;
                    case "Coins":
                        call.Account.Coins += value;
                        break;
                }
                return GameReply.Ok(new JsonObject
                {
                    ["bonus"] = bonus.DeepClone(), ["balance"] = Balance(call.Account), ["voting"] = FashionVotingProgress(call.Account.UserId),
                });
            });
            // {"contest_id"} -> {"global_leaderboard", "friend_leaderboard"}: the entries ranked by their votes (the player's
            // friends and the player on the second); once the results are out, the player's place carries its reward's
            // "signature".
            WithSession("fashion/1/contest/1/leaderboard", call =>
            {
                JsonObject contest = FashionContest(call.Data, call.Long("contest_id"), out JsonObject group);
                if (contest == null)
                {
                    return GameReply.Error(404, "contest not found");
                }
                bool results = FashionInPeriod(group, "results_start", "results_end");
                List<JsonObject> ranked = FashionRanked(contest);
                long top = ranked.Count > 0 ? (long)ranked[0]["score"] : 0;
                JsonArray Board(IEnumerable<JsonObject> entries) => new JsonArray(entries.Select(e =>
                {
                    JsonObject place = FashionPublic(e);
                    place["rank"] = ranked.IndexOf(e) + 1;
                    place["percent_score"] = top > 0 ? (long)e["score"] * 100 / top : 0;
                    place["stars"] = top > 0 ? Math.Round(5.0 * (long)e["score"] / top, 1) : 0;
                    if (results && (long)e["user_id"] == call.Account.UserId)
                    {
                        place["signature"] = FashionSignature(contest, e);
                    }
                    return (JsonNode)place;
                }).ToArray());
                return GameReply.Ok(new JsonObject
                {
                    ["contest_id"] = call.Long("contest_id"),
                    ["global_leaderboard"] = Board(ranked),
                    ["friend_leaderboard"] = Board(ranked.Where(e => (long)e["user_id"] == call.Account.UserId || call.Account.Friends.Contains((long)e["user_id"]))),
                });
            });
            // {"signature"} -> the new balances: a contest reward the leaderboard signed for the player's place, given once
            // (409 after) from the contest's "reward" ({"fxp" to the fashion XP, "balance": {"coins", "gems"}}); a signature it
            // did not sign is refused (404).
            WithSession("fashion/1/reward/1/redeem", call =>
            {
                string signature = call.Text("signature");
                if (string.IsNullOrEmpty(signature))
                {
                    return GameReply.Error(400, "signature missing");
                }
                JsonObject contest = null;
                foreach (JsonObject group in call.Data.FashionContests)
                {
                    foreach (JsonObject c in group["contests"]?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                    {
                        JsonObject entry = FashionEntryOf(c, call.Account.UserId);
                        if (entry != null && FashionSignature(c, entry) == signature && FashionInPeriod(group, "results_start", "results_end"))
                        {
                            contest = c;
                        }
                    }
                }
                if (contest == null)
                {
                    return GameReply.Error(404, "no such reward");
                }
                if (!call.Account.AwardedRewards.Add("fashion_" + signature))
                {
                    return GameReply.Error(409, "already redeemed");
                }
                m_FashionXp[call.Account.UserId] = m_FashionXp.GetValueOrDefault(call.Account.UserId) + ((long?)contest["reward"]?["fxp"] ?? 0);
                JsonNode balance = contest["reward"]?["balance"];
                call.Account.Coins += (long?)balance?["coins"] ?? 0;
                call.Account.Gems += (long?)balance?["gems"] ?? 0;
                return GameReply.Ok(Balance(call.Account));
            });
            // -> {"entries": [{"rank", "user_id", "star_power", "xp_level"}]}: the players with star power, best first.
            WithSession("fashion/1/starpower/1/leaderboard", call =>
            {
                List<(Account account, long power)> ranked = call.Data.Accounts.Values
                    .Select(a => (a, FashionStarPower(a.UserId))).Where(p => p.Item2 > 0)
                    .OrderByDescending(p => p.Item2).ThenBy(p => p.a.UserId).ToList();
                return GameReply.Ok(new JsonObject
                {
                    ["entries"] = new JsonArray(ranked.Select((p, i) => (JsonNode)new JsonObject
                    {
                        ["rank"] = i + 1, ["user_id"] = p.account.UserId, ["star_power"] = p.power, ["xp_level"] = LevelOf(p.account),
                    }).ToArray()),
                });
            });
        }

        /// <summary>
        /// The player's fashion track as the XP answer's "fashion" ({"Xp", "Level", "LevelXp", "NextLevelXp" in levels of
        /// 100 XP, "StarPower", "RewardWaiting"}).
        /// </summary>
        private JsonObject FashionXpOf(Account account)
        {
            long xp = m_FashionXp.GetValueOrDefault(account.UserId);
            long level = 1 + xp / k_FashionXpPerLevel;
            bool waiting = Data.FashionContests.Any(group => FashionInPeriod(group, "results_start", "results_end")
                && (group["contests"]?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                    .Any(c => FashionEntryOf(c, account.UserId) is JsonObject e && !account.AwardedRewards.Contains("fashion_" + FashionSignature(c, e))));
            return new JsonObject
            {
                ["Xp"] = xp, ["Level"] = level, ["LevelXp"] = (level - 1) * k_FashionXpPerLevel, ["NextLevelXp"] = level * k_FashionXpPerLevel,
                ["StarPower"] = FashionStarPower(account.UserId), ["RewardWaiting"] = waiting,
            };
        }

        /// <summary>A player's star power: the stars their entries earned in the contests whose results are out, summed and rounded.</summary>
        private long FashionStarPower(long userId)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            double stars = 0;
            foreach (JsonObject group in Data.FashionContests.Where(g => (long)FashionGroupTimes(g)["results_start"] <= now))
            {
                foreach (JsonObject contest in group["contests"]?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>())
                {
                    List<JsonObject> ranked = FashionRanked(contest);
                    JsonObject entry = FashionEntryOf(contest, userId);
                    long top = ranked.Count > 0 ? (long)ranked[0]["score"] : 0;
                    if (entry != null && top > 0)
                    {
                        stars += 5.0 * (long)entry["score"] / top;
                    }
                }
            }
            return (long)Math.Round(stars);
        }

        private static List<string> FashionItems(GameCall call) =>
            (call.Body["items"]?.AsArray() ?? new JsonArray()).Select(i => (string)i).Where(i => i != null).ToList();

        private static JsonObject FashionContest(GameData data, long contestId) => FashionContest(data, contestId, out _);

        private static JsonObject FashionContest(GameData data, long contestId, out JsonObject group)
        {
            foreach (JsonObject g in data.FashionContests)
            {
                JsonObject contest = g["contests"]?.AsArray().OfType<JsonObject>().FirstOrDefault(c => (long?)c["id"] == contestId);
                if (contest != null)
                {
                    group = g;
                    return contest;
                }
            }
            group = null;
            return null;
        }

        /// <summary>The group as the game reads it: its periods' bounds in unix seconds (the seed's "*_hours" from the server's start).</summary>
        private JsonObject FashionGroupTimes(JsonObject group)
        {
            JsonObject sent = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> field in group)
            {
                if (field.Key != "contests")
                {
                    sent[field.Key] = field.Value?.DeepClone();
                }
            }
            foreach (string period in s_FashionPeriods)
            {
                sent.Remove(period + "_hours");
                sent[period] = m_FashionStart + (long)((double?)group[period + "_hours"] ?? 0) * 3600;
            }
            return sent;
        }

        private bool FashionInPeriod(JsonObject group, string from, string to)
        {
            JsonObject times = FashionGroupTimes(group);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return now >= (long)times[from] && now < (long)times[to];
        }

        private static JsonObject FashionEntryOf(JsonObject contest, long userId) =>
            contest["entries"]?.AsArray().OfType<JsonObject>().FirstOrDefault(e => (long)e["user_id"] == userId);

        /// <summary>The entries by their votes, best first (the earlier entry first on a tie).</summary>
        private static List<JsonObject> FashionRanked(JsonObject contest) =>
            (contest["entries"]?.AsArray().OfType<JsonObject>() ?? Enumerable.Empty<JsonObject>()).OrderByDescending(e => (long)e["score"]).ToList();

        private static JsonObject FashionPublic(JsonObject entry) => new JsonObject
        {
            ["entry_id"] = entry["entry_id"]?.DeepClone(), ["user_id"] = entry["user_id"]?.DeepClone(),
            ["image_uuid"] = entry["image_uuid"]?.DeepClone(), ["score"] = entry["score"]?.DeepClone(), ["items"] = entry["items"]?.DeepClone(),
        };

        private static string FashionPair(JsonObject contest, JsonObject a, JsonObject b)
        {
            long x = (long)a["entry_id"], y = (long)b["entry_id"];
            return (long)contest["id"] + "/" + Math.Min(x, y) + "/" + Math.Max(x, y);
        }

        private static string FashionSignature(JsonObject contest, JsonObject entry) => "contest_" + (long)contest["id"] + "_entry_" + (long)entry["entry_id"];

        /// <summary>{"percentage" (votes towards the bonus, 0 to 1), "bonus_available"}.</summary>
        private JsonObject FashionVotingProgress(long userId)
        {
            int needed = Math.Max(1, (int?)FashionVoting["votes_for_bonus"] ?? 5);
            int votes = m_FashionVotes.GetValueOrDefault(userId);
            return new JsonObject { ["percentage"] = Math.Min(1.0, (double)votes / needed), ["bonus_available"] = votes >= needed };
        }

        /// <summary>
        /// The outfit's check: shop items the player does not own fail (the avatar's own parts, which the shop does not
        /// sell, pass), and each requirement needs one of its items worn.
        /// </summary>
        private static JsonObject FashionValidate(GameData data, JsonObject contest, Account account, List<string> items)
        {
            var failures = new JsonArray(items.Where(i => data.Catalogue.ContainsKey(i) && !account.Items.Contains(i))
                .Select(i => (JsonNode)new JsonObject { ["item_id"] = i, ["reason"] = "not_owned" }).ToArray());
            var requirements = new JsonArray((contest["requirements"]?.AsArray() ?? new JsonArray()).OfType<JsonObject>()
                .Select(r => (JsonNode)new JsonObject
                {
                    ["id"] = (string)r["id"],
                    ["satisfied"] = (r["items"]?.AsArray() ?? new JsonArray()).Any(i => items.Contains((string)i)),
                }).ToArray());
            bool valid = items.Count > 0 && failures.Count == 0 && requirements.All(r => (bool)r["satisfied"]);
            return new JsonObject
            {
                ["valid"] = valid,
                ["invalid_items"] = new JsonArray(failures.Select(f => (JsonNode)(string)f["item_id"]).ToArray()),
                ["failures"] = failures,
                ["requirements"] = requirements,
            };
        }
    }
}
