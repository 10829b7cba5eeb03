
namespace GARRAREX.Metrics
{
	// This file is auto-generated DO NOT Modify!
	public class SpacesTravelLanguage : MetricEventContainer 
	{
		// Abbreviation for the selected laguage
		private string Language;
		// Use this method to set the value for language.
		public SpacesTravelLanguage SetLanguage(string value) {
			Language = value;
			parameters["language"] = value;
			return this;
		}

		/// <summary>
		/// The language abbreviation is required and sent as given, without any check.
		/// </summary>
		public SpacesTravelLanguage(string Language)
			: base("spaces_travel_language") {
			SetLanguage(Language);
		}
	}
}
