using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.WebService;
using static GARRAREX.Services;
using static GARRAREX.WebService.WebServices;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using System.Text.RegularExpressions;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using static Brivator.OnDemandManager;
using Config = GARRAREX.ConfigurationClasses;
#if STEAMWORKS_WIN
using Steamworks;
using Main = GARRAREX.Main;
#endif

public class State_ProfileEdit2 : StateWithStateMachine
{
	#region Constants
	private const string IdKey = "State_ProfileEdit2";
	private const string TooManyChecksErrorKey = "TooManyUsernameChecks";
	private const string UsernameCensored = "ProfileEdit_NewUsernameError_ContainBannedWord";
	private const string UsernameUnavailableKey = "UsernameUnavailable";
	private const string FailedToSetUsernameKey = "ProfileEdit_NewUsernameError_RequestFailed";
	private const string PopupTitle = "UpdateUserName";
	private const string UsernameWarning = "ChangeUserNameWarning";
	private const string UsernameSuccess = "ChangeUserNameSuccess";
	private const string UsernameFailure = "ChangeUserNameFailed";
	private const string CostReplacement = "<COST>";
	private const string NameReplacement = "<NAME>";
	private const string DataUserKey = "user";
	private const string DataUsernameKey = "username";
	private const string RegexValue = "\\s+";
	private const string RegexReplacement = " ";
	#endregion

	public enum State
	{
		None,
		Profile,
		Character,
	}

	public enum ButtonTypes
	{
		None,
		Username,
		From,
		Badge,
		Hashtag,
		Mood,
		Music,
		Film,
		Fashion,
		Hobbies,
		Background,
		Petkin,
		Stream,
		CollectionStats,
		Pose,
		AvakinName,
		Dance,
		Action,
		AnimSet,
		PublicVipStatus
	}

	public class ProfileEditAttachData
	{
		public System.Action RefreshDetails;
		public System.Action RefreshStream;
		public System.Action RefreshPetkin;
		public System.Action RefreshProfilePicture;
		public GARRAREX.UI.Panels.Panel_Profile2 ProfilePanel;
		public State_Profile.DeeplinkInfo Path;
	}

	public enum ContentType
	{
		None,
		Instructions,
		Scroller,
		Username,
		Hashtag
	}

	private delegate List<ProfileBaseSelectableData> CellDataCreator(List<ShopItem> items, string current, out int snap);

	public class EditableStreamData
	{
		public int Index;
		public bool DisableMove;
		public bool ShowToggle;
		public Sprite Icon;
		public Brivator.Person.ProfileStreamDetails Details;
		public Action<string, ProfileEditStreamCell> OnVisibilityPressed;
	}

	public enum ChangeAvailability { None, Loading, Success, Fail }

	private GARRAREX.UI.Panels.Panel_ProfileEdit2 m_Panel;
	private List<ProfileBaseSelectableData> m_CurrentContentData;
	private bool m_DetailChanged;
	private bool m_PetkinChanged;
	private bool m_PictureChanged;
	private bool m_StreamChanged;
	private string m_LastTitleLoca = string.Empty;
	private string m_CurrentBadgeId;
	private ShopItem m_CurrentItem;
	private ProfileEditAttachData m_AttachData;
	private ButtonTypes m_CurrentCentralSelection;
	private string m_DeepLinkItemID = string.Empty;

	public State_ProfileEdit2()
	{
		Id = IdKey;
	}

	public override void AttachData(object obj)
	{
		if (obj != null)
		{
			m_AttachData = obj as ProfileEditAttachData;
		}
	}

	protected override void OnEnter()
	{
		base.OnEnter();

		GARRAREX.Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Profile_Edit_Launch);

		PanelRelationships relationship = null;

		Panel_Profile2 profilePanel = UIManager.Get<Panel_Profile2>();
		if (profilePanel != null) 
		{
			relationship = new PanelRelationships();
			relationship.AddReference(profilePanel, PanelRelationships.eRelation.Other);
		}
		m_Panel = UIManager.Push<Panel_ProfileEdit2>(relationship);

		m_Panel.ContentCellHandling = ContentCellHandling;
		m_Panel.OnCentralCellPressed = OnCentralCellPressed;
		m_Panel.OnProfilePressed = () => { OnProfilePressed(); };
		m_Panel.OnCharacterPressed = () => { OnCharacterPressed(); };
		m_Panel.OnStreamPressed = () => { OnStreamPressed(); };
		m_Panel.OnProfilePicturePressed = OnProfilePicturePressed;
		m_Panel.OnClosePressed = OnBackPressed;

		m_Panel.EditUsername.OnTextChanged = OnUsernameChanged;
		m_Panel.EditUsername.OnChangePressed = UpdateUserNameCallback;
		m_Panel.EditUsername.OnDoneEditing = CheckUserNameAvailability;
		m_Panel.EditHashtag.OnChangePressed = OnHashtagSubmit;

		m_Panel.PurchaseBar.OnBuyPressed = OnBuyPressed;
		m_Panel.PurchaseBar.OnGiftPressed = OnGiftPressed;
		m_Panel.PurchaseBar.OnEquipPressed = OnEquipPressed;

		m_Panel.Initialise();
		Valmetix.ProfileBackground.OnEditor(m_Panel, ValmetixShowBackground);

		m_Panel.LoadProfilePicture(User.CleanSouqaID);
		m_Panel.ToggleContent(ContentType.Instructions);
		m_Panel.SetContentTitle("", "");
		m_CurrentBadgeId = User.SelectedBadgeId;

		m_AttachData.ProfilePanel.Avakin.ToggleButtons(false);
		m_AttachData.ProfilePanel.Avakin.ToggleNameArea(false);
		m_AttachData.ProfilePanel.Avakin.ToggleInputRotator(false);
		m_AttachData.ProfilePanel.Detail.gameObject.SetActive(false);
		m_AttachData.ProfilePanel.Stream.gameObject.SetActive(false);

		if (m_AttachData.Path == null)
		{
			OnProfilePressed();
			m_Panel.SetCurrentTab(1);
		}
		else
		{
			var tab = m_AttachData.Path.ConsumeNextPath();
			var deeplink = m_AttachData.Path.ConsumeNextPath();

			switch (tab)
			{
				case "character":
					m_DeepLinkItemID = m_AttachData.Path.ConsumeNextPath();
					m_Panel.SetCurrentTab(0);
					OnCharacterPressed(ConvertDeeplinkButton(deeplink, ButtonTypes.Petkin));
					break;
				case "stream":
					m_Panel.SetCurrentTab(2);
					OnStreamPressed(ConvertDeeplinkButton(deeplink, ButtonTypes.Stream));
					break;
				case "profile":
					m_Panel.SetCurrentTab(1);
					OnProfilePressed(ConvertDeeplinkButton(deeplink, ButtonTypes.None));
					break;
				default:
					OnProfilePressed();
					break;
			}
		}

