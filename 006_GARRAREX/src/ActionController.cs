using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Norravik.Smartfox.Networking;
using UnityEngine;

/// <summary>
/// Drives one avatar in the room (the player's or another's) through LifeActions, one after
/// another in the order queued. This part keeps the queue (pause, resume, clear, cancel), the
/// actions that only place the avatar ("init", "teleport"), rides and the idle "nop"; an action
/// of another name runs the handler the avatar's side registered for it (SetActionHandler).
/// It also keeps the actors linked to the avatar, its name tag and chat colour.
/// </summary>
public partial class ActionController : MonoBehaviour, INetActor
{
	public string SouqaId;
	public string NickName;
	public string ProcessedNickName;
	public bool AllowInteractions = true;

	private readonly LinkedList<LifeAction> m_Queue = new LinkedList<LifeAction>();
	private readonly List<NetActor> m_LinkedActors = new List<NetActor>();
	private readonly Dictionary<string, Func<LifeAction, IEnumerator>> m_Handlers = new Dictionary<string, Func<LifeAction, IEnumerator>>();
	private LifeAction m_Current;
	private Coroutine m_Running;
	private Color m_CustomColor = Color.white;
	private PathfindingController m_Pathfinder;

	/// <summary>Below this height an avatar is out of the scene (it is parked at -10000).</summary>
	private const float OFF_SCENE_HEIGHT = -5000f;

	public Transform Transform => transform;

	string INetActor.ID => SouqaId;

	/// <summary>The avatar's own NetActor, when the room drives it as one.</summary>
	public NetActor NetActor { get; set; }

	public bool InARide { get; private set; }

	public bool IsPaused { get; private set; }

	public bool HasPendingActions => m_Current != null || m_Queue.Count > 0;

	/// <summary>Told each action as it starts.</summary>
	public Action<LifeAction> m_ActionPreProcessCallback;

	/// <summary>Told each action once it has ended.</summary>
	public Action<LifeAction> m_ActionPostProcessCallback;

	/// <summary>Set while a screen keeps the player from opening the avatar's context menu.</summary>
	public bool ContextMenuControlLock { get; set; }

	/// <summary>The path finder that walks the avatar (on the avatar's object).</summary>
	public PathfindingController Pathfinder
	{
		get
		{
			if (m_Pathfinder == null)
			{
				m_Pathfinder = GetComponent<PathfindingController>();
				if (m_Pathfinder == null)
					m_Pathfinder = gameObject.AddComponent<PathfindingController>();
			}
			return m_Pathfinder;
		}
	}

	/// <summary>True while the avatar is parked out of the scene (see LiveAvatarContainer.MoveOffScene).</summary>
	public bool IsOffScene => transform.position.y <= OFF_SCENE_HEIGHT;

	public void SetActionHandler(string lAction, Func<LifeAction, IEnumerator> lHandler)
	{
		if (lHandler == null)
			m_Handlers.Remove(lAction);
		else
			m_Handlers[lAction] = lHandler;
	}

	public void QueueAction(params LifeAction[] lActions)
	{
		if (lActions == null)
			return;
		foreach (var action in lActions)
		{
			if (action != null)
				m_Queue.AddLast(action);
		}
	}

	/// <summary>Drops what is queued (not what runs) and queues the action.</summary>
	public void ClearAndQueueAction(LifeAction lAction)
	{
		m_Queue.Clear();
		QueueAction(lAction);
	}

	public void ActionExitRide(LifeAction lAction)
	{
		QueueAction(lAction);
	}

	/// <summary>Removes the queued actions of that id; the one running of that id is stopped.</summary>
	public void CancelInteractionFromActionID(int lActionID)
	{
		var node = m_Queue.First;
		while (node != null)
		{
			var next = node.Next;
			if (node.Value.m_ID == lActionID)
				m_Queue.Remove(node);
			node = next;
		}
		if (m_Current != null && m_Current.m_ID == lActionID)
			StopCurrent();
	}

