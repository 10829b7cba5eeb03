
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SettingsNavigation : MetricEventContainer 
	{
		// Holds the value of the navigation to the setting pane. Tab or Overlay.
		private string Navigation;
		// The Panel users navigated from.
		private string Source;
		// Unique identifier for Social Spot visit. NULL for app.
		private string VisitId;
		// Use this method to set the value for navigation.
		public SettingsNavigation SetNavigation(string value) {
			// Setters return this so optional values can be chained after the constructor.
			Navigation = value;
			parameters["navigation"] = value;
			return this;
		}
		// Use this method to set the value for source.
		public SettingsNavigation SetSource(string value) {
			Source = value;
			parameters["source"] = value;
			return this;
		}
		// Use this method to set the value for visit_id.
		public SettingsNavigation SetVisitId(string value) {
			VisitId = value;
			parameters["visit_id"] = value;
			return this;
		}

		/// <summary>
		/// Navigation and source are always sent. visit_id appears only when SetVisitId is called
		/// afterwards.
		/// </summary>
		public SettingsNavigation(string Navigation, string Source)
			: base("settings_navigation") {
			SetNavigation(Navigation);
			SetSource(Source);
		}
	}
}
