using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.WebService;
using GARRAREX.WebService.Models.Pipeline;

namespace Brivator
{
	/// <summary>
	/// The player's friends, requests and blocked people, one Friend per Souqa id. LoadFriends reads
	/// the list from the server; each action (request, approve, reject, cancel, block, unblock,
	/// delete) goes to the server and, when it answers, moves the Friend to its new state and raises
	/// OnFriendStateChange. A friend envelope on the message socket (another player changed his
	/// friendship with the player) reads the list again.
	/// </summary>
	public static class FriendsManager
	{
		public enum UIResponseState
		{
			Success,
			Failed,
			/// <summary>The other player takes no requests from the player (he has blocked him).</summary>
			FailedDisabled,
		}

		public enum eListState
		{
			NotLoaded,
			Loading,
			Loaded,
		}

		static readonly Dictionary<string, Friend> s_People = new Dictionary<string, Friend>();

		/// <summary>A friend, who it was, what it is now, and whether the player's own action did it.</summary>
		public static event Action<Friend, Friend.eState, Friend.eState, bool> OnFriendStateChange;
		public static event Action<int> OnOnlineCountChanged;
		public static event Action OnRequestsOrPendingChanged;

		public static eListState State { get; private set; } = eListState.NotLoaded;

		static WebConnectionSubscriptionToken s_FriendPushes;

		public static List<Friend> FriendsList => InState(Friend.eState.friend);
		public static List<Friend> BlockedList => InState(Friend.eState.blocked);
		public static List<Friend> RequestReceived => InState(Friend.eState.pending);
		public static List<Friend> RequestSent => InState(Friend.eState.request);
		public static int FriendsCount => Count(Friend.eState.friend);
		public static int BlockedCount => Count(Friend.eState.blocked);
		public static int RequestReceivedCount => Count(Friend.eState.pending);
		public static int OnlineCount => s_People.Values.Count(f => f.Friendship == Friend.eState.friend && f.Online);

		static List<Friend> InState(Friend.eState state) => s_People.Values.Where(f => f.Friendship == state).ToList();
		static int Count(Friend.eState state) => s_People.Values.Count(f => f.Friendship == state);

		/// <summary>Anyone known by this Souqa id, whatever the friendship; null when unknown.</summary>
		public static Friend GetPerson(string souqaId)
		{
			return souqaId != null && s_People.TryGetValue(souqaId, out Friend friend) ? friend : null;
		}

		public static Friend GetPerson(long userId) => GetPerson(userId.ToString());

		/// <summary>A friend by Souqa id; null when the person is not a friend.</summary>
		public static Friend GetFriend(string souqaId)
		{
			Friend friend = GetPerson(souqaId);
			return friend != null && friend.Friendship == Friend.eState.friend ? friend : null;
		}

		public static Friend GetFriend(long userId) => GetFriend(userId.ToString());

		/// <summary>A known person with no friendship at all; null otherwise.</summary>
		public static Person GetStranger(string souqaId)
		{
			Friend friend = GetPerson(souqaId);
			return friend != null && friend.Friendship == Friend.eState.none ? friend : null;
		}

		/// <summary>Keeps a person; one already kept under that Souqa id stays.</summary>
		public static void AddPerson(Friend friend)
		{
			if (friend?.SouqaID != null && !s_People.ContainsKey(friend.SouqaID))
			{
				s_People[friend.SouqaID] = friend;
			}
		}

		static Friend.eState StateOf(string souqaId) => GetPerson(souqaId)?.Friendship ?? Friend.eState.none;

		public static bool IsFriend(string souqaId) => StateOf(souqaId) == Friend.eState.friend;
		public static bool IsFriend(long userId) => IsFriend(userId.ToString());
		public static bool IsBlocked(string souqaId) => StateOf(souqaId) == Friend.eState.blocked;
		public static bool IsStranger(string souqaId) => StateOf(souqaId) == Friend.eState.none;
		public static bool IsInboundFriendPending(string souqaId) => StateOf(souqaId) == Friend.eState.pending;
		public static bool IsOutboundFriendPending(string souqaId) => StateOf(souqaId) == Friend.eState.request;
		public static bool IsFriendPending(string souqaId) => IsInboundFriendPending(souqaId) || IsOutboundFriendPending(souqaId);

		/// <summary>
		/// Reads the friends list (friends, requests both ways, blocked) from the server. The relation
		/// limits' switches go with the request; the list is read again only when forced or not loaded.
		/// </summary>
		public static void LoadFriends(bool limitsEnabled, Action callback, bool force, bool hardCapOnLoad)
		{
			if (State == eListState.Loading || (State == eListState.Loaded && !force))
			{
				callback?.Invoke();
				return;
			}
			LoadFriendsAsync(limitsEnabled, hardCapOnLoad, callback).Forget();
		}

		static async UniTaskVoid LoadFriendsAsync(bool limitsEnabled, bool hardCapOnLoad, Action callback)
		{
			s_FriendPushes ??= WebServices.WebSocket.Subscribe(Envelope.PayloadOneofCase.Friend, envelope => LoadFriends(limitsEnabled, null, true, false));
			State = eListState.Loading;
			IWebRequest request = await WebServices.FriendList(limitsEnabled, hardCapOnLoad).ToUniTask();
			if (request.IsSuccess && request.ResponseData != null && request.ResponseData.TryGetValue("friends", out object list) && list is System.Collections.IEnumerable entries)
			{
				int online = OnlineCount;
				var listed = new HashSet<string>();
				foreach (object entry in entries)
				{
					if (entry is Dictionary<string, object> data)
					{
						listed.Add(Apply(data, userAction: false).SouqaID);
					}
				}
				foreach (Friend friend in s_People.Values.Where(f => f.Friendship != Friend.eState.none && !listed.Contains(f.SouqaID)).ToList())
				{
					SetState(friend, Friend.eState.none, userAction: false);
				}
				State = eListState.Loaded;
				OnRequestsOrPendingChanged?.Invoke();
				if (online != OnlineCount)
				{
					OnOnlineCountChanged?.Invoke(OnlineCount);
				}
			}
			else
			{
				State = eListState.NotLoaded;
			}
			callback?.Invoke();
		}

