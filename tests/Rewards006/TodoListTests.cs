using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L05 the to-do checklist and its tutorial: with the tutorials and the to-do list switched on (the server's
    /// GameWeb:Tutorials), a player with the Plaza's tutorial left (tourist@example.com) is shown the list at the front
    /// end (State_FTUETodoList: the item, its text and Go); the item's tutorial (the served tutorial data) opens over
    /// the list and runs step by step: two lines, then the step on Go, whose press follows the item's link into the
    /// Plaza and ends the tutorial (closed instead, the list takes its tutorial with it). The server keeps the finished tutorial, so at the next login the front end runs its
    /// queue and asks the tour's first prompt (he has not answered yet); Yes opens the list with the shop left to do.
    /// </summary>
    public class TodoListTests
    {
        const string Panel = "@UGUI(Clone)/Canvas/Panel_FTUETodoList(Clone)/";
        const string Speech = "@UGUI(Clone)/Canvas/Panel_Tutorial(Clone)/NadiaObject/NadiaRect/NadiaSpeechBubble/NadiaText";
        const string Next = "click Panel_Tutorial(Clone)/ButtonRect/Button\n";

        [Fact]
        public async Task TheListShowsItsItem_ItsTutorialRunsToGo_GoTakesThePlayerToThePlaza()
        {
            await using GameServer server = await GameServer.StartAsync("--GameWeb:Tutorials=true");
            string logIn = PlayerRun.LogIn.Replace("player@example.com", "tourist@example.com").Replace("password1", "password33");
            // The list closed before its tutorial is done takes the tutorial with it (left to do: the next login shows both again),
            // and the front end goes on with the rest of its queue (the day's bonus, the market feed) to its display.
            string closed = PlayerRun.Run(server, logIn + "until Panel_FTUETodoList(Clone)/BtnCTA 90s\nuntil \"Welcome to your to-do list\" 60s\n"
                + "click Panel_FTUETodoList(Clone)/BtnClose\nuntil no Panel_FTUETodoList(Clone)\nuntil no Panel_Tutorial(Clone) 10s\n"
                + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 60s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n"
                + "until Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil ContinueBtn\nclick ContinueBtn\nuntil Panel_Frontend2(Clone)/TravelCell 60s\nscreen\nquit\n");
            Assert.Contains("until: gone \"Panel_Tutorial(Clone)\"", closed);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay]", PlayerRun.LastScreen(closed));

            string output;
            using (PlayerRun tourist = PlayerRun.Start(server))
            {
                tourist.Send(logIn
                    + "until Panel_FTUETodoList(Clone)/BtnCTA 90s\nuntil \"Welcome to your to-do list\" 60s\nwait 1s\nscreen\n" + Next
                    + "until \"finish them all\" 60s\nwait 1s\nscreen\n" + Next
                    + "until \"Tap Go to visit the Plaza.\" 60s\nwait 1s\nscreen\n" + Next
                    + "until \"game states: none (app state Live)\" 90s\nuntil Panel_NameTags(Clone)/CachedRT/NameTag_ 60s\n");
                await tourist.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");
                // The finished tutorial reaches the server with the game's next push of its entries; the next login reads it there.
                await TutorialKept(server);
                output = tourist.End("screen\nquit\n");
            }

            int first = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Tutorial(Clone)/ButtonRect/Button", System.StringComparison.Ordinal);
            Assert.True(first > 0, "the tutorial's button was not pressed");
            string list = PlayerRun.LastScreen(output.Substring(0, first));
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_FTUETodoList", list);
            Assert.Contains("button \"Visit the Plaza\"  " + Panel + "Scroller/Scroller/Container/NUX_InScene2", list);
            Assert.Contains("text \"Meet other players in the Plaza.\"  " + Panel + "TxtContentBody", list);
            Assert.Contains("button \"Go\"  " + Panel + "BtnCTA", list);
            Assert.Contains("text \"Hi, I'm Nadia! Welcome to your to-do list.\"  " + Speech, list);

            int second = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Tutorial(Clone)/ButtonRect/Button", first + 1, System.StringComparison.Ordinal);
            Assert.True(second > 0, "the tutorial's second step was not reached");
            Assert.Contains("text \"Each thing to try is listed here; finish them all to complete the tour.\"  " + Speech,
                PlayerRun.LastScreen(output.Substring(0, second)));

            int third = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Tutorial(Clone)/ButtonRect/Button", second + 1, System.StringComparison.Ordinal);
            Assert.True(third > 0, "the tutorial's step on Go was not reached");
            string onGo = PlayerRun.LastScreen(output.Substring(0, third));
            Assert.Contains("text \"Tap Go to visit the Plaza.\"  " + Speech, onGo);
            Assert.Contains("button \"Go\"  " + Panel + "BtnCTA", onGo);

            Assert.Contains("TM: Metric: NEW_1_NUX_InScene2 - 99_Complete", output);
            string plaza = PlayerRun.LastScreen(output);
            Assert.Contains("game states: none (app state Live)", plaza);
            Assert.DoesNotContain("Panel_FTUETodoList", plaza);
            Assert.DoesNotContain("Panel_Tutorial", plaza);

            // The next login: the Plaza's tutorial is done (kept by the server), the in-scene tutorials with it, so the
            // front end runs its queue (the day's bonus and the market feed were seen in the first session) and then asks the player, who has not answered
            // the tour yet, whether he wants it; Yes opens the list with the Plaza ticked and the shop left to do.
            string again;
            using (PlayerRun player = PlayerRun.Start(server))
            {
                await ToThePrompt(player, logIn + "until Panel_Frontend2(Clone)/TravelCell 90s\n");
                again = player.End("screen\nclick Panel_Speech(Clone)/BubbleTrans/ButtonsParent/AcceptButton\nuntil Panel_FTUETodoList(Clone)/BtnCTA 60s\n"
                    + "until no Panel_Speech(Clone) 60s\nscreen\nquit\n");
            }
            int yes = again.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/ButtonsParent/AcceptButton", System.StringComparison.Ordinal);
            Assert.True(yes > 0, "the tour's prompt was not shown");
            Assert.DoesNotContain("Panel_FTUETodoList", again.Substring(0, yes));
            string prompt = PlayerRun.LastScreen(again.Substring(0, yes));
            Assert.Contains("Would you like a tour?", prompt);
            Assert.Contains("button \"Yes\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/ButtonsParent/AcceptButton", prompt);
            Assert.Contains("button \"No\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/ButtonsParent/DeclineButton", prompt);
            Assert.DoesNotContain("Panel_Tutorial", again);
            string accepted = PlayerRun.LastScreen(again);
            Assert.Contains("State_FTUETodoList", accepted);
            Assert.DoesNotContain("Panel_Speech", accepted);
            Assert.Contains("text \"Find a new look in the shop.\"  " + Panel + "TxtContentBody", accepted);

            // Once accepted, the front end offers the list again by its To-do list button (Panel_Frontend2.OnBtnTodo).
            string reopened = PlayerRun.Run(server, logIn + "until Panel_Frontend2(Clone)/BtnTodoList 90s\nclick Panel_Frontend2(Clone)/BtnTodoList\n"
                + "until Panel_FTUETodoList(Clone)/BtnCTA 60s\nscreen\nquit\n");
            Assert.Contains("button \"To-do list\"  @UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/BtnTodoList", reopened);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_FTUETodoList", PlayerRun.LastScreen(reopened));
        }

        /// <summary>
        /// A player who has not answered the tour and has no in-scene tutorial left (visitor@example.com) is asked
        /// after the front end's queue; No closes the prompt and leaves him at the front end, and the answer is kept:
        /// the next login does not ask again (no reprompt sessions in the configuration).
        /// </summary>
        [Fact]
        public async Task TheTourDeclined_IsNotAskedAgain()
        {
            await using GameServer server = await GameServer.StartAsync("--GameWeb:Tutorials=true");
            string logIn = PlayerRun.LogIn.Replace("player@example.com", "visitor@example.com").Replace("password1", "password34");
            string toTheFeed = "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\nuntil Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil ContinueBtn\nclick ContinueBtn\nuntil no Panel_MarketFeed(Clone)\n";
            string output;
            using (PlayerRun player = PlayerRun.Start(server))
            {
                await ToThePrompt(player, logIn + toTheFeed);
                output = player.End("screen\nclick Panel_Speech(Clone)/BubbleTrans/ButtonsParent/DeclineButton\nuntil no Panel_Speech(Clone) 60s\nscreen\nquit\n");
            }

            int no = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/ButtonsParent/DeclineButton", System.StringComparison.Ordinal);
            Assert.True(no > 0, "the tour's prompt was not shown");
            Assert.Contains("Would you like a tour?", PlayerRun.LastScreen(output.Substring(0, no)));
            string declined = PlayerRun.LastScreen(output);
            Assert.Contains("Panel_Frontend2(Clone)/TravelCell", declined);
            Assert.DoesNotContain("Panel_Speech", declined);
            Assert.DoesNotContain("Panel_FTUETodoList", output);

            // (The day's bonus and the market feed were seen in the first session, so the front end shows at once.)
            string again = PlayerRun.Run(server, logIn + "until Panel_Frontend2(Clone)/TravelCell 90s\nuntil Panel_Speech(Clone) 5s\nscreen\nquit\n");
            Assert.Contains("until: timed out after 5 s waiting for \"Panel_Speech(Clone)\"", again);
            string frontEnd = PlayerRun.LastScreen(again);
            Assert.Contains("Panel_Frontend2(Clone)/TravelCell", frontEnd);
            Assert.DoesNotContain("Panel_Speech", frontEnd);
        }

        /// <summary>Waits (60 s at most) until the server holds the tourist's finished tutorial (tutorial_data's list).</summary>
        static async Task TutorialKept(GameServer server)
        {
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            for (int i = 0; i < 600; i++)
            {
                lock (data.Lock)
                {
                    if (data.Accounts[1033].UserEntries["tutorial_data"]?["enum"] is System.Text.Json.Nodes.JsonArray done && done.Count > 0)
                    {
                        return;
                    }
                }
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Brings the player to the tour's prompt: the front end offers it on a pass of its queue once its panels have
        /// settled; a pass that found another panel up leaves it queued for the next, which the market feed's return starts.
        /// </summary>
        static async Task ToThePrompt(PlayerRun player, string commands)
        {
            const string Prompt = "Panel_Speech(Clone)/BubbleTrans/ButtonsParent/DeclineButton";
            player.Send(commands + "until " + Prompt + " 20s\n");
            string output = await player.SeenAsync(Prompt + "\"");
            if (output.Contains("waiting for \"" + Prompt + "\"", System.StringComparison.Ordinal))
            {
                player.Send("click BtnMarketFeed/Btn\nuntil ContinueBtn\nclick ContinueBtn\nuntil no Panel_MarketFeed(Clone)\nuntil " + Prompt + " 60s\n");
                await player.SeenAsync(Prompt + "\"", 2);
            }
        }
    }
}
