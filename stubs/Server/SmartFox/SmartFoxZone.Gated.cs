// Stand-in for the game's SmartFox zone "Life": gated spaces. An area with entry rules (each a text and the shop items
// that meet it) lets in only a player who owns one item of each rule (his items as the web API keeps them); a join of
// it otherwise is refused ("rr" with "requirements_not_met"). The room script's door (the back office's
// OfferGatedSpace) sends the player, through a "ui_minigame_proxy" NetActor of his own, the panel
// "scene_entry_requirements_dialog" with the rules, each marked completed or not, and the area to join once they are met
// (Panel_GatedSpaceRequirements).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        /// <summary>One rule of a gated space: its text and the shop items that meet it.</summary>
        public sealed class EntryRule
        {
            public string Text;
            public string[] Items = Array.Empty<string>();
        }

        /// <summary>The VIP Lounge: gated, reached through its door rather than the list of spots.</summary>
        public const int LoungeAreaId = 4;

        /// <summary>The entry rules of each gated area, by area id (the lounge asks for a silk blouse).</summary>
        public Dictionary<int, List<EntryRule>> EntryRules { get; } = new()
        {
            [LoungeAreaId] = new List<EntryRule> { new EntryRule { Text = "Wear a silk blouse", Items = new[] { "top_silk_01" } } },
        };

        /// <summary>The shop items a player owns, as the web API keeps them; null when it knows no such player.</summary>
        public Func<string, IReadOnlyCollection<string>> ItemsSource { get; set; }

        /// <summary>Back office: the gated area's door sends the player its requirements; false when he is in no room.</summary>
        public bool OfferGatedSpace(string userName, int areaId)
        {
            lock (m_Lock)
            {
                var area = FindArea(areaId);
                if (area == null || !EntryRules.TryGetValue(areaId, out var rules))
                    return false;
                var owned = ItemsSource?.Invoke(userName) ?? Array.Empty<string>();
                var sceneRules = new JsonArray();
                foreach (var rule in rules)
                {
                    sceneRules.Add(new JsonObject
                    {
                        ["text"] = rule.Text,
                        ["items"] = new JsonArray(rule.Items.Select(i => (JsonNode)i).ToArray()),
                        ["completed"] = rule.Items.Any(owned.Contains),
                    });
                }
                if (!m_Users.TryGetValue(userName, out var user) || user.Room == null)
                    return false;

                // The door is a NetActor with the game's "ui_minigame_proxy" component, made for this player alone.
                string actorId = "gated_door_" + userName;
                bool created = !m_GatedDoorRooms.TryGetValue(userName, out int roomId) || roomId != user.Room.Id;
                var actions = new JsonArray();
                if (created)
                {
                    actions.Add(DoorAction(user.Room, "add", new JsonObject()));
                    m_GatedDoorRooms[userName] = user.Room.Id;
                }
                actions.Add(DoorAction(user.Room, "open_ui_panel", new JsonObject
                {
                    ["panel"] = "scene_entry_requirements_dialog",
                    ["title"] = area.Name,
                    ["description"] = "Only those who meet its rules may enter.",
                    ["next_scene_area_id"] = area.Id,
                    ["scene_rules"] = sceneRules,
                }));
                Reply(user, new JsonObject
                {
                    ["r"] = created ? "create_actors" : "data_actors",
                    ["actor_data"] = new JsonArray(new JsonObject { ["actor_id"] = actorId, ["actions"] = actions }),
                });
                return true;
            }
        }

        /// <summary>The room each player's gated-space door was last created in.</summary>
        private readonly Dictionary<string, int> m_GatedDoorRooms = new();

        private static JsonObject DoorAction(SfsRoom room, string action, JsonObject parameters) => new()
        {
            ["c"] = "ui_minigame_proxy",
            ["a"] = action,
            ["p"] = parameters,
            ["id"] = ++room.LastActionId,
            ["ts"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
        };

        /// <summary>The first rule of a gated area that the player does not meet; null when he may enter.</summary>
        private EntryRule UnmetEntryRule(SfsUser user, SfsArea area)
        {
            if (!EntryRules.TryGetValue(area.Id, out var rules))
                return null;
            var owned = ItemsSource?.Invoke(user.Name) ?? Array.Empty<string>();
            return rules.FirstOrDefault(rule => !rule.Items.Any(owned.Contains));
        }
    }
}
