namespace GARRAREX.InputHandler
{
	/// <summary>
	/// Who holds a lock on the avatar's world input: the scene and screens (Default) or a
	/// server-driven actor (NetActor). Input comes back only when every holder has let go.
	/// </summary>
	public enum eInputLock
	{
		Default,
		NetActor,
	}
}
