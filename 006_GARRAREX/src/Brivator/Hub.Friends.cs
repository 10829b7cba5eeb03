namespace Brivator
{
	public static partial class Hub
	{
		/// <summary>Called with a friend whose profile has been loaded.</summary>
		public delegate void LoadFriendsProfileCallback(Friend friend);
	}
}
