
/*
 * Records the "spaces_apartment_edit_settings" event from one apartment. The constructor passes
 * the event name to the base class, then copies the apartment's name, area id, access level and
 * age-gating flag into fields and parameters.
 */
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesApartmentEditSettings : CoreClient 
	{
		public const string METRIC_EVENT_NAME = "spaces_apartment_edit_settings";
		private string SceneAssetPath;
		private int AreaID;
		private string AptPermissions;
		private bool NeedsAgeVerification;

		/// <summary>
		/// Both the apartment and its HeaderData are dereferenced, so both must be non-null. The
		/// access level is stored as its ToString text.
		/// </summary>
		private void SetAreaDetails(global::Apartment apartment) {
			SceneAssetPath = apartment.ApartmentName;
			AreaID = apartment.AreaId;
			AptPermissions = apartment.HeaderData.accessLevel.ToString();
			NeedsAgeVerification = apartment.HeaderData.Gating.HasAgeGating;
			parameters["scene_asset_path"] = SceneAssetPath;
			parameters["area_id"] = AreaID;
			parameters["apt_permissions"] = AptPermissions;
			parameters["needs_age_verification"] = NeedsAgeVerification;
		}

		public SpacesApartmentEditSettings(global::Apartment apartment)
			: base(METRIC_EVENT_NAME) {
			SetAreaDetails(apartment);
		}
	}
}
