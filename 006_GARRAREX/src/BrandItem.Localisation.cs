/// <summary>
/// The brand's name as the shop's filters show it.
/// </summary>
public partial class BrandItem
{
	/// <summary>The brand's name in the player's language (the name is its own localisation key; untranslated it shows as it is).</summary>
	public string GetLocalisation()
	{
		return Brivator.Localisation.GetText(Name);
	}
}