	public void Pause()
	{
		IsPaused = true;
	}

	public void Resume()
	{
		IsPaused = false;
	}

	/// <summary>Back to standing: nothing queued or running, out of any ride.</summary>
	public void ResetBehaviour()
	{
		m_Queue.Clear();
		StopCurrent();
		InARide = false;
	}

	public void Reset()
	{
		ResetBehaviour();
		IsPaused = false;
	}

	public void LinkActor(NetActor lActor)
	{
		if (lActor != null && !m_LinkedActors.Contains(lActor))
			m_LinkedActors.Add(lActor);
	}

	public void UnlinkActor(NetActor lActor)
	{
		m_LinkedActors.Remove(lActor);
	}

	public IReadOnlyList<NetActor> GetLinkedActors() => m_LinkedActors;

	/// <summary>Moves the avatar (unless lIncludeSelf is false) and its linked actors, with their children, to the layer.</summary>
	public void MoveObjectAndLinkedActorsToLayer(int lLayer, bool lIncludeSelf = true)
	{
		if (lIncludeSelf)
			SetLayer(transform, lLayer);
		foreach (var actor in m_LinkedActors)
		{
			if (actor != null)
				SetLayer(actor.transform, lLayer);
		}
	}

	public void SetCustomColor(Color lColour)
	{
		m_CustomColor = lColour;
	}

	public Color GetCustomColor() => m_CustomColor;

	private static void SetLayer(Transform lTransform, int lLayer)
	{
		lTransform.gameObject.layer = lLayer;
		for (int i = 0; i < lTransform.childCount; ++i)
			SetLayer(lTransform.GetChild(i), lLayer);
	}

	private void Update()
	{
		if (IsPaused || m_Current != null || m_Queue.Count == 0)
			return;

		m_Current = m_Queue.First.Value;
		m_Queue.RemoveFirst();
		m_ActionPreProcessCallback?.Invoke(m_Current);
		IEnumerator routine = Run(m_Current);
		if (routine == null)
		{
			LifeAction done = m_Current;
			m_Current = null;
			m_ActionPostProcessCallback?.Invoke(done);
		}
		else
			m_Running = StartCoroutine(RunAndFinish(routine));
	}

	private IEnumerator RunAndFinish(IEnumerator lRoutine)
	{
		yield return lRoutine;
		LifeAction done = m_Current;
		m_Running = null;
		m_Current = null;
		if (done != null)
			m_ActionPostProcessCallback?.Invoke(done);
	}

	private void StopCurrent()
	{
		if (m_Running != null)
			StopCoroutine(m_Running);
		m_Running = null;
		m_Current = null;
	}

	/// <summary>The routine of the action; null when it is done at once.</summary>
	private IEnumerator Run(LifeAction lAction)
	{
		switch (lAction.m_Action)
		{
			case "nop":
				return null;
			case "init":
			case "teleport":
				if (lAction.m_Destination.HasValue)
					transform.position = lAction.m_Destination.Value;
				else if (lAction.m_Origin.HasValue)
					transform.position = lAction.m_Origin.Value;
				if (lAction.m_EulerRotation.HasValue)
					transform.eulerAngles = lAction.m_EulerRotation.Value;
				return null;
			case "anim":
				if (lAction.m_Params.GetValidEntry("anim", out string animation))
				{
					lAction.m_Params.GetValidEntry("loop", out bool loop, false);
					AvakinController?.PlayAction(animation, loop);
				}
				return null;
			case "sit_on_ride":
				InARide = true;
				break;
			case "exit_ride":
				InARide = false;
				break;
		}

		if (lAction.m_Action != null && m_Handlers.TryGetValue(lAction.m_Action, out var handler))
			return handler(lAction);

		if (lAction.m_Action != "sit_on_ride" && lAction.m_Action != "exit_ride")
			LogService.LogWarning($"ActionController {SouqaId}: no handler for action {lAction.m_Action}");
		return null;
	}
}
