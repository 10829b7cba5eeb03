namespace Assets.Scripts.AgeRange
{
	/// <summary>
	/// The platform's age-range signal. No caller reads it yet: the age verification flow goes to the
	/// server (WebServices.AgeVerificationStartFlow / AgeVerificationStatus).
	/// </summary>
	[GARRAREX.ServiceImplementation]
	public class AgeVerificationService
	{
	}
}
