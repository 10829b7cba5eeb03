using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// A gated space (E07): the VIP Lounge's door (the room script's OfferGatedSpace, the SmartFox stand-in's back
    /// office) shows the player its entry requirements (Panel_GatedSpaceRequirements), each met or not by the items he
    /// owns as the web API keeps them, and Enter only once all are met; the zone refuses a join of the lounge to a
    /// player who does not meet them.
    /// </summary>
    public class GatedSpaceTests
    {
        const string Panel = "@UGUI(Clone)/Canvas/Panel_GatedSpaceRequirements(Clone)/";

        /// <summary>Sends the commands (ending with a screen print) and gives back the screen they end on.</summary>
        static async Task<string> Screen(PlayerRun player, string commands, int screens)
        {
            player.Send(commands + "screen\n");
            return PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", screens));
        }

        [Fact]
        public async Task TheRequirementsShowUnmet_TheMissingItemIsBoughtInTheShop_ThenTheyAreMetAndThePlayerEnters()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
            await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

            // The door: the lounge's one requirement (a silk blouse) is not met, so no Enter.
            Assert.True(zone.OfferGatedSpace("1001", SmartFoxZone.LoungeAreaId));
            string asked = await Screen(player, "until " + Panel + "TextTitle\n", 1);
            Assert.Contains("text \"VIP Lounge\"  " + Panel + "TextTitle", asked);
            Assert.Contains("text \"You don't meet this space's requirements yet.\"  " + Panel + "TextRequirements", asked);
            Assert.Contains("text \"0/1\"  " + Panel + "TextRequirementsCount", asked);
            Assert.Contains("button \"Wear a silk blouse\"  " + Panel + "ScrollerRequirements/Scroller/Container/Requirement(Clone)/Button", asked);
            Assert.DoesNotContain("ButtonEnterSpace", asked);

            // Closed; the blouse bought in the shop (the web API's purchase), the shop left for the room.
            string bought = await Screen(player, "click Panel_GatedSpaceRequirements(Clone)/BtnClose\nuntil no Panel_GatedSpaceRequirements(Clone)\n"
                + "click Panel_TopBar(Clone)/BtnShop/Btn\nuntil Cell_Clothing/Button\nclick Cell_Clothing/Button\n"
                + "until Container/Tops/Btn\nclick Container/Tops/Btn\nuntil top_silk_01/Btn\n"
                + "click top_silk_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\nuntil \"Purchased!\"\n"
                + "click ButtonHolder/Cancel\nuntil no Panel_Popup(Clone)/RTPopup\nclick Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\n"
                + "until Panel_Shop(Clone)/CloseButtonController/BtnClose\nclick Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil Cell_Clothing/Button\n"
                + "press escape\nuntil \"game states: none\"\n", 2);
            Assert.Contains("game states: none (app state Live)", bought);

            // The door again: met, Enter offered; Enter takes the player into the lounge.
            Assert.True(zone.OfferGatedSpace("1001", SmartFoxZone.LoungeAreaId));
            string met = await Screen(player, "until \"text \\\"1/1\\\"\"\n", 3);
            Assert.Contains("text \"You meet every requirement.\"  " + Panel + "TextSelectRequirement", met);
            Assert.Contains("button \"Enter\"  " + Panel + "ButtonEnterSpace", met);
            Assert.DoesNotContain("TextRequirements\n", met);
            player.Send("click ButtonEnterSpace\nuntil no Panel_GatedSpaceRequirements(Clone)\n");
            for (int i = 0; i < 600 && !zone.UsersIn("area_4_0").Contains("1001"); i++)
            {
                await Task.Delay(100);
            }
            Assert.Contains("1001", zone.UsersIn("area_4_0"));
            string inside = PlayerRun.LastScreen(player.End(PlayerRun.InRoom + "screen\nquit\n"));
            Assert.Contains("game states: none (app state Live)", inside);
            Assert.DoesNotContain("Panel_GatedSpaceRequirements", inside);
        }

        [Fact]
        public async Task TheZoneRefusesTheLoungeToAPlayerWithoutItsItems_AndLetsInOneWhoHasThem()
        {
            await using GameServer server = await GameServer.StartAsync();
            var heard = new List<Dictionary<string, object>>();
            SmartFoxClient friend = Sfs.Join(server, "1002", 1, heard);
            try
            {
                lock (heard) heard.Clear();
                friend.SendXtMessage("me", "rr", new Hashtable { { "id", SmartFoxZone.LoungeAreaId }, { "ri", 0 } });
                Sfs.PumpUntil(friend, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "rr"); });
                Dictionary<string, object> refused;
                lock (heard) refused = heard.Find(h => (string)h["r"] == "rr");
                Assert.Equal("requirements_not_met", refused["e"]);
                Assert.Equal("area_1_0", friend.GetActiveRoom().GetName());

                // The blouse given to her (the web API's items): now she may enter.
                StubServer.Game.GameWebModule module = StubServer.Game.GameWebModule.Of(server.App);
                lock (module.Data.Lock) module.Data.Accounts[1002].Items.Add("top_silk_01");
                friend.SendXtMessage("me", "rr", new Hashtable { { "id", SmartFoxZone.LoungeAreaId }, { "ri", 0 } });
                Sfs.PumpUntil(friend, () => friend.GetActiveRoom()?.GetName() == "area_4_0");
            }
            finally
            {
                friend.Disconnect();
            }
        }
    }
}
