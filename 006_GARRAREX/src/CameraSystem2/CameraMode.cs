/*
 * Abstract base component for camera modes that share one CameraBase on the same GameObject, which
 * Awake fetches and every movement step reads and writes. OnEnter and OnExit switch the mode's
 * virtual camera and near-plane culler and mark the mode active. MovementOnMousePress and
 * MovementOnMouseDrag only move a mouse-event state; MovementLateUpdateGameLogicStep then reads
 * Unity input each frame, advances that state through press, drag and release handling, applies
 * wheel, Alt-drag or pinch zoom and decaying drag momentum, and writes yaw, pitch, roll, height
 * and distance onto the target and camera transforms.
 */
using UnityEngine;
using GARRAREX;
using GARRAREX.InputHandler;

using static GARRAREX.InputHandler.HitData;
using static UnityEngine.Vector3;

using UnityEngine.EventSystems;

namespace CameraSystem2
{
	// abstract base class for simple camera view class.
	[RequireComponent(typeof(CameraBase))]
	public abstract class CameraMode : MonoBehaviour, ICameraMode
	{
		#region Member Variables

		/// <summary>
		/// Assigned in the Inspector; EnableVirtualCameras and the look-at, follow and hit helpers
		/// do nothing or return null or false when it is unset.
		/// </summary>
		[HeaderAttribute("Base Vars")]
		[SerializeField]
		protected CameraVirtual m_virtualCamera = null;

		protected CameraBase m_cameraBase;
		/// <summary>
		/// Press/drag state machine: MouseUp, then MousePressed on press, MouseDown once processed,
		/// MouseDrag on movement, MouseRelease on release, and back to MouseUp once processed.
		/// </summary>
		private eMouseEvent m_currentEvent = eMouseEvent.MouseUp;

		private const float DRAG_THRESHOLD = 5f;

		// public properties 
		public bool Enabled { get; set; } = false;

		/// <summary>
		/// Set once by the constructor; subclasses pass their mode through a parameterless
		/// constructor, as CameraModeDebug does.
		/// </summary>
		public eCameraModes ModeType => m_modeType;

		// private variables
		readonly eCameraModes m_modeType = eCameraModes.endEnum;

		private bool m_active = false;

		private bool m_snapOnEnter = false;

		/// <summary>
		/// Used as the pinch sensitivity: zoom changes by this times the change in scaled finger
		/// separation.
		/// </summary>
		private float m_MinPinchSpeed = 1f;

		/// <summary>
		/// Wheel zoom per frame is scroll * 10 * 25 * deltaTime with these two factors.
		/// </summary>
		private float m_ZoomSensitivity = 25f;

		private float m_MouseWheelSensitivityAdjust = 10f;

		private float m_RotationSensitivity = 7f;

		private float m_PitchSensitivity = 3.5f;

		private bool m_startCalled = false;

		private bool m_dragging = false;

		/// <summary>
		/// Per-frame limit on the yaw and pitch drag deltas in either direction.
		/// </summary>
		private const float DELTA_MAX = 12;

		private float m_deltaDragX = 0;

		private float m_deltaDragY = 0;

		private float m_deltaZ = 1f;

		/// <summary>
		/// Sensitivities times 100, recomputed on each press and applied to every drag delta.
		/// </summary>
		private float m_yawSensitivityTimes100 = 1f;

		private float m_pitchSensitivityTimes100 = 1f;

		/// <summary>
		/// Scaled finger separations of the previous and current qualifying pinch frames.
		/// </summary>
		private Vector2 prevDist = Vector2.zero;

		private Vector2 curDist = Vector2.zero;

		/// <summary>
		/// Set after the first qualifying pinch frame so the next one has a previous separation to
		/// compare with.
		/// </summary>
		private bool m_PinchZoom = false;

		private bool m_latchSpawn = false;

		private Vector3 m_OldPosition = Vector2.zero;

		private Vector3 m_OldMousePosition = Vector2.zero;

		/// <summary>
		/// Reused buffer so wheel-zoom raycasts allocate nothing; only whether any hit exists is
		/// checked.
		/// </summary>
		private RaycastHit[] m_raycastHits = new RaycastHit[20];

