using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// One action of an actor as the server and the clients exchange it: what to do (m_Action), with
/// what (m_Params), and where for movement (origin, destination, rotation). On the wire it is a
/// dictionary: "a" action, "id" action id, "p" params, "ref" reply reference, "o", "d" and "r"
/// origin, destination and euler rotation as [x, y, z], "crit" critical, "ts" server time in
/// milliseconds, "pst" served from the room's kept state.
/// </summary>
public class LifeAction
{
	private static int s_NextLocalID = -1;

	public int m_ID;
	public string m_Action;
	public string m_Ref;
	public Dictionary<string, object> m_Params = new Dictionary<string, object>();
	public Vector3? m_Origin;
	public Vector3? m_Destination;
	public Vector3? m_EulerRotation;
	/// <summary>A critical action is never dropped to catch up with the queue.</summary>
	public bool m_Critial;
	/// <summary>Replayed from the room's kept state rather than happening now.</summary>
	public bool m_ServedFromPersisent;
	/// <summary>Server time of the action, in milliseconds since the Unix epoch; 0 when unknown.</summary>
	public long m_Timestamp;

	public LifeAction()
	{
	}

	public LifeAction(Dictionary<string, object> lJson)
	{
		lJson.GetValidEntry("a", out m_Action);
		lJson.GetValidEntry("id", out m_ID);
		lJson.GetValidEntry("ref", out m_Ref);
		if (lJson.GetValidEntry("p", out Dictionary<string, object> lParams))
			m_Params = lParams;
		m_Origin = ReadVector(lJson, "o");
		m_Destination = ReadVector(lJson, "d");
		m_EulerRotation = ReadVector(lJson, "r");
		lJson.GetValidEntry("crit", out m_Critial);
		lJson.GetValidEntry("pst", out m_ServedFromPersisent);
		lJson.GetValidEntry("ts", out m_Timestamp);
	}

	/// <summary>The wire form (see the class summary); unset parts are left out.</summary>
	public Dictionary<string, object> ToJson()
	{
		var json = new Dictionary<string, object>
		{
			{ "a", m_Action },
			{ "id", m_ID },
			{ "p", m_Params ?? new Dictionary<string, object>() },
		};
		if (m_Ref != null)
			json.Add("ref", m_Ref);
		if (m_Origin.HasValue)
			json.Add("o", ToArray(m_Origin.Value));
		if (m_Destination.HasValue)
			json.Add("d", ToArray(m_Destination.Value));
		if (m_EulerRotation.HasValue)
			json.Add("r", ToArray(m_EulerRotation.Value));
		if (m_Critial)
			json.Add("crit", true);
		return json;
	}

	/// <summary>Gives the action a client-made id (negative, so it never meets a server id).</summary>
	public void ForceUid()
	{
		m_ID = Interlocked.Decrement(ref s_NextLocalID);
	}

	/// <summary>A copy made from another action's data gets an id of its own.</summary>
	public void RegenerateUID()
	{
		ForceUid();
	}

	/// <summary>Seconds since the action happened on the server; 0 when its time is unknown.</summary>
	public float GetElapsedTime()
	{
		if (m_Timestamp <= 0)
			return 0f;
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		return Mathf.Max(0f, (now - m_Timestamp) / 1000f);
	}

	/// <summary>Places an avatar where it enters the scene, facing the given way.</summary>
	public static LifeAction Init(Vector3 lPosition, Vector3 lEulerRotation)
	{
		var action = new LifeAction
		{
			m_Action = "init",
			m_Origin = lPosition,
			m_Destination = lPosition,
			m_EulerRotation = lEulerRotation,
			m_Critial = true,
		};
		action.ForceUid();
		return action;
	}

	/// <summary>Moves an avatar at once; without an angle it keeps facing the way it did.</summary>
	public static LifeAction Teleport(Vector3 pos, Vector3? angle = null, Dictionary<string, object> lParams = null)
	{
		var action = new LifeAction
		{
			m_Action = "teleport",
			m_Destination = pos,
			m_EulerRotation = angle,
			m_Params = lParams ?? new Dictionary<string, object>(),
			m_Critial = true,
		};
		action.ForceUid();
		return action;
	}

	/// <summary>Plays an animation (its bundle name, "anim") on the avatar, looping or once ("loop").</summary>
	public static LifeAction Anim(string bundleName, bool loop)
	{
		var action = new LifeAction
		{
			m_Action = "anim",
			m_Params = new Dictionary<string, object> { { "anim", bundleName }, { "loop", loop } },
		};
		action.ForceUid();
		return action;
	}

	public static LifeAction ActionExitRide()
	{
		var action = new LifeAction
		{
			m_Action = "exit_ride",
			m_Critial = true,
		};
		action.ForceUid();
		return action;
	}

	private static Vector3? ReadVector(Dictionary<string, object> lJson, string lKey)
	{
		if (!lJson.TryGetValue(lKey, out object lValue) || !(lValue is IList lList) || lList.Count < 3)
			return null;
		try
		{
			return new Vector3(Convert.ToSingle(lList[0]), Convert.ToSingle(lList[1]), Convert.ToSingle(lList[2]));
		}
		catch (Exception)
		{
			return null;
		}
	}

	private static double[] ToArray(Vector3 lVector)
	{
		return new double[] { lVector.x, lVector.y, lVector.z };
	}
}
