/*
 * Drives one camera rig: it holds yaw, pitch, roll, distance and height, clamps them against the
 * live CameraSetting and writes them to the look-at (anchor) transform and to its own transform.
 * Awake collects every ICameraMode under this object into a CameraModeManager and registers with
 * the camera manager service. Start binds the parent anchor, resolves the physical camera,
 * subscribes to screen events, enters the starting mode and then deactivates the object. Each
 * FixedUpdate ticks the modes and rewrites the transforms, and LateUpdate advances the CameraTween
 * and refreshes the horizontal projection offset. While a tween runs, TargetCameraSettings reads
 * and writes the tween's target instead of the live settings.
 */
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Tech;
using static GARRAREX.Main;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CameraSystem2;

public sealed class CameraBase : MonoBehaviour, ICameraBase
{
	/// <summary>
	/// Key passed to the camera manager in Start when this camera is assigned to its type.
	/// </summary>
	public string m_name = "";

	/// <summary>
	/// Name used to look up, enable and disable the physical camera; SwapPhysicalCamera rewrites
	/// it.
	/// </summary>
	public string m_physicalCameraName = "";

	[ReadOnly]
	[SerializeField]
	private eCameraType m_cameraType;

	[ReadOnly]
	[SerializeField]
	private eCameraExclusiveType m_exclusiveType = eCameraExclusiveType.SupportsExclusive;

	private CameraModeManager m_modeManager;

	/// <summary>
	/// endEnum marks "no mode"; Snap, hit status and the projection refresh all skip mode work
	/// while it holds. It is copied from the mode manager only in LateUpdate, so after PushMode or
	/// PopMode it lags until that frame's LateUpdate.
	/// </summary>
	[ReadOnly]
	[SerializeField]
	private eCameraModes m_currentMode = eCameraModes.endEnum;

	private eCameraModes m_startingMode;

	/// <summary>
	/// Live settings; the tween is built around this instance in Awake, and every clamp below reads
	/// from it.
	/// </summary>
	public CameraSetting m_currentSettings = new CameraSetting();

	[ReadOnly]
	[SerializeField]
	private CameraTween m_cameraTween;

	[ReadOnly]
	[SerializeField]
	private float m_currentMagnitude = 1f;

	[SerializeField]
	[Header("Orientation")]
	[ReadOnly]
	private float m_currentRoll;

	[SerializeField]
	[ReadOnly]
	private float m_currentPitch;

	[SerializeField]
	[ReadOnly]
	private float m_currentYaw;

	[SerializeField]
	[Header("Distance")]
	[ReadOnly]
	private float m_currentHeight;

	/// <summary>
	/// Zoom position in [0,1] used to interpolate each min/max pair (offset, align angles, height,
	/// distance); Awake starts it at 1.
	/// </summary>
	private float m_zoomMultiplier;

	/// <summary>
	/// Reference aspect: the multiplier is this divided by the real aspect, so a 4:3 screen gives
	/// exactly 1.
	/// </summary>
	private const float m_defaultOffsetAspect = 4f / 3f;

	private float m_currentOffsetAspectMultiplier = 1f;

	/// <summary>
	/// Static and shared by every instance: the cached screen size and its reciprocals, recomputed
	/// only when Screen size changes.
	/// </summary>
	private static Vector2 m_screenDelta = Vector2.zero;

	private static (int, int) m_screenSize = (0, 0);

	[ReadOnly]
	[SerializeField]
	[Header("Legacy")]
	public LayerMask m_CollisionMask = default(LayerMask);

	[ReadOnly]
	[SerializeField]
	private Transform m_lookAtTransform;

	/// <summary>
	/// Set whenever a new look-at transform is forwarded; reported by GetLookAtChanged.
	/// </summary>
	private bool m_lookAtChanged;

	[ReadOnly]
	[SerializeField]
	private Transform m_cameraBaseTransform;

	[SerializeField]
	[ReadOnly]
	private CameraPhysical m_physicalCamera;

	/// <summary>
	/// Cached offset, field of view and clip planes from the last projection rebuild, compared in
	/// OnOrientationChange so the matrix is rebuilt only when one of them changes.
	/// </summary>
	private float m_lastScreenOffset;

	private float m_previousFOV;

	private float m_previousNearClipPlane;

	private float m_previousFarClipPlane;

	private LayerMask m_hitsLayerMask;

	/// <summary>
	/// Makes the next OnOrientationChange rebuild the projection even when no cached value differs;
	/// cleared after that rebuild.
	/// </summary>
	private bool m_forceRefreshOffset;

	[ReadOnly]
	[SerializeField]
	private CameraAnchor m_cameraAnchor;

	private static List<UnityEngine.EventSystems.RaycastResult> m_unityEventSystemRaycastResults = new List<UnityEngine.EventSystems.RaycastResult>(10);

