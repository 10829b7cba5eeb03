/*
 * Keeps a name-keyed registry of cameras, physical cameras, virtual cameras and anchors, and maps
 * each eCameraType to one chosen camera through a five-slot array filled by SetCameraForGivenType.
 * Mode requests fetch a mode from the slot's camera, configure it through a callback, clean or
 * push that camera's mode stack, and then either make the camera the single active exclusive
 * camera or switch every camera off. Mouse presses, screen drags and polled keys go to whichever
 * camera holds input focus. Event subscription waits for MainSetup or
 * SignalSafeToRegisterForEvents, so enabling the component alone subscribes nothing. It also runs
 * a legacy fallback orbit camera, a small portrait-chat overlay camera, spawn yaw and distance
 * latching, and cinematic look-at helpers.
 */
using Valmetix;
using EvleNo;
using Cinemachine;
using Cysharp.Text;
using Brivator;
using GARRAREX;
using GARRAREX.InputHandler;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Services = GARRAREX.Services;

namespace CameraSystem2
{
    /// <summary>
    /// Registered as a service implementation, so other code reaches it through
    /// Services.CameraManager. Several methods here also go through that accessor instead of this,
    /// which assumes the registered instance is this one.
    /// </summary>
    [ServiceImplementation]
    public sealed class CameraManager : MonoBehaviour, ICameraManager, ICameraLive, ICameraScreenDragListener
    {
        public CameraController CameraController = new CameraController();
        /// <summary>
        /// True only when neither the WorldInput nor the Movement control lock is held, the top bar
        /// social button is collapsed, and keyboard controls have not been turned off with
        /// DisableKeyboardControls. Update reads it every frame, so a lock that is taken or
        /// released changes key handling on the next frame without touching m_KeyControlsEnabled.
        /// </summary>
        public bool KeyboardEnabled
        {
            get
            {
                if (Services.UIManager.ControlLockManager.IsLocked(UI.Framework.ControlLockManager.WorldInput)) return false;
                if (Services.UIManager.ControlLockManager.IsLocked(UI.Framework.ControlLockManager.Movement)) return false;
                if (Services.UIManager.TopBarManager.SocialButtonExpanded) return false;
                return m_KeyControlsEnabled;
            }
        }
        /// <summary>
        /// Set true at the very end of OnEnterScene, after OnSceneCameraReadyEvent has fired, so
        /// handlers of that event still read false here.
        /// </summary>
        public bool IsInScene { get; private set; }

        /// <summary>
        /// Raised only from EnablePhysicalCamera when a physical camera is switched on, with that
        /// camera's Unity camera. Exclusive-camera switches through EnableExclusiveCamera do not
        /// raise it.
        /// </summary>
        public event Action<UnityEngine.Camera> OnUnityCameraChangedEvent;
        public event Action OnSceneCameraReadyEvent;

        /// <summary>
        /// Signature of the single listener slot. It receives the anchor of the camera that is
        /// becoming the active exclusive camera, or of the one that DisableAllCameras is about to
        /// switch off.
        /// </summary>
        public delegate void CameraListenerChangedCallback(CameraAnchor anchor);

        /// <summary>
        /// Names and cameras are indexed by (int)eCameraType, so every type used as an index must
        /// be below 5. SetCameraForGivenType keeps the two arrays in step, except that an empty
        /// name leaves the name stored and the camera slot null.
        /// </summary>
        private string[] m_mainCameraNames = new string[5];
        private CameraBase[] m_mainCameraArray = new CameraBase[5];
        /// <summary>
        /// Starts at endEnum, which marks that no focus type has been set yet. It is written on
        /// every focus change and is never used as an index.
        /// </summary>
        private eCameraType m_activeFocusCameraType = eCameraType.endEnum;
        /// <summary>
        /// Camera names must be unique within each dictionary: a second registration under a taken
        /// name is refused and the first entry stays. CAPACITY is only the starting size, and the
        /// collections grow past it.
        /// </summary>
        private IDictionary<string, ICameraBase> m_cameraVec = new Dictionary<string, ICameraBase>(CAPACITY);
        private IDictionary<string, CameraPhysical> m_physicalCameraVec = new Dictionary<string, CameraPhysical>(CAPACITY);
        private IDictionary<string, CameraVirtual> m_virtualCameraVec = new Dictionary<string, CameraVirtual>(CAPACITY);
        private IDictionary<string, CameraAnchor> m_anchorVec = new Dictionary<string, CameraAnchor>(CAPACITY);
        /// <summary>
        /// Filled by SignalEnteringRootState and drained by SignalExitingRootState. Each exit must
        /// pair with an earlier enter, because Stack.Pop throws InvalidOperationException on an
        /// empty stack.
        /// </summary>
        Stack<eCameraType> m_enteringCameraTypeStack = new Stack<eCameraType>(CAPACITY);
        /// <summary>
        /// Scene logic steps run by Update, but only while the Live camera is the active exclusive
        /// camera. Entries get OnEnterScene and OnLeaveScene calls.
        /// </summary>
        List<CameraSceneLogic> m_sceneLogicList = new List<CameraSceneLogic>(CAPACITY);

        /// <summary>
        /// Being static, these offsets are shared by every instance. SetItemViewerCameraOffset
        /// reads them for the Furniture, Area and Golem picker sub-modes.
        /// </summary>
        [Header("Temp - Morgan's ItemViewer Offsets")]
        [Range(-10f, 10f)] public static float AreaCameraOffset = 0.5f;
        [Range(-10f, 10f)] public static float FurnitureCameraOffset = 0.5f;
        [Range(-10f, 10f)] public static float GolemCameraOffset = 0.5f;

        /// <summary>
        /// Multiplies screen width in pixels times a percentage to give the camera offset in
        /// SetCameraOffsetPercentInstant.
        /// </summary>
        private const float PixelCameraRatio = 0.0010227272f;

        /// <summary>
        /// Initial capacity for the dictionaries, the stack and the list below. They grow as needed
        /// past it.
        /// </summary>
        private const int CAPACITY = 4;


        /// <summary>
        /// Manual on/off switch for keyboard camera input. KeyboardEnabled combines it with the UI
        /// lock checks.
        /// </summary>
        private bool m_KeyControlsEnabled = true;
        /// <summary>
        /// Keys polled every frame. There is no duplicate check, so a key registered twice calls
        /// OnKey twice per frame while held.
        /// </summary>
        private List<KeyCode> m_CameraKeys = new List<KeyCode>();


        /// <summary>
        /// Receives mouse press, screen drag and key input. It is set from m_mainCameraArray by
        /// SetCameraWithInputFocus and cleared by DisableAllCameras.
        /// </summary>
        private CameraBase m_focusCamera;
        /// <summary>
        /// Holds only cameras whose exclusive type is SupportsExclusive. It is cleared by
        /// DisableAllCameras, and GetCurrentActiveUnityCamera, GetActiveExclusiveCameraType and the
        /// Live scene logic gate all read it.
        /// </summary>
        private CameraBase m_activeExclusiveCamera;
        /// <summary>
        /// Turned on once by SignalSafeToRegisterForEvents. Until then OnEnable and OnDisable leave
        /// event subscriptions alone.
        /// </summary>
        private bool m_eventsSafeToStart;
        /// <summary>
        /// Guards against double subscription, because RegisterEvents can be reached from both
        /// OnEnable and SignalSafeToRegisterForEvents.
        /// </summary>
        private bool m_eventsRegistered;
        /// <summary>
        /// One slot only: a new registration replaces the previous callback rather than adding to
        /// it.
        /// </summary>
        private CameraListenerChangedCallback m_listenerChangedCallback;
        /// <summary>
        /// The next four fallback references are filled together by
        /// SignalFallbackCameraOrbitSceneLoaded from the physical camera and anchor registered
        /// under the legacy names.
        /// </summary>
        private CameraOrbit m_fallbackCameraOrbit;
        private UnityEngine.Camera m_fallbackUnityCamera;
        private CameraAnchor m_fallbackAnchor;
        private CameraPhysical m_fallbackPhysicalCamera;
        /// <summary>
        /// Written by the spawn helpers with the look-at point (entry node) and the tripod point
        /// (CameraControl node).
        /// </summary>
        private Vector3 LastSpawnLookAtPosition = Vector3.zero;
        private Vector3 LastSpawnTripodPosition = Vector3.zero;
        /// <summary>
        /// These three vectors are written by EnterCinemaSeatingMode and drawn by OnDrawGizmos in
        /// the editor.
        /// </summary>
        private Vector3 PerpVec = Vector3.zero;      // DEBUG
        private Vector3 LookAtVec = Vector3.zero;    // DEBUG
        private Vector3 TripodVec = Vector3.zero;    // DEBUG
        //// UNDER REFACTOR
        private Vector3 PlayerDistanceToScreen = Vector3.zero;
        /// <summary>
        /// Holds the pushed-back tripod position computed in EnterCinemaSeatingMode.
        /// </summary>
        private Vector3 playerDistanceAlongBack = Vector3.zero;

        /// <summary>
        /// The cinema scene logic is added in Start, which Unity runs after Awake and OnEnable. An
        /// OnEnterScene call made before the first frame therefore finds the list empty.
        /// </summary>
        void Start()
        {
            m_sceneLogicList.Add(new CameraSceneLogicCinema());
            
        }

        // registration of cameras
        public bool RegisterCamera(ICameraBase cam)
        {
            // The duplicate check comes first, so a rejected camera never gets the mode callbacks
            // attached. The cast further down requires cam to be a CameraBase, or an
            // InvalidCastException is thrown after the camera is already added.
            if (m_cameraVec.ContainsKey(cam.Name))
            {
                return false;
            }
            m_cameraVec.Add(cam.Name, cam);

            // Subscribing here and unsubscribing in UnregisterCamera keeps one pair of logging
            // handlers per registered camera's mode manager.
            var modeManager = ((CameraBase)cam).GetModeManager();
            modeManager.OnModeChanged += ModeChangedCallback;
            modeManager.OnModeToldToChange += ModeToldToChangeCallback;

            return true;
        }
        /// <summary>
        /// The lookup goes by name only, and handlers are removed from the mode manager of the
        /// camera passed in. The entry removed is whichever camera holds that name.
        /// </summary>
        public bool UnregisterCamera(ICameraBase cam)
        {
            if (!m_cameraVec.ContainsKey(cam.Name))
            {
                return false;
            }

            var modeManager = ((CameraBase)cam).GetModeManager();
            modeManager.OnModeChanged -= ModeChangedCallback;
            modeManager.OnModeToldToChange -= ModeToldToChangeCallback;

            m_cameraVec.Remove(cam.Name);
            return true;
        }

        /// <summary>
        /// Physical cameras, virtual cameras and anchors follow the same rule as cameras: first
        /// name wins, and registering or unregistering returns false and changes nothing when the
        /// name is already taken or missing.
        /// </summary>
        public bool RegisterPhysicalCamera(CameraPhysical cam)
        {
            if (m_physicalCameraVec.ContainsKey(cam.Name))
            {
                return false;
            }
            m_physicalCameraVec.Add(cam.Name, cam);
            return true;
        }
        public bool UnregisterPhysicalCamera(CameraPhysical cam)
        {
            if (!m_physicalCameraVec.ContainsKey(cam.Name))
            {
                return false;
            }
            m_physicalCameraVec.Remove(cam.Name);
            return true;
        }

