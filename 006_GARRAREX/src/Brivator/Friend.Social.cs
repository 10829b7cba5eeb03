using System;
using System.Collections.Generic;

namespace Brivator
{
	public partial class Friend
	{
		/// <summary>
		/// Realtime seconds until which no new room invite goes to this person (FriendShared sets it
		/// 30 seconds ahead on each invite).
		/// </summary>
		public float InviteTime { get; set; }

		/// <summary>True when the player has liked this person's profile.</summary>
		public bool LikedByUser { get; set; }

		/// <summary>The SmartFox address of the room the person is in (his Room).</summary>
		public string SFSAddr => Room;

		/// <summary>When the person was last seen (LastSeen), for ordering lists.</summary>
		public long LastAccessed => LastSeen;

		/// <summary>
		/// The callback waiting for LoadApartmentDetails; setting null drops it (a recycled list
		/// row that no longer shows this person).
		/// </summary>
		public Action<Friend> OnAptDetailsLoaded
		{
			get
			{
				if (m_ApartmentCallbacks == null || m_ApartmentCallbacks.Count == 0)
				{
					return null;
				}
				Action<Friend> all = null;
				foreach (Action<Friend> callback in m_ApartmentCallbacks)
				{
					all += callback;
				}
				return all;
			}
			set
			{
				if (value == null)
				{
					m_ApartmentCallbacks?.Clear();
					return;
				}
				if (m_ApartmentCallbacks == null)
				{
					// Nothing is loading: the callback starts the load.
					LoadApartmentDetails(value);
					return;
				}
				m_ApartmentCallbacks.Clear();
				m_ApartmentCallbacks.Add(value);
			}
		}
	}
}
