/*
 * Drives the profile screen that lists a player's apartments, either the viewer's own or another
 * player's. Entering the state pushes the panel and copies the favourite ids. It then builds one
 * ProfileApartmentData per apartment, from the shop list and owned headers for the own profile or
 * from a header web request and the attached items for another player, and CompleteInitialisation
 * selects one of them. Each selection change runs UpdateInfoPanel, which refreshes the buttons and
 * starts a two-part rating lookup whose reply is dropped if the selection has moved on. A
 * successful purchase on the own profile sets a flag that OnResume turns into a refresh coroutine,
 * and OnExit writes the favourites back for the own profile.
 */
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Metrics;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using static GARRAREX.UserEntryService;
using GARRAREX.WebService;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class State_ProfileInfoApartments : State_ProfileInfoBase<Panel_ProfileInfoApartments>
{
    /// <summary>The apartments shown for another player's profile; kept in step with the favourites.</summary>
    public class ItemData
    {
        public readonly List<ItemOwnedStatus> Items;

        public ItemData(IEnumerable<ItemOwnedStatus> items = null)
        {
            // Copies the sequence into a new list, so later Add and RemoveAll calls change this
            // list and not the caller's collection; a null argument gives an empty list.
            Items = items != null ? new List<ItemOwnedStatus>(items) : new List<ItemOwnedStatus>();
        }
    }

    /// <summary>
    /// Input handed to AttachData before the state is entered; OnEnter reads its fields, so it must
    /// arrive first. ItemData supplies the apartment list only for another player's profile, though
    /// favourite toggles edit it in both cases.
    /// </summary>
    public class AttachmentData
    {
		public readonly string UserID;
		public readonly UserEntries UserEntries;
        public readonly ItemData ItemData;
        public readonly ItemOwnedStatus SelectedItem;
        /// <summary>
        /// Run at the end of OnExit, after the panel has been removed.
        /// </summary>
        public readonly System.Action ExitCallback;

        public AttachmentData(string userID, ItemData itemData, UserEntries userEntries, System.Action exitCallback = null, ItemOwnedStatus selectedItem = null)
        {
            UserID = userID;
            ItemData = itemData;
            SelectedItem = selectedItem;
            UserEntries = userEntries;
			ExitCallback = exitCallback;
        }
    }

    /// <summary>
    /// One apartment entry: the item, its area header (null when none matched), and the two ratings
    /// that GetRating fetches.
    /// </summary>
    public class ProfileApartmentData
    {
        #region Attributes

        private const string RatingKey = "rating";

        private ItemOwnedStatus m_Item;
		private HeaderData m_Header;
        /// <summary>
        /// Read from the "rating" entry of a successful web response, with 0 given as the default;
        /// it stays 0 until such a reply arrives.
        /// </summary>
        private int m_MyRating;
        /// <summary>
        /// Null until a LookUp succeeds; UpdateRating shows 0 in that case.
        /// </summary>
        private ApartmentRatingData? m_RatingData;

        public ItemOwnedStatus Item
        {
            get { return m_Item; }
        }

        public HeaderData Header
        {
            get { return m_Header; }
        }

        public int MyRating
        {
            get { return m_MyRating; }
        }

        public ApartmentRatingData? RatingData
        {
            get { return m_RatingData; }
        }

        #endregion

        #region Interface
		public ProfileApartmentData(ItemOwnedStatus item, HeaderData header)
		{
            m_Item = item;
            AssignHeader(header);
        }

		/// <summary>
		/// Public so AttemptJoinScene can fill in a header that is found later in OwnedApartments.
		/// </summary>
		public void AssignHeader(HeaderData header)
		{
            m_Header = header;
        }

        /// <summary>
        /// Starts two lookups for the header's area: the own rating through a web request and the
        /// shared rating through Services.ApartmentRating. Each completion calls task.Increment
        /// once, matching the count of 2 given to the task that holds the callback. With no header
        /// nothing is requested and the callback is never called.
        /// </summary>
        public void GetRating(System.Action<ProfileApartmentData> callback)
        {
            if (m_Header != null)
            {
                Task task = new Task(2, () =>
                {
                    callback.AttemptInvoke(this);
                });

                IWebRequest request = WebServices.GetOwnRating(m_Header.areaInstanceId.ToString());
                // The increment travels on the request itself, so the shared OnMyRatingRetrieved
                // can reach this particular call's task.
                request.AdditionalData = new System.Action(() =>
                {
                    task.Increment();
                });
                request.OnFinished += OnMyRatingRetrieved;

                Services.ApartmentRating.LookUp(m_Header.areaInstanceId, (result) =>
                {
                    OnRatingRetrieved(result, task.Increment);
                });
            }
        }
		#endregion


		#region Callbacks

		/// <summary>
		/// Runs whatever the response status, so the task is incremented even on failure;
		/// m_MyRating keeps its previous value then.
		/// </summary>
		private void OnMyRatingRetrieved(IWebRequest request)
        {
            if (request.ResponseStatus == StatusCodes.STATUS_CODE_OK)
            {
                request.ResponseData.GetValidEntry(RatingKey, out m_MyRating, 0);
            }

            (request.AdditionalData as System.Action).AttemptInvoke();
		}

        /// <summary>
        /// A failed lookup leaves m_RatingData as it was but still calls back, so this half is
        /// still counted.
        /// </summary>
        private void OnRatingRetrieved(Future<ApartmentRatingData> result, System.Action callback)
        {
            if (result.IsSuccess)
            {
                m_RatingData = result.Get();
            }

            callback.AttemptInvoke();
        }
        #endregion
    }

    private const string IdKey = "State_ProfileInfoApartments";

	private ProfileApartmentData m_CurrentSelection;
    private AttachmentData m_AttachedData;
    private List<string> m_Favourites;
    private Panel_RateTooltip m_RateToolTip;

    public State_ProfileInfoApartments()
    {
        Id = IdKey;
    }

    #region Interface

    /// <summary>
    /// A null argument keeps the previous data; any type other than AttachmentData throws on the
    /// cast.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj != null)
        {
            m_AttachedData = (AttachmentData)obj;
        }
    }

	#endregion

    #region State
    /// <summary>
    /// Pushes the panel with eShowType.HIDE; it is shown only in CompleteInitialisation, once the
    /// apartment list is ready.
    /// </summary>
    protected override void OnEnter()
    {
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceChanged;

        m_Panel = Services.UIManager.Push<Panel_ProfileInfoApartments>(null, eShowType.HIDE);
        m_Panel.OnClosePressed = OnClosedPressed;
        m_Panel.CellHandling = CellHandling;
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosedPressed);
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);

        UserEntryFavourite oldFavouriteIds;
        // Works on a copy of the stored ids; edits reach the user entry only in OnExit, and only
        // for the own profile.
        m_Favourites = m_AttachedData.UserEntries.Favourites.TryGetValue("favourite_apartments", out oldFavouriteIds) ? new List<string>(oldFavouriteIds.Ids) : new List<string>();

        m_Panel.OnVisitPressed = OnVisitPressed;
        m_Panel.OnFavouritePressed = OnFavouritePressed;
        m_Panel.OnPurchasePressed = OnPurchasePressed;
        m_Panel.OnRatingPressed = OnRatingPressed;

        // Compares the attached id with the current user's SouqaID; this flag decides where
        // apartments and headers come from and which buttons appear.
        bool isOwnProfile = m_AttachedData.UserID == Services.User.SouqaID;
        m_Panel.Initialise(isOwnProfile);
        if (isOwnProfile)
        {
            m_Panel.SetScrollerSubTitle(Brivator.Localisation.GetText("ApartmentInfoWidget_ScollerSubtitle").ToUpper());
        }
        else
        {
            m_Panel.SetScrollerSubTitle(string.Empty);

			// The subtitle stays empty until the name arrives, and stays empty if the lookup
			// fails.
			Services.Username.LookUp(m_AttachedData.UserID, (future) =>
			{
				if (future.IsSuccess)
				{
					m_Panel.SetScrollerSubTitle(future.Get().Name, future.Get().ProcessedName);
				}
			});
        }

        if (isOwnProfile)
        {
            // Own profile: every shop item in the "Apartment" category becomes an entry, marked
            // owned or not for the current user, and the headers come from a copy of the owned
            // list.
            List<ShopItem> items = Services.Shop.GetItemListSync(true, true, null, "Apartment", null, null, null, null, null, null, null, false, false);

            ItemOwnedStatus[] ownedApartments = new ItemOwnedStatus[items.Count];
            for (int i = 0; i < items.Count; ++i)
            {
                ShopItem item = items[i];
                ownedApartments[i] = new ItemOwnedStatus(item, Services.User.IsItemOwned(item, false), true);
            }

			CompleteInitialisation(OwnedApartments.GetOwnedApartmentsListCopy(), ownedApartments);
        }
        else
        {
            // Another player: the spinner covers the panel until the header request finishes. The
            // user id must parse as a long, or long.Parse throws.
            Services.UIManager.PushSpinner(m_Panel.gameObject, "", null);

            IWebRequest request = WebServices.AreaHeaderGet(null, long.Parse(m_AttachedData.UserID));
            request.OnFinished += (response) =>
            {
                Services.UIManager.PopSpinner(m_Panel.gameObject);
                // The spinner is popped whatever the response; headers come from the response data
                // and apartments from the attached ItemData.
                CompleteInitialisation(HeaderData.CreateMultipleHeaderData(response.ResponseData), m_AttachedData.ItemData.Items.ToArray());
            };
        }
    }

	protected override void OnPause()
	{
		base.OnPause();

		m_Paused = true;
	}

    protected override void OnResume()
	{
		base.OnResume();

        // Refreshes only if the state was paused, as when State_QuickShop is pushed over it, and a
        // purchase succeeded in the meantime; both flags are cleared afterwards either way.
        if (m_Paused && m_RefreshAfterPause)
        {
            m_Panel.StartCoroutine(PostPurchaseCoroutine());
        }

		m_Paused = m_RefreshAfterPause = false;
	}

    protected override void OnExit()
    {
        base.OnExit();

        // Favourites are saved only for the own profile, and Push runs only when ApplyChanges
        // returns true.
        if (m_AttachedData.UserID == Services.User.SouqaID)
        {
            Services.User.UserEntry.ReplaceFavourites("favourite_apartments", new UserEntryFavourite("item", m_Favourites.ToArray()));
            if (Services.User.UserEntry.ApplyChanges())
            {
                Services.UserEntry.Push();
            }
        }

        Services.UIManager.TopBarManager.ToggleVisiblity(IdKey, true);
        if (m_Panel != null)
        {
            Services.UIManager.Pop(m_Panel);
            m_Panel = null;
        }

		m_AttachedData.ExitCallback.AttemptInvoke();

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;
    }

    /// <summary>
    /// Builds the scroller list and picks the selection. Apartments are sorted by
    /// ProfileShared.SortFaveItemsByOwned against the favourite ids, and each gets the header whose
    /// shopItem ID matches its item, or null. The attached SelectedItem is chosen when it is found
    /// by id; otherwise the first sorted entry is selected.
    /// </summary>
    private void CompleteInitialisation(List<HeaderData> headerData, ItemOwnedStatus[] apartments)
    {
        m_Panel.Show();
        m_CurrentData = new List<ProfileBaseSelectableData>();

        System.Array.Sort(apartments, (x, y) =>
        {
			return ProfileShared.SortFaveItemsByOwned(x, y, m_Favourites);
		});

        // Headers without a shop item are dropped first, because the Find below reads
        // a.shopItem.ID.
        headerData.RemoveAll(x => x.shopItem == null);
        List<ProfileApartmentData> data = new List<ProfileApartmentData>();
        for (int i = 0; i < apartments.Length; ++i)
        {
            data.Add(new ProfileApartmentData(apartments[i], headerData.Find(a => a.shopItem.ID == apartments[i].GetItem().ID)));
        }

        ProfileSelectableData<ProfileApartmentData> item = null;
        for (int i = 0; i < data.Count; i++)
        {
            ShopItem shopItem = data[i].Item.GetItem();
            item = new ProfileSelectableData<ProfileApartmentData>(shopItem.ID, "FaveItemCell", shopItem.Name, ProfileShared.GridSize);
            item.SetupExtraData(data[i], OnCellPressed);
            m_CurrentData.Add(item);
        }

        if (m_AttachedData.SelectedItem != null)
        {
            m_CurrentSelection = data.Find(x => x.Item.Id == m_AttachedData.SelectedItem.Id);
        }

        if (m_CurrentSelection == null)
        {
            m_CurrentSelection = data[0];
        }

        // The own profile never shows the rate button; for other players, UpdateInfoPanel toggles
        // it for each selection.
        if (m_AttachedData.UserID == Services.User.SouqaID)
        {
			m_Panel.BtnRate.gameObject.SetActive(false);
			m_Panel.BtnRate.SetInteractable(false);
		}

        m_Panel.ReloadContent(m_CurrentData.CastToInterface<ProfileBaseSelectableData>());

        UpdateInfoPanel();
    }
    #endregion

    #region Callbacks

    /// <summary>
    /// Uses a reference comparison, so pressing the selected cell again does nothing; otherwise the
    /// base method deselects the old cell by its previous id before the panel refreshes.
    /// </summary>
    private void OnCellPressed(ProfileApartmentData item)
    {
        if (!ReferenceEquals(item, m_CurrentSelection))
        {
            string previous = m_CurrentSelection.Item.Id;
            m_CurrentSelection = item;
            OnCellPressed(previous, m_CurrentSelection.Item.Id);
            UpdateInfoPanel();
        }
    }

    /// <summary>
    /// Cells are reused as the scroller moves, so each call resets both the selection and the
    /// favourite marker; the marker only appears on the own profile.
    /// </summary>
    protected override void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        (cell as ProfileFaveShopItemCell).Initialise(m_CurrentData[index]);
        (cell as ProfileFaveShopItemCell).ToggleSelected(m_CurrentData[index].Id == m_CurrentSelection.Item.Id);
        (cell as ProfileFaveShopItemCell).ToggleFavourite(m_AttachedData.UserID == Services.User.SouqaID && m_Favourites.Contains(m_CurrentData[index].Id));
    }

    /// <summary>
    /// hasAccess needs a header with an access level other than None, while the own profile can
    /// visit whenever a header exists. Example: own profile with a header at level None gives an
    /// enabled visit button but the star bar off.
    /// </summary>
    private void UpdateInfoPanel()
    {
        bool hasAccess = m_CurrentSelection.Header != null && m_CurrentSelection.Header.accessLevel != WebServices.eAreaAccessLevel.None;
        bool loggedIn = m_CurrentSelection.Header != null && m_AttachedData.UserID == Services.User.SouqaID;
        m_Panel.UpdateVisitButton(hasAccess || loggedIn);
        m_Panel.UpdateStarBar(hasAccess);

        if (m_AttachedData.UserID != Services.User.SouqaID)
		{
			m_Panel.BtnRate.gameObject.SetActive(hasAccess);
			m_Panel.BtnRate.SetInteractable(hasAccess);
		}

        m_Panel.UpdateFavouriteButton(m_Favourites.Contains(m_CurrentSelection.Item.Id));
        m_Panel.UpdateInfoPanel(m_CurrentSelection, hasAccess || loggedIn);

        // Ratings are fetched on every refresh; OnRatingRetrieved ignores replies for an apartment
        // that is no longer selected.
        m_CurrentSelection.GetRating(OnRatingRetrieved);
    }

    private void OnRatingRetrieved(ProfileApartmentData data)
    {
        // Compares ids because the selection may have changed while the lookups were running.
        if (data.Item.Id == m_CurrentSelection.Item.Id)
        {
            m_Panel.UpdateRating(m_CurrentSelection.RatingData.HasValue ? m_CurrentSelection.RatingData.Value.Rating : 0);
        }
    }

    /// <summary>
    /// The tooltip opens on the last rating stored on this device under
    /// PlayerPrefKeys.ApartmentRating + "_" + item id, or on 0 when nothing is stored.
    /// </summary>
    private void OnRatingPressed()
    {
        int rating = 0;
        string key = PlayerPrefKeys.ApartmentRating + "_" + m_CurrentSelection.Item.Id;
        if (PlayerPrefs.HasKey(key))
        {
            rating = PlayerPrefs.GetInt(key);
        }

        m_RateToolTip = Panel_RateTooltip.Spawn(m_Panel.RateButtonRect, m_Panel, RateButtonPressed, rating);
    }

    /// <summary>
    /// Closes the tooltip, stores the value under the same key that OnRatingPressed reads, and
    /// sends it for the selected header's area.
    /// </summary>
    private void RateButtonPressed(int rating)
    {
        string msg = "Panel was rated " + rating.ToString() + ",";
        GARRAREX.LogService.Log(msg);
        Services.UIManager.Pop(m_RateToolTip);
        m_RateToolTip = null;
        m_Panel.BtnFavourite.SetInteractable(true);

        PlayerPrefs.SetInt(PlayerPrefKeys.ApartmentRating + "_" + m_CurrentSelection.Item.Id, rating);
        // Reads Header directly; for other players the rate button is only active when hasAccess
        // found a header.
        Services.ApartmentRating.RateApartment(m_CurrentSelection.Header.areaInstanceId, rating);
    }

    private void OnVisitPressed()
    {
        AttemptJoinScene();
    }

    /// <summary>
    /// A missing header is looked up in OwnedApartments by shop item id before travelling; if none
    /// is found, an error tooltip appears at the visit button instead.
    /// </summary>
    private void AttemptJoinScene()
    {
        if (m_CurrentSelection == null)
        {
            return;
        }

        if (m_CurrentSelection.Header == null)
        {
			HeaderData header = OwnedApartments.FindOwnedApartment(x => x.shopItem != null && x.shopItem.ID == m_CurrentSelection.Item.Id);
            m_CurrentSelection.AssignHeader(header);
        }

        if (m_CurrentSelection.Header != null)
        {
			State_BeginTraveling.SceneJoinData sceneJoinData = new State_BeginTraveling.SceneJoinData();
            sceneJoinData.AreaId = m_CurrentSelection.Header.areaInstanceId;
            sceneJoinData.OwnerId = m_CurrentSelection.Header.ownerId;
            sceneJoinData.SpaceType = AreaData.Types.eSpaceType.User;
            sceneJoinData.TravelIntentContext = TravelIntentUtils.Context.profile_stream;

			State_BeginTraveling.PushNew(sceneJoinData);
		}
		else
		{
			Panel_TextTooltip.Spawn(m_Panel.RectVisit, m_Panel, string.Empty, LocalisationKeys.Error.Localise());
		}
	}

    /// <summary>
    /// Toggles the selected apartment in both the favourite ids and the attached item list, and
    /// updates the button and the cell. The cell is updated only if GetTypedCell returns one, which
    /// is why it is null-checked.
    /// </summary>
    private void OnFavouritePressed()
    {
        string currentSelectionId = m_CurrentSelection.Item.Id;
        ProfileFaveShopItemCell cell;
        if (m_Favourites.Contains(currentSelectionId))
        {
            m_Panel.UpdateFavouriteButton(false);
            cell = m_Panel.GetTypedCell<ProfileFaveShopItemCell>(currentSelectionId);
            if (cell != null)
            {
                cell.ToggleFavourite(false);
            }
            m_AttachedData.ItemData.Items.RemoveAll(x => x.Id.Equals(currentSelectionId));

            m_Favourites.Remove(currentSelectionId);
        }
        else
        {
            m_Panel.UpdateFavouriteButton(true);
            cell = m_Panel.GetTypedCell<ProfileFaveShopItemCell>(currentSelectionId);
            if (cell != null)
            {
                cell.ToggleFavourite(true);
            }
            m_AttachedData.ItemData.Items.Add(m_CurrentSelection.Item);

            m_Favourites.Add(currentSelectionId);
        }
    }

	/// <summary>
	/// Free or hidden items cannot be bought, so a tooltip says so instead of pushing
	/// State_QuickShop.
	/// </summary>
	private void OnPurchasePressed()
	{
		ShopItem item = m_CurrentSelection.Item.GetItem();
		if (!item.IsFree && !item.Hidden)
		{
			m_OwningManager.Push<State_QuickShop>(new State_QuickShop.AttachmentData
			{
				Item = item,
				Parent = m_Panel,
				PurchaseContext = "ProfileInfo",
				m_OnPurchaseComplete = OnPurchasedItem,
                m_OnGiftComplete = OnGiftComplete,
				m_CompleteContext = "Apartment"
            }, PushState.POP);
		}
		else
		{
			Panel_TextTooltip.Spawn(m_Panel.RectPurchase, m_Panel, item.Name, Brivator.Localisation.GetText("NoPurchaseOrGift"));
		}
	}

    private void OnGiftComplete(PurchaseManager.ePurchaseState state, ShopItem item, string context)
    {

    }
    
	/// <summary>
	/// Only sets the flag; the refresh itself runs in OnResume once the shop state has gone.
	/// </summary>
	private void OnPurchasedItem(PurchaseManager.ePurchaseState state, ShopItem item, string context)
	{
		if (state == PurchaseManager.ePurchaseState.Success && m_AttachedData.UserID == Services.User.SouqaID)
		{
			m_RefreshAfterPause = true;
		}
	}

	private bool m_Paused;
    private bool m_RefreshAfterPause;
    /// <summary>
    /// Rebuilds the selected entry as owned after a purchase. If OwnedApartments has no header for
    /// the item yet, a spinner is shown and WaitUntil calls HeaderDataExists every frame until one
    /// appears. The matching list entry then gets fresh data and becomes the selection, and the
    /// visible cell is redrawn.
    /// </summary>
    private IEnumerator PostPurchaseCoroutine()
    {
		bool pushedSpinner = false;

		ShopItem item = m_CurrentSelection.Item.GetItem();

		HeaderData header = OwnedApartments.FindOwnedApartment(x => x.shopItem != null && x.shopItem.ID == item.ID);
        if (header == null)
		{
			pushedSpinner = true;
			Services.UIManager.PushSpinner(m_Panel.gameObject, "", null);

			//Poll for the header data.  Wasn't retrieved from the re-request, or needed to be manually added to the OwnedItems
			yield return new WaitUntil(HeaderDataExists);
			header = OwnedApartments.FindOwnedApartment(x => x.shopItem != null && x.shopItem.ID == item.ID);
		}

		//Update selection
		int index = m_CurrentData.FindIndex(x => x.Id == item.ID);
		if (index != -1)
		{
			ItemOwnedStatus itemStatus = new ItemOwnedStatus(item, true, true);
			ProfileApartmentData data = new ProfileApartmentData(itemStatus, header);
			(m_CurrentData[index] as ProfileSelectableData<ProfileApartmentData>).SetupExtraData(data, OnCellPressed);

			m_CurrentSelection = data;

			UpdateInfoPanel();
		}

		ProfileFaveShopItemCell cell = m_Panel.GetTypedCell<ProfileFaveShopItemCell>(item.ID);
		if (cell != null)
		{
			cell.Initialise(m_CurrentData[index]);
			cell.ToggleSelected(true);
		}

		if (pushedSpinner)
		{
			Services.UIManager.PopSpinner(m_Panel.gameObject);
		}
	}

	/// <summary>
	/// Matches by the current selection's item id, which is the purchased item when the coroutine
	/// starts.
	/// </summary>
	bool HeaderDataExists()
	{
		return OwnedApartments.FindOwnedApartment(x => x.shopItem != null && x.shopItem.ID == m_CurrentSelection.Item.Id) != null;
	}

	/// <summary>
	/// Entering maintenance pops this state, which runs OnExit and so saves the favourites.
	/// </summary>
	private void OnMaintenanceChanged(bool state)
    {
        if (state)
        {
            m_OwningManager.Pop();
        }
    }
	#endregion
}
