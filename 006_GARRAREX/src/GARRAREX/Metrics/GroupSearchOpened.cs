using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GroupSearchOpened : MetricEventContainer
	{
		/// <summary>
		/// No parameters; the event name group_search_opened is its whole content.
		/// </summary>
		public GroupSearchOpened() : base("group_search_opened")
		{
		}
	}
}
