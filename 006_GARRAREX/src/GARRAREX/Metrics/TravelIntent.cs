
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class TravelIntent : MetricEventContainer 
	{
		// The location type i.e. apartment, spot, plaza
		private string CurrentLocationType;
		// The destination location type i.e. apartment, spot, plaza
		private string DestinationLocationType;
		// The name of the current location
		private string CurrentLocation;
		// The area id of the current location
		private string CurrentAreaId;
		// The area id of the destination
		private string DestinationAreaId;
		// The context of the event i.e. "Phone, Playbook, Deeplink, etc."
		private string Context;
		// Use this method to set the value for current_location_type.
		public TravelIntent SetCurrentLocationType(string value) {
			CurrentLocationType = value;
			parameters["current_location_type"] = value;
			return this;
		}
		// Use this method to set the value for destination_location_type.
		public TravelIntent SetDestinationLocationType(string value) {
			DestinationLocationType = value;
			parameters["destination_location_type"] = value;
			return this;
		}
		// Use this method to set the value for current_location.
		public TravelIntent SetCurrentLocation(string value) {
			CurrentLocation = value;
			parameters["current_location"] = value;
			return this;
		}
		// Use this method to set the value for current_area_id.
		public TravelIntent SetCurrentAreaId(string value) {
			// Area ids are strings in this event, e.g. "42", unlike the numeric area_id in other
			// events.
			CurrentAreaId = value;
			parameters["current_area_id"] = value;
			return this;
		}
		// Use this method to set the value for destination_area_id.
		public TravelIntent SetDestinationAreaId(string value) {
			DestinationAreaId = value;
			parameters["destination_area_id"] = value;
			return this;
		}
		// Use this method to set the value for context.
		public TravelIntent SetContext(string value) {
			Context = value;
			parameters["context"] = value;
			return this;
		}

		/// <summary>
		/// The three location values are required. current_area_id, destination_area_id and context
		/// appear only after their setters run.
		/// </summary>
		public TravelIntent(string CurrentLocationType, string DestinationLocationType, string CurrentLocation)
			: base("travel_intent") {
			SetCurrentLocationType(CurrentLocationType);
			SetDestinationLocationType(DestinationLocationType);
			SetCurrentLocation(CurrentLocation);
		}
	}
}
