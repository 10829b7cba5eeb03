// Stand-in for the game's web API (006_GARRAREX's WebServices): the data it answers from, kept in memory and seeded
// from Data/seed.json: accounts with their balances, items, objects, rewards already awarded, messages and friends; sessions and
// pre-registrations; the shop catalogue and bundles; areas, groups, daily tasks, the daily bonus weeks and Golem items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed class Account
    {
        public long UserId;
        public string Username;
        public string Email;
        public byte[] PasswordSalt;
        public byte[] PasswordHash;
        public bool Guest;
        public bool AllowEmailMarketing;
        /// <summary>A developer account (the profile's flags.admin): the game shows it the debug panel.</summary>
        public bool Admin;
        public long Created = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public JsonObject UserEntries = new JsonObject();
        public long EmailChangedAt;
        public string FriendCode;
        public long FriendCodeResetAt;
        public long Coins;
        public long Gems;
        public long Xp;
        public readonly HashSet<string> Items = new HashSet<string>();
        public readonly HashSet<long> Friends = new HashSet<long>();
        /// <summary>Friend requests this account sent and the other side has not answered.</summary>
        public readonly HashSet<long> FriendRequestsSent = new HashSet<long>();
        public readonly HashSet<long> Blocked = new HashSet<long>();
        public int SessionCount;
        /// <summary>When the player's game last called with his session (Unix seconds); 0 when never: his friends' "last_seen".</summary>
        public long LastSeen;
        public readonly Dictionary<string, string> LinkedPlatforms = new Dictionary<string, string>();
        public readonly Dictionary<string, JsonObject> Objects = new Dictionary<string, JsonObject>();
        public readonly List<JsonObject> Messages = new List<JsonObject>();
        public readonly HashSet<string> AwardedRewards = new HashSet<string>();
        public readonly Dictionary<string, int> TaskProgress = new Dictionary<string, int>();
        public readonly HashSet<string> TasksClaimed = new HashSet<string>();
        public readonly HashSet<string> Consents = new HashSet<string>();
        /// <summary>The day (days since the Unix epoch, UTC) the player's daily bonus run began; -1 before the first look.</summary>
        public long DailyBonusStart = -1;
        /// <summary>The days of the current daily bonus run (0 is its first) whose reward was claimed.</summary>
        public readonly HashSet<int> DailyBonusClaimed = new HashSet<int>();
        public JsonObject Lock;
        public string DateOfBirth;
        public int? ClaimedAge;
        public string LoginToken;
        public JsonObject PushPreferences = new JsonObject { ["mail_notify"] = true, ["gift_notify"] = true, ["buddyreq_notify"] = true, ["chat_notify"] = true, ["daily_tasks_notify"] = true };
        /// <summary>The day (days since the Unix epoch, UTC) of the daily tasks' progress and claims; -1 before the first look.</summary>
        public long TaskDay = -1;
        /// <summary>The day (days since the Unix epoch, UTC) the player last spun the login reward wheel; -1 when never.</summary>
        public long WheelSpunDay = -1;

        public bool CheckPassword(string password)
        {
            if (PasswordHash == null || password == null)
            {
                return false;
            }
            return CryptographicOperations.FixedTimeEquals(PasswordHash, GameData.HashPassword(password, PasswordSalt));
        }
    }

    public sealed class GameSession
    {
        public string Id;
        public long UserId;
        public string Token;
        public string Jwt;
        public DateTime Expires;
    }

    public sealed class CatalogueItem
    {
        public string Id;
        public string Name;
        public long Price;
        public string Currency;
    }

    public sealed class Area
    {
        public string Id;
        public long OwnerId;
        public JsonObject Header;
        public JsonNode Layout;
        /// <summary>When its owner last set it up or saved it (Unix seconds).</summary>
        public long SavedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public readonly Dictionary<long, int> Ratings = new Dictionary<long, int>();
        /// <summary>How many times other players entered it (the area's "v").</summary>
        public int Visits;
    }

    public sealed class Group
    {
        public string Id;
        public string Name;
        public long OwnerId;
        public JsonObject Data;
        public readonly List<long> Members = new List<long>();
        /// <summary>When each member joined, as the member list carries it ("yyyy-MM-ddTHH:mm:ssZ").</summary>
        public readonly Dictionary<long, string> JoinedAt = new Dictionary<long, string>();
        /// <summary>Pending join requests by id, as they travel: {"id", "clan_id", "user_id", "status", "sent_at"}.</summary>
        public readonly Dictionary<string, JsonObject> JoinRequests = new Dictionary<string, JsonObject>();
        /// <summary>Pending invitations by token, as they travel: {"id", "clan_id", "sender_id", "receiver_id", "sent_at"}.</summary>
        public readonly Dictionary<string, JsonObject> Invites = new Dictionary<string, JsonObject>();
    }

    public sealed class GameData
    {
        private long m_NextId = 5000;

        public readonly object Lock = new object();
        public readonly Dictionary<long, Account> Accounts = new Dictionary<long, Account>();
        public readonly Dictionary<string, GameSession> Sessions = new Dictionary<string, GameSession>();
        public readonly Dictionary<long, string> PreRegistrations = new Dictionary<long, string>();
        public readonly Dictionary<string, CatalogueItem> Catalogue = new Dictionary<string, CatalogueItem>();
        public readonly List<JsonObject> Bundles = new List<JsonObject>();
        public readonly List<JsonObject> DailyTasks = new List<JsonObject>();
        /// <summary>Player reports (report/1/report/1/submit), newest last.</summary>
        public readonly List<JsonObject> Reports = new List<JsonObject>();
        /// <summary>Support tickets the Helpshift link request kept (auth/1/helpshift/1/qrcode), oldest first.</summary>
        public readonly List<JsonObject> SupportTickets = new List<JsonObject>();
        public readonly List<string> RequiredConsents = new List<string>();
        /// <summary>The optional consents (ad and analytics vendors) a player may give or refuse (seed "vendor_consents").</summary>
        public readonly List<string> VendorConsents = new List<string>();
        public readonly Dictionary<string, JsonObject> Rewards = new Dictionary<string, JsonObject>();
        public readonly Dictionary<string, Area> Areas = new Dictionary<string, Area>();
        /// <summary>Ratings of the zone's own spaces (the Plaza, …), which are no players' areas: by area id, each player's stars.</summary>
        public readonly Dictionary<string, Dictionary<long, int>> SpotRatings = new Dictionary<string, Dictionary<long, int>>();
        public readonly Dictionary<string, Group> Groups = new Dictionary<string, Group>();
        public readonly List<JsonObject> MarketFeed = new List<JsonObject>();
        public readonly List<JsonObject> NewsPosts = new List<JsonObject>();
        public readonly List<JsonObject> FashionContests = new List<JsonObject>();
        /// <summary>The daily bonus weeks: each {"days": [{"coins", "gems", "items": [item id]}]} (seed "daily_bonus").</summary>
        public readonly List<JsonObject> DailyBonusWeeks = new List<JsonObject>();
        /// <summary>The Golem (UGC) items by id, in the form GolemService reads (seed "golem_items").</summary>
        public readonly Dictionary<string, JsonObject> GolemItems = new Dictionary<string, JsonObject>();
        /// <summary>The daily tasks' main task, done once every task of the day is claimed (seed "daily_task_phase").</summary>
        public JsonObject DailyTaskPhase;
        /// <summary>The login reward wheel: its texts and segments, each {"coins" or "gems", "weight", "colour"} (seed "reward_wheel").</summary>
        public JsonObject RewardWheel;
        /// <summary>The mystery box: {"cost", "gem_cost", "prizes": [{"type", "value", "odds"}]} (seed "mystery_box").</summary>
        public JsonObject MysteryBox;
        /// <summary>The coin packs the store offers, as the game's IAP offers read them (seed "coin_packs").</summary>
        public JsonArray CoinPacks;
        /// <summary>The player-made item marketplace: its listings, craft-coin wallets, owners, linked accounts and terms (seed "ugc_market").</summary>
        public JsonObject UgcMarket;
        /// <summary>Age verification by user id: {"account_status", "process_status", "age_appropriate", "vouchers"} (seed "age_verification").</summary>
        public JsonObject AgeVerification;
        /// <summary>Flash sales that follow a purchase, each {"after": item bought, "item_id", "price", "minutes"}, or that a scope asks for, each {"scope", "user_ids", "end_date", "item_id", "price", "minutes"} (seed "flash_sales").</summary>
        public JsonArray FlashSales;
        /// <summary>The on-demand pop-ups (offers) the popup service hands the game, in its form (seed "popups").</summary>
        public JsonArray Popups;
        /// <summary>The external shop's products and the players' shop accounts (seed "merchandise").</summary>
        public JsonObject Merchandise;
        /// <summary>The shop's currency conversion: {"coins_per_crown", "crowns": {user id: crowns}} (seed "currency_convert").</summary>
        public JsonObject CurrencyConvert;
        /// <summary>The words the text check refuses, whole words in any case (seed "blocked_words").</summary>
        public HashSet<string> BlockedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The shop's sales, each {"user_ids": the players it runs for, "item_id", "price"} (seed "shop_sales").</summary>
        public JsonArray ShopSales;

        public long NextId() => ++m_NextId;

        public static GameData Load(string seedPath)
        {
            var data = new GameData();
            JsonObject seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
            foreach (JsonNode node in seed["accounts"]?.AsArray() ?? new JsonArray())
            {
                var account = new Account
                {
                    UserId = (long)node["user_id"],
                    Username = (string)node["username"],
                    Email = (string)node["email"],
                    Coins = (long?)node["coins"] ?? 0,
                    Gems = (long?)node["gems"] ?? 0,
                    Xp = (long?)node["xp"] ?? 0,
                    Lock = node["lock"]?.DeepClone().AsObject(),
                    UserEntries = node["user_entries"]?.DeepClone().AsObject() ?? new JsonObject(),
                    Admin = (bool?)node["admin"] ?? false,
                };
                account.PasswordSalt = RandomNumberGenerator.GetBytes(16);
                account.PasswordHash = HashPassword((string)node["password"], account.PasswordSalt);
                foreach (JsonNode item in node["items"]?.AsArray() ?? new JsonArray())
                {
                    account.Items.Add((string)item);
                }
                foreach (JsonNode stored in node["objects"]?.AsArray() ?? new JsonArray())
                {
                    account.Objects.Add((string)stored["id"], stored.DeepClone().AsObject());
                }
                foreach (JsonNode reward in node["awarded_rewards"]?.AsArray() ?? new JsonArray())
                {
                    account.AwardedRewards.Add((string)reward);
                }
                foreach (JsonNode friend in node["friends"]?.AsArray() ?? new JsonArray())
                {
                    account.Friends.Add((long)friend);
                }
                data.Accounts.Add(account.UserId, account);
            }
            // Friendship goes both ways.
            foreach (Account account in data.Accounts.Values.ToList())
            {
                foreach (long friend in account.Friends.ToList())
                {
                    if (data.Accounts.TryGetValue(friend, out Account other))
                    {
                        other.Friends.Add(account.UserId);
                    }
                }
            }
            foreach (JsonNode node in seed["catalogue"]?.AsArray() ?? new JsonArray())
            {
                var item = new CatalogueItem { Id = (string)node["id"], Name = (string)node["name"], Price = (long)node["price"], Currency = (string)node["currency"] };
                data.Catalogue.Add(item.Id, item);
            }
            foreach (JsonNode node in seed["bundles"]?.AsArray() ?? new JsonArray())
            {
                data.Bundles.Add(node.DeepClone().AsObject());
            }
            foreach (JsonNode node in seed["daily_tasks"]?.AsArray() ?? new JsonArray())
            {
                data.DailyTasks.Add(node.DeepClone().AsObject());
            }
            foreach (KeyValuePair<string, JsonNode> reward in seed["rewards"]?.AsObject() ?? new JsonObject())
            {
                data.Rewards.Add(reward.Key, reward.Value.DeepClone().AsObject());
            }
            // Mail waiting at the start, in the game's Message form (GameWebModule.Mail.cs); "from" 2, the game's system sender, is no account (an admin).
            foreach (JsonNode node in seed["mail"]?.AsArray() ?? new JsonArray())
            {
                data.Accounts[(long)node["to"]].Messages.Add(GameWebModule.Mail(data, data.Accounts.GetValueOrDefault((long)node["from"]) ?? new Account { UserId = (long)node["from"], Admin = true }, (string)node["mail_type"], node["mail_data"], node["params_data"]));
            }
            foreach (JsonNode node in seed["market_feed"]?.AsArray() ?? new JsonArray())
            {
                data.MarketFeed.Add(node.DeepClone().AsObject());
            }
            foreach (JsonNode node in seed["fashion_contests"]?.AsArray() ?? new JsonArray())
            {
                data.FashionContests.Add(node.DeepClone().AsObject());
            }
            foreach (JsonNode node in seed["news_posts"]?.AsArray() ?? new JsonArray())
            {
                data.NewsPosts.Add(node.DeepClone().AsObject());
            }
            foreach (JsonNode node in seed["daily_bonus"]?.AsArray() ?? new JsonArray())
            {
                data.DailyBonusWeeks.Add(node.DeepClone().AsObject());
            }
            foreach (KeyValuePair<string, JsonNode> item in seed["golem_items"]?.AsObject() ?? new JsonObject())
            {
                JsonObject golem = item.Value.DeepClone().AsObject();
                golem["id"] = item.Key;
                data.GolemItems.Add(item.Key, golem);
            }
            data.DailyTaskPhase = seed["daily_task_phase"]?.DeepClone().AsObject();
            data.RewardWheel = seed["reward_wheel"]?.DeepClone().AsObject();
            data.MysteryBox = seed["mystery_box"]?.DeepClone().AsObject();
            data.CoinPacks = seed["coin_packs"]?.DeepClone().AsArray() ?? new JsonArray();
            data.UgcMarket = seed["ugc_market"]?.DeepClone().AsObject() ?? new JsonObject();
            data.AgeVerification = seed["age_verification"]?.DeepClone().AsObject() ?? new JsonObject();
            data.FlashSales = seed["flash_sales"]?.DeepClone().AsArray() ?? new JsonArray();
            data.Popups = seed["popups"]?.DeepClone().AsArray() ?? new JsonArray();
            data.Merchandise = seed["merchandise"]?.DeepClone().AsObject() ?? new JsonObject();
            data.CurrencyConvert = seed["currency_convert"]?.DeepClone().AsObject() ?? new JsonObject();
            foreach (JsonNode word in seed["blocked_words"]?.AsArray() ?? new JsonArray())
            {
                data.BlockedWords.Add((string)word);
            }
            data.ShopSales = seed["shop_sales"]?.DeepClone().AsArray() ?? new JsonArray();
            // Players' apartments: {"id", "owner_id", "area": the header as the game saves it ("n", "t", "item_id", "h"), "layout" as saved}.
            foreach (JsonNode node in seed["areas"]?.AsArray() ?? new JsonArray())
            {
                var area = new Area { Id = ((long)node["id"]).ToString(), OwnerId = (long)node["owner_id"] };
                area.Header = node["area"]?.DeepClone().AsObject() ?? new JsonObject();
                area.Header["id"] = (long)node["id"];
                area.Header["o"] = area.OwnerId.ToString();
                area.Layout = node["layout"]?.DeepClone();
                data.Areas.Add(area.Id, area);
            }
            // Groups: {"id", "owner_id", "members": [user id], "clan": the group's fields ("name", "description", "privacy", …)}.
            foreach (JsonNode node in seed["groups"]?.AsArray() ?? new JsonArray())
            {
                var group = new Group { Id = (string)node["id"], OwnerId = (long)node["owner_id"], Data = node["clan"]?.DeepClone().AsObject() ?? new JsonObject() };
                group.Name = (string)group.Data["name"];
                foreach (JsonNode member in node["members"]?.AsArray() ?? new JsonArray())
                {
                    group.Members.Add((long)member);
                    group.JoinedAt[(long)member] = (string)group.Data["created_at"];
                }
                data.Groups.Add(group.Id, group);
            }
            foreach (JsonNode node in seed["consents"]?.AsArray() ?? new JsonArray())
            {
                data.RequiredConsents.Add((string)node);
            }
            foreach (JsonNode node in seed["vendor_consents"]?.AsArray() ?? new JsonArray())
            {
                data.VendorConsents.Add((string)node);
            }
            // Seeded players have accepted the current consents, except those the seed lists as pending.
            foreach (JsonNode node in seed["accounts"]?.AsArray() ?? new JsonArray())
            {
                Account account = data.Accounts[(long)node["user_id"]];
                var pending = new HashSet<string>((node["pending_consents"]?.AsArray() ?? new JsonArray()).Select(n => (string)n));
                foreach (string consent in data.RequiredConsents.Where(c => !pending.Contains(c)))
                {
                    account.Consents.Add(consent);
                }
            }
            return data;
        }

        public static byte[] HashPassword(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, 10000, HashAlgorithmName.SHA256, 32);
        }

        public Account FindByEmail(string email)
        {
            return Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public Account FindByLoginToken(string token)
        {
            return string.IsNullOrEmpty(token) ? null : Accounts.Values.FirstOrDefault(a => a.LoginToken == token);
        }

        public Account FindByPlatform(string platform, string id)
        {
            return string.IsNullOrEmpty(id) ? null : Accounts.Values.FirstOrDefault(a => a.LinkedPlatforms.TryGetValue(platform, out string linked) && linked == id);
        }

        public IEnumerable<string> MissingConsents(Account account)
        {
            return RequiredConsents.Where(c => !account.Consents.Contains(c));
        }
    }
}
