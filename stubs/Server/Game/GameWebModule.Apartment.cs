// Stand-in for the game's web API (006_GARRAREX's WebServices): the apartment's own rules beside the area routes
// (GameWebModule.Areas.cs): a public apartment its owner has not saved for GameWeb:Apartment:InactiveDays days
// (30 unless set) is out of date: the server makes it private and flags it reset_to_private for the owner's game.
using System;
using System.Text.Json.Nodes;
using Microsoft.Extensions.Configuration;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>Makes an out-of-date public apartment private, flagged reset_to_private until its owner saves it again.</summary>
        private void ResetOutOfDate(Area area)
        {
            int days = Settings.GetValue("GameWeb:Apartment:InactiveDays", 30);
            if ((string)area.Header["t"] == "public" && DateTimeOffset.UtcNow.ToUnixTimeSeconds() - area.SavedAt > days * 86400L)
            {
                area.Header["t"] = "private";
                area.Header["reset_to_private"] = true;
            }
        }
    }
}
