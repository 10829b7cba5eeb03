/*
 * Tracks one loading screen at a time and reports it as "load_progress" metric events.
 * LoadProgressEvent owns the current LoadProgress payload: Start sends a started event, Update
 * emits slow and stuck events once configured thresholds pass, Progress resets the stuck timer
 * when the percentage changes, and Finish sends finished. Each send hands the filled payload to an
 * async task and swaps in a fresh payload with the same instance id and connection type, so all
 * events of one load stay grouped. On quit the open load is saved to PlayerPrefs, and the next
 * LoadProgressEvent constructor sends it as abandoned.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Downloading;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Session;

namespace GARRAREX.Metrics
{
	/// <summary>
	/// Payload for a single load_progress event. Every setter writes straight into the inherited
	/// parameters dictionary.
	/// </summary>
	public class LoadProgress : MetricEventContainer
	{
		public enum EventType
		{
			started,
			finished,
			slow,
			stuck,
			abandoned
		}

		public enum LoadingType
		{
			none,
			unknown,
			ignore,
			pre_login,
			new_user,
			new_user_refresh,
			new_user_exit,
			post_login,
			travel_frontend,
			travel_scene,
			travel_scene_exit,
			travel_error,
			homebrew_loading,
			fashion_enter,
			fashion_exit
		}

		/// <summary>
		/// Returns the live dictionary rather than a copy. LoadProgressEvent uses it to read
		/// conn_type and event back out of a sent payload, and to serialize the payload for the
		/// abandon save.
		/// </summary>
		public Dictionary<string, object> Parameters
		{
			get { return this.parameters; }
		}

		/// <summary>
		/// Prefers the logged-in user's SouqaID. It falls back to SessionData.PreId only when PreId
		/// is positive; otherwise any existing user_id is left as it was.
		/// </summary>
		public void SetUserId()
		{
			if (Services.Ref.User.Exists && !string.IsNullOrEmpty(Services.User.SouqaID))
			{
				this.parameters["user_id"] = Services.User.SouqaID;
			}
			else if (SessionData.PreId > 0)
			{
				this.parameters["user_id"] = SessionData.PreId;
			}
		}

		public void SetInstanceId(string instanceId)
		{
			this.parameters["instance_id"] = instanceId;
		}

		public void SetLoadingType(LoadingType value)
		{
			this.parameters["loading_screen_type"] = value;
		}

		public void SetEvent(EventType value)
		{
			this.parameters["event"] = value;
		}

		public void SetProgress(long value)
		{
			this.parameters["progress"] = value;
		}

		/// <summary>
		/// NotReachable removes conn_type instead of writing "none", so a payload built while
		/// offline carries no connection type at all.
		/// </summary>
		public void SetConnectionType(UnityEngine.NetworkReachability value)
		{
			if (value == UnityEngine.NetworkReachability.NotReachable)
			{
				this.parameters.Remove("conn_type");
				return;
			}

			this.parameters["conn_type"] = NetworkReachabilityToConnectionType(value);
		}

		/// <summary>
		/// String overload used to copy conn_type from a previous payload, skipping the enum
		/// mapping.
		/// </summary>
		public void SetConnectionType(string value)
		{
			this.parameters["conn_type"] = value;
		}

		public void SetAverageConnectionBandwidthInMbps(float value)
		{
			this.parameters["avg_conn_speed"] = value;
		}

		void SetGameSessionId(string value)
		{
			this.parameters["game_session_id"] = value;
		}
		
		/// <summary>
		/// Only refreshes timestamp to the current local Unix time; every other key stays. Send
		/// calls it before each event, so each event carries its own send time.
		/// </summary>
		public void ResetData()
		{
			this.parameters["timestamp"] = UnixTime.Now();
		}

		/// <summary>
		/// Gets the time from GetServerTime, which falls back to this payload's timestamp or to
		/// local now. Any value before 2000-01-01 (946684800) is replaced by local now before it is
		/// stored in server_timestamp.
		/// </summary>
		public void SetServerTime()
		{
			long serverTime = LoadProgressEvent.GetServerTime(this.Parameters);
			if (serverTime < 946684800L)
			{
				DebugAssert.Message(
					$"WARNING: server_timestamp ({serverTime}) is before 2000-01-01. This may indicate device clock is reset or unavailable.");
				this.parameters["server_timestamp"] = UnixTime.Now();
			}
			else
			{
				this.parameters["server_timestamp"] = serverTime;
			}

			LogService.Log($"SetServerTime: server_timestamp={this.parameters["server_timestamp"]}");
		}
		
		/// <summary>
		/// The random instance id set here is overwritten by LoadProgressEvent with its group id,
		/// so all events of one load share one id.
		/// </summary>
		public LoadProgress() : base("load_progress")
		{
			SetGameSessionId(SessionData.GameSessionID);
			SetInstanceId(Guid.NewGuid().ToString());
			ResetData();
		}

		/// <summary>
		/// Any reachability value not listed maps to "none", the same as NotReachable.
		/// </summary>
		public static string NetworkReachabilityToConnectionType(UnityEngine.NetworkReachability reachability)
		{
			switch (reachability)
			{
				case UnityEngine.NetworkReachability.NotReachable:
					return "none";
				case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
					return "cellular";
				case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
					return "local_network";
				default:
					return "none";
			}
		}
		
		/// <summary>
		/// Reverse of the mapping above. Any other string, including "none", yields NotReachable.
		/// </summary>
		public static UnityEngine.NetworkReachability ConnectionTypeToNetworkReachability(string connectionType)
		{
			switch (connectionType)
			{
				case "cellular":
					return UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork;
				case "local_network":
					return UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
				default:
					return UnityEngine.NetworkReachability.NotReachable;
			}
		}
	}

	/// <summary>
	/// Keeps the state of the current load. When LoadProgressConfig is missing or disabled, every
	/// public entry point except the focus and quit hooks returns early (the quit hook does nothing
	/// then either).
	/// </summary>
	public class LoadProgressEvent
	{
		const long MinValidUnixTime = 946684800; // 2000-01-01 00:00:00 UTC

		/// <summary>
		/// Payload being filled for the next send. It is replaced after each send and set to null
		/// when the config turns out disabled.
		/// </summary>
		private LoadProgress LoadEvent { get; set; }

		public GARRAREX.ConfigurationClasses.LoadProgressConfig Config { get; private set; }

		public LoadProgress.LoadingType Type { get; private set; }

		/// <summary>
		/// SlowTime and ProgressTime are unscaledTime marks. The Elapsed properties are recomputed
		/// from them on every Update.
		/// </summary>
		private float SlowTime { get; set; }

		private float ElapsedSlowTime { get; set; }

		/// <summary>
		/// Reset whenever the reported progress changes or a stuck event fires, so "stuck" means no
		/// progress change for StuckThresholdSeconds.
		/// </summary>
		private float ProgressTime { get; set; }

		private float ElapsedProgressTime { get; set; }

		bool _startedEventTriggered;

		/// <summary>
		/// Set true only by Send for a started event and false by Finish. Update does nothing until
		/// it is true.
		/// </summary>
		private bool StartedEventTriggered
		{
			get { return _startedEventTriggered; }
			set
			{
				LogService.Log($"LoadProgressEvent - StartedEventTriggered set to {value} for loading type {Type}");
				_startedEventTriggered = value;
			}
		}
		
		/// <summary>
		/// Set to -1 by Start, so the first Progress call with any value, including 0, counts as a
		/// change. This value is also saved as progress in the abandon event.
		/// </summary>
		private int LastProgress { get; set; }

		private bool IsDisabled
		{
			get { return this.Config == null || !this.Config.Enabled; }
		}

		/// <summary>
		/// Replaced by each Start. It is used as instance_id on every payload built after a send.
		/// </summary>
		private Guid EventGroupId { get; set; } = Guid.NewGuid();

		/// <summary>
		/// Without the configuration service, Config stays null and the object stays disabled. If
		/// the LoadProgress key is not loaded yet, OnConfigListener re-reads the config when the
		/// key arrives. An abandon event saved by an earlier run is sent without awaiting.
		/// </summary>
		public LoadProgressEvent()
		{
			if (!Services.Ref.Configuration.Exists)
			{
				return;
			}

			const string konfigKey = "LoadProgress";

			if (!Services.Configuration.HasValue(konfigKey))
			{
				Services.Configuration.AddListener(konfigKey, OnConfigListener);
			}

			Config = GARRAREX.ConfigurationClasses.LoadProgressConfig.GetConfig();

			if (HasAbandonEvent())
			{
				SendAbandonEvent().Forget();
			}
		}

		public void Start(LoadProgress.LoadingType loadingType)
		{
			if (IsDisabled)
			{
				return;
			}

			// Closes any load still open, sending its finished event, before the new load begins.
			// When nothing is open, Finish returns early.
			Finish();

			if (loadingType == LoadProgress.LoadingType.none)
			{
				DebugAssert.Message("LoadProgressEvent - Start called with none loading type, ignoring.");
				return;
			}

			var instanceId = Guid.NewGuid();

			LoadEvent = new LoadProgress();
			LoadEvent.SetLoadingType(loadingType);
			LoadEvent.SetInstanceId(instanceId.ToString());

			this.Type = loadingType;
			// The same Guid becomes this payload's instance_id and the group id reused by later
			// payloads.
			EventGroupId = instanceId;
			
			// Both timers start now, so the first slow or stuck event needs a full threshold to
			// pass after the started event.
			SlowTime = UnityEngine.Time.unscaledTime;
			
			ProgressTime = UnityEngine.Time.unscaledTime;
			LastProgress = -1;
			
			LoadEvent.SetConnectionType(UnityEngine.Application.internetReachability);
			
			// Sending started sets StartedEventTriggered, which Update requires.
			Send(LoadProgress.EventType.started, 0);
		}

		public void Progress(int progress)
		{
			if (IsDisabled)
			{
				return;
			}

			// Only a changed value resets the stuck timer; repeating the same percentage lets the
			// timer keep running.
			if (LastProgress != progress)
			{
				LastProgress = progress;
				ProgressTime = UnityEngine.Time.unscaledTime;
			}
		}

		/// <summary>
		/// Called with the current progress. Example: with SlowThresholdSeconds 10, a load lasting
		/// 25 s sends slow events at about 10 s and 20 s, because SlowTime is reset after each
		/// send. Stuck works the same way against ProgressTime, which Progress also resets.
		/// </summary>
		public void Update(int progress)
		{
			if (IsDisabled || LoadEvent == null || Type == LoadProgress.LoadingType.none || !StartedEventTriggered)
			{
				return;
			}

			ElapsedSlowTime = UnityEngine.Time.unscaledTime - SlowTime;
			ElapsedProgressTime = UnityEngine.Time.unscaledTime - ProgressTime;

			if (ElapsedSlowTime >= Config.SlowThresholdSeconds)
			{
				Send(LoadProgress.EventType.slow, progress);
				SlowTime = UnityEngine.Time.unscaledTime;
			}

			if (ElapsedProgressTime >= Config.StuckThresholdSeconds)
			{
				Send(LoadProgress.EventType.stuck, progress);
				ProgressTime = UnityEngine.Time.unscaledTime;
			}
		}

		/// <summary>
		/// Returns early when no load is open (Type is none). If Start was never seen, it warns but
		/// still sends finished.
		/// </summary>
		public void Finish()
		{
			if (IsDisabled || Type == LoadProgress.LoadingType.none)
			{
				return;;
			}

			if (!StartedEventTriggered)
			{
				DebugAssert.Message(
					"LoadProgressEvent - Finish called without a corresponding Start. This may indicate that the loading type was set to none or that Start was never called.");
			}
			
			// Sent before Type is cleared, because Send drops every event once Type is none.
			Send(LoadProgress.EventType.finished, 100);
			StartedEventTriggered = false;
			Type = LoadProgress.LoadingType.none;
		}

		/// <summary>
		/// Stamps the time, event name and progress onto the current payload, then hands it to
		/// SendAsync without awaiting.
		/// </summary>
		private void Send(LoadProgress.EventType eventType, int progress)
		{
			if (IsDisabled || Type == LoadProgress.LoadingType.none)
			{
				return;
			}

			LoadEvent.ResetData();
			LoadEvent.SetEvent(eventType);
			LoadEvent.SetProgress(progress);

			if (eventType == LoadProgress.EventType.started)
			{
				StartedEventTriggered = true;
			}
			
			SendAsync().Forget();
		}
		
		/// <summary>
		/// The swap to a fresh payload runs synchronously, before the first await, so events sent
		/// in the same frame each get their own dictionary. The new payload keeps the loading type,
		/// group id and conn_type.
		/// </summary>
		private async UniTask SendAsync()
		{
			var sendEvent = LoadEvent;
			
			LoadEvent = new LoadProgress();
			LoadEvent.SetLoadingType(Type);
			LoadEvent.SetInstanceId(EventGroupId.ToString());
			
			if (sendEvent.Parameters.TryGetValue("conn_type", out var connectionType))
			{
				LoadEvent.SetConnectionType(connectionType.ToString());
			}

			// Bandwidth is attached only if a downloader registered as "https" exists and reports
			// a positive rate.
			if (ServiceLocator.Instance.HasService<DownloadManager>())
			{
				if (Services.DownloadManager.GetDownloader<IDownloader>("https", out var httpsDownloader))
				{
					var stats = httpsDownloader.GetStatistics().DownloadMbps;

					if (stats > 0)
					{
						sendEvent.SetAverageConnectionBandwidthInMbps(stats);
					}
				}
			}
			
			// Holds the event until server time is known and PreId is positive. If either
			// condition never holds, the event is never sent.
			await UniTask.WaitUntil(() =>
				PerfMetrics.HasServerTime && SessionData.PreId > 0, PlayerLoopTiming.Update);

			sendEvent.SetUserId();
			sendEvent.Send();

			if (sendEvent.Parameters.TryGetValue("event", out var eventType) && eventType is LoadProgress.EventType eventname && eventname == LoadProgress.EventType.finished)
			{
				var result = WebServices.CheckMetricsQueue(true); // force flush metrics queue on finish event
				LogService.Log($"LoadProgressEvent - SendAsync - Finished event sent, force flush successful: {result}");
			}
		}

		/// <summary>
		/// Runs once: it re-reads the config when the LoadProgress key arrives, then unsubscribes.
		/// Dropping LoadEvent when the config is disabled makes Update return early.
		/// </summary>
		private void OnConfigListener(string value, Configuration.ValueOverrideLevel level)
		{
			Config = GARRAREX.ConfigurationClasses.LoadProgressConfig.GetConfig();
			Services.Configuration.RemoveListener("LoadProgress", OnConfigListener);

			if (IsDisabled)
			{
				LoadEvent = null;
			}
		}

		public void OnApplicationFocus(bool focusStatus)
		{
			LogService.Log($"LoadProgressEvent - OnApplicationFocus: {focusStatus} - {UnityEngine.Time.unscaledTime} ");
		}

		public void OnApplicationQuit()
		{
			LogService.Log($"LoadProgressEvent - OnApplicationQuit");

			// Persists the open load so the next run can report it as abandoned. It does nothing
			// when no load is open.
			SaveAbandonEvent();
		}

		private static bool HasAbandonEvent()
		{
			return UnityEngine.PlayerPrefs.HasKey(PlayerPrefKeys.LoadProgressAbandoned);
		}

		/// <summary>
		/// The saved entry is deleted before parsing, so an entry that fails to parse is dropped
		/// instead of being retried on every launch.
		/// </summary>
		private static async UniTask SendAbandonEvent()
		{
			var abandonParams = UnityEngine.PlayerPrefs.GetString(PlayerPrefKeys.LoadProgressAbandoned);
			LogService.Log($"SendAbandon: {abandonParams}");
			DeleteAbandonEvent();

			if (!abandonParams.TryGetJsonData(out Dictionary<string, object> parameters))
			{
				DebugAssert.Message($"Failed to parse LoadProgressAbandoned parameters");
				return;
			}

			if (parameters == null || parameters.Count == 0)
			{
				DebugAssert.Message($"No parameters found in LoadProgressAbandoned");
				return;
			}

			// A missing or pre-2000 server_timestamp is replaced with GetServerTime. That uses
			// server time if it is now known, else the saved local timestamp, else local now.
			if (!ValidateServerTime(parameters))
			{
				DebugAssert.Message(
					$"server_timestamp not found in Abandon parameters, using current time as fallback");
				parameters["server_timestamp"] = GetServerTime(parameters);
			}

			// If the saved event had no user id, this waits for a positive PreId and uses it.
			if (!parameters.ContainsKey("user_id"))
			{
				await UniTask.WaitUntil(() => SessionData.PreId > 0, PlayerLoopTiming.Update);
				parameters["user_id"] = SessionData.PreId;
			}

			MetricsManager.Lockwood("load_progress", parameters);
		}

		private void SaveAbandonEvent()
		{
			if (IsDisabled || Type == LoadProgress.LoadingType.none)
			{
				return;
			}

			LoadEvent.ResetData();
			LoadEvent.SetEvent(LoadProgress.EventType.abandoned);
			// LastProgress is the last value given to Progress, or -1 if Progress was not called
			// since Start.
			LoadEvent.SetProgress(LastProgress);
			LoadEvent.SetServerTime();
			LoadEvent.SetUserId();
			
			var parameters = LoadEvent.Parameters.GetJsonString();
			
			LogService.Log($"SaveAbandonEvent: {parameters}");

			UnityEngine.PlayerPrefs.SetString(PlayerPrefKeys.LoadProgressAbandoned, parameters);
			// Saved right away because the app is quitting.
			UnityEngine.PlayerPrefs.Save();
		}

		private static void DeleteAbandonEvent()
		{
			if (UnityEngine.PlayerPrefs.HasKey(PlayerPrefKeys.LoadProgressAbandoned))
			{
				LogService.Log("DeleteAbandonEvent");
				UnityEngine.PlayerPrefs.DeleteKey(PlayerPrefKeys.LoadProgressAbandoned);
			}
		}

		/// <summary>
		/// Tries the server clock first, then this dictionary's timestamp, then local now. Any
		/// result before 2000-01-01 becomes local now; for example, a timestamp of 0 from a reset
		/// clock is returned as UnixTime.Now().
		/// </summary>
		public static long GetServerTime(Dictionary<string, object> parameters)
		{
			long serverTime;
			
			if (PerfMetrics.HasServerTime)
			{
				serverTime = PerfMetrics.GetServerTime();
			}
			else
			{
				if (parameters.TryGetValue("timestamp", out var timestamp))
				{
					DebugAssert.Message(
						$"Server time not available when setting server time for LoadProgress, using local timestamp as fallback");
					serverTime = Convert.ToInt64(timestamp);
				}
				else
				{
					DebugAssert.Message(
						$"Server time not available when setting server time for LoadProgress, using current time as fallback");
					serverTime = UnixTime.Now();
				}
			}

			if (serverTime < LoadProgressEvent.MinValidUnixTime)
			{
				DebugAssert.Message(
					$"WARNING: server_timestamp ({serverTime}) is before 2000-01-01. This may indicate device clock is reset or unavailable.");
				serverTime = UnixTime.Now();
			}

			return serverTime;
		}

		/// <summary>
		/// True only when server_timestamp exists and is at or after 2000-01-01.
		/// </summary>
		private static bool ValidateServerTime(Dictionary<string, object> parameters)
		{
			if (parameters.TryGetValue("server_timestamp", out var timestamp))
			{
				var serverTime = Convert.ToInt64(timestamp);
				if (serverTime < LoadProgressEvent.MinValidUnixTime)
				{
					DebugAssert.Message(
						$"WARNING: server_timestamp ({serverTime}) is before 2000-01-01. This may indicate device clock is reset or unavailable.");
					return false;
				}

				return true;
			}

			DebugAssert.Message($"server_timestamp not found in parameters for LoadProgress event.");
			return false;
		}
		
		/// <summary>
		/// Maps the current app state to a loading type. Leaving Frontend gives none, which Start
		/// ignores. Leaving from the Loading state yields travel_error.
		/// </summary>
		public static LoadProgress.LoadingType GetTravelType(bool enteringScene)
		{
			switch (Services.Main.AppState)
			{
				case Main.eAppState.Frontend:
					return enteringScene ? LoadProgress.LoadingType.travel_frontend : LoadProgress.LoadingType.none;
				case Main.eAppState.Edit:
				case Main.eAppState.Live:
				case Main.eAppState.PhotoMode:
				case Main.eAppState.MiniGame:
					return enteringScene ? LoadProgress.LoadingType.travel_scene : LoadProgress.LoadingType.travel_scene_exit;
				case Main.eAppState.Loading:
					return enteringScene ? LoadProgress.LoadingType.travel_scene : LoadProgress.LoadingType.travel_error;
				default: 
					return LoadProgress.LoadingType.none;
			}
		}
	}
}
