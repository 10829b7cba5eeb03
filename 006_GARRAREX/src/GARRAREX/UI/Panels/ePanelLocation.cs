namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Where a panel belongs: UIManager.ChangeLocation hides the panels of the old location and shows
	/// those of the new one; All panels show in every location and are never a current location.
	/// </summary>
	public enum ePanelLocation
	{
		Menu,
		Game,
		Live,
		All,
	}
}
