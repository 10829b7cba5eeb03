using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	public class FriendsSearchPressed : MetricEventContainer
	{
		// mandatory
		private string Username;

		// Optional fields

		// fluent setters
		public FriendsSearchPressed SetUsername ( string value ) { Username = value; parameters["username"] = value; return this;}

		/// <summary>
		/// The username string is stored as given, with no trimming and no check for empty.
		/// </summary>
		public FriendsSearchPressed ( string Username ) : base("friends_search_pressed")
		{
			SetUsername(Username);

		}
	}
}