		// Smoothing for camera drag controls using smooth damp method
		private float m_smoothDeltaXTarget;
		/// <summary>
		/// SmoothDamp velocity for the horizontal drag delta, cleared at each drag start and
		/// release.
		/// </summary>
		private float m_smoothDeltaXVelocity;
		private const float STARTING_SMOOTH_TIME = 0.1f;

		#endregion

		#region Ctor

		protected CameraMode(eCameraModes modeType)
		{
			m_modeType = modeType;
		}

		#endregion

		#region Cached Behaviour Functions

		protected virtual void Awake()
		{
			// RequireComponent ensures a CameraBase exists on this GameObject when the component
			// is added.
			m_cameraBase = GetComponent<CameraBase>();
		}

		// Use this for initialization
		protected virtual void Start()
		{
			m_startCalled = true;
		}

		protected virtual void OnEnable()
		{
			// Re-enabling the component restores the virtual camera only if the mode was active.
			if (m_active)
			{
				EnableVirtualCameras(true);
			}
		}

		protected virtual void OnDisable()
		{
			if (m_active)
			{
				EnableVirtualCameras(false);
			}
		}

		#endregion

		#region Public Interface

		public virtual void OnEnter()
		{
			Services.CameraManager.ClearCameraKeys();
			EnableVirtualCameras(true);
			EnableNearPlaneCuller(GetRequiresNearPlaneCuller());

			m_active = true;

			// A falloff time of 2 is past the 1 at which ProcessYawPitchDragFalloff stops, so no
			// leftover drag momentum plays on entry.
			m_cameraBase.FalloffTime = 2f;
			SetCurrentMouseEvent(eMouseEvent.MouseUp);
			m_cameraBase.ForceRefreshOffset = true;

			m_dragging = false;

			// Snap only acts while m_snapOnEnter is set, and clears it.
			if (m_snapOnEnter)
				Snap();
		}

		public virtual void OnExit()
		{
			EnableNearPlaneCuller(false);
			EnableVirtualCameras(false);

			m_active = false;
		}

		public virtual void EnableVirtualCameras(bool yes)
		{
			if (m_virtualCamera)
				m_virtualCamera.gameObject.SetActive(yes);
		}

		public virtual void SetLookAtTransform(Transform lookAtTransform)
		{
			if (m_virtualCamera)
				m_virtualCamera.SetLookAtTransform(lookAtTransform);
		}

		public virtual Transform GetLookAtTransform()
		{
			if (m_virtualCamera)
				return m_virtualCamera.GetLookAtTransform();

			return null;
		}

		public virtual void SetFollowTransform(Transform followTransform)
		{
			if (m_virtualCamera)
				m_virtualCamera.SetFollowTransform(followTransform);
		}
		
		public void SetFarClipPlane(float farClipPlane)
		{
			m_virtualCamera.SetFarClipPlane(farClipPlane);
		}

		// before OnEnter called, immediately enter snapping state.  
		public void SetSnapOnEnter()
		{
			m_snapOnEnter = true;
		} 

		protected void ClearSnapOnEnter(bool yes)
		{
			m_snapOnEnter = false;
		} 

		public virtual void OnKey(KeyCode key)
		{
		}

		public virtual void EnableHits(bool yes)
		{
		}

		public bool GetCameraHitStatus()
		{
			// Short-circuits so the hits collider is queried only when hits are enabled.
			return (m_virtualCamera != null) && (m_virtualCamera.GetHitsEnabled()) && (m_virtualCamera.GetHitsCollider().GetCollisionOccurred());
		}

		//Snap the camera instantaneously perhaps on starting a new level
		public virtual void Snap()
		{
			// Does nothing unless SetSnapOnEnter was called first, so the snap happens once per
			// request.
			if (m_snapOnEnter)
			{
				m_cameraBase.Snap();
				m_snapOnEnter = false;
			}	
		}

		public bool GetIsCurrentlyActive()
		{
			return m_active;
		}

		public bool HasStartBeenCalled()
		{
			return m_startCalled;
		}

		#endregion

		#region Update, LateUpdate, FixedUpdate Functions