	private Brivator.AreaSettings.LookAtObject m_lookAtObjectComponent;

	/// <summary>
	/// World position captured at the start of Update, before this frame's game-logic step.
	/// </summary>
	private Vector3 m_previousPosition = Vector3.zero;

	private float m_fallOffDuration = 1f;

	/// <summary>
	/// OnEnable and CenterCamera both set this to 2.
	/// </summary>
	private float m_FalloffTime = 1f;

	/// <summary>
	/// Raised by the snap paths and OnEnable and cleared at the end of LateUpdate, so a request
	/// stays visible for the rest of the frame.
	/// </summary>
	private bool m_snapAtEndOfFrame;

	private PointerEventData m_unityPointerEventData;

	public string Name => m_name;

	public static Vector2 ScreenDelta => m_screenDelta;

	public static (int, int) ScreenSize => m_screenSize;

	public bool DoingTween => m_cameraTween.GetDoingTween;

	/// <summary>
	/// Clamped on write: 1.4 is stored as 1 and -0.2 as 0.
	/// </summary>
	public float ZoomFactor
	{
		get
		{
			return m_zoomMultiplier;
		}
		set
		{
			m_zoomMultiplier = Mathf.Clamp01(value);
		}
	}

	public float ForceXRotationTargetAngle => m_cameraTween.AutoAlignYawTargetAngle;

	public float ForceYRotationTargetAngle => m_cameraTween.AutoAlignPitchTargetAngle;

	public bool ForceYawAlign => m_cameraTween.AutoAlignYaw;

	public bool ForcePitchAlign => m_cameraTween.AutoAlignPitch;

	public float FalloffDuration => m_fallOffDuration;

	public float FalloffTime
	{
		get
		{
			return m_FalloffTime;
		}
		set
		{
			m_FalloffTime = value;
		}
	}

	/// <summary>
	/// Write-only; lets callers force one projection rebuild.
	/// </summary>
	public bool ForceRefreshOffset
	{
		set
		{
			m_forceRefreshOffset = value;
		}
	}

	public LayerMask HitsLayerMask => m_hitsLayerMask;

	public CameraPhysical PhysicalCamera => m_physicalCamera;

	public eCameraType CameraType => m_cameraType;

	public float Distance
	{
		get
		{
			return m_currentMagnitude;
		}
		set
		{
			m_currentMagnitude = value;
		}
	}

	public float Height
	{
		get
		{
			return m_currentHeight;
		}
		set
		{
			m_currentHeight = value;
		}
	}

	public float Roll
	{
		get
		{
			return m_currentRoll;
		}
		set
		{
			m_currentRoll = value;
		}
	}

	public float Pitch
	{
		get
		{
			return m_currentPitch;
		}
		set
		{
			m_currentPitch = value;
		}
	}

	public float Yaw
	{
		get
		{
			return m_currentYaw;
		}
		set
		{
			m_currentYaw = value;
		}
	}

	public Transform m_Target
	{
		get
		{
			return m_lookAtTransform;
		}
		set
		{
			m_lookAtTransform = value;
		}
	}

	public Transform m_Transform
	{
		get
		{
			return m_cameraBaseTransform;
		}
		set
		{
			m_cameraBaseTransform = value;
		}
	}

	/// <summary>
	/// During a tween, reads and writes go to the tween's end settings, so a caller changes where
	/// the camera is heading; otherwise they go straight to the live settings.
	/// </summary>
	public CameraSetting TargetCameraSettings
	{
		get
		{
			if (!m_cameraTween.GetDoingTween)
			{
				return m_currentSettings;
			}
			return m_cameraTween.TweenTargetCameraSettings;
		}
		set
		{
			if (m_cameraTween.GetDoingTween)
			{
				m_cameraTween.TweenTargetCameraSettings = value;
			}
			else
			{
				m_currentSettings = value;
			}
		}
	}

	/// <summary>
	/// Always the live settings, tween or not.
	/// </summary>
	public CameraSetting CurrentCameraSettings
	{
		get
		{
			return m_currentSettings;
		}
		set
		{
			m_currentSettings = value;
		}
	}

	/// <summary>
	/// The tween and mode manager must exist before modes are registered and before the camera
	/// manager can reach this camera. The hits mask holds only the layer at index 24, looked up by
	/// its name.
	/// </summary>
	private void Awake()
	{
		m_cameraBaseTransform = base.transform;
		m_previousPosition = base.gameObject.transform.position;
		m_hitsLayerMask = LayerMask.GetMask(new string[1] { LayerMask.LayerToName(24) });
		m_zoomMultiplier = 1f;
		// Requires a parent transform; with none, transform.parent is null and this throws.
		m_cameraAnchor = base.transform.parent.GetComponent<CameraAnchor>();
		m_lookAtObjectComponent = GetComponent<Brivator.AreaSettings.LookAtObject>();
		m_unityPointerEventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
		m_cameraTween = new CameraTween(this, m_currentSettings);
		m_modeManager = new CameraModeManager();
		// GetComponentsInChildren also returns modes on this object itself, and each one is
		// registered.
		ICameraMode[] componentsInChildren = GetComponentsInChildren<ICameraMode>();
		foreach (ICameraMode mode in componentsInChildren)
		{
			m_modeManager.RegisterModeComponent(mode);
		}
		GARRAREX.Services.CameraManager.RegisterCamera(this);
	}

