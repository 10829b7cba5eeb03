using System;
using System.Collections.Generic;
using GARRAREX.Metrics;

/// <summary>
/// What LifeClient reports of travel: the route by which a scene was entered, why an area was
/// left, how the player moved around in it, and how the connection for a join went.
/// </summary>
public partial class LifeClient
{
	public enum eSceneEnterRoute
	{
		Unknown,
		Social,
		Open_Public,
		Open_Featured,
		Open_Favourites,
		Open_History,
		Open_Top20,
		Open_Top20_18Plus,
	}

	/// <summary>Why the player leaves the area they are in; set before leaving, read by the leave report.</summary>
	public static class LeaveAreaEvent
	{
		public enum eIntention
		{
			none,
			travel,
			travel_mini,
			travel_fashion,
			accept_invite,
			join_friend,
			entry_failure,
			scene_exit,
		}

		public static eIntention Intention { get; private set; } = eIntention.none;

		public static void Set(eIntention lIntention)
		{
			Intention = lIntention;
		}

		public static void Reset()
		{
			Intention = eIntention.none;
		}
	}

	/// <summary>
	/// The join being made, for the connection report: the area (id or tags) or the friend
	/// followed; SendSuccess or SendFailure reports it once and forgets it.
	/// </summary>
	public class SfsConnectionEvents
	{
		private long m_AreaId;
		private string[] m_AreaTags;
		private long m_FriendId;

		public void SetAreaId(long lAreaId)
		{
			m_AreaId = lAreaId;
		}

		public void SetAreaTags(string[] lAreaTags)
		{
			m_AreaTags = lAreaTags;
		}

		public void SetFriendId(string lFriendId)
		{
			long.TryParse(lFriendId, out m_FriendId);
		}

		public void SendSuccess()
		{
			var metric = new SfsConnectionSuccess();
			metric.SetAreaId(m_AreaId, m_AreaTags);
			if (m_FriendId != 0)
				metric.SetFriendId(m_FriendId);
			metric.Send();
			Clear();
		}

		public void SendFailure(string lReason)
		{
			var metric = new SfsConnectionFailed(lReason);
			metric.SetAreaId(m_AreaId, m_AreaTags);
			if (m_FriendId != 0)
				metric.SetFriendId(m_FriendId);
			metric.Send();
			Clear();
		}

		private void Clear()
		{
			m_AreaId = 0;
			m_AreaTags = null;
			m_FriendId = 0;
		}
	}

	/// <summary>How the current scene was reached, for the reports of what the player does there.</summary>
	public static eSceneEnterRoute EnterSceneTravelRoute = eSceneEnterRoute.Unknown;

	/// <summary>The routes as the reports name them ("open_public", …).</summary>
	public readonly Dictionary<eSceneEnterRoute, string> SceneEnterRouteStrings = RouteStrings();

	public SfsConnectionEvents ConnectionEvents { get; } = new SfsConnectionEvents();

	private readonly HashSet<string> m_SceneNavigationMethods = new HashSet<string>();

	/// <summary>The ways the player moved in this scene ("wasd", "joystick", "gamepad", …).</summary>
	public IReadOnlyCollection<string> SceneNavigationMethods => m_SceneNavigationMethods;

	public void AddSceneNavigationMethod(string lMethod)
	{
		if (!string.IsNullOrEmpty(lMethod))
			m_SceneNavigationMethods.Add(lMethod);
	}

	private static Dictionary<eSceneEnterRoute, string> RouteStrings()
	{
		var strings = new Dictionary<eSceneEnterRoute, string>();
		foreach (eSceneEnterRoute route in Enum.GetValues(typeof(eSceneEnterRoute)))
			strings[route] = route.ToString().ToLowerInvariant();
		return strings;
	}
}