		private void ProcessYawPitchDragFalloff()
		{
			// Runs only while FalloffTime is below 1; release after a drag resets it to 0 and it
			// advances by deltaTime / FalloffDuration, so a 0.5 s duration ends the falloff after
			// 0.5 s.
			if (m_cameraBase.FalloffTime < 1f)
			{
				m_cameraBase.FalloffTime += Time.deltaTime * (1f / m_cameraBase.FalloffDuration);

				float weight = m_cameraBase.CurrentCameraSettings.m_RotationCurve.Evaluate(m_cameraBase.FalloffTime);

				// Momentum: the last drag delta scaled down by the curve weight, so weight 0
				// repeats the full delta and weight 1 adds nothing.
				float delta = Mathf.Lerp(m_deltaDragX, 0f, weight);

				// Unlike the live drag, these deltas are not multiplied by the orbit sensitivity.
				m_cameraBase.Yaw = CameraMaths.ClampAngleMinus360To360(m_cameraBase.Yaw + delta,
				m_cameraBase.CurrentCameraSettings.m_MinX,
				m_cameraBase.CurrentCameraSettings.m_MaxX);

				delta = Mathf.Lerp(m_deltaDragY, 0f, weight);

				m_cameraBase.Pitch = CameraMaths.ClampAngleMinus360To360	(m_cameraBase.Pitch + delta,
				m_cameraBase.CurrentCameraSettings.m_MinY,
				m_cameraBase.CurrentCameraSettings.m_MaxY);
			}
		}

		// Update cameera rotation, positioning, and zoom here.
		protected void MovementLateUpdateGameLogicStep(float dt)
		{
			int touchCount = Input.touchCount;
			// Input handling runs even without a target; only the transform update below needs
			// one.
			MovementHandleCameraOrbit(Input.mousePosition, Input.GetAxis("Mouse ScrollWheel"), touchCount);

			if (m_cameraBase.m_Target != null)
			{
				// Momentum is applied only when no drag or release is in progress.
				if (GetCurrentMouseEvent() == eMouseEvent.MouseUp || GetCurrentMouseEvent() == eMouseEvent.MouseDown)
				{
					ProcessYawPitchDragFalloff();
				}

				m_cameraBase.CalculateRotationHeightDistance();

				// Forced alignment angles replace the live yaw and pitch for this frame without
				// changing the stored values.
				float yaw = m_cameraBase.ForceYawAlign ? m_cameraBase.ForceXRotationTargetAngle : m_cameraBase.Yaw;
				float pitch = m_cameraBase.ForcePitchAlign ? m_cameraBase.ForceYRotationTargetAngle : m_cameraBase.Pitch;
				
				m_cameraBase.m_Target.localRotation = Quaternion.Euler(pitch, yaw, m_cameraBase.Roll);

				m_cameraBase.m_Transform.position = m_cameraBase.m_Target.position;
				// Final camera offset in its parent's space: Height up and Distance back along -Z,
				// with GetDistance letting subclasses supply the distance.
				m_cameraBase.m_Transform.localPosition = new Vector3(0, m_cameraBase.Height, -GetDistance());
			}
		}

		protected virtual void SetMouseBasedZoom(Vector2 screenPosition, float scrollValue, bool forceUpdate)
		{
			// Does nothing for zero scroll unless forced.
			if (forceUpdate || scrollValue != 0)
			{
				Ray ray = m_cameraBase.PhysicalCamera.GetUnityCamera().ScreenPointToRay(screenPosition);
				// The cast reaches as far as the camera's far clip plane.
				bool overLevelObject = Physics.RaycastNonAlloc(ray, m_raycastHits, m_cameraBase.PhysicalCamera.GetUnityCamera().farClipPlane, (int)m_cameraBase.HitsLayerMask) > 0;

				// Zoom is blocked when the pointer is over a hit on the layer mask or over Unity
				// UI.
				if (!overLevelObject && !Services.UIManager.IsInputOverUnityUI(Input.mousePosition))
				{
					float unadjustedZoomFactor = m_cameraBase.ZoomFactor;
					// Scrolling forward lowers ZoomFactor: scroll 0.1 at deltaTime 0.016 subtracts
					// 0.1 * 10 * 25 * 0.016 = 0.4, clamped to [0, 1].
					m_cameraBase.ZoomFactor = Mathf.Clamp(unadjustedZoomFactor - (scrollValue * m_MouseWheelSensitivityAdjust * m_ZoomSensitivity * Time.deltaTime), 0f, 1f);
				}
			}
		}