	/// <summary>
	/// Forwarding first makes the anchor the look-at target, which UpdateTransforms needs. The
	/// starting angles are then read from the anchor.
	/// </summary>
	private void Start()
	{
		ForwardLookAtAndTripodTransformsToModes(m_cameraAnchor.transform, m_cameraBaseTransform);
		// eulerAngles come back in [0,360), so a pitch of -10 reads as 350; the later clamps take
		// angles from -360 to 360.
		Vector3 eulerAngles = m_cameraAnchor.transform.eulerAngles;
		m_currentYaw = eulerAngles.y;
		m_currentPitch = eulerAngles.x;
		m_currentRoll = eulerAngles.z;
		m_physicalCamera = GARRAREX.Services.CameraManager.GetPhysicalCamera(m_physicalCameraName);
		// The physical camera starts disabled; OnEnable turns it on once this object is activated.
		GARRAREX.Services.CameraManager.EnablePhysicalCamera(m_physicalCameraName, yes: false);
		GARRAREX.Services.CameraManager.SetCameraForGivenType(m_cameraType, m_name);
		GARRAREX.Services.UIManager.OnOrientationChanged += OnOrientationScreenSizeChanged;
		GARRAREX.Services.UIManager.OnScreenSizeChanged += OnOrientationScreenSizeChanged;
		UpdateOffsetAspectMultiplier();
		m_modeManager.ReplaceCurrentMode(m_startingMode);
		UpdateTransforms();
		// The rig is left inactive until something activates it; OnDisable then disables the
		// physical camera again.
		base.gameObject.SetActive(value: false);
	}

	private void OnDestroy()
	{
		// Each service is touched only while its Ref reports that it exists.
		if (GARRAREX.Services.Ref.UIManager.Exists)
		{
			GARRAREX.Services.UIManager.OnScreenSizeChanged -= OnOrientationScreenSizeChanged;
			GARRAREX.Services.UIManager.OnOrientationChanged -= OnOrientationScreenSizeChanged;
		}
		if (GARRAREX.Services.Ref.CameraManager.Exists)
		{
			GARRAREX.Services.CameraManager.UnregisterCamera(this);
		}
	}

	/// <summary>
	/// Unity runs OnEnable before Start, so on the first enable the physical camera is still
	/// unresolved unless one was serialized, and this check skips it.
	/// </summary>
	private void OnEnable()
	{
		if (m_physicalCamera != null)
		{
			GARRAREX.Services.CameraManager.EnablePhysicalCamera(m_physicalCameraName, yes: true);
		}
		GARRAREX.Services.CameraManager.SetCameraWithInputFocus(m_cameraType);
		// Re-enabling restarts the falloff at 2, retargets highlighting and requests an
		// end-of-frame snap.
		m_FalloffTime = 2f;
		SetHasInteractionHighlight();
		m_snapAtEndOfFrame = true;
	}

	public void SetHasInteractionHighlight()
	{
		// Retargets highlighting only when the system exists and the physical camera is active.
		if (GARRAREX.Services.Ref.InteractionHighlightSystem.Exists && (bool)m_physicalCamera && m_physicalCamera.isActiveAndEnabled)
		{
			GARRAREX.Services.InteractionHighlightSystem.SetTargetCamera(m_physicalCamera.GetUnityCamera());
		}
	}

	private void OnDisable()
	{
		if (m_physicalCamera != null && GARRAREX.Services.Ref.CameraManager.Exists)
		{
			GARRAREX.Services.CameraManager.EnablePhysicalCamera(m_physicalCameraName, yes: false);
		}
	}

	private void FixedUpdate()
	{
		FixedUpdatePhysicsStepTick(Time.fixedDeltaTime);
	}

	private void Update()
	{
		// Outside the Frontend app state, the viewport is forced back to full screen every frame.
		if (GARRAREX.Services.Ref.Main.Exists && GARRAREX.Services.Main.AppState != Main.eAppState.Frontend && (bool)m_physicalCamera && m_physicalCamera.isActiveAndEnabled)
		{
			m_physicalCamera.GetUnityCamera().rect = new Rect(0f, 0f, 1f, 1f);
		}
		m_previousPosition = base.gameObject.transform.position;
		UpdateGameLogicStep(Time.deltaTime);
	}

