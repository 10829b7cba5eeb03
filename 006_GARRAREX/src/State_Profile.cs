using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.UserReporting;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

/// <summary>
/// A player's profile: his avakin, his details and his stream, with the actions the player may
/// take on him (edit for his own profile; add, join, message, report, block for others). Pushed
/// with the player's Souqa id (none: the player's own profile) or a DeeplinkInfo.
/// </summary>
public class State_Profile : GameState
{
	/// <summary>
	/// The buttons of the details panel; several may show at once.
	/// </summary>
	[Flags]
	public enum ContextButtons
	{
		None = 0,
		Edit = 1 << 0,
		Report = 1 << 1,
		AddFriend = 1 << 2,
		Join = 1 << 3,
		Message = 1 << 4,
		DirectMessage = 1 << 5,
		RequestSent = 1 << 6,
		Unblock = 1 << 7,
		Block = 1 << 8,
	}

	/// <summary>
	/// Whose profile to open and, for the player's own, a path into the editor
	/// ("edit/character/Petkin/itemId"), read one part at a time.
	/// </summary>
	public class DeeplinkInfo
	{
		private readonly Queue<string> m_Path = new Queue<string>();

		public string UserId { get; }

		public DeeplinkInfo(string userId, string path = null)
		{
			UserId = userId;
			if (!string.IsNullOrEmpty(path))
			{
				foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				{
					m_Path.Enqueue(part);
				}
			}
		}

		public bool HasPath => m_Path.Count > 0;

		/// <summary>The next part of the path; empty when none is left.</summary>
		public string ConsumeNextPath()
		{
			return m_Path.Count > 0 ? m_Path.Dequeue() : string.Empty;
		}
	}

	private string m_SouqaId;
	private DeeplinkInfo m_Deeplink;
	private Person m_Person;
	private Panel_Profile2 m_Panel;

	public State_Profile()
	{
		Id = "State_Profile";
	}

	public override void AttachData(object obj)
	{
		switch (obj)
		{
			case string souqaId:
				m_SouqaId = souqaId;
				break;
			case DeeplinkInfo deeplink:
				m_Deeplink = deeplink;
				m_SouqaId = deeplink.UserId;
				break;
		}
	}

	private bool IsOwnProfile => string.IsNullOrEmpty(m_SouqaId) || m_SouqaId == Services.User.SouqaID;

