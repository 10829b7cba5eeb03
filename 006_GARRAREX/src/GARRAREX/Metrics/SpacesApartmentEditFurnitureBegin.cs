
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesApartmentEditFurnitureBegin : MetricEventContainer 
	{
		// The path of the scene user is traveling to
		private string ApartmentName;
		// The unique apartment identifier. -1 by default.
		private long ApartmentId;
		// Use this method to set the value for apartment_name.
		public SpacesApartmentEditFurnitureBegin SetApartmentName(string value) {
			ApartmentName = value;
			parameters["apartment_name"] = value;
			return this;
		}
		// Use this method to set the value for apartment_id.
		public SpacesApartmentEditFurnitureBegin SetApartmentId(long value) {
			ApartmentId = value;
			parameters["apartment_id"] = value;
			return this;
		}

		/// <summary>
		/// Both apartment values are required. By the field's convention, callers without an
		/// apartment id pass -1, which is sent unchanged.
		/// </summary>
		public SpacesApartmentEditFurnitureBegin(string ApartmentName, long ApartmentId)
			: base("spaces_apartment_edit_furniture_begin") {
			SetApartmentName(ApartmentName);
			SetApartmentId(ApartmentId);
		}
	}
}
