using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Norravik.Smartfox.Networking
{
	/// <summary>
	/// The actors of one room (or of one preview), made, driven and removed by the server's
	/// messages: "create_actors" and "data_actors" carry "actor_data", a list of {"actor_id",
	/// "actions", "preload": {"resource_bundles"}}; "destroy_actors" carries "actor_ids". A created
	/// actor replays its actions fast-forward (they are the room's kept state); data actions run as
	/// they happen. Messages are only taken while the system is Active (after OnConnect).
	/// </summary>
	public class NetActorSystem
	{
		public enum SystemMode
		{
			Inactive,
			Active,
		}

		private static NetActorSystem s_Active;

		private readonly Transform m_Root;
		private readonly Dictionary<string, NetActor> m_Actors = new Dictionary<string, NetActor>();

		public SystemMode Mode { get; private set; } = SystemMode.Inactive;

		public bool Debug { get; set; }

		public bool ForceShowDebugLabel { get; set; }

		/// <summary>Set by whatever changed the walkable ground; cleared once it is rescanned.</summary>
		public bool IsPathfindingMarkedForScan { get; set; }

		public NetActorSystem(Transform lRoot)
		{
			m_Root = lRoot;
		}

		public IEnumerable<NetActor> Actors => m_Actors.Values;

		public void OnConnect()
		{
			Mode = SystemMode.Active;
			s_Active = this;
		}

		/// <summary>Removes every actor; messages are refused until the next OnConnect.</summary>
		public void OnDisconnect()
		{
			Mode = SystemMode.Inactive;
			foreach (var id in new List<string>(m_Actors.Keys))
				DestroyNetActor(id);
			if (s_Active == this)
				s_Active = null;
		}

		public void PauseActors(bool lPaused)
		{
			foreach (var actor in m_Actors.Values)
				actor.Pause(lPaused);
		}

		public void Pause()
		{
			PauseActors(true);
		}

		public void Resume()
		{
			PauseActors(false);
		}

		/// <summary>Makes an actor from a definition of the zone's form ("actor_id", "actions", "preload"); null without an id.</summary>
		public NetActor CreateNetActor(Dictionary<string, object> lActorDef)
		{
			if (lActorDef == null || !lActorDef.GetValidEntry("actor_id", out string actorID))
				return null;
			TakeActorData(lActorDef, true);
			return GetActor(actorID);
		}

		/// <summary>Waits until the actor exists (or the system stops).</summary>
		public System.Collections.IEnumerator WaitForActor(string lID)
		{
			while (GetActor(lID) == null && Mode == SystemMode.Active)
				yield return null;
		}

		public NetActor GetActor(string lID)
		{
			return lID != null && m_Actors.TryGetValue(lID, out NetActor actor) ? actor : null;
		}

		public bool TryGetActor(string lID, out NetActor lActor)
		{
			lActor = GetActor(lID);
			return lActor != null;
		}

		public void DestroyNetActor(string lID)
		{
			if (!m_Actors.TryGetValue(lID, out NetActor actor))
				return;
			m_Actors.Remove(lID);
			if (actor == null)
				return;
			actor.MarkForDestroy();
			if (!actor.HasPendingActions)
				UnityEngine.Object.Destroy(actor.gameObject);
		}

		public void OnMessageRecieved(Dictionary<string, object> lMessage)
		{
			if (Mode != SystemMode.Active || !lMessage.GetValidEntry("r", out string request))
				return;

			switch (request)
			{
				case "create_actors":
				case "data_actors":
					if (!lMessage.GetValidEntry("actor_data", out Dictionary<string, object>[] actorDatas))
						return;
					bool create = request == "create_actors";
					foreach (var actorData in actorDatas)
						TakeActorData(actorData, create);
					break;
				case "destroy_actors":
					if (lMessage.TryGetValue("actor_ids", out object ids) && ids is System.Collections.IEnumerable list)
					{
						foreach (object id in list)
						{
							if (id != null)
								DestroyNetActor(id.ToString());
						}
					}
					break;
			}
		}

		private void TakeActorData(Dictionary<string, object> lActorData, bool lCreate)
		{
			if (!lActorData.GetValidEntry("actor_id", out string actorID))
				return;

			NetActor actor = GetActor(actorID);
			if (actor == null)
			{
				if (!lCreate)
				{
					LogService.LogWarning($"NetActorSystem: data for unknown actor {actorID}");
					return;
				}
				var gameObject = new GameObject("NetActor_" + actorID);
				if (m_Root != null)
					gameObject.transform.SetParent(m_Root, false);
				actor = gameObject.AddComponent<NetActor>();
				actor.Setup(this, actorID);
				m_Actors.Add(actorID, actor);
			}

			if (lActorData.GetValidEntry("preload", out Dictionary<string, object> preload) &&
			    preload.GetValidEntry("resource_bundles", out Dictionary<string, object> bundles))
			{
				actor.AddResources(bundles);
			}

			if (lActorData.GetValidEntry("actions", out Dictionary<string, object>[] actions))
			{
				var mode = lCreate ? eNetActionExecutionMode.FASTFORWARD : eNetActionExecutionMode.NORMAL;
				foreach (var action in actions)
					actor.Enqueue(action, mode);
			}
			else if (lCreate)
			{
				// An actor made with no actions is ready at once.
				actor.Enqueue(new Dictionary<string, object> { { "a", "debug_info" }, { "p", new Dictionary<string, object>() } }, eNetActionExecutionMode.FASTFORWARD);
			}
		}

		/// <summary>
		/// Reads "actor://id/child/path" (an actor or a child of it) or "scene://child/path" (under
		/// the active scene's roots). Anything else gives null with lType null.
		/// </summary>
		public static Transform ParseUri(string lUri, out string lType, out string lID, out string lProp)
		{
			lType = null;
			lID = null;
			lProp = null;
			if (string.IsNullOrEmpty(lUri))
				return null;

			int schemeEnd = lUri.IndexOf("://", StringComparison.Ordinal);
			if (schemeEnd <= 0)
				return null;

			lType = lUri.Substring(0, schemeEnd);
			string rest = lUri.Substring(schemeEnd + 3);
			switch (lType)
			{
				case "actor":
				{
					int slash = rest.IndexOf('/');
					lID = slash < 0 ? rest : rest.Substring(0, slash);
					lProp = slash < 0 ? null : rest.Substring(slash + 1);
					NetActor actor = s_Active?.GetActor(lID);
					if (actor == null)
						return null;
					return string.IsNullOrEmpty(lProp) ? actor.transform : actor.transform.Find(lProp);
				}
				case "scene":
				{
					lProp = rest;
					int slash = rest.IndexOf('/');
					string rootName = slash < 0 ? rest : rest.Substring(0, slash);
					GameObject root = GameObject.Find(rootName);
					if (root == null)
						return null;
					return slash < 0 ? root.transform : root.transform.Find(rest.Substring(slash + 1));
				}
				default:
					return null;
			}
		}
	}
}
