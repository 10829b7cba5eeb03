/*
 * Runs an orbiting third-person camera by feeding yaw, pitch and zoom into a freelook virtual
 * camera each late update, then copying the resulting roll, pitch, yaw and position back into the
 * camera base. Keyboard keys, drags and pushed deltas add into m_KeyboardRotDelta and
 * m_KeyboardPitchDelta, which the parameterless ProcessTouchInput sends to the virtual camera on
 * each accurate tick and then zeroes. LateUpdateGameLogicStep applies recentring rules from anchor
 * motion, swimming pitch shifts, lock-on, a screen offset from the facing angle and timed yaw
 * lerps, in that order, before Valmetix.Drive.Chase and RecalculateRPY. OnEnter subscribes to
 * prompt updates and registers camera keys, and OnExit undoes both, so the two calls must pair. A
 * non-null m_lockOnTransform drives ProcessLockOn until DisableLockOn clears it.
 */
using UnityEngine;

using MovementSystem;
using UI.Overhaul.Components.ButtonPrompts;

namespace CameraSystem2
{ 
	/// <summary>
	/// Unity adds a CameraBase alongside this component, which the code reaches through
	/// m_cameraBase.
	/// </summary>
	[RequireComponent(typeof(CameraBase))]
	public class CameraModeThirdPerson : CameraMode
	{
		public bool m_showInteractionPoint = true;
		/// <summary>
		/// Seconds loaded into m_autoAlignCountdown by ResetAutoAlignTimer and
		/// RestartAutoAlignTimer.
		/// </summary>
		public float AUTO_ALIGN_TIME = 300.0f;
		/// <summary>
		/// Recentre time given to the virtual camera for both yaw and pitch on every frame the
		/// anchor is moving.
		/// </summary>
		[Range(1, 5)]
		public float RE_ALIGN_YAW_SLOWER = 3.0f;
		/// <summary>
		/// Recentre yaw time applied once, on the first frame the anchor stops moving.
		/// </summary>
		[Range(0.25f, 2f)]
		public float RE_ALIGN_YAW_FASTER = 1.0f;
		public const float KeyboardZoomSpeed = 1.0f;
		/// <summary>
		/// Zoom factor applied by Initialise; zoom factors are kept in 0..1 by the keyboard and
		/// pinch paths.
		/// </summary>
		[Range(0f, 1f)]
		public float STARTING_ZOOM_FACTOR = 0.75f;
		/// <summary>
		/// Each Min, base and Max triple goes to Maths.Lerp3 with a sensitivity multiplier clamped
		/// to 0..1, and the result is scaled by deltaTime per key call.
		/// </summary>
		public float KeyboardYawBaseSpeedMin = 5.0f;
		public float KeyboardYawBaseSpeed = 15.0f;
		public float KeyboardYawBaseSpeedMax = 25.0f;
		public float KeyboardPitchBaseSpeedMin = 10f;
		public float KeyboardPitchBaseSpeed = 20.0f;
		public float KeyboardPitchBaseSpeedMax = 30f;
		/// <summary>
		/// Zoom speeds follow the same Lerp3 pattern, and the result times deltaTime is added
		/// straight to the 0..1 zoom factor.
		/// </summary>
		public float KeyboardZoomBaseSpeedMin = -1f;
		public float KeyboardZoomBaseSpeed = 2.5f;
		public float KeyboardZoomBaseSpeedMax = 1f;
		public const float CameraRotateSensitivity = 1.5f;
		/// <summary>
		/// Mouse drag speeds, used only when Valmetix.TouchCamera is off, multiplied by the drag
		/// delta and dt.
		/// </summary>
		public float MouseYawBaseSpeedMin = 30.0f;
		public float MouseYawBaseSpeed = 50.0f;
		public float MouseYawBaseSpeedMax = 60.0f;
		public float MousePitchBaseSpeedMin = 30.0f;
		public float MousePitchBaseSpeed = 60.0f;
		public float MousePitchBaseSpeedMax = 90.0f;
		
		
		/// <summary>
		/// Compared squared against the squared anchor distance, so no square root is needed; a
		/// pending point closer than 5 units turns auto-rotation off.
		/// </summary>
		float INTERACTION_IGNORE_DISTANCE = 5f;
		
		Vector3 m_previousMousePosition = Vector2.zero;
		/// <summary>
		/// Edge detector for anchor motion; starting true makes the first moving frame restart the
		/// align timer.
		/// </summary>
		bool m_lookatStationaryLastFrame = true;
		
		/// <summary>
		/// Smoothed horizontal screen offset percent set by AdjustFacing; 1.0 means no shift.
		/// </summary>
		CameraMaths.SmoothFloat m_shiftPercent = new CameraMaths.SmoothFloat(1.0f, 1.0f, 0.1f);
		float m_autoAlignTime = 0.0f;
		float m_autoAlignCountdown = 0.0f;
		
		/// <summary>
		/// Last recentre state requested while auto-rotation was allowed; EnableAutoRotation leaves
		/// it alone while m_disableAutoRotation is set.
		/// </summary>
		bool m_autoRotationEnabled = true;
		
		Vector3 m_interationPointPosition = Vector3.zero;
		
		/// <summary>
		/// Built in the constructor and snapped onto the camera base by Start and Initialise.
		/// </summary>
		CameraSetting m_startingSettings = null;
		
		//angle between the camera and the front of the player (negative means the player is facing the left of the screen)
		float m_angleBetweenLookAtAndTripod = 0.0f;
		/// <summary>
		/// m_angleBetweenLookAtAndTripod folded into -90..90 by AdjustFacing.
		/// </summary>
		float m_perpendicularAngle = 0.0f;
		/// <summary>
		/// Absolute folded angle over 90, so 0..1.
		/// </summary>
		float m_shiftPercentT = 0.0f;
		float m_realignTime = 0.0f;
		
		/// <summary>
		/// Set by ResetCamera and consumed by the next OnEnter, which then runs Initialise.
		/// </summary>
		bool m_resetOnEnter = false;

		/// <summary>
		/// Applied on top of m_easingCurve in ProcessLerp, so the yaw lerp passes through two
		/// curves.
		/// </summary>
		AnimationCurve m_TweenFunction = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		
		float m_MinPinchSpeed = 1.0f;
		/// <summary>
		/// Last seen Valmetix.Drive.CameraReach; the magnitude clamps scale by it, so a change
		/// re-forwards the zoom.
		/// </summary>
		float m_valmetixReach = 1.0f;
		CameraMovementController m_movementController = null;
		
		bool m_interationPointPending = false;

		/// <summary>
		/// m_lerpTimer counts down from 0.75 seconds and m_lerpStartTimerOneOver is 1/0.75, so
		/// their product is the remaining fraction of the lerp.
		/// </summary>
		float m_lerpStartTimerOneOver = 0.0f;
		float m_lerpTimer = 0.0f;
		float m_lerpStartYaw = 0.0f;
		float m_lerpEndYaw = 0.0f;
		/// <summary>
		/// Set while diving and stationary; hits are invalidated once, on the first stationary
		/// frame after the dive ends.
		/// </summary>
		bool m_invalidateHitsAtEndOfDive = false;
		
		/// <summary>
		/// Current and previous swimming flags give the enter and leave edges in
		/// ProcessSwimmingTransitions.
		/// </summary>
		bool m_currentSwimmingState = false;
		bool m_previousSwimmingState = false;
		
		/// <summary>
		/// Pitch percentage spring used only while m_pitchAdjust is true.
		/// </summary>
		CameraMaths.SmoothFloat m_pitchAdjustSpring = new CameraMaths.SmoothFloat(0.0f, 0.0f, 0.75f);
		bool m_pitchAdjust = false;
		
		/// <summary>
		/// Moving average of unscaled frame time in seconds, clamped between 1/60 and 0.2.
		/// </summary>
		float m_movingAverageFramerate;
		const float ADAPTIVE_MOVING_AVERAGE_SMOOTHING = 0.03f;
		/// <summary>
		/// MIN is the longest frame time the average may reach (0.2 s) and MAX the shortest (1/60
		/// s), matching the clamp order in AdapativeSpeedWorkaround.
		/// </summary>
		const float ADAPTIVE_FRAMERATE_MIN = 0.2f;
		const float ADAPTIVE_FRAMERATE_MAX = 1.0f / 60.0f;
		const float ADAPTIVE_YAW_SPEED_AT_MAX = 1200f;
		const float ADAPTIVE_YAW_SPEED_AT_MIN = 1200f;
		const float ADAPTIVE_PITCH_SPEED_AT_MIN = 1f / 2f;
		const float ADAPTIVE_PITCH_SPEED_AT_MAX = 2f;
		/// <summary>
		/// Freelook pitch percentage set by Initialise.
		/// </summary>
		const float STARTING_PITCH = 0.4f;
		
		
		/// <summary>
		/// Duration of the lock-on blend; 0 makes ProcessLockOn jump straight to the target.
		/// </summary>
		float m_lockOnTargetTime = 0.75f;
		
