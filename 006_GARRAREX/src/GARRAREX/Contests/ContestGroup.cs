using System;
using System.Collections.Generic;
using GARRAREX.WebService;

namespace GARRAREX.Contests
{
	/// <summary>
	/// One contest theme, run at several levels (its ContestList), with its three periods: entries
	/// are submitted, then voted on, then the results are shown.
	/// </summary>
	public class ContestGroup : BaseFeedData
	{
		public enum DateType
		{
			Submit,
			Voting,
			Results,
		}

		/// <summary>Where the group stands now: before it, in one of its periods, or over.</summary>
		public enum eState
		{
			Upcoming,
			Submit,
			Voting,
			Results,
			Finished,
		}

		public string Title;
		public string Description;
		public string ImageURL;
		public List<Contest> ContestList = new List<Contest>();

		private readonly Dictionary<DateType, EventDate> m_Dates = new Dictionary<DateType, EventDate>();

		private int m_GroupId;

		/// <summary>The group's number; the feed knows the group by it as text (Id).</summary>
		public int GroupId
		{
			get { return m_GroupId; }
			set
			{
				m_GroupId = value;
				Id = value.ToString();
			}
		}

		public void SetEventDate(DateType type, EventDate date)
		{
			m_Dates[type] = date;
		}

		/// <summary>The period of that type; null when the group has none.</summary>
		public EventDate ContestEventDate(DateType type)
		{
			m_Dates.TryGetValue(type, out EventDate date);
			return date;
		}

		/// <summary>
		/// Where the period of that type stands at that time; a group without the period reads as
		/// ended.
		/// </summary>
		public EventData.State GetState(DateType type, DateTime now)
		{
			EventDate date = ContestEventDate(type);
			if (date == null || now >= date.EndTime)
			{
				return EventData.State.Ended;
			}
			return now < date.StartTime ? EventData.State.Upcoming : EventData.State.InProgress;
		}

		public eState GetState()
		{
			foreach (DateType type in new[] { DateType.Submit, DateType.Voting, DateType.Results })
			{
				EventDate date = ContestEventDate(type);
				if (date != null && date.Live())
				{
					return (eState)((int)type + 1);
				}
			}

			EventDate submit = ContestEventDate(DateType.Submit);
			return submit != null && submit.Upcoming() ? eState.Upcoming : eState.Finished;
		}
	}
}