        public bool RegisterVirtualCamera(CameraVirtual cam)
        {
            if (m_virtualCameraVec.ContainsKey(cam.Name))
            {
                return false;
            }
            m_virtualCameraVec.Add(cam.Name, cam);
            return true;
        }
        public bool UnregisterVirtualCamera(CameraVirtual cam)
        {
            if (!m_virtualCameraVec.ContainsKey(cam.Name))
            {
                return false;
            }
            m_virtualCameraVec.Remove(cam.Name);
            return true;
        }
        public bool RegisterCameraAnchor(CameraAnchor anchor)
        {
            if (m_anchorVec.ContainsKey(anchor.Name))
            {
                return false;
            }
            m_anchorVec.Add(anchor.Name, anchor);
            return true;
        }
        public bool UnregisterCameraAnchor(CameraAnchor anchor)
        {
            if (!m_anchorVec.ContainsKey(anchor.Name))
            {
                return false;
            }
            m_anchorVec.Remove(anchor.Name);
            return true;
        }
        /// <summary>
        /// Returns null for an unknown name rather than throwing, so callers such as
        /// SignalFallbackCameraOrbitSceneLoaded may store null.
        /// </summary>
        public CameraAnchor GetCameraAnchor(string anchorName)
        {
            if (!m_anchorVec.ContainsKey(anchorName))
            {
                return null;
            }
            return m_anchorVec[anchorName];
        }


        // Camera keys for moving orbit etc
        public void ClearCameraKeys()
        {
            // Removes every polled key. The keyboard enable flag is left as it is.
            m_CameraKeys.Clear();
        }
        /// <summary>
        /// Changes only the manual switch. Control locks and the social button can still block keys
        /// while this is true.
        /// </summary>
        public void DisableKeyboardControls()
        {
            m_KeyControlsEnabled = false;
        }
        public void EnableKeyboardControls()
        {
            m_KeyControlsEnabled = true;
        }
        /// <summary>
        /// Appends without a duplicate check. See m_CameraKeys for the effect of adding a key
        /// twice.
        /// </summary>
        public void RegisterCameraKey(KeyCode key)
        {
            m_CameraKeys.Add(key);
        }
        /// <summary>
        /// Called from Update only when KeyboardEnabled is true. Each key is checked independently,
        /// so several held keys all reach the focus camera in registration order.
        /// </summary>
        private void UpdateCameraKeys()
        {
            foreach (var key in m_CameraKeys)
            {
                UpdateKeyState(key);
            }
        }

        /// <summary>
        /// ReferenceEquals skips Unity's overloaded null test, so only an unassigned reference is
        /// skipped here. The mouse handlers use the overloaded != instead.
        /// </summary>
        private void UpdateKeyState(KeyCode key)
        {
            if (!ReferenceEquals(m_focusCamera, null))
            {
                // Input.GetKey reports the held state, so OnKey fires on every frame the key stays
                // down, not once per press.
                if (Input.GetKey(key))
                {
                    m_focusCamera.OnKey(key);
                }
            }
        }

        /// <summary>
        /// Runs in this order each frame: scene logic, then the portrait chat follow, then key
        /// polling.
        /// </summary>
        void Update()
        {
            // Scene logic runs only with the Live camera active exclusive, and each entry runs
            // only when its Conditions returns true. It receives the frame's delta time.
            if (GetActiveExclusiveCameraType() == eCameraType.Live)
            {
                foreach (var sceneLogic in m_sceneLogicList)
                {
                    if (sceneLogic.Conditions())
                    {
                        sceneLogic.Process(Time.deltaTime);
                    }
                }
            }

            // The Unity object truth test is false once the object is destroyed. The follow uses
            // reSyncView false, so only the transform is copied each frame and not the projection.
            if (m_portraitChatModeObject)
            {
                UpdatePortraitChatMode(false);
            }
            // Key handling comes last, after the cinema logic may have changed camera state this
            // frame.
            if (KeyboardEnabled)
            {
                UpdateCameraKeys();
            }
        }



        /// <summary>
        /// Scene logic is notified first, then OnSceneCameraReadyEvent fires, and IsInScene turns
        /// true last.
        /// </summary>
        public void OnEnterScene()
        {
            foreach (var sceneLogic in m_sceneLogicList)
            {
                sceneLogic.OnEnterScene();
            }
            OnSceneCameraReadyEvent.AttemptInvoke();
            IsInScene = true;
        }
        /// <summary>
        /// Voice chat, driving and free camera are told about the scene exit before the scene
        /// logic, and IsInScene turns false last.
        /// </summary>
        public void OnLeaveScene()
        {
            VoiceChat.OnLeaveScene();
            Drive.OnLeaveScene();
            FreeCam.OnLeaveScene();
            foreach (var sceneLogic in m_sceneLogicList)
            {
                sceneLogic.OnLeaveScene();
            }
            IsInScene = false;
        }


        /// <summary>
        /// Stored by MainSetup. GetListenerPositionAndOrientation takes the listener pose from the
        /// live camera's mode only when this is FullySetup.
        /// </summary>
        private eCameraSystemState m_cameraSystemState;

        /// <summary>
        /// Every call stores the state and enables event registration, so SetSignUpCamera and
        /// SetFrontendStandardCamera both subscribe to UI events through here. Only FullySetup
        /// looks up the CamerasUnity object, and only while it is still unset;
        /// EnablePortraitChatMode needs it as the parent for its camera.
        /// </summary>
        public void MainSetup(eCameraSystemState state)
        {
            m_cameraSystemState = state;

            SignalSafeToRegisterForEvents();
            if (state == eCameraSystemState.FullySetup && m_camerasUnityObject == null)
            {
                m_camerasUnityObject = GameObject.Find("Root/CameraSystem2/CamerasUnity");
            }
        }


        /// <summary>
        /// Unassigned clears the focus. Any other type takes whatever camera sits in its slot,
        /// which may be null if SetCameraForGivenType never filled it, and the type must index
        /// inside the five-slot array.
        /// </summary>
        public void SetCameraWithInputFocus(eCameraType camType)
        {
            m_activeFocusCameraType = camType;
            m_focusCamera = (camType == eCameraType.Unassigned) ? null : m_mainCameraArray[(int)camType];
        }



        // mouse event handling and auxillary events
        #region Event registration

        private void OnEnable()
        {
            // Before SignalSafeToRegisterForEvents has been called, this subscribes nothing. See
            // RegisterEvents.
            RegisterEvents();
        }

        private void OnDisable()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Setting the flag before calling RegisterEvents is what lets a component that is already
        /// enabled subscribe now. Repeated calls do nothing more once events are registered.
        /// </summary>
        public void SignalSafeToRegisterForEvents()
        {
            m_eventsSafeToStart = true;
            RegisterEvents();
        }

        /// <summary>
        /// Both flags are checked so that an early OnEnable is a no-op and a later MainSetup or
        /// re-enable never subscribes twice.
        /// </summary>
        private void RegisterEvents()
        {
            if (m_eventsSafeToStart && !m_eventsRegistered)
            {
                Services.UIManager.CameraEvents.OnPressEvent += OnMousePress;
                Services.UIManager.CameraEvents.SubscribeToDragEvent(this);

                Panel.AfterShowEvent += OnPanelAfterShow;
                Panel.BeforeHideEvent += OnPanelBeforeHide;

                m_eventsRegistered = true;
            }
        }

        private void UnregisterEvents()
        {
            if (m_eventsSafeToStart && m_eventsRegistered)
            {
                // UI manager handlers are removed only while that service still exists, since it
                // may already be gone during teardown. The Panel events are static on Panel and
                // are always removed.
                if (Services.Ref.UIManager.Exists)
                {
                    Services.UIManager.CameraEvents.OnPressEvent -= OnMousePress;
                    Services.UIManager.CameraEvents.UnsubscribeFromDragEvent(this);
                }
                Panel.AfterShowEvent -= OnPanelAfterShow;
                Panel.BeforeHideEvent -= OnPanelBeforeHide;

                m_eventsRegistered = false;
            }
        }

        /// <summary>
        /// Forwards to the focus camera only, using Unity's overloaded null test, so a destroyed
        /// focus camera is skipped as well.
        /// </summary>
        public void OnMousePress(bool pressed)
        {
            if (m_focusCamera != null)
            {
                m_focusCamera.OnMousePress(pressed);
            }
        }

        /// <summary>
        /// Explicit interface implementation, reached only through ICameraScreenDragListener, which
        /// is how SubscribeToDragEvent(this) delivers drags.
        /// </summary>
        void ICameraScreenDragListener.OnScreenDrag(Vector2 dragDelta)
        {
            if (m_focusCamera != null)
            {
                m_focusCamera.OnMouseDrag(dragDelta);
            }
        }


        /// <summary>
        /// When a full-screen panel opens, the current scene camera's object is deactivated and the
        /// panel is told to use its base camera. OnPanelBeforeHide reverses both steps, which
        /// relies on GetCurrentActiveUnityCamera returning the same camera at both moments.
        /// </summary>
        private void OnPanelAfterShow(Panel panel)
        {
            if (panel != null && panel.IsFullScreen)
            {
                var unityCamera = GetCurrentActiveUnityCamera();
                if (unityCamera != null) unityCamera.gameObject.SetActive(false);
                Services.UIManager.SetBaseCameraOnPanel(panel);
            }
        }
        private void OnPanelBeforeHide(Panel panel)
        {
            if (panel != null && panel.IsFullScreen)
            {
                var unityCamera = GetCurrentActiveUnityCamera();
                if (unityCamera != null) unityCamera.gameObject.SetActive(true);
                Services.UIManager.SetOverlayOnPanel(panel);
            }
        }

        #endregion


        // get and manage cameras
        #region Camera management

        public ICameraBase GetCamera(string camName)
        {
            // Name lookups on all three dictionaries return null for an unknown name rather than
            // throwing.
            if (m_cameraVec.ContainsKey(camName))
            {
                return m_cameraVec[camName];
            }
            return null;
        }

        public CameraPhysical GetPhysicalCamera(string camName)
        {
            if (m_physicalCameraVec.ContainsKey(camName))
            {
                return m_physicalCameraVec[camName];
            }
            return null;
        }

        public CameraVirtual GetVirtualCamera(string camName)
        {
            if (m_virtualCameraVec.ContainsKey(camName))
            {
                return m_virtualCameraVec[camName];
            }
            return null;
        }


        /// <summary>
        /// Returns false with nothing changed for an unknown name. Otherwise it activates the named
        /// physical camera and deactivates every other registered physical camera.
        /// </summary>
        private bool EnableExclusivePhysicalCamera(string camName)
        {
            if (!m_physicalCameraVec.ContainsKey(camName))
            {
                return false;
            }
            // activate the chosen camera, disable the rest
            foreach (var cameraKeyValue in m_physicalCameraVec)
            {
                if (string.Compare(cameraKeyValue.Key, camName) == 0)
                {
                    cameraKeyValue.Value.gameObject.SetActive(true);
                }
                else
                {
                    cameraKeyValue.Value.gameObject.SetActive(false);
                }
            }

            return true;
        }

        /// <summary>
        /// Goes through the type slot. The null-conditional gives null when the slot is empty.
        /// </summary>
        public CameraPhysical GetPhysicalCamera(eCameraType camType) => GetCamera(camType)?.PhysicalCamera;

        /// <summary>
        /// Only switching on raises OnUnityCameraChangedEvent; switching off is silent. An unknown
        /// name returns false and nothing changes.
        /// </summary>
        public bool EnablePhysicalCamera(string camName, bool yes)
        {
            if (m_physicalCameraVec.ContainsKey(camName))
            {
                var cam = m_physicalCameraVec[camName];
                cam.gameObject.SetActive(yes);
                if (yes)
                {
                    OnUnityCameraChangedEvent.AttemptInvoke(cam.GetUnityCamera());
                }
                return true;
            }
            return false;
        }


        public bool EnableVirtualCamera(string camName, bool yes)
        {
            if (m_virtualCameraVec.ContainsKey(camName))
            {
                m_virtualCameraVec[camName].gameObject.SetActive(yes);
                return true;
            }
            return false;
        }


