/*
 * A lazily created singleton that moves the app into and out of photo mode, where the live
 * avatar's input, network dispatch, interaction nodes and actor animations are frozen and a photo
 * orbit or pan camera takes over. EnterPhotoMode fills two lists, one of actor photo colliders and
 * one of ActorController game objects, stops their animation, hooks click and drag events and
 * starts in the Orbit state. ExitPhotoMode undoes those steps, restores animations and then
 * destroys the singleton, so the next Instance access builds and initialises a fresh one. While
 * active, a click that hits layer 8 toggles animation on the hit actor or listed object, and a
 * drag can rotate the avatar. SetCameraState picks which photo camera is enabled and records the
 * previous state for RevertCameraState.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UI;
using Brivator;
using UnityEngine;
using GARRAREX.UI;
using UnityEngine.EventSystems;

using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
public class PhotoModeHelper : MonoBehaviour, ICameraScreenDragListener
{
	/// <summary>
	/// Portrait is the orbit camera in selfie mode at its maximum selfie distance; None disables
	/// both photo cameras.
	/// </summary>
	public enum eCameraState
    {
        None,
        Pan,
        Orbit,
        Portrait
    }

    // Public
    public static Action<bool> OnPhotoModeStateChange;
    /// <summary>
    /// Starts at None, the enum's default value, so on a new instance the first
    /// SetCameraState(Orbit) is a real change and takes effect.
    /// </summary>
    public eCameraState CameraState { get; private set; }
    /// <summary>
    /// Updated only when the state actually changes, so repeated calls with the same state keep the
    /// earlier value.
    /// </summary>
    public eCameraState LastCameraState { get; private set; }

    public bool AllowCameraInput { set; get; }
    public bool AllowCameraClick { set; get; }
    /// <summary>
    /// Set true by Pan and Orbit and false by None, while Portrait leaves it as it was; clicks on
    /// actors are ignored while it is true.
    /// </summary>
    public bool IsCameraMoving { set; get; }
    /// <summary>
    /// When true, horizontal screen drags rotate the live avatar about the vertical axis.
    /// </summary>
    public bool IsRotateUserMode { set; get; }

    /// <summary>
    /// Holds the avatar's nav target only if it was showing on entry, so exit redisplays only an
    /// indicator that photo mode hid.
    /// </summary>
    public NavTarget PathIndicator { get; set; }
    /// <summary>
    /// Assigned from outside; it is cleared on a click that misses, told of each actor animation
    /// change, and dropped on exit.
    /// </summary>
    public AnimationSlider AnimSlider { get; set; }

    // Local
    private const int LayerMask = 1 << 8;
    /// <summary>
    /// Maximum range of the click raycast, in world units.
    /// </summary>
    private const float RaycastDistance = 30.0f;

    /// <summary>
    /// Both photo cameras are fetched once from the fallback live camera in Initialise;
    /// CanEnterPhotoMode requires both to be non-null.
    /// </summary>
    private OrbitCameraPhotoMode m_OrbitCamera;
    private PhotoModeCamera m_PanCamera;

    /// <summary>
    /// Game objects whose pathfinding, animation and logic are paused during photo mode.
    /// </summary>
    List<GameObject> m_PetkinList = new List<GameObject>();
    /// <summary>
    /// One entry per actor whose controller produced a photo-mode collider; hit tests compare
    /// against these entries' game objects.
    /// </summary>
    List<PhotoCollider> m_ActorList = new List<PhotoCollider>();

    /// <summary>
    /// Token from SetLockInteractions on entry, handed back to UnsetLockInteractions on exit so the
    /// same lock is released.
    /// </summary>
    int m_InteractionsLock = 0;

    #region Static Access

    private static PhotoModeHelper m_Instance;

    /// <summary> Singleton access </summary>
    public static PhotoModeHelper Instance
    {
        get
        {
            // First access creates a dedicated game object with this component and fetches the
            // photo cameras; Destroy clears the field so a later access repeats this.
            if (m_Instance == null)
            {
                m_Instance = new GameObject("PhotoModeHelper").AddComponent<PhotoModeHelper>();
                m_Instance.Initialise();
            }
            return m_Instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            // Lets callers test for a live instance without triggering the lazy creation in
            // Instance.
            return m_Instance != null;
        }
    }

    public List<PhotoCollider> GetActorList()
    {
        // Returns the list itself, so callers see later changes and the clear that happens on
        // exit.
        return m_ActorList;
    }
    #endregion

    #region Initialisation

    /// <summary> Destroy the wrapper instance </summary>
    public static void Destroy()
    {
        // Removes the game object and clears the static reference; safe to call repeatedly since
        // it does nothing once the field is null.
        if (m_Instance != null)
        {
            Destroy(m_Instance.gameObject);
            m_Instance = null;
        }
    }

    /// <summary> Called on creation of wrapper </summary>
    private void Initialise()
    {
        // If the camera manager yields no photo cameras here, the fields stay null and
        // CanEnterPhotoMode reports false.
        CameraSystem2.CameraPhysical cameraPhysical = Services.CameraManager.GetFallbackLiveCameraPhysical();

        m_OrbitCamera = cameraPhysical.GetOrbitCameraPhoptoMode();
        m_PanCamera = cameraPhysical.GetPhotoModeCamera();
    }

    #endregion

    #region Photo Mode

    public bool CanEnterPhotoMode()
    {
        return m_OrbitCamera != null && m_PanCamera != null;
    }

    /// <summary> Initialise and enters photo mode </summary>
    public void EnterPhotoMode()
    {
        // Already being in PhotoMode makes the whole call a no-op, so lists, lock token and event
        // hooks are not taken a second time.
        if (Services.Main.AppState != Main.eAppState.PhotoMode)
        {
            Services.Main.AppState = Main.eAppState.PhotoMode;

            // Both lists must be built before SetAllAnimation(false), which only acts on their
            // entries.
            GenerateActorList();
            GeneratePetkinList();
            SetAllAnimation(false);

            AllowCameraInput = true;
            AllowCameraClick = true;

            Services.NodeManager.HideNodes(false);
            Services.NodeManager.SetAllNodesActive(false);

            Services.LifeClient.LiveAvatar.InputHandler.AllowInput(false);
            Services.LifeClient.PauseDispatch();
            Services.LifeClient.NetActorSystem?.Pause();

            // The token is kept for ExitPhotoMode; UpdateInteractionLock applies the new lock
            // state right away.
            m_InteractionsLock = Services.LifeClient.LiveAvatar.SetLockInteractions();
            Services.LifeClient.LiveAvatar.UpdateInteractionLock();

            // Cancels a pathing or waiting flow on the interaction HUD before the camera switch.
            if ( ( Services.Ref.UIInteractionHUD.Exists &&
              Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.PATHING
             ) || (
              Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.WAITING_RECEIVER ||
              Services.UIInteractionHUD.CurrentContext == UIInteractionHUD.eContextView.WAITING_SENDER
             )
            )
            {
                Services.UIInteractionHUD.OnCancelClick();
            }

            // Enables the fallback orbit and turns off the normal live camera parts, and also
            // disables both photo cameras.
            SetMainCamera(false);

            // The orbit centres on the avatar's head bone, lifted 0.3 units when swimming; for
            // example a head at y 1.0 gives a target at y 1.3.
            Vector3 target = Services.LifeClient.LiveAvatar.Animation.HeadBone.position;
            if (Services.LifeClient.LiveAvatar.Animation.IsSwimming)
            {
                target += Vector3.up * 0.3f;
            }

            m_OrbitCamera.SetTarget(target);
            m_OrbitCamera.ResetTarget();

            // Removing before adding ensures the click handler is registered exactly once.
            Services.UIManager.CameraEvents.OnClickIgnoreDragEvent -= OnClickIgnoreDrag;
            Services.UIManager.CameraEvents.OnClickIgnoreDragEvent += OnClickIgnoreDrag;
            Services.UIManager.CameraEvents.SubscribeToDragEvent(this);

            PathIndicator = Services.LifeClient.LiveAvatar.NavTarget;
            if (PathIndicator != null && PathIndicator.IsShowing)
            {
                PathIndicator.Display(false);
            }
            else
            {
                // Dropped so exit does not show an indicator that was not visible on entry.
                PathIndicator = null;
            }

            // SetMainCamera just disabled both photo cameras; switching from None to Orbit
            // re-enables the orbit camera.
            SetCameraState(eCameraState.Orbit);

            OnPhotoModeStateChange.AttemptInvoke(true);
        }
    }

    /// <summary> Exits photo mode and cleans up any references </summary>
    public void ExitPhotoMode()
    {
        // Set unconditionally, with no check that photo mode was active.
        Services.Main.AppState = Main.eAppState.Live;

        AnimSlider = null;

        // The exit flag also turns actor expressions off and unpauses logic on listed objects,
        // which playAll alone does not do.
        SetAllAnimation(true, true);
        // Restores each actor's normal collider and switches its photo collider off before
        // emptying the list.
        ClearActorList();

        m_PetkinList.Clear();

        Services.UIManager.CameraEvents.OnClickIgnoreDragEvent -= OnClickIgnoreDrag;
        Services.UIManager.CameraEvents.UnsubscribeFromDragEvent(this);

        Services.NodeManager.HideNodes(!LifeSettings.ShowSeatingNodes);
        Services.NodeManager.SetAllNodesActive(true);

        Services.LifeClient.LiveAvatar.InputHandler.AllowInput(true);
        Services.LifeClient.LiveAvatar.UnsetLockInteractions(m_InteractionsLock);
        Services.LifeClient.LiveAvatar.UpdateInteractionLock();
        Services.LifeClient.ResumeDispatch();
        Services.LifeClient.NetActorSystem?.Resume();

        // Restores the normal camera components, then disables the fallback orbit as the final
        // camera step.
        SetMainCamera(true);

        if (PathIndicator != null)
        {
            PathIndicator.Display(true, true);
            PathIndicator = null;
        }

        OnPhotoModeStateChange.AttemptInvoke(false);

        // Must stay last, since it destroys this component and clears the singleton.
        Destroy();
    }

    public void SetCameraState(eCameraState cameraState)
    {
        // Repeating the current state does nothing, leaving LastCameraState intact.
        if (CameraState != cameraState)
        {
            LastCameraState = CameraState;
            CameraState = cameraState;

            switch(cameraState)
            {
                case eCameraState.Portrait:
                {
                    m_PanCamera.enabled = false;
                    
                    // The distance is set before enabling so the first orbit update already uses
                    // the selfie maximum.
                    m_OrbitCamera.m_Distance = m_OrbitCamera.selfieMaxDistance;
                    m_OrbitCamera.enabled = true;
                    m_OrbitCamera.EnableSelfieMode(true);
                    m_OrbitCamera.ResetTarget();
                    break;
                }
                
                case eCameraState.Pan:
                {
                    m_OrbitCamera.enabled = false;
                    m_OrbitCamera.EnableSelfieMode(false);
                    
                    m_PanCamera.enabled = true;
                    IsCameraMoving = true;
                    break;
                }

                case eCameraState.Orbit:
                {
                    m_OrbitCamera.enabled = true;
                    m_OrbitCamera.EnableSelfieMode(false);

                    m_PanCamera.enabled = false;
                    IsCameraMoving = true;
                    break;
                }

                case eCameraState.None:
                {
                    m_OrbitCamera.enabled = false;
                    m_OrbitCamera.EnableSelfieMode(false);
                    
                    m_PanCamera.enabled = false;
                    IsCameraMoving = false;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Swaps current and previous: after Orbit then Pan, one call returns to Orbit with Pan as
    /// last, and a second call goes back to Pan.
    /// </summary>
    public void RevertCameraState()
    {
        SetCameraState(LastCameraState);
    }

    public void AddPetkinToActorList(GameObject petkinGo)
    {
        // Adds only a new, non-null object carrying an ActorController, then stops its animation
        // and pauses its logic as GeneratePetkinList entries are.
        if (petkinGo != null && !m_PetkinList.Contains(petkinGo) && petkinGo.GetComponent<ActorController>() != null)
        {
            m_PetkinList.Add(petkinGo);
            PetkinSetAnimations(petkinGo, false);
            PetkinLogic(petkinGo, false);
        }
    }
    #endregion

    #region Pick Up Object

    /// <summary>
    /// With playAll false every listed actor and object is stopped; with true they are restarted,
    /// and exitPhotoMode adds the final restore steps.
    /// </summary>
    public void SetAllAnimation(bool playAll, bool exitPhotoMode = false)
    {
        if (m_ActorList != null && m_ActorList.Count > 0)
        {
            for (int i = 0; i < m_ActorList.Count; i++)
            {
                if (m_ActorList[i] != null)
                {
                    if (playAll)
                    {
                        PlayAnimation(m_ActorList[i].Controller);
                        
                        if (exitPhotoMode)
                        {
                            m_ActorList[i].Controller.SetEnableExpressions(false, true);
                        }
                    }
                    else
                    {
                        StopAnimation(m_ActorList[i].Controller);
                    }
                }
            }
        }

        if (m_PetkinList != null && m_PetkinList.Count > 0)
        {
            for (int i = 0; i < m_PetkinList.Count; i++)
            {
                if (m_PetkinList[i] != null)
                {

                    if (playAll)
                    {
                        PetkinSetAnimations(m_PetkinList[i], true);
                        
                        if (exitPhotoMode)
                        {
                            PetkinLogic(m_PetkinList[i], true);
                        }
                    }
                    else
                    {
                        PetkinSetAnimations(m_PetkinList[i], false);
                    }
                }
            }
        }
    }
    #endregion

    #region Input

    /// <summary>
    /// Uses the current active camera and the mouse position; ignored unless clicks are allowed and
    /// the camera is not moving.
    /// </summary>
    public void OnClickIgnoreDrag(PointerEventData eventData)
    {
        Camera camera = Services.CameraManager.GetCurrentActiveUnityCamera();

        if (camera != null && AllowCameraClick && !IsCameraMoving)
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit raycastHit;

            raycastHit = new RaycastHit();
            // Only colliders on layer 8 within RaycastDistance count; a miss clears the slider's
            // animation instead.
            if (Physics.Raycast(ray, out raycastHit, RaycastDistance, LayerMask))
            {
                ToggleAnimations(raycastHit);
            }
            else if (AnimSlider != null)
            {
                AnimSlider.ClearAnimation();
            }
        }
    }

    /// <summary>
    /// dragDelta.x is applied directly as degrees of rotation about Y, so a drag of 15 turns the
    /// avatar 15 degrees.
    /// </summary>
    void ICameraScreenDragListener.OnScreenDrag(Vector2 dragDelta)
    {
        if (IsRotateUserMode)
        {
            Services.LifeClient.LiveAvatar.transform.Rotate(new Vector3(0.0f, dragDelta.x, 0.0f));
        }
    }

    #endregion

    #region Utility

    /// <summary>
    /// The order matters: when disabling, the fallback orbit is enabled first; when enabling, it is
    /// disabled only after the normal components are restored.
    /// </summary>
    void SetMainCamera(bool enabled)
    {
        if (!enabled)
        {
            Services.CameraManager.EnableFallbackCameraOrbit();
        }

        CameraSystem2.CameraPhysical cameraPhysical = Services.CameraManager.GetFallbackLiveCameraPhysical();
        CameraSystem2.CameraAnchor cameraAnchor = Services.CameraManager.GetFallbackLiveCameraAnchor();
        
        // If either fallback part is missing, only the fallback orbit toggle happens and the photo
        // cameras keep their current enabled state.
        if (cameraPhysical != null && cameraAnchor != null)
        {
            // Both photo cameras end disabled either way; SetCameraState re-enables one when
            // entering.
            m_PanCamera.enabled = false;
            m_OrbitCamera.enabled = false;
            
            cameraPhysical.GetCameraAutoCorrect().enabled = enabled;
            
            cameraPhysical.GetCameraCollision().enabled = enabled;
            
            cameraAnchor.GetMimicTransform().enabled = enabled;
            
            cameraPhysical.GetCameraOrbit().enabled = enabled;

            // View offsets are zeroed and the component runs only while the normal camera parts
            // are off.
            CameraViewOffset cameraViewOffset = cameraPhysical.GetComponent<CameraViewOffset>();
            cameraViewOffset.SetOffsets(0.0f, 0.0f);
            cameraViewOffset.enabled = !enabled;
        }

        if (enabled)
        {
            Services.CameraManager.DisableFallbackCameraOrbit();
        }
    }

    void GenerateActorList()
    {
        // Clearing first restores normal colliders on any earlier entries before new photo
        // colliders are made.
        ClearActorList();

        ICollection<ActionController> allActors = Services.LifeClient.GetAllActionControllers();

        if (allActors != null && allActors.Count > 0)
        {
            foreach (ActionController controller in allActors)
            {
                // Actors without that controller, or whose controller returns no photo collider,
                // are left out and keep their normal collider.
                if (controller.AvakinController != null)
                {
                    var newPhotoCollider = controller.AvakinController.CreatePhotoModeCollider();
                    
                    if (newPhotoCollider != null)
                    {
                        m_ActorList.Add(PhotoCollider.Of(newPhotoCollider, controller.AvakinController));
                        
                        controller.AvakinController.ActivatePhotoCollider(true);
                        controller.AvakinController.ActivateCollider(false);
                    }
                }
            }
        }
    }

    void ClearActorList()
    {
        // Reverses GenerateActorList's collider swap for each remaining entry, then empties the
        // list.
        if (m_ActorList.Count > 0)
        {
            for (int i = 0; i < m_ActorList.Count; i++)
            {
                if (m_ActorList[i] != null)
                {
                    m_ActorList[i].Controller.ActivatePhotoCollider(false);
                    m_ActorList[i].Controller.ActivateCollider(true);
                }
            }
            m_ActorList.Clear();
        }
    }

    void GeneratePetkinList()
    {
        // Only pauses logic here; EnterPhotoMode stops these objects' animation afterwards through
        // SetAllAnimation(false).
        m_PetkinList.Clear();

        ICollection<ActorController> petkins = Services.LifeClient.GetAllActorControllers();
         
        if (petkins != null && petkins.Count > 0)
        {
            foreach(ActorController controller in petkins)
            {
                if (controller.gameObject != null)
                {
                    m_PetkinList.Add(controller.gameObject);
                    PetkinLogic(controller.gameObject, false);
                }
            }
        }
    }

    void ToggleAnimations(RaycastHit raycastHit)
    {
        if (raycastHit.collider == null)
        {
            return;
        }

        // Any active slider animation is cleared before the hit is matched against actors.
        GameObject raycastGo = raycastHit.collider.gameObject;
        if (raycastGo == null)
        {
            return;
        }

        if (AnimSlider != null)
        {
            AnimSlider.ClearAnimation();
        }

        if (m_ActorList == null || m_ActorList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < m_ActorList.Count; i++)
        {
            // Actors in the Dive animation state are skipped; the first matching actor has its
            // animation flipped and expressions set to follow the new playing value.
            if (m_ActorList[i] != null && m_ActorList[i].gameObject == raycastGo &&
                m_ActorList[i].Controller.GetComponent<AnimationController>().AnimState != AnimationController.eAnimState.Dive)
            {
                bool playingValue = ChangeActorAnimationStatus(m_ActorList[i].Controller);
                m_ActorList[i].Controller.SetEnableExpressions(playingValue);
                return;
            }
        }

        // With no actor match, the collider's parent object, not the collider's own object, is
        // compared against the listed objects.
        raycastGo = raycastHit.collider.transform.parent.gameObject;

        if (raycastGo != null && m_PetkinList.Contains(raycastGo))
        {
            ChangePetkinAnimationStatus(raycastGo);
        }
    }

    #endregion

    #region Utility - Animations

    void PlayAnimation(AvakinController controller)
    {
        // Force-plays the animation, sets it to loop only if the action animation loops and
        // otherwise to hold its last frame, re-enables pathfinding and expressions, and resumes a
        // playing sequence.
        if (controller != null && controller.GetAnimation != null)
        {
            UnityEngine.Animation animation = controller.GetAnimation;

            ChangeActorAnimationStatus(controller, true);

            animation.wrapMode = (!controller.GetActionAnimationLoop()) ? WrapMode.ClampForever : WrapMode.Loop;

            controller.ResetBehaviour();
            PathfindingController pathfinder = controller.gameObject.GetComponent<PathfindingController>();
            if (pathfinder != null)
            {
                pathfinder.enabled = true;
            }

            controller.SetEnableExpressions(true);

            // Now Check if this player is part of an action sequence, And if so, Resume the sequence.
            ActionSequencePlayer sequencePlayer = controller.GetComponent<ActionSequencePlayer>();
            if (sequencePlayer != null && sequencePlayer.IsPlaying)
            {
                sequencePlayer.Resume();
            }
        }
    }

    public void StopAnimation(AvakinController controller)
    {
        // Stops animation, twitch and the interactable item action, disables pathfinding and
        // expressions, and pauses a playing sequence.
        if (controller != null && controller.GetAnimation != null)
        {
            controller.ToggleAnimationPlaying(false);
            controller.ToggleTwitchPlaying(false);
            controller.TriggerInteractableItemAction(false);

            PathfindingController pathfinder = controller.GetComponent<PathfindingController>();
            if (pathfinder != null)
            {
                pathfinder.enabled = false;
            }

            controller.SetEnableExpressions(false);

            ActionSequencePlayer sequencePlayer = controller.GetComponent<ActionSequencePlayer>();
            if (sequencePlayer != null && sequencePlayer.IsPlaying)
            {
                sequencePlayer.Pause();
            }
        }
    }

    void PetkinSetAnimations(GameObject petkinGo, bool activate)
    {
        PathfindingController pathfinder = petkinGo.GetComponent<PathfindingController>();
        if (pathfinder != null)
        {
            pathfinder.enabled = activate;
        }

        // activate true gives forcePlay true; activate false gives forceStop true, so the
        // animation is always set explicitly rather than flipped.
        ChangePetkinAnimationStatus(petkinGo, activate, !activate);
    }

    void PetkinLogic(GameObject petkinGo, bool activate)
    {
        PetLogicController reactions = petkinGo.GetComponent<PetLogicController>();

        if (reactions != null)
        {
            // Logic is paused exactly when activate is false.
            reactions.PauseLogic = !activate;
        }
    }

    bool ChangeActorAnimationStatus(AvakinController controller, bool forcePlay = false, bool forceStop = false)
    {
        bool playingValue = false;
        if (controller != null)
        {
            // forcePlay wins; otherwise a plain call flips the current state and forceStop stops
            // it; the result then drives twitch and the interactable item action.
            playingValue = forcePlay ? controller.ToggleAnimationPlaying(true) : (!forceStop) ? controller.FlipAnimationPlaying() : controller.ToggleAnimationPlaying(false);

            if (AnimSlider != null)
            {
                AnimSlider.SetAnimationState(controller.GetAnimation);
            }

            controller.ToggleTwitchPlaying(playingValue);
            controller.TriggerInteractableItemAction(playingValue);
        }
        return playingValue;
    }

    bool ChangePetkinAnimationStatus(GameObject petkinGo, bool forcePlay = false, bool forceStop = false)
    {
        // A null object counts as not playing and changes nothing.
        if (petkinGo == null)
        {
            return false;
        }

        bool playingValue = false;
        PetkinController controller = petkinGo.GetComponent<PetkinController>();
        if (controller != null)
        {
            // Same selection as for actors, but only twitch follows the result and the slider is
            // not informed.
            playingValue = forcePlay ? controller.ToggleAnimationPlaying(true) : (!forceStop) ? controller.FlipAnimationPlaying() : controller.ToggleAnimationPlaying(false);
            controller.ToggleTwitchPlaying(playingValue);
        }
        return playingValue;
    }


    #endregion
}
}
