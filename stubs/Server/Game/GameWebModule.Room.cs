// Stand-in for the game's web API (006_GARRAREX's WebServices) as the SmartFox zone reaches it in a room: a gift
// offered to another player ("is") is bought from the sender's balance at the price the configuration's
// InteractionItems give it. A player's saved look (an outfit stored while he is in a room) is sent to the room as his
// avatar config, the user variable "ac" ({"name", "character", "FaceDetails": the body's and the outfit's}).
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>
        /// Takes the price of the gift with this id from the player's balance: "coins" alone, or a "cost"
        /// object with coins or gems, as the game reads it. False (nothing taken) for a player or gift
        /// unknown or a balance short of the price.
        /// </summary>
        public bool PayForGift(long userId, string giftId)
        {
            JsonNode item = (FileReply("config/restricted_entries.json").Body?["entries"]?["InteractionItems"] as JsonArray)?
                .FirstOrDefault(i => (string)i?["id"] == giftId);
            if (item == null)
            {
                return false;
            }
            long coins = (long?)(item["cost"]?["coins"] ?? item["coins"]) ?? 0;
            long gems = coins == 0 ? (long?)item["cost"]?["gems"] ?? 0 : 0;
            lock (Data.Lock)
            {
                if (!Data.Accounts.TryGetValue(userId, out Account account) || account.Coins < coins || account.Gems < gems)
                {
                    return false;
                }
                account.Coins -= coins;
                account.Gems -= gems;
                return true;
            }
        }

        /// <summary>
        /// Sends the room the player is in his saved look: each outfit among the objects just stored, over its body
        /// (its "root_id"), as the avatar config the others build him from.
        /// </summary>
        private void PublishLook(Account account, JsonArray stored)
        {
            JsonObject outfit = stored.OfType<JsonObject>().LastOrDefault(o => (string)o["type"] == "Outfit")?["data"] as JsonObject;
            if (outfit == null)
            {
                return;
            }
            JsonObject body = account.Objects.TryGetValue((string)outfit["root_id"] ?? string.Empty, out JsonObject root) ? root["data"] as JsonObject : null;
            var details = new JsonArray();
            foreach (JsonNode detail in (body?["FaceDetails"] as JsonArray ?? new JsonArray()).Concat(outfit["FaceDetails"] as JsonArray ?? new JsonArray()))
            {
                details.Add(detail?.DeepClone());
            }
            var look = new JsonObject { ["name"] = outfit["name"]?.DeepClone(), ["character"] = outfit["character"]?.DeepClone(), ["FaceDetails"] = details };
            var changes = new JsonObject { ["ac"] = look.ToJsonString() };
            string userName = account.UserId.ToString();
            ToZone(zone => zone.SetUserVariables(userName, changes));
        }

        /// <summary>Tells the player's running games (his message socket's sessions) to read that data again: an eHint name.</summary>
        private void Hint(long userId, string hint) => LibChat.PipelineModule.Hint(m_App, userId, hint);

        /// <summary>Hands a change to the SmartFox zone out of the data's lock: the zone takes its own lock, and reads the data under it.</summary>
        private void ToZone(System.Action<SmartFox.SmartFoxZone> change)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                SmartFox.SmartFoxZone zone = SmartFox.SmartFoxServer.For(m_App)?.Zone;
                if (zone != null)
                {
                    change(zone);
                }
            });
        }
    }
}
