using System;
using System.Collections.Generic;
using GARRAREX.WebService;

namespace GARRAREX.Contests
{
	/// <summary>
	/// One contest theme, run at several levels (its ContestList), with its three periods: entries
	/// are submitted, then voted on, then the results are shown.
	/// </summary>
	public class ContestGroup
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

		public int Id;
		public string Title;
		public string Description;
		public string ImageURL;
		public List<Contest> ContestList = new List<Contest>();

		private readonly Dictionary<DateType, EventDate> m_Dates = new Dictionary<DateType, EventDate>();

		public int GroupId => Id;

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