		public float PinchZoom(float lValue, float lMin, float lMax, float lSensitivity)
		{
			// The finger driving the on-screen joystick is skipped so it cannot take part in a
			// pinch.
			int ignoreFingerId = Services.UIManager.GetFingerBeingUsedByJoystick();

			// Use these two variables to store the first two touches found
			// that don't match the ignoreFingerId
			Touch? touch1 = null;
			Touch? touch2 = null;

			foreach (Touch ithTouch in Input.touches)
			{
				// Only interested in touches that don't match our id
				if (ithTouch.fingerId == ignoreFingerId)
				{
					continue;
				}

				if (!touch1.HasValue)
				{
					// First non-ignored touch found - store it in touch1
					touch1 = ithTouch;
				}
				else if (!touch2.HasValue)
				{
					// Second non-ignored touch found - store it in touch2
					touch2 = ithTouch;
				}
			}

			// Only continue if two valid touches were found
			if (!touch1.HasValue || !touch2.HasValue)
			{
				return lValue;
			}

			// Frames where either finger is not moving or is over UI leave the value and the
			// stored separations unchanged.
			if (touch1.Value.phase == TouchPhase.Moved && touch2.Value.phase == TouchPhase.Moved)
			{
				if (!Services.UIManager.IsInputOverUnityUI(touch1.Value.position) && !Services.UIManager.IsInputOverUnityUI(touch2.Value.position))
				{
					prevDist = curDist;
					curDist = touch1.Value.position - touch2.Value.position;
					// Scaling by ScreenDelta puts separations in the same units as the drag
					// deltas.
					curDist.x *= CameraBase.ScreenDelta.x;
					curDist.y *= CameraBase.ScreenDelta.y;

					// The first qualifying frame only records a separation; afterwards spreading
					// the fingers lowers the value, e.g. separation 0.30 to 0.35 with sensitivity
					// 1 subtracts 0.05.
					if (m_PinchZoom == true)
						lValue = Mathf.Clamp(lValue - (curDist.magnitude - prevDist.magnitude) * lSensitivity, lMin, lMax);

					m_PinchZoom = true;
				}
			}

			return lValue;
		}

		public bool GetDoingPinchZoom()
		{
			return m_PinchZoom;
		}

		public void ClearDoingPinchZoom()
		{
			m_PinchZoom = false;
		}

		private void MovementHandleCameraOrbit(Vector2 screenPosition, float scrollValue, int touchCount)
		{
			// A mouse produces no touches, so while a press is in progress it is handled as one
			// touch.
			if (touchCount == 0 && GetCurrentMouseEvent() != eMouseEvent.MouseUp) {
				touchCount = 1;
			}

			// 0 touches
			if (touchCount == 0)
			{
				ClearDoingPinchZoom();
				SetMouseBasedZoom(screenPosition, scrollValue, false);
				
			}
			// 1 touch
			else if (touchCount == 1)
			{
				// This condition is being applied as a way to begin tracking the change in
				// delta position between frames that keeps jumping when trying to orbit
				// from a pinch zoom position.
				if (m_PinchZoom == true)
				{
					SetCurrentMouseEvent(eMouseEvent.MousePressed);
					m_PinchZoom = false;
				}

				switch (GetCurrentMouseEvent())
				{
					case eMouseEvent.MouseDown:
						break;
					case eMouseEvent.MouseUp:
						break;
					case eMouseEvent.MousePressed:
						ProcessMousePressed(screenPosition);
						break;
					case eMouseEvent.MouseRelease:
						ProcessMouseRelease();
						break;
					case eMouseEvent.MouseDrag:
						ProcessMouseDrag(screenPosition);
						break;
				}
			}
			// 2 touches
			else if(touchCount == 2)
			{
				// Two touches pinch-zoom over the full range 0..1; three or more touches are
				// ignored.
				m_cameraBase.ZoomFactor = PinchZoom(m_cameraBase.ZoomFactor, 0f, 1f, m_MinPinchSpeed);
			}
		}


