/*
 * Keeps per-user counts of app activity and a record of which milestone events have already fired,
 * stored as two user entries, and sends each newly reached milestone to every registered analytics
 * tracker. On service registration it builds the tracker list, pulls the saved counts and merges
 * them over defaults, builds the milestone predicates, loads the fired-event map, counts this app
 * open and then calls the waiting listeners. After that, each IncrementAppMetric or SetAppMetric
 * call saves the counts and checks every predicate again, so a milestone is sent once per user,
 * the first time its predicate holds after a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Cysharp.Threading.Tasks.Linq;
using Firebase.Analytics;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils;
using Newtonsoft.Json;
using UserEntryService = GARRAREX.UserEntryService;

namespace Brivator.Metrics
{
	[ServiceImplementation]
	public class GARRAREXMetrics : IDependsOnServices, IOnServiceRegistered
	{
		// We need this as we initialise the metrics after the avakin app 
		// starts and we don't know when it will complete. I.e., Analytics will
		// try to fire before user is logged in and is being reconnected under a different 
		// user id
		public delegate void UserMetricListener();
		/// <summary>
		/// Static and one-shot: NotifyListeners invokes whatever is subscribed once initialisation
		/// finishes, then sets it to null, so each subscriber runs at most once.
		/// </summary>
		public static UserMetricListener OnInitialisationListeners;
		
		public enum Platform
		{
			Firebase,
			AppsFlyer,
		}
		
		/// <summary>
		/// Key of the user entry that holds the whole counts dictionary; it is read in
		/// LoadMetricAmounts and rewritten on every save.
		/// </summary>
		public const string UAMetricAmountsUserEntryKey = "ua_metrics_amounts";
		/// <summary>
		/// Key of the user entry that holds the fired milestone names; the presence of a key, not
		/// its value, marks an event as already sent.
		/// </summary>
		public const string MetricEventsUserEntryKey    = "metrics_events";
		
		/// <summary>
		/// Counts keyed by UAMetricTypes names, stored as boxed values; FirstAppOpenTime and
		/// LastAppOpenTime hold Unix seconds. The field is null until LoadMetricAmounts completes.
		/// </summary>
		private Dictionary<string,object> m_metricAmounts;
		private Dictionary<string, object> m_metricEvents;
		
		private delegate bool EventPredicate ();
		/// <summary>
		/// Maps a milestone name to its condition over m_metricAmounts; TriggerMetricEvents checks
		/// these conditions.
		/// </summary>
		private Dictionary<string,EventPredicate> m_eventPredicates;
		/// <summary>
		/// Trackers stops a platform from being added twice; TrackerList keeps insertion order, and
		/// events are sent to the trackers in it.
		/// </summary>
		private readonly Dictionary<Platform, IMetricsTracker> Trackers = new ();
		private readonly List<IMetricsTracker> TrackerList = new ();
		
		public Type[] DependsOnServices => new[] { typeof(UserEntryService), typeof(GARRAREX.Configuration) };

		private string PlayerPrefsKeyPrefix = "ua_metrics_";

		/// <summary>
		/// Returns 0 when the type has never been stored and also when the stored value is not a
		/// boxed int.
		/// </summary>
		public int GetAppMetric(string metricType)
		{
			if(m_metricAmounts.TryGetValue(metricType, out var value))
			{
				if(value is int valueAsInt)
				{
					return valueAsInt;
				}
			}
			return 0;
		}

		public bool HasTriggeredMetric(string metricEventName)
		{
			if(metricEventName is null) return false;
			return m_metricEvents.ContainsKey(metricEventName);
		}
		
		/// <summary>
		/// Marks the event as fired and saves the map without sending anything, so
		/// TriggerMetricEvents skips the event from then on.
		/// </summary>
		public void RecordMetricTriggered(string metricEventName)
		{
			if (metricEventName is null) return;
			m_metricEvents[metricEventName] = true;
			Services.UserEntry.Set(MetricEventsUserEntryKey, UserEntryService.Options.Default, m_metricEvents, null);
		}

		/// <summary>
		/// Predicates that use &gt;= hold once the count reaches the target. Those that use == hold
		/// only when a change leaves the count exactly at the target, so Levels going from 4
		/// straight to 6 never fires LevelFive.
		/// </summary>
		private Dictionary<string,EventPredicate> CreateEventPredicates()
		{
			return new()
			{
				{ UAMetricEvents.FriendsThree, () => (int)m_metricAmounts[UAMetricTypes.Friends] >= 3 },
				{ UAMetricEvents.TravelThree, () => (int)m_metricAmounts[UAMetricTypes.SpaceTravel] >= 3 },
				{ UAMetricEvents.ChatTen, () => (int)m_metricAmounts[UAMetricTypes.ChatMessages] >= 10 },
				{ UAMetricEvents.MailThree, () => (int)m_metricAmounts[UAMetricTypes.Mails] >= 3 },
				{ UAMetricEvents.OpenAppThree, () => (int)m_metricAmounts[UAMetricTypes.AppOpens] >= 3 },
				{ UAMetricEvents.LevelTwo, () => (int)m_metricAmounts[UAMetricTypes.Levels] == 2 },
				{ UAMetricEvents.LevelThree, () => (int)m_metricAmounts[UAMetricTypes.Levels] == 3 },
				{ UAMetricEvents.LevelFive, () => (int)m_metricAmounts[UAMetricTypes.Levels] == 5 },
				{ UAMetricEvents.LevelTen, () => (int)m_metricAmounts[UAMetricTypes.Levels] == 10 },
				{ UAMetricEvents.ConsecutiveDailyAppOpensThree, () => (int)m_metricAmounts[UAMetricTypes.ConsecutiveDailyAppOpens] == 3 },
				{ UAMetricEvents.StylesSavedFive, () => (int)m_metricAmounts[UAMetricTypes.StylesSaved] == 5 },
				{ UAMetricEvents.EventsJoinedOne, () => (int)m_metricAmounts[UAMetricTypes.EventsJoined] == 1 },
				{ UAMetricEvents.BuildMachinesCompletedOne, () => (int)m_metricAmounts[UAMetricTypes.BuildMachinesCompleted] == 1 },
				{ UAMetricEvents.DailyTaskRewardClaimedOne, () => (int)m_metricAmounts[UAMetricTypes.DailyTaskRewardClaimed] == 1 },
				{ UAMetricEvents.InAppPurchasesOne, () => (int)m_metricAmounts[UAMetricTypes.InAppPurchases] == 1 },
			};
		}

		/// <summary>
		/// This is async void, so the service locator cannot await it; code that needs the loaded
		/// data subscribes to OnInitialisationListeners instead. Order matters: both maps and the
		/// predicates must exist before CheckAppOpenMetric, because its increments run
		/// TriggerMetricEvents, and LoadMetricEvents reads the cache filled by the Pull inside
		/// LoadMetricAmounts.
		/// </summary>
		public async void OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			SetupTrackers();
			
			m_metricAmounts = await LoadMetricAmounts();
			m_eventPredicates = CreateEventPredicates();
			
			m_metricEvents = LoadMetricEvents();
			
			CheckAppOpenMetric();
			
			NotifyListeners();
		}

		private void NotifyListeners()
		{
			OnInitialisationListeners?.Invoke();
			OnInitialisationListeners = null;
		}

		private void SetupTrackers()
		{
			// Only AppsFlyer is added here, and only when its config exists with both SDKEnabled
			// and MetricTrackingEnabled set. Otherwise TrackerList stays empty and milestones are
			// recorded without being sent anywhere.
			if(GARRAREX.Services.Configuration.GetValue("AppsFlyerConfig", out AppsFlyerConfig config))
			{
				if (config.SDKEnabled && config.MetricTrackingEnabled)
				{
					AddTracker(Platform.AppsFlyer, new AppsFlyerMetricsTracker());
				}
			}
		}

		/// <summary>
		/// A second tracker for a platform that is already present is ignored and a log line is
		/// written; the first tracker stays.
		/// </summary>
		public void AddTracker(Platform platform, IMetricsTracker tracker)
		{
			LogService.Log($"AddTracker {platform}");
			if (PlatformEnabled(platform))
			{
				LogService.Log("Metrix",$"Metrics Platform: {platform} already enabled");
				return;
			}
			Trackers.Add(platform, tracker);
			TrackerList.Add(tracker);
		}

		/// <summary>
		/// Returns the live list, not a copy, so a caller that changes it changes which trackers
		/// TriggerMetricEvents sends to.
		/// </summary>
		public List<IMetricsTracker> GetAllPlatforms()
		{
			return TrackerList;
		}

		/// <summary>
		/// Never returns null: a platform that was not added yields the shared disabled tracker
		/// instead.
		/// </summary>
		public IMetricsTracker GetPlatform(Platform platform)
		{
			if (PlatformEnabled(platform))
			{
				return Trackers[platform];
			}
			LogService.Log("Metrix",$"Metrics Platform: {platform} is not enabled");
			return DisabledMetricsTracker.Instance();
		}
        
		private bool PlatformEnabled(Platform platform)
		{
			return Trackers.ContainsKey(platform);
		}

		public void ClearTrackers()
		{
			// Clears both the platform map and TrackerList, which events are sent to.
			Trackers.Clear();
			TrackerList.Clear();
		}

		/// <summary>
		/// Builds the defaults, pulls the user entries and lays every stored key over the defaults,
		/// so stored values win and stored keys with no default are kept. It then writes the merged
		/// map back and pushes it. AppOpens starts at -1, so the increment in CheckAppOpenMetric on
		/// a first launch leaves it at 0, and OpenAppThree needs three more counted opens.
		/// </summary>
		async UniTask<Dictionary<string, object>> LoadMetricAmounts()
		{

            var defaultMetricAmounts = new Dictionary<string, object>{
	            {UAMetricTypes.Friends, 0},
				{UAMetricTypes.SpaceTravel, 0},
				{UAMetricTypes.ChatMessages, 0},
				{UAMetricTypes.Mails, 0},
				{UAMetricTypes.AppOpens, -1},
				{UAMetricTypes.Levels, 0},
				{UAMetricTypes.Coins, 0},
				{UAMetricTypes.FirstAppOpenTime, Services.User.CreatedDT},
				{UAMetricTypes.LastAppOpenTime, Convert.ToInt32(UnixTime.Now())},
				{UAMetricTypes.ConsecutiveDailyAppOpens, 0},
				{UAMetricTypes.AdsWatched, 0},
				{UAMetricTypes.StylesSaved, 0},
				{UAMetricTypes.EventsJoined, 0},
				{UAMetricTypes.BuildMachinesCompleted, 0},
				{UAMetricTypes.DailyTaskRewardClaimed, 0},
				{UAMetricTypes.InAppPurchases, 0},
            };

            // Awaited so that the cache read below, and the one in LoadMetricEvents, see the
            // stored entries.
            await Services.UserEntry.Pull();
            
            if (Services.UserEntry.TryGetCache(UAMetricAmountsUserEntryKey, out UserEntryService.UserEntry userEntry))
            {                
	            if (userEntry.ValueAsDocument is not null)
	            {
		            foreach (var (key, item) in userEntry.ValueAsDocument)
		            {
			            defaultMetricAmounts[key] = item;
		            }
	            }
            }

			Services.UserEntry.Set(UAMetricAmountsUserEntryKey, UserEntryService.Options.Default, defaultMetricAmounts);
			Services.UserEntry.Push();
			
			return defaultMetricAmounts;
		}

		/// <summary>
		/// Falls back to an empty map when the entry is missing or holds no document.
		/// </summary>
		private Dictionary<string, object> LoadMetricEvents()
		{
			if (Services.UserEntry.TryGetCache(MetricEventsUserEntryKey, out var userEntry))
			{
				if(userEntry.ValueAsDocument is not null)
					return userEntry.ValueAsDocument;
			}

			return new();
		}

		private Dictionary<UAMetricEvents, bool> LoadMetricEvents(Dictionary<UAMetricEvents, EventPredicate> eventPredicates)
		{
			var metricEvents = new Dictionary<UAMetricEvents, bool>();
			foreach (UAMetricEvents metricEvent in Enum.GetValues(typeof(UAMetricEvents)))
			{
				if(eventPredicates.TryGetValue(metricEvent, out var predicate))
				{
					metricEvents[metricEvent] = predicate();
				}
			}
			return metricEvents;
		}

		void CheckAppOpenMetric()
		{
			// All three times are cut to UTC calendar dates. Opens are counted only on the
			// first-open date and the day after: with a first open on day D, launches on D and D+1
			// pass Days <= 1, but D+2 does not.
			var firstAppOpen = DateTimeOffset.FromUnixTimeSeconds((int)m_metricAmounts[UAMetricTypes.FirstAppOpenTime]).UtcDateTime.Date;
			var timestamp = UnixTime.Now();
			DateTime currentAppOpen = DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime.Date;
			DateTime lastAppOpen = DateTimeOffset.FromUnixTimeSeconds((int)m_metricAmounts[UAMetricTypes.LastAppOpenTime]).UtcDateTime.Date;
			if ((currentAppOpen - firstAppOpen).Days <= 1)
			{
				IncrementAppMetric(UAMetricTypes.AppOpens);
			}
			
			// Runs before LastAppOpenTime is updated below, because it compares against the
			// previous open.
			CalculateConsecutiveOpens(currentAppOpen, firstAppOpen, lastAppOpen);
			
			// Saved even when nothing was counted, so the next launch measures from this one.
			m_metricAmounts[UAMetricTypes.LastAppOpenTime] = timestamp;
			SaveMetricAmounts();
		}

		/// <summary>
		/// Developer accounts take the hour-based variant; all other users take the day-based one.
		/// </summary>
		void CalculateConsecutiveOpens( DateTime currentDT, DateTime firstAppOpenDT, DateTime lastAppOpenDT )
		{
			void CalculateConsecutiveAppOpens()
			{
				// gets the number of days since alpha start to check if the consecutive app opens metric is relevant
				if ((currentDT - firstAppOpenDT).Days <= 3)
				{
					// With daily opens from a first day D, the count reaches 1 on D+1 and 3 on
					// D+3, the last day that passes Days <= 3. A second open on the same day gives
					// 0 and is ignored, and a gap of more than one day adds nothing but does not
					// reset the count.
					int daysDifference = (currentDT - lastAppOpenDT).Days;
					
					LogService.Log($"days since last open = {daysDifference}");
					if (daysDifference == 1)
					{
						IncrementAppMetric(UAMetricTypes.ConsecutiveDailyAppOpens);
					}
				}
			}
			
			void CalculateConsecutiveAppOpensAdmin()
			{
				// Reads the raw timestamps again and keeps the time of day, because whole hours
				// are compared. The (int) cast truncates, so 1.9 hours since the last open counts
				// as 1.
				var firstOpen = DateTimeOffset.FromUnixTimeSeconds((int)m_metricAmounts[UAMetricTypes.FirstAppOpenTime]).UtcDateTime;
				var lastOpen = DateTimeOffset.FromUnixTimeSeconds((int)m_metricAmounts[UAMetricTypes.LastAppOpenTime]).UtcDateTime;
				var now = DateTimeOffset.FromUnixTimeSeconds(UnixTime.Now()).UtcDateTime;
				if ((now - firstOpen).TotalHours <= 3)
				{
					int hourDifference = (int)(now - lastOpen).TotalHours;
					
					LogService.Log($"hours since last open = {hourDifference}");
					if (hourDifference == 1)
					{
						IncrementAppMetric(UAMetricTypes.ConsecutiveDailyAppOpens);
					}
				}
			}

			if (Services.User.DeveloperAccount)
			{
				CalculateConsecutiveAppOpensAdmin();
			}
			else
			{
				CalculateConsecutiveAppOpens();
			}
		}
		
		/// <summary>
		/// A type that is not yet stored starts from zero, so the result is just amount. Example:
		/// Friends at 2 plus 1 gives 3, and the SetAppMetric call then fires FriendsThree.
		/// </summary>
		public void IncrementAppMetric(string type, int amount = 1)
		{
			LogService.Log("Metrix", $"Firebase Incrementing Metric: >> Type: {type} << >> Amount: {amount}");

			if(m_metricAmounts.TryGetValue(type, out var value))
			{
				amount += (int)value;
			}
			SetAppMetric(type, amount);
		}
		
		/// <summary>
		/// Every call saves the whole map and runs all predicates again, so each call writes the
		/// entry.
		/// </summary>
		public void SetAppMetric(string type, int amount)
		{
			LogService.Log("Metrix", $"Firebase Setting Metric: >> Type: {type} << >> Amount: {amount}");

			m_metricAmounts[type] = amount;

			SaveMetricAmounts();

			LogService.Log("Metrix", "Firebase Metric Changed: " + type + " to value " + amount);
			
			TriggerMetricEvents();
		}

		private void TriggerMetricEvents()
		{
			LogService.Log("Metrix","Firebase Triggering Metric Events");
			// The key is projected twice, so both name and eventName hold the milestone name.
			// Events already present in m_metricEvents are skipped, which is what limits each
			// milestone to one send per user.
			foreach (var ( _, predicate, eventName ) in m_eventPredicates.Select(  pair => (name:pair.Key, predicate: pair.Value, eventName: pair.Key) ))
			{
				if (m_metricEvents.TryGetValue(eventName, out _)) continue;
				if(predicate())
				{
					foreach (var tracker in TrackerList)
					{
						// Each tracker maps the milestone to its own event name before sending it.
						var name = tracker.NameForMetricEvent(eventName);
						
						tracker.SendAppEvent(name);
					}

					// Recorded only after the trackers have been called, and saved straight away
					// so a restart does not send it again.
					m_metricEvents[eventName] = true;
					Services.UserEntry.Set(MetricEventsUserEntryKey, UserEntryService.Options.Default, m_metricEvents, null);
				}
			}
		}

		private void SaveMetricAmounts()
		{
			// Only writes the entry; the push to the server happens in LoadMetricAmounts.
			Services.UserEntry.Set(UAMetricAmountsUserEntryKey, UserEntryService.Options.Default, m_metricAmounts);
		}
		
		/// <summary>
		/// Clears only the in-memory maps and does not rewrite the stored entries. If called before
		/// initialisation finishes, the null maps throw and the exception is logged.
		/// </summary>
		public void ClearDown()
		{
			try
			{
				m_metricAmounts.Clear();
				m_metricEvents.Clear();
			}
			catch(Exception exception)
			{
				LogService.LogError("Exception thrown " + exception + " In GARRAREXMetrics::ClearDown");
			}
		}
	}
}
