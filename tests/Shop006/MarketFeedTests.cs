using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// C15 the marketing feed: after the login the feed shows the entries the server holds for the player (the shopper's
    /// featured Silk blouse); an entry opens its page, Go now follows its link to the item, which is bought there.
    /// </summary>
    public class MarketFeedTests
    {
        [Fact]
        public async Task AFeaturedItemOfTheFeedIsBought()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, OfferTests.LogInAsShopper
                + "until Panel_OnDemand(Clone)/CloseBtn 90s\nclick Panel_OnDemand(Clone)/CloseBtn\n"
                + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n"
                + "until Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil ContinueBtn\nuntil \"Silk season\" 60s\nscreen\n"
                + "click Root0/Btn\nuntil Panel_MarketFeedItem(Clone)/BtnView\nscreen\nclick Panel_MarketFeedItem(Clone)/BtnView\n"
                + "until DefaultPurchaseView/BtnBuy 60s\nscreen\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\nuntil \"Purchased!\"\nscreen\nquit\n");
            // The feed: the shopper's featured entry.
            string feed = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MarketFeed(Clone)", StringComparison.Ordinal)));
            Assert.Contains("State_FrontEnd [State_FrontEndDisplay] > State_MarketFeed", feed);
            Assert.Contains("text \"Silk season\"  @UGUI(Clone)/Canvas/Panel_MarketFeed(Clone)/TweenTransform/Scroller/Scroller/Container/MarketFeedCell(Clone)/Tiles/Root0/Title0", feed);
            // Its page, and Go now.
            string page = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MarketFeedItem(Clone)/BtnView", StringComparison.Ordinal)));
            Assert.Contains("text \"The Silk blouse is in the shop now.\"  @UGUI(Clone)/Canvas/Panel_MarketFeedItem(Clone)/TxtDescription", page);
            Assert.Contains("button \"Go now\"  @UGUI(Clone)/Canvas/Panel_MarketFeedItem(Clone)/BtnView", page);
            // The link leads to the item, bought there.
            string viewer = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)", StringComparison.Ordinal)));
            Assert.Contains("State_ShopMaster [State_ItemPreview]", viewer);
            Assert.Contains("text \"Silk blouse\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/RightPanelGO/RtRightPanel/DefaultPurchaseView/TxtItemName", viewer);
            Assert.Contains("text \"Purchased!\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", PlayerRun.LastScreen(output));
            StubServer.Game.Account shopper = StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1092];
            Assert.Contains("top_silk_01", shopper.Items);
            Assert.Equal(250, shopper.Coins);
        }

        /// <summary>
        /// The feed's entries for one player are not shown to another: the seeded player's feed is empty. The top bar's
        /// Market Feed closes the login's feed, opens the feed again, and pressed again closes it (no second feed over the first).
        /// </summary>
        [Fact]
        public async Task AnotherPlayersFeedHasNoneOfThem()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n"
                + "until Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil ContinueBtn\nscreen\nclick BtnMarketFeed/Btn\nuntil no Panel_MarketFeed(Clone)\n"
                + "click BtnMarketFeed/Btn\nuntil Panel_MarketFeed(Clone)/TweenTransform/BackBtn\nclick BtnMarketFeed/Btn\nuntil no Panel_MarketFeed(Clone)\nscreen\nquit\n");
            string feed = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TopBar(Clone)/BtnMarketFeed", StringComparison.Ordinal)));
            Assert.Contains("button \"ContinueBtn\"  @UGUI(Clone)/Canvas/Panel_MarketFeed(Clone)/TweenTransform/ContinueBtn", feed);
            Assert.DoesNotContain("Silk season", feed);
            Assert.DoesNotContain("MarketFeedCell(Clone)", feed);
            string closed = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay]", closed);
            Assert.DoesNotContain("State_MarketFeed", closed);
        }
    }
}
