namespace Smartfox
{
	/// <summary>
	/// The operation an authentication challenge ("ac") names in its "o" entry, by member name.
	/// Only XOR changes what the client sends (it sets up the message signing).
	/// </summary>
	public enum eAuthChallengeOp
	{
		XOR,
		Map,
		PropertyRead,
		Onload,
		Load,
		Unload,
		Evaluate,
		Method,
		Reply,
		ReplyKey
	}
}
