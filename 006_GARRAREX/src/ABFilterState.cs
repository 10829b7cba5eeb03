/// <summary>
/// The state of a two-option (A/B) shop filter: neither option, A, B or both chosen.
/// </summary>
public enum ABFilterState
{
	DEFAULT,
	A,
	B,
	BOTH,
}
