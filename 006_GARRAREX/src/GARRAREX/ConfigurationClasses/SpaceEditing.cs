namespace GARRAREX.ConfigurationClasses
{
	/// <summary>
	/// Holds one flag for space editing; it is false unless configuration sets it.
	/// </summary>
	public class SpaceEditing
	{
		/// <summary>
		/// Controls whether the new space editing controls static tweak is enabled
		/// </summary>
		public bool LegacyControlModeEnabled;
	}
}
