namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// What UIManager.Push does with a pushed panel: show it, hide it, or leave it as it is (NONE).
	/// </summary>
	public enum eShowType
	{
		NONE,
		SHOW,
		HIDE,
	}
}
