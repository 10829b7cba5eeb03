using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    /// <summary>
    /// Allows LifeScript to exercise some control over the camera.
    /// 
    /// Supports the following actions:
    ///     camera_orbit_enter (params 'offset_position', 'front_facing_rotation', 'screen_proportion', 'owner' [optional need this if leaving the orbit actor])
    ///     camera_orbit_leave (params 'owner' [optional need this if entering the orbit actor])
    ///     camera_orbit_focus (params 'focus_position', 'owner' [optional need this if entering the orbit actor])
    ///     camera_orbit_item_focus (params 'item_focus', 'data_bucket'*first time, 'owner' [optional need this if entering the orbit actor])
    ///     camera_orbit_item_focus_clear (params 'owner' [optional need this if entering the orbit actor])
    ///     camera_follow_enter (params 'type', 'id' [requires when 'type' is 'actor' or 'avakin'], 'transform_path' [requires when 'type' is 'scene'], 'lock_sidebar' [optional], 'snap_position' [optional], 'snap_face' [optional])
    ///     camera_follow_leave (params 'snap_face' [optional])
    ///     camera_hide_avakins_enter (params 'layer_name' [optional], 'visible_avakins' [optional])
    ///     camera_hide_avakins_leave (params 'layer_name' [optional])
    /// </summary>
    [NetActorComponent("camera_proxy", 1)]
    public class CameraProxyComponent : Norravik.Smartfox.Networking.Components.NetActorComponent
    {
        #region Private consts

        private const string ACTION_CAMERA_ORBIT_ENTER = "camera_orbit_enter"; // (params 'offset_position', 'front_facing_rotation', 'screen_proportion', 'owner' [optional need this if leaving the orbit actor])
        private const string ACTION_CAMERA_ORBIT_FOCUS = "camera_orbit_focus"; // (params 'focus_position', 'owner' [optional need this if entering the orbit actor])
        private const string ACTION_CAMERA_ORBIT_ITEM_FOCUS = "camera_orbit_item_focus"; // (params 'item_focus', 'data_bucket'*first time, 'owner' [optional need this if entering the orbit actor])
        private const string ACTION_CAMERA_ORBIT_ITEM_FOCUS_CLEAR = "camera_orbit_item_focus_clear"; // (params 'owner' [optional need this if entering the orbit actor])
        private const string ACTION_CAMERA_ORBIT_LEAVE = "camera_orbit_leave"; // (params 'owner' [optional need this if entering the orbit actor])
        private const string ACTION_CAMERA_FOLLOW_ENTER = "camera_follow_enter"; // (params 'type', 'id' [requires when 'type' is 'actor' or 'avakin'], 'transform_path' [requires when 'type' is 'scene'], 'lock_sidebar' [optional], 'snap_position' [optional], 'snap_face' [optional])
        private const string ACTION_CAMERA_FOLLOW_LEAVE = "camera_follow_leave"; // (params 'snap_face' [optional])
        private const string ACTION_CAMERA_HIDE_AVAKINS_ENTER = "camera_hide_avakins_enter"; // (params 'layer_name' [optional], 'visible_avakins' [optional])
        private const string ACTION_CAMERA_HIDE_AVAKINS_LEAVE = "camera_hide_avakins_leave"; // (params 'layer_name' [optional])

        #endregion

        #region Private and protected members

        /// <summary>
        /// One entry per owner string, however many actions used it. Adding the same owner twice is
        /// harmless, and a single leave or clear removes it.
        /// </summary>
        private readonly HashSet<string> _cameraOrbitOwners = new HashSet<string>();
        private bool _enteredCameraFollow;
        private bool _hidingAvakins;

        #endregion

        #region NetActorComponent methods

        /// <summary>
        /// Nothing is read from the initial data. All state is built up by the actions below.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            yield break;
        }

        #endregion

        #region MonoBehaviour methods

        /// <summary>
        /// Undoes whatever camera state the actions below left active when the component goes away.
        /// Every service lookup is null-conditional so teardown still runs if the camera or UI
        /// services are already gone.
        /// </summary>
        private void OnDestroy()
        {
            // Clean up any components who left unexpectedly
            foreach (string owner in _cameraOrbitOwners)
            {
                // The owner set does not record whether an owner entered orbit or only set a
                // focus, so both the leave and the clear are sent for every recorded owner.
                Services.CameraManager?.CameraController?.LeaveCameraOrbit(owner);
                Services.CameraManager?.CameraController?.ClearFocusItemCameraOrbit(owner);
            }
            // Cleared after the loop, because removing entries inside the foreach would throw.
            _cameraOrbitOwners.Clear();

            if (_enteredCameraFollow)
            {
                CameraController cameraController = Services.CameraManager?.CameraController;
                if (cameraController != null)
                {
                    // OnDestroy cannot await, so the leave is started and left to finish on its
                    // own.
                    cameraController.LeaveCameraFollow(false).Forget() ; // No snap
                }

                Services.UIManager?.ControlLockManager?.UnsetLock("hud_side_buttons", name);
            }

            if (_hidingAvakins)
            {
                Services.CameraManager?.CameraController?.ShowAllAvakins("TempGroup");
            }
        }

        #endregion

        #region Private and protected methods

        #region NetActionProcessor

        [NetActionProcessor(ACTION_CAMERA_ORBIT_ENTER)]
        private IEnumerator ActionCameraOrbitEnter(ExecutionContext context, LifeAction lifeAction)
        {
            // Params, required...
            Vector3 offsetPosition = default;
            // A missing required param is logged and ends the action with the camera untouched.
            if (!lifeAction.m_Params.GetValidVector3("offset_position", ref offsetPosition))
            {
                LogService.LogError("Camera proxy component cannot enter camera orbit, requires 'offset_position'.");
                yield break;
            }

            if (!lifeAction.m_Params.GetValidEntry("front_facing_rotation", out float frontFacingRotation))
            {
                LogService.LogError("Camera proxy component cannot enter camera orbit, requires 'front_facing_rotation'.");
                yield break;
            }


            // Optional
            lifeAction.m_Params.GetValidEntry("screen_proportion", out float screenProportion, 0.0f);
            // The owner defaults to this object's name, so scripts that omit 'owner' all share one
            // entry.
            lifeAction.m_Params.GetValidEntry("owner", out string owner, name);

            lifeAction.m_Params.GetValidEntry("complete_ref", out string completeRef, null);
            
            // The coroutine returns before this callback runs, so the action never waits for the
            // orbit to be ready.
            Services.CameraManager.CameraController.EnterCameraOrbit(owner,
                isReady =>
                {
                    if (isReady)
                    {
                        // The owner is recorded only when the orbit is ready. A failed enter
                        // leaves nothing for OnDestroy to undo.
                        _cameraOrbitOwners.Add(owner);

                        // The same lifeAction is passed on, so 'item_focus', 'data_bucket' and
                        // 'owner' come from this enter action's params.
                        if(lifeAction.m_Params.HasValidKey("item_focus"))
                        {
                            // Item focus is optional
                            ActionCameraOrbitItemFocus(context, lifeAction).ToUniTask().Forget();
                        }
                    }

                    // When 'complete_ref' is given, the remote side is always notified. It gets a
                    // null payload on success and an error dictionary on failure.
                    if(completeRef != null)
                    {
                        Dictionary<string, object> complete = isReady ? null : new Dictionary<string, object>
                        {
                            {"error", "Failed to enter orbit camera"},
                        };

                        Services.LifeClient.NotifyRemoteNoPos(completeRef, complete);
                    }
                },
                offsetPosition, frontFacingRotation, screenProportion);

            yield break;
        }

        [NetActionProcessor(ACTION_CAMERA_ORBIT_LEAVE)]
        private IEnumerator ActionCameraOrbitLeave(ExecutionContext context, LifeAction lifeAction)
        {
            // Optional
            lifeAction.m_Params.GetValidEntry<string>("owner", out string owner, name);

            Services.CameraManager.CameraController.LeaveCameraOrbit(owner);
            _cameraOrbitOwners.Remove(owner);

            yield break;
        }

        [NetActionProcessor(ACTION_CAMERA_ORBIT_FOCUS)]
        private IEnumerator ActionCameraOrbitFocus(ExecutionContext context, LifeAction lifeAction)
        {
            // Params, required...
            if (!lifeAction.m_Params.GetValidEntry("focus_position", out string focusPosition))
            {
                LogService.LogError("Camera proxy component cannot enter camera orbit focus, requires 'focus_position'.");
                yield break;
            }

            // Optional
            lifeAction.m_Params.GetValidEntry("owner", out string owner, name);

            Services.CameraManager.CameraController.FocusCameraOrbit(owner, focusPosition);
            // The owner is recorded even if it never entered orbit, so OnDestroy will still send a
            // leave and a clear for it.
            _cameraOrbitOwners.Add(owner);

            yield break;
        }

        [NetActionProcessor(ACTION_CAMERA_ORBIT_ITEM_FOCUS)]
        private IEnumerator ActionCameraOrbitItemFocus(ExecutionContext context, LifeAction lifeAction)
        {
            // Params, required...
            if (!lifeAction.m_Params.GetValidEntry("item_focus", out string itemFocus))
            {
                LogService.LogError("Camera proxy component cannot enter camera orbit item focus, requires 'item_focus'.");
                yield break;
            }

            // Optional
            lifeAction.m_Params.GetValidEntry("owner", out string owner, name);

            // Initialisation, only need this if you're not already using orbit item focus
            if (!Services.CameraManager.CameraController.IsCameraOrbitFocusInitialised())
            {
                if (!lifeAction.m_Params.GetValidEntry("data_bucket", out string bucket))
                {
                    LogService.LogError("Camera proxy component cannot enter camera orbit item focus, requires 'data_bucket' for first use.");
                    yield break;
                }

                // If initialisation fails, the focus is not applied and the owner is not recorded.
                if (!Services.CameraManager.CameraController.InitCameraOrbitFocus(bucket, true))
                {
                    LogService.LogError("Camera proxy component failed to initialise for camera orbit item focus");
                    yield break;
                }
            }

            Services.CameraManager.CameraController.FocusItemCameraOrbit(owner, itemFocus);
            _cameraOrbitOwners.Add(owner);

            yield break;
        }

        [NetActionProcessor(ACTION_CAMERA_ORBIT_ITEM_FOCUS_CLEAR)]
        private IEnumerator ActionCameraOrbitItemFocusClear(ExecutionContext context, LifeAction lifeAction)
        {
            // Optional
            lifeAction.m_Params.GetValidEntry("owner", out string owner, name);

            Services.CameraManager.CameraController.ClearFocusItemCameraOrbit(owner);
            _cameraOrbitOwners.Remove(owner);

            yield break;
        }
        
        [NetActionProcessor(ACTION_CAMERA_FOLLOW_ENTER)]
        private IEnumerator ActionCameraFollowEnter(ExecutionContext context, LifeAction lifeAction)
        {
            if (!lifeAction.m_Params.GetValidEntry("type", out string type))
            {
                LogService.LogError("Camera proxy component cannot enter camera follow, requires 'type'.");
                yield break;
            }

            if (type != "actor" && type != "avakin" && type != "scene")
            {
                LogService.LogError("Camera proxy component cannot enter camera follow, requires 'type' to be 'actor', 'avakin' or 'scene'.");
                yield break;
            }

            // 'id' is enforced only for 'actor' and 'avakin'. For 'scene' it may stay null and is
            // passed through as is.
            if (!lifeAction.m_Params.GetValidEntry("id", out string id) && (type == "actor" || type == "avakin"))
            {
                LogService.LogError("Camera proxy component cannot enter camera follow, requires 'id'.");
                yield break;
            }

            // 'transform_path' is enforced only for 'scene'. For the other types it may stay null.
            if (!lifeAction.m_Params.GetValidEntry("transform_path", out string transformPath) && type == "scene")
            {
                LogService.LogError("Camera proxy component cannot enter camera follow, requires 'transform_path'.");
                yield break;
            }

            // The sidebar is locked unless the script sends 'lock_sidebar' as false.
            lifeAction.m_Params.GetValidEntry("lock_sidebar", out bool lockSidebar, true);

            // Locked under the component's name, the owner the leave and OnDestroy release it as.
            if (lockSidebar)
            {
                Services.UIManager.ControlLockManager.SetLock("hud_side_buttons", name);
            }

            lifeAction.m_Params.GetValidEntry("snap_position", out bool snapPosition, false); // No snapping is smooth like normal
            lifeAction.m_Params.GetValidEntry("snap_face", out bool snapFace, false); // No snapping is smooth like normal

            // The follow is started without waiting. The flag is set straight away whether or not
            // the follow succeeds, so OnDestroy will still send a leave.
            Services.CameraManager.CameraController.EnterCameraFollow(type, id, transformPath, snapPosition, snapFace).Forget();
            _enteredCameraFollow = true;

            yield break;
        }

        [NetActionProcessor(ACTION_CAMERA_FOLLOW_LEAVE)]
        private IEnumerator ActionCameraFollowLeave(ExecutionContext context, LifeAction lifeAction)
        {
            // Optional
            lifeAction.m_Params.GetValidEntry("snap_face", out bool snapFace, false); // No snapping is smooth like normal

            Services.CameraManager.CameraController.LeaveCameraFollow(snapFace).Forget();
            Services.UIManager.ControlLockManager.UnsetLock("hud_side_buttons", name);
            _enteredCameraFollow = false;

            // Unlike the other handlers, this one finishes one frame later instead of ending
            // immediately.
            yield return null;
        }

        [NetActionProcessor(ACTION_CAMERA_HIDE_AVAKINS_ENTER)]
        private IEnumerator ActionCameraHideAvakinsEnter(ExecutionContext context, LifeAction lifeAction)
        {
            // Optional
            lifeAction.m_Params.GetValidEntry<string>("layer_name", out string layerName, null);
            // Defaults to an empty array, so HideAllAvakins is never handed a null list when
            // 'visible_avakins' is absent.
            lifeAction.m_Params.GetValidEntry("visible_avakins", out string[] visibleAvakins, new string[0]);

            Services.CameraManager.CameraController.HideAllAvakins(visibleAvakins, layerName);

            // A single flag, so several enters count as one. One leave clears it whatever layer it
            // names.
            _hidingAvakins = true;

            yield break;
        }

        [NetActionProcessor(ACTION_CAMERA_HIDE_AVAKINS_LEAVE)]
        private IEnumerator ActionCameraHideAvakinsLeave(ExecutionContext context, LifeAction lifeAction)
        {
            // Optional
            lifeAction.m_Params.GetValidEntry("layer_name", out string layerName, null);

            Services.CameraManager.CameraController.ShowAllAvakins(layerName);

            _hidingAvakins = false;

            yield break;
        }

        #endregion

        #endregion
    }
}
