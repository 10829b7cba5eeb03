/*
 * MonoBehaviour wrapping a Unity Camera and its CinemachineBrain as one named physical camera.
 * Awake caches both components and any legacy camera components on the object, hooks brain events
 * and switches off the first NearPlaneCuller found in its children. It then registers itself with
 * the CameraManager and asks the manager to disable it by name; OnDestroy reverses this if the
 * manager still exists. Enabling or disabling this component turns the camera and the brain on or
 * off together. The legacy getters return cached components and log a warning when the game area
 * is not Legacy.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

namespace CameraSystem2
{
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(CinemachineBrain))]
	public sealed class CameraPhysical : MonoBehaviour
	{
		[SerializeField]
		private string m_name = "";

		[SerializeField]
		private eGameArea m_gameArea = eGameArea.Unassigned;

		private Camera m_unityCamera = null;
		private CinemachineBrain m_cinemachineBrain = null;
		private NearPlaneCuller m_nearplaneCuller = null;

		// pointers to legacy components used if we are in legacy mode
		// in - "Legacy Camera Mode"
		private OrbitCameraPhotoMode m_legacyOrbitCameraPhotoMode = null;
		private PhotoModeCamera m_legacyPhotoModeCamera = null;
		private CameraAutoCorrect m_legacyCameraAutoCorrect = null;
		private CameraCollision m_legacyCameraCollision = null;
		private CameraOrbit m_legacyCameraOrbit = null;
		private Brivator.AreaSettings.LookAtObject m_legacyLookAtObject = null;
		private bool m_legacyCamera = false;

		public string Name { get { return m_name; } }

		private void Awake()
		{
			m_unityCamera = GetComponent<Camera>();
			m_cinemachineBrain = GetComponent<CinemachineBrain>();

			//register any callbacks we are interested in
			m_cinemachineBrain.m_CameraCutEvent.AddListener(CameraBrainCutEvent);
			m_cinemachineBrain.m_CameraActivatedEvent.AddListener(CameraActivatedEventCallback);

			// we will know which one we are safely after our last refactor
			m_legacyOrbitCameraPhotoMode = GetComponent<OrbitCameraPhotoMode>();
			m_legacyPhotoModeCamera = GetComponent<PhotoModeCamera>();
			m_legacyCameraAutoCorrect = GetComponent<CameraAutoCorrect>();
			m_legacyCameraCollision = GetComponent<CameraCollision>();
			m_legacyCameraOrbit = GetComponent<CameraOrbit>();
			m_legacyLookAtObject = GetComponent<Brivator.AreaSettings.LookAtObject>();

			// Legacy mode depends only on the serialized game area, not on which legacy components
			// were found.
			m_legacyCamera = m_gameArea == eGameArea.Legacy;

			// we want to get the near plane culler to prevent the camera from rendering through objects when following
			NearPlaneCuller[] nearPalneCullerTypes = gameObject.GetComponentsInChildren<NearPlaneCuller>(true);
			// Only the first culler is used, and inactive ones count because
			// GetComponentsInChildren is passed true. It starts switched off by deactivating its
			// GameObject.
			if (nearPalneCullerTypes.Length > 0)
			{
				m_nearplaneCuller = nearPalneCullerTypes[0];
				if (m_nearplaneCuller)
				{
					EnableNearPlaneCuller(false);
				}
			}

			// we need to register this camera as a physical type and then disable it
			GARRAREX.Services.CameraManager.RegisterPhysicalCamera(this);
			// The manager receives the instance when registering, but the enable call addresses
			// the camera by m_name.
			GARRAREX.Services.CameraManager.EnablePhysicalCamera(m_name, false);
		}

		private void OnDestroy()
		{
			// On destroy, the camera is disabled before it is unregistered, and only if the
			// manager still exists.
			if (GARRAREX.Services.Ref.CameraManager.Exists)
			{
				GARRAREX.Services.CameraManager.EnablePhysicalCamera(m_name, false);
				GARRAREX.Services.CameraManager.UnregisterPhysicalCamera(this);
			}
		}

		private void OnEnable()
		{
			if(m_unityCamera && m_cinemachineBrain)
			{
				m_unityCamera.enabled = true;
				m_cinemachineBrain.enabled = true;
			}
		}

		private void OnDisable()
		{
			if (m_unityCamera && m_cinemachineBrain)
			{
				m_unityCamera.enabled = false;
				m_cinemachineBrain.enabled = false;
			}
		}

		//
		// Access
		//
		public Camera GetUnityCamera() { return m_unityCamera; }
		public CinemachineBrain GetBrain() { return m_cinemachineBrain; }
		public NearPlaneCuller GetNearPlaneCuller() { return m_nearplaneCuller; }

		public bool GetIsLegacyOrbitalCamera() { return m_legacyCamera; }

		/// <summary>
		/// Each legacy getter returns the cached component even outside legacy mode, and the result
		/// is null if that component was not on the object.
		/// </summary>
		public OrbitCameraPhotoMode GetOrbitCameraPhoptoMode()
		{
			if (!m_legacyCamera)
				GARRAREX.LogService.LogWarning("GetOrbitCameraPhoptoMode: this does not look like a FallbackCameraOrbit access - No OrbitCameraPhotoMode component");
			return m_legacyOrbitCameraPhotoMode;
		}

		public PhotoModeCamera GetPhotoModeCamera()
		{
			if (!m_legacyCamera)
				GARRAREX.LogService.LogWarning("GetPhotoModeCamera: this does not look like a FallbackCameraOrbit access - No PhotoModeCamera component");
			return m_legacyPhotoModeCamera;
		}

		public CameraAutoCorrect GetCameraAutoCorrect()
		{
			if (!m_legacyCamera)
				GARRAREX.LogService.LogWarning("GetCameraAutoCorrect: this does not look like a FallbackCameraOrbit access - No CameraAutoCorrect component");
			return m_legacyCameraAutoCorrect;
		}

		public CameraCollision GetCameraCollision()
		{
			if (!m_legacyCamera)
				GARRAREX.LogService.LogWarning("GetCameraCollision: this does not look like a FallbackCameraOrbit access - No CameraCollision component");
			return m_legacyCameraCollision;
		}

		public CameraOrbit GetCameraOrbit()
		{
			if (!m_legacyCamera)
				GARRAREX.LogService.LogWarning("GetCameraOrbit: this does not look like a FallbackCameraOrbit access - No CameraOrbit component");
			return m_legacyCameraOrbit;
		}

		public Brivator.AreaSettings.LookAtObject GetLookAtObject()
		{
			if (!m_legacyCamera)
				GARRAREX.LogService.LogWarning("GetLookAtObject: this does not look like a FallbackCameraOrbit access - No GetLookAtObject component");
			return m_legacyLookAtObject;
		}

		/// <summary>
		/// Returns true only when a culler exists and its GameObject was set active or inactive.
		/// Without a culler it returns false for either value of yes.
		/// </summary>
		public bool EnableNearPlaneCuller(bool yes)
		{
			//if we dont have a culler and we want to enable then we do nothing
			if(yes && m_nearplaneCuller == null)
				return false;

			// otherwise if we have one we can enable / disable it
			if (m_nearplaneCuller)
			{
				m_nearplaneCuller.gameObject.SetActive(yes);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the style of the brain's default blend changes: Cut when yes, EaseInOut otherwise.
		/// Because CinemachineBlendDefinition is a struct, it is copied out, edited and written
		/// back, which keeps its other settings.
		/// </summary>
		public void SetNextBrainBlendIsImmediate(bool yes = true) 
		{
			// set the blend between cameras to be immediate
			CinemachineBlendDefinition defaultBlendDefinition = m_cinemachineBrain.m_DefaultBlend;
			if (yes)
			{
				defaultBlendDefinition.m_Style = CinemachineBlendDefinition.Style.Cut;
				m_cinemachineBrain.m_DefaultBlend = defaultBlendDefinition;
			}
			else
			{
				defaultBlendDefinition.m_Style = CinemachineBlendDefinition.Style.EaseInOut;
				m_cinemachineBrain.m_DefaultBlend = defaultBlendDefinition;
			}
		}

		//
		// calllbacks
		//

		private void CameraBrainCutEvent(CinemachineBrain brain)
		{
			// After any camera cut the style goes back to EaseInOut, so a Cut set by
			// SetNextBrainBlendIsImmediate lasts for one cut.
			SetNextBrainBlendIsImmediate(false);
		}

		/// <summary>
		/// Registered in Awake, but its body is empty.
		/// </summary>
		private void CameraActivatedEventCallback(ICinemachineCamera toCamera, ICinemachineCamera fromCamera)
		{
		}

		//
		// Types
		//
		public enum eGameArea
		{
			Unassigned,
			UGUI,
			Frontend,
			Live,
			Login,
			DefaultSignup,
			ItemViewer,
			/// <summary>
			/// Legacy is the only value this class tests, in Awake, to turn on legacy mode.
			/// </summary>
			Legacy
		}
	}
}
