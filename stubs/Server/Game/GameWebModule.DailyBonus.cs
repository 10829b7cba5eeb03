// Stand-in for the game's web API (006_GARRAREX's WebServices): the daily bonus. A run of the seed's weeks
// ("daily_bonus": [{"days": [{"coins", "gems", "items": [item id]}]}]) starts on the player's first look; each UTC
// day opens the next day's reward, a day left unclaimed expires, and after the last day a new run begins.
// It travels as {"week" (the week of today), "day" (today within it), "day_index" (today in the run), "day_name"
// (the localisation key of a day's name, "<IDX>" its number),
// "bonus_available", "weeks": [{"days": [{"day", "status", "game_rewards": {"balance_update": {"coins", "gems"},
// "items": [{"unique_id"}]}, "cost": {"coins"}, "client_data": {}}]}]} with status as BonusData.eStatus numbers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private const int BonusLocked = 0;
        private const int BonusClaimed = 1;
        private const int BonusFree = 2;
        private const int BonusExpired = 6;

        private void RegisterDailyBonusRoutes()
        {
            WithSession("reward/1/dailybonus/1/get", call => GameReply.Ok(DailyBonus(call.Data, call.Account)));
            // Claims today's reward ({"week", "day"} name it): {"balance_update", "items"} as DailyBonusReward reads them,
            // the new "balance", and the bonus after it under "dailybonus"; 409 when it is claimed or not today's.
            WithSession("reward/1/dailybonus/1/claim", call =>
            {
                List<JsonObject> days = DailyBonusDays(call.Data);
                int today = DailyBonusToday(call.Account, days.Count);
                if (today < 0)
                {
                    return GameReply.Error(404, "no daily bonus");
                }
                if (call.Account.DailyBonusClaimed.Contains(today))
                {
                    return GameReply.Error(409, "already claimed");
                }
                // The game names the day it claims ({"week", "day"} as the weeks showed it); another day than today's
                // means its weeks are out of date.
                (int week, int day) = DailyBonusWeekAndDay(call.Data, today);
                if ((call.Body["week"] != null && call.Long("week") != week) || (call.Body["day"] != null && call.Long("day") != day))
                {
                    return GameReply.Error(409, "not the bonus of today");
                }
                JsonObject reward = days[today];
                long coins = (long?)reward["coins"] ?? 0;
                long gems = (long?)reward["gems"] ?? 0;
                call.Account.Coins += coins;
                call.Account.Gems += gems;
                var items = new JsonArray();
                foreach (JsonNode item in reward["items"]?.AsArray() ?? new JsonArray())
                {
                    call.Account.Items.Add((string)item);
                    items.Add(new JsonObject { ["unique_id"] = (string)item });
                }
                call.Account.DailyBonusClaimed.Add(today);
                return GameReply.Ok(new JsonObject
                {
                    ["balance_update"] = new JsonObject { ["coins"] = coins, ["gems"] = gems },
                    ["items"] = items,
                    ["balance"] = Balance(call.Account),
                    ["dailybonus"] = DailyBonus(call.Data, call.Account),
                });
            });
        }

        /// <summary>Every day of the run, the weeks one after another.</summary>
        private static List<JsonObject> DailyBonusDays(GameData data) =>
            data.DailyBonusWeeks.SelectMany(w => (w["days"]?.AsArray() ?? new JsonArray()).OfType<JsonObject>()).ToList();

        /// <summary>The week of a day of the run, and the day within that week.</summary>
        private static (int Week, int Day) DailyBonusWeekAndDay(GameData data, int dayOfRun)
        {
            int week = 0;
            foreach (JsonObject definition in data.DailyBonusWeeks)
            {
                int count = definition["days"]?.AsArray().Count ?? 0;
                if (dayOfRun < count)
                {
                    return (week, dayOfRun);
                }
                dayOfRun -= count;
                week++;
            }
            return (-1, -1);
        }

        /// <summary>Today's day in the player's run (a new run begins after its last day); -1 when there are no days.</summary>
        private static int DailyBonusToday(Account account, int dayCount)
        {
            if (dayCount == 0)
            {
                return -1;
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400;
            if (account.DailyBonusStart < 0 || now - account.DailyBonusStart >= dayCount)
            {
                account.DailyBonusStart = now;
                account.DailyBonusClaimed.Clear();
            }
            return (int)(now - account.DailyBonusStart);
        }

        private static JsonObject DailyBonus(GameData data, Account account)
        {
            List<JsonObject> days = DailyBonusDays(data);
            int today = DailyBonusToday(account, days.Count);
            var weeks = new JsonArray();
            int index = 0;
            int week = 0;
            int dayInWeek = 0;
            foreach (JsonObject definition in data.DailyBonusWeeks)
            {
                var weekDays = new JsonArray();
                foreach (JsonObject day in (definition["days"]?.AsArray() ?? new JsonArray()).OfType<JsonObject>())
                {
                    if (index == today)
                    {
                        week = weeks.Count;
                        dayInWeek = weekDays.Count;
                    }
                    int status = account.DailyBonusClaimed.Contains(index) ? BonusClaimed
                        : index < today ? BonusExpired
                        : index == today ? BonusFree
                        : BonusLocked;
                    weekDays.Add(new JsonObject
                    {
                        ["day"] = weekDays.Count,
                        ["status"] = status,
                        ["game_rewards"] = new JsonObject
                        {
                            ["balance_update"] = new JsonObject { ["coins"] = (long?)day["coins"] ?? 0, ["gems"] = (long?)day["gems"] ?? 0 },
                            ["items"] = new JsonArray((day["items"]?.AsArray() ?? new JsonArray()).Select(i => (JsonNode)new JsonObject { ["unique_id"] = (string)i }).ToArray()),
                        },
                        ["cost"] = new JsonObject { ["coins"] = 0 },
                        ["client_data"] = new JsonObject(),
                    });
                    index++;
                }
                weeks.Add(new JsonObject { ["days"] = weekDays });
            }
            return new JsonObject
            {
                ["week"] = week,
                ["day"] = dayInWeek,
                ["day_index"] = today,
                ["bonus_available"] = today >= 0 && !account.DailyBonusClaimed.Contains(today),
                ["weeks"] = weeks,
                ["day_name"] = "DailyBonus_Day",
            };
        }
    }
}
