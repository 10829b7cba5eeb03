/*
 * Turns actions sent by the server into local client effects: camera look-at and lens changes,
 * photo mode hints, queued avatar actions, balance refreshes and award-collect effect panels. Each
 * processor method is tagged with its action string and runs as a coroutine that takes an
 * ExecutionContext and a LifeAction, reading its inputs from the action's parameter map. The
 * processors share state. The cinematic flag decides whether a look-at enters cinematic mode or
 * only retargets it. The lens fields hold the lens from before the first change so it can be
 * restored later. Pending look-at waits are kept so that leaving can cancel them. Initialize
 * subscribes to photo mode changes, and OnDestroy undoes that subscription and every other change
 * this component has left behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Brivator;
using CameraSystem2;
using UnityEngine;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace Smartfox.Networking.Components
{
    [NetActorComponentAttribute("client_proxy")]
    public partial class ClientProxyComponent : NetActorComponent
    {
        /// <summary>
        /// Action names the server uses to address this component. The processor attributes below
        /// repeat several of these values as string literals, so changing a name means editing both
        /// places.
        /// </summary>
        private const string ACTION_PUSH_ACTIONS          		= "client_push_actions";
        private const string ACTION_SET_CONTROLLOCK       		= "client_set_controllock";
        private const string ACTION_UNSET_CONTROLLOCK     		= "client_unset_controllock";
        private const string ACTION_REFRESH_BALANCE       		= "client_refresh_balance";
        private const string ACTION_AWARD_COLLECT         		= "client_award_collect";
        private const string ACTION_AWARD_NOTIFICATION    		= "client_award_notification";
        private const string ACTION_UI_PANEL              		= "client_ui_panel";
        private const string ACTION_UI_CLOSE              		= "client_close_ui";
        private const string ACTION_TOAST_NOTIFICATION    		= "client_toast_notification";
        private const string ACTION_CHAT_NOTIFICATION     		= "client_chat_notification";
        private const string ACTION_LOCAL_NOTIFICATION    		= "client_local_notification";
        private const string ACTION_ENABLE_HELP           		= "client_enable_help";
        private const string ACTION_DISABLE_HELP          		= "client_disable_help";
        private const string ACTION_ENABLE_STATS          		= "client_enable_stats";
        private const string ACTION_DISABLE_STATS         		= "client_disable_stats";
        private const string ACTION_SET_CAMERAVIEW        		= "client_set_cameraview";
        private const string ACTION_RESET_CAMERAVIEW      		= "client_reset_cameraview";
		private const string ACTION_ENTER_CAMERA_LOOK_AT		= "client_enter_camera_look_at";
		private const string ACTION_ENTER_CAMERA_LOOK_AT_POSITION = "client_enter_camera_look_at_position";
		private const string ACTION_ENTER_CAMERA_LOOK_AT_NODES	= "client_enter_camera_look_at_nodes";
		private const string ACTION_LEAVE_CAMERA_LOOK_AT		= "client_leave_camera_look_at";
		private const string ACTION_SET_LENS_SETTINGS			= "client_set_lens_settings";
		private const string ACTION_DEFAULT_LENS_SETTINGS		= "client_default_lens_settings";
		private const string ACTION_RECENTER_LIVE_CAMERA		= "client_recenter_live_camera";
		private const string ACTION_PHOTO_MODE_HINT		  		= "client_photo_mode_hint";
		private const string ACTION_REPORT_STATS          		= "client_report_stats";
        private const string ACTION_PUSHWOOSH_EVENT           	= "client_pushwoosh_event";
        private const string ACTION_DEEPLINK           			= "client_deeplink";
        private const string ACTION_UPDATE_DAILY_TASK           = "client_update_daily_task";
        private const string ACTION_CLEAR_TRIGGER_SPINNER       = "client_clear_trigger_spinner";
        private const string ACTION_ONDEMAND_PLACEMENT			= "client_ondemand_placement";
        private const string ACTION_SET_PROFILE_OUTFIT			= "client_set_profile_outfit";
        private const string ACTION_EQUIP_ITEM			        = "client_equip_item";
        private const string ACTION_ANIM_CALLBACK				= "client_anim_callback";
        private const string ACTION_PURCHASE_HINT 				= "client_purchase_hint";
        private const string ACTION_CAN_PURCHASE				= "client_can_purchase";
        private const string ACTION_PURCHASE					= "client_purchase";
        private const string ACTION_IAP_HINT 					= "client_iap_hint";
        private const string ACTION_DYNAMIC_ATLAS_CREATE 		= "client_dynamic_atlas_create";
        private const string ACTION_DYNAMIC_ATLAS_DESTROY 		= "client_dynamic_atlas_destroy";
        private const string ACTION_MULTITRACK_PLAY 			= "client_play";
        private const string ACTION_MULTITRACK_STOP 			= "client_stop";
        private const string ACTION_MULTITRACK_CHANGE_TRACK 	= "client_change_track";
        
        // Multitrack 
        private const string MULTITRACK_ID                      = "SceneMultiMusic";
        
        private const string SHOW_FEEDBACK                      = "show_feedback";
        
        private Transform m_OriginalCameraLookAtTransform;
	    /// <summary>
	    /// When set, OnDestroy calls ResetCamera so the camera view does not stay modified after
	    /// this component is gone.
	    /// </summary>
	    private bool m_ModifyingCameraView;
	    
	    /// <summary>
	    /// Helper rig object that OnDestroy destroys whenever it is non-null.
	    /// </summary>
	    private CameraTrackingRig m_CameraTrackingRig;
	    
	    // help button
	    private bool m_EnabledHelpButton;
	    
	    // stats button
	    private bool m_EnabledStatsButton;
	    
	    // cameras
	    private bool m_IsCamMimicEnabled;
	    private bool m_IsCamRigEnabled;
	    private bool m_IsCamLookAtEnabled;
	    
	    // store original photo mode height
	    private float? m_OriginalPhotoModeHeightForMovement;
	    private float? m_OriginalPhotoModeHeightForElevation;
	    
	    // flag if we registered for iap purchase handler
	    private bool m_RegisteredIAPPurchaseHandler;

	    // camera changed lens settings
	    private bool m_isCinematicMode;
	    /// <summary>
	    /// Holds the lens dutch value from before the first lens change, together with the fov and
	    /// clip plane values stored in ActionSetLensSettings.
	    /// </summary>
	    private float m_previousDutch;
	    /// <summary>
	    /// True between a lens change and its restore. While true, later set calls keep the first
	    /// stored lens, and OnDestroy restores it.
	    /// </summary>
	    private bool m_HasOriginalLens;
	    
	    /// <summary>
	    /// Look-at waits started by CheckCameraCompleteRef that have not finished yet.
	    /// ActionLeaveCameraLookAt stops all of them and then empties the list.
	    /// </summary>
	    private readonly List<IEnumerator> m_PendingCameraLookAtWaits = new List<IEnumerator>();
        
#pragma warning disable CS0649
        /// <summary>
        /// Does no setup work beyond registering the photo mode callback; the yield break ends the
        /// coroutine at once. The matching unsubscribe is at the top of OnDestroy.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            PhotoModeHelper.OnPhotoModeStateChange += OnPhotoModeStateChange;
            
            yield break;
        }
#pragma warning restore CS0649

        /// <summary>
        /// Undoes everything the processors set up: event subscriptions, control locks, pushed
        /// panels, disposable items, camera changes, HUD buttons, hints and the IAP handler. Each
        /// collection is emptied after its entries are released, so nothing is released twice.
        /// </summary>
        private void OnDestroy()
        {
            // Remove Photo Mode callbacks
            PhotoModeHelper.OnPhotoModeStateChange -= OnPhotoModeStateChange;
            // Each stored handler is removed from the live avatar's AnimationSetChanged event, so
            // it can no longer call into this destroyed component.
            foreach (var animationEvent in animationSetChangeEvent)
            {
                Services.LifeClient.LiveAvatar.Animation.AnimationSetChanged -= animationEvent.Value;
            }

            // Locks are cleared one owner at a time. If the UI manager is already gone, the
            // null-conditional skips the call, but the list is still emptied afterwards.
            foreach (var owner in _controlLockOwners)
            {
                GARRAREX.Services.UIManager?.ControlLockManager.ClearLocks(owner);
            }

            _controlLockOwners.Clear();

            // Clear Actions.
            foreach (var action in _currentActions)
            {
                // Each id here is a panel pushed for this actor, for example the effects panel
                // pushed by ActionAwardCollect. Popping it with ParentActor.ID removes any panel
                // still on screen.
                GARRAREX.Services.UIManager?.NetActorController.Pop(action, ParentActor.ID);
            }
            _currentActions.Clear();

            foreach (var item in _disposableItems)
            {
                item.Dispose();
            }
            _disposableItems.Clear();

            // Runs only when the camera view was modified, so an untouched camera is never reset.
            if (m_ModifyingCameraView )
            {
                ResetCamera();
            }
            
            // destroy helper camera rig object
            if ( m_CameraTrackingRig != null )
            {
                Destroy(m_CameraTrackingRig);
            }

            // The HUD service may not exist during teardown. Only the buttons this component
            // turned on are turned off.
            if (Services.Ref.UILiveHUD.Exists && Services.UILiveHUD.DrawerController != null)
            {
                if(m_EnabledHelpButton)
                    Services.UILiveHUD.DrawerController.FrontData.DisableHelpButton();
                if(m_EnabledStatsButton)
                    Services.UILiveHUD.DrawerController.FrontData.DisableStatButton();  
            }
            
            // remove hints
            if (Services.Ref.PurchaseManager.Exists)
                Services.PurchaseManager.RemovePurchaseHints( m_PurchaseHints );
            
            // The hint list is cleared even when the purchase manager no longer exists.
            m_PurchaseHints.Clear();
            
            if( Services.Ref.PhotoServiceManager.Exists )
                Services.PhotoServiceManager.RemovePhotoModeHints( m_PhotoModeHints );
            
            m_PhotoModeHints.Clear();
            
            // Unsubscribes only if registration happened. The flag is reset even when the store
            // front is gone, so it never stays stale.
            if (m_RegisteredIAPPurchaseHandler)
            {
                if (Services.Ref.StoreFront.Exists)
                {
                    Services.StoreFront.PurchaseEventHandler -= OnIapPurchase;
                }

                m_RegisteredIAPPurchaseHandler = false;
            }

            m_PurchaseIapHints.Clear();
            
            // Reset the camera lookat.
            if (m_isCinematicMode)
            {
                // Leaves cinematic mode with snap false.
                if (Services.Ref.CameraManager.Exists)
                {
                    Services.CameraManager.LeaveCinematicLookAtMode(false);
                }
                m_isCinematicMode = false;
            }

            // Restores the stored lens by calling the processor's enumerator directly. A single
            // MoveNext runs its whole body, because it reads neither argument and has no yield
            // before the end.
            if (m_HasOriginalLens && Services.Ref.CameraManager.Exists)
                ActionDefaultLensSettings(null, null).MoveNext();
        }
        
        /// <summary>
        /// Points the cinematic camera at a named object. The name can be a NetActor Uri or a plain
        /// GameObject name. The camera aims at a helper object placed at the target's pose plus an
        /// offset, and the tripod and maximum distance come from the cam and maxDistance
        /// parameters.
        /// </summary>
        [NetActionProcessorAttribute("client_enter_camera_look_at")]
	    private IEnumerator ActionEnterCameraLookAt( ExecutionContext context, LifeAction lAction )
	    {
		    // Without a "name" parameter the action is logged as an error and nothing changes.
		    if ( !lAction.m_Params.GetValidEntry("name", out string lookAtName) )
		    {
			    LogService.LogError("ActionEnterCameraLookAt - Required parameter ´lName´ not found");
			    yield break;
		    }

		    // lookAtName can be either a Uri (if coming from animation callback for ex), or simply the GameObject name.
            Transform lookAtTransform = NetActorSystem.ParseUri( lookAtName, out string type, out string id, out string prop );
		    // A null type means the name did not parse as a Uri, so the name is looked up as a
		    // scene GameObject instead.
		    if ( type == null )
		    {			
                lookAtTransform = GameObject.Find(lookAtName)?.transform;
		    }
		    // Unity's boolean test on the transform fails both for a missing object and for a
		    // destroyed one.
		    if ( !lookAtTransform )
		    {
			    LogService.LogError("ActionEnterCameraLookAt - Could not find gameObject with name " + lookAtName);
			    yield break;
		    }

		    // Defaults used when a parameter is missing: a maximum distance of 1000, no snap, and
		    // zero for every tripod and offset component.
		    lAction.m_Params.GetValidEntry("maxDistance", out float maxDistance, 1000f);
		    lAction.m_Params.GetValidEntry("snap", out bool snap, false);
		    lAction.m_Params.GetValidEntry("camX", out float camX, 0.0f);
		    lAction.m_Params.GetValidEntry("camY", out float camY, 0.0f);
		    lAction.m_Params.GetValidEntry("camZ", out float camZ, 0.0f);
		    lAction.m_Params.GetValidEntry("offsetX", out float offsetX, 0.0f);
		    lAction.m_Params.GetValidEntry("offsetY", out float offsetY, 0.0f);
		    lAction.m_Params.GetValidEntry("offsetZ", out float offsetZ, 0.0f);
		    
		    var offsetPos = new Vector3(offsetX, offsetY, offsetZ);
		    
		    // set up the 2 transforms
		    var lookat = GameObject.Find("lookAtGO") ?? new GameObject("lookAtGO");
		    // One helper named "lookAtGO" is reused, so repeated look-ats move the same object and
		    // do not create new ones.
		    var t = lookat.transform;
		    // The helper takes the target's parent and world pose once, and the offset is then
		    // added in world space. For example, a target at (1,0,2) with offset (0,1.5,0) puts
		    // the helper at (1,1.5,2). The helper does not follow the target if the target moves
		    // later.
		    t.parent = lookAtTransform.parent;
		    t.position = lookAtTransform.position;
		    t.rotation = lookAtTransform.rotation;
		    
		    t.position += offsetPos;

		    var camParameters = new Vector3(camX, camY, camZ);
		    
		    var cameraManager = Services.CameraManager;

		    // If cinematic mode is already active, only the look-at, tripod and distance are
		    // updated. Otherwise cinematic mode is entered and the flag is set, so a second
		    // look-at without a leave retargets the camera instead of entering the mode again.
		    if (m_isCinematicMode)
		    {
		        cameraManager.SetCinematicLookAt(lookat.transform, snap);
		        cameraManager.SetCinematicTripod(camParameters, snap);
		        cameraManager.SetCinematicMaxDistance(maxDistance, snap);
		    }
		    else
		    {
		        cameraManager.EnterCinematicModeLookAtFromTripod(lookat.transform, camParameters, maxDistance, snap);
		        m_isCinematicMode = true;
		    }

		    // Called with the default simpleCinematicCamera of true, so any completion notice
		    // waits until the tripod has settled.
		    CheckCameraCompleteRef(lAction, cameraManager);
	    }
	    
	    /// <summary>
	    /// Starts a completion wait only when the action carries "complete_ref". The enumerator is
	    /// stored before it is started so that ActionLeaveCameraLookAt can stop it with
	    /// StopCoroutine.
	    /// </summary>
	    private void CheckCameraCompleteRef(LifeAction action, CameraSystem2.ICameraManager camManager, bool simpleCinematicCamera = true)
	    {
		    // The server is told about "complete_ref" only when it asks for it. Every pending
		    // wait is stored, so a leave can stop them.
		    if (action.m_Params.GetValidEntry("complete_ref", out string completeRef))
		    {
			    var wait = WaitForCameraLookAt(camManager, completeRef, simpleCinematicCamera);
			    m_PendingCameraLookAtWaits.Add(wait);
			    StartCoroutine(wait);
		    }
	    }

	    /// <summary>
	    /// Polls once per frame until the camera settles, then notifies the server with completeRef
	    /// and no position. When simpleCinematicCamera is false, the notice is sent on the first
	    /// step without any wait.
	    /// </summary>
	    private IEnumerator WaitForCameraLookAt(CameraSystem2.ICameraManager camManager, string completeRef, bool simpleCinematicCamera)
	    {
		    if (simpleCinematicCamera)
		    {
			    while (!IsLookAtComplete(camManager))
			    {
				    yield return null;
			    }
		    }

		    Services.LifeClient.NotifyRemoteNoPos(completeRef, null);
	    }

	    /// <summary>
	    /// Counts the look-at as complete once the current tripod position is within 0.1 units of
	    /// the ideal one. For example, a distance of 0.08 returns true and 0.3 returns false.
	    /// </summary>
	    private bool IsLookAtComplete(CameraSystem2.ICameraManager camManager)
	    {
		    var camMode = camManager.GetSimpleCinematicCameraMode();
		    
		    var targetPos = camMode.GetIdealTripodPosition();
		    var currentPos = camMode.GetCurrentTripodPosition();
		    
		    if (Mathf.Abs(Vector3.Distance(targetPos, currentPos)) > 0.1f)
		    {
			    return false;
		    }
		    return true;
	    }
	    
	    /// <summary>
	    /// Stops pending completion waits before leaving cinematic mode. Snap defaults to false,
	    /// and the flag is cleared so the next look-at enters the mode again.
	    /// </summary>
	    [NetActionProcessorAttribute("client_leave_camera_look_at")]
	    private IEnumerator ActionLeaveCameraLookAt( ExecutionContext context, LifeAction action )
	    {
		    // Stopping the pending waits keeps a "complete_ref" notification from being sent after
		    // the look-at has already ended.
		    foreach (var pendingWait in m_PendingCameraLookAtWaits)
		    {
			    StopCoroutine(pendingWait);
		    }
		    m_PendingCameraLookAtWaits.Clear();
		    
		    action.m_Params.GetValidEntry( "snap", out bool snap, false );
		    Services.CameraManager.LeaveCinematicLookAtMode(snap);
		    
		    m_isCinematicMode = false;

		    yield break;
	    }
	    
	    /// <summary>
	    /// Replaces the lens of the active virtual camera. Any parameter that is missing falls back
	    /// to a fixed default (fov 60, near 0.1, far 600, dutch 0), not to the camera's current
	    /// value.
	    /// </summary>
	    [NetActionProcessorAttribute("client_set_lens_settings")]
	    private IEnumerator ActionSetLensSettings( ExecutionContext context, LifeAction lAction )
	    {
		    lAction.m_Params.GetValidEntry( "fov", out float fov, 60.0f );
		    lAction.m_Params.GetValidEntry( "nearClipPlane", out float nearClipPlane, 0.1f );
		    lAction.m_Params.GetValidEntry( "farClipPlane", out float farClipPlane, 600.0f );
		    lAction.m_Params.GetValidEntry( "dutch", out float dutch, 0f );

		    // The camera is the active virtual camera of the current mode of the active exclusive
		    // camera. The same chain is used by ActionDefaultLensSettings, so both act on
		    // whichever camera is active when they run.
		    var mode = Services.CameraManager.GetActiveExclusiveCamera();
		    var camera = mode.GetCurrentMode().GetActiveVirtualCamera();
		    
		    // Store original values to allow resets...
		    var originalValues = camera.GetLens();
		    // Only the first change since the last restore records the lens. For example, two set
		    // calls followed by a default call restore the values from before the first set call.
		    if (!m_HasOriginalLens)
		    {
			    m_previousFov = originalValues.FieldOfView;
			    m_previousNearClip = originalValues.NearClipPlane;
			    m_previousFarClip = originalValues.FarClipPlane;
			    m_previousDutch = originalValues.Dutch;
			    m_HasOriginalLens = true;
		    }

		    originalValues.FieldOfView = fov;
		    originalValues.NearClipPlane = nearClipPlane;
		    originalValues.FarClipPlane = farClipPlane;
		    originalValues.Dutch = dutch;

		    camera.SetLens(originalValues);

		    yield break;
	    }

	    /// <summary>
	    /// Writes the stored lens back to the active camera and clears the flag, so the next set
	    /// call records the lens again.
	    /// </summary>
	    [NetActionProcessorAttribute("client_default_lens_settings")]
	    private IEnumerator ActionDefaultLensSettings( ExecutionContext context, LifeAction lAction )
	    {
		    var mode = Services.CameraManager.GetActiveExclusiveCamera();
		    var camera = mode.GetCurrentMode().GetActiveVirtualCamera();
		    
		    // Restore old values
		    var currentValues = camera.GetLens();
 
		    currentValues.FieldOfView = m_previousFov;
		    currentValues.NearClipPlane = m_previousNearClip;
		    currentValues.FarClipPlane = m_previousFarClip;
		    currentValues.Dutch = m_previousDutch;

		    camera.SetLens(currentValues);
		    m_HasOriginalLens = false;

		    yield break;
	    }
	    
	    /// <summary>
	    /// Both flags default to true, so an action with no parameters resets both the third-person
	    /// yaw and pitch.
	    /// </summary>
	    [NetActionProcessorAttribute("client_recenter_live_camera")]
	    private IEnumerator ActionRecenterLiveCamera( ExecutionContext context, LifeAction lAction )
	    {
		    lAction.m_Params.GetValidEntry("rest_yaw", out bool restYaw, true);
		    lAction.m_Params.GetValidEntry("reset_pitch", out bool resetPitch, true);

		    Services.CameraManager.ResetThirdPersonYawPitch(restYaw, resetPitch);

		    yield break;
	    }

        /// <summary>
        /// Adds or removes a photo mode hint. Any action_type other than the default "add" removes
        /// the hint. The local list mirrors the added hints so OnDestroy can remove those still
        /// present.
        /// </summary>
        [NetActionProcessorAttribute( "client_photo_mode_hint" )]
		private IEnumerator ActionPhotoModeHint( ExecutionContext context, LifeAction action )
		{
            action.m_Params.GetValidEntry( "action_type", out string actionHint, "add" );
			action.m_Params.GetValidEntry( "hint_ref", out string hintRef );
            if ( hintRef != null )
            {
				if ( actionHint == "add" )
				{
					Services.PhotoServiceManager.AddPhotoModeHint(hintRef);
					m_PhotoModeHints.Add(hintRef);
                }
                else
                {
                    Services.PhotoServiceManager.RemovePhotoModeHint(hintRef);
                    m_PhotoModeHints.Remove(hintRef);
                }
            }
            else
            {
                LogService.LogError( nameof(ClientProxyComponent), "ActionPhotoModeHint() [hint_ref] param is missing or not a string." );
            }
            yield break;
		}

        /// <summary>
        /// Rebuilds each dictionary as a LifeAction with a new UID and hands them all to the live
        /// avatar. Both "action_list" and "event_type" are required. Event types 0 to 3 choose
        /// queue, queue after clearing earlier ones, parallel or sequential; any other value does
        /// nothing.
        /// </summary>
        [NetActionProcessorAttribute( "client_push_actions" )]
		private IEnumerator ActionPushActions( ExecutionContext context, LifeAction lAction )
		{
		    if (lAction.m_Params.GetValidEntry("action_list", out Dictionary<string, object>[] lActionsList) &&
		        lAction.m_Params.GetValidEntry("event_type", out int eventType))
		    {
		        LifeAction[] lActions = new LifeAction[lActionsList.Length];
		        for (int i = 0; i < lActionsList.Length; ++i)
		        {
		            lActions[i] = new LifeAction(lActionsList[i]);
		            lActions[i].RegenerateUID();
		        }
		        var lifeAvatar = Services.LifeClient.LiveAvatar;
		        switch (eventType)
		        {
		        	case 0: lifeAvatar.QueueAction(manual: false, lActions); yield break;
		        	case 1: lifeAvatar.QueueActionClearPrevious(manual: false, lActions); yield break;
		        	case 2: lifeAvatar.ParallelAction(null, lActions); yield break;
		        	case 3: lifeAvatar.SequentialAction(lActions); yield break;
		        }	
            }
	
			yield break;
		}

        /// <summary>
        /// Refetches one balance from the server. "score", "gem" and "coin" all refresh coins, and
        /// "xp" refreshes XP. An unknown type is logged, and a missing award_type does nothing.
        /// </summary>
        [NetActionProcessorAttribute( "client_refresh_balance" )]
        private IEnumerator ActionRefreshBalance( ExecutionContext ctx, LifeAction lAction )
        {
            if ( lAction.m_Params.GetValidEntry( "award_type", out string awardType ) )
            {
                switch ( awardType )
                {
                    case "score":
                    case "gem" :
                    case "coin":
                        Hub.GetCoins();
                        yield break;

                    case "xp":
                        Services.XPManager.GetXP();
                        yield break;

                    default:
                        LogService.LogError( "ActionRefreshBalance - unsupported award type : " + awardType );
                        yield break;
                }
            }
        }

		/// <summary>
		/// Pushes an effects panel that animates an award toward a destination. The destination
		/// comes from a bound avakin, actor or score panel, or else from the action's destination.
		/// A missing award_amount ends the action before any panel is shown.
		/// </summary>
		[NetActionProcessorAttribute( "client_award_collect" )]
		private IEnumerator ActionAwardCollect( ExecutionContext context, LifeAction lAction )
		{
	        if ( !lAction.m_Params.GetValidEntry( "award_amount", out int amount, 0 ) )
            {
                yield break;
            }

            lAction.m_Params.GetValidEntry( "type", out string effectsType );
	        lAction.m_Params.GetValidEntry( "award_type", out string awardType );
	        lAction.m_Params.GetValidEntry( "target_id", out string targetId );
	        lAction.m_Params.GetValidEntry( "xp_id", out string xpId );
	        lAction.m_Params.GetValidEntry( "image_url", out string imageUrl );
			lAction.m_Params.GetValidEntry( "reverse_anim", out bool reverseAnim, false );
			
			var targetPosition = Vector3.zero;
			Vector3? panelPosition = null;

			// With a binding target, the action's destination is an offset from the target. For
			// example, a target at (2,0,5) with destination (0,1,0) gives (2,1,5). Without a
			// binding target, the destination is used as a world position. The "panel" type sets
			// only panelPosition, so targetPosition stays zero in that case.
			if ( lAction.m_Params.GetValidEntry( "binding_target", out string actorId ) && !string.IsNullOrEmpty( actorId ) )
			{
				Transform target = null;
				switch ( effectsType )
				{
					case "avakin":
						var actionController = Services.LifeClient.GetActionController( actorId );
						if ( actionController != null )
							target = actionController.GetRootTransform();
						break;
					case "actor":
						var actorSystem = ParentActor.NetActorSystem;
						if ( actorSystem != null )
						{
							// The action pauses until the actor exists. If the actor still cannot
							// be fetched after the wait, no target is set.
							yield return actorSystem.WaitForActor( actorId );
							var actor = actorSystem.GetActor( actorId );
							if ( actor != null )
								target = actor.transform;
						}
						break;
                    case "panel":
                        // Get canvas.
                        var netActorPanel = ParentActor.NetActorSystem.GetActor(actorId);
                        if (netActorPanel != null)
                        {
                            var scoreComp = netActorPanel.GetComponent<UIScoreComponent>();
                            if (scoreComp)
                            {
                                var panelTrannsform = scoreComp.GetComponentTransform();
                                if (panelTrannsform)
                                {
                                    panelPosition = panelTrannsform.position;
                                }
                            }
                        }
                        break;
				}

				if ( target != null )
				{
					targetPosition = target.position;
					if ( lAction.m_Destination != null )
					{
						targetPosition += lAction.m_Destination.Value;
					}
				}
			}
			else if ( lAction.m_Destination != null )
			{
				targetPosition = lAction.m_Destination.Value;
			}

			// The action's ID serves as the panel id. Recording it lets OnDestroy pop the panel if
			// it is still on screen.
			int effectId = lAction.m_ID;
			Services.UIManager.NetActorController.PushPanel<Panel_Effects>( effectId, ParentActor.ID,
			    panel =>
				{
					// The effects are applied only if the pushed panel really is a Panel_Effects.
					if ( panel is Panel_Effects effectsPanel )
					{
						ApplyEffects( effectsPanel, awardType, reverseAnim, targetId, xpId, amount, imageUrl, panelPosition, targetPosition  );
                    }
				}, eShowType.NONE );

			_currentActions.Add( effectId );
	
			
			yield break;
		}
    }
}
