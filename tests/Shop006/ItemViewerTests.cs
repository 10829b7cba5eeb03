using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// The item viewer's moods and furniture view, from the storefronts' search (the tourist owns neither item): eyes
    /// show the Mood button (mood-affected slots), which moves the avatar to the next mood, and the zoom (out of the eyes' slot and
    /// back in); a furniture item opens in the
    /// furniture camera mode with its name and price, and no Mood button; back in the results, the wooden floor loads its
    /// bundle onto the stage too, and a search from the results for the Pup loads the petkin's bundle, then one for the Kitten its own. (A second search from the same storefront
    /// does not open here, so each is its own session.) An item with a brand (the Gala dress) shows the brand button,
    /// which opens the brand's page.
    /// </summary>
    public class ItemViewerTests
    {
        internal const string LogInAsTourist = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until EmailInputField/InputField\ntype EmailInputField/InputField tourist@example.com\ntype PasswordInputField/InputField password33\nclick SubmitButton\n";

        const string Viewer = "@UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/";

        const string Search = "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nclick SearchController/BtnSearch\n"
            + "type Panel_ShopFrontend2(Clone)/BottomBarController/SearchController/Input ";

        [Fact]
        public async Task EyesOfferTheMoods()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, LogInAsTourist + PlayerRun.ToTheFrontEnd + Search + "bright\nuntil \"1 results\"\nclick eyes_010/Btn\n"
                + "until \"Bright eyes\" 60s\nuntil Panel_ShopItemViewer(Clone)/BtnMood\nscreen\nclick Panel_ShopItemViewer(Clone)/BtnMood\n"
                + "click Panel_ShopItemViewer(Clone)/BtnZoomOut\nuntil Panel_ShopItemViewer(Clone)/BtnZoomIn\nscreen\nquit\n");
            string eyes = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BtnMood", StringComparison.Ordinal)));
            Assert.Contains("State_ShopSearch > State_ItemPreview]", eyes);
            Assert.Contains("text \"Bright eyes\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/TxtItemName", eyes);
            Assert.Contains("button \"BtnMood\"  " + Viewer + "BtnMood", eyes);
            Assert.Contains("button \"BtnZoomOut\"  " + Viewer + "BtnZoomOut", eyes);
            // Zoomed out (the camera leaves the eyes' slot), the viewer offers the zoom back in.
            Assert.DoesNotContain("BtnZoomOut", PlayerRun.LastScreen(output));
            // The next mood: the viewer stays, its Mood button with it.
            Assert.Contains("button \"BtnMood\"  " + Viewer + "BtnMood", PlayerRun.LastScreen(output));
        }

        [Fact]
        public async Task FurnitureOpensInTheFurnitureView()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output;
            using (PlayerRun player = PlayerRun.Start(server))
            {
                player.Send(LogInAsTourist + PlayerRun.ToTheFrontEnd + Search + "wood\nuntil floor_wood_01/Btn\nclick chair_wood_01/Btn\n"
                    + "until \"Wooden chair\" 60s\nuntil DefaultPurchaseView/BtnBuy\nscreen\n");
                await player.SeenAsync("ItemViewer changed state: Active");
                // Back to the results, the wooden floor (a wall or floor shows its bundle's texture on the preview model).
                player.Send("click Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil no Panel_ShopItemViewer(Clone)\nclick floor_wood_01/Btn\n"
                    + "until \"Wooden floor\" 60s\n");
                await player.SeenAsync("ItemViewer changed state: Active", 2);
                // Back again, a search from the results for the Pup: the petkin's viewer loads its bundle on the stage the floor left.
                player.Send("click Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil no Panel_ShopItemViewer(Clone)\n"
                    + "click Panel_Shop(Clone)/BottomBarController/SearchController/BtnSearch\ntype Panel_Shop(Clone)/BottomBarController/SearchController/Input pup\n"
                    + "until petkin_pup_01/Btn\nclick petkin_pup_01/Btn\nuntil \"Pup\" 60s\n");
                await player.SeenAsync("ItemViewer changed state: Active", 3);
                // Back again, a second on (the game's secondsBetweenSearches), a search for the Kitten: the other petkin loads its own bundle too.
                player.Send("click Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil no Panel_ShopItemViewer(Clone)\nwait 1s\n"
                    + "retype Panel_Shop(Clone)/BottomBarController/SearchController/Input kitten\nuntil petkin_kitten_01/Btn\nclick petkin_kitten_01/Btn\n"
                    + "until \"Kitten\" 60s\nuntil DefaultPurchaseView/BtnBuy\n");
                await player.SeenAsync("ItemViewer changed state: Active", 4);
                output = player.End("screen\nquit\n");
            }
            string chair = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("Camera: Mode Change Happened - Mode:ItemViewerFurniture", output);
            Assert.Contains("text \"200\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/ObjPurchaseInfo/Cost/TxtValue", chair);
            Assert.Contains("button \"Buy\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/BtnBuy", chair);
            Assert.DoesNotContain("BtnMood", chair);
            // The floor's bundle is in the CDN's platform folder and its mainAsset is on the stage, as the chair's.
            Assert.Contains("standalone/content/furniture/floor_wood_01.assetbundle finished with status Success_Downloaded", output);
            Assert.DoesNotContain("Error: Resource Request", output);
            Assert.DoesNotContain("Error: ItemViewer - ", output);
            // The Pup's bundle is the petkin's own (the Petkin folder, .pkn), loaded by the viewer the furniture left off.
            Assert.Contains("standalone/Petkin/petkin_pup_01.pkn finished with status Success_Downloaded", output);
            Assert.DoesNotContain("the game object 'ItemViewer' is inactive", output);
            // The Kitten, a petkin as the Pup, loads its own bundle in the viewer with its name, price and Buy, not the unknown-item panel.
            string kitten = PlayerRun.LastScreen(output);
            Assert.Contains("standalone/Petkin/petkin_kitten_01.pkn finished with status Success_Downloaded", output);
            Assert.Contains("text \"Kitten\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/TxtItemName", kitten);
            Assert.Contains("text \"400\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/ObjPurchaseInfo/Cost/TxtValue", kitten);
            Assert.Contains("button \"Buy\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/BtnBuy", kitten);
            Assert.DoesNotContain("Panel_ShopUnknownItem", output);
        }

        [Fact]
        public async Task TheBrandButtonOpensTheBrandsPage()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ShopTests.ToTheDresses
                + "click dress_gala_01/Btn\nuntil DefaultPurchaseView/BtnBrand\nclick DefaultPurchaseView/BtnBrand\nuntil Container/brand_front_row/Btn\nscreen\nquit\n");
            string brand = PlayerRun.LastScreen(output);
            Assert.Contains("State_Shop > State_ItemPreview > State_Shop]", brand);
            Assert.Contains("text \"Brands\"  @UGUI(Clone)/Canvas/Panel_Shop(Clone)/RTHeader/RTTxtHeader/TxtHeader", brand);
            Assert.Contains("button \"Front Row\"  @UGUI(Clone)/Canvas/Panel_Shop(Clone)/RTCategoryScroller/CategoryScroller/Scroller/Container/brand_front_row/Btn", brand);
            Assert.Contains("@UGUI(Clone)/Canvas/Panel_Shop(Clone)/ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_gala_01/", brand);
        }
    }
}
