// Stand-in for the game's web API (006_GARRAREX's WebServices): apartments (areas) and groups.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterAreaRoutes()
        {
            // An area travels as {"area": {"id", "t" (access), "n" (name), "o" (owner), "h" (header fields), …}}.
            // A player sets up an apartment item he owns (403 otherwise); one he has set up before is made again in its place (same id, layout kept).
            WithSession("area/1/area/1/create", call =>
            {
                string itemId = (string)call.Body["area"]?["item_id"];
                if (itemId != null && !call.Account.Items.Contains(itemId))
                {
                    return GameReply.Error(403, "item not owned");
                }
                Area area = call.Data.Areas.Values.FirstOrDefault(a => itemId != null && a.OwnerId == call.Account.UserId && (string)a.Header["item_id"] == itemId)
                    ?? new Area { Id = call.Data.NextId().ToString(), OwnerId = call.Account.UserId };
                area.Header = AreaHeader(call.Body["area"] as JsonObject, area);
                area.SavedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                call.Data.Areas[area.Id] = area;
                return GameReply.Ok(new JsonObject { ["area"] = area.Header.DeepClone() });
            });
            WithSession("area/1/area/1/get", call =>
            {
                if (!call.Data.Areas.TryGetValue(call.Text("area_id") ?? string.Empty, out Area area))
                {
                    return GameReply.Error(404, "area not found");
                }
                // The apartment loader reads {"areas": [header fields and "data": the saved layout]}.
                JsonObject entry = area.Header.DeepClone().AsObject();
                entry["data"] = area.Layout?.DeepClone() ?? new JsonObject();
                return GameReply.Ok(new JsonObject { ["areas"] = new JsonArray(entry) });
            });
            WithSession("area/1/header/1/get", call =>
            {
                long userId = call.Long("user_id", call.Account.UserId);
                string areaId = call.Text("area_id");
                IEnumerable<Area> areas = call.Data.Areas.Values.Where(a => a.OwnerId == userId && (areaId == null || a.Id == areaId)).ToList();
                foreach (Area area in areas)
                {
                    ResetOutOfDate(area);
                }
                return GameReply.Ok(new JsonObject { ["areas"] = new JsonArray(areas.Select(a => { JsonObject header = a.Header.DeepClone().AsObject(); header["v"] = a.Visits; header["c"] = SmartFox.SmartFoxServer.For(m_App)?.Zone.UsersIn(int.Parse(a.Id)) ?? 0; return (JsonNode)header; }).ToArray()) });
            });
            WithSession("area/1/area/1/save", call => SaveArea(call, layout: false));
            WithSession("area/1/layout/1/save", call => SaveArea(call, layout: true));
            WithSession("area/1/rating/1/get", call =>
            {
                Dictionary<long, int> ratings = RatingsOf(call, keep: false);
                return ratings == null ? GameReply.Error(404, "area not found") : GameReply.Ok(new JsonObject { ["rating"] = ratings.GetValueOrDefault(call.Account.UserId) });
            });
            WithSession("area/1/rating/1/set", call =>
            {
                Dictionary<long, int> ratings = RatingsOf(call, keep: true);
                if (ratings == null)
                {
                    return GameReply.Error(404, "area not found");
                }
                int rating = (int)call.Long("rating", 0);
                if (rating < 1 || rating > 5)
                {
                    return GameReply.Error(400, "rating out of range");
                }
                ratings[call.Account.UserId] = rating;
                return GameReply.Ok(RatingSummary(ratings));
            });
            WithSession("area/1/rating/1/lookup", call =>
            {
                Dictionary<long, int> ratings = RatingsOf(call, keep: false);
                return ratings == null ? GameReply.Error(404, "area not found") : GameReply.Ok(RatingSummary(ratings));
            });
        }

        /// <summary>
        /// The ratings of the area the call names ("area_instance_id"): a player's area keeps its own; any other
        /// area id (the zone's own spaces, which the web API does not keep) has its ratings here, made on the first
        /// one kept. Null when the id is no area id.
        /// </summary>
        private static Dictionary<long, int> RatingsOf(GameCall call, bool keep)
        {
            string id = call.Text("area_instance_id") ?? string.Empty;
            if (call.Data.Areas.TryGetValue(id, out Area area))
            {
                return area.Ratings;
            }
            if (!int.TryParse(id, out int number) || number <= 0)
            {
                return null;
            }
            if (!call.Data.SpotRatings.TryGetValue(id, out Dictionary<long, int> ratings))
            {
                ratings = new Dictionary<long, int>();
                if (keep)
                {
                    call.Data.SpotRatings[id] = ratings;
                }
            }
            return ratings;
        }

        /// <summary>An area's mean rating over all players who rated it, and how many did.</summary>
        private static JsonObject RatingSummary(Dictionary<long, int> ratings)
        {
            double mean = ratings.Count == 0 ? 0 : ratings.Values.Average();
            return new JsonObject { ["rating"] = mean, ["count"] = ratings.Count };
        }

        private static JsonObject AreaHeader(JsonObject posted, Area area)
        {
            JsonObject header = (JsonObject)(posted ?? new JsonObject()).DeepClone();
            header["id"] = long.Parse(area.Id);
            header["o"] = area.OwnerId.ToString();
            return header;
        }

        /// <summary>Only the owner saves an area's header or layout (403 otherwise).</summary>
        private GameReply SaveArea(GameCall call, bool layout)
        {
            JsonObject posted = call.Body["area"] as JsonObject;
            string id = posted?["id"]?.ToJsonString().Trim('"');
            if (id == null || !call.Data.Areas.TryGetValue(id, out Area area))
            {
                return GameReply.Error(404, "area not found");
            }
            if (area.OwnerId != call.Account.UserId)
            {
                return GameReply.Error(403, "not the owner");
            }
            area.Header = AreaHeader(posted, area);
            area.SavedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (layout)
            {
                area.Layout = call.Body["layout"]?.DeepClone();
            }
            return GameReply.Ok(new JsonObject { ["area"] = area.Header.DeepClone() });
        }

        // Groups as the game's GroupManager reads them: a list row is {"clan": the group's fields, "meta": {"member_count"}},
        // the player's own group {"role", "clan", "meta"} (role NOT_A_MEMBER without one), members {"user_id", "joined_at",
        // "role"}. Refusals carry the group service's codes (GroupError): CLN-1001 name taken, CLN-1012 already in a group,
        // CLN-1037 no such group, CLN-1006 group full, CLN-1025 a balance short of the creation's cost.
        private void RegisterGroupRoutes()
        {
            WithSession("grp/1/group/1/current", call =>
            {
                Group group = call.Data.Groups.Values.FirstOrDefault(g => g.Members.Contains(call.Account.UserId));
                if (group == null)
                {
                    return GameReply.Ok(new JsonObject { ["role"] = "NOT_A_MEMBER" });
                }
                JsonObject row = GroupRow(group);
                row["role"] = GroupRole(group, call.Account.UserId);
                return GameReply.Ok(row);
            });
            // A free name answers 204 (no content); a taken one CLN-1001.
            WithSession("grp/1/group/1/check_name", call => call.Data.Groups.Values.Any(g => string.Equals(g.Name, call.Text("name"), StringComparison.OrdinalIgnoreCase))
                ? GroupError(409, "name taken", "CLN-1001")
                : new GameReply { Status = 204 });
            WithSession("grp/1/group/1/create", call =>
            {
                if (InAnyGroup(call.Data, call.Account.UserId))
                {
                    return GroupError(409, "already in a group", "CLN-1012");
                }
                string name = call.Text("name")?.Trim();
                if (string.IsNullOrEmpty(name) || call.Data.Groups.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    return GroupError(409, "name taken", "CLN-1001");
                }
                // The configured cost (GroupsConfig.CreateConfig, in coins) is taken from his balance; short of it, CLN-1025.
                long cost = (long?)FileReply("config/restricted_entries.json").Body?["entries"]?["GroupsConfig"]?["CreateConfig"]?["Cost"] ?? 0;
                if (call.Account.Coins < cost)
                {
                    return GroupError(402, "insufficient funds", "CLN-1025");
                }
                call.Account.Coins -= cost;
                var group = new Group { Id = "g" + call.Data.NextId(), Name = name, OwnerId = call.Account.UserId, Data = new JsonObject() };
                SetGroupFields(group, call.Body);
                group.Data["creator_id"] = call.Account.UserId;
                group.Data["created_at"] = Now();
                AddMember(group, call.Account.UserId);
                call.Data.Groups[group.Id] = group;
                return GameReply.Ok(GroupRow(group));
            });
            // Search: the query in the name or description, and each filter sent (language, location, tag, age restriction, privacy).
            WithSession("grp/1/group/1/search", call => GameReply.Ok(new JsonObject
            {
                ["clans"] = new JsonArray(call.Data.Groups.Values.Where(g => Listed(g, call)).Select(g => (JsonNode)GroupRow(g)).ToArray()),
            }));
            // Recommended: the groups anyone may join or ask to join that the player is not in.
            WithSession("grp/1/group/1/recommended", call => GameReply.Ok(new JsonObject
            {
                ["clans"] = new JsonArray(call.Data.Groups.Values
                    .Where(g => !g.Members.Contains(call.Account.UserId) && (string)g.Data["privacy"] != "PRIVATE")
                    .Select(g => (JsonNode)GroupRow(g)).ToArray()),
            }));
            WithSession("grp/1/group/1/save", call => WithGroup(call, group =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GroupError(403, "not the owner", "CLN-1003");
                }
                SetGroupFields(group, call.Body);
                return GameReply.Ok(GroupRow(group));
            }));
            WithSession("grp/1/group/1/get", call => WithGroup(call, group => GameReply.Ok(new JsonObject { ["clans"] = new JsonArray(GroupJson(group)) })));
            WithSession("grp/1/group/1/join", call => WithGroup(call, group =>
            {
                if (InAnyGroup(call.Data, call.Account.UserId))
                {
                    return GroupError(409, "already in a group", "CLN-1012");
                }
                if ((string)group.Data["privacy"] != "OPEN")
                {
                    return GroupError(403, "not an open group", "CLN-1004");
                }
                if (group.Members.Count >= MaxGroupSize)
                {
                    return GroupError(409, "group full", "CLN-1006");
                }
                AddMember(group, call.Account.UserId);
                HintMembers(call, group, "GroupMembers");
                return GameReply.Ok(GroupRow(group));
            }));
            WithSession("grp/1/group/1/leave", call => WithGroup(call, group =>
            {
                if (group.OwnerId == call.Account.UserId)
                {
                    return GroupError(409, "owner cannot leave", "CLN-1003");
                }
                if (group.Members.Contains(call.Account.UserId))
                {
                    HintMembers(call, group, "GroupMembers");
                }
                return RemoveMember(group, call.Account.UserId) ? GameReply.Ok() : GroupError(404, "not a member", "CLN-1009");
            }));
            WithSession("grp/1/group/1/disband", call => WithGroup(call, group =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GroupError(403, "not the owner", "CLN-1003");
                }
                call.Data.Groups.Remove(group.Id);
                HintMembers(call, group, "GroupKicked");
                return GameReply.Ok();
            }));
            WithSession("grp/1/member/1/list", call => WithGroup(call, group => GameReply.Ok(new JsonObject
            {
                ["members"] = new JsonArray(group.Members.Select(m => (JsonNode)new JsonObject
                {
                    ["user_id"] = m, ["joined_at"] = group.JoinedAt.TryGetValue(m, out string at) ? at : Now(), ["role"] = GroupRole(group, m),
                }).ToArray()),
            })));
            WithSession("grp/1/member/1/kick", call => WithGroup(call, group =>
            {
                long userId = call.Long("user_id");
                if (group.OwnerId != call.Account.UserId || userId == group.OwnerId)
                {
                    return GroupError(403, "not allowed", "CLN-1003");
                }
                if (group.Members.Contains(userId))
                {
                    Hint(userId, "GroupKicked");
                    HintMembers(call, group, "GroupMembers");
                }
                return RemoveMember(group, userId) ? GameReply.Ok() : GroupError(404, "not a member", "CLN-1009");
            }));
            WithSession("grp/1/member/1/transfer", call => WithGroup(call, group =>
            {
                long userId = call.Long("user_id");
                if (group.OwnerId != call.Account.UserId || !group.Members.Contains(userId))
                {
                    return GroupError(403, "not allowed", "CLN-1003");
                }
                group.OwnerId = userId;
                return GameReply.Ok(GroupRow(group));
            }));
        }

        /// <summary>The largest group (GroupsConfig.MaxGroupSize in the restricted entries).</summary>
        private const int MaxGroupSize = 50;

        /// <summary>The game's enum names for privacy and age restriction, as the numbers its payloads may carry index them.</summary>
        private static readonly string[] PrivacyNames = { "OPEN", "REQUESTINVITE", "PRIVATE", "LOCKED", "NONE" };
        private static readonly string[] AgeNames = { "RESTRICTED", "UNRESTRICTED", "NONE" };

        private static string EnumName(JsonNode node, string[] names)
        {
            string text = node is JsonValue value && value.TryGetValue(out string s) ? s : node?.ToJsonString();
            return int.TryParse(text, out int index) && index >= 0 && index < names.Length ? names[index] : text;
        }

        /// <summary>Keeps the fields a group's creation or settings send (name only at creation).</summary>
        private static void SetGroupFields(Group group, JsonObject body)
        {
            foreach (string key in new[] { "description", "message", "language", "location", "tags", "privacy", "age_restricted" })
            {
                if (body.ContainsKey(key))
                {
                    group.Data[key] = body[key]?.DeepClone();
                }
            }
            group.Data["privacy"] = EnumName(group.Data["privacy"], PrivacyNames) ?? "OPEN";
            group.Data["age_restricted"] = EnumName(group.Data["age_restricted"], AgeNames) ?? "UNRESTRICTED";
            if (group.Data["tags"] is JsonArray tags)
            {
                group.Data["tags"] = new JsonArray(tags.Select(t => (JsonNode)(t is JsonValue v && v.TryGetValue(out string s) ? s : t?.ToJsonString())).ToArray());
            }
        }

        private static bool Listed(Group group, GameCall call)
        {
            string query = call.Text("query");
            if (!string.IsNullOrEmpty(query) && !(group.Name ?? string.Empty).Contains(query, StringComparison.OrdinalIgnoreCase)
                && !((string)group.Data["description"] ?? string.Empty).Contains(query, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (call.Body.ContainsKey("language") && call.Text("language") != (string)group.Data["language"])
            {
                return false;
            }
            if (call.Body.ContainsKey("location") && call.Text("location") != (string)group.Data["location"])
            {
                return false;
            }
            if (call.Body.ContainsKey("tag") && !(group.Data["tags"]?.AsArray() ?? new JsonArray()).Any(t => (string)t == call.Text("tag")))
            {
                return false;
            }
            if (call.Body.ContainsKey("age_restricted") && EnumName(call.Body["age_restricted"], AgeNames) != (string)group.Data["age_restricted"])
            {
                return false;
            }
            return !call.Body.ContainsKey("privacy") || EnumName(call.Body["privacy"], PrivacyNames) == (string)group.Data["privacy"];
        }

        /// <summary>
        /// Tells the group's members, but the caller, that it changed (his own game knows). The routes run under the
        /// data's lock, so a game that reads again on the hint reads the change.
        /// </summary>
        private void HintMembers(GameCall call, Group group, string hint)
        {
            foreach (long member in group.Members.Where(m => m != call.Account.UserId))
            {
                Hint(member, hint);
            }
        }

        private static void AddMember(Group group, long userId)
        {
            group.Members.Add(userId);
            group.JoinedAt[userId] = Now();
        }

        private static bool RemoveMember(Group group, long userId)
        {
            group.JoinedAt.Remove(userId);
            return group.Members.Remove(userId);
        }

        private static string GroupRole(Group group, long userId) => userId == group.OwnerId ? "OWNER" : group.Members.Contains(userId) ? "MEMBER" : "NOT_A_MEMBER";

        private static GameReply WithGroup(GameCall call, Func<Group, GameReply> action)
        {
            return call.Data.Groups.TryGetValue(call.Text("clan_id") ?? string.Empty, out Group group) ? action(group) : GroupError(404, "group not found", "CLN-1037");
        }

        /// <summary>The group's own fields (the "clan" of a row).</summary>
        private static JsonObject GroupJson(Group group)
        {
            JsonObject json = (JsonObject)group.Data.DeepClone();
            json["id"] = group.Id;
            json["name"] = group.Name;
            json["owner_id"] = group.OwnerId;
            json["capacity"] = MaxGroupSize;
            return json;
        }

        /// <summary>A group as lists carry it: {"clan", "meta": {"member_count"}}.</summary>
        private static JsonObject GroupRow(Group group)
        {
            return new JsonObject { ["clan"] = GroupJson(group), ["meta"] = new JsonObject { ["member_count"] = group.Members.Count } };
        }
    }
}
