using System.Collections.Generic;
using GARRAREX;

namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>
	/// Passes what happens to an actor (a volume entered or left, …) to the server, where the actor's
	/// node map asks for it: each mapped event names the kinds of actor it is for (a mask of
	/// eRestrictedType) and the reference to notify.
	/// </summary>
	public class NetActorNodeMap : UnityEngine.MonoBehaviour
	{
		[System.Flags]
		public enum eRestrictedType
		{
			None = 0,
			Self = 1,
			Player = 2,
			Actor = 4,
		}

		private void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
		}

		private void OnDestroy()
		{
			ServiceLocator.Instance.UnregisterInstance(this);
		}

		/// <summary>The player themself, another player, or an actor of the room.</summary>
		public static eRestrictedType GetRestrictedTypeFromNetActor(INetActor lActor)
		{
			if (lActor == null)
				return eRestrictedType.None;
			if (lActor is NetActor)
				return eRestrictedType.Actor;
			return lActor.ID == Services.User.SouqaID ? eRestrictedType.Self : eRestrictedType.Player;
		}

		/// <summary>Whether the actor maps the event for any of these kinds of actor.</summary>
		public bool CanProcess(NetActor lActor, string lEvent, int lTypes)
		{
			return Find(lActor, lEvent, lTypes) != null;
		}

		/// <summary>Notifies the server of the event when the actor maps it for these kinds; true when sent.</summary>
		public bool Process(NetActor lActor, string lEvent, int lTypes)
		{
			string reference = Find(lActor, lEvent, lTypes);
			if (reference == null)
				return false;

			Services.LifeClient.NotifyRemote(reference, new Dictionary<string, object>
			{
				{ "actor_id", lActor.ID },
				{ "event", lEvent },
				{ "types", lTypes },
			});
			return true;
		}

		private static string Find(NetActor lActor, string lEvent, int lTypes)
		{
			if (lActor == null)
				return null;
			foreach (var (mappedEvent, types, reference) in lActor.NodeMap)
			{
				if (mappedEvent == lEvent && (types & lTypes) != 0)
					return reference;
			}
			return null;
		}
	}
}
