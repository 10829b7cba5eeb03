using InternalUtils;
using Brivator;

using GARRAREX.WebService;
using GARRAREX.WebService.ApiRequest;
using GARRAREX.WebService.AppsFlyer;
using GARRAREX.WebService.ApiRequest.Analytics;
using GARRAREX.WebService.ApiRequest.Geo;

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
