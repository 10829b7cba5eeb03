using System.Globalization;
using System.Linq;

public partial class LifeLanguages
{
	/// <summary>
	/// The game language as a culture code with its country ("en-US", "pt-BR", …): the specific
	/// culture .NET gives for the language of that English name; "en-US" for USEng; the enum name in
	/// lower case when no culture has that name.
	/// </summary>
	public static string GetLocalisationIsoCodeWithCountryCode(Brivator.Localisation.Language lLanguage)
	{
		string name = lLanguage.ToString();
		if (name == "USEng")
			return "en-US";

		CultureInfo neutral = CultureInfo.GetCultures(CultureTypes.NeutralCultures)
			.FirstOrDefault(c => c.EnglishName == name || c.EnglishName.StartsWith(name + " "));
		if (neutral == null || string.IsNullOrEmpty(neutral.Name))
			return name.ToLowerInvariant();

		try
		{
			return CultureInfo.CreateSpecificCulture(neutral.Name).Name;
		}
		catch (CultureNotFoundException)
		{
			return neutral.Name;
		}
	}
}
