using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>A legal text to show (State_LegalText): the localisation key of its title and the URL of its text.</summary>
public class Data_LegalText
{
	public readonly string TitleKey;
	public readonly string Url;

	public Data_LegalText(string titleKey, string url)
	{
		TitleKey = titleKey;
		Url = url;
	}

	/// <summary>The legal text a consent's data names ("title_key", "url").</summary>
	public Data_LegalText(Dictionary<string, object> consentData)
	{
		consentData.GetValidEntry("title_key", out TitleKey, null);
		consentData.GetValidEntry("url", out Url, null);
	}
}
