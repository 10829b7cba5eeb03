using System;

namespace GARRAREX
{
	/// <summary>
	/// What a travel list screen shows: which list (State), its entries (ExtraData: spaces, games
	/// or friends), its header and what to do on back. The list kind decides which tools the
	/// screen offers.
	/// </summary>
	public class TravelStateData
	{
		public enum eTravelState
		{
			Social,
			Games,
			Friends,
			MyApartments,
			Jobs,
			Subscription,
			UserSearch
		}

		private readonly string m_Title;
		private readonly string m_Icon;

		public TravelStateData(eTravelState state, object extraData, string title, string icon, Action onBackPressed)
		{
			State = state;
			ExtraData = extraData;
			m_Title = title;
			m_Icon = icon;
			OnBackPressed = onBackPressed;
		}

		public eTravelState State { get; }
		public object ExtraData { get; set; }
		public Action OnBackPressed { get; set; }

		public string GetTitle()
		{
			return m_Title;
		}

		/// <summary>The sprite name of the header icon.</summary>
		public string GetIcon()
		{
			return m_Icon;
		}

		/// <summary>Long lists (spaces, games, friends) can be searched.</summary>
		public bool ShowSearch()
		{
			return State == eTravelState.Social || State == eTravelState.Games || State == eTravelState.Friends;
		}

		/// <summary>The given sorts compare spaces only (TravelSpotData), so only the spaces' list is sorted.</summary>
		public bool ShowSort()
		{
			return State == eTravelState.Social;
		}

		/// <summary>Only the lists whose visits the travel history keeps.</summary>
		public bool ShowHistory()
		{
			return State == eTravelState.Social || State == eTravelState.Games;
		}

		public bool ShowLanguage()
		{
			return State == eTravelState.Social;
		}
	}
}
