using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L05 the to-do checklist: with the tutorials and the to-do list switched on (the server's GameWeb:Tutorials), a
    /// player who accepted the tour and has its tutorial left (tourist@example.com) is shown the list at the front end
    /// (State_FTUETodoList: the item, its text and Go); Go follows the item's link into the Plaza.
    /// </summary>
    public class TodoListTests
    {
        const string Panel = "@UGUI(Clone)/Canvas/Panel_FTUETodoList(Clone)/";

        [Fact]
        public async Task TheListShowsItsItem_GoTakesThePlayerToThePlaza()
        {
            await using GameServer server = await GameServer.StartAsync("--GameWeb:Tutorials=true");
            string output = PlayerRun.Run(server, PlayerRun.LogIn.Replace("player@example.com", "tourist@example.com").Replace("password1", "password33")
                + "until Panel_FTUETodoList(Clone)/BtnCTA 90s\nscreen\nclick Panel_FTUETodoList(Clone)/BtnCTA\n"
                + "until \"game states: none (app state Live)\" 90s\nuntil Panel_NameTags(Clone)/CachedRT/NameTag_ 60s\nscreen\nquit\n");

            string list = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FTUETodoList(Clone)/BtnCTA", System.StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_FTUETodoList", list);
            Assert.Contains("button \"Visit the Plaza\"  " + Panel + "Scroller/Scroller/Container/NUX_InScene2", list);
            Assert.Contains("text \"Meet other players in the Plaza.\"  " + Panel + "TxtContentBody", list);
            Assert.Contains("button \"Go\"  " + Panel + "BtnCTA", list);
            string plaza = PlayerRun.LastScreen(output);
            Assert.Contains("game states: none (app state Live)", plaza);
            Assert.DoesNotContain("Panel_FTUETodoList", plaza);
        }
    }
}
