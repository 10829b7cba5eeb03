using System;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Walks its object to a destination: the destination is snapped to the walkable graph as the
/// exactness asks (SnapToNode and ClosestOnNode take the nearest node's position), then the
/// object turns towards it at its turn speed and moves at its speed until it is within the stop
/// distance. A path ends by arriving (complete), or by Reset or ForceStopPathing (not complete);
/// either way its callback is called once. RotateTo turns the object in place the same way.
/// </summary>
public class PathfindingController : MonoBehaviour
{
	private float m_Speed = 2f;
	/// <summary>Degrees per second.</summary>
	private float m_TurnSpeed = 360f;
	private float m_StopDistance;
	private Action<PathfindingController, bool, string> m_PathCallback;
	private Quaternion? m_TargetRotation;
	private Action<PathfindingController, bool, string> m_RotateCallback;
	private bool m_Paused;

	/// <summary>The graph tags the object may walk on (a bit mask).</summary>
	public int NavigationTags { get; set; } = -1;

	public bool IsPathing { get; private set; }

	/// <summary>Where the current (or last) path ends, after snapping.</summary>
	public Vector3 Destination { get; private set; }

	/// <summary>The destination as asked for, before snapping.</summary>
	public Vector3 TargetDestination { get; private set; }

	public void SetSpeed(float speed, float turnSpeed)
	{
		m_Speed = speed;
		m_TurnSpeed = turnSpeed;
	}

	public void PathTo(Vector3 destination, StartEndModifier.Exactness exactness, float stopDistance, Action<PathfindingController, bool, string> callback = null)
	{
		EndPath(false, null);
		TargetDestination = destination;
		Destination = destination;
		if (AstarPath.active != null && (exactness == StartEndModifier.Exactness.SnapToNode || exactness == StartEndModifier.Exactness.ClosestOnNode))
		{
			NNInfo nearest = AstarPath.active.GetNearest(destination);
			if (nearest.node == null)
			{
				callback?.Invoke(this, false, "no walkable node near the destination");
				return;
			}
			Destination = nearest.position;
		}
		m_StopDistance = Mathf.Max(0f, stopDistance);
		m_PathCallback = callback;
		IsPathing = true;
	}

	/// <summary>Turns the object to eulerRotation; the callback hears when it faces it.</summary>
	public void RotateTo(Vector3 eulerRotation, Action<PathfindingController, bool, string> callback = null)
	{
		Action<PathfindingController, bool, string> previous = m_RotateCallback;
		m_RotateCallback = null;
		previous?.Invoke(this, false, null);
		m_TargetRotation = Quaternion.Euler(eulerRotation);
		m_RotateCallback = callback;
	}

	/// <summary>Puts the object at position at once, ending any path.</summary>
	public void TeleportTo(Vector3 position)
	{
		EndPath(false, null);
		transform.position = position;
		Destination = position;
	}

	public void Pause()
	{
		m_Paused = true;
	}

	public void Resume()
	{
		m_Paused = false;
	}

	/// <summary>Ends the path (not complete) and any turn.</summary>
	public void Reset()
	{
		EndPath(false, null);
		RotateTo(transform.eulerAngles);
		m_TargetRotation = null;
	}

	/// <summary>Stops where the object is, ending the path (not complete).</summary>
	public void ForceStopPathing()
	{
		Destination = transform.position;
		EndPath(false, null);
	}

	private void EndPath(bool complete, string error)
	{
		IsPathing = false;
		Action<PathfindingController, bool, string> callback = m_PathCallback;
		m_PathCallback = null;
		callback?.Invoke(this, complete, error);
	}

	private void Update()
	{
		if (m_Paused)
		{
			return;
		}
		float dt = Time.deltaTime;
		if (IsPathing)
		{
			Vector3 toDestination = Destination - transform.position;
			toDestination.y = 0f;
			if (toDestination.magnitude <= Mathf.Max(m_StopDistance, 0.01f))
			{
				EndPath(true, null);
			}
			else
			{
				Quaternion facing = Quaternion.LookRotation(toDestination.normalized);
				transform.rotation = Quaternion.RotateTowards(transform.rotation, facing, m_TurnSpeed * dt);
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(Destination.x, transform.position.y, Destination.z), m_Speed * dt);
			}
		}
		else if (m_TargetRotation.HasValue)
		{
			transform.rotation = Quaternion.RotateTowards(transform.rotation, m_TargetRotation.Value, m_TurnSpeed * dt);
			if (Quaternion.Angle(transform.rotation, m_TargetRotation.Value) < 0.5f)
			{
				transform.rotation = m_TargetRotation.Value;
				m_TargetRotation = null;
				Action<PathfindingController, bool, string> callback = m_RotateCallback;
				m_RotateCallback = null;
				callback?.Invoke(this, true, null);
			}
		}
	}
}
