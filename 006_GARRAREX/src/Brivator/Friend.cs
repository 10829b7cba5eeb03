using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// Another player as the friends list knows him: his friendship with the player, whether he is
	/// online and where, and his apartments. FriendsManager keeps one Friend per Souqa id.
	/// </summary>
	public partial class Friend : Person
	{
		/// <summary>The friendship as seen from the player: a request he received is pending (he may accept it), one he sent is a request (he may cancel it).</summary>
		public enum eState
		{
			none,
			friend,
			pending,
			request,
			blocked,
		}

		/// <summary>Raised when a person's room (where he is in the game) changes.</summary>
		public static event Action<Person> OnSetRoomChanged;

		/// <summary>Set for a Friend made on this device without the server's data.</summary>
		readonly bool m_Local;
		List<Action<Friend>> m_ApartmentCallbacks;

		public eState Friendship { get; set; }
		public bool Online { get; set; }
		public bool IsFavourited { get; set; }
		public string Room { get; private set; }
		public bool IsInSameScene { get; private set; }
		public bool InLifeScene => !string.IsNullOrEmpty(Room);
		public bool IsJoinable { get; set; } = true;
		public bool HasLoadedAreas { get; private set; }
		public int NumberApartments { get; private set; }
		public int AvakinCount { get; protected set; }
		/// <summary>Unix seconds of the last load of the server's data; 0 when never loaded.</summary>
		public long LoadedAt { get; private set; }

		public Friend()
		{
		}

		public Friend(string souqaId)
			: this(souqaId, eState.none)
		{
		}

		public Friend(string souqaId, eState friendship)
		{
			SetIds(souqaId);
			Friendship = friendship;
		}

		public Friend(string souqaId, string nickname, bool local)
		{
			SetIds(souqaId);
			Nickname = string.IsNullOrEmpty(nickname) ? null : nickname;
			ProcessedNickname = Nickname;
			m_Local = local;
		}

		void SetIds(string souqaId)
		{
			SouqaID = souqaId;
			if (long.TryParse(souqaId, out long userId))
			{
				UserID = userId;
			}
		}

		/// <summary>Takes a friend-list or profile entry: ids, name, friendship, presence and counts.</summary>
		public void LoadProfile(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			ReadIdentity(data);
			if (data.GetValidEntry("state", out string state) && Enum.TryParse(state, out eState friendship))
			{
				Friendship = friendship;
			}
			if (data.GetValidEntry("online", out bool online))
			{
				// A friend-list entry tells his presence: online (in the game's zone), and the address of the
				// zone while he is in a room (none when he is in no room). In the same scene: in the player's room.
				Online = online;
				data.GetValidEntry("sfs_addr", out string room);
				SetRoom(room, room != null && GARRAREX.Services.SmartFoxWrapper?.CurrentRoom?.GetUser(SouqaID) != null);
			}
			data.GetValidEntry("last_seen", out long lastSeen, LastSeen);
			LastSeen = lastSeen;
			data.GetValidEntry("favourite", out bool favourite, IsFavourited);
			IsFavourited = favourite;
			data.GetValidEntry("avakin_count", out int avakins, AvakinCount);
			AvakinCount = avakins;
			data.GetValidEntry("liked", out bool liked, LikedByUser);
			LikedByUser = liked;
			LoadProfileWidgets(data);
			// The look his profile gives is the outfit he wears now.
			if (Avakins.CurrentConfig != null)
			{
				CurrentConfig = Avakins.CurrentConfig;
			}
			LoadedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>True when the server's data was never loaded, or was loaded more than five minutes ago.</summary>
		public bool NeedsRefreshing()
		{
			return !m_Local && (LoadedAt == 0 || DateTimeOffset.UtcNow.ToUnixTimeSeconds() - LoadedAt > 300);
		}

		/// <summary>Where the person is now (null when not in a room), and whether that is the player's room.</summary>
		public void SetRoom(string room, bool inSameScene)
		{
			if (Room == room && IsInSameScene == inSameScene)
			{
				return;
			}
			Room = room;
			IsInSameScene = inSameScene;
			OnSetRoomChanged?.Invoke(this);
		}

		/// <summary>Counts the person's apartments (once), then calls back with this Friend.</summary>
		public void LoadApartmentDetails(Action<Friend> callback)
		{
			if (HasLoadedAreas)
			{
				callback?.Invoke(this);
				return;
			}
			if (m_ApartmentCallbacks != null)
			{
				m_ApartmentCallbacks.Add(callback);
				return;
			}
			m_ApartmentCallbacks = new List<Action<Friend>> { callback };
			LoadApartmentsAsync().Forget();
		}

		async UniTaskVoid LoadApartmentsAsync()
		{
			IWebRequest request = await WebServices.AreaHeaderGet(null, UserID).ToUniTask();
			if (request.IsSuccess && request.ResponseData != null && request.ResponseData.TryGetValue("areas", out object areas) && areas is System.Collections.ICollection list)
			{
				NumberApartments = list.Count;
				HasLoadedAreas = true;
			}
			List<Action<Friend>> callbacks = m_ApartmentCallbacks;
			m_ApartmentCallbacks = null;
			foreach (Action<Friend> callback in callbacks)
			{
				callback?.Invoke(this);
			}
		}
	}
}
