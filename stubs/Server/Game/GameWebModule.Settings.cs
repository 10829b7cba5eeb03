// Stand-in for the game's web API (006_GARRAREX's WebServices): support (the Helpshift link request keeps the ticket
// it is given, its fields and custom fields, and answers the link of the support page that shows it).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterSettingsRoutes()
        {
            Public("auth/1/helpshift/1/qrcode", HelpshiftLink);
        }

        /// <summary>
        /// auth/1/helpshift/1/qrcode: the form the game sends (app_id, uid, language, name, help_faq or help_section,
        /// custom_fields as JSON) is kept as a support ticket of the player (none signed in for a ban's Dispute: its uid names
        /// him); the answer's url opens it.
        /// </summary>
        private GameReply HelpshiftLink(GameCall call)
        {
            var ticket = new JsonObject
            {
                ["id"] = call.Data.SupportTickets.Count + 1,
                ["user_id"] = call.Account?.UserId,
            };
            foreach (KeyValuePair<string, JsonNode> field in call.Body)
            {
                ticket[field.Key] = field.Key == "custom_fields" && JsonNode.Parse(call.Text(field.Key)) is JsonObject fields ? fields : field.Value?.DeepClone();
            }
            call.Data.SupportTickets.Add(ticket);
            string host = call.Context.Request.Scheme + "://" + call.Context.Request.Host;
            return GameReply.Ok(new JsonObject { ["url"] = host + "/cdn/support/ticket.html?id=" + ticket["id"] });
        }
    }
}