		AnimationCurve m_easingCurve =  AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		/// <summary>
		/// Counts down RE_ALIGN_AFTER_SECS after a run starts; reaching zero enables auto-rotation
		/// and sets m_canKeepTurning.
		/// </summary>
		float m_countdownToReAlign = 0f;
		const float RE_ALIGN_AFTER_SECS = 1.5f;
		
		/// <summary>
		/// Once set, later run starts enable auto-rotation at once instead of waiting for the
		/// countdown.
		/// </summary>
		bool m_canKeepTurning = false;
		
		
		/// <summary>
		/// When set, mouse and touch handlers ignore input and ProcessTouchInput skips the delta
		/// flush.
		/// </summary>
		bool m_disableUserMovement = false;
		bool m_disableAutoRotation = false;
		
		/// <summary>
		/// Non-null while lock-on is active; LateUpdateGameLogicStep tests it to call
		/// ProcessLockOn.
		/// </summary>
		Transform m_lockOnTransform = null;
		GameObject m_lockOnGameObject = null;
		float m_lockOnCurrentTime = 0f;
		float m_lockOnStartingYaw = 0f;
		float m_lockOnStartingPitchT = 0f;
		float m_lockOnTargetPitchT = 0f;
		bool m_lockOnBreakoutViaMovement = false;
		
		/// <summary>
		/// Yaw and pitch accumulators filled by keys, drags and PushInputYawPitchDelta and emptied
		/// by the parameterless ProcessTouchInput.
		/// </summary>
		float m_KeyboardRotDelta = 0.0f;
		float m_KeyboardPitchDelta = 0.0f;
		
		/// <summary>
		/// Gates ProcessTouchInput so input work runs only on frames where Tick reports true.
		/// </summary>
		MovementUtilsAccurateTick ticker = new MovementUtilsAccurateTick(1.0f / 60.0f);

		/// <summary>
		/// Starting settings: yaw -360..360, pitch -30..60, magnitude 1..4 (scaled later by camera
		/// reach, so reach 2 gives 2..8), a fixed height of -0.06 and no horizontal screen offset.
		/// </summary>
		protected CameraModeThirdPerson() : base(eCameraModes.ThirdPerson)
		{				
			m_startingSettings = new CameraSetting();
			m_startingSettings.YawClampsMin = -360.0f;
			m_startingSettings.YawClampsMax = 360.0f;
			
			m_startingSettings.ForcePitchToAlign = false;
			m_startingSettings.PitchClampsMin = -30.0f;
			m_startingSettings.PitchClampsMax = 60.0f;
			
			m_startingSettings.MagnitudeClampsMin = 1.0f;
			m_startingSettings.MagnitudeClampsMax = 4.0f;
			
			
			m_startingSettings.HeightClampsMin = -0.06f;
			m_startingSettings.HeightClampsMax = -0.06f;
			
		    m_startingSettings.OffsetScreenXClampsMin = 0f;
		    m_startingSettings.OffsetScreenXClampsMax = 0f;
			

		}
		
		/// <summary>
		/// The movement controller is created here, so it is null before Awake runs.
		/// </summary>
		protected override void Awake()
		{ 
			base.Awake();
			
			m_movementController = new CameraMovementController();
			
		}
				
		protected override void Start()
		{
			base.Start();
			
			m_cameraBase.SnapTween(m_startingSettings); 
		}
		
		/// <summary>
		/// Defers the reset: the next OnEnter runs Initialise.
		/// </summary>
		public void ResetCamera(float startingYaw)
		{
			m_resetOnEnter = true;
		}
		
		void Initialise()
		{
			m_cameraBase.SnapTween(m_startingSettings); 
			
			m_virtualCamera.SetFreelookPitchPercentage(STARTING_PITCH);
			
			// Freelook yaw is set 180 degrees from the character facing, the same offset
			// RecalculateRPY removes; facing 30 gives a freelook yaw of -150.
			float ogreAngle = CameraMaths.AngleNormaliseSigned(m_cameraBase.GetCameraAnchorComponent().GetCharacterFacingSigned());
			m_virtualCamera.SetFreelookYaw(ogreAngle - 180.0f);
			
			m_virtualCamera.ResetFreelookRigs();
			m_virtualCamera.ResetFreelookComposers();
			
			ResetAutoAlignTimer();
			m_movementController.ResetYawPitchFalloff();
			m_lookatStationaryLastFrame = true;
			
			// The zoom factor is set before forwarding, since ForwardZoomFactorToVirtualCamera
			// also recalculates the distance from it.
			m_cameraBase.ZoomFactor = STARTING_ZOOM_FACTOR;
			ForwardZoomFactorToVirtualCamera(m_cameraBase.ZoomFactor);
			
			m_movementController.ResetYawPitchFalloff();
			// Auto-rotation starts off and is turned on later by the realign countdown or by
			// leaving water.
			EnableAutoRotation(false);
			
			m_virtualCamera.InvalidateCamera();

			m_interationPointPending = false;
			m_invalidateHitsAtEndOfDive = false;
			m_countdownToReAlign = 0f;
			
			m_canKeepTurning = false;
			
			// Any yaw lerp still running is cancelled, so it cannot overwrite the fresh yaw.
			StopLerp();
			
			m_disableUserMovement = false;
			m_disableAutoRotation = false;
		}
		
		
		public override void OnEnter()
		{
			base.OnEnter();
			
			// No finger or mouse owns the camera on entry.
			UsingTouchID = NoTouch;
			
			// Paired with the unsubscription in OnExit; the direct call registers keys before any
			// prompt update arrives.
			GARRAREX.Services.PromptManager.OnPromptsUpdated += UpdateKeyBindings;
			UpdateKeyBindings();
			
			if(m_resetOnEnter)
			{
				Initialise();
				m_resetOnEnter = false;
			}
			
			CheckForNewSpawn();
			ResetAutoAlignTimer();
			m_movementController.ResetYawPitchFalloff();
			m_lookatStationaryLastFrame = true;
			
			// forceUpdate pushes the current zoom and resets the falloff even with no scroll.
			CheckForMouseBasedZoom(Vector2.zero, 0f, true);
			
			EnableAutoRotation(false);

			m_interationPointPending = false;
			
			// The frame-time average restarts at its shortest value, 1/60 s.
			m_movingAverageFramerate = ADAPTIVE_FRAMERATE_MAX;
			
			if(m_disableAutoRotation)
			{
				EnableAutoRotation(false);	
			}
		}
		
		
		public override void OnExit()
		{
			// Unsubscribing first stops UpdateKeyBindings from registering keys again after they
			// are cleared.
			GARRAREX.Services.PromptManager.OnPromptsUpdated -= UpdateKeyBindings;
			GARRAREX.Services.CameraManager.ClearCameraKeys();
			m_movementController.ResetYawPitchFalloff();
			m_countdownToReAlign = 0f;
			m_canKeepTurning = false;
			
			base.OnExit();
		}
		
		public override void ResetMode()
		{}
		
		
		public override void FixedUpdatePhysicsStepTick(float dt)
		{
		}
		
		public override void UpdateGameLogicStep(float dt)
		{
		}
		