		protected void MovementOnMousePress(bool pressed)
		{
			var currentEvent = GetCurrentMouseEvent();
			if (pressed)
			{
				// A press starts a sequence only from rest, and a release ends one only from
				// MouseDown or MouseDrag; other states ignore the call.
				if (currentEvent == eMouseEvent.MouseUp)
					SetCurrentMouseEvent(eMouseEvent.MousePressed);
			}
			else
			{
				if (currentEvent == eMouseEvent.MouseDrag || currentEvent == eMouseEvent.MouseDown)
					SetCurrentMouseEvent(eMouseEvent.MouseRelease);
			}
		}

		protected void MovementOnMouseDrag(Vector2 delta)
		{
			// Only the first drag after a processed press changes state; later drags leave
			// MouseDrag as is, since per-frame movement is read in ProcessMouseDrag.
			if (GetCurrentMouseEvent() == eMouseEvent.MouseDown)
				SetCurrentMouseEvent(eMouseEvent.MouseDrag);
		}

		private void ProcessMousePressed(Vector2 screenPosition)
		{
			// Storing the press point makes the first drag delta relative to where the press
			// began.
			m_OldMousePosition = screenPosition;

			//precompute the values used in each HandleCameraOrbit call
			m_yawSensitivityTimes100 = m_RotationSensitivity * 100;
			m_pitchSensitivityTimes100 = m_PitchSensitivity * 100;

			m_dragging = false;
			SetCurrentMouseEvent(eMouseEvent.MouseDown);
		}

		private void ProcessMouseRelease()
		{
			// Momentum starts only after an actual drag, so a click without movement leaves the
			// camera still.
			if (m_dragging == true)
			{
				// smooth resume from drag position
				m_cameraBase.FalloffTime = 0;
			}
			m_dragging = false;

			// Reset velocity for smoothdamp at end of drag control
			m_smoothDeltaXVelocity = 0;

			m_deltaZ = Mathf.Clamp(m_deltaZ, -DELTA_MAX, DELTA_MAX);
			SetCurrentMouseEvent(eMouseEvent.MouseUp);
		}

		private void ProcessMouseDrag(Vector2 screenPosition)
		{
			// Initialise properties on initial drag activation
			if (m_dragging == false)
			{
				// First drag frame of a press: clears deltas and the smoothing velocity so the
				// previous drag's values do not leak in.
				m_deltaDragX = 0;
				m_deltaDragY = 0;
				m_deltaZ = 0;
				m_smoothDeltaXVelocity = 0;
				// do not reset falloff time if a tween is ongoing
				if (m_cameraBase.DoingTween == false)
				{
					m_cameraBase.FalloffTime = 0;
				}
			}

			Vector3 delta = (Vector3)screenPosition - m_OldMousePosition;
			m_OldMousePosition = screenPosition; // save the prev position for next delta ie. momentum.

			// Pixel deltas are scaled per axis by ScreenDelta before sensitivity: dx 10 px with
			// ScreenDelta.x 0.001 and yaw sensitivity 700 targets 7.
			float dx = delta.x * CameraBase.ScreenDelta.x;
			float dy = delta.y * CameraBase.ScreenDelta.y;

			// Smoothing added - Using Unity's smooth damp method.
			m_smoothDeltaXTarget = dx * m_yawSensitivityTimes100;
			// Only the horizontal delta is damped, with 0.1 s smoothing and a cap of 200 per
			// second; the vertical delta below is taken directly.
			m_deltaDragX = Mathf.SmoothDamp(m_deltaDragX, m_smoothDeltaXTarget, ref m_smoothDeltaXVelocity, STARTING_SMOOTH_TIME, 200, Time.deltaTime); // Arbitrary max range for extra smoothing.
            
			// Clamped to ±12 per frame before inversion; these stored values also drive the
			// momentum after release.
			m_deltaDragX = Mathf.Clamp(m_deltaDragX, -DELTA_MAX, DELTA_MAX);
			if (m_cameraBase.CurrentCameraSettings.m_InvertX == true)
			{
				m_deltaDragX = -m_deltaDragX;
			}

			m_deltaDragY = dy * m_pitchSensitivityTimes100;
			m_deltaDragY = Mathf.Clamp(m_deltaDragY, -DELTA_MAX, DELTA_MAX);
			// Vertical drags are negated unless InvertY is set, the reverse of the X handling.
			if (m_cameraBase.CurrentCameraSettings.m_InvertY == false)
			{
				m_deltaDragY = -m_deltaDragY;
			}

			m_cameraBase.CancelPendingYawAlignTween();

			m_dragging = true;

			// Left Alt turns vertical drag into zoom; dividing by m_ZoomSensitivity cancels that
			// factor inside SetMouseBasedZoom, so ZoomFactor changes by deltaY * 10 * deltaTime,
			// and the zero check avoids dividing by zero.
			if (Input.GetKey(KeyCode.LeftAlt)) {
				float flipInversion = 1;
				if (m_ZoomSensitivity != 0) {
					flipInversion = 1 / m_ZoomSensitivity;
				}
				SetMouseBasedZoom(screenPosition, this.m_deltaDragY * flipInversion, false);
			} else {
				// With the touch camera on, its Scale is used; otherwise the sensitivity is 2 *
				// (multiplier + 0.2), so multiplier 1 gives 2.4.
				float movementSensitiveModifier = 2.0f;
				// Makes sensitivities work here.

				float sensitivity = Valmetix.TouchCamera.On ? Valmetix.TouchCamera.Scale : movementSensitiveModifier * (LifeSettings.MouseOrbitSensitivityMultiplier + 0.2f);
			
				AdjustCameraYaw(this.m_deltaDragX * sensitivity);
				AdjustCameraPitch(this.m_deltaDragY * sensitivity);
			}
		}

