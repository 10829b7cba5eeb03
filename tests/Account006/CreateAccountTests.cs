using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A10 and A12: "New Avakin" on the welcome screen loads the sign-up (State_NewUser: the default avakins from the
    /// restricted entries, then State_NewUserSelection). Customise opens the item picker on its categories, Tops lists the
    /// sign-up's tagged items and a press puts one on, as Bottoms' does (with no exception); Done comes back. The player picks the male preset (its
    /// Customise lists the Basic top and trousers too) and types a name that is
    /// too short, one with a refused word and one taken (each refused, with its reason: Continue stays disabled), then a free
    /// one; Continue shows the confirmation with the name and the legal texts (the terms from the CDN, State_LegalText); Let's go registers (State_NewUserRegister: the account,
    /// its session and the chosen avakin); the main scene loads as the new account's, and the welcome reward
    /// (State_NewUserReward) awards its coins; the shop sells it the Basic top. Logged out (a guest's Log out anyway), a second sign-up (Ok to replace the guest) in the same run
    /// is a fresh one's (no top bar; its Customise wears nothing the last account owned, and a pick is worn) and gets
    /// its own welcome reward: each account's challenges are its own, not the last account's.
    /// </summary>
    public class CreateAccountTests
    {
        const string Selection = "UGUI(Clone)/Canvas/Panel_NewUserSelection(Clone)/";

        [Fact]
        public async Task ATakenNameIsRefusedAFreeOneRegistersAndTheWelcomeRewardIsClaimed()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nclick New Avakin\nuntil State_NewUserSelection]\n"
                + "click Customise\nuntil AvakinTop/Btn\nscreen\nclick AvakinTop/Btn\nuntil top_tank_01/Btn\nclick top_tank_01/Btn\nuntil Wearing\nscreen\n"
                + "click Panel_ItemPicker(Clone)/BtnBack\nuntil AvakinBottoms/Btn\nclick AvakinBottoms/Btn\nuntil trousers_basic_01/Btn\nclick trousers_basic_01/Btn\nuntil trousers_basic_01/ImgSelected/Label\nscreen\n"
                + "click Panel_ItemPicker(Clone)/BtnNext\nuntil no Panel_ItemPicker(Clone)\n"
                + "click male_00/Button\nuntil \"input \\\"Avakin\"\nscreen\nclick BtnRandomise\nwait 1s\nscreen\n"
                + "click Customise\nuntil AvakinTop/Btn\nclick AvakinTop/Btn\nuntil top_basic_01/Btn 20s\nclick top_basic_01/Btn\nuntil top_basic_01/ImgSelected/Label 20s\n"
                + "click Panel_ItemPicker(Clone)/BtnBack\nuntil AvakinBottoms/Btn\nclick AvakinBottoms/Btn\nuntil trousers_basic_01/Btn 20s\nclick trousers_basic_01/Btn\nuntil trousers_basic_01/ImgSelected/Label 20s\nscreen\n"
                + "click Panel_ItemPicker(Clone)/BtnNext\nuntil no Panel_ItemPicker(Clone)\n"
                + "retype Username/CanvasGroup/InputField Jo\nuntil \"at least 3 characters\"\nscreen\nretype Username/CanvasGroup/InputField rudeword\nuntil \"is not allowed\"\nscreen\n"
                + "retype Username/CanvasGroup/InputField Player\nuntil \"That name is taken\"\nscreen\n"
                + "retype Username/CanvasGroup/InputField Rookie\nuntil \"Let's go\\\"  @\"\nclick BtnContinue\nuntil UsernameConfirmationGo/UsernameTxt\n"
                + "click BtnTerms\nuntil \"Terms of Service (server stand-in)\"\nscreen\nclick Panel_LegalText(Clone)/BackButton\nwait 1s\nclick BtnContinue\n"
                + PlayerRun.FrontEnd + "until Panel_NewUserReward(Clone)/BtnContinue\nscreen\nclick Panel_NewUserReward(Clone)/BtnContinue\nuntil Panel_DailyBonus\n"
                + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\n"
                + "until \"sent you a message\" 30s\nscreen\n"
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nclick Cell_Clothing/Button\nuntil Container/Tops/Btn\nclick Container/Tops/Btn\nuntil top_basic_01/Btn\nclick top_basic_01/Btn\n"
                + "until DefaultPurchaseView/BtnBuy\nclick DefaultPurchaseView/BtnBuy\nuntil BtnConfirm\nclick BtnConfirm\nuntil \"button \\\"Owned\\\" (disabled)\"\n"
                + "click BottomBarController/BtnBack\nuntil Panel_Shop(Clone)/CloseButtonController/BtnClose\nclick Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil Cell_Clothing/Button\n"
                + "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\nuntil Settings_Logout/BtnArrow\nclick Settings_Logout/BtnArrow\nuntil Panel_Popup(Clone)/RTPopup\nclick Logout\n"
                + "until \"button \\\"Log out anyway\\\"  @\"\nclick Log out anyway\nuntil \"State_Login [State_LoginWelcome]\" 90s\nclick New Avakin\nuntil \"guest account will be lost\"\nclick Ok\nuntil \"input \\\"Avakin\"\n"
                + "click Customise\nuntil AvakinTop/Btn\nclick AvakinTop/Btn\nuntil top_tank_01/Btn\nscreen\nclick top_tank_01/Btn\nuntil top_tank_01/ImgSelected/Label\nscreen\nclick Panel_ItemPicker(Clone)/BtnNext\nuntil no Panel_ItemPicker(Clone)\n"
                + "retype Username/CanvasGroup/InputField Wrenfield\nuntil \"Let's go\\\"  @\"\nclick BtnContinue\nuntil UsernameConfirmationGo/UsernameTxt\nclick BtnContinue\n"
                + PlayerRun.FrontEnd + "until Panel_NewUserReward(Clone)/BtnContinue\nscreen\nclick Panel_NewUserReward(Clone)/BtnContinue\n"
                + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil no Panel_DailyBonus(Clone)\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // Customise opens the item picker on the categories the item database's hierarchy names (Done comes back).
            Assert.Contains("button \"Tops\"  @UGUI(Clone)/Canvas/Panel_ItemPickerCategories(Clone)/ItemScroller/Scroller/Container/AvakinTop/Btn", screens[0]);
            // Tops lists the sign-up's tagged items (the preset is female), not owned before the register; a press puts one on.
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_tank_01/ImgSelected/Label", screens[1]);
            // Back to the categories, Bottoms' Basic trousers go on too.
            Assert.Contains("text \"Basic trousers\"  @UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/ItemWindow/TxtItemName", screens[2]);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/trousers_basic_01/ImgSelected/Label", screens[2]);
            // The first pick turns the sign-up camera to its item viewer mode; no pick, nor the rest of the flow to the front end, throws.
            Assert.DoesNotContain("Exception", output.Remove(output.IndexOf("until: saw \"sent you a message\"")));
            Assert.Contains("Camera: Mode Change Happened - Mode:ItemViewer", output);
            screens = screens.Skip(3).ToArray();
            // The server's suggested name fills the field; Randomise puts another in its place.
            Assert.NotEqual(System.Text.RegularExpressions.Regex.Match(screens[0], "input \"(Avakin[0-9]+)\"").Groups[1].Value, System.Text.RegularExpressions.Regex.Match(screens[1], "input \"(Avakin[0-9]+)\"").Groups[1].Value);
            // The male preset's Customise lists the Basic top and the Basic trousers too (it listed nothing), each put on.
            Assert.Contains("until: saw \"top_basic_01/ImgSelected/Label\"", output);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/trousers_basic_01/ImgSelected/Label", screens[2]);
            screens = screens.Skip(3).ToArray();
            // A name too short, then one with a refused word, each told why (the texts showed their keys).
            Assert.Contains("text \"Your name needs at least 3 characters.\"  @" + Selection + "SelectionGo/Username/ErrorParent/ErrorTxt", screens[0]);
            Assert.Contains("text \"That name is not allowed. Please try another one.\"  @" + Selection + "SelectionGo/Username/ErrorParent/ErrorTxt", screens[1]);
            screens = screens.Skip(2).ToArray();

            // The male preset chosen, a taken name refused.
            Assert.Contains("button \"Button\" (disabled)  @" + Selection + "SelectionGo/GridMale/male_00/Button", screens[0]);
            Assert.Contains("text \"That name is taken. Try another one, or press Randomise.\"  @" + Selection + "SelectionGo/Username/ErrorParent/ErrorTxt", screens[0]);
            Assert.Contains("button \"Let's go\" (disabled)  @" + Selection + "BtnContinue", screens[0]);
            // A free name confirmed, the terms read from the confirmation.
            Assert.Contains("text \"Rookie\"  @" + Selection + "UsernameConfirmationGo/UsernameTxt", screens[1]);
            Assert.Contains("State_NewUser [State_NewUserSelection] > State_LegalText", screens[1]);
            // Registered: the new account's front end and its welcome reward.
            Assert.StartsWith("scene 'Main'", screens[2]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_NewUserReward", screens[2]);
            Assert.Contains("text \"Welcome to the game!\"", screens[2]);
            Assert.Contains("text \"500\"  @UGUI(Clone)/Canvas/Panel_NewUserReward(Clone)/RewardLayoutGroup/RTCoins/TxtCoins", screens[2]);
            Assert.Contains("Popping Panel : Panel_NewUserReward(Clone)", output);

            // The server kept the account: its name, the avakin chosen (male) and the reward (its coins, beside the daily bonus, less the Basic top it bought).
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                StubServer.Game.Account account = data.Accounts.Values.Single(a => a.Username == "Rookie");
                Assert.Contains(account.Objects.Values, o => (string)o["type"] == "AvakinBody" && o["data"].ToJsonString().Contains("male01"));
                Assert.Contains("avakin_new_user_register_coin", account.AwardedRewards);
                Assert.Equal(450, account.Coins);
                Assert.Contains("top_basic_01", account.Items);
                // The sign-up asks and sends neither the terms nor the age (its legal step only shows the texts): the server keeps none.
                Assert.True(account.Consents.Count == 0 && account.ClaimedAge == null && account.DateOfBirth == null);
            }
            // The game's own welcome mail, new in the mailbox, is told from the game (it had no sender: "Unknown").
            Assert.Contains("button \"The team sent you a message\"  @UGUI(Clone)/Canvas/Panel_Notification(Clone)/Background", PlayerRun.LastScreen(output.Remove(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TopBar(Clone)/BtnSettings/Btn"))));

            // Logged out, a second sign-up in the same run is a fresh one's: no top bar (the last account's stayed, with its coins), and its Customise
            // wears nothing the last account owned (the preset's Basic top showed "Wearing"); a pick is worn.
            screens = output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LoginWelcome(Clone)/BtnNewUser", output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_TopBar(Clone)/BtnSettings/Btn"))).Split("=== screen: ");
            Assert.DoesNotContain("Panel_TopBar(Clone)", screens[1] + screens[2]);
            Assert.DoesNotContain("top_basic_01/ImgSelected/Label", screens[1]);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_tank_01/ImgSelected/Label", screens[2]);
            // Logged out, a second sign-up in the same run gets its own welcome reward (the last account's claim was taken for its own).
            Assert.DoesNotContain("NewUserRegisterCoins : Already Claimed", output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_NewUserReward", PlayerRun.LastScreen(output));
            Assert.Contains("text \"Welcome to the game!\"", PlayerRun.LastScreen(output));
            Assert.Contains("text \"500\"  @UGUI(Clone)/Canvas/Panel_NewUserReward(Clone)/RewardLayoutGroup/RTCoins/TxtCoins", PlayerRun.LastScreen(output));
            lock (data.Lock)
            {
                StubServer.Game.Account account = data.Accounts.Values.Single(a => a.Username == "Wrenfield");
                Assert.Contains("avakin_new_user_register_coin", account.AwardedRewards);
                Assert.Equal(550, account.Coins);
            }
        }
    }
}
