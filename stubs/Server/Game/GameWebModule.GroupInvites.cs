// Stand-in for the game's web API (006_GARRAREX's WebServices): a group's join requests and invitations. A join request
// travels as {"id", "clan_id", "user_id", "status" ("PENDING"), "sent_at"} and an invitation as {"id" (its token),
// "clan_id", "sender_id", "receiver_id", "sent_at"}, times as "yyyy-MM-ddTHH:mm:ssZ"; a player's own lists pair
// each with its group ({"clan", "join_request"} and {"clan", "invitation"}). Errors carry the group service's codes
// in "service_code" (CLN-1012 already in a group, CLN-1019 no such join request).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterGroupInviteRoutes()
        {
            WithSession("grp/1/join_request/1/send", call => WithGroup(call, group =>
            {
                if (InAnyGroup(call.Data, call.Account.UserId))
                {
                    return GroupError(409, "already in a group", "CLN-1012");
                }
                JsonObject request = group.JoinRequests.Values.FirstOrDefault(r => (long)r["user_id"] == call.Account.UserId);
                if (request == null)
                {
                    string id = "jr" + call.Data.NextId();
                    request = new JsonObject { ["id"] = id, ["clan_id"] = group.Id, ["user_id"] = call.Account.UserId, ["status"] = "PENDING", ["sent_at"] = Now() };
                    group.JoinRequests[id] = request;
                    Hint(group.OwnerId, "GroupJoinRequest");
                }
                return GameReply.Ok(request.DeepClone());
            }));
            WithSession("grp/1/join_request/1/cancel", call => WithJoinRequest(call, (group, request) =>
            {
                if ((long)request["user_id"] != call.Account.UserId)
                {
                    return GameReply.Error(403, "not your request");
                }
                group.JoinRequests.Remove((string)request["id"]);
                request["status"] = "WITHDRAWN";
                return GameReply.Ok(request);
            }));
            WithSession("grp/1/join_request/1/approve", call => WithJoinRequest(call, (group, request) =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GameReply.Error(403, "not the owner");
                }
                group.JoinRequests.Remove((string)request["id"]);
                long userId = (long)request["user_id"];
                if (InAnyGroup(call.Data, userId))
                {
                    return GroupError(409, "already in a group", "CLN-1012");
                }
                AddMember(group, userId);
                HintMembers(call, group, "GroupMembers");
                return GameReply.Ok(GroupRow(group));
            }));
            WithSession("grp/1/join_request/1/reject", call => WithJoinRequest(call, (group, request) =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GameReply.Error(403, "not the owner");
                }
                group.JoinRequests.Remove((string)request["id"]);
                request["status"] = "REJECTED";
                return GameReply.Ok(request);
            }));
            WithSession("grp/1/join_request/1/owner_list", call => WithGroup(call, group => group.OwnerId != call.Account.UserId
                ? GameReply.Error(403, "not the owner")
                : GameReply.Ok(new JsonObject { ["requests"] = new JsonArray(group.JoinRequests.Values.Select(r => r.DeepClone()).ToArray()) })));
            WithSession("grp/1/join_request/1/user_list", call => GameReply.Ok(new JsonObject
            {
                ["requests"] = new JsonArray(call.Data.Groups.Values
                    .SelectMany(g => g.JoinRequests.Values.Where(r => (long)r["user_id"] == call.Account.UserId)
                        .Select(r => (JsonNode)new JsonObject { ["clan"] = GroupJson(g), ["join_request"] = r.DeepClone() }))
                    .ToArray()),
            }));

            // Invitations: a member invites players by user id or by friend code; those who cannot be invited come back
            // under "errors" as {"user_ids"}.
            WithSession("grp/1/invite/1/send", call => WithGroup(call, group =>
            {
                if (!group.Members.Contains(call.Account.UserId))
                {
                    return GameReply.Error(403, "not a member");
                }
                var receivers = new List<long>();
                foreach (JsonNode id in call.Body["user_ids"]?.AsArray() ?? new JsonArray())
                {
                    if (long.TryParse(id?.ToString(), out long userId))
                    {
                        receivers.Add(userId);
                    }
                }
                string friendCode = call.Text("friend_code");
                if (!string.IsNullOrEmpty(friendCode))
                {
                    // The game shows and sends a friend code grouped with dashes (F00-001-002).
                    Account byCode = call.Data.Accounts.Values.FirstOrDefault(a => string.Equals(FriendCode(a), friendCode.Replace("-", string.Empty), StringComparison.OrdinalIgnoreCase));
                    if (byCode == null)
                    {
                        return GameReply.Error(404, "friend code not found");
                    }
                    receivers.Add(byCode.UserId);
                }
                var invitations = new JsonArray();
                var errors = new JsonArray();
                foreach (long receiver in receivers.Distinct())
                {
                    if (!call.Data.Accounts.ContainsKey(receiver) || InAnyGroup(call.Data, receiver))
                    {
                        errors.Add(new JsonObject { ["user_ids"] = receiver });
                        continue;
                    }
                    JsonObject invitation = group.Invites.Values.FirstOrDefault(i => (long)i["receiver_id"] == receiver);
                    if (invitation == null)
                    {
                        string token = "inv" + call.Data.NextId();
                        invitation = new JsonObject { ["id"] = token, ["clan_id"] = group.Id, ["sender_id"] = call.Account.UserId, ["receiver_id"] = receiver, ["sent_at"] = Now() };
                        group.Invites[token] = invitation;
                        Hint(receiver, "GroupInvite");
                    }
                    invitations.Add(invitation.DeepClone());
                }
                var reply = new JsonObject { ["invitations"] = invitations };
                if (errors.Count > 0)
                {
                    reply["errors"] = errors;
                }
                return GameReply.Ok(reply);
            }));
            WithSession("grp/1/invite/1/user_list", call => GameReply.Ok(new JsonObject
            {
                ["invitations"] = new JsonArray(call.Data.Groups.Values
                    .SelectMany(g => g.Invites.Values.Where(i => (long)i["receiver_id"] == call.Account.UserId)
                        .Select(i => (JsonNode)new JsonObject { ["clan"] = GroupJson(g), ["meta"] = GroupRow(g)["meta"].DeepClone(), ["invitation"] = i.DeepClone() }))
                    .ToArray()),
            }));
            WithSession("grp/1/invite/1/owner_list", call => WithGroup(call, group => !group.Members.Contains(call.Account.UserId)
                ? GameReply.Error(403, "not a member")
                : GameReply.Ok(new JsonObject { ["invitations"] = new JsonArray(group.Invites.Values.Select(i => i.DeepClone()).ToArray()) })));
            WithSession("grp/1/invite/1/get", call => WithInvite(call, (group, invitation) =>
            {
                JsonObject reply = invitation.DeepClone().AsObject();
                reply["clan"] = GroupJson(group);
                return GameReply.Ok(new JsonObject { ["invitation"] = reply });
            }));
            WithSession("grp/1/invite/1/accept", call => WithInvite(call, (group, invitation) =>
            {
                if ((long)invitation["receiver_id"] != call.Account.UserId)
                {
                    return GameReply.Error(403, "not your invitation");
                }
                if (InAnyGroup(call.Data, call.Account.UserId))
                {
                    return GroupError(409, "already in a group", "CLN-1012");
                }
                group.Invites.Remove((string)invitation["id"]);
                AddMember(group, call.Account.UserId);
                HintMembers(call, group, "GroupMembers");
                return GameReply.Ok(GroupRow(group));
            }));
            WithSession("grp/1/invite/1/reject", call => WithInvite(call, (group, invitation) =>
            {
                if ((long)invitation["receiver_id"] != call.Account.UserId)
                {
                    return GameReply.Error(403, "not your invitation");
                }
                group.Invites.Remove((string)invitation["id"]);
                return GameReply.Ok(new JsonObject { ["invitation"] = invitation });
            }));
            WithSession("grp/1/invite/1/revoke", call => WithInvite(call, (group, invitation) =>
            {
                if ((long)invitation["sender_id"] != call.Account.UserId && group.OwnerId != call.Account.UserId)
                {
                    return GameReply.Error(403, "not allowed");
                }
                group.Invites.Remove((string)invitation["id"]);
                // The invitee's running game reads his invitations again (GroupManager), so the revoked one leaves his Pending list.
                Hint((long)invitation["receiver_id"], "GroupInvite");
                return GameReply.Ok(new JsonObject { ["invitation"] = invitation });
            }));
        }

        private static bool InAnyGroup(GameData data, long userId) => data.Groups.Values.Any(g => g.Members.Contains(userId));

        private static string Now() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

        /// <summary>An error as the group screens read it: the "garrarex-error" header is JSON text with "message" and "service_code".</summary>
        private static GameReply GroupError(int status, string message, string code)
        {
            string error = new JsonObject { ["message"] = message, ["service_code"] = code }.ToJsonString();
            GameReply reply = GameReply.Error(status, error);
            reply.Headers["garrarex-error"] = error;
            return reply;
        }

        private static GameReply WithJoinRequest(GameCall call, Func<Group, JsonObject, GameReply> action)
        {
            string id = call.Text("join_request_id") ?? string.Empty;
            Group group = call.Data.Groups.Values.FirstOrDefault(g => g.JoinRequests.ContainsKey(id));
            return group == null ? GroupError(404, "join request not found", "CLN-1019") : action(group, group.JoinRequests[id]);
        }

        private static GameReply WithInvite(GameCall call, Func<Group, JsonObject, GameReply> action)
        {
            string token = call.Text("token") ?? string.Empty;
            Group group = call.Data.Groups.Values.FirstOrDefault(g => g.Invites.ContainsKey(token));
            return group == null ? GameReply.Error(404, "invitation not found") : action(group, group.Invites[token]);
        }
    }
}
