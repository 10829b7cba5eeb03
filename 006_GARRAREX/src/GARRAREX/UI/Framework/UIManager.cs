using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Text;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using GARRAREX.AppiumSupport;
using GARRAREX.Testing;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using GARRAREX;
using static GARRAREX.Main;
using BroadcastEvent = global::GARRAREX.Tech.Utils.BroadcastEvent;

namespace GARRAREX.UI.Framework
{
    [ServiceImplementation]
    public class UIManager : MonoBehaviour
    {
        /// <summary>
        /// Owner key passed to NotificationManager.Lock when recording starts and to Unlock when it
        /// stops. Both calls in OnRecordScreenStateChanged use this one string, so the unlock
        /// matches the lock.
        /// </summary>
        private const string ScreenRecordingRef = "ScreenRecording";

        /// <summary>
        /// Resources path of the joystick prefab that AddVirtualJoystick loads. The prefab must
        /// carry a VirtualJoystickHandler component.
        /// </summary>
        private const string VirtualJoystickPrefabPath = "UI/Overhaul/Components/Input/VirtualJoystick";

        /// <summary>
        /// Assigned to the background fader image when its type resolves to Blur.
        /// ShowOrHideBackgroundFader sets the material's _Size float to 0 and then tweens it to 4
        /// over one second.
        /// </summary>
        [SerializeField]
        private Material backgroundBlurMaterial;

        /// <summary>
        /// Target layer for panels that sit at or above the blurred panel. The layer number is
        /// taken as log2 of the mask value, so for a single-layer mask the result is that layer's
        /// number: a value of 512 gives layer 9.
        /// </summary>
        [SerializeField]
        private LayerMask blurForegroundLayer;
        /// <summary>
        /// True while UpdateBlurForeground has a blur target. ApplyBlurForegroundToPanelIfNeeded
        /// does nothing while it is false.
        /// </summary>
        private bool _blurForegroundActive;
        /// <summary>
        /// Canvas sorting order of the panel the blur fader sits on. Panels whose canvas
        /// sortingOrder is at least this value are moved to the foreground layer. The value is set
        /// back to int.MaxValue whenever the override is disabled.
        /// </summary>
        private int _blurForegroundThreshold = int.MaxValue;
        /// <summary>
        /// Panels currently moved to the foreground layer. RevertBlurForegroundPanel only puts back
        /// panels recorded here.
        /// </summary>
        private readonly HashSet<Panel> _blurForegroundPanels = new();

        /// <summary>
        /// Shader property id for the blur material's _Size float, looked up once rather than by
        /// string on every set.
        /// </summary>
        private static readonly int BlurSizeProperty = Shader.PropertyToID("_Size");

        // Canvas setup
        private GameObject m_RootGameObject;
        /// <summary>
        /// RectTransform of the scaled canvas. It is the reference for the fader's size and
        /// position and for converting panel depths in RepositionPanels.
        /// </summary>
        private RectTransform m_CachedTrans;
        private Camera m_Camera;
        private Canvas m_Canvas;
        private Canvas m_NonScalingCanvas;
        private CanvasScaler m_Scaler;
        /// <summary>
        /// Written by the ScreenSize getter, which recomputes the size on each read, so this field
        /// only holds the last result.
        /// </summary>
        private Vector2 m_ScreenSize;
        /// <summary>
        /// Added to the canvas in SetupCanvas. Its OnSizeChanged event drives ScreenSizeChanged and
        /// is unsubscribed in OnApplicationQuit.
        /// </summary>
        private ResizeNotifier m_ResizeNotifier;
        private Rect m_SafeArea;
        /// <summary>
        /// Mirrors the last value sent by MaintenanceMonitor's status event; it stays false until
        /// the first event arrives.
        /// </summary>
        private bool m_IsInMaintenance;

        // UI model lighting
        private GameObject m_UILight;
        /// <summary>
        /// Ambient colour saved when the first UI model is enabled and written back when the count
        /// drops to zero. The UI light is created inactive in SetupUILight and is only switched on
        /// between those two points.
        /// </summary>
        private Color m_OldAmbient;
        /// <summary>
        /// Number of enabled UI models, counted by UIModelEnabledCallback and clamped so it never
        /// goes below zero.
        /// </summary>
        private int m_UIModelCount;

        //HELPER PROPERTIES
        /// <summary>
        ///     UI Raycaster reference.
        /// </summary>
        public GARRAREXGraphicRaycaster Raycaster => m_Raycaster;

        /// <summary>
        /// UI World Space reference.
        /// </summary>
        public Vector3[] WorldCorners => m_CanvasWorldCorners;

        /// <summary>
        ///     Returns a reference to the UI Camera.
        /// </summary>
        public Camera UICamera => m_Camera;

        /// <summary>
        ///     Returns a reference to the scalable UI canvas.
        /// </summary>
        public Canvas Canvas { get => m_Canvas; set => m_Canvas = value; }

        /// <summary>
        ///     Returns a reference to the non-scaling UI canvas.
        /// </summary>
        public Canvas NonScalingCanvas { get => m_NonScalingCanvas; set => m_NonScalingCanvas = value; }

        /// <summary>
        ///     Returns the cached RectTransform of the base UI canvas.
        /// </summary>
        public RectTransform CachedTrans => m_CachedTrans;

        /// <summary>
        ///     Returns the list of controlled panels in the UI.
        /// </summary>
        public List<Panel> Panels => m_Panels;

        /// <summary>
        ///     Returns the reference resolution of the canvas.
        /// </summary>
        public Vector2 ReferenceResolution => m_ReferenceResolution;

        /// <summary>
        ///     Returns the UI screen aspect ratio.
        /// </summary>
        public float AspectRatio => ScreenSize.x / ScreenSize.y;

        /// <summary>
        /// Returns the amount of downscaling we've performed in aspect-aware downscaling.
        /// If we didn't downscale, this will be 1.0f
        /// </summary>
        public float LetterboxScale => Mathf.Min(1.0f, 1.0f - (m_ReferenceResolution.x - ScreenSize.x) / m_ReferenceResolution.x);

        /// <summary>
        /// Same as LetterboxScale but with no UI Scaling factor applied
        /// </summary>
        public float UnscaledLetterboxScale
        {
            get
            {
                var goalSize = GetUnscaledReferenceResolution();
                var screenSize = UnscaledScreenSize;
                // Uses the same formula as LetterboxScale, but on the unscaled reference (scaler
                // width, 1080 height). With a 1920-wide goal on a 4:3 screen, the unscaled width
                // is 1080 / 768 * 1024 = 1440, so the result is 1 - (1920 - 1440) / 1920 = 0.75.
                // Any screen at least 1920 units wide gives 1 or more, which Mathf.Min caps at 1.
                return Mathf.Min(1.0f, 1.0f - (goalSize.x - screenSize.x) / goalSize.x);
            }
        }

        /// <summary>
        ///     Returns the number of UI models currently in the game world.
        /// </summary>
        public int ModelCount => m_UIModelCount;

        /// <summary>
        ///     Returns true if the game is currently in a maintenance state.
        /// </summary>
        public bool InMaintenance => m_IsInMaintenance;

        /// <summary>
        ///     True if the pointer is currently over UI.
        /// </summary>
        public bool IsOverUI => m_Raycaster != null && m_Raycaster.IsOverUI;

        /// <summary>
        ///     Returns the verbose raycast results.
        /// </summary>
        public List<Graphic> RaycastResults => m_Raycaster == null ? null : m_Raycaster.RaycastResults;

        /// <summary>
        ///     Returns the current screen orientation of the game.
        /// </summary>
        public ScreenOrientation CurrentOrientation => m_CurrentOrientation;

        /// <summary>
        ///     Returns the current screen size of the game.
        /// </summary>
        public Vector2 ScreenSize
        {
            get
            {
                // The height is pinned to the reference height and the width follows the real
                // aspect ratio. With reference height 1080, a 1024x768 screen gives 1080 / 768 *
                // 1024 = 1440 by 1080, and a 2340x1080 screen gives 2340 by 1080. AspectRatio and
                // LetterboxScale both read this value.
                var newScreenSize = new Vector2(((m_ReferenceResolution.y / Screen.height) * Screen.width), m_ReferenceResolution.y);
                if(m_ScreenSize != newScreenSize)
                    m_ScreenSize = newScreenSize;
                
                return m_ScreenSize;
            }
        }
        
        /// <summary>
        ///     Returns the current screen size of the game without UI downscaling.
        /// </summary>
        public Vector2 UnscaledScreenSize
        {
            get
            {
                var referenceSize = GetUnscaledReferenceResolution();
                // Uses GetUnscaledReferenceResolution, so the height stays 1080 whatever
                // SetScaleUI has set the scaler to.
                return new Vector2(((referenceSize.y / Screen.height) * Screen.width), referenceSize.y);
            }
        }

        /// <summary>
        ///     Returns the "Not Found" sprite.
        /// </summary>
        public Sprite NotFoundSprite
        {
            get
            {
                // Loaded lazily through GetSprite. If the lookup returns null, the field stays
                // null and the next read tries again.
                if (m_SpriteNotFound == null)
                    m_SpriteNotFound = GetSprite("local://Common/SpriteNotFound");
                return m_SpriteNotFound;
            }
        }

        /// <summary>
        /// When set, a panel asking for a Black fader gets a Blur fader instead. This is only read
        /// when the fader object is first created.
        /// </summary>
        public bool ForceBlurBackground { get; set; }
        /// <summary>
        /// Set true when a blur fader is created, and false whenever the fader is removed or no
        /// panel needs one.
        /// </summary>
        public bool IsBlurBackgroundActive { get; private set; }

        // MANAGERS
        public Homebrew.HomebrewManager HomebrewManager { get; private set; }
        public Homebrew.Core.ObjectPoolManager ObjectPoolManager { get; private set; }
        public Homebrew.Templates.TemplatePoolManager TemplatePoolManager { get; private set; }
        /// <summary>
        /// The manager properties are filled by LoadUISystems during Awake and are null before it
        /// runs. Each manager lives on its own child GameObject of this manager.
        /// </summary>
        public NotificationManager NotificationManager => m_NotificationManager;
        public Emoji.EmojiHandler EmojiHandler => m_EmojiHandler;
        public DynamicAtlas.DynamicSpriteAtlasManager DynamicSpriteAtlasManager => m_DynamicSpriteAtlasManager;
        public DragScrollElementManager DragScrollManager => m_DragElementManager;
        public TopBarManager TopBarManager => m_TopBarManager;
        public GARRAREXCameraEvents CameraEvents => m_cameraEvents;

        public readonly Smartfox.Networking.Components.UI.NetActorPanelController NetActorController = new Smartfox.Networking.Components.UI.NetActorPanelController();

        /// <summary>
        /// These panel events are static, so every UIManager instance shares them and DestroyAll
        /// does not clear them. prePanelLocationChangedEvent fires after the location field is
        /// updated but before any panel is hidden or shown.
        /// </summary>
        public static event Action prePanelLocationChangedEvent;
        public static event Action<ePanelLocation> panelLocationChangedEvent;
        public static event Action destroyAllEvent;
        /// <summary>
        /// showEvent fires at the start of every Show call, including repeat calls for a panel that
        /// is already active. hideEvent fires at the start of every Hide call.
        /// </summary>
        public static event Action<Panel> showEvent;
        public static event Action<Panel> hideEvent;
        public static event Action<Panel> OnBeforePopPanelEvent;
        public static event Action<bool> OnActivePanelsChanged;
        /// <summary>
        /// OnPanelAddedToSorting receives the panel and its final index in the render-order list.
        /// OnPanelRemovedFromSorting receives the index the panel had before it was taken out.
        /// </summary>
        public static event Action<Panel, int> OnPanelAddedToSorting;
        public static event Action<Panel, int> OnPanelRemovedFromSorting;
        /// <summary>
        /// Raised after a panel joins the hierarchy, leaves the sorting list or is unregistered, so
        /// one change can raise it more than once.
        /// </summary>
        public static event Action OnPanelSortingChanged;

        /// <summary>
        /// Instance event raised after active panels recheck their letterboxing. DestroyAll sets it
        /// to null, so listeners must subscribe again after each scene load.
        /// </summary>
        public event Action OnScreenSizeChanged;
        /// <summary>
        /// Raised by AdvancedOrientationChecks, ForceOnOrientationChangedCallback and SetScaleUI.
        /// </summary>
        public event Action OnOrientationChanged;

        //VARIABLES
        // Dictionary mapping a panel type to a pre-defined index used for depth sorting
        private Dictionary<string, int> m_IDXOrderDict = new Dictionary<string, int>();
        
        // Contains paths to Panels for instantiation
        private Dictionary<string, string> m_FilepathDict = new Dictionary<string, string>();

        // Ordered panel lists
        private List<Panel> m_Panels = new List<Panel>();
        /// <summary>
        /// Index 0 is the bottom panel and the last entry is the top one. AddPanelToSorting and
        /// RemovePanelFromSorting keep each panel's sorting order equal to its index in this list.
        /// </summary>
        private List<Panel> m_PanelsSortedInRenderOrder = new List<Panel>();
        /// <summary>
        /// Panels that Show has added and that have not yet raised their hidden or destroyed event,
        /// in the order they were first shown.
        /// </summary>
        private List<Panel> m_Active = new List<Panel>();

        // Panel type dictionary
        private Dictionary<Type, List<Panel>> m_PanelDict = new Dictionary<Type, List<Panel>>();

        // Panel location dictionary
        private Dictionary<ePanelLocation, List<Panel>> m_PanelLocationDict = new Dictionary<ePanelLocation, List<Panel>>();
        /// <summary>
        /// Starts at Menu; Update switches it between Live and Menu through ChangeLocation.
        /// </summary>
        private ePanelLocation m_CurrentPanelLocation = ePanelLocation.Menu;

        // Order dictionary
        private Dictionary<int, List<Panel>> m_OrderDict = new Dictionary<int, List<Panel>>();
        /// <summary>
        /// A default only. SetupCanvas replaces it with the canvas scaler's reference, and
        /// SetScaleUI changes its height.
        /// </summary>
        private Vector2 m_ReferenceResolution = new Vector2(1920f, 1080f);

        // Fades the background of specified layer
        private RectTransform m_FaderTrans;
        /// <summary>
        /// The fader image and its RectTransform are created together on demand and set back to
        /// null together when no panel needs a fader.
        /// </summary>
        private GARRAREXImage m_FaderImage;
        /// <summary>
        /// Panels with a fader type that have been shown, in order of first Show. Destroyed entries
        /// are pruned when the topmost fader panel is looked up.
        /// </summary>
        private List<Panel> m_FaderPanels = new List<Panel>();

        // Keep track of the showing Fullscreen panels.
        private List<Panel> m_FullScreenPanels = new List<Panel>();

        // Raycaster for the UI.
        private GARRAREXGraphicRaycaster m_Raycaster;

        // Input field management
        private List<LKWDTMPInputField> m_InputFields = new();
        /// <summary>
        /// -1 means nothing is selected yet, so the first Tab moves to index 0.
        /// </summary>
        private int m_CurrentInputFieldIndex = -1;

        /// <summary>
        /// Only landscape values are stored here: Awake and AdvancedOrientationChecks copy
        /// Screen.orientation only when it is LandscapeLeft or LandscapeRight.
        /// </summary>
        private ScreenOrientation m_CurrentOrientation = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// Last seen device orientation and pixel resolution. Awake seeds them and
        /// AdvancedOrientationChecks compares against them each frame.
        /// </summary>
        private DeviceOrientation m_deviceOrientation = DeviceOrientation.Unknown;
        private Vector2 m_resolution = Vector2.zero;
        /// <summary>
        /// Lower bound for the UI camera's far clip plane. SetupCanvas overwrites it with the
        /// camera's own far clip from the prefab.
        /// </summary>
        private float m_MinFarClipPlane = 490;
        /// <summary>
        /// World-space corners of the main canvas, filled by SetupCanvas and exposed through
        /// WorldCorners.
        /// </summary>
        private UnityEngine.Vector3[] m_CanvasWorldCorners = new Vector3[4];
        public readonly global::UI.Framework.ControlLockManager ControlLockManager = new();
        public readonly global::UI.Framework.SceneLockManager SceneLockManager = new();
        /// <summary>
        /// Owner ids for which this manager has set a movement lock. RemovePanelMovementLock only
        /// unsets locks recorded here.
        /// </summary>
        private HashSet<string> _controlLockOwners = new();

