using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// Another avatar's context menu (F04, F05): the room's context menu holds the other user in the room (a second
	/// SmartFox client); its popup lists what can be done with them: their profile, a paired animation (offered to them,
	/// accepted, performed), a gift (the balance decides which can be bought; a bought one is offered to them). A gift
	/// they offer waits in the inbox, reached from the drawer, and is accepted there.
	/// </summary>
	public class ContextMenuTests
	{
		[Fact]
		public async Task TheContextMenuOffersTheOtherAvatar_ItsPopupListsTheInteractions_AndItsProfileOpens()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Menu = "@UGUI(Clone)/Canvas/Panel_ContextMenu(Clone)/Panel/";
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nscreen\n");
				string menu = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The menu holds the other user's avatar, by name.
				Assert.Contains("text \"Friend\"  " + Menu + "Main/BtnCenter/Name/TxtTitle", menu);

				// The interaction key (once its bar has risen) opens its popup: what can be done with them (a friend already,
				// so no friend request).
				player.Send("wait 1s\npress space\nuntil Container/Cell(Clone)\nscreen\n");
				string popup = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				foreach (string entry in new[] { "Profile", "Whisper", "Interact", "Gift", "Inspect outfit", "Report" })
				{
					Assert.Contains("button \"" + entry + "\"  " + Menu + "Popup/EnhancedScrollView/Container/Cell(Clone)", popup);
				}
				Assert.Contains("button \"Add friend\" (disabled)  " + Menu + "Popup/EnhancedScrollView/Container/Cell(Clone)", popup);
				Assert.DoesNotContain("\"Kick\"", popup);
				// The whisper's first-time explanation (Panel_Speech) comes up with the popup.
				Assert.Contains("text \"Whisper sends this player a private message.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", popup);

				// Profile opens the other user's profile.
				string output = player.End("click Container/Cell(Clone)#1\nuntil Panel_Profile2(Clone)/DetailPanel/TxtName\nscreen\nquit\n");
				string profile = PlayerRun.LastScreen(output);
				Assert.Contains("game states: State_Profile", profile);
				Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtName", profile);
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AGiftAboveTheBalanceIsRefused_AndOneWithinItIsSent()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				const string Selection = "@UGUI(Clone)/Canvas/Panel_InteractionSelection(Clone)/RTPanel/";
				// The bar is opened as soon as it shows (it closes after 5 idle seconds; its open list keeps it up), then the
				// welcome mail's notice is waited for, so that it takes no press later.
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\nuntil Container/Cell(Clone)\n"
					+ "until \"The team sent you a gift\" 90s\nclick Container/Cell(Clone)#5\nuntil Cells/Cell2\nscreen\nclick Cells/Cell2\nuntil Selected/TxtItemName\nscreen\n");
				string shown = await player.SeenAsync("=== screen: scene 'Main'", 2);
				string ring = PlayerRun.LastScreen(shown);
				// The seed's e-mail verification mail is told from the game, not from the player himself.
				Assert.Contains("until: saw \"The team sent you a gift\"", shown);
				// Before a pick the picker asks for one (its text, not its key).
				Assert.Contains("text \"Pick a gift to send.\"  " + Selection + "None/TxtNoSelection", shown);
				// The gifts the configuration offers, with their prices; the ring (500 gems) is more than the player's 100 gems.
				Assert.Contains("game states: State_InteractionSelection", ring);
				Assert.Contains("button \"Rose 50\"  " + Selection + "DragArea/GridParent/GridPrefab(Clone)/Cells/Cell1", ring);
				Assert.Contains("button \"Diamond ring 500\"  " + Selection + "DragArea/GridParent/GridPrefab(Clone)/Cells/Cell2", ring);
				Assert.Contains("text \"Diamond ring\"  " + Selection + "Selected/TxtItemName", ring);
				Assert.Contains("button \"Buy\" (disabled)  " + Selection + "Selected/BtnBuy", ring);

				// The rose is within the coins: bought, it is offered to the other user.
				// The bar's list is opened again at once, so that the bar is still up when the answer comes (late on a loaded machine).
				player.Send("click Cells/Cell1\nwait 1s\nclick Selected/BtnBuy\nuntil no Panel_InteractionSelection(Clone)\nscreen\nwait 1s\npress space\nuntil Container/Cell(Clone)\n");
				Dictionary<string, object> offer = null;
				Sfs.PumpUntil(other, () =>
				{
					lock (heard) offer = heard.Find(h => (string)h["r"] == "io");
					return offer != null;
				});
				Assert.Equal("1001", offer["u"]);
				Assert.Equal(1, System.Convert.ToInt32(offer["t"]));
				Assert.Equal("gift_rose", ((Dictionary<string, object>)offer["d"])["id"]);
				// While the gift is open, Interact asks to stop it first: the cancel popup's own text, not the unblock one's.
				player.Send("click Container/Cell(Clone)#4\nuntil \"Stop the current interaction?\"\nscreen\nclick PopupBottomView_LeftRightButtons(Clone)/BtnLeft\nuntil no Panel_Popup(Clone)\nwait 1s\npress space\nuntil Container/Cell(Clone)\n");
				string cancel = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 4));
				Assert.Contains("Stop the current interaction?", cancel);
				Assert.Contains("Starting a new interaction ends the one under way.", cancel);

				// The server took its price from the account's coins; once the other user accepts it the player's balance
				// is read again: the top bar shows the coins fallen by 50.
				other.SendXtMessage("me", "ir", new System.Collections.Hashtable { { "o", offer["o"] }, { "r", 0 }, { "re", 0 } });
				player.Send("until \"4,950\"\nscreen\n");
				string paid = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 5));
				Assert.Contains("game states: none (app state Live)", paid);
				Assert.Contains("text \"4,950\"  @UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue", paid);

				// The answered gift is no longer open: Interact opens the interaction page (no "cancel the one under way").
				string output = player.End("click Container/Cell(Clone)#4\nuntil \"Choose what to do with Friend\"\nscreen\nquit\n");
				Assert.Contains("until: saw \"Choose what to do with Friend\"", output);
				Assert.DoesNotContain("Panel_Popup(Clone)", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task APairedAnimationOfferedToTheOtherUser_IsAccepted_AndPerformed()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				// The other user's client takes paired animations (its feature versions, as a game client publishes them).
				other.SetUserVariables(new System.Collections.Hashtable { { "ft", new System.Collections.Hashtable { { "avakin-interactions", 1 } } } });
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				const string Page = "@UGUI(Clone)/Canvas/Panel_LiveDrawer(Clone)/Drawer/ContentArea/Interactions/";
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\nuntil Container/Cell(Clone)\n"
					+ "click Container/Cell(Clone)#4\nuntil EnhancedGridCell(Clone)/Interactions\nclick EnhancedGridCell(Clone)/Interactions\n"
					+ "until EnhancedGridCell(Clone)/interaction_hug_01\nscreen\n");
				string choice = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// Interact opens the drawer's interaction page: the paired animations the player owns, by category.
				Assert.Contains("text \"Choose what to do with Friend\"  " + Page + "TxtTitle", choice);
				Assert.Contains("button \"Interactions\"  " + Page + "Scroller/Scroller/Container/EnhancedGridCell(Clone)/Interactions", choice);
				Assert.Contains("button \"Hug\"  " + Page + "Scroller/Scroller/Container/EnhancedGridCell(Clone)/interaction_hug_01", choice);

				// The hug is offered to the other user, and the player waits for the answer.
				player.Send("click EnhancedGridCell(Clone)/interaction_hug_01\nuntil Interactions/Information/TxtInfo\nscreen\n");
				string waiting = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.Contains("text \"Waiting for Friend to answer\"  " + Page + "Information/TxtInfo", waiting);
				Dictionary<string, object> offer = null;
				Sfs.PumpUntil(other, () =>
				{
					lock (heard) offer = heard.Find(h => (string)h["r"] == "io");
					return offer != null;
				});
				Assert.Equal(2, System.Convert.ToInt32(offer["t"]));
				Assert.Equal("interaction_hug_01_initiate", ((Dictionary<string, object>)offer["d"])["anim"]);

				// The other user accepts: the player performs the hug, which the room sees played.
				other.SendXtMessage("me", "ir", new System.Collections.Hashtable { { "o", offer["o"] }, { "r", 0 }, { "re", 0 } });
				player.Send("until \"Hug with Friend\"\nscreen\n");
				string performing = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 3));
				Assert.Contains("text \"Hug with Friend\"  " + Page + "Information/TxtInfo", performing);
				Assert.Contains("button \"Stop\"  " + Page + "Information/BtnInfo", performing);
				Sfs.PumpUntil(other, () =>
				{
					lock (heard) return heard.Exists(h => (string)h["r"] == "pqa" && h["actions"] is IList<object> actions && actions.Count > 0
						&& actions[0] is Dictionary<string, object> action && (string)action["a"] == "anim"
						&& (string)((Dictionary<string, object>)action["p"])["anim"] == "interaction_hug_01_initiate");
				});
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AHugOfferedFromThePlayersGame_ReachesTheOtherUsersGame_WhereItIsAccepted_AndBothPerformIt()
		{
			await using GameServer server = await GameServer.StartAsync();
			const string Page = "@UGUI(Clone)/Canvas/Panel_LiveDrawer(Clone)/Drawer/ContentArea/Interactions/";
			// The other user is a second game (friend@example.com), in the room first.
			using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1", "password2") + PlayerRun.InRoom);
			await friend.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_\"");
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\nuntil Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\n"
				+ "until Container/Cell(Clone)\nclick Container/Cell(Clone)#4\nuntil EnhancedGridCell(Clone)/Interactions\nclick EnhancedGridCell(Clone)/Interactions\n"
				+ "until EnhancedGridCell(Clone)/interaction_hug_01\nclick EnhancedGridCell(Clone)/interaction_hug_01\nuntil \"Waiting for Friend to answer\"\n");
			await player.SeenAsync("until: saw \"Waiting for Friend to answer\"");

			// The other game shows the offer as the player's game sent it, and accepts it: it performs the receiving side.
			friend.Send("until Interactions/Accept/BtnPositive\nscreen\nclick Interactions/Accept/BtnPositive\nuntil \"Hug with Player\"\nscreen\n");
			string offered = PlayerRun.LastScreen(await friend.SeenAsync("=== screen: scene 'Main'"));
			Assert.Contains("text \"Player offers you Hug\"  " + Page + "Accept/TxtAccept", offered);
			Assert.Contains("text \"Hug with Player\"  " + Page + "Information/TxtInfo", PlayerRun.LastScreen(await friend.SeenAsync("=== screen: scene 'Main'", 2)));

			// The answer reaches the player's game: it performs the initiating side.
			string output = player.End("until \"Hug with Friend\"\nscreen\nquit\n");
			Assert.Contains("text \"Hug with Friend\"  " + Page + "Information/TxtInfo", PlayerRun.LastScreen(output));
			friend.End("quit\n");
		}

		[Fact]
		public async Task AGiftFromTheOtherUserWaitsInTheInbox_OneIsDeclined_AndOneAccepted()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");
				void OfferARose() => other.SendXtMessage("me", "is", new System.Collections.Hashtable
				{
					{ "u", new[] { "1001" } }, { "t", 1 }, { "w", false },
					{ "d", new System.Collections.Hashtable { { "id", "gift_rose" }, { "name", "Rose" }, { "desc", "A red rose" }, { "imgDir", "cdn://content/interactions/" }, { "img", "gift_rose.webp" } } },
				});
				List<Dictionary<string, object>> Results()
				{
					lock (heard) return heard.FindAll(h => (string)h["r"] == "if");
				}

				// A first rose, declined: the sender hears it was refused, and the Gift button goes.
				OfferARose();
				player.Send("until " + Drawer + "cell_Gift\nclick " + Drawer + "cell_Gift/Button\nuntil Choice/BtnReject\nclick Choice/BtnReject\nuntil no Panel_InteractionInbox(Clone)\nuntil no " + Drawer + "cell_Gift\nscreen\n");
				Assert.DoesNotContain(Drawer + "cell_Gift", PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'")));
				Sfs.PumpUntil(other, () => Results().Count == 1);
				Assert.Equal(1, System.Convert.ToInt32(Results()[0]["res"]));

				// A second one waits in the inbox.
				OfferARose();
				// The drawer's front page shows the gift waiting (its Gift button, with the count); the inbox shows it.
				const string Inbox = "@UGUI(Clone)/Canvas/Panel_InteractionInbox(Clone)/";
				player.Send("until " + Drawer + "cell_Gift\nclick " + Drawer + "cell_Gift/Button\nuntil Panel_InteractionInbox(Clone)/ContentParent/GiftName\nscreen\n");
				string inbox = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.Contains("text \"1\"  @UGUI(Clone)/Canvas/" + Drawer + "cell_Gift/Dot/TxtDotLabel", inbox);
				Assert.Contains("text \"A gift for you!\"  " + Inbox + "TxtTitle", inbox);
				Assert.Contains("text \"Friend\"  " + Inbox + "TxtSubtitle", inbox);
				Assert.Contains("text \"ROSE\"  " + Inbox + "ContentParent/GiftName", inbox);
				Assert.Contains("text \"A red rose\"  " + Inbox + "ContentParent/TxtDescription", inbox);
				Assert.Contains("button \"Accept\"  " + Inbox + "ContentParent/Choice/BtnAccept", inbox);
				Assert.Contains("button \"Decline\"  " + Inbox + "ContentParent/Choice/BtnReject", inbox);
				// The inbox's first-time explanation (Panel_Speech) tells how it works.
				Assert.Contains("text \"Gifts sent to you wait here: accept or decline each one.\"", inbox);

				// Accepted: the sender hears that the gift was taken, and nothing waits any more.
				string output = player.End("click Choice/BtnAccept\nuntil no Panel_InteractionInbox(Clone)\nuntil no " + Drawer + "cell_Gift\nscreen\nquit\n");
				Sfs.PumpUntil(other, () => Results().Count == 2);
				Assert.Equal(0, System.Convert.ToInt32(Results()[1]["res"]));
				Assert.DoesNotContain(Drawer + "cell_Gift", PlayerRun.LastScreen(output));
				// The inbox read the offer it answered until the result came (no index past its emptied list).
				Assert.DoesNotContain("ArgumentOutOfRangeException", output);
			}
			finally
			{
				other.Disconnect();
			}
		}

		/// <summary>The other user (1002) in area 1, publishing his avatar config (the user variable "ac") as a game client does before it joins.</summary>
		static SmartFoxClient JoinWearing(GameServer server, string config)
		{
			var client = new SmartFoxClient();
			bool connected = false, loggedIn = false;
			client.OnConnection = (success, error) => connected = success;
			client.OnLogin = (success, name, error, address) => loggedIn = success;
			client.Connect("127.0.0.1", server.SmartFoxPort);
			Sfs.PumpUntil(client, () => connected);
			client.Login("Life", "1002", StubServer.SmartFox.SmartFoxServer.SignatureFor(server.App.Configuration, "1002"));
			Sfs.PumpUntil(client, () => loggedIn);
			client.SetUserVariables(new System.Collections.Hashtable { { "ac", config } });
			client.SendXtMessage("me", "rr", new System.Collections.Hashtable { { "id", 1 }, { "ri", 0 } });
			Sfs.PumpUntil(client, () => client.GetActiveRoom() != null);
			return client;
		}

		[Fact]
		public async Task InspectOutfitListsWhatTheOtherAvatarWears_TheLookHePublishesLast()
		{
			await using GameServer server = await GameServer.StartAsync();
			static string Look(string top) => "{\"name\": \"Friend\", \"character\": \"female01\", \"FaceDetails\": [{\"key\": \"torso\", \"id\": \"top_" + top
				+ "_01\", \"filename\": \"torso_" + top + "_01\"}, {\"key\": \"legs\", \"id\": \"trousers_basic_01\", \"filename\": \"legs_basic_01\"}]}";
			SmartFoxClient other = JoinWearing(server, Look("tank"));
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				const string Items = "@UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/";
				const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");
				// His avatar built, he saves another look (as an outfit saved or put on by the room's script publishes it).
				other.SetUserVariables(new System.Collections.Hashtable { { "ac", Look("silk") } });
				Sfs.PumpUntil(other, () => other.GetActiveRoom().GetUser("1002")?.GetVariable("ac") is string look && look.Contains("top_silk_01"));
				string output = player.End("wait 1s\npress space\nuntil Container/Cell(Clone)\nclick Container/Cell(Clone)#6\nuntil trousers_basic_01/Btn\nscreen\n"
					+ "click Panel_ItemPicker(Clone)/BtnBack\nuntil no Panel_ItemPicker(Clone) 10s\nuntil \"game states: none (app state Live)\"\nuntil " + Drawer + "cell_Exit 10s\n"
					+ "click " + Drawer + "cell_Exit/Button\nuntil ButtonHolder/Ok 10s\nclick ButtonHolder/Ok\nuntil no Panel_LiveDrawer(Clone)\nuntil State_FrontEnd 60s\nquit\n");
				// The item picker lists the items of the outfit he wears now, with the price of each.
				string back = output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/BtnBack", System.StringComparison.Ordinal));
				string shown = PlayerRun.LastScreen(output.Substring(0, output.Length - back.Length));
				Assert.Contains("game states: State_ItemPicker [State_ItemPickerAvakin]", shown);
				Assert.Contains("text \"300\"  " + Items + "top_silk_01/Purchase/GARRAREXCost/TxtValue", shown);
				Assert.DoesNotContain("top_tank_01", shown);
				Assert.Contains("button \"Wear\"  " + Items + "trousers_basic_01/Btn", shown);
				// Back closes the picker and returns to the room.
				Assert.Contains("until: gone \"Panel_ItemPicker(Clone)\"", back);
				Assert.Contains("until: saw \"game states: none (app state Live)\"", back);
				// The drawer the picker hid comes back with the room, and its Exit (its popup's Ok) leaves the room for the front end.
				Assert.Contains("until: saw \"" + Drawer + "cell_Exit\"", back);
				Assert.Contains("until: saw \"State_FrontEnd\"", back);
				// Every button on the way (the whisper's speech bubble, the picker's, the exit popup's) set itself up to its end: its
				// hover image has its Image (GARRAREXButton.cs:553; the test's player prints no stack, so no exception at all up to the front end).
				Assert.DoesNotContain("NullReferenceException", output.Remove(output.IndexOf("until: saw \"State_FrontEnd\"", System.StringComparison.Ordinal)));
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AGiftIsBoughtFromTheSendersBalance_AndOneItDoesNotPayForIsRefused()
		{
			await using GameServer server = await GameServer.StartAsync();
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			var playerHeard = new List<Dictionary<string, object>>();
			var friendHeard = new List<Dictionary<string, object>>();
			SmartFoxClient player = Sfs.Join(server, "1001", 1, playerHeard);
			SmartFoxClient friend = Sfs.Join(server, "1002", 1, friendHeard);
			try
			{
				long coins, gems;
				lock (data.Lock)
				{
					coins = data.Accounts[1002].Coins;
					gems = data.Accounts[1002].Gems;
				}
				System.Collections.Hashtable Gift(string id) => new System.Collections.Hashtable
				{
					{ "u", new[] { "1001" } }, { "t", 1 }, { "w", false }, { "d", new System.Collections.Hashtable { { "id", id } } },
				};

				// The ring (500 gems, more than the friend has) fails at once; nothing is taken, nothing reaches the player.
				friend.SendXtMessage("me", "is", Gift("gift_ring"));
				Sfs.PumpUntil(friend, () => { lock (friendHeard) return friendHeard.Exists(h => (string)h["r"] == "if"); });
				lock (friendHeard) Assert.Equal(1, System.Convert.ToInt32(friendHeard.Find(h => (string)h["r"] == "if")["res"]));

				// The rose (50 coins) is bought and offered.
				friend.SendXtMessage("me", "is", Gift("gift_rose"));
				Sfs.PumpUntil(player, () => { lock (playerHeard) return playerHeard.Exists(h => (string)h["r"] == "io"); });
				lock (playerHeard) Assert.Equal("gift_rose", ((Dictionary<string, object>)playerHeard.Single(h => (string)h["r"] == "io")["d"])["id"]);
				lock (data.Lock)
				{
					Assert.Equal(coins - 50, data.Accounts[1002].Coins);
					Assert.Equal(gems, data.Accounts[1002].Gems);
				}
			}
			finally
			{
				player.Disconnect();
				friend.Disconnect();
			}
		}

		[Fact]
		public async Task APairedAnimationOfferedToThePlayer_IsAccepted_AndPerformed()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Page = "@UGUI(Clone)/Canvas/Panel_LiveDrawer(Clone)/Drawer/ContentArea/Interactions/";
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");

				// The other user offers the player a hug: the drawer's interaction page asks him to accept or decline.
				other.SendXtMessage("me", "is", new System.Collections.Hashtable
				{
					{ "u", new[] { "1001" } }, { "t", 2 }, { "w", false },
					{ "d", new System.Collections.Hashtable { { "id", "interaction_hug_01" }, { "anim", "interaction_hug_01_initiate" } } },
				});
				player.Send("until Interactions/Accept/BtnPositive\nscreen\n");
				string offered = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"Friend offers you Hug\"  " + Page + "Accept/TxtAccept", offered);
				Assert.Contains("button \"Accept\"  " + Page + "Accept/BtnPositive", offered);
				Assert.Contains("button \"Decline\"  " + Page + "Accept/BtnNegative", offered);

				// Accepted: the other user hears it, and the player performs the hug with them.
				player.Send("click Interactions/Accept/BtnPositive\nuntil \"Hug with Friend\"\nscreen\n");
				string performing = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.Contains("text \"Hug with Friend\"  " + Page + "Information/TxtInfo", performing);
				Sfs.PumpUntil(other, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "if" && System.Convert.ToInt32(h["res"]) == 0); });
				Sfs.PumpUntil(other, () =>
				{
					lock (heard) return heard.Exists(h => (string)h["r"] == "pqa" && h["actions"] is IList<object> actions && actions.Count > 0
						&& actions[0] is Dictionary<string, object> action && (string)action["a"] == "anim"
						&& ((string)((Dictionary<string, object>)action["p"])["anim"]).StartsWith("interaction_hug_01", System.StringComparison.Ordinal));
				});
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AnOfferWhoseSenderLeaves_IsTakenOffThePlayersScreen()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient other = Sfs.Join(server, "1002", 1);
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
			await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");
			// A rose waits in the inbox (the drawer's Gift button), and a hug asks to be accepted.
			other.SendXtMessage("me", "is", new System.Collections.Hashtable
			{
				{ "u", new[] { "1001" } }, { "t", 1 }, { "w", false }, { "d", new System.Collections.Hashtable { { "id", "gift_rose" }, { "name", "Rose" } } },
			});
			player.Send("until cell_Gift\n");
			await player.SeenAsync("until: saw \"cell_Gift\"");
			other.SendXtMessage("me", "is", new System.Collections.Hashtable
			{
				{ "u", new[] { "1001" } }, { "t", 2 }, { "w", false },
				{ "d", new System.Collections.Hashtable { { "id", "interaction_hug_01" }, { "anim", "interaction_hug_01_initiate" } } },
			});
			player.Send("until \"Friend offers you Hug\"\n");
			await player.SeenAsync("until: saw \"Friend offers you Hug\"");

			// The sender leaves before an answer: his offers end, the page asking to accept the hug goes, and no gift waits.
			other.Disconnect();
			string output = player.End("until no NameTag_1002\nuntil no \"Friend offers you Hug\" 10s\nuntil cell_Exit\nwait 10\nscreen\nquit\n");
			Assert.Contains("until: gone \"Friend offers you Hug\"", output);
			Assert.DoesNotContain("Interactions/Accept/BtnPositive", PlayerRun.LastScreen(output));
			Assert.DoesNotContain("cell_Gift", PlayerRun.LastScreen(output));
		}

		[Fact]
		public async Task TheOtherUserLeavingWhileHisPopupIsOpen_ClosesTheBar()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient other = Sfs.Join(server, "1002", 1);
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\nuntil Container/Cell(Clone)\n");
			await player.SeenAsync("until: saw \"Container/Cell(Clone)\"");
			// He leaves with his popup open: the menu has no one left and closes (it threw, its popup reloading on a list
			// that shrank as each entry went inactive).
			other.Disconnect();
			string output = player.End("until no NameTag_1002\nuntil no Container/Cell(Clone)\nwait 1s\nscreen\nquit\n");
			Assert.Contains("until: gone \"Container/Cell(Clone)\"", output);
			Assert.DoesNotContain("ArgumentOutOfRangeException", output);
		}

		[Fact]
		public async Task IgnoringTheOtherUserForTheSession_DeclinesTheirOffer_AndEachOneAfter()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Page = "@UGUI(Clone)/Canvas/Panel_LiveDrawer(Clone)/Drawer/ContentArea/Interactions/";
				var hug = new System.Collections.Hashtable
				{
					{ "u", new[] { "1001" } }, { "t", 2 }, { "w", false },
					{ "d", new System.Collections.Hashtable { { "id", "interaction_hug_01" }, { "anim", "interaction_hug_01_initiate" } } },
				};
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");
				other.SendXtMessage("me", "is", hug);

				// The offer opens the page on its answer, with the tutorial for the one offered (not the sender's choice);
				// Ignore asks whether to ignore their offers for this session or always.
				player.Send("until Interactions/Accept/BtnPositive\nuntil \"Someone offers you an interaction\"\nclick Interactions/BtnIgnore\nuntil Interactions/BtnSession\nscreen\n");
				string ignoring = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.DoesNotContain("Choose an interaction to offer.", ignoring);
				Assert.Contains("text \"Ignore offers from Friend?\"  " + Page + "TxtIgnore", ignoring);
				Assert.Contains(Page + "BtnAlways", ignoring);

				// For the session: the open offer is declined, and it waits nowhere (no Gift on the drawer's front page).
				player.Send("click Interactions/BtnSession\nuntil Drawer/ContentArea/SquaredButtons/Container/cell_Exit\nuntil no cell_Gift 20s\n");
				Sfs.PumpUntil(other, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "if" && System.Convert.ToInt32(h["res"]) == 1); });
				await player.SeenAsync("until: gone \"cell_Gift\"");

				// Their next offer is declined at once.
				int declined;
				lock (heard) declined = heard.FindAll(h => (string)h["r"] == "if").Count;
				other.SendXtMessage("me", "is", hug);
				Sfs.PumpUntil(other, () => { lock (heard) return heard.FindAll(h => (string)h["r"] == "if" && System.Convert.ToInt32(h["res"]) == 1).Count > declined; });
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
