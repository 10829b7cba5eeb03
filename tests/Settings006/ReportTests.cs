/*
 * Drives reports through the player's screens with one command script per test, then checks the
 * screen dumps and the reports and blocks the server stored. Each script clicks, waits with until
 * or wait, types details and dumps the screen with screen; the dumps are then split out of the
 * output and read by index. The shared command strings lead from a report's source to its reasons
 * step. Running the same string twice makes the server's check find the first report, so the
 * second pass stops on the duplicate step and is never submitted. Server data is read and changed
 * only while holding its Lock.
 */
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Settings006
{
    /// <summary>
    /// O03: reporting a player from his profile, a group from its details, a home from its Space Info or a player-made item from its marketplace details (State_UserReporting and its steps, the
    /// reasons and questions of the UserReporting_UGC configuration, the server's report check and submit), then
    /// blocking him.
    /// </summary>
    public class ReportTests
    {
        /// <summary>From the front end to the friend's profile (Friends, his details, Profile).</summary>
        const string ToTheFriendsProfile = "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\n"
            + "click ButtonGroupParent/ButtonPrefab(Clone)/Button\nuntil \"Panel_Profile2(Clone)/DetailPanel/TxtName\"\nwait 5\n";

        /// <summary>The profile's Report, then the reason picked on the reasons step and Continue.</summary>
        const string ReportForHarassment = "click BtnReport\nuntil Panel_UserReporting_Front(Clone)/BtnReport\nclick Panel_UserReporting_Front(Clone)/BtnReport\n"
            + "until \"Harassment or bullying\"\nwait 2\nclick Harassment or bullying\n"
            + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Reason(Clone)/BtnContinue\"\nclick Panel_UserReporting_Reason(Clone)/BtnContinue\n";

        /// <summary>
        /// A report with a reason, an answer and details is sent and thanked for; a second report of the same player for
        /// the same reason is found by the server's check (the duplicate step), from where he is blocked and the report stopped.
        /// </summary>
        [Fact]
        public async Task APlayerReportedWithDetailsIsADuplicateTheSecondTimeAndIsBlockedFromThere()
        {
            // The server is disposed only after the data checks below, which read it.
            await using GameServer server = await GameServer.StartAsync();
            // First pass: the reason, the answer In private messages, typed details, Submit, the
            // thanks, then Close. The second pass repeats ReportForHarassment and lands on the
            // duplicate step; its Block opens a popup whose Block confirms, and Stop report then
            // leaves the flow. Each until waits for a path or text before the next click, and wait
            // 2 pauses before a list entry is clicked.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheFriendsProfile + ReportForHarassment
                + "until \"In private messages\"\nwait 2\nclick In private messages\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Questions(Clone)/BtnContinue\"\nscreen\n"
                + "click Panel_UserReporting_Questions(Clone)/BtnContinue\nuntil Panel_UserReporting_Details(Clone)/InputField\n"
                + "type Panel_UserReporting_Details(Clone)/InputField He keeps sending me rude messages\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Details(Clone)/BtnContinue\"\n"
                + "click Panel_UserReporting_Details(Clone)/BtnContinue\nuntil Panel_UserReporting_Submit(Clone)/BtnSubmit\n"
                + "click Panel_UserReporting_Submit(Clone)/BtnSubmit\nuntil Panel_UserReporting_Completed(Clone)/BtnClose\nscreen\n"
                + "click Panel_UserReporting_Completed(Clone)/BtnClose\nuntil no Panel_UserReporting_Base\n"
                + ReportForHarassment + "until Panel_UserReporting_Duplicate(Clone)/BtnBlockUser\nscreen\n"
                + "click Panel_UserReporting_Duplicate(Clone)/BtnBlockUser\nuntil Panel_Popup(Clone)/RTPopup\nuntil \"\\\"Block\\\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/\"\nclick ButtonHolder/Block\n"
                + "until \"already reported and blocked\"\nscreen\nclick Panel_UserReporting_Duplicate(Clone)/BtnStopReport\nuntil no Panel_UserReporting_Base\nscreen\nquit\n");
            // Splitting on the dump header and skipping two parts drops the text before the first
            // dump and one dump more. That makes screens[0] the questions step, followed by the
            // thanks, the duplicate step, the blocked message and the profile.
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("text \"Where did it happen?\"", screens[0]);
            Assert.Contains("text \"Thank you. Your report has been sent.\"", screens[1]);
            // The bracketed states are the reporting steps in the order entered; the second pass
            // goes from the reasons straight to the duplicate step, with no questions or details.
            Assert.Contains("State_UserReporting [State_UserReportingFront > State_UserReportingReasons > State_UserReportingDuplicate]", screens[2]);
            Assert.Contains("text \"You have already reported this player for this. Report again, or block them.\"", screens[2]);
            // After blocking, the duplicate step's text changes, and Stop report is still offered.
            Assert.Contains("text \"You have already reported and blocked this player for this.\"", screens[3]);
            Assert.Contains("button \"Stop report\"", screens[3]);
            // The line ends right after State_Profile, so the reporting state has been left and
            // the profile is on top again.
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Friends > State_FriendsDetails > State_Profile" + System.Environment.NewLine, screens[4]);

            // The game server's stored data; every read and write of it here holds data.Lock.
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                // Exactly one report is stored, because the second pass stopped at the duplicate
                // step without submitting.
                JsonObject report = Assert.Single(data.Reports);
                Assert.Equal("1002", (string)report["reported_user_id"]);
                // behaviour is the key of the reason picked and location is where the report
                // started, here the profile; answers are keyed by the text of the question.
                Assert.Equal("harassment", (string)report["behaviour"]);
                Assert.Equal("profile", (string)report["location"]);
                Assert.Equal("In private messages", (string)report["answers"]["Where did it happen?"]);
                Assert.Equal(2, (int)report["score"]);
                // The block made on the duplicate step is recorded on the player's own account,
                // 1001, as a long.
                Assert.Contains(1002L, data.Accounts[1001].Blocked);
            }
        }

        /// <summary>
        /// A friend wearing his own made jacket: his profile's look is the outfit he wears, so the reason for a made item is
        /// offered, its step lists the jacket, and the report is sent with the jacket chosen.
        /// </summary>
        [Fact]
        public async Task APlayerWearingAMadeItemIsReportedWithTheItemChosen()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Fetched before the run because the friend's outfit is changed before the player
            // starts.
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                // Replaces entry 2 of the friend's worn outfit with a torso item whose id is
                // ugc_top_jacket_01. This made item is what makes the reasons step offer the
                // made-item reason and the next step list the jacket.
                data.Accounts[1002].Objects["outfit_1002"]["data"]["FaceDetails"][2] = new JsonObject { ["key"] = "torso", ["id"] = "ugc_top_jacket_01", ["filename"] = "ugc_top_jacket_01" };
            }
            // After the made-item reason, the Avacraft step lists the jacket by its shown name.
            // Picking it and continuing leads to the details and Submit, as in any report.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheFriendsProfile
                + "click BtnReport\nuntil Panel_UserReporting_Front(Clone)/BtnReport\nclick Panel_UserReporting_Front(Clone)/BtnReport\n"
                + "until \"Wearing an offensive made item\"\nwait 2\nclick Wearing an offensive made item\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Reason(Clone)/BtnContinue\"\nclick Panel_UserReporting_Reason(Clone)/BtnContinue\n"
                + "until \"Black Biker Jacket\"\nscreen\nclick Black Biker Jacket\nuntil \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Avacraft(Clone)/BtnContinue\"\nclick Panel_UserReporting_Avacraft(Clone)/BtnContinue\n"
                + "until Panel_UserReporting_Details(Clone)/InputField\ntype Panel_UserReporting_Details(Clone)/InputField His jacket shows a rude word\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Details(Clone)/BtnContinue\"\n"
                + "click Panel_UserReporting_Details(Clone)/BtnContinue\nuntil Panel_UserReporting_Submit(Clone)/BtnSubmit\n"
                + "click Panel_UserReporting_Submit(Clone)/BtnSubmit\nuntil Panel_UserReporting_Completed(Clone)/BtnClose\nscreen\nquit\n");
            // screens[0] is the Avacraft step, entered after the reasons; screens[1] is the
            // thanks.
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("State_UserReportingReasons > State_UserReportingAvacraft]", screens[0]);
            Assert.Contains("text \"Thank you. Your report has been sent.\"", screens[1]);
            lock (data.Lock)
            {
                // One report, since this test submits only once.
                JsonObject report = Assert.Single(data.Reports);
                Assert.Equal("1002", (string)report["reported_user_id"]);
                Assert.Equal("made_item", (string)report["behaviour"]);
                // The item picked on the Avacraft step is sent by id in selected.avacraft_items.
                Assert.Equal("ugc_top_jacket_01", (string)report["selected"]["avacraft_items"][0]);
            }
        }

        /// <summary>The Report of the details of a group the player is not in, once their bottom bar takes clicks; the kind "name" and Continue.</summary>
        const string ReportTheGroupsName = "until \"\\\"Report\\\"  @UGUI(Clone)/Canvas/Panel_GroupDetails\"\n"
            + "click BtnReport\nuntil GroupReportType_Name\nclick GroupReportType_Name\nuntil \"\\\"Continue\\\"  @\"\nclick BtnContinue\n"
            + "until Panel_UserReporting_Front(Clone)/BtnReport\nclick Panel_UserReporting_Front(Clone)/BtnReport\nuntil \"Offensive or hateful\"\nwait 2\n"
            + "click Offensive or hateful\nuntil \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Reason(Clone)/BtnContinue\"\n"
            + "click Panel_UserReporting_Reason(Clone)/BtnContinue\n";

        /// <summary>
        /// A group's name reported with details is sent under the group's kind and its owner; the same report again is
        /// found by the server's check.
        /// </summary>
        [Fact]
        public async Task AGroupsNameReportedWithDetailsIsADuplicateTheSecondTime()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Opens the groups, views group g1, Beach Club, and reports its name. The submit step
            // is dumped before Submit so that its question naming the group can be checked. The
            // second pass ends on the duplicate step without blocking.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\nclick g1/BtnView\n" + ReportTheGroupsName
                + "until Panel_UserReporting_Details(Clone)/InputField\ntype Panel_UserReporting_Details(Clone)/InputField The name insults other players\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Details(Clone)/BtnContinue\"\n"
                + "click Panel_UserReporting_Details(Clone)/BtnContinue\nuntil Panel_UserReporting_Submit(Clone)/BtnSubmit\nscreen\n"
                + "click Panel_UserReporting_Submit(Clone)/BtnSubmit\nuntil Panel_UserReporting_Completed(Clone)/BtnClose\nscreen\n"
                + "click Panel_UserReporting_Completed(Clone)/BtnClose\nuntil no Panel_UserReporting_Base\n"
                + ReportTheGroupsName + "until Panel_UserReporting_Duplicate(Clone)/BtnBlockUser\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // The submit step asks about the group by its name.
            Assert.Contains("text \"Send your report about Beach Club?\"", screens[0]);
            Assert.Contains("text \"Thank you. Your report has been sent.\"", screens[1]);
            // Group reports begin with a type step before the front, reasons and duplicate steps.
            Assert.Contains("State_UserReporting [State_UserReportingType > State_UserReportingFront > State_UserReportingReasons > State_UserReportingDuplicate]", screens[2]);
            // For a group, the duplicate step offers to block its owner instead of the player.
            Assert.Contains("text \"You have already reported this group for this. Report again, or block its owner.\"", screens[2]);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                JsonObject report = Assert.Single(data.Reports);
                // The report is held against 1004, the group's owner, with group_details as where
                // it started.
                Assert.Equal("1004", (string)report["reported_user_id"]);
                Assert.Equal("group_details", (string)report["location"]);
            }
        }

        /// <summary>A marketplace listing's details (Info) and their Report, then the reason "Offensive or hateful" and Continue.</summary>
        const string ReportTheItem = "click BtnInfo\nuntil Panel_MarketplaceDetails(Clone)/ReportButton\nclick Panel_MarketplaceDetails(Clone)/ReportButton\n"
            + "until Panel_UserReporting_Front(Clone)/BtnReport\nclick Panel_UserReporting_Front(Clone)/BtnReport\nuntil \"Offensive or hateful\"\nwait 2\n"
            + "click Offensive or hateful\nuntil \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Reason(Clone)/BtnContinue\"\n"
            + "click Panel_UserReporting_Reason(Clone)/BtnContinue\n";

        /// <summary>
        /// A player-made item on the marketplace reported with details is sent under the item's kind, with the item, against
        /// its creator, who is blocked from the thanks; the same report again is found by the server's check, whose step
        /// offers no block for an item, only to stop.
        /// </summary>
        [Fact]
        public async Task AMarketplaceItemReportedWithDetailsBlocksItsCreatorAndIsADuplicateTheSecondTime()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Goes to the shop, then Marketplace, and selects listing ugc_dress_party_01 before
            // its Info. Here the block happens on the thanks step, whose BtnBlockUser this path
            // offers. The second pass waits for BtnStopReport, since the duplicate step for an
            // item offers no block.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Marketplace/Button\nclick Cell_Marketplace/Button\n"
                + "until ugc_dress_party_01/Btn\nclick ugc_dress_party_01/Btn\nuntil ugc_dress_party_01/ImgSelected/Label\n" + ReportTheItem
                + "until Panel_UserReporting_Details(Clone)/InputField\ntype Panel_UserReporting_Details(Clone)/InputField The print copies a brand logo\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Details(Clone)/BtnContinue\"\n"
                + "click Panel_UserReporting_Details(Clone)/BtnContinue\nuntil Panel_UserReporting_Submit(Clone)/BtnSubmit\nscreen\n"
                + "click Panel_UserReporting_Submit(Clone)/BtnSubmit\nuntil Panel_UserReporting_Completed(Clone)/BtnBlockUser\n"
                + "click Panel_UserReporting_Completed(Clone)/BtnBlockUser\nuntil Panel_Popup(Clone)/RTPopup\nuntil \"\\\"Block\\\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/\"\nclick ButtonHolder/Block\n"
                + "until \"the player is blocked\"\nscreen\nclick Panel_UserReporting_Completed(Clone)/BtnClose\nuntil no Panel_UserReporting_Base\n"
                + ReportTheItem + "until Panel_UserReporting_Duplicate(Clone)/BtnStopReport\nscreen\n"
                + "click Panel_UserReporting_Duplicate(Clone)/BtnStopReport\nuntil no Panel_UserReporting_Base\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // The submit step's question names the listing, and the details panel behind it is
            // still in the dump.
            Assert.Contains("text \"Send your report about Red Party Dress?\"", screens[0]);
            // The listing's details behind the report name its colour and style.
            Assert.Contains("text \"Red\"  @UGUI(Clone)/Canvas/Panel_MarketplaceDetails(Clone)/TxtColours", screens[0]);
            Assert.Contains("text \"Party wear\"  @UGUI(Clone)/Canvas/Panel_MarketplaceDetails(Clone)/TxtStyle", screens[0]);
            // The thanks text changes once the creator has been blocked from it.
            Assert.Contains("text \"Thank you. Your report has been sent and the player is blocked.\"", screens[1]);
            Assert.Contains("State_UserReporting [State_UserReportingFront > State_UserReportingReasons > State_UserReportingDuplicate]", screens[2]);
            Assert.Contains("text \"You have already reported this item for this.\"", screens[2]);
            // The duplicate step for an item has no block button at all.
            Assert.DoesNotContain("Panel_UserReporting_Duplicate(Clone)/BtnBlockUser", screens[2]);
            // After Stop report the player is back on the marketplace item, with nothing stacked
            // above it.
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_ShopMaster [State_ShopFrontend > State_Marketplace [State_MarketplaceItemBase]]" + System.Environment.NewLine, screens[3]);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                JsonObject report = Assert.Single(data.Reports);
                Assert.Equal("1002", (string)report["reported_user_id"]);
                // An item report carries type avacraft_item and an item-specific behaviour, and
                // names the item's creator, 1002, as the reported user.
                Assert.Equal("avacraft_item", (string)report["type"]);
                Assert.Equal("avacraft_item_offensive", (string)report["behaviour"]);
                Assert.Equal("marketplace", (string)report["location"]);
                Assert.Equal("ugc_dress_party_01", (string)report["selected"]["avacraft_items"][0]);
                // The creator blocked from the thanks step.
                Assert.Contains(1002L, data.Accounts[1001].Blocked);
            }
        }

        /// <summary>The home's kind "description" from its Space Info's Report, Continue, then the front's Report, "Offensive or hateful" and Continue.</summary>
        const string ReportTheHomesDescription = "click Panel_SpaceInfo(Clone)/RTPanel/BtnReport\nuntil ApartmentReportType_Description\nwait 2\n"
            + "click ApartmentReportType_Description\nuntil \"\\\"Continue\\\"  @\"\nclick BtnContinue\n"
            + "until Panel_UserReporting_Front(Clone)/BtnReport\nclick Panel_UserReporting_Front(Clone)/BtnReport\nuntil \"Offensive or hateful\"\nwait 2\n"
            + "click Offensive or hateful\nuntil \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Reason(Clone)/BtnContinue\"\n"
            + "click Panel_UserReporting_Reason(Clone)/BtnContinue\n";

        /// <summary>
        /// A home visited (the friend's loft, found by the travel search) reported from its Space Info with details is sent
        /// under the kind picked, with the text reported, against its owner; the same report again is found by the server's
        /// check, whose step blocks the owner.
        /// </summary>
        [Fact]
        public async Task AHomesDescriptionReportedFromItsSpaceInfoIsADuplicateTheSecondTimeAndItsOwnerIsBlockedFromThere()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Travels by user search for friend, enters the home found, then opens its Space Info.
            // The description is reported twice; the second pass blocks the owner from the
            // duplicate step.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/TravelCell\nuntil UserSearchItem/Btn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\n"
                + "type Panel_TravelUserSearch(Clone)/InputField friend\nuntil TravelSceneInfo/sceneName\nwait 1s\nclick btnEnter\n" + PlayerRun.InRoom
                + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnReport\n" + ReportTheHomesDescription
                + "until Panel_UserReporting_Details(Clone)/InputField\ntype Panel_UserReporting_Details(Clone)/InputField The description insults visitors\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Details(Clone)/BtnContinue\"\n"
                + "click Panel_UserReporting_Details(Clone)/BtnContinue\nuntil Panel_UserReporting_Submit(Clone)/BtnSubmit\nscreen\n"
                + "click Panel_UserReporting_Submit(Clone)/BtnSubmit\nuntil Panel_UserReporting_Completed(Clone)/BtnClose\nscreen\n"
                + "click Panel_UserReporting_Completed(Clone)/BtnClose\nuntil no Panel_UserReporting_Base\n"
                + ReportTheHomesDescription + "until Panel_UserReporting_Duplicate(Clone)/BtnBlockUser\nscreen\n"
                + "click Panel_UserReporting_Duplicate(Clone)/BtnBlockUser\nuntil Panel_Popup(Clone)/RTPopup\nuntil \"\\\"Block\\\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/\"\nclick ButtonHolder/Block\n"
                + "until \"blocked its owner\"\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // The submit step names the home as Friend's home.
            Assert.Contains("text \"Send your report about Friend's home?\"", screens[0]);
            Assert.Contains("text \"Thank you. Your report has been sent.\"", screens[1]);
            // A home's report stacks State_UserReporting over State_SpaceInfo and, like a group's,
            // begins with the type step.
            Assert.Contains("game states: State_SpaceInfo > State_UserReporting [State_UserReportingType > State_UserReportingFront > State_UserReportingReasons > State_UserReportingDuplicate]", screens[2]);
            Assert.Contains("text \"You have already reported this home for this. Report again, or block its owner.\"", screens[2]);
            // After the block, the duplicate step mentions both the repeat and the blocked owner.
            Assert.Contains("text \"You have already reported this home for this and blocked its owner.\"", screens[3]);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                JsonObject report = Assert.Single(data.Reports);
                Assert.Equal("1002", (string)report["reported_user_id"]);
                // The kind picked, description, shows in the behaviour key, and apartment_data
                // carries the text that was reported.
                Assert.Equal("apartment_description_offensive", (string)report["behaviour"]);
                Assert.Equal("space_info", (string)report["location"]);
                Assert.Equal("Music and sofas", (string)report["selected"]["apartment_data"]);
                // The owner, 1002, is blocked from the duplicate step.
                Assert.Contains(1002L, data.Accounts[1001].Blocked);
            }
        }

        /// <summary>A home whose name is still its first one ("My Loft") has no name to report: the kind is refused with a popup and the report stays on the kinds.</summary>
        [Fact]
        public async Task AHomesFirstNameIsNotReported()
        {
            await using GameServer server = await GameServer.StartAsync();
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                // Set before the player starts so that the Space Info reads the home under this
                // name; 3001 is the home the travel search enters.
                data.Areas["3001"].Header["n"] = "My Loft";
            }
            // Same route as the description test, but it picks the Name kind; Continue is answered
            // by the refusal popup instead of the front step.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click Panel_Frontend2(Clone)/TravelCell\nuntil UserSearchItem/Btn\nclick UserSearchItem/Btn\nuntil Panel_TravelUserSearch(Clone)/InputField\n"
                + "type Panel_TravelUserSearch(Clone)/InputField friend\nuntil TravelSceneInfo/sceneName\nwait 1s\nclick btnEnter\n" + PlayerRun.InRoom
                + "until cell_SpaceInfo/Button\nclick cell_SpaceInfo/Button\nuntil Panel_SpaceInfo(Clone)/RTPanel/BtnReport\n"
                + "click Panel_SpaceInfo(Clone)/RTPanel/BtnReport\nuntil ApartmentReportType_Name\nwait 2\nclick ApartmentReportType_Name\n"
                + "until \"\\\"Continue\\\"  @\"\nclick BtnContinue\nuntil \"still has its first name\"\nscreen\nquit\n");
            string screen = PlayerRun.LastScreen(output);
            Assert.Contains("text \"This home still has its first name: there is nothing to report.\"", screen);
            // The reporting state stays on its type step and never reaches the front.
            Assert.Contains("game states: State_SpaceInfo > State_UserReporting [State_UserReportingType]", screen);
            lock (data.Lock)
            {
                // Nothing was submitted.
                Assert.Empty(data.Reports);
            }
        }
    }
}