        private Sprite m_SpriteNotFound;

        // Raycast Objects
        private PointerEventData m_PointerData;
        /// <summary>
        /// A static list reused by every IsInputOverUnityUI call, so the raycast allocates no new
        /// list. Its contents only hold the hits of the latest call.
        /// </summary>
        private static List<RaycastResult> m_Results = new(10);

        private VirtualJoystickHandler m_VirtualJoystickHandler;

        // NOTIFIFICATION STUFF
        private NotificationManager m_NotificationManager;

        // EMOJIS
        private Emoji.EmojiHandler m_EmojiHandler;

        // Dynamic Sprite Atlases
        private DynamicAtlas.DynamicSpriteAtlasManager m_DynamicSpriteAtlasManager;

        // DragScroll
        private DragScrollElementManager m_DragElementManager;

        // Top Bar
        private TopBarManager m_TopBarManager;

        // CameraEvents
        private GARRAREXCameraEvents m_cameraEvents;

        public Action OnFailedConnection;

        /// <summary>
        /// Returns a reference to the Panel if it exists.
        /// </summary>
        public T Get<T>() where T : Panel
        {
            // Panels are filed under their exact runtime type, so Get<T> finds panels whose type
            // is T itself, not subclasses of T.
            Type type = typeof(T);
            return GetPanel(type) as T;
        }

