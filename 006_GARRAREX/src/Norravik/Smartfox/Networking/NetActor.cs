using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Norravik.Smartfox.Networking.Components;
using UnityEngine;

namespace Norravik.Smartfox.Networking
{
	/// <summary>
	/// A thing in the room that the server drives: a GameObject with NetActorComponents. Its
	/// actions run one after another, in the order they arrived. An action entry is a LifeAction
	/// dictionary plus "c", the component it is for: "a" = "add" creates that component (its "p"
	/// are the component's setup, "v" the version the server wants), any other name runs the
	/// component's processor; an action without "c" goes to the first component that has a
	/// processor of that name, except the actor's own: "debug_info", "var" (p: "k" key, "v"
	/// value, "type" "time" for a TimeVariable), "node_map" (p: "event", "types" mask, "ref"; see
	/// NetActorNodeMap) and "destroy".
	/// </summary>
	public class NetActor : MonoBehaviour, INetActor
	{
		private readonly Queue<(Dictionary<string, object> lEntry, eNetActionExecutionMode lMode)> m_Pending = new Queue<(Dictionary<string, object>, eNetActionExecutionMode)>();
		private readonly Dictionary<string, NetActorComponent> m_Components = new Dictionary<string, NetActorComponent>();
		private readonly Dictionary<string, ServerVariable> m_Variables = new Dictionary<string, ServerVariable>();
		private readonly Dictionary<string, int> m_LastActionIDs = new Dictionary<string, int>();
		private Dictionary<string, object> m_Resources = new Dictionary<string, object>();
		private readonly List<(string lEvent, int lTypes, string lRef)> m_NodeMap = new List<(string, int, string)>();
		private bool m_Running;

		public string ID { get; private set; }

		NetActor INetActor.NetActor => this;

		public NetActorSystem NetActorSystem { get; private set; }

		/// <summary>Set once the actions of its creation have all run.</summary>
		public bool HasInitialized { get; private set; }

		public bool MarkedForDestroy { get; private set; }

		public bool HasPendingActions => m_Running || m_Pending.Count > 0;

		/// <summary>The actor this one stands in for (a proxy's counterpart); itself when none.</summary>
		public NetActor CoProxy { get; set; }

		public string DebugInfo { get; private set; }

		/// <summary>What the server wants to hear of this actor: event, mask of actor types, reference.</summary>
		public IReadOnlyList<(string lEvent, int lTypes, string lRef)> NodeMap => m_NodeMap;

		public ExecutionContext Context { get; } = new ExecutionContext { Mode = new NetActionExecutionMode() };

		internal void Setup(NetActorSystem lSystem, string lID)
		{
			NetActorSystem = lSystem;
			ID = lID;
			CoProxy = this;
		}

		public Transform GetRootTransform() => transform;

		/// <summary>The resource URL preloaded for the key, else the key itself.</summary>
		public string GetResourceURL(string lKey)
		{
			if (lKey != null && m_Resources.GetValidEntry(lKey, out string url) && !string.IsNullOrEmpty(url))
				return url;
			return lKey;
		}

		internal void AddResources(Dictionary<string, object> lResources)
		{
			if (lResources == null)
				return;
			foreach (var pair in lResources)
				m_Resources[pair.Key] = pair.Value;
		}

		/// <summary>The actor's variable of that key; made (empty) on first ask.</summary>
		public ServerVariable GetServerVariable(string lKey)
		{
			if (!m_Variables.TryGetValue(lKey, out ServerVariable variable))
			{
				variable = new ServerVariable(lKey);
				m_Variables.Add(lKey, variable);
			}
			return variable;
		}

		/// <summary>The component of that identifier, added (not yet initialised) when missing.</summary>
		public NetActorComponent LoadComponent(string lIdentifier)
		{
			if (m_Components.TryGetValue(lIdentifier, out NetActorComponent component) && component != null)
				return component;

			Type type = NetActorComponent.TypeOf(lIdentifier, out _);
			if (type == null)
				return null;

			component = (NetActorComponent)gameObject.AddComponent(type);
			component.ParentActor = this;
			m_Components[lIdentifier] = component;
			return component;
		}

		public NetActorComponent GetNetComponent(string lIdentifier)
		{
			return m_Components.TryGetValue(lIdentifier, out NetActorComponent component) ? component : null;
		}

