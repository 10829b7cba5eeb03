using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Outlines the objects the player can interact with (the avatars of the FTUE's avatar choice),
	/// drawn for the camera the camera system hands in.
	/// </summary>
	public class InteractionHighlightSystem : MonoBehaviour
	{
		private readonly List<GameObject> m_Highlighted = new List<GameObject>();
		private float m_Thickness = 0.01f;
		private Camera m_TargetCamera;
		/// <summary>
		/// When a timed highlight goes; below 0 while the highlight stays.
		/// </summary>
		private float m_ClearAt = -1f;

		private const float k_TimedHighlightSeconds = 3f;

		/// <summary>The scene's highlight system is the game's while it lives.</summary>
		private void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
		}

		private void OnDestroy()
		{
			ServiceLocator.Instance.UnregisterInstance(this);
		}

		public float Thickness => m_Thickness;
		public Camera TargetCamera => m_TargetCamera;
		public IList<GameObject> Highlighted => m_Highlighted;

		public void SetTargetCamera(Camera camera)
		{
			m_TargetCamera = camera;
		}

		public void SetThickness(float thickness)
		{
			m_Thickness = thickness;
		}

		/// <summary>
		/// Highlights target; with clear, whatever was highlighted before is dropped first. With
		/// includeChildren, the target's children are highlighted too.
		/// </summary>
		public void Apply(GameObject target, bool clear, bool includeChildren)
		{
			m_ClearAt = -1f;
			if (clear)
			{
				Clear();
			}
			if (target == null)
			{
				return;
			}
			if (!m_Highlighted.Contains(target))
			{
				m_Highlighted.Add(target);
			}
			if (includeChildren)
			{
				foreach (Transform child in target.GetComponentsInChildren<Transform>(true))
				{
					if (child.gameObject != target && !m_Highlighted.Contains(child.gameObject))
					{
						m_Highlighted.Add(child.gameObject);
					}
				}
			}
		}

		/// <summary>
		/// Highlights target alone; unless indefinitely, the highlight goes after
		/// k_TimedHighlightSeconds.
		/// </summary>
		public void Apply(GameObject target, bool indefinitely)
		{
			Apply(target, true, false);
			m_ClearAt = indefinitely ? -1f : Time.time + k_TimedHighlightSeconds;
		}

		public void Clear()
		{
			m_ClearAt = -1f;
			m_Highlighted.Clear();
		}

		private void Update()
		{
			if (m_ClearAt >= 0f && Time.time >= m_ClearAt)
			{
				Clear();
			}
		}
	}
}
