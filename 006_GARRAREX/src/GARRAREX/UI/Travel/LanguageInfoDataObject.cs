namespace GARRAREX.UI.Travel
{
	/// <summary>A language a travel list offers to filter spaces by.</summary>
	public class LanguageInfoDataObject : TravelInfoDataObject
	{
		public LanguageInfoDataObject(LifeLanguages.LanguageSFS language)
		{
			Language = language;
		}

		public LifeLanguages.LanguageSFS Language { get; }
	}
}