	private void LateUpdate()
	{
		LateUpdateGameLogicStep(Time.deltaTime);
	}

	/// <summary>
	/// Modes tick and take their physics step first, so UpdateTransforms writes the angles they
	/// changed in this same step.
	/// </summary>
	private void FixedUpdatePhysicsStepTick(float dt)
	{
		CameraModeManager modeManager = GetModeManager();
		modeManager.Tick(dt);
		modeManager.FixedUpdatePhysicsStepTick(dt);
		UpdateTransforms();
	}

	private void UpdateGameLogicStep(float dt)
	{
		m_modeManager.UpdateGameLogicStep(dt);
	}

	/// <summary>
	/// Order per frame: refresh the mode type, advance the tween, run the modes' late step, push
	/// hit status to the anchor, recompute the aspect multiplier, refresh the projection, then
	/// clear the snap request.
	/// </summary>
	private void LateUpdateGameLogicStep(float dt)
	{
		m_currentMode = m_modeManager.GetCurrentModeType;
		m_cameraTween.UpdateTween(dt);
		m_modeManager.LateUpdateGameLogicStep(dt);
		if ((bool)m_cameraAnchor && m_currentMode != eCameraModes.endEnum)
		{
			m_cameraAnchor.SetCameraHitStatus(m_modeManager.GetCurrentMode().GetCameraHitStatus());
		}
		UpdateOffsetAspectMultiplier();
		OnOrientationChange();
		if (m_snapAtEndOfFrame)
		{
			m_snapAtEndOfFrame = false;
		}
	}

	public eCameraModes GetCurrentModeType()
	{
		return m_currentMode;
	}

	public bool CleanStackAndSetMode(eCameraModes modeType)
	{
		return m_modeManager.CleanStackAndSetMode(modeType);
	}

	public bool ReplaceCurrentMode(eCameraModes modeType)
	{
		return m_modeManager.ReplaceCurrentMode(modeType);
	}

	public bool PushMode(eCameraModes modeType)
	{
		return m_modeManager.PushMode(modeType);
	}

	public bool PopMode()
	{
		return m_modeManager.PopMode();
	}

	public ICameraMode GetCurrentMode()
	{
		return m_modeManager.GetCurrentMode();
	}

	public ICameraMode GetMode(eCameraModes modeType)
	{
		return m_modeManager.GetMode(modeType);
	}

	/// <summary>
	/// Returns default(T), which is null for reference types, when the mode is missing or is not a
	/// T.
	/// </summary>
	public T GetMode<T>(eCameraModes modeType)
	{
		ICameraMode mode = GetMode(modeType);
		if (mode is T)
		{
			return (T)mode;
		}
		return default(T);
	}

	/// <summary>
	/// The NoClamp setters only normalise to a signed angle; the next UpdateTransforms still clamps
	/// against the settings.
	/// </summary>
	public void SetYawNoClamp(float yaw)
	{
		Yaw = CameraMaths.AngleNormaliseSigned(yaw);
	}

	public void SetPitchNoClamp(float pitch)
	{
		Pitch = CameraMaths.AngleNormaliseSigned(pitch);
	}

	public void SetRollNoClamp(float roll)
	{
		Roll = CameraMaths.AngleNormaliseSigned(roll);
	}

	public void SetDistanceNoClamp(float distance)
	{
		Distance = distance;
	}

	public void SetHeightNoClamp(float height)
	{
		Height = height;
	}

	/// <summary>
	/// For example, with magnitude clamps 2..10, 12 becomes 10.
	/// </summary>
	public void SetDistanceClamped(float distance)
	{
		Distance = Mathf.Clamp(distance, m_currentSettings.MagnitudeClampsMin, m_currentSettings.MagnitudeClampsMax);
	}

	public void SetHeightClamped(float height)
	{
		Height = Mathf.Clamp(height, m_currentSettings.HeightClampsMin, m_currentSettings.HeightClampsMax);
	}

	/// <summary>
	/// Yaw is clamped as given, without first being normalised as pitch and roll are.
	/// </summary>
	public void SetYawClamped(float yaw)
	{
		m_currentYaw = CameraMaths.ClampAngleMinus360To360(yaw, m_currentSettings.YawClampsMin, m_currentSettings.YawClampsMax);
	}

	public void SetPitchClamped(float pitch)
	{
		m_currentPitch = CameraMaths.ClampAngleMinus360To360(CameraMaths.AngleNormaliseSigned(pitch), m_currentSettings.PitchClampsMin, m_currentSettings.PitchClampsMax);
	}

