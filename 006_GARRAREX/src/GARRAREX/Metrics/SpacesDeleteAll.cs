
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesDeleteAll : MetricEventContainer 
	{
		// The path of the scene user is traveling to
		private string ApartmentName;
		// The unique apartment identifier. -1 by default.
		private long ApartmentId;
		// Use this method to set the value for apartment_name.
		public SpacesDeleteAll SetApartmentName(string value) {
			ApartmentName = value;
			parameters["apartment_name"] = value;
			return this;
		}
		// Use this method to set the value for apartment_id.
		public SpacesDeleteAll SetApartmentId(long value) {
			ApartmentId = value;
			parameters["apartment_id"] = value;
			return this;
		}

		/// <summary>
		/// Both apartment values are required. A missing id is passed as -1 by convention and sent
		/// unchanged.
		/// </summary>
		public SpacesDeleteAll(string ApartmentName, long ApartmentId)
			: base("spaces_delete_all") {
			SetApartmentName(ApartmentName);
			SetApartmentId(ApartmentId);
		}
	}
}
