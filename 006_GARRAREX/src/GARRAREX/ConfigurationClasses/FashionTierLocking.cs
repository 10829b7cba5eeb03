namespace GARRAREX.ConfigurationClasses
{
	/// <summary>
	/// The fashion level a contest tier opens at ("fashion_level").
	/// </summary>
	public class FashionTierLocking
	{
		public int FashionLevel;

		public bool IsLocked()
		{
			return Services.FashionManager.FXPData.Level < FashionLevel;
		}
	}
}
