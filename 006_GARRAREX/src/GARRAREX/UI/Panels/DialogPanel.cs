namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Base of the dialog panels: a panel over the game that the player answers and closes.
	/// </summary>
	public abstract class DialogPanel : Panel
	{
	}
}
