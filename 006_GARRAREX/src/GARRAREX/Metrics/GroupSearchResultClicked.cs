/*
 * Builds the "group_search_result_clicked" metric event for a group picked from search results,
 * with its search id, group id and index in the results.
 */
using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GroupSearchResultClicked : MetricEventContainer
	{
		private void SetSearchId(string searchId) {
			parameters["search_id"] = searchId;
		}
		private void SetGroupId(string groupId) {
			parameters["group_id"] = groupId;
		}
		private void SetIndexInSearchResults(int value) {
			parameters["index_in_search_results"] = value;
		}
		public void SetJoinInitiated(bool value) {
			parameters["join_initiated"] = value;
		}
		public GroupSearchResultClicked(string searchId, string groupId, int indexInSearchResults) : base("group_search_result_clicked")
		{
			SetSearchId(searchId);
			SetGroupId(groupId);
			SetIndexInSearchResults(indexInSearchResults);
			SetJoinInitiated(false);
		}
	}
}
