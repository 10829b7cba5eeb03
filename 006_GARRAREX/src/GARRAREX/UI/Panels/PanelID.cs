namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// The ids panels are shown and tracked by (Panel.GetPanelID: the panel's type name), for the
	/// panels the net actors open by id.
	/// </summary>
	public static class PanelID
	{
		public const string CareerRota = nameof(Panel_CareerWorkRota);
		public const string CustomerQueue = nameof(Panel_CustomerQueue);
		public const string SalonTeleport = nameof(Panel_SalonTeleport);
	}
}
