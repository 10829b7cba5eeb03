namespace MovementSystem
{
	using System;
	using GARRAREX.Utils.Extensions;
	using UnityEngine;

	/// <summary>
	/// The movement of one subject: it reads the sticks of its MovementController, eases its
	/// velocity toward what the left stick asks for, moves the subject relative to the camera's
	/// azimuth through its transform adaptor, and gives its state machine's states the Context
	/// values they decide on.
	/// </summary>
	[DisallowMultipleComponent]
	[RequireComponent(typeof(MovementStartupCoordinator))]
	public class Movement : MonoBehaviour
	{
		public enum GAIT
		{
			STATIONARY,
			WALKING,
			RUNNING
		}

		/// <summary>The "MovementSystem" configuration entry, read once per session.</summary>
		public static MovementConfig Configuration = new MovementConfig();

		/// <summary>Raised with the new value each time the movement is bypassed or given back.</summary>
		public static Action<bool> MovementBypassedCallback;

		/// <summary>Moving by stick is supported where there is a keyboard: not on mobile.</summary>
		public static bool PlatformSupportsMoving => !Application.isMobilePlatform;

		/// <summary>Metres a second at full stick when walking only.</summary>
		public float velocityWalkMax = 1.6f;

		/// <summary>Metres a second at full stick.</summary>
		public float velocityRunMax = 4.5f;

		/// <summary>Metres a second gained or lost each second on the way to the target velocity.</summary>
		public float acceleration = 12.0f;

		/// <summary>Below this stick magnitude the left stick counts as released.</summary>
		[Range(0.0f, 0.5f)]
		public float StickDeadZone = 0.1f;

		/// <summary>At or above this stick magnitude the left stick counts as pegged.</summary>
		[Range(0.5f, 1.0f)]
		public float StickPeggedPercent = 0.9f;

		/// <summary>Below this velocity the subject counts as still.</summary>
		public float NoVelocityThreshold = 0.05f;

		private MovementController m_controller;
		private MovementAnimationAdaptor m_animationAdaptor;
		private MovementCameraAdaptor m_cameraAdaptor;
		private MovementTransformAdaptor m_transformAdaptor;
		private MovementStateMachinePlayer m_stateMachine;
		private MovementStartupCoordinator m_startupCoordinator;

		private Vector3 m_stickLeft;
		private Vector3 m_stickRight;
		private float m_velocity;
		private bool m_bypassed;

		public MovementStartupCoordinator StartupCoordinator
		{
			get
			{
				if (m_startupCoordinator == null)
				{
					m_startupCoordinator = GetComponent<MovementStartupCoordinator>();
				}

				return m_startupCoordinator;
			}
		}

		private void Awake()
		{
			m_controller = GetComponent<MovementController>();
			m_animationAdaptor = GetComponent<MovementAnimationAdaptor>();
			m_cameraAdaptor = GetComponent<MovementCameraAdaptor>();
			m_transformAdaptor = GetComponent<MovementTransformAdaptor>();
			m_stateMachine = GetComponent<MovementStateMachinePlayer>();
			// The controller sets up its inputs (the keyboard's keys) once, before it is read.
			m_controller?.Init();
			// Once its parts have all started, the state machine starts from standing still.
			StartupCoordinator.AllComponentsInitialised += () => ContextChangeState(nameof(MovementStateStationary));
		}

		private void Update()
		{
			if (m_bypassed || m_controller == null)
			{
				return;
			}

			float deltaTime = Time.deltaTime;
			m_controller.TickOncePerFrame(deltaTime);
			m_stickLeft = m_controller.GetStickLeft();
			m_stickRight = m_controller.GetStickRight();
			m_controller.Tick(deltaTime);
			m_controller.UpdateUsage();

			// The target follows the stick's magnitude, capped at the walking speed when walking
			// only; the velocity eases toward it by acceleration.
			float stick = ContextGetLeftStickReleased() ? 0.0f : Mathf.Clamp01(ContextGetStickLeftMagnitude());
			float target = stick * (ContextGetWalkOnly() ? velocityWalkMax : velocityRunMax);
			m_velocity = Mathf.MoveTowards(m_velocity, target, acceleration * deltaTime);

			if (m_transformAdaptor == null)
			{
				return;
			}

			Vector3 position = m_transformAdaptor.GetPosition();
			float azimuth = m_cameraAdaptor != null ? m_cameraAdaptor.GetAzimuthRad() : 0.0f;
			if (stick > 0.0f)
			{
				// The stick is read in camera space: its z goes where the camera looks.
				float sin = Mathf.Sin(azimuth);
				float cos = Mathf.Cos(azimuth);
				Vector3 direction = new Vector3(m_stickLeft.x * cos + m_stickLeft.z * sin, 0.0f, m_stickLeft.z * cos - m_stickLeft.x * sin).normalized;
				position += direction * (m_velocity * deltaTime);
				if (ContextGetStrafeActivated())
				{
					m_transformAdaptor.SetPositionAndRotation(position, m_transformAdaptor.GetRotation());
				}
				else
				{
					m_transformAdaptor.SetPositionAndRotation(position, Quaternion.LookRotation(direction));
				}
			}
			else if (!ContextGetNoVelocity())
			{
				// Coasts to a stop along where the subject faces.
				position += m_transformAdaptor.GetForward() * (m_velocity * deltaTime);
				m_transformAdaptor.SetPositionAndRotation(position, m_transformAdaptor.GetRotation());
			}

			if (m_cameraAdaptor != null)
			{
				m_cameraAdaptor.CameraUpdate(m_stickRight, m_transformAdaptor.GetPosition(), ContextGetStrafeActivated(), deltaTime);
			}
		}

		/// <summary>
		/// While bypassed nothing moves the subject and its states do not tick; the change is
		/// passed on to MovementBypassedCallback.
		/// </summary>
		public void SetBypassed(bool bypassed)
		{
			if (m_bypassed == bypassed)
			{
				return;
			}

			m_bypassed = bypassed;
			if (bypassed)
			{
				m_velocity = 0.0f;
				m_stickLeft = Vector3.zero;
				m_stickRight = Vector3.zero;
			}

			MovementBypassedCallback.AttemptInvoke(bypassed);
		}

		public bool ContextBypassed()
		{
			return m_bypassed;
		}

		public void ContextChangeState(string stateName)
		{
			m_stateMachine.ChangeState(stateName);
		}

		public string ContextGetPreviousStateName()
		{
			return m_stateMachine.GetPreviousStateString();
		}

		public MovementAnimationAdaptor ContextGetAnimationAdaptor()
		{
			return m_animationAdaptor;
		}

		public float ContextGetStickLeftMagnitude()
		{
			return m_stickLeft.magnitude;
		}

		public bool ContextGetLeftStickReleased()
		{
			return m_stickLeft.magnitude < StickDeadZone;
		}

		public bool ContextGetLeftStickPegged()
		{
			return m_stickLeft.magnitude >= StickPeggedPercent;
		}

		public bool ContextGetStrafeActivated()
		{
			return m_controller != null && m_controller.GetStrafe();
		}

		public bool ContextGetWalkOnly()
		{
			return m_controller != null && m_controller.GetWalk();
		}

		public float ContextGetVelocity()
		{
			return m_velocity;
		}

		public float ContextGetVelocityWalkMax()
		{
			return velocityWalkMax;
		}

		/// <summary>The velocity as a share of the running maximum, 0 to 1.</summary>
		public float ContextGetNormalisedVelocity()
		{
			return MovementAnimationAdaptor.CalculateNormalisedSpeed(m_velocity, velocityRunMax);
		}

		/// <summary>The walking maximum as a share of the running maximum: above it the subject runs.</summary>
		public float ContextGetWalkToRunVelocityThreshold()
		{
			return velocityRunMax > 0.0f ? Mathf.Clamp01(velocityWalkMax / velocityRunMax) : 1.0f;
		}

		public bool ContextGetNoVelocity()
		{
			return m_velocity < NoVelocityThreshold;
		}

		public GAIT ContextGetGait()
		{
			if (ContextGetNoVelocity())
			{
				return GAIT.STATIONARY;
			}

			return m_velocity > velocityWalkMax ? GAIT.RUNNING : GAIT.WALKING;
		}
	}
}
