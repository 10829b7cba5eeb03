/// <summary>
/// The "BrivatorCMP" configuration entry: the consents the consent management platform asks for
/// itself, in its order; the login's GDPR step passes over them.
/// </summary>
public class BrivatorCMPConfig
{
	public string[] Order = new string[0];
}