		/// <summary>Takes one entry of a friends answer into the Friend of its Souqa id.</summary>
		static Friend Apply(Dictionary<string, object> data, bool userAction)
		{
			var read = new Friend();
			read.LoadProfile(data);
			Friend friend = GetPerson(read.SouqaID);
			if (friend == null)
			{
				friend = read;
				Friend.eState loaded = friend.Friendship;
				friend.Friendship = Friend.eState.none;
				AddPerson(friend);
				SetState(friend, loaded, userAction);
				return friend;
			}
			Friend.eState before = friend.Friendship;
			friend.LoadProfile(data);
			Friend.eState after = friend.Friendship;
			friend.Friendship = before;
			SetState(friend, after, userAction);
			return friend;
		}

		static void SetState(Friend friend, Friend.eState state, bool userAction)
		{
			Friend.eState before = friend.Friendship;
			if (before == state)
			{
				return;
			}
			friend.Friendship = state;
			OnFriendStateChange?.Invoke(friend, before, state, userAction);
		}

		/// <summary>Loads a person's profile (his avakin, name and friendship) into his Friend.</summary>
		public static void LoadProfile(string souqaId, Action<Friend> callback)
		{
			LoadProfileAsync(souqaId, callback).Forget();
		}

		static async UniTaskVoid LoadProfileAsync(string souqaId, Action<Friend> callback)
		{
			IWebRequest request = await WebServices.ProfileGet(souqaId).ToUniTask();
			Friend friend = null;
			if (request.IsSuccess && request.ResponseData != null)
			{
				friend = GetPerson(souqaId);
				if (friend == null)
				{
					friend = new Friend(souqaId, Friend.eState.none);
					AddPerson(friend);
				}
				Friend.eState state = friend.Friendship;
				friend.LoadProfile(request.ResponseData);
				friend.Friendship = state;
			}
			callback?.Invoke(friend);
		}

		public static IWebRequest SendRequest(Friend friend, Action<UIResponseState> callback) => Act("request", friend, Friend.eState.request, callback);
		public static IWebRequest ApproveRequest(Friend friend, Action<UIResponseState> callback) => Act("approve", friend, Friend.eState.friend, callback);
		public static IWebRequest RejectRequest(Friend friend, Action<UIResponseState> callback) => Act("reject", friend, Friend.eState.none, callback);
		public static IWebRequest CancelRequest(Friend friend, Action<UIResponseState> callback) => Act("cancel", friend, Friend.eState.none, callback);
		public static IWebRequest BlockUser(Friend friend, Action<UIResponseState> callback) => Act("block", friend, Friend.eState.blocked, callback);
		public static IWebRequest UnblockUser(Friend friend, Action<UIResponseState> callback) => Act("unblock", friend, Friend.eState.none, callback);

		public static IWebRequest RejectRequests(List<Friend> friends, Action<UIResponseState> callback) => Act("reject", friends, Friend.eState.none, callback);
		public static IWebRequest DeleteFriends(List<Friend> friends, Action<UIResponseState> callback) => Act("delete", friends, Friend.eState.none, callback);

		static IWebRequest Act(string action, Friend friend, Friend.eState state, Action<UIResponseState> callback)
		{
			return Act(action, friend == null ? new List<Friend>() : new List<Friend> { friend }, state, callback);
		}

		/// <summary>
		/// Sends one action for these people; when the server takes it, each moves to the new state
		/// (or to the state the server answers). Nobody to act on sends nothing and answers Failed.
		/// </summary>
		static IWebRequest Act(string action, List<Friend> friends, Friend.eState state, Action<UIResponseState> callback)
		{
			friends = friends?.Where(f => f?.SouqaID != null).ToList();
			if (friends == null || friends.Count == 0)
			{
				callback?.Invoke(UIResponseState.Failed);
				return null;
			}
			foreach (Friend friend in friends)
			{
				AddPerson(friend);
			}
			IWebRequest request = WebServices.FriendAction(action, friends.Select(f => f.SouqaID));
			ActAsync(request, friends, state, callback).Forget();
			return request;
		}

		static async UniTaskVoid ActAsync(IWebRequest request, List<Friend> friends, Friend.eState state, Action<UIResponseState> callback)
		{
			await request.ToUniTask();
			if (!request.IsSuccess)
			{
				callback?.Invoke(request.StatusCode == 403 ? UIResponseState.FailedDisabled : UIResponseState.Failed);
				return;
			}
			int online = OnlineCount;
			var answered = new HashSet<string>();
			if (request.ResponseData != null && request.ResponseData.TryGetValue("friends", out object list) && list is System.Collections.IEnumerable entries)
			{
				foreach (object entry in entries)
				{
					if (entry is Dictionary<string, object> data)
					{
						answered.Add(Apply(data, userAction: true).SouqaID);
					}
				}
			}
			foreach (Friend friend in friends.Where(f => !answered.Contains(f.SouqaID)))
			{
				SetState(GetPerson(friend.SouqaID) ?? friend, state, userAction: true);
			}
			OnRequestsOrPendingChanged?.Invoke();
			if (online != OnlineCount)
			{
				OnOnlineCountChanged?.Invoke(OnlineCount);
			}
			callback?.Invoke(UIResponseState.Success);
		}
	}
}
