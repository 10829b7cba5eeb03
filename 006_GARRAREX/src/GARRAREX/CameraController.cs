using System;
using System.Collections.Generic;
using CameraSystem2;
using Cysharp.Threading.Tasks;
using Homebrew.Data;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The camera requests that scripts and scene locks make of the camera manager: an orbit
	/// around a point shared by several owners, framing of that orbit on a focus, a follow of an
	/// actor, avakin or scene object, and hiding the avakins in the room by group.
	/// </summary>
	public class CameraController
	{
		private const string DefaultHideGroup = "TempGroup";
		private const float FollowWaitSeconds = 5f;

		/// <summary>
		/// Every owner that entered the orbit. The camera enters with the first and leaves with
		/// the last.
		/// </summary>
		private readonly HashSet<string> m_OrbitOwners = new HashSet<string>();
		private eCameraType m_OrbitCameraType = eCameraType.Unassigned;

		private DataBucket m_OrbitFocusBucket;
		private string m_ItemFocusOwner;
		private string m_ItemFocus;

		private Transform m_FollowTarget;

		/// <summary>
		/// The renderers each group switched off, to be switched back on by the same group.
		/// </summary>
		private readonly Dictionary<string, List<Renderer>> m_HiddenRenderers = new Dictionary<string, List<Renderer>>();

		#region Orbit

		/// <summary>
		/// Puts the camera in the item viewer orbit around offsetPosition, facing frontFacingRotation,
		/// with the target screenProportion off centre. onReady gets false when there is no camera
		/// to orbit with.
		/// </summary>
		public void EnterCameraOrbit(string owner, Action<bool> onReady, Vector3 offsetPosition, float frontFacingRotation, float screenProportion)
		{
			CameraManager cameraManager = Services.CameraManager;
			if (cameraManager == null || string.IsNullOrEmpty(owner))
			{
				onReady?.Invoke(false);
				return;
			}

			if (m_OrbitOwners.Count == 0)
			{
				cameraManager.EnterItemPickerCamera(ref m_OrbitCameraType, offsetPosition, frontFacingRotation);
				if (!cameraManager.HasCamera(m_OrbitCameraType))
				{
					cameraManager.ExitItemPickerCamera(m_OrbitCameraType);
					m_OrbitCameraType = eCameraType.Unassigned;
					onReady?.Invoke(false);
					return;
				}
				cameraManager.SetItemViewerCamera(m_OrbitCameraType, BaseItemPickerData.PickerType.Avakin);
			}
			else
			{
				cameraManager.SetItemPickerCameraRootPositionAndFacing(m_OrbitCameraType, offsetPosition, frontFacingRotation);
			}
			cameraManager.SetItemViewerCameraOffset(m_OrbitCameraType, BaseItemPickerData.PickerType.Avakin, screenProportion);

			m_OrbitOwners.Add(owner);
			onReady?.Invoke(true);
		}

		/// <summary>
		/// The camera leaves the orbit once its last owner has left. An owner that never entered
		/// is ignored.
		/// </summary>
		public void LeaveCameraOrbit(string owner)
		{
			if (!m_OrbitOwners.Remove(owner) || m_OrbitOwners.Count > 0)
			{
				return;
			}

			m_ItemFocusOwner = null;
			m_ItemFocus = null;
			Services.CameraManager?.ExitItemPickerCamera(m_OrbitCameraType);
			m_OrbitCameraType = eCameraType.Unassigned;
		}

		/// <summary>
		/// Frames the orbit on one part of the avakin, named as the editor's focus slots are
		/// (head, feet, torso…).
		/// </summary>
		public void FocusCameraOrbit(string owner, string focusPosition)
		{
			if (m_OrbitOwners.Count == 0)
			{
				LogService.LogWarning($"Camera orbit focus '{focusPosition}' from {owner} ignored: the camera is not orbiting.");
				return;
			}

			CameraFocusSetting setting = EAConstants.m_CameraFocusSettings.Find(x => x.Name.Equals(focusPosition, StringComparison.OrdinalIgnoreCase));
			if (setting == null)
			{
				LogService.LogWarning($"Camera orbit focus '{focusPosition}' is not a known focus.");
				return;
			}
			setting.SetCameraFocus(m_OrbitCameraType, CameraFocusSetting.eFocus.Centered);
		}

		public bool IsCameraOrbitFocusInitialised()
		{
			return m_OrbitFocusBucket != null;
		}

		/// <summary>
		/// Takes the item focus table from the named data bucket. With registerIfMissing, an
		/// empty bucket is registered under that name for the script to fill.
		/// </summary>
		public bool InitCameraOrbitFocus(string bucketName, bool registerIfMissing)
		{
			DataBucketController buckets = Services.UIManager?.HomebrewManager?.DataBucketController;
			if (buckets == null || string.IsNullOrEmpty(bucketName))
			{
				return false;
			}

			DataBucket bucket = buckets.GetBucket(bucketName);
			if (bucket == null && registerIfMissing)
			{
				bucket = buckets.RegisterBucket(bucketName);
			}
			m_OrbitFocusBucket = bucket;
			return bucket != null;
		}

		/// <summary>
		/// Frames the orbit on an item focus. The bucket's entry for the focus names the slot to
		/// frame; without one, the focus is taken as the slot name itself.
		/// </summary>
		public void FocusItemCameraOrbit(string owner, string itemFocus)
		{
			if (m_OrbitOwners.Count == 0)
			{
				LogService.LogWarning($"Camera orbit item focus '{itemFocus}' from {owner} ignored: the camera is not orbiting.");
				return;
			}

			string slot = itemFocus;
			if (m_OrbitFocusBucket != null && m_OrbitFocusBucket.FindValidEntry(itemFocus, out string bucketSlot) && !string.IsNullOrEmpty(bucketSlot))
			{
				slot = bucketSlot;
			}

			CameraFocusSetting setting = EAConstants.ItemPickerSettings.Find(x => x.Name.Equals(slot, StringComparison.OrdinalIgnoreCase));
			if (setting == null)
			{
				LogService.LogWarning($"Camera orbit item focus '{itemFocus}' has no framing.");
				return;
			}

			m_ItemFocusOwner = owner;
			m_ItemFocus = itemFocus;
			setting.SetCameraFocus(m_OrbitCameraType, CameraFocusSetting.eFocus.ItemPicker);
		}

		/// <summary>
		/// Only the owner that set the item focus clears it; the orbit goes back to the far framing.
		/// </summary>
		public void ClearFocusItemCameraOrbit(string owner)
		{
			if (m_ItemFocus == null || m_ItemFocusOwner != owner)
			{
				return;
			}

			m_ItemFocusOwner = null;
			m_ItemFocus = null;
			if (m_OrbitOwners.Count > 0)
			{
				EAConstants.ItemPickerSettings.Find(x => x.Name.Equals("_INVALID"))?.SetCameraFocus(m_OrbitCameraType, CameraFocusSetting.eFocus.ItemPicker);
			}
		}

		#endregion

		#region Follow

		/// <summary>
		/// Points the live camera's anchor at another object: a net actor ("actor", by id), an
		/// avakin in the room ("avakin", by id) or a scene object ("scene", by transform path).
		/// Waits a few seconds for the object to appear; returns false when it never does.
		/// </summary>
		public async UniTask<bool> EnterCameraFollow(string type, string id, string transformPath, bool snapPosition, bool snapFace)
		{
			Transform target = FindFollowTarget(type, id, transformPath);
			float waitUntil = Time.realtimeSinceStartup + FollowWaitSeconds;
			while (target == null && Time.realtimeSinceStartup < waitUntil)
			{
				await UniTask.Yield();
				target = FindFollowTarget(type, id, transformPath);
			}
			if (target == null)
			{
				LogService.LogWarning($"Camera follow: no {type} '{id ?? transformPath}' to follow.");
				return false;
			}

			ICameraBase liveCamera = Services.CameraManager?.GetCamera(eCameraType.Live);
			if (liveCamera == null)
			{
				return false;
			}

			m_FollowTarget = target;
			liveCamera.GetCameraAnchorComponent().SetMimicLookAt(target, target, snapPosition);
			if (snapFace)
			{
				liveCamera.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson)?.SnapFace(target);
			}
			return true;
		}

		/// <summary>
		/// Gives the live camera's anchor back to the live avatar.
		/// </summary>
		public async UniTask LeaveCameraFollow(bool snapFace)
		{
			if (m_FollowTarget == null)
			{
				return;
			}
			m_FollowTarget = null;

			ICameraBase liveCamera = Services.CameraManager?.GetCamera(eCameraType.Live);
			AnimationController liveAnimation = Services.LifeClient?.LiveAvatar?.Animation;
			if (liveCamera == null || liveAnimation == null)
			{
				return;
			}

			liveCamera.GetCameraAnchorComponent().SetMimicLookAt(liveAnimation.transform, liveAnimation.HeadBone, false);
			if (snapFace)
			{
				// The anchor takes up the avatar on its next update.
				await UniTask.Yield();
				liveCamera.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson)?.SnapFace(liveAnimation.transform);
			}
		}

		private static Transform FindFollowTarget(string type, string id, string transformPath)
		{
			switch (type)
			{
				case "actor":
					return Services.LifeClient?.NetActorSystem?.GetActor(id)?.GetRootTransform();
				case "avakin":
					ActionController controller = Services.LifeClient?.GetActionController(id);
					return controller != null ? controller.transform : null;
				case "scene":
					GameObject sceneObject = string.IsNullOrEmpty(transformPath) ? null : GameObject.Find(transformPath);
					return sceneObject != null ? sceneObject.transform : null;
			}
			return null;
		}

		#endregion

		#region Avakin visibility

		/// <summary>
		/// Switches off the renderers of every avakin in the room except the ones whose id is in
		/// visibleAvakins. The group (TempGroup by default) is what ShowAllAvakins brings back.
		/// </summary>
		public void HideAllAvakins(IEnumerable<string> visibleAvakins, string layerName = null)
		{
			string group = string.IsNullOrEmpty(layerName) ? DefaultHideGroup : layerName;
			HashSet<string> visible = visibleAvakins != null ? new HashSet<string>(visibleAvakins) : new HashSet<string>();

			if (!m_HiddenRenderers.TryGetValue(group, out List<Renderer> hidden))
			{
				hidden = new List<Renderer>();
				m_HiddenRenderers.Add(group, hidden);
			}

			ActionController[] controllers = Services.LifeClient?.GetAllActionControllers();
			if (controllers == null)
			{
				return;
			}
			foreach (ActionController controller in controllers)
			{
				if (controller == null || visible.Contains(controller.SouqaId))
				{
					continue;
				}
				foreach (Renderer renderer in controller.GetComponentsInChildren<Renderer>(true))
				{
					if (renderer.enabled)
					{
						renderer.enabled = false;
						hidden.Add(renderer);
					}
				}
			}
		}

		/// <summary>
		/// Switches back on what HideAllAvakins switched off for that group (TempGroup by default).
		/// </summary>
		public void ShowAllAvakins(string layerName = null)
		{
			string group = string.IsNullOrEmpty(layerName) ? DefaultHideGroup : layerName;
			if (!m_HiddenRenderers.TryGetValue(group, out List<Renderer> hidden))
			{
				return;
			}
			m_HiddenRenderers.Remove(group);
			foreach (Renderer renderer in hidden)
			{
				if (renderer != null)
				{
					renderer.enabled = true;
				}
			}
		}

		#endregion
	}
}