	/// <summary>
	/// Whether a stream widget has something to show for the person.
	/// </summary>
	public static bool HasValidWidgetData(string id, Person person)
	{
		if (person == null)
		{
			return false;
		}
		switch (id)
		{
			case "Apartment":
				return person.Collection.Apartments > 0;
			case "Clothes":
				return person.Collection.Clothes > 0;
			case "Petkins":
				return person.Collection.Petkins > 0;
			case "Badge":
				return !string.IsNullOrEmpty(person.SelectedBadgeId);
			case "Outfit":
				// Another player's outfit is his profile's (Avakins), as the avatar panel reads it.
				return person.CurrentConfig != null || person.Avakins.CurrentConfig != null;
			default:
				return true;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_Profile2>();
		m_Panel.OnClosePressed = OnBackPressed;

		ProfileDetailPanel detail = m_Panel.Detail;
		detail.OnEditPressed = OnEditPressed;
		detail.OnReportPressed = OnReportPressed;
		detail.OnBlockPressed = OnBlockPressed;
		detail.OnUnblockPressed = OnUnblockPressed;
		detail.OnAddFriendPressed = OnAddFriendPressed;
		detail.OnJoinPressed = OnJoinPressed;
		detail.OnMessagePressed = OnMessagePressed;

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
		FriendsManager.OnFriendStateChange += OnFriendStateChange;

		if (IsOwnProfile)
		{
			ShowPerson(Services.User);
			// The login reads only the player's user entries: his profile part (friends, registration, country), his
			// details (mood, favourites) and his collection counts (which a purchase may have changed) are read here.
			WebServices.GetProfile(new WebServices.ProfileGetConfig
			{
				DratavanId = Services.User.UserID,
				Person = Services.User,
				Widgets = new List<Person.ProfileWidget> { Services.User.Profile, Services.User.Details, Services.User.Collection },
				Callback = success =>
				{
					if (success && m_Panel != null)
					{
						m_Panel.Detail.Initialise(Services.User);
						RefreshStream();
					}
				},
			});
			if (m_Deeplink != null && m_Deeplink.ConsumeNextPath() == "edit")
			{
				OnEditPressed();
			}
		}
		else
		{
			Services.UIManager.PushSpinner("Profile");
			FriendsManager.LoadProfile(m_SouqaId, OnProfileLoaded);
		}
	}

	protected override void OnExit()
	{
		FriendsManager.OnFriendStateChange -= OnFriendStateChange;
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			m_Panel.Detail.Cleanup();
			m_Panel.Avakin.KillModels();
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	protected override void OnSuspend()
	{
		m_Panel.Hide(false, false);
	}

	protected override void OnResume()
	{
		m_Panel.Show(false);
	}

	private void OnProfileLoaded(Friend friend)
	{
		Services.UIManager.PopSpinner("Profile");
		if (m_Panel == null)
		{
			return;
		}
		if (friend == null)
		{
			FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("ActionNotComplete"));
			OnBackPressed();
			return;
		}
		ShowPerson(friend);
	}

	private void ShowPerson(Person person)
	{
		m_Person = person;
		ShowDetails(person);
		m_Panel.Detail.SetFriendCode(IsOwnProfile);
		m_Panel.Avakin.Initialise(person, null);
		RefreshButtons();
		RefreshStream();
	}

	/// <summary>The person's details, with his collection counts shown or hidden as he chose (the editor's Collection row).</summary>
	private void ShowDetails(Person person)
	{
		m_Panel.Detail.Initialise(person);
		m_Panel.Detail.ToggleCollectionValues(person.UserEntry.VisibleCollectionStats);
	}

	private void RefreshStream()
	{
		// Each person's own order and visibility (his "profile_stream_details", read with the user entries his
		// profile asks for), else the configuration's defaults.
		List<Person.ProfileStreamDetails> details = IsOwnProfile ? Services.User.UserEntry.StreamDetails : m_Person.UserEntry.StreamDetails;

		var icons = new Dictionary<string, UnityEngine.Sprite>
		{
			{ "Clothes", m_Panel.ClothesSprite },
			{ "Outfit", m_Panel.ClothesSprite },
			{ "Apartment", m_Panel.ApartmentSprite },
			{ "Petkins", m_Panel.PetkinsSprite },
			{ "Badge", m_Panel.BadgeSprite },
			{ "OldAchievement", m_Panel.ChallengesSprite },
		};
		m_Panel.Stream.Initialise(m_Person, details, icons);
	}

	private void RefreshButtons()
	{
		ContextButtons buttons = ContextButtons.None;
		Friend friend = m_Person as Friend;
		if (IsOwnProfile || friend == null)
		{
			buttons = ContextButtons.Edit;
		}
		else
		{
			switch (friend.Friendship)
			{
				case Friend.eState.friend:
					buttons = ContextButtons.Message | ContextButtons.Report | ContextButtons.Block;
					if (friend.Online && friend.InLifeScene)
					{
						buttons |= ContextButtons.Join;
					}
					break;
				case Friend.eState.request:
					buttons = ContextButtons.RequestSent | ContextButtons.Report | ContextButtons.Block;
					break;
				case Friend.eState.blocked:
					buttons = ContextButtons.Unblock | ContextButtons.Report;
					break;
				default:
					buttons = ContextButtons.AddFriend | ContextButtons.Report | ContextButtons.Block;
					break;
			}
		}
		m_Panel.Detail.ToggleFriendBasedButtons(buttons);
		// Another player's profile offers the Valmetix voice mute beside the block button.
		Valmetix.VoiceChat.ShowProfileButton(m_Panel.Detail.ValmetixBlockButton, m_Person?.SouqaID);
	}

	#region Actions

	private void OnBackPressed()
	{
		m_OwningManager.PopExact<State_Profile>();
	}

	private void OnEditPressed()
	{
		if (!IsOwnProfile)
		{
			return;
		}
		var data = new State_ProfileEdit2.ProfileEditAttachData
		{
			ProfilePanel = m_Panel,
			Path = m_Deeplink != null && m_Deeplink.HasPath ? m_Deeplink : null,
			RefreshDetails = () =>
			{
				if (m_Panel != null)
				{
					ShowDetails(Services.User);
				}
			},
			RefreshStream = RefreshStream,
			RefreshPetkin = () => m_Panel?.Avakin.UpdateAvakinConfig(),
			RefreshProfilePicture = () => m_Panel?.Detail.LoadProfilePicture(Services.User),
		};
		Services.GameStateManager.Push<State_ProfileEdit2>(data);
	}

	private void OnReportPressed()
	{
		if (m_Person == null || IsOwnProfile)
		{
			return;
		}
		var extra = new Dictionary<string, object>
		{
			["log"] = Services.Main.ReportEventLogCallback(),
			["sfs_language"] = Services.LifeClient.LanguageSelection.Selection,
		};
		new Data_UserReporting(m_Person.SouqaID, DataReport.eReportLocation.profile, extra,
			data => Services.GameStateManager.Push<State_UserReporting>(data));
	}

	private void OnBlockPressed()
	{
		if (m_Person is Friend friend)
		{
			FriendShared.BlockRequest(friend, OnFriendResponse);
		}
	}

	private void OnUnblockPressed()
	{
		if (m_Person is Friend friend)
		{
			FriendShared.UnBlockRequest(friend, OnFriendResponse);
		}
	}

	private void OnAddFriendPressed()
	{
		if (m_Person is Friend friend)
		{
			FriendShared.AddFriend(friend, OnFriendResponse);
		}
	}

	private void OnJoinPressed()
	{
		if (m_Person is Friend friend)
		{
			FriendShared.JoinFriend(friend);
		}
	}

	private void OnMessagePressed()
	{
		if (m_Person is Friend friend)
		{
			FriendShared.SendMessage(friend);
		}
	}

	private void OnFriendResponse(FriendsManager.UIResponseState state)
	{
		Services.UIManager.PopSpinner("FriendResponse");
		if (state != FriendsManager.UIResponseState.Success)
		{
			FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.ActionNotCompleteMessage.Localise());
		}
		if (m_Panel != null)
		{
			RefreshButtons();
		}
	}

	private void OnFriendStateChange(Friend friend, Friend.eState from, Friend.eState to, bool userAction)
	{
		if (m_Panel != null && m_Person != null && friend.SouqaID == m_Person.SouqaID)
		{
			m_Person = friend;
			RefreshButtons();
		}
	}

	#endregion
}
