using Brivator;

using GARRAREX.WebService;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Parameterless event: only the name friends_external_invite_pressed is passed to the base.
	/// </summary>
	public class FriendsExternalInvitePressed : MetricEventContainer
	{
		

		// Optional fields

		// fluent setters

		public FriendsExternalInvitePressed (  ) : base("friends_external_invite_pressed")
		{

		}
	}
}
