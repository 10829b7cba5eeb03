/// <summary>
/// Starts age verification from a prompt elsewhere in the game (a group or a social spot that
/// needs a verified age), as the age verification deep link does.
/// </summary>
public static class AgeVerificationHandler
{
	public static void DeeplinkStartAgeVerification()
	{
		State_AgeVerification.StartAgeVerification();
	}
}