		/// <summary>
		/// Order matters: input, angles, motion rules, swimming, pitch shift, lock-on, facing
		/// offset and lerp all write the freelook before Chase and RecalculateRPY read it.
		/// </summary>
		public override void LateUpdateGameLogicStep(float dt)
		{
			AdapativeSpeedWorkaround(dt);
			
			// During a yaw lerp no input is read, so accumulated deltas wait until the lerp ends
			// or is stopped.
			if(!GetDoingLerp())
			{
	   			ProcessTouchInput(dt, Input.mousePosition, Input.GetAxis("Mouse ScrollWheel"), Input.touchCount);
    		}
    		
    		CheckForNewSpawn();
			
			// Refreshes m_angleBetweenLookAtAndTripod for AdjustFacing later in this frame.
			UpDateAngles();
			
			CameraAnchor anchor = m_cameraBase.GetCameraAnchorComponent();
			
			m_currentSwimmingState = anchor.GetAvatarIsSwimming();
		
			if(anchor.GetAnchorInMotion())
			{
				// Runs once per navigation start after the falloff has finished: a run without
				// m_canKeepTurning starts the 1.5 s countdown with auto-rotation off, a run with
				// it turns auto-rotation on, and a walk clears it.
				if(m_movementController.GetCurrentFalloffTime() >= 1f && anchor.GetAvatarStartingToNavigate())
				{
					if(anchor.GetAvatarIsRunning())
					{
						if(!m_canKeepTurning)
						{
							m_countdownToReAlign = RE_ALIGN_AFTER_SECS;
							EnableAutoRotation(false);
						} else
						{
							EnableAutoRotation(true);
						}
					} else
					{
						m_canKeepTurning = false;
						
						EnableAutoRotation(false);
					}
					
					// Clearing the flag keeps this block from running again until the anchor
					// reports a new start.
					anchor.ClearAvatarStartingToNavigate();
				}
				
				// First moving frame after standing still.
				if(m_lookatStationaryLastFrame)
				{
					RestartAutoAlignTimer();
				}
				
				AdjustRecentreYawTime(dt);
				ProcessCountdownToAlign(dt);
				
				m_lookatStationaryLastFrame = false;
			}
			else
			{
				// check for end of diving
				if(anchor.GetAvatarIsDiving())
				{
					// The falloff is reset on every frame of the dive.
					m_movementController.ResetYawPitchFalloff();
					m_invalidateHitsAtEndOfDive = true;
				}
				else 
				{
					if(m_invalidateHitsAtEndOfDive)
					{
						m_virtualCamera.InvalidateHits();
						m_invalidateHitsAtEndOfDive = false;
					}
					// First stationary frame after moving.
					if(!m_lookatStationaryLastFrame)
					{
						m_virtualCamera.SetRecentreYawTime( RE_ALIGN_YAW_FASTER );
					}
					
					// Stopping cancels any pending realign and the keep-turning allowance.
					m_countdownToReAlign = 0f;
					m_canKeepTurning = false;
					
					m_lookatStationaryLastFrame = true;	
				}
			}
			
			if(m_interationPointPending)
			{
				ProcessPendingInteractionPoint();
			}
			
			// Transitions are checked before ProcessPitchShift, so a new spring target takes
			// effect in the same frame.
			ProcessSwimmingTransitions();
			ProcessPitchShift(dt);
			
			// Lock-on comes after the swimming and pitch writes, so its yaw and pitch win;
			// AdjustFacing then uses the angle computed earlier this frame.
			if(m_lockOnTransform)
			{
				ProcessLockOn(dt);
			}
			
			AdjustFacing(dt, false);
			
			// The lerp runs after lock-on, so an active lerp's yaw is the last one written.
			ProcessLerp(dt);
				
			if (m_valmetixReach != Valmetix.Drive.CameraReach)
			{
				m_valmetixReach = Valmetix.Drive.CameraReach;
				ForwardZoomFactorToVirtualCamera(m_cameraBase.ZoomFactor);
			}
				
			// Distance is refreshed before Chase and the angles copied after it, so the camera
			// base sees this frame's result.
			RecalculateActualDistance();
			Valmetix.Drive.Chase(m_virtualCamera, ValmetixLooking(), dt);

			RecalculateRPY();
			
			// Saved last, so the next frame can detect swimming edges.
			m_previousSwimmingState = m_currentSwimmingState;
		}
		
		/// <summary>
		/// True while the mouse owns the camera, or while the owning finger is still among the
		/// current touches.
		/// </summary>
		bool ValmetixLooking()
		{
			if (UsingTouchID == MouseTouch)
				return true;
			else if (UsingTouchID >= 0)
				return FindTouchWithFingerId(UsingTouchID).HasValue;
			else
				return false;
		}

		/// <summary>
		/// A drag cancels the countdown; otherwise it ticks down and at zero turns auto-rotation
		/// on. From 1.5 with dt 0.5 this takes three frames.
		/// </summary>
		void ProcessCountdownToAlign(float dt)
		{
			if(m_movementController.GetIsDragging())
			{
				m_countdownToReAlign = 0f;
			}
			if(m_countdownToReAlign > 0f)
			{
				m_countdownToReAlign = Mathf.Max(0f, m_countdownToReAlign - dt );
				
				if(m_countdownToReAlign <= 0f)
				{
					EnableAutoRotation(true);
					m_canKeepTurning = true;
				}
			}
		}
		
		void CheckForMouseBasedZoom(Vector2 screenPosition, float scrollValue, bool forceUpdate)
		{
			float oldZoomFactor = m_cameraBase.ZoomFactor;
			SetMouseBasedZoom(screenPosition, scrollValue, forceUpdate);
			float newZoomFactor = m_cameraBase.ZoomFactor;
			
			// Exact float comparison: the zoom is forwarded and the falloff reset only when
			// SetMouseBasedZoom changed it, or when forced.
			if(forceUpdate || !oldZoomFactor.Equals(newZoomFactor))
			{
				ForwardZoomFactorToVirtualCamera(m_cameraBase.ZoomFactor);
				m_movementController.ResetYawPitchFalloff();
			}
		}
		
		void CheckForPinchBasedZoom(bool forceUpdate)
		{
			float oldZoomFactor = m_cameraBase.ZoomFactor;
			// Pinch zoom is kept in 0..1, the same range as the keyboard zoom.
			m_cameraBase.ZoomFactor = PinchZoom(m_cameraBase.ZoomFactor, 0f, 1f, m_MinPinchSpeed); 
			float newZoomFactor = m_cameraBase.ZoomFactor;

			if(forceUpdate || !oldZoomFactor.Equals(newZoomFactor))
			{
				ForwardZoomFactorToVirtualCamera(m_cameraBase.ZoomFactor);
				m_movementController.ResetYawPitchFalloff();
		
			}
		}
		
		/// <summary>
		/// The freelook zoom limits are the target settings' magnitude clamps scaled by camera
		/// reach; with 1..4 and reach 1.5 they become 1.5..6.
		/// </summary>
		void ForwardZoomFactorToVirtualCamera(float zoomFactor)
		{
			CameraSetting setting = m_cameraBase.TargetCameraSettings;
			m_virtualCamera.SetFreelookZoom(zoomFactor, setting.MagnitudeClampsMin * Valmetix.Drive.CameraReach,  setting.MagnitudeClampsMax * Valmetix.Drive.CameraReach);
			RecalculateActualDistance();
		}
		
		public override CameraVirtual GetActiveVirtualCamera()
		{
			return m_virtualCamera;
		}
		
		public override void OnMousePress(bool pressed)
		{
			if(!m_disableUserMovement)
			{
				MovementOnMousePress(pressed);
			}
		}
		
		public override void OnMouseDrag(Vector2 delta)
		{
			if(!m_disableUserMovement)
			{
				MovementOnMouseDrag(delta);
			}
		}
		
