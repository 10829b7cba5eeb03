using System.Threading.Tasks;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// B02 as the player does it: Edit, New Avakin (State_EditAvakinCreate), Male, Create: a second avatar (its body and
    /// outfit stored as objects) becomes the current one ("2/2"); a name with a refused word is refused, it is renamed
    /// Leo, then the arrows switch between the two. A new start comes back to Leo; Delete Avakin (Yes) removes him and
    /// the player's first avatar is left ("1/1").
    /// </summary>
    public class SeveralAvatarsTests
    {
        const string ToTheEditor = "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\n";

        [Fact]
        public async Task ASecondAvatarIsCreatedRenamedSwitchedToAndDeleted()
        {
            await using GameServer server = await GameServer.StartAsync();

            string first = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheEditor + "screen\nclick New Avakin\n"
                + "until Panel_EditAvakinCreate(Clone)/BtnCreate\nclick Male\nuntil \"button \\\"Male Chosen\\\"\"\nscreen\nclick Create\nuntil \"text \\\"2/2\\\"\"\nscreen\n"
                + "click Rename\nretype FilteredInputField/InputField rudeword\nuntil PopupBodyView_Message(Clone)/TxtMain\nscreen\nclick Cancel\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click Rename\nretype FilteredInputField/InputField Leo\nuntil \"Your avakin's name is changed.\"\nscreen\nclick Ok\n"
                + "click BtnLeft\nuntil \"text \\\"1/2\\\"\"\nscreen\nclick BtnRight\nuntil \"text \\\"2/2\\\"\"\nscreen\nquit\n");
            string one = EditStyleTests.FirstScreenAfter(first, "until: saw \"Panel_EditAvakinFront(Clone)/BtnEdit\"");
            Assert.Contains("text \"1/1\"  @UGUI(Clone)/Canvas/Panel_EditAvakinFront(Clone)/TxtAvakinCount", one);
            Assert.Contains("input \"Player\"", one);
            Assert.DoesNotContain("Delete Avakin", one);
            Assert.Contains("button \"Male Chosen\"  @UGUI(Clone)/Canvas/Panel_EditAvakinCreate(Clone)/BtnMale", EditStyleTests.FirstScreenAfter(first, "until: saw \"button \"Male Chosen\"\""));
            string created = EditStyleTests.FirstScreenAfter(first, "until: saw \"text \"2/2\"\"");
            Assert.Contains("input \"Male Avakin\"  @UGUI(Clone)/Canvas/Panel_EditAvakinFront(Clone)/FilteredInputField/InputField", created);
            Assert.Contains("button \"Delete Avakin\"", created);
            // A name with a refused word is refused, and the popup says why (it showed the key ChangeAvakinNameGuidelineFail).
            Assert.Contains("text \"That name does not follow our guidelines. Please try another one.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain",
                EditStyleTests.FirstScreenAfter(first, "until: saw \"PopupBodyView_Message(Clone)/TxtMain\""));
            Assert.Contains("input \"Leo\"", EditStyleTests.FirstScreenAfter(first, "until: saw \"Your avakin's name is changed.\""));
            Assert.Contains("input \"Player\"", EditStyleTests.FirstScreenAfter(first, "until: saw \"text \"1/2\"\""));
            Assert.Contains("input \"Leo\"", PlayerRun.LastScreen(first));

            string again = PlayerRun.Run(server, PlayerRun.LogIn + EditStyleTests.AgainToTheFrontEnd + ToTheEditor + "until \"text \\\"2/2\\\"\"\nscreen\n"
                + "click Delete Avakin\nuntil \"Delete this avakin?\"\nclick Yes\nuntil \"text \\\"1/1\\\"\"\nscreen\nquit\n");
            Assert.Contains("input \"Leo\"", EditStyleTests.FirstScreenAfter(again, "until: saw \"text \"2/2\"\""));
            string left = PlayerRun.LastScreen(again);
            Assert.Contains("input \"Player\"  @UGUI(Clone)/Canvas/Panel_EditAvakinFront(Clone)/FilteredInputField/InputField", left);
            Assert.DoesNotContain("Delete Avakin", left);
        }
    }
}
