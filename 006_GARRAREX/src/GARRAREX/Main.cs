using System;
using Brivator;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The MonoBehaviour of scene Main (Services.Main): it registers itself as a service, loads the
	/// game's data through State_LoadMainScene and then enters the front end. It holds what the
	/// game is doing (AppState), the on-demand placements, the item viewer and the session's event
	/// log.
	/// </summary>
	public partial class Main : MonoBehaviour
	{
		public enum eAppState
		{
			Init,
			PRELOADING,
			Loading,
			Frontend,
			Live,
			Edit,
			PhotoMode,
			MiniGame,
			Apartment,
			MINIGAME = MiniGame,
			preloaderCompleted = Loading,
			frontend = Frontend,
			InFrontend = Frontend,
		}

		/// <summary>
		/// What kind of place the player is in: none (front end), their own apartment, someone's
		/// private one, a public area, or playing a game there.
		/// </summary>
		public enum eAreaState
		{
			None,
			Owned,
			Private,
			Public,
			PLAYING
		}

		public delegate void DefaultCallback();

		/// <summary>
		/// True while the servers report maintenance (MaintenanceMonitor).
		/// </summary>
		public static bool IsInMaintenance { get; private set; }

		[SerializeField] private ItemViewer m_ItemViewer;

		private eAppState m_AppState = eAppState.Init;

		/// <summary>
		/// Told each time AppState changes, with the new state.
		/// </summary>
		public Action<eAppState> OnAppStateChanged;

		public eAppState AppState
		{
			get { return m_AppState; }
			set
			{
				if (m_AppState == value)
				{
					return;
				}
				LogService.Log("Main", "AppState " + m_AppState + " -> " + value);
				m_AppState = value;
				OnAppStateChanged?.Invoke(value);
			}
		}

		public eAreaState AreaState { get; set; } = eAreaState.None;

		public ItemViewer ItemViewer => m_ItemViewer;

		public OnDemandManager OnDemandManager { get; private set; }

		public EventLog EventLog { get; set; } = new EventLog();

		public Stats Stats { get; private set; }

		private void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
			ServiceLocator.Instance.RegisterInstance(new Groups.GroupManager());
			ServiceLocator.Instance.RegisterInstance(new AutoPortraitTaker());
			// The TutorialManager is the Main scene's own root (it registers itself), not made here a second time.
			ServiceLocator.Instance.RegisterInstance(new FeedManager());
			ServiceLocator.Instance.RegisterInstance(new NewsFeedManager());
			ServiceLocator.Instance.RegisterInstance(gameObject.AddComponent<LibChat.LibChatManager>());
			ServiceLocator.Instance.RegisterInstance(gameObject.AddComponent<global::Music.AvaBeats.AvaBeatsManager>());
			MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
		}

		private void Start()
		{
			AppState = eAppState.Loading;
			Services.GameStateManager.Push<State_LoadMainScene>(new State_LoadMainScene.AttachementData { Main = this });
		}

		private void Update()
		{
			OnDemandManager?.Update();
			CheckWindowSize();
		}

		private void OnDestroy()
		{
			MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
			if (Stats != null)
			{
				ServiceLocator.Instance.UnregisterInstance(Stats);
			}
			ServiceLocator.Instance.UnregisterInstance(Services.GroupManager);
			ServiceLocator.Instance.UnregisterInstance(Services.AutoPortraitTaker);
			ServiceLocator.Instance.UnregisterInstance(Services.TutorialManager);
			ServiceLocator.Instance.UnregisterInstance(Services.FeedManager);
			ServiceLocator.Instance.UnregisterInstance(Services.NewsFeedManager);
			ServiceLocator.Instance.UnregisterInstance(Services.LibChatManager);
			ServiceLocator.Instance.UnregisterInstance(Services.AvaBeatsManager);
			ServiceLocator.Instance.UnregisterInstance(this);
		}

		/// <summary>
		/// The player's counters for this session, registered as Services.Stats.
		/// </summary>
		public void InitStats()
		{
			if (Stats == null)
			{
				Stats = new Stats();
				ServiceLocator.Instance.RegisterInstance(Stats);
			}
		}

		public void InitOnDemandManager()
		{
			if (OnDemandManager == null)
			{
				OnDemandManager = new OnDemandManager();
			}
		}

		/// <summary>
		/// Completes once the on-demand placements have loaded.
		/// </summary>
		public async UniTask WaitForOnDemandManager()
		{
			InitOnDemandManager();
			await UniTask.WaitUntil(() => OnDemandManager.IsLoaded);
		}

		/// <summary>
		/// The front end: the state the game returns to between scenes.
		/// </summary>
		public void EnterFrontend()
		{
			AppState = eAppState.Frontend;
			Services.GameStateManager.Push<State_FrontEnd>();
		}

		/// <summary>
		/// Leaves the scene the player is in, then calls back (EnterFrontend, mostly).
		/// </summary>
		public async UniTask ExitScene(DefaultCallback callback)
		{
			AppState = eAppState.Loading;
			// Out of the scene the player is in no area (State_BeginTraveling then asks no leave).
			AreaState = eAreaState.None;
			EventLog.Add("ExitScene");
			// The player's avatar goes with the scene (its name tag with it), and the room's music stops.
			LiveAvatarCleanUp();
			// The room's panels (chat, bubbles, live indicator, context menu, name tags) go with it, as a scene load takes them.
			Services.UIManager.DestroyAll();
			// The area's scene, loaded beside Main on the entry, goes too (else the next entry finds it and places the layout in it again).
			if (Services.Ref.Apartment.Exists)
			{
				Services.Apartment.UnloadScene();
			}
			if (Services.Ref.AvaBeatsManager.Exists)
			{
				Services.AvaBeatsManager.QuitRadio();
			}
			await UniTask.Yield();
			callback?.Invoke();
			// The room goes with the scene: the others see the player leave (in the front end, as the
			// tutorial's handler of a lost connection expects).
			if (Services.LifeClient.ClientState != LifeClient.eClientState.Offline)
			{
				await Services.LifeClient.Disconnect();
			}
		}

		/// <summary>
		/// The event log as support reports carry it.
		/// </summary>
		public string ReportEventLogCallback()
		{
			return EventLog.ToString();
		}

		/// <summary>
		/// Asks whether to leave the game.
		/// </summary>
		public static void ShowExitApplicationDialogue()
		{
			ShowExitApplicationDialogue(null, null);
		}

		/// <summary>
		/// Asks whether to leave the game: Quit runs onExit, or quits the application when there is
		/// none; Cancel runs onCancel.
		/// </summary>
		public static void ShowExitApplicationDialogue(Action onCancel, Action onExit)
		{
			Action lExit = onExit ?? Application.Quit;
			PopupData lPopup = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelQuit, LocalisationKeys.Quit, LocalisationKeys.Exit, lExit, onCancel);
			PopupController.Show(lPopup);
		}

		/// <summary>
		/// Sends the game to the background: on Android the activity moves back, elsewhere the
		/// application quits.
		/// </summary>
		public static void ApplicationMinimise()
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				using (var lPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (AndroidJavaObject lActivity = lPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					lActivity.Call<bool>("moveTaskToBack", true);
				}
				return;
			}
			Application.Quit();
		}

		private static void OnMaintenanceStatusChanged(bool inMaintenance)
		{
			IsInMaintenance = inMaintenance;
		}
	}
}