        // these next three are the primary functions at present
        public void DisableAllCameras()
        {
            // Unity's implicit bool test also treats a destroyed exclusive camera as absent.
            if(m_listenerChangedCallback != null && m_activeExclusiveCamera)
            {
                var activeCamera = GetActiveExclusiveCamera();
                m_listenerChangedCallback(activeCamera.GetCameraAnchorComponent());
            }
            
            foreach (var val in m_cameraVec)
            {
                ((CameraBase)val.Value).gameObject.SetActive(false);
            }
            m_activeExclusiveCamera = null;
            SetCameraWithInputFocus(eCameraType.Unassigned);
        }

        /// <summary>
        /// Unassigned means "no camera", switches everything off and reports success. An empty slot
        /// returns false with nothing changed. Otherwise the name stored for the type is passed to
        /// the name overload.
        /// </summary>
        public bool EnableExclusiveCamera(eCameraType camType)
        {
            if(camType == eCameraType.Unassigned)
            {
                DisableAllCameras();
                return true;
            }
            if (m_mainCameraArray[(int)camType] == null)
            {
                return false;
            }
            return EnableExclusiveCamera(m_mainCameraNames[(int)camType]);
        }

        /// <summary>
        /// If the named camera is already the exclusive one, it only refreshes its interaction
        /// highlight: no objects are toggled and the listener is not called. An unknown name
        /// returns false and nothing changes. Input focus is never changed here.
        /// </summary>
        public bool EnableExclusiveCamera(string camName)
        {
            if (m_activeExclusiveCamera != null && m_activeExclusiveCamera.Name == camName)
            {
                m_activeExclusiveCamera.SetHasInteractionHighlight();
                return true;
            }

            if (!m_cameraVec.ContainsKey(camName))
            {
                return false;
            }

            // this will work fine, but not when we start running multiple camera - then an exclusion list will be necessary
            foreach (var cameraKeyValue in m_cameraVec)
            {
                // Example with cameras A and B (both SupportsExclusive) and C (not): enabling B
                // activates B, records it as exclusive, notifies the listener and deactivates A. C
                // keeps its current active state. Enabling C activates C and leaves the exclusive
                // reference as it was.
                var cam = (CameraBase)cameraKeyValue.Value;
                if (string.Compare(cameraKeyValue.Key, camName) == 0)
                {
                    if (cam.GetCameraExclusiveType() == eCameraExclusiveType.SupportsExclusive)
                    {
                        m_activeExclusiveCamera = cam;
                        if (m_listenerChangedCallback != null && m_activeExclusiveCamera)
                        {
                            m_listenerChangedCallback(cam.GetCameraAnchorComponent());
                        }
                    }
                    cam.gameObject.SetActive(true);
                }
                else
                {
                    if (cam.GetCameraExclusiveType() == eCameraExclusiveType.SupportsExclusive)
                    {
                        cam.gameObject.SetActive(false);
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Null when no exclusive camera is active, including while the fallback orbit camera is
        /// showing.
        /// </summary>
        public string GetActiveExclusiveCameraName()
        {
            if (m_activeExclusiveCamera != null)
                return m_activeExclusiveCamera.Name;
            return null;
        }

        /// <summary>
        /// Unassigned when nothing is exclusive. Update, IsLiveCameraActive and the root-state
        /// stack all rely on this value.
        /// </summary>
        public eCameraType GetActiveExclusiveCameraType()
        {
            if (m_activeExclusiveCamera != null)
                return m_activeExclusiveCamera.GetCameraType();
            return eCameraType.Unassigned;
        }

        public ICameraBase GetActiveExclusiveCamera()
        {
            return m_activeExclusiveCamera;
        }






        /// <summary>
        /// Returns null without a Live slot. Otherwise it adds a new component on every call, even
        /// if one of type T is already there.
        /// </summary>
        public T AddComponentToLiveCamera<T>() where T : UnityEngine.Component
        {
            if (!HasCamera(eCameraType.Live))
            {
                return null;
            }
            return m_mainCameraArray[(int)eCameraType.Live].gameObject.AddComponent<T>();
        }

        /// <summary>
        /// MimicTransform is looked for on the live camera's target, not on the camera itself.
        /// Nothing happens when either is missing.
        /// </summary>
        public void ForceMimicOnLiveCamera()
        {
            if (HasCamera(eCameraType.Live))
            {
                var mimicScript = m_mainCameraArray[(int)eCameraType.Live].m_Target.GetComponent<MimicTransform>();
                if (mimicScript != null)
                {
                    mimicScript.ForceImmediate();
                }
            }
        }

        public void ResetRotationOnLiveCamera()
        {
            if (HasCamera(eCameraType.Live))
            {
                m_mainCameraArray[(int)eCameraType.Live].transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Returns the live camera's Pitch, or 0 when there is no Live slot.
        /// </summary>
        public float GetLiveCameraRotateY()
        {
            if (!HasCamera(eCameraType.Live))
            {
                return 0.0f;
            }
            return m_mainCameraArray[(int)eCameraType.Live].Pitch;
        }

        public void SetLiveCameraZoom(float zoom)
        {
            if (HasCamera(eCameraType.Live))
            {
                m_mainCameraArray[(int)eCameraType.Live].ZoomFactor = zoom;
            }
        }
        /// <summary>
        /// Defaults to the camera transform's rotation. When asked and the live camera has a
        /// parent, the look-at transform's rotation is used instead. Identity is returned when no
        /// Live slot is set.
        /// </summary>
        public Quaternion GetLiveCameraRotation(bool getParentsRotation = false)
        {
            if (!HasCamera(eCameraType.Live))
            {
                return Quaternion.identity;
            }
            var rotation = m_mainCameraArray[(int)eCameraType.Live].GetCameraTransform().rotation;
            if (getParentsRotation && m_mainCameraArray[(int)eCameraType.Live].transform.parent != null)
            {
                rotation = m_mainCameraArray[(int)eCameraType.Live].GetLookAtTransform().rotation;
            }
            return rotation;
        }

        /// <summary>
        /// Vector3.zero is both the "no camera" answer and a valid position, so use HasLiveCamera
        /// to tell the two apart. GetLiveCameraLookAtPosition below works the same way.
        /// </summary>
        public Vector3 GetLiveCameraTripodPosition()
        {
            if (!HasCamera(eCameraType.Live))
            {
                return Vector3.zero;
            }

            return m_mainCameraArray[(int)eCameraType.Live].GetTripodPosition();
        }
        public Vector3 GetLiveCameraLookAtPosition()
        {
            if (!HasCamera(eCameraType.Live))
            {
                return Vector3.zero;
            }

            return m_mainCameraArray[(int)eCameraType.Live].GetLookAtPosition();
        }

        /// <summary>
        /// A freshly constructed CameraSetting stands in when there is no Live slot.
        /// </summary>
        public CameraSetting GetLiveCameraSettings()
        {
            if (!HasCamera(eCameraType.Live))
            {
                return new CameraSetting();
            }
            return m_mainCameraArray[(int)eCameraType.Live].CurrentCameraSettings;
        }

        // sets or tweens to new settings, possibly changing the target associated to the camera if it exists
        public void SetLiveCameraSettings(bool enableMimicTransform, float? tweenTime, CameraSettings_S newSettings, Transform newTarget, Vector3? targetPosition = null, bool centerCamera = false)
        {
            // The legacy settings are converted before the camera check, so the conversion runs
            // even when there is no Live slot and the call returns at once.
            CameraSetting newCameraSetting = CameraSetting.ConvertLegacyToNew(newSettings);

            if (!HasCamera(eCameraType.Live))
            {
                return;
            }
            var lifeCamera = m_mainCameraArray[(int)eCameraType.Live];

            // The mimic component on the camera object and the one on its anchor are both set to
            // the same flag, so they stay enabled or disabled together.
            var mimicScript = lifeCamera.GetComponent<MimicTransform>();
            if (mimicScript != null)
            {
                mimicScript.enabled = enableMimicTransform;
            }
            var anchorMimic = lifeCamera.GetCameraAnchorComponent().GetMimicTransform();
            if (anchorMimic != null)
            {
                anchorMimic.enabled = enableMimicTransform;
            }

            // With a tween time, the camera tweens there, optionally retargeting to newTarget.
            // Without one, the converted settings are written straight to TargetCameraSettings and
            // newTarget is not used.
            if (tweenTime.HasValue)
            {
                if (newTarget != null)
                {
                    lifeCamera.StartTweenTimeBased(tweenTime.Value, newCameraSetting, newTarget);
                }
                else
                {
                    lifeCamera.StartTweenTimeBased(tweenTime.Value, newCameraSetting);
                }
            }
            else
            {
                lifeCamera.TargetCameraSettings = newCameraSetting;
            }

            // The position is applied only when the camera has a target, and after the settings
            // have been started or assigned.
            if (targetPosition.HasValue && lifeCamera.m_Target != null)
            {
                lifeCamera.m_Target.position = targetPosition.Value;
            }

            if (centerCamera)
            {
                lifeCamera.CenterCamera();
            }
        }


        // controlled camera functions - this will refactor as
        //  at the bottom is the higher level call to the diferent camera modes for a recap
        public void SetCameraForGivenType(eCameraType camType, string camName)
        {
            if (string.IsNullOrEmpty(camName))
            {
                m_mainCameraNames[(int)camType] = camName;
                m_mainCameraArray[(int)camType] = null;
                return;
            }
            
            if (m_cameraVec.ContainsKey(camName))
            {
                m_mainCameraNames[(int)camType] = camName;
                m_mainCameraArray[(int)camType] = (CameraBase)m_cameraVec[camName];
            }
        }

        /// <summary>
        /// Null for an empty slot. Many callers below dereference the result directly, so their
        /// type's slot must be set first.
        /// </summary>
        public ICameraBase GetCamera(eCameraType camType)
        {
            if (m_mainCameraArray[(int)camType] == null)
            {
                return null;
            }
            return m_mainCameraArray[(int)camType];
        }

        /// <summary>
        /// May return null or empty for a type whose slot was cleared.
        /// </summary>
        public string GetCameraName(eCameraType camType)
        {
            return m_mainCameraNames[(int)camType];
        }

        public bool HasCamera(eCameraType camType)
        {
            return m_mainCameraArray[(int)camType] != null;
        }

        /// <summary>
        /// activeInHierarchy is also false when a parent object is inactive. The slot must be set,
        /// since the array entry is dereferenced directly.
        /// </summary>
        public bool IsCameraActive(eCameraType camType)
        {
            return m_mainCameraArray[(int)camType].gameObject.activeInHierarchy;
        }



        // library might actually get more complex with level of awareness etc
        public bool SetFrontendStandardCamera(bool resetPosition = false)
        {
            var enabled = CleanStackAndSetMode<CameraModeFrontend>(
                    eCameraType.Frontend, eCameraModes.Frontend,
                    (camMode) =>
                    {
                        camMode.EnableCameraMovement(true);
                        if (resetPosition)
                        {
                            camMode.SetRootPositionAndFacingAngle(Vector3.zero, 0.0f);
                        }
                    });
            if (Services.CameraManager.GetCameraSystemState() != eCameraSystemState.FullySetup)
            {
                MainSetup(eCameraSystemState.FullySetup);
            }
            return enabled;
        }

        public void SetItemViewerFurnitureLookAtTransform(eCameraType cameraType, Transform transform)
        {
            var furniturePicker = GetCamera(cameraType).GetMode<CameraModeItemViewerFurniture>(eCameraModes.ItemViewerFurniture);
            furniturePicker.SetItemPickerAnchorTransform(transform);
        }

        /// <summary>
        /// Picks the mode from the sub-mode. Furniture, Area and Golem use the furniture viewer
        /// mode; Animation, Petkin, Badge, Background, Bundle and the other listed types use the
        /// plain item viewer. None returns to the standard frontend camera unless the camera is
        /// SignUp, and reports true either way. Any other value, such as Unknown, returns false
        /// with nothing changed.
        /// </summary>
        public bool SetItemViewerCamera(eCameraType cameraType, BaseItemPickerData.PickerType subMode)
        {
            var isTrickyFurniture = false;
            switch (subMode)
            {
                case BaseItemPickerData.PickerType.Avakin:
                case BaseItemPickerData.PickerType.Animation:
                case BaseItemPickerData.PickerType.Petkin:
                case BaseItemPickerData.PickerType.AnimationSet:
                case BaseItemPickerData.PickerType.AnimationGroup:
                case BaseItemPickerData.PickerType.Badge:
                case BaseItemPickerData.PickerType.Background:
                case BaseItemPickerData.PickerType.Bundle:
                    isTrickyFurniture = false;
                    break;
                case BaseItemPickerData.PickerType.Furniture:
                    isTrickyFurniture = true;
                    break;
                case BaseItemPickerData.PickerType.Area:
                    isTrickyFurniture = true;
                    break;
                case BaseItemPickerData.PickerType.Golem:
                    isTrickyFurniture = true;
                    break;
                case BaseItemPickerData.PickerType.None:
                    if (cameraType != eCameraType.SignUp)
                    {
                        // just exit back to standard frontend
                        SetFrontendStandardCamera();
                    }
                    return true;
                default:
                    return false;
            }

            // The current mode is read before the switch so it can be compared with the target
            // mode afterwards.
            var itemPickerCamera = GetCamera(cameraType);
            var cameraCurrentMode = itemPickerCamera.GetCurrentModeType();

            var isEnabled = false;
            var targetMode = eCameraModes.endEnum;
            if (isTrickyFurniture)
            {
                // The callback runs before the stack changes. It makes the next brain blend
                // immediate, passes the sub-mode, and applies the per-type offset through
                // SetItemViewerCameraOffset.
                isEnabled = CleanStackAndSetMode<CameraModeItemViewerFurniture>(
                    cameraType, eCameraModes.ItemViewerFurniture,
                    (camMode) =>
                    {
                        itemPickerCamera.SetNextBrainBlendIsImmediate(true);
                        camMode.SetItemPickerSubMode(subMode);
                        SetItemViewerCameraOffset(cameraType, subMode);
                    });
                targetMode = eCameraModes.ItemViewerFurniture;
            }
            else
            {
                isEnabled = CleanStackAndSetMode<CameraModeItemViewer>(
                    cameraType, eCameraModes.ItemViewer,
                    (camMode) =>
                    {
                        itemPickerCamera.SetNextBrainBlendIsImmediate(true);
                        camMode.SetItemPickerSubMode(subMode);
                        SetItemViewerCameraOffset(cameraType, subMode);
                    });
                targetMode = eCameraModes.ItemViewer;
            }

            // Coming from a different viewer mode, or from any mode other than Frontend, clears
            // the picker focus and snaps the camera. Coming from Frontend, or staying in the same
            // mode, keeps the current view. For example, Furniture to Badge moves from the
            // furniture mode to the plain mode and snaps.
            if ((cameraCurrentMode != targetMode) && (cameraCurrentMode != eCameraModes.Frontend))
            {
                State_ItemPickerItemBase.ResetFocus();
                itemPickerCamera.Snap();
            }
            return isEnabled;
        }

        /// <summary>
        /// Character-like sub-modes return true and leave the offset untouched. None, Unknown and
        /// Bundle return false and leave it untouched. Furniture, Area and Golem take their static
        /// offsets, and any other value falls through with 0.5.
        /// </summary>
        public bool SetItemViewerCameraOffset(eCameraType cameraType, BaseItemPickerData.PickerType subMode)
        {
            float offset = 0.5f;
            switch (subMode)
            {
                case BaseItemPickerData.PickerType.Avakin:
                case BaseItemPickerData.PickerType.Animation:
                case BaseItemPickerData.PickerType.Petkin:
                case BaseItemPickerData.PickerType.AnimationSet:
                case BaseItemPickerData.PickerType.AnimationGroup:
                case BaseItemPickerData.PickerType.Badge:
                case BaseItemPickerData.PickerType.Background:
                    return true;
                case BaseItemPickerData.PickerType.None:
                case BaseItemPickerData.PickerType.Unknown:
                case BaseItemPickerData.PickerType.Bundle:
                    return false;
                case BaseItemPickerData.PickerType.Furniture:
                    offset = FurnitureCameraOffset;
                    break;
                case BaseItemPickerData.PickerType.Area:
                    offset = AreaCameraOffset;
                    break;
                case BaseItemPickerData.PickerType.Golem:
                    offset = GolemCameraOffset;
                    break;
                default:
                    break;
            }

            // Setting ForceRefreshOffset makes the camera pick up the new offset. The slot for
            // cameraType must be set.
            var itemPickerCamera = GetCamera(cameraType);
            itemPickerCamera.TargetCameraSettings.Offset = offset;
            itemPickerCamera.ForceRefreshOffset = true;


            return true;
        }

        /// <summary>
        /// The sub-mode is ignored here. Values outside -10 to 10 are replaced with 0.5 and a
        /// warning is logged, so 25 becomes 0.5 while -3 is kept.
        /// </summary>
        public bool SetItemViewerCameraOffset(eCameraType cameraType, BaseItemPickerData.PickerType subMode, float offsetOverride)
        {
            if (offsetOverride < -10.0f || offsetOverride > 10.0f)
            {
                LogService.LogWarning("SetFrontendItemViewerCameraOffset : looks like an old StrayTech Screen Offset is comeing through - setting to 0.5f");
                offsetOverride = 0.5f;
            }

            var itemPickerCamera = GetCamera(cameraType);
            itemPickerCamera.TargetCameraSettings.Offset = offsetOverride;
            itemPickerCamera.ForceRefreshOffset = true;

            return true;
        }

        /// <summary>
        /// Unlike SetFrontendStandardCamera, movement is disabled and the position is always reset
        /// to the origin facing 0. MainSetup is not called here.
        /// </summary>
        public bool SetFrontendDisplayingFullscreenUICamera()
        {
            return CleanStackAndSetMode<CameraModeFrontend>(
                    eCameraType.Frontend, eCameraModes.Frontend,
                    (camMode) =>
                    {
                        camMode.EnableCameraMovement(false);
                        camMode.SetRootPositionAndFacingAngle(Vector3.zero, 0.0f);
                    });
        }



        /// <summary>
        /// With resetCamera true, the mode is reset to a yaw of 180 before the stack change. With
        /// false, a null callback leaves the mode's own yaw and state alone.
        /// </summary>
        public bool SetLiveThirdPersonCamera(bool resetCamera = true)
        {
            return CleanStackAndSetMode<CameraModeThirdPerson>(
                    eCameraType.Live, eCameraModes.ThirdPerson,
                    resetCamera ? (camMode) =>
                    {
                        camMode.ResetCamera(180.0f);
                    } : null);
        }

        /// <summary>
        /// The empty callback has the same effect as passing null.
        /// </summary>
        public bool SetLiveSimpleCinemaCamera()
        {
            return CleanStackAndSetMode<CameraModeSimpleCinema>(
                    eCameraType.Live, eCameraModes.SimpleCinema,
                    (a) =>
                    {
                    });
        }
        /// <summary>
        /// Always reads the Live slot's mode, whichever camera is active exclusive.
        /// </summary>
        public CameraModeSimpleCinema GetSimpleCinematicCameraMode()
        {
            var itemPickerCamera = GetActiveExclusiveCamera();
            return GetCamera(eCameraType.Live).GetMode<CameraModeSimpleCinema>(eCameraModes.SimpleCinema);
        }

        public CameraModeThirdPerson GetThirdPersonCameraMode()
        {
            return GetCamera(eCameraType.Live).GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);
        }

        public void ResetLiveThirdPersonCamera(float yaw)
        {
            GetCamera(eCameraType.Live).GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson).ResetCamera(yaw);
        }

        /// <summary>
        /// No callback is needed. Whether the live camera becomes exclusive or all cameras are
        /// switched off depends on whether the Nothing mode reports itself as fully implemented.
        /// </summary>
        public bool SetLiveLoadingCamera()
        {
            return CleanStackAndSetMode<CameraModeNothing>(
                    eCameraType.Live, eCameraModes.Nothing,
                    null);
        }

        /// <summary>
        /// Pushing keeps the earlier live mode underneath, so PopLiveMode returns to it. The next
        /// blend into photo is not immediate, and tilt is allowed in landscape (portrait flag
        /// false).
        /// </summary>
        public bool SetLivePhotoCamera() // as opposed to Portrait as we're talking about the allowing or not of the tilt
        {
            var cam = GetActiveExclusiveCamera();
            if (cam != null)
            {
                cam.SetNextBrainBlendIsImmediate(false);
            }
            // Photo mode is non-exclusive, we just want to push to switch the behaviour and launch the screen - once that closes, we want to exit!
            return PushMode<CameraModePhoto>(
                eCameraType.Live, eCameraModes.Photo,
                (camMode) =>
                {
                    camMode.SetPortraitMode(false);
                });
        }

        /// <summary>
        /// Same push as SetLivePhotoCamera, but the next brain blend is immediate and the mode is
        /// set to portrait.
        /// </summary>
        public bool SetLivePhotoPortraitCamera()
        {
            var cam = GetActiveExclusiveCamera();
            if (cam != null)
            {
                cam.SetNextBrainBlendIsImmediate(true);
            }

            // Photo mode is non-exclusive, we just want to push to switch the behaviour and launch the screen - once that closes, we want to exit!
            return PushMode<CameraModePhoto>(
                eCameraType.Live, eCameraModes.Photo,
                (camMode) =>
                {
                    camMode.SetPortraitMode(true);
                });
        }

        /// <summary>
        /// The room index is passed to the mode before the stack is cleaned and the mode entered.
        /// </summary>
        public bool SetLiveSpaceEditingCamera(int roomIndex)
        {
            return CleanStackAndSetMode<CameraModeSpaceEditing>(
                    eCameraType.Live, eCameraModes.SpaceEditing,
                    (camMode) =>
                    {
                        camMode.EnterRoom(roomIndex);
                    });
        }

        public bool SetLiveSpaceEditingOldCamera(int roomIndex)
        {
            return CleanStackAndSetMode<CameraModeSpaceEditingOld>(
                    eCameraType.Live, eCameraModes.SpaceEditingOld,
                    (camMode) =>
                    {
                        camMode.EnterRoom(roomIndex);
                    });
        }

        /// <summary>
        /// Runs MainSetup with the SignUp state first. That enables event registration but does not
        /// look up the CamerasUnity object.
        /// </summary>
        public bool SetSignUpCamera()
        {
            MainSetup(eCameraSystemState.SignUp);
            return CleanStackAndSetMode<CameraModeSignUp>(
                    eCameraType.SignUp, eCameraModes.SignUp,
                    null);
        }

        /// <summary>
        /// Paint and wall hanging are pushed over the current live mode. Leave them with
        /// PopLiveMode.
        /// </summary>
        public bool PushLivePaintCamera()
        {
            return PushMode<CameraModePaint>(eCameraType.Live, eCameraModes.Paint, null);
        }

        public bool PushLiveWallHangingCamera()
        {
            return PushMode<CameraModeWallHanging>(eCameraType.Live, eCameraModes.WallHanging, null);
        }

        /// <summary>
        /// Pops the Live slot's mode stack directly. It does not change which camera is exclusive.
        /// </summary>
        public bool PopLiveMode()
        {
            return GetCamera(eCameraType.Live).PopMode();
        }


        /// <summary>
        /// Mode configuration callback, typed to the concrete mode class, so callers can set
        /// mode-specific values before the mode is entered.
        /// </summary>
        private delegate void CameraModeParamCallback<T>(T camMode) where T : ICameraMode;
        // Cleans the camera stack and then sets the mode of a specific camera to eCameraModes]
        // this will be higher level than a specific camera, as time goes on..
        private bool CleanStackAndSetMode<T>(eCameraType camType, eCameraModes modeType, CameraModeParamCallback<T> modeSetupcallback) where T : ICameraMode
        {
            // The callback runs before the stack change, so the mode is configured when it is
            // entered. A fully implemented mode makes the camera exclusive and returns that
            // result; otherwise every camera is switched off and true is returned. The type's slot
            // must be set, because the camera is used without a null check.
            var cam = GetCamera(camType);
            var mode = cam.GetMode<T>(modeType);
            if (modeSetupcallback != null)
            {
                modeSetupcallback(mode);
            }
            cam.CleanStackAndSetMode(modeType);

            // An incomplete mode leads to all cameras being off rather than showing a half-built
            // view.
            var isFullImplemented = mode.GetModeIsImplementedFully();
            if (isFullImplemented)
            {
                return EnableExclusiveCamera(camType);
            }
            else
            {
                DisableAllCameras();
            }
            return true;
        }

        private bool PushMode<T>(eCameraType camType, eCameraModes modeType, CameraModeParamCallback<T> modeSetupcallback) where T : ICameraMode
        {
            // Same flow as CleanStackAndSetMode, but the mode is pushed over the current one so a
            // later pop returns to it.
            var cam = GetCamera(camType);
            var mode = cam.GetMode<T>(modeType);
            if (modeSetupcallback != null)
            {
                modeSetupcallback(mode);
            }
            cam.PushMode(modeType);

            var isFullImplemented = mode.GetModeIsImplementedFully();
            if (isFullImplemented)
            {
                return EnableExclusiveCamera(camType);
            }
            else
            {
                DisableAllCameras();
            }
            return true;
        }



        // exclusive camera switch event callback (caller is then responsible for unregistering)
        public void RegisterListenerChangedCallback(CameraListenerChangedCallback callback)
        {
            // Overwrites any earlier callback. The caller is expected to deregister it later.
            m_listenerChangedCallback = callback;
        }

        public void DeRegisterListenerChangedCallback()
        {
            // Clears the slot whoever registered it, so a second user's callback is lost too.
            m_listenerChangedCallback = null;
        }




        // special support for custom states in nested state/enter/exit behaviour
        public void SignalEnteringRootState()
        {
            // The current exclusive type is always pushed, even an unexpected one, which only
            // triggers a warning. Unassigned is accepted and later pops into DisableAllCameras.
            var signalStack = GetActiveExclusiveCameraType();
            m_enteringCameraTypeStack.Push(signalStack);
            if (signalStack != eCameraType.SignUp && signalStack != eCameraType.Frontend && signalStack != eCameraType.Live && signalStack != eCameraType.Unassigned)
            {
                LogService.LogWarning("SignalEnteringRootState: this does not Nest correct");
            }
        }

        public void SignalExitingRootState()
        {
            // Re-enables the saved type through EnableExclusiveCamera. An Unassigned entry
            // switches everything off, and an empty slot leaves the current cameras as they are.
            EnableExclusiveCamera(m_enteringCameraTypeStack.Pop());
        }


        // for accessing other modes- used to pass data before kicking off the mode change, IMPROVE - note this is so messy
        public ICameraMode GetFrontendCameraMode(eCameraModes modeType)
        {
            // These mode getters let callers hand data to a mode before asking for the mode
            // change. They require the matching slot to be set.
            return GetCamera(eCameraType.Frontend).GetMode(modeType);
        }

        public ICameraMode GetLiveCameraMode(eCameraModes modeType)
        {
            return GetCamera(eCameraType.Live).GetMode(modeType);
        }

        public T GetCameraMode<T>(eCameraType camType, eCameraModes modeType) where T : ICameraMode
        {
            return GetCamera(camType).GetMode<T>(modeType);
        }




        public bool HasLiveCamera()
        {
            return HasCamera(eCameraType.Live);
        }



        // used by LifeLive as it may change however for general beta gameplay this camera should remain
        public bool IsLiveCameraActive()
        {
            // True only when a Live slot exists and that camera is also the active exclusive
            // camera.
            if (HasLiveCamera())
            {
                return GetActiveExclusiveCameraType() == eCameraType.Live;
            }
            return false;
        }





        // legacy support stuffs ---------------------------------------------------------------------------------------------
        public void SignalFallbackCameraOrbitSceneLoaded()
        {
            // Runs its body once per fallback orbit: while the orbit reference is null, it looks
            // up the legacy physical camera by name, takes the CameraOrbit from its Unity camera,
            // initialises it, stores the legacy anchor and physical camera, and switches that
            // camera off. A missing legacy camera logs an error and leaves the references null.
            if (m_fallbackCameraOrbit == null)
            {
                // lifecamera before avakin, shadows, cinemachine nonsense
                var exist = GetPhysicalCamera("CAM_U_LEGACY");
                if (exist != null)
                {
                    m_fallbackUnityCamera = exist.GetUnityCamera();
                    m_fallbackCameraOrbit = m_fallbackUnityCamera.GetComponent<CameraOrbit>();
                    m_fallbackCameraOrbit.Initialise();
                    m_fallbackAnchor = GetCameraAnchor("CAM_ANCHOR_LEGACY");
                    m_fallbackPhysicalCamera = GetPhysicalCamera("CAM_U_LEGACY");
                    EnablePhysicalCamera("CAM_U_LEGACY", false);
                }
                else
                {
                    LogService.LogError("SignalFallbackCameraOrbitSceneLoaded: Missing Legacy camera on LifeLive - time to retire Legacy from CameraSystem2 Robin?");
                }
                // Reset inside the null branch, so a load that actually runs leaves the fallback
                // marked as not showing.
                m_fallbackCameraOrbitEnabled = false;
            }
        }

        bool m_fallbackCameraOrbitEnabled;
        /// <summary>
        /// The flag is raised first, so a duplicate call only warns. The orbit is then loaded if
        /// needed, the live target pose and camera settings are copied onto it, every camera is
        /// switched off, the legacy camera is enabled, and screen and orientation changes start
        /// refreshing its projection.
        /// </summary>
        public void EnableFallbackCameraOrbit()
        {
            if (!m_fallbackCameraOrbitEnabled)
            {
                // state It's on now...
                m_fallbackCameraOrbitEnabled = true;

                if (!m_fallbackUnityCamera || !m_fallbackCameraOrbit)
                {
                    SignalFallbackCameraOrbitSceneLoaded();
                    // SignalFallbackCameraOrbitSceneLoaded clears the flag when it loads, so it is
                    // raised again here.
                    m_fallbackCameraOrbitEnabled = true;
                }
                if (m_fallbackCameraOrbit == null)
                {
                    LogService.LogError($"EnableFallbackCameraOrbit: Fallback camera orbit is null");
                }

                var targetTransform = m_fallbackCameraOrbit.GetTarget();
                var transform = m_fallbackCameraOrbit.GetTransform();


                var liveCamera = GetCamera(eCameraType.Live);
                if (liveCamera == null)
                {
                    LogService.LogError($"0 SAP EnableFallbackCameraOrbit: liveCamera is null! - Did SignalFallbackCameraOrbitSceneLoaded fail?");
                    return;
                }
                if (liveCamera.m_Target == null)
                {
                    LogService.LogError($"1 SAP EnableFallbackCameraOrbit: liveCamera.m_Target is null! - Did SignalFallbackCameraOrbitSceneLoaded fail?");
                    return;
                }
                if (targetTransform == null)
                {
                    LogService.LogError($"2 SAP EnableFallbackCameraOrbit: target is null! - Did SignalFallbackCameraOrbitSceneLoaded fail?");
                    return;
                }

                // World values are written first and local values last. When the two targets have
                // different parents, the local values decide the final pose.
                targetTransform.position = liveCamera.m_Target.position;
                targetTransform.rotation = liveCamera.m_Target.rotation;
                targetTransform.localPosition = liveCamera.m_Target.localPosition;
                targetTransform.localRotation = liveCamera.m_Target.localRotation;

                if (liveCamera.m_Transform == null)
                {
                    LogService.LogError($"3 SAP EnableFallbackCameraOrbit: liveCamera.m_Transform is null! - Did SignalFallbackCameraOrbitSceneLoaded fail?");
                }
                if (transform == null)
                {
                    LogService.LogError($"4 SAP EnableFallbackCameraOrbit: transform is null! - Did SignalFallbackCameraOrbitSceneLoaded fail?");
                }
                // Copies the live Unity camera's settings onto the legacy camera so the switch
                // keeps the same view parameters.
                m_fallbackCameraOrbit.Camera.CopyFrom(liveCamera.GetPhysicalCamera().GetUnityCamera());

                // After DisableAllCameras, no exclusive camera is set. With the fallback flag
                // raised, GetCurrentActiveUnityCamera and the listener and lens methods then fall
                // back to the legacy camera.
                DisableAllCameras();
                // Enabling through EnablePhysicalCamera raises OnUnityCameraChangedEvent with the
                // legacy Unity camera.
                EnablePhysicalCamera("CAM_U_LEGACY", true);
                m_fallbackPhysicalCamera.SetNextBrainBlendIsImmediate();
                Services.UIManager.OnScreenSizeChanged += LegacyFallbackCameraOrientationScreenSizeChanged;
                Services.UIManager.OnOrientationChanged += LegacyFallbackCameraOrientationScreenSizeChanged;
                Services.InteractionHighlightSystem.SetTargetCamera(m_fallbackPhysicalCamera.GetUnityCamera());
            }
            else
            {
                LogService.LogWarning("EnableFallbackCameraOrbit: already Enabled, find the duplicate call if possible");
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException if no physical camera is registered
        /// under the legacy name.
        /// </summary>
        private UnityEngine.Camera GetLegacyUnityCamera() => m_physicalCameraVec["CAM_U_LEGACY"].GetUnityCamera();

        /// <summary>
        /// Recomputes the legacy camera's projection with a zero offset whenever the screen size or
        /// orientation changes.
        /// </summary>
        void LegacyFallbackCameraOrientationScreenSizeChanged()
        {
            CameraMaths.UpdateUnityCameraProjectionMatrix(Vector2.zero, m_fallbackUnityCamera);
        }

        /// <summary>
        /// Reverses EnableFallbackCameraOrbit: it unsubscribes the projection refresh, switches the
        /// legacy camera off and makes Live exclusive again with an immediate next blend. A second
        /// call while disabled only warns.
        /// </summary>
        public void DisableFallbackCameraOrbit()
        {
            if (m_fallbackCameraOrbitEnabled)
            {
                Services.UIManager.OnScreenSizeChanged -= LegacyFallbackCameraOrientationScreenSizeChanged;
                Services.UIManager.OnOrientationChanged -= LegacyFallbackCameraOrientationScreenSizeChanged;
                // the management camera will be the Live camera by default at present, null force enable something intractable and annoying
                EnablePhysicalCamera("CAM_U_LEGACY", false);
                EnableExclusiveCamera(eCameraType.Live);


                // Saved Unassigned entries are rewritten to Live, so a later
                // SignalExitingRootState returns to the live camera instead of switching all
                // cameras off. ToArray lists the stack top first and Reverse restores bottom-first
                // order for pushing. For example, bottom-to-top [Frontend, Unassigned] is rebuilt
                // as [Frontend, Live].
                if (m_enteringCameraTypeStack.Count != 0)
                {
                    var enteringCameraTypeStackCopyReversed = m_enteringCameraTypeStack.ToArray().Reverse();
                    m_enteringCameraTypeStack.Clear();
                    foreach (var c in enteringCameraTypeStackCopyReversed)
                    {
                        var camType = (c == eCameraType.Unassigned) ? eCameraType.Live : c;
                        m_enteringCameraTypeStack.Push(camType);
                    }
                }

                var camera = GetActiveExclusiveCamera();
                camera.SetNextBrainBlendIsImmediate();
                camera.GetCurrentModeType();
                m_fallbackCameraOrbitEnabled = false;
            }
            else
            {
                LogService.LogWarning("DisableFallbackCameraOrbit: already Disabled, find the duplicate call if possible");
            }
        }

        ////////////////////// LifeLive transition magic _ IMPROVE this is a mess!!
        /// IMPROVE - note though, it may be dependent on a specific HitData
        /// Let's start with something which sets a bool tag on a camera, only applying when live mode is active
        /// then in an exit apartment look for that tag before the director blend, and take steps accordingly
        
        public void LatchUnityCameraYawToThirdPerson()
        {
            // Copies the legacy Unity camera's world yaw into the active camera's third-person
            // mode and asks it to settle. This needs an active exclusive camera and a registered
            // legacy camera.
            var liveCamera = GetActiveExclusiveCamera();
            var thirdPersonMode = liveCamera.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);
            var unityCamera = GetLegacyUnityCamera();
            thirdPersonMode.SetYaw(unityCamera.transform.eulerAngles.y);
            thirdPersonMode.SetSettleCamera();
        }
        
        //////////////////////////////////////////////////////////////////////////////////////////////
        public CameraOrbit GetFallbackLiveCameraOrbitNOCHECK() => m_fallbackCameraOrbit;

        public CameraAnchor GetFallbackLiveCameraAnchor() => m_fallbackAnchor;

        public CameraPhysical GetFallbackLiveCameraPhysical() => m_fallbackPhysicalCamera;

        // only used by modes which Support the other requirements of legacy, position transitions, orientation etc(the most important)
        public Camera GetCurrentActiveUnityCamera()
        {
            // Prefers the exclusive camera's Unity camera. With no exclusive camera, the legacy
            // camera is used only while the fallback is showing; otherwise the result is null.
            var liveCamera = GetActiveExclusiveCamera();
            if (liveCamera == null)
            {
                if (m_fallbackCameraOrbitEnabled)
                {
                    return m_fallbackUnityCamera;
                }
                return null;
            }
            return liveCamera.GetPhysicalCamera().GetUnityCamera();
        }

        public void SetFarClipPlaneCurrentCamera(float farClipPlane)
        {
            // Applied through the active camera's current mode. With no exclusive camera, only a
            // warning is logged.
            var liveCamera = GetActiveExclusiveCamera();
            if (liveCamera != null)
            {
                liveCamera.GetCurrentMode().SetFarClipPlane(farClipPlane);
                return;
            }
            LogService.LogWarning($"SetFarClipPlaneCurrentCamera: we have no active camera");
        }

        ///////////////////////////////////
        /// trying to put some functions together for commonality ////
        ///
        public void EnterItemPickerCamera(ref eCameraType currentCameraType)
        {
            // Uses the origin and a facing angle of 0.
            EnterItemPickerCamera(ref currentCameraType, Vector3.zero, 0.0f);
        }

        public void EnterItemPickerCamera(ref eCameraType currentCameraType, Vector3 rootPosition, float frontFacingAngle)
        {
            // The current type is returned through ref for the later exit call and pushed on the
            // root-state stack. Unassigned and Live are then redirected to Frontend. So with Live
            // active, the frontend camera gets the root pose and is switched, via the None picker
            // type, to its standard camera; SignUp gets neither step.
            currentCameraType = GetActiveExclusiveCameraType();
            SignalEnteringRootState();

            switch (currentCameraType)
            {
                // force us to go back to frontend for the items etc if we're anywhere else
                case eCameraType.Unassigned:
                case eCameraType.Live:
                    currentCameraType = eCameraType.Frontend;
                    break;
            }
            switch (currentCameraType)
            {
                case eCameraType.Frontend:
                case eCameraType.Live:
                    GetCamera(currentCameraType).GetCurrentMode().SetRootPositionAndFacingAngle(rootPosition, frontFacingAngle);
                    SetItemViewerCamera(currentCameraType, BaseItemPickerData.PickerType.None);    // Just initialises the camera in apt
                    break;
            }
        }

        public void ResumeItemPickerCamera(eCameraType currentCameraType, BaseItemPickerData.PickerType currentPickerType)
        {
            // Same redirection as on entry, so a saved Live or Unassigned type resumes on the
            // frontend camera.
            switch (currentCameraType)
            {
                // force us to go back to frontend for the items etc if we're anywhere else
                case eCameraType.Unassigned:
                case eCameraType.Live:
                    currentCameraType = eCameraType.Frontend;
                    break;
            }
            Services.CameraManager.SetItemViewerCamera(currentCameraType, currentPickerType);
        }



        public void SetItemPickerCameraRootPositionAndFacing(eCameraType currentCameraType, Vector3 rootPosition, float frontFacingAngle)
        {
            // Applied to whatever mode is current on that type's camera.
            GetCamera(currentCameraType).GetCurrentMode().SetRootPositionAndFacingAngle(rootPosition, frontFacingAngle);
        }

        public void ExitItemPickerCamera(eCameraType currentCameraType)
        {
            // The root pose is reset on the camera of the type as passed, before the remap below,
            // so that type's slot must be set.
            GetCamera(currentCameraType).GetCurrentMode().ResetRootPositionAndFacingAngle();
            switch (currentCameraType)
            {
                case eCameraType.Unassigned:
                    currentCameraType = eCameraType.Frontend;       // PhotoMini workaround!
                    break;
            }
            // Frontend and Live end in the fullscreen-UI frontend camera while the app is in its
            // frontend state, and otherwise in the live third-person camera with a yaw reset to
            // 180.
            switch (currentCameraType)
            {
                case eCameraType.Frontend:  // identical logic to that of the frontend object sequencer
                case eCameraType.Live:
                    if (Services.Main.AppState == Main.eAppState.Frontend)
                    {
                        SetFrontendDisplayingFullscreenUICamera();
                    }
                    else
                    {
                        SetLiveThirdPersonCamera();
                    }
                    break;
            }
            // The saved type is restored last, so it ends up exclusive even after the camera
            // chosen above.
            SignalExitingRootState();
        }




        ///////////////////////////////////////// Repetitive spawning ritual //////////////////////////////////////////////////////
        // Needs to be enabled in WorldManger / SceneManager etc for now
        private bool m_lastSpawnIsValid = false;
        /// <summary>
        /// Yaw and distance stay readable through GetLastSpawnIfValid until InvalidateLastSpawn or
        /// a new spawn latch.
        /// </summary>
        private float m_lastSpawnYaw;
        private float m_lastSpawnDistance;
        public void InvalidateLastSpawn()
        {
            m_lastSpawnIsValid = false;
        }

        /// <summary>
        /// On false, yaw and distance are left untouched, so callers keep their own defaults.
        /// </summary>
        public bool GetLastSpawnIfValid(ref float yaw, ref float distance)
        {
            if (!m_lastSpawnIsValid)
            {
                return false;
            }
            yaw = m_lastSpawnYaw;
            distance = m_lastSpawnDistance;
            return true;
        }

        /// <summary>
        /// Needs an entry node and a Live slot. With a CameraControl child, yaw comes from the flat
        /// XZ vector from control to entry and distance is the full 3D gap. For example, entry
        /// (0,0,0) and control (0,1,-3) give distance √10 ≈ 3.16. Without that child, yaw faces
        /// back across the entry node and distance is 2.
        /// </summary>
        private bool SetSpawnViaCameraControlNode<T>(eCameraType camType, eCameraModes camMode) where T : ICameraMode
        {
            var entryNode = Services.Apartment.GetCurrentEntryNode();
            if (entryNode != null && HasLiveCamera())
            {
                var cameraControlNode = entryNode.Find("CameraControl");

                var mode = GetCamera(camType).GetMode<T>(camMode);
                if (cameraControlNode != null)
                {
                    var entryNodePos = entryNode.position;
                    var cameraControlNodePos = cameraControlNode.transform.position;
                    var Vpos = new Vector2(entryNodePos.x, entryNodePos.z);
                    var Vcam = new Vector2(cameraControlNodePos.x, cameraControlNodePos.z);

                    m_lastSpawnYaw = CameraMaths.AngleFromVector(Vpos - Vcam);
                    m_lastSpawnDistance = (cameraControlNodePos - entryNodePos).magnitude;
                    // A control node sitting on the entry node gives no direction, so yaw falls
                    // back to the entry node's right vector.
                    if (Mathf.Approximately(m_lastSpawnDistance, 0.0f))
                    {
                        m_lastSpawnYaw = CameraMaths.AngleFromVector(entryNode.right);
                    }
                    m_lastSpawnIsValid = true;

                    mode.SignalLatchSpawn();
                    LastSpawnLookAtPosition = entryNodePos;
                    LastSpawnTripodPosition = cameraControlNodePos;





                    return true;
                }
                float defaultDistance = 2.0f;
                // Example: an entry node with y rotation 90 gives AngleNormaliseSigned(270) as the
                // yaw.
                m_lastSpawnYaw = CameraMaths.AngleNormaliseSigned(entryNode.eulerAngles.y + 180.0f);
                m_lastSpawnDistance = defaultDistance;
                m_lastSpawnIsValid = true;
                mode.SignalLatchSpawn();
                return true;
            }
            return false;
        }
        // debug to look at third person camera result

        private void OnDrawGizmos()
        {
            // Editor gizmo for the last EnterCinemaSeatingMode: green runs from tripod to look-at,
            // magenta from tripod along the push-back perpendicular.
            Gizmos.color = Color.green;
            Gizmos.DrawLine(TripodVec, LookAtVec);
            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(TripodVec, PerpVec);
        }


        /// <summary>
        /// Distance comes from the entry node and the CameraControl child of the transition point,
        /// falling back to 2 when either is missing. Yaw always faces back across the transition
        /// point, whatever the control node's position.
        /// </summary>
        private bool SetSpawnViaTransitionPoint<T>(eCameraType camType, eCameraModes camMode, Transform lTransitionPoint) where T : ICameraMode
        {
            if (HasLiveCamera() && lTransitionPoint != null)
            {
                var entryNode = Services.Apartment.GetCurrentEntryNode();
                var cameraControlNode = lTransitionPoint.Find("CameraControl");
                
                var defaultDistance = 2.0f;
                if (entryNode != null && cameraControlNode != null)
                {
                    var entryNodePos = entryNode.position;
                    var cameraControlNodePos = cameraControlNode.transform.position;
                    // lookAt position is now the entryNode
                    m_lastSpawnDistance = (cameraControlNodePos - entryNodePos).magnitude;
                    LastSpawnLookAtPosition = entryNodePos;
                    LastSpawnTripodPosition = cameraControlNodePos;
                }
                else
                {
                    LogService.LogWarning("SetSpawnViaTransition<{0}>( ) - cannot locate a CameraControlNode on this scene - using default distance");
                    m_lastSpawnDistance = defaultDistance;
                }

                m_lastSpawnYaw = CameraMaths.AngleNormaliseSigned(lTransitionPoint.eulerAngles.y + 180.0f);
                m_lastSpawnIsValid = true;

                // The mode latches the spawn after the yaw, distance and valid flag are set, so it
                // can read them.
                GetCamera(camType).GetMode<T>(camMode).SignalLatchSpawn();

                return true;
            }
            return false;           
        }

        public bool SetThirdPersonSpawnViaCameraControlNode()
        {
            return SetSpawnViaCameraControlNode<CameraModeThirdPerson>(eCameraType.Live, eCameraModes.ThirdPerson);
        }

        public bool SetThirdPersonSpawnViaTransitionPoint(Transform transitionPoint)
        {
            return SetSpawnViaTransitionPoint<CameraModeThirdPerson>(eCameraType.Live, eCameraModes.ThirdPerson, transitionPoint);
        }
        ///////////////////////////////////////// end
        public void ForwardInteractionEvent(HitData.eHitType hitEventType, Vector3 position)
        {
            // Delivered only to a current mode that asks for scene interaction events. An active
            // exclusive camera is required.
            var camera = GetActiveExclusiveCamera();
            var cameraMode = camera.GetCurrentMode();
            if (cameraMode.GetInterestedInSceneInteratctionEvents())
            {
                cameraMode.SetSceneInteractionEvent(hitEventType, position);
            }
        }
        public CameraAnchor GetThirdPersonCameraAnchor()
        {

            // Read from the Live slot, whichever camera is active exclusive.
            var camera = GetCamera(eCameraType.Live);
            return camera.GetCameraAnchorComponent();
        }



        public void EnterCinematicModeLookAtFromCurrentPosition(Transform lookAtTransform, float maxDistanceFromLookAt, bool snap)
        {
            // The active camera's current tripod is reused, so the camera stays put and turns
            // toward the target.
            var physical = GetActiveExclusiveCamera();
            var currentTripod = physical.GetTripodPosition();
            EnterCinematicModeLookAtFromTripod(lookAtTransform, currentTripod, maxDistanceFromLookAt, snap);
        }
        public void EnterCinematicModeLookAtFromCurrentPosition(Vector3 lookAtPosition, float maxDistanceFromLookAt, bool snap)
        {
            var physical = GetActiveExclusiveCamera();
            var currentTripod = physical.GetTripodPosition();
            EnterCinematicModeLookAtFromTripod(lookAtPosition, currentTripod, maxDistanceFromLookAt, snap);
        }

        public void EnterCinematicModeLookAtFromTripod(Transform lookAtTransform, Vector3 tripodPosition, float maxDistanceFromLookAt, bool snap)
        {
            // Does nothing if the cinema mode is already current. Otherwise it pushes it over the
            // current mode, resets it, places the tripod, tracks the transform and caps the
            // look-at distance. With snap it also turns on instant mode and snaps, and the next
            // brain blend is immediate only when snap is true.
            var physical = GetActiveExclusiveCamera();
            var current = physical.GetCurrentModeType();
            if (current != eCameraModes.SimpleCinema)
            {
                var currentTripod = physical.GetTripodPosition();
                // push our SimpleCinema mode
                PushMode<CameraModeSimpleCinema>(physical.CameraType, eCameraModes.SimpleCinema, null);

                var simpleCinema = physical.GetMode<CameraModeSimpleCinema>(eCameraModes.SimpleCinema);
                simpleCinema.ResetMode();

                simpleCinema.SetTargetTripodPosition(tripodPosition, true);
                simpleCinema.EnableTrackLookAtViaTransform(lookAtTransform, true);
                simpleCinema.SetTargetLookAtDistanceMax(maxDistanceFromLookAt, snap);
                if (snap)
                {
                    simpleCinema.EnableInstantMode(true);
                    simpleCinema.Snap();
                }
                physical.SetNextBrainBlendIsImmediate(snap);
            }
        }
        public void EnterCinematicModeLookAtFromTripod(Vector3 lookAtPosition, Vector3 tripodPosition, float maxDistanceFromLookAt, bool snap)
        {
            // Same sequence as the transform overload, but tracks a fixed world position.
            var physical = GetActiveExclusiveCamera();
            var current = physical.GetCurrentModeType();
            if (current != eCameraModes.SimpleCinema)
            {
                PushMode<CameraModeSimpleCinema>(physical.CameraType, eCameraModes.SimpleCinema, null);

                var simpleCinema = physical.GetMode<CameraModeSimpleCinema>(eCameraModes.SimpleCinema);
                simpleCinema.ResetMode();
                simpleCinema.SetTargetTripodPosition(tripodPosition, true);
                simpleCinema.EnableTrackLookAtViaPosition(lookAtPosition, true);
                simpleCinema.SetTargetLookAtDistanceMax(maxDistanceFromLookAt, snap);
                if (snap)
                {
                    simpleCinema.EnableInstantMode(true);
                    simpleCinema.Snap();
                }
                physical.SetNextBrainBlendIsImmediate(snap);
            }
        }



        // GENERIC APPROACH FOR POSITION BASED IS CENTRALISATION + BLEND - THIS IS REFERENCE APPEARANCE - WHERE A STEP BEHIND WORKS AT TIER 0%
        public void EnterCinemaSeatingMode(Transform lookAtTransform, Vector3 tripodPosition, float seatingPushBack)
        {
            // The tripod first snaps to the current tripod. It is then retargeted, without
            // snapping, to a point pushed sideways by the player's position, so the camera blends
            // there and keeps the look-at transform tracked.
            var physical = GetActiveExclusiveCamera();
            var current = physical.GetCurrentModeType();
            if (current != eCameraModes.SimpleCinema)
            {
                var currentTripod = physical.GetTripodPosition();
                PushMode<CameraModeSimpleCinema>(physical.CameraType, eCameraModes.SimpleCinema, null);

                var simpleCinema = physical.GetMode<CameraModeSimpleCinema>(eCameraModes.SimpleCinema);
                simpleCinema.ResetMode();

                simpleCinema.SetTargetTripodPosition(currentTripod, true);
                // effectively now we have the seating offset (which is somewhat more complex)



                var targetPosition = lookAtTransform.localPosition;

                // Local positions of the look-at transform and the avatar are used in the
                // calculations below, while tripodPosition is used as passed.
                var playerPosition = GARRAREX.Services.LifeClient.LiveAvatar.transform.localPosition;

                // - that one first - if there's an offset distance it's from the tripod, that's originally offset both to the forward - and to a push back to distanceLookAtTarget
                var distanceTripodToLookat = tripodPosition - targetPosition;
                var distance = distanceTripodToLookat.magnitude;
                // vector calc for push back
                var dirTargetToBack = (targetPosition - tripodPosition);
                // Crossing the tripod-to-target direction with up gives a horizontal
                // perpendicular. For tripod (0,0,0) and target (0,0,4), that is (-4,0,0), with
                // distance 4.
                var pushTargetToBackDir = Vector3.Cross(dirTargetToBack, Vector3.up);
                // Debug Visualisation
                LookAtVec = targetPosition;
                TripodVec = tripodPosition;
                PerpVec = tripodPosition + pushTargetToBackDir;
                // constrain the backwards travel across the axis point
                var scaleAlongBackAxis = Pathfinding.VectorMath.ClosestPointOnLineFactor(tripodPosition, tripodPosition + pushTargetToBackDir, playerPosition);
                var pushBackVector = pushTargetToBackDir.normalized * (1.5f * distance * scaleAlongBackAxis);
                pushBackVector.y = 0.0f;

                // The back position is the tripod plus the flattened push, (-3,0,0) in the example
                // above.
                playerDistanceAlongBack = distanceTripodToLookat = tripodPosition + pushBackVector;

                var backPosition = distanceTripodToLookat;
                simpleCinema.SetTargetTripodPosition(backPosition, false);


                simpleCinema.EnableTrackLookAtViaTransform(lookAtTransform, true);







                // PushBack in the transform direction - this never changes...
                var playerDistanceOnLookAt = Pathfinding.VectorMath.ClosestPointOnLineFactor(targetPosition, backPosition, playerPosition);
                // push back from behind
                simpleCinema.SetTargetLookAtDistanceMax(Mathf.Min(distance, (playerDistanceOnLookAt * distance) + seatingPushBack), false);
                // Non-snapping, so the move to the seat view blends.
                physical.SetNextBrainBlendIsImmediate(false);
            }
        }

        public void LeaveCinemaSeatingMode()
        {
            // Seating is left with a blend, never a snap.
            LeaveCinematicLookAtMode(false);
        }

        public void SetCinematicLookAt(Transform lookAtTransform, bool snap)
        {
            // Instant mode follows snap, so a call with snap false turns instant mode off for this
            // and the other cinematic setters below.
            var camMode = GetSimpleCinematicCameraMode();
            camMode.EnableInstantMode(snap);
            camMode.EnableTrackLookAtViaTransform(lookAtTransform, snap);
        }

        public void SetCinematicLookAt(Vector3 lookAtPosition, bool snap)
        {
            var camMode = GetSimpleCinematicCameraMode();
            camMode.EnableInstantMode(snap);
            camMode.EnableTrackLookAtViaPosition(lookAtPosition, snap);
        }

        public void SetCinematicTripod(Vector3 tripodPosition, bool snap)
        {
            var camMode = GetSimpleCinematicCameraMode();
            camMode.EnableInstantMode(snap);
            camMode.SetTargetTripodPosition(tripodPosition, snap);
        }
        public void SetCinematicMaxDistance(float maxDistatnceFromLookAt, bool snap)
        {
            var camMode = GetSimpleCinematicCameraMode();
            camMode.EnableInstantMode(snap);
            camMode.SetTargetLookAtDistanceMax(maxDistatnceFromLookAt, snap);
        }

        public void LeaveCinematicLookAtMode(bool snap)
        {
            // The third-person yaw takes the cinema yaw only when the brain is not mid-blend. With
            // snap, third person snaps. The pop then removes whatever mode is on top, so this
            // assumes the cinema mode is current.
            var physical = GetActiveExclusiveCamera();
            var simpleCinema = physical.GetMode<CameraModeSimpleCinema>(eCameraModes.SimpleCinema);

            physical.SetNextBrainBlendIsImmediate(snap);

            // IMPROVE - this changes the yaw always no matter what which may not always be what people expect
            var thirdPersonMode = physical.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);
            if (!physical.GetPhysicalCamera().GetBrain().IsBlending)
            {
                thirdPersonMode.SetYaw(simpleCinema.GetYaw());
            }
            if (snap)
            {
                thirdPersonMode.Snap();
            }
            physical.PopMode();
        }


        // specifically so only the Camera knows how to safely access and convert this
        static eCameraAutomationState m_automationMode = eCameraAutomationState.None;

        /// <summary>
        /// Chooses which mode GetCameraLastInterestScreenPosition reads from. The field starts at
        /// None, which reports no position.
        /// </summary>
        private enum eCameraAutomationState : int
        {
            None = 0,
            LookAt = 1,
            RotateToLookAt = 2,
            endEnum,
        }
        // IMPROVE right now this only reads, it doesn't initialise very effectively
        public static bool GetCameraLastInterestScreenPosition(ref Vector3 screenPosition)
        {
            // The active exclusive camera is dereferenced before its type is checked, so one must
            // exist. Only the Live camera answers, and only when its current mode matches the
            // automation state. On false, screenPosition is left unchanged.
            var activeExclusiveCamera = Services.CameraManager.GetActiveExclusiveCamera();
            var activeCameraMode = activeExclusiveCamera.GetCurrentModeType();
            if (activeExclusiveCamera.CameraType != eCameraType.Live)
            {
                return false;
            }
            switch (m_automationMode)
            {
                case (eCameraAutomationState.LookAt):
                    {
                        if (activeCameraMode != eCameraModes.SimpleCinema)
                        {
                            return false;
                        }
                        var cinematicMode = activeExclusiveCamera.GetMode<CameraModeSimpleCinema>(eCameraModes.SimpleCinema);
                        screenPosition = cinematicMode.GetTrackLookAtScreenPosition();
                        return true;

                    }
                case (eCameraAutomationState.RotateToLookAt):
                    {
                        if (activeCameraMode != eCameraModes.ThirdPerson)
                        {
                            return false;
                        }
                        var thirdPersonMode = activeExclusiveCamera.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);
                        screenPosition = thirdPersonMode.GetLockOnScreenPosition();
                        return true;
                    }
            }
            return false;
        }

        public bool EnableSceneCameraRotateToLookAt(Vector3 LookAt, bool snap)
        {
            // Lock-on starts only when the live camera is in third person. Other cameras or modes
            // return false with nothing changed.
            var activeExclusiveCamera = Services.CameraManager.GetActiveExclusiveCamera();
            var activeCameraMode = activeExclusiveCamera.GetCurrentModeType();
            if (activeExclusiveCamera.CameraType == eCameraType.Live && activeCameraMode == eCameraModes.ThirdPerson)
            {
                var thirdPersonMode = activeExclusiveCamera.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);
                thirdPersonMode.EnableLockOnViaPosition(LookAt, 0.7f, 0.0f, false, true);
                return true;
            }
            return false;
        }

        public bool DisableSceneCameraRotateToLookAt(bool snap)
        {
            var activeExclusiveCamera = Services.CameraManager.GetActiveExclusiveCamera();
            var activeCameraMode = activeExclusiveCamera.GetCurrentModeType();
            // Releases the lock-on only under the same live third-person condition.
            if (activeExclusiveCamera.CameraType == eCameraType.Live && activeCameraMode == eCameraModes.ThirdPerson)
            {
                var thirdPersonMode = activeExclusiveCamera.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);
                thirdPersonMode.DisableLockOn(snap);
                return true;
            }
            return false;
        }

        public LensSettings GetCurrentLens()
        {
            // While the fallback is showing, a default LensSettings is returned, since the legacy
            // camera has no virtual camera. Otherwise the lens comes from the current mode's
            // active virtual camera.
            var liveCamera = GetActiveExclusiveCamera();
            if (m_fallbackCameraOrbitEnabled)
            {
                return new LensSettings();
            }
            var virtualCamera = liveCamera.GetCurrentMode().GetActiveVirtualCamera();
            return virtualCamera.GetLens();
        }
        public void SetCurrentLens(LensSettings settings)
        {
            var liveCamera = GetActiveExclusiveCamera();
            // Ignored while the fallback orbit is showing.
            if (!m_fallbackCameraOrbitEnabled)
            {
                var virtualCamera = liveCamera.GetCurrentMode().GetActiveVirtualCamera();
                virtualCamera.SetLens(settings);
            }
        }

        ///////////////////////////////////////////////////////////////////

        /// AVAKIN ///
        /// 
        public void GetListenerPositionAndOrientation(out Vector3 position, out Vector3 orientation)
        {
            // Uses three sources in turn: the legacy Unity camera while the fallback shows;
            // Camera.main, or zeros, when setup is not complete or the live camera has no usable
            // mode; otherwise the current mode's own listener pose. Orientation is given as Euler
            // angles.
            var liveCamera = GetActiveExclusiveCamera();
            if (m_fallbackCameraOrbitEnabled)
            {
                var legacyUnityCamera = GetFallbackLiveCameraPhysical().GetUnityCamera();
                position = legacyUnityCamera.transform.position;
                orientation = legacyUnityCamera.transform.eulerAngles;
                return;
            }
            if (m_cameraSystemState != eCameraSystemState.FullySetup || liveCamera == null || liveCamera.GetCurrentModeType() == eCameraModes.Unassigned || liveCamera.GetCurrentModeType() == eCameraModes.endEnum || liveCamera.GetCurrentMode() == null)
            {
                var mainCamera = UnityEngine.Camera.main;
                if (mainCamera)
                {
                    position = mainCamera.transform.position;
                    orientation = mainCamera.transform.eulerAngles;
                    return;
                }
                position = Vector3.zero;
                orientation = Vector3.zero;
                return;
            }
            var cameraMode = liveCamera.GetCurrentMode();
            if (cameraMode != null)
                cameraMode.GetListenerPositionAndOrientation(out position, out orientation);
            else
            {
                position = Vector3.zero;
                orientation = Vector3.zero;
            }
        }



        private void ModeChangedCallback(ICameraMode mode)
        {
            // ZString formats without the usual string concatenation allocations.
            LogService.Log(ZString.Format("Camera: Mode Change Happened - Mode:{0}", mode.ModeType.ToString()));
        }

        private void ModeToldToChangeCallback(eCameraModes modeType, CameraModeManager.ModeChangePolicy modeChangePolicy, bool flush)
        {
            LogService.Log(ZString.Format<string, string, string>("Camera: Mode Change Request - Mode:{0} Policy:{1} FlushStack:{2}", modeType.ToString(), modeChangePolicy.ToString(), (flush ? "true" : "false")));
        }


        // library might actually get more complex with level of awareness etc
        public void EnableFrontendStandardCameraMovement(bool yes)
        {
            // Reaches the frontend mode through the service accessor. The Frontend slot must be
            // set.
            var camMode = Services.CameraManager.GetCamera(eCameraType.Frontend).GetMode<CameraModeFrontend>(eCameraModes.Frontend);
            camMode.EnableCameraMovement(yes);
        }


        #region PortraitChat mode

        // IMPROVE get Anchor- set anchor - something, may want to revive the cylindrical isometric mimic stuff for the Cameras stuff in CameraSystem
        // now this is a screen space camera, probably less important to worry about it - however each camera uses dynamic memory which is a tonne
        GameObject m_portraitChatModeObject;
        /// <summary>
        /// This camera and its object are created together in EnablePortraitChatMode and cleared
        /// together in DisablePortraitChatMode.
        /// </summary>
        UnityEngine.Camera m_portraitChatModeUnityCamera;
        /// <summary>
        /// Parent for the portrait camera object. It is filled by MainSetup(FullySetup) and must be
        /// found before EnablePortraitChatMode is called.
        /// </summary>
        GameObject m_camerasUnityObject;
        public void EnablePortraitChatMode(Vector2 screenPosition, Vector2 screenDimensions, int depthUI)
        {
            // A second call while the portrait camera exists does nothing, so a new screen rect
            // needs a disable first. An active Unity camera must exist to copy from.
            if (m_portraitChatModeObject == null && m_portraitChatModeUnityCamera == null)
            {
                m_portraitChatModeObject = new GameObject("CameraUnityPortraitChat");
                m_portraitChatModeObject.transform.parent = m_camerasUnityObject.transform;
                m_portraitChatModeUnityCamera = m_portraitChatModeObject.AddComponent<UnityEngine.Camera>();
                m_portraitChatModeUnityCamera.enabled = true;
                var unityCamera = GetCurrentActiveUnityCamera();
                m_portraitChatModeUnityCamera.CopyFrom(unityCamera);
                m_portraitChatModeUnityCamera.depth = depthUI;
                // The depth and pixel rect are set after CopyFrom, which copies the source
                // camera's variables, so they are not overwritten.
                m_portraitChatModeUnityCamera.pixelRect = new Rect(
                    screenPosition.x,
                    screenPosition.y,
                    screenDimensions.x,
                    screenDimensions.y);

                UpdatePortraitChatMode(false);
                CameraMaths.UpdateUnityCameraProjectionMatrix(Vector2.zero, m_portraitChatModeUnityCamera);

                // Both events call the parameterless overload, which also resyncs the camera
                // settings.
                Services.UIManager.OnScreenSizeChanged += UpdatePortraitChatMode;
                Services.UIManager.OnOrientationChanged += UpdatePortraitChatMode;
            }
        }

        /// <summary>
        /// Unsubscribes, stops rendering, then destroys the object. Destroy completes at the end of
        /// the frame, but the fields are cleared now, so Update stops following at once.
        /// </summary>
        public void DisablePortraitChatMode()
        {
            if (m_portraitChatModeObject != null && m_portraitChatModeUnityCamera != null)
            {
                Services.UIManager.OnScreenSizeChanged -= UpdatePortraitChatMode;
                Services.UIManager.OnOrientationChanged -= UpdatePortraitChatMode;

                m_portraitChatModeUnityCamera.enabled = false;
                GameObject.Destroy(m_portraitChatModeObject);
                m_portraitChatModeObject = null;
                m_portraitChatModeUnityCamera = null;
            }
        }

        /// <summary>
        /// Event-facing overload. Screen or orientation changes always resync the full view.
        /// </summary>
        void UpdatePortraitChatMode()
        {
            UpdatePortraitChatMode(true);
        }
        void UpdatePortraitChatMode(bool reSyncView)
        {
            // IMPROVE ^^ later, easier for multiple cameras

            var mainUnityCamera = GetCurrentActiveUnityCamera();
            // Local transform values are copied, which matches the world pose because the portrait
            // object's parent is the CamerasUnity object.
            m_portraitChatModeObject.transform.localPosition = mainUnityCamera.transform.localPosition;
            m_portraitChatModeObject.transform.localRotation = mainUnityCamera.transform.localRotation;
            m_portraitChatModeObject.transform.localScale = mainUnityCamera.transform.localScale;
            // A resync copies camera settings again, sets depth to 100 and recomputes the
            // projection, then restores the earlier pixel rect that CopyFrom would have replaced.
            if (reSyncView)
            {
                var originalPixelRect = m_portraitChatModeUnityCamera.pixelRect;
                m_portraitChatModeUnityCamera.CopyFrom(mainUnityCamera);
                m_portraitChatModeUnityCamera.depth = 100;
                CameraMaths.UpdateUnityCameraProjectionMatrix(Vector2.zero, m_portraitChatModeUnityCamera);
                m_portraitChatModeUnityCamera.pixelRect = originalPixelRect;
            }


        }

#endregion PortraitChat mode


        public eCameraSystemState GetCameraSystemState()
        {
            return m_cameraSystemState;
        }



        public void ResetThirdPersonYawPitch(bool resetYaw = true, bool resetPitch = true)
        {
            // Snaps the live third-person camera back behind, resetting yaw, pitch or both as
            // asked.
            GetCamera(eCameraType.Live).GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson).SnapBehind(resetYaw, resetPitch);
        }