		/// <summary>
		/// Called per key, so holding a key adds speed times deltaTime once per call into the
		/// accumulators.
		/// </summary>
		public override void OnKey(KeyCode key)
		{
			// Keys act only when there is no current GARRAREX.State and no Panel_Popup is active.
			if (GARRAREX.Services.GameStateManager.GetCurrentState<GARRAREX.State>() == null && !GARRAREX.Services.UIManager.IsActive<Panel_Popup>())
			{
				float deltaTime = Time.deltaTime;
				// Orbit sensitivity drives yaw; pan sensitivity drives zoom and tilt.
				float stiffnessMultiplierOrbit = Mathf.Clamp01(LifeSettings.KbdOrbitSensitivityMultiplier);
				float stiffnessMultiplierPan = Mathf.Clamp01(LifeSettings.KbdPanSensitivityMultiplier);

				var promptManager = GARRAREX.Services.PromptManager;
				GARRAREX.DebugAssert.Assert(promptManager != null, "Prompt manager is not initialized.");
				
				LibraryPrompt promptCameraRight = promptManager.GetPrompt(PromptManager.PromptType.Rotate_Camera_Right);
				LibraryPrompt promptCameraLeft = promptManager.GetPrompt(PromptManager.PromptType.Rotate_Camera_Left);
				LibraryPrompt promptZoomIn = promptManager.GetPrompt(PromptManager.PromptType.Zoom_In);
				LibraryPrompt promptZoomOut = promptManager.GetPrompt(PromptManager.PromptType.Zoom_Out);
				LibraryPrompt promptTiltUp = promptManager.GetPrompt(PromptManager.PromptType.Tilt_Camera_Up);
				LibraryPrompt promptTiltDown = promptManager.GetPrompt(PromptManager.PromptType.Tilt_Camera_Down);
				
				// Right subtracts and left adds yaw; a Lerp3 result of 15 at deltaTime 1/60 moves
				// 0.25 per call.
				if(key == promptCameraRight.Key)
				{
					float yawSpeed = Maths.Lerp3(KeyboardYawBaseSpeedMin, KeyboardYawBaseSpeed, KeyboardYawBaseSpeedMax, stiffnessMultiplierOrbit);
					m_KeyboardRotDelta -= yawSpeed * deltaTime;
				}
				
				if(key == promptCameraLeft.Key)
				{
					float yawSpeed = Maths.Lerp3(KeyboardYawBaseSpeedMin, KeyboardYawBaseSpeed, KeyboardYawBaseSpeedMax, stiffnessMultiplierOrbit);
					m_KeyboardRotDelta += yawSpeed * deltaTime;
				}
				
				// Zoom in passes a negative delta, lowering the zoom factor; zoom out raises it.
				if(key == promptZoomIn.Key)
				{
					float yawSpeed = Maths.Lerp3(KeyboardZoomBaseSpeedMin, KeyboardZoomBaseSpeed, KeyboardZoomBaseSpeedMax, stiffnessMultiplierPan);
					KeyboardZoom(yawSpeed * -1f * deltaTime);
				}
				
				if(key == promptZoomOut.Key)
				{
					float yawSpeed = Maths.Lerp3(KeyboardZoomBaseSpeedMin, KeyboardZoomBaseSpeed, KeyboardZoomBaseSpeedMax, stiffnessMultiplierPan);
					KeyboardZoom(yawSpeed * 1f * deltaTime);
				}

				
				// Tilt up subtracts pitch and tilt down adds.
				if(key == promptTiltUp.Key)
				{
					float yawSpeed = Maths.Lerp3(KeyboardPitchBaseSpeedMin, KeyboardPitchBaseSpeed, KeyboardPitchBaseSpeedMax, stiffnessMultiplierPan);
					m_KeyboardPitchDelta -= yawSpeed * deltaTime;
				}
				
				if(key == promptTiltDown.Key)
				{
					float yawSpeed = Maths.Lerp3(KeyboardPitchBaseSpeedMin, KeyboardPitchBaseSpeed, KeyboardPitchBaseSpeedMax, stiffnessMultiplierPan);
					m_KeyboardPitchDelta += yawSpeed * deltaTime;
				}
			}
		}
		
		/// <summary>
		/// Clamps the zoom factor to 0..1 and sends it with reach-scaled clamps; the distance is
		/// refreshed by the next LateUpdateGameLogicStep.
		/// </summary>
		void KeyboardZoom(float delta)
		{
			CameraSetting setting = m_cameraBase.TargetCameraSettings;
			m_cameraBase.ZoomFactor = Mathf.Clamp(m_cameraBase.ZoomFactor + delta, 0f, 1f); 
			m_virtualCamera.SetFreelookZoom(m_cameraBase.ZoomFactor, setting.MagnitudeClampsMin * Valmetix.Drive.CameraReach, setting.MagnitudeClampsMax * Valmetix.Drive.CameraReach);
		}
		
		public override void EnableHits(bool yes)
		{
			m_virtualCamera.EnableHits(yes);
		}
		
		public override bool GetModeIsImplementedFully()
		{
			return true;
		}
		
		public override bool GetRequiresNearPlaneCuller()
		{
			return true;
		}
		
		/// <summary>
		/// Reloads only the countdown; RestartAutoAlignTimer also reloads m_autoAlignTime.
		/// </summary>
		public void ResetAutoAlignTimer()
		{
			m_autoAlignCountdown = AUTO_ALIGN_TIME;
		}
		
		/// <summary>
		/// One transform serves as both look-at and follow target, since SetFollowTransform does
		/// nothing here.
		/// </summary>
		public override void SetLookAtTransform(Transform transform)
		{
			if (m_virtualCamera)
			{
				m_virtualCamera.SetLookAtTransform(transform);
				m_virtualCamera.SetFollowTransform(transform);
			}
		}
		public override void SetFollowTransform(Transform transform)
		{}
		
		public override void SetDistance(float distance)
		{
			CameraSetting setting = m_cameraBase.TargetCameraSettings;
			m_virtualCamera.SetFreelookZoom(m_cameraBase.ZoomFactor, setting.MagnitudeClampsMin * Valmetix.Drive.CameraReach, setting.MagnitudeClampsMax * Valmetix.Drive.CameraReach);
			RecalculateActualDistance();
		}
		
		/// <summary>
		/// Distance from anchor to the virtual camera, clamped by the camera base.
		/// </summary>
		void RecalculateActualDistance()
		{
			m_cameraBase.SetDistanceClamped((m_cameraBase.GetCameraAnchorComponent().transform.position - m_virtualCamera.transform.position).magnitude);
		}
		
		void RecalculateRPY()
		{
			m_cameraBase.SetRollNoClamp(GetRoll());
			m_cameraBase.SetPitchNoClamp(GetPitch());
			m_cameraBase.SetYawNoClamp(GetYaw() - 180f); //yes we add 180, there is no reason, the lookatsystem thinks forwared is 0... its like everything points backwards, so we have to account for this here
		
			// The physical camera transform follows the virtual camera position.
			m_cameraBase.GetCameraTransform().position = m_virtualCamera.transform.position;
		}
		
		/// <summary>
		/// Turns press, release and drag events into movement controller calls and rotation deltas;
		/// other events only pass the pinch check.
		/// </summary>
		void ProcessTouch(float dt, Vector2 screenPosition, eMouseEvent mouseEvent)
		{
			if (m_disableUserMovement)
				return;
			
			if(GetDoingPinchZoom())
			{
				// A pinch in progress is turned into a fresh press, so the press branch below runs
				// for this position.
				SetCurrentMouseEvent(eMouseEvent.MousePressed);
				ClearDoingPinchZoom();
			}
			
			if(mouseEvent == eMouseEvent.MousePressed)
			{
				m_movementController.ProcessMousePressed(screenPosition);
			
				// Input delta is zeroed on press so nothing carries over into the new drag.
				m_virtualCamera.SetFreelookInputYawPitchDelta(0f, 0f);
				SetCurrentMouseEvent(eMouseEvent.MouseDown);
			}
			else if(mouseEvent == eMouseEvent.MouseRelease)
			{
				m_movementController.ProcessMouseRelease();
				SetCurrentMouseEvent(eMouseEvent.MouseUp);
			}
			else if(mouseEvent == eMouseEvent.MouseDrag)
			{
				float stiffnessMultiplierOrbit = Mathf.Clamp01(LifeSettings.MouseOrbitSensitivityMultiplier);
				float stiffnessMultiplierPan = Mathf.Clamp01(LifeSettings.MouseOrbitSensitivityMultiplier);

				float yawYTarget = MovementSystem.Maths.Lerp3(MouseYawBaseSpeedMin, MouseYawBaseSpeed, MouseYawBaseSpeedMax, stiffnessMultiplierOrbit);

				float pitchYTarget = MovementSystem.Maths.Lerp3(MousePitchBaseSpeedMin, MousePitchBaseSpeed, MousePitchBaseSpeedMax, stiffnessMultiplierPan);

				// The drag delta comes from the movement controller and CameraBase.ScreenDelta.
				var dragDelta = m_movementController.ProcessMouseDrag(dt, screenPosition, CameraBase.ScreenDelta);
				
				// With Valmetix.TouchCamera.On, the drag delta is scaled and replaces the accumulators
				// without dt. Otherwise speed times delta times dt is added to them.
				if (Valmetix.TouchCamera.On)
				{
					m_KeyboardRotDelta = dragDelta.x * Valmetix.TouchCamera.Scale;
					m_KeyboardPitchDelta = dragDelta.y * Valmetix.TouchCamera.Scale;
				}
				else
				{
					// With speed 50, drag x of 2 and dt 1/60, 1.667 is added to the yaw
					// accumulator.
					m_KeyboardRotDelta += yawYTarget * dragDelta.x * dt;
					m_KeyboardPitchDelta += pitchYTarget * dragDelta.y * dt;
				}
			}
		}
		
