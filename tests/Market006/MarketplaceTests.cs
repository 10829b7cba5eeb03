using System.Threading.Tasks;
using Xunit;

namespace Tests.Market006
{
    /// <summary>
    /// Browsing the player-made item marketplace (D01): the shop front's Marketplace cell opens State_Marketplace, whose
    /// item list shows the listings the server's browse answers (the seed's ugc_market, newest first) on one page.
    /// </summary>
    public class MarketplaceTests
    {
        const string Items = "@UGUI(Clone)/Canvas/Panel_MarketplaceItems(Clone)/";

        [Fact]
        public async Task TheShopsMarketplaceCellListsTheListingsTheServerBrowses()
        {
            await using GameServer server = await GameServer.StartAsync();
            string[] prints = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_dress_party_01/Btn\nscreen\n"
                + "click Panel_Marketplace(Clone)/BtnFilter\nuntil colour_filter/Btn\nclick colour_filter/Btn\nuntil \"button \\\"Red\\\"\"\n"
                + "click Red\nuntil \"button \\\"Apply\\\"  @\"\nclick Apply\nuntil no Panel_MarketplaceFilters\nuntil no ugc_top_tshirt_01/Btn\nscreen\n"
                + "click Panel_Marketplace(Clone)/BtnFilter\nuntil colour_filter/Btn\nclick colour_filter/Btn\nuntil \"button \\\"Black\\\"\"\nclick Black\n"
                + "until \"button \\\"Apply\\\"  @\"\nclick Apply\nuntil no Panel_MarketplaceFilters\nuntil ugc_top_jacket_01/Btn\nscreen\n"
                + "click Panel_Marketplace(Clone)/BtnFilter\nuntil style_filter/Btn\nclick style_filter/Btn\nuntil \"button \\\"Punk\\\"\"\nclick Punk\n"
                + "until \"button \\\"Apply\\\"  @\"\nclick Apply\nuntil no Panel_MarketplaceFilters\nuntil no ugc_dress_party_01/Btn\nscreen\n"
                + "click Panel_Marketplace(Clone)/BtnFilter\nuntil colour_filter/Btn\nclick colour_filter/Btn\nuntil \"button \\\"Black\\\"\"\nclick Black\n"
                + "until \"button \\\"Apply\\\"  @\"\nclick Apply\nuntil no Panel_MarketplaceFilters\nuntil \"No items here yet\"\nscreen\nquit\n").Split("=== screen: scene 'Main'");
            Assert.True(prints.Length > 5, string.Join("", prints));
            string screen = prints[^5];
            Assert.Contains("State_ShopMaster [State_ShopFrontend > State_Marketplace [State_MarketplaceItemBase]]", screen);
            Assert.Contains("text \"Marketplace\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/TxtTitle", screen);
            int tee = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_top_tshirt_01/Btn", System.StringComparison.Ordinal);
            int jacket = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_top_jacket_01/Btn", System.StringComparison.Ordinal);
            int gown = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_dress_evening_01/Btn", System.StringComparison.Ordinal);
            int dress = screen.IndexOf(Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/Btn", System.StringComparison.Ordinal);
            Assert.True(tee >= 0 && tee < jacket && jacket < gown && gown < dress, screen);
            Assert.Contains("text \"1/1\"  " + Items + "TxtPageCount", screen);
            Assert.DoesNotContain("No items here yet", screen);
            // The colour filter (Filter, Colours, Red, Apply) browses again with the colour's tag: the red dress only.
            string filtered = prints[^4];
            Assert.Contains(Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/Btn", filtered);
            Assert.DoesNotContain("ugc_dress_evening_01", filtered);
            Assert.Contains("button \"Filter 1\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/BtnFilter", filtered);
            // Two colours are alternatives: Red and Black list the red dress and the black jacket.
            string twoColours = prints[^3];
            Assert.Contains(Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/Btn", twoColours);
            Assert.Contains(Items + "ItemScroller/Scroller/Container/ugc_top_jacket_01/Btn", twoColours);
            Assert.DoesNotContain("ugc_top_tshirt_01", twoColours);
            Assert.Contains("button \"Filter 2\"", twoColours);
            // Another filter narrows: with the Punk style, the jacket alone.
            string narrowed = prints[^2];
            Assert.Contains(Items + "ItemScroller/Scroller/Container/ugc_top_jacket_01/Btn", narrowed);
            Assert.DoesNotContain("ugc_dress_party_01", narrowed);
            Assert.Contains("button \"Filter 3\"", narrowed);
            // Black taken off again, Red and Punk find nothing: the list's empty holder says so.
            string none = prints[^1];
            Assert.Contains("text \"No items here yet\"  " + Items + "ItemScroller/EmptyListInfo/TxtNoItems", none);
            Assert.DoesNotContain("ItemScroller/Scroller/Container/ugc_", none);
        }

        /// <summary>
        /// Wearing a player-made outfit (D04): a listing pressed is fetched (its item config, its template's variant and
        /// set archives from the CDN) and put on the avakin: the cell shows "Wearing", the item window its name.
        /// </summary>
        [Fact]
        public async Task AListingPressedIsFetchedFromItsTemplateAndWorn()
        {
            await using GameServer server = await GameServer.StartAsync();
            string screen = PlayerRun.LastScreen(PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_dress_party_01/Btn\nclick ugc_dress_party_01/Btn\nuntil ugc_dress_party_01/ImgSelected/Label\nscreen\nquit\n"));
            Assert.Contains("text \"Wearing\"  " + Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/ImgSelected/Label", screen);
            Assert.Contains("text \"Red Party Dress\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/ItemWindow/TxtItemName", screen);
            Assert.DoesNotContain("ugc_top_tshirt_01/ImgSelected", screen);
        }

        /// <summary>
        /// Buying a player-made item with craft coins (D02): the wallet read at the login (150) covers the tee (30), whose
        /// purchase the server takes ("Purchased!", the equip offer, the wallet down to 120); the gown (400) is more than
        /// the wallet, so the game refuses it before it asks the server: its not-enough-craft-coins pop-up, closed, leaves
        /// the gown unbought.
        /// </summary>
        [Fact]
        public async Task AListingWithinTheWalletIsBoughtAndOneDearerIsRefused()
        {
            const string Wallet = "@UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/Currency/currencyList/CraftCoins/currencyUI/counterUI/TxtValue";
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_top_tshirt_01/Btn\nclick ugc_top_tshirt_01/Btn\nuntil ugc_top_tshirt_01/ImgSelected/Label\nscreen\n"
                + "click Buy\nuntil ConfirmPanel/BtnAccept\nscreen\nclick ConfirmPanel/BtnAccept\nuntil Purchased!\nuntil \"text \\\"120\\\"  " + Wallet + "\"\nscreen\n"
                + "click ButtonHolder/Cancel\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click ugc_dress_evening_01/Btn\nuntil ugc_dress_evening_01/ImgSelected/Label\n"
                + "click Buy\nuntil ConfirmPanel/BtnAccept\nclick ConfirmPanel/BtnAccept\nuntil Panel_OnDemand(Clone)/CloseBtn\nscreen\n"
                + "click Panel_OnDemand(Clone)/CloseBtn\nuntil no Panel_OnDemand(Clone)\nscreen\nquit\n");
            string[] prints = output.Split("=== screen: scene 'Main'");
            string[] screens = prints[^5..];
            Assert.True(prints.Length > 5, output);
            Assert.Contains("text \"150\"  " + Wallet, screens[0]);
            Assert.Contains("text \"Buy this item?\"  @UGUI(Clone)/Canvas/Panel_MarketplacePurchase(Clone)/ConfirmPanel/TxtInfo", screens[1]);
            Assert.Contains("button \"Maybe later\"  @UGUI(Clone)/Canvas/Panel_MarketplacePurchase(Clone)/ConfirmPanel/BtnDecline", screens[1]);
            Assert.Contains("text \"Purchased!\"", screens[2]);
            Assert.Contains("text \"120\"  " + Wallet, screens[2]);
            Assert.Contains("text \"You don't have enough craft coins for this item.\"  @UGUI(Clone)/Canvas/Panel_OnDemand(Clone)/CategoryParent/IAPv2/TxtTitle", screens[3]);
            Assert.Contains("button \"Buy\"  @UGUI(Clone)/Canvas/Panel_Marketplace(Clone)/BtnBuy", screens[4]);
            Assert.Contains("text \"120\"  " + Wallet, screens[4]);
        }

        /// <summary>
        /// Wearing a player-made item bought (D04 after D02): the tee bought in the marketplace is, at the next start, among
        /// the player's owned items (the ownerships the server keeps) in the wardrobe's player-made category (Edit, Edit
        /// Style), without a price; pressed, it is worn, and Save keeps it in the avatar's outfit on the server.
        /// </summary>
        [Fact]
        public async Task AnItemBoughtIsAmongTheOwnedItemsInTheWardrobeAndIsWornThere()
        {
            const string Picker = "@UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/";
            await using GameServer server = await GameServer.StartAsync();
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_top_tshirt_01/Btn\nclick ugc_top_tshirt_01/Btn\nuntil ugc_top_tshirt_01/ImgSelected/Label\n"
                + "click Buy\nuntil ConfirmPanel/BtnAccept\nclick ConfirmPanel/BtnAccept\nuntil Purchased!\nquit\n");

            string output = PlayerRun.Run(server, PlayerRun.LogIn + "until Panel_Frontend2(Clone)/TravelCell 90s\n"
                + "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\nclick Edit Style\nuntil UGCAvacraft/Btn\nscreen\n"
                + "click UGCAvacraft/Btn\nuntil ugc_top_tshirt_01/Btn\nscreen\n"
                + "click ugc_top_tshirt_01/Btn\nuntil \"button \\\"Save\\\"\"\nclick BtnNext\nuntil no \"button \\\"Save\\\"\"\nscreen\nquit\n");
            string[] prints = output.Split("=== screen: scene 'Main'");
            Assert.True(prints.Length > 3, output);
            Assert.Contains("button \"Avacraft\"  @UGUI(Clone)/Canvas/Panel_ItemPickerCategories(Clone)/ItemScroller/Scroller/Container/UGCAvacraft/Btn", prints[^3]);
            Assert.Contains("button \"Hands\"  @UGUI(Clone)/Canvas/Panel_ItemPickerCategories(Clone)/ItemScroller/Scroller/Container/AvakinHands/Btn", prints[^3]);
            string owned = prints[^2];
            Assert.Contains("button \"Wear\"  " + Picker + "ugc_top_tshirt_01/Btn", owned);
            Assert.DoesNotContain("ugc_top_tshirt_01/Purchase", owned);
            Assert.DoesNotContain("ugc_top_tshirt_01/ImgSelected", owned);
            Assert.DoesNotContain("ugc_top_jacket_01", owned);
            string worn = prints[^1];
            Assert.Contains("text \"Wearing\"  " + Picker + "ugc_top_tshirt_01/ImgSelected/Label", worn);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Contains(data.Accounts[1001].Objects.Values, o => o["data"].ToJsonString().Contains("ugc_top_tshirt_01"));
            }
        }

        /// <summary>
        /// D01's pages: the game asks for as many listings a page as the served Avacraft marketplace entry's item_page_limit
        /// (100, as none is served); with 97 older listings added to the four, the list has two pages: Next shows the oldest
        /// alone ("2/2"), Previous the first page again.
        /// </summary>
        [Fact]
        public async Task NextAndPreviousPageThroughTheListings()
        {
            await using GameServer server = await GameServer.StartAsync();
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                System.Text.Json.Nodes.JsonArray listings = data.UgcMarket["listings"].AsArray();
                System.Text.Json.Nodes.JsonNode tee = System.Linq.Enumerable.First(listings, l => (string)l["item_id"] == "ugc_top_tshirt_01");
                for (int i = 0; i < 97; i++)
                {
                    System.Text.Json.Nodes.JsonNode older = tee.DeepClone();
                    older["item_id"] = "ugc_top_tshirt_old" + i;
                    older["date_added"] = 1700000000L + i;
                    listings.Add(older);
                }
            }
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until \"text \\\"1/2\\\"  " + Items + "TxtPageCount\"\nclick Panel_MarketplaceItems(Clone)/BtnNext\nuntil ugc_top_tshirt_old0/Btn\nscreen\n"
                + "click Panel_MarketplaceItems(Clone)/BtnPrev\nuntil ugc_top_tshirt_01/Btn\nquit\n");
            string second = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MarketplaceItems(Clone)/BtnPrev", System.StringComparison.Ordinal)));
            Assert.Contains("text \"2/2\"  " + Items + "TxtPageCount", second);
            Assert.DoesNotContain("ugc_top_tshirt_01/Btn", second);
            Assert.Contains("until: saw \"ugc_top_tshirt_01/Btn\"", output);
        }

