using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.Reward.Wheel
{
	/// <summary>
	/// One reward wheel as the server describes it for a scope: how it is paid for (free, an advert,
	/// coins), its segments, texts and colours, when it may be spun again, and the bonus of the last
	/// spin. A wheel of type Dummy (the server's "none", shown waiting with its values hidden)
	/// carries only its timing; the bundled dummy wheel fills in the rest.
	/// </summary>
	public class Setup
	{
		public enum eWheelType
		{
			Dummy,
			Free,
			Advert,
			Coins,
		}

		public enum eConfigResponseState
		{
			SUCCESS,
			FAILED,
			REFRESH,
		}

		/// <summary>Heard when a scope's wheel has been fetched again (the wheel's own state).</summary>
		public static Action<eScope> OnInternalRefreshAction;
		/// <summary>Heard after OnInternalRefreshAction by the other screens that show the wheel (the front end's button).</summary>
		public static Action<eScope> OnRefreshAction;

		public eScope Scope { get; }
		public eWheelType Type { get; private set; }
		public List<Segment> SegmentList { get; private set; } = new List<Segment>();
		/// <summary>When the wheel may be spun again (server time); null when it has no wait.</summary>
		public DateTime? Expiration { get; private set; }
		public Balance Cost { get; private set; }
		public string LocaSpinTitle { get; private set; }
		public string LocaRewardTitle { get; private set; }
		public string LocaRewardMessage { get; private set; }
		public Color ColorBackground { get; private set; } = Color.white;
		public Color ColourGlow { get; private set; } = Color.white;
		public List<string> SidePanelButtons { get; private set; }
		public Bonus Bonus { get; private set; }
		/// <summary>Set when the wheel changed since the screen showing it last looked.</summary>
		public bool HasChanged { get; set; }

		public bool HasSetup => SegmentList.Count > 0;
		public bool HasRefresh => Expiration.HasValue;
		public bool HasBonus => Bonus != null;

		/// <summary>Seconds until Expiration (0 when passed or unset).</summary>
		public float TimeLeft => Expiration.HasValue ? Mathf.Max(0f, (float)(Expiration.Value - WebServices.ServerTime).TotalSeconds) : 0f;

		/// <summary>
		/// From the server's wheel ("type", "segments", "expiration" in unix seconds, "cost",
		/// "title", "reward_title", "reward_message", "background_colour", "glow_colour",
		/// "side_panel_buttons").
		/// </summary>
		public Setup(eScope scope, IDictionary<string, object> data)
		{
			Scope = scope;
			if (data == null)
			{
				return;
			}

			Type = data.GetValidEntry("type", out string type) && Enum.TryParse(type, true, out eWheelType wheelType) ? wheelType : eWheelType.Dummy;
			if (data.GetValidEntry("expiration", out long expiration) && expiration > 0)
			{
				Expiration = DateTimeOffset.FromUnixTimeSeconds(expiration).UtcDateTime;
			}
			if (data.GetValidEntry("cost", out Dictionary<string, object> cost))
			{
				Cost = new Balance(cost);
			}
			MergeConfigs(data);
		}

		/// <summary>Takes from data what this wheel lacks: segments, texts, colours, side panel buttons.</summary>
		public void MergeConfigs(IDictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}

			if (SegmentList.Count == 0 && data.GetValidEntry("segments", out Dictionary<string, object>[] segments) && segments.Length > 0)
			{
				float defaultSize = 1f / segments.Length;
				float offset = 0f;
				foreach (Dictionary<string, object> entry in segments)
				{
					Segment segment = new Segment(offset, entry, defaultSize, Color.white);
					SegmentList.Add(segment);
					offset += segment.Scale;
				}
			}

			if (string.IsNullOrEmpty(LocaSpinTitle) && data.GetValidEntry("title", out string title)) LocaSpinTitle = title;
			if (string.IsNullOrEmpty(LocaRewardTitle) && data.GetValidEntry("reward_title", out string rewardTitle)) LocaRewardTitle = rewardTitle;
			if (string.IsNullOrEmpty(LocaRewardMessage) && data.GetValidEntry("reward_message", out string rewardMessage)) LocaRewardMessage = rewardMessage;
			if (data.GetValidEntry("background_colour", out string background) && !string.IsNullOrEmpty(background)) ColorBackground = background.FromHexString();
			if (data.GetValidEntry("glow_colour", out string glow) && !string.IsNullOrEmpty(glow)) ColourGlow = glow.FromHexString();
			if (SidePanelButtons == null && data.GetValidEntry("side_panel_buttons", out List<object> buttons))
			{
				SidePanelButtons = buttons.ConvertAll(button => button?.ToString());
			}
			HasChanged = true;
		}

		/// <summary>Turns a free wheel into one spun by watching an advert.</summary>
		public void SetAsAdvert()
		{
			Type = eWheelType.Advert;
			HasChanged = true;
		}

		public void ClearRefreshTime()
		{
			Expiration = null;
		}

		/// <summary>Fetches the scope's wheel again.</summary>
		public void RefreshData()
		{
			IWebRequest request = WebServices.RewardSpinnerConfig(Scope);
			if (request != null)
			{
				request.OnFinished = ProcessWebRequest;
			}
		}

		/// <summary>
		/// Spins: the server picks the prize. The answer's bonus is kept (Bonus), its balance taken, and the scope's wheel is dropped from the
		/// manager (State_RewardWheel takes the wheel that follows from the bonus); callback hears
		/// SUCCESS, REFRESH when the wheel was out of date (409; the scope's wheel is fetched again first), or FAILED. False when the wheel
		/// cannot be spun.
		/// </summary>
		public bool ClaimReward(Action<eConfigResponseState> callback)
		{
			if (!HasSetup || Type == eWheelType.Dummy)
			{
				return false;
			}

			WebServices.RewardSpinnerClaim(Scope, Type.ToString()).OnFinished = request =>
			{
				if (request.ResponseStatus == eResponseStatus.Successful)
				{
					Bonus = new Bonus(request.ResponseData, Scope);
					// The prize is in the player's balance now ("balance", the balance after it).
					if (request.ResponseData.GetValidEntry("balance", out Dictionary<string, object> balance))
					{
						Services.User.UpdateBalance(balance);
					}
					// The spin spends this wheel: the one that follows comes with the bonus (Bonus.Config).
					Services.RewardWheelManager.RemoveConfig(Scope);
					callback?.Invoke(eConfigResponseState.SUCCESS);
					return;
				}

				if (request.StatusCode == 409)
				{
					// The server's wheel is another (spun elsewhere): it is fetched again before the wheel reopens with it.
					WebServices.RewardSpinnerConfig(Scope).OnFinished = refreshed =>
					{
						ProcessWebRequest(refreshed);
						callback?.Invoke(eConfigResponseState.REFRESH);
					};
					return;
				}

				callback?.Invoke(eConfigResponseState.FAILED);
			};
			return true;
		}

		/// <summary>Keeps a fetched wheel for its scope ("scope" of the answer), or drops the scope's wheel when it has none.</summary>
		public static void ProcessWebRequest(IWebRequest request)
		{
			if (request.ResponseStatus != eResponseStatus.Successful || request.ResponseData == null)
			{
				return;
			}

			if (!request.ResponseData.GetValidEntry("scope", out string scopeName) || !Enum.TryParse(scopeName, true, out eScope scope))
			{
				return;
			}

			Setup setup = new Setup(scope, request.ResponseData);
			if (setup.HasSetup || setup.HasRefresh)
			{
				Services.RewardWheelManager.SetConfig(scope, setup);
			}
			else
			{
				Services.RewardWheelManager.RemoveConfig(scope);
			}

			OnInternalRefreshAction?.Invoke(scope);
			OnRefreshAction?.Invoke(scope);
		}
	}
}
