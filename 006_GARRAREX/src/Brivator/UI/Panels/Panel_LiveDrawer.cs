using GARRAREX.UI.Panels;

namespace Brivator.UI.Panels
{
	/// <summary>
	/// The panel the live HUD's drawer sits on while the player is live in a room.
	/// </summary>
	public class Panel_LiveDrawer : Panel
	{
		public override ePanelLocation PanelLocation => ePanelLocation.Live;
	}
}
