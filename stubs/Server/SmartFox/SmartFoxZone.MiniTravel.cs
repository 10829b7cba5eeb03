// Stand-in for the game's SmartFox zone "Life": a room script's offer of destinations (the client proxy's
// "client_ui_panel" with the panel "mini_travel_panel", read by State_MiniTravel.StateData): the zone's areas offered,
// the player's pick (his notification "mini_travel/confirm" with its "entryID") answered with a link to that area
// ("client_deeplink" avakinlife://area/<id>), which his client travels by; a pick of an area not offered is ignored.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        public const string MiniTravelConfirmRef = "mini_travel/confirm";
        public const string MiniTravelCloseRef = "mini_travel/close";

        /// <summary>The areas offered to each player whose offer is still open.</summary>
        private readonly Dictionary<string, HashSet<int>> m_MiniTravelOffers = new();

        /// <summary>
        /// Back office: offers the player those of the zone's areas (header text, one entry per area with its name and
        /// tags, the first selected); false when he is in no room or no area is known.
        /// </summary>
        public bool OfferDestinations(string userName, string title, params int[] areaIds)
        {
            lock (m_Lock)
            {
                var areas = areaIds.Select(FindArea).Where(a => a != null).ToList();
                if (areas.Count == 0)
                    return false;
                var entries = new JsonArray();
                foreach (var area in areas)
                {
                    entries.Add(new JsonObject
                    {
                        ["id"] = area.Id.ToString(),
                        ["name"] = area.Name,
                        ["type"] = area.Tags.FirstOrDefault() ?? "public",
                        ["description"] = string.Join(", ", area.Tags),
                        ["interactable"] = true,
                    });
                }
                var parameters = new JsonObject
                {
                    ["panel"] = "mini_travel_panel",
                    ["header"] = new JsonObject { ["major_text"] = title },
                    ["entries"] = entries,
                    ["selected"] = areas[0].Id.ToString(),
                    ["confirm_button"] = new JsonObject { ["text"] = "Travel", ["text_color"] = "#000000", ["background_color"] = "#FFFFFF" },
                    ["confirm_ref"] = MiniTravelConfirmRef,
                    ["close_ref"] = MiniTravelCloseRef,
                };
                if (!SendClientAction(userName, "client_ui_panel", parameters))
                    return false;
                m_MiniTravelOffers[userName] = areas.Select(a => a.Id).ToHashSet();
                return true;
            }
        }

        /// <summary>
        /// The player's queued actions ("pqa"): a pick from his open offer sends him the link to that area; a close
        /// drops the offer.
        /// </summary>
        private void AnswerDestinationPick(SfsUser user, JsonArray queued)
        {
            if (!m_MiniTravelOffers.TryGetValue(user.Name, out var offered))
                return;
            foreach (var action in queued.OfType<JsonObject>())
            {
                var reference = (string)action["ref"];
                if (reference == MiniTravelCloseRef)
                {
                    m_MiniTravelOffers.Remove(user.Name);
                }
                else if (reference == MiniTravelConfirmRef && int.TryParse(action["p"]?["entryID"]?.ToString(), out int areaId) && offered.Contains(areaId))
                {
                    m_MiniTravelOffers.Remove(user.Name);
                    SendClientAction(user.Name, "client_deeplink", new JsonObject { ["deeplink"] = "avakinlife://area/" + areaId });
                }
            }
        }
    }
}
