namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What UIManager draws behind a panel: nothing, a black fader, a blurred background or the
	/// active view's texture.
	/// </summary>
	public enum eBackgroundFaderType
	{
		None,
		Black,
		Blur,
		ActiveView,
	}
}
