using System.Collections.Generic;
using UnityEngine;

namespace MovementSystem
{
	/// <summary>
	/// Keeps the player's avatar from walking into the other avatars of the room: a position
	/// closer than the avoidance radius to another avatar (an ActionController other than the
	/// player's) is pushed out to the radius, along the line between them. The one instance is
	/// the enabled one (Instance).
	/// </summary>
	public class LocalAvoidancePusher : MonoBehaviour
	{
		[SerializeField] private float m_Radius = 0.5f;

		public static LocalAvoidancePusher Instance { get; private set; }

		private void OnEnable()
		{
			Instance = this;
		}

		private void OnDisable()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Pushes position out of the other avatars' radius (on the ground plane); forward is
		/// turned away from an avatar it was facing into.
		/// </summary>
		public void CalculatePushHits(Vector3 position, Vector3 forward, out Vector3 resolvedPosition, out Vector3 resolvedForward)
		{
			resolvedPosition = position;
			resolvedForward = forward;
			ActionController self = GARRAREX.Services.LifeClient?.LiveAvatar != null ? GARRAREX.Services.LifeClient.LiveAvatar.Action : null;
			foreach (ActionController other in FindObjectsOfType<ActionController>())
			{
				if (other == self || other == null)
				{
					continue;
				}
				Vector3 away = resolvedPosition - other.transform.position;
				away.y = 0f;
				float distance = away.magnitude;
				if (distance >= m_Radius)
				{
					continue;
				}
				Vector3 direction = distance > 0.0001f ? away / distance : Vector3.right;
				resolvedPosition += direction * (m_Radius - distance);
				if (Vector3.Dot(resolvedForward, direction) < 0f)
				{
					resolvedForward = Vector3.ProjectOnPlane(resolvedForward, direction).normalized;
				}
			}
		}
	}
}
