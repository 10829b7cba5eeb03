using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// The shop as a person uses it: the front end's Shop cell opens the storefronts (State_ShopFrontend, one cell per
    /// storefront of the configuration's ShopFrontend_V2), Clothing its categories (State_Shop) and a category its items
    /// from the item database, each with its price.
    /// </summary>
    public class ShopTests
    {
        const string Shop = "@UGUI(Clone)/Canvas/Panel_Shop(Clone)/";

        /// <summary>From the front end to the dresses of the Clothing storefront.</summary>
        internal const string ToTheDresses = "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nclick Cell_Clothing/Button\n"
            + "until Panel_Speech(Clone)/Overlay\nclick Panel_Speech(Clone)/Overlay\nuntil no Panel_Speech\nclick Container/Dresses/Btn\nuntil dress_gala_01/Btn\n";

        [Fact]
        public async Task TheStorefrontsLeadToACategorysItemsWithTheirPrices()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nscreen\n" + ToTheDresses.Substring(ToTheDresses.IndexOf("click Cell_Clothing", StringComparison.Ordinal)) + "screen\nquit\n");
            // The storefronts: one cell each (no sale runs, so no Sales cell).
            string front = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_ShopMaster [State_ShopFrontend]", front);
            foreach (string cell in new[] { "Clothing", "Bundles", "Apartments", "Wish List", "Avacoins" })
            {
                Assert.Contains("button \"" + cell + "\"  @UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)/ScrollRect/ContentGroup/", front);
            }
            Assert.DoesNotContain("Cell_Sales", front);
            // Clothing's categories, and the dresses with their price (the owned top and trousers are not listed).
            string dresses = PlayerRun.LastScreen(output);
            Assert.Contains("State_ShopMaster [State_ShopFrontend > State_Shop]", dresses);
            Assert.Contains("text \"Clothing\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", dresses);
            foreach (string category in new[] { "Tops", "Bottoms", "Dresses" })
            {
                Assert.Contains("button \"" + category + "\"  " + Shop + "RTCategoryScroller/CategoryScroller/Scroller/Container/" + category + "/Btn", dresses);
            }
            Assert.Contains("text \"25\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_gala_01/PELDENEXCost/TxtValue", dresses);
            Assert.DoesNotContain("top_basic_01/", dresses);
        }
    }
}