		/// <summary>Forgets the ids of actions already run, so a replayed sequence runs again.</summary>
		public void ResetLastActionIDs()
		{
			m_LastActionIDs.Clear();
		}

		internal void Enqueue(Dictionary<string, object> lEntry, eNetActionExecutionMode lMode)
		{
			if (MarkedForDestroy)
				return;
			m_Pending.Enqueue((lEntry, lMode));
			if (!m_Running)
			{
				m_Running = true;
				StartCoroutine(RunPending());
			}
		}

		internal void MarkForDestroy()
		{
			MarkedForDestroy = true;
			m_Pending.Clear();
			foreach (var variable in m_Variables.Values)
				variable.Dispose();
			m_Variables.Clear();
		}

		internal void Pause(bool lPaused)
		{
			foreach (var component in m_Components.Values)
			{
				if (component == null)
					continue;
				if (lPaused)
					component.OnPaused();
				else
					component.OnResumed();
			}
		}

		private IEnumerator RunPending()
		{
			while (m_Pending.Count > 0 && !MarkedForDestroy)
			{
				var (entry, mode) = m_Pending.Dequeue();
				Context.Mode.Value = mode;
				Context.IsInterrupted = false;
				IEnumerator routine = null;
				try
				{
					routine = Run(entry, mode);
				}
				catch (Exception e)
				{
					LogService.LogError($"NetActor {ID}: action failed: {e.Message}");
				}
				if (routine != null)
					yield return routine;
			}

			m_Running = false;
			HasInitialized = true;
			if (MarkedForDestroy)
				Destroy(gameObject);
		}

		private IEnumerator Run(Dictionary<string, object> lEntry, eNetActionExecutionMode lMode)
		{
			var action = new LifeAction(lEntry) { m_ServedFromPersisent = lMode == eNetActionExecutionMode.FASTFORWARD };
			lEntry.GetValidEntry("c", out string componentId);

			// An action id at or below the last one run for the same target has been seen already.
			string idKey = componentId ?? string.Empty;
			if (action.m_ID > 0)
			{
				if (m_LastActionIDs.TryGetValue(idKey, out int last) && action.m_ID <= last)
					return null;
				m_LastActionIDs[idKey] = action.m_ID;
			}

			if (componentId == null)
			{
				switch (action.m_Action)
				{
					case "debug_info":
						action.m_Params.GetValidEntry("info", out string info);
						DebugInfo = info;
						return null;
					case "var":
						SetVariable(action.m_Params);
						return null;
					case "node_map":
						if (action.m_Params.GetValidEntry("event", out string nodeEvent) && action.m_Params.GetValidEntry("ref", out string nodeRef))
						{
							action.m_Params.GetValidEntry("types", out int types, -1);
							m_NodeMap.RemoveAll(n => n.lEvent == nodeEvent);
							m_NodeMap.Add((nodeEvent, types, nodeRef));
						}
						return null;
					case "destroy":
						NetActorSystem?.DestroyNetActor(ID);
						return null;
				}

				foreach (var component in m_Components.Values)
				{
					if (component != null && component.CanProcess(action.m_Action))
						return component.Process(Context, action);
				}

				LogService.LogWarning($"NetActor {ID}: nothing handles action {action.m_Action}");
				return null;
			}

			if (action.m_Action == "add")
			{
				Type type = NetActorComponent.TypeOf(componentId, out int ultimate);
				lEntry.GetValidEntry("v", out int version, 1);
				if (type == null || version > ultimate)
				{
					LogService.LogWarning($"NetActor {ID}: component {componentId} version {version} is not supported");
					return null;
				}
				var added = LoadComponent(componentId);
				added.DataVersion = version;
				return added.IsInitialized ? null : added.RunInitialize(action.m_Params, Context);
			}

			var target = GetNetComponent(componentId);
			if (target == null)
			{
				LogService.LogWarning($"NetActor {ID}: action {action.m_Action} for missing component {componentId}");
				return null;
			}
			return target.Process(Context, action);
		}

		private void SetVariable(Dictionary<string, object> lParams)
		{
			if (!lParams.GetValidEntry("k", out string key))
				return;
			lParams.TryGetValue("v", out object value);
			if (!m_Variables.TryGetValue(key, out ServerVariable variable))
			{
				lParams.GetValidEntry("type", out string type);
				variable = type == "time" ? new TimeVariable(key) : new ServerVariable(key);
				m_Variables.Add(key, variable);
			}
			variable.SetValue(value);
		}
	}
}
