using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// The mystery box as a person opens it: the top bar's Free lists the box among the ways to earn coins; the box
    /// (State_MysteryBox) offers to open it for coins or gems, shows the odds of its prizes, and opening it takes the
    /// price and reveals the prize the server drew.
    /// </summary>
    public class MysteryBoxTests
    {
        const string Box = "@UGUI(Clone)/Canvas/Panel_MysteryBox(Clone)/";

        internal const string ToTheBox = "click BtnFree/Btn\nuntil \"button \\\"Mystery Box\\\"  @\"\nclick Mystery Box\nuntil \"button \\\"Open\\\"  @\" 60s\n";

        /// <summary>
        /// C13: the box, its odds; opening it for gems the player lacks is refused as the shop refuses it, then it is
        /// opened for coins: the price is taken and the prize is the player's; the prize dismissed, it opens again.
        /// </summary>
        [Fact]
        public async Task TheBoxShowsItsOddsAndOpensOnAPrize()
        {
            await using GameServer server = await GameServer.StartAsync();
            var player = StubServer.Game.GameWebModule.Of(server.App).Data.Accounts[1001];
            player.Gems = 5;
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheBox + "screen\n"
                + "click Panel_MysteryBox(Clone)/BtnInfo\nuntil coins_500/txtPercentage 60s\nscreen\nclick Panel_MysteryBoxOdds(Clone)/CloseButtonController/BtnClose\nuntil no Panel_MysteryBoxOdds\n"
                + "click OptionViewPrefabPaid/ButtonObj/Button#2\nuntil \"Not enough funds\"\nscreen\nclick Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons(Clone)/BtnLeft\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click OptionViewPrefabPaid/ButtonObj/Button\nuntil RewardViewPrefab(Clone)/TxtName 60s\nscreen\nclick RewardViewPrefab(Clone)/BtnDismiss\nuntil \"button \\\"Open\\\"  @\" 30s\nscreen\nquit\n");
            string box = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MysteryBox(Clone)/BtnInfo", StringComparison.Ordinal)));
            Assert.Contains("State_EarnCoins > State_MysteryBox", box);
            Assert.Contains("text \"Mystery Box\"  " + Box + "TxtTitle", box);
            Assert.Contains("text \"100\"  " + Box + "OptionViewHolder/OptionViewPrefabPaid/PriceTagObj/TxtPriceTag", box);
            Assert.Contains("button \"Open\"  " + Box + "OptionViewHolder/OptionViewPrefabPaid/ButtonObj/Button", box);
            string odds = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MysteryBoxOdds(Clone)/CloseButtonController", StringComparison.Ordinal)));
            Assert.Contains("State_MysteryBox > State_MysteryBoxOdds", odds);
            const string Odds = "@UGUI(Clone)/Canvas/Panel_MysteryBoxOdds(Clone)/ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/";
            Assert.Contains("text \"60.000%\"  " + Odds + "coins_500/txtPercentage", odds);
            Assert.Contains("text \"35.000%\"  " + Odds + "gems_25/txtPercentage", odds);
            Assert.Contains("text \"5.000%\"  " + Odds + "dress_couture_01/txtPercentage", odds);
            // Ten gems are more than the five the player holds: the game refuses before it asks the server.
            string refused = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)", StringComparison.Ordinal)));
            Assert.Contains("text \"Not enough funds\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", refused);
            Assert.Contains("text \"You don't have enough Gems to buy this item. Get more?\"", refused);
            string opened = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MysteryBox(Clone)/RewardViewHolder", StringComparison.Ordinal)));
            Assert.Contains("State_MysteryBox", opened);
            if (opened.Contains("text \"500\"  " + Box + "RewardViewHolder/RewardViewPrefab(Clone)/TxtName", StringComparison.Ordinal))
            {
                Assert.Equal(5050 - 100 + 500, player.Coins);
            }
            else if (opened.Contains("text \"25\"  " + Box + "RewardViewHolder/RewardViewPrefab(Clone)/TxtName", StringComparison.Ordinal))
            {
                Assert.Equal(5050 - 100, player.Coins);
                Assert.Equal(30, player.Gems);
            }
            else
            {
                Assert.Contains("text \"Couture dress\"  " + Box + "RewardViewHolder/RewardViewPrefab(Clone)/TxtName", opened);
                Assert.Equal(5050 - 100, player.Coins);
                Assert.Contains("dress_couture_01", player.Items);
            }
            // The prize dismissed, the box offers to open again.
            Assert.Contains("button \"Open\"  " + Box + "OptionViewHolder/OptionViewPrefabPaid/ButtonObj/Button", PlayerRun.LastScreen(output));
        }
    }
}
