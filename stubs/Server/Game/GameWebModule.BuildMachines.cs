// Stand-in for the game's web API (006_GARRAREX's WebServices): the build machines' start and collect routes. The
// machines each player has and the seconds each build item takes are in Data/build_machines.json ({"machines":
// [{"user_id", "id"}], "build_seconds": {item id: seconds}}); the list route is in GameWebModule.Progress.cs. A start
// takes the item's catalogue price (402 without the funds, 409 for a busy machine, 400 for an item that is not built);
// a collect gives the item once the machine has finished (409 before, or for an idle machine).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private JsonObject m_BuildTable;

        private JsonObject BuildTable => m_BuildTable ??= JsonNode.Parse(File.ReadAllText(Path.Combine(DataFolder, "Data", "build_machines.json"))).AsObject();

        private void RegisterBuildMachineRoutes()
        {
            foreach (JsonNode node in BuildTable["machines"]?.AsArray() ?? new JsonArray())
            {
                long userId = (long)node["user_id"];
                if (!m_BuildMachines.TryGetValue(userId, out JsonArray machines))
                {
                    m_BuildMachines[userId] = machines = new JsonArray();
                }
                machines.Add(new JsonObject { ["id"] = (string)node["id"], ["item_id"] = null, ["finish_at"] = 0 });
            }

            WithSession("build/1/machine/1/start", call =>
            {
                JsonObject machine = FindMachine(call);
                if (machine == null)
                {
                    return GameReply.Error(404, "no such machine");
                }
                if (!string.IsNullOrEmpty((string)machine["item_id"]))
                {
                    return GameReply.Error(409, "machine busy");
                }
                string itemId = call.Text("item_id");
                JsonNode seconds = BuildTable["build_seconds"]?[itemId ?? string.Empty];
                if (seconds == null || !call.Data.Catalogue.TryGetValue(itemId, out CatalogueItem item))
                {
                    return GameReply.Error(400, "not a build item");
                }
                bool gems = item.Currency == "gems";
                if ((gems ? call.Account.Gems : call.Account.Coins) < item.Price)
                {
                    return GameReply.Error(402, "not enough funds");
                }
                if (gems)
                {
                    call.Account.Gems -= item.Price;
                }
                else
                {
                    call.Account.Coins -= item.Price;
                }
                machine["item_id"] = itemId;
                machine["finish_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + (long)seconds;
                return GameReply.Ok(MachinesReply(call));
            });
            WithSession("build/1/machine/1/collect", call =>
            {
                JsonObject machine = FindMachine(call);
                if (machine == null)
                {
                    return GameReply.Error(404, "no such machine");
                }
                string itemId = (string)machine["item_id"];
                if (string.IsNullOrEmpty(itemId) || (long)machine["finish_at"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                {
                    return GameReply.Error(409, "nothing built");
                }
                call.Account.Items.Add(itemId);
                machine["item_id"] = null;
                machine["finish_at"] = 0;
                JsonObject reply = MachinesReply(call);
                reply["items"] = new JsonArray(itemId);
                return GameReply.Ok(reply);
            });
        }

        /// <summary>The caller's machine the call names ("machine_id"); null when he has none of that id.</summary>
        private JsonObject FindMachine(GameCall call)
        {
            return m_BuildMachines.TryGetValue(call.Account.UserId, out JsonArray machines)
                ? machines.OfType<JsonObject>().FirstOrDefault(m => (string)m["id"] == call.Text("machine_id"))
                : null;
        }

        /// <summary>The caller's machines and balance.</summary>
        private JsonObject MachinesReply(GameCall call)
        {
            JsonObject reply = Balance(call.Account);
            reply["machines"] = m_BuildMachines.TryGetValue(call.Account.UserId, out JsonArray machines) ? machines.DeepClone() : new JsonArray();
            return reply;
        }
    }
}
