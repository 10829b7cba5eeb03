using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Shop006
{
    /// <summary>
    /// The shop's conversion: an item dearer than the coins held, bought by a player who holds crowns (the reader, 50
    /// crowns, 10 coins each), offers to make up the coins with crowns (State_CurrencyConvert, from the server's quote);
    /// Convert buys it with the quote's signature.
    /// </summary>
    public class CurrencyConvertTests
    {
        const string LogInAsReader = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until EmailInputField/InputField\ntype EmailInputField/InputField reader@example.com\ntype PasswordInputField/InputField password31\nclick SubmitButton\n";

        const string Convert = "@UGUI(Clone)/Canvas/Panel_CurrencyConvert(Clone)/";

        /// <summary>The Silk blouse (300 coins) with 150 coins: 15 crowns make up 150 coins, and Convert buys it.</summary>
        [Fact]
        public async Task CrownsMakeUpTheCoinsAnItemLacksAndBuyIt()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, LogInAsReader + PlayerRun.ToTheFrontEnd
                + ShopTests.ToTheDresses.Replace("Container/Dresses/Btn\nuntil dress_gala_01/Btn", "Container/Tops/Btn\nuntil top_silk_01/Btn")
                + "click top_silk_01/Btn\nuntil DefaultPurchaseView/BtnBuy\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\n"
                + "until Panel_CurrencyConvert(Clone)/StyleA/BtnConvert 60s\nscreen\nclick BtnConvert\nuntil \"Purchased!\" 60s\n"
                + "until \"text \\\"0\\\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer(Clone)/GARRAREXCurrency/currencyList/Coins\"\nscreen\nquit\n");
            // The offer: 15 crowns for 150 coins.
            string offer = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_CurrencyConvert(Clone)/StyleA/BtnConvert", StringComparison.Ordinal)));
            Assert.Contains("State_ItemPreview] > State_CurrencyConvert", offer);
            Assert.Contains("text \"15\"  " + Convert + "StyleA/CostFromA/TxtValue", offer);
            Assert.Contains("text \"150\"  " + Convert + "StyleA/CostToA/TxtValue", offer);
            // Converted and bought: the crowns and all the coins are taken, the blouse is owned.
            string bought = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Purchased!\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", bought);
            Assert.DoesNotContain("State_CurrencyConvert", bought);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            Assert.Equal(0, data.Accounts[1031].Coins);
            Assert.Contains("top_silk_01", data.Accounts[1031].Items);
            Assert.Equal(35, (long)data.CurrencyConvert["crowns"]["1031"]);
        }
    }
}