		public void AdjustCameraYaw(float delta)
		{
			// Adds the delta, wraps by one turn at most and clamps to the current settings' X
			// limits.
			m_cameraBase.Yaw =
			CameraMaths.ClampAngleMinus360To360((m_cameraBase.Yaw + delta), m_cameraBase.CurrentCameraSettings.m_MinX, m_cameraBase.CurrentCameraSettings.m_MaxX);
		}

		public void AdjustCameraPitch(float delta)  
		{
			m_cameraBase.Pitch =
			CameraMaths.ClampAngleMinus360To360((m_cameraBase.Pitch + delta), m_cameraBase.CurrentCameraSettings.m_MinY, m_cameraBase.CurrentCameraSettings.m_MaxY);
		}

		
		public virtual bool GetModeIsImplementedFully()
		{
			return false;
		}

		#endregion

		public void SetRootPositionAndFacingAngle(Vector3 rootPosition, float frontAngle)
		{
			// Moves the anchor to rootPosition and passes frontAngle to CameraBase as the tween
			// facing bias; ResetRootPositionAndFacingAngle sets both back to zero.
			m_cameraBase.GetCameraAnchorComponent().transform.position = rootPosition;
			m_cameraBase.SetTweenFacingBias(frontAngle);
		}

		public void ResetRootPositionAndFacingAngle()
		{
			m_cameraBase.GetCameraAnchorComponent().transform.position = Vector3.zero;
			m_cameraBase.SetTweenFacingBias(0);
		}

		public virtual void SetDistance(float distance)
		{
			m_cameraBase.SetDistanceClamped(distance);
		}

		public virtual void SetHeight(float height)
		{
			m_cameraBase.SetHeightClamped(height);
		}

		public virtual void SetRoll(float roll)
		{
			m_cameraBase.SetRollClamped(roll);
		}

		public virtual void SetPitch(float pitch)
		{
			m_cameraBase.SetPitchClamped(pitch);
		}


		public virtual void SetYaw(float yaw)
		{
			m_cameraBase.SetYawClamped(yaw);
		}

		public virtual float GetDistance()
		{
			return m_cameraBase.Distance;
		}

		public virtual float GetHeight()
		{
			return m_cameraBase.Height;
		}

		public virtual float GetRoll()
		{
			return m_cameraBase.Roll;
		}

		public virtual float GetPitch()
		{
			return m_cameraBase.Pitch;
		}

		public virtual float GetYaw()
		{
			return m_cameraBase.Yaw;
		}
		
