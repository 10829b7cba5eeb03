using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX.DailyBonus
{
	/// <summary>
	/// The daily bonus weeks as the server sends them ("weeks", each with its "days"; "week", the
	/// index of this week; "day_name", the localisation key of a day's name with "&lt;IDX&gt;"). Only
	/// the days of this week can be claimed; the other weeks are shown for what they hold.
	/// </summary>
	public class DailyBonusData
	{
		/// <summary>Heard when the bonus has changed (a day claimed, the weeks fetched again).</summary>
		public static Action OnRefreshAction;

		private readonly List<List<BonusData>> m_Weeks = new List<List<BonusData>>();

		public int WeekIdx { get; }
		public int SetCount => m_Weeks.Count;

		/// <summary>The first day of this week that is still to be claimed, or null when none is.</summary>
		public BonusData CurrentBonus
		{
			get
			{
				List<BonusData> week = GetData(WeekIdx);
				if (week == null)
				{
					return null;
				}
				return week.Find(bonus => bonus.IsAvailable);
			}
		}

		/// <summary>True when today's day can be claimed for free.</summary>
		public bool BonusAvailable
		{
			get
			{
				BonusData bonus = CurrentBonus;
				return bonus != null && bonus.Status == BonusData.eStatus.Free;
			}
		}

		public DailyBonusData(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}

			data.GetValidEntry("week", out int weekIdx);
			data.GetValidEntry("day_name", out string dayName, null);

			if (data.GetValidEntry("weeks", out Dictionary<string, object>[] weeks))
			{
				for (int iWeek = 0; iWeek < weeks.Length; ++iWeek)
				{
					List<BonusData> days = new List<BonusData>();
					if (weeks[iWeek].GetValidEntry("days", out Dictionary<string, object>[] dayList))
					{
						foreach (Dictionary<string, object> day in dayList)
						{
							BonusData bonus = new BonusData(day);
							bonus.SetAvailable(iWeek == weekIdx && bonus.Status != BonusData.eStatus.Expired);
							if (!string.IsNullOrEmpty(dayName))
							{
								bonus.SetIndexName(dayName);
							}
							days.Add(bonus);
						}
					}
					m_Weeks.Add(days);
				}
			}

			WeekIdx = m_Weeks.Count > 0 ? Math.Max(0, Math.Min(weekIdx, m_Weeks.Count - 1)) : 0;
		}

		/// <summary>The days of a week, or null when there is no such week.</summary>
		public List<BonusData> GetData(int weekIdx)
		{
			if (weekIdx < 0 || weekIdx >= m_Weeks.Count)
			{
				return null;
			}
			return m_Weeks[weekIdx];
		}

		/// <summary>True when no day is left to claim: each one is claimed or has passed.</summary>
		public bool IsCompleted()
		{
			foreach (List<BonusData> week in m_Weeks)
			{
				foreach (BonusData bonus in week)
				{
					if (bonus.Status != BonusData.eStatus.Claimed && bonus.Status != BonusData.eStatus.Expired)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>True when a day still to be claimed gives the item.</summary>
		public bool ItemAvailable(string itemId)
		{
			foreach (List<BonusData> week in m_Weeks)
			{
				foreach (BonusData bonus in week)
				{
					if (!bonus.IsClaimed && bonus.Status != BonusData.eStatus.Expired && bonus.Items != null && bonus.Items.Contains(itemId))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Claims a day of this week (CurrentBonus when bonus is null). The answer carries the reward
		/// ("balance_update", "items") and the "balance" after it. onResult hears the reward, its
		/// items' shop data fetched, or null on failure with true when the weeks are out of date (the
		/// server's 409) and should be fetched again.
		/// </summary>
		public void ClaimReward(Action<DailyBonusReward, bool> onResult, BonusData bonus = null)
		{
			bonus = bonus ?? CurrentBonus;
			if (bonus == null || !bonus.IsAvailable)
			{
				onResult?.Invoke(null, true);
				return;
			}

			WebServices.DailyBonusClaim(WeekIdx, bonus.Index).OnFinished = request =>
			{
				ProcessClaim(request, bonus, onResult).Forget();
			};
		}

		private async UniTaskVoid ProcessClaim(IWebRequest request, BonusData bonus, Action<DailyBonusReward, bool> onResult)
		{
			if (request.ResponseStatus != eResponseStatus.Successful || request.ResponseData == null)
			{
				onResult?.Invoke(null, request.StatusCode == 409);
				return;
			}

			bonus.Status = BonusData.eStatus.Claimed;
			bonus.SetAvailable(false);

			DailyBonusReward reward = new DailyBonusReward(request.ResponseData);
			if (request.ResponseData.GetValidEntry("balance", out Dictionary<string, object> balance))
			{
				Services.User.UpdateBalance(balance);
			}
			if (reward.HasItemList)
			{
				Services.User.UpdateInventoryItems(reward.ItemList.ToArray());
			}
			await reward.Initalise();

			onResult?.Invoke(reward, false);
			OnRefreshAction?.Invoke();
		}
	}
}