        /// <summary>
        /// Returns a reference to the first Panel of the given type if it exists.
        /// </summary>
        public Panel GetPanel(Type type)
        {
            if (m_PanelDict.TryGetValue(type, out var panels) && panels.Count > 0)
            {
                // Returns the most recently added instance of the type. If that entry is a
                // destroyed object, null comes back even when older instances still exist.
                var panel = panels[^1];
                if (panel != null)
                {
                    return panel;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns a reference to the Panel if it exists and is active.
        /// </summary>
        public T GetActive<T>() where T : Panel
        {
            Type type = typeof(T);
            if (m_PanelDict.ContainsKey(type))
            {
                List<Panel> panels = m_PanelDict[type];
                // Walks from newest to oldest and returns the first instance found in the active
                // list. m_Active.Contains is a linear search, so the cost grows with both lists.
                for (int i = panels.Count - 1; i > -1; i--)
                {
                    Panel p = panels[i];
                    if (p != null && m_Active.Contains(p))
                        return p as T;
                }
            }

            return null;
        }

        public HashSet<Type> GetAllActiveTypes()
        {
            // One entry per distinct runtime type among the active panels; the set is sized up
            // front for the active count.
            var result = new HashSet<Type>(m_Active.Count);
            foreach (var panel in m_Active)
                result.Add(panel.GetType());
            return result;
        }

        /// <summary>
        /// Returns a list of Panels of the given type (Recommended not to use due to garbage creation).
        /// </summary>
        public List<T> GetAll<T>() where T : Panel
        {
            // Allocates a new list on each call. Entries keep the order in which panels of that
            // type were added.
            var panels = new List<T>();
            Type type = typeof(T);
            if (m_PanelDict.ContainsKey(type))
            {
                for (int i = 0; i < m_PanelDict[type].Count; i++)
                    panels.Add(m_PanelDict[type][i] as T);
            }

            return panels;
        }

        public Panel.eAnimationState GetState<T>() where T : Panel
        {
            Type type = typeof(T);
            if (m_PanelDict.ContainsKey(type))
            {
                var panels = m_PanelDict[type];
                if (panels.Count > 0)
                {
                    // Reads the newest instance, as GetPanel does. NONE is returned when the type
                    // has no instance or the newest one is destroyed.
                    var panel = panels[^1];
                    if (panel != null)
                    {
                        return panel.AnimationState;
                    }
                }
            }

            return Panel.eAnimationState.NONE;
        }

        /// <summary>
        /// Same search as GetActive, returning whether any instance of exactly that type is active.
        /// </summary>
        public bool IsActive<T>() where T : Panel
        {
            Type type = typeof(T);
            if (m_PanelDict.ContainsKey(type))
            {
                List<Panel> panels = m_PanelDict[type];
                for (int i = panels.Count - 1; i > -1; i--)
                {
                    Panel p = panels[i];
                    if (p != null && m_Active.Contains(p))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Subscribed to SceneLoader.SceneLoading in Awake. Panels are cleared first (protected
        /// ones are kept), then the object named UGUI is destroyed, then the failed-connection
        /// handler is refreshed.
        /// </summary>
        private void OnSceneLoaded()
        {
            DestroyAll();
            RemoveCanvas();

            // SETUP FAILED CONNECTION REFRESH
            Brivator.FailedConnection.Refresh();
        }

        /// <summary>
        /// Logs the UI-side and engine-side orientation, size and device orientation, then runs
        /// AdvancedOrientationChecks.
        /// </summary>
        public void ForceOnOrientationChangedCallback()
        {
            Debug.Log("ForceOnOrientationChangedCallback - START!");
            Debug.Log(ZString.Format("ForceOnOrientationChangedCallback: UI Screen.orientation: {0} UNITY Screen.orientation: {1}", m_CurrentOrientation.ToString(), Screen.orientation.ToString()));
            Debug.Log(ZString.Format("ForceOnOrientationChangedCallback: UI Screen.width/height: ( {0},{1} ) UNITY Screen.width/height: ( {2},{3} )", m_resolution.x, m_resolution.y, Screen.width, Screen.height));
            Debug.Log(ZString.Format("ForceOnOrientationChangedCallback: UI deviceOrientation: {0} UNITY deviceOrientation: {1}", m_deviceOrientation.ToString(), Input.deviceOrientation.ToString()));
            // AdvancedOrientationChecks raises OnOrientationChanged itself when it finds a change,
            // so the direct call only happens when it found none. Listeners get one call either
            // way.
            if ( !AdvancedOrientationChecks() ) OnOrientationChanged.AttemptInvoke();
            Debug.Log("ForceOnOrientationChangedCallback - COMPLETE!");
        }

        /// <summary>
        /// Creates each helper manager on a new child GameObject of this object, so each is
        /// destroyed along with it. It runs in Awake before the canvas is built.
        /// </summary>
        private void LoadUISystems()
        {
            //-- ADD MANAGERS HERE
            // HOMEBREW MANAGER
            var hgo = new GameObject("HomebrewManager");
            hgo.transform.SetParent(transform);
            HomebrewManager = hgo.AddComponent<Homebrew.HomebrewManager>();

            // OBJECT POOL MANAGER
            var ogo = new GameObject("HomebrewObjectPool");
            ogo.transform.SetParent(transform);
            ObjectPoolManager = ogo.AddComponent<Homebrew.Core.ObjectPoolManager>();

            // TEMPLATE POOL SYSTEM
            var tpgo = new GameObject("Homebrew Template Pool Manager");
            tpgo.transform.SetParent(transform);
            TemplatePoolManager = tpgo.AddComponent<Homebrew.Templates.TemplatePoolManager>();

            // EMOJI SYSTEM
            GameObject emogo = new GameObject("EmojiHandler");
            emogo.transform.SetParent(transform);
            m_EmojiHandler = emogo.AddComponent<GARRAREX.UI.Emoji.EmojiHandler>();

            // NOTIFICATHONS
            GameObject ngo = new GameObject("Notification Manager");
            ngo.transform.SetParent(transform);
            m_NotificationManager = ngo.AddComponent<NotificationManager>();

            GameObject dragGo = new GameObject("Drag scroll element manager");
            dragGo.transform.SetParent(transform);
            m_DragElementManager = dragGo.AddComponent<DragScrollElementManager>();

            GameObject topbarGo = new GameObject("Top Bar Manager");
            topbarGo.transform.SetParent(transform);
            m_TopBarManager = topbarGo.AddComponent<TopBarManager>();

            GameObject s = new GameObject("Dynamic Sprite Atlas Manager");
            s.transform.SetParent(transform);
            m_DynamicSpriteAtlasManager = s.AddComponent<DynamicAtlas.DynamicSpriteAtlasManager>();
        }

        /// <summary>
        /// Data-binding handler registered for the "ui" channel in Start. An event_handler entry
        /// must be an Action&lt;string, IDictionary&lt;string, object&gt;&gt;, because the cast
        /// throws otherwise. close_popup and accept_popup only log, and unknown URIs are ignored.
        /// </summary>
        public void UIManagerEventHandlers(string lActionURI, IDictionary<string, object> lPayload)
        {
            LogService.Log("UIManagerEventHandlers" + lActionURI);
            Action<string, IDictionary<string, object>> lEventCallback = null;

            if (lPayload.ContainsKey("event_handler"))
            {
                lEventCallback = (Action<string, IDictionary<string, object>>)lPayload["event_handler"];
            }

            if (lActionURI == "ui://open_panel")
            {
                LogService.Log("open Panel");
                PushPanelEvent(lPayload);
            }
            else if (lActionURI == "ui://open_popup")
            {
                PopupController.ParsePopupEventParams(lPayload, lEventCallback);

                LogService.Log("Open Popup");
            }
            else if (lActionURI == "ui://close_popup")
            {
                LogService.Log("Close Popup!!");
            }
            else if (lActionURI == "ui://accept_popup")
            {
                LogService.Log("Accept Popup");
            }
            else if (lActionURI.Equals("ui://push_state") ||
                     lActionURI.Equals("ui://pop_state"))
            {
                // Both URIs push a state: pop_state uses ForwardThenReplace and push_state uses
                // Forward.
                var pushState = lActionURI.Equals("ui://pop_state") ? StateMachine.PushState.ForwardThenReplace : StateMachine.PushState.Forward;
                var stateName = "";
                object stateParams = null;

                // state_params is optional and stays null when absent. Only State_Travel is
                // pushed; the other known name only logs an error, and any other name does
                // nothing.
                lPayload.GetValidEntry("state_params", out stateParams);

                if (lPayload.GetValidEntry("state_name", out stateName))
                {
                    switch (stateName)
                    {
                        case "State_Travel":
                            Services.GameStateManager.Push<State_Travel>(stateParams, pushState);
                            break;
                        case "State_MarketFeedV2":
                            LogService.LogError("'State_MarketFeedV2' removed during Homebrew clean up.");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new panel from the prefab path stored for panel_name, registers it and shows
        /// it with animation. It skips the unique-panel reuse and relationships that PushNew
        /// applies. panel_name must match a key of m_FilepathDict, since the indexer throws for a
        /// missing key.
        /// </summary>
        private void PushPanelEvent(IDictionary<string, object> lPayload)
        {
            object panelName = "";

            if (lPayload.TryGetValue("panel_name", out panelName))
            {
                Panel panel = ((GameObject)Instantiate(Resources.Load(m_FilepathDict[panelName.ToString()]))).GetComponent<Panel>();
                panel.gameObject.SetActive(true);
                AddPanel(panel, false);
                // Routes the panel's lifecycle back here: showing to Show, hiding to Hide, hidden
                // to RemoveActive and destroyed to RemoveBoth. RemovePanel unhooks the same four
                // handlers.
                panel.showingEvent += Show;
                panel.hidingEvent += Hide;
                panel.hiddenEvent += RemoveActive;
                panel.destroyedEvent += RemoveBoth;
                AddPanelToHierarchy(panel);
                Show(panel, true);
            }
        }

        // ------ UNITY FUNCTIONS ------

        private void Awake()
        {
            // SETUP ORIENTATION HANDLING
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            // Scene loads clear the panels; OnDestroy removes this subscription.
            SceneLoader.SceneLoading += OnSceneLoaded;

            // The helper managers exist before the canvas is built.
            LoadUISystems();
            
            TMPro.GARRAREX.TMP_FontAssetManager.Instance.Initialise();

            // PANEL ORDER BASED ON JSON
            var jsonPath = "UI/Overhaul/JSON/PanelOrder";
            // Newlines, tabs and carriage returns are stripped before parsing. The JSON must be an
            // object with PrePanels and PostPanels arrays, because the casts below throw
            // otherwise.
            var json = Resources.Load<TextAsset>(jsonPath).text.Replace("\n", "").Replace("\t", "").Replace("\r", "");
            var data = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(json);

            var preOrder = (object[])data["PrePanels"];
            var postOrder = (object[])data["PostPanels"];

            // PrePanels get negative indices counting back from the end. For [A, B, C] the loop
            // runs i = 3, 2, 1 and stores C = -1, B = -2, A = -3. Empty names are skipped but
            // still use up their index, and a name listed twice makes Dictionary.Add throw.
            for (int i = preOrder.Length; i > 0; i--)
            {
                int index = i - 1;
                string pnl = preOrder[index].ToString();
                if (!string.IsNullOrEmpty(pnl))
                    m_IDXOrderDict.Add(pnl, index - preOrder.Length);
            }

            // PostPanels get 1, 2, 3 and so on in listed order, so for [X, Y] X = 1 and Y = 2. A
            // panel named in neither list ends up with order 0 in AddPanelToHierarchy, between the
            // two groups.
            for (int i = 0; i < postOrder.Length; i++)
            {
                string pnl = postOrder[i].ToString();
                if (!string.IsNullOrEmpty(pnl))
                    m_IDXOrderDict.Add(pnl, i + 1);
            }

            //SetupPanelVisibilityDict
            foreach (ePanelLocation e in Enum.GetValues(typeof(ePanelLocation)))
                m_PanelLocationDict.Add(e, new List<Panel>());

            // The asset holds two parallel arrays, names and Resources paths, matched by index.
            // The path array must be at least as long as the name array, and a repeated name makes
            // ToDictionary throw. Keys are panel type names, which PushNew looks up with
            // typeof(T).Name.
            var paths = (PanelPathsSO)Resources.Load("UI/Overhaul/ScriptableObject/PanelPathsSO");
            m_FilepathDict = paths.m_PanelNames.Select((k, index) => new { k, v = paths.m_PanelPaths[index] })
                .ToDictionary(x => x.k, x => x.v);

            // A portrait start leaves the default LandscapeLeft in place.
            if(Screen.orientation == ScreenOrientation.LandscapeLeft || 
               Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                m_CurrentOrientation = Screen.orientation;
            }

            // SETUP LEGACY UI
            SetupCanvas();
            // Needs SetupCanvas to have run first, since the light is parented under the parent of
            // m_CachedTrans.
            SetupUILight();

            // MAINTENANCE MONITOR STUFF
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
            
            // Reused by IsInputOverUnityUI, which builds a new one if this is null.
            m_PointerData = new PointerEventData(EventSystem.current);
            
            // Seeds the values AdvancedOrientationChecks compares against, so the first Update
            // does not report a change.
            m_resolution = new Vector2(Screen.width, Screen.height);
            m_deviceOrientation = Input.deviceOrientation;
        }

        private void Start()
        {
            // From here on, every camera change re-stacks the UI camera onto the new camera.
            Services.CameraManager.OnUnityCameraChangedEvent += SetURPCameraStack;

            Services.GARRAREXDataBinding.RegisterEventListener("ui", UIManagerEventHandlers);

            // Applies the current recording state once, since the event subscribed below only
            // reports later changes.
            if (Services.Ref.ScreenRecording.Exists)
            {
                OnRecordScreenStateChanged(Services.ScreenRecording.IsRecording);
            }

            ScreenRecordingBaseClass.RecordingStateChangedEventHandler += OnRecordScreenStateChanged;
            DebugAssert.SignalSafeToAssert();
        }

        /// <summary>
        /// Removes the handlers added in Awake, Start and SetupUILight. The ResizeNotifier handler
        /// is removed in OnApplicationQuit instead.
        /// </summary>
        protected void OnDestroy()
        {
            Services.CameraManager.OnUnityCameraChangedEvent -= SetURPCameraStack;
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
            SceneLoader.SceneLoading -= OnSceneLoaded;
            ScreenRecordingBaseClass.RecordingStateChangedEventHandler -= OnRecordScreenStateChanged;
            LKWDUIModel.modelEnabledCallback -= UIModelEnabledCallback;
            // Tears down the lock manager and forgets the movement-lock owners, without unsetting
            // them one by one.
            ControlLockManager.Destroy();
            _controlLockOwners.Clear();
        }

        private void OnApplicationQuit()
        {
            if (m_ResizeNotifier != null)
                m_ResizeNotifier.OnSizeChanged -= ScreenSizeChanged;
        }

        private void OnMaintenanceStatusChanged(bool isInMaintenance)
        {
            m_IsInMaintenance = isInMaintenance;
        }

        public void ResolutionChanged()
        {
            Services.ScreenModeHelper.ChangeResolution();
        }

        private void Update()
        {
            Valmetix.ScreenEdges.Track();
            Valmetix.SoftKeyboard.Track();

            // TAB TO ENTER NEXT INPUT FIELD
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Tab cycles focus through the input fields of the most recently shown panel; see
                // SelectNextInputField.
                SelectNextInputField();
            }

            // Enter or keypad Enter opens chat input when an active panel with id Panel_Chat has
            // an interactable Panel_Chat component.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                var panel = GetPanel("Panel_Chat");
                // These early returns leave Update. On a frame where Enter is pressed without a
                // usable chat panel, the location update and orientation check below are skipped
                // until the next frame.
                if (panel == null)
                    return;

                var compnt = panel.GetComponent<Panel_Chat>();
                if (compnt == null)
                    return;

                if (compnt.Interactable)
                    compnt.TriggerChatInput();
            }
            
            // The location follows whether the live scene is active. ChangeLocation returns at
            // once when the location is unchanged, so calling it each frame only costs a
            // comparison.
            if (Services.Ref.Main.Exists)
            {
                ChangeLocation(Services.Main.LiveSceneActive ? ePanelLocation.Live : ePanelLocation.Menu);
            }
            
            // Polls orientation, resolution and device orientation. Its return value is not needed
            // here, because it raises OnOrientationChanged itself.
            AdvancedOrientationChecks();
        }

        private void LateUpdate()
        {
            // FADER TO FOLLOW ASPECT [ BUG FIX: PARENT AND CACHED TRANS IS NOT UPDATED BEFORE FADER UPDATE ]
            if (m_FaderTrans != null)
            {
                // Let parent canvas do the resizing
                var mainPosition = CachedTrans.position;

                // Reposition fader to change around
                m_FaderTrans.position = new Vector3(mainPosition.x, mainPosition.y, m_FaderTrans.parent.position.z);
            }
            
            // Dirty elements registered during the frame are rebuilt once here, after every Update
            // has run.
            ProcessDirtyElements();
        }

        public void NGUIState(bool state)
        {
            // The flag is inverted: true hides non-overlay active panels and false shows them.
            SetActivePanels(!state);
        }

        private void RemoveCanvas()
        {
            // Finds by name, so the first active GameObject named exactly UGUI in the loaded
            // scenes is destroyed.
            GameObject ugui = GameObject.Find("UGUI");
            if (ugui != null)
                Destroy(ugui);
        }

        // * This method will force a camera to be base and other to overlay
        public void ForceBaseCamera_URP()
        {
            // Puts the UI camera back to Base, so it renders on its own rather than from another
            // camera's stack.
            m_Camera.GetUniversalAdditionalCameraData().renderType = CameraRenderType.Base;
        }

        // * To be called by Panels to ensure that they are rendered on topmost camera 
        // * Important to note that this is better done for Base anyway so we only really 
        // * stack two cameras not multiple and switch out the 
        // * overlay one probably introduces more overhead and issues
        public void SetBaseCameraOnPanel(Panel p)
        {
            // - Mitigates issues such as Clipping between cameras
            if ((p != null && p.IsFullScreen) || p is Panel_LoginWelcome)
            {
                // Full-screen panels and the login welcome panel switch the UI camera to Base. A
                // null p leaves the camera as it is.
                m_Camera.GetUniversalAdditionalCameraData().renderType = CameraRenderType.Base;
            }
        }

        // For easy reference this needs to be a rule that control camera setups
        public void SetOverlayOnPanel(Panel p)
        {
            // && binds tighter than ||. The camera becomes Overlay either when a live camera
            // exists and is active and p is full-screen, or when p belongs to the All location and
            // is not the login welcome panel.
            if (Services.CameraManager.HasLiveCamera() && Services.CameraManager.IsCameraActive(CameraSystem2.eCameraType.Live) && (p != null && p.IsFullScreen)
                || p.PanelLocation == ePanelLocation.All && !(p is Panel_LoginWelcome))
            {
                m_Camera.GetUniversalAdditionalCameraData().renderType = CameraRenderType.Overlay;
            }
        }

        /// <summary>
        /// Stacks the UI camera as an overlay on top of the given active camera.
        /// </summary>
        public void SetURPCameraStack(Camera activeCamera)
        {
            // A null or disabled camera is ignored. Otherwise the UI camera becomes an Overlay and
            // is appended to that camera's stack; the Contains check keeps it from being added
            // twice when the same camera is reported again.
            if (activeCamera == null)
                return;

            if (!activeCamera.isActiveAndEnabled)
                return;

            m_Camera.GetUniversalAdditionalCameraData().renderType = CameraRenderType.Overlay;
            var cameraData = activeCamera.GetUniversalAdditionalCameraData();
            if (!cameraData.cameraStack.Contains(m_Camera))
                cameraData.cameraStack.Add(m_Camera);
        }

        public void SetupCanvas()
        {
            // Any earlier object named UGUI is destroyed before the new root is created.
            RemoveCanvas();

            m_RootGameObject = (GameObject)Instantiate(Resources.Load("UI/Overhaul/UGUI"));
            m_RootGameObject.AddComponent<Brivator.Core.DesignPatterns.DontDestroyOnLoad>();

            // The camera, canvas and fixed-scale canvas are looked up on the prefab's children by
            // these names, so renaming them in the prefab breaks the lookup.
            m_Camera = m_RootGameObject.transform.FindComponent<Camera>("Camera");
            m_Canvas = m_RootGameObject.transform.FindComponent<Canvas>("Canvas");
            m_NonScalingCanvas = m_RootGameObject.transform.FindComponent<Canvas>("FixedScaleCanvas");

            // The UI camera starts as Base and only becomes an Overlay when SetURPCameraStack or
            // SetOverlayOnPanel runs.
            m_Camera.GetUniversalAdditionalCameraData().renderType = CameraRenderType.Base;
            // The far clip from the prefab becomes the floor that RepositionPanels never goes
            // below.
            m_MinFarClipPlane = m_Camera.farClipPlane;

            m_Canvas.GetComponent<RectTransform>().GetWorldCorners(m_CanvasWorldCorners);

            // Canvas size changes call ScreenSizeChanged.
            m_ResizeNotifier = m_Canvas.gameObject.AddComponent<ResizeNotifier>();
            m_ResizeNotifier.OnSizeChanged += ScreenSizeChanged;

            // The raycaster uses the UI camera and the main canvas. Show and RemoveActive add and
            // remove panels on it.
            m_Raycaster = m_Canvas.gameObject.GetOrAddComponent<GARRAREXGraphicRaycaster>();
            m_Raycaster.SetEventCamera(m_Camera);
            m_Raycaster.SetRootCanvas(m_Canvas);

            m_Scaler = m_Canvas.GetComponent<CanvasScaler>();
            m_CachedTrans = m_Scaler.GetComponent<RectTransform>();
            m_Scaler.referenceResolution = new Vector2(m_Scaler.referenceResolution.x, m_Scaler.referenceResolution.y);
            // m_ReferenceResolution mirrors the scaler's reference resolution; SetScaleUI updates
            // both together.
            m_ReferenceResolution = m_Scaler.referenceResolution;

            m_cameraEvents = m_Canvas.gameObject.AddComponent<GARRAREXCameraEvents>();
        }

        private void SetupUILight()
        {
            // The light starts inactive and only lights the UI layer. UIModelEnabledCallback
            // switches it on and off.
            m_UILight = new GameObject("UGUILight");
            m_UILight.transform.SetParent(m_CachedTrans.transform.parent);
            m_UILight.SetActive(false);

            var uiLight = m_UILight.AddComponent<Light>();
            uiLight.intensity = 1f;
            uiLight.color = Color.white;
            uiLight.cullingMask = 1 << LayerMask.NameToLayer("UI");
            uiLight.type = LightType.Directional;

            LKWDUIModel.modelEnabledCallback += UIModelEnabledCallback;
        }

        private void UIModelEnabledCallback(bool state)
        {
            // Counts up on enable and down on disable, never below 0. For example, the first
            // enable gives 1 and takes the branch below, and a second enable gives 2 and returns
            // at the next check. The following disables give 1, which returns, then 0, which runs
            // the restore path.
            m_UIModelCount = Mathf.Max(0, state ? m_UIModelCount + 1 : m_UIModelCount - 1);

            // The first model switches the UI light on, saves the scene ambient colour and sets
            // ambient to black.
            if (m_UIModelCount == 1 && state)
            {
                m_UILight.SetActive(true);
                m_OldAmbient = RenderSettings.ambientLight;
                RenderSettings.ambientLight = Color.black;
                return;
            }

            // Only a disable that leaves the count at 0 goes on. A disable reported while already
            // at 0 also gets here and restores the saved ambient again.
            if (m_UIModelCount != 0 || state)
                return;

            m_UILight.SetActive(false);

            if (Services.Ref.Main.Exists)
            {
                var appState = Services.Main.AppState;
                // The range test depends on the order of eAppState. States from Live to Apartment,
                // outside the dressing room, reload apartment lighting; all others refresh the
                // frontend scene lighting.
                if (appState >= eAppState.Live && appState <= eAppState.Apartment && !Assets.Scripts.PlayerLocationHandler.IsInDressingRoom())
                    Services.Apartment.ReloadLighting();
                else
                    FrontendController.Scene.RefreshLighting();
            }

            // The saved ambient is written back after the lighting reload calls.
            RenderSettings.ambientLight = m_OldAmbient;
        }

        public void DelayLightingRefresh()
        {
            // The refresh runs from a coroutine on this object, so it stops if this GameObject is
            // deactivated or destroyed first.
            StartCoroutine(RefreshSceneLighting());
        }

        private IEnumerator RefreshSceneLighting()
        {
            // The three end-of-frame waits put the refresh after three frames have finished
            // rendering.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            FrontendController.RefreshSceneLighting();
        }

        private void ScreenSizeChanged()
        {
            // Each active panel rechecks its letterboxing before listeners of OnScreenSizeChanged
            // run.
            for (int i = 0; i < m_Active.Count; i++)
                m_Active[i].CheckLetterbox();

            OnScreenSizeChanged.AttemptInvoke();
        }

        [Obsolete("This will be removed when the empty location gameobjects are gone")]
        private GameObject CreateEmptyGameObject(string goName)
        {
            var go = new GameObject(goName, typeof(RectTransform));
            // Layer 5 is Unity's built-in UI layer. Anchors of 0..1 with zero offsets stretch the
            // object over its parent.
            go.ChangeLayerRecursively(5);

            var rectTrans = go.GetComponent<RectTransform>();
            rectTrans.anchorMin = Vector2.zero;
            rectTrans.anchorMax = Vector2.one;
            rectTrans.offsetMin = Vector2.zero;
            rectTrans.offsetMax = Vector2.zero;
            return go;
        }

        private T PushNew<T>(PanelRelationships relationships, string panelRef = "") where T : Panel
        {
            T panel = null;

            // REUSE UNIQUE PANELS
            for (int i = 0; i < m_Panels.Count; i++)
            {
                // A unique panel of type T or a subclass is reused instead of making a new one;
                // the first match in registration order wins.
                if (m_Panels[i] is T && m_Panels[i].IsUnique)
                {
                    panel = (T)m_Panels[i];
                    break;
                }
            }

            if (panel == null)
            {
                // The mini-game panel has no prefab. It is a new GameObject named panelRef with a
                // RectTransform and the component added.
                if (typeof(T) == typeof(Homebrew.Panels.Panel_HomebrewMiniGame))
                    panel = new GameObject(panelRef, typeof(RectTransform)).AddComponent<T>();
                else if (m_FilepathDict.ContainsKey(typeof(T).Name))
                    panel = ((GameObject)Instantiate(Resources.Load(m_FilepathDict[typeof(T).Name]))).GetComponent<T>();

                // Also reached when the type has no entry in m_FilepathDict or the prefab has no T
                // component; the caller then receives null.
                if (panel == null)
                {
                    LogService.LogError(ZString.Format("UIManager: Failed to instantiate panel of type {0}", typeof(T).Name));
                    return panel;
                }

                // New panels are registered inactive; Push shows or hides them afterwards through
                // SetPanelVisibility.
                panel.gameObject.SetActive(true);
                AddPanel(panel, false, relationships);
                panel.showingEvent += Show;
                panel.hidingEvent += Hide;
                panel.hiddenEvent += RemoveActive;
                panel.destroyedEvent += RemoveBoth;
            }

            if (panel != null)
            {
                // DEAL WITH RELATIONSHIPS
                if (relationships != null)
                {
                    // Each head becomes this panel's head and gets this panel as its tail. The
                    // head is then hidden with animation but kept, and Pop shows the heads again.
                    foreach (Panel head in relationships.HeadPanels)
                    {
                        head.SetTail(panel);
                        panel.SetHead(head);
                        Hide(head, false, true);
                    }

                    // Owner and attachment links are set both ways. SetPanelVisibility later hides
                    // the new panel if any owner is not visible.
                    foreach (Panel owner in relationships.OwnerPanels)
                    {
                        panel.SetOwner(owner);
                        owner.SetAttachment(panel);
                    }

                    // The reference panel becomes the offset parent, and ReferenceOffsetIDX
                    // decides on which side AddPanelToSorting places the child.
                    if (relationships.ReferencePanel != null)
                    {
                        panel.SetOffsetParent(relationships.ReferencePanel, relationships.ReferenceOffsetIDX, false);
                        relationships.ReferencePanel.SetOffsetChild(panel);
                    }
                }

                // Runs for reused panels too, so a reused panel is reparented, given its order
                // index again and moved in the render order.
                AddPanelToHierarchy(panel, relationships);
            }

            return panel;
        }

        private void AddPanel(Panel panel, bool active, PanelRelationships relationships = null)
        {
            // Adds the panel to the full list, the per-type list and the location list; duplicates
            // are not checked.
            m_Panels.Add(panel);

            if (m_PanelDict.ContainsKey(panel.GetType()))
                m_PanelDict[panel.GetType()].Add(panel);
            else
                m_PanelDict.Add(panel.GetType(), new List<Panel> { panel });

            // Notification panels stay out of the location lists, so ChangeLocation never hides or
            // shows them.
            if (panel.GetType() != typeof(Panel_Notification))
                m_PanelLocationDict[panel.PanelLocation].Add(panel);

            // An active add shows the panel without animation.
            if (active)
                Show(panel, false);
        }

        public void RemoveActive(Panel panel)
        {
            // Called on the panel's hidden event. Only the active list and the raycaster change;
            // the panel stays registered.
            if (m_Active.Contains(panel))
            {
                m_Active.Remove(panel);
                m_Raycaster.RemovePanel(panel);
            }
        }

        private void RemovePanel(Panel panel)
        {
            // Unhooks the four lifecycle handlers that PushNew and PushPanelEvent attached.
            panel.showingEvent -= Show;
            panel.hidingEvent -= Hide;
            panel.hiddenEvent -= RemoveActive;
            panel.destroyedEvent -= RemoveBoth;

            RemovePanelFromOrder(panel);

            if (m_Panels.Contains(panel))
                m_Panels.Remove(panel);

            // An empty type entry is removed, so GetPanel and the other lookups see the type as
            // absent.
            Type type = panel.GetType();
            if (m_PanelDict.ContainsKey(type))
            {
                m_PanelDict[type].Remove(panel);
                if (m_PanelDict[type].Count == 0)
                    m_PanelDict.Remove(type);
            }

            // Notification panels were never added to a location list; List.Remove just returns
            // false for them.
            m_PanelLocationDict[panel.PanelLocation].Remove(panel);
            // Panels above this one shift down one index.
            RemovePanelFromSorting(panel);

            // A panel leaving the fader list releases the texture set on the fader image.
            if (m_FaderPanels.Contains(panel))
            {
                m_FaderPanels.Remove(panel);
                if (m_FaderImage != null)
                    m_FaderImage.DestroySetTexture();
            }

            OnPanelSortingChanged.AttemptInvoke();
        }

        public void RemoveBoth(Panel panel)
        {
            // Runs on the destroyed event; the registration is removed before the active state.
            RemovePanel(panel);
            RemoveActive(panel);
        }

        public void RemovePanelFromOrder(Panel panel)
        {
            // Drops the panel from the bucket for its OrderIDX and removes the bucket once it is
            // empty.
            int order = panel.OrderIDX;
            if (m_OrderDict.ContainsKey(order))
            {
                m_OrderDict[order].Remove(panel);
                if (m_OrderDict[order].Count == 0)
                    m_OrderDict.Remove(order);
            }
        }

        public void CheckFullScreen(Panel panel, bool showing)
        {
            if (showing)
            {
                // Panels that are not yet in the render-order list are ignored.
                int panelIndex = m_PanelsSortedInRenderOrder.IndexOf(panel);
                if (panelIndex <= -1)
                    return;

                // A FULLSCREEN PANEL ABOVE HIDES THIS ONE
                if (m_FullScreenPanels.Count > 0)
                {
                    // A panel shown below the top full-screen panel is hidden at once and flagged.
                    // Because of this return, a full-screen panel shown below another one is not
                    // added to m_FullScreenPanels.
                    int topFullScreenIndex = m_PanelsSortedInRenderOrder.IndexOf(m_FullScreenPanels[^1]);
                    if (panelIndex < topFullScreenIndex)
                    {
                        panel.HideCanvasGroup();
                        panel.IsHiddenDueToFullscreen = true;
                        return;
                    }
                }

                if (!panel.IsFullScreen)
                    return;

                // Example: render order [A, B, F, C] with full-screen F at index 2. Showing F
                // hides A and B if they are visible, enabled, and neither hiding nor hidden; C at
                // index 3 is above F and stays. Showing A later hides it, because 0 < 2.
                m_FullScreenPanels.Add(panel);

                // HIDE EVERYTHING BELOW
                for (int i = 0; i < panelIndex; i++)
                {
                    Panel below = m_PanelsSortedInRenderOrder[i];
                    if (below.AnimationState != Panel.eAnimationState.Hidden &&
                        below.AnimationState != Panel.eAnimationState.Hiding &&
                        below.IsVisible &&
                        below.isActiveAndEnabled)
                    {
                        below.HideCanvasGroup();
                        below.IsHiddenDueToFullscreen = true;
                    }
                }
                return;
            }

            if (!panel.IsFullScreen)
                return;

            // On hide, the re-show range runs from the next full-screen panel (or index 0 if none
            // remains) up to this panel. Example: with G still full-screen at index 1 and F
            // leaving from index 4, only indices 1 to 3 are checked; if F was below G, nothing is
            // shown.
            m_FullScreenPanels.Remove(panel);

            int startIndex = 0;
            int endIndex = m_PanelsSortedInRenderOrder.IndexOf(panel);
            if (m_FullScreenPanels.Count > 0)
            {
                startIndex = m_PanelsSortedInRenderOrder.IndexOf(m_FullScreenPanels[^1]);
                if (endIndex < startIndex)
                    return;
            }

            // SHOW EVERYTHING BELOW THAT WAS HIDDEN BY THIS PANEL
            for (int i = startIndex; i < endIndex; i++)
            {
                Panel below = m_PanelsSortedInRenderOrder[i];
                // Only panels that this logic hid, and that are neither hidden for their location
                // nor control-locked, come back, without animation.
                if (below.IsHiddenDueToFullscreen && !below.IsHiddenDueLocation && !below.IsControlLocked)
                {
                    below.Show(false);
                    Services.UILiveHUD.UpdateCentreAreaOffset();
                    below.IsHiddenDueToFullscreen = false;
                }
            }
        }

        private void ShowOrHideBackgroundFader(Panel panel = null, Texture2D activeViewTexture = null)
        {
            // Called with a panel from Show, and with no arguments from the callback Hide hands to
            // InternalHide and from SetActivePanels. Each call re-picks the topmost fader panel
            // and moves or removes the fader.
            if (panel != null && !m_FaderPanels.Contains(panel))
                m_FaderPanels.Add(panel);

            // With no fader panels, the blur flags are reset.
            if (m_FaderPanels.Count <= 0)
            {
                IsBlurBackgroundActive = false;
                UpdateBlurForeground(null);
                return;
            }

            // FIND THE TOPMOST VISIBLE PANEL NEEDING A FADER
            Panel topPanel = null;
            // Scans newest to oldest, pruning destroyed entries, and keeps the visible, showing or
            // shown panel with the highest OrderIDX. The strict < means a tie goes to the panel
            // seen first, which is the most recently added. Example: [P order 2, Q order 5, R
            // order 5], all shown, picks R.
            for (int i = m_FaderPanels.Count - 1; i >= 0; i--)
            {
                Panel faderPanel = m_FaderPanels[i];
                if (faderPanel == null)
                {
                    m_FaderPanels.RemoveAt(i);
                    continue;
                }

                if (faderPanel.IsVisible &&
                    (faderPanel.AnimationState == Panel.eAnimationState.Shown || faderPanel.AnimationState == Panel.eAnimationState.Showing) &&
                    (topPanel == null || topPanel.OrderIDX < faderPanel.OrderIDX))
                {
                    topPanel = faderPanel;
                }
            }

            // When no panel qualifies, the fader object and its texture are destroyed and the blur
            // override is dropped.
            if (topPanel == null)
            {
                if (m_FaderTrans != null)
                {
                    Destroy(m_FaderTrans.gameObject);
                    if (m_FaderImage != null)
                        m_FaderImage.DestroySetTexture();

                    m_FaderTrans = null;
                    m_FaderImage = null;
                    IsBlurBackgroundActive = false;
                    UpdateBlurForeground(null);
                }
                return;
            }

            // Stops DOTween tweens whose target is the fader image before the image is reused.
            DOTween.Kill(m_FaderImage);

            // The fader's look is chosen only when the object is created, from the top panel at
            // that moment. Later calls only reparent and resize it.
            if (m_FaderTrans == null)
            {
                var faderGo = new GameObject("BackgroundFader") { layer = LayerMask.NameToLayer("UI") };
                m_FaderImage = faderGo.AddComponent<GARRAREXImage>();

                var faderType = topPanel.BackgroundFaderType;
                if (faderType == eBackgroundFaderType.Black && ForceBlurBackground)
                    faderType = eBackgroundFaderType.Blur;

                // ActiveView uses the snapshot passed in, tinted down to 12.5% brightness. Without
                // a snapshot it falls through to the other types.
                if (faderType == eBackgroundFaderType.ActiveView && activeViewTexture != null)
                {
                    m_FaderImage.SetTexture(activeViewTexture, null, false);
                    m_FaderImage.material = null;
                    m_FaderImage.color = new Color(0.125f, 0.125f, 0.125f, 1f);
                }
                else if (faderType == eBackgroundFaderType.Blur && IsBlurSupported())
                {
                    // Blur needs IsBlurSupported. It animates _Size from 0 to 4 over one second
                    // and moves panels at or above the top panel to the foreground layer. Any
                    // other case gets a plain 50% black overlay.
                    m_FaderImage.material = backgroundBlurMaterial;
                    m_FaderImage.color = Color.white;
                    m_FaderImage.material.SetFloat(BlurSizeProperty, 0f);
                    m_FaderImage.material.DOFloat(4f, BlurSizeProperty, 1f);
                    IsBlurBackgroundActive = true;
                    UpdateBlurForeground(topPanel);
                }
                else
                {
                    m_FaderImage.material = null;
                    m_FaderImage.color = new Color(0f, 0f, 0f, 0.5f);
                }

                m_FaderTrans = faderGo.GetComponent<RectTransform>();
            }

            m_FaderImage.enabled = true;
            // The scale is read before reparenting. The fader is sized to the main canvas divided
            // by the panel's local scale, so it covers the whole canvas in the panel's units: a
            // 1920x1080 canvas with panel scale 0.5 gives a 3840x2160 fader.
            var parentScale = topPanel.CachedTrans.localScale;
            m_FaderTrans.SetParent(topPanel.CachedTrans, false);
            m_FaderTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CachedTrans.rect.width / parentScale.x);
            m_FaderTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, CachedTrans.rect.height / parentScale.y);
            m_FaderTrans.localPosition = new Vector3(0f, 0f, 0f);
            // As the first sibling, the fader draws behind the panel's own content.
            m_FaderTrans.SetAsFirstSibling();
            m_FaderImage.enabled = true;
        }

        private Texture2D GetActiveViewSnapshot(Panel panel)
        {
            Texture2D snapshot = null;
            // A snapshot is only taken for ActiveView panels, and Show takes it before
            // InternalShow runs.
            if (panel.BackgroundFaderType == eBackgroundFaderType.ActiveView)
            {
                snapshot = GARRAREX.Snapshot.CaptureSnapshot.GenerateSnapshot(
                    State_PhotoSnapshot.ePhotoState.Screenshot,
                    GARRAREX.Snapshot.CaptureSnapshot.eCameraPostProcessFX.PPFX_0,
                    GARRAREX.Snapshot.CaptureSnapshot.eCameraToUse.All,
                    false,
                    0.5f);
            }
            return snapshot;
        }

        private void ApplyBlurForegroundToPanelIfNeeded(Panel panel)
        {
            // Only applies while a blur target is set.
            if (!_blurForegroundActive || panel == null || panel.Canvas == null)
                return;

            // For a one-layer mask, log2 of the mask value is that layer's number: mask 512 gives
            // layer 9. Panels at or above the threshold, including the blur target itself, move to
            // that layer with all their children.
            int foregroundLayer = (int)Mathf.Log(blurForegroundLayer.value, 2f);
            if (panel.Canvas.sortingOrder >= _blurForegroundThreshold)
            {
                panel.gameObject.ChangeLayerRecursively(foregroundLayer);
                _blurForegroundPanels.Add(panel);
            }
        }

        private void RevertBlurForegroundPanel(Panel panel)
        {
            // Only panels this code moved are put back, onto the built-in UI layer.
            if (panel == null || !_blurForegroundPanels.Contains(panel))
                return;

            int uiLayer = LayerMask.NameToLayer("UI");
            panel.gameObject.ChangeLayerRecursively(uiLayer);
            _blurForegroundPanels.Remove(panel);
        }

        private void UpdateBlurForeground(Panel blurTarget)
        {
            // An unsupported device, a missing target or a missing canvas all drop the override.
            if (!IsBlurSupported())
            {
                DisableBlurForegroundOverride();
                return;
            }

            if (blurTarget == null || blurTarget.Canvas == null)
            {
                DisableBlurForegroundOverride();
                return;
            }

            _blurForegroundActive = true;
            // The threshold is the blur target's own sorting order. Existing panels are moved now;
            // panels sorted later are moved in AddPanelToSorting.
            _blurForegroundThreshold = blurTarget.Canvas.sortingOrder;

            foreach (var panel in m_Panels)
            {
                if (panel == null || panel.Canvas == null)
                    continue;

                if (panel.Canvas.sortingOrder >= _blurForegroundThreshold)
                    ApplyBlurForegroundToPanelIfNeeded(panel);
            }
        }

        private void DisableBlurForegroundOverride()
        {
            _blurForegroundActive = false;
            _blurForegroundThreshold = int.MaxValue;

            // Iterates a copy, because RevertBlurForegroundPanel removes from the set.
            foreach (var panel in _blurForegroundPanels.ToArray())
                RevertBlurForegroundPanel(panel);
        }

        public static bool IsBlurSupported()
        {
            // Blur needs device info, an average device level of at least High, and a quality
            // level of 1 or more.
            if (!DeviceIdentifier.HasInfo())
                return false;

            if (DeviceIdentifier.Info.AverageLevel < DeviceIdentifier.eDeviceLevel.High)
                return false;

            return Services.QualitySettingsController.Level >= 1;
        }

        public int GetPanelIndex(Panel panel)
        {
            return GetPanelIndex(panel.GetType());
        }

        public int GetPanelIndex(Type panelType)
        {
            // Looks up the exact type name first, then the direct base type name only, and returns
            // -1 when neither is in the panel-order table. A Panel_Foo deriving from a listed
            // Panel_Bar with index 2 returns 2.
            int index = -1;
            string typeName = panelType.Name;
            if (m_IDXOrderDict.ContainsKey(typeName))
            {
                index = m_IDXOrderDict[typeName];
            }
            else
            {
                Type baseType = panelType.BaseType;
                if (baseType != null && m_IDXOrderDict.ContainsKey(baseType.Name))
                    index = m_IDXOrderDict[baseType.Name];
            }
            return index;
        }

        public void AddPanelToHierarchy(Panel panel, PanelRelationships relationship = null)
        {
            Transform parent = m_Canvas.transform;
            // Panels with IgnoreUIScale go under the fixed-scale canvas.
            if (panel.IgnoreUIScale)
                parent = m_NonScalingCanvas.transform;

            // ScreenEdges.Parent may return a different parent for this panel.
            parent = Valmetix.ScreenEdges.Parent(parent, panel);
            AddGameObjectToHierarchy(panel.gameObject, parent);

            string typeName = panel.GetType().Name;
            // Same lookup as GetPanelIndex, except that an unlisted type gets 0 instead of -1,
            // which places it between the pre and post groups.
            int orderIndex = 0;
            if (m_IDXOrderDict.ContainsKey(typeName))
            {
                orderIndex = m_IDXOrderDict[typeName];
            }
            else
            {
                Type baseType = panel.GetType().BaseType;
                if (baseType != null && m_IDXOrderDict.ContainsKey(baseType.Name))
                    orderIndex = m_IDXOrderDict[baseType.Name];
            }

            // The order index must be set before sorting, because AddPanelToSorting compares
            // OrderIDX. Repositioning then restacks depths from this panel down.
            panel.SetOrderIDX(orderIndex);
            AddPanelToSorting(panel);
            RepositionPanels(panel);
            OnPanelSortingChanged.AttemptInvoke();
        }

        public void AddGameObjectToHierarchy(GameObject go, Transform parent)
        {
            // worldPositionStays false keeps the prefab's local layout. Scale is forced to 1 and
            // the whole tree moves to layer 5, the UI layer. That also undoes any blur foreground
            // layer until AddPanelToSorting applies it again.
            go.transform.SetParent(parent, false);
            go.transform.localScale = Vector3.one;
            go.gameObject.ChangeLayerRecursively(5);
        }

        public void AddPanelToSorting(Panel panel)
        {
            // Removing first makes re-adding a panel that is already sorted a move rather than a
            // duplicate.
            RemovePanelFromSorting(panel);

            int insertIndex = -1;
            // Finds the insert index and renumbers panels along the way. Once insertIndex is set,
            // later entries get i + 1 to make room.
            for (int i = 0; i < m_PanelsSortedInRenderOrder.Count; i++)
            {
                Panel current = m_PanelsSortedInRenderOrder[i];
                if (insertIndex == -1)
                {
                    if (panel.OffsetParent != null)
                    {
                        // Here current is this panel's offset parent. The panel goes after
                        // same-side siblings whose OffsetIDX is not higher than its own; negative
                        // and non-negative offsets count as separate sides.
                        if (current == panel.OffsetParent)
                        {
                            // PLACE AFTER SIBLINGS ON THE SAME SIDE WITH A LOWER OFFSET
                            for (int j = 0; j < current.OffsetChildren.Count; j++)
                            {
                                Panel sibling = current.OffsetChildren[j];
                                if (panel == sibling)
                                    continue;
                                if (panel.OffsetIDX < 0 && sibling.OffsetIDX >= 0)
                                    continue;
                                if (panel.OffsetIDX >= 0 && sibling.OffsetIDX < 0)
                                    continue;
                                if (panel.OffsetIDX >= sibling.OffsetIDX)
                                    insertIndex = Mathf.Max(insertIndex, m_PanelsSortedInRenderOrder.IndexOf(sibling) + 1);
                            }

                            // When no sibling placed the panel, a negative offset goes directly
                            // below the parent and a non-negative one directly above it. Example:
                            // parent at index 1 with OffsetIDX -1 gives insert index 1, and the
                            // parent moves up to 2.
                            if (insertIndex == -1)
                            {
                                if (panel.OffsetIDX < 0)
                                {
                                    insertIndex = i;
                                    current.SetSortingOrder(i + 1);
                                }
                                else
                                {
                                    insertIndex = i + 1;
                                    current.SetSortingOrder(i);
                                }
                                // Skips the shared renumbering below, because the parent's order
                                // was just set.
                                continue;
                            }
                        }
                    }
                    else if (current.OffsetParent == null && current.OffsetChildren.Count == 0)
                    {
                        // A panel without offset links goes before the first standalone panel with
                        // a higher OrderIDX, and after panels with an equal one. Example: with [A
                        // 0, B 2, C 5], a new panel with 3 gets index 2 and C is renumbered to 3;
                        // a new panel with 2 lands after B.
                        if (panel.OrderIDX < current.OrderIDX)
                            insertIndex = i;
                    }
                    else
                    {
                        // Here current belongs to an offset group, so the panel is compared with
                        // the group's root. If its OrderIDX is lower, it goes in at the group's
                        // lowest SortingIDX, so the group is not split.
                        Panel root = current;
                        while (root.OffsetParent != null)
                            root = root.OffsetParent;

                        int minSortingIndex = root.SortingIDX;
                        var children = new List<Panel>();
                        FindAllChildren(root, ref children);
                        foreach (var child in children)
                            minSortingIndex = Mathf.Min(minSortingIndex, child.SortingIDX);

                        if (panel.OrderIDX < root.OrderIDX)
                            insertIndex = minSortingIndex;
                    }
                }

                current.SetSortingOrder(insertIndex > -1 && insertIndex <= i ? i + 1 : i);
            }

            int sortedIndex = insertIndex;
            // If no place was found, the panel goes on top.
            if (insertIndex == -1)
            {
                m_PanelsSortedInRenderOrder.Add(panel);
                sortedIndex = m_PanelsSortedInRenderOrder.Count - 1;
                panel.SetSortingOrder(m_PanelsSortedInRenderOrder.Count - 1);
            }
            else
            {
                m_PanelsSortedInRenderOrder.Insert(insertIndex, panel);
                panel.SetSortingOrder(insertIndex);
            }

            // Re-applies the blur foreground layer if the new position is at or above the
            // threshold.
            ApplyBlurForegroundToPanelIfNeeded(panel);
            OnPanelAddedToSorting.AttemptInvoke(panel, sortedIndex);
        }

        public int GetPanelSortOrder(Panel panel)
        {
            // Returns -1 when the panel is not in the render order.
            return m_PanelsSortedInRenderOrder.IndexOf(panel);
        }

        public Panel GetPanelAbovePanel(Panel panel)
        {
            int sortOrder = GetPanelSortOrder(panel);
            if (sortOrder == -1)
                return null;

            // Returns the panel at the next index up, or null for the top panel.
            if (sortOrder + 1 < m_PanelsSortedInRenderOrder.Count)
                return m_PanelsSortedInRenderOrder[sortOrder + 1];

            return null;
        }

        public Panel GetHighestVVisiblePanelWithSortOrderLE(int sortOrder)
        {
            // A panel qualifies only when it is active and enabled and has an enabled Canvas on
            // its own GameObject whose sortingOrder is strictly less than maxSortOrder.
            bool IsValidPanel(Panel panel, int maxSortOrder)
            {
                if (!panel.isActiveAndEnabled)
                    return false;

                var panelCanvas = panel.GetComponent<Canvas>();
                if (panelCanvas == null || !panelCanvas.enabled)
                    return false;

                if (panelCanvas.sortingOrder >= maxSortOrder)
                    return false;

                return true;
            }

            if (m_PanelsSortedInRenderOrder.Count == 0)
                return null;

            // Walks down from the top and returns the first qualifying panel, or null.
            int index = m_PanelsSortedInRenderOrder.Count - 1;
            while (index >= 0 && !IsValidPanel(m_PanelsSortedInRenderOrder[index], sortOrder))
                index--;

            if (index < 0)
                return null;

            return m_PanelsSortedInRenderOrder[index];
        }

        public Panel GetHighestVisiblePanel()
        {
            // With int.MaxValue as the limit, only the active, enabled and canvas checks matter.
            return GetHighestVVisiblePanelWithSortOrderLE(int.MaxValue);
        }

        public List<Panel> GetPanelsAbovePanel(Panel panel)
        {
            // Returns null when the panel is not sorted, and an empty list when it is on top.
            int sortOrder = GetPanelSortOrder(panel);
            if (sortOrder == -1)
                return null;

            var panelsAbove = new List<Panel>();
            for (int i = sortOrder + 1; i < m_PanelsSortedInRenderOrder.Count; i++)
                panelsAbove.Add(m_PanelsSortedInRenderOrder[i]);

            return panelsAbove;
        }

        public Panel GetHighestVisiblePanelWithoutSortOrder(int sortOrder)
        {
            // Returns the top entry unless its index equals sortOrder, in which case it returns
            // the one below; no visibility test is made. With 5 panels, sortOrder 4 gives index 3
            // and sortOrder 2 gives index 4.
            int index = m_PanelsSortedInRenderOrder.Count - 1;
            while (index >= 0 && index == sortOrder)
                index--;

            if (index < 0)
                return null;

            return m_PanelsSortedInRenderOrder[index];
        }

        private void FindAllChildren(Panel parent, ref List<Panel> children)
        {
            // Depth-first: each child is added before its own children.
            for (int i = 0; i < parent.OffsetChildren.Count; i++)
            {
                children.Add(parent.OffsetChildren[i]);
                FindAllChildren(parent.OffsetChildren[i], ref children);
            }
        }

        private void RemovePanelFromSorting(Panel panel)
        {
            int index = m_PanelsSortedInRenderOrder.IndexOf(panel);
            if (index <= -1)
                return;

            // Listeners get the index the panel had before removal.
            OnPanelRemovedFromSorting.AttemptInvoke(panel, index);
            m_PanelsSortedInRenderOrder.RemoveAt(index);

            // Panels above shift down: removing index 1 of 4 renumbers the former 2 and 3 to 1 and
            // 2.
            for (; index < m_PanelsSortedInRenderOrder.Count; index++)
            {
                if (m_PanelsSortedInRenderOrder[index] != null)
                    m_PanelsSortedInRenderOrder[index].SetSortingOrder(index);
            }

            RevertBlurForegroundPanel(panel);
            OnPanelSortingChanged.AttemptInvoke();
        }

        private int GetRenderOrder(Panel panel)
        {
            // Strips the namespace from the full type name. Only the exact name is looked up, and
            // unlisted types get 0.
            string typeName = panel.GetType().ToString();
            typeName = typeName.Substring(typeName.LastIndexOf('.') + 1);

            if (!m_IDXOrderDict.ContainsKey(typeName))
                return 0;

            return m_IDXOrderDict[typeName];
        }

        private void SetPlayerInGameWorldState(Panel panel, bool inGameWorld)
        {
            // Menu panels, a missing avatar and the five listed panel types leave the avatar's
            // state unchanged.
            if (panel.PanelLocation == ePanelLocation.Menu)
                return;

            if (!Services.Ref.LifeClient.Exists || Services.LifeClient.LiveAvatar == null)
                return;

            Type type = panel.GetType();
            if (type == typeof(Panel_ContextMenu) ||
                type == typeof(Panel_Chat) ||
                type == typeof(Panel_VideoRecordingOverlay) ||
                type == typeof(Panel_MiniGameHolder) ||
                type == typeof(Panel_Effects))
                return;

            Services.LifeClient.LiveAvatar.SetInGameWorldState(inGameWorld);
        }

        public void RepositionPanels(Panel targetPanel = null)
        {
            // Walks from the target (or the top) down to index 0, so panels above the target keep
            // their depth.
            int startIndex = m_PanelsSortedInRenderOrder.Count - 1;
            Panel current = null;

            if (targetPanel != null && m_PanelsSortedInRenderOrder.Contains(targetPanel))
                startIndex = m_PanelsSortedInRenderOrder.IndexOf(targetPanel);

            for (int i = startIndex; i >= 0; i--)
            {
                current = m_PanelsSortedInRenderOrder[i];
                if (current == null)
                    continue;

                Vector3 position = current.CachedTrans.localPosition;
                if (i < m_PanelsSortedInRenderOrder.Count - 1)
                {
                    Panel above = m_PanelsSortedInRenderOrder[i + 1];
                    // Each panel sits deeper than the one above by its own SizeZ plus padding,
                    // divided by the canvas z scale. With scale 1, a top depth of 10, a next depth
                    // of 20 + 5 padding and a third of 10, the z values are 10, 35 and 45.
                    position.z = above.CachedTrans.localPosition.z + (current.SizeZ + current.SizeZPadding) / m_CachedTrans.localScale.z;
                }
                else
                {
                    position.z = (current.SizeZ + current.SizeZPadding) / m_CachedTrans.localScale.z;
                }

                current.CachedTrans.localPosition = position;
                current.OnPanelRepositioned();
            }

            // MAKE SURE THE CAMERA CAN SEE THE DEEPEST PANEL
            if (current != null)
            {
                // Here current is the panel at index 0, the deepest one. Its world z plus 5%
                // becomes the far clip, floored at m_MinFarClipPlane: world z 1000 gives 1050, and
                // 300 gives the floor. If index 0 is null, the clip is not updated.
                float deepestZ = current.CachedTrans.localPosition.z;
                float farClipPlane = Mathf.Max(m_CachedTrans.TransformPoint(new Vector3(0f, 0f, deepestZ)).z * 1.05f, m_MinFarClipPlane);
                // The far clip is only written when it differs.
                if (!m_Camera.farClipPlane.Approximately(farClipPlane, float.Epsilon))
                    m_Camera.farClipPlane = farClipPlane;
            }
        }

        /// <summary>
        /// Removes move input. Should be IDisposable
        /// </summary>
        private void AddPanelMovementLock(string panelID)
        {
            // The owner id is ui_panel_ plus the panel id, so two panels sharing an id share one
            // owner.
            var ownerId = CreatePanelOwnerId(panelID);
            ControlLockManager.SetLock("movement", ownerId);
            _controlLockOwners.Add(ownerId);
        }

        private string CreatePanelOwnerId(string panelID) => $"ui_panel_{panelID}";

        private void RemovePanelMovementLock(string panelID)
        {
            var ownerId = CreatePanelOwnerId(panelID);
            // Only unsets locks this manager set, so popping a panel pushed without lockMovement
            // leaves locks alone.
            if (_controlLockOwners.Contains(ownerId))
            {
                ControlLockManager.UnsetLock("movement", ownerId);
                _controlLockOwners.Remove(ownerId);
            }
        }

        // ------ PUSH / POP FUNCTIONALITY ------

        /// <summary>
        /// Spawns an instance of the Panel or pushes the Panel onto the stack.
        /// </summary>
        public T Push<T>(PanelRelationships relationships = null, eShowType showType = eShowType.SHOW, eLetterboxStyle letterboxStyle = eLetterboxStyle.NONE, string panelRef = "", bool lockMovement = false) where T : Panel
        {
            LogService.Log(ZString.Format("Pushing Panel : {0}", typeof(T).Name));

            var dict = new Dictionary<string, object>();
            dict["panel_type"] = typeof(T).Name;
            // Broadcasts UIPanelPush with the type name before creation, so the broadcast goes out
            // even when creation fails.
            Services.Broadcaster.Send(BroadcastEvent.UIPanelPush, dict);

            T panel = PushNew<T>(relationships, panelRef);
            if (panel == null)
                return null;

            // Owner visibility and letterboxing are applied before the movement lock.
            SetPanelVisibility(panel, relationships, showType, letterboxStyle);

            if (lockMovement)
            {
                AddPanelMovementLock(panel.GetPanelID());
            }
            return panel;
        }

        /// <summary>
        /// Pushes the panel of that id (its type name, see PanelID) and hands it to onShown once
        /// it is up. An id that names no panel is logged, and onShown is not called.
        /// </summary>
        public void ShowFullPanelAsync(string panelId, Action<Panel> onShown)
        {
            // Finds a non-abstract Panel subclass in this manager's assembly whose simple name
            // equals panelId. Array.Find takes the first match if several namespaces share the
            // name.
            Type panelType = Array.Find(typeof(UIManager).Assembly.GetTypes(),
                t => t.Name == panelId && typeof(Panel).IsAssignableFrom(t) && !t.IsAbstract);
            if (panelType == null)
            {
                LogService.LogError(ZString.Format("ShowFullPanelAsync: no panel {0}", panelId));
                return;
            }

            // GetMethod by name works while Push has a single overload; adding another would make
            // this lookup ambiguous. The argument array must match Push's five parameters: no
            // relationships, SHOW, no letterbox, an empty ref and no lock.
            var push = typeof(UIManager).GetMethod(nameof(Push)).MakeGenericMethod(panelType);
            Panel panel = (Panel)push.Invoke(this, new object[] { null, eShowType.SHOW, eLetterboxStyle.NONE, "", false });
            if (panel != null)
            {
                // Runs right after Push returns, within this same call.
                onShown.AttemptInvoke(panel);
            }
        }

        public void SetPanelVisibility(Panel panel, PanelRelationships relationships = null, eShowType showType = eShowType.SHOW, eLetterboxStyle letterboxStyle = eLetterboxStyle.NONE)
        {
            // DEAL WITH RELATIONSHIPS
            if (relationships != null)
            {
                for (int i = 0; i < relationships.OwnerPanels.Count; i++)
                {
                    // Any owner that is not visible forces HIDE, whatever showType was requested.
                    if (!relationships.OwnerPanels[i].IsVisible)
                    {
                        showType = eShowType.HIDE;
                    }
                }
            }

            // CHECK LETTERBOXING
            if (letterboxStyle != eLetterboxStyle.NONE)
                panel.SetLetterboxing(letterboxStyle);

            // Show types other than SHOW and HIDE leave the panel as it is. HIDE keeps the panel
            // and hides it without animation.
            switch (showType)
            {
                case eShowType.SHOW:
                    Show(panel, true);
                    break;
                case eShowType.HIDE:
                    Hide(panel, false, false);
                    break;
            }   
        }

        /// <summary>
        /// Removes the Panel instance or pops the Panel from the stack. popInstantly and immediate
        /// pop without the closing animation; forceCancel changes nothing, as a panel can't refuse
        /// to close.
        /// </summary>
        public void Pop<T>(bool showAnimation = true, bool popInstantly = false, bool immediate = false, bool forceCancel = false) where T : Panel
        {
            Panel panel = Get<T>();
            if (panel != null)
            {
                LogService.Log(ZString.Format("Popping Panel of type : {0}", typeof(T).Name));
                // Targets the newest instance of exactly T; popInstantly and immediate both turn
                // the animation off.
                Pop(panel, showAnimation && !popInstantly && !immediate);
            }
        }

        public void Pop(Panel panel, bool showAnimation = true, bool immediate = false, bool forceCancel = false)
        {
            if (panel == null)
                return;

            showAnimation = showAnimation && !immediate;

            LogService.Log(ZString.Format("Popping Panel : {0}", panel.name));
            
            var dict = new Dictionary<string, object>();
            // Here panel_type carries the GameObject name, while Push sends the type name.
            dict["panel_type"] = panel.name;
            Services.Broadcaster.Send(BroadcastEvent.UIPanelPop, dict);

            OnBeforePopPanelEvent?.Invoke(panel);

            RemovePanelMovementLock(panel.GetPanelID());
            // Hides with destroy. Removal from the active list comes from the panel's hidden and
            // destroyed events, not from here.
            Hide(panel, true, showAnimation);

            // SHOW HEADS AGAIN
            foreach (Panel head in panel.Heads)
            {
                // Heads hidden by PushNew come back with the same animation choice.
                if (head != null)
                    Show(head, showAnimation);
            }
        }

        private void Show(Panel panel, bool showAnimation)
        {
            if (showEvent != null)
                showEvent(panel);

            // The panel is added to m_Active and the raycaster only when it is not already in
            // m_Active.
            if (!m_Active.Contains(panel))
            {
                m_Active.Add(panel);
                m_Raycaster.AddPanel(panel);
            }

            // The ActiveView snapshot is taken before the panel starts showing.
            Texture2D activeViewTexture = GetActiveViewSnapshot(panel);
            panel.InternalShow(showAnimation);
            if (panel.BackgroundFaderType != eBackgroundFaderType.None)
                ShowOrHideBackgroundFader(panel, activeViewTexture);
        }

        private void Hide(Panel panel, bool shouldDestroy, bool showAnimation)
        {
            if (hideEvent != null)
                hideEvent(panel);
            
            // The callback re-runs ShowOrHideBackgroundFader with no panel, which moves the fader
            // to the next top panel or removes it.
            panel.InternalHide(showAnimation, shouldDestroy, () => { ShowOrHideBackgroundFader(); });
        }

        /// <summary>
        /// Removes all instances of Panels in the UI.
        /// </summary>
        public void DestroyAll()
        {
            // Clears OnScreenSizeChanged even when there are no panels.
            OnScreenSizeChanged = null;
            if (m_Panels.Count <= 0) 
                return;
            
            List<Panel> protectedPanels = new List<Panel>();
            for (int i = m_Panels.Count - 1; i > -1; i--)
            {
                // Non-protected panels are told to hide and destroy. Protected ones are set aside,
                // in reverse registration order.
                if (m_Panels[i] == null)
                    continue;

                if (!m_Panels[i].IsProtected)
                    m_Panels[i].Hide(false, true);
                else
                    protectedPanels.Add(m_Panels[i]);
            }

            // All indexes are emptied; the location dictionary keeps its keys with empty lists.
            m_Panels.Clear();
            m_Active.Clear();
            m_PanelDict.Clear();
            m_OrderDict.Clear();

            foreach (var kvp in m_PanelLocationDict)
            {
                m_PanelLocationDict[kvp.Key].Clear();
            }

            for (int i = 0; i < protectedPanels.Count; i++)
            {
                // Protected panels are registered again, shown without animation if visible, and
                // re-sorted.
                AddPanel(protectedPanels[i], protectedPanels[i].IsVisible);
                AddPanelToHierarchy(protectedPanels[i]);
            }

            if (destroyAllEvent != null)
                destroyAllEvent();
        }

        /// <summary>
        /// Returns the input fields, sorted by currently on top or not
        /// </summary>
        private List<LKWDTMPInputField> GetActiveInputField()
        {
            // Only the most recently shown active panel counts. Returns null when nothing is
            // active or that panel has no input fields; otherwise returns the registered fields
            // that are active in the hierarchy and belong to that panel, in registration order.
            if (m_Active.Count == 0)
                return null;

            //get all
            var currentInput = (m_Active[m_Active.Count - 1]).GetComponentsInChildren<LKWDTMPInputField>();
            if (currentInput.Length == 0)
            {
                return null;
            }
            var inputs = new List<LKWDTMPInputField>();
            foreach (var input in m_InputFields)
            {
                if (input != null && input.gameObject.activeInHierarchy && currentInput.Contains(input))
                {
                    inputs.Add(input);
                }
            }
            return inputs;
        }

        private void SelectNextInputField()
        {
            // Needs at least two registered fields and two eligible ones. The index wraps, so with
            // 3 eligible fields index 2 moves to 0.
            if (m_InputFields.Count <= 1)
                return;

            var input = GetActiveInputField();
            if (input != null && input.Count > 1)
            {
                m_CurrentInputFieldIndex++;
                if (m_CurrentInputFieldIndex >= input.Count)
                    m_CurrentInputFieldIndex = 0;

                if (input.Count > 0)
                    input[m_CurrentInputFieldIndex].Select();
            }
        }

        public void SelectInputField(LKWDTMPInputField inputField)
        {
            // Stores the field's position in m_InputFields; unregistered fields are ignored.
            if (m_InputFields.Contains(inputField))
            {
                m_CurrentInputFieldIndex = m_InputFields.IndexOf(inputField);
            }
        }

        public void AddInputField(LKWDTMPInputField inputField)
        {
            // Duplicates are ignored.
            if (!m_InputFields.Contains(inputField))
                m_InputFields.Add(inputField);
        }

        public void RemoveInputField(LKWDTMPInputField inputField)
        {
            if (m_InputFields.Contains(inputField))
                m_InputFields.Remove(inputField);
        }

        public void ChangeLocation(ePanelLocation location)
        {
            // All is never a target, and an unchanged location does nothing.
            if (location == ePanelLocation.All ||
                location == m_CurrentPanelLocation)
                return;

            var previousPanelLocation = m_CurrentPanelLocation;

            m_CurrentPanelLocation = location;

            if (prePanelLocationChangedEvent != null)
                prePanelLocationChangedEvent();
            
            // HIDE OLD PANELS [ NOT 'ALL' CATEGORY ]
            if (m_PanelLocationDict.ContainsKey(previousPanelLocation))
            {
                // Old-location panels that are showing or shown hide through HideViaLocation,
                // walking backward through the list.
                List<Panel> currentPanels = m_PanelLocationDict[previousPanelLocation];
                for (int i = currentPanels.Count - 1; i > -1; i--)
                {
                    if (currentPanels[i].AnimationState == Panel.eAnimationState.Showing || currentPanels[i].AnimationState == Panel.eAnimationState.Shown)
                        currentPanels[i].HideViaLocation();
                }
            }

            // SHOW ALL ASSOCIATED PANELS
            var shownPanels = new List<Panel>();
            if (m_PanelLocationDict.ContainsKey(m_CurrentPanelLocation))
            {
                List<Panel> newPanels = m_PanelLocationDict[m_CurrentPanelLocation];
                for (int i = 0; i < newPanels.Count; i++)
                {
                    // Every panel of the new location gets ShowViaLocation, whatever its state.
                    newPanels[i].ShowViaLocation();
                    shownPanels.Add(newPanels[i]);
                }
            }

            if (m_PanelLocationDict.ContainsKey(ePanelLocation.All))
            {
                List<Panel> allPanels = m_PanelLocationDict[ePanelLocation.All];
                for (int i = 0; i < allPanels.Count; i++)
                {
                    // All-location panels are shown too, skipping any already shown above.
                    if (!shownPanels.Contains(allPanels[i]))
                        allPanels[i].ShowViaLocation();
                }
            }

            if (panelLocationChangedEvent != null) panelLocationChangedEvent(m_CurrentPanelLocation);
        }

        public void SetActivePanels(bool state)
        {
            for (int i = 0; i < m_Active.Count; i++)
            {
                // Overlay panels are always shown; the others follow state.
                if (m_Active[i].IsOverlay)
                {
                    m_Active[i].ShowCanvasGroup();
                }
                else if (!state)
                {
                    m_Active[i].HideCanvasGroup();   
                }
                else
                {
                    m_Active[i].ShowCanvasGroup();
                }
            }
            // The fader is re-evaluated, then listeners and the back handler are told.
            ShowOrHideBackgroundFader();

            OnActivePanelsChanged.AttemptInvoke(state);
            Services.ApplicationBackHandler.ReorderTransform();

        }

        // ------ SPINNER FUNCTIONS ------

        /// <summary>
        /// Pushes the static spinner Panel onto the stack with the Parent Object of the spin meter component instance when registering.
        /// </summary>
        public Panel_Spinner PushSpinner(GameObject go, string text = "", string processedText = null)
        {
            // Uses Push, so if the spinner panel is unique, every call shares one instance and
            // adds another registration; PopSpinner deregisters them.
            Panel_Spinner spinner = Push<Panel_Spinner>();

            spinner.Register(go, text, processedText);

            return spinner;
        }

        public Panel_Spinner PushSpinner(GameObject go, LocalisationKey text, string processedText = null)
        {
            // Localises the key, then uses the GameObject overload.
            return PushSpinner(go, text.Localise(), processedText);
        }

        /// <summary>
        /// Pushes the static spinner Panel onto the stack with the Key of the spin meter component instance when registering.
        /// </summary>
        public Panel_Spinner PushSpinner(string key, LocalisationKey localisationKey, string processedText = null)
        {
            return PushSpinner(key, localisationKey.Localise(), processedText);
        }

        /// <summary>
        /// Pushes the static spinner Panel onto the stack with the Key of the spin meter component instance when registering.
        /// </summary>
        public Panel_Spinner PushSpinner(string key, string text = "", string processedText = null)
        {
            Panel_Spinner spinner = Push<Panel_Spinner>();
            spinner.Register(key, text, processedText);

            return spinner;
        }

        /// <summary>
        /// Pushes the static spinner Panel onto the stack with a delagate to call when the cancel button is pressed
        /// </summary>
        public Panel_Spinner PushSpinnerWithCancel(GameObject go, Action onCancelPressed, string text = "", float showCancelButtonAfterSeconds = 0)
        {
            Panel_Spinner spinner = Push<Panel_Spinner>();
            spinner.Register(go, text);
            spinner.SetupCancelButton(onCancelPressed, showCancelButtonAfterSeconds);

            return spinner;
        }

        /// <summary>
        /// Pushes the static spinner Panel onto the stack with a delagate to call when the cancel button is pressed
        /// </summary>
        public Panel_Spinner PushSpinnerWithCancel(string key, Action onCancelPressed, string text = "", float showCancelButtonAfterSeconds = 0)
        {
            Panel_Spinner spinner = Push<Panel_Spinner>();
            spinner.Register(key, text);
            spinner.SetupCancelButton(onCancelPressed, showCancelButtonAfterSeconds);

            return spinner;
        }

        /// <summary>
        /// Removes the registered gameobject component from the spinner tally where the component has this gameobject as its parent.
        /// If the spinner tally reaches zero, the spinner disappears.
        /// </summary>
        public void PopSpinner(GameObject go)
        {
            // Goes to the newest spinner instance; nothing happens when none exists.
            Panel_Spinner spinner = Get<Panel_Spinner>();
            if (spinner != null)
            {
                spinner.Deregister(go);
            }
        }

        /// <summary>
        /// Removes the registered gameobject component from the spinner tally with the same key.
        /// If the spinner tally reaches zero, the spinner disappears.
        /// </summary>
        public void PopSpinner(string key)
        {
            Panel_Spinner spinner = Get<Panel_Spinner>();
            if (spinner != null)
            {
                spinner.Deregister(key);
            }
        }

        // ------ NOTIFICATION FUNCTIONS ------

        public void PushNotification(Brivator.NotificationData data)
        {
            // The notification calls forward to NotificationManager; PopNotification always passes
            // true as its second argument.
            NotificationManager.PushNotification(data);
        }

        public void PopNotification(Brivator.NotificationData data)
        {
            NotificationManager.PopNotification(data, true);
        }

        public bool HasNotification(string identifier)
        {
            return NotificationManager.HasNotification(identifier);
        }
        
        // ------ FEEDBACK FUNCTIONS ------

        /// <summary>
        /// Show text feedback (at the top of the panel)
        /// </summary>
        public void ShowFeedback(LocalisationKey localisationKey)
        {
            ShowFeedback(localisationKey.Localise());
        }

        /// <summary>
        /// Show text feedback (at the top of the panel)
        /// </summary>
        public void ShowFeedback(string text)
        {
            // Empty or null text shows nothing.
            if (string.IsNullOrEmpty(text))
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .Display();
        }

        /// <summary>
        /// Show text feedback (at the top of the panel)
        /// </summary>
        public void ShowFeedback(string text, float fadeInDuration, float fadeOutDuration, float moveDuration)
        {
            if (string.IsNullOrEmpty(text))
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .SetAnimationSettings(fadeInDuration, fadeOutDuration, moveDuration)
                .Display();
        }

        /// <summary>
        /// Show sprite and text feedback at the top of the screen. Both the text and the sprite are required.
        /// </summary>
        public void ShowFeedback(string text, Sprite sprite)
        {
            // Both the sprite and the text are required; if either is missing, nothing is shown.
            if (sprite == null)
                return;

            if (string.IsNullOrEmpty(text))
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .SetSprite(sprite, Color.white)
                .Display();
        }

        /// <summary>
        /// Show sprite and text feedback at the top of the screen. Both the text and the sprite path are required.
        /// </summary>
        public void ShowFeedback(string text, string spritePath)
        {
            if (string.IsNullOrEmpty(spritePath))
                return;

            if (string.IsNullOrEmpty(text))
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .SetSpritePath(spritePath, Color.white)
                .Display();
        }

        /// <summary>
        /// Show text feedback at world position
        /// </summary>
        public void ShowFeedback(string text, RectTransform target, Vector2 offset)
        {
            if (string.IsNullOrEmpty(text))
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .SetTransform(target, offset)
                .Display();
        }

        /// <summary>
        /// Show text feedback at world position.
        /// </summary>
        public void ShowFeedback(string text,
                                RectTransform target,
                                Vector2 offset,
                                float fadeInDuration,
                                float fadeOutDuration,
                                float moveDuration = 2.5f)
        {
            if (string.IsNullOrEmpty(text))
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .SetTransform(target, offset)
                .SetAnimationSettings(fadeInDuration, fadeOutDuration, moveDuration)
                .Display();
        }

        /// <summary>
        /// Show spite and/or text feedback at world position.
        /// </summary>
        public void ShowFeedback(string text,
                                Sprite sprite,
                                RectTransform target,
                                Vector2 offset,
                                float fadeInDuration,
                                float fadeOutDuration,
                                float moveDuration)
        {
            if (string.IsNullOrEmpty(text))
                return;

            if (sprite == null)
                return;

            Panel_Overlay.FeedbackData.Create()
                .SetText(text)
                .SetSprite(sprite, Color.white)
                .SetTransform(target, offset)
                .SetAnimationSettings(fadeInDuration, fadeOutDuration, moveDuration)
                .Display();
        }

        /// <summary>
        /// Clear feedback currently being shown
        /// </summary>
        public void ClearFeedback()
        {
            // Clears feedback on the newest overlay panel, if one exists.
            Panel_Overlay overlay = Get<Panel_Overlay>();
            if (overlay != null)
                overlay.ClearFeedback();
        }

        /// <summary>
        /// Checks to see if the position is over unity UGUI.
        /// </summary>
        public bool IsInputOverUnityUI(Vector2 pos)
        {
            // ------ CHECKS FOR UNITY UGUI RESULTS ------

            if (EventSystem.current == null)
                return false;

            // Reuses one pointer-event object and the shared static result list. Returns false
            // when there is no EventSystem or nothing is hit.
            if (m_PointerData == null)
                m_PointerData = new PointerEventData(EventSystem.current);

            m_PointerData.position = pos;
            m_Results.Clear();

            // Raycasts through every raycaster the current EventSystem knows.
            EventSystem.current.RaycastAll(m_PointerData, m_Results);
            if (m_Results.Count == 0)
                return false;

            // ------ CHECK FOR LEGACY UI RESULTS ------

            for (int i = 0; i < m_Results.Count; i++)
            {
                // Hits on the main canvas object itself are dropped. Results [Canvas, Button]
                // leave [Button] and return true, while [Canvas] alone returns false; i-- keeps
                // the loop in step after RemoveAt.
                if (m_Results[i].gameObject == Canvas.gameObject)
                {
                    m_Results.RemoveAt(i);
                    i--;
                }
            }

            return m_Results.Count > 0;
        }

        public List<PanelInfo> ListActiveUIPanels()
        {
            // One entry per active panel, by panel id, in show order.
            var resultList = new List<PanelInfo>(m_Active.Count);
            for (int index = 0; index < m_Active.Count; index++)
            {
                var panelInfo = new PanelInfo
                {
                    Name = m_Active[index].GetPanelID(),
                    UIType = AppiumSupport.UISystem.UGUI
                };

                resultList.Add(panelInfo);
            }

            return resultList;
        }

        private Panel GetPanel(string lPanelName)
        {
            // Searches only active panels, matching on GetPanelID; the first match in show order
            // wins. The test queries below use it, so an inactive panel gives empty results.
            Panel panel = null;
            for (int i = 0; i < m_Active.Count; i++)
            {
                if (m_Active[i].GetPanelID().Equals(lPanelName))
                {
                    panel = m_Active[i];
                    break;
                }
            }

            return panel;
        }

        private static Vector2 GetTransformedColliderCoords(Canvas lRootCanvas, RectTransform lRectTransform, bool centre = true)
        {
            var corners = new Vector3[4];
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so
            // corners[2] - corners[0] + corners[0] is the top-right corner.
            lRectTransform.GetWorldCorners(corners);

            var posOnDisplay = corners[2] - corners[0] + corners[0];
            // Centre mode steps back half the width and half the height: corners (0,0) and
            // (100,50) give (50,25).
            if (centre)
            {
                var deltaX = Mathf.Abs(corners[2].x - corners[0].x);
                var deltaY = Math.Abs(corners[2].y - corners[0].y);
                var delta = new Vector2(deltaX, deltaY);
                delta *= 0.5f;

                posOnDisplay.x -= delta.x;
                posOnDisplay.y -= delta.y;
            }

            // The point is converted with the root canvas's world camera, then y is flipped to
            // count from the top: y 300 on a 1080-high screen becomes 780.
            var trans = (Vector2)lRootCanvas.worldCamera.WorldToScreenPoint(posOnDisplay);
            trans.y = Screen.height - trans.y;

            return trans;
        }

        public List<ButtonInfo> ListAllVisibleButtonsByPanel(string lPanelName)
        {
            var results = new List<ButtonInfo>();

            // An unknown or inactive panel gives an empty list.
            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return results;
            }

            var childButtons = new List<UnityEngine.UI.Button>();
            // Only active children are collected, and non-interactable buttons are skipped.
            panel.GetComponentsInChildren(false, childButtons);
            
            foreach (var button in childButtons)
            {
                if (!button.IsInteractable())
                {
                    continue;
                }

                var canvas = button.GetComponentInParent<Canvas>();
                var buttonRect = button.GetComponent<RectTransform>();
                var rootCanvas = canvas.rootCanvas;

                var posOnDisplay = new AppiumSupport.Point();
                var label = button.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
                // Only world-space root canvases get coordinates; other elements keep the default
                // point and log a warning.
                if (rootCanvas.renderMode == RenderMode.WorldSpace)
                {
                    posOnDisplay = (AppiumSupport.Point)GetTransformedColliderCoords(rootCanvas, buttonRect);
                }
                else
                {
                    LogService.LogWarning("potential issue with coords for this UI element");
                }

                // HierarchyPath is relative to the panel's parent, the same form that
                // SimulateClickByPanelButton compares.
                results.Add(new ButtonInfo
                {
                    Name = button.name,
                    HierarchyPath = button.gameObject.HierarchyPath(panel.transform.parent),
                    PointOnDisplay = posOnDisplay,
                    UIType = AppiumSupport.UISystem.UGUI,
                    Text = label != null ? label.text : string.Empty,
                    AUID = button.GetComponent<iGARRAREXComponentID>()?.AUID,
                    Interactable = button.interactable
                });
            }

            return results;
        }

        public List<SliderInfo> ListAllVisibleSlidersByPanel(string lPanelName)
        {
            var results = new List<SliderInfo>();

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return results;
            }

            var sliders = new List<UnityEngine.UI.Slider>();
            // Uses the same collection and coordinate rules as the button list, without an
            // Interactable field.
            panel.GetComponentsInChildren(false, sliders);

            for (int sliderIndex = 0; sliderIndex < sliders.Count; sliderIndex++)
            {
                var slider = sliders[sliderIndex];
                if (!slider.IsInteractable())
                {
                    continue;
                }

                var canvas = slider.GetComponentInParent<Canvas>();
                var sliderRect = slider.GetComponent<RectTransform>();
                var rootCanvas = canvas.rootCanvas;

                var posOnDisplay = new AppiumSupport.Point();
                var label = slider.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
                if (rootCanvas.renderMode == RenderMode.WorldSpace)
                {
                    posOnDisplay = (AppiumSupport.Point)GetTransformedColliderCoords(rootCanvas, sliderRect);
                }
                else
                {
                    LogService.LogWarning("potential issue with coords for this UI element");

                }

                results.Add(new SliderInfo
                {
                    Name = slider.name,
                    HierarchyPath = slider.gameObject.HierarchyPath(panel.transform.parent),
                    PointOnDisplay = posOnDisplay,
                    UIType = AppiumSupport.UISystem.UGUI,
                    Text = label != null ? label.text : string.Empty,
                    AUID = slider.GetComponent<iGARRAREXComponentID>()?.AUID
                });
            }

            return results;
        }

        public List<TextFieldInfo> ListAllVisibleTextFieldsByPanel(string lPanelName)
        {
            var results = new List<TextFieldInfo>();

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return results;
            }

            // Legacy InputField entries come first, then LKWDTMPInputField entries.
            results.AddRange(GetInputFields<InputField>(panel));
            results.AddRange(GetInputFields<LKWDTMPInputField>(panel));

            return results;
        }

        private IEnumerable<TextFieldInfo> GetInputFields<T>(Panel lPanel)
        {
            // T must be InputField or LKWDTMPInputField, because each match is cast to
            // MonoBehaviour and the text and interactable reads pick a type by typeof(T). Unlike
            // buttons, non-interactable fields are listed.
            var lArray = lPanel.GetComponentsInChildren<T>(false);
            var fieldInfos = new List<TextFieldInfo>();

            foreach (var field in lArray)
            {
                var item = field as MonoBehaviour;
                var canvas = item.GetComponentInParent<Canvas>();
                var inputRect = item.GetComponent<RectTransform>();
                var rootCanvas = canvas.rootCanvas;

                var posOnDisplay = new AppiumSupport.Point();

                if (rootCanvas.renderMode == RenderMode.WorldSpace)
                {
                    posOnDisplay = (AppiumSupport.Point)GetTransformedColliderCoords(rootCanvas, inputRect);
                }
                else
                {
                    LogService.LogWarning("potential issue with coords for this UI element");
                }

                var content = typeof(T) == typeof(InputField) ? (item as InputField)?.text : (item as LKWDTMPInputField)?.text;
                var interactable = typeof(T) == typeof(InputField) ? ((InputField)(object)item).interactable : ((LKWDTMPInputField)(object)item).interactable;
                
                fieldInfos.Add(new TextFieldInfo
                {
                    Name = item.name,
                    HierarchyPath = item.gameObject.HierarchyPath(lPanel.transform.parent),
                    PointOnDisplay = posOnDisplay,
                    UIType = AppiumSupport.UISystem.UGUI,
                    Text = content,
                    AUID = item.GetComponent<iGARRAREXComponentID>()?.AUID,
                    Interactable = interactable
                });
            }

            return fieldInfos;
        }

        public List<TextFieldInfo> ListAllVisibleLabelsByPanel(string lPanelName)
        {
            var results = new List<TextFieldInfo>();

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return results;
            }

            var labels = new List<UIBehaviour>();

            // Both kinds of text component are collected from active children.
            labels.AddRange(panel.GetComponentsInChildren<GARRAREXTextMeshProUGUI>(false));
            labels.AddRange(panel.GetComponentsInChildren<TMP_Text>(false));

            foreach (var label in labels)
            {
                var canvas = label.GetComponentInParent<Canvas>();
                var labelRect = label.GetComponent<RectTransform>();
                var rootCanvas = canvas.rootCanvas;

                var posOnDisplay = new AppiumSupport.Point();

                if (rootCanvas.renderMode == RenderMode.WorldSpace)
                {
                    posOnDisplay = (AppiumSupport.Point)GetTransformedColliderCoords(rootCanvas, labelRect);
                }
                else
                {
                    LogService.LogWarning("potential issue with coords for this UI element");
                }

                // The text read uses Unity's object truth test on the cast to pick its source.
                results.Add(new TextFieldInfo
                {
                    Name = label.name,
                    HierarchyPath = label.gameObject.HierarchyPath(panel.transform.parent),
                    PointOnDisplay = posOnDisplay,
                    UIType = AppiumSupport.UISystem.UGUI,
                    Text = (label as GARRAREXTextMeshProUGUI) ? (label as GARRAREXTextMeshProUGUI)?.text : (label as TMP_Text)?.text
                });
            }

            return results;
        }

        public List<ListInfo> ListAllVisibleListsByPanel(string lPanelName)
        {
            var results = new List<ListInfo>();

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return results;
            }

            var scrollRects = new List<ScrollRect>();
            panel.GetComponentsInChildren(false, scrollRects);

            for (int i = 0; i < scrollRects.Count; i++)
            {
                ScrollRect scrollRect = scrollRects[i];
                // An EnhancedScroller on the scroll view supplies the total from its cells, with
                // the visible count as end minus start index. Otherwise the active buttons are
                // counted and visible entries are reported as -1.
                EnhancedScroller sr = scrollRect.GetComponent<EnhancedScroller>();

                if (sr != null)
                {
                    results.Add(new ListInfo
                    {
                        HierarchyPath = sr.gameObject.HierarchyPath(panel.transform.parent),
                        MaxEntries = sr.NumberOfCells,
                        VisibleEntries = sr.EndCellViewIndex - sr.StartCellViewIndex,
                    });
                }
                else
                {
                    var childButtons = new List<UnityEngine.UI.Button>();
                    scrollRect.GetComponentsInChildren(false, childButtons);
                    results.Add(new ListInfo
                    {
                        HierarchyPath = scrollRect.gameObject.HierarchyPath(panel.transform.parent),
                        MaxEntries = childButtons.Count,
                        VisibleEntries = -1,
                        UIType = AppiumSupport.UISystem.UGUI
                    });
                }
            }

            return results;
        }

        public List<ListFieldInfo> ListAllVisibleListItemsByPanel(string lPanelName, string lListHierarchyPath, bool visibilityCheckRequired)
        {
            var results = new List<ListFieldInfo>();

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return results;
            }

            // UGUI ScrollRect taking in consideration of the visiblity
            if (visibilityCheckRequired)
            {
                // With the check on, scroll views whose hierarchy path matches are scanned. An
                // entry is listed when its rect's (xMin, yMin) lies inside the view's rect; Index
                // is its position among the view's active selectables, and the point is the
                // uncentred top-right corner.
                var scrollRects = new List<ScrollRect>();
                panel.GetComponentsInChildren(false, scrollRects);

                for (var i = 0; i < scrollRects.Count; i++)
                {
                    var scrollRect = scrollRects[i];
                    if (scrollRect.gameObject.HierarchyPath(panel.transform.parent) != lListHierarchyPath)
                        continue;

                    var viewRect = scrollRect.GetComponent<RectTransform>();

                    var selectables = new List<Selectable>();
                    scrollRect.GetComponentsInChildren(false, selectables);
                    for (var j = 0; j < selectables.Count; j++)
                    {
                        var selectable = selectables[j];
                        var label = selectable.GetComponentInChildren<GARRAREXTextMeshProUGUI>();
                        
                        var entryCanvas = selectable.GetComponentInParent<Canvas>();
                        var entryRect = selectable.GetComponent<RectTransform>();
                        var rootCanvas = entryCanvas.rootCanvas;

                        if (rootCanvas.renderMode == RenderMode.WorldSpace)
                        {
                            var posOnDisplay = (AppiumSupport.Point)GetTransformedColliderCoords(rootCanvas, entryRect, false);
                            
                            if (viewRect.rect.Contains(new Vector2(entryRect.rect.xMin, entryRect.rect.yMin)))
                            {
                                results.Add(new ListFieldInfo
                                {
                                    Name = label != null ? label.text : selectable.name,
                                    HierarchyPath = selectable.gameObject.HierarchyPath(panel.transform.parent),
                                    PointOnDisplay = posOnDisplay,
                                    Index = j,
                                    UIType = AppiumSupport.UISystem.UGUI,
                                    AUID = selectable.GetComponent<iGARRAREXComponentID>()?.AUID
                                });
                            }
                        }
                        else
                        {
                            LogService.LogWarning("potential issue with coords for this UI element");
                        }
                    }
                }
            }

            // EnhancedScroller taking in consideration of the visiblity
            var rawScrollers = new List<EnhancedScroller>();
            // The EnhancedScroller pass runs whether or not the check is on, and makes no
            // visibility test. Index adds the scroller's first visible cell, so start 12 and j = 2
            // give 14.
            panel.GetComponentsInChildren(false, rawScrollers);
            for (var i = 0; i < rawScrollers.Count; i++)
            {
                var scroller = rawScrollers[i];
                if (scroller.gameObject.HierarchyPath(panel.transform.parent) != lListHierarchyPath)
                    continue;

                EnhancedScroller pagedScrollerDelegate = scroller;

                var selectables = new List<Selectable>();
                scroller.GetComponentsInChildren(false, selectables);
                for (var j = 0; j < selectables.Count; j++)
                {
                    var selectable = selectables[j];
                    var cellStartEndIndices = pagedScrollerDelegate.StartCellViewIndex;
                    var label = selectable.GetComponentInChildren<GARRAREXTextMeshProUGUI>();

                    var entryCanvas = selectable.GetComponentInParent<Canvas>();
                    var entryRect = selectable.GetComponent<RectTransform>();
                    var rootCanvas = entryCanvas.rootCanvas;

                    if (rootCanvas.renderMode == RenderMode.WorldSpace)
                    {
                        var posOnDisplay = (AppiumSupport.Point)GetTransformedColliderCoords(rootCanvas, entryRect);
                        results.Add(new ListFieldInfo
                        {
                            Name = label != null ? label.text : selectable.name,
                            HierarchyPath = selectable.gameObject.HierarchyPath(panel.transform.parent),
                            PointOnDisplay = posOnDisplay,
                            Index = cellStartEndIndices + j,
                            UIType = AppiumSupport.UISystem.UGUI,
                            AUID = selectable.GetComponent<iGARRAREXComponentID>()?.AUID
                        });
                    }
                    else
                    {
                        LogService.LogWarning("potential issue with coords for this UI element");
                    }
                }
            }

            return results;
        }

        public bool SimulateClickByPanelButton(string lPanelName, string lButtonHierarchyPath)
        {
            var hasSucceeded = false;

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return hasSucceeded;
            }

            // The first interactable active button with the matching path has onClick invoked
            // directly, without pointer events. Returns false when the panel is not active or no
            // button matches.
            foreach (var buttonInfo in panel.GetComponentsInChildren<UnityEngine.UI.Button>(false))
            {
                if (buttonInfo.IsInteractable() && buttonInfo.gameObject.HierarchyPath(panel.transform.parent) == lButtonHierarchyPath)
                {
                    // if the button is disabled, the GARRAREX event won't fire so this covers all cases
                    buttonInfo.onClick.Invoke();

                    hasSucceeded = true;
                    break;
                }
            }

            return hasSucceeded;
        }

