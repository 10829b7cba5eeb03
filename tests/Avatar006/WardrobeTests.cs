using System.Threading.Tasks;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// B03 as the player does it: Edit, Wardrobe (State_EditAvakinWardrobe, five slots), an empty slot opens the save page
    /// (State_EditAvakinWardrobeSave), the outfit named "Party" is saved (its snapshot uploaded to the server, which keeps
    /// it; the look stored as an object). Then the tank top is worn and saved; back in the wardrobe the Party outfit is
    /// loaded (Wear Outfit saves it as the avatar's look: the basic top again). A new start lists the outfit again; it is
    /// deleted (its slot empty again, the look gone from the server).
    /// </summary>
    public class WardrobeTests
    {
        const string ToTheWardrobe = "until Panel_EditAvakinFront(Clone)/BtnWardrobe\nclick Wardrobe\nuntil Content/0/Btn\n";

        [Fact]
        public async Task AnOutfitIsSavedLoadedAndDeleted()
        {
            await using GameServer server = await GameServer.StartAsync();

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnEdit/Btn\n" + ToTheWardrobe + "screen\n"
                + "click Content/0/Btn\nuntil Panel_EditAvakinWardrobeSave(Clone)/BtnSave\nretype FilteredInputField/InputField Party\n"
                + "until \"button \\\"Save\\\"  @UGUI(Clone)/Canvas/Panel_EditAvakinWardrobeSave\"\nclick Panel_EditAvakinWardrobeSave(Clone)/BtnSave\n"
                + "until \"button \\\"Party\\\"\"\nscreen\n"
                + "click Content/1/Btn\nuntil \"Save again in\"\nscreen\nclick Panel_EditAvakinWardrobeSave(Clone)/BtnBack\nuntil no Panel_EditAvakinWardrobeSave(Clone)\n"
                + "click Panel_EditAvakinWardrobe(Clone)/BtnBack\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\nclick Edit Style\nuntil AvakinTop/Btn\n"
                + "click AvakinTop/Btn\nuntil top_tank_01/Btn\nclick top_tank_01/Btn\nuntil \"button \\\"Save\\\"\"\nclick BtnNext\nuntil no \"button \\\"Save\\\"\"\n"
                + "click Panel_ItemPicker(Clone)/BtnBack\nuntil Panel_ItemPickerCategories(Clone)/ItemScroller\nclick Panel_ItemPicker(Clone)/BtnBack\n"
                + "until Panel_EditAvakinFront(Clone)/BtnWardrobe\nclick Wardrobe\nuntil \"button \\\"Party\\\"\"\nscreen\nclick Party\nuntil \"button \\\"Wear Outfit\\\"  @\"\nclick Wear Outfit\n"
                + "until \"button \\\"Wear Outfit\\\" (disabled)\"\n"
                + "click Panel_EditAvakinWardrobe(Clone)/BtnBack\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\nclick Edit Style\nuntil AvakinTop/Btn\n"
                + "click AvakinTop/Btn\nuntil top_tank_01/Btn\nscreen\nquit\n");
            string empty = EditStyleTests.FirstScreenAfter(output, "until: saw \"Content/0/Btn\"");
            Assert.Contains("text \"Choose an outfit\"  @UGUI(Clone)/Canvas/Panel_EditAvakinWardrobe(Clone)/TxtName", empty);
            Assert.Contains("button \"Empty\"  @UGUI(Clone)/Canvas/Panel_EditAvakinWardrobe(Clone)/ScrollRect/Content/0/Btn", empty);
            Assert.Matches("Uploaded an image : img1001_[0-9]+", output);
            string saved = EditStyleTests.FirstScreenAfter(output, "until: saw \"button \"Party\"\"");
            Assert.Contains("text \"Party\"  @UGUI(Clone)/Canvas/Panel_EditAvakinWardrobe(Clone)/TxtName", saved);
            Assert.Matches("text \"Selected\"  @UGUI\\(Clone\\)/Canvas/Panel_EditAvakinWardrobe\\(Clone\\)/ScrollRect/Content/[0-9a-f]{32}/Selected/Label", saved);
            // Another save right after: the picture's cool-down, its seconds on the Save button.
            Assert.Matches("button \"Save again in [0-9]+s\" \\(disabled\\)  @UGUI\\(Clone\\)/Canvas/Panel_EditAvakinWardrobeSave\\(Clone\\)/BtnSave", EditStyleTests.FirstScreenAfter(output, "until: saw \"Save again in\""));
            // In the tank top the Party outfit is no longer the one worn.
            string other = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_EditAvakinWardrobe(Clone)/ScrollRect/Content/", output.IndexOf("until: gone \"button \"Save\"\""))));
            Assert.Contains("button \"Party\"", other);
            Assert.DoesNotContain("Selected/Label", other);
            // The outfit loaded was saved as the avatar's look: the basic top is worn again.
            string tops = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/top_basic_01/ImgSelected/Label", tops);
            Assert.DoesNotContain("top_tank_01/ImgSelected", tops);

            // A new start lists the saved outfit; it is deleted.
            string again = PlayerRun.Run(server, PlayerRun.LogIn + EditStyleTests.AgainToTheFrontEnd + "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnWardrobe\nclick Wardrobe\n"
                + "until \"button \\\"Party\\\"\"\nclick Party\nuntil \"button \\\"Delete Outfit\\\"\"\nclick Delete Outfit\nuntil \"Delete this outfit?\"\nclick Yes\n"
                + "until no \"button \\\"Party\\\"\"\nscreen\nquit\n");
            Assert.Contains("until: saw \"button \"Delete Outfit\"\"", again);
            string deleted = EditStyleTests.FirstScreenAfter(again, "until: gone \"button \"Party\"\"");
            Assert.Contains("button \"Empty\"  @UGUI(Clone)/Canvas/Panel_EditAvakinWardrobe(Clone)/ScrollRect/Content/0/Btn", deleted);
            Assert.DoesNotContain("remove failed", again);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.DoesNotContain(data.Accounts[1001].Objects.Values, o => (string)o["type"] == "Look");
            }
        }
    }
}