		/// <summary>
		/// Began maps to MousePressed, Ended and Canceled to MouseRelease, and Moved and Stationary to
		/// MouseDrag.
		/// </summary>
		eMouseEvent TouchPhaseToMouseEvent(TouchPhase touchPhase)
		{
			if (touchPhase == TouchPhase.Began)
				return eMouseEvent.MousePressed;
			else if (touchPhase == TouchPhase.Ended || touchPhase == TouchPhase.Canceled)
				return eMouseEvent.MouseRelease;
			else
				return eMouseEvent.MouseDrag;
		}
		
        /// <summary>
        /// The setter also shows the owner id on the virtual joystick's debug text when a joystick
        /// exists.
        /// </summary>
        int UsingTouchID
		{
			get { return m_UsingTouchId; }
			set 
			{
				m_UsingTouchId = value;
				GARRAREX.Services.UIManager.VirtualJoystick()?.SetDebugText("Camera Finger", value.ToString());
			}
		}

		/// <summary>
		/// Both markers are negative, so ids of 0 or more are real finger ids.
		/// </summary>
		const int NoTouch = -1;
		const int MouseTouch = -2;
		int m_UsingTouchId = NoTouch;

		/// <summary>
		/// First touch whose fingerId matches, or null.
		/// </summary>
		Touch? FindTouchWithFingerId(int fingerId) {
			foreach (Touch touch in Input.touches)
				if (touch.fingerId == fingerId)
					return touch;
			return null;
		}

		/// <summary>
		/// First touch whose fingerId differs; with NoTouch it returns the first touch.
		/// </summary>
		Touch? FindFirstTouchWithoutFingerId(int fingerId) {
			foreach (Touch touch in Input.touches)
				if (touch.fingerId != fingerId)
					return touch;
			return null;
		}
		
		/// <summary>
		/// Claims camera ownership for a finger or the mouse and processes its first event, unless
		/// the input belongs to the joystick or lands on Unity UI.
		/// </summary>
		private void BeginCameraMove(int fingerId, float dt, Vector2 position, eMouseEvent mouseEvent)
		{
			if (LifeSettings.UseVirtualJoystick && GARRAREX.Services.UIManager.VirtualJoystickContains(position))
			{
				int joyFinger = GARRAREX.Services.UIManager.GetFingerBeingUsedByJoystick();
				// Inside the joystick area the camera stays unclaimed when this finger owns the
				// joystick, when the joystick is free, or when the input is the mouse.
				if (joyFinger == fingerId || joyFinger == NoTouch || fingerId == MouseTouch)
					return;
			}

			// With no UI manager the input is always claimed.
			if (!GARRAREX.Services.Ref.UIManager.Exists || !GARRAREX.Services.UIManager.IsInputOverUnityUI(position))
			{
				UsingTouchID = fingerId;
				ProcessTouch(dt, position, mouseEvent);
			}
		}

		private void ContinueCameraMove(int fingerId, float dt, Vector2 position, eMouseEvent mouseEvent)
		{
			// User should only be touching with a single finger to continue
			if (fingerId == UsingTouchID) 
			{
				ProcessTouch(dt, position, mouseEvent);
			}
		}

		/// <summary>
		/// Splits input by touch count: none is mouse, one rotates through the owning finger or
		/// mouse, and two or more pinch-zoom and may also rotate next to the joystick.
		/// </summary>
		void ProcessTouchInput(float dt, Vector2 screenPosition, float scrollValue, int touchCount)
		{ 
			if (!ticker.Tick(dt)) 
				return;

			// Movement still decays through ProcessMouseNoEvents, but the early return leaves the
			// accumulators untouched until user movement is re-enabled.
			if (m_disableUserMovement)
			{
    			ClearDoingPinchZoom();
			
				Vector2 newYawPitch = m_movementController.ProcessMouseNoEvents(dt);
				m_virtualCamera.SetFreelookInputYawPitchDelta(newYawPitch.x, newYawPitch.y);
				
				return;
			}
			
			// Mouse input is synthetic (yuck) - making these appear to touches we don't actually want 
			// if they're not actually touches.  So here we fake a 0 touch count if we're not really
			// touching anywhere.
			if (touchCount == 0)
			{
				// With no real touches, a mouse that is not up counts as one touch, so a held
				// mouse drives the single-touch path.
				if (GetCurrentMouseEvent() == eMouseEvent.MouseUp)
				{
					touchCount = 0;
				}
				else
				{
					touchCount = 1;
				}
				
				if (touchCount == 0)
				{
					// A released mouse gives up ownership.
					UsingTouchID = NoTouch;
				}
			}

			// No touches - this is mouse.
			if (touchCount == 0)
			{
				// Mouse path: no pinch, decaying controller delta and scroll zoom.
				ClearDoingPinchZoom();

				Vector2 newYawPitch = m_movementController.ProcessMouseNoEvents(dt);
				m_virtualCamera.SetFreelookInputYawPitchDelta(newYawPitch.x, newYawPitch.y);
				
				CheckForMouseBasedZoom(screenPosition, scrollValue, false);
			}
			// One touch - we're rotating.
			else if (touchCount == 1)
			{
				// Ownership is taken only on a press: mouse button 0 held with no touches, or the
				// first touch in its Began phase.
				if (UsingTouchID == NoTouch)
				{
					if (Input.touchCount == 0)
					{
						if (Input.GetMouseButton(0))
						{
							// MouseDown matches none of ProcessTouch's branches, so this call
							// claims the mouse and later frames act on GetCurrentMouseEvent.
							BeginCameraMove(MouseTouch, dt, Input.mousePosition, eMouseEvent.MouseDown);
						}
					}
					else 
					{
						Touch touch = Input.touches[0];
						if (touch.phase == TouchPhase.Began)
							BeginCameraMove(touch.fingerId, dt, touch.position, TouchPhaseToMouseEvent(touch.phase));
					}
				}
				// To keep with the original mouse approach, we'll still allow the mouse
				// to operate when the user doesn't have a finger down - this makes the camera
				// appear to operate like the mouse.  This should only be done if they don't start
				// with any finger down though.
				else if (UsingTouchID == MouseTouch)
				{
					ContinueCameraMove(MouseTouch, dt, Input.mousePosition, GetCurrentMouseEvent());
				}
				else
				{
					// We only care about actual events on current touch.
					Touch? touch = FindTouchWithFingerId(UsingTouchID);

					if (touch.HasValue)
					{
						ContinueCameraMove(touch.Value.fingerId, dt, touch.Value.position, TouchPhaseToMouseEvent(touch.Value.phase));
					}
				}
			}
			// Pinch zoom & rotate
			// Since pinch zoom + tap is smart, if you're using a joystick, we allow you to pinch zoom &
			// still rotate the camera while operating the joystick.
			else if (touchCount >= 2)
			{
				int joyFinger = GARRAREX.Services.UIManager.GetFingerBeingUsedByJoystick();
				
				// Pinch and rotate together when two fingers include one on the joystick, or three
				// fingers with none on it; other counts only pinch.
				if (VirtualJoystickHandler.ShouldUse() && ((touchCount == 2 && joyFinger != NoTouch) || (touchCount == 3 && joyFinger == NoTouch)))
				{
					CheckForPinchBasedZoom(false);

					// With no owner, the first finger not on the joystick is taken as the
					// candidate.
					Touch? touch = UsingTouchID < 0 ? 
						FindFirstTouchWithoutFingerId(joyFinger) : 
						FindTouchWithFingerId(UsingTouchID);
						
					if (!touch.HasValue)
					{
						// The accumulators are flushed and the method returns, skipping the
						// zeroing below.
						ProcessTouchInput();
						return;
					}
					
					if (touch.Value.phase == TouchPhase.Began)
					{
						BeginCameraMove(touch.Value.fingerId, dt, touch.Value.position, TouchPhaseToMouseEvent(touch.Value.phase));
					}
					// Stop one of our touches! We lost a finger, we cannot use this touch any longer. Another one 
					// might become available.
					else if (touch.Value.phase == TouchPhase.Ended || touch.Value.phase == TouchPhase.Canceled) 
					{
						// The owner finger lifted, so ownership is released before flushing;
						// another finger can claim on a later Began.
						UsingTouchID = NoTouch;
						
						ProcessTouchInput();
						
						return;
					}
										
					ContinueCameraMove(touch.Value.fingerId, dt, touch.Value.position, TouchPhaseToMouseEvent(touch.Value.phase));
				}
				else
				{
					CheckForPinchBasedZoom(false);
				}							
				// Zeroed here and then overwritten by the accumulator flush below.
				m_virtualCamera.SetFreelookInputYawPitchDelta(0.0f, 0.0f);
			}
			
			ProcessTouchInput();
		}
		
