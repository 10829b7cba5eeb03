using System;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L08 the build machine: the front end's Build opens the player's machines (an idle one); the shop's viewer of a
    /// build item (the Knitted top) offers Build, which opens the machine with the item; its Build takes the price and
    /// starts the build (the time left counts down); once done, Collect gives the item, shown as awarded, and the machine
    /// is idle again. The server refuses a second build on a busy machine and a collect before the build is done.
    /// </summary>
    public class BuildMachineTests
    {
        const string Cell = "@UGUI(Clone)/Canvas/Panel_BuildMachine(Clone)/Scroller/Scroller/Container/BuildMachine(Clone)/";

        [Fact]
        public async Task AnItemIsBuiltFromTheShopAndCollectedWhenDone()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/BuildMachineCell\nuntil \"Idle\" 30s\nscreen\nclick Panel_BuildMachine(Clone)/BtnBack\nuntil no Panel_BuildMachine(Clone)\n"
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nclick Cell_Clothing/Button\n"
                + "until Container/Tops/Btn\nclick Container/Tops/Btn\nuntil top_knit_01/Btn\nclick top_knit_01/Btn\n"
                + "until DefaultPurchaseView/BtnBuild\nwait 1s\nclick DefaultPurchaseView/BtnBuild\nuntil \"Build 120\" 30s\nscreen\n"
                + "click BtnFull\nuntil \" left\" 30s\nscreen\nuntil Collect 60s\nscreen\nclick BtnFull\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 30s\nscreen\nquit\n");

            string idle = GetScreen(output, "until: saw \"Idle\"");
            Assert.Contains("text \"Idle\"  " + Cell + "TxtTitle", idle);
            // L07: the build-time advert has no video to offer.
            Assert.Contains("text \"No video available right now\"  @UGUI(Clone)/Canvas/Panel_BuildMachine(Clone)/AdvertText", idle);
            string ready = GetScreen(output, "until: saw \"Build 120\"");
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_ShopMaster [State_ShopFrontend > State_Shop > State_ItemPreview] > State_BuildMachine", ready);
            Assert.Contains("text \"Knitted top\"  " + Cell + "TxtTitle", ready);
            Assert.Contains("text \"3s\"  " + Cell + "TxtDescription", ready);
            Assert.Contains("button \"Build 120\"  " + Cell + "FullButton/BtnFull", ready);
            // Started: the price is taken and the time left shows, with nothing to press.
            string building = GetScreen(output, "until: saw \" left\"");
            Assert.Contains("text \"4,930\"", building);
            Assert.Contains(Cell + "Timer/TxtTimerDescription", building);
            Assert.DoesNotContain(Cell + "FullButton/BtnFull", building);
            Assert.Contains("button \"Collect\"  " + Cell + "FullButton/BtnFull", GetScreen(output, "until: saw \"Collect\""));
            // Collected: the item is awarded and the machine is idle again.
            string collected = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Knitted top\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ShopItemUI/single/TxtName", collected);
            Assert.Contains("text \"Idle\"  " + Cell + "TxtTitle", collected);

            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (HttpStatusCode status, JsonObject profile) = await Chat006.MailTests.Call(server, "profile/1/profile/1/get", null, player);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Contains("top_knit_01", profile.ToJsonString());
        }

        [Fact]
        public async Task ABusyMachineTakesNoOtherBuild_AndNothingIsCollectedBeforeItIsDone()
        {
            await using GameServer server = await GameServer.StartAsync();
            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (HttpStatusCode status, _) = await Chat006.MailTests.Call(server, "build/1/machine/1/collect", new { machine_id = "machine_1001_1" }, player);
            Assert.Equal(HttpStatusCode.Conflict, status);
            (status, _) = await Chat006.MailTests.Call(server, "build/1/machine/1/start", new { machine_id = "machine_1001_1", item_id = "top_tank_01" }, player);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            (status, JsonObject started) = await Chat006.MailTests.Call(server, "build/1/machine/1/start", new { machine_id = "machine_1001_1", item_id = "top_knit_01" }, player);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal("top_knit_01", (string)started["machines"][0]["item_id"]);
            (status, _) = await Chat006.MailTests.Call(server, "build/1/machine/1/start", new { machine_id = "machine_1001_1", item_id = "top_knit_01" }, player);
            Assert.Equal(HttpStatusCode.Conflict, status);
            (status, _) = await Chat006.MailTests.Call(server, "build/1/machine/1/collect", new { machine_id = "machine_1001_1" }, player);
            Assert.Equal(HttpStatusCode.Conflict, status);
            string friend = await Chat006.MailTests.Login(server, "friend@example.com", "password2");
            (status, _) = await Chat006.MailTests.Call(server, "build/1/machine/1/start", new { machine_id = "machine_1001_1", item_id = "top_knit_01" }, friend);
            Assert.Equal(HttpStatusCode.NotFound, status);
        }

        static string GetScreen(string output, string line)
        {
            int at = output.IndexOf(line, StringComparison.Ordinal);
            Assert.True(at >= 0, "the output lacks: " + line);
            int screen = output.IndexOf("=== screen", at, StringComparison.Ordinal);
            int end = output.IndexOf("game states:", screen, StringComparison.Ordinal);
            end = output.IndexOf('\n', end);
            return output.Substring(screen, end - screen);
        }
    }
}