	public void SetRollClamped(float roll)
	{
		m_currentRoll = CameraMaths.ClampAngleMinus360To360(CameraMaths.AngleNormaliseSigned(roll), m_currentSettings.RollClampsMin, m_currentSettings.RollClampsMax);
	}

	/// <summary>
	/// Moves each angle to the middle of its clamps, e.g. yaw -60..60 gives 0 and pitch 10..50
	/// gives 30. It then calls LateUpdate directly, so the tween advances by another Time.deltaTime
	/// inside this call.
	/// </summary>
	public void CenterCamera()
	{
		m_currentYaw = Mathf.Lerp(m_currentSettings.YawClampsMin, m_currentSettings.YawClampsMax, 0.5f);
		m_currentPitch = Mathf.Lerp(m_currentSettings.PitchClampsMin, m_currentSettings.PitchClampsMax, 0.5f);
		m_currentRoll = Mathf.Lerp(m_currentSettings.RollClampsMin, m_currentSettings.RollClampsMax, 0.5f);
		m_FalloffTime = 2f;
		LateUpdate();
	}

	/// <summary>
	/// Uses a plain Mathf.Clamp with no angle wrapping and writes the rotation onto the rig's own
	/// transform; the next UpdateTransforms resets that local rotation to identity and rotates the
	/// anchor instead.
	/// </summary>
	public void ResetToSafeZone()
	{
		if (!(m_cameraBaseTransform == null))
		{
			m_currentYaw = Mathf.Clamp(m_currentYaw, m_currentSettings.YawClampsMin, m_currentSettings.YawClampsMax);
			m_currentPitch = Mathf.Clamp(m_currentPitch, m_currentSettings.PitchClampsMin, m_currentSettings.PitchClampsMax);
			m_currentRoll = Mathf.Clamp(m_currentRoll, m_currentSettings.RollClampsMin, m_currentSettings.RollClampsMax);
			m_cameraBaseTransform.localRotation = Quaternion.Euler(new Vector3(m_currentPitch, m_currentYaw, m_currentRoll));
		}
	}

	private static void CalculateScreenDelta()
	{
		if (m_screenSize.Item1 != Screen.width || m_screenSize.Item2 != Screen.height)
		{
			m_screenSize.Item1 = Screen.width;
			m_screenSize.Item2 = Screen.height;
			// For a width of 1920, x becomes 1/1920, about 0.00052.
			m_screenDelta.x = 1f / m_screenSize.Item1;
			m_screenDelta.y = 1f / m_screenSize.Item2;
		}
	}

	private void UpdateOffsetAspectMultiplier()
	{
		CalculateScreenDelta();
		// For 1920x1080, the aspect is 1.778, so the multiplier is 1.333/1.778 = 0.75; a
		// zero-sized screen falls back to 4/3.
		if (!(m_screenSize.Item1 == 0f) && m_screenSize.Item2 != 0)
		{
			m_currentOffsetAspectMultiplier = m_defaultOffsetAspect / ((float)m_screenSize.Item1 / m_screenSize.Item2);
		}
		else
		{
			m_currentOffsetAspectMultiplier = m_defaultOffsetAspect;
		}
	}

	public CameraSetting CloneCameraSettings()
	{
		return m_currentSettings.Clone();
	}

	public CameraSetting CloneTweenCameraSettings()
	{
		return m_cameraTween.TweenTargetCameraSettings.Clone();
	}

	/// <summary>
	/// During a tween this clones the destination settings, so the smooth setters below build on
	/// where the camera is heading.
	/// </summary>
	public CameraSetting CloneCurrentCameraSettings()
	{
		if (!DoingTween)
		{
			return CloneCameraSettings();
		}
		return CloneTweenCameraSettings();
	}

	public void StartTweenTimeBased(float time, CameraSetting endSettings)
	{
		m_cameraTween.StartTweenTimeBased(time, endSettings);
	}

	public void StartTweenTimeBased(float time, CameraSetting endSettings, Transform endTransform)
	{
		m_cameraTween.StartTweenTimeBased(time, endSettings, endTransform);
	}

	/// <summary>
	/// A zero-length tween plus the end-of-frame snap request.
	/// </summary>
	public void SnapTween(CameraSetting endSettings)
	{
		m_cameraTween.StartTweenTimeBased(0f, endSettings);
		m_snapAtEndOfFrame = true;
	}

	public void SnapTween(CameraSetting endSettings, Transform endTransform)
	{
		m_cameraTween.StartTweenTimeBased(0f, endSettings, endTransform);
		m_snapAtEndOfFrame = true;
	}

	public void SetTweenFacingBias(float facingAngle)
	{
		m_cameraTween.BiasYaw = facingAngle;
	}

	public void OnMousePress(bool pressed)
	{
		m_modeManager.OnMousePress(pressed);
	}

	public void OnMouseDrag(Vector2 delta)
	{
		m_modeManager.OnMouseDrag(delta);
	}

