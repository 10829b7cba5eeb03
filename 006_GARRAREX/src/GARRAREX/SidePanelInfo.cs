namespace GARRAREX
{
	/// <summary>
	/// The side panel the live screen shows beside the world (such as the live drawer): whether it
	/// is open, and how far in from the left edge it reaches, so menus can keep clear of it.
	/// </summary>
	public class SidePanelInfo
	{
		public bool IsEnabled { get; set; }

		public float Offset { get; set; }

		public SidePanelInfo(bool isEnabled, float offset)
		{
			IsEnabled = isEnabled;
			Offset = offset;
		}
	}
}
