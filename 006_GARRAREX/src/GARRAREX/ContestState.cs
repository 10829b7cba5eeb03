namespace GARRAREX
{
	/// <summary>
	/// Where a dated event (a contest's period, a feed event) stands at a given time.
	/// </summary>
	public enum ContestState
	{
		Upcoming,
		Open,
		Closed
	}
}