		ChangeCentralValue(ButtonTypes.Username, User.Nickname, User.ProcessedNickname);
		ChangeCentralValue(ButtonTypes.From, Brivator.Localisation.GetText(ZString.Format("Country_{0}", User.Profile.Location)));
		ChangeCentralValue(ButtonTypes.Badge, BadgesManager.GetLocalPlayerSelectedBadge().Name);
		ChangeCentralValue(ButtonTypes.Hashtag, $"#{User.UserEntry.CurrentHashtag}");
		ChangeCentralValue(ButtonTypes.Mood, Brivator.Localisation.GetText(User.Details.Mood.ToString()));
		ChangeCentralValue(ButtonTypes.Music, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Music_{0}", User.Details.FaveMusic.ToString())));
		ChangeCentralValue(ButtonTypes.Film, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Films_{0}", User.Details.FaveFilm.ToString())));
		ChangeCentralValue(ButtonTypes.Fashion, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Fashion_{0}", User.Details.FaveFashion.ToString())));
		ChangeCentralValue(ButtonTypes.Hobbies, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Hobbies_{0}", User.Details.FaveHobby.ToString())));

		ShopItem background = Services.Shop.GetItemSync(User.UserEntry.CurrentBackgroundId);
		if (background == null)
		{
			background = Services.Shop.GetItemSync("DMOmGx7RnhyFqX9p");
		}
		ChangeCentralValue(ButtonTypes.Background, background != null ? background.Name : "...");
		ChangeCentralValue(ButtonTypes.Petkin, Services.Shop.GetItemSync(PetkinUserSettings.GetSavedFavourite()).Name);

		ShopItem pose = Services.Shop.GetItemSync(User.UserEntry.CurrentPoseId);
		ChangeCentralValue(ButtonTypes.Pose, pose != null ? pose.Name : Brivator.Localisation.GetText("None"));
		ChangeCentralValue(ButtonTypes.CollectionStats, Brivator.Localisation.GetText(ZString.Format("Profile_Collection_Stats_{0}", User.UserEntry.VisibleCollectionStats.ToString())));
		ChangeCentralValue(ButtonTypes.AvakinName, Brivator.Localisation.GetText(ZString.Format("Profile_Avakin_Name_{0}", User.UserEntry.VisibleAvakinName.ToString())));
		ChangeCentralValue(ButtonTypes.PublicVipStatus, Brivator.Localisation.GetText(ZString.Format("Profile_Public_Subscription_Status_{0}", User.UserEntry.VisibleSubscriptionInfo.ToString())));

		SetButtonEnabled(ButtonTypes.PublicVipStatus, User.IsSubscribed);

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
		Services.ApplicationTabHandler.RegisterTabDelegate(m_Panel, m_Panel.HandleTabPress);
	}

	void SetButtonEnabled(ButtonTypes targetButtonType, bool isEnabled)
	{
		ProfileEditCells specialCell = m_Panel.GetCentralCell(targetButtonType);
		if (specialCell != null)
			specialCell.gameObject.SetActive(isEnabled);
	}

	private static ButtonTypes ConvertDeeplinkButton(string path, ButtonTypes fallback)
	{
		try
		{
			return (ButtonTypes)Enum.Parse(typeof(ButtonTypes), path, true);
		}
		catch
		{
			return fallback;
		}
	}
	
	protected override void OnExit()
	{
		base.OnExit();

		Cleanup();

		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.ApplicationTabHandler.DeregisterTabDelegate(m_Panel, m_Panel.HandleTabPress);
			UIManager.Pop(m_Panel);
			m_Panel = null;
		}

		if (m_AttachData.ProfilePanel != null)
		{
			m_AttachData.ProfilePanel.Avakin.ToggleButtons(false);
			m_AttachData.ProfilePanel.Avakin.ToggleNameArea(User.UserEntry.VisibleAvakinName);
			m_AttachData.ProfilePanel.Avakin.ToggleInputRotator(true);
			m_AttachData.ProfilePanel.Detail.gameObject.SetActive(true);
			m_AttachData.ProfilePanel.Stream.gameObject.SetActive(true);
		}
	}

	protected override void OnResume()
	{
		base.OnResume();

		m_Panel.Show();
	}

	protected override void OnSuspend()
	{
		base.OnSuspend();

		m_Panel.Hide(false, false);
	}

	#region Content Creator for Scroller
	private void ContentCellHandling(ProfileSelectableBaseCell cell, int index)
	{
		ProfileBaseSelectableData data = m_CurrentContentData[index];

		cell.Initialise(data);
		ProfileSelectableEquipCell equippable = cell as ProfileSelectableEquipCell;
		UpdateEquipped(equippable, data.Id);
	}

	private void UpdateEquipped(ProfileSelectableEquipCell equippable, string id)
	{
		if(equippable != null)
		{
			switch(m_CurrentCentralSelection)
			{
			case ButtonTypes.Background:
				equippable.ToggleEquipped(User.UserEntry.CurrentBackgroundId == id, "local://Profile/ActiveBackground"); break;
			case ButtonTypes.Petkin:
				equippable.ToggleEquipped(User.UserEntry.CurrentPetkin == id, "local://Profile/ActivePetkin"); break;
			case ButtonTypes.Pose:
				equippable.ToggleEquipped(User.UserEntry.CurrentPoseId == id, "local://Profile/ActivePose"); break;
			default:
					equippable.ToggleEquipped(false, string.Empty); break;
			}
		}

	}
	#endregion

	#region Content and Candy UI Logic
    public void ValmetixShowBackground(string itemId)
    {
		m_DeepLinkItemID = itemId;
		if (m_CurrentCentralSelection == ButtonTypes.Background)
		{
			OnCentralCellPressed(ButtonTypes.None);
		}
		OnCentralCellPressed(ButtonTypes.Background);
    }

	private void OnCentralCellPressed(ButtonTypes type)
	{
		if (type == m_CurrentCentralSelection)
		{
			return;
		}

		if (type != ButtonTypes.None)
		{
			m_Panel.SetContentTitle(Brivator.Localisation.GetText(ZString.Format("ProfileTitle{0}", type.ToString())), m_LastTitleLoca.ToUpper(), true);
		}

		Cleanup();

		ProfileEditCells oldCentral = m_Panel.GetCentralCell(m_CurrentCentralSelection);
		if (oldCentral != null)
		{
			oldCentral.ToggleHighlight(false);
		}
		m_CurrentCentralSelection = type;
		ProfileEditCells newCentral = m_Panel.GetCentralCell(m_CurrentCentralSelection);
		if (newCentral != null)
		{
			newCentral.ToggleHighlight(true);
		}

		switch (m_CurrentCentralSelection)
		{
		case ButtonTypes.None:
			m_Panel.ToggleContent(ContentType.Instructions);
			m_Panel.SetContentTitle("", "");
			return;
		case ButtonTypes.Username:
			m_Panel.ToggleContent(ContentType.Instructions);
			OnCentralUsernameSelected();
			return;
		case ButtonTypes.From:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralFromSelected();
			return;
		case ButtonTypes.Badge:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralBadgeSelected().Forget();
			return;
		case ButtonTypes.Hashtag:
			m_Panel.ToggleContent(ContentType.Hashtag);
			OnCentralHashtagSelected();
			return;
		case ButtonTypes.Mood:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralMoodSelected();
			return;
		case ButtonTypes.Music:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralMusicSelected();
			return;
		case ButtonTypes.Background:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralBackgroundSelected().Forget();
			return;
		case ButtonTypes.Petkin:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralPetkinSelected();
			return;
		case ButtonTypes.Stream:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralStreamSelected(false);
			return;
		case ButtonTypes.Film:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralFilmSelected();
			return;
		case ButtonTypes.Fashion:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralFashionSelected();
			return;
		case ButtonTypes.Hobbies:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralHobbySelected();
			return;
		case ButtonTypes.CollectionStats:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralCollectionStatSelected();
			return;
		case ButtonTypes.Pose:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralPoseSelected();
			return;
		case ButtonTypes.AvakinName:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnCentralAvakinNameSelected();
			return;
		case ButtonTypes.PublicVipStatus:
			m_Panel.ToggleContent(ContentType.Scroller);
			OnPublicSubscriptionStatusSelected();
			return;
		}
	}

	private void OnCentralUsernameSelected()
	{
		UIManager.PushSpinner("Rename");
		IWebRequest request = WebServices.UpdateUserName(null);
		request.OnFinished += OnUsernameServiceChecked;
	}

	private void OnUsernameServiceChecked(IWebRequest request)
	{
		UIManager.PopSpinner("Rename");

		if (request.ResponseStatus == eResponseStatus.Success)
		{
			User.UpdateRenameCosts(request.ResponseData);
			m_Panel.EditUsername.Reset();
			m_Panel.ToggleContent(ContentType.Username);
		}
		else
		{
			PopupData message = PopupDataFactory.GetMessage(
			PopupDataFactory.eButtonType.Continue,
			GARRAREX.LocalisationKeys.Error.Localise(),
			Brivator.Localisation.GetText("ActionNotCompleteMessage"));

			message.VisualStyle = PopupData.Style.eTheme.White;
			message.TopData = null;
			message.SetSizeToExtraSmall();

			PopupController.Show(message);
		}

		m_DetailChanged = true;
	}

	private void OnCentralFromSelected()
	{
		List<eFlagNames> flags = new List<eFlagNames>((eFlagNames[])Enum.GetValues(typeof(eFlagNames)));
		flags.Remove(eFlagNames.MAX);

		flags.RemoveAll((eFlagNames f) => { return m_OrderedFlags.Contains(f); });

		List<eFlagNames> combinedFlags = m_OrderedFlags;
		combinedFlags.AddRange(flags);

		int currentIndex = 0;
		m_CurrentContentData = new List<ProfileBaseSelectableData>();
		ProfileSelectableData<eFlagNames> data = null;
		for (int i = 0; i < combinedFlags.Count; i++)
		{
			string currentName = combinedFlags[i].ToString();
			data = new ProfileSelectableData<eFlagNames>(currentName, "From", Brivator.Localisation.GetText(ZString.Format("Country_{0}", currentName)), ProfileShared.FullSize, 3);
			data.SetupExtraData(combinedFlags[i], OnContentFromPressed);

			if (User.Profile.Location == currentName)
			{
				currentIndex = i;
				data.UpdateSelected(true);
			}
			else
			{
				data.UpdateSelected(false);
			}

			m_CurrentContentData.Add(data);
		}

		m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData), currentIndex);
	}

