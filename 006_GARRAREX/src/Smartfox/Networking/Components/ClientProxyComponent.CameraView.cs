/*
 * Applies server-sent client actions for one networked actor: overriding and restoring the camera
 * view, equipping a shop item, applying a profile outfit, showing an on-demand placement, clearing
 * a trigger spinner and reading stats events. The camera processors share state held in fields.
 * The override records the original camera pose, look-at target and photo mode heights only when
 * no override is active yet, then drives the camera through either a tracking rig or a mimic plus
 * look-at. The reset routine restores from those fields and clears the flags. The photo mode
 * handler uses the same flags to suspend and re-apply the override. The equip action waits for the
 * shop lookup and avatar generation before starting a save whose callback reports success or
 * failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using Norravik;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Smartfox.Networking;
using Brivator;
using Brivator.AreaSettings;
using Newtonsoft.Json;
using GARRAREX.Async;
using static GARRAREX.Main;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;

namespace Smartfox.Networking.Components
{
	public partial class ClientProxyComponent : NetActorComponent
	{
		#region CameraViewProcessors
		/// <summary>
		/// Resolves a target transform from "target_path" and points the live fallback camera at
		/// it. When "look_at_actor" is given, the path is resolved under that actor and a
		/// follow_joint/cam_rotator/cam_node chain is built or reused beneath it, and cam_node
		/// becomes the target. Otherwise the path is searched from the apartment scene root. A
		/// missing path, actor or transform logs an error and ends without touching the camera.
		/// </summary>
		private IEnumerator SetCameraView_MimicTransformMode(ExecutionContext context, LifeAction action)
		{
			if (!action.m_Params.GetValidEntry("target_path", out string lPath))
			{
				LogService.LogError("ACTION_CAMERA_TRACK_TARGET no target_transform_path specified");
				yield break;
			}

			Transform lTransform = null;

			// If the actor id does not resolve to an actor, lTransform stays null and the shared
			// error check below ends the routine.
			if (action.m_Params.GetValidEntry("look_at_actor", out string actorId))
			{
				LogService.Log(actorId);

				var actorSystem = ParentActor.NetActorSystem;
				var actor = actorSystem?.GetActor(actorId);

				if (actor != null)
				{
					var referenceTransform = actor.transform.Find(lPath);
					if (referenceTransform == null)
					{
						LogService.LogError(ZString.Format("ACTION_CAMERA_TRACK_TARGET failed to find transform at path {0}", lPath));
						yield break;
					}

					// Existing nodes from an earlier action are reused, so repeated actions
					// reposition one chain instead of stacking new ones.
					var followJointTransform = referenceTransform.Find("follow_joint");
					var camRotatorTransform = referenceTransform.Find("follow_joint/cam_rotator");
					var camNodeTransform = referenceTransform.Find("follow_joint/cam_rotator/cam_node");

					if (followJointTransform == null)
					{
						// Assigning transform.parent keeps the world pose. A new joint therefore
						// keeps its world rotation unless "joint_rotation" overrides it below. Its
						// position is always overwritten.
						followJointTransform = new GameObject("follow_joint")
						{
							transform =
							{
								parent = referenceTransform.gameObject.transform
							}
						}.transform;
					}

					if (action.m_Params.GetValidEntry("joint_rotation", out object jointRoationAsObject))
					{
						Vector3 rotation = jointRoationAsObject.GetVector3();
						followJointTransform.localRotation = Quaternion.Euler(rotation);
					}

					// Position falls back to the joint's parent origin when absent, whereas
					// rotation is left as it was when "joint_rotation" is absent.
					if (action.m_Params.GetValidEntry("joint_position", out object jointPositionAsObject))
					{
						Vector3 position = jointPositionAsObject.GetVector3();
						followJointTransform.localPosition = position;
					}
					else
					{
						followJointTransform.localPosition = new Vector3(0, 0, 0);
					}

					if (camRotatorTransform == null)
					{
						camRotatorTransform = new GameObject("cam_rotator")
						{
							transform =
							{
								parent = followJointTransform.gameObject.transform
							}
						}.transform;
					}

					// The rotator is reset on every action to sit at the joint origin with the
					// joint's world rotation, i.e. identity local rotation.
					camRotatorTransform.localPosition = new Vector3(0, 0, 0);
					camRotatorTransform.rotation = followJointTransform.rotation;

					if (camNodeTransform == null)
					{
						camNodeTransform = new GameObject("cam_node")
						{
							transform =
							{
								parent = camRotatorTransform.gameObject.transform
							}
						}.transform;
					}

					// "camera_position" is the camera's offset inside the rotator and defaults to
					// zero. "camera_rotation" is only applied when present.
					if (action.m_Params.GetValidEntry("camera_position", out object cameraPositionAsObject))
					{
						Vector3 position = cameraPositionAsObject.GetVector3();
						camNodeTransform.localPosition = position;
					}
					else
					{
						camNodeTransform.localPosition = new Vector3(0, 0, 0);
					}

					if (action.m_Params.GetValidEntry("camera_rotation", out object cameraRotationAsObject))
					{
						Vector3 rotation = cameraRotationAsObject.GetVector3();
						camNodeTransform.localRotation = Quaternion.Euler(rotation);
					}

					lTransform = camNodeTransform;
				}
			}
			else
			{
				// Without an actor, the path is relative to the apartment scene root and no joint
				// chain is created.
				lTransform = Services.Apartment.sceneRoot.transform.Find(lPath);
			}

			if (lTransform == null)
			{
				LogService.LogError(ZString.Format("ACTION_CAMERA_TRACK_TARGET failed to find transform at path {0}", lPath));
				yield break;
			}


			// Only the first override since the last reset saves originals, so chained overrides
			// still reset to the pre-override camera.
			bool firstModification = !m_ModifyingCameraView;
			if (firstModification)
			{
				// Stored relative to the avatar so the reset follows player movement. For example,
				// camera (10,5,0) and player (8,0,0) store (2,5,0); if the player moves to
				// (0,0,0), the reset returns to (2,5,0).
				m_OriginalCameraPosition = GetCameraPositionRelativeToPlayer();
				m_ModifyingCameraView = true;
			}

			// get camera stuff
			CameraManager.EnableFallbackCameraOrbit();
			var physCam = CameraManager.GetFallbackLiveCameraPhysical();
			var cameraOrbit = physCam.GetCameraOrbit();
			var cameraCollision = physCam.GetCameraCollision();
			var cameraAutoCorrect = physCam.GetCameraAutoCorrect();
			var lookAt = physCam.GetLookAtObject();

			// The look-at target from before the first modification is stored so
			// ResetCameraRoutine can restore it.
			if (firstModification)
			{
				// On later overrides lookAt.LookAt already points at an override target, so it
				// must not replace the saved value.
				m_OriginalCameraLookAtTransform = lookAt.LookAt;
			}

			// set default state
			cameraOrbit.enabled = false;
			// Orbit, collision and auto-correct stay off until ResetCameraRoutine or the photo
			// mode handler turns them back on.
			cameraCollision.enabled = false;
			cameraAutoCorrect.enabled = false;


			bool rigAroundParent = false;
			// Defaults to false, selecting the mimic plus look-at branch below.
			action.m_Params.GetValidEntry("pivot_from_parent", out rigAroundParent, false);

			if (rigAroundParent)
			{
				// Any rig left by a previous override is removed so only the newly added one
				// drives the camera.
				if (m_CameraTrackingRig != null)
				{
					Destroy(m_CameraTrackingRig);
				}

				m_CameraTrackingRig = cameraOrbit.gameObject.AddComponent<CameraTrackingRig>();
				// The rig receives the target's parent and the target itself. With an actor path,
				// these are cam_rotator and cam_node.
				m_CameraTrackingRig.Init(lTransform.parent, lTransform);
				m_IsCamRigEnabled = true;

				// In rig mode look-at is off; the m_IsCam flags record which components were on so
				// leaving photo mode restores exactly these.
				lookAt.enabled = false;
				m_IsCamLookAtEnabled = false;

				// apply pivot arc constraints if provided
				if (action.m_Params.GetValidEntry("pivot_angle_constraint", out int[] pivotConstraints, null))
				{
					// Each entry is a total arc that is split evenly around zero: 90 gives
					// -45..45. A negative entry leaves that axis's constraint unset.
					if (pivotConstraints[0] >= 0)
					{
						float halfX = ((float)pivotConstraints[0]) / 2;
						m_CameraTrackingRig.SetXAngleConstraints(-halfX, halfX);
					}

					if (pivotConstraints[1] >= 0)
					{
						float halfY = ((float)pivotConstraints[1]) / 2;
						m_CameraTrackingRig.SetYAngleConstraints(-halfY, halfY);
					}
				}

				// Read on every override with a false default, so a later action without
				// "spring_back" turns it off.
				action.m_Params.GetValidEntry("spring_back", out bool springBack, false);
				m_CameraTrackingRig.SpringBackWhenDragReleased = springBack;

				// The lerp factor is only changed when the parameter is present.
				if (action.m_Params.GetValidEntry("spring_back_lerp_factor", out float springBackLerpFactor, 0))
				{
					m_CameraTrackingRig.SetSpringBackPivotLerpFactor(springBackLerpFactor);
				}

				var photoModeCamera = cameraOrbit.GetComponent<PhotoModeCamera>();
				if (photoModeCamera != null)
				{
					if (action.m_Params.GetValidEntry("photo_mode_height_movement", out float pmHeightMovement, 0.0f))
					{
						// The original height is captured once per override session. The reset
						// routine restores it and ClearStateFlags nulls it, so the next session
						// captures again.
						if (m_OriginalPhotoModeHeightForMovement == null)
						{
							m_OriginalPhotoModeHeightForMovement = photoModeCamera.RayDistanceHeightForMovement;
						}

						photoModeCamera.RayDistanceHeightForMovement = pmHeightMovement;
					}
					if (action.m_Params.GetValidEntry("photo_mode_height_elevation", out float pmHeightElev, 0.0f))
					{
						if (m_OriginalPhotoModeHeightForElevation == null)
						{
							m_OriginalPhotoModeHeightForElevation = photoModeCamera.RayDistanceHeightForElevation;
						}

						photoModeCamera.RayDistanceHeightForElevation = pmHeightElev;
					}
				}
			}
			else
			{
				// The camera looks at the target's parent while the mimic copies the target's
				// position and rotation each LateUpdate.
				lookAt.enabled = true;
				lookAt.LookAt = (lTransform.parent);
				lookAt.UseLateUpdate = true;
				m_IsCamLookAtEnabled = true;

				var mimicTransform = cameraOrbit.gameObject.GetOrAddComponent<MimicTransform>();
				mimicTransform.m_MimicFlags =
					MimicTransform.MimicMode.Position |
					MimicTransform.MimicMode.Rotation;
				mimicTransform.m_Target = lTransform;
				mimicTransform.m_LateUpdate = true;
				mimicTransform.enabled = true;

				m_IsCamMimicEnabled = true;

				// Applies the pose immediately instead of waiting for the next LateUpdate.
				mimicTransform.LateUpdate();
			}

			yield break;
		}

		/// <summary>
		/// Restores the camera after an override. A missing "duration" means 1 second, while an
		/// explicit 0 snaps instantly. A missing "easing" means Linear.
		/// </summary>
		[NetActionProcessor("client_reset_cameraview")]
		private IEnumerator ActionResetCameraView(ExecutionContext context, LifeAction action)
		{
			if (!action.m_Params.GetValidEntry("duration", out float duration, 0.0f))
				duration = 1.0f;

			DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear;
			if (action.m_Params.GetValidEntry("easing", out string easeTypeStr))
				easeType = GetDOTweenEaseType(easeTypeStr);

			// The inner routine is stepped by hand and each yielded value forwarded, so this
			// action finishes only after any tween completes.
			IEnumerator resetRoutine = ResetCameraRoutine(duration, easeType);
			while (resetRoutine.MoveNext())
			{
				yield return resetRoutine.Current;
			}
		}

		private void ResetCamera()
		{
			// With the default zero duration the routine never yields, so this single MoveNext
			// runs the whole reset synchronously.
			ResetCameraRoutine().MoveNext();
		}

		/// <summary>
		/// Since sometimes we will not execute the routine for resetting the camera we must be careful to clear state
		/// so we don't leave all of the camera systems off
		/// </summary>
		private void ClearStateFlags()
		{
			m_IsCamRigEnabled = false;
			m_IsCamMimicEnabled = false;
			m_IsCamLookAtEnabled = false;

			m_OriginalPhotoModeHeightForMovement = null;
			m_OriginalPhotoModeHeightForElevation = null;
		}

		/// <summary>
		/// Undoes an override. It restores the photo mode heights, the saved look-at and the orbit
		/// target, and removes the mimic and rig. It then returns the camera to its saved
		/// player-relative position, either instantly or tweened. Finally it clears the flags and
		/// re-enables collision, auto-correct and orbit before disabling the fallback orbit.
		/// </summary>
		private IEnumerator ResetCameraRoutine(float duration = 0f, DG.Tweening.Ease easeType = DG.Tweening.Ease.Unset)
		{
			var cameraAnchor = CameraManager.GetFallbackLiveCameraAnchor();

			var physCam = CameraManager.GetFallbackLiveCameraPhysical();
			var cameraOrbit = physCam.GetCameraOrbit();
			var cameraCollision = physCam.GetCameraCollision();
			var cameraAutoCorrect = physCam.GetCameraAutoCorrect();
			var mimic = cameraAnchor.GetMimicTransform();

			var photoModeCamera = physCam.GetPhotoModeCamera();
			if (photoModeCamera != null)
			{
				if (m_OriginalPhotoModeHeightForMovement != null)
				{
					photoModeCamera.RayDistanceHeightForMovement = m_OriginalPhotoModeHeightForMovement.Value;
				}
				if (m_OriginalPhotoModeHeightForElevation != null)
				{
					photoModeCamera.RayDistanceHeightForElevation = m_OriginalPhotoModeHeightForElevation.Value;
				}
			}

			var lookAt = cameraOrbit.GetComponent<LookAtObject>();
			// Restores the look-at saved by the first override; the component is disabled further
			// down.
			lookAt.LookAt = m_OriginalCameraLookAtTransform;
			cameraOrbit.SetTarget(cameraOrbit.transform.parent);

			var targetCamMimic = cameraOrbit.gameObject.GetComponent<MimicTransform>();
			if (targetCamMimic)
			{
				Destroy(targetCamMimic);
			}

			if (m_CameraTrackingRig != null)
			{
				Destroy(m_CameraTrackingRig);
			}

			// Skipped when no override is active or the orbit is already enabled. The settings
			// restoration after this block still runs in both cases.
			if (!cameraOrbit.enabled && m_ModifyingCameraView)
			{
				Vector3 world = PlayerRelativeToWorldPosition(m_OriginalCameraPosition);
				// The target rotation is world zero, not a saved rotation, because only the
				// position was recorded.
				Vector3 rot = Vector3.zero;

				// cam position and rotation
				if (Mathf.Approximately(duration, 0.0f))
				{
					// Approximately treats tiny durations as zero, snapping the camera without
					// tweening.
					cameraOrbit.transform.position = world;
					cameraOrbit.transform.eulerAngles = rot;
				}
				else
				{
					// The move is appended and the rotation joined, so both run over the same
					// duration with the same ease.
					var seq = DOTween.Sequence().SetTarget(cameraOrbit.transform);
					var tween1 = cameraOrbit.transform.DOMove(world, duration).SetEase(easeType);
					seq.Append(tween1);

					var tween2 = cameraOrbit.transform.DORotate(rot, duration).SetEase(easeType);
					seq.Join(tween2);

					// wait until it completes
					yield return seq.WaitForCompletion();
				}
			}

			// Runs after the tween so the flags stay valid while the camera is still moving.
			ClearStateFlags();

			// cam settings
			lookAt.enabled = false;
			cameraCollision.enabled = true;
			cameraAutoCorrect.enabled = true;
			cameraOrbit.enabled = true;
			cameraOrbit.transform.localRotation = Quaternion.identity;

			m_ModifyingCameraView = false;
			CameraManager.DisableFallbackCameraOrbit();
		}

		/// <summary>
		/// Only acts while an override is active. Entering photo mode hands control to the fallback
		/// orbit and disables rig, mimic and look-at. Leaving photo mode disables orbit, collision
		/// and auto-correct again and restores each override component from its recorded flag.
		/// </summary>
		private void OnPhotoModeStateChange(bool inPhotoMode)
		{
			if (!m_ModifyingCameraView)
				return;

			var cameraAnchor = CameraManager.GetFallbackLiveCameraAnchor();

			var physCam = CameraManager.GetFallbackLiveCameraPhysical();
			var orbitController = physCam.GetCameraOrbit();
			var lookAt = physCam.GetLookAtObject();
			var mimic = cameraAnchor.GetMimicTransform();

			// need to disable or enable our modifications to the camera
			if (inPhotoMode)
			{
				CameraManager.EnableFallbackCameraOrbit();
				if (m_CameraTrackingRig != null)
					m_CameraTrackingRig.enabled = false;
				if (mimic != null)
					mimic.enabled = false;
				if (lookAt != null)
					lookAt.enabled = false;
			}
			else
			{
				// disable the physical camera controllers if they aren't already
				if (orbitController != null)
					orbitController.enabled = false;

				var collision = orbitController.GetComponent<CameraCollision>();
				if (collision != null)
					collision.enabled = false;

				var autoCorrect = orbitController.GetComponent<CameraAutoCorrect>();
				if (autoCorrect != null)
					autoCorrect.enabled = false;

				// renable the cameras if they need it
				if (m_CameraTrackingRig != null)
					m_CameraTrackingRig.enabled = m_IsCamRigEnabled;
				
				if (mimic != null)
					mimic.enabled = m_IsCamMimicEnabled;

				if (lookAt != null)
					lookAt.enabled = m_IsCamLookAtEnabled;

				// no matter what disable so we can fall back to normal camerawork
				CameraManager.DisableFallbackCameraOrbit();
			}
		}

		/// <summary>
		/// Returns the camera's offset from the live avatar. PlayerRelativeToWorldPosition is its
		/// inverse and is used by the reset.
		/// </summary>
		private Vector3 GetCameraPositionRelativeToPlayer()
		{
			var unityCam = CameraManager.GetFallbackLiveCameraPhysical().GetUnityCamera();
			var playerPos = Services.LifeClient.LiveAvatar.transform.position;
			return unityCam.transform.position - playerPos;
		}

		private Vector3 PlayerRelativeToWorldPosition(Vector3 playerRelativePosition)
		{
			var playerPos = Services.LifeClient.LiveAvatar.transform.position;
			return playerPos + playerRelativePosition;
		}

		/// <summary>
		/// Maps snake_case ease names to DOTween eases. Unknown names and null fall to Linear.
		/// </summary>
		private static DG.Tweening.Ease GetDOTweenEaseType(string easeType)
		{
			switch (easeType)
			{
				case "sine_in":
					{
						return DG.Tweening.Ease.InSine;
					}
				case "sine_out":
					{
						return DG.Tweening.Ease.OutSine;
					}
				case "sine_inout":
					{
						return DG.Tweening.Ease.InOutSine;
					}
				case "quad_in":
					{
						return DG.Tweening.Ease.InQuad;
					}
				case "quad_out":
					{
						return DG.Tweening.Ease.OutQuad;
					}
				case "quad_inout":
					{
						return DG.Tweening.Ease.InOutQuad;
					}
				case "cubic_in":
					{
						return DG.Tweening.Ease.InCubic;
					}
				case "cubic_out":
					{
						return DG.Tweening.Ease.OutCubic;
					}
				case "cubic_inout":
					{
						return DG.Tweening.Ease.InOutCubic;
					}
				case "quart_in":
					{
						return DG.Tweening.Ease.InQuart;
					}
				case "quart_out":
					{
						return DG.Tweening.Ease.OutQuart;
					}
				case "quart_inout":
					{
						return DG.Tweening.Ease.InOutQuart;
					}
				case "quint_in":
					{
						return DG.Tweening.Ease.InQuint;
					}
				case "quint_out":
					{
						return DG.Tweening.Ease.OutQuint;
					}
				case "quint_inout":
					{
						return DG.Tweening.Ease.InOutQuint;
					}
				case "expo_in":
					{
						return DG.Tweening.Ease.InExpo;
					}
				case "expo_out":
					{
						return DG.Tweening.Ease.OutExpo;
					}
				case "expo_inout":
					{
						return DG.Tweening.Ease.InOutExpo;
					}
				case "circ_in":
					{
						return DG.Tweening.Ease.InCirc;
					}
				case "circ_out":
					{
						return DG.Tweening.Ease.OutCirc;
					}
				case "circ_inout":
					{
						return DG.Tweening.Ease.InOutCirc;
					}
				case "elastic_in":
					{
						return DG.Tweening.Ease.InElastic;
					}
				case "elastic_out":
					{
						return DG.Tweening.Ease.OutElastic;
					}
				case "elastic_inout":
					{
						return DG.Tweening.Ease.InOutElastic;
					}
				case "back_in":
					{
						return DG.Tweening.Ease.InBack;
					}
				case "back_out":
					{
						return DG.Tweening.Ease.OutBack;
					}
				case "back_inout":
					{
						return DG.Tweening.Ease.InOutBack;
					}
				case "bounce_in":
					{
						return DG.Tweening.Ease.InBounce;
					}
				case "bounce_out":
					{
						return DG.Tweening.Ease.OutBounce;
					}
				case "bounce_inout":
					{
						return DG.Tweening.Ease.InOutBounce;
					}
				case "flash":
					{
						return DG.Tweening.Ease.Flash;
					}
				case "flash_in":
					{
						return DG.Tweening.Ease.InFlash;
					}
				case "flash_out":
					{
						return DG.Tweening.Ease.OutFlash;
					}
				case "flash_inout":
					{
						return DG.Tweening.Ease.InOutFlash;
					}
				default:
					{
						return DG.Tweening.Ease.Linear;
					}
			}
		}
		#endregion

		#region Equip Item
		/// <summary>
		/// Equips the shop item named by "item_uuid" on the current avatar and saves it. The
		/// success and failure refs, which may be null, are sent back by the save callback. A
		/// missing uuid sends the failure ref immediately.
		/// </summary>
		[NetActionProcessor("client_equip_item")]
		IEnumerator ActionEquipItem(ExecutionContext context, LifeAction lAction)
		{
			//Get UUID first
			lAction.m_Params.GetValidEntry("success_response_ref", out string lCompletedSuccessRef, null);
			lAction.m_Params.GetValidEntry("failure_response_ref", out string lCompletedFailRef, null);

			if (!lAction.m_Params.GetValidEntry("item_uuid", out string uuid, null))
			{
				LogService.LogError($"{nameof(ActionEquipItem)} - Required parameter 'lItemUUID' not found.");
				Services.LifeClient.NotifyRemoteNoPos(lCompletedFailRef);
				yield break;
			}

			var shopItemFuture = Services.Shop.GetItemAsync(uuid);
			yield return shopItemFuture;

			// Get is called after the future has been yielded on, so the lookup has finished.
			var shopItem = shopItemFuture.Get();

			var configHolder = Services.User.CurrentConfig;
			string desiredGender = configHolder.Config.Gender;
			var livingAvakinController = Services.LifeClient.LiveAvatar.Avakin;
			AvakinConfig config;
			// PrepareConfig returns true when the current config already matched the gender and
			// was cloned; only then is the edited avakin tied back to the current holder.
			var needCorrectGender = PrepareConfig(configHolder.Config, desiredGender, out config);
			livingAvakinController.AvakinChange(config, "Change");

			var asyncTask = EditableAvakin.GenerateAsync(livingAvakinController, config);
			yield return asyncTask.ToCoroutine();
			// GetResult is safe to call here because the task was awaited as a coroutine on the
			// previous line.
			var editAvakin = asyncTask.GetAwaiter().GetResult();
			if (needCorrectGender)
				editAvakin.SetOriginalHolder(configHolder);

			// Forget lets this coroutine end right after the save starts; the remote side hears
			// back only through the callback.
			editAvakin.TryEquipAndSaveAsync(shopItem, false, (result) =>
			{
				if (result == EditableAvakin.SaveResults.Success)
				{
					// On success the front-end avatar is switched to the edited config so it
					// matches what was saved.
					FrontendController.FrontEndAvatar.Avakin
								.ChangeConfig(editAvakin.ModifiableConfig);
					Services.LifeClient.NotifyRemoteNoPos(lCompletedSuccessRef);
				}
				else
				{
					Services.LifeClient.NotifyRemoteNoPos(lCompletedFailRef);
				}
			}).Forget();
		}

		/// <summary>
		/// In order to prevent the config from diverting, it ensures to pass the config 
		/// with matching gender to the receiving editableAvakin.
		/// </summary>
		private bool PrepareConfig(AvakinConfig initialConfig, string gender, out AvakinConfig config)
		{
			// For "male01" and "female01", a config whose IsFemale disagrees is replaced by a
			// stored or fresh config of that gender, and the method returns false. A matching
			// config is cloned and the method returns true. Any other gender string yields a
			// default config and returns true. For example, "male01" with IsFemale true calls
			// GetCorrectConfig("male01").
			bool isInitial = true;
			switch (gender)
			{
				case "male01":
					{
						if (initialConfig.IsFemale)
						{
							config = GetCorrectConfig("male01");
							isInitial = false;

						}
						else
						{
							config = initialConfig.Clone();
						}
						break;
					}
				case "female01":
					{
						if (!initialConfig.IsFemale)
						{
							config = GetCorrectConfig("female01");
							isInitial = false;
						}
						else
						{
							config = initialConfig.Clone();
						}
						break;
					}
				default:
					{
						config = default;
						break;
					}
			}

			return isInitial;
		}

		private AvakinConfig GetCorrectConfig(string desiredGender)
		{
			// Sorting a copy leaves Services.User.Configs untouched. The matching config with the
			// lowest RootId wins. When none matches, a new config is built from the gender alone.
			List<ConfigHolder> allConfigs = new List<ConfigHolder>(Services.User.Configs);
			allConfigs.Sort((x, y) =>
			{
				return x.RootId.CompareTo(y.RootId);
			});

			for (int i = 0; i < allConfigs.Count; i++)
			{
				if (allConfigs[i].Config.Gender == desiredGender)
				{
					return allConfigs[i].Config;
				}
			}

			return new AvakinConfig(new AvakinConfigJson(desiredGender));
		}
		#endregion

		#region SetProfileConfig
		[NetActionProcessor("client_set_profile_outfit")]
		IEnumerator ActionSetProfileOutfit(ExecutionContext context, LifeAction lAction)
		{
			// Both "outfit_jwt" and "outfit_id" are required; if either is missing the action does
			// nothing.
			if (lAction.m_Params.GetValidEntry("outfit_jwt", out string outfitJWT, null) &&
				lAction.m_Params.GetValidEntry("outfit_id", out string outfitID, null))
			{
				BaseConfig lOutfitConfig = new BaseConfig();
				lOutfitConfig.Initialise(outfitID, outfitJWT);
				Services.User.CurrentConfig.Config.ApplyOutfit(lOutfitConfig);

				// The save is not awaited, so the action completes before it finishes.
				Services.User.UpdateAndSaveConfigsAsync(Services.User.CurrentConfig.Config, Services.User.CurrentConfig).Forget();
			}

			yield break;
		}
		#endregion

		#region OnDemandPlacement

		/// <summary>
		/// Opens an on-demand panel keyed by action id and actor id. When the panel is ready, the
		/// placement is shown in it, the panel is popped and the action id is removed from
		/// _currentActions.
		/// </summary>
		[NetActionProcessor("client_ondemand_placement")]
		IEnumerator ActionOnDemandPlacement(ExecutionContext context, LifeAction lAction)
		{
			string placementKey;
			if (lAction.m_Params.GetValidEntry("placement_ondemand", out placementKey))
			{
				int actionId = lAction.m_ID;
				UIManager.NetActorController.PushPanel<Panel_OnDemand>(actionId, ParentActor.ID,
							(p) =>
							{
								var panelOnDemand = p as Panel_OnDemand;
								if (panelOnDemand != null)
								{
									Services.Main.OnDemandManager.ShowPlacement(placementKey, false, panelOnDemand);
									UIManager.NetActorController.Pop(actionId, ParentActor.ID);

									_currentActions.Remove(actionId);
								}
							});

				// The id stays tracked in _currentActions until the panel callback removes it.
				_currentActions.Add(actionId);
			}

			yield break;
		}
		#endregion

		/// <summary>
		/// Both "actor_id" and "trigger_id" are required; missing ones, an unknown actor or an
		/// actor without an InteractionComponent end the action silently.
		/// </summary>
		[NetActionProcessor("client_clear_trigger_spinner")]
		private IEnumerator ActionClearTriggerSpinner(ExecutionContext context, LifeAction lAction)
		{
			if (!lAction.m_Params.GetValidEntry("actor_id", out string actorId))
			{
				yield break;
			}

			if (!lAction.m_Params.GetValidEntry("trigger_id", out string triggerId))
			{
				yield break;
			}

			var targetActor = ParentActor.NetActorSystem.GetActor(actorId);

			if (targetActor != null)
			{
				var interactionComponent = targetActor.GetComponent<InteractionComponent>();
				if (interactionComponent)
				{
					interactionComponent.UpdateTriggerSpinner(triggerId, false);
				}
			}
		}

		#region ReportStats
		/// <summary>
		/// Walks the "events" array. Each entry's "event" is read only when "category" is present,
		/// and "target" only when both are.
		/// </summary>
		[NetActionProcessor("client_report_stats")]
		IEnumerator ActionReportStats(ExecutionContext context, LifeAction lAction)
		{
			if (!lAction.m_Params.GetValidEntry("events", out Dictionary<string, object>[] events))
			{
				yield break;
			}

			foreach (Dictionary<string, object> e in events)
			{
				string evandcat; //event used for both category and event
				if (e.GetValidEntry("category", out evandcat))
				{
					//category
					if (e.GetValidEntry("event", out evandcat))
					{
						//event
						e.GetValidEntry("target", out string target);
					}
				}
			}
		}

		#endregion
	}
}