		/// <summary>
		/// Every flush, including one with zero deltas, turns auto-rotation off and restarts the
		/// align timer.
		/// </summary>
		void ProcessTouchInput()
		{
			m_virtualCamera.SetFreelookInputYawPitchDelta(m_KeyboardRotDelta, m_KeyboardPitchDelta);
							
			EnableAutoRotation(false);
			RestartAutoAlignTimer();
			
			m_KeyboardRotDelta = 0.0f;
			m_KeyboardPitchDelta = 0.0f;
		}
		
		/// <summary>
		/// External deltas join the same accumulators and are sent on the next flush.
		/// </summary>
		public void PushInputYawPitchDelta(float yaw, float pitch)
		{
			m_KeyboardRotDelta += yaw;
			m_KeyboardPitchDelta += pitch;
		}
		
		/// <summary>
		/// While all auto-rotation is disabled recentring is forced off and the remembered state is
		/// kept.
		/// </summary>
		public void EnableAutoRotation(bool yes)
		{
			if(m_disableAutoRotation)
			{
				m_virtualCamera.SetFreelookRecentre(false, false, false);
			}
			else
			{
				m_virtualCamera.SetFreelookRecentre(yes, false, false);
				m_autoRotationEnabled = yes;
			}
		}
		
		
		void ProcessSwimmingTransitions()
		{
			// Edge test from the two flags: entering water eases pitch from its current percentage
			// toward 0.8 with auto-rotation off; leaving stops the shift and turns auto-rotation
			// on.
			bool transisitioningIn = m_currentSwimmingState && !m_previousSwimmingState;
			bool transisitioningOut = !m_currentSwimmingState && m_previousSwimmingState;

			if(transisitioningIn)
			{
				m_pitchAdjust = true;
				m_pitchAdjustSpring.SetCurrent(m_virtualCamera.GetFreelookPitchPercentage());
				m_pitchAdjustSpring.SetTarget(0.8f);
				
				EnableAutoRotation(false);
			}
			else if(transisitioningOut)
			{
				m_pitchAdjust = false;	
				
				EnableAutoRotation(true);
			}
		}
		
		void ProcessPitchShift(float dt)
		{
			if(m_pitchAdjust)
			{
				m_pitchAdjustSpring.Update(dt);
				
				m_virtualCamera.SetFreelookPitchPercentage(m_pitchAdjustSpring.GetCurrent());
				
				// The shift ends within 0.01 of its target or as soon as the user moves the
				// camera.
				if(m_pitchAdjustSpring.IsNearTarget(0.01f) || m_movementController.GetDoingUserMovement())
				{
					StopPitchShift();
				}
				
			}
		}
		
		void StopPitchShift()
		{
			m_pitchAdjust = false;
		}
		
		
		void RestartAutoAlignTimer()
		{
			m_autoAlignTime = AUTO_ALIGN_TIME;
			m_autoAlignCountdown = m_autoAlignTime;
		}
		
		/// <summary>
		/// Counts down m_autoAlignCountdown and turns auto-rotation on when it reaches zero.
		/// </summary>
		void ProcessAutoAlign(float dt)
		{
			if(m_autoAlignCountdown > 0f)
			{
				m_autoAlignCountdown = Mathf.Max(0f, m_autoAlignCountdown - dt);
				
				if(m_autoAlignCountdown <= 0f)
				{
					EnableAutoRotation(true);	
				}
			}
		}
		
		/// <summary>
		/// The same slower time is used for yaw and pitch recentring.
		/// </summary>
		void AdjustRecentreYawTime(float dt)
		{
			m_realignTime = RE_ALIGN_YAW_SLOWER;
			
			m_virtualCamera.SetRecentreYawTime( m_realignTime );
			m_virtualCamera.SetRecentrePitchTime( m_realignTime );
		}
		
		/// <summary>
		/// Folds the facing angle into -90..90 and maps it to a screen offset within 1 ± 0.1; 120
		/// folds to 60, giving t 0.667 and 1.0667, and -150 folds to -30, giving 0.9667.
		/// </summary>
		void AdjustFacing(float dt, bool snap)
		{
			m_perpendicularAngle = m_angleBetweenLookAtAndTripod;
			if(m_perpendicularAngle > 90f)
			{
				m_perpendicularAngle = 180f - m_perpendicularAngle;
			}
			else if(m_perpendicularAngle < -90f)
			{
				m_perpendicularAngle = -180f - m_perpendicularAngle;
			}
			
			
			// Mathf.Sign returns 1 for 0, but the change is then 0, so the offset stays 1.0.
			float sign = Mathf.Sign(m_perpendicularAngle);
			
			m_shiftPercentT = Mathf.Abs(m_perpendicularAngle) / 90.0f;
			float sizeOfChange = Mathf.Lerp(0f, 0.1f, m_shiftPercentT);
			float shiftPercent = 1.0f + sign * sizeOfChange;
			
			// Snap jumps the smoothed value; otherwise it moves toward the target by dt.
			if(snap)
			{
				m_shiftPercent.Snap(shiftPercent);
			}
			else
			{
				m_shiftPercent.SetTarget(shiftPercent);
				m_shiftPercent.Update(dt);
			}		
			
			m_virtualCamera.SetFreelookScreenOffsetPercent(m_shiftPercent.GetCurrent(), 1f);
		}
		
		public override float GetRoll()
		{
			return m_virtualCamera.GetFreelookRoll();
		}
		
		public override float GetPitch()
		{
			return m_virtualCamera.GetFreelookPitch();
		}
		
		public override float GetYaw()
		{
			return m_virtualCamera.GetFreelookYaw();
		}
		
		/// <summary>
		/// Only the yaw is applied here.
		/// </summary>
		public override void SetSpawn(float yaw, float distance)
		{
			m_virtualCamera.SetFreelookYaw(yaw);
		}
		
		/// <summary>
		/// Signed angle from the character facing to the freelook yaw, both normalised, for
		/// AdjustFacing.
		/// </summary>
		void UpDateAngles()
		{
			CameraAnchor dressCharacterCameraAnchor = m_cameraBase.GetCameraAnchorComponent();
			float playerFacingAngle = CameraMaths.AngleNormaliseSigned(dressCharacterCameraAnchor.GetCharacterFacingSigned());
			float ourAngle = m_virtualCamera.GetFreelookYaw();
			m_angleBetweenLookAtAndTripod = CameraMaths.AngleBetweenSigned(playerFacingAngle, ourAngle);
		}
		
		public override bool GetInterestedInSceneInteratctionEvents()
		{
			return true;
		}
		
		public override void SetSceneInteractionEvent(GARRAREX.InputHandler.HitData.eHitType hitEventType, Vector3 position)
		{
			// Only interactable hits set a pending point; any other hit type clears it.
			if(hitEventType == GARRAREX.InputHandler.HitData.eHitType.Interactable)
			{
				m_interationPointPending = true;
				m_interationPointPosition = position;
			}
			else
			{
				m_interationPointPending = false;
			}
		}
		
		/// <summary>
		/// The point stays pending and is checked every frame until the anchor comes within
		/// INTERACTION_IGNORE_DISTANCE.
		/// </summary>
		void ProcessPendingInteractionPoint()
		{
			CameraAnchor anchor = m_cameraBase.GetCameraAnchorComponent();
			float sqrDistance = (anchor.GetPosition() - m_interationPointPosition).sqrMagnitude;
			
			if(sqrDistance < INTERACTION_IGNORE_DISTANCE * INTERACTION_IGNORE_DISTANCE)
			{
				EnableAutoRotation(false);
				
				m_interationPointPending = false;	
			}
		}
		
		public override void SetYaw(float yaw)
		{
			m_virtualCamera.SetFreelookYaw(yaw);
		}
		
		public override void SetPitch(float pitch)
		{
		}
		
		public void SetSettleCamera()
		{
			m_virtualCamera.InvalidateCamera();
		}
		
