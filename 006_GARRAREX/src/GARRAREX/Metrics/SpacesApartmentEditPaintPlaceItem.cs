
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesApartmentEditPaintPlaceItem : MetricEventContainer 
	{
		// The path of the scene user is traveling to
		private string ApartmentName;
		// The unique apartment identifier. -1 by default.
		private long ApartmentId;
		// Human readable object name, ie Rug, Hanging Left Wall
		private string ObjectName;
		// Use this method to set the value for apartment_name.
		public SpacesApartmentEditPaintPlaceItem SetApartmentName(string value) {
			ApartmentName = value;
			parameters["apartment_name"] = value;
			return this;
		}
		// Use this method to set the value for apartment_id.
		public SpacesApartmentEditPaintPlaceItem SetApartmentId(long value) {
			ApartmentId = value;
			parameters["apartment_id"] = value;
			return this;
		}
		// Use this method to set the value for object_name.
		public SpacesApartmentEditPaintPlaceItem SetObjectName(string value) {
			ObjectName = value;
			parameters["object_name"] = value;
			return this;
		}

		/// <summary>
		/// apartment_name and apartment_id are required and sent unchanged. object_name, a readable
		/// label such as "Rug", appears only after SetObjectName runs.
		/// </summary>
		public SpacesApartmentEditPaintPlaceItem(string ApartmentName, long ApartmentId)
			: base("spaces_apartment_edit_paint_place_item") {
			SetApartmentName(ApartmentName);
			SetApartmentId(ApartmentId);
		}
	}
}
