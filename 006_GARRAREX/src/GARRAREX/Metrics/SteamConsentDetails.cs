
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SteamConsentDetails : MetricEventContainer 
	{
		// Identifier of a consent
		private string ConsentId;
		// JSON formated string containing latest consents
		private string Consents;
		// Use this method to set the value for consent_id.
		public SteamConsentDetails SetConsentId(string value) {
			ConsentId = value;
			parameters["consent_id"] = value;
			return this;
		}
		// Use this method to set the value for consents.
		public SteamConsentDetails SetConsents(string value) {
			Consents = value;
			parameters["consents"] = value;
			return this;
		}

		/// <summary>
		/// Both values are required. consents is passed through as text, and the JSON is neither
		/// parsed nor validated here.
		/// </summary>
		public SteamConsentDetails(string ConsentId, string Consents)
			: base("steam_consent_details") {
			SetConsentId(ConsentId);
			SetConsents(Consents);
		}
	}
}
