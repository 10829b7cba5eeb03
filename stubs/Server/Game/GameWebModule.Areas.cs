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
                return GameReply.Ok(new JsonObject { ["areas"] = new JsonArray(areas.Select(a => (JsonNode)a.Header.DeepClone()).ToArray()) });
            });
            WithSession("area/1/area/1/save", call => SaveArea(call, layout: false));
            WithSession("area/1/layout/1/save", call => SaveArea(call, layout: true));
            WithSession("area/1/rating/1/get", call =>
            {
                if (!call.Data.Areas.TryGetValue(call.Text("area_instance_id") ?? string.Empty, out Area area))
                {
                    return GameReply.Error(404, "area not found");
                }
                return GameReply.Ok(new JsonObject { ["rating"] = area.Ratings.GetValueOrDefault(call.Account.UserId) });
            });
            WithSession("area/1/rating/1/set", call =>
            {
                if (!call.Data.Areas.TryGetValue(call.Text("area_instance_id") ?? string.Empty, out Area area))
                {
                    return GameReply.Error(404, "area not found");
                }
                int rating = (int)call.Long("rating", 0);
                if (rating < 1 || rating > 5)
                {
                    return GameReply.Error(400, "rating out of range");
                }
                area.Ratings[call.Account.UserId] = rating;
                return GameReply.Ok(RatingSummary(area));
            });
            WithSession("area/1/rating/1/lookup", call =>
            {
                if (!call.Data.Areas.TryGetValue(call.Text("area_instance_id") ?? string.Empty, out Area area))
                {
                    return GameReply.Error(404, "area not found");
                }
                return GameReply.Ok(RatingSummary(area));
            });
        }

        /// <summary>An area's mean rating over all players who rated it, and how many did.</summary>
        private static JsonObject RatingSummary(Area area)
        {
            double mean = area.Ratings.Count == 0 ? 0 : area.Ratings.Values.Average();
            return new JsonObject { ["rating"] = mean, ["count"] = area.Ratings.Count };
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

        private void RegisterGroupRoutes()
        {
            WithSession("grp/1/group/1/current", call =>
            {
                Group group = call.Data.Groups.Values.FirstOrDefault(g => g.Members.Contains(call.Account.UserId));
                return group == null ? GameReply.Ok(new JsonObject { ["role"] = "NOT_A_MEMBER" }) : GameReply.Ok(GroupJson(group));
            });
            WithSession("grp/1/group/1/check_name", call => GameReply.Ok(new JsonObject
            {
                ["available"] = !call.Data.Groups.Values.Any(g => string.Equals(g.Name, call.Text("name"), StringComparison.OrdinalIgnoreCase)),
            }));
            WithSession("grp/1/group/1/create", call =>
            {
                if (call.Data.Groups.Values.Any(g => g.Members.Contains(call.Account.UserId)))
                {
                    return GameReply.Error(409, "already in a group");
                }
                var group = new Group { Id = "g" + call.Data.NextId(), Name = call.Text("name"), OwnerId = call.Account.UserId, Data = call.Body.DeepClone().AsObject() };
                group.Members.Add(call.Account.UserId);
                call.Data.Groups[group.Id] = group;
                return GameReply.Ok(GroupJson(group));
            });
            WithSession("grp/1/group/1/search", call => GameReply.Ok(new JsonObject
            {
                ["clans"] = new JsonArray(call.Data.Groups.Values
                    .Where(g => string.IsNullOrEmpty(call.Text("query")) || (g.Name ?? string.Empty).Contains(call.Text("query"), StringComparison.OrdinalIgnoreCase))
                    .Select(g => (JsonNode)GroupJson(g)).ToArray()),
            }));
            WithSession("grp/1/group/1/recommended", call => GameReply.Ok(new JsonObject
            {
                ["clans"] = new JsonArray(call.Data.Groups.Values.Where(g => !g.Members.Contains(call.Account.UserId)).Select(g => (JsonNode)GroupJson(g)).ToArray()),
            }));
            WithSession("grp/1/group/1/save", call => WithGroup(call, group =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GameReply.Error(403, "not the owner");
                }
                foreach (KeyValuePair<string, JsonNode> entry in call.Body)
                {
                    group.Data[entry.Key] = entry.Value?.DeepClone();
                }
                return GameReply.Ok(GroupJson(group));
            }));
            WithSession("grp/1/group/1/get", call => WithGroup(call, group => GameReply.Ok(GroupJson(group))));
            WithSession("grp/1/group/1/join", call => WithGroup(call, group =>
            {
                if (call.Data.Groups.Values.Any(g => g.Members.Contains(call.Account.UserId)))
                {
                    return GameReply.Error(409, "already in a group");
                }
                group.Members.Add(call.Account.UserId);
                return GameReply.Ok(GroupJson(group));
            }));
            WithSession("grp/1/group/1/leave", call => WithGroup(call, group =>
            {
                if (group.OwnerId == call.Account.UserId)
                {
                    return GameReply.Error(409, "owner cannot leave");
                }
                group.Members.Remove(call.Account.UserId);
                return GameReply.Ok();
            }));
            WithSession("grp/1/group/1/disband", call => WithGroup(call, group =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GameReply.Error(403, "not the owner");
                }
                call.Data.Groups.Remove(group.Id);
                return GameReply.Ok();
            }));
            WithSession("grp/1/member/1/list", call => WithGroup(call, group => GameReply.Ok(new JsonObject
            {
                ["members"] = new JsonArray(group.Members.Select(m => (JsonNode)new JsonObject
                {
                    ["user_id"] = m, ["username"] = call.Data.Accounts.TryGetValue(m, out Account a) ? a.Username : null, ["owner"] = m == group.OwnerId,
                }).ToArray()),
            })));
            WithSession("grp/1/member/1/kick", call => WithGroup(call, group =>
            {
                if (group.OwnerId != call.Account.UserId)
                {
                    return GameReply.Error(403, "not the owner");
                }
                return group.Members.Remove(call.Long("user_id")) ? GameReply.Ok() : GameReply.Error(404, "not a member");
            }));
            WithSession("grp/1/member/1/transfer", call => WithGroup(call, group =>
            {
                long userId = call.Long("user_id");
                if (group.OwnerId != call.Account.UserId || !group.Members.Contains(userId))
                {
                    return GameReply.Error(403, "not allowed");
                }
                group.OwnerId = userId;
                return GameReply.Ok(GroupJson(group));
            }));
        }

        private static GameReply WithGroup(GameCall call, Func<Group, GameReply> action)
        {
            return call.Data.Groups.TryGetValue(call.Text("clan_id") ?? string.Empty, out Group group) ? action(group) : GameReply.Error(404, "group not found");
        }

        private static JsonObject GroupJson(Group group)
        {
            JsonObject json = (JsonObject)group.Data.DeepClone();
            json["id"] = group.Id;
            json["clan_id"] = group.Id;
            json["name"] = group.Name;
            json["owner_id"] = group.OwnerId;
            json["member_count"] = group.Members.Count;
            return json;
        }
    }
}
