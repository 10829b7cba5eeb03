
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SettingsVeSendPressed : MetricEventContainer 
	{
		

		/// <summary>
		/// Carries only the event name, with no parameters. The debug tool uses this parameterless
		/// constructor directly.
		/// </summary>
		public SettingsVeSendPressed()
			: base("settings_ve_send_pressed") {
			
		}
	}
}
