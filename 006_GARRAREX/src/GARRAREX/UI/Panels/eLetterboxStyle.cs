namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Which bars Panel.SetLetterboxing keeps the panel at its reference aspect with.
	/// </summary>
	public enum eLetterboxStyle
	{
		NONE,
		Horizontal,
		Vertical,
		Both,
	}
}
