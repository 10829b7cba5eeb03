/// <summary>
/// An apartment's rating over all players who rated it, as the server's rating look-up returns it.
/// </summary>
public struct ApartmentRatingData
{
	/// <summary>The mean of all players' ratings (0 when nobody rated it yet).</summary>
	public float Rating;
	/// <summary>How many players rated it.</summary>
	public int Count;
}
