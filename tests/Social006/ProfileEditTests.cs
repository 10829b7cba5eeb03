using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// Editing my profile (I08): the profile's Edit (State_ProfileEdit2, Panel_ProfileEdit2) lists what can be
    /// changed with its current value; Mood lists the moods and one is picked (Hub.UpdateMood: the web API's profile
    /// text); so do From (a country) and Music; Hashtag takes a word (the user entry's profile items); Done shows them
    /// on my profile, and the server keeps them.
    /// </summary>
    public class ProfileEditTests
    {
        const string Edit = "@UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/";
        const string Detail = "@UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/";

        [Fact]
        public async Task TheMoodAndHashtagAreChangedAndShownOnMyProfile()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnProfile/Btn\nuntil Panel_Profile2(Clone)/DetailPanel/BtnEdit\n"
                + "click DetailPanel/BtnEdit\nuntil Panel_ProfileEdit2(Clone)/CentralProfile\nscreen\nclick Mood/Btn\nuntil Happy/Btn\nscreen\nclick Happy/Btn\n"
                + "until \"text \\\"Happy\\\"  " + Edit + "CentralProfile/CentralCells/Mood/TxtValue\"\nclick From/Btn\nuntil CAN/Btn\nclick CAN/Btn\n"
                + "until \"text \\\"Canada\\\"  " + Edit + "CentralProfile/CentralCells/From/TxtValue\"\nclick Music/Btn\nuntil Folk/Btn\nclick Folk/Btn\n"
                + "until \"text \\\"Folk\\\"  " + Edit + "CentralProfile/CentralCells/Music/TxtValue\"\nclick Hashtag/Btn\nuntil EditHashtag/Input\n"
                + "type EditHashtag/Input sunshine\nclick EditHashtag/BtnChange\nuntil \"#sunshine\"\nclick Panel_ProfileEdit2(Clone)/BtnClose\n"
                + "until no Panel_ProfileEdit2(Clone)\nuntil \"text \\\"#sunshine\\\"  " + Detail + "TxtHashTag\"\nscreen\nquit\n");

            // The rows with their current values.
            string rows = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/CentralProfile/CentralCells/Mood/Btn", System.StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Profile > State_ProfileEdit2", rows);
            Assert.Contains("text \"Neutral\"  " + Edit + "CentralProfile/CentralCells/Mood/TxtValue", rows);
            Assert.Contains("text \"#\"  " + Edit + "CentralProfile/CentralCells/Hashtag/TxtValue", rows);
            // The moods, the current one chosen.
            string moods = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/ScrollerRect", System.StringComparison.Ordinal)));
            Assert.Contains("text \"Chosen\"  " + Edit + "ScrollerRect/ContentCellScroller/Scroller/Container/EnhancedGridCell(Clone)/Neutral/Selected/Label", moods);
            Assert.Contains("button \"Happy\"  " + Edit + "ScrollerRect/ContentCellScroller/Scroller/Container/EnhancedGridCell(Clone)/Happy/Btn", moods);

            // Back on my profile: the new mood and hashtag.
            string profile = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Profile", profile);
            Assert.Contains("text \"Happy\"  " + Detail + "InfoWidgets/Widget3/TxtValue", profile);
            Assert.Contains("text \"#sunshine\"  " + Detail + "TxtHashTag", profile);
            // The country and the favourite music picked (the music grid lists the groups' music interests).
            Assert.Contains("text \"CANADA\"  " + Detail + "TxtLocation", profile);
            Assert.Contains("text \"Folk\"  " + Detail + "InfoWidgets/Widget5/TxtValue", profile);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            string entries = "";
            for (int i = 0; i < 50 && !(entries.Contains("\"hashtag\":\"sunshine\"") && entries.Contains("\"mood\":\"Happy\"")); i++)
            {
                lock (data.Lock) entries = data.Accounts[1001].UserEntries.ToJsonString();
                await Task.Delay(100);
            }
            Assert.Contains("\"mood\":\"Happy\"", entries);
            Assert.Contains("\"hashtag\":\"sunshine\"", entries);
        }

        /// <summary>
        /// The username (I08): a name too short is refused by the editor, one with a word the text check refuses by the
        /// web API's check (profane), a name another player has is refused ("That name is taken.", no Change); a free one is
        /// offered and taken (the web API's rename, free the first time): the editor and my profile show it, and the
        /// server keeps it. The next rename asks its price (500 coins) first and takes it.
        /// </summary>
        [Fact]
        public async Task ATakenNameIsRefusedAndAFreeOneTaken()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnProfile/Btn\nuntil Panel_Profile2(Clone)/DetailPanel/BtnEdit\n"
                + "click DetailPanel/BtnEdit\nuntil Panel_ProfileEdit2(Clone)/CentralProfile\nclick Username/Btn\nuntil EditUsername/Input\n"
                + "type EditUsername/Input Al\nuntil \"A name has 3 to 20 characters.\"\nretype EditUsername/Input rudeword\nuntil \"That name has a word that is not allowed.\"\n"
                + "retype EditUsername/Input Friend\nuntil \"That name is taken.\"\nscreen\nretype EditUsername/Input Sunny\nuntil EditUsername/Success/Label\nscreen\n"
                + "click EditUsername/BtnChange\nuntil \"Your name is now Sunny.\"\nscreen\nclick BtnRight\nclick Username/Btn\nuntil EditUsername/Input\n"
                + "retype EditUsername/Input Breezy\nuntil EditUsername/Success/Label\nclick EditUsername/BtnChange\nuntil PopupBodyView_Purchase(Clone)/TxtBody\nscreen\n"
                + "click Yes\nuntil \"Your name is now Breezy.\"\nclick BtnRight\nclick Panel_ProfileEdit2(Clone)/BtnClose\n"
                + "until no Panel_ProfileEdit2(Clone)\nuntil \"text \\\"Breezy\\\"  " + Detail + "TxtName\"\nscreen\nquit\n");

            string taken = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("typed into UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/EditUsername/Input", output.IndexOf("until: saw \"That name is taken.\"", System.StringComparison.Ordinal), System.StringComparison.Ordinal)));
            Assert.Contains("until: saw \"A name has 3 to 20 characters.\"", output);
            Assert.Contains("until: saw \"That name has a word that is not allowed.\"", output);
            Assert.Contains("text \"That name is taken.\"  " + Edit + "EditUsername/TxtError", taken);
            Assert.Contains("text \"Username\"  " + Edit + "TxtContentTitle", taken);
            Assert.Contains("button \"Change\" (disabled)  " + Edit + "EditUsername/BtnChange", taken);
            string free = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/EditUsername/BtnChange", System.StringComparison.Ordinal)));
            Assert.Contains("button \"Change\"  " + Edit + "EditUsername/BtnChange", free);
            Assert.DoesNotContain("That name is taken.", free);
            string renamed = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)", System.StringComparison.Ordinal)));
            Assert.Contains("text \"Sunny\"  " + Edit + "CentralProfile/CentralCells/Username/TxtValue", renamed);
            // The second rename is paid for: its price is asked first, and the coins shown after it are less by it.
            string prompt = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton(Clone)/ButtonHolder/Yes", System.StringComparison.Ordinal)));
            Assert.Contains("text \"Change your name to Breezy?\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Purchase(Clone)/TxtBody", prompt);
            Assert.Contains("text \"500\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Purchase(Clone)/CostWidget/TxtValue", prompt);
            Assert.Contains("text \"5,050\"  @UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue", prompt);
            Assert.Contains("text \"Breezy\"  " + Detail + "TxtName", PlayerRun.LastScreen(output));
            Assert.Contains("text \"4,550\"  @UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue", PlayerRun.LastScreen(output));

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal("Breezy", data.Accounts[1001].Username);
            }
        }

        /// <summary>
        /// I08's paid rename with too few coins: the friend (200 coins) renames free once; his next rename (500 coins) is
        /// refused by the editor before any call, with the popup that offers the shop.
        /// </summary>
        [Fact]
        public async Task ASecondRenameWithTooFewCoinsOffersTheShop()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, Groups006.GroupTests.LogInAs("friend@example.com", "password2") + "click BtnProfile/Btn\nuntil Panel_Profile2(Clone)/DetailPanel/BtnEdit\n"
                + "click DetailPanel/BtnEdit\nuntil Panel_ProfileEdit2(Clone)/CentralProfile\nscreen\nclick Username/Btn\nuntil EditUsername/Input\n"
                + "type EditUsername/Input Sunny\nuntil EditUsername/Success/Label\nclick EditUsername/BtnChange\nuntil \"Your name is now Sunny.\"\nclick BtnRight\n"
                + "click Username/Btn\nuntil EditUsername/Input\nretype EditUsername/Input Breezy\nuntil EditUsername/Success/Label\nclick EditUsername/BtnChange\n"
                + "until \"Get more?\"\nscreen\nquit\n");
            string popup = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Not enough funds\"", popup);
            Assert.Contains("text \"You don't have enough Coins for this. Get more?\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)", popup);
            // He chose no badge: the editor's Badge row names the one his name tag shows, and the rows after it (to Hobbies) are filled.
            Assert.Contains("text \"Member\"  @UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/CentralProfile/CentralCells/Badge/TxtValue", output);
            Assert.Contains("text \"#\"  @UGUI(Clone)/Canvas/Panel_ProfileEdit2(Clone)/CentralProfile/CentralCells/Hashtag/TxtValue", output);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal("Sunny", data.Accounts[1002].Username);
            }
        }

        /// <summary>
        /// The avakin's and the stream's pages (I08): the Character tab's Petkin row lists the player's petkins (his favourite
        /// chosen); another pressed offers Equip, which makes it his favourite (the row names it) and the server keeps it. The
        /// Pose row's dances list the owned salsa, equipped as the profile's pose. The
        /// Stream tab lists the profile stream's widgets (the configuration's, each shown); the badge's hidden is kept with
        /// the stream's order in his user entries at Done.
        /// </summary>
        [Fact]
        public async Task TheFavouritePetkinAndAPoseAreEquippedAndAStreamWidgetHidden()
        {
            const string Cells = Edit + "ScrollerRect/ContentCellScroller/Scroller/Container/EnhancedGridCell(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnProfile/Btn\nuntil Panel_Profile2(Clone)/DetailPanel/BtnEdit\n"
                + "click DetailPanel/BtnEdit\nuntil Panel_ProfileEdit2(Clone)/CentralProfile\nclick BtnEditCharacter/Button\nuntil petkin_kitten_01/Btn\nscreen\n"
                + "click petkin_kitten_01/Btn\nuntil PurchaseBar/BtnEquip\nclick PurchaseBar/BtnEquip\nuntil \"text \\\"Kitten\\\"  " + Edit + "CentralCharacter/Petkin/TxtValue\"\nscreen\n"
                + "click CentralCharacter/Pose/Btn\nuntil dance/Btn\nclick dance/Btn\nuntil dance_salsa_01/Btn\nclick dance_salsa_01/Btn\nuntil PurchaseBar/BtnEquip\n"
                + "click PurchaseBar/BtnEquip\nuntil \"text \\\"Salsa\\\"  " + Edit + "CentralCharacter/Pose/TxtValue\"\n"
                + "click BtnEditStream/Button\nuntil Badge/VisibilityToggle\nscreen\nclick Badge/VisibilityToggle\nuntil \"button \\\"Hidden\\\"\"\nscreen\n"
                + "click Panel_ProfileEdit2(Clone)/BtnClose\nuntil no Panel_ProfileEdit2(Clone)\nuntil StreamPanel/Content/Outfit/TxtTitle\nuntil no StreamPanel/Content/Badge\nscreen\nquit\n");
            string[] prints = output.Split("=== screen: scene 'Main'");
            Assert.True(prints.Length > 5, output);
            string petkins = prints[^5];
            Assert.Contains("text \"Pup\"  " + Edit + "CentralCharacter/Petkin/TxtValue", petkins);
            Assert.Contains("text \"Chosen\"  " + Cells + "petkin_pup_01/Selected/Label", petkins);
            Assert.Contains("button \"Kitten\"  " + Cells + "petkin_kitten_01/Btn", petkins);
            Assert.DoesNotContain(Edit + "PurchaseBar/BtnEquip", petkins);
            Assert.Contains("text \"Kitten\"  " + Edit + "PurchaseBar/TxtName", prints[^4]);
            string stream = prints[^3];
            Assert.Contains("text \"Outfit\"  " + Cells + "Outfit/TxtTitle", stream);
            Assert.Contains("button \"Shown\"  " + Cells + "Badge/VisibilityToggle", stream);
            Assert.Contains("button \"Hidden\"  " + Cells + "Badge/VisibilityToggle", prints[^2]);
            Assert.Contains("button \"Shown\"  " + Cells + "Outfit/VisibilityToggle", prints[^2]);
            // Back on my profile, its stream shows the widgets left visible.
            Assert.Contains("text \"Outfit\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/StreamPanel/Content/Outfit/TxtTitle", prints[^1]);
            Assert.DoesNotContain("Panel_Profile2(Clone)/StreamPanel/Content/Badge", prints[^1]);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            string entries = "";
            for (int i = 0; i < 50 && !(entries.Contains("petkin_kitten_01") && entries.Contains("profile_stream_details") && entries.Contains("dance_salsa_01")); i++)
            {
                lock (data.Lock) entries = data.Accounts[1001].UserEntries.ToJsonString();
                await Task.Delay(100);
            }
            System.Text.Json.Nodes.JsonNode kept = System.Text.Json.Nodes.JsonNode.Parse(entries);
            Assert.Contains("petkin_kitten_01", kept["favourite_petkin"]?.ToJsonString() ?? entries);
            Assert.False((bool)kept["profile_stream_details"]["Badge"]["visible"]);
            Assert.True((bool)kept["profile_stream_details"]["Outfit"]["visible"]);
            Assert.Equal("dance_salsa_01", (string)kept["profile_items"]["pose"]);
        }

        /// <summary>
        /// Badges and profile items (I08): the profile tab's Badge row lists the player's badges (Newcomer chosen, Explorer
        /// owned too); Explorer pressed is chosen and the row names it. The Character tab's Background row lists the
        /// backgrounds for sale: the beach's purchase bar offers Buy (its price), which asks to confirm and buys it (coins
        /// taken); Equip then makes it the profile's background. Done keeps the badge and the background on the server.
        /// </summary>
        [Fact]
        public async Task ABadgeIsChosenAndABackgroundBoughtAndEquipped()
        {
            const string Cells = Edit + "ScrollerRect/ContentCellScroller/Scroller/Container/EnhancedGridCell(Clone)/";
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnProfile/Btn\nuntil Panel_Profile2(Clone)/DetailPanel/BtnEdit\n"
                + "click DetailPanel/BtnEdit\nuntil Panel_ProfileEdit2(Clone)/CentralProfile\nclick CentralCells/Badge/Btn\nuntil badge_explorer_01/Btn\nscreen\n"
                + "click badge_explorer_01/Btn\nuntil \"text \\\"Explorer\\\"  " + Edit + "CentralProfile/CentralCells/Badge/TxtValue\"\nscreen\n"
                + "click BtnEditCharacter/Button\nuntil petkin_kitten_01/Btn\nclick CentralCharacter/Background/Btn\nuntil bg_beach_01/Btn\n"
                + "click bg_beach_01/Btn\nuntil PurchaseBar/BtnBuy\nscreen\nclick PurchaseBar/BtnBuy\nuntil Panel_PurchaseItem(Clone)/BtnConfirm\nclick Panel_PurchaseItem(Clone)/BtnConfirm\n"
                + "until PurchaseBar/BtnEquip\nclick PurchaseBar/BtnEquip\nuntil \"text \\\"Beach\\\"  " + Edit + "CentralCharacter/Background/TxtValue\"\nscreen\n"
                + "click Panel_ProfileEdit2(Clone)/BtnClose\nuntil no Panel_ProfileEdit2(Clone)\nquit\n");
            string[] prints = output.Split("=== screen: scene 'Main'");
            Assert.True(prints.Length > 4, output);
            string badges = prints[^4];
            Assert.Contains("text \"Chosen\"  " + Cells + "badge_newcomer_01/Selected/Label", badges);
            Assert.Contains("button \"Explorer\"  " + Cells + "badge_explorer_01/Btn", badges);
            Assert.Contains("text \"Chosen\"  " + Cells + "badge_explorer_01/Selected/Label", prints[^3]);
            string offer = prints[^2];
            Assert.Contains("text \"Beach\"  " + Edit + "PurchaseBar/TxtName", offer);
            Assert.Contains("text \"150\"  " + Edit + "PurchaseBar/TxtPrice", offer);
            Assert.DoesNotContain(Edit + "PurchaseBar/BtnBuy", prints[^1]);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            string entries = "";
            for (int i = 0; i < 50 && !(entries.Contains("badge_explorer_01") && entries.Contains("bg_beach_01")); i++)
            {
                lock (data.Lock) entries = data.Accounts[1001].UserEntries.ToJsonString();
                await Task.Delay(100);
            }
            System.Text.Json.Nodes.JsonNode kept = System.Text.Json.Nodes.JsonNode.Parse(entries);
            Assert.Equal("badge_explorer_01", (string)kept["selected_badge"]["id"]);
            Assert.Equal("bg_beach_01", (string)kept["profile_items"]["background"]);
            lock (data.Lock)
            {
                Assert.Contains("bg_beach_01", data.Accounts[1001].Items);
                Assert.Equal(5000 + 50 - 150, data.Accounts[1001].Coins);
            }
        }

        /// <summary>
        /// Gifting a profile item (I08): the beach background's Gift opens the friend selector; the friend picked and Send
        /// confirmed, the server gives the friend the background and takes its price from the player, who does not own it.
        /// </summary>
        [Fact]
        public async Task ABackgroundIsGiftedToAFriend()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnProfile/Btn\nuntil Panel_Profile2(Clone)/DetailPanel/BtnEdit\n"
                + "click DetailPanel/BtnEdit\nuntil Panel_ProfileEdit2(Clone)/CentralProfile\nclick BtnEditCharacter/Button\nuntil petkin_kitten_01/Btn\n"
                + "click CentralCharacter/Background/Btn\nuntil bg_beach_01/Btn\nclick bg_beach_01/Btn\nuntil PurchaseBar/BtnGift\nclick PurchaseBar/BtnGift\n"
                + "until FriendSelectorCell(Clone)/Btn\nclick FriendSelectorCell(Clone)/Btn\nuntil \"button \\\"Send\\\"  @\"\nscreen\n"
                + "click Panel_FriendSelector(Clone)/BtnNext\nuntil Panel_PurchaseItem(Clone)/BtnConfirm\nclick BtnConfirm\nuntil no Panel_PurchaseItem(Clone)\nquit\n");
            string selector = PlayerRun.LastScreen(output);
            Assert.Contains("State_Profile > State_ProfileEdit2 > State_FriendSelector", selector);
            Assert.Contains("button \"Friend\"  @UGUI(Clone)/Canvas/Panel_FriendSelector(Clone)/Scroller/Scroller/Container/FriendSelectorCell(Clone)/Btn", selector);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            bool given = false;
            for (int i = 0; i < 50 && !given; i++)
            {
                lock (data.Lock) given = data.Accounts[1002].Items.Contains("bg_beach_01");
                await Task.Delay(100);
            }
            Assert.True(given, output);
            lock (data.Lock)
            {
                Assert.Equal(5000 + 50 - 150, data.Accounts[1001].Coins);
                Assert.DoesNotContain("bg_beach_01", data.Accounts[1001].Items);
            }
        }
    }
}
