using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Parameterless; the event name alone is passed to the base.
	/// </summary>
	public class FriendsViaSocial : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsViaSocial (  ) : base("friends_via_social")
		{

		}
	}
}
