
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesTravelShowLess : MetricEventContainer 
	{
		

		/// <summary>
		/// Carries only the event name, with no parameters. The debug tool uses this parameterless
		/// constructor directly.
		/// </summary>
		public SpacesTravelShowLess()
			: base("spaces_travel_show_less") {
			
		}
	}
}
