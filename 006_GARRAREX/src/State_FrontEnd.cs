/*
 * Runs the hub screen's startup sequence: on enter, resume, reset with ForceResurrect, or the end
 * of maintenance, it walks an ordered list of front-end steps one at a time on a coroutine. Each
 * step is looked up in one of two dictionaries, either a coroutine that the queue waits on or a
 * plain action that runs at once. Steps remove themselves from the persistent
 * m_FrontEndActionQueue when they should not repeat, so later runs execute only what is left.
 * FrontendBlockingDeeplinks stays true while a run is active, and StopFrontendBlockingDeeplinks
 * ends a run early. The file also drives an Android write-permission popup loop for backing up a
 * login token, and the unregistering of a stored maintenance push registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using static DeepLinking.Service;
using FSG.iOSKeychain;
using Brivator;
using Brivator.GDPR;
using Brivator.UI;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Permission;
using Permission = GARRAREX.Permission;
using static GARRAREX.RestrictedEntries;
using static GARRAREX.Services;
using GARRAREX.Tutorial;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using static Brivator.Localisation;
using SRF;
using UnityEngine;
using Random = System.Random;
using TutorialManager = GARRAREX.Tutorial.TutorialManager;
using Main = GARRAREX.Main;

public class State_FrontEnd : GameStateWithStateMachine
{
	/// <summary>
	/// Set from the callback that OnEnter passes to TaskManager.GetDailyTasks. ProcessDailyTasks
	/// polls it and waits at most five seconds.
	/// </summary>
	private bool DailyTasksReady { get; set; } = false;
	/// <summary>
	/// Run order comes from GenerateFEActionList, not from the order of this enum. ProcessQueue
	/// skips a queued value that appears in neither dictionary and has no effect for it.
	/// </summary>
	private enum FrontEndActions
	{
		OnDemandInitial,
		DailyRewards,
		DeepLink,
		Referral,
		AndroidTokenBackup,
		Maintenance,
		Store,
		NewUserRegisterCoins,
		Changelog,
		OnDemandAppLaunch,
		ApartmentOOD,
		IOSIDFA,
		MarketFeedLoad,
		MarketFeed,
		ExitLoading,
		ShowFrontEnd,
		AutoProfileTaker,
		ForceBootupDeeplink,
		SubscriptionCheck,
		EmailVerificationCheck,
		ProcessAgeGate,
		FTUEAutoTravel,
		FTUEAutoShow,
		FTUETutorial,
		FTUETodoList,
		PasswordReset,
		DailyTasks,
	}
	
	/// <summary>
	/// Consumed by ProcessForceBootupDeeplink, which resets it to empty after handing it off, or
	/// when the tutorial config disables boot deeplinks.
	/// </summary>
	public static string ForceBootupDeeplink { get; set; }
	/// <summary>
	/// A one-shot flag: OnReset clears it and starts a new evaluation.
	/// </summary>
	public static bool ForceResurrect { get; set; }
	/// <summary>
	/// Raised at the start of ProcessQueue and lowered by StopFrontendBlockingDeeplinks.
	/// ProcessForceBootupDeeplink and ProcessOnDemandInitial also lower it for a while.
	/// </summary>
	public static bool FrontendBlockingDeeplinks { get; private set; }
	/// <summary>
	/// Steps whose returned enumerator ProcessQueue yields on, so the next step waits until this
	/// one finishes.
	/// </summary>
	private Dictionary<FrontEndActions, Func<IEnumerator>> m_FrontendCoroutineActions;
	/// <summary>
	/// Steps that ProcessQueue invokes synchronously and then moves past in the same frame.
	/// </summary>
	private Dictionary<FrontEndActions, Action> m_FrontendActions;
	/// <summary>
	/// Survives across evaluations. It is rebuilt only when it is null or empty, so removals made
	/// by steps carry over to later runs.
	/// </summary>
	private List<FrontEndActions> m_FrontEndActionQueue;
	public static Action OnFinishedProcessingFrontEnd;
	/// <summary>
	/// Polled each frame by BackupGARRAREXTokenCoroutine. Only ExitPermissionsCoroutine clears it,
	/// which ends that wait.
	/// </summary>
	private bool m_CheckingPermissions;
	/// <summary>
	/// Passed to RequestPermission so the provider knows whether the reason popup has already been
	/// shown in this attempt.
	/// </summary>
	private bool m_ShownExplain;
	/// <summary>
	/// Kept so the Granted branch can pop the settings popup once the player returns from the OS
	/// settings with permission given.
	/// </summary>
	private Panel_Popup m_NeverAskPopup;
	/// <summary>
	/// Static, so it is shared by every instance. A non-null value means a queue run is in
	/// progress, and EvaluateFrontEnd will not start a second one.
	/// </summary>
	private static IEnumerator m_EvaluatePanels;
	/// <summary>
	/// Created lazily on first evaluation and kept afterwards; it gives the queue coroutine a
	/// component to run on.
	/// </summary>
	private static FrontendRunner m_FrontendRunner;

	/// <summary>
	/// Checks the state stack first, so calling this repeatedly never pushes a second front-end
	/// state.
	/// </summary>
	public static void PushIfNotExisting()
	{
		if (!Services.GameStateManager.HasState<State_FrontEnd>())
		{
			Services.GameStateManager.Push<State_FrontEnd>();
		}
	}

	public State_FrontEnd()
	{
		base.Id = this.GetType().Name;
	}

	protected override void OnEnter()
	{
		base.OnEnter();

		// Starts the daily tasks fetch before the queue so it can complete while earlier steps
		// run. ProcessDailyTasks only waits for whatever time is left.
		TaskManager.GetDailyTasks(false, () =>
		{
			DailyTasksReady = true;
		});

		// The dictionaries must exist before ProcessQueue indexes them, and the list must exist
		// before ProcessQueue copies it, so these three calls keep this order.
		CreateActionDict();
		GenerateFEActionList();
		EvaluateFrontEnd();

		CameraManager.SetFrontendStandardCamera(false);

		if (Services.Ref.VideoSystem.Exists)
		{
			Services.VideoSystem.Mute(false);
		}

		// Paired with the unsubscribe in OnExit, so the handler is attached only while this state
		// is entered.
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
	}

	protected override void OnExit()
	{
		base.OnExit();

		// Stops any running queue first, so no step keeps running against a front end that is
		// being torn down.
		StopFrontendBlockingDeeplinks();
		Cleanup();
		FrontendController.DestroyAllFEUsers();
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
	}

	protected override void OnPause()
	{
		PostFeedElement.StopVideoAllElement();

		base.OnPause();
	}

	protected override void OnSuspend()
	{
		base.OnSuspend();
		// Hides the front-end characters and drops the spawn subscription. The queue and its
		// coroutine are left as they are, and OnResume's EvaluateFrontEnd starts a new run only if
		// none is active.
		Cleanup();
	}

	protected override void OnResume()
	{
		base.OnResume();
		EvaluateFrontEnd();
		CameraManager.SetFrontendStandardCamera(false);
	}

	protected override void OnReset()
	{
		base.OnReset();
		// With ForceResurrect set, the flag is consumed and the remaining queue runs again.
		// Otherwise, when no run is active, listeners still get the finished event, because no
		// queue end will raise it.
		if (ForceResurrect)
		{
			ForceResurrect = false;
			EvaluateFrontEnd();
		}
		else
		{
			if (m_EvaluatePanels == null)
			{
				OnFinishedProcessingFrontEnd.AttemptInvoke();
			}
		}
	}

	private void OnMaintenanceStatusChanged(bool isInMaintenance)
	{
		// Entering maintenance is ignored. Leaving it rebuilds the list only if it is empty and
		// re-runs the queue, so steps that returned early during maintenance without removing
		// themselves get another chance.
		if (isInMaintenance)
		{
			return;
		}

		GenerateFEActionList();
		EvaluateFrontEnd();
	}

	private static void Cleanup()
	{
		FrontendController.ToggleAvakins(false);
		FrontendController.FrontEndAvatar.Animation.RemoveCustomDefaultAnimations();
		FrontendController.HideFrontendPetkin(false);

		// Undoes the subscription that ProcessShowFrontEnd adds, so SpawnUsers is not called while
		// the front end is hidden.
		FriendsManager.OnOnlineCountChanged -= FrontendController.SpawnUsers;
	}

	private void CreateActionDict()
	{
		// Built once per instance, so re-entering the state reuses the same delegate maps.
		if (m_FrontendCoroutineActions == null)
		{
			m_FrontendCoroutineActions = new Dictionary<FrontEndActions, Func<IEnumerator>>
			{
				{ FrontEndActions.OnDemandInitial, ProcessOnDemandInitial},
				{ FrontEndActions.DailyRewards, ProcessNewUserDailyRewards },
				{ FrontEndActions.DailyTasks, ProcessDailyTasks },
				{ FrontEndActions.AndroidTokenBackup, ProcessAndroidBackup },
				{ FrontEndActions.Store, ProcessStore },
				{ FrontEndActions.Changelog, ProcessChangelog },
				{ FrontEndActions.NewUserRegisterCoins, ProcessRegisterRewards },
				{ FrontEndActions.ApartmentOOD, ProcessApartments },
				{ FrontEndActions.OnDemandAppLaunch, ProcessOnDemandAppLaunch },
				{ FrontEndActions.ProcessAgeGate, ProcessAgeGate },
				{ FrontEndActions.EmailVerificationCheck, ProcessEmailVerificationCheck },
				{ FrontEndActions.ExitLoading, ProcessExitLoading },
				{ FrontEndActions.DeepLink, ProcessDeepLink },
				{ FrontEndActions.MarketFeed, ProcessMarketFeed },
				{ FrontEndActions.SubscriptionCheck, ProcessSubscriptionCheck },
				{ FrontEndActions.ForceBootupDeeplink, ProcessForceBootupDeeplink },
				{ FrontEndActions.FTUETodoList, ProcessFTUETodoList },
				{ FrontEndActions.FTUEAutoTravel, ProcessFTUEAutoTravel },
				{ FrontEndActions.FTUEAutoShow, ProcessFTUEAutoShow },
				{ FrontEndActions.FTUETutorial, ProcessFTUETutorial },
				{ FrontEndActions.PasswordReset, ProcessPasswordReset },
			};
		}

		if (m_FrontendActions == null)
		{
			m_FrontendActions = new Dictionary<FrontEndActions, Action>
			{
				{ FrontEndActions.Maintenance, ProcessMaintenance },
				{ FrontEndActions.AutoProfileTaker, ProcessAutoProfileTaker },
				{ FrontEndActions.ShowFrontEnd, ProcessShowFrontEnd },
				{ FrontEndActions.MarketFeedLoad, ProcessMarketFeedLoad },
			};
		}
	}

	private void GenerateFEActionList()
	{
		// A non-empty queue is kept as it is. Steps that removed themselves, for example Changelog
		// or NewUserRegisterCoins, stay removed until the queue is emptied, for instance by
		// ClearFrontEndActionQueue.
		if (m_FrontEndActionQueue == null || m_FrontEndActionQueue.Count <= 0)
		{
			// Tasks that require some web services to be resolved first
			// !!! Order is important !!!!!
			m_FrontEndActionQueue = new List<FrontEndActions>()
			{ 
				FrontEndActions.DeepLink,
				FrontEndActions.Maintenance,
				FrontEndActions.Store,
				FrontEndActions.NewUserRegisterCoins,
				FrontEndActions.AutoProfileTaker,
				FrontEndActions.SubscriptionCheck,
				FrontEndActions.ForceBootupDeeplink,
				FrontEndActions.FTUEAutoTravel,
				FrontEndActions.ExitLoading,
				FrontEndActions.FTUEAutoShow,
				FrontEndActions.ProcessAgeGate,
				FrontEndActions.PasswordReset,
				FrontEndActions.OnDemandInitial,
				FrontEndActions.MarketFeedLoad,
				FrontEndActions.DailyTasks,
				FrontEndActions.DailyRewards,
				FrontEndActions.Changelog,
				FrontEndActions.ApartmentOOD,
				FrontEndActions.ShowFrontEnd, 
				FrontEndActions.MarketFeed,
				FrontEndActions.OnDemandAppLaunch,
				FrontEndActions.FTUETutorial,
				FrontEndActions.FTUETodoList,
			};

			//Add Email Verification only if needed
			if (State_EmailVerificationSettings.CanShowEmailVerificationFrontEndScreen())
			{
				// Added after FTUETodoList, so when it is present it is always the last step.
				m_FrontEndActionQueue.Add(FrontEndActions.EmailVerificationCheck);
			}

			if (State_FTUETodoList.FeatureDisabled)
			{
				m_FrontEndActionQueue.Remove(FrontEndActions.FTUEAutoShow);
			}
			else
			{
				m_FrontEndActionQueue.Remove(FrontEndActions.FTUEAutoTravel);
			}
		}
	}

	private void EvaluateFrontEnd()
	{
		// Prevents overlapping runs, since m_EvaluatePanels is cleared only by
		// StopFrontendBlockingDeeplinks.
		if (m_EvaluatePanels == null)
		{
			if (m_FrontendRunner == null)
			{
				m_FrontendRunner = new GameObject("FrontEndRunner").AddComponent<FrontendRunner>();
			}
			
			m_EvaluatePanels = ProcessQueue();
			m_FrontendRunner.StartCoroutine(m_EvaluatePanels);
		}
	}

	private IEnumerator ProcessQueue()
	{
		FrontendBlockingDeeplinks = true;

		// The loop walks a copy, so steps can remove entries from m_FrontEndActionQueue mid-run;
		// those removals affect only later runs. For example, ProcessMarketFeedLoad removing
		// MarketFeed still leaves MarketFeed in this copy, so ProcessMarketFeed runs and rechecks
		// CanShowMarketFeed, which then returns false because AutoDisplay was turned off.
		List<FrontEndActions> tempQueue = new List<FrontEndActions>(m_FrontEndActionQueue);
		while (tempQueue.Count > 0)
		{
			// The coroutine map is checked first. Yielding the returned enumerator makes the
			// runner finish the nested step before the loop continues.
			if (m_FrontendCoroutineActions.ContainsKey(tempQueue[0]))
			{
				LogService.Log("Frontend Action: " + tempQueue[0]);
				var action = m_FrontendCoroutineActions[tempQueue[0]];
				if(action != null)
				{
					yield return action.Invoke();
				}
			}
			else if (m_FrontendActions.ContainsKey(tempQueue[0]))
			{
				// Plain actions finish synchronously, so the head is removed in the same frame.
				m_FrontendActions[tempQueue[0]].AttemptInvoke();
			}

			tempQueue.RemoveAt(0);
		}

		// Reached only when every step has run. A step that calls StopFrontendBlockingDeeplinks or
		// ClearFrontEndActionQueue stops this coroutine, so in that run the finished event and app
		// icon change are skipped.
		OnFinishedProcessingFrontEnd.AttemptInvoke();
		Services.ThemeManager.ChangeAppIcon();
		StopFrontendBlockingDeeplinks();
	}

	private static void LogPopupHandler(FrontEndActions type, string message, bool success)
	{
		// Successful steps log in green and skipped or failed steps in red, under the Hub tag.
		LogService.Log("Hub", ZString.Format("FE Process {0} : {1}", type, message), success ? Color.green : Color.red);
	}

	private IEnumerator ProcessNewUserDailyRewards()
	{
		// CanShowDailyReward removes this step in its false cases. Maintenance leaves it queued,
		// so a later run after maintenance tries again.
		if (Main.IsInMaintenance || !CanShowDailyReward())
		{
			LogPopupHandler(FrontEndActions.DailyRewards, "In Maintenance / New User / Seen before",  false);
			yield break;
		}

		// Sent each time the step passes its checks, whether or not a bonus is shown.
		Services.PushwooshNotificator.PostLoginEvent();
		LogPopupHandler(FrontEndActions.DailyRewards, "Processed",  true);

		// Missing bonus data removes the step for good. With data present, the step waits for the
		// bonus close callback, and only when a bonus is available.
		if (Services.Main.BonusData != null)
		{
			if (Services.Main.IsDailyBonusAvailable())
			{
				bool waitForFinish = false;

				Services.Main.ShowDailyBonus(() =>
				{
					waitForFinish = true;
				});

				while (!waitForFinish)
				{
					yield return null;
				}
			}
		}
		else
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.DailyRewards);
			LogPopupHandler(FrontEndActions.DailyRewards, "Error: Unable to open daily bonus (new or old) - check dailybonus web call for more details.",  false);
		}
	}

	/// <summary>
	/// Has a side effect: each false result also removes DailyRewards from the persistent queue, so
	/// the reward is not retried later in this session's queue.
	/// </summary>
	private bool CanShowDailyReward()
	{
		if (TutorialConfig.HideDailyCoins)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.DailyRewards);
			return false;
		}

		if (Services.TutorialManager.CanTriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend))
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.DailyRewards);
			return false;
		}

		return true;
	}

	private IEnumerator ProcessDeepLink()
	{
		LogPopupHandler(FrontEndActions.DeepLink, "Processed",  true);
		// Blocks every NUX queue for the length of this step. The decrement at the end pairs with
		// it on both branches.
		Services.NUXManager.IncrementBlock(NUXManager.eQueue.ALL);

		bool handled = false;

		// A pending link that is handled turns off feed auto-display and ends the queue run
		// through StopFrontendBlockingDeeplinks. Links containing the area prefix do not exit the
		// loading screen here.
		if (DeepLinkingService.IsPendingDeepLinkConsume())
		{
			handled = DeepLinkingService.ProcessDeepLink();
			if (handled)
			{
				FeedManager.AutoDisplay = false;
				if (!DeepLinkingService.DeepLinkURL.Contains("avakinlife://area/"))
				{
					Services.Main.ExitLoading();
				}
				StopFrontendBlockingDeeplinks();
			}
		}

		// When no link was handled, challenge popups are locked until
		// StopFrontendBlockingDeeplinks clears the lock, and the front-end scene is loaded with
		// the player moved to the dressing room on callback.
		if (!handled)
		{
			ChallengeManager.LockChallengePopups = true;
			if (Services.Ref.EnhancedGraphicsController.Exists)
			{
				EnhancedGraphicsController.OnSceneChanged("frontend");
				EnhancedGraphicsController.AttemptAttachFocusTarget();
			}

			FrontendController.LoadScene((status) =>
			{
				Services.Main.MovePlayerControllerToDressingRoom();
			});
		}

		Services.NUXManager.DecrementBlock(NUXManager.eQueue.ALL);
		// DeepLink never removes itself, so this runs again, with the unlock, on every evaluation.
		DeepLinkingService.UnLock(Services.Main);
		yield break;
	}

	/// <summary>
	/// Static and safe to call repeatedly. It stops the running queue coroutine if any, clears the
	/// guard so EvaluateFrontEnd can start again, and releases the challenge popup lock set in
	/// ProcessDeepLink.
	/// </summary>
	private static void StopFrontendBlockingDeeplinks()
	{
		if (m_EvaluatePanels != null) { m_FrontendRunner.StopCoroutine(m_EvaluatePanels); }

		m_EvaluatePanels = null;
		FrontendBlockingDeeplinks = false;
		ChallengeManager.LockChallengePopups = false;
	}

	private void ClearFrontEndActionQueue()
	{
		StopFrontendBlockingDeeplinks();

		// Emptying the list makes the next GenerateFEActionList build the full list again.
		m_FrontEndActionQueue.Clear();
	}

	private IEnumerator ProcessAndroidBackup()
	{
		// Maintenance returns before the removal below, so the backup is tried on a later run.
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		LogPopupHandler(FrontEndActions.AndroidTokenBackup, "Processed",  true);
		m_FrontEndActionQueue.Remove(FrontEndActions.AndroidTokenBackup);

		if (Keychain.IsExternalStorageAvailable())
		{
			if (Services.LoginHandler.HasValidGARRAREXData) // If no data, now is legacy signup, and we don't want to back that up.
			{
				yield return BackupGARRAREXTokenCoroutine();
			}
			else
			{
				LogService.LogWarning("Unable to backup GARRAREX token. No token available, implies legacy signup.");
			}
		}
		else
		{
			LogPopupHandler(FrontEndActions.AndroidTokenBackup, "No Storeage",  false);
			LogService.LogWarning("Unable to backup GARRAREX token. Storage isn't available.");
		}
	}

	private IEnumerator BackupGARRAREXTokenCoroutine()
	{
		// Resets both flags so each backup attempt starts a fresh permission dialogue. The loop
		// below ends only when some path calls ExitPermissionsCoroutine.
		m_CheckingPermissions = true;
		m_ShownExplain = false;
		RequestPermissions();

		while (m_CheckingPermissions)
		{
			yield return null;
		}
	}

	private void PermissionResponse(PermissionProvider.eState state)
	{
		// Granted, NeverAskAgain when already recorded, Cancel on the popups, and any unlisted
		// state end the wait. Denied and Explain show popups whose buttons call RequestPermissions
		// again.
		switch (state)
		{
			case PermissionProvider.eState.Granted:
			{
				if (m_NeverAskPopup != null)
				{
					UIManager.Pop(m_NeverAskPopup);
					m_NeverAskPopup = null;
				}
				Services.LoginHandler.SaveGARRAREXTokenToBackup();
				ExitPermissionsCoroutine();
			}
				break;
			case PermissionProvider.eState.Denied:
				ShowPermissionWriteDeniedPopup();

				break;
			case PermissionProvider.eState.NeverAskAgain:
			{
				// If the permission was never before denied, show the settings popup. Otherwise do not bother the player any more
				// This prevents the player from having to accept many pointless popups every time they enter the back door of the game
				var lastPermissionState = PlayerPrefManager.GetInt(PlayerPrefKeys.WritePermission, 0);
				if (lastPermissionState != (int) PermissionProvider.eState.NeverAskAgain)
				{
					ShowPermissionWriteDoNotAskPopup();
				}
				else
				{
					ExitPermissionsCoroutine();
				}
			}
				break;
			case PermissionProvider.eState.Explain:

				ShowPermissionWriteReasonPopup();

				break;
			default:
			{
				ExitPermissionsCoroutine();
			}
				break;
		}

		// Stored after the switch, so the NeverAskAgain branch and RequestPermissions always read
		// the previous response, not this one.
		PlayerPrefManager.Set(PlayerPrefKeys.WritePermission, (int) state);
	}

	private void ShowPermissionWriteDoNotAskPopup()
	{
		var data = PopupDataFactory.GetMessage(
			string.Empty,
			Localisation.GetText("PermissionWriteDoNotAsk_NonScopedStorage"),
			LocalisationKeys.Settings.Localise(),
			() =>
			{
				// Waits for the player to come back from the OS settings and then re-requests. A
				// grant there reaches the Granted branch, which pops this popup.
				PermissionProvider.Instance.ShowSettingsAndWait(RequestPermissions);
			}, LocalisationKeys.Cancel.Localise(),
			() =>
			{
				ExitPermissionsCoroutine();
				UIManager.Pop(m_NeverAskPopup);
			}, centerTextReferences: false);

		// Disable auto-dismiss on the PushwooshPopup. This keeps the popup active in the white room until we get a callback that they User has returned and the popup is closed by us
		data.AutoDismiss = false;

		// Kept so the Granted branch can close it, since auto-dismiss is off.
		m_NeverAskPopup = PopupController.Show(data);
	}

	private void ShowPermissionWriteDeniedPopup()
	{
		// One button re-requests the permission and the other ends the wait via
		// ExitPermissionsCoroutine.
		PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, "",
			Localisation.GetText("PermissionWriteDenied_NonScopedStorage"), RequestPermissions, ExitPermissionsCoroutine);
	}

	private void ShowPermissionWriteReasonPopup()
	{
		// The only button re-requests. m_ShownExplain is set so the provider request that follows
		// is told the reason was shown.
		PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, "",
			Localisation.GetText("PermissionWriteReason_NonScopedStorage"), RequestPermissions);

		m_ShownExplain = true;
	}

	private void RequestPermissions()
	{
		var lastPermissionState = PlayerPrefManager.GetInt(PlayerPrefKeys.WritePermission);
		// On a stored Init state with Android API level 23 or higher, an Explain response is
		// synthesized first. PermissionResponse then stores Explain, so when the reason popup's
		// button calls back here the real provider request is made.
		if (lastPermissionState == (int) PermissionProvider.eState.Init &&
		    DeviceIdentifier.GetAndroidAPILevel() >= 23)
		{
			PermissionResponse(PermissionProvider.eState.Explain);
		}
		else
		{
			Permission.PermissionProvider.Instance.RequestPermission(PermissionResponse, m_ShownExplain, Permission.PermissionProvider.ePermission.WRITE_EXTERNAL_STORAGE);
		}
	}

	private void ExitPermissionsCoroutine()
	{
		m_CheckingPermissions = false;
	}

	private void ProcessMaintenance()
	{
		// While in maintenance the step stays queued. Otherwise it removes itself and unregisters
		// any maintenance registration id saved in player prefs.
		if (Main.IsInMaintenance)
		{
			return;
		}

		LogPopupHandler(FrontEndActions.Maintenance, "Processed",  true);
		m_FrontEndActionQueue.Remove(FrontEndActions.Maintenance);

		string maintenanceId = PlayerPrefManager.GetString(PlayerPrefKeys.MaintenanceRegistration);

		if (!string.IsNullOrEmpty(maintenanceId))
		{
			if (!string.IsNullOrEmpty(Services.PushwooshNotificator.PushToken))
			{
				UnregisterMaintenance(maintenanceId, Services.PushwooshNotificator.PushToken);
			}
			else
			{
				LogService.Log("Maintenance - Push token not available, waiting for Pushwoosh.");
				// With no push token yet, unregistering is deferred until the push-token event
				// delivers one.
				PushwooshNotificator.PushTokenChangedEventHandler += OnPushTokenChanged;
			}
		}
	}

	private static void OnPushTokenChanged(string pushToken)
	{
		// An empty token is logged, and the handler stays subscribed for the next token event.
		if (string.IsNullOrEmpty(pushToken))
		{
			LogService.LogError("Maintenance - Empty push token received.");
			return;
		}

		// Unsubscribe now, so the handler runs at most once per subscription.
		PushwooshNotificator.PushTokenChangedEventHandler -= OnPushTokenChanged;

		// Re-read at event time, because UnregisterMaintenance deletes the key; an id that is gone
		// by then is only logged.
		string maintenanceId = PlayerPrefManager.GetString(PlayerPrefKeys.MaintenanceRegistration);

		if (string.IsNullOrEmpty(maintenanceId))
		{
			LogService.LogError("Maintenance - Don't have a maintenance ID any more.");
			return;
		}

		UnregisterMaintenance(maintenanceId, pushToken);
	}

	private static void UnregisterMaintenance(string maintenanceID, string pushToken)
	{
		LogService.Log("Maintenance - Received a push token, unregistering from push tokens.");

		// The saved id is deleted before the request is sent, so later runs do not send it again
		// even if this request fails.
		PlayerPrefManager.Delete(PlayerPrefKeys.MaintenanceRegistration);

		var request = WebServices.MaintenanceUnRegister(maintenanceID, pushToken);
		// The id travels with the request so the completion handler can log which registration was
		// removed.
		request.AdditionalData = maintenanceID;
		request.OnFinished += OnMaintenanceUnregisterFinished;
	}

	private static void OnMaintenanceUnregisterFinished(IWebRequest request)
	{
		// Only a 204 status counts as success. Any other status is logged together with the first
		// server error.
		if (request.StatusCode == 204)
		{
			string maintenanceID = (string) request.AdditionalData;
			LogService.Log("Maintenance - Successfully unregistered from maintenance ID {0}.", maintenanceID);
		}
		else
		{
			string serverError = request.ExtractFirstResponseError();
			LogService.LogError(ZString.Format("Maintenance - Unable to unregister for maintenance: {0} - {1}", request.StatusCode, serverError));
		}
	}

	private IEnumerator ProcessRegisterRewards()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}
			
		// Removed before the checks, so this runs at most once per queue build.
		m_FrontEndActionQueue.Remove(FrontEndActions.NewUserRegisterCoins);

		if (ChallengeManager.IsChallengeComplete("avakin_new_user_register_coin"))
		{
			LogPopupHandler(FrontEndActions.NewUserRegisterCoins, "Already Claimed",  true);
			yield break;
		}

		if (!GameStartPopupConfig.CanProcessNewUserReward())
		{
			LogPopupHandler(FrontEndActions.NewUserRegisterCoins, "Claim Reward Disabled",  true);
			yield break;
		}

		LogPopupHandler(FrontEndActions.NewUserRegisterCoins, "Processed",  true);

		IWebRequest request = WebServices.RewardListDetails(
			new string[] { "avakin_new_user_register_coin" },
			true);

		// Waits for the reward details. A failed or empty response pushes nothing, and the wait
		// below ends at once.
		yield return request.WaitForCompletionEnumerator();

		var data = request.ResponseData;
		if (data != null && data.Count > 0 &&
		    request.ResponseStatus == WebRequestStatus.Success &&
		    request.ResponseData.GetValidEntry("rewards", out Dictionary<string, object>[] response))
		{
			// Only the first entry of the rewards array is used.
			Reward rewardData = new Reward(response[0]);

			Services.GameStateManager.Push<State_NewUserReward>(rewardData);
		}

		// One frame passes so the pushed state is on the stack before the wait checks for its
		// removal.
		yield return null;

		yield return new WaitUntil(() => { return !Services.GameStateManager.HasState<State_NewUserReward>(); });
	}

	private IEnumerator ProcessStore()
	{
		LogPopupHandler(FrontEndActions.Store, "Processed",  true);
		// Stays queued, so every run waits here while a store award is on screen.
		if (StoreFront.IsAwardDisplayed)
		{
			yield return new WaitUntil(() => { return !StoreFront.IsAwardDisplayed; });
		}
	}

	private IEnumerator ProcessForceBootupDeeplink()
	{
		LogPopupHandler(FrontEndActions.ForceBootupDeeplink, "Processed", true);

		if (TutorialConfig.IsBootDeeplinkDisabled)
		{
			LogService.Log("Force Boot Deeplink is disabled by tutorial.");
			ForceBootupDeeplink = string.Empty;
		}

		m_FrontEndActionQueue.Remove(FrontEndActions.ForceBootupDeeplink);

		if (!string.IsNullOrEmpty(ForceBootupDeeplink))
		{
			// The flag is lowered before the link is handed to async processing. The inline
			// ProcessDeepLink that follows may then end the queue run if the link is handled.
			FrontendBlockingDeeplinks = false;
			DeepLinkingService.ProcessDeepLinkAsync(ForceBootupDeeplink, true);
			ForceBootupDeeplink = string.Empty;

			yield return ProcessDeepLink();
		}
	}

	private IEnumerator ProcessSubscriptionCheck()
	{
		// Disabled subscriptions remove the step. Enabled ones keep it queued and wait on the
		// claim future, if one is returned.
		if (!RestrictedEntries.SubscriptionSettings.Enabled)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.SubscriptionCheck);
			yield break;
		}

		var future = StoreFront.IAPSubscription.ProcessSubscribedClaimRewards();
		if (future != null)
		{
			yield return new WaitUntil(() => { return future.IsDone; });
		}
	}

	private IEnumerator ProcessDailyTasks()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		if (!CanShowDailyTasks())
		{
			LogPopupHandler(FrontEndActions.DailyTasks, "Daily Tasks Auto Show Disabled", false);
			yield break;
		}

		// Example: at a steady 60 frames per second the loop polls about 300 frames before
		// elapsedTime reaches 5 and the wait gives up.
		if (!DailyTasksReady)
		{
			// Need to wait for daily tasks to be ready, max 5 seconds
			// DailyTasksReady may be false for 2 reasons: Web call is still in process, there's some errors
			const float MAX_WAIT_TIME = 5f;
			float elapsedTime = 0f;
			
			UIManager.PushSpinner("daily_tasks");
			while (!DailyTasksReady && elapsedTime < MAX_WAIT_TIME)
			{
				yield return null;
				elapsedTime += Time.deltaTime;
			}
			UIManager.PopSpinner("daily_tasks");
			
			if (!DailyTasksReady) // Task not ready after MAX_WAIT_TIME, just skip this.
			{
				LogPopupHandler(FrontEndActions.DailyTasks, "Daily Tasks loading timeout", false);
				
				// Setting ViewedDailyTasks makes CanShowDailyTasks false for later runs, so the
				// timeout is not repeated.
				TaskManager.ViewedDailyTasks = true; // Mark as Viewed, so there will be no more tasks until the next session
				yield break;
			}
			LogService.Log($"Daily Tasks - Waited {elapsedTime} seconds for daily tasks to be ready.");
		}
		
		if (TaskManager.AreAllDailyTasksClaimed())
		{
			LogPopupHandler(FrontEndActions.DailyTasks, "All Daily Tasks Claimed", false);
			TaskManager.ViewedDailyTasks = true;
			yield break;
		}

		LogPopupHandler(FrontEndActions.DailyTasks, "Processed",true);

		// The frame yield lets the pushed state register before the wait polls for its removal.
		Services.GameStateManager.Push<State_DailyTask>();

		yield return null;

		yield return new WaitUntil(() => !Services.GameStateManager.HasState<State_DailyTask>());
	}

	private bool CanShowDailyTasks()
	{
		// Only the NUX case removes the step. The other false cases leave it queued so a later run
		// checks again.
		if (Services.TutorialManager.CanTriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend))
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.DailyTasks);
			return false;
		}

		if (State_FTUETodoList.ShowFrontendButton)
		{
			return false;
		}

		if (Services.GameStateManager.HasState<State_BeginTraveling>())
		{
			return false;
		}

		if (TaskManager.ViewedDailyTasks)
		{
			return false;
		}

		if (!GameStartPopupConfig.CanShowDailyTasks())
		{
			return false;
		}

		if (Services.Configuration.GetValue("dev.quick_entry", out bool quickEntry) && quickEntry)
		{
			return false;
		}

		return true;
	}

	private IEnumerator ProcessChangelog()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		// Removed after the maintenance check, so the changelog is considered once per queue
		// build.
		m_FrontEndActionQueue.Remove(FrontEndActions.Changelog);

		if (!CanShowChangeLog()) yield break;

		// Shown only when the client reports an update this launch. Otherwise the stored
		// update-available string is logged.
		if (Client.HasUpdatedThisLaunch())
		{
			LogPopupHandler(FrontEndActions.Changelog, "Processed",true);

			Services.GameStateManager.Push<State_Changelog>();

			yield return null;

			yield return new WaitUntil(() => { return !Services.GameStateManager.HasState<State_Changelog>(); });
		}
		else
		{
			LogPopupHandler(FrontEndActions.Changelog, "ChangeLogs - Seen Before : " + PlayerPrefManager.GetString(PlayerPrefKeys.UpdateAvailable), false);
		}
	}

	private static bool CanShowChangeLog()
	{
		// The dev.quick_entry config flag, new accounts and a pending front-end NUX all suppress
		// the changelog.
		if (Services.Configuration.GetValue("dev.quick_entry", out bool value) && value)
		{
			return false;
		}

		if (Services.User.NewAccount || Services.TutorialManager.CanTriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend))
		{
			return false;
		}

		return true;
	}

	private IEnumerator ProcessOnDemandInitial()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		// We never want nuX to triggere before this has appeared
		if (Services.User.NewAccount || IsFTUETutorialActive())
		{
			LogPopupHandler(FrontEndActions.OnDemandInitial, "Disabled - Tutorial is Active", false);
			m_FrontEndActionQueue.Remove(FrontEndActions.OnDemandInitial);
			yield break;
		}

		// Waits with no time limit until the on-demand content has loaded.
		yield return new WaitUntil(() => Services.Main.OnDemandManager.IsLoaded);
		FrontendBlockingDeeplinks = false; // We don't want to block this because it is blocking resurrection
		LogPopupHandler(FrontEndActions.OnDemandInitial, "Processed", true);
		Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.Initial);

		yield return new WaitUntil(() => { return !UIManager.IsActive<Panel_OnDemand>(); });
		// Blocking is restored once the placement panel closes, and the step removes itself so the
		// placement shows once per queue build.
		FrontendBlockingDeeplinks = true;

		m_FrontEndActionQueue.Remove(FrontEndActions.OnDemandInitial);
	}

	private IEnumerator ProcessOnDemandAppLaunch()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		// We never want nuX to triggere before this has appeared
		if (Services.User.NewAccount || IsFTUETutorialActive())
		{
			LogPopupHandler(FrontEndActions.OnDemandAppLaunch, "Disabled - Tutorial is Active", false);
			// New accounts and an active FTUE remove this step, so it is not retried in later
			// runs.
			m_FrontEndActionQueue.Remove(FrontEndActions.OnDemandAppLaunch);
			yield break;
		}

		yield return new WaitUntil(() => Services.Main.OnDemandManager.IsLoaded); // We want to wait a little extra here, because it can be blocked by a daily display

		LogPopupHandler(FrontEndActions.OnDemandAppLaunch, "Processed", true);
		// Unlike the initial placement, it does not wait for the panel to close before the queue
		// moves on.
		Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.AppLaunch);

		// Don't need to block, as nothing is following
		m_FrontEndActionQueue.Remove(FrontEndActions.OnDemandAppLaunch);
	}

	private IEnumerator ProcessApartments()
	{
		if (Main.IsInMaintenance || Services.Apartment == null)
		{
			yield break;
		}

		LogPopupHandler(FrontEndActions.ApartmentOOD, "Processed", true);
		while(true)
		{
			// Each pass fetches the next apartment needing a reset, saves it with resetToPrivate
			// false, and waits for the popup's confirm. The loop ends when no header or no shop
			// item is returned.
			HeaderData data = OwnedApartments.GetHeaderDataForResetApartments();
			if (data == null || data.shopItem == null)
				break;
			
			bool resetApartment = true;
			data.resetToPrivate = false;
			WebServices.AreaSave(data);
			
			// This will display one at a time, but they programmed the web call to such
			// that there can only be one reset or ood result returned
			PopupController.ShowPicture(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("Apartment"), Localisation.GetText("ApartmentInactivity"), data.shopItem.GetThumbnailURL(), () =>
			{
				resetApartment = false;
			});
			yield return new WaitUntil(() => { return !resetApartment; });
		}
		// Reached only after every reset apartment has been shown.
		m_FrontEndActionQueue.Remove(FrontEndActions.ApartmentOOD);
	}

	private IEnumerator ProcessIOS()
	{
		if(Main.IsInMaintenance)
		{
			yield break;
		}

		LogPopupHandler(FrontEndActions.IOSIDFA, "Processed",  true);
		m_FrontEndActionQueue.Remove(FrontEndActions.IOSIDFA);

		if(!AdvertisingIdHandler.HasValidAdvertisingID && Panel_IDFAPopup.CanShow())
		{
			UIManager.Push<Panel_IDFAPopup>();
			yield return new WaitUntil(() => { return !UIManager.GetActive<Panel_IDFAPopup>(); });
		}
	}

	private void ProcessMarketFeedLoad()
	{
		// Removed at once. When loading is not possible, the display step is dropped and
		// auto-display is turned off as well.
		m_FrontEndActionQueue.Remove(FrontEndActions.MarketFeedLoad);

		if (CanShowMarketFeed() && Services.FeedManager.CanLoad)
		{
			// Loading is started without waiting, and ProcessMarketFeed later checks whether it
			// has finished.
			Services.FeedManager.LoadConfiguration(Services.Main.UserData).Forget();
		}
		else
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.MarketFeed);
			FeedManager.AutoDisplay = false;
		}
	}

	private IEnumerator ProcessMarketFeed()
	{
		if(Main.IsInMaintenance)
		{
			yield break;
		}

		if (!CanShowMarketFeed())
		{
			LogPopupHandler(FrontEndActions.MarketFeed, "Disabled", false);
			yield break;
		}

		LogPopupHandler(FrontEndActions.MarketFeed, "Processed", true);

		// If the feed has not reached LOADED by now, nothing is shown, but the step is still
		// removed and auto-display turned off below.
		if (Services.FeedManager.Loaded == FeedManager.eLoaded.LOADED) 
		{
			if(Services.GameStateManager.GetCurrentState<State_MarketFeed>() == null)
			{
				LogPopupHandler(FrontEndActions.MarketFeed, "Show", true);
				// After a short delay the feed is pushed as an overlay, but only when one is not
				// already current.
				yield return new WaitForSeconds(0.2f);
				Services.GameStateManager.Push<State_MarketFeed>(new State_MarketFeed.StateData(){m_ShowContinueButton = true, Scope = "frontend"}, GARRAREX.StateMachine.PushState.Overlay);
			}

			yield return null;
			// The wait ends when no market feed state is current, whether it was pushed here or
			// already present.
			yield return new WaitUntil(() => { return Services.GameStateManager.GetCurrentState<State_MarketFeed>() == null; });
		}

		m_FrontEndActionQueue.Remove(FrontEndActions.MarketFeed);
		FeedManager.AutoDisplay = false;
	}

	private bool CanShowMarketFeed()
	{
		// Every false result also removes MarketFeed from the persistent queue.
		if (Services.User.NewAccount || !FeedManager.AutoDisplay)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.MarketFeed);
			return false;
		}

		if (Services.TutorialManager.CanTriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend))
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.MarketFeed);
			return false;
		}

		if(Services.Configuration.GetValue("dev.quick_entry", out bool value) && value)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.MarketFeed);
			return false;
		}

		return true;
	}

	private IEnumerator ProcessReferral()
	{
		yield break;
	}

	private IEnumerator ProcessAgeGate()
	{
		// With no age gate requested the step is removed. Missing age consent data returns without
		// removal, so a later run retries.
		if (!GDPRDataHandler.ShowAgeGateAtLogin)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.ProcessAgeGate);
			yield break;
		}

		if (GDPRDataHandler.ConsentData == null || !GDPRDataHandler.ConsentData.TryGetValue("age", out var ageConsent))
		{
			yield break;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		var data = new Data_Consent
		{
			ConsentTypes = GDPRDataHandler.ConsentData,
			Consent = new KeyValuePair<string, Consent>("age", ageConsent),
			IsNewUser = false,
			EnableBackButton = false,
			ContinueAction = (forceAgeConsent, extraData) =>
			{
				Handle().Forget();

				// Runs after the player continues. If both entries are present, request ends up
				// holding the claimed-age call, so only that one is awaited and checked.
				async UniTask Handle()
				{
					IWebRequest request = null;
					
					if (extraData.GetValidEntry("dob", out long dob))
					{
						request = WebServices.ProfileSet(new WebServices.ProfileSetData
						{
							DateOfBirth = dob
						});
					}

					if (extraData.GetValidEntry("claimed_age", out int claimedAge))
					{
						request = WebServices.ProfileSet(new WebServices.ProfileSetData
						{
							ClaimedAge = claimedAge
						});
					}

					if (request != null)
					{
						await request.ToUniTask();
						
						if (request.ResponseStatus != WebRequestStatus.Success)
						{
							LogService.LogError($"Failed to save age data: {request.StatusCode} - {request.ExtractFirstResponseError()}");
						}
						else
						{
							request.ResponseData.GetValidEntry("user", out Dictionary<string, object> params_);
							Services.User.ProcessAgeData(params_);
						}
					}

					// Runs whether or not the save succeeded, so the gate is cleared and popped,
					// which ends the wait loop below.
					GDPRDataHandler.DeletePlayerDOB();
					GDPRDataHandler.ShowAgeGateAtLogin = false;
					Services.GameStateManager.PopExact<State_AgeGating>();
				}
			}
		};

		// The top bar is hidden under this key while the gate is up and shown again under the same
		// key afterwards.
		UIManager.TopBarManager.ToggleVisiblity("age_gating", false);

		Services.GameStateManager.Push<State_AgeGating>(data, GARRAREX.StateMachine.PushState.Exclusive);

		// One frame passes so HasState sees the pushed gate before the loop starts polling.
		yield return null;

		while (Services.GameStateManager.HasState<State_AgeGating>())
		{
			yield return null;
		}

		UIManager.TopBarManager.ToggleVisiblity("age_gating", true);
		
		m_FrontEndActionQueue.Remove(FrontEndActions.ProcessAgeGate);
		
	}
	
	private IEnumerator ProcessEmailVerificationCheck()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		// An active tutorial prompt, a disabled feature, or a missing or non-auto-show config each
		// remove the step without showing it.
		if (State_FTUETodoList.ShowTutorialPrompt)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.EmailVerificationCheck);
			yield break;
		}
		
		if (State_EmailVerificationSettings.FeatureDisabled)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.EmailVerificationCheck);
			yield break;
		}

		var config = EmailVerificationRewardsConfig.GetConfig();
		
		if (config == null || !config.Frontend.AutoShow)
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.EmailVerificationCheck);
			yield break;
		}

		Services.GameStateManager.Push<State_EmailVerificationSettings>(config.Frontend.DisplaySecurityInfo);

		yield return null;

		yield return new WaitUntil(() => Services.GameStateManager.GetCurrentState<State_EmailVerificationSettings>() == null);
		
		// Marked as shown after the screen closes, and then removed from the queue.
		State_EmailVerificationSettings.HasShownEmailVerificationFrontEndScreen();
		m_FrontEndActionQueue.Remove(FrontEndActions.EmailVerificationCheck);
	}

	private IEnumerator ProcessExitLoading()
	{
		LogPopupHandler(FrontEndActions.ExitLoading, "Processed",  true);
		// A zero-second wait still yields at least one frame before the loading screen is exited.
		// Travel in progress skips the exit.
		yield return new WaitForSeconds(0);
		if (!Services.GameStateManager.HasState<State_BeginTraveling>()) { Services.Main.ExitLoading(); }
	}

	private void ProcessAutoProfileTaker()
	{
		LogPopupHandler(FrontEndActions.AutoProfileTaker, "Processed",  true);

		// Runs once, with the front-end avatar as the portrait subject.
		Services.AutoPortraitTaker.TakeAutoPhoto(FrontendController.FrontEndAvatar);
		m_FrontEndActionQueue.Remove(FrontEndActions.AutoProfileTaker);
	}

	private void ProcessShowFrontEnd()
	{
		LogPopupHandler(FrontEndActions.ShowFrontEnd, "Processed",  true);

		// Stays queued, so every run re-pushes the display sub-state when the state is ready.
		// Removing and re-adding the handler keeps exactly one SpawnUsers subscription.
		if (Internal == InternalState.READY)
		{
			States.Login.UsercentricsHelper.ResurfaceTest();

			m_StateMachine.Push<State_FrontEndDisplay>();
			FrontendController.FrontEndAvatar.Animation.UpdateCustomDefaultAnimationsFromConfig();
			FrontendController.SpawnUsers(0);
			FriendsManager.OnOnlineCountChanged -= FrontendController.SpawnUsers;
			FriendsManager.OnOnlineCountChanged += FrontendController.SpawnUsers;
			FrontendController.RefreshPetkin();
			FrontendController.ShowFrontendPetkin();
		}
	}

	private IEnumerator ProcessPasswordReset()
	{
		m_FrontEndActionQueue.Remove(FrontEndActions.PasswordReset);

		var settings = Services.Main.Settings();

		// The settings flag is cleared before the NUX opens, so the sign-in prompt appears only
		// once for a given password change.
		if (settings != null && settings.Count > 0 && settings.GetValidEntry("password_updated", out bool passwordSuccess, false) && passwordSuccess)
		{
			Services.Main.SaveSettingsData("password_updated", null);
			Services.NUXManager.OpenNUX("PasswordResetSignIn");
		}

		yield break;
	}

	private IEnumerator ProcessFTUEAutoTravel()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}

		// Deeplink on load to travel if FTUE tutorial is incomplete and TodoList is disabled.
		m_FrontEndActionQueue.Remove(FrontEndActions.FTUEAutoTravel);

		if (!Services.TutorialManager.HasAllCompleted(TutorialManager.InSceneTutorialNUX) && State_FTUETodoList.FeatureDisabled)
		{
			string deeplink = TutorialConfig.GetInSceneDeeplink();
			if (string.IsNullOrEmpty(deeplink))
			{
				DebugAssert.Message("Error - missing plaza deeplink for FTUE auto travel.");
				yield break;
			}

			// Clearing the queue also stops the run, and the next GenerateFEActionList rebuilds
			// the full list.
			ClearFrontEndActionQueue();
			DeepLinkingService.ProcessDeepLinkAsync(deeplink, true);
		}
	}

	private IEnumerator ProcessFTUEAutoShow()
	{
		if (Main.IsInMaintenance)
		{
			yield break;
		}
		
		m_FrontEndActionQueue.Remove(FrontEndActions.FTUEAutoShow);

		if (!Services.TutorialManager.HasAllCompleted(TutorialManager.InSceneTutorialNUX) && !State_FTUETodoList.FeatureDisabled)
		{
			// The reset result is only logged. Availability is checked on its own line.
			if (State_FTUETodoList.RestTutorialFTUE())
			{
				LogPopupHandler(FrontEndActions.FTUEAutoShow, "Reset",  true);
			}

			if (State_FTUETodoList.IsTutorialAvailable())
			{
				LogPopupHandler(FrontEndActions.FTUEAutoShow, "Processing", true);
				Services.GameStateManager.Push<State_FTUETodoList>();
				StopFrontendBlockingDeeplinks();
			}
			else
			{
				LogPopupHandler(FrontEndActions.FTUEAutoShow, "Already Actioned",  false);
			}
		}
	}

	private IEnumerator ProcessFTUETutorial()
	{
		LogPopupHandler(FrontEndActions.FTUETutorial, "Processed",  true);

		// A pending deeplink leaves the step queued so a later run tries again.
		if (DeepLinkingService.IsPendingDeepLinkConsume())
		{
			yield break;
		}

		if (!Services.TutorialManager.CanTriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend))
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.FTUETutorial);
			yield break;
		}

		bool waitForFinish = false;

		Services.TutorialManager.TriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend, () =>
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.FTUETutorial);
			m_FrontEndActionQueue.Remove(FrontEndActions.FTUETodoList);

			waitForFinish = true;
		});

		while (!waitForFinish)
		{
			yield return null;
		}
		

		// Ends the run after the tutorial, so later steps wait for the next evaluation.
		StopFrontendBlockingDeeplinks();
	}

	private IEnumerator ProcessFTUETodoList()
	{
		LogPopupHandler(FrontEndActions.FTUETodoList, "Processing", true);

		// The step stays queued while the prompt flag is set, so later runs show the NUX again. It
		// is removed only once the flag is clear.
		if (State_FTUETodoList.ShowTutorialPrompt)
		{
			// Enforce a delay for adequate handling of deeplink, show a pop up when dialog box is in async operation
			if (DeepLinkingService.IsPendingDeepLinkConsume()) { yield break; }

			yield return new WaitForSeconds(State_FTUETodoList.PopupDelay);

			// If the state is no longer ready after the delay, the run ends without showing
			// anything.
			if (Internal != InternalState.READY)
			{
				StopFrontendBlockingDeeplinks();

				yield break;
			}

			if (CanTodoNUXShowPopup())
			{
				bool wait = true;

				ShowFTUETodoListNUX(() =>
				{
					wait = false;
				});

				while (wait)
				{
					yield return null;
				}
			}
		}
		else
		{
			m_FrontEndActionQueue.Remove(FrontEndActions.FTUETodoList);
		}
	}

	// It's messy to add checks this way, however a backup to ensure NUX is not conflicting with another process/panel
	private static bool CanTodoNUXShowPopup()
	{
		// True only when none of the listed states is on the stack and the market feed panel is
		// not active.
		return !Services.GameStateManager.HasState<State_FTUETodoList>() &&
		       !Services.GameStateManager.HasState<State_Settings>() &&
		       !Services.GameStateManager.HasState<State_MysteryBox>() &&
		       !Services.GameStateManager.HasState<State_EarnCoins>() &&
		       !Services.GameStateManager.HasState<State_BuildMachine>() &&
		       !UIManager.GetActive<Panel_MarketFeed>();
	}

	private static void ShowFTUETodoListNUX(Action onClosed = null)
	{
		// The body text depends on whether the player has ever answered the prompt; a stage of
		// None uses the first-time text.
		SpeechData data = new SpeechData(SpeechData.eSpeechType.Generic,
			Services.User.FTUETodoListTutorialStage == State_FTUETodoList.TutorialStage.None
				? LocalisationKeys.FtueTodoNuxBodyNone.Localise()
				: LocalisationKeys.FtueTodoNuxBodyAccepted.Localise(),
			"NUX2_Welcome_Tour")
		{
			OnAccept = () =>
			{
				UIManager.Pop<Panel_Speech>(true);
				if (Services.User.FTUETodoListTutorialStage != State_FTUETodoList.TutorialStage.Accepted)
				{
					Services.User.FTUETodoListTutorialStage = State_FTUETodoList.TutorialStage.Accepted;
					Services.User.FTUETodoLastAccessSession = Services.UserStats.SessionCount;
					Services.User.UpdateFTUETodoListWebCall();
				}

				Services.GameStateManager.Push<State_FTUETodoList>(onClosed);
			},
			OnDecline = () =>
			{
				// Decline calls onClosed at once, which ends the wait in ProcessFTUETodoList.
				onClosed.AttemptInvoke();
				UIManager.Pop<Panel_Speech>(true);
				if (Services.User.FTUETodoListTutorialStage != State_FTUETodoList.TutorialStage.Declined)
				{
					Services.User.FTUETodoListTutorialStage = State_FTUETodoList.TutorialStage.Declined;
					Services.User.UpdateFTUETodoListWebCall();
				}

				
			}
		};

		// Use a different message if it is the first time showing this 
		if (Services.User.FTUETodoListTutorialStage == State_FTUETodoList.TutorialStage.None)
		{
			data.TitleText = LocalisationKeys.WelcomeToAvakin.Localise();
		}

		data.AcceptButtonText = LocalisationKeys.Yes.Localise();
		data.DeclineButtonText = LocalisationKeys.No.Localise();

		var panel = UIManager.Push<Panel_Speech>();
		panel.Setup(data);
		panel.OverlayClickEnabled = false;
	}

	private static bool IsFTUETutorialActive()
	{
		if (Services.TutorialManager.CanTriggerNUX(Tutorial.TutorialManager.TutorialNUX.NUX_Frontend))
		{
			LogService.Log("FTUE Tutorial is active");
			return true;
		}

		if (State_FTUETodoList.ShowTutorialPrompt)
		{
			LogService.Log("FTUE Tour prompt is active");
			return true;
		}

		return false;
	}
}