	private async UniTask OnCentralBadgeSelected()
	{
		List<ShopItem> badges = new List<ShopItem>();

		Future<List<ShopItem>> ownedFuture = Services.Shop.GetItemListAsync(true, false, category: "badge");
		await ownedFuture.ToUniTask(m_Panel);
		if (ownedFuture.IsSuccess)
		{
			badges.AddRange(ownedFuture.Get());

			int tag = ShopItemIndex.ProfileHiddenIfOwned.Index();
			if (tag != -1)
			{
				badges.RemoveAll((ShopItem i) => { return i.ContainsTag(tag); });
			}

			badges.Sort(BadgeSortOrder);
		}

		Future<List<ShopItem>> unownedFuture = Services.Shop.GetItemListAsync(false, true, category: "badge", useCountryPrice: true);
		await unownedFuture.ToUniTask(m_Panel);
		if (unownedFuture.IsSuccess)
		{
			List<ShopItem> unowned = unownedFuture.Get();

			int tag = ShopItemIndex.ProfileHiddenIfNotOwned.Index();
			if (tag != -1)
			{
				unowned.RemoveAll((ShopItem i) => { return i.ContainsTag(tag); });
			}

			unowned.Sort(BadgeSortOrder);

			badges.AddRange(unowned);
		}

		m_CurrentContentData = new List<ProfileBaseSelectableData>(badges.Count);


		ProfileSelectableData<ItemOwnedStatus> deepLinkedItem = null;

		ProfileSelectableData<ItemOwnedStatus> data = null;
		foreach (var badge in badges)
		{
			data = new ProfileSelectableData<ItemOwnedStatus>(badge.ID, "Badge", badge.Name, ProfileShared.FullSize, 3);

			if (badge.ID == m_DeepLinkItemID)
				deepLinkedItem = data;

			data.SetupExtraData(new ItemOwnedStatus(badge, User.IsItemOwned(badge)), OnContentBadgePressed);
			data.UpdateSelected(m_CurrentBadgeId == badge.ID);

			m_CurrentContentData.Add(data);
		}

		m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData));

		if (deepLinkedItem != null)
			OnContentBadgePressed(deepLinkedItem.Data);
	}

	private static int BadgeSortOrder(ShopItem x, ShopItem y)
	{
		return String.Compare(x.Name, y.Name, StringComparison.Ordinal);
	}

	private void OnCentralHashtagSelected()
	{
		m_Panel.EditHashtag.Reset();
	}

	private void OnCentralIntCellPressed<T>(List<T> list, T current, Action<int> callback, bool useSnap, string locaPrefix = "")
	{
		int snapIndex = 0;

		m_CurrentContentData = new List<ProfileBaseSelectableData>();

		ProfileSelectableData<int> data = null;
		for (int i = 0; i < list.Count; i++)
		{
			string name = list[i].ToString();
			data = new ProfileSelectableData<int>(name, "Selectable", Brivator.Localisation.GetText(ZString.Format(locaPrefix + "{0}", name)), ProfileShared.FullSize, 3);
			data.SetupExtraData(Convert.ToInt32(list[i]), callback);

			if (!useSnap)
			{
				data.UpdateSelected(current.Equals(list[i]));
			}
			else
			{
				if (current.Equals(list[i]))
				{
					data.UpdateSelected(true);
					snapIndex = i;
				}
				else
				{
					data.UpdateSelected(false);
				}
			}

			m_CurrentContentData.Add(data);
		}

		m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData), snapIndex);
	}

	private void OnCentralMoodSelected()
	{
		List<Brivator.Person.eMood> moods = new List<Brivator.Person.eMood>((Brivator.Person.eMood[])Enum.GetValues(typeof(Brivator.Person.eMood)));
		moods.Remove(Brivator.Person.eMood.Max);
		moods.Remove(Brivator.Person.eMood.Surprised);

		OnCentralIntCellPressed(moods, User.Details.Mood, OnContentMoodPressed, false);
	}

	private void OnCentralMusicSelected()
	{
		List<Brivator.Person.eFaveMusic> music = new List<Brivator.Person.eFaveMusic>((Brivator.Person.eFaveMusic[])Enum.GetValues(typeof(Brivator.Person.eFaveMusic)));
		music.Sort((Brivator.Person.eFaveMusic x, Brivator.Person.eFaveMusic y) => { return ProfileShared.SortEnumByName(x, y, Brivator.Person.eFaveMusic.None); });

		OnCentralIntCellPressed(music, User.Details.FaveMusic, OnContentMusicPressed, true, "FriendFinder_Music_");
	}

	private void OnCentralFilmSelected()
	{
		List<Brivator.Person.eFaveFilm> films = new List<Brivator.Person.eFaveFilm>((Brivator.Person.eFaveFilm[])Enum.GetValues(typeof(Brivator.Person.eFaveFilm)));
		films.Sort((Brivator.Person.eFaveFilm x, Brivator.Person.eFaveFilm y) => { return ProfileShared.SortEnumByName(x, y, Brivator.Person.eFaveFilm.None); });

		OnCentralIntCellPressed(films, User.Details.FaveFilm, OnContentFilmPressed, true, "FriendFinder_Films_");
	}

	private void OnCentralFashionSelected()
	{
		List<Brivator.Person.eFaveFashion> fashion = new List<Brivator.Person.eFaveFashion>((Brivator.Person.eFaveFashion[])Enum.GetValues(typeof(Brivator.Person.eFaveFashion)));
		fashion.Sort((Brivator.Person.eFaveFashion x, Brivator.Person.eFaveFashion y) => { return ProfileShared.SortEnumByName(x, y, Brivator.Person.eFaveFashion.None); });

		OnCentralIntCellPressed(fashion, User.Details.FaveFashion, OnContentFashionPressed, true, "FriendFinder_Fashion_");
	}

	private void OnCentralHobbySelected()
	{
		List<Brivator.Person.eFaveHobby> hobbies = new List<Brivator.Person.eFaveHobby>((Brivator.Person.eFaveHobby[])Enum.GetValues(typeof(Brivator.Person.eFaveHobby)));
		hobbies.Sort((Brivator.Person.eFaveHobby x, Brivator.Person.eFaveHobby y) => { return ProfileShared.SortEnumByName(x, y, Brivator.Person.eFaveHobby.None); });

		OnCentralIntCellPressed(hobbies, User.Details.FaveHobby, OnContentHobbyPressed, true, "FriendFinder_Hobbies_");
	}

	private void OnCentralCollectionStatSelected()
	{
		OnCentralIntCellPressed(new List<bool>() { false, true }, User.UserEntry.VisibleCollectionStats, OnContentCollectionStatsPressed, false, "Profile_Collection_Stats_");
	}

	private void OnPublicSubscriptionStatusSelected()
	{
		OnCentralIntCellPressed(new List<bool>() { false, true }, User.UserEntry.VisibleSubscriptionInfo, OnPublicSubscriptionPressed, false, "Profile_Public_Subscription_Status_");
	}

	private void OnCentralAvakinNameSelected()
	{
		OnCentralIntCellPressed(new List<bool>() { false, true }, User.UserEntry.VisibleAvakinName, OnContentAvakinNamePressed, false, "Profile_Avakin_Name_");
	}

	private async UniTask OnCentralBackgroundSelected()
	{
		List<ShopItem> bgItems = new List<ShopItem>();

		Future<List<ShopItem>> ownedFuture = Services.Shop.GetItemListAsync(true, false, category: "background", useCountryPrice: true);
		await ownedFuture.ToUniTask(m_Panel);
		if (ownedFuture.IsSuccess)
		{
			bgItems.AddRange(ownedFuture.Get());

			int tag = ShopItemIndex.ProfileHiddenIfOwned.Index();
			if (tag != -1)
			{
				bgItems.RemoveAll((ShopItem i) => { return i.ContainsTag(tag); });
			}

            bgItems.Sort(ProfileShared.SortBackgrounds);
		}

		Future<List<ShopItem>> unownedFuture = Services.Shop.GetItemListAsync(false, true, category: "background", useCountryPrice: true);
		await unownedFuture.ToUniTask(m_Panel);
		if (unownedFuture.IsSuccess)
		{
			List<ShopItem> bgItemsUnowned = unownedFuture.Get();

			int tag = ShopItemIndex.ProfileHiddenIfNotOwned.Index();
			if (tag != -1)
			{
				bgItemsUnowned.RemoveAll((ShopItem i) => { return i.ContainsTag(tag); });
			}

            bgItemsUnowned.Sort(ProfileShared.SortBackgrounds);
			bgItems.AddRange(bgItemsUnowned);
		}

		bgItems = CleanListOfItems(ButtonTypes.Background, bgItems);

		int snapIndex;

		string currentSelectionId = string.IsNullOrEmpty(m_DeepLinkItemID) ? User.UserEntry.CurrentBackgroundId : m_DeepLinkItemID;

		m_CurrentContentData = CreateDropDownData(bgItems, ButtonTypes.Background.ToString(), CreateBackgroundItemData, currentSelectionId, out snapIndex);

		m_Panel.TogglePurchaseBar(m_CurrentItem, User.UserEntry.CurrentBackgroundId, m_CurrentCentralSelection);

		m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData),
		                      snapIndex > 6 ? snapIndex : 0);

	    if (!string.IsNullOrEmpty(m_DeepLinkItemID))
	    {
		    m_DeepLinkItemID = null;
		    m_AttachData.ProfilePanel.Avakin.SetBgImage(m_CurrentItem);
	    }
    }

	private List<ProfileBaseSelectableData> CreateBackgroundItemData(List<ShopItem> items, string currentSelection, out int snapIndex)
	{
		snapIndex = 0;
		List<ProfileBaseSelectableData> ret = new List<ProfileBaseSelectableData>();
		for (int i = 0; i < items.Count; ++i)
		{
			ProfileSelectableData<ItemOwnedStatus> data = new ProfileSelectableData<ItemOwnedStatus>(items[i].ID, "Background", items[i].Name, ProfileShared.GridSize, 1);
			data.SetupExtraData(new ItemOwnedStatus(items[i], User.IsItemOwned(items[i])), OnContentBackgroundPressed);
			if (currentSelection == items[i].ID)
			{
				m_CurrentItem = items[i];
				data.UpdateSelected(true);
				snapIndex = i;
			}
			else
			{
				data.UpdateSelected(false);
			}

			ret.Add(data);
		}

		return ret;
	}

	private void OnCentralPetkinSelected()
	{
		List<ShopItem> petkins = Services.Shop.GetItemListSync(true, true, null, "Petkins");
		petkins.Sort(ProfileShared.SortItemsByOwned);
		petkins = CleanListOfItems(ButtonTypes.Petkin, petkins);

		int snapIndex = 0;
		m_CurrentContentData = CreateDropDownData(petkins, ButtonTypes.Petkin.ToString(), CreatePetkinItemData, PetkinUserSettings.GetSavedFavourite(), out snapIndex);

		m_Panel.TogglePurchaseBar(m_CurrentItem, PetkinUserSettings.GetSavedFavourite(), m_CurrentCentralSelection);

		m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData), snapIndex > 12 ? snapIndex : 0);
	}

	private List<ProfileBaseSelectableData> CreatePetkinItemData(List<ShopItem> items, string currentSelection, out int snapIndex)
	{
		snapIndex = 0;
		List<ProfileBaseSelectableData> ret = new List<ProfileBaseSelectableData>();
		for (int i = 0; i < items.Count; ++i)
		{
			ShopItem petkin = items[i];
			ProfileSelectableData<ItemOwnedStatus> data = new ProfileSelectableData<ItemOwnedStatus>(petkin.ID, "ShopItem", petkin.Name, ProfileShared.GridSize, 1);

			ItemOwnedStatus statusData = new ItemOwnedStatus(petkin, User.IsItemOwned(petkin));

			data.SetupExtraData(statusData, OnContentPetkinPressed);
			if (currentSelection == petkin.ID)
			{
				m_CurrentItem = items[i];
				data.UpdateSelected(true);
				snapIndex = i;
			}
			else
			{
				data.UpdateSelected(false);
			}

			ret.Add(data);
		}

		return ret;
	}

	private void OnCentralStreamSelected(bool keepPos)
	{
		List<Brivator.Person.ProfileStreamDetails> details = User.UserEntry.StreamDetails;
		m_CurrentContentData = new List<ProfileBaseSelectableData>();
		ProfileSelectableData<EditableStreamData> data = null;
		for (int i = 0; i < details.Count; i++)
		{
			string id = details[i].Id;

			if (!State_Profile.HasValidWidgetData(id, User))
			{
				continue;
			}

			data = new ProfileSelectableData<EditableStreamData>(id, "EditStream", Brivator.Localisation.GetText(ZString.Format("Stream_{0}", id)), ProfileShared.StreamSize, 3);

			Config.Profile configData;
			Services.Configuration.GetValue("Profile", out configData);

			EditableStreamData streamData = new EditableStreamData()
			{
				Index = i,
				DisableMove = configData.CanAlterStream && configData.CanMoveStream,
				ShowToggle = configData.CanAlterStream && details[i].CanBeToggled,
				Icon = m_Panel.StreamIconPaths.ContainsKey(id) ? m_Panel.StreamIconPaths[id] : null,
				Details = details[i],
				OnVisibilityPressed = OnContentStreamVisibilityPressed,
			};

			data.SetupDragData(i, OnStreamCellStartDrag);
			data.SetupExtraData(streamData, null);
			m_CurrentContentData.Add(data);
		}

		if (!keepPos)
			m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData));
		else
			m_Panel.ReloadContentKeepPos(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData));
	}

	private void OnCentralPoseSelected()
	{
		m_CurrentContentData = new List<ProfileBaseSelectableData>(64);

		int snapIndex = 0;
		int current = 0;

		current = CreateDropDownsForParentAnims("pose", ButtonTypes.Pose);
		if (current > 0)
			snapIndex = current;

		current = CreateDropDownsForParentAnims("action", ButtonTypes.Action);
		if (current > 0)
			snapIndex = current;

		current = CreateDropDownsForParentAnims("dance", ButtonTypes.Dance);
		if (current > 0)
			snapIndex = current;

		current = CreateDropDownsForParentAnims("set", ButtonTypes.AnimSet, "TYPE_animation_set");
		if (current > 0)
			snapIndex = current;

		m_Panel.TogglePurchaseBar(m_CurrentItem, User.UserEntry.CurrentPoseId, m_CurrentCentralSelection);

		m_Panel.ReloadContent(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData), snapIndex > 6 ? snapIndex : 0);
	}

	private int CreateDropDownsForParentAnims(string subCat, ButtonTypes type, string overrideId = "")
	{
		List<ShopItem> animations = Services.Shop.GetItemListSync(true, true, null, "animation", subCat);
		animations.Sort(ProfileShared.SortItemsByOwned);
		animations = CleanListOfItems(type, animations);

		int snapIndex = 0;
		string typeName = type.ToString();
		var tuple = CreateParentDropDown(!string.IsNullOrEmpty(overrideId) ? overrideId : typeName.ToLower(), animations, typeName, CreatePoseItemData, User.UserEntry.CurrentPoseId, out snapIndex);
		m_CurrentContentData.Add(tuple.Item1);
		if (tuple.Item2.Exists((ProfileBaseSelectableData d) => { return d.Selected; }))
		{
			tuple.Item1.UpdateSelected(true);
			m_CurrentContentData.AddRange(tuple.Item2);
		}

		return snapIndex;
	}

	private List<ProfileBaseSelectableData> CreatePoseItemData(List<ShopItem> items, string currentSelection, out int snapIndex)
	{
		snapIndex = 0;
		List<ProfileBaseSelectableData> ret = new List<ProfileBaseSelectableData>();
		for (int i = 0; i < items.Count; ++i)
		{
			ProfileSelectableData<ItemOwnedStatus> data = new ProfileSelectableData<ItemOwnedStatus>(items[i].ID, "ShopItem", items[i].Name, ProfileShared.GridSize, 1);
			data.SetupExtraData(new ItemOwnedStatus(items[i], User.IsItemOwned(items[i])), OnContentPosePressed);
			if (currentSelection == items[i].ID)
			{
				m_CurrentItem = items[i];
				data.UpdateSelected(true);
				snapIndex = i;
			}
			else
			{
				data.UpdateSelected(false);
			}

			ret.Add(data);
		}

		return ret;
	}

	private List<ShopItem> CleanListOfItems(ButtonTypes type, List<ShopItem> items)
	{
		Config.Profile configProfile;
		Services.Configuration.GetValue("Profile", out configProfile);

		string[] restricted = null;
		if (configProfile.RestrictedIds.TryGetValue(type.ToString(), out restricted))
		{
			for (int i = 0; i < items.Count; ++i)
			{
				if (restricted.Contains(items[i].ID))
				{
					items.RemoveAt(i);
					--i;
				}
			}
		}

		return items;
	}

	private Tuple<ProfileBaseSelectableData, List<ProfileBaseSelectableData>> CreateParentDropDown(string id, List<ShopItem> mainItemList, string type, CellDataCreator createCellData, string currentSelection, out int snapIndex)
	{
		int snap = 0;
		ProfileSelectableData<DropDownData<List<ProfileBaseSelectableData>>> parent = null;

		parent = new ProfileSelectableData<DropDownData<List<ProfileBaseSelectableData>>>(id, "Dropdown", Brivator.Localisation.GetText("ItemPicker_Tag_" + id), ProfileShared.FullSize, 3);
		List<ProfileBaseSelectableData> childData = CreateDropDownData(mainItemList, type, createCellData, currentSelection, out snap, 1);
		parent.SetupExtraData(new DropDownData<List<ProfileBaseSelectableData>>() { Id = parent.Id, Index = 0, Data = childData }, OnContentDropdownPressed);
		snapIndex = snap;

		return Tuple.Create((ProfileBaseSelectableData)parent, childData);
	}

	/// <summary>
	/// This function is to create selectable data when that data has possible sub division of data that must be contained in a dropdown.
	/// </summary>
	/// <returns>List of selectable data containing any and all dropdowns off of the passed in category.</returns>
	/// <param name="mainItemList">Items.</param>
	/// <param name="type">Type.</param>
	/// <param name="createCellData">Create cell data.</param>
	/// <param name="currentSelection">Current selection.</param>
	/// <param name="snapIndex">Snap index.</param>
	/// <param name="index">Index.</param>
	private List<ProfileBaseSelectableData> CreateDropDownData(List<ShopItem> mainItemList, string type, CellDataCreator createCellData, string currentSelection, out int snapIndex, int index = 0)
	{
		Config.Profile config;
		Services.Configuration.GetValue("Profile", out config);

		int snap = 0;
		string[] tags = null;

		List<ProfileBaseSelectableData> ret = new List<ProfileBaseSelectableData>();

		if (config.EditSectionCategories != null && config.EditSectionCategories.ContainsKey(type))
		{
			tags = config.EditSectionCategories[type];
		}

		if (tags != null)
		{
			snapIndex = 0;
			for (int i = 0; i < tags.Length; ++i)
			{
				ProfileSelectableData<DropDownData<List<ProfileBaseSelectableData>>> parent = new ProfileSelectableData<DropDownData<List<ProfileBaseSelectableData>>>(ZString.Format("{0}_{1}", type, tags[i]), "Dropdown", Brivator.Localisation.GetText(ZString.Format("ItemPicker_Tag_{0}", tags[i])), ProfileShared.FullSize, 3);

				int tagIndex = ShopItem.DefaultLookupTable.TagMap.IndexOf(tags[i]);

				List<ShopItem> filteredList = mainItemList.FindAll((ShopItem p) => { return p.Tags.Contains(tagIndex); });

				List<ProfileBaseSelectableData> childData = createCellData(filteredList, currentSelection, out snap);
				parent.SetupExtraData(new DropDownData<List<ProfileBaseSelectableData>>() { Id = parent.Id, Index = index, Data = childData }, OnContentDropdownPressed);
				ret.Add(parent);

				if (filteredList.Find((ShopItem it) => { return it.ID == currentSelection; }) != null)
				{
					parent.UpdateSelected(true);
					snapIndex = (snap + ret.Count);
					ret.AddRange(childData);
				}
			}
		}
		else
		{
			ret = createCellData(mainItemList, currentSelection, out snap);
			snapIndex = snap;
		}

		return ret;
	}

	private void ChangeCentralValue(ButtonTypes type, string value, string processedValue = null)
	{
		ProfileEditCells central = m_Panel.GetCentralCell(type);
		if (central != null)
		{
			central.SetValue(value, processedValue);
		}
	}

	private void OnProfilePressed(ButtonTypes initial = ButtonTypes.None)
	{
		Cleanup();

		m_LastTitleLoca = Brivator.Localisation.GetText("ProfileEditUserTitle");

		m_Panel.SetCentralTitle(m_LastTitleLoca);
		m_Panel.ToggleCentralCharacter(false);
		m_Panel.ToggleCentralProfile(true);
		m_Panel.ToggleCentralStream(false);
		m_Panel.ToggleProfilePicture();
		OnCentralCellPressed(initial);
	}

	private void OnCharacterPressed(ButtonTypes initial = ButtonTypes.Petkin)
	{
		Cleanup();

		m_LastTitleLoca = Brivator.Localisation.GetText("ProfileEditAvakinTitle");

		m_Panel.SetCentralTitle(m_LastTitleLoca);
		m_Panel.ToggleCentralProfile(false);
		m_Panel.ToggleCentralCharacter(true);
		m_Panel.ToggleCentralStream(false);
		m_Panel.ToggleProfilePicture(false);
		OnCentralCellPressed(initial);
	}

	private void OnStreamPressed(ButtonTypes initial = ButtonTypes.Stream)
	{
		Cleanup();

		m_LastTitleLoca = Brivator.Localisation.GetText("ProfileEditStreamTitle");

		m_Panel.SetCentralTitle(m_LastTitleLoca);
		m_Panel.ToggleCentralProfile(false);
		m_Panel.ToggleCentralCharacter(false);
		m_Panel.ToggleCentralStream(true);
		m_Panel.ToggleProfilePicture(false);
		OnCentralCellPressed(initial);
	}

	private void ModifyContentDataUpdateView(string id, bool newState)
	{
		ProfileBaseSelectableData data = m_CurrentContentData.Find((ProfileBaseSelectableData d) => { return (d.Id == id); });

		if (data != null)
		{
			data.UpdateSelected(newState);
			ProfileSelectableBaseCell cell = m_Panel.GetContentCell(data.Id);
			if (cell != null)
			{
				cell.ToggleSelected(data.Selected);
			}
		}
	}

	#region Update Central Values
	private void OnProfilePicturePressed()
	{
		if (GARRAREX.AutoPortraitTaker.LastPhotoId == User.CurrentConfig.RootId)
		{
			PopupData message = PopupDataFactory.GetMessage(
			PopupDataFactory.eButtonType.Continue,
			null,
			Brivator.Localisation.GetText("RetakeProfilePicture"));

			message.VisualStyle = PopupData.Style.eTheme.White;
			message.TopData = null;
			message.SetSizeToExtraSmall();

			PopupController.Show(message);
		}
		else
		{
			PopupData message = PopupDataFactory.GetMessage(
			PopupDataFactory.eButtonType.CancelOK,
			string.Empty,
			Brivator.Localisation.GetText("UpdateProfilePicture"),
			TakeProfilePicture);

			message.VisualStyle = PopupData.Style.eTheme.White;
			message.TopData = null;
			message.SetSizeToExtraSmall();

			PopupController.Show(message);
		}
	}

	private void TakeProfilePicture()
	{
		UIManager.PushSpinner(m_Panel.gameObject, "", null);
		Services.SFXManager.PlaySound(SFXManager.eButtonType.CameraShutter, 1f, 1f);

		if (Services.Main.AppState != GARRAREX.Main.eAppState.Frontend)
		{
			Services.NodeManager.HideNodes(false);
			Services.NodeManager.SetAllNodesActive(false);
			PhotoModeHelper.OnPhotoModeStateChange?.Invoke(true);
		}

		m_Panel.RemoveProfilePicture();
		Services.AutoPortraitTaker.ForcePhoto(OnNewPortraitPicture);
	}

	private void OnNewPortraitPicture(Texture2D newPortrait)
	{
		UIManager.PopSpinner(m_Panel.gameObject);

		if (newPortrait != null)
		{
			m_PictureChanged = true;
			GARRAREX.AutoPortraitTaker.LastPhotoId = User.CurrentConfig.RootId;
			m_Panel.LoadProfilePicture(User.CleanSouqaID);
		}

		if (Services.Main.AppState != GARRAREX.Main.eAppState.Frontend)
		{
			Services.NodeManager.HideNodes(!LifeSettings.ShowSeatingNodes);
			Services.NodeManager.SetAllNodesActive(true);
			PhotoModeHelper.OnPhotoModeStateChange?.Invoke(false);
		}
	}

	private void OnContentBadgePressed(ItemOwnedStatus itemOwnedStatus)
	{
		ShopItem item = itemOwnedStatus.GetItem();
		if( User.IsItemOwned( item ) )
		{
			if (m_CurrentBadgeId != item.ID)
			{
				ModifyContentDataUpdateView(m_CurrentBadgeId, false);
				m_CurrentBadgeId = item.ID;
				ModifyContentDataUpdateView(m_CurrentBadgeId, true);
				ChangeCentralValue(ButtonTypes.Badge, item.Name);
				m_DetailChanged = true;
			}
		}
		else
		{
			string action = string.Empty;

			if (item.DeepLink.IndexOf("subscription", StringComparison.Ordinal) > -1 && !User.IsSubscribed)
			{
				action = Brivator.Localisation.GetText("Subscription_Tooltip_Join_Now");
			}

			Panel_TextTooltip.Spawn(m_Panel.GetContentCell(item.ID).Rect,
			                        m_Panel,
			                        item.Name,
			                        item.Description,
			                        buttonLabel: action,
			                        deepLink: item.DeepLink
			                       );
		}
	}

	private void OnContentFromPressed(eFlagNames flag)
	{
		string newLocation = flag.ToString();

		if (newLocation != User.Profile.Location)
		{
			ModifyContentDataUpdateView(User.Profile.Location, false);
			Brivator.Hub.UpdateLocation(newLocation);
			ModifyContentDataUpdateView(newLocation, true);

			ChangeCentralValue(ButtonTypes.From, Brivator.Localisation.GetText(ZString.Format("Country_{0}", User.Profile.Location)));
			m_DetailChanged = true;
		}
	}

	private void OnContentMoodPressed(int moodIndex)
	{
		Brivator.Person.eMood newMood = (Brivator.Person.eMood)moodIndex;

		if (newMood != User.Details.Mood)
		{
			ModifyContentDataUpdateView(User.Details.Mood.ToString(), false);
			Brivator.Hub.UpdateMood(newMood);
			ModifyContentDataUpdateView(newMood.ToString(), true);

			ChangeCentralValue(ButtonTypes.Mood, Brivator.Localisation.GetText(User.Details.Mood.ToString()));
			m_DetailChanged = true;
		}
	}

	private void OnContentMusicPressed(int musicIndex)
	{
		Brivator.Person.eFaveMusic newMusic = (Brivator.Person.eFaveMusic)musicIndex;

		if (newMusic != User.Details.FaveMusic)
		{
			ModifyContentDataUpdateView(User.Details.FaveMusic.ToString(), false);
			Brivator.Hub.UpdateFavouriteMusic(newMusic);
			ModifyContentDataUpdateView(newMusic.ToString(), true);

			ChangeCentralValue(ButtonTypes.Music, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Music_{0}", User.Details.FaveMusic.ToString())));
			m_DetailChanged = true;
		}
	}

	private void OnContentFilmPressed(int filmIndex)
	{
		Brivator.Person.eFaveFilm newFilm = (Brivator.Person.eFaveFilm)filmIndex;

		if (newFilm != User.Details.FaveFilm)
		{
			ModifyContentDataUpdateView(User.Details.FaveFilm.ToString(), false);
			Brivator.Hub.UpdateFavouriteFilm(newFilm);
			ModifyContentDataUpdateView(newFilm.ToString(), true);

			ChangeCentralValue(ButtonTypes.Film, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Films_{0}", User.Details.FaveFilm.ToString())));
			m_DetailChanged = true;
		}
	}

	private void OnContentFashionPressed(int fashionIndex)
	{
		Brivator.Person.eFaveFashion newFashion = (Brivator.Person.eFaveFashion)fashionIndex;

		if (newFashion != User.Details.FaveFashion)
		{
			ModifyContentDataUpdateView(User.Details.FaveFashion.ToString(), false);
			Brivator.Hub.UpdateFavouriteFashion(newFashion);
			ModifyContentDataUpdateView(newFashion.ToString(), true);

			ChangeCentralValue(ButtonTypes.Fashion, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Fashion_{0}", User.Details.FaveFashion.ToString())));
			m_DetailChanged = true;
		}
	}

	private void OnContentHobbyPressed(int hobbyIndex)
	{
		Brivator.Person.eFaveHobby newHobby = (Brivator.Person.eFaveHobby)hobbyIndex;

		if (newHobby != User.Details.FaveHobby)
		{
			ModifyContentDataUpdateView(User.Details.FaveHobby.ToString(), false);
			Brivator.Hub.UpdateFavouriteHobby(newHobby);
			ModifyContentDataUpdateView(newHobby.ToString(), true);

			ChangeCentralValue(ButtonTypes.Hobbies, Brivator.Localisation.GetText(ZString.Format("FriendFinder_Hobbies_{0}", User.Details.FaveHobby.ToString())));
			m_DetailChanged = true;
		}
	}

	private void OnContentCollectionStatsPressed(int displayIndex)
	{
		bool newValue = (displayIndex != 0);

		if (newValue != User.UserEntry.VisibleCollectionStats)
		{
			ModifyContentDataUpdateView(User.UserEntry.VisibleCollectionStats.ToString(), false);
			User.UserEntry.VisibleCollectionStats = newValue;
			ModifyContentDataUpdateView(User.UserEntry.VisibleCollectionStats.ToString(), true);

			ChangeCentralValue(ButtonTypes.CollectionStats, Brivator.Localisation.GetText(ZString.Format("Profile_Collection_Stats_{0}", User.UserEntry.VisibleCollectionStats.ToString())));
			m_DetailChanged = true;
		}
	}

	private void OnPublicSubscriptionPressed(int displayIndex)
	{
		bool newValue = (displayIndex != 0);

		if (newValue != User.UserEntry.VisibleSubscriptionInfo)
		{
			ModifyContentDataUpdateView(User.UserEntry.VisibleSubscriptionInfo.ToString(), false);
			User.UserEntry.VisibleSubscriptionInfo = newValue;
			ModifyContentDataUpdateView(User.UserEntry.VisibleSubscriptionInfo.ToString(), true);

			ChangeCentralValue(ButtonTypes.PublicVipStatus, Brivator.Localisation.GetText(ZString.Format("Profile_Public_Subscription_Status_{0}", User.UserEntry.VisibleSubscriptionInfo.ToString())));
			m_DetailChanged = true;
		}
	}

	private void OnContentAvakinNamePressed(int displayIndex)
	{
		bool newValue = (displayIndex != 0);

		if (newValue != User.UserEntry.VisibleAvakinName)
		{
			ModifyContentDataUpdateView(User.UserEntry.VisibleAvakinName.ToString(), false);
			User.UserEntry.VisibleAvakinName = newValue;
			ModifyContentDataUpdateView(User.UserEntry.VisibleAvakinName.ToString(), true);

			ChangeCentralValue(ButtonTypes.AvakinName, Brivator.Localisation.GetText(ZString.Format("Profile_Avakin_Name_{0}", User.UserEntry.VisibleAvakinName.ToString())));
			m_DetailChanged = true;
		}
	}

	private static bool TryFindCurrentContent<T>(IList<ProfileBaseSelectableData> list, string id, out T element) where T : ProfileBaseSelectableData
	{
		foreach (var t in list)
		{
			if (t.Id == id)
			{
				element = (T)t;
				return true;
			}
		}

		element = default(T);
		return false;
	}

	private void OnContentDropdownPressed(DropDownData<List<ProfileBaseSelectableData>> data)
	{
		if (data == null || data.Data == null || data.Data.Count <= 0)
			return;

		if (m_CurrentContentData.Find((ProfileBaseSelectableData c) => { return (c.Id == data.Data[0].Id); }) == null)
		{
			m_CurrentContentData.Find((ProfileBaseSelectableData c) => { return (c.Id == data.Id); })?.UpdateSelected(true);

			int index = m_CurrentContentData.FindIndex((ProfileBaseSelectableData c) => { return (c.Id == data.Id); }) + 1;
			m_CurrentContentData.InsertRange(index, data.Data);
		}
		else
		{
			foreach (var entry in data.Data)
			{
				if (entry is ProfileSelectableData<DropDownData<List<ProfileBaseSelectableData>>> inner)
				{
					m_CurrentContentData.Find((ProfileBaseSelectableData c) => { return (c.Id == inner.Data.Id); })?.UpdateSelected(false);
					foreach (var innerData in inner.Data.Data)
					{
						m_CurrentContentData.RemoveAll((ProfileBaseSelectableData c) => { return (c.Id == innerData.Id); });
					}
				}
				m_CurrentContentData.RemoveAll((ProfileBaseSelectableData c) => { return (c.Id == entry.Id); });
			}

			m_CurrentContentData.Find((ProfileBaseSelectableData c) => { return (c.Id == data.Id); })?.UpdateSelected(false);
		}

		m_Panel.ReloadContentKeepPos(GARRAREXAbstractScrollData.CastToInterface(m_CurrentContentData));
	}

	private void OnContentBackgroundPressed(ItemOwnedStatus itemOwnedStatus)
	{
		ShopItem item = itemOwnedStatus.GetItem();

		if (m_CurrentItem != null)
		{
			if (m_CurrentItem.Equals(item))
			{
				return;
			}

			ModifyContentDataUpdateView(m_CurrentItem.ID, false);
		}

		m_CurrentItem = item;
		ModifyContentDataUpdateView(m_CurrentItem.ID, true);

		m_Panel.TogglePurchaseBar(m_CurrentItem, User.UserEntry.CurrentBackgroundId, m_CurrentCentralSelection);

		m_AttachData.ProfilePanel.Avakin.SetBgImage(m_CurrentItem);
    }

	private void OnContentPetkinPressed(ItemOwnedStatus itemOwnedStatus)
	{
		ShopItem item = itemOwnedStatus.GetItem();

		if (m_CurrentItem != null)
		{
			if (m_CurrentItem.Equals(item))
			{
				return;
			}

			ModifyContentDataUpdateView(m_CurrentItem.ID, false);
		}

		m_CurrentItem = item;
		ModifyContentDataUpdateView(m_CurrentItem.ID, true);
		m_Panel.TogglePurchaseBar(m_CurrentItem, PetkinUserSettings.GetSavedFavourite(), m_CurrentCentralSelection);

		m_AttachData.ProfilePanel.Avakin.SetPetkin(LifeSettings.FavouritePetkin ? m_CurrentItem : null);
	}

	private void OnContentPosePressed(ItemOwnedStatus itemOwnedStatus)
	{
		ShopItem item = itemOwnedStatus.GetItem();

		if (m_CurrentItem != null)
		{
			if (m_CurrentItem.Equals(item))
			{
				return;
			}

			ModifyContentDataUpdateView(m_CurrentItem.ID, false);
		}

		m_CurrentItem = item;
		ModifyContentDataUpdateView(m_CurrentItem.ID, true);
		m_Panel.TogglePurchaseBar(m_CurrentItem, User.UserEntry.CurrentPoseId, m_CurrentCentralSelection);

		m_AttachData.ProfilePanel.Avakin.UpdateAnimation(m_CurrentItem);
	}

	private void OnContentStreamVisibilityPressed(string id, ProfileEditStreamCell cell)
	{
		Brivator.Person.ProfileStreamDetails details = User.UserEntry.StreamDetails.Find((Brivator.Person.ProfileStreamDetails s) => { return s.Id == id; });

		if (details != null)
		{
			details.ToggleVisible(!details.Visible);
			if (cell != null)
			{
				cell.ToggleVisibility(details.Visible);
			}
			User.UserEntry.ForceAddModifiedKey("profile_stream_details");
			m_StreamChanged = true;
		}
	}

	private void OnStreamCellStartDrag(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell)
	{
		List<iDraggableListData> dataIn = GARRAREXAbstractScrollData.CastToDraggableList(m_CurrentContentData);
		UIManager.DragScrollManager.StartDraggingElement(cell, ref dataIn, OnStreamCellStopDrag);
	}

	private void OnStreamCellStopDrag(int newCellIndex)
	{
		m_CurrentContentData.Sort((ProfileBaseSelectableData x, ProfileBaseSelectableData y) => { return x.DataIndex.CompareTo(y.DataIndex); });

		for (int i = 0; i < m_CurrentContentData.Count; i++)
		{
			ProfileBaseSelectableData baseData = m_CurrentContentData[i];
			ProfileSelectableData<EditableStreamData> data = baseData as ProfileSelectableData<EditableStreamData>;
			if (data != null)
			{
				Brivator.Person.ProfileStreamDetails details = User.UserEntry.StreamDetails.Find((Brivator.Person.ProfileStreamDetails s) => { return s.Id == data.Data.Details.Id; });
				if (details != null)
				{
					details.SetPriority(i);
				}
			}
		}

		User.UserEntry.StreamDetails.Sort((Brivator.Person.ProfileStreamDetails x, Brivator.Person.ProfileStreamDetails y) => { return x.Priority.CompareTo(y.Priority); });

		User.UserEntry.ForceAddModifiedKey("profile_stream_details");
		m_StreamChanged = true;
	}

	private void Cleanup()
	{
		string currentlyEquipped = GetCurrentlyEquippedId();

		if (m_CurrentItem != null && m_CurrentItem.ID != currentlyEquipped)
		{
			ShopItem item = Services.Shop.GetItemSync(currentlyEquipped);

			switch (m_CurrentCentralSelection)
			{
			case ButtonTypes.Background:
				m_AttachData.ProfilePanel.Avakin.SetBgImage(item);
				break;
			case ButtonTypes.Petkin:
				m_AttachData.ProfilePanel.Avakin.SetPetkin(LifeSettings.FavouritePetkin ? item : null);
				break;
			case ButtonTypes.Pose:
				m_AttachData.ProfilePanel.Avakin.UpdateAnimation(item);
				break;
			}
		}

		m_CurrentItem = null;

		if (m_CurrentCentralSelection != ButtonTypes.Background ||
			m_CurrentCentralSelection != ButtonTypes.Petkin ||
			m_CurrentCentralSelection != ButtonTypes.Pose
		   )
			m_Panel.TogglePurchaseBar(null, string.Empty, m_CurrentCentralSelection);
	}
	#endregion

	#region Username Logic
	private void OnUsernameChanged(string text)
	{
		m_Panel.EditUsername.SetAvailabilityState(ChangeAvailability.None);
		m_Panel.EditUsername.ToggleChangeButtonInteractability(false);
	}

	private void CheckUserNameAvailability(string text)
	{

		//Game client should trim the name to remove any whitespaces
		text = text.Trim();

		//Game client needs to remove any double (or more) whitespaces in the middle of the string
		text = Regex.Replace(text, RegexValue, RegexReplacement);

		//Reset text of inputfield
		m_Panel.EditUsername.SetInputText(text);

		if (string.IsNullOrEmpty(text))
		{
			m_Panel.EditUsername.SetErrorMessage(string.Empty);
			m_Panel.EditUsername.SetAvailabilityState(ChangeAvailability.Fail);
			return;
		}

		int minimumUsernameLength = Brivator.Hub.MinimumUsernameLength;
		int maximumUsernameLength = Brivator.Hub.MaximumUsernameLength;

		if ((minimumUsernameLength != 0 && text.Length < minimumUsernameLength) || (maximumUsernameLength != 0 && text.Length > maximumUsernameLength))
		{
			m_Panel.EditUsername.SetErrorMessage(Brivator.Localisation.GetText("ProfileEdit_NewUsernameError_InvalidLength"));
			m_Panel.EditUsername.SetAvailabilityState(ChangeAvailability.Fail);
			return;
		}

		m_Panel.EditUsername.SetAvailabilityState(ChangeAvailability.Loading);

		Brivator.Hub.CheckUserNameAvailability(text, UsernameAvailabilityCallback);
	}

	private UsernameData m_UsernameData;
	private void UsernameAvailabilityCallback(UsernameData usernameData, int? statusCode)
	{
		m_UsernameData = usernameData;

		bool success = false;
		if(m_UsernameData != null)
		{
			success = m_UsernameData.Validate();
		}

		//Game client needs to determine if the name was revealed to be invalid from the request and show the appropriate UI response.
		m_Panel.EditUsername.SetAvailabilityState(success ? ChangeAvailability.Success : ChangeAvailability.Fail);

		if (!success)
		{
			if (statusCode.HasValue && statusCode.Value == 429) // Too many calls
			{
				m_Panel.EditUsername.SetErrorMessage(Brivator.Localisation.GetText(TooManyChecksErrorKey));
			}
			else
			{
				string errorMessage = m_UsernameData != null && m_UsernameData.Profane ? Brivator.Localisation.GetText(UsernameCensored) : (m_UsernameData == null || !m_UsernameData.Taken) ? Brivator.Localisation.GetText(FailedToSetUsernameKey) : Brivator.Localisation.GetText(UsernameUnavailableKey);
				m_Panel.EditUsername.SetErrorMessage(errorMessage);
			}
		}
	}

	private void UpdateUserNameCallback()
	{
		m_Panel.EditUsername.ToggleChangeButtonInteractability(false);
		int cost = User.NameChangePrice;
		if (cost == 0)
		{
			//No cost, just change name
			ServerChangeUserNamePopupOKPressed();
		}
        else if (InsufficientFunds.CheckBalance(cost, ShopItem.Types.eCostType.Coins))
		{
			Brivator.Localisation.AddReplacement(NameReplacement, m_UsernameData.Username);
			PopupData data = PopupDataFactory.GetPurchasePrompt(
				Brivator.Localisation.GetText("ChangeUsernamePrompt"), ShopItem.Types.eCostType.Coins, cost,
				GARRAREX.LocalisationKeys.Yes.Localise(), ServerChangeUserNamePopupOKPressed,
				GARRAREX.LocalisationKeys.Cancel.Localise(), ServerChangeUserNamePopupCancelPressed);

			data.VisualStyle = PopupData.Style.eTheme.White;
			data.TopData = null;
			data.SetSizeToExtraSmall();

			PopupController.Show(data);
		}
		else if (InsufficientFunds.Show(cost, ShopItem.Types.eCostType.Coins, OnDemandDismiss, OnPopupDismiss))
		{
			//Shop screen will appear.
			Suspend();
		}
	}

	private void ServerChangeUserNamePopupOKPressed()
	{
		//Call Update Username webservice - no user data should be sent just the signature on the username check response
		UIManager.PushSpinner(IdKey, "", null);
		IWebRequest request = WebServices.UpdateUserName(m_UsernameData.Signature);
		request.OnFinished += UpdateUserNameCallback;
	}

	private void ServerChangeUserNamePopupCancelPressed()
	{
		m_Panel.EditUsername.ToggleChangeButtonInteractability(true);
	}

	private void UpdateUserNameCallback(IWebRequest request)
	{

		string nickname = null;
		if(request.ResponseData != null)
		{
			Dictionary<string, object> user;
			if(request.ResponseData.GetValidEntry(DataUserKey, out user))
			{
				user.GetValidEntry(DataUsernameKey, out nickname);
			}
			
			User.UpdateRenameCosts(request.ResponseData);
			m_Panel.EditUsername.Reset();
		}

		UIManager.PopSpinner(IdKey);

		//Update globally for all windows displaying usernames / if successful
		if (request.ResponseStatus == eResponseStatus.Success && !string.IsNullOrEmpty(nickname))
		{
			Brivator.Localisation.AddReplacement(NameReplacement, nickname);

			PopupData message = PopupDataFactory.GetMessage(
				PopupDataFactory.eButtonType.Continue,
				null,
				Brivator.Localisation.GetText(UsernameSuccess)
				);

			message.VisualStyle = PopupData.Style.eTheme.White;
			message.TopData = null;
			message.SetSizeToExtraSmall();

			PopupController.Show(message);

			ChangeCentralValue(ButtonTypes.Username, User.Nickname, User.ProcessedNickname);
			PlayerPrefManager.Set(PlayerPrefKeys.ProfileNickname, User.Nickname, true);
			m_DetailChanged = true;
		}
		else
		{
			if (request.StatusCode == 412)
			{
				if (InsufficientFunds.Show(User.NameChangePrice, ShopItem.Types.eCostType.Coins, OnDemandDismiss, OnPopupDismiss))
				{
					Suspend();
				}
			}
			else
			{
				PopupData message = PopupDataFactory.GetMessage(
					PopupDataFactory.eButtonType.Continue,
					null,
					Brivator.Localisation.GetText(UsernameFailure)
				);

				message.VisualStyle = PopupData.Style.eTheme.White;
				message.TopData = null;
				message.SetSizeToExtraSmall();

				PopupController.Show(message);
			}
		}
	}

	private void OnPopupDismiss(bool accept)
	{
		if (accept)
		{
			Panel_Store.ReturnAction = Resume;
			Suspend();
		}

		m_Panel.EditUsername.ToggleChangeButtonInteractability(true);
	}

	private void OnDemandDismiss(bool purchased, bool visitedStore)
	{
		Resume();
		m_Panel.EditUsername.ToggleChangeButtonInteractability(true);
	}
	#endregion

	#region Hashtag Logic
	private void OnHashtagSubmit(string hashtag)
	{
		User.UserEntry.CurrentHashtag = hashtag;

		m_Panel.EditHashtag.ToggleChangeButtonInteractability(false);

		ChangeCentralValue(ButtonTypes.Hashtag, $"#{User.UserEntry.CurrentHashtag}");
		m_DetailChanged = true;
	}
	#endregion

	#region Button Functions
	private void OnGiftPressed()
	{
		PurchaseManager.eGiftable giftable = m_CurrentItem.CanGiftItem();
		if (giftable == PurchaseManager.eGiftable.YES)
		{
			Services.GameStateManager.Push<State_FriendSelector>(new FriendSelectorData(State_FriendSelector.Style.Gift, State_FriendSelector.FilterType.Friends, OnFriendSelected));
		}
		else
		{
			m_CurrentItem.DisplayGiftTooltip(m_Panel, m_Panel.PurchaseBar.GiftRectTransform);
		}
	}

	private void OnFriendSelected(List<Brivator.Friend> friends)
	{
		if (friends != null && friends.Count == 1)
		{
			Services.PurchaseManager.AttemptPurchase(new List<ShopItem>() { m_CurrentItem}, friends[0], null, true, PurchaseManager.eScope.Profile_Edit, "FromProfileEdit");
		}
	}

	private void OnBuyPressed()
	{
		if (m_CurrentItem == null)
		{
			return;
		}

		Services.PurchaseManager.AttemptPurchase(new List<ShopItem>() { m_CurrentItem }, null, (PurchaseManager.ePurchaseState state, List<ShopItem> items) => 
		{
			if (state == PurchaseManager.ePurchaseState.Success)
			{
				m_Panel.PurchaseBar.UpdateOnwership(m_CurrentItem, GetCurrentlyEquippedId());

				ProfileBaseSelectableData localData;

				if (TryFindCurrentContent(m_CurrentContentData, items[0].ID, out localData))
				{
					ProfileSelectableData<ItemOwnedStatus> local = localData as ProfileSelectableData<ItemOwnedStatus>;
					if (local != null)
					{
						local.Data.SetOwnedStatus(true);
					}
					ProfileSelectableEquipCell cell = m_Panel.GetTypedContentCell<ProfileSelectableEquipCell>(items[0].ID);
					if (cell != null)
					{
						cell.ToggleLock(false, false);
					}
				}
			}
		}, true, PurchaseManager.eScope.Profile_Edit, "FromProfileEdit");
	}

	private string GetCurrentlyEquippedId()
	{
		string oldId;

		switch (m_CurrentCentralSelection)
		{
		case ButtonTypes.Background:
			oldId = User.UserEntry.CurrentBackgroundId; break;
		case ButtonTypes.Petkin:
			oldId = PetkinUserSettings.GetSavedFavourite(); break;
		case ButtonTypes.Pose:
			oldId = User.UserEntry.CurrentPoseId; break;
		default:
			oldId = string.Empty; break;
		}

		return oldId;
	}

	private void OnEquipPressed()
	{
		string oldId = GetCurrentlyEquippedId();

		switch (m_CurrentCentralSelection)
		{
		case ButtonTypes.Background:
			User.UserEntry.CurrentBackgroundId = m_CurrentItem.ID;
			break;
		case ButtonTypes.Petkin:
			PetkinUserSettings.SaveFavouritePetkin(m_CurrentItem.ID);
			m_AttachData.RefreshPetkin.AttemptInvoke();
			m_PetkinChanged = true;
			break;
		case ButtonTypes.Pose:
			User.UserEntry.CurrentPoseId = m_CurrentItem.ID;
			break;
		}
        
		ChangeCentralValue(m_CurrentCentralSelection, m_CurrentItem != null ? m_CurrentItem.Name : Brivator.Localisation.GetText("None"));

		ProfileBaseSelectableData local;
		if (TryFindCurrentContent(m_CurrentContentData, oldId, out local))
		{
			ProfileSelectableEquipCell oldCell = m_Panel.GetTypedContentCell<ProfileSelectableEquipCell>(oldId);
			if (oldCell != null)
			{
				oldCell.ToggleEquipped(false, string.Empty);
			}
		}

		if (TryFindCurrentContent(m_CurrentContentData, m_CurrentItem.ID, out local))
		{
			ProfileSelectableEquipCell cell = m_Panel.GetTypedContentCell<ProfileSelectableEquipCell>(m_CurrentItem.ID);
			if (cell != null)
			{
				UpdateEquipped(cell, m_CurrentItem.ID);
			}
		}

		m_Panel.TogglePurchaseBar(m_CurrentItem, m_CurrentItem.ID, m_CurrentCentralSelection);
	}
	#endregion
	#endregion
	private void OnBackPressed()
	{
		bool needUserUpdate = false;

		if (m_DetailChanged)
		{
			if (!string.IsNullOrEmpty(m_CurrentBadgeId) && User.SelectedBadgeId != m_CurrentBadgeId)
			{
				User.SelectedBadgeId = m_CurrentBadgeId;

				BadgesManager.UpdateSelectedBadge(m_CurrentBadgeId);
				BadgesManager.SaveSelectedBadgeData(m_CurrentBadgeId, null, null);

			}

			var lifeUserData = Services.LifeClient.GetLocalUserData();
			if (lifeUserData != null)
			{
				lifeUserData.VisibleSubscriptionInfo = User.UserEntry.VisibleSubscriptionInfo;
			}

			Services.UserEntry.Set("subscription_public", UserEntryService.Options.Default, new Dictionary<string, object>
			{ {"Value", User.UserEntry.VisibleSubscriptionInfo} });

			User.DispatchOnVisibleSubscriptionInformationChanged();

			needUserUpdate = true;

			m_AttachData.RefreshDetails.AttemptInvoke();
		}

		if (m_PetkinChanged)
		{
			FrontendController.RefreshPetkin();
			needUserUpdate = true;

			m_AttachData.RefreshPetkin.AttemptInvoke();
		}

		if (m_StreamChanged)
		{
			needUserUpdate = true;
			m_AttachData.RefreshStream.AttemptInvoke();
		}

		//Update user entry to store user location and visible profile values
		if (User.UserEntry.ApplyChanges())
		{
			needUserUpdate = true;
		}

		if (User.Details.ApplyChanges())
		{
			needUserUpdate = true;
		}

		if (needUserUpdate)
		{
			Services.UserEntry.Push();
		}

		if (m_PictureChanged)
		{
			m_AttachData.RefreshProfilePicture.AttemptInvoke();
		}

		m_OwningManager.Pop();
	}

	private static List<eFlagNames> m_OrderedFlags = new List<eFlagNames>()
		{
			eFlagNames.GBR,
			eFlagNames.USA,
			eFlagNames.FRA,
			eFlagNames.GER,
			eFlagNames.ESP,
			eFlagNames.ITA,
			eFlagNames.RUS,
			eFlagNames.CAN
		};
}
