using System;
using System.Linq;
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
            + "until Container/Dresses/Btn\nclick Container/Dresses/Btn\nuntil dress_gala_01/Btn\n";

        [Fact]
        public async Task TheStorefrontsLeadToACategorysItemsWithTheirPrices()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nuntil Cell_Avacoins/SaleObject/TxtSale\nscreen\n" + ToTheDresses.Substring(ToTheDresses.IndexOf("click Cell_Clothing", StringComparison.Ordinal)) + "screen\n"
                + "click Container/Tops/Btn\nuntil top_silk_01/Btn\nclick ControlParent/SortObject\nuntil \"Price: high to low\"\nscreen\nclick \"Price: high to low\"\nuntil no Panel_Sorting(Clone)/PanelParent\nscreen\n"
                + "click ControlParent/FiltersObject\nuntil currencyParent/Btn\nclick currencyParent/Btn\nuntil \"button \\\"Gems\\\"\"\nclick Gems\nuntil \"Currency Gems\"\nscreen\nclick BtnApply\nuntil EmptyItemState/Button\nuntil \"Filters (1): Gems\"\nscreen\n"
                + "click EmptyItemState/Button\nuntil top_silk_01/Btn\nclick ControlParent/OwnershipObject\nuntil Panel_Ownership(Clone)/PanelParent\nclick Panel_Ownership(Clone)/PanelParent/ListParent/Prefab(Clone)/Btn#2\nuntil top_basic_01/Btn\nscreen\n"
                + "click Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil Cell_Furniture/Button\nclick Cell_Furniture/Button\nuntil chair_wood_01/Btn\nscreen\nclick chair_wood_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nscreen\n"
                + "click DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\nuntil \"Purchased!\"\nscreen\nclick Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil Panel_Shop(Clone)/CloseButtonController/BtnClose\n"
                + "click Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil Cell_Petkins/Button\nclick Cell_Petkins/Button\nuntil \"text \\\"Petkins\\\"  @UGUI(Clone)/Canvas/Panel_Shop\"\nuntil Panel_Shop(Clone)/BottomBarController/ControlParent/OwnershipObject\nclick ControlParent/OwnershipObject\n"
                + "until Panel_Ownership(Clone)/PanelParent\nclick Panel_Ownership(Clone)/PanelParent/ListParent/Prefab(Clone)/Btn#2\nuntil petkin_pup_01/Btn\nuntil petkin_kitten_01/Btn\nscreen\nquit\n");
            // The storefronts: one cell each (no sale runs, so no Sales cell).
            string front = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_ShopMaster [State_ShopFrontend]", front);
            foreach (string cell in new[] { "Clothing", "Bundles", "Apartments", "Furniture", "Petkins", "Wish List", "Avacoins", "Brands" })
            {
                Assert.Contains("button \"" + cell + "\"  @UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)/ScrollRect/ContentGroup/", front);
            }
            Assert.DoesNotContain("Cell_Sales", front);
            // A coin pack offer whose alert has begun (the seed's gems pack) marks the Avacoins storefront.
            Assert.Contains("text \"Sale\"  @UGUI(Clone)/Canvas/Panel_ShopFrontend2(Clone)/ScrollRect/ContentGroup/ShopGroup_2/Content/Cell_Avacoins/SaleObject/TxtSale", front);
            // Clothing's categories, and the dresses with their price (the owned top and trousers are not listed).
            string dresses = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/RTCategoryScroller/CategoryScroller/Scroller/Container/Tops", StringComparison.Ordinal)));
            Assert.Contains("State_ShopMaster [State_ShopFrontend > State_Shop]", dresses);
            Assert.Contains("text \"Clothing\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", dresses);
            foreach (string category in new[] { "Tops", "Bottoms", "Dresses" })
            {
                Assert.Contains("button \"" + category + "\"  " + Shop + "RTCategoryScroller/CategoryScroller/Scroller/Container/" + category + "/Btn", dresses);
            }
            Assert.Contains("text \"25\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_gala_01/PELDENEXCost/TxtValue", dresses);
            Assert.DoesNotContain("top_basic_01/", dresses);
            // A category with items shows no blank button of the empty-category state beside them.
            Assert.DoesNotContain("EmptyCategoryState/Button", dresses);
            // Sort: the orders on offer, the current one first; by price, high to low, the Silk blouse (300) comes before the Knitted top (120).
            string sorts = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Sorting(Clone)", StringComparison.Ordinal)));
            Assert.Contains("text \"Default\"  @UGUI(Clone)/Canvas/Panel_Sorting(Clone)/PanelParent/TxtSortingCurrent", sorts);
            Assert.Contains("button \"Name: A to Z\"  @UGUI(Clone)/Canvas/Panel_Sorting(Clone)/PanelParent/ListParent/Prefab(Clone)/Btn", sorts);
            Assert.True(sorts.IndexOf("top_knit_01/Btn", StringComparison.Ordinal) < sorts.IndexOf("top_silk_01/Btn", StringComparison.Ordinal), "the default order");
            string sorted = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/BottomBarController/ControlParent/FiltersObject", StringComparison.Ordinal)));
            Assert.True(sorted.IndexOf("top_silk_01/Btn", StringComparison.Ordinal) < sorted.IndexOf("top_knit_01/Btn", StringComparison.Ordinal), "high to low");
            // Filters: the currencies; gems only leaves no top, and the empty grid offers to clear the filter, which lists them again.
            string none = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/EmptyItemState/Button", StringComparison.Ordinal)));
            Assert.Contains("button \"Clear filters\"  " + Shop + "EmptyItemState/Button", none);
            Assert.Contains("text \"Filters (1): Gems\"  " + Shop + "ObjFilterApplied/TxtFilterApplied", none);
            Assert.DoesNotContain("top_silk_01/", none);
            string filters = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Filters(Clone)/BtnApply", StringComparison.Ordinal)));
            Assert.Contains("State_Shop > State_Filter]", filters);
            Assert.Contains("button \"Currency Gems\"  @UGUI(Clone)/Canvas/Panel_Filters(Clone)/FiltersScroller/Scroller/Container/currencyParent/Btn", filters);
            Assert.Contains("button \"Coins\"  @UGUI(Clone)/Canvas/Panel_Filters(Clone)/FiltersScroller/Scroller/Container/currency/ElementParent/ElementPrefab(Clone)", filters);
            // Ownership: the owned tops in place of the unowned.
            string owned = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/CloseButtonController/BtnClose", StringComparison.Ordinal)));
            Assert.Contains(Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/top_basic_01/Btn", owned);
            Assert.Contains(Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/top_tank_01/Btn", owned);
            Assert.DoesNotContain("top_silk_01/", owned);
            Assert.Contains("button \"Gender Female\"  " + Shop + "BottomBarController/ControlParent/GenderToggle", owned);
            // Furniture lists the item database's furniture (the owned sofa aside); a cell opens the viewer, whose Buy buys it.
            string furniture = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/chair_wood_01/Btn", StringComparison.Ordinal)));
            Assert.Contains("text \"Furniture\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", furniture);
            Assert.Contains("text \"300\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/radio_avabeats_01/PELDENEXCost/TxtValue", furniture);
            Assert.Contains("text \"200\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/chair_wood_01/PELDENEXCost/TxtValue", furniture);
            string chair = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/RightPanelGO/RtRightPanel/DefaultPurchaseView/BtnBuy", StringComparison.Ordinal)));
            Assert.Contains("State_Shop > State_ItemPreview]", chair);
            Assert.Contains("text \"Wooden chair\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/RightPanelGO/RtRightPanel/DefaultPurchaseView/TxtItemName", chair);
            string bought = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("text \"Purchased!\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", bought);
            Assert.Contains("chair_wood_01", StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1001].Items);
            // Petkins lists the Pup and the Kitten (owned by this player, so under Owned).
            string pets = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Petkins\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", pets);
            Assert.Contains("text \"500\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/petkin_pup_01/PELDENEXCost/TxtValue", pets);
            Assert.Contains("text \"400\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/petkin_kitten_01/PELDENEXCost/TxtValue", pets);
        }
    
        [Fact]
        public async Task AnItemIsBoughtWithGemsAndOneDearerThanTheBalanceIsRefused()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Viewer = "@UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheDresses
                + "click dress_gala_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nuntil \"text \\\"100\\\"  " + Viewer + "GARRAREXCurrency/currencyList/Gems\"\nscreen\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nscreen\nclick BtnConfirm\n"
                + "until \"Purchased!\"\nuntil \"equip it now?\"\nscreen\nclick ButtonHolder/Cancel\nuntil no Panel_Popup(Clone)/RTPopup\nuntil \"text \\\"75\\\"  " + Viewer + "GARRAREXCurrency/currencyList/Gems\"\nscreen\nclick BottomBarController/BtnBack\nuntil dress_couture_01/Btn\nscreen\n"
                + "click dress_couture_01/Btn\nuntil \"Couture dress\"\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\nuntil \"Not enough funds\"\nscreen\nquit\n");
            // The dress in the viewer: its name, its price in gems, the balance.
            string viewer = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/RightPanelGO/RtRightPanel/DefaultPurchaseView/BtnBuy", StringComparison.Ordinal)));
            Assert.Contains("State_Shop > State_ItemPreview]", viewer);
            Assert.Contains("text \"Gala dress\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/TxtItemName", viewer);
            Assert.Contains("text \"25\"  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/ObjPurchaseInfo/Cost/TxtValue", viewer);
            Assert.Contains("text \"100\"  " + Viewer + "GARRAREXCurrency/currencyList/Gems/currencyUI/counterUI/TxtValue", viewer);
            // The confirmation, then the purchase: the server took the gems and the dress is owned (the shop offers to equip it).
            string confirm = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/BtnConfirm", StringComparison.Ordinal)));
            Assert.Contains("text \"Are you sure you want to buy this item?\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/Text", confirm);
            string bought = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)", StringComparison.Ordinal)));
            Assert.Contains("text \"Purchased!\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", bought);
            Assert.Contains("button \"Equip\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/", bought);
            Assert.Contains("text \"Would you like to equip it now?\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_EquipPrompt(Clone)/TxtBody", bought);
            StubServer.Game.Account player = StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1001];
            Assert.Equal(75, player.Gems);
            Assert.Contains("dress_gala_01", player.Items);
            // The viewer's balance falls with the purchase.
            string after = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("text \"75\"  " + Viewer + "GARRAREXCurrency/currencyList/Gems/currencyUI/counterUI/TxtValue", after);
            Assert.Contains("button \"Owned\" (disabled)  " + Viewer + "RightPanelGO/RtRightPanel/DefaultPurchaseView/BtnBuy", after);
            // The couture dress costs 500 gems, more than the 75 left: the game refuses it.
            string refused = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Not enough funds\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", refused);
            Assert.Contains("text \"You don't have enough Gems to buy this item. Get more?\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", refused);
            Assert.Equal(75, player.Gems);
            Assert.DoesNotContain("dress_couture_01", player.Items);
        }
    
        [Fact]
        public async Task AnItemGoesOnTheWishListAndComesOff()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheDresses
                + "click dress_gala_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nclick DefaultPurchaseView/BtnWishList\nuntil Panel_TextTooltip(Clone)/TxtBody\nscreen\n"
                + "click Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil Panel_Shop(Clone)/CloseButtonController/BtnClose\nclick Panel_Shop(Clone)/CloseButtonController/BtnClose\n"
                + "until Cell_Wishlist/Button\nclick Cell_Wishlist/Button\nuntil \"text \\\"Wish List\\\"  " + Shop + "RTHeader\"\nuntil dress_gala_01/WishlistFlag\nscreen\n"
                + "click dress_gala_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nclick DefaultPurchaseView/BtnWishList\nuntil \"Removed from your wish list\"\nscreen\n"
                + "click Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil no dress_gala_01/WishlistFlag 5s\nscreen\nclick Panel_Shop(Clone)/CloseButtonController/BtnClose\n"
                + "until Cell_Wishlist/Button\nclick Cell_Wishlist/Button\nuntil \"No items here yet\"\nscreen\nquit\n");
            string added = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("text \"Added to your wish list\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", added);
            // The Wish List storefront lists the dress, marked as wished for.
            string list = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/ItemScroller", StringComparison.Ordinal)));
            Assert.Contains("text \"Wish List\"  " + Shop + "RTHeader/RTTxtHeader/TxtHeader", list);
            Assert.Contains("text \"On wish list\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_gala_01/WishlistFlag/TxtWishlist", list);
            string removed = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("text \"Removed from your wish list\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", removed);
            // Back on the Wish List storefront, the dress's cell is no longer marked.
            string back = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_Shop(Clone)/CloseButtonController/BtnClose", StringComparison.Ordinal)));
            Assert.Contains(Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_gala_01/Btn", back);
            Assert.DoesNotContain("dress_gala_01/WishlistFlag", back);
            // The Wish List storefront opened again is empty and says so.
            string empty = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Items you add to your wish list show here.\"  " + Shop + "EmptyItemState/TxtSubtitle", empty);
            Assert.DoesNotContain("dress_gala_01/", empty);
        }
    
        /// <summary>C04: the viewer's Gift, the friend picked, Send, the confirmation: the friend owns the dress, the player paid; a second gift of it is refused.</summary>
        [Fact]
        public async Task AnItemIsGiftedToAFriend()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Viewer = "@UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheDresses
                + "click dress_gala_01/Btn\nuntil DefaultPurchaseView/BtnGift\nclick DefaultPurchaseView/BtnGift\nuntil FriendSelectorCell(Clone)/Btn\n"
                + "click FriendSelectorCell(Clone)/Btn\nuntil \"button \\\"Send\\\"  @\"\nscreen\nclick Panel_FriendSelector(Clone)/BtnNext\nuntil Panel_PurchaseItem(Clone)/BtnConfirm\nscreen\n"
                + "click BtnConfirm\nuntil \"text \\\"75\\\"  " + Viewer + "GARRAREXCurrency/currencyList/Gems\"\nscreen\n"
                + "click DefaultPurchaseView/BtnGift\nuntil FriendSelectorCell(Clone)/Btn\nclick FriendSelectorCell(Clone)/Btn\nuntil \"button \\\"Send\\\"  @\"\n"
                + "click Panel_FriendSelector(Clone)/BtnNext\nuntil Panel_PurchaseItem(Clone)/BtnConfirm\nclick BtnConfirm\nuntil Panel_Popup(Clone)/RTPopup\nscreen\nquit\n");
            string selector = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FriendSelector(Clone)/BtnNext", StringComparison.Ordinal)));
            Assert.Contains("State_ItemPreview] > State_FriendSelector", selector);
            Assert.Contains("button \"Friend\"  @UGUI(Clone)/Canvas/Panel_FriendSelector(Clone)/Scroller/Scroller/Container/FriendSelectorCell(Clone)/Btn", selector);
            string confirm = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/BtnConfirm", StringComparison.Ordinal)));
            Assert.Contains("text \"Are you sure you want to gift this item?\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/Text", confirm);
            Assert.Contains("button \"Gift\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/BtnConfirm", confirm);
            // The friend has the dress; the player paid for it and does not own it.
            Assert.Contains("State_Shop > State_ItemPreview]", PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/RightPanelGO/RtRightPanel/DefaultPurchaseView/BtnGift", StringComparison.Ordinal))));
            // Gifted again, the dress is refused (the server's 409): the popup says the item is owned (it showed the key ShopGiftOwned).
            Assert.Contains("text \"This item is already owned.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", PlayerRun.LastScreen(output));
            var data = StubServer.Game.GameWebModule.Of(server.App).Data;
            Assert.Contains("dress_gala_01", data.Accounts[1002].Items);
            Assert.Equal(75, data.Accounts[1001].Gems);
            Assert.DoesNotContain("dress_gala_01", data.Accounts[1001].Items);

            // The friend's mail: the gift from the player, among his gifts, opens on what it is.
            output = PlayerRun.Run(server, Groups006.GroupTests.LogInAs("friend@example.com", "password2")
                + "click BtnMail/Btn\nuntil \"Welcome to your mailbox!\" 60s\nclick Panel_Speech(Clone)/Overlay\nuntil no Panel_Speech(Clone)/Overlay\nclick BtnGifts/Button\n"
                + "until \"text \\\"Player\\\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/ScrollerRect\"\nclick ScrollerRect/Scroller/Scroller/Container/5005/Btn\nuntil GiftPanel/TxtSender\nscreen\nquit\n");
            string gift = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/Panels/GiftPanel/TxtSender", gift);
            Assert.Contains("button \"View in shop\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/BtnViewInShop", gift);
        }

        /// <summary>C06: the Bundles storefront lists the bundles the server signs for the player, each with its name and price; one is bought.</summary>
        [Fact]
        public async Task ABundleOnOfferIsBought()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Store = "@UGUI(Clone)/Canvas/Panel_BundleStorefront(Clone)/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Bundles/Button\nclick Cell_Bundles/Button\nuntil BundleSingleCell(Clone)/Entry/TxtName\nscreen\n"
                + "click BundleSingleCell(Clone)/Btn\nuntil Panel_ShopBillboard(Clone)/BtnPurchase\nuntil ShopItemSquaredCell_top_basic_01/Btn\nscreen\n"
                + "click ShopItemSquaredCell_top_basic_01/Btn\nuntil BundleControlsText\nscreen\nclick Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack\nuntil no Panel_ShopItemViewer(Clone)/BottomBarController\n"
                + "click Panel_ShopBillboard(Clone)/BtnPurchase\nuntil BtnConfirm\nscreen\nclick BtnConfirm\nuntil \"Purchased!\"\nscreen\nquit\n");
            string store = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_BundleStorefront(Clone)/ScrollerRect", StringComparison.Ordinal)));
            Assert.Contains("State_ShopMaster [State_ShopFrontend > State_BundleStorefront]", store);
            Assert.Contains("text \"1 Bundles\"  " + Store + "TxtBundleCount", store);
            const string Cell = Store + "ScrollerRect/Scroller/Scroller/Container/BundleSingleCell(Clone)/";
            Assert.Contains("text \"Starter\"  " + Cell + "Entry/TxtName", store);
            Assert.Contains("text \"200\"  " + Cell + "Entry/Cost/TxtValue", store);
            Assert.Contains("text \"Bundles give you several items together for one price.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", store);
            // The bundle's page: its name, what it holds, its price; Buy with the bundle's signature, and the player owns it.
            string page = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/HorizontalScroller", StringComparison.Ordinal)));
            Assert.Contains("State_BundleStorefront > State_ShopBundlePreview]", page);
            Assert.Contains("text \"Starter\"  @UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/RTTitle/LETitle/TxtTitle", page);
            Assert.Contains("This bundle contains:\\nBasic top\\nBasic trousers\"  @UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/SRDescription", page);
            // No end date: the page shows no time limit.
            Assert.DoesNotContain("Panel_ShopBillboard(Clone)/TxtTimeLimit", page);
            // A cell per item; the first one pressed shows it in the viewer, first of the bundle's two.
            const string Strip = "@UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/HorizontalScroller/Scroller/Container/";
            Assert.Contains(Strip + "ShopItemSquaredCell_top_basic_01/Btn", page);
            Assert.Contains(Strip + "ShopItemSquaredCell_trousers_basic_01/Btn", page);
            string item = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("State_ShopBundlePreview > State_ItemPreview]", item);
            Assert.Contains("text \"Basic top\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/RightPanelGO/RtRightPanel/DefaultPurchaseView/TxtItemName", item);
            Assert.Contains("text \"1 / 2\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/BottomBarController/BundleControls/RTBundelControls/BundleControlsText", item);
            string confirm = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/BtnConfirm", StringComparison.Ordinal)));
            Assert.Contains("text \"Are you sure you want to buy this bundle?\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/Text", confirm);
            Assert.Contains("text \"Purchased!\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", PlayerRun.LastScreen(output));
            StubServer.Game.Account player = StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1001];
            Assert.Contains("starter_bundle", player.Items);
            Assert.Equal(4850, player.Coins);
        }

        [Fact]
        public async Task ASearchByNameFindsTheItem()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nclick SearchController/BtnSearch\n"
                + "type Panel_ShopFrontend2(Clone)/BottomBarController/SearchController/Input gala\nuntil \"1 results\"\nscreen\n"
                + "wait 1s\n"
                + "retype Panel_Shop(Clone)/BottomBarController/SearchController/Input couture\nuntil \"'couture'\"\nscreen\nquit\n");
            string found = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: saw \"'couture'\"", StringComparison.Ordinal)));
            Assert.Contains("State_ShopMaster [State_ShopFrontend > State_ShopSearch]", found);
            Assert.Contains("button \"'gala'\"  " + Shop + "RTCategoryScroller/CategoryScroller/Scroller/Container/", found);
            Assert.Contains("text \"1 results\"  " + Shop + "TxtSearchResults", found);
            Assert.Contains("text \"25\"  " + Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_gala_01/PELDENEXCost/TxtValue", found);
            // A second search from the results lists its items, the earlier one kept under the search history.
            string again = PlayerRun.LastScreen(output);
            Assert.Contains("button \"Search history\"  " + Shop + "RTCategoryScroller/CategoryScroller/Scroller/Container/SearchHistoryContainer/Btn", again);
            Assert.Contains(Shop + "ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/dress_couture_01/Btn", again);
        }

        /// <summary>
        /// C07 and C05: the Apartments storefront lists the studio; its page's Buy, the confirmation: the player owns it. The
        /// purchase's answer offers the flash sale that follows it (the wooden chair, 150 in place of 200): the sale's Buy,
        /// the quick shop's Buy and the confirmation buy the chair at the sale price; No to viewing it closes the sale.
        /// The studio, set up as his, is offered to enter: OK takes the player into its room.
        /// </summary>
        [Fact]
        public async Task AnApartmentIsBoughtWithTheFlashSaleThatFollowsItAndEntered()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Page = "@UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/";
            const string Sale = "@UGUI(Clone)/Canvas/Panel_LightningSale(Clone)/";
            using PlayerRun run = PlayerRun.Start(server);
            run.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Apartments/Button\nclick Cell_Apartments/Button\nuntil apartment_studio_01/Btn\n"
                + "click apartment_studio_01/Btn\nuntil Panel_ShopBillboard(Clone)/BtnPurchase\nuntil Panel_ShopBillboard(Clone)/TagTxt\nscreen\nclick Panel_ShopBillboard(Clone)/BtnPurchase\nuntil BtnConfirm\nclick BtnConfirm\n"
                + "until \"button \\\"Buy\\\"  " + Sale + "GridTop\" 60s\nscreen\nclick PrefabLarge(Clone)/Button\nuntil Panel_QuickShop(Clone)/FrontUITrans/BtnPurchase\nscreen\n"
                + "click Panel_QuickShop(Clone)/FrontUITrans/BtnPurchase\nuntil Panel_PurchaseItem(Clone)/BtnConfirm\nclick BtnConfirm\nuntil \"Would you like to see it in the shop?\"\nscreen\n"
                + "click PopupBottomView_LeftRightButtons(Clone)/BtnLeft\nuntil no Panel_LightningSale\nuntil \"Go there now?\" 60s\nscreen\n"
                + "click PopupBottomView_ColoredButton(Clone)/ButtonHolder/Ok\n" + PlayerRun.InRoom + "screen\n");
            string output = await run.SeenAsync("game states: none (app state Live)", 2);
            string page = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopBillboard(Clone)/BtnPurchase", StringComparison.Ordinal)));
            Assert.Contains("State_Shop > State_ShopApartmentPreview]", page);
            Assert.Contains("text \"Studio\"  " + Page + "RTTitle/LETitle/TxtTitle", page);
            Assert.Contains("text \"2,000\"  " + Page + "GARRAREXCost/TxtValue", page);
            // The studio is sold until an end date (the item database's availability): its page's tag says so.
            Assert.Contains("text \"LIMITED\"  " + Page + "TagTxt", page);
            // The flash sale over the page: the chair at its sale price, what it saves, the discount.
            string sale = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LightningSale(Clone)/GridTop", StringComparison.Ordinal)));
            Assert.Contains("State_ShopApartmentPreview] > State_LightningSale", sale);
            Assert.Contains("text \"25% off, for a short time only!\"  " + Sale + "TextTitleSub", sale);
            Assert.Contains("text \"Wooden chair\"  " + Sale + "GridTop/PrefabLarge(Clone)/TxtItemName", sale);
            Assert.Contains("text \"150\"  " + Sale + "GridTop/PrefabLarge(Clone)/TxtItemSale", sale);
            Assert.Contains("text \"Save 50\"  " + Sale + "GridTop/PrefabLarge(Clone)/TxtItemCost", sale);
            // The quick shop asks the sale price; bought, the game asks whether to view it.
            string quick = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_QuickShop(Clone)/FrontUITrans/BtnPurchase", StringComparison.Ordinal)));
            Assert.Contains("State_LightningSale > State_QuickShop", quick);
            Assert.Contains("text \"150\"  @UGUI(Clone)/Canvas/Panel_QuickShop(Clone)/GARRAREXCost/TxtValue", quick);
            string bought = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons", StringComparison.Ordinal)));
            Assert.Contains("text \"Purchased!\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", bought);
            // Owned now, the chair is offered as a gift.
            Assert.Contains("text \"Gift this item?\"  @UGUI(Clone)/Canvas/Panel_QuickShop(Clone)/TxtTitle", bought);
            // The sale closed, the new studio (set up as his) is offered to enter.
            string prompt = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton", StringComparison.Ordinal)));
            Assert.Contains("text \"Studio\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", prompt);
            Assert.Contains("text \"Your new apartment is ready. Go there now?\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", prompt);
            var module = StubServer.Game.GameWebModule.Of(server.App);
            StubServer.Game.Area studio;
            lock (module.Data.Lock)
            {
                StubServer.Game.Account player = module.Data.Accounts[1001];
                Assert.Contains("apartment_studio_01", player.Items);
                Assert.Contains("chair_wood_01", player.Items);
                Assert.Equal(2900, player.Coins);
                studio = module.Data.Areas.Values.Single(a => a.OwnerId == 1001 && (string)a.Header["item_id"] == "apartment_studio_01");
            }
            // In the studio's room.
            Assert.Contains("1001", StubServer.SmartFox.SmartFoxServer.For(server.App).Zone.UsersIn("area_" + studio.Id + "_0"));
            run.End("quit\n");
        }

        /// <summary>
        /// C05 from the shop's open: the shop asks for its special offers, and the shopper's lightning sale shows (the
        /// Knitted top, 90 in place of 120); its Buy, the quick shop's Buy and the confirmation buy it at the sale price.
        /// </summary>
        [Fact]
        public async Task TheShopsOpenShowsTheShoppersLightningSaleBoughtAtItsPrice()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Sale = "@UGUI(Clone)/Canvas/Panel_LightningSale(Clone)/";
            string output = PlayerRun.Run(server, OfferTests.LogInAsShopper + "until Panel_OnDemand(Clone)/CloseBtn 90s\nclick Panel_OnDemand(Clone)/CloseBtn\n" + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil \"button \\\"Buy\\\"  " + Sale + "GridTop\"\nscreen\nclick PrefabLarge(Clone)/Button\nuntil Panel_QuickShop(Clone)/FrontUITrans/BtnPurchase\n"
                + "click Panel_QuickShop(Clone)/FrontUITrans/BtnPurchase\nuntil Panel_PurchaseItem(Clone)/BtnConfirm\nclick BtnConfirm\nuntil \"Would you like to see it in the shop?\"\nscreen\nquit\n");
            string sale = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LightningSale(Clone)/GridTop", StringComparison.Ordinal)));
            Assert.Contains("State_ShopMaster [State_ShopFrontend] > State_LightningSale", sale);
            Assert.Contains("text \"Knitted top\"  " + Sale + "GridTop/PrefabLarge(Clone)/TxtItemName", sale);
            Assert.Contains("text \"90\"  " + Sale + "GridTop/PrefabLarge(Clone)/TxtItemSale", sale);
            Assert.Contains("text \"Save 30\"  " + Sale + "GridTop/PrefabLarge(Clone)/TxtItemCost", sale);
            // Bought at the sale price: the daily bonus's 550 less 90.
            Assert.Contains("text \"460\"  @UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue", PlayerRun.LastScreen(output));
            StubServer.Game.Account shopper = StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1092];
            Assert.Contains("top_knit_01", shopper.Items);
            Assert.Equal(460, shopper.Coins);
        }

        /// <summary>
        /// C10: the Avacoins storefront opens the coin store only once the platform's store has taken the server's coin
        /// packs; Steam's store waits for a Steam client, which is not here, so the game says the store is loading.
        /// C12: the top bar's VIP opens the subscriptions (State_Subscription), which the same wait refuses.
        /// </summary>
        [Fact]
        public async Task TheCoinStoreWaitsForThePlatformsStore()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnVIP/Btn\nuntil PopupBodyView_Message(Clone)/TxtMain\nscreen\nclick PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Avacoins/Button\nclick Cell_Avacoins/Button\nuntil PopupBodyView_Message(Clone)/TxtMain\nscreen\nquit\n");
            string vip = output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)", StringComparison.Ordinal));
            Assert.Contains("State_Subscription OnEnter", vip);
            Assert.Contains("text \"The store is still loading. Please try again later.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", PlayerRun.LastScreen(vip));
            string refused = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Error\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", refused);
            Assert.Contains("text \"The store is still loading. Please try again later.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", refused);
            Assert.Contains("State_ShopMaster [State_ShopFrontend]", refused);
            Assert.DoesNotContain("State_Store", refused);
            Assert.Equal(5050, StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1001].Coins);
        }
    }
}
