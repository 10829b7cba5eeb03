// Stand-in for the game's web API (006_GARRAREX's WebServices): a profile's collection counts (the profile
// answer's "collection": {"apartments", "clothes", "petkins"}, which Person.CollectionData reads and the profile's
// detail panel shows). They are counted from the items the player owns by their places in the item database the CDN
// serves (content/asset_db/Database1/LifeEnglish.db2), as the game's PurchaseManager.UpdateUserCollectionStats
// sorts a purchase: the category "apartment", the category "petkins", and the type "Avakin" in the categories
// "female01" and "male01" (clothes).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>Each item's (type, category) names in the item database, read once.</summary>
        private Dictionary<string, (string Type, string Category)> m_ItemPlaces;

        private Dictionary<string, (string Type, string Category)> ItemPlaces()
        {
            if (m_ItemPlaces != null)
            {
                return m_ItemPlaces;
            }
            var places = new Dictionary<string, (string Type, string Category)>();
            JsonObject database = JsonNode.Parse(File.ReadAllText(Path.Combine(CdnFolder, "content", "asset_db", "Database1", "LifeEnglish.db2"))).AsObject();
            JsonArray types = database["Types"].AsArray();
            JsonArray categories = database["Categories"].AsArray();
            foreach (JsonNode item in database["Items"].AsArray())
            {
                int type = (int?)item["Type"] ?? -1;
                int category = (int?)item["Category"] ?? -1;
                places[(string)item["ID"]] = (type >= 0 && type < types.Count ? (string)types[type] : null,
                    category >= 0 && category < categories.Count ? (string)categories[category] : null);
            }
            return m_ItemPlaces = places;
        }

        /// <summary>How many apartments, clothes and petkins the account owns.</summary>
        private JsonObject CollectionCounts(Account account)
        {
            Dictionary<string, (string Type, string Category)> places = ItemPlaces();
            var owned = account.Items.Where(places.ContainsKey).Select(id => places[id]).ToList();
            return new JsonObject
            {
                ["apartments"] = owned.Count(p => p.Category == "apartment"),
                ["clothes"] = owned.Count(p => p.Type == "Avakin" && (p.Category == "female01" || p.Category == "male01")),
                ["petkins"] = owned.Count(p => p.Category == "petkins"),
            };
        }
    }
}
