using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using UnityEngine;

namespace Norravik.Graphics
{
	/// <summary>
	/// The enhanced-graphics tier: which scenes it is allowed in (from the "EnhancedGraphics"
	/// configuration entry, a list of scene or bundle names; empty allows every scene) and the
	/// cameras whose MSAA follows the quality settings.
	/// </summary>
	public class EnhancedGraphicsController : MonoBehaviour
	{
		const string k_ConfigKey = "EnhancedGraphics";
		const int k_MinShaderLevel = 45;
		const int k_MinGraphicsMemory = 1024;

		public Camera[] m_CameraList = new Camera[0];

		readonly HashSet<string> m_AllowedScenes = new HashSet<string>();
		bool m_Initialised;
		string m_CurrentScene;

		/// <summary>
		/// True when this scene shows the enhanced tier.
		/// </summary>
		public bool ActiveInScene { get; private set; }

		void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
		}

		void OnDestroy()
		{
			ServiceLocator.Instance.UnregisterInstance(this);
		}

		/// <summary>
		/// Whether this device's graphics can carry the enhanced tier.
		/// </summary>
		public static bool IsSupported()
		{
			return SystemInfo.graphicsShaderLevel >= k_MinShaderLevel && SystemInfo.graphicsMemorySize >= k_MinGraphicsMemory;
		}

		/// <summary>
		/// Reads the scenes the tier is allowed in once the configuration has arrived.
		/// </summary>
		public async UniTask LoadConfiguration()
		{
			await Services.Ref.Configuration.WaitForServiceBeAvailableAsync();
			m_AllowedScenes.Clear();
			if (Services.Configuration.GetValue(k_ConfigKey, out List<object> lScenes) && lScenes != null)
			{
				foreach (object lScene in lScenes)
				{
					if (lScene is string lName && !string.IsNullOrEmpty(lName))
					{
						m_AllowedScenes.Add(lName);
					}
				}
			}
		}

		/// <summary>
		/// Applies the player's setting to the cameras; later scene changes re-apply it.
		/// </summary>
		public void Initialize()
		{
			m_Initialised = true;
			Apply();
		}

		public void OnSceneChanged(string sceneName)
		{
			m_CurrentScene = sceneName;
			if (m_Initialised)
			{
				Apply();
			}
		}

		/// <summary>
		/// What the enhanced tier keeps in focus: the front end's avatar once attached.
		/// </summary>
		public Transform FocusTarget { get; private set; }

		/// <summary>
		/// Focuses the enhanced tier on the front end's avatar when the tier is on in this scene
		/// and the avatar is there; otherwise nothing is in focus.
		/// </summary>
		public void AttemptAttachFocusTarget()
		{
			LiveAvatarContainer lAvatar = FrontendController.FrontEndAvatar;
			FocusTarget = ActiveInScene && lAvatar != null ? lAvatar.transform : null;
		}

		void Apply()
		{
			bool lAllowed = m_CurrentScene == null || m_AllowedScenes.Count == 0 || m_AllowedScenes.Contains(m_CurrentScene);
			ActiveInScene = IsSupported() && LifeSettings.EnhancedGraphics && lAllowed;
			for (int i = 0; i < m_CameraList.Length; ++i)
			{
				if (m_CameraList[i] != null)
				{
					m_CameraList[i].allowHDR = ActiveInScene;
				}
			}
		}
	}
}
