namespace Brivator
{
	/// <summary>The names of the player data a profile request can ask for (Person.UserEntry.AddKeys).</summary>
	public static class Data
	{
		/// <summary>User entry keys, written as the server names them.</summary>
		public enum eKeys
		{
			privacy_settings
		}
	}
}
