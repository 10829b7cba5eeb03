using GARRAREX.Utils.Extensions;

namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesTravelSearchUsed : MetricEventContainer 
	{
		// The keywords the user typed in the search bar
		private string TypedSearch;
		// The unique identifier of the spot or apartment searched
		private int AreaID;
		// The unique identifier of the zone
		private string ApartmentPath;
		// Use this method to set the value for typed_search.
		public SpacesTravelSearchUsed SetTypedSearch(string value) {
			TypedSearch = value;
			parameters["typed_search"] = value;
			return this;
		}
		// Use this method to set the value for area_id.
		public SpacesTravelSearchUsed SetAreaID(int value) {
			AreaID = value;
			parameters["area_id"] = value;
			return this;
		}
		// Use this method to set the value for scene_asset_path.
		public SpacesTravelSearchUsed SetApartmentPath(string value) {
			// Writes the scene_asset_path key, not apartment_path.
			ApartmentPath = value;
			parameters["scene_asset_path"] = value;
			return this;
		}

		public SpacesTravelSearchUsed(string typedSearch, int areaId = -1, string apartmentPath = null)
			: base("spaces_social_spot_search_bar_used") {
			SetTypedSearch(typedSearch);
			// -1 means no area, so area_id is left out. Any other value, including 0, is sent.
			if (areaId != -1)
			{
				SetAreaID(areaId);
			}
			// Null, empty or whitespace-only paths leave scene_asset_path out.
			if (!StringExtension.IsNullOrWhiteSpace(apartmentPath))
			{
				SetApartmentPath(apartmentPath);
			}
		}
	}
}
