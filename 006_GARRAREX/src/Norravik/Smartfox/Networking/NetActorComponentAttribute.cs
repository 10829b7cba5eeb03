using System;

namespace Norravik.Smartfox.Networking
{
	/// <summary>
	/// Names the NetActorComponent that a class is: actions addressed to the identifier reach it.
	/// The server may ask for a newer version of a component than the client knows: a component
	/// asked for above its ultimate enabled version is not created.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class NetActorComponentAttribute : Attribute
	{
		public string Identifier { get; private set; }

		public int UltimateEnabledVersion { get; private set; }

		public NetActorComponentAttribute(string strIdentifier, int ultimateEnabledVersion = 1)
		{
			Identifier = strIdentifier;
			UltimateEnabledVersion = ultimateEnabledVersion;
		}
	}

	/// <summary>
	/// How an action runs: NORMAL as it happens, FASTFORWARD when it is replayed (the actor is
	/// being created from the room's kept state) and should jump to its end.
	/// </summary>
	public enum eNetActionExecutionMode
	{
		NORMAL,
		FASTFORWARD,
	}

	/// <summary>Anything in the scene that stands for a NetActor (what volumes and triggers see).</summary>
	public interface INetActor
	{
		string ID { get; }

		NetActor NetActor { get; }
	}
}
