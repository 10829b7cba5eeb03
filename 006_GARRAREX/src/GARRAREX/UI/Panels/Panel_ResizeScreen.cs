/*
 * Declares a unique panel that may appear in any panel location.
 */
namespace GARRAREX.UI.Panels
{
    public class Panel_ResizeScreen : Panel
    {
        public override ePanelLocation PanelLocation => ePanelLocation.All;
        public override bool IsUnique => true;
    }
}
