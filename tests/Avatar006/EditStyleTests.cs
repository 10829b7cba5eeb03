using System.Threading.Tasks;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// B01 as the player does it: the top bar's Edit (State_EditAvakin, its front page), Edit Style (the item picker on the
    /// avatar's categories), Tops, the owned tank top put on and saved (the server keeps the avatar's outfit object); a
    /// blouse not owned is only tried on: Save offers to buy it. A new start shows the saved look: the tank top is worn;
    /// the blouse bought at the offer is worn and saved.
    /// </summary>
    public class EditStyleTests
    {
        /// <summary>From the front end to the item picker's tops.</summary>
        internal const string ToTheTops = "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\nclick Edit Style\nuntil AvakinTop/Btn\n"
            + "click AvakinTop/Btn\nuntil top_tank_01/Btn\n";

        /// <summary>A second login the same day goes straight to the front end's main panel.</summary>
        internal const string AgainToTheFrontEnd = "until Panel_Frontend2(Clone)/TravelCell 90s\n";

        const string Save = "\"button \\\"Save\\\"\"";

        [Fact]
        public async Task AnOwnedTopIsWornAndSavedAndOneNotOwnedIsOfferedForSale()
        {
            await using GameServer server = await GameServer.StartAsync();

            string first = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheTops + "screen\n"
                + "click top_tank_01/Btn\nuntil " + Save + "\nclick BtnNext\nuntil no " + Save + "\nscreen\n"
                + "click top_silk_01/Btn\nuntil " + Save + "\nclick BtnNext\nuntil Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\nscreen\nquit\n");
            // The avatar's own categories; the seeded outfit's top is worn.
            string tops = FirstScreenAfter(first, "until: saw \"top_tank_01/Btn\"");
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_basic_01/ImgSelected/Label", tops);
            Assert.Contains("text \"300\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_silk_01/Purchase/GARRAREXCost/TxtValue", tops);
            Assert.Contains("[Avakin] Outfit is different", first);
            string saved = FirstScreenAfter(first, "until: gone \"button \"Save\"\"");
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_tank_01/ImgSelected/Label", saved);
            Assert.DoesNotContain("top_basic_01/ImgSelected", saved);
            string offer = PlayerRun.LastScreen(first);
            Assert.Contains("text \"You don't own this item yet: buy it or take it off?\"", offer);
            Assert.Contains("text \"300\"  @UGUI(Clone)/Canvas/Panel_ItemPickerPurchase(Clone)/ConfirmPanel/CostRoot/Cost/TxtValue", offer);
            Assert.Contains("button \"Buy\"", offer);

            // A new start shows the tank top worn; then the blouse is bought at the offer, worn and saved.
            string again = PlayerRun.Run(server, PlayerRun.LogIn + AgainToTheFrontEnd + ToTheTops + "screen\n"
                + "click top_silk_01/Btn\nuntil " + Save + "\nclick BtnNext\nuntil Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\n"
                + "click Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\nuntil no " + Save + "\nscreen\n"
                + "click Panel_ItemPicker(Clone)/BtnRecent\nuntil no top_knit_01/Btn\nscreen\nquit\n");
            string look = FirstScreenAfter(again, "until: saw \"top_tank_01/Btn\"");
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_tank_01/ImgSelected/Label", look);
            Assert.DoesNotContain("top_basic_01/ImgSelected", look);
            string bought = PlayerRun.LastScreen(again.Substring(0, again.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/BtnRecent", System.StringComparison.Ordinal)));
            // The picker's Recent lists the items picked, the blouse alone.
            string recent = PlayerRun.LastScreen(again);
            Assert.Contains("Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_silk_01/Btn", recent);
            Assert.DoesNotContain("top_tank_01/Btn", recent);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_silk_01/ImgSelected/Label", bought);
            Assert.DoesNotContain("Panel_ItemPickerPurchase", bought);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Contains(data.Accounts[1001].Objects.Values, o => (string)o["type"] == "Outfit" && o["data"].ToJsonString().Contains("top_silk_01"));
            }
        }

        /// <summary>
        /// B01's buy offer: a blouse not owned, tried on, then Save; the offer's Remove takes it off (the top worn before is
        /// on again) and the save goes on without it: the server's outfit holds no blouse. Leaving with a change not saved
        /// asks first.
        /// </summary>
        [Fact]
        public async Task ATopNotOwnedIsTakenOffAtTheOfferAndNotSaved()
        {
            await using GameServer server = await GameServer.StartAsync();

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheTops
                + "click top_silk_01/Btn\nuntil " + Save + "\nclick BtnNext\nuntil Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnDecline\n"
                + "click Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnDecline\nuntil no Panel_ItemPickerPurchase(Clone)\nuntil top_basic_01/ImgSelected\nuntil \"text \\\"Basic top\\\"\"\nscreen\n"
                + "click top_tank_01/Btn\nuntil " + Save + "\nclick Panel_ItemPicker(Clone)/BtnBack\nuntil Panel_ItemPickerCategories(Clone)/ItemScroller\n"
                + "click Panel_ItemPicker(Clone)/BtnBack\nuntil \"Leave without saving your changes?\"\nquit\n");
            string after = FirstScreenAfter(output, "until: saw \"text \"Basic top\"\"");
            Assert.DoesNotContain("Panel_ItemPickerPurchase", after);
            Assert.Contains("text \"Basic top\"  @UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/ItemWindow/TxtItemName", after);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_basic_01/ImgSelected/Label", after);
            Assert.DoesNotContain("top_silk_01/ImgSelected", after);
            Assert.Contains("until: saw \"Leave without saving your changes?\"", output);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.DoesNotContain(data.Accounts[1001].Objects.Values, o => o["data"].ToJsonString().Contains("top_silk_01"));
            }
        }

        /// <summary>B01's animation sets: Animations lists the owned set; chosen and saved, the server keeps it in the avatar's body, and a new start marks it worn.</summary>
        [Fact]
        public async Task AnAnimationSetIsChosenAndSaved()
        {
            await using GameServer server = await GameServer.StartAsync();

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\n"
                + "click Animations\nuntil animset_casual_01/Btn\nscreen\nclick animset_casual_01/Btn\nuntil " + Save + "\nscreen\nclick BtnNext\nuntil no " + Save + "\nquit\n");
            Assert.Contains("text \"Casual walk\"  @UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/ItemWindow/TxtItemName", FirstScreenAfter(output, "until: saw " + Save.Replace("\\\"", "\"")));
            Assert.Contains("[Avakin] Root is different", output);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Contains(data.Accounts[1001].Objects.Values, o => (string)o["type"] == "AvakinBody" && o["data"].ToJsonString().Contains("\"key\":\"set\",\"id\":\"animset_casual_01\""));
            }

            // A new start: the set saved is marked as the one worn.
            string again = PlayerRun.Run(server, PlayerRun.LogIn + AgainToTheFrontEnd + "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\n"
                + "click Animations\nuntil animset_casual_01/ImgSelected\nscreen\nquit\n");
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/animset_casual_01/ImgSelected/Label", FirstScreenAfter(again, "until: saw \"animset_casual_01/ImgSelected\""));
        }

        /// <summary>The first screen printed after the line that holds this text.</summary>
        internal static string FirstScreenAfter(string output, string text)
        {
            int at = output.IndexOf(text, System.StringComparison.Ordinal);
            Assert.True(at >= 0, "not seen: " + text);
            int start = output.IndexOf("=== screen:", at, System.StringComparison.Ordinal);
            Assert.True(start >= 0, "no screen after: " + text);
            int end = output.IndexOf("game states:", start, System.StringComparison.Ordinal);
            return output.Substring(start, end - start);
        }
    }
}
