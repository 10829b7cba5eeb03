/// <summary>
/// A popup shown into a panel that is already up (a net actor's panel), instead of a new one.
/// </summary>
public partial class PopupData
{
	/// <summary>
	/// When set, PopupController.Show sets this panel up with the data instead of pushing a new
	/// Panel_Popup.
	/// </summary>
	public Panel_Popup PanelOverride;
}
