// Stand-in for the game's web API (006_GARRAREX's WebServices): the challenges of each project (from Data/challenges.json),
// each marked completed once the player has been awarded the reward of the same name.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private JsonObject m_Challenges;

        private JsonObject Challenges => m_Challenges ??= JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "Data", "challenges.json"))).AsObject();

        private void RegisterChallengeRoutes()
        {
            // {"project", "version"} -> {"project", "version" (the server's), "tiers": [{"challenges": [{"name", "completed"}]}]}
            WithSession("challenge/1/challenge/1/list", call =>
            {
                JsonNode project = Challenges["projects"]?[call.Text("project") ?? string.Empty];
                if (project == null)
                {
                    return GameReply.Error(404, "unknown challenge project");
                }
                var tiers = new JsonArray((project["tiers"]?.AsArray() ?? new JsonArray())
                    .Select(tier => (JsonNode)new JsonObject
                    {
                        ["challenges"] = new JsonArray((tier?["challenges"]?.AsArray() ?? new JsonArray())
                            .Select(name => (JsonNode)new JsonObject { ["name"] = (string)name, ["completed"] = call.Account.AwardedRewards.Contains((string)name) })
                            .ToArray()),
                    }).ToArray());
                return GameReply.Ok(new JsonObject
                {
                    ["project"] = call.Text("project"),
                    ["version"] = Challenges["version"]?.DeepClone(),
                    ["tiers"] = tiers,
                });
            });
        }
    }
}
