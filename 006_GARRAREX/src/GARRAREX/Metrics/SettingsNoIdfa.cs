
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SettingsNoIdfa : MetricEventContainer 
	{
		

		/// <summary>
		/// Carries only the event name, with no parameters. The debug tool uses this parameterless
		/// constructor directly.
		/// </summary>
		public SettingsNoIdfa()
			: base("settings_no_idfa") {
			
		}
	}
}
