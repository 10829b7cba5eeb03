// Stand-in for the game's web API (006_GARRAREX's WebServices): account registration, friends (list, requests,
// blocking), the player's user entries and counters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterSocialRoutes()
        {
            Public("auth/1/account/1/register", RegisterAccount);
            // A person on the friends list travels as {"user_id", "souqa_id", "username", "state"} where state is
            // friend, request (the caller asked), pending (the caller was asked, and may accept) or blocked (the caller blocked him);
            // a friend's also carries his presence ("online", "sfs_addr": see FriendEntry).
            WithSession("social/1/friend/1/list", call => GameReply.Ok(new JsonObject
            {
                ["friends"] = new JsonArray(call.Data.Accounts.Values
                    .Where(other => other != call.Account && RelationOf(call.Account, other) != "none")
                    .Select(other => (JsonNode)FriendEntry(call.Account, other)).ToArray()),
            }));
            foreach (string action in new[] { "request", "approve", "reject", "cancel", "block", "unblock", "delete" })
            {
                string name = action;
                WithSession("social/1/friend/1/" + name, call => FriendAction(call, name));
            }
            // The person whose friend code this is ({"friend_code"}, dashes and case aside): {"friend": entry}.
            WithSession("social/1/friend/1/find_code", FindByFriendCode);
            // User entries: documents by key ({"entries": {key: document}}); get takes an optional "key".
            WithSession("profile/1/entries/1/get", call =>
            {
                string key = call.Text("key");
                var entries = new JsonObject();
                foreach (KeyValuePair<string, JsonNode> entry in call.Account.UserEntries)
                {
                    if (key == null || entry.Key == key)
                    {
                        entries[entry.Key] = entry.Value?.DeepClone();
                    }
                }
                return GameReply.Ok(new JsonObject { ["entries"] = entries });
            });
            WithSession("profile/1/entries/1/set", call =>
            {
                if (call.Body["entries"] is not JsonObject entries)
                {
                    return GameReply.Error(400, "entries");
                }
                foreach (KeyValuePair<string, JsonNode> entry in entries)
                {
                    call.Account.UserEntries[entry.Key] = entry.Value?.DeepClone();
                }
                if (entries.ContainsKey("privacy_settings") || entries.ContainsKey("life_settings"))
                {
                    PublishPrivacy(call.Account);
                }
                return GameReply.Ok();
            });
            WithSession("profile/1/stats/1/get", call => GameReply.Ok(new JsonObject
            {
                ["stats"] = new JsonObject
                {
                    ["session_count"] = call.Account.SessionCount,
                    ["mail_received"] = call.Account.Messages.Count,
                    ["mail_sent"] = call.Data.Accounts.Values.Sum(a => a.Messages.Count(m => (long?)m["sender_id"] == call.Account.UserId)),
                },
            }));
        }

        /// <summary>
        /// Tells the room the player is in who may now whisper to him and send him friend requests (the zone's "pm" and
        /// "fr", which it gave him at his login from the same entries), so the others' room menus follow his settings.
        /// </summary>
        private void PublishPrivacy(Account account)
        {
            var changes = new JsonObject
            {
                ["pm"] = (int?)account.UserEntries["life_settings"]?["PrivateMessage"] ?? 0,
                ["fr"] = (int?)account.UserEntries["privacy_settings"]?["friend_request_from"] ?? 0,
            };
            string userName = account.UserId.ToString();
            ToZone(zone => zone.SetUserVariables(userName, changes));
        }

        /// <summary>
        /// Makes the account of a pre-registration ({"pre_id", "pre_session"}, used once): named by a username
        /// signature when sent; linked to {"platform", "id"} and given {"email", "password"} when sent, a guest with neither.
        /// </summary>
        private GameReply RegisterAccount(GameCall call)
        {
            long preId = call.Long("pre_id");
            if (!call.Data.PreRegistrations.TryGetValue(preId, out string preSession) || preSession != call.Text("pre_session"))
            {
                return GameReply.Error(401, "pre_session invalid");
            }
            string username = null;
            string signature = call.Text("signature");
            if (signature != null && (!m_SignedUsernames.TryGetValue(signature, out username) || UsernameTaken(username)))
            {
                return GameReply.Error(409, "signature invalid");
            }
            string platform = call.Text("platform");
            string platformId = call.Text("id");
            if (platform != null && (string.IsNullOrEmpty(platformId) || call.Data.FindByPlatform(platform, platformId) != null))
            {
                return GameReply.Error(409, "platform account in use");
            }
            string email = call.Text("email");
            if (email != null && call.Data.FindByEmail(email) != null)
            {
                return GameReply.Error(409, "email in use");
            }

            call.Data.PreRegistrations.Remove(preId);
            if (signature != null)
            {
                m_SignedUsernames.Remove(signature);
            }
            var account = new Account { UserId = preId, Username = username, Guest = email == null && platform == null, Email = email };
            if (email != null && call.Text("password") != null)
            {
                account.PasswordSalt = RandomNumberGenerator.GetBytes(16);
                account.PasswordHash = GameData.HashPassword(call.Text("password"), account.PasswordSalt);
            }
            if (platform != null)
            {
                account.LinkedPlatforms[platform] = platformId;
            }
            account.LoginToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(24));
            // The consents and the age the new login asked before the sign-up, kept as a login's are.
            TakeConsents(call, account);
            call.Data.Accounts.Add(account.UserId, account);
            call.Account = account;
            return GameReply.Ok(new JsonObject
            {
                ["user_id"] = account.UserId,
                ["login_token"] = account.LoginToken,
                ["session"] = SessionJson(OpenSession(account)),
                ["profile"] = ProfileGet(call).Body,
            });
        }

        private static string RelationOf(Account account, Account other)
        {
            if (account.Blocked.Contains(other.UserId))
            {
                return "blocked";
            }
            if (account.Friends.Contains(other.UserId))
            {
                return "friend";
            }
            if (account.FriendRequestsSent.Contains(other.UserId))
            {
                return "request";
            }
            return other.FriendRequestsSent.Contains(account.UserId) ? "pending" : "none";
        }

        /// <summary>
        /// The player's privacy settings (the user entry "privacy_settings" the game pushes) say requests from nobody
        /// (friend_request_from 3, the game's PrivacySettings.eOptions.Nobody).
        /// </summary>
        private static bool TakesNoFriendRequests(Account account)
        {
            return account.UserEntries["privacy_settings"] is JsonObject settings
                && settings["friend_request_from"] is JsonValue from && from.TryGetValue(out int option) && option == 3;
        }

        /// <summary>A friend's entry carries his presence as the SmartFox zone knows it: "online" (logged in to the zone) and, while he is in a room, "sfs_addr" (the zone's address); and "last_seen", when his game last called.</summary>
        private JsonObject FriendEntry(Account account, Account other)
        {
            var entry = new JsonObject
            {
                ["user_id"] = other.UserId,
                ["souqa_id"] = other.UserId.ToString(),
                ["username"] = other.Username,
                ["state"] = RelationOf(account, other),
            };
            if ((string)entry["state"] == "friend")
            {
                string address = null;
                entry["online"] = SmartFox.SmartFoxServer.For(m_App)?.Zone.Presence(other.UserId.ToString(), out address) == true;
                entry["sfs_addr"] = address;
                entry["last_seen"] = other.LastSeen;
            }
            return entry;
        }

        private GameReply FindByFriendCode(GameCall call)
        {
            string code = Normalised(call.Text("friend_code"));
            if (string.IsNullOrEmpty(code))
            {
                return GameReply.Error(400, "friend_code");
            }
            Account other = call.Data.Accounts.Values.FirstOrDefault(a => Normalised(FriendCode(a)) == code);
            if (other == null)
            {
                return GameReply.Error(412, "user not found");
            }
            return GameReply.Ok(new JsonObject { ["friend"] = FriendEntry(call.Account, other) });

            static string Normalised(string friendCode) => friendCode?.Replace("-", string.Empty).ToUpperInvariant();
        }

        /// <summary>
        /// One action for each of "user_ids": a request to someone who asked first makes friends; a request to
        /// someone who blocked the caller or takes requests from nobody is refused (403); an action that does not fit
        /// the relation is refused (409).
        /// </summary>
        private GameReply FriendAction(GameCall call, string action)
        {
            Account me = call.Account;
            var others = new List<Account>();
            foreach (JsonNode id in call.Body["user_ids"]?.AsArray() ?? new JsonArray())
            {
                if (!long.TryParse(id?.ToString(), out long userId) || userId == me.UserId || !call.Data.Accounts.TryGetValue(userId, out Account other))
                {
                    return GameReply.Error(412, "user not found");
                }
                others.Add(other);
            }
            if (others.Count == 0)
            {
                return GameReply.Error(400, "user_ids");
            }
            foreach (Account other in others)
            {
                string relation = RelationOf(me, other);
                switch (action)
                {
                    case "request":
                        if (other.Blocked.Contains(me.UserId))
                        {
                            return GameReply.Error(403, "requests disabled");
                        }
                        if (relation == "pending")
                        {
                            goto case "approve";
                        }
                        if (relation != "none")
                        {
                            return GameReply.Error(409, relation);
                        }
                        if (TakesNoFriendRequests(other))
                        {
                            return GameReply.Error(403, "requests disabled");
                        }
                        me.FriendRequestsSent.Add(other.UserId);
                        break;
                    case "approve":
                        if (!other.FriendRequestsSent.Remove(me.UserId))
                        {
                            return GameReply.Error(409, relation);
                        }
                        me.FriendRequestsSent.Remove(other.UserId);
                        me.Friends.Add(other.UserId);
                        other.Friends.Add(me.UserId);
                        break;
                    case "reject":
                        if (!other.FriendRequestsSent.Remove(me.UserId))
                        {
                            return GameReply.Error(409, relation);
                        }
                        break;
                    case "cancel":
                        if (!me.FriendRequestsSent.Remove(other.UserId))
                        {
                            return GameReply.Error(409, relation);
                        }
                        break;
                    case "delete":
                        if (!me.Friends.Remove(other.UserId))
                        {
                            return GameReply.Error(409, relation);
                        }
                        other.Friends.Remove(me.UserId);
                        break;
                    case "block":
                        me.Friends.Remove(other.UserId);
                        other.Friends.Remove(me.UserId);
                        me.FriendRequestsSent.Remove(other.UserId);
                        other.FriendRequestsSent.Remove(me.UserId);
                        me.Blocked.Add(other.UserId);
                        break;
                    case "unblock":
                        if (!me.Blocked.Remove(other.UserId))
                        {
                            return GameReply.Error(409, relation);
                        }
                        break;
                }
            }
            if (action == "block" || action == "unblock")
            {
                List<string> blocked = me.Blocked.Select(id => id.ToString()).ToList();
                string userName = me.UserId.ToString();
                ToZone(zone => zone.SetBlocked(userName, blocked));
            }
            foreach (Account other in others)
            {
                PushFriend(other, me);
            }
            return GameReply.Ok(new JsonObject { ["friends"] = new JsonArray(others.Select(o => (JsonNode)FriendEntry(me, o)).ToArray()) });
        }

        /// <summary>Tells the player's message socket that his friendship with the other changed: friend {1 friend_id, 2 status} (the pipeline's RelationshipStatus).</summary>
        private void PushFriend(Account account, Account other)
        {
            var body = new System.IO.MemoryStream();
            var output = new Google.Protobuf.CodedOutputStream(body);
            output.WriteTag(1, Google.Protobuf.WireFormat.WireType.Varint);
            output.WriteInt64(other.UserId);
            output.WriteTag(2, Google.Protobuf.WireFormat.WireType.Varint);
            output.WriteEnum(Array.IndexOf(new[] { "none", "friend", "request", "pending", "blocked" }, RelationOf(account, other)));
            output.Flush();
            LibChat.PipelineModule.Push(m_App, account.UserId, 12, body.ToArray());
        }
    }
}