	public void OnKey(KeyCode key)
	{
		m_modeManager.OnKey(key);
	}

	public float GetNearClipPlane()
	{
		return m_physicalCamera.GetUnityCamera().nearClipPlane;
	}

	public float GetFarClipPlane()
	{
		return m_physicalCamera.GetUnityCamera().farClipPlane;
	}

	/// <summary>
	/// Screen and orientation events force a rebuild even if the computed offset is unchanged.
	/// </summary>
	private void OnOrientationScreenSizeChanged()
	{
		m_forceRefreshOffset = true;
		OnOrientationChange();
	}

	private void OnOrientationChange()
	{
		eCameraModes currentModeType = GetCurrentModeType();
		if (!(m_physicalCamera == null) && m_physicalCamera.isActiveAndEnabled && currentModeType != eCameraModes.endEnum)
		{
			// Example: min offset 0, max 1 and zoom 0.5 give 0.5; on a 1920x1080 screen that
			// becomes 0.5 * -(1920/3) * 0.75 = -240.
			float screenOffset = (m_currentSettings.m_MaxOffset - m_currentSettings.m_MinOffset) * m_zoomMultiplier + m_currentSettings.m_MinOffset;
			screenOffset *= -Screen.width / 3f * m_currentOffsetAspectMultiplier;
			Camera unityCamera = m_physicalCamera.GetUnityCamera();
			// Rebuilds only when the offset moves beyond Mathf.Approximately, field of view or a
			// clip plane changes, or a refresh was forced.
			if (!Mathf.Approximately(m_lastScreenOffset, screenOffset) || m_previousFOV != unityCamera.fieldOfView || m_previousNearClipPlane != unityCamera.nearClipPlane || m_previousFarClipPlane != unityCamera.farClipPlane || m_forceRefreshOffset)
			{
				m_lastScreenOffset = screenOffset;
				m_previousFOV = unityCamera.fieldOfView;
				m_previousNearClipPlane = unityCamera.nearClipPlane;
				m_previousFarClipPlane = unityCamera.farClipPlane;
				CameraMaths.UpdateUnityCameraProjectionMatrix(new Vector2(m_lastScreenOffset, 0f), m_physicalCamera.GetUnityCamera());
				m_forceRefreshOffset = false;
			}
		}
	}

	/// <summary>
	/// Interpolates each pair by zoom, e.g. height clamps 1..5 at zoom 0.25 give 2. The align
	/// targets use the same m_MinX/m_MaxX and m_MinY/m_MaxY fields that UpdateTransforms uses as
	/// yaw and pitch limits.
	/// </summary>
	public void CalculateRotationHeightDistance()
	{
		m_cameraTween.AutoAlignYawTargetAngle = (m_currentSettings.m_MaxX - m_currentSettings.m_MinX) * m_zoomMultiplier + m_currentSettings.m_MinX;
		m_cameraTween.AutoAlignPitchTargetAngle = (m_currentSettings.m_MaxY - m_currentSettings.m_MinY) * m_zoomMultiplier + m_currentSettings.m_MinY;
		m_currentHeight = (m_currentSettings.HeightClampsMax - m_currentSettings.HeightClampsMin) * m_zoomMultiplier + m_currentSettings.HeightClampsMin;
		m_currentMagnitude = (m_currentSettings.MagnitudeClampsMax - m_currentSettings.MagnitudeClampsMin) * m_zoomMultiplier + m_currentSettings.MagnitudeClampsMin;
		OnOrientationChange();
	}

	/// <summary>
	/// Passes the snap to the current mode's active virtual camera and does nothing when no mode is
	/// current.
	/// </summary>
	private void Snap(Vector3 newPosition, float roll, float pitch, float yaw)
	{
		if (m_currentMode != eCameraModes.endEnum)
		{
			CameraVirtual activeVirtualCamera = m_modeManager.GetCurrentMode().GetActiveVirtualCamera();
			if (activeVirtualCamera != null)
			{
				activeVirtualCamera.Snap(newPosition, roll, pitch, yaw);
			}
		}
	}

	/// <summary>
	/// Besides storing the target, it starts a zero-length tween to the live settings and rebuilds
	/// the transforms, so the rig jumps to the new target.
	/// </summary>
	public void ForwardLookAtAndTripodTransformsToModes(Transform lookAtTransform, Transform tripodTransform)
	{
		m_lookAtTransform = lookAtTransform;
		m_lookAtChanged = true;
		m_modeManager.ForwardLookAtAndTripodTransformsToModes(lookAtTransform, tripodTransform);
		m_cameraTween.StartTweenTimeBased(0f, m_currentSettings);
		UpdateTransforms();
	}

	public bool GetLookAtChanged()
	{
		return m_lookAtChanged;
	}

