namespace GARRAREX
{
	/// <summary>
	/// The avakins' animations: the default animation set every avakin falls back on.
	/// </summary>
	public class AnimationStore
	{
		/// <summary>
		/// The bundle of the default "life" animation set. Animation bundle names end in
		/// "-bundle"; its actions are "set_life/...", as in "set_life/idle_01".
		/// </summary>
		private const string DefaultAnimPath = "set_life-bundle";

		public string GetDefaultAnimPath()
		{
			return DefaultAnimPath;
		}
	}
}
