// Stand-in for the game's SmartFox zone "Life": a room script's custom advert (the client proxy's "client_ui_panel"
// with the panel "custom_advert_panel", read by State_CustomAdvert.CustomAdvertData): its title, description and the
// video box's reward and button texts, the placement its video would play at, and the notifications the player's
// client sends back (close, reward). No advert is ever available, so the game shows the video box disabled; a close
// ends the offer.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        public const string CustomAdvertCloseRef = "custom_advert/close";
        public const string CustomAdvertRewardRef = "custom_advert/reward";

        /// <summary>The players whose custom advert is still open.</summary>
        private readonly HashSet<string> m_CustomAdvertOffers = new();

        /// <summary>
        /// Back office: offers the player a video for a reward through the custom advert panel; false when he is in no
        /// room.
        /// </summary>
        public bool OfferCustomAdvert(string userName, string title, string description, string rewardText)
        {
            lock (m_Lock)
            {
                var parameters = new JsonObject
                {
                    ["panel"] = "custom_advert_panel",
                    ["title"] = title,
                    ["description"] = description,
                    ["advert_reward_text"] = rewardText,
                    ["advert_button_text"] = "Watch video",
                    ["advert_placement_name"] = "GameFramework",
                    ["close_ref"] = CustomAdvertCloseRef,
                    ["reward_ref"] = CustomAdvertRewardRef,
                };
                if (!SendClientAction(userName, "client_ui_panel", parameters))
                    return false;
                m_CustomAdvertOffers.Add(userName);
                return true;
            }
        }

        /// <summary>Whether the player's custom advert is open (offered and not closed).</summary>
        public bool HasCustomAdvertOpen(string userName)
        {
            lock (m_Lock)
            {
                return m_CustomAdvertOffers.Contains(userName);
            }
        }

        /// <summary>The player's queued actions ("pqa"): a close of his custom advert ends it.</summary>
        private void AnswerCustomAdvert(SfsUser user, JsonArray queued)
        {
            if (queued.OfType<JsonObject>().Any(action => (string)action["ref"] == CustomAdvertCloseRef))
                m_CustomAdvertOffers.Remove(user.Name);
        }
    }
}
