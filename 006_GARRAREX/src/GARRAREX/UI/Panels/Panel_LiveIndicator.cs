namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The layer of the live scene's indicators over the world, pushed with the live HUD when a
	/// scene is entered. Net actor panels open over it without waiting for it to close.
	/// </summary>
	public class Panel_LiveIndicator : Panel
	{
		/// <summary>
		/// Defines the location of this panel in the layers
		/// </summary>
		public override ePanelLocation PanelLocation => ePanelLocation.Game;
	}
}
