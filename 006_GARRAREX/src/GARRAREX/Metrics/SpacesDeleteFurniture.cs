
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesDeleteFurniture : MetricEventContainer 
	{
		// The path of the scene user is traveling to
		private string ApartmentName;
		// The unique apartment identifier. -1 by default.
		private long ApartmentId;
		// Human readable object name, ie Rug, Hanging Left Wall
		private string ObjectName;
		// Use this method to set the value for apartment_name.
		public SpacesDeleteFurniture SetApartmentName(string value) {
			ApartmentName = value;
			parameters["apartment_name"] = value;
			return this;
		}
		// Use this method to set the value for apartment_id.
		public SpacesDeleteFurniture SetApartmentId(long value) {
			ApartmentId = value;
			parameters["apartment_id"] = value;
			return this;
		}
		// Use this method to set the value for object_name.
		public SpacesDeleteFurniture SetObjectName(string value) {
			ObjectName = value;
			parameters["object_name"] = value;
			return this;
		}

		/// <summary>
		/// apartment_name and apartment_id are required. object_name, e.g. "Rug", is sent only if
		/// SetObjectName is called.
		/// </summary>
		public SpacesDeleteFurniture(string ApartmentName, long ApartmentId)
			: base("spaces_delete_furniture") {
			SetApartmentName(ApartmentName);
			SetApartmentId(ApartmentId);
		}
	}
}