		/// <summary>
		/// Starts a 0.75 s yaw lerp from the current freelook yaw to the character facing, with
		/// auto-rotation off.
		/// </summary>
		public override void SetAlignToFrontOfTargetSmooth()
		{
			CameraAnchor dressCharacterCameraAnchor = m_cameraBase.GetCameraAnchorComponent();
			float playerFacingAngle = CameraMaths.AngleNormaliseSigned(dressCharacterCameraAnchor.GetCharacterFacingSigned());
			
			float ourAngle = m_virtualCamera.GetFreelookYaw();
			
			m_lerpStartYaw = ourAngle;
			m_lerpEndYaw = playerFacingAngle;
			
			// The fraction done is 1 - timer/0.75; at a timer of 0.375 it is 0.5.
			m_lerpStartTimerOneOver = 1f / 0.75f;
			m_lerpTimer = 0.75f;
			
			EnableAutoRotation(false);
		}
		
		public override void SnapAlignToFrontOfTarget()
		{
			CameraAnchor dressCharacterCameraAnchor = m_cameraBase.GetCameraAnchorComponent();
			float playerFacingAngle = CameraMaths.AngleNormaliseSigned(dressCharacterCameraAnchor.GetCharacterFacingSigned());
			
			m_virtualCamera.SetFreelookYaw(playerFacingAngle);	
			
			EnableAutoRotation(false);
		}
		
		public override void SnapAlignToRearOfTarget()
		{
			CameraAnchor dressCharacterCameraAnchor = m_cameraBase.GetCameraAnchorComponent();
			// The rear yaw is the facing minus 180, normalised.
			float playerFacingAngle = CameraMaths.AngleNormaliseSigned(dressCharacterCameraAnchor.GetCharacterFacingSigned() - 180f);
			
			m_virtualCamera.SetFreelookYaw(playerFacingAngle);	
			
			EnableAutoRotation(false);
		}
		
		/// <summary>
		/// Falls back to the look-at transform and does nothing if neither exists.
		/// </summary>
		public void SnapFace(Transform targetTransform = null)
		{
			if(targetTransform == null)
			{
				targetTransform = m_virtualCamera.GetLookAtTransform();
			}
			
			if(targetTransform != null)
			{
				float faceAngle = targetTransform.eulerAngles.y;
				faceAngle = CameraMaths.AngleNormaliseSigned(faceAngle);
				
				m_virtualCamera.SetFreelookYaw(faceAngle);
				
				EnableAutoRotation(false);
			}
		}
		
		public override void SetAlignToRearOfTargetSmooth()
		{
			CameraAnchor dressCharacterCameraAnchor = m_cameraBase.GetCameraAnchorComponent();
			float playerFacingAngle = CameraMaths.AngleNormaliseSigned(dressCharacterCameraAnchor.GetCharacterFacingSigned());
			
			float ourAngle = m_virtualCamera.GetFreelookYaw();
			
			m_lerpStartYaw = ourAngle;
			// Same as the front version but the lerp ends at facing minus 180.
			m_lerpEndYaw = playerFacingAngle - 180f;
			
			m_lerpStartTimerOneOver = 1f / 0.75f;
			
			m_lerpTimer = 0.75f;
			
			EnableAutoRotation(false);
		}
		
		public override void SetAlignToAngleSmooth(float targetYaw)
		{
			float ourAngle = m_virtualCamera.GetFreelookYaw();
			// The start is the freelook yaw minus 180, the same offset RecalculateRPY applies.
			float ourAngleMinus = ourAngle - 180f;
			
			m_lerpStartYaw = ourAngleMinus;
			m_lerpEndYaw = targetYaw;
			
			m_lerpStartTimerOneOver = 1f / 0.75f;
			
			m_lerpTimer = 0.75f;
			
			EnableAutoRotation(false);
		}
		
		public void SetAlignToPitchYaw (float pitch, float targetYaw, bool snap)
		{
			// Sets up the same 0.75 s yaw lerp as SetAlignToAngleSmooth.
			float ourAngle = m_virtualCamera.GetFreelookYaw();
			float ourAngleMinus = ourAngle - 180f;
			
			m_lerpStartYaw = ourAngleMinus;
			m_lerpEndYaw = targetYaw;
			
			m_lerpStartTimerOneOver = 1f / 0.75f;
			
			m_lerpTimer = 0.75f;
			
			EnableAutoRotation(false);
		}
		
		void ProcessLerp(float dt)
		{
			if(m_lerpTimer > 0f)
			{
				// Any user movement cancels the lerp.
				if(m_movementController.GetDoingUserMovement())
				{
					StopLerp();
				}
				else
				{
					// The remaining fraction goes through m_easingCurve and then m_TweenFunction;
					// at half time both ease-in-out curves return 0.5, so the yaw is start plus
					// half the signed delta.
					float tEased = m_easingCurve.Evaluate(1f - (m_lerpTimer * m_lerpStartTimerOneOver));
					
					float angleDelta = CameraMaths.AngleBetweenSigned(m_lerpStartYaw, m_lerpEndYaw);
					
					float angleToUse = m_TweenFunction.Evaluate(tEased);
					float yawAngle = angleToUse * angleDelta + m_lerpStartYaw;
					
					m_virtualCamera.SetFreelookYaw(yawAngle);
					
					m_lerpTimer = Mathf.Max( 0f, m_lerpTimer - dt);
				}
			}
		}
		
		bool GetDoingLerp()
		{
			return m_lerpTimer > 0f;
		}
		
		void StopLerp()
		{
			m_lerpTimer = 0f;
		}
		
		/// <summary>
		/// The first virtual camera snap settles the yaw that UpDateAngles reads; the second
		/// applies the snapped screen offset.
		/// </summary>
		public override void Snap()
		{
			m_pitchAdjustSpring.Snap();
			m_virtualCamera.Snap();

			UpDateAngles();
			AdjustFacing(1.0f / 60.0f, true);
			
			m_virtualCamera.Snap();
		}

		public void SnapBehind(bool resetYaw, bool resetPitch)
		{
			// Forcing MouseUp and running one zero-touch input pass takes the no-touch path and
			// releases mouse ownership, if the ticker allows the pass.
			SetCurrentMouseEvent(eMouseEvent.MouseUp);

			ProcessTouchInput(1.0f / 60.0f, Vector2.zero, 0f, 0);
			m_movementController.ResetYawPitchFalloff();

			m_virtualCamera.SetFreelookRecentre(resetYaw, resetPitch, true);
			m_virtualCamera.SetFreelookPitchPercentage(0.5f);

			m_pitchAdjustSpring.Snap(0.5f);
			
			// A zero angle makes AdjustFacing snap the offset to 1.0.
			m_angleBetweenLookAtAndTripod = 0.0f;

			AdjustFacing(1.0f / 60.0f, true);
			
			m_virtualCamera.Snap();
		}
		
		public void DisableUserMovement(bool yes)
		{
			m_disableUserMovement = yes;
		}
		
		public void DisableAllAutoRotation(bool yes)
		{
			//overide yes to be true for the time being because we cant seem to disable the slowdown at the moment
			yes = true;
			
			m_disableAutoRotation = yes;
			
			EnableAutoRotation(!yes && m_autoRotationEnabled);
		}
		