		public virtual bool GetRequiresNearPlaneCuller()
		{
			return false;
		}
		
		private bool EnableNearPlaneCuller(bool yes)
		{
			return m_cameraBase.GetPhysicalCamera().EnableNearPlaneCuller(yes);
		}

		public void SignalLatchSpawn()
		{
			m_latchSpawn = true;
		}

		public virtual void SetSpawn(float yaw, float distance)
		{
		}

		protected void CheckForNewSpawn()
		{
			// The latch is cleared whether or not a valid spawn exists, so one signal triggers at
			// most one SetSpawn.
			if (m_latchSpawn)
			{
				float newYaw = 0;
				float newDistance = 0;

				CameraManager cameraManager = Services.CameraManager;

				// On success the stored spawn is invalidated so it is applied only once.
				if (cameraManager.GetLastSpawnIfValid(ref newYaw, ref newDistance))
				{
					SetSpawn(newYaw, newDistance);
					cameraManager.InvalidateLastSpawn();
					m_latchSpawn = false;
				}
				else
				{
					m_latchSpawn = false;
				}
			}
		}

		public virtual bool GetInterestedInSceneInteratctionEvents()
		{
			return false;
		}

		public virtual void SetSceneInteractionEvent(eHitType hitEventType, Vector3 position)
		{
		}

		public virtual void SetAlignToFrontOfTargetSmooth()
		{
			// Works on a clone so the current settings stay unchanged; the front variants force
			// yaw 180 and the rear ones 0, reached over 0.75 s in the Smooth variants or at once
			// in the Snap ones.
			var settings = m_cameraBase.CloneCurrentCameraSettings();
			settings.ForceYawAngle = 180f;
			settings.ForceYawToAlign = true;

			m_cameraBase.StartTweenTimeBased(.75f, settings);
		}

		public virtual void SnapAlignToFrontOfTarget()
		{
			var settings = m_cameraBase.CloneCurrentCameraSettings();
			settings.ForceYawAngle = 180f;
			settings.ForceYawToAlign = true;

			m_cameraBase.SnapTween(settings);
		}

		public virtual void SnapAlignToRearOfTarget()
		{
			var settings = m_cameraBase.CloneCurrentCameraSettings();
			settings.ForceYawAngle = 0f;
			settings.ForceYawToAlign = true;

			m_cameraBase.SnapTween(settings);
		}

		public virtual void SetAlignToRearOfTargetSmooth()
		{
			var settings = m_cameraBase.CloneCurrentCameraSettings();
			settings.ForceYawAngle = 0f;
			settings.ForceYawToAlign = true;

			m_cameraBase.StartTweenTimeBased(.75f, settings);
		}

		public virtual void SetAlignToAngleSmooth(float targetYaw)
		{
			var settings = m_cameraBase.CloneCurrentCameraSettings();
			settings.ForceYawAngle = targetYaw;
			settings.ForceYawToAlign = true;

			m_cameraBase.StartTweenTimeBased(.75f, settings);
		}

		public void SetCurrentMouseEvent(eMouseEvent mouseEvent)
		{
			m_currentEvent = mouseEvent;
		}

		public eMouseEvent GetCurrentMouseEvent()
		{
			return m_currentEvent;
		}

		public virtual void GetListenerPositionAndOrientation(out Vector3 position, out Vector3 orientation)
		{
			// Position comes from the camera anchor and orientation from the physical camera's
			// Euler angles in degrees.
			position = m_cameraBase.GetCameraAnchorComponent().GetPosition();
			orientation = m_cameraBase.GetPhysicalCamera().GetUnityCamera().transform.eulerAngles;
		}

		/// <summary>
		/// Subclasses supply the per-frame hooks, the mouse handlers and the active virtual camera.
		/// </summary>
		public abstract void ResetMode();
		public abstract void FixedUpdatePhysicsStepTick(float dt);
		public abstract void UpdateGameLogicStep(float dt);
		public abstract void LateUpdateGameLogicStep(float dt);
		public abstract CameraVirtual GetActiveVirtualCamera();
		public abstract void OnMousePress(bool pressed);
		public abstract void OnMouseDrag(Vector2 delta);
	}
}
