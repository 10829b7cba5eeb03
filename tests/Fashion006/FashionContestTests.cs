using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Fashion006
{
    /// <summary>
    /// Fashion contests as a person meets them from the front end's Fashion cell: the contests open for entries
    /// (State_FashionCompetitionFront: a group, its tiers with their fees, a tier's rules), then voting
    /// (State_FashionVoting): two entries of others at a time, each vote counted by the server stand-in, and once
    /// enough votes are cast the voting bonus, collected behind the gift box picked.
    /// </summary>
    public class FashionContestTests
    {
        const string Tiers = "@UGUI(Clone)/Canvas/Panel_FashionCompetitionTiers(Clone)/";
        const string Details = "@UGUI(Clone)/Canvas/Panel_FashionVotingDetails(Clone)/";

        [Fact]
        public async Task BrowseTheContestsThenVoteAndCollectTheBonus()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Fashion\nuntil Panel_FashionFront(Clone)/ButtonContest\nclick \"Enter a Contest\"\nuntil Panel_FashionCompetitionFront(Clone)/Contest/Btn\n"
                + "click Contest/Btn\nuntil \"Group : 2/Btn\"\nscreen\n"
                + "click \"Group : 2/Btn\"\nuntil \"Gold: wear the gala dress.\"\nscreen\nquit\n");
            // K01: the group open for entries and its three tiers, free or with their fees.
            string tiers = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionCompetitionTiers(Clone)/Grid/Group : 2/Btn", StringComparison.Ordinal)));
            Assert.Contains("text \"Summer Style\"  " + Tiers + "TxtTitle", tiers);
            Assert.Contains("text \"Dress for a day at the beach.\"  " + Tiers + "TxtDescription", tiers);
            Assert.Contains("text \"Bronze\"  " + Tiers + "Grid/Group : 0/TextTier", tiers);
            Assert.Contains("text \"Free\"  " + Tiers + "Grid/Group : 0/Free/Label", tiers);
            Assert.Contains("text \"100,000\"  " + Tiers + "Grid/Group : 1/Cost/GARRAREXCost/TxtValue", tiers);
            Assert.Contains("text \"200\"  " + Tiers + "Grid/Group : 2/Cost/GARRAREXCost/TxtValue", tiers);
            // The gold tier's rules, over the dressing.
            string rules = PlayerRun.LastScreen(output);
            Assert.Contains("State_CompetitionDressing [State_ItemPicker > State_CompetitionRules]", rules);
            Assert.Contains("text \"Gold\"  @UGUI(Clone)/Canvas/Panel_ItemPickerFashion(Clone)/TxtType", rules);

            await using GameServer voting = await GameServer.StartAsync();
            const string Scored = "until ContestantA/UserDetailsGo/UserDetails_Name\nuntil no ContestantA/UserDetailsGo/UserDetails_Name\n";
            output = PlayerRun.Run(voting, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Fashion\nuntil Panel_FashionFront(Clone)/ButtonVoting\nclick Vote\nuntil Panel_FashionVotingFront(Clone)/BtnJudge\nscreen\n"
                + "click Judge\nuntil \"button \\\"Skip\\\"  " + Details + "BtnSkip\"\nclick \"Vote for A\"\n" + Scored + "until \"button \\\"Skip\\\"  " + Details + "BtnSkip\"\n"
                + "click \"Vote for A\"\n" + Scored + "until Panel_FashionBonus(Clone)/GiftBox1\nscreen\n"
                + "click \"Gift 2\"\nuntil Panel_FashionBonus(Clone)/ButtonContinue\nscreen\nclick Continue\nuntil no Panel_FashionBonus(Clone)\nuntil \"Vote for A\"\nscreen\nquit\n");
            // K03: the contest open for votes.
            Assert.Contains("text \"Night Out\"  @UGUI(Clone)/Canvas/Panel_FashionVotingFront(Clone)/TextTitle", output);
            Assert.Contains("text \"Vote for the best look.\"  @UGUI(Clone)/Canvas/Panel_FashionVotingFront(Clone)/TextDescription", output);
            // Two votes earn the bonus (the seed's fashion_voting): three gift boxes, the one picked holds 50 coins.
            Assert.Contains("button \"Gift 1\"  @UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/GiftBox0", output);
            string bonus = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/ButtonContinue", StringComparison.Ordinal)));
            Assert.Contains("text \"50\"  @UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/Prize1/Text", bonus);
            Assert.Contains("text \"Your bonus\"  @UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/Prize1/Text_Picked", bonus);
            // Then the next pair to judge.
            string next = PlayerRun.LastScreen(output);
            Assert.Contains("button \"Vote for B\"  " + Details + "ContestantB/Button", next);
            Assert.DoesNotContain("Panel_FashionBonus", next);
        }
    }
}
