// Stand-in for the game's web API (006_GARRAREX's WebServices): the Golem (UGC) service's routes. Its items are the
// seed's "golem_items" (id to {"version_id", "shop_proxy", "edit_proxy", "shop_data", "bundles": [{"bundle_id", "uri"}]});
// there are no UGC templates and no FTUE deeplinks.
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterGolemRoutes()
        {
            // GolemService.LookUp reads {"item": {...}}; an item it does not know fails the look-up.
            WithSession("glm/1/item/get/1", call => call.Data.GolemItems.TryGetValue(call.Text("item_id") ?? string.Empty, out JsonObject item)
                ? GameReply.Ok(new JsonObject { ["item"] = item.DeepClone() })
                : GameReply.Error(404, "item not found"));
            // UgcTemplateController reads {"<prefix>/<template id>": {"variant", "set"}}: none here.
            WithSession("glm/1/ugc_templates/1", call => GameReply.Ok(new JsonObject()));
            // SignUpFlow reads "deeplink"; no FTUE version has one, so the game keeps its own first scene.
            WithSession("glm/1/ftue_version/post/1", call => GameReply.Ok(new JsonObject { ["ftue_version"] = call.Text("ftue_version") }));
        }
    }
}
