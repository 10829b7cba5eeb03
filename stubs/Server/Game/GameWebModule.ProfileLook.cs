// Stand-in for the game's web API (006_GARRAREX's WebServices): the avatar a profile shows, the profile
// answer's "root" (his body object's data) and "outfit" (his outfit object's data), which Person.AvakinsData reads and
// the profile's avatar panel loads and names. It is the one his "current_avakin" user entry names ({"id": body,
// "outfit": outfit}), else his first outfit, as the game's User.CheckNewConfigIds picks it.
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private static (JsonNode Root, JsonNode Outfit) CurrentLook(Account account)
        {
            JsonObject current = account.UserEntries["current_avakin"] as JsonObject;
            JsonObject[] outfits = account.Objects.Values.Where(o => (string)o["type"] == "Outfit").ToArray();
            JsonObject outfit = outfits.FirstOrDefault(o => (string)o["id"] == (string)current?["outfit"]
                    || (current?["outfit"] == null && (string)o["data"]?["root_id"] == (string)current?["id"]))
                ?? outfits.FirstOrDefault();
            if (outfit == null || !account.Objects.TryGetValue((string)outfit["data"]?["root_id"] ?? string.Empty, out JsonObject root))
            {
                return (null, null);
            }
            return (root["data"]?.DeepClone(), outfit["data"]?.DeepClone());
        }
    }
}
