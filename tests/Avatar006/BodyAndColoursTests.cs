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
    }
}
