// Stand-in for the game's web API (006_GARRAREX's WebServices): the player's XP (levels, the XP each reward category
// gives and the XP types, from Data/xp.json) and their build machines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private JsonObject m_XpTable;
        private readonly Dictionary<long, JsonArray> m_BuildMachines = new Dictionary<long, JsonArray>();

        private JsonObject XpTable => m_XpTable ??= JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "Data", "xp.json"))).AsObject();

        private void RegisterProgressRoutes()
        {
            WithSession("xp/1/xp/1/get", call => GameReply.Ok(new JsonObject
            {
                ["xp"] = XpByType(call.Account, -1),
                ["definitions"] = XpTable["definitions"]?.DeepClone(),
            }));
            WithSession("xp/1/xp/1/add", call =>
            {
                JsonNode amount = XpTable["categories"]?[call.Text("category") ?? string.Empty];
                if (amount == null)
                {
                    return GameReply.Error(400, "unknown xp category");
                }
                int previousLevel = LevelIndex(call.Account.Xp);
                call.Account.Xp += (long)amount;
                return GameReply.Ok(new JsonObject { ["xp"] = XpByType(call.Account, previousLevel) });
            });
            // A machine travels as {"id", "item_id", "finish_at" (Unix seconds)}.
            WithSession("build/1/machine/1/list", call => GameReply.Ok(new JsonObject
            {
                ["machines"] = m_BuildMachines.TryGetValue(call.Account.UserId, out JsonArray machines) ? machines.DeepClone() : new JsonArray(),
            }));
        }

        /// <summary>The level the account's XP reaches (the SmartFox zone shows it as the "lvl" user variable).</summary>
        public int LevelOf(Account account) => (int)XpTable["levels"][LevelIndex(account.Xp)]["level"];

        /// <summary>The index in the level table of the last level the XP reaches.</summary>
        private int LevelIndex(long xp)
        {
            JsonArray levels = XpTable["levels"].AsArray();
            int index = 0;
            for (int i = 0; i < levels.Count; i++)
            {
                if (xp >= (long)levels[i]["xp"])
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// {"avakinlife": {"Xp", "Level", "LevelXp", "NextLevelXp"}}, with "LevelReward" (and the coins and gems given)
        /// when the level rose past the level at previousLevel (-1: no reward, a plain read).
        /// </summary>
        private JsonObject XpByType(Account account, int previousLevel)
        {
            JsonArray levels = XpTable["levels"].AsArray();
            int index = LevelIndex(account.Xp);
            JsonNode level = levels[index];
            JsonNode next = index + 1 < levels.Count ? levels[index + 1] : level;
            var main = new JsonObject
            {
                ["Xp"] = account.Xp,
                ["Level"] = (int)level["level"],
                ["LevelXp"] = (long)level["xp"],
                ["NextLevelXp"] = (long)next["xp"],
            };
            if (index > previousLevel && previousLevel >= 0)
            {
                long coins = level["coins"] != null ? (long)level["coins"] : 0;
                long gems = level["gems"] != null ? (long)level["gems"] : 0;
                account.Coins += coins;
                account.Gems += gems;
                main["LevelReward"] = new JsonObject { ["coins"] = coins, ["gems"] = gems, ["item"] = level["item"]?.DeepClone() };
            }
            return new JsonObject { ["avakinlife"] = main, ["fashion"] = FashionXpOf(account) };
        }
    }
}
