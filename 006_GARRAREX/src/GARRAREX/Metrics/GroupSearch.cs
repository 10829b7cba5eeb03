using Brivator;

using GARRAREX.Groups;
using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class GroupSearch : MetricEventContainer
	{
		private void SetSearchId(string value) { parameters["search_id"] = value; }
		/// <summary>
		/// A null or empty query is sent as the word empty, so a literal search for "empty" reports
		/// the same value.
		/// </summary>
		private void SetSearchQuery(string value) { parameters["search_query"] = string.IsNullOrEmpty(value) ? "empty" : value; }
		private void SetLanguage(string value) { parameters["language"] = value; }
		private void SetLocation(string value) { parameters["location"] = value; }
		private void SetInterest(string value) { parameters["interest"] = value; }
		private void SetAgeVerified(string value) { parameters["age_verified"] = value; }
		private void SetPrivacy(string value) { parameters["privacy"] = value; }
		private void SetNumResults(long value) { parameters["num_results"] = value; }

		/// <summary>
		/// Language, location, interest, age verified and privacy are sent as their ToString text.
		/// searchFilter is dereferenced at once, so it must not be null.
		/// </summary>
		public GroupSearch(GroupSearchFilter searchFilter, long numResults) : base("group_search")
		{
			SetSearchId(searchFilter.SearchId);
			SetSearchQuery(searchFilter.Query);
			SetLanguage(searchFilter.Language.ToString());
			SetLocation(searchFilter.Location.ToString());
			SetInterest(searchFilter.Interest.ToString());
			SetAgeVerified(searchFilter.AgeVerified.ToString());
			SetPrivacy(searchFilter.Privacy.ToString());
			SetNumResults(numResults);
		}
	}
}
