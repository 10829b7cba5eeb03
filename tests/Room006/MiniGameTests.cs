/*
 * Drives a running game client through panels that a room's actor script opens, updates and
 * closes, with the script's actions sent from the test through the zone. Each test starts a
 * GameServer, logs the player into area 1 and waits for name tags before sending actions to room
 * area_1_0. Most tests also join a second SmartFox client as user 1002, whose received messages
 * collect in heard. The player is steered by newline-separated commands (until, click, type, wait,
 * screen, quit), and its screen dumps are searched for texts and object paths. The player's
 * answers come back as messages the second client hears, which Script.Notified,
 * Script.PanelActionId and the PumpUntil loop search in heard.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// Server-driven mini-games and dialogs (F06): the room's script (the SmartFox stand-in's back office) opens the
	/// panels of a "ui_minigame_proxy" actor, updates and closes them, and hears the player's answers.
	/// </summary>
	public class MiniGameTests
	{

		/// <summary>
		/// Two panels go out in one batch and the countdown waits until the question closes, so the
		/// Yes click must come before the countdown is looked for.
		/// </summary>
		[Fact]
		public async Task AQuizQuestionIsAnswered_AndACountdownRuns()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			// The second client in room 1 only listens: heard gathers what it receives, and the
			// player's notifications and the panels' action ids are read from it later.
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				// A name tag line in the output shows the room has loaded, so the actions sent
				// next find the player in it.
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// The actor is created by "add" in the same array, ahead of its open_ui_panel
				// actions; each button's callback string is what the script hears when that button
				// is pressed.
				Assert.True(zone.SendActorActions("area_1_0", "quiz", new JsonArray(
					Script.Action("ui_minigame_proxy", "add"),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "quiz_tutorial_dialog",
						["body_text"] = "Is the plaza open at night?",
						["buttons_data"] = new JsonArray(
							new JsonObject { ["text"] = "Yes", ["callback"] = "quiz/answer/yes" },
							new JsonObject { ["text"] = "No", ["callback"] = "quiz/answer/no" }),
					}),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "countdown_timer",
						["timer_end_iso"] = DateTime.Now.AddMinutes(5).ToString("o"),
						["show_info_text"] = true,
						["info_text"] = "Next round starts in",
						["action_ref"] = "quiz/round",
					}))));
				player.Send("until \"Is the plaza open at night?\"\nscreen\n");
				// SeenAsync waits for the screen dump's header line, and LastScreen takes the
				// latest dump out of the output read so far.
				string asked = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The question is drawn in the speech bubble, with Yes and No on the Accept and
				// Decline buttons in the order they were sent.
				const string Speech = "@UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/";
				Assert.Contains("text \"Is the plaza open at night?\"  " + Speech + "BodyRect/MainText", asked);
				Assert.Contains("button \"Yes\"  " + Speech + "ButtonsParent/AcceptButton", asked);
				Assert.Contains("button \"No\"  " + Speech + "ButtonsParent/DeclineButton", asked);
				// The countdown waits while the question is up.
				Assert.DoesNotContain("Panel_CountdownTimer(Clone)", asked);

				// The answer reaches the room's script; the countdown follows, with its text and the seconds left.
				player.Send("click Yes\nuntil Panel_CountdownTimer(Clone)/infoTextBox/infoText\nscreen\n");
				// Notified waits until the other client hears the clicked button's callback, while
				// the player's queued until and screen commands go on.
				Script.Notified(other, heard, "quiz/answer/yes");
				// The count 2 waits for the second screen dump of this run, because the first one
				// was already read.
				string counting = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.DoesNotContain("Panel_Speech(Clone)/BubbleTrans/BodyRect", counting);
				Assert.Contains("text \"Next round starts in\"  @UGUI(Clone)/Canvas/Panel_CountdownTimer(Clone)/infoTextBox/infoText", counting);
				// timer_end_iso is five minutes ahead, 300 seconds; the pattern accepts 300 down
				// to 290, leaving up to ten seconds between sending the action and the dump.
				Assert.Matches("text \"(300|29[0-9])\"  @UGUI\\(Clone\\)/Canvas/Panel_CountdownTimer\\(Clone\\)/timerText", counting);

				// The script closes the countdown (the action that opened it); the player tells it so.
				Assert.True(zone.SendActorActions("area_1_0", "quiz", new JsonArray(
					Script.Action("ui_minigame_proxy", "close_ui_panel", new JsonObject { ["panel_action_id"] = Script.PanelActionId(other, heard, "countdown_timer") }))));
				// End sends the last commands, ending with quit, and returns the whole output, so
				// the last screen in it is the one after the countdown is gone.
				string output = player.End("until no Panel_CountdownTimer(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_CountdownTimer(Clone)", PlayerRun.LastScreen(output));
				// Even when the script closes it, the player reports the countdown under its
				// action_ref, quiz/round.
				Script.Notified(other, heard, "quiz/round");
			}
			finally
			{
				// Disconnecting in finally releases the second client even when an assertion above
				// fails.
				other.Disconnect();
			}
		}

		/// <summary>
		/// No second client joins here: nothing the player sends back is checked, only what its
		/// score label shows.
		/// </summary>
		[Fact]
		public async Task AScoreFollowsThePlayersVariable()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

			// The script's score counter reads the player's variable "stars" (none yet: 0), then follows it.
			const string Score = "@UGUI(Clone)/Canvas/Panel_MiniGameHolder(Clone)/scorePrefab(Clone)/label";
			// binding_target names user 1001 and server_var_value names the variable, so the label
			// follows that user's "stars", which reads 0 while it is unset.
			Assert.True(zone.SendActorActions("area_1_0", "stars", new JsonArray(
				Script.Action("ui_score", "add", new JsonObject
				{
					["score_type"] = "counter", ["binding_target"] = "1001", ["server_var_value"] = "stars",
					["image_url"] = "cdn://content/images/night_1001.webp",
				}))));
			player.Send("until Panel_MiniGameHolder(Clone)/scorePrefab(Clone)/label\nscreen\n");
			Assert.Contains("text \"0\"  " + Score, PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'")));
			// Only the user variable changes here; no action is sent, and the player's until waits
			// for the label to read 3.
			Assert.True(zone.SetUserVariables("1001", new JsonObject { ["stars"] = 3 }));
			string output = player.End("until \"text \\\"3\\\"  " + Score + "\"\nscreen\nquit\n");
			Assert.Contains("text \"3\"  " + Score, PlayerRun.LastScreen(output));
		}

		[Fact]
		public async Task TheScriptsAwardIsShown_WithTheBalanceReadAgain_AndItsCloseIsTold()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// The round is won: the script pays 100 coins (the account's), then shows the award.
				StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
				// The coins are changed under data.Lock, the lock these tests also take when
				// reading the account data.
				lock (data.Lock) data.Accounts[1001].Coins += 100;
				const string Award = "@UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/";
				// refresh_balances asks the player to read its balance again, so the top bar picks
				// up the coins added just above.
				Assert.True(zone.SendActorActions("area_1_0", "quiz", new JsonArray(
					Script.Action("ui_minigame_proxy", "add"),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "award_item_dialog", ["title"] = "Quiz champion", ["refresh_balances"] = true, ["on_destroyed_ref"] = "quiz/award/closed",
						["rewards"] = new JsonObject { ["balance_update"] = new JsonObject { ["coins"] = 100 } },
					}))));
				player.Send("until Panel_AwardItem(Clone)/ContinueButton\nscreen\n");
				string award = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"Quiz champion\"  " + Award + "TitleText", award);
				// The top bar reads 5,100: a 5,000 balance before the award plus the 100 added
				// above, formatted with a thousands separator.
				Assert.Contains("text \"5,100\"  @UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue", award);
				// The until waits for the Continue button's label before it is clicked, and the
				// last until waits for the award panel to go.
				string output = player.End("until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_AwardItem(Clone)", PlayerRun.LastScreen(output));
				// Closing the award through its button makes the player report on_destroyed_ref,
				// quiz/award/closed.
				Script.Notified(other, heard, "quiz/award/closed");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AContentsTableShowsTheScriptsRows_AndItsCloseIsTold()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// Cell wraps a text in textParams and Row puts two such cells together, so each
				// row is a name and a score.
				JsonObject Cell(string text) => new JsonObject { ["textParams"] = new JsonObject { ["text"] = text } };
				JsonObject Row(string name, string score) => new JsonObject { ["cells"] = new JsonArray(Cell(name), Cell(score)) };
				Assert.True(zone.SendActorActions("area_1_0", "quiz", new JsonArray(
					Script.Action("ui_minigame_proxy", "add"),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "contents_table_dialog", ["close_button_ref"] = "quiz/scores/closed",
						["data"] = new JsonObject
						{
							["showCloseButton"] = true,
							["header"] = new JsonObject { ["text"] = "Quiz scores" },
							["subHeader"] = Row("Player", "Score"),
							["content"] = new JsonObject { ["rows"] = new JsonArray(Row("Player", "3"), Row("Friend", "1")) },
						},
					}))));
				player.Send("until contentRows/RowTemplate(Clone)/CellTemplate(Clone)/text\nscreen\n");
				string table = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The table: its header, the columns' row, then a row per player with his score, in the script's order.
				const string Table = "@UGUI(Clone)/Canvas/Panel_ContentsTable(Clone)/";
				// Every content cell shares this path, so only their positions in the dump tell
				// the rows apart.
				const string Rows = Table + "contentNode/contentRows/RowTemplate(Clone)/CellTemplate(Clone)/text";
				Assert.Contains("text \"Quiz scores\"  " + Table + "headerNode/headerText", table);
				Assert.Contains("text \"Score\"  " + Table + "subHeaderRow/CellTemplate(Clone)/text", table);
				// Player's "3" must come after the content "Player", "Friend" after that "3", and
				// "1" after "Friend": the rows in the order sent. The subheader's "Player" has a
				// different path and does not match Rows; the table text is the failure message.
				int player3 = table.IndexOf("text \"3\"  " + Rows, StringComparison.Ordinal), friend = table.IndexOf("text \"Friend\"  " + Rows, StringComparison.Ordinal);
				Assert.True(player3 > table.IndexOf("text \"Player\"  " + Rows, StringComparison.Ordinal) && friend > player3 && table.IndexOf("text \"1\"  " + Rows, StringComparison.Ordinal) > friend, table);

				// Closed by the player: the script hears it.
				string output = player.End("click Panel_ContentsTable(Clone)/closeButton\nuntil no Panel_ContentsTable(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_ContentsTable(Clone)", PlayerRun.LastScreen(output));
				// Pressing the close button makes the player report close_button_ref,
				// quiz/scores/closed.
				Script.Notified(other, heard, "quiz/scores/closed");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AQuickTimeSliderIsStopped_AndItsCloseIsTold()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// The script's slider: its pointer sweeps until the player presses Stop.
				const string Slider = "@UGUI(Clone)/Canvas/Panel_QTESlider(Clone)/";
				// pointer_speed sets how fast the pointer sweeps; action_ref is the reference
				// under which the player reports both the stop and the close.
				Assert.True(zone.SendActorActions("area_1_0", "quiz", new JsonArray(
					Script.Action("ui_minigame_proxy", "add"),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "qte_slider", ["action_ref"] = "quiz/qte", ["info_text"] = "Stop in the green!", ["stop_text"] = "Stop",
						["slider_background"] = "cdn://content/images/night_1001.webp", ["pointer_speed"] = 0.5,
					}))));
				// Waiting five after the Stop button appears lets the pointer move before the
				// screen dump.
				player.Send("until Panel_QTESlider(Clone)/StopButton\nwait 5\nscreen\n");
				string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"Stop in the green!\"  " + Slider + "InfoText", shown);
				Assert.Contains("button \"Stop\"  " + Slider + "StopButton", shown);

				// Stop: the script hears where the pointer stood (0 to 1 along the slider).
				player.Send("click Panel_QTESlider(Clone)/StopButton\n");
				// Notified returns the notification's parameters, here holding the state and where
				// the pointer stood.
				Dictionary<string, object> stopped = Script.Notified(other, heard, "quiz/qte");
				Assert.Equal("stop", stopped["state"]);
				double at = Convert.ToDouble(stopped["normalised_pointer_pos"]);
				// The position is normalised, so any stop lands between 0 at one end and 1 at the
				// other.
				Assert.InRange(at, 0.0, 1.0);

				// The script closes it (the action that opened it); the player tells the same reference so.
				Assert.True(zone.SendActorActions("area_1_0", "quiz", new JsonArray(
					Script.Action("ui_minigame_proxy", "close_ui_panel", new JsonObject { ["panel_action_id"] = Script.PanelActionId(other, heard, "qte_slider") }))));
				string output = player.End("until no Panel_QTESlider(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_QTESlider(Clone)", PlayerRun.LastScreen(output));
				// The close comes back under the same ref as the stop, so the loop keeps looking
				// until it finds state "close"; it scans every heard message and every action in
				// it, since the close need not be first.
				Sfs.PumpUntil(other, () =>
				{
					// heard is read under its lock, as the other list searches in these tests do.
					lock (heard)
					{
						foreach (Dictionary<string, object> h in heard)
						{
							if ((string)h["r"] == "pqa" && h["actions"] is IList<object> actions)
							{
								foreach (object o in actions)
								{
									// ref is read with TryGetValue because actions without one are
									// skipped rather than failing the search.
									if (o is Dictionary<string, object> a && a.TryGetValue("ref", out object r) && (string)r == "quiz/qte"
										&& a["p"] is Dictionary<string, object> p && p.TryGetValue("state", out object st) && (string)st == "close")
									{
										return true;
									}
								}
							}
						}
						return false;
					}
				});
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task TheCommunityGoalsShowTheTallyAndItsGoals_AndTheConfirmIsTold()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// The plaza's shared goal: 150 gifts given so far, prizes at 100 (reached) and 500 (next).
				JsonObject Goal(int count, string text) => new JsonObject
				{
					["targetCount"] = count, ["text"] = text, ["prizeImageUrl"] = "cdn://content/images/night_1001.webp",
				};
				// current_value 150 against goals at 100 and 500: the first is reached and 500 is
				// next; time_remaining is in the panel's own units.
				Assert.True(zone.SendActorActions("area_1_0", "goals", new JsonArray(
					Script.Action("ui_minigame_proxy", "add"),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "community_goals", ["title"] = "Plaza gifting", ["description"] = "Give gifts together!",
						["current_value"] = 150, ["community_target_value"] = 500, ["total_count_text"] = "Gifts given",
						["next_goal_text"] = "Next goal:", ["time_remaining"] = 3600,
						["goals_data"] = new JsonArray(Goal(100, "Rose bouquet"), Goal(500, "Golden crown")),
						["confirm_button_ref"] = "goals/ok", ["close_button_ref"] = "goals/closed",
					}))));
				player.Send("until Panel_CommunityGoals(Clone)/ConfirmButton\nuntil GoalPrefabUI(Clone)/Text\nscreen\n");
				string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				const string Goals = "@UGUI(Clone)/Canvas/Panel_CommunityGoals(Clone)/";
				// The dump names the game state the goals run in, which tells whether the goals
				// are up.
				Assert.Contains("State_MiniGameCommunityGoals", shown);
				Assert.Contains("text \"Plaza gifting\"  " + Goals + "TitleText", shown);
				Assert.Contains("text \"Give gifts together!\"  " + Goals + "MessageText", shown);
				Assert.Contains("text \"150\"  " + Goals + "TotalCountBackground/CurrentValueCounter/TxtValue", shown);
				// community_target_value and the second goal's targetCount are both 500, so this
				// text matches whichever the panel uses.
				Assert.Contains("text \"Next goal: 500\"  " + Goals + "NextGoalText", shown);
				// rose > 0 also requires the rose text to be found, and crown > rose keeps the
				// goals in the order of goals_data.
				int rose = shown.IndexOf("text \"Rose bouquet\"", StringComparison.Ordinal), crown = shown.IndexOf("text \"Golden crown\"", StringComparison.Ordinal);
				Assert.True(rose > 0 && crown > rose, shown);

				// The next round's tutorial (State_MiniGameTutorial), sent while the goals are up, waits for them to close.
				Assert.True(zone.SendActorActions("area_1_0", "goals", new JsonArray(Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
				{
					["panel"] = "minigame_tutorial", ["title"] = "Gifting round", ["cancel_button_ref"] = "goals/tutorial/closed",
					["cards_data"] = new JsonArray(new JsonObject { ["title"] = "Give a gift", ["description"] = "Each gift counts." }),
				}))));

				// Confirmed: the script hears it and the goals close.
				player.Send("wait 1s\nclick Panel_CommunityGoals(Clone)/ConfirmButton\nuntil no Panel_CommunityGoals(Clone)\nscreen\n");
				// Confirm is clicked after a one second wait; the next dump must no longer name
				// the goals' state.
				Assert.DoesNotContain("State_MiniGameCommunityGoals", PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2)));
				// Confirm makes the player report confirm_button_ref, goals/ok.
				Script.Notified(other, heard, "goals/ok");

				// Then the tutorial comes up: its close button ends it, which the script hears.
				string output = player.End("until \"Give a gift\"\nclick Panel_MiniGameTutorial(Clone)/CloseButton\nuntil no State_MiniGameTutorial\nquit\n");
				// The tutorial sent while the goals were up shows only now, and its close button
				// ends its state.
				Assert.Contains("until: gone \"State_MiniGameTutorial\"", output);
				// Closing the tutorial makes the player report its cancel_button_ref.
				Script.Notified(other, heard, "goals/tutorial/closed");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AHomebrewPanelIsBuiltFromTheScriptsLayout_ItsButtonIsTold_AndTheScriptClosesIt()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// The script's own panel: a title, a timer (formatted, with no format string) and a Play button, laid out in its Homebrew JSON.
				var layout = new JsonObject
				{
					["Objects"] = new JsonArray(
						new JsonObject { ["ID"] = "HbTitle", ["Components"] = new JsonArray(new JsonObject { ["ElementType"] = "lkwdtext", ["Text"] = "Treasure hunt" }) },
						new JsonObject { ["ID"] = "HbTimer", ["Components"] = new JsonArray(new JsonObject { ["ElementType"] = "lkwdtext" },
							new JsonObject { ["ElementType"] = "lkwdtextcountdown", ["CountdownDuration"] = 90, ["FormatTime"] = true, ["StartAutomatically"] = false }) },
						new JsonObject { ["ID"] = "HbPlay", ["Components"] = new JsonArray(new JsonObject { ["ElementType"] = "lkwdimage" }, new JsonObject { ["ElementType"] = "lkwdbutton" }) }),
				};
				// panel_layout travels as the layout's JSON string, not as a nested object; the
				// actor is added with bucket_name "hunt" before the panel is pushed.
				Assert.True(zone.SendActorActions("area_1_0", "hunt", new JsonArray(
					Script.Action("homebrew_ui_proxy", "add", new JsonObject { ["bucket_name"] = "hunt" }),
					Script.Action("homebrew_ui_proxy", "push_homebrew_panel", new JsonObject
					{
						["panel_id"] = "hunt_intro", ["back_button_ref"] = "hunt/intro", ["panel_layout"] = layout.ToJsonString(),
					}))));
				player.Send("until HbPlay\nscreen\n");
				string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The panel's root is named "hunt#hunt_intro", with the panel_id after the "#",
				// and each object is named by its ID.
				Assert.Contains("text \"Treasure hunt\"  @UGUI(Clone)/Canvas/hunt#hunt_intro/HbTitle", shown);
				// CountdownDuration 90 with FormatTime shows as minutes and seconds, 01:30; with
				// StartAutomatically false the text is expected to hold at the full duration.
				Assert.Contains("text \"01:30\"  @UGUI(Clone)/Canvas/hunt#hunt_intro/HbTimer", shown);
				// HbPlay has an image and a button but no text component, and the dump shows the
				// button under its ID.
				Assert.Contains("button \"HbPlay\"  @UGUI(Clone)/Canvas/hunt#hunt_intro/HbPlay", shown);

				// Its button tells the script (the panel's reference), naming the panel and the element pressed.
				player.Send("click HbPlay\n");
				// The press comes back under back_button_ref, with the panel_id and the pressed
				// element's ID among its parameters.
				Dictionary<string, object> pressed = Script.Notified(other, heard, "hunt/intro");
				Assert.Equal("hunt_intro", pressed["panel_id"]);
				Assert.Equal("HbPlay", pressed["element_id"]);

				// The script closes it.
				Assert.True(zone.SendActorActions("area_1_0", "hunt", new JsonArray(
					Script.Action("homebrew_ui_proxy", "close_homebrew_panel", new JsonObject { ["panel_id"] = "hunt_intro" }))));
				// The until waits for the title text to go, which shows that close_homebrew_panel
				// removed the panel named by its panel_id.
				string output = player.End("until no \"Treasure hunt\"\nscreen\nquit\n");
				Assert.DoesNotContain("text \"Treasure hunt\"", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AHomebrewPanelShows_WhenAnObjectWithoutAnIdNamesATemplateTheGameLacks()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

			// The banner's template is not in the game and the banner has no ID: it is built as given, beside the title.
			var layout = new JsonObject
			{
				["Objects"] = new JsonArray(
					new JsonObject { ["TemplateID"] = "hunt_banner" },
					new JsonObject { ["ID"] = "HbTitle", ["Components"] = new JsonArray(new JsonObject { ["ElementType"] = "lkwdtext", ["Text"] = "Treasure hunt" }) }),
			};
			// The first object has only a TemplateID and no ID; the panel is still built, with
			// HbTitle beside it.
			Assert.True(zone.SendActorActions("area_1_0", "hunt", new JsonArray(
				Script.Action("homebrew_ui_proxy", "add", new JsonObject { ["bucket_name"] = "hunt" }),
				Script.Action("homebrew_ui_proxy", "push_homebrew_panel", new JsonObject { ["panel_id"] = "hunt_intro", ["back_button_ref"] = "hunt/intro", ["panel_layout"] = layout.ToJsonString() }))));
			string output = player.End("until \"Treasure hunt\"\nscreen\nquit\n");
			// Finding the title shows that the object without an ID did not stop the rest of the
			// layout from being built.
			Assert.Contains("text \"Treasure hunt\"  @UGUI(Clone)/Canvas/hunt#hunt_intro/HbTitle", PlayerRun.LastScreen(output));
		}

		[Fact]
		public async Task AHomebrewTogglesFirstClickIsTold()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				var layout = new JsonObject
				{
					["Objects"] = new JsonArray(
						new JsonObject { ["ID"] = "HbSound", ["Components"] = new JsonArray(new JsonObject { ["ElementType"] = "togglebutton" }) }),
				};
				Assert.True(zone.SendActorActions("area_1_0", "hunt", new JsonArray(
					Script.Action("homebrew_ui_proxy", "add", new JsonObject { ["bucket_name"] = "hunt" }),
					Script.Action("homebrew_ui_proxy", "push_homebrew_panel", new JsonObject
					{
						["panel_id"] = "hunt_intro", ["back_button_ref"] = "hunt/intro", ["panel_layout"] = layout.ToJsonString(),
					}))));

				// The first click switches the toggle on, and the script hears it.
				player.Send("until HbSound\nclick HbSound\n");
				// The first click reports toggle_value true under the panel's back_button_ref;
				// Assert.Equal compares it with the boxed value from the message.
				Assert.Equal(true, Script.Notified(other, heard, "hunt/intro")["toggle_value"]);
				// Only the quit is needed here, so End's output is not checked.
				player.End("quit\n");
			}
			finally
			{
				// The second client is disconnected here too, whatever happened above.
				other.Disconnect();
			}
		}
	}
}