	public Transform GetLookAtTransform()
	{
		return m_lookAtTransform;
	}

	public Transform GetCameraTransform()
	{
		return m_cameraBaseTransform;
	}

	public CameraAnchor GetCameraAnchorComponent()
	{
		return m_cameraAnchor;
	}

	public Brivator.AreaSettings.LookAtObject GetLookAtObjectComponent()
	{
		return m_lookAtObjectComponent;
	}

	public eCameraExclusiveType GetCameraExclusiveType()
	{
		return m_exclusiveType;
	}

	public eCameraType GetCameraType()
	{
		return m_cameraType;
	}

	/// <summary>
	/// Roll is clamped to the Z limits, pitch to Y and yaw to X, then the target is rotated. With
	/// the anchor as the target (the parent, as set in Start), the final local position sits Height
	/// above and Distance behind along the anchor's axes, e.g. (0, 2, -5).
	/// </summary>
	public void UpdateTransforms()
	{
		Roll = CameraMaths.ClampAngleMinus360To360(Roll, CurrentCameraSettings.m_MinZ, CurrentCameraSettings.m_MaxZ);
		Pitch = CameraMaths.ClampAngleMinus360To360(Pitch, CurrentCameraSettings.m_MinY, CurrentCameraSettings.m_MaxY);
		Yaw = CameraMaths.ClampAngleMinus360To360(Yaw, CurrentCameraSettings.m_MinX, CurrentCameraSettings.m_MaxX);
		m_Target.localRotation = Quaternion.Euler(Pitch, Yaw, Roll);
		m_Transform.position = m_Target.position;
		m_Transform.localPosition = new Vector3(0f, Height, 0f - Distance);
		m_Transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
	}

	public CameraPhysical GetPhysicalCamera()
	{
		return m_physicalCamera;
	}

	/// <summary>
	/// Snaps the tween, then the active virtual camera when a mode is current, and requests an
	/// end-of-frame snap.
	/// </summary>
	public void Snap()
	{
		m_cameraTween.Snap();
		if (m_currentMode != eCameraModes.endEnum)
		{
			CameraVirtual activeVirtualCamera = m_modeManager.GetCurrentMode().GetActiveVirtualCamera();
			if ((bool)activeVirtualCamera)
			{
				activeVirtualCamera.Snap();
			}
		}
		m_snapAtEndOfFrame = true;
	}

	public void CancelPendingYawAlignTween()
	{
		m_cameraTween.CancelPendingYawAlign();
	}

	/// <summary>
	/// The old camera is disabled under its own Name before the new one is resolved and enabled
	/// according to startEnabled.
	/// </summary>
	public void SwapPhysicalCamera(string camName, bool startEnabled)
	{
		CameraPhysical physicalCamera = m_physicalCamera;
		if (physicalCamera != null)
		{
			GARRAREX.Services.CameraManager.EnablePhysicalCamera(physicalCamera.Name, yes: false);
		}
		m_physicalCamera = GARRAREX.Services.CameraManager.GetPhysicalCamera(camName);
		m_physicalCameraName = camName;
		GARRAREX.Services.CameraManager.EnablePhysicalCamera(camName, startEnabled);
	}

	/// <summary>
	/// Setting min and max to the same value pins the zoom interpolation: (8-8)*zoom+8 is 8 at any
	/// zoom. It is reached over a 0.75 s tween.
	/// </summary>
	public void SetDistanceSmooth(float distance)
	{
		CameraSetting cameraSetting = CloneCurrentCameraSettings();
		cameraSetting.MagnitudeClampsMax = distance;
		cameraSetting.MagnitudeClampsMin = distance;
		StartTweenTimeBased(0.75f, cameraSetting);
	}

	public void SetHeightSmooth(float height)
	{
		CameraSetting cameraSetting = CloneCurrentCameraSettings();
		cameraSetting.HeightClampsMax = height;
		cameraSetting.HeightClampsMin = height;
		StartTweenTimeBased(0.75f, cameraSetting);
	}

	public void SetScreenOffsetSmooth(float offset)
	{
		CameraSetting cameraSetting = CloneCurrentCameraSettings();
		cameraSetting.OffsetScreenXClampsMax = offset;
		cameraSetting.OffsetScreenXClampsMin = offset;
		StartTweenTimeBased(0.75f, cameraSetting);
	}

	public Vector3 GetCameraPositionRelativeToPlayer()
	{
		// Needs a live avatar from the LifeClient service.
		return base.transform.position - GARRAREX.Services.LifeClient.LiveAvatar.transform.position;
	}

	public void EnableHits(bool yes)
	{
		// Unlike Snap, this calls the current mode without first checking m_currentMode against
		// endEnum.
		m_modeManager.GetCurrentMode().EnableHits(yes);
	}

