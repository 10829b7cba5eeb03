using GARRAREX.UI.Panels;

public partial class PopupData
{
	/// <summary>
	/// A Panel_Popup already pushed (hidden) for this data, e.g. by a net actor: PopupController.Show
	/// sets it up and shows it instead of pushing a new one.
	/// </summary>
	public Panel_Popup PanelOverride;
}
