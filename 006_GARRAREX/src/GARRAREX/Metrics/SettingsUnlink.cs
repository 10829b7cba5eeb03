
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SettingsUnlink : MetricEventContainer 
	{
		// The AuthProvider name
		private string Platform;
		// Use this method to set the value for platform.
		public SettingsUnlink SetPlatform(string value) {
			Platform = value;
			parameters["platform"] = value;
			return this;
		}

		/// <summary>
		/// The platform is required and is written under "platform" at construction.
		/// </summary>
		public SettingsUnlink(string Platform)
			: base("settings_unlink") {
			SetPlatform(Platform);
		}
	}
}
