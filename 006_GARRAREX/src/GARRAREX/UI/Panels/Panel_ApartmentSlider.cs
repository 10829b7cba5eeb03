namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// A panel shown over an apartment; it is popped when the player travels.
	/// </summary>
	public class Panel_ApartmentSlider : Panel
	{
	}
}