	public void DisableLookAtComponentIfAttached()
	{
		if ((bool)m_lookAtObjectComponent)
		{
			m_lookAtObjectComponent.enabled = false;
			m_lookAtObjectComponent.transform.localRotation = Quaternion.identity;
		}
	}

	public void SetFocusAndScreenOffset(bool disableLookAtComponent, CameraFocusSetting focusSettings, CameraFocusSetting.eFocus focusType, float screenOffset)
	{
		if (disableLookAtComponent)
		{
			DisableLookAtComponentIfAttached();
		}
		// With null focus settings, only the look-at component step can run; the offset goes to
		// the target settings and forces a projection rebuild.
		if (focusSettings != null)
		{
			focusSettings.SetCameraFocus(m_cameraType, focusType);
			TargetCameraSettings.Offset = screenOffset;
			ForceRefreshOffset = true;
		}
	}

	public void StopTween(bool snapToFinish)
	{
		if (DoingTween)
		{
			m_cameraTween.StopTween(snapToFinish);
		}
	}

	public void SimpleTween(float time, float distance, float height, float yaw, float pitch, float roll)
	{
		// Forces yaw and pitch alignment on a clone of the target settings; a time of 0 snaps
		// instead of tweening.
		CameraSetting cameraSetting = CloneCurrentCameraSettings();
		cameraSetting.ForceYawToAlign = true;
		cameraSetting.ForceYawAngle = yaw;
		cameraSetting.ForcePitchToAlign = true;
		cameraSetting.ForcePitchAngle = pitch;
		cameraSetting.Distance = distance;
		cameraSetting.Height = height;
		if (time == 0f)
		{
			SnapTween(cameraSetting);
		}
		else
		{
			StartTweenTimeBased(time, cameraSetting);
		}
	}

	public void SimpleTween(float time, float yaw, float pitch, float roll)
	{
		CameraSetting cameraSetting = CloneCurrentCameraSettings();
		cameraSetting.ForceYawToAlign = true;
		cameraSetting.ForceYawAngle = yaw;
		cameraSetting.ForcePitchToAlign = true;
		cameraSetting.ForcePitchAngle = pitch;
		if (time == 0f)
		{
			SnapTween(cameraSetting);
		}
		else
		{
			StartTweenTimeBased(time, cameraSetting);
		}
	}

	/// <summary>
	/// The Snap overloads with angles route through SimpleTween with time 0, so they snap via
	/// SnapTween.
	/// </summary>
	public void Snap(float yaw, float pitch, float roll)
	{
		SimpleTween(0f, yaw, pitch, roll);
	}

	public void Snap(float distance, float height, float yaw, float pitch, float roll)
	{
		SimpleTween(0f, distance, height, yaw, pitch, roll);
	}

	public Quaternion GetRotation()
	{
		return base.transform.rotation;
	}

	public Vector3 GetTripodPosition()
	{
		return GetPhysicalCamera().GetUnityCamera().transform.position;
	}

	/// <summary>
	/// Falls back to the physical camera's position when there is no anchor.
	/// </summary>
	public Vector3 GetLookAtPosition()
	{
		CameraAnchor cameraAnchorComponent = GetCameraAnchorComponent();
		if (cameraAnchorComponent != null)
		{
			return cameraAnchorComponent.transform.position;
		}
		return GetTripodPosition();
	}

	public float CalculateDistanceFromAnchorToCamera()
	{
		// With an unscaled anchor after UpdateTransforms, height 3 and distance 4 give 5.
		return (m_cameraBaseTransform.position - m_lookAtTransform.position).magnitude;
	}

	public void SetNextBrainBlendIsImmediate(bool yes = true)
	{
		CameraPhysical physicalCamera = GetPhysicalCamera();
		if ((bool)physicalCamera)
		{
			physicalCamera.SetNextBrainBlendIsImmediate(yes);
		}
	}

	public CameraModeManager GetModeManager()
	{
		return m_modeManager;
	}

	/// <summary>
	/// Example: left 100, right 500, percent 0.5 and screen width 1000 give an offset of 200 and x
	/// = 0.3; top 0, bottom 200 and screen height 1000 give y = 0.2.
	/// </summary>
	public static void OffsetCameraProjectionByViewport(Camera camera, float screenWidth, float screenHeight, float viewportLeft, float viewportRight, float viewportTop, float viewportBottom, float percent)
	{
		percent = Mathf.Clamp01(percent);
		float width = Mathf.Abs(viewportRight - viewportLeft);
		Mathf.Abs(viewportTop - viewportBottom);
		float offset = width * percent;
		float x = (viewportLeft + offset) / screenWidth;
		float y = (viewportBottom - viewportTop) / screenHeight;
		CameraMaths.UpdateUnityCameraProjectionMatrix(new Vector2(x, y), camera);
	}
}
