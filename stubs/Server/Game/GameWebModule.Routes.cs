// Stand-in for the game's web API (006_GARRAREX's WebServices): the routes, each answered from GameData.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterRoutes()
        {
            // Before sign-in.
            Public("ws/1/ping/1/get", _ => GameReply.Ok(new JsonObject { ["status"] = "ok", ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }));
            Public("cfg/1/restricted_entries/1/list", RestrictedEntries);
            Public("ws/1/availability/1/get", Availability);
            Public("auth/1/preregister/1/create", PreRegister);
            Public("auth/1/login/1/email", LoginEmail);
            Public("auth/1/login/1/token", LoginToken);
            foreach (string platform in new[] { "apple", "ios", "google", "steam" })
            {
                string name = platform;
                Public("auth/1/login/1/" + name, call => LoginPlatform(call, name));
            }
            Public("push/1/maintenance/1/unregister", call => GameReply.Ok());
            Public("profile/1/username/1/validate", ValidateUsername);
            Public("profile/1/username/1/suggest", SuggestUsernames);

            // Consents (also open to the consent-only session a 451 login hands out).
            // Before any login (the new login's sign-up asks them first) every consent a new account gives.
            Public("gdpr/1/consent/1/actionable", call => GameReply.Ok(new JsonObject { ["required_consents"] = ConsentList(call.Account == null ? call.Data.RequiredConsents : call.Data.MissingConsents(call.Account)) }));
            WithConsent("gdpr/1/consent/1/user", call => GameReply.Ok(new JsonObject { ["current_consents"] = UserConsentList(call.Data, call.Account) }));
            WithConsent("gdpr/1/consent/1/current", call => GameReply.Error(451, "consents", new JsonObject { ["consents"] = ConsentList(call.Data.RequiredConsents) }));
            WithConsent("gdpr/1/consent/1/post", PostConsents);
            WithSession("gdpr/1/consent/1/admob", call => GameReply.Ok(new JsonObject { ["consents"] = new JsonArray() }));
            // A data request is kept for a day: another before then is refused as pending (417) with the time one may be made
            // again in the x-norravik-retry-at header (Unix seconds), which PageState_GDPR shows.
            WithSession("gdpr/1/data/1/request", call =>
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                if (m_DataRequests.TryGetValue(call.Account.UserId, out long retryAt) && now < retryAt)
                {
                    GameReply pending = GameReply.Error(417, "data request pending");
                    pending.Headers["x-norravik-retry-at"] = retryAt.ToString();
                    return pending;
                }
                m_DataRequests[call.Account.UserId] = now + 86400;
                return GameReply.Ok(new JsonObject { ["retry_at"] = now + 86400 });
            });

            // Session and profile.
            // The SmartFox zone login takes the player's SouqaID and this signature as its password.
            WithSession("auth/1/sfs/1/token", call => GameReply.Ok(new JsonObject
            {
                ["signature"] = SmartFox.SmartFoxServer.SignatureFor(Settings, call.Account.UserId.ToString()),
                ["souqa_id"] = call.Account.UserId.ToString(),
            }));
            WithSession("profile/1/profile/1/get", ProfileGet);
            WithSession("profile/1/profile/1/set", ProfileSet);
            WithSession("profile/1/friendcode/1/get", FriendCodeGet);
            WithSession("report/1/report/1/check", ReportCheck);
            WithSession("report/1/report/1/submit", ReportSubmit);
            WithSession("profile/1/username/1/update", UpdateUsername);
            WithSession("auth/1/planetplay/1/check", call => GameReply.Ok(new JsonObject { ["status"] = call.Account.LinkedPlatforms.ContainsKey("planetplay") ? "linked" : "failure" }));
            WithSession("auth/1/planetplay/1/link", call =>
            {
                call.Account.LinkedPlatforms["planetplay"] = call.Account.UserId.ToString();
                return GameReply.Ok(new JsonObject { ["linked"] = true });
            });
            // The text check: a text holding a blocked word, whole and in any case, is not valid.
            WithSession("ws/1/sift/1/validate", call => GameReply.Ok(new JsonObject { ["text"] = call.Text("text"), ["valid"] = !Regex.Split(call.Text("text") ?? "", @"[^\p{L}\p{N}]+").Any(call.Data.BlockedWords.Contains) }));
            WithSession("ws/1/branch/1/lookup", call => GameReply.Error(404, "link not found"));
            WithSession("push/1/device/1/register", call => GameReply.Ok());
            WithSession("push/1/preferences/1/get", call => GameReply.Ok(new JsonObject { ["preferences"] = call.Account.PushPreferences.DeepClone() }));
            WithSession("push/1/preferences/1/set", call =>
            {
                foreach (KeyValuePair<string, JsonNode> entry in call.Body)
                {
                    call.Account.PushPreferences[entry.Key] = entry.Value?.DeepClone();
                }
                return GameReply.Ok(new JsonObject { ["preferences"] = call.Account.PushPreferences.DeepClone() });
            });
            Public("metrics/1/event/1/submit", call => GameReply.Ok());
            Public("metrics/1/telemetry/1/submit", KeepTelemetry);

            // Shop, balances and purchases.
            WithSession("shop/1/balance/1/get", call => GameReply.Ok(Balance(call.Account)));
            WithSession("shop/1/item/1/purchase", Purchase);
            WithSession("shop/1/offer/1/special", SpecialOffers);
            // Advert tokens for each rewarded advert: no advert is ever served here.
            foreach (string reward in new[] { "coins", "mysterybox", "buildtime", "dailycoins", "inscene" })
            {
                WithSession("playground/1/adtoken/1/" + reward, call => GameReply.Ok(new JsonObject { ["serve"] = false }));
            }
            WithSession("shop/1/bundleshop/1/list", BundleList);
            WithSession("ws/1/popup/1/list", PopupList);

            // Billing: nothing here can take a payment, so every receipt is answered unpaid.
            WithSession("iap/1/store/1/validate", call => GameReply.Error(402, "payment not verified"));
            WithSession("iap/1/subscription/1/products", call => GameReply.Ok(new JsonObject { ["products"] = new JsonArray() }));
            WithSession("iap/1/subscription/1/get", call => GameReply.Ok(new JsonObject { ["subscriptions"] = new JsonArray() }));
            WithSession("iap/1/subscription/1/reprocess", call => GameReply.Ok(new JsonObject { ["subscriptions"] = new JsonArray() }));
            WithSession("iap/1/subscription/1/validate", call => GameReply.Error(402, "payment not verified"));
            WithSession("steam/1/steam/1/init_purchase", call => GameReply.Error(402, "payment not verified"));
            // No purchase is ever verified here, so there is none to refund.
            WithSession("steam/1/steam/1/generate_refund_token", call => GameReply.Error(404, "no purchase to refund"));
            WithSession("av/1/verification/1/start", AgeVerificationStart);
            WithSession("av/1/verification/1/status", AgeVerificationStatus);

            // Rewards (mail in GameWebModule.Mail.cs).
            WithSession("reward/1/reward/1/award", AwardReward);

            // Player-made (UGC) items owned, by owner: GameWebModule.Market.cs.

            // Stored objects (avatars, outfits, looks).
            WithSession("obj/1/object/1/add", call => GameReply.Ok(StoreObject(call.Account, null, call.Text("type"), call.Body["data"])));
            WithSession("obj/1/object/1/update", call => call.Account.Objects.ContainsKey(call.Text("id") ?? string.Empty)
                ? GameReply.Ok(StoreObject(call.Account, call.Text("id"), call.Text("type"), call.Body["data"]))
                : GameReply.Error(404, "object not found"));
            WithSession("obj/1/object/1/remove", call => call.Account.Objects.Remove(call.Text("id") ?? string.Empty) ? GameReply.Ok() : GameReply.Error(404, "object not found"));
            WithSession("obj/1/object/1/list", call => GameReply.Ok(new JsonObject
            {
                ["objects"] = new JsonArray(call.Account.Objects.Values.Where(o => (string)o["type"] == call.Text("type")).Select(o => o.DeepClone()).ToArray()),
            }));
            WithSession("obj/1/object/1/update_many", call =>
            {
                var stored = new JsonArray();
                foreach (JsonNode entry in call.Body["objects"]?.AsArray() ?? new JsonArray())
                {
                    stored.Add(StoreObject(call.Account, (string)entry["id"], (string)entry["type"], entry["data"]));
                }
                PublishLook(call.Account, stored);
                return GameReply.Ok(new JsonObject { ["objects"] = stored });
            });
            WithSession("obj/1/object/1/remove_many", call =>
            {
                foreach (JsonNode entry in call.Body["objects"]?.AsArray() ?? new JsonArray())
                {
                    call.Account.Objects.Remove((string)entry["id"] ?? string.Empty);
                }
                return GameReply.Ok();
            });
            // Pictures (media upload and delete) are kept: GameWebModule.Avatar.cs.

            WithSession("reward/1/reward/1/list", call => GameReply.Ok(new JsonObject
            {
                ["rewards"] = new JsonArray((call.Body["rewards"]?.AsArray() ?? new JsonArray())
                    .Select(n => (string)n)
                    .Where(r => r != null && call.Data.Rewards.ContainsKey(r) && (call.Bool("include_awarded") || !call.Account.AwardedRewards.Contains(r)))
                    .Select(r => (JsonNode)new JsonObject { ["reward"] = r, ["coins"] = call.Data.Rewards[r]["coins"]?.DeepClone(), ["awarded"] = call.Account.AwardedRewards.Contains(r) })
                    .ToArray()),
            }));
            // Market feed and news feed: the seed's entries and posts (a post with an "audience" only to the players it
            // names); comments are kept on their post, from the level the game asks for commenting (NewsFeedManager).
            WithSession("marketing/1/feed/1/get", call => GameReply.Ok(new JsonObject
            {
                // An entry with "user_ids" is for those players only.
                ["entries"] = new JsonArray(call.Data.MarketFeed.Where(e => !(e["user_ids"] is JsonArray users) || users.Any(u => (long)u == call.Account.UserId))
                    .Select(e => e.DeepClone()).ToArray()),
            }));
            WithSession("marketing/1/feed/1/restricted", call => GameReply.Ok(new JsonObject
            {
                ["restricted"] = new JsonArray(call.Data.MarketFeed
                    .Where(e => e["min_xp"] != null && (long)e["min_xp"] > call.Account.Xp)
                    .Select(e => (JsonNode)(string)e["id"]).ToArray()),
            }));
            WithSession("news/1/feed/1/posts", call => GameReply.Ok(new JsonObject
            {
                ["posts"] = new JsonArray(call.Data.NewsPosts
                    .Where(p => !(p["audience"] is JsonArray audience) || audience.Any(id => (long)id == call.Account.UserId))
                    .Select(p => p.DeepClone()).ToArray()),
            }));
            WithSession("news/1/feed/1/comment", call =>
            {
                JsonObject post = call.Data.NewsPosts.FirstOrDefault(p => (string)p["id"] == call.Text("post_id"));
                if (post == null)
                {
                    return GameReply.Error(404, "no such post");
                }
                if (LevelOf(call.Account) < NewsFeedCommentMinLevel)
                {
                    return GameReply.Error(403, "level too low to comment");
                }
                if (!(post["comments"] is JsonArray comments))
                {
                    post["comments"] = comments = new JsonArray();
                }
                comments.Add(new JsonObject { ["user_id"] = call.Account.UserId, ["username"] = call.Account.Username, ["text"] = call.Text("text") });
                return GameReply.Ok();
            });
            // Fashion contests: GameWebModule.Fashion.cs.
            WithSession("av/1/verification/1/face", call => GameReply.Ok(new JsonObject { ["status"] = "not_verified" }));
            WithSession("iap/1/subscription/1/claim", call => GameReply.Error(402, "payment not verified"));
            WithSession("profile/1/marketing/1/set", call =>
            {
                call.Account.AllowEmailMarketing = call.Bool("allow_email_marketing");
                return GameReply.Ok();
            });
            WithSession("auth/1/email/1/send_validation", call => string.IsNullOrEmpty(call.Account.Email) ? GameReply.Error(400, "email_invalid:none") : GameReply.Ok());
            WithSession("auth/1/account/1/update", UpdateAccount);
            WithSession("auth/1/account/1/link", call =>
            {
                string platform = call.Text("platform");
                string id = call.Text("id");
                if (string.IsNullOrEmpty(platform) || string.IsNullOrEmpty(id))
                {
                    return GameReply.Error(400, "platform and id required");
                }
                Account other = call.Data.FindByPlatform(platform, id);
                if (other != null && other != call.Account)
                {
                    return GameReply.Error(409, "account already linked");
                }
                call.Account.LinkedPlatforms[platform] = id;
                return GameReply.Ok();
            });
            WithSession("auth/1/account/1/unlink", call => call.Account.LinkedPlatforms.Remove(call.Text("platform") ?? string.Empty) ? GameReply.Ok() : GameReply.Error(404, "not linked"));
            WithSession("auth/1/session/1/logout", call =>
            {
                call.Data.Sessions.Remove(call.Session.Id);
                return GameReply.Ok();
            });

            // External merchandise shop: GameWebModule.Merchandise.cs.

            RegisterAreaRoutes();
            RegisterGroupRoutes();
            RegisterSocialRoutes();
            RegisterProgressRoutes();
            RegisterPetkinRoutes();
            RegisterChallengeRoutes();
            RegisterFashionRoutes();
            RegisterDailyBonusRoutes();
            RegisterGolemRoutes();
            RegisterGroupInviteRoutes();
            RegisterRewardsRoutes();
            RegisterAccountRoutes();
            RegisterAvatarRoutes();
            RegisterSettingsRoutes();
            RegisterMailRoutes();
            RegisterMarketRoutes();
            RegisterBuildMachineRoutes();
            RegisterShopRoutes();
            RegisterMerchandiseRoutes();
            RegisterCurrencyConvertRoutes();
            RegisterAnimatedPictureRoutes();
            RegisterVoiceRoutes();
        }

        /// <summary>Per player: when his data request of the day runs out (Unix seconds).</summary>
        private readonly Dictionary<long, long> m_DataRequests = new Dictionary<long, long>();

        private void WithConsent(string route, Func<GameCall, GameReply> handler)
        {
            WithSession(route, handler);
            m_ConsentRoutes.Add(route);
        }

        private GameReply FileReply(string path)
        {
            string file = Path.Combine(CdnFolder, path);
            return File.Exists(file) ? GameReply.Ok(JsonNode.Parse(File.ReadAllText(file))) : GameReply.Error(404, "not found");
        }

        /// <summary>
        /// The restricted entries, their SmartFox servers at the ports this host's zone took (or
        /// GameWeb:SmartFoxPort and GameWeb:SmartFoxSslPort, a zone that another host runs).
        /// </summary>
        private GameReply RestrictedEntries(GameCall call)
        {
            GameReply reply = FileReply("config/restricted_entries.json");
            SmartFox.SmartFoxServer zone = SmartFox.SmartFoxServer.For(m_App);
            int port = Settings.GetValue("GameWeb:SmartFoxPort", zone?.Port ?? -1);
            int sslPort = Settings.GetValue("GameWeb:SmartFoxSslPort", zone?.SslPort ?? -1);
            if (reply.Body?["entries"]?["SFSConfig"] is JsonObject servers && port > 0)
            {
                foreach (KeyValuePair<string, JsonNode> server in servers)
                {
                    server.Value["port"] = port;
                    server.Value["ssl_port"] = sslPort > 0 ? sslPort : port;
                }
            }
            // The group chat is this host's (GroupChat stand-in), at the address the call came to.
            if (reply.Body?["entries"]?["GroupsConfig"]?["ChatConfig"] is JsonObject chat)
            {
                chat["Endpoint"] = "ws://" + call.Context.Request.Host + GroupChat.GroupChatServer.Path;
            }
            // The new login (State_LoginStart) in place of the welcome, when GameWeb:LoginFlow:ShowNewLogin is true.
            if (Setting("GameWeb:LoginFlow:ShowNewLogin") && reply.Body?["entries"] is JsonObject entries)
            {
                entries["LoginFlow"] = new JsonObject { ["ShowNewLogin"] = true };
            }
            return reply;
        }

        private GameReply Availability(GameCall call)
        {
            long seconds = long.TryParse(Settings["GameWeb:Maintenance:Seconds"], out long value) ? value : 0;
            string message = Settings["GameWeb:Maintenance:Message"] ?? "The game is under maintenance.";
            JsonObject Entry(bool closed) => new JsonObject
            {
                ["available"] = !closed,
                ["message"] = closed ? message : string.Empty,
                ["time_in_maintenance"] = closed && seconds > 0 ? seconds : null,
                ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            return GameReply.Ok(new JsonObject
            {
                ["login"] = Entry(Setting("GameWeb:Maintenance:Login") || call.Bool("emulate_login_maintenance")),
                ["register"] = Entry(Setting("GameWeb:Maintenance:Register") || call.Bool("emulate_register_maintenance")),
            });
        }

        private GameReply PreRegister(GameCall call)
        {
            long preId = call.Data.NextId();
            string preSession = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            call.Data.PreRegistrations[preId] = preSession;
            return GameReply.Ok(new JsonObject { ["user_id"] = preId, ["pre_session"] = preSession });
        }

        private GameReply LoginEmail(GameCall call)
        {
            Account account = call.Data.FindByEmail(call.Text("email"));
            if (account == null || !account.CheckPassword(call.Text("password")))
            {
                return GameReply.Error(401, "invalid credentials");
            }
            return CompleteLogin(call, account);
        }

        private GameReply LoginToken(GameCall call)
        {
            Account account = call.Data.FindByLoginToken(call.Text("token"));
            return account == null ? GameReply.Error(401, "token invalid") : CompleteLogin(call, account);
        }

        /// <summary>A platform sign-in finds the account linked to that platform's player id (412 when none is).</summary>
        private GameReply LoginPlatform(GameCall call, string platform)
        {
            Account account = call.Data.FindByPlatform(platform, call.Text("id"));
            return account == null ? GameReply.Error(412, "user not found") : CompleteLogin(call, account);
        }

        /// <summary>
        /// The checks of every login: maintenance (503), a locked account (423 with its lock) and
        /// consents still to give (451, with a consent-only session); then a session and a new login token.
        /// </summary>
        private GameReply CompleteLogin(GameCall call, Account account)
        {
            if (Setting("GameWeb:Maintenance:Login"))
            {
                return GameReply.Error(503, "maintenance");
            }
            if (account.Lock != null)
            {
                return GameReply.Error(423, "account locked", new JsonObject { ["lock"] = account.Lock.DeepClone() });
            }
            TakeConsents(call, account);
            if (call.Data.MissingConsents(account).Any())
            {
                JsonObject body = ConsentsBody(account);
                body["user_id"] = account.UserId;
                body["session"] = SessionJson(OpenSession(account, consentOnly: true));
                return GameReply.Error(451, "consent required", body);
            }

            account.LoginToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            GameSession session = OpenSession(account);
            return GameReply.Ok(new JsonObject
            {
                ["user_id"] = account.UserId,
                ["login_token"] = account.LoginToken,
                ["session"] = SessionJson(session),
            });
        }

        private static JsonObject SessionJson(GameSession session) => new JsonObject { ["jwt"] = session.Jwt, ["token"] = session.Token };

        private JsonObject ConsentsBody(Account account) => new JsonObject { ["consents"] = ConsentList(Data.MissingConsents(account)) };

        private static JsonArray ConsentList(IEnumerable<string> consents)
        {
            return new JsonArray(consents.Select(c => (JsonNode)new JsonObject
            {
                ["uuid"] = c,
                ["required"] = true,
                ["data"] = ConsentData(c),
            }).ToArray());
        }

        /// <summary>Takes the consents given ({"consents": {"consent.x": true}}); a consent-only session ends when none is left.</summary>
        private GameReply PostConsents(GameCall call)
        {
            if (call.Body["consents"] is JsonObject given)
            {
                foreach (KeyValuePair<string, JsonNode> entry in given)
                {
                    string name = entry.Key.StartsWith("consent.", StringComparison.Ordinal) ? entry.Key.Substring("consent.".Length) : entry.Key;
                    if (entry.Value is JsonValue value && value.TryGetValue(out bool accepted) && accepted)
                    {
                        call.Account.Consents.Add(name);
                    }
                    else
                    {
                        call.Account.Consents.Remove(name);
                    }
                }
            }
            if (call.Session.Id.StartsWith("consent-", StringComparison.Ordinal) && !call.Data.MissingConsents(call.Account).Any())
            {
                call.Data.Sessions.Remove(call.Session.Id);
            }
            return GameReply.Ok(new JsonObject { ["current_consents"] = ConsentList(call.Account.Consents) });
        }

        /// <summary>
        /// Sets the e-mail and/or password. Changing a password that exists needs the current one (403);
        /// an address in use is refused (400 "email_taken:…"); a new address may change once a day (425 "until:cooldown").
        /// </summary>
        private GameReply UpdateAccount(GameCall call)
        {
            string email = call.Text("email");
            string password = call.Text("password");
            if (!string.IsNullOrEmpty(password) && call.Account.PasswordHash != null && !call.Account.CheckPassword(call.Text("current_password")))
            {
                return GameReply.Error(403, "password_incorrect:current");
            }
            if (!string.IsNullOrEmpty(email))
            {
                if (!email.Contains('@'))
                {
                    return GameReply.Error(400, "email_invalid:" + email);
                }
                Account other = call.Data.FindByEmail(email);
                if (other != null && other != call.Account)
                {
                    return GameReply.Error(400, "email_taken:" + email);
                }
                if (call.Account.EmailChangedAt > DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeSeconds())
                {
                    return GameReply.Error(425, (call.Account.EmailChangedAt + 86400) + ":cooldown");
                }
                call.Account.Email = email;
                call.Account.EmailChangedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                call.Account.Guest = false;
            }
            if (!string.IsNullOrEmpty(password))
            {
                call.Account.PasswordSalt = RandomNumberGenerator.GetBytes(16);
                call.Account.PasswordHash = GameData.HashPassword(password, call.Account.PasswordSalt);
            }
            return GameReply.Ok(new JsonObject { ["email"] = call.Account.Email });
        }

        private static JsonObject Balance(Account account) => new JsonObject { ["coins"] = account.Coins, ["gems"] = account.Gems };

        private GameReply ProfileGet(GameCall call)
        {
            long userId = call.Long("user_id", call.Account.UserId);
            if (!call.Data.Accounts.TryGetValue(userId, out Account account))
            {
                return GameReply.Error(412, "user not found");
            }
            var profile = new JsonObject
            {
                ["user_id"] = account.UserId,
                ["souqa_id"] = account.UserId.ToString(),
                ["username"] = account.Username,
                ["xp"] = account.Xp,
                ["level"] = LevelOf(account),
                ["friends"] = new JsonArray(account.Friends.Select(f => (JsonNode)f).ToArray()),
                ["collection"] = CollectionCounts(account),
                ["created"] = account.Created,
                ["root"] = CurrentLook(account).Root,
                ["outfit"] = CurrentLook(account).Outfit,
                ["last_seen"] = account.LastSeen,
            };
            // The texts the profile editor sets (country, mood, favourites) are the profile's, shown to anyone.
            foreach (string field in s_ProfileTexts.Where(f => account.UserEntries[f] != null))
            {
                profile[field] = account.UserEntries[field].DeepClone();
            }
            // The badge he chose (his user entry "selected_badge" {"id"}), which his profile's stream shows.
            profile["selected_badge"] = account.UserEntries["selected_badge"]?["id"]?.DeepClone();
            if (account != call.Account && call.Body["keys"] is JsonArray keys)
            {
                // Another player's user entries: those his profile asks for (profile items, visibility, stream, …).
                profile["user_entries"] = new JsonObject(keys.Select(k => (string)k).Distinct().Where(k => account.UserEntries[k] != null)
                    .Select(k => new KeyValuePair<string, JsonNode>(k, account.UserEntries[k].DeepClone())));
            }
            if (account == call.Account)
            {
                profile["email"] = account.Email;
                profile["coins"] = account.Coins;
                profile["gems"] = account.Gems;
                profile["crowns"] = Crowns(call.Data, account.UserId);
                profile["sale_items"] = SaleItems(call.Data, account.UserId);
                profile["craft_coins"] = (int)MarketWallet(call.Data, account.UserId)["balance"];
                AddAgeVerification(call.Data, account, profile);
                profile["native_ecom_linked"] = MerchandiseAccount(call.Data, account.UserId) is JsonObject shop && (bool?)shop["linked"] == true;
                profile["items"] = new JsonArray(account.Items.Select(i => (JsonNode)i).ToArray());
                profile["dob"] = account.DateOfBirth;
                profile["claimed_age"] = account.ClaimedAge;
                profile["guest"] = account.Guest;
                profile["has_password"] = account.PasswordHash != null;
                profile["friend_code"] = FriendCode(account);
                profile["linked"] = new JsonObject(account.LinkedPlatforms.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value)));
                profile["user_entries"] = account.UserEntries.DeepClone();
                profile["allow_email_marketing"] = account.AllowEmailMarketing;
                profile["flags"] = new JsonObject { ["admin"] = account.Admin };
                profile["debug"] = false;
                profile["dev_server"] = false;
            }
            return GameReply.Ok(profile);
        }

        private GameReply ReportCheck(GameCall call)
        {
            string reported = call.Text("reported_user_id");
            var open = new JsonObject();
            int quantity = 0;
            foreach (JsonObject report in call.Data.Reports)
            {
                if ((long)report["reporter"] != call.Account.UserId)
                {
                    continue;
                }
                quantity++;
                if ((string)report["reported_user_id"] == reported && report["behaviour"] is JsonValue behaviour)
                {
                    open[(string)behaviour] = true;
                }
            }
            return GameReply.Ok(new JsonObject { ["report_quantity"] = quantity, ["open_issues"] = open });
        }

        private GameReply ReportSubmit(GameCall call)
        {
            if (string.IsNullOrEmpty(call.Text("reported_user_id")))
            {
                return GameReply.Error(400, "reported_user_id missing");
            }
            JsonObject report = call.Body.DeepClone().AsObject();
            report["reporter"] = call.Account.UserId;
            report["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            call.Data.Reports.Add(report);
            return GameReply.Ok();
        }

        /// <summary>Friend codes may be reset once a day.</summary>
        private const long FriendCodeResetSeconds = 24 * 60 * 60;

        /// <summary>Nine letters or digits, as the game's friend code field takes them (typed "F00-001-001").</summary>
        private static string FriendCode(Account account) => account.FriendCode ??= "F" + account.UserId.ToString("D8");

        private GameReply FriendCodeGet(GameCall call)
        {
            Account account = call.Account;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (call.Body["reset"] is JsonValue reset && reset.TryGetValue(out bool doReset) && doReset)
            {
                if (now < account.FriendCodeResetAt)
                {
                    return GameReply.Error(425, "friend code reset not yet allowed");
                }
                account.FriendCode = "R" + Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                account.FriendCodeResetAt = now + FriendCodeResetSeconds;
            }
            return GameReply.Ok(new JsonObject { ["friend_code"] = FriendCode(account), ["reset_time"] = account.FriendCodeResetAt });
        }

        private static readonly string[] s_ProfileTexts = { "location", "mood", "favourite_music", "favourite_film", "favourite_fashion", "favourite_hobby" };

        private GameReply ProfileSet(GameCall call)
        {
            foreach (string field in s_ProfileTexts)
            {
                if (call.Body[field] != null)
                {
                    call.Account.UserEntries[field] = call.Text(field);
                }
            }
            if (call.Body["dob"] != null)
            {
                call.Account.DateOfBirth = call.Text("dob");
            }
            if (call.Body["claimed_age"] != null)
            {
                call.Account.ClaimedAge = (int)call.Long("claimed_age");
            }
            return GameReply.Ok();
        }

        private readonly Dictionary<string, string> m_SignedUsernames = new Dictionary<string, string>();

        /// <summary>Signs a free username; the signature is what a rename or a registration hands back.</summary>
        private string UsernameSignature(string username)
        {
            string signature = Mac("username:" + username + ":" + Guid.NewGuid().ToString("N"));
            m_SignedUsernames[signature] = username;
            return signature;
        }

        private bool UsernameTaken(string username) => Data.Accounts.Values.Any(a => string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));

        private GameReply ValidateUsername(GameCall call)
        {
            string username = (call.Text("username") ?? string.Empty).Trim();
            if (username.Length < 3 || username.Length > 20)
            {
                return GameReply.Error(400, "username length");
            }
            bool taken = UsernameTaken(username);
            // A name with a word the text check refuses is profane (the seed's "blocked_words"), and is not signed.
            bool profane = Regex.Split(username, @"[^\p{L}\p{N}]+").Any(call.Data.BlockedWords.Contains);
            return GameReply.Ok(new JsonObject
            {
                ["username"] = username,
                ["processed_name"] = username,
                ["taken"] = taken,
                ["profane"] = profane,
                ["signature"] = taken || profane ? null : UsernameSignature(username),
            });
        }

        private GameReply SuggestUsernames(GameCall call)
        {
            var names = new JsonArray();
            for (int i = 0; names.Count < 3 && i < 100; i++)
            {
                string name = "Avakin" + RandomNumberGenerator.GetInt32(1000, 99999);
                if (!UsernameTaken(name))
                {
                    names.Add(new JsonObject { ["username"] = name, ["processed_name"] = name, ["taken"] = false, ["profane"] = false, ["signature"] = UsernameSignature(name) });
                }
            }
            return GameReply.Ok(new JsonObject { ["usernames"] = names });
        }

        /// <summary>The coins a rename costs after the player's first, which is free.</summary>
        private const long NameChangePrice = 500;

        /// <summary>The renames each player has made.</summary>
        private readonly Dictionary<long, int> m_Renames = new Dictionary<long, int>();

        /// <summary>
        /// Renames to the name a validation signed ({"signature"}) at the price of the player's next rename (412 when his
        /// coins are short); without a signature it tells whether a rename is allowed. Both answer the next rename's price
        /// and the renames made ("name_change_price", "name_change_total"), as User.UpdateRenameCosts reads them.
        /// </summary>
        private GameReply UpdateUsername(GameCall call)
        {
            string signature = call.Text("signature");
            int renames = m_Renames.GetValueOrDefault(call.Account.UserId);
            long price = renames == 0 ? 0 : NameChangePrice;
            if (signature == null)
            {
                return GameReply.Ok(new JsonObject { ["allowed"] = true, ["name_change_price"] = price, ["name_change_total"] = renames });
            }
            if (!m_SignedUsernames.TryGetValue(signature, out string username) || UsernameTaken(username))
            {
                return GameReply.Error(409, "signature invalid");
            }
            if (call.Account.Coins < price)
            {
                return GameReply.Error(412, "insufficient funds", Balance(call.Account));
            }
            m_SignedUsernames.Remove(signature);
            call.Account.Coins -= price;
            m_Renames[call.Account.UserId] = ++renames;
            call.Account.Username = username;
            // The profile editor reads the new name under "user" (State_ProfileEdit2.UpdateUserNameCallback).
            JsonObject reply = Balance(call.Account);
            reply["username"] = username;
            reply["user"] = new JsonObject { ["username"] = username };
            reply["name_change_price"] = NameChangePrice;
            reply["name_change_total"] = renames;
            return GameReply.Ok(reply);
        }

        /// <summary>
        /// Buys an item for the player or, with a recipient, as a gift: 404 unknown item, 409 owned,
        /// 402 (with the balances) when the balance is short; otherwise the price is taken.
        /// </summary>
        private GameReply Purchase(GameCall call)
        {
            if (FindBundle(call.Data, call.Text("item_id")) is JsonObject bundle)
            {
                return PurchaseBundle(call, bundle);
            }
            if (!call.Data.Catalogue.TryGetValue(call.Text("item_id") ?? string.Empty, out CatalogueItem item))
            {
                return GameReply.Error(404, "item not found");
            }
            item = OnSale(call.Data, call.Account.UserId, item);
            // A convert signature (a quote of shop/1/currency/1/convert_quote) first turns its crowns into coins.
            if (call.Text("convert_signature") is string convert && ConvertForPurchase(call, item, convert) is GameReply refused)
            {
                return refused;
            }
            if (call.Text("signature") is string signature && call.Text("recipient") == null)
            {
                return PurchaseOnSale(call, item, signature);
            }
            Account recipient = call.Account;
            string recipientId = call.Text("recipient");
            if (!string.IsNullOrEmpty(recipientId) && (!long.TryParse(recipientId, out long id) || !call.Data.Accounts.TryGetValue(id, out recipient)))
            {
                return GameReply.Error(412, "user not found");
            }
            if (recipient.Items.Contains(item.Id))
            {
                return GameReply.Error(409, "owned");
            }
            bool gems = item.Currency == "gems";
            long balance = gems ? call.Account.Gems : call.Account.Coins;
            if (balance < item.Price)
            {
                return GameReply.Error(402, "insufficient funds", Balance(call.Account));
            }
            if (gems)
            {
                call.Account.Gems -= item.Price;
            }
            else
            {
                call.Account.Coins -= item.Price;
            }
            recipient.Items.Add(item.Id);
            if (recipient != call.Account)
            {
                // A bought gift carries no words of the sender's: its text is empty (a null one stops the game's mail list).
                recipient.Messages.Add(Mail(call.Data, call.Account, "gift", "", new JsonObject { ["type"] = "item", ["item_id"] = item.Id }));
                Hint(recipient.UserId, "GiftMail");
            }
            call.Account.Xp += 10;
            JsonObject reply = Balance(call.Account);
            reply["crowns"] = Crowns(call.Data, call.Account.UserId);
            reply["item_id"] = item.Id;
            // The game's purchase reads the items bought under "items".
            reply["items"] = new JsonArray(item.Id);
            reply["xp"] = call.Account.Xp;
            if (recipient == call.Account)
            {
                AddFlashSales(call, item, reply);
            }
            return GameReply.Ok(reply);
        }

        /// <summary>Gives a named reward of the seed's list; "once" rewards only the first time (409 after).</summary>
        private GameReply AwardReward(GameCall call)
        {
            string reward = call.Text("reward") ?? call.Text("reward_id");
            if (reward == null || !call.Data.Rewards.TryGetValue(reward, out JsonObject definition))
            {
                return GameReply.Error(404, "reward not found");
            }
            if (call.Bool("once") && !call.Account.AwardedRewards.Add(reward))
            {
                return GameReply.Error(409, "already awarded");
            }
            long coins = (long?)definition["coins"] ?? 0;
            call.Account.Coins += coins;
            JsonObject reply = Balance(call.Account);
            reply["reward"] = reward;
            reply["awarded"] = new JsonObject { ["coins"] = coins };
            return GameReply.Ok(reply);
        }

        private static JsonObject StoreObject(Account account, string id, string type, JsonNode data)
        {
            id ??= Guid.NewGuid().ToString("N");
            // The game reads a stored object's config from its token ("jwt", whose payload is the data) too.
            var stored = new JsonObject { ["id"] = id, ["type"] = type, ["data"] = data?.DeepClone(), ["jwt"] = ObjectToken(data) };
            account.Objects[id] = stored;
            return (JsonObject)stored.DeepClone();
        }
    }
}
