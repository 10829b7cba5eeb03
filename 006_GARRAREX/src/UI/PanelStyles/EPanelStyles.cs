namespace UI.PanelStyles
{
	/// <summary>
	/// The panel styles PanelStyleReference knows; Default and White have no style of their own.
	/// </summary>
	public enum EPanelStyles
	{
		Default,
		Blue,
		White,
		Dark,
	}
}
