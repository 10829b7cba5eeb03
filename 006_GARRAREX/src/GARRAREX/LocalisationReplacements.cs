namespace GARRAREX
{
	/// <summary>
	/// The placeholders localised texts carry, replaced by LocaliseWithReplacement.
	/// </summary>
	public static class LocalisationReplacements
	{
		public const string TIME = "<TIME>";
	}
}
