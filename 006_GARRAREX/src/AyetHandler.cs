/// <summary>
/// The ayeT offer wall. Its SDK is not part of this build, so the wall is never available and the
/// earn-coins list leaves its cell out.
/// </summary>
public class AyetHandler
{
	public static bool IsAvailable()
	{
		return false;
	}
}