		/// <summary>
		/// Sets freelook axis speeds from a moving average of unscaled frame time; at timeScale 1
		/// an average of 1/60 and a frame of 1/30 become 0.01717.
		/// </summary>
		void AdapativeSpeedWorkaround(float dt)
		{
			float multiplier = Time.timeScale;
			
			// Skipped when time is paused, which would otherwise divide by zero.
			if (multiplier > 0)
			{
				m_movingAverageFramerate += ((dt / multiplier) - m_movingAverageFramerate) * ADAPTIVE_MOVING_AVERAGE_SMOOTHING;
				m_movingAverageFramerate = Mathf.Clamp(m_movingAverageFramerate, ADAPTIVE_FRAMERATE_MAX, ADAPTIVE_FRAMERATE_MIN);
			}
			
			float yawValue = (Valmetix.TouchCamera.On ? Valmetix.ServerTuning.Camera.yaw_axis : ADAPTIVE_YAW_SPEED_AT_MIN / 60.0f) / m_movingAverageFramerate;
			// Pitch speed is (2/60) over the average: 2 at 60 fps and 1 at 30 fps, clamped to
			// 0.5..2.
			float pitchValue = (2.0f / 60.0f) / m_movingAverageFramerate;
			
			// With touch camera on, yaw uses server tuning and its bounds; otherwise the clamp
			// bounds are both 1200, so yaw speed comes out as 1200.
			if (Valmetix.TouchCamera.On)
				yawValue = Mathf.Clamp(yawValue, Valmetix.ServerTuning.Camera.yaw_min, Valmetix.ServerTuning.Camera.yaw_max);
			else
				yawValue = Mathf.Clamp(yawValue, ADAPTIVE_YAW_SPEED_AT_MIN, ADAPTIVE_YAW_SPEED_AT_MIN);
			
			pitchValue = Mathf.Clamp(pitchValue, ADAPTIVE_PITCH_SPEED_AT_MIN, ADAPTIVE_PITCH_SPEED_AT_MAX);

			m_virtualCamera.SetFreelookAxisSpeeds(yawValue, pitchValue);
		}

		
		/// <summary>
		/// Any earlier helper object is destroyed and a new one placed at the position becomes the
		/// lock-on target.
		/// </summary>
		public void EnableLockOnViaPosition(Vector3 position, float pitchT, float time, bool breakOutViaMovement, bool snap)
		{
			if(m_lockOnGameObject)
			{
				GameObject.Destroy(m_lockOnGameObject);
			}
			m_lockOnGameObject = new GameObject("CameraLockOn");
			m_lockOnGameObject.transform.localPosition = position;
			
			EnableLockOnViaTransform(m_lockOnGameObject.transform, pitchT, time, breakOutViaMovement, snap);
		}
		
		/// <summary>
		/// Needs an active lock-on, since it writes through m_lockOnTransform.
		/// </summary>
		public void SetLockOnPosition(Vector3 position)
		{
			m_lockOnTransform.position = position;
		}
		
		public Vector2 GetLockOnScreenPosition()
		{
			// The y axis is flipped so the origin is at the top of the screen.
			Vector2 screenSpacePosition = m_cameraBase.GetPhysicalCamera().GetUnityCamera().WorldToScreenPoint(m_lockOnTransform.position);
			screenSpacePosition.y = Screen.height - screenSpacePosition.y;

			return screenSpacePosition;
		}

		/// <summary>
		/// Snap sets a zero blend time, so ProcessLockOn jumps to the target and the camera is
		/// settled at once; otherwise the blend runs over time from the current yaw and pitch
		/// percentage.
		/// </summary>
		public void EnableLockOnViaTransform(Transform transform, float pitchT, float time, bool breakOutViaMovement, bool snap)
		{
			m_lockOnTransform = transform;
			
			if(snap)
			{
				m_virtualCamera.Snap();

				m_lockOnStartingYaw = m_virtualCamera.GetFreelookYaw();
				m_lockOnStartingPitchT = pitchT;
				
				m_lockOnTargetPitchT = pitchT;
				
				m_lockOnCurrentTime = 0f;
				m_lockOnTargetTime = 0f;
				
				ProcessLockOn(1.0f / 60.0f);
				
				m_virtualCamera.Snap();
				UpDateAngles();
				AdjustFacing(1.0f / 60.0f, true);
				Snap();
			}
			else
			{
				m_lockOnStartingYaw = m_virtualCamera.GetFreelookYaw();
				m_lockOnStartingPitchT = m_virtualCamera.GetFreelookPitchPercentage();
				
				m_lockOnTargetPitchT = pitchT;
				
				m_lockOnCurrentTime = 0f;
				m_lockOnTargetTime = time;
				
				m_lockOnBreakoutViaMovement = breakOutViaMovement;
				
				// User movement stays enabled only when movement may break the lock-on.
				DisableUserMovement(!breakOutViaMovement);
				DisableAllAutoRotation(true);
			}
		}
		
		/// <summary>
		/// Read each ProcessLockOn; true lets user movement end the lock-on.
		/// </summary>
		public void EnableLockOnBreakout(bool yes)
		{
			m_lockOnBreakoutViaMovement = yes;
		}
		
		public void DisableLockOn(bool snap)
		{
			if(snap)
			{
				m_virtualCamera.Snap();
				UpDateAngles();
				AdjustFacing(1.0f / 60.0f, true);
				m_virtualCamera.Snap();
			}
			
			// Unity destroys objects at the end of the frame. Clearing m_lockOnTransform here
			// stops ProcessLockOn from running.
			if(m_lockOnGameObject)
			{
				GameObject.Destroy(m_lockOnGameObject);
				m_lockOnGameObject = null;
			}
			m_lockOnTransform = null;
			
			// Auto-rotation and user movement are released after the target is cleared.
			DisableAllAutoRotation(false);
			DisableUserMovement(false);	
		}
		
		/// <summary>
		/// Unity's object-to-bool conversion is false for null or destroyed objects.
		/// </summary>
		public bool GetIsDoingLockOn() { return m_lockOnTransform;}
		
		/// <summary>
		/// Yaw aims from the virtual camera toward the target; during a blend Mathf.LerpAngle takes
		/// the shortest way, so with time 1.0 and 0.5 s elapsed the ease-in-out factor is 0.5,
		/// halfway.
		/// </summary>
		void ProcessLockOn(float dt)
		{
			float targetYaw = CameraMaths.YawFromVector(m_lockOnTransform.position - m_virtualCamera.transform.position);
			float targetPitchT = m_lockOnTargetPitchT;
			
			if(m_lockOnTargetTime != 0)
			{
				m_lockOnCurrentTime += dt;
				
				float factor = m_easingCurve.Evaluate(m_lockOnCurrentTime / m_lockOnTargetTime);
				
				targetYaw = Mathf.LerpAngle(m_lockOnStartingYaw, targetYaw, factor);
				targetPitchT = Mathf.Lerp(m_lockOnStartingPitchT, m_lockOnTargetPitchT, factor);

				// When the factor reaches 1, the blend time becomes 0 and later frames track the
				// target directly.
				if(factor >= 1f)
				{
					//we're done now
					m_lockOnTargetTime = 0;
				}
			}
			
			m_virtualCamera.SetFreelookYaw(targetYaw);
			m_virtualCamera.SetFreelookPitchPercentage(targetPitchT);
			
			// Auto-rotation and user movement are disabled again every frame while locked on.
			if(!m_disableAutoRotation)
			{
				DisableAllAutoRotation(true);
			}
			
			if(!m_lockOnBreakoutViaMovement)
			{
				DisableUserMovement(true);
			}
			
			// Breakout ends the lock-on from inside this call, clearing m_lockOnTransform for
			// later frames.
			if(m_lockOnBreakoutViaMovement && m_movementController.GetDoingUserMovement())
			{
				DisableLockOn(false);
			}
		}
		
		/// <summary>
		/// Clears the camera keys and registers the six current prompt keys, so rebinding replaces
		/// the old keys.
		/// </summary>
		private void UpdateKeyBindings()
		{
			GARRAREX.Services.CameraManager.ClearCameraKeys();

			var promptManager = GARRAREX.Services.PromptManager;
			GARRAREX.DebugAssert.Assert(promptManager != null, "Prompt manager is not initialized.");
			
			LibraryPrompt promptCameraLeft = promptManager.GetPrompt(PromptManager.PromptType.Rotate_Camera_Left);
			LibraryPrompt promptCameraRight = promptManager.GetPrompt(PromptManager.PromptType.Rotate_Camera_Right);
			LibraryPrompt promptTiltUp = promptManager.GetPrompt(PromptManager.PromptType.Tilt_Camera_Up);
			LibraryPrompt promptTiltDown = promptManager.GetPrompt(PromptManager.PromptType.Tilt_Camera_Down);
			LibraryPrompt promptZoomIn = promptManager.GetPrompt(PromptManager.PromptType.Zoom_In);
			LibraryPrompt promptZoomOut = promptManager.GetPrompt(PromptManager.PromptType.Zoom_Out);
			
			GARRAREX.Services.CameraManager.RegisterCameraKey(promptCameraLeft.Key);
			GARRAREX.Services.CameraManager.RegisterCameraKey(promptCameraRight.Key);
			GARRAREX.Services.CameraManager.RegisterCameraKey(promptTiltUp.Key);
			GARRAREX.Services.CameraManager.RegisterCameraKey(promptTiltDown.Key);
			GARRAREX.Services.CameraManager.RegisterCameraKey(promptZoomIn.Key);
			GARRAREX.Services.CameraManager.RegisterCameraKey(promptZoomOut.Key);
		}
}
}
