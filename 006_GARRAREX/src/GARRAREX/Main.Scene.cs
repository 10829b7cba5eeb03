using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Main's hold on the player: where his avatar stands (the live scene or the dressing room of
	/// the front end), who keeps the HUD locked, the loading screen, the scene's objects and the
	/// player's settings document ("life_settings" user entry) and session data.
	/// </summary>
	public partial class Main
	{
		const string k_SettingsEntry = "life_settings";

		/// <summary>Told after the player's avatar went back to the live scene.</summary>
		public static event Action MovedPlayerToSceneEventHandler;
		/// <summary>Told after the player's avatar went to the dressing room.</summary>
		public static event Action MovedPlayerToDressingRoomEventHandler;

		/// <summary>Told the player's user entries once the profile load has read them.</summary>
		public static Action<Dictionary<string, object>> OnProfileUserEntriesLoadedEvent;

		/// <summary>Told when the live scene's objects are shown (true) or put away (false).</summary>
		public event Action<bool> OnLiveSceneEnabled;

		[SerializeField] public GameObject m_UserObjectsContainer;
		[SerializeField] public SeasonalAudio m_SeasonalAudio;
		[SerializeField] private Transform m_ActorObjectsRoot;

		/// <summary>The life settings read from the user entries ("life_settings").</summary>
		public static Dictionary<string, object> m_Settings;
		/// <summary>The layout of the scene the player is in, as the server sent it.</summary>
		public Dictionary<string, object> m_SceneConfigData;

		readonly HashSet<object> m_HUBLocks = new HashSet<object>();

		/// <summary>The player's data gathered after login (metrics and push tags read it).</summary>
		public Dictionary<string, object> UserData { get; set; }
		public bool HasUserData => UserData != null;

		/// <summary>False only when the game runs without its servers (a developer's offline mode).</summary>
		public bool OnlineMode { get; set; } = true;

		/// <summary>Set when an on-demand placement takes the player out of an apartment.</summary>
		public bool OnDemandExitApartment { get; set; }

		public bool IsPlayerInDressingRoom { get; private set; }
		public bool LiveObjectsEnabled { get; private set; }
		public bool IsHUBLocked => m_HUBLocks.Count > 0;

		/// <summary>The parent of the avatars and other actors of the live scene.</summary>
		public Transform GetActorObjectsRoot()
		{
			if (m_ActorObjectsRoot == null)
			{
				m_ActorObjectsRoot = new GameObject("ActorObjects").transform;
				m_ActorObjectsRoot.SetParent(transform, false);
			}
			return m_ActorObjectsRoot;
		}

		/// <summary>
		/// Puts the player's avatar in the front end's dressing room, so the game is in the front end;
		/// the live scene's objects are put away.
		/// </summary>
		public void MovePlayerControllerToDressingRoom(bool showDressingRoom = true)
		{
			IsPlayerInDressingRoom = true;
			AppState = eAppState.Frontend;
			SetLiveObjectsEnabled(false);
			if (showDressingRoom)
			{
				FrontendController.ToggleSceneObject(true);
			}
			MovedPlayerToDressingRoomEventHandler?.Invoke();
		}

		/// <summary>Brings the player's avatar back from the dressing room to the live scene.</summary>
		public void MovePlayerControllerBackToScene()
		{
			IsPlayerInDressingRoom = false;
			FrontendController.ToggleSceneObject(false);
			SetLiveObjectsEnabled(true);
			MovedPlayerToSceneEventHandler?.Invoke();
		}

		void SetLiveObjectsEnabled(bool enabled)
		{
			if (m_UserObjectsContainer != null)
			{
				m_UserObjectsContainer.SetActive(enabled);
			}
			if (LiveObjectsEnabled == enabled)
			{
				return;
			}
			LiveObjectsEnabled = enabled;
			OnLiveSceneEnabled?.Invoke(enabled);
		}

		/// <summary>Shows the live scene's objects whatever the player's place (the asset validator's scene walk).</summary>
		public void DebugForceEnableLifeScene()
		{
			SetLiveObjectsEnabled(true);
		}

		public async UniTask WaitForLiveObjectsBeenEnabledAsync(CancellationToken cancellationToken)
		{
			await UniTask.WaitUntil(() => LiveObjectsEnabled, PlayerLoopTiming.Update, cancellationToken);
		}

		public void TransitionToEditMode()
		{
			AppState = eAppState.Edit;
			Services.GameStateManager.Push<State_EditApartment>();
		}

		/// <summary>
		/// Locks (hides) the HUD for the owner until the owner unlocks it; the HUD shows again once nobody holds it,
		/// save in the apartment editor, which hides it itself until it ends (EditApartmentToLiveMode shows it).
		/// The callers' flag is not read: they pass either value to lock and to unlock, and each lock hides the HUD.
		/// </summary>
		public void LockHUB(object owner, bool instant = true)
		{
			if (m_HUBLocks.Add(owner) && Services.Ref.UILiveHUD.Exists)
			{
				Services.UILiveHUD.Display(false);
			}
		}

		public void UnLockHUB(object owner, bool instant = true)
		{
			if (m_HUBLocks.Remove(owner) && m_HUBLocks.Count == 0 && AppState != eAppState.Edit && Services.Ref.UILiveHUD.Exists)
			{
				Services.UILiveHUD.Display(true);
			}
		}

		public void EnterLoading()
		{
			Panel_LoadingScreen.GetOrPush();
		}

		public void ExitLoading()
		{
			if (Services.UIManager.Get<Panel_LoadingScreen>() != null)
			{
				Services.UIManager.Pop<Panel_LoadingScreen>();
			}
		}

		/// <summary>
		/// The player's settings document (the "life_settings" user entry): m_Settings, which the main scene's
		/// load reads and LifeSettings keeps its values in; read from the entry when asked before that load.
		/// </summary>
		public Dictionary<string, object> Settings()
		{
			if (m_Settings == null)
			{
				m_Settings = Services.UserEntry.TryGetCache(k_SettingsEntry, out UserEntryService.UserEntry entry) && entry.ValueAsDocument != null
					? new Dictionary<string, object>(entry.ValueAsDocument)
					: new Dictionary<string, object>();
			}
			return m_Settings;
		}

		/// <summary>One part of the settings document; null when it has none.</summary>
		public Dictionary<string, object> GetSettings(string key)
		{
			return Settings().GetValidEntry(key, out Dictionary<string, object> value) ? value : null;
		}

		/// <summary>Writes one part of the settings document (null takes it out) and sends the document.</summary>
		public void SaveSettingsData(string key, object value)
		{
			Dictionary<string, object> settings = Settings();
			if (value == null)
			{
				settings.Remove(key);
			}
			else
			{
				settings[key] = value;
			}
			Services.UserEntry.Set(k_SettingsEntry, UserEntryService.Options.Default, new Dictionary<string, object>(settings));
			Services.UserEntry.Push();
		}

		/// <summary>Counts the seconds of play into Stats ("PlayTime") while the game runs.</summary>
		public void InitInternalStatsTimerUpdate()
		{
			StartCoroutine(InternalStatsTimerUpdate());
		}

		IEnumerator InternalStatsTimerUpdate()
		{
			var wait = new WaitForSecondsRealtime(1f);
			while (Stats != null)
			{
				yield return wait;
				Stats.Increase("PlayTime", 1);
			}
		}
	}
}
