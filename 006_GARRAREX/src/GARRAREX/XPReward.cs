namespace GARRAREX
{
	/// <summary>
	/// The XP reward service the bootstrap registers beside XPManager. The XP rewards themselves go
	/// through XPManager.AddXP and HandleXPResponse; nothing in the game calls a member of this one.
	/// </summary>
	[ServiceImplementation]
	public class XPReward
	{
	}
}
