
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SteamConsentSettings : MetricEventContainer 
	{
		// Identifier of a consent
		private string ConsentId;
		// Action for a consent
		private string Action;
		// The source of the consent
		private string Source;
		// The country where the consent is reported from
		private string Country;
		// Use this method to set the value for consent_id.
		public SteamConsentSettings SetConsentId(string value) {
			ConsentId = value;
			parameters["consent_id"] = value;
			return this;
		}
		// Use this method to set the value for action.
		public SteamConsentSettings SetAction(string value) {
			Action = value;
			parameters["action"] = value;
			return this;
		}
		// Use this method to set the value for source.
		public SteamConsentSettings SetSource(string value) {
			Source = value;
			parameters["source"] = value;
			return this;
		}
		// Use this method to set the value for country.
		public SteamConsentSettings SetCountry(string value) {
			Country = value;
			parameters["country"] = value;
			return this;
		}

		/// <summary>
		/// All four values are required and sent as given. action, source and country are free
		/// strings with no checks here.
		/// </summary>
		public SteamConsentSettings(string ConsentId, string Action, string Source, string Country)
			: base("steam_consent_settings") {
			SetConsentId(ConsentId);
			SetAction(Action);
			SetSource(Source);
			SetCountry(Country);
		}
	}
}