        public bool SimulateAdjustPanelSlider(string lPanelName, string lSliderHierarchyPath, float value, bool normalized)
        {
            var hasSucceeded = false;

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return hasSucceeded;
            }

            foreach (var sliderInfo in panel.GetComponentsInChildren<UnityEngine.UI.Slider>(false))
            {
                if (sliderInfo.IsInteractable() && sliderInfo.gameObject.HierarchyPath(panel.transform.parent) == lSliderHierarchyPath)
                {
                    // Normalized values are mapped with Mathf.Lerp, which clamps to 0..1: min 0,
                    // max 200 and value 0.25 set 50. Assigning value goes through the slider's
                    // setter, which clamps to the slider's range and raises onValueChanged.
                    sliderInfo.value = normalized ? Mathf.Lerp(sliderInfo.minValue, sliderInfo.maxValue, value) : value;
                    hasSucceeded = true;
                    break;
                }
            }
            return hasSucceeded;
        }
        
        public bool SimulateClickByAUID(string AUID)
        {
            var hasSucceeded = false;
            
            // Searches active panels in show order, buttons before input fields in each panel. The
            // first interactable match wins and ends the search.
            foreach (var panel in m_Active)
            {
                foreach (var garrarex in panel.GetComponentsInChildren<GARRAREXButton>(false))
                {
                    if (garrarex.IsInteractable() && garrarex.AUID == AUID)
                    {
                        // if the button is disabled, the state machine won't accept EventButtons or will have no effect 
                        //so this covers all cases
                        garrarex.onClick.Invoke();

                        hasSucceeded = true;
                        break;
                    }
                }

                if (hasSucceeded)
                    break;

                foreach (var textField in panel.GetComponentsInChildren<LKWDTMPInputField>(false))
                {
                    if (textField.IsInteractable() && textField.AUID == AUID)
                    {
                        // if the button is disabled, the state machine won't accept EventButtons or will have no effect 
                        //so this covers all cases
                        textField.Select();

                        hasSucceeded = true;
                        break;
                    }
                }

                if (hasSucceeded)
                    break;
            }
            return hasSucceeded;
        }
        
