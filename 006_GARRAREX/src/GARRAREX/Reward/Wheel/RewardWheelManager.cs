/*
 * Turns spin-bonus server data into balances, a prize index and an optional setup. It also keeps
 * per-scope wheel setups, a loading set and a refresh list in a service, sends reward_spinner
 * metric events, and sizes and colours wheel segments. The manager subscribes to maintenance
 * changes when it is built. When maintenance ends it calls RefreshData on every scope that
 * SetConfigRefresh registered and that still has a stored setup. Metrics tie open and closed
 * events together through TrackOnEnter and TrackClaimed.
 */
using UnityEngine;
using System.Collections.Generic;
using Cysharp.Text;
using JsonFx.Json;
using GARRAREX.Utils.Extensions;

#region Bonus
namespace GARRAREX.Reward.Wheel
{
	public class Bonus
	{
		public Balance BalanceAfter    { get; }
		public Balance BalanceUpdate   { get; }
		public int?    PrizeIndex      { get; }
		public Setup   Config          { get; }

		/// <summary>
		/// False when no balance_update was parsed, because the property pattern fails on null.
		/// </summary>
		public bool HasReward => BalanceUpdate is { IsPositive: true };
		public bool HasConfig => Config is { HasSetup: true };

		public Bonus(IDictionary<string, object> data, eScope scope)
		{
			// With null or empty data every property stays null, so HasReward and HasConfig are
			// both false.
			if (data == null || data.Count == 0)
			{
				return;
			}

			// An error entry is logged with its scope and ends parsing, so no balance, prize or
			// setup is read.
			if (data.GetValidEntry("error", out string error))
			{
				LogService.LogError(ZString.Format("[ERROR][SPIN] - {0} bonus has error {1}", scope, error));
				return;
			}

			if (data.GetValidEntry("balance", out Dictionary<string, object> bundle))
			{
				BalanceAfter = new Balance(bundle);
			}

			// The same bundle variable is reused for the second lookup.
			if (data.GetValidEntry("balance_update", out bundle))
			{
				BalanceUpdate = new Balance(bundle);
			}

			if (data.GetValidEntry("prize_index", out int prizeIndex))
			{
				PrizeIndex = prizeIndex;
			}

			// The setup reads the whole response, not a sub-entry.
			Config = new Setup(scope, data);

			// A setup with neither setup data nor a refresh is dropped, so HasConfig reports false
			// through null.
			if (Config is { HasSetup: false, HasRefresh: false })
			{
				Config = null;
			}
		}
	}
}
#endregion Bonus

#region RewardWheel Manager
namespace GARRAREX.Reward.Wheel
{
	[ServiceImplementation]
	public class RewardWheelManager
	{
		/// <summary>
		/// Stays null until the first SetConfigRefresh call creates it.
		/// </summary>
		private List<eScope> _refreshList;

		public  RewardWheelMetrics         Metrics         { get; set; }
		public  bool                       MaintenanceMode { get; private set; }

		private readonly Dictionary<eScope, Setup> _dataSetup   = new Dictionary<eScope, Setup>();
		private List<eScope>                       _loadingList = new List<eScope>(2);

		public RewardWheelManager()
		{
			// Unsubscribed again in the finalizer.
			MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceChanged;
			Metrics = new RewardWheelMetrics(RewardWheelMetrics.eLocation.Closed);
		}

		~RewardWheelManager()
		{
			RemoveAll();
			MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;
		}

		private void OnMaintenanceChanged(bool state)
		{
			MaintenanceMode = state;
			// Entering maintenance only records the flag. Registered scopes are never removed from
			// the refresh list, so each later end of maintenance refreshes them again.
			if (MaintenanceMode || _refreshList == null || _refreshList.Count == 0)
			{
				return;
			}

			foreach (var scope in _refreshList)
			{
				if (_dataSetup.ContainsKey(scope))
				{
					_dataSetup[scope].RefreshData();
				}
			}
		}

		public bool IsLoading(eScope scope)
		{
			return _loadingList.Count > 0 && _loadingList.Contains(scope);
		}

		public void SetLoading(eScope scope, bool loading)
		{
			if (loading)
			{
				// The guard keeps each scope in the list at most once, so a single Remove clears
				// it.
				if (!_loadingList.Contains(scope))
				{
					_loadingList.Add(scope);
				}
			}
			else
			{
				_loadingList.Remove(scope);
			}
		}

		public bool HasConfig(eScope scope)
		{
			return _dataSetup.ContainsKey(scope);
		}

		public Setup GetConfig(eScope scope)
		{
			return _dataSetup.TryGetValue(scope, out var setup) ? setup : null;
		}

		public void SetConfig(eScope scope, Setup config)
		{
			// A setup of type Dummy is merged with the bundled dummy wheel config before it is
			// stored. Storing replaces any setup already held for the scope.
			if (config.Type == Setup.eWheelType.Dummy)
			{
				var dummyConfig = LoadDummyData();
				config.MergeConfigs(dummyConfig);
			}

			// The indexer overwrites any setup already held for this scope.
			_dataSetup[scope] = config;
		}

		public void RemoveConfig(eScope scope)
		{
			if (_dataSetup.ContainsKey(scope))
			{
				_dataSetup.Remove(scope);
			}
		}

