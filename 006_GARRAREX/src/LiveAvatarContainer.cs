using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.InputHandler;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using MovementSystem;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The player's own avatar in the room: it holds the avatar's parts (the avakin, its animation,
/// its action queue, path finder, input, name tag and path marker) and the locks the screens put
/// on what the player may do (run, sit, lie, move, swim, ride furniture, interact).
/// </summary>
public class LiveAvatarContainer : MonoBehaviour
{
	/// <summary>Where the avatar goes while it is out of the scene.</summary>
	private static readonly Vector3 OFF_SCENE_POSITION = new Vector3(0f, -10000f, 0f);

	private readonly HashSet<int> m_InteractionLocks = new HashSet<int>();
	private int m_NextInteractionLockId;
	private bool m_Paused;
	private bool m_LockSwimming;
	private bool m_InGameWorld;
	private bool m_PathTriggersEnabled = true;
	private ItemInteraction m_TargetItemInteraction;

	/// <summary>Called with each interaction event the avatar runs.</summary>
	public event System.Action<BaseInteractionEvent> OnInteractionEvent;

	public AvakinController Avakin { get; private set; }
	public AvakinController AvakinController => Avakin;
	public AnimationController Animation { get; private set; }
	public ActionController Action { get; private set; }
	public PathfindingController PathFinder { get; private set; }
	public AvatarInputHandler InputHandler { get; private set; }
	public NavTarget NavTarget { get; private set; }
	public NameTag NameTag => Action != null ? Action.NameTag : null;

	/// <summary>True while a screen shows another config on the avatar than the user's own.</summary>
	public bool OverrideConfig { get; set; }

	public bool LockRunning { get; set; }
	public bool LockSitting { get; set; }
	public bool LockLaying { get; set; }
	public bool LockMovement { get; set; }
	public bool LockAnimatedFurniture { get; set; }
	public bool LockSwimming => m_LockSwimming;

	public bool InGameWorld => m_InGameWorld;
	public bool PathTriggersEnabled => m_PathTriggersEnabled;

	public bool IsRunning => Animation != null && Animation.AnimState == AnimationController.eAnimState.Run;
	public bool IsDiving => Animation != null && Animation.AnimState == AnimationController.eAnimState.Dive;
	/// <summary>Sitting on something, not only playing a sitting pose: riding while an action runs.</summary>
	public bool IsReallySitting => Action != null && Action.InARide;

	/// <summary>Pausing stops the action queue and the path where they are.</summary>
	public bool Paused
	{
		get => m_Paused;
		set
		{
			m_Paused = value;
			if (Action != null)
			{
				if (value)
					Action.Pause();
				else
					Action.Resume();
			}
			if (PathFinder != null)
			{
				if (value)
					PathFinder.Pause();
				else
					PathFinder.Resume();
			}
		}
	}

	private void Awake()
	{
		Initialise();
	}

	/// <summary>Finds (or adds) the avatar's parts on its object and links them to each other.</summary>
	public void Initialise()
	{
		Avakin = GetComponentInChildren<AvakinController>(true);
		Animation = GetComponentInChildren<AnimationController>(true) ?? gameObject.AddComponent<AnimationController>();
		Action = gameObject.GetOrAddComponent<ActionController>();
		PathFinder = gameObject.GetOrAddComponent<PathfindingController>();
		InputHandler = gameObject.GetOrAddComponent<AvatarInputHandler>();
		NavTarget = GetComponentInChildren<NavTarget>(true);
		Action.AvakinController = Avakin;
		Action.AnimationController = Animation;
		UpdateInteractionLock();
	}

	/// <summary>Takes a lock on interactions; give it back with UnsetLockInteractions, then call UpdateInteractionLock.</summary>
	public int SetLockInteractions()
	{
		int id = m_NextInteractionLockId++;
		m_InteractionLocks.Add(id);
		return id;
	}

	public void UnsetLockInteractions(int lockId)
	{
		m_InteractionLocks.Remove(lockId);
	}

	/// <summary>The avatar may interact only while nobody holds an interaction lock.</summary>
	public void UpdateInteractionLock()
	{
		if (Action != null)
			Action.AllowInteractions = m_InteractionLocks.Count == 0;
	}

	public void SetLockSwimming(bool lockState)
	{
		m_LockSwimming = lockState;
	}

	/// <summary>In the game world (no full screen over it) the name tag and path marker show.</summary>
	public void SetInGameWorldState(bool inGameWorld)
	{
		m_InGameWorld = inGameWorld;
		if (NavTarget != null)
			NavTarget.SetVisible(inGameWorld);
		if (NameTag != null)
			NameTag.gameObject.SetActive(inGameWorld);
	}

	public void EnablePathTriggers()
	{
		m_PathTriggersEnabled = true;
	}

	/// <summary>
	/// Queues the actions after those queued and sends them to the server, which passes them to
	/// the others in the room and runs what they refer to. manual marks the player's own doing
	/// (a tap, a spawn): it drops the object the avatar was walking to use.
	/// </summary>
	public void QueueAction(bool manual, params LifeAction[] actions)
	{
		if (actions == null || actions.Length == 0)
			return;
		if (manual)
			UnsetTargetItemInteraction();
		Action?.QueueAction(actions);
		Services.LifeClient.PostQueueAction(actions);
	}

	/// <summary>Drops what is queued, then queues the actions as QueueAction does.</summary>
	public void QueueActionClearPrevious(bool manual, params LifeAction[] actions)
	{
		if (actions == null || actions.Length == 0)
			return;
		if (manual)
			UnsetTargetItemInteraction();
		if (Action != null)
		{
			Action.ClearAndQueueAction(actions[0]);
			for (int i = 1; i < actions.Length; i++)
				Action.QueueAction(actions[i]);
		}
		Services.LifeClient.PostQueueAction(actions);
	}

	/// <summary>Runs the actions (a net actor's) all at once, beside the queue; onFinished hears when all have ended.</summary>
	public void ParallelAction(System.Action onFinished, params LifeAction[] actions)
	{
		if (Action == null || actions == null)
		{
			onFinished?.Invoke();
			return;
		}
		Action.RunParallel(actions, onFinished);
	}

	/// <summary>Runs the actions (a net actor's) one after another, after those queued.</summary>
	public void SequentialAction(params LifeAction[] actions)
	{
		Action?.QueueAction(actions);
	}

	/// <summary>
	/// Plays the animation of the bundle at once, over whatever the avatar did, and sends it to the
	/// others in the room (an "anim" action).
	/// </summary>
	public void PlayAnimationImmediate(string bundleName, bool loop)
	{
		StopImmediateAtCurrentPosition();
		Avakin?.PlayAction(bundleName, loop);
		Services.LifeClient.PostQueueAction(new[] { LifeAction.Anim(bundleName, loop) });
	}

	/// <summary>Ends the path and the actions, and the avatar stands where its path was going.</summary>
	public void StopImmediate()
	{
		Vector3 destination = PathFinder != null && PathFinder.IsPathing ? PathFinder.Destination : transform.position;
		StopImmediateAtCurrentPosition();
		if (PathFinder != null)
			PathFinder.TeleportTo(destination);
	}

	/// <summary>Ends the path and the actions where the avatar stands.</summary>
	public void StopImmediateAtCurrentPosition()
	{
		PathFinder?.ForceStopPathing();
		Action?.ResetBehaviour();
		Avakin?.StopActionAnimation();
		Animation?.SetAnimationState(AnimationController.eAnimState.Idle);
	}

	/// <summary>Back to the start: nothing runs, nothing is queued, no interaction target.</summary>
	public void ResetImmediate()
	{
		PathFinder?.Reset();
		Action?.Reset();
		Avakin?.StopActionAnimation();
		Animation?.SetAnimationState(AnimationController.eAnimState.Idle);
		UnsetTargetItemInteraction();
	}

	/// <summary>Ends any path, keeping the actions.</summary>
	public void ClearMovement()
	{
		PathFinder?.ForceStopPathing();
	}

	public void UnsetTargetItemInteraction()
	{
		m_TargetItemInteraction = null;
	}

	/// <summary>Puts the avatar out of sight below the scene until it is placed again.</summary>
	public void MoveOffScene()
	{
		ClearMovement();
		if (PathFinder != null)
			PathFinder.TeleportTo(OFF_SCENE_POSITION);
		else
			transform.position = OFF_SCENE_POSITION;
	}

	/// <summary>The movement system takes the avatar's transform as it is now.</summary>
	public void MovementLatchPlayerTransform()
	{
		MovementTransformAdaptor adaptor = GetComponentInChildren<MovementTransformAdaptor>(true);
		adaptor?.LatchFromTransform();
	}

	/// <summary>The blob shadow (a child named "BlobShadow") shows while the avakin is built.</summary>
	public void UpdateBlobShadow()
	{
		Transform shadow = transform.Find("BlobShadow");
		if (shadow != null)
			shadow.gameObject.SetActive(Avakin != null && Avakin.m_AvakinState == AvakinController.eAvakinState.Normal);
	}

	/// <summary>The camera takes the avatar again (after a camera mode change).</summary>
	public void RefreshCam()
	{
		Services.CameraManager?.LatchUnityCameraYawToThirdPerson();
	}

	/// <summary>Walks to the interaction's object; on arrival its app-travel interaction runs.</summary>
	public void PathToAppTravel(ItemInteraction interaction, int stopDistance)
	{
		if (interaction == null || PathFinder == null)
			return;
		m_TargetItemInteraction = interaction;
		PathFinder.PathTo(interaction.transform.position, StartEndModifier.Exactness.ClosestOnNode, stopDistance, (finder, complete, error) =>
		{
			if (!complete || m_TargetItemInteraction != interaction)
				return;
			m_TargetItemInteraction = null;
			foreach (BaseInteractionEvent interactionEvent in interaction.Events)
			{
				if (interactionEvent is AppTravelInteractionEvent)
					OnInteractionEvent?.Invoke(interactionEvent);
			}
		});
	}

	/// <summary>Walks to position, then turns to eulerRotation; localOnly keeps the walk off the server.</summary>
	public void PathAndRotate(Vector3 position, Vector3 eulerRotation, int stopDistance, bool localOnly)
	{
		if (PathFinder == null)
			return;
		PathFinder.PathTo(position, StartEndModifier.Exactness.ClosestOnNode, stopDistance, (finder, complete, error) =>
		{
			if (complete)
				finder.RotateTo(eulerRotation);
		});
		if (!localOnly)
			Services.LifeClient.PostQueueAction(new[] { LifeAction.Teleport(position, eulerRotation) });
	}
}
