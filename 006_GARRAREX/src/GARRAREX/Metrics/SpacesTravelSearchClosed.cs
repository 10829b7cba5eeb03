
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesTravelSearchClosed : MetricEventContainer 
	{
		

		/// <summary>
		/// The event name uses the social spot search bar wording, not the class name's.
		/// </summary>
		public SpacesTravelSearchClosed()
			: base("spaces_social_spot_search_bar_closed") {
			
		}
	}
}