        public bool SimulateClickByPanelTextField(string lPanelName, string lHierarchyPath)
        {
            var hasSucceded = false;

            Panel panel = GetPanel(lPanelName);
            if (panel == null)
            {
                return hasSucceded;
            }

            var inputFields = new List<InputField>();
            // Only legacy InputField components are checked, with no interactable test; the match
            // is selected, not clicked.
            panel.GetComponentsInChildren(false, inputFields);

            for (var i = 0; i < inputFields.Count; i++)
            {
                var inputField = inputFields[i];
                if (inputField.gameObject.HierarchyPath(panel.transform.parent) == lHierarchyPath)
                {
                    // if the button is disabled, the state machine won't accept EventButtons or will have no effect 
                    // so this covers all cases
                    inputField.Select();

                    hasSucceded = true;
                    break;
                }
            }


            return hasSucceded;
        }

        public bool GetComponentStatusByPanel(string panelName, string hierarchyPath, out IDictionary<string, object> statusDict, bool detailed = false)
        {
            statusDict = null;
            Panel panel = GetPanel(panelName);
            if (panel == null)
            {
                return false;
            }
            List<IRemoteTestableComponent> remoteTestableComponents = new List<IRemoteTestableComponent>();
            // The first active component implementing IRemoteTestableComponent at that path
            // decides the result. A null status gives false, with statusDict left null.
            panel.GetComponentsInChildren(false, remoteTestableComponents);
            for (var i = 0; i < remoteTestableComponents.Count; i++)
            {
                var remoteTestableComponent = remoteTestableComponents[i];
                var component = remoteTestableComponent as Component;
                if (component != null && component.gameObject.HierarchyPath(panel.transform.parent) == hierarchyPath)
                {
                    var statusObject = remoteTestableComponent.GetComponentStatus();
                    if (statusObject == null)
                    {
                        break;
                    }
                    statusDict = statusObject.ToDictionary(detailed);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Returns a sprite from the given URI.
        /// </summary>
        public Sprite GetSprite(System.Uri uri)
        {
            if (uri == null)
                return null;

            var scheme = uri.OriginalHost();
            var fullPath = uri.OriginalHostAndAbsolutePath();
            // Both the host part and host plus path must be non-empty, and the lookup uses host
            // plus path.
            if (string.IsNullOrEmpty(scheme) || string.IsNullOrEmpty(fullPath))
                return null;

            return SpriteAtlasService.GetSpriteByPath(fullPath);
        }

        /// <summary>
        ///     Returns a sprite from the given URI string.
        /// </summary>
        public Sprite GetSprite(string fullPath)
        {
            try
            {
                var uri = new System.Uri(fullPath.CheckAddProtocol("local://"));
                return GetSprite(uri);
            }
            catch (System.Exception e)
            {
                if (e is System.UriFormatException)
                {
                    if (!string.IsNullOrEmpty(fullPath) && !fullPath.Contains("://"))
                    {
                        LogService.LogWarning(ZString.Format("GARRAREXImage::LoadImage - Scheme of the uri ({0}) not found! Inserting 'local://' at the start of the path to retry.", fullPath));
                        fullPath = ZString.Format("local://{0}", fullPath);
                        return GetSprite(fullPath);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A set, so an element registered many times in one frame is rebuilt once.
        /// </summary>
        private HashSet<Elements.BaseElement> m_DirtyElements = new();
        /// <summary>
        /// The lock guards the set between RegisterDirtyElement and the swap in
        /// ProcessDirtyElements.
        /// </summary>
        private readonly System.Object m_DirtyElementsLock = new object();
        public void RegisterDirtyElement(Elements.BaseElement element)
        {
            lock(m_DirtyElementsLock)
            {
                m_DirtyElements.Add(element);
            }
        }

        private void ProcessDirtyElements()
        {
            List<Elements.BaseElement> dirtyElements = null;
            
            lock(m_DirtyElementsLock)
            {
                if(m_DirtyElements.Count < 1) return;
                
                // Copies and clears the set inside the lock, then rebuilds outside it. Elements
                // registered during a rebuild wait for the next LateUpdate.
                dirtyElements = new List<Elements.BaseElement>(m_DirtyElements);
                m_DirtyElements.Clear();
            }
            
            foreach(var element in dirtyElements)
            {
                // A failing rebuild is logged and the remaining elements still run.
                try
                {
                    element.Rebuild();
                }
                catch(Exception e)
                {
                    LogService.LogError(e);
                }
            }
        }

        private void OnRecordScreenStateChanged(bool isRecording)
        {
            if (isRecording)
            {
                NotificationManager.Lock(ScreenRecordingRef);
            }
            else
            {
                NotificationManager.Unlock(ScreenRecordingRef);
            }
        }

        // STATIC METHODS
        static float m_AspectRatio = 0.0f;

        /// <summary>
        ///     Returns the reference aspect ratio of the screen.
        /// </summary>
        public static float GetAspectRatio()
        {
            // Computed once as long side over short side and cached for the process; later
            // resolution changes do not update it. 1920x1080 gives 1.777 and 1024x768 gives 1.333.
            if (m_AspectRatio == 0)
            {
                if (Screen.width > Screen.height)
                    m_AspectRatio = (float)Screen.width / Screen.height;
                else
                    m_AspectRatio = (float)Screen.height / Screen.width;
            }

            return m_AspectRatio;
        }

        public static bool IsAspectRatio43()
        {
            // Anything below 1.34 counts as 4:3: 1.333 passes, while 16:10 (1.6) and 3:2 (1.5) do
            // not.
            if (GetAspectRatio() >= 1.34f)
                return false;
            
            return true;
        }

        public Panel GetActivePanel(string panelName)
        {
            var panels = Panels;
            
            if (panels == null || panels.Count <= 0)
                return null;

            // Searches all registered panels, active or not, by exact type name or direct base
            // type name; the first in registration order wins.
            foreach (var panel in Panels)
            {
                var type = panel.GetType();
                if (type.Name == panelName)
                    return panel;

                if (type.BaseType != null && type.BaseType.Name == panelName)
                    return panel;
            }

            return null;
        }

        // Returns the active panel with the highest order index, taking the first one in render order
        // when several share it, so the tutorial and arrow can be placed consistently above the Panel.
        // 
        // NOTE: For the time being, exclude panels that appear for the majority of game duration so we can ensure
        //       the tutorial is position and highlights the link as desired

        public Panel GetTutorialIndexedPanel()
        {
            Panel resultPanel = null;
            var resultIndex = -1;

            var panels = m_PanelsSortedInRenderOrder;
            
            foreach (var panel in panels)
            {
                if (panel is Panel_Tutorial || 
                    panel is Panel_Overlay || 
                    panel is Panel_Effects)
                    continue;
                
                if (!m_Active.Contains(panel))
                    continue;

                // resultIndex starts at -1, but the null check lets the first panel in, even one
                // with a negative OrderIDX. After that, only a strictly higher OrderIDX replaces
                // it.
                if (resultPanel == null || panel.OrderIDX > resultIndex)
                {
                    resultPanel = panel;
                    resultIndex = panel.OrderIDX;
                }
            }

            return resultPanel;
        }

        private bool AdvancedOrientationChecks()
        {
            var doRotationCheck = false;
            // Orientation only counts while the screen is landscape.
            if ((Screen.orientation == ScreenOrientation.LandscapeLeft ||
                Screen.orientation == ScreenOrientation.LandscapeRight))
            {
                doRotationCheck = true;
            }

            var result = false;
            if (doRotationCheck && (Screen.orientation != m_CurrentOrientation))
            {
                Debug.Log(ZString.Format("AdvancedOrientationChecks: PRE Screen.orientation: {0} POST Screen.orientation: {1}", m_CurrentOrientation.ToString(), Screen.orientation.ToString()));
                m_CurrentOrientation = Screen.orientation;
                result = true;
            }

            // Any change in pixel resolution counts.
            if ((m_resolution.x != Screen.width) || (m_resolution.y != Screen.height))
            {
                Debug.Log(ZString.Format("AdvancedOrientationChecks: PRE Screen.width/height: ( {0},{1} ) POST Screen.width/height: ( {2},{3} )", m_resolution.x, m_resolution.y, Screen.width, Screen.height));
                m_resolution = new Vector2(Screen.width, Screen.height);
                result = true;
            }

            var di = Input.deviceOrientation;
            // Device orientation ignores Unknown, FaceUp and FaceDown.
            if ((di != DeviceOrientation.Unknown)
                && (di != DeviceOrientation.FaceDown)
                && (di != DeviceOrientation.FaceUp)
                )
            {
                if (m_deviceOrientation != Input.deviceOrientation)
                {
                    Debug.Log(ZString.Format("AdvancedOrientationChecks: PRE deviceOrientation: {0} POST deviceOrientation: {1}", m_deviceOrientation.ToString(), Input.deviceOrientation.ToString()));
                    m_deviceOrientation = Input.deviceOrientation;
                    result = true;
                }
            }

            // Several changes in one call still raise OnOrientationChanged only once. Rotating
            // from LandscapeLeft to LandscapeRight changes both orientation values and raises one
            // event.
            if (result)
            {
                OnOrientationChanged.AttemptInvoke();
                Debug.Log("AdvancedOrientationChecks: OnOrientationChanged.AttemptInvoke Called!");
            }

            return result;
        }

        public float GetUIScaleFactor()
        {
            // Divides 1080 by the current reference height: 1.0 at 1080 and 0.72 at 1500.
            return ScaleUIMin / m_ReferenceResolution.y;;
        }

        public Vector2 GetUnscaledReferenceResolution()
        {
            // Uses the scaler width with the fixed 1080 height, ignoring SetScaleUI.
            return new Vector2(m_Scaler.referenceResolution.x, ScaleUIMin);
        }
        
        public void SetScaleUI(int interfaceScale)
        {
            // Interface scales 0, 1 and 2 give t = 1.0, 0.5 and 0.0, which set reference heights
            // of 1500, 1290 and 1080. Other values give a t outside 0..1, which the assert flags.
            var t = 1.0f - (0.5f * interfaceScale);
            SetScaleUI(t);
        }

        private const float ScaleUIMin = 1080.0f;
        private const float ScaleUIMax = 1500.0f; 
        
        /// <summary>
        /// The last t passed to SetScaleUI, read back by GetScaleUIT; it is 0 until first set.
        /// </summary>
        private float UIScaleT = 0.0f;
        
        private void SetScaleUI(float t)
        {
            DebugAssert.Assert(t >= 0.0f && t <= 1.0f, "t: {0} should be clamped [0.0f, 1.0f]", t);
            UIScaleT = t;
            
            // Mathf.Lerp clamps t, so the height stays between 1080 and 1500 even when the assert
            // fires, while UIScaleT keeps the raw t.
            var referenceResY = Mathf.Lerp(ScaleUIMin, ScaleUIMax, t);
            m_Scaler.referenceResolution = new Vector2(m_Scaler.referenceResolution.x, referenceResY);
            m_ReferenceResolution = m_Scaler.referenceResolution;
            
            // Raises OnOrientationChanged, not OnScreenSizeChanged.
            OnOrientationChanged.AttemptInvoke();
        }
        
        public float GetScaleUIT()
        {
            return UIScaleT;
        }

        public VirtualJoystickHandler VirtualJoystick()
        {
            return m_VirtualJoystickHandler;
        }

        public VirtualJoystickHandler AddVirtualJoystick()
        {
            var goInfo = Resources.Load(VirtualJoystickPrefabPath) as GameObject;
            DebugAssert.Assert(goInfo != null, "VirtualJoystick Prefab not found");
            // Parented under the canvas or ScreenEdges' substitute. Each call creates a new
            // instance and replaces the stored reference.
            var go = Instantiate<GameObject>(goInfo, Valmetix.ScreenEdges.Parent(m_Canvas.transform, null));
            m_VirtualJoystickHandler = go.GetComponent<VirtualJoystickHandler>();
            DebugAssert.Assert(m_VirtualJoystickHandler != null, "VirtualJoystick Component not found in prefab");
            m_VirtualJoystickHandler.Setup();
            return m_VirtualJoystickHandler;
        }

        public void RemoveVirtualJoystick()
        {
            // Needs a joystick to exist.
            UnityEngine.Object.Destroy(m_VirtualJoystickHandler.gameObject);
            m_VirtualJoystickHandler = null;
        }

        public bool IsVirtualJoystickEnabled()
        {
            if(m_VirtualJoystickHandler == null) return false;
            return m_VirtualJoystickHandler.Enabled;
        }

        public bool VirtualJoystickContains(Vector2 position)
        {
            // Returns false when there is no joystick or it is disabled.
            if(!IsVirtualJoystickEnabled()) return false;
            return m_VirtualJoystickHandler.Contains(position);
        }

        public bool VirtualJoystickContains(PointerEventData eventData)
        {
            return VirtualJoystickContains(eventData.position);
        }

        public void UseVirtualJoystick(bool use)
        {
            // Without a joystick, turning it off re-enables avatar path triggers when a live
            // avatar exists, and turning it on does nothing.
            if(m_VirtualJoystickHandler == null)
            {
                if(!use) 
                {
                    Services.LifeClient?.LiveAvatar?.EnablePathTriggers();
                }
                return;
            }

            if (use)
            {
                m_VirtualJoystickHandler.Show();
            }
            else
            {
                m_VirtualJoystickHandler.Hide();
            }
        }

        public int GetFingerBeingUsedByJoystick()
        {
            if(m_VirtualJoystickHandler == null)
            {
                // Returns -1 when no joystick exists.
                return -1;
            }
            return m_VirtualJoystickHandler.GetJoystickFingerID();
        }
    }
}