        public Camera GetFrontendCameraUnityCamera()
        {
            // These require the Frontend or Live slot to be set, with a physical camera behind it.
            return GetCamera(eCameraType.Frontend).GetPhysicalCamera().GetUnityCamera();
        }

        public Camera GetLiveCameraUnityCamera()
        {
            return GetCamera(eCameraType.Live).GetPhysicalCamera().GetUnityCamera();
        }

        public void SetSignUpCameraOffsetPercentInstant(float percent)
        {
            SetCameraOffsetPercentInstant(eCameraType.SignUp, percent);
        }

        public void SetFrontendCameraOffsetPercentInstant(float percent)
        {
            SetCameraOffsetPercentInstant(eCameraType.Frontend, percent);
        }

        /// <summary>
        /// A horizontal offset for this camera, in percent amounts from the center of the screen.
        /// </summary>
        private void SetCameraOffsetPercentInstant(eCameraType cameraType, float percent)
        {
            // Example: a screen 1080 px wide with percent 0.25 gives 1080 × 0.25 ×
            // PixelCameraRatio ≈ 0.276. The target offset becomes -0.276, so a positive percent
            // gives a negative offset. ForceRefreshOffset applies it at once.
            var itemPickerCamera = GetCamera(cameraType);
            var offset = Services.UIManager.ScreenSize.x * percent * PixelCameraRatio;
            itemPickerCamera.TargetCameraSettings.Offset = -offset;
            itemPickerCamera.ForceRefreshOffset = true;
        }


    }
}
