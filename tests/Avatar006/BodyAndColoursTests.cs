using System.Threading.Tasks;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// B04 as the player does it: Edit Style, Skin, the owned warm skin's Colour opens the skin tones (the item list's
    /// property panel); the darkest tone is chosen. Eyes, the bright eyes' Details opens the eyes' placement sliders; the
    /// scale is moved to its largest. Save stores the body; a new start shows the chosen tone and the moved slider.
    /// </summary>
    public class BodyAndColoursTests
    {
        const string ToTheSkin = "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\nclick Edit Style\nuntil AvakinSkin/Btn\nclick AvakinSkin/Btn\n"
            + "until skin_warm_01/Btn\nclick skin_warm_01/Btn\nuntil BtnColour1\nclick BtnColour1\nuntil Swatch_734262FF/Btn\n";

        const string ToTheEyes = "click Property/BtnBack\nclick Panel_ItemPicker(Clone)/BtnBack\nuntil AvakinEyes/Btn\nclick AvakinEyes/Btn\nuntil eyes_010/Btn\n"
            + "click eyes_010/Btn\nuntil BtnDetails\nclick BtnDetails\nuntil SliderParent/SliderScale\n";

        [Fact]
        public async Task TheSkinToneAndAnEyesSliderAreSavedWithTheBody()
        {
            await using GameServer server = await GameServer.StartAsync();

            string first = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheSkin + "screen\nclick Swatch_734262FF/Btn\n"
                + "until Swatch_734262FF/Selected/Label\n" + ToTheEyes + "screen\ndrag SliderScale 0.05\nclick Property/BtnBack\n"
                + "until \"button \\\"Save\\\"\"\nclick BtnNext\nuntil no \"button \\\"Save\\\"\"\nquit\n");
            string tones = EditStyleTests.FirstScreenAfter(first, "until: saw \"Swatch_734262FF/Btn\"");
            Assert.Contains("text \"Skin colour\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/Property/Title", tones);
            Assert.Contains("Property/ColourParent/SwatchParent/Swatch_BFBFBFFF/Btn", tones);
            Assert.Contains("Property/ColourParent/SwatchParent/Swatch_A796A1FF/Btn", tones);
            Assert.DoesNotContain("text \"Chosen\"", tones);
            string sliders = EditStyleTests.FirstScreenAfter(first, "until: saw \"SliderParent/SliderScale\"");
            Assert.Contains("text \"Eyes\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/Property/Title", sliders);
            Assert.Contains("slider 0 of 0..0.05  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/Property/SliderParent/SliderScale", sliders);
            Assert.Contains("[Avakin] Root is different", first);

            string again = PlayerRun.Run(server, PlayerRun.LogIn + EditStyleTests.AgainToTheFrontEnd + ToTheSkin + "screen\n" + ToTheEyes + "screen\nquit\n");
            Assert.Contains("text \"Chosen\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/Property/ColourParent/SwatchParent/Swatch_734262FF/Selected/Label",
                EditStyleTests.FirstScreenAfter(again, "until: saw \"Swatch_734262FF/Btn\""));
            Assert.Contains("slider 0.05 of 0..0.05  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/Property/SliderParent/SliderScale", PlayerRun.LastScreen(again));
        }

        /// <summary>
        /// B04's second hand: Hands, the owned lace gloves put on the first hand; the item window's hand button
        /// (HandSlots) switches to the second hand, where the gloves go too; Save keeps them in both hands' slots.
        /// </summary>
        [Fact]
        public async Task TheGlovesAreWornOnTheSecondHandToo()
        {
            await using GameServer server = await GameServer.StartAsync();

            const string Window = "@UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/ItemWindow/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnEdit/Btn\nuntil Panel_EditAvakinFront(Clone)/BtnEdit\nclick Edit Style\n"
                + "until AvakinHands/Btn\nclick AvakinHands/Btn\nuntil hands_gloves_01/Btn\nclick hands_gloves_01/Btn\nuntil BtnValmetixHand\nscreen\n"
                + "click BtnValmetixHand\nuntil \"Details R\"\nclick hands_gloves_01/Btn\nwait 1s\nscreen\nclick BtnNext\nuntil no \"button \\\"Save\\\"\"\nquit\n");
            string left = EditStyleTests.FirstScreenAfter(output, "until: saw \"BtnValmetixHand\"");
            Assert.Contains("button \"Details L\"  " + Window + "BtnValmetixHand", left);
            Assert.Contains("text \"Wearing\"  @UGUI(Clone)/Canvas/Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/hands_gloves_01/ImgSelected/Label", left);
            string right = EditStyleTests.FirstScreenAfter(output, "until: saw \"Details R\"");
            Assert.Contains("button \"Details R\"  " + Window + "BtnValmetixHand", right);
            Assert.DoesNotContain("Panel_ItemPickerPurchase", output);

            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                string outfit = System.Linq.Enumerable.First(data.Accounts[1001].Objects.Values, o => (string)o["type"] == "Outfit")["data"].ToJsonString();
                Assert.Contains("\"key\":\"hands\",\"id\":\"hands_gloves_01\"", outfit);
                Assert.Contains("\"key\":\"handacc\",\"id\":\"hands_gloves_01\"", outfit);
            }
        }
    }
}
