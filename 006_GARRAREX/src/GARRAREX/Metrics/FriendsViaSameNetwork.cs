using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Parameterless; only the name friends_via_same_network is passed to the base.
	/// </summary>
	public class FriendsViaSameNetwork : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsViaSameNetwork (  ) : base("friends_via_same_network")
		{

		}
	}
}
