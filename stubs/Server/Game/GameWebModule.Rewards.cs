// Stand-in for the game's web API (006_GARRAREX's WebServices): rewards and progression. The daily tasks
// (task/1/daily/1/get, update, claim) of the seed's "daily_tasks" ({"id", "action", "title", "description", "target",
// "reward_coins", "reward_xp"}) and their main task "daily_task_phase" ({"id", "title", "description", "reward_gems", "reward_xp"}, done once every
// task of the day is claimed); progress and claims hold for the UTC day.
// They travel as TaskManager reads them: {"tasks": [{"task_id", "instance_id", "title", "description", "action",
// "progress", "condition", "gives": [{"value": {"monetary": {"coins"}}}, {"type": 5, "value": {"xp": {"avakinlife"}}}],
// "reset_at", "claimed"}], "phase": {...}}; a claim adds {"rewards": {"coins", "gems", "xp"}}, the balance after it and
// the XP by type as the XP routes give it (with the level's reward when the level rose).
// The reward wheel (reward/1/spinner/1/config and claim) of the seed's "reward_wheel" for the Login scope: spun for free
// once a UTC day, the server draws the prize by the segments' weights. A wheel travels as Reward.Wheel.Setup reads it
// ({"scope", "type": "Free", "segments": [{"colour", "game_rewards": {"balance_update"}}], "title", "reward_title",
// "reward_message"}; once spun {"scope", "type": "none", "expiration"} until the next day); a spin answers the prize
// ({"prize_index", "balance_update", "balance"}) with the wheel that follows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterRewardsRoutes()
        {
            RegisterRewardWheelRoutes();
            WithSession("task/1/daily/1/get", call => GameReply.Ok(DailyTasks(call.Data, call.Account)));
            // Adds {"task_id", "amount"} to a task's progress (up to its target); 404 for a task the day does not have.
            WithSession("task/1/daily/1/update", call =>
            {
                JsonObject task = DailyTask(call.Data, call.Text("task_id"));
                if (task == null)
                {
                    return GameReply.Error(404, "task not found");
                }
                DailyTaskDay(call.Account);
                string id = (string)task["id"];
                long amount = Math.Max(0, call.Long("amount", 1));
                call.Account.TaskProgress[id] = (int)Math.Min((long)task["target"], call.Account.TaskProgress.GetValueOrDefault(id) + amount);
                return GameReply.Ok(DailyTasks(call.Data, call.Account));
            });
            // Claims a done task's reward ({"task_id", "master": true for the main task}) once: 400 while it is not
            // done, 409 once it is claimed.
            WithSession("task/1/daily/1/claim", call =>
            {
                DailyTaskDay(call.Account);
                string id = call.Text("task_id");
                JsonObject phase = call.Data.DailyTaskPhase;
                bool master = call.Bool("master");
                JsonObject task = master ? (phase != null && (string)phase["id"] == id ? phase : null) : DailyTask(call.Data, id);
                if (task == null)
                {
                    return GameReply.Error(404, "task not found");
                }
                bool done = master ? DailyTasksClaimed(call.Data, call.Account) >= call.Data.DailyTasks.Count
                    : call.Account.TaskProgress.GetValueOrDefault(id) >= (long)task["target"];
                if (!done)
                {
                    return GameReply.Error(400, "task not complete");
                }
                if (!call.Account.TasksClaimed.Add(id))
                {
                    return GameReply.Error(409, "already claimed");
                }
                call.Account.Coins += (long?)task["reward_coins"] ?? 0;
                call.Account.Gems += (long?)task["reward_gems"] ?? 0;
                int level = LevelIndex(call.Account.Xp);
                call.Account.Xp += (long?)task["reward_xp"] ?? 0;
                // The XP by type (with the level's reward when the level rose, which XpByType adds to the balance).
                JsonObject xp = (long?)task["reward_xp"] > 0 ? XpByType(call.Account, level) : null;
                JsonObject reply = DailyTasks(call.Data, call.Account);
                reply["rewards"] = Balance(call.Account);
                if (xp != null)
                {
                    reply["rewards"]["xp"] = xp;
                }
                return GameReply.Ok(reply);
            });
        }

        private void RegisterRewardWheelRoutes()
        {
            WithSession("reward/1/spinner/1/config", call => GameReply.Ok(RewardWheel(call.Data, call.Account, call.Text("scope"))));
            // Spins the scope's wheel ({"scope", "type"}): 404 for a scope without a wheel, 409 when the wheel the game
            // spins is not the one the server has (already spun today, or another type).
            WithSession("reward/1/spinner/1/claim", call =>
            {
                string scope = call.Text("scope");
                JsonObject wheel = RewardWheel(call.Data, call.Account, scope);
                if (wheel["type"] == null)
                {
                    return GameReply.Error(404, "no reward wheel for this scope");
                }
                if (!string.Equals((string)wheel["type"], call.Text("type"), StringComparison.OrdinalIgnoreCase))
                {
                    return GameReply.Error(409, "the wheel has changed");
                }
                JsonArray segments = call.Data.RewardWheel["segments"].AsArray();
                long total = segments.Sum(w => (long?)w["weight"] ?? 1);
                long draw = Random.Shared.NextInt64(total);
                int prize = 0;
                for (; prize < segments.Count - 1; prize++)
                {
                    draw -= (long?)segments[prize]["weight"] ?? 1;
                    if (draw < 0)
                    {
                        break;
                    }
                }
                long coins = (long?)segments[prize]["coins"] ?? 0;
                long gems = (long?)segments[prize]["gems"] ?? 0;
                call.Account.Coins += coins;
                call.Account.Gems += gems;
                call.Account.WheelSpunDay = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
                JsonObject reply = RewardWheel(call.Data, call.Account, scope);
                reply["prize_index"] = prize;
                reply["balance_update"] = new JsonObject { ["coins"] = coins, ["gems"] = gems };
                reply["balance"] = Balance(call.Account);
                return GameReply.Ok(reply);
            });
        }

        /// <summary>The scope's wheel as the player finds it now; only {"scope"} when the scope has none.</summary>
        private static JsonObject RewardWheel(GameData data, Account account, string scope)
        {
            var reply = new JsonObject { ["scope"] = scope };
            if (data.RewardWheel == null || !string.Equals(scope, "Login", StringComparison.OrdinalIgnoreCase))
            {
                return reply;
            }
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            if (account.WheelSpunDay == today)
            {
                reply["type"] = "none";
                reply["expiration"] = (today + 1) * 86400;
                return reply;
            }
            reply["type"] = "Free";
            reply["title"] = (string)data.RewardWheel["title"];
            reply["reward_title"] = (string)data.RewardWheel["reward_title"];
            reply["reward_message"] = (string)data.RewardWheel["reward_message"];
            reply["segments"] = new JsonArray(data.RewardWheel["segments"].AsArray().Select(w => (JsonNode)new JsonObject
            {
                ["colour"] = (string)w["colour"],
                ["game_rewards"] = new JsonObject
                {
                    ["balance_update"] = new JsonObject { ["coins"] = (long?)w["coins"] ?? 0, ["gems"] = (long?)w["gems"] ?? 0 },
                },
            }).ToArray());
            return reply;
        }

        private static JsonObject DailyTask(GameData data, string id) => data.DailyTasks.FirstOrDefault(t => (string)t["id"] == id);

        /// <summary>Starts the tasks afresh when the UTC day has turned since the player's last look.</summary>
        private static void DailyTaskDay(Account account)
        {
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            if (account.TaskDay != today)
            {
                account.TaskDay = today;
                account.TaskProgress.Clear();
                account.TasksClaimed.Clear();
            }
        }

        private static int DailyTasksClaimed(GameData data, Account account) => data.DailyTasks.Count(t => account.TasksClaimed.Contains((string)t["id"]));

        private static JsonObject DailyTasks(GameData data, Account account)
        {
            DailyTaskDay(account);
            long resetAt = (account.TaskDay + 1) * 86400;
            var reply = new JsonObject
            {
                ["tasks"] = new JsonArray(data.DailyTasks.Select(t =>
                {
                    string id = (string)t["id"];
                    return (JsonNode)DailyTaskEntry(t, account.TaskDay, account.TaskProgress.GetValueOrDefault(id), (long)t["target"], account.TasksClaimed.Contains(id), resetAt);
                }).ToArray()),
            };
            if (data.DailyTaskPhase != null)
            {
                // Once its reward is claimed the day's main task starts over (the game reads a main task still
                // complete after its claim as not claimed).
                JsonObject phase = data.DailyTaskPhase;
                bool claimed = account.TasksClaimed.Contains((string)phase["id"]);
                reply["phase"] = DailyTaskEntry(phase, account.TaskDay, claimed ? 0 : DailyTasksClaimed(data, account), data.DailyTasks.Count, claimed, resetAt);
            }
            return reply;
        }

        /// <summary>StoreGoody's give type of XP.</summary>
        private const int GiveXp = 5;

        /// <summary>The level from which a player may comment on a news post (the game's NewsFeedManager.NewsFeedPostCommentingMinXPLevel).</summary>
        private const int NewsFeedCommentMinLevel = 5;

        private static JsonObject Gives(JsonObject monetary) => new JsonObject { ["value"] = new JsonObject { ["monetary"] = monetary } };

        private static JsonObject DailyTaskEntry(JsonObject task, long day, int progress, long condition, bool claimed, long resetAt)
        {
            var monetary = new JsonObject();
            if ((long?)task["reward_coins"] is long coins && coins > 0)
            {
                monetary["coins"] = coins;
            }
            if ((long?)task["reward_gems"] is long gems && gems > 0)
            {
                monetary["gems"] = gems;
            }
            return new JsonObject
            {
                ["task_id"] = (string)task["id"],
                ["instance_id"] = (string)task["id"] + "_" + day,
                ["title"] = (string)task["title"] ?? string.Empty,
                ["description"] = (string)task["description"] ?? string.Empty,
                ["action"] = (string)task["action"] ?? string.Empty,
                ["progress"] = progress,
                ["condition"] = condition,
                ["gives"] = (long?)task["reward_xp"] > 0
                    ? new JsonArray(Gives(monetary), new JsonObject { ["type"] = GiveXp, ["value"] = new JsonObject { ["xp"] = new JsonObject { ["avakinlife"] = (long)task["reward_xp"] } } })
                    : new JsonArray(Gives(monetary)),
                ["reset_at"] = resetAt,
                ["claimed"] = claimed,
            };
        }
    }
}