        /// <summary>
        /// D04's for-sale items: the maker of listings (the seeded friend, account 1002, who listed the party dress and the
        /// jacket) has them among his items for sale (the ownerships the server keeps), so his marketplace shows them
        /// without a price, the others' items with theirs.
        /// </summary>
        [Fact]
        public async Task AMakersOwnListingsShowWithoutAPrice()
        {
            const string FriendLogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
                + "until EmailInputField/InputField\ntype EmailInputField/InputField friend@example.com\ntype PasswordInputField/InputField password2\n"
                + "click SubmitButton\n";
            await using GameServer server = await GameServer.StartAsync();
            string screen = PlayerRun.LastScreen(PlayerRun.Run(server, FriendLogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_dress_party_01/Btn\nwait 1s\nscreen\nquit\n"));
            Assert.Contains(Items + "ItemScroller/Scroller/Container/ugc_dress_party_01/Btn", screen);
            Assert.DoesNotContain("ugc_dress_party_01/Purchase", screen);
            Assert.DoesNotContain("ugc_top_jacket_01/Purchase", screen);
            Assert.Contains("text \"30\"  " + Items + "ItemScroller/Scroller/Container/ugc_top_tshirt_01/Purchase/GARRAREXCost/TxtValue", screen);
            Assert.Contains("text \"400\"  " + Items + "ItemScroller/Scroller/Container/ugc_dress_evening_01/Purchase/GARRAREXCost/TxtValue", screen);
        }
    }
}
