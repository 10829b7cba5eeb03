
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesRoomTransition : MetricEventContainer 
	{
		// The path of the scene user is traveling to
		private string ApartmentName;
		// The unique apartment identifier. -1 by default.
		private long ApartmentId;
		// The reason for emitting this event "done", "appear", "fade".
		private string State;
		// Use this method to set the value for apartment_name.
		public SpacesRoomTransition SetApartmentName(string value) {
			ApartmentName = value;
			parameters["apartment_name"] = value;
			return this;
		}
		// Use this method to set the value for apartment_id.
		public SpacesRoomTransition SetApartmentId(long value) {
			ApartmentId = value;
			parameters["apartment_id"] = value;
			return this;
		}
		// Use this method to set the value for state.
		public SpacesRoomTransition SetState(string value) {
			State = value;
			parameters["state"] = value;
			return this;
		}

		/// <summary>
		/// All three values are required. state is a free string, and nothing here limits it to
		/// "done", "appear" or "fade".
		/// </summary>
		public SpacesRoomTransition(string ApartmentName, long ApartmentId, string State)
			: base("spaces_room_transition") {
			SetApartmentName(ApartmentName);
			SetApartmentId(ApartmentId);
			SetState(State);
		}
	}
}
