// Stand-in for the game's web API (006_GARRAREX's WebServices): the Golem (UGC) service's routes. Its items are the
// seed's "golem_items" (id to {"version_id", "shop_proxy", "edit_proxy", "shop_data", "bundles": [{"bundle_id", "uri"}]});
// the UGC templates are the seed's ugc_market "templates" (id to {"variant", "set"}: archives under the CDN); there are
// no FTUE deeplinks.
using System.Collections.Generic;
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
            // UgcTemplateController reads {"<prefix>/<template id>": {"variant", "set"}}: the seed's ugc_market "templates",
            // their archives on this server's CDN.
            WithSession("glm/1/ugc_templates/1", call => GameReply.Ok(UgcTemplates(call)));
            // SignUpFlow reads "deeplink"; no FTUE version has one, so the game keeps its own first scene.
            WithSession("glm/1/ftue_version/post/1", call => GameReply.Ok(new JsonObject { ["ftue_version"] = call.Text("ftue_version") }));
        }

        /// <summary>Each UGC template under "avacraft/<id>", its variant and set archives' addresses on this server's CDN.</summary>
        private static JsonObject UgcTemplates(GameCall call)
        {
            string cdn = call.Context.Request.Scheme + "://" + call.Context.Request.Host + "/cdn/";
            var templates = new JsonObject();
            if (call.Data.UgcMarket["templates"] is JsonObject kept)
            {
                foreach (KeyValuePair<string, JsonNode> template in kept)
                {
                    templates["avacraft/" + template.Key] = new JsonObject
                    {
                        ["variant"] = cdn + (string)template.Value["variant"],
                        ["set"] = cdn + (string)template.Value["set"]
                    };
                }
            }
            return templates;
        }
    }
}