		public void SetConfigRefresh(eScope scope)
		{
			if (_refreshList == null)
			{
				_refreshList = new List<eScope> { scope };
			}
			else if (!_refreshList.Contains(scope))
			{
				_refreshList.Add(scope);
			}
		}

		private void RemoveAll()
		{
			// Runs from the finalizer. Each setup's refresh time is cleared before the map is
			// emptied.
			if (_dataSetup.Count == 0)
			{
				return;
			}

			foreach (var setup in _dataSetup)
			{
				setup.Value.ClearRefreshTime();
			}

			_dataSetup.Clear();
		}

		public static IDictionary<string, object> LoadDummyData()
		{
			// Each call loads the asset, parses it into a new dictionary and unloads the asset
			// again.
			var file = Resources.Load<TextAsset>("RewardSpinner/DummyWheelConfig.json");
			var data = JsonReader.Deserialize<Dictionary<string, object>>(file.text);
			Resources.UnloadAsset(file);
			return data;
		}
	}
}
#endregion RewardWheel Manager

#region Metrics
namespace GARRAREX.Reward.Wheel
{
	public class RewardWheelMetrics
	{
		/// <summary>
		/// The placeholder is filled with the event name, e.g. eEvent.closed gives
		/// "reward_spinner_closed".
		/// </summary>
		private const string MetricEvent = "reward_spinner_{0}";

		public bool TrackOnEnter   { get; private set; }
		public bool TrackClaimed   { get; set; }
		public eLocation Location  { get; set; }

		public RewardWheelMetrics(eLocation location)
		{
			Location = location;
		}

		public void PushMetric(eEvent metricEvent, Setup config, Dictionary<string, object> payload = null)
		{
			// Keys are added with Dictionary.Add, so a payload that already has location,
			// config_type, reward_type or (on closed) claimed throws ArgumentException.
			payload ??= new Dictionary<string, object>();

			payload.Add(ePayload.location.ToString(), Location);

			if (config != null)
			{
				payload.Add(ePayload.config_type.ToString(), config.Scope);
				payload.Add(ePayload.reward_type.ToString(), config.Type);
			}

			// open sets TrackOnEnter. closed clears it and reports TrackClaimed. Other events send
			// only the base payload.
			switch (metricEvent)
			{
				case eEvent.open:       TrackOnEnter = true;    break;
				case eEvent.closed:
					TrackOnEnter = false;
					payload.Add(ePayload.claimed.ToString(), TrackClaimed);
					break;
			}

			MetricsManager.Lockwood(ZString.Format(MetricEvent, metricEvent), payload);
		}

		public enum eEvent
		{
			open                =  0,
			closed              =  1,
			claimed             =  2,
			advert_cancelled    =  3,
			error               =  4,
		}

		public enum eLocation
		{
			Deeplink          = 0,
			FrontendFlow      = 1,
			FrontendButton    = 2,
			EarnCoins         = 3,
			Benchmark         = 4,
			Closed            = 5,
			Unknown           = 6,
		}

		public enum ePayload
		{
			location            =  0,
			config_type         =  1,
			reward_type         =  2,
			claimed             =  3,
			error               =  4,
		}
	}
}
#endregion Metrics

#region Segment
namespace GARRAREX.Reward.Wheel
{
	public class Segment
	{
		public Balance Balance       { get; }
		public float   Scale         { get; }
		public float   Degrees       { get; }
		private Vector2 ScaleRange   { get; }
		public float   ScaleCenter   { get; }
		public Color   ColorOn       { get; }
		public Color   ColorOff      { get; }   // off colour varies depending on main colour

		public Segment(float offset, IDictionary<string, object> data, float defaultSize, Color defaultColor)
		{
			// With empty data Scale, Degrees and the range stay 0 and both colours stay default.
			if (data == null || data.Count == 0)
			{
				return;
			}

			// The offset and size are fractions of a full turn. With offset 0.25 and size 0.1,
			// Degrees is 36, the range is (0.25, 0.35) and the centre is 0.3.
			Scale = data.GetValidEntry("size", out float customSize) ? customSize : defaultSize;

			Degrees = Scale * 360;
			ScaleRange = new Vector2(offset, offset + Scale);
			ScaleCenter = offset + (Scale * 0.5f);

			ColorOn = data.GetValidEntry("colour", out string colour) ? colour.FromHexString() : defaultColor;
			// RGB is halved and alpha reset to 1, e.g. (1, 0.8, 0.2, 1) becomes (0.5, 0.4, 0.1,
			// 1).
			var offColour = ColorOn * 0.5f;
			offColour.a = 1;
			ColorOff = offColour;

			if (data.GetValidEntry("game_rewards", out Dictionary<string, object> bundle) &&
			    bundle.GetValidEntry("balance_update", out Dictionary<string, object> balance))
			{
				Balance = new Balance(balance);
			}
		}

		public float RangePosition()
		{
			// This keeps 10% of the slice clear at each edge. Range (0.25, 0.35) gives padding
			// 0.01, so the pick falls in 0.26–0.34.
			var padding = (ScaleRange.y - ScaleRange.x) * 0.1f;
			return UnityEngine.Random.Range(ScaleRange.x + padding, ScaleRange.y - padding);   // restrict range within spin slice
		}
	}
}
#endregion Segment
