/*
 * Turns mouse drags into clamped yaw and pitch deltas and, after release, eases those deltas back
 * to zero over time. The caller seeds the start position with ProcessMousePressed, calls
 * ProcessMouseDrag each frame of the drag, then ProcessMouseRelease, then ProcessMouseNoEvents
 * each frame to read the decaying delta. GetMovementDeltas returns the live drag delta while
 * dragging and the decaying one otherwise.
 */
using System;
using UnityEngine;

namespace CameraSystem2
{
	[Serializable]
	public class CameraMovementController
	{
		// this shoud be set from the user inputs
		[SerializeField] [Range(0.5f, 100f)] public float m_dragYawClamp = 1f;
		[SerializeField] [Range(0.5f, 100f)] public float m_dragePitchClamp = 20f;

		[SerializeField] [Range(0.5f, 100f)] public float m_yawSensitivity = 75f;
		[SerializeField] [Range(0.5f, 100f)] public float m_pitchSensitivity = 24f;
		
		[SerializeField] [Range(0.25f, 10f)] public float m_rolloffYawMultiplier = 6f;
		[SerializeField] [Range(1f, 10f)] public float m_rolloffPitchMultiplier = 5f;

		// the amount of time to do to reach deg target
		[SerializeField] [Range(1f, 5f)] public float FalloffDuration = 2.0f;

		// these are set buy the process manger
		private Vector2 m_dragDelta = Vector2.zero;
		private Vector2 m_fallOffDragDelta = Vector2.zero;

		private Vector3 m_previousMousePosition = Vector2.zero;
		
		private bool m_doingUserMovement;
		private bool m_isDragging;

		private AnimationCurve m_RotationCurve;

		// internal
		private float m_falloffTime = 1.0f;

		private float m_pitchVelocity = 0f;

		public CameraMovementController()
		{
			m_RotationCurve = AnimationCurve.EaseInOut(0f,0f,1f,1f);	// eg EaseInOut(0f, 0f, 1f, 1f)
		}


		public bool GetDoingUserMovement()
		{
			return m_doingUserMovement;
		}

		public bool GetIsDragging()
		{
			return m_isDragging;
		}

		/// <summary>
		/// The first drag call after a press (m_isDragging false) clears the old deltas and
		/// smoothing velocity, so a new drag never starts from a previous falloff. Yaw is linear
		/// and hard-clamped, while pitch is smoothed by SmoothDamp with m_dragePitchClamp as its
		/// maximum speed. Example: a 10-pixel x move with a scale of 0.01 and sensitivity 75 gives
		/// 7.5, which the default yaw clamp cuts to 1.
		/// </summary>
		public Vector2 ProcessMouseDrag(float dt, Vector2 screenPosition, Vector2 screenDeltaSizesConstant)
		{
			//we need to reset any dragging values as we have started a neww frag again
			if (!m_isDragging)
			{
				m_dragDelta = Vector2.zero;
				m_fallOffDragDelta = Vector2.zero;
				m_pitchVelocity = 0;
				m_doingUserMovement = true;
				ResetYawPitchFalloff();
			}

			Vector3 dragDelta = (Vector3)screenPosition - m_previousMousePosition;
			m_previousMousePosition = screenPosition;
			
			float delta_x = dragDelta.x * screenDeltaSizesConstant.x;
			float delta_y = dragDelta.y * screenDeltaSizesConstant.y;

			m_dragDelta.x = delta_x * m_yawSensitivity;
			m_dragDelta.x = Mathf.Clamp(m_dragDelta.x, -m_dragYawClamp, m_dragYawClamp);

			m_dragDelta.y = Mathf.SmoothDamp(m_dragDelta.y, delta_y * m_pitchSensitivity, ref m_pitchVelocity, 0.033333335f, m_dragePitchClamp, dt);
			m_dragDelta.y = Mathf.Clamp(m_dragDelta.y, -m_dragePitchClamp, m_dragePitchClamp);

			m_isDragging = true;
			return m_dragDelta;
		}

		public void ProcessMousePressed(Vector2 screenPosition)
		{
			m_previousMousePosition = screenPosition;
			m_isDragging = false;
		}
		

		public void ProcessMouseRelease()
		{
			// if we are dragging then we start the fall off
			if (m_isDragging)
			{
				m_fallOffDragDelta = Vector2.zero;
				m_falloffTime = 0.0f;
			}

			m_isDragging = false;
			m_doingUserMovement = false;
		}

		/// <summary>
		/// The falloff advances only after a release has set m_falloffTime to 0, and pitch decays
		/// m_rolloffPitchMultiplier times faster than yaw. Example: dt 0.1, duration 2 and yaw
		/// multiplier 6 add 0.3 per call, so yaw reaches zero on the fourth call (1.2, capped at
		/// 1). Pitch uses 0.3*5 = 1.5, capped at 1, so it is zero after the first call.
		/// </summary>
		public Vector2 ProcessMouseNoEvents(float dt)
		{
			// FALL OFF
			if (m_falloffTime < 1.0f)
			{
				m_falloffTime += dt * (1.0f / FalloffDuration) * m_rolloffYawMultiplier;
				float f = m_RotationCurve.Evaluate(Mathf.Min(m_falloffTime, 1.0f));
				m_fallOffDragDelta.x = Mathf.Lerp(m_dragDelta.x, 0.0f, f);    
				
				f = m_RotationCurve.Evaluate(Mathf.Min(m_falloffTime * m_rolloffPitchMultiplier, 1.0f));
				m_fallOffDragDelta.y = Mathf.Lerp(m_dragDelta.y, 0.0f, f);
			}

			return m_fallOffDragDelta;
		}

		public void ResetYawPitchFalloff()
		{
			m_falloffTime = 1.0f;
			m_dragDelta = Vector2.zero;
			m_fallOffDragDelta = Vector2.zero;
			m_pitchVelocity = 0f;
			m_isDragging = false;
		}

		public Vector2 GetMovementDeltas() 
		{
			if(m_isDragging)
				return m_dragDelta;

			return m_fallOffDragDelta;
		}

		public float GetCurrentFalloffTime() 
		{
			return m_falloffTime;
		}
	}
}
