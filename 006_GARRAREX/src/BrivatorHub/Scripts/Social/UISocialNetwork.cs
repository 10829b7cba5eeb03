namespace BrivatorHub.Scripts.Social
{
	/// <summary>The social network sharing of the UI. No caller uses its members yet.</summary>
	[GARRAREX.ServiceImplementation]
	public class UISocialNetwork
	{
	}
}
