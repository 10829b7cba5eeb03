
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesTravelSearchOpened : MetricEventContainer 
	{
		

		/// <summary>
		/// The event name uses the social spot search bar wording, not the class name's.
		/// </summary>
		public SpacesTravelSearchOpened()
			: base("spaces_social_spot_search_bar_opened") {
			
		}
	}
}
