using System;
using System.Threading.Tasks;
using StubServer.Game;
using Xunit;

namespace Tests.Apartment006
{
    /// <summary>
    /// Out-of-date apartments (G03): a public apartment its owner has not saved for 30 days is made private by the
    /// server (flagged reset_to_private); the front end tells the owner (State_FrontEnd's ApartmentOOD popup) and saves
    /// the apartment again without the flag; My Apartments then shows it private.
    /// </summary>
    public class OutOfDateTests
    {
        [Fact]
        public async Task AnApartmentNotSavedFor30DaysIsMadePrivateAndTheFrontEndTellsTheOwner()
        {
            await using GameServer server = await GameServer.StartAsync();
            GameWebModule module = GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                module.Data.Areas["3002"].SavedAt = DateTimeOffset.UtcNow.AddDays(-31).ToUnixTimeSeconds();
            }
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n"
                + "until Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil \"not updated for a while\"\nscreen\n");
            string popup = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 1));
            Assert.Contains("text \"Apartment\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/", popup);
            Assert.Contains("text \"Your apartment was not updated for a while, so it is private again.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/", popup);
            await SavedAsync(module);
            lock (module.Data.Lock)
            {
                Assert.Equal("private", (string)module.Data.Areas["3002"].Header["t"]);
                Assert.False((bool)module.Data.Areas["3002"].Header["reset_to_private"]);
            }

            // Confirmed, the front end goes on; My Apartments shows the loft private.
            player.Send("click ButtonHolder/Confirm\nuntil ContinueBtn\nclick ContinueBtn\nuntil no Panel_MarketFeed(Clone)\nuntil Panel_Frontend2(Clone)/TravelCell\n"
                + "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil \"text \\\"My first home\\\"\"\nscreen\n");
            string list = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
            Assert.Contains("text \"Private\"  @UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/TravelSceneInfo/accessTypeTxt", list);
            Assert.DoesNotContain("Panel_Popup(Clone)/RTPopup", list);
            player.End("quit\n");
        }

        /// <summary>Waits (5 s at most) until the owner's game has saved the loft again, without its reset flag.</summary>
        static async Task SavedAsync(GameWebModule module)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (module.Data.Lock)
                {
                    if (module.Data.Areas["3002"].Header["reset_to_private"]?.GetValue<bool>() == false) return;
                }
                await Task.Delay(100);
            }
        }
    }
}
