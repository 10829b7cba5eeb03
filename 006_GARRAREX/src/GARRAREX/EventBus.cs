namespace GARRAREX
{
	/// <summary>
	/// Registered with the other shared services; nothing in the game calls on it beyond that.
	/// </summary>
	public sealed class EventBus
	{
	}
}
