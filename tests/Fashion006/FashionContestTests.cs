using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Fashion006
{
    /// <summary>
    /// Fashion contests as a person meets them from the front end's Fashion cell: the contests open for entries
    /// (State_FashionCompetitionFront: a group, its tiers with their fees, a tier's rules), then voting
    /// (State_FashionVoting): two entries of others at a time, each vote counted by the server stand-in, and once
    /// enough votes are cast the voting bonus, collected behind the gift box picked; then the results (State_FashionLeaderboards):
    /// the reward waiting in a contest whose results are out, claimed once, the leaderboards ranked by the votes, and star power.
    /// </summary>
    public class FashionContestTests
    {
        const string Tiers = "@UGUI(Clone)/Canvas/Panel_FashionCompetitionTiers(Clone)/";
        const string Submit = "@UGUI(Clone)/Canvas/Panel_FashionCompetitionSubmit(Clone)/";
        const string Coins = "@UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue";
        const string ToTheTiers = "click Fashion\nuntil Panel_FashionFront(Clone)/ButtonContest\nclick \"Enter a Contest\"\nuntil Panel_FashionCompetitionFront(Clone)/Contest/Btn\n"
            + "click Contest/Btn\nuntil \"Group : 2/Btn\"\n";
        const string Details = "@UGUI(Clone)/Canvas/Panel_FashionVotingDetails(Clone)/";
        const string Reward = "@UGUI(Clone)/Canvas/Panel_FashionLeaderboardReward(Clone)/PanelGo/";
        const string Board = "@UGUI(Clone)/Canvas/Panel_FashionLeaderboards(Clone)/";
        const string Power = "@UGUI(Clone)/Canvas/Panel_FashionLeaderboardStarPower(Clone)/Scroller/Scroller/Container/StarPower(Clone)/";

        [Fact]
        public async Task BrowseTheContestsThenVoteCollectTheBonusAndSeeTheResults()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Fashion\nuntil Panel_FashionFront(Clone)/ButtonContest\nuntil \"Friend's look\" 10s\nscreen\nclick Panel_FashionFront(Clone)/BtnInfo\nuntil Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText\nscreen\n"
                + "click \"Tap to continue\"\nuntil \"Vote on other\"\nclick \"Tap to continue\"\nuntil no Panel_Speech(Clone)\nclick \"Enter a Contest\"\nuntil Panel_FashionCompetitionFront(Clone)/Contest/Btn\n"
                + "click Contest/Btn\nuntil \"Group : 2/Btn\"\nuntil Panel_FashionCompetitionFront(Clone)/Contest/Image\nscreen\n"
                + "click \"Group : 2/Btn\"\nuntil Requirement(Clone)/Unsatisfied/Label\nuntil State_ItemPickerCategories\nscreen\n"
                + "click \"Dress up\"\nuntil AvakinTop/Btn\nclick AvakinTop/Btn\nuntil top_basic_01/Btn\nscreen\nquit\n");
            // K01: the fashion front features the best look of the contest whose results are out (Retro's: Friend's).
            Assert.Contains("text \"Friend's look\"  @UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/Cell_FashionFeatured/TextName",
                PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/BtnInfo", StringComparison.Ordinal))));
            // K01: the fashion front's info button shows its two pages.
            Assert.Contains("text \"Enter a contest: dress to its tier's rules, take your photo and submit your look.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", output);
            // K01: the group open for entries and its three tiers, free or with their fees.
            string tiers = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionCompetitionTiers(Clone)/Grid/Group : 2/Btn", StringComparison.Ordinal)));
            Assert.Contains("text \"Summer Style\"  " + Tiers + "TxtTitle", tiers);
            Assert.Contains("text \"Dress for a day at the beach.\"  " + Tiers + "TxtDescription", tiers);
            Assert.Contains("text \"Bronze\"  " + Tiers + "Grid/Group : 0/TextTier", tiers);
            Assert.Contains("text \"Free\"  " + Tiers + "Grid/Group : 0/Free/Label", tiers);
            Assert.Contains("text \"100,000\"  " + Tiers + "Grid/Group : 1/Cost/GARRAREXCost/TxtValue", tiers);
            Assert.Contains("text \"200\"  " + Tiers + "Grid/Group : 2/Cost/GARRAREXCost/TxtValue", tiers);
            Assert.Contains("image \"res_fashion_1.webp\" 1x1 middle #00000000  @UGUI(Clone)/Canvas/Panel_FashionCompetitionFront(Clone)/Contest/Image", tiers);
            // The gold tier's rules, over the dressing.
            string rules = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPickerFashion(Clone)/Panel/BtnReturn", StringComparison.Ordinal)));
            Assert.Contains("State_CompetitionDressing [State_ItemPicker [State_ItemPickerCategories] > State_CompetitionRules]", rules);
            Assert.Contains("text \"Gold\"  @UGUI(Clone)/Canvas/Panel_ItemPickerFashion(Clone)/Panel/TxtType", rules);
            const string Requirement = "@UGUI(Clone)/Canvas/Panel_ItemPickerFashion(Clone)/Panel/Requirements/Scroller/Scroller/Container/Requirement(Clone)/";
            Assert.Contains("text \"Gala dress\"  " + Requirement + "TxtTitle", rules);
            Assert.Contains("text \"Not met\"  " + Requirement + "Unsatisfied/Label", rules);
            // Dress up: the tier's items by category (the catalogue's fashion-tagged ones).
            string dressing = PlayerRun.LastScreen(output);
            const string Items = "@UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/";
            Assert.Contains("button \"Wear\"  " + Items + "top_basic_01/Btn", dressing);

            await using GameServer voting = await GameServer.StartAsync();
            const string Scored = "until ContestantA/UserDetailsGo/UserDetails_Name\nuntil no ContestantA/UserDetailsGo/UserDetails_Name\n";
            const string SkipReady = "until \"button \\\"Skip\\\"  " + Details + "BtnSkip\"\n";
            output = PlayerRun.Run(voting, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Fashion\nuntil Panel_FashionFront(Clone)/ButtonVoting\nclick Vote\nuntil Panel_FashionVotingFront(Clone)/BtnJudge\nscreen\n"
                + "click Judge\n" + SkipReady + "click \"Vote for B\"\n" + Scored + SkipReady
                + "click \"Vote for B\"\n" + Scored + "until Panel_FashionBonus(Clone)/GiftBox1\nscreen\n"
                + "click \"Gift 2\"\nuntil Panel_FashionBonus(Clone)/ButtonContinue\nscreen\nclick Continue\nuntil no Panel_FashionBonus(Clone)\n" + SkipReady + "screen\n"
                + "click Panel_FashionVotingDetails(Clone)/BtnBack\nuntil no Panel_FashionVotingDetails(Clone)\nclick Panel_FashionVotingFront(Clone)/BtnBack\n"
                + "until \"button \\\"Results\\\"  @UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/ButtonResults/Button\"\nclick Results\n"
                + "until Panel_FashionLeaderboardReward(Clone)/PanelGo/BtnContinue\nscreen\nclick Continue\nuntil no Panel_FashionLeaderboardReward(Clone)\n"
                + "until Leaderboard(Clone)/TextName\nscreen\nclick \">\"\nuntil \"Night Out\"\nuntil Leaderboard(Clone)/TextName\nscreen\n"
                + "click Panel_FashionLeaderboards(Clone)/BtnBack\nuntil no Panel_FashionLeaderboards(Clone)\nclick Results\nuntil Leaderboard(Clone)/TextName\nscreen\n"
                + "click Panel_FashionLeaderboards(Clone)/BtnInvite\nuntil \"Invite your friends\"\nscreen\nclick Panel_FriendOptions(Clone)/BtnClose\nuntil no Panel_FriendOptions(Clone)\n"
                + "click Panel_FashionLeaderboards(Clone)/BtnBack\nuntil no Panel_FashionLeaderboards(Clone)\nclick \"Star Power\"\nuntil StarPower(Clone)/TextUsername\nscreen\n"
                + "click Panel_FashionLeaderboardStarPower(Clone)/BtnBack\nuntil no Panel_FashionLeaderboardStarPower(Clone)\npress escape\nuntil no State_Fashion\nquit\n");
            // K03: the contest open for votes.
            Assert.Contains("text \"Night Out\"  @UGUI(Clone)/Canvas/Panel_FashionVotingFront(Clone)/TextTitle", output);
            Assert.Contains("text \"Vote for the best look.\"  @UGUI(Clone)/Canvas/Panel_FashionVotingFront(Clone)/TextDescription", output);
            // Two votes earn the bonus (the seed's fashion_voting): three gift boxes, the one picked holds 50 coins.
            Assert.Contains("button \"Gift 1\"  @UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/GiftBox0", output);
            string bonus = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/ButtonContinue", StringComparison.Ordinal)));
            Assert.Contains("text \"50\"  @UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/Prize1/Text", bonus);
            Assert.Contains("image \"res_fashion_2.webp\" 1x1 middle #00000000  @UGUI(Clone)/Canvas/Panel_FashionVotingFront(Clone)/Image", bonus);
            Assert.Contains("text \"Your bonus\"  @UGUI(Clone)/Canvas/Panel_FashionBonus(Clone)/Prize1/Text_Picked", bonus);
            // Then the next pair to judge.
            string next = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionVotingDetails(Clone)/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("button \"Vote for B\"  " + Details + "ContestantB/Button", next);
            Assert.DoesNotContain("Panel_FashionBonus", next);

            // K04: Results first shows the reward waiting in the contest whose results are out: the player's stars, place and reward.
            string reward = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionLeaderboardReward(Clone)/PanelGo/BtnContinue", StringComparison.Ordinal)));
            Assert.Contains("text \"Retro\"  " + Reward + "TxtContestTitle", reward);
            Assert.Contains("text \"3.30\"  " + Reward + "TxtScore", reward);
            Assert.Contains("text \"2nd\"  " + Reward + "RankGo/TxtRank", reward);
            Assert.Contains("text \"150\"  " + Reward + "RewardGrid/ItemPrefab(Clone)/Txt_Title", reward);
            // Its leaderboard, then the one being voted on: the votes cast put NoConsent (2) before Friend (1).
            int retro = output.IndexOf("text \"Retro\"  " + Board + "TxtContestTitle", output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionLeaderboardReward(Clone)/PanelGo/BtnContinue", StringComparison.Ordinal), StringComparison.Ordinal);
            Assert.True(retro > 0, "the results' leaderboard");
            string night = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionLeaderboards(Clone)/BtnBack", StringComparison.Ordinal)));
            Assert.Contains("text \"Night Out\"  " + Board + "TxtContestTitle", night);
            int first = night.IndexOf("text \"1st\"  " + Board + "Scroller/Scroller/Container/Leaderboard(Clone)/TextRank", StringComparison.Ordinal);
            Assert.True(first > 0, "the first place");
            Assert.StartsWith("text \"NoConsent\"", night.Substring(night.IndexOf('\n', first) + 1).TrimStart());
            Assert.Contains("text \"2nd\"  " + Board + "Scroller/Scroller/Container/Leaderboard(Clone)/TextRank\n  text \"Friend\"", night.Replace("\r", ""));
            // The reward is given once: Results again goes straight to the leaderboards.
            string again = output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionLeaderboards(Clone)/BtnBack", StringComparison.Ordinal));
            Assert.DoesNotContain("Panel_FashionLeaderboardReward", again);
            // Invite Friends: the friend options (the player's friend code to share).
            string invite = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FriendOptions(Clone)/BtnClose", StringComparison.Ordinal)));
            Assert.Contains("State_Fashion > State_FashionLeaderboards > State_FriendOptions", invite);
            Assert.Contains("text \"F00001001\"  @UGUI(Clone)/Canvas/Panel_FriendOptions(Clone)/InitialPage/TxtFriendCode", invite);
            // Star power: the stars of the entries whose results are out (the player's 3.3, Friend's 5), on the front and ranked.
            string power = PlayerRun.LastScreen(output);
            Assert.Contains("text \"3\"  @UGUI(Clone)/Canvas/Panel_FashionFront(Clone)/TxtStarPower", power);
            string rows = power.Replace("\r", "");
            Assert.Contains("text \"1\"  " + Power + "TextRank\n  text \"Friend\"  " + Power + "TextUsername\n  text \"5\"  " + Power + "TextStarPower", rows);
            Assert.Contains("text \"2\"  " + Power + "TextRank\n  text \"Player\"  " + Power + "TextUsername\n  text \"3\"  " + Power + "TextStarPower", rows);
            // Back on the fashion front, after its other pages, leaves it (not the quit prompt).
            Assert.Contains("until: gone \"State_Fashion\"", output);
        }

        /// <summary>Each pair is judged once: once every pair of the others' entries is judged, the game says none is left, and Judge again finds none.</summary>
        [Fact]
        public async Task VotingEndsOnceEveryPairIsJudged()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string SkipReady = "until \"button \\\"Skip\\\"  " + Details + "BtnSkip\"\n";
            const string Scored = "until ContestantA/UserDetailsGo/UserDetails_Name\nuntil no ContestantA/UserDetailsGo/UserDetails_Name\n";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Fashion\nuntil Panel_FashionFront(Clone)/ButtonVoting\nclick Vote\nuntil Panel_FashionVotingFront(Clone)/BtnJudge\nclick Judge\n"
                + SkipReady + "click Skip\nuntil res_night_1006.webp 10s\nuntil \"Vote for A\"\nscreen\n" + SkipReady + "click \"Vote for A\"\n" + Scored + SkipReady + "click \"Vote for A\"\nuntil Panel_FashionBonus(Clone)/GiftBox1\n"
                + "click \"Gift 1\"\nuntil Panel_FashionBonus(Clone)/ButtonContinue\nclick Continue\n" + SkipReady + "click \"Vote for A\"\n"
                + "until Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText\nuntil no Panel_FashionVotingDetails(Clone)\nscreen\nclick \"Tap to continue\"\nuntil no Panel_Speech(Clone)\n"
                + "click Judge\nuntil Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText\nscreen\nquit\n");
            // Skip shows another pair (the one skipped, Friend's and NoConsent's looks, is judged later).
            string skipped = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionVotingDetails(Clone)/ContestantA/Button", StringComparison.Ordinal)));
            Assert.Contains("image \"res_night_1006.webp\" 1x1 middle #00000000  " + Details + "ContestantB/FashionImage", skipped);
            // Three others' entries make three pairs: after the third vote none is left.
            string none = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Speech(Clone)/Overlay", StringComparison.Ordinal)));
            Assert.Contains("text \"No looks left to vote on. \"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", none);
            Assert.DoesNotContain("Panel_FashionVotingDetails", none);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Fashion > State_FashionVoting", none);
            // Judge again: the server has no pair left for this player.
            string again = PlayerRun.LastScreen(output);
            Assert.Contains("text \"No looks left to vote on. \"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", again);
            Assert.DoesNotContain("ContestantA", again);
        }

        /// <summary>
        /// K02: entering the bronze contest: its rules, dressing in a top it allows, the photo and the entry card, Submit;
        /// the entry is kept (Continue), and the contest's tier shows it entered when the contests are opened again; then the
        /// gold contest in the gala dress its requirement names (a dress, which the outfit rules take as the top's alternative),
        /// bought from the requirement's own item list; its fee leaves the top bar's coins.
        /// </summary>
        [Fact]
        public async Task EnterAContestDressedToItsRules()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output;
            using (PlayerRun player = PlayerRun.Start(server))
            {
                player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheTiers
                    + "click \"Group : 0/Btn\"\nuntil \"Dress up\"\nclick \"Dress up\"\nuntil AvakinTop/Btn\nclick \"Tap to continue\"\nuntil no Panel_Speech(Clone)\n"
                    + "click AvakinTop/Btn\nuntil top_basic_01/Btn\n");
                // The dressing ignores Enter while the avatar is being dressed: it is pressed once the top, then the dress, is on him.
                const string Dressed = "for generating avakin";
                string top = await player.SeenAsync("until: saw \"top_basic_01/Btn\"");
                player.Send("click top_basic_01/Btn\nuntil top_basic_01/ImgSelected/Label\n");
                await player.SeenAsync(Dressed, top.Split(Dressed).Length);
                player.Send("click Panel_ItemPicker(Clone)/BtnNext\nuntil \"button \\\"Enter Contest\\\"\"\n"
                    + "click Panel_ItemPicker(Clone)/BtnNext\nuntil Panel_FashionCompetitionPhoto(Clone)/BtnPhoto\nclick \"Take Photo\"\n"
                    + "until Panel_FashionCompetitionSubmit(Clone)/Submit\nscreen\nclick Submit\nuntil Panel_FashionCompetitionSubmit(Clone)/Continue\nscreen\n"
                    + "click Panel_FashionCompetitionSubmit(Clone)/Continue\nuntil no Panel_FashionCompetitionSubmit(Clone)\nuntil Panel_Frontend2(Clone)/FashionContestCell\n"
                    + ToTheTiers + "until \"Group : 0/EnteredGo\"\nscreen\n"
                    // Gold asks for the gala dress: its requirement's Show items lists it; tried on and bought there, it is worn and
                    // meets the tier and the outfit rules (a dress).
                    + "click \"Group : 2/Btn\"\nuntil \"Show items\"\nclick \"Show items\"\nuntil dress_gala_01/Btn\nscreen\n");
                string before = await player.SeenAsync("until: saw \"dress_gala_01/Btn\"");
                player.Send("click dress_gala_01/Btn\nuntil PurchaseButton/Button\n");
                await player.SeenAsync(Dressed, before.Split(Dressed).Length);
                output = player.End("click PurchaseButton/Button\nuntil Panel_ItemPickerPurchase(Clone)/ConfirmPanel/BtnAccept\nclick Yes\nuntil \"button \\\"Create Outfit\\\"\"\nscreen\n"
                    + "click Panel_ItemPicker(Clone)/BtnNext\nuntil \"button \\\"Enter Contest\\\"\"\n"
                    + "click Panel_ItemPicker(Clone)/BtnNext\nuntil Panel_FashionCompetitionPhoto(Clone)/BtnPhoto\nclick \"Take Photo\"\nuntil Panel_FashionCompetitionSubmit(Clone)/Submit\n"
                    + "click Submit\nuntil Panel_FashionCompetitionSubmit(Clone)/Continue\nuntil \"text \\\"4,850\\\"  " + Coins + "\" 10s\nscreen\n"
                    + "click Panel_FashionCompetitionSubmit(Clone)/Continue\nuntil no Panel_FashionCompetitionSubmit(Clone)\n"
                    + "until Panel_Frontend2(Clone)/FashionContestCell\n" + ToTheTiers + "until \"Group : 2/EnteredGo\"\nquit\n");
            }
            // The entry card: the contest, its dates, the fee (free).
            string card = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionCompetitionSubmit(Clone)/Submit", StringComparison.Ordinal)));
            Assert.Contains("text \"Summer Style\"  " + Submit + "TxtTitle", card);
            Assert.Contains("text \"Free\"  " + Submit + "Fee/TxtCost", card);
            Assert.Contains("button \"Submit\"  " + Submit + "Submit", card);
            // Submitted: only Continue is offered.
            string entered = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionCompetitionSubmit(Clone)/Continue", StringComparison.Ordinal)));
            Assert.Contains("button \"Continue\"  " + Submit + "Continue", entered);
            Assert.DoesNotContain("button \"Submit\"", entered);
            // The bronze tier is entered.
            Assert.Contains("text \"Entered\"  " + Tiers + "Grid/Group : 0/EnteredGo/Label",
                PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked " + Tiers.Substring(1) + "Grid/Group : 2/Btn", StringComparison.Ordinal))));
            // The gold requirement's own list offers the gala dress; bought there, it is worn and the requirement met.
            const string Items = "@UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/";
            int pressed = output.IndexOf("clicked " + Items.Substring(1) + "dress_gala_01/Btn", StringComparison.Ordinal);
            Assert.True(pressed > 0, "the gala dress in its requirement's list");
            Assert.Contains("button \"Wear\"  " + Items + "dress_gala_01/Btn", PlayerRun.LastScreen(output.Substring(0, pressed)));
            string bought = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/BtnNext", StringComparison.Ordinal)));
            Assert.Contains("text \"Wearing\"  " + Items + "dress_gala_01/ImgSelected/Label", bought);
            Assert.Contains("button \"Create Outfit\"  @UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/BtnNext", bought);
            // Its fee (200) is taken from the coins the top bar shows (5,050).
            string paid = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_FashionCompetitionSubmit(Clone)/Continue", StringComparison.Ordinal)));
            Assert.Contains("text \"4,850\"  " + Coins, paid);
            // And the gold tier, in the gala dress.
            Assert.Contains("until: saw \"Group : 2/EnteredGo\"", output);
        }

        /// <summary>
        /// K02's refusals: an outfit without a top or a dress breaks the contests' outfit rules (the game says so and stays
        /// in the dressing); the silver contest's fee (100,000) is above the player's coins, so its entry is refused.
        /// </summary>
        [Fact]
        public async Task AnOutfitBreakingTheRulesOrAFeeAboveTheBalanceIsRefused()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheTiers
                + "click \"Group : 1/Btn\"\nuntil AvakinTop/Btn\nclick \"Tap to continue\"\nuntil no Panel_Speech(Clone)\nclick Panel_ItemPicker(Clone)/BtnNext\n"
                + "until \"Your avakin needs\"\nscreen\nclick \"Tap to continue\"\nuntil no Panel_Speech(Clone)\n"
                + "click AvakinTop/Btn\nuntil top_basic_01/Btn\n");
            // The dressing ignores Enter while the avatar is being dressed: it is pressed once the top is on him.
            const string Dressed = "for generating avakin";
            string before = await player.SeenAsync("until: saw \"top_basic_01/Btn\"");
            player.Send("click top_basic_01/Btn\nuntil top_basic_01/ImgSelected/Label\n");
            await player.SeenAsync(Dressed, before.Split(Dressed).Length);
            string output = player.End("click Panel_ItemPicker(Clone)/BtnNext\nuntil Panel_FashionCompetitionPhoto(Clone)/BtnPhoto\n"
                + "click \"Take Photo\"\nuntil Panel_FashionCompetitionSubmit(Clone)/Submit\nclick Submit\nuntil Panel_Popup(Clone)\nscreen\nquit\n");
            string badOutfit = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)", StringComparison.Ordinal)));
            Assert.Contains("text \"Your avakin needs a top or a dress to enter.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", badOutfit);
            Assert.Contains("State_CompetitionDressing [State_ItemPicker [State_ItemPickerCategories]]", badOutfit);
            string refused = PlayerRun.LastScreen(output);
            Assert.Contains("text \"100000\"  " + Submit + "Fee/TxtCost", refused);
            Assert.Contains("text \"Something went wrong. Please try again.\"", refused);
            Assert.Contains("button \"Submit\"  " + Submit + "Submit", refused);
            Assert.DoesNotContain("button \"Continue\"  " + Submit + "Continue", refused);
        }
    }
}
