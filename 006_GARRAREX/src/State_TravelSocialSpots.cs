/*
 * Runs a travel menu screen that lists social spots, games, the player's apartments or friends,
 * chosen by the type of list passed in. AttachData turns that list into RawList entries, and each
 * entry's press callbacks lead back into OnCellPressed. OnEnter then pushes the panel, wires its
 * callbacks, flattens RawList into CellData (the rows the scroller shows) and selects the first
 * row. History and search fill TemporaryList and show a copy of it without touching RawList;
 * leaving them rebuilds CellData from RawList. CurrentSelection is the entry shown in the details
 * panel, and Enter runs it through age and moderation gates before travelling or following a deep
 * link. AttachData has to run before OnEnter, which backs straight out when RawList is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Data;
using static Assets.Scripts.UI.Data.TravelManager;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using DeepLinking.Routing;
using static DeepLinking.Service;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX;
using GARRAREX.Fashion;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Travel;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UI.Overhaul.Panel.Shop;
using UnityEngine;

public class State_TravelSocialSpots : State
{
    // Template Keys
    private const string IdKey = "State_TravelSocialSpots";
    // Sprite Keys
    private const string SpriteHistory = "history";

    /// <summary>
    /// Scales the raw UserCount before it is shown as a player count in the details panel; for
    /// example a UserCount of 12 is displayed as 84.
    /// </summary>
    private const int UserMultiplier = 7;
    public const int XLUserCount = 8;
    
    // Localisation Keys
    private const string PlayerKey = "Players";
    private const string UserKey = "Users";
    
    #region Properties
    
    private Panel_TravelSocialSpots Panel { get; set; }

    private TravelStateData StateData { get; set; }

    /// <summary>
    /// The full entry list for this screen, built once by AttachData and re-sorted in place by
    /// SortData. Get-more and friend entries hold their child rows themselves, so those children
    /// are not items of this list.
    /// </summary>
    private List<TravelSpotBase> RawList { get; set; }

    /// <summary>
    /// Set only for non-apartment space lists where some spaces fall outside the ordered set; it
    /// stays null otherwise, and InitialiseDetailPanel reads that null as "no featured flag".
    /// </summary>
    private TravelGetMoreData GetMoreData { get; set; }

    /// <summary>
    /// The friend row whose apartments are currently expanded; OpenFriendsApartments collapses the
    /// previous one first, so only one is expanded at a time.
    /// </summary>
    private TravelFriendData CurrentFriendSelected { get; set; }
    
    /// <summary>
    /// Exactly what the scroller shows and what OnCellCreated indexes into: either RawList
    /// flattened with any expanded children, or a copy of TemporaryList.
    /// </summary>
    private List<TravelSpotBase> CellData { get; set; }
    
    /// <summary>
    /// The entry shown in the details panel. It is compared by reference, so a different object
    /// with the same data counts as a new selection.
    /// </summary>
    private TravelSpotBase CurrentSelection { get; set; }
    
    /// <summary>
    /// ISO code of the chosen language, sent with the metric when the language button is pressed;
    /// stays null until UpdateLanguage finds a match.
    /// </summary>
    private string SelectedLanguage { get; set; }
    
    /// <summary>
    /// True while the list shows join history instead of the full list; flipped only by
    /// OnHistoryPressed and the empty-search path.
    /// </summary>
    private bool IsShowingHistory { get; set; }
    
    /// <summary>
    /// Set true by spot and scene presses and false by deep link and friend presses, then combined
    /// with StateData.ShowLanguage at the end of OnCellPressed.
    /// </summary>
    private bool IsShowingLanguageButton { get; set; }

    /// <summary>
    /// Shared scratch list for history and search results; each user is cleared before it is
    /// filled.
    /// </summary>
    private List<TravelSpotBase> TemporaryList { get; } = new();

    /// <summary>
    /// Starts empty, so an initial empty search event returns early. JoinArea also reports it with
    /// the joined area when it is not blank.
    /// </summary>
    private string LastSearch { get; set; } = "";

    /// <summary>
    /// Used only when StateData.ShowSort is true; SetupSortType overwrites this default from the
    /// stored preference.
    /// </summary>
    private SortingData.SortType SortType { get; set; } = SortingData.SortType.AToZ;

    #endregion
    
    
    #region State Methods
    
    public State_TravelSocialSpots()
    {
        // The Id also keys the top bar visibility toggles made in OnEnter, OnExit, OnResume and
        // OnSuspend.
        Id = IdKey;
    }

    /// <summary>
    /// A null argument leaves every property as it was. The runtime type of ExtraData picks the
    /// builder; a list of any other type leaves RawList null, so OnEnter backs out.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj == null)
        {
            return;
        }

        // The as-cast yields null for a non-TravelStateData object, which the null check below
        // then logs as missing extra data.
        StateData = obj as TravelStateData;

        if (StateData?.ExtraData == null)
        {
            LogService.LogError($"State_TravelSocialSpots - No extra data provided.");
            return;
        }

        // Only reads the stored sort preference; the sort itself is applied later, when
        // SetupCellList calls SortData.
        SetupSortType();

        if (StateData.ExtraData is List<SpaceInfoDataObject> spaceData)
        {
            GenerateSpaceInfoData(spaceData);
        }
        else if (StateData.ExtraData is List<TravelGameData> gameData)
        {
            GenerateTravelGameData(gameData);
        }
        else if (StateData.ExtraData is List<global::Brivator.Friend> friendData)
        {
            GenerateFriendsData(friendData);
        }
    }

    protected override void OnEnter()
    {
        // A null RawList means AttachData built nothing, so the state leaves through the back
        // callback without pushing a panel; OnExit then finds Panel null.
        if (RawList == null)
        {
            OnBackPressed();
            return;
        }
        
        // The top bar stays hidden while this screen is active; OnExit and OnSuspend show it
        // again.
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
        
        // All panel and details callbacks are assigned before SetupCellList reloads the panel
        // below, so cell creation and button presses reach this state.
        Panel = Services.UIManager.Push<Panel_TravelSocialSpots>();
        Panel.OnBackPressed = OnBackPressed;
        Panel.OnLanguagePressed = OnLanguagePressed;
        Panel.OnCellCreated = OnCellCreated;
        Panel.OnSortPressed = OnSortPressed;
        Panel.OnHistoryPressed = OnHistoryPressed;
        Panel.OnSearchChanged = OnSearchChanged;
        
        Panel.DetailsPanel.OnEnterAction = OnEnterPressed;
        Panel.DetailsPanel.OnVerifyAction = OnAgeVerifyPressed;
        Panel.DetailsPanel.OnLockedAction = OnLockedPressed;
        Panel.DetailsPanel.OnFavouriteAction = OnFavouritePressed;
        
        Panel.ToggleSearchBar(StateData.ShowSearch());
        Panel.ToggleSortingOption(StateData.ShowSort());

        // SetHistoryButton writes the header itself when history is available; otherwise the
        // default title and icon are set here.
        if (!SetHistoryButton())
        {
            Panel.SetHeaderTitle(StateData.GetTitle());
            Panel.SetHeaderIcon(StateData.GetIcon());
        }

        // SetupCellList fails when RawList or the flattened CellData is empty; the error popup's
        // confirm button runs the back callback.
        if (!SetupCellList())
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm,
                LocalisationKeys.Error,
                LocalisationKeys.GenericError, OnBackPressed);
            return;
        }
        
        // CellData[0] exists because SetupCellList returned true only with at least one row. The
        // press handler branches on the entry type, so on a friends list this starts loading that
        // friend's apartments.
        OnCellPressed(CellData[0]);
        
        UpdateLanguage();
        
        // On-demand placements are shown only for the Social and MyApartments states.
        ProcessOnDemandPlacement();
        
        // Hardware back reaches the same handler as the panel's back button until OnExit
        // deregisters it.
        Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);
        
        // Music and ambient sound are ducked under this state as owner; OnExit and OnSuspend undo
        // it with the same owner.
        Services.AudioManager.DuckMusicAndAmbient(this);
    }
    

    protected override void OnExit()
    {
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        
        // Panel is null when OnEnter left early, so in that case only the top bar and audio are
        // restored.
        if (Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            Services.UIManager.Pop(Panel, true);
        }
        
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }

    /// <summary>
    /// Resuming re-shows the panel and refreshes the Enter or Verify button, since the user may
    /// have completed age verification while this state was suspended.
    /// </summary>
    protected override void OnResume()
    {
        Panel?.Show();
        OnResumeRefreshPanel();
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
        Services.AudioManager.DuckMusicAndAmbient(this);
    }

    protected override void OnSuspend()
    {
        Panel?.Hide();
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }
    
    #endregion
    
    
    #region Setup
    
    /// <summary>
    /// Builds RawList in one of three layouts. MyApartments lists every space in input order.
    /// Otherwise the ordered spaces come first and are marked featured, and the rest collapse into
    /// one get-more entry. If the ordering picked nothing, every space is listed plainly. For
    /// example, with 10 spaces where OrderList returns 3, RawList holds 3 spots plus 1 get-more
    /// entry holding 7; with 10 returned, it holds 10 spots and no get-more entry.
    /// </summary>
    private void GenerateSpaceInfoData(List<SpaceInfoDataObject> data)
    {
        // Every spot entry gets the same press and double-press callbacks, so selection and entry
        // logic stay in OnCellPressed and OnCellDoublePressed.
        TravelSpotData MakeTravelSpotData(SpaceInfoDataObject spaceInfo)
        {
            return new TravelSpotData(spaceInfo)
            {
                OnPressed = OnCellPressed,
                OnDoublePressed = OnCellDoublePressed
            };
        }

        RawList = new List<TravelSpotBase>(data.Count);
        
        if (StateData.State == TravelStateData.eTravelState.MyApartments)
        {
            // No get more content for my apartments
            foreach (SpaceInfoDataObject dataObject in data)
            {
                RawList.Add(MakeTravelSpotData(dataObject));
            }

            return;
        }
        
        // Only get more content for Social Spots (not my apartments)
        var orderList = TravelSocialSpotOrdering.OrderList(data); 
        foreach (SpaceInfoDataObject dataObject in orderList)
        {
            // IsFeatured is written onto the shared SpaceInfoDataObject, which is also in
            // StateData.ExtraData; InitialiseDetailPanel reads it later for the featured flag.
            dataObject.IsFeatured = true;
            RawList.Add(MakeTravelSpotData(dataObject));
        }

        // Only the counts are compared: equal counts mean the ordering took every space, so
        // nothing is left for a get-more section.
        if (data.Count == orderList.Count)
        {
            // No get more content to show
            return;
        }

        // Has some get more content to show
        if (RawList.Count > 0)
        {
            // Works on a copy so that RemoveAll leaves the caller's ExtraData list intact.
            // Contains uses the list's default equality to drop the ordered spaces.
            List<SpaceInfoDataObject> outsideSpaces = new(data);
            outsideSpaces.RemoveAll(spaceData => orderList.Contains(spaceData)); // Ignore force shown content

            List<TravelSpotData> travelSpotData = new(outsideSpaces.Count);
            foreach (SpaceInfoDataObject spaceData in outsideSpaces)
            {
                spaceData.IsFeatured = false;
                travelSpotData.Add(MakeTravelSpotData(spaceData));
            }

            GetMoreData = new TravelGetMoreData(travelSpotData) { OnPressed = OnCellPressed };
            RawList.Add(GetMoreData);
        }
        else
        {
            // An empty RawList here means OrderList returned nothing, so all spaces are listed
            // plainly and no get-more entry is made.
            foreach (SpaceInfoDataObject dataObject in data)
            {
                RawList.Add(MakeTravelSpotData(dataObject));
            }
        }
    }
    
    /// <summary>
    /// Only scene and deep link game entries become rows; any other TravelGameData subtype is
    /// skipped. The continue statements move on to the next item of the foreach.
    /// </summary>
    private void GenerateTravelGameData(List<TravelGameData> data)
    {
        RawList = new List<TravelSpotBase>(data.Count);
        foreach (TravelGameData gameData in data)
        {
            switch (gameData)
            {
                case SceneTravelGameData sceneData:
                    RawList.Add(new TravelSceneTravelData(sceneData)
                    {
                        OnPressed = OnCellPressed,
                        OnDoublePressed = OnCellDoublePressed
                    });
                    continue;

                case DeepLinkTravelGameData deepLinkData:
                    RawList.Add(new TravelDeeplinkData(deepLinkData)
                    {
                        OnPressed = OnCellPressed,
                        OnDoublePressed = OnCellDoublePressed
                    });
                    continue;
            }
        }
    }
    
     
    /// <summary>
    /// Each friend becomes one collapsible row; that friend's apartments are fetched only when the
    /// row is opened, in OpenFriendsApartments.
    /// </summary>
    private void GenerateFriendsData(List<global::Brivator.Friend> data)
    {
        RawList = new List<TravelSpotBase>(data.Count);
        foreach (global::Brivator.Friend friendData in data)
        {
            RawList.Add(new TravelFriendData(friendData)
            {
                OnPressed = OnCellPressed,
                OnDoublePressed = OnCellDoublePressed
            });
        }
    }

    /// <summary>
    /// Looks through top-level spot entries first, then the get-more children, so search and
    /// history find a space whether or not the get-more section is expanded. It returns null for an
    /// AreaId that is not in this list, for example a history entry for a space the server no
    /// longer returned.
    /// </summary>
    private TravelSpotBase GetTravelSpotEntry(int areaId)
    {
        TravelSpotBase foundIndex = RawList.Find(x => x is TravelSpotData spotData && spotData.Data.AreaId == areaId);
        
        if (foundIndex == null && GetMoreData != null)
        {
            foundIndex = GetMoreData.Data.Find(x => x.Data.AreaId == areaId);
        }

        return foundIndex;
    }

    /// <summary>
    /// Returns the first scene entry whose AreaId matches, or null. Search uses it to map a matched
    /// scene back to its row.
    /// </summary>
    private TravelSceneTravelData GetTravelSceneEntry(int areaId)
    {
        return RawList.Find(x => x is TravelSceneTravelData entry && entry.Data.SceneData.AreaId == areaId) as
            TravelSceneTravelData;
    }
    
    /// <summary>
    /// Matches deep link entries by exact link text and returns the first match or null.
    /// </summary>
    private TravelDeeplinkData GetTravelDeeplinkEntry(string deeplink)
    {
        return RawList.Find(x => x is TravelDeeplinkData entry && entry.Data.Link == deeplink) as
            TravelDeeplinkData;
    }

    /// <summary>
    /// Sorts RawList in place, then flattens it into a new CellData, inserting the children of
    /// expanded get-more and friend rows directly after their parent. For example, RawList [A, B,
    /// GetMore{C, D}] gives [A, B, GetMore, C, D] when expanded and [A, B, GetMore] when collapsed.
    /// Passing false for reloadList lets callers reload themselves so they can control the scroll
    /// position.
    /// </summary>
    private bool SetupCellList(bool reloadList = true)
    {
        if (RawList.Count == 0)
        {
            return false;
        }
        
        SortData();
        CellData = new List<TravelSpotBase>(RawList.Count);
        foreach (TravelSpotBase travelSpotBase in RawList)
        {
            switch (travelSpotBase)
            {
                case TravelSpotData spotData:
                case TravelSceneTravelData sceneData:
                case TravelDeeplinkData deeplinkData:
                    CellData.Add(travelSpotBase);
                    continue;

                case TravelGetMoreData getMoreData:
                    CellData.Add(getMoreData);

                    if (getMoreData.IsShowing)
                    {
                        CellData.AddRange(getMoreData.Data);
                    }

                    continue;

                // Expanded friend children are fetched from GetCellList on every rebuild, with
                // this state's press callbacks passed in.
                case TravelFriendData travelFriendData:
                    CellData.Add(travelFriendData);
                    
                    if (travelFriendData.IsShowing)
                    {
                        CellData.AddRange(travelFriendData.GetCellList(OnCellPressed, OnCellDoublePressed));
                    }

                    // Inside the foreach, break leaves only the switch, so it has the same effect
                    // as the continue statements above.
                    break;
            }
        }
        
        if (reloadList)
        {
            Panel.Reload(GARRAREXAbstractScrollData.CastToInterface(CellData));
        }

        // Callers that index CellData[0] depend on this count check.
        return CellData.Count > 0;
    }
    /// <summary>
    /// Shows a snapshot of TemporaryList, so clearing that list later does not change the rows on
    /// screen. Selecting the first row runs one frame after the reload, and SelectCurrentSelection
    /// marks a cell only if Panel.GetCell finds one.
    /// </summary>
    private async UniTask SetupTemporaryCellList()
    {
        if (TemporaryList == null || TemporaryList.Count == 0)
        {
            return;
        }

        CellData = new List<TravelSpotBase>(TemporaryList);
        Panel.Reload(GARRAREXAbstractScrollData.CastToInterface(CellData));
        
        await UniTask.DelayFrame(1);
        
        OnCellPressed(CellData[0]);
    }

    /// <summary>
    /// Fills a cell view for the row at index in CellData. The panel supplies the view type and the
    /// data type is checked again; a pair that does not match leaves the view untouched.
    /// </summary>
    private void OnCellCreated(EnhancedScrollerCellView cell, int index)
    {
        switch (cell)
        {
            case SocialSpotCell spotCell:
            {
                bool isDeveloper = Services.User.DeveloperAccount;
                TravelSpotBase temp = CellData[index];
                switch (temp)
                {
                    case TravelSpotData spotData:
                    {
                        // The cell's GameObject name is the entry Id, the same Id later passed to
                        // Panel.GetCell to find the selected cell.
                        spotCell.name = spotData.Id;
                        spotCell.Initialise(spotData);
                        spotCell.SetApartmentText(spotData.Data, isDeveloper);
                        spotCell.LoadThumbnail(spotData.Data);
                        // The highlight comes from CurrentSelection each time a cell is filled, so
                        // a reused view does not keep a stale highlight.
                        spotCell.SetSelected(CurrentSelection != null && CurrentSelection == spotData);
                        // Spots whose header type is quickjoin get the Blue background; all other
                        // rows use Grey.
                        spotCell.SetBgColour(spotData.Data.HeaderData.type =="quickjoin" ? Blue : Grey);
                        spotCell.SetLimitedTime(TravelSocialSpotOrdering.IsLimitedTime(spotData.Data.AreaId));
                        break;
                    }

                    case TravelSceneTravelData sceneData:
                    {
                        spotCell.name = sceneData.Id;
                        spotCell.Initialise(sceneData);
                        spotCell.SetApartmentText(sceneData.Data.SceneData, isDeveloper);
                        spotCell.LoadThumbnail(sceneData.Data.SceneData);
                        spotCell.SetSelected(CurrentSelection != null && CurrentSelection == sceneData);
                        spotCell.SetBgColour(Grey);
                        spotCell.SetLimitedTime(TravelSocialSpotOrdering.IsLimitedTime(sceneData.Data.SceneData.AreaId));

                        break;
                    }

                    case TravelDeeplinkData deeplinkData:
                    {
                        spotCell.name = deeplinkData.Id;
                        spotCell.Initialise(deeplinkData);
                        spotCell.SetApartmentText(deeplinkData.Data.Name);
                        spotCell.LoadThumbnail(deeplinkData.Data.ImagePath);
                        spotCell.SetSelected(CurrentSelection != null && CurrentSelection == deeplinkData);
                        spotCell.SetBgColour(Grey);
                        spotCell.SetLimitedTime(false);

                        break;
                    }
                }

                break;
            }
                
            case SocialGetMoreCell getMoreCell:
            {
                if (CellData[index] is TravelGetMoreData getMoreData)
                {
                    getMoreCell.name = getMoreData.Id;
                    getMoreCell.Initialise(getMoreData);
                    // The label reflects the current expansion: "show less" while the children are
                    // shown, "show more" otherwise.
                    getMoreCell.SetText(getMoreData.IsShowing ? LocalisationKeys.TravelShowLess : LocalisationKeys.TravelShowMore);
                }
                break;
            }
                
            case FriendSpotCell friendCell:
            {
                if (CellData[index] is TravelFriendData data)
                {
                    friendCell.name = data.Id;
                    friendCell.Initialise(data);
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// A null space empties the details panel; search uses this when nothing matches. MyApartments
    /// and Friends show owner-side details (visits, guests, rating, access level and lock state).
    /// Other states show the social title, a scaled player count and capacity, and quickjoin spots
    /// skip the counts entirely.
    /// </summary>
    private void InitialiseDetailPanel(SpaceInfoDataObject spaceData)
    {
        TravelSceneInfo detailsPanel = Panel.DetailsPanel;
        if (detailsPanel == null)
        {
            LogService.LogError($"missing details panel in {IdKey}");
            return;
        }
               
        if (spaceData == null)
        {
            detailsPanel.InitialiseEmpty();
            return;
        }

        detailsPanel.LoadImage(spaceData);
        switch (StateData.State)
        {
            case TravelStateData.eTravelState.MyApartments:
            case TravelStateData.eTravelState.Friends:
            {
                detailsPanel.SetTitle(spaceData.Title);
                detailsPanel.SetDescription(spaceData.Description);

                string visits = Localisation.ConvertNumber(spaceData.NumberOfVisits);
                string visitors = Localisation.ConvertNumber(spaceData.UserCount);
                // Produces two lines: the localised visits label with its number, then the
                // localised guests label with the user count.
                detailsPanel.SetUserCount(ZString.Format("{0} {1}\n{2}: {3}",LocalisationKeys.PublishingVisits.Localise(), visits, LocalisationKeys.Guests.Localise(), visitors));

                detailsPanel.HideUserCapacity();
                detailsPanel.SetLockedData(spaceData);
                detailsPanel.SetAgeVerified(spaceData.HeaderData.MinAgeRestriction == WebServices.eAgeRestrictionTier.Adult);
                
                detailsPanel.LoadImage(spaceData);
                
                detailsPanel.SetAccessLevel(spaceData.SpaceStatus);

                // The favourite toggle is set only in the Friends state, the same state
                // OnFavouritePressed checks.
                if (StateData.State == TravelStateData.eTravelState.Friends)
                {
                    detailsPanel.SetFavouriteButton(FavouritesManager.AlreadyExists(spaceData.OwnerId, spaceData.AreaId));
                }
                
                // Shows whatever rating is already loaded, then shows it again when the web
                // service rating arrives. SetRating reads CurrentSelection at that moment, so a
                // late reply shows the then-current selection's rating.
                SetRating();
                spaceData.Area.LoadWebServiceRating(SetRating);
                break;
            }

            default:
            {
                detailsPanel.SetTitle(spaceData.SocialTitle);
                detailsPanel.SetDescription(spaceData.SocialDescription);
                detailsPanel.HideSceneRating();
                detailsPanel.HideAccessLevel();

            	// Quickjoin spots return here, so they call AnimationPanel themselves instead of
            	// reaching the one at the end.
            	if (spaceData.HeaderData.type =="quickjoin")
            	{
                    detailsPanel.SetFeaturedFlag(false);
                    detailsPanel.HideSceneInfo();
                    detailsPanel.AnimationPanel();
                    return;
            	}

                // The featured flag needs both a get-more section and IsFeatured. A list where the
                // ordering took every space marks each one featured but has no GetMoreData, so no
                // flag is shown.
                detailsPanel.SetFeaturedFlag(GetMoreData != null && spaceData.IsFeatured);
                // Subscription-gated spaces show no count; otherwise the count is UserCount times
                // UserMultiplier, for example 12 becomes 84, formatted through ConvertNumber.
                detailsPanel.SetUserCount(spaceData.HeaderData.Gating.HasSubscriptionGating ? 
                    string.Empty : 
                    ZString.Format("{0}: {1}",Brivator.Localisation.GetText(PlayerKey), Localisation.ConvertNumber(spaceData.UserCount * UserMultiplier)));
                detailsPanel.SetUserCapacity(spaceData.MaxUsers.ToString());
                detailsPanel.SetAgeVerified(spaceData.HeaderData.MinAgeRestriction == WebServices.eAgeRestrictionTier.Adult);
                detailsPanel.SetLimitedTime(TravelSocialSpotOrdering.IsLimitedTime(spaceData.AreaId));
                break;
            }
        }

        detailsPanel.AnimationPanel();
    }
    
    /// <summary>
    /// Scene entries show their inner space's social details, and subscription gating hides the
    /// scene info. Deep link entries show only name, description and image, with every count,
    /// rating and access section hidden. Any other type returns without animating the panel.
    /// </summary>
    private void InitialiseDetailPanel(TravelGameData data)
    {
        TravelSceneInfo detailsPanel = Panel.DetailsPanel;
        if (detailsPanel == null)
        {
            LogService.LogError($"missing details panel in {IdKey}");
            return;
        }
        
        switch (data)
        {
            case SceneTravelGameData sceneData:
            {
                SpaceInfoDataObject sceneInfoData = sceneData.SceneData;
                detailsPanel.LoadImage(sceneInfoData);
                detailsPanel.SetTitle(sceneInfoData.SocialTitle);
                detailsPanel.SetDescription(sceneInfoData.SocialDescription);
            
                detailsPanel.SetUserCount(ZString.Format("{0}: {1}", Brivator.Localisation.GetText(PlayerKey), sceneInfoData.UserCount*UserMultiplier));

                detailsPanel.HideSceneRating();
                if (sceneInfoData.HeaderData.Gating.HasSubscriptionGating)
                {
                    detailsPanel.HideSceneInfo();
                }

                detailsPanel.SetUserCapacity(sceneInfoData.MaxUsers.ToString());
                detailsPanel.SetLimitedTime(TravelSocialSpotOrdering.IsLimitedTime(sceneInfoData.AreaId));
            
                break;
            }
            
            case DeepLinkTravelGameData deepLinkData:
            {
                detailsPanel.LoadImage(deepLinkData.ImagePath);
                detailsPanel.SetTitle(deepLinkData.Name);
                detailsPanel.SetDescription(deepLinkData.Description);
                
                detailsPanel.SetUserCapacity(string.Empty);
                detailsPanel.SetLimitedTime(false);
                detailsPanel.HideSceneRating();
                detailsPanel.HideSceneInfo();
                detailsPanel.HideUserCapacity();
                detailsPanel.HideAccessLevel();
                break;
            }

            default:
                return;
        }
        
        detailsPanel.AnimationPanel();
    }
    
    /// <summary>
    /// Only plain spot entries carry a rating here; a scene or deep link selection leaves the
    /// rating untouched.
    /// </summary>
    private void SetRating()
    {
        if (CurrentSelection is TravelSpotData spotData)
        {
            Panel.DetailsPanel.SetSceneRating(spotData.Data.Area.rating);
        }
    }
    
    #endregion
    
    
    #region Navigation

    /// <summary>
    /// Refreshes the button only when the user is now age verified; for an unverified user the
    /// state is the same as when the button was last set.
    /// </summary>
    private void OnResumeRefreshPanel()
    {
        TravelSpotBase currentSelection = CurrentSelection;
        if (currentSelection != null && currentSelection is TravelSpotData && Services.User.IsAgeVerified)
        { 
            TravelSpotData travelSpotData = CurrentSelection as TravelSpotData;
            if (travelSpotData != null)
            {
                SetEnterOrVerifyButton(travelSpotData);
            }
        }
    }

    private void SetEnterOrVerifyButton(TravelSpotData spotData)
    {
        bool showButton = true;
        bool enterButton = true;
        if (spotData.Data.HeaderData != null)
        {
            // Enter / Verify button
            bool restricted = spotData.Data.HeaderData.Gating.HasAgeGating;
            bool displaySetting = AgeVerificationData.ShouldDisplay();
            bool verified = Services.User.IsAgeVerified;

            // No gating, or a verified user, shows Enter. Gated and unverified shows the verify
            // button when display is on, and a disabled Enter when display is off. Spots without
            // header data always show Enter.
            showButton = !restricted || !displaySetting || verified;
            enterButton = !restricted || verified;
        }

        Panel.DetailsPanel.SetEnterOrVerifyButton(Panel, showButton, enterButton);
    }
    #endregion
    
    #region Language
    
    /// <summary>
    /// Takes the first entry of the client's language selection and looks for a list item with that
    /// ISO code. With no selection, no list or no match, the label and SelectedLanguage stay
    /// unchanged. OnEnter calls this, and so does closing the language panel.
    /// </summary>
    private void UpdateLanguage()
    {
        LifeLanguages language = Services.LifeClient.LanguageSelection;
        string selection = language.Selection != null && language.Selection.Length > 0 ? language.Selection[0] : null;

        if (selection == null || language.List == null)
        {
            return;
        }

        LifeLanguages.LanguageSFS lanIconData = null;
        foreach (LifeLanguages.LanguageSFS sfs in language.List)
        {
            if (sfs.isoCode == selection)
            {
                lanIconData = sfs;
                break;
            }
        }
        
        if (lanIconData != null)
        {
            // A Hindi language name goes through a glyph conversion before display; other names
            // are shown as given.
            string localisedString = lanIconData.isoCode == "hi" ? Localisation.ChangeHindiGlyph(lanIconData.locaName) : lanIconData.locaName;
            Panel.UpdateLanguage(localisedString);
            SelectedLanguage = lanIconData.isoCode;
        }
    }
    
    private void OnLanguagePressed()
    {
        // The metric records the language that was selected before the picker opens.
        new SpacesTravelLanguage(SelectedLanguage).Send();
        
        PanelRelationships relationships = new();
        relationships.AddOwners(Panel);
        // The language panel is registered as owned by this panel, and its close callback re-reads
        // the selection.
        Panel_LanguageSFS languagePanel = Services.UIManager.Push<Panel_LanguageSFS>(relationships);
        languagePanel.OnClose = UpdateLanguage;
    }
    #endregion
   
   
    #region History

    /// <summary>
    /// Social and Games share the public history and MyApartments uses the player's own; any other
    /// state returns null, meaning history does not apply.
    /// </summary>
    private TravelHistory.SceneType? GetSceneType()
    {
        switch (StateData.State)
        {
            case TravelStateData.eTravelState.Social:
            case TravelStateData.eTravelState.Games:
                return TravelHistory.SceneType.Public;

            case TravelStateData.eTravelState.MyApartments:
                return TravelHistory.SceneType.Mine;
        }

        return null;
    }
    
    /// <summary>
    /// History is offered only when the state allows it, has a history type, has stored joins, and
    /// at least one joined AreaId is in this screen's space list. For example, history [5, 9] with
    /// a list containing 9 gives true. Game and friend lists fall through to false.
    /// </summary>
    private bool HasHistory()
    {
        if (!StateData.ShowHistory())
        {
            return false;
        }

        TravelHistory.SceneType? sceneType = GetSceneType();
        if (sceneType == null)
        {
            return false;
        }

        if (!TravelHistory.HasHistory(sceneType.Value))
        {
            return false;
        }

        List<TravelHistory.JoinData> historyList = TravelHistory.GetHistory(sceneType.Value);
        if (StateData.ExtraData is List<SpaceInfoDataObject> travelData)
        {
            return historyList.Any(t => travelData.Find(x => x.AreaId == t.AreaId) != null);
        }

        return false;
    }
    
    /// <summary>
    /// The history button shows the mode it switches to, while the header shows the current mode.
    /// The return value tells OnEnter whether the header has already been set.
    /// </summary>
    private bool SetHistoryButton()
    {
        if (HasHistory())
        {
            Panel.ToggleHistoryButton(true);
            if (IsShowingHistory)
            {
                Panel.SwitchHistory(StateData.GetIcon());
                Panel.SetHistoryText(StateData.GetTitle());
                Panel.SetHeaderIcon(SpriteHistory);
                Panel.SetHeaderTitle(LocalisationKeys.ItemPickerTagSearchengineHistory.Localise());
            }
            else
            {
                Panel.SwitchHistory(SpriteHistory);
                Panel.SetHistoryText(LocalisationKeys.ItemPickerTagSearchengineHistory.Localise());
                Panel.SetHeaderIcon(StateData.GetIcon());
                Panel.SetHeaderTitle(StateData.GetTitle());
            }
            return true;
        }
        
        Panel.ToggleHistoryButton(false);
        return false;
    }
    
    /// <summary>
    /// Each press flips between the history view and the full list. History rows follow the stored
    /// join order, map to entries through GetTravelSpotEntry and drop any that are not found.
    /// Sorting is hidden while history is shown.
    /// </summary>
    private void OnHistoryPressed()
    {
        IsShowingHistory = !IsShowingHistory;
        SetHistoryButton();

        Panel.ClearSearchField();

        if (IsShowingHistory)
        {
            TravelHistory.SceneType? sceneType = GetSceneType();
            // With no scene type, the flag and header have already flipped but the rows shown stay
            // as they were.
            if (!sceneType.HasValue)
            {
                return;
            }

            List<TravelHistory.JoinData> historyList = TravelHistory.GetHistory(sceneType.Value);
            TemporaryList.Clear();
            TemporaryList.AddRange(historyList
                .Select(joinData => GetTravelSpotEntry(joinData.AreaId))
                .Where(entry => entry != null));

            // The task is fire-and-forget; the selection happens a frame later inside
            // SetupTemporaryCellList.
            SetupTemporaryCellList().Forget();
            Panel.ToggleSortingOption(false);
        }
        else
        {
            SetupCellList();
            // The return value of SetupCellList is not checked before CellData[0] is read.
            OnCellPressed(CellData[0]);
            Panel.ToggleSortingOption(StateData.ShowSort());
        }
    }
    #endregion
   
   
    #region Search
    
    /// <summary>
    /// Repeated values are ignored through LastSearch. Non-empty text filters into TemporaryList:
    /// the history entries while history is shown, otherwise the space or game list. Empty text
    /// restores the view that was shown before the search.
    /// </summary>
    private void OnSearchChanged(string searchString)
    {
        if (LastSearch == searchString)
        {
            return;
        }

        LastSearch = searchString;

        if (searchString.IsNotNullOrEmpty())
        {
            new SpacesTravelSearchClosed().Send();
            // The search metric goes out with -1 and null because no area has been joined yet;
            // JoinArea sends it again with the real area.
            new SpacesTravelSearchUsed(searchString, -1, null).Send();

            TemporaryList.Clear();
            // In history mode only plain spot entries can match; history joins with no entry come
            // back null and fail the type check.
            if (IsShowingHistory)
            {
                TravelHistory.SceneType? sceneType = GetSceneType();
                if (!sceneType.HasValue)
                {
                    return;
                }

                foreach (TravelSpotBase item in TravelHistory.GetHistory(sceneType.Value)
                             .Select(joinData => GetTravelSpotEntry(joinData.AreaId)))
                {
                    if (item is TravelSpotData spotData && AreaMatchesSearch(spotData.Data, searchString))
                    {
                        TemporaryList.Add(item);
                    }
                }
            }
            else
            {
                // Space lists are searched in the original ExtraData order, not the sorted order,
                // and mapped back through GetTravelSpotEntry, so spaces hidden in the get-more
                // section are included too.
                if (StateData.ExtraData is List<SpaceInfoDataObject> data)
                {
                    foreach (SpaceInfoDataObject areaInfo in data)
                    {
                        if (!AreaMatchesSearch(areaInfo, searchString))
                        {
                            continue;
                        }

                        TravelSpotBase spotData = GetTravelSpotEntry(areaInfo.AreaId);
                        if (spotData != null)
                        {
                            TemporaryList.Add(spotData);
                        }
                    }
                }

                // Game lists are searched in RawList's sorted order. The lookups return the first
                // entry with the same AreaId or link, which is the entry itself unless keys are
                // repeated. Friend lists match neither branch and end with no results.
                if (StateData.ExtraData is List<TravelGameData>)
                {
                    foreach (TravelSpotBase travelBaseData in RawList)
                    {
                        switch (travelBaseData)
                        {
                            case TravelSceneTravelData sceneData:
                                if (!AreaMatchesSearch(sceneData.Data.SceneData, searchString))
                                {
                                    continue;
                                }

                                TravelSceneTravelData foundSceneData = GetTravelSceneEntry(sceneData.Data.SceneData.AreaId);
                                if (foundSceneData != null)
                                {
                                    TemporaryList.Add(foundSceneData);
                                }
                                break;
                            
                            case TravelDeeplinkData deeplinkData:
                                if (!DeeplinkMatchesSearch(deeplinkData.Data, searchString))
                                {
                                    continue;
                                }

                                TravelDeeplinkData foundDeeplinkData = GetTravelDeeplinkEntry(deeplinkData.Data.Link);
                                if (foundDeeplinkData != null)
                                {
                                    TemporaryList.Add(foundDeeplinkData);
                                }
                                break;
                        }
                    }
                }
            }


            // No results: the selection and details are cleared and the scroller is reloaded with
            // null, leaving it empty.
            if (TemporaryList.Count == 0)
            {
                CurrentSelection = null;
                InitialiseDetailPanel(spaceData: null);
                Panel.Reload(null);
                return;
            }

            SetupTemporaryCellList().Forget();
        }
        else
        {
            // Clearing the search in history mode sets the flag to false, then OnHistoryPressed
            // flips it back to true and rebuilds the history view with its header.
            if (IsShowingHistory)
            {
                IsShowingHistory = false;
                OnHistoryPressed();
                return;
            }
            
            SetupCellList();
            OnCellPressed(CellData[0]);
        }
    }
    /// <summary>
    /// Case-insensitive substring match using ToLower on both sides, with the query trimmed. For
    /// example, " Beach " becomes "beach" and matches the title "Sunny Beach Club". Developer
    /// accounts can also match the scene path or the AreaId digits, so area 1205 matches "20".
    /// </summary>
    private static bool AreaMatchesSearch(SpaceInfoDataObject areaInfo, string searchString)
    {
        searchString = searchString.ToLower().Trim();
        
        if (areaInfo.Title.ToLower().Contains(searchString))
        {
            return true;
        }

        if (areaInfo.SocialTitle.ToLower().Contains(searchString))
        {
            return true;
        }

        // Extras for Developer
        if (Services.User.DeveloperAccount)
        {
            if (areaInfo.ScenePath.ToLower().Contains(searchString))
            {
                return true;
            }

            if (areaInfo.AreaId.ToString().ToLower().Contains(searchString))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Same matching as AreaMatchesSearch, applied to a deep link's name and description;
    /// developers can also match the link text.
    /// </summary>
    private static bool DeeplinkMatchesSearch(DeepLinkTravelGameData areaInfo, string searchString)
    {
        searchString = searchString.ToLower().Trim();

        if (areaInfo.Name.ToLower().Contains(searchString))
        {
            return true;
        }

        if (areaInfo.Description.ToLower().Contains(searchString))
        {
            return true;
        }

        // Extras for Developer
        if (Services.User.DeveloperAccount)
        {
            if (areaInfo.Link.ToLower().Contains(searchString))
            {
                return true;
            }
        }

        return false;
    }

    #endregion
   
   
    #region Sorting

    /// <summary>
    /// Runs only when the state shows sorting. The stored preference defaults to OldToNew. A stored
    /// AToZ, ZToA or OldToNew becomes AToZ, so only a stored NewToOld is kept as it is.
    /// </summary>
    private void SetupSortType()
    {
        if (StateData.ShowSort())
        {
            SortType = (SortingData.SortType) PlayerPrefManager.GetInt(PlayerPrefKeys.ApartmentSorting, (int) SortingData.SortType.OldToNew);
            if (SortType == SortingData.SortType.AToZ || SortType == SortingData.SortType.ZToA || SortType == SortingData.SortType.OldToNew)
            {
                SortType = SortingData.SortType.AToZ;
            }
        }
    }

    /// <summary>
    /// Opens the sorting panel with four options, owned by this panel. The current sort is
    /// preselected, and closing the panel hands the choice to UpdateSortAndRefresh.
    /// </summary>
    private void OnSortPressed()
    {
        List<SortingData.SortType> targetSortTypeList = new()
        {
            SortingData.SortType.AToZ,
            SortingData.SortType.ZToA,
            SortingData.SortType.NewToOld,
            SortingData.SortType.OldToNew,
        };
        
        // Build sort data
        SortingData data = new SortingData(targetSortTypeList)
        {
            OnSortSprite = Panel.OnSortSprite,
        };

        PanelRelationships relationships = new();
        relationships.AddOwners(Panel);
        Panel_Sorting panel = Services.UIManager.Push<Panel_Sorting>(relationships, eShowType.HIDE);
        panel.SetStartPositionAndBottomLeft(new Vector2(330, -900));
        panel.Initialise(data);
        panel.SetCurrentSort(SortingData.GetSortType(SortType));
        panel.OnClose = UpdateSortAndRefresh;
        panel.Show();
    }

    /// <summary>
    /// Choosing the current sort again does nothing. A new choice is saved under the same
    /// preference key SetupSortType reads. The old cell is unhighlighted, the list is rebuilt in
    /// the new order and the first row is selected.
    /// </summary>
    private void UpdateSortAndRefresh(SortingData.SortType sortType)
    {
        if (SortType != sortType)
        {
            SortType = sortType;
            PlayerPrefManager.Set(PlayerPrefKeys.ApartmentSorting, (int)SortType);

            Panel.SetSortSprite(SortType);

            SocialSpotCell oldSelectedCell = CurrentSelection != null ? Panel.GetCell<SocialSpotCell>(CurrentSelection.Id) : null;
            if (oldSelectedCell != null)
            {
                oldSelectedCell.SetSelected(false);
            }
            SetupCellList();

            OnCellPressed(CellData[0]);
        }
    }

    /// <summary>
    /// Sorts RawList in place with the comparer for SortType, and only when the state shows
    /// sorting, so other lists keep the order their builder gave them. Get-more and friend rows are
    /// sorted together with the other entries by the same comparers.
    /// </summary>
    private void SortData()
    {
        if (!StateData.ShowSort())
        {
            return;
        }

        switch (SortType)
        {
            case SortingData.SortType.AToZ:
                RawList.Sort(TravelSpotBase.AToZSort);
	            break;
            case SortingData.SortType.ZToA:
                RawList.Sort(TravelSpotBase.ZToASort);
	            break;
            case SortingData.SortType.NewToOld:
                RawList.Sort(TravelSpotBase.NewToOldSort);
	            break;
            case SortingData.SortType.OldToNew:
                RawList.Sort(TravelSpotBase.OldToNewSort);
	            break;
        }
    }
    #endregion
    
    
    #region Cell Operations
    
    /// <summary>
    /// Branches on the entry type. Spot, scene and deep link rows become the selection and fill the
    /// details panel, and pressing the current selection again changes nothing. A get-more row
    /// toggles its section, and a friend row opens or closes that friend's apartments. The language
    /// button is updated afterwards in every case.
    /// </summary>
    private void OnCellPressed(TravelSpotBase baseData)
    {
        void DeselectCurrentSelection()
        {
            if (CurrentSelection == null)
            {
                return;
            }

            // Finds the view by the entry Id, which matches the cell name set in OnCellCreated; if
            // the row has no live view, nothing is unhighlighted.
            SocialSpotCell selectedCell = Panel.GetCell<SocialSpotCell>(CurrentSelection.Id);
            if (selectedCell != null)
            {
                selectedCell.SetSelected(false);
            }
        }

        bool SelectCurrentSelection()
        {
            if (CurrentSelection == null)
            {
                return false;
            }

            SocialSpotCell selectedCell = Panel.GetCell<SocialSpotCell>(CurrentSelection.Id);
            selectedCell?.SetSelected(true);
            return selectedCell != null;
        }

        switch (baseData)
        {
            case TravelSpotData singleSpotData:
            {
                if (CurrentSelection == null || baseData != CurrentSelection)
                {
                    IsShowingLanguageButton = true;
                    DeselectCurrentSelection();
                    CurrentSelection = singleSpotData;
                    InitialiseDetailPanel(singleSpotData.Data);
                    // The Enter or Verify button is refreshed only when the selected row's view
                    // was found and highlighted.
                    if (SelectCurrentSelection())
                    {
                        SetEnterOrVerifyButton(singleSpotData);
                    }
                }

                Panel.ToggleSelection(true);
                break;
            }
            
            case TravelGetMoreData getMoreData:
            {
                getMoreData.IsShowing = !getMoreData.IsShowing;
                if (getMoreData.IsShowing)
                {
                    // Taken before the rebuild, this is the last row of the collapsed list. For
                    // example, 4 rows give 3, the get-more row's position when that row is last,
                    // so the scroll stays where the new rows begin.
                    int lastIndex = CellData.Count - 1;
                    SetupCellList(false);
                    
                    new SpacesTravelShowMore().Send();
                    Panel.ReloadToIndex(GARRAREXAbstractScrollData.CastToInterface(CellData), lastIndex);
                    if (CurrentSelection != null)
                    {
                        Panel.ToggleSelection(true);
                    }
                }
                else
                {
                    // Collapsing a section that holds the current selection hides the selection
                    // marker, because that row is about to disappear; CurrentSelection itself is
                    // kept.
                    var foundSelection = getMoreData.Data.Find(x => x == CurrentSelection);
                    if (foundSelection != null)
                    {
                        Panel.ToggleSelection(false);
                    }

                    SetupCellList(false);
                    new SpacesTravelShowLess().Send();
                    Panel.ReloadAtPos(GARRAREXAbstractScrollData.CastToInterface(CellData));
                }
                break;
            }
            
            case TravelSceneTravelData sceneData:
            {
                if (CurrentSelection == null || baseData != CurrentSelection)
                {
                    DeselectCurrentSelection();
                    IsShowingLanguageButton = true;
                    CurrentSelection = sceneData;
                    InitialiseDetailPanel(sceneData.Data);
                    SelectCurrentSelection();
                }

                break;
            }
            
            case TravelDeeplinkData deeplinkData:
            {
                if (CurrentSelection == null || baseData != CurrentSelection)
                {
                    IsShowingLanguageButton = false;
                    DeselectCurrentSelection();
                    CurrentSelection = deeplinkData;
                    InitialiseDetailPanel(deeplinkData.Data);
                    SelectCurrentSelection();
                }
                break;
            }
            
            case TravelFriendData travelFriendData:
            {
                IsShowingLanguageButton = false;

                // Pressing the friend that is already open collapses it and reloads with that
                // friend's row in view; pressing any other friend starts an async load.
                if (CurrentFriendSelected != null && CurrentFriendSelected == travelFriendData)
                {
                    travelFriendData.IsShowing = false;
                    CurrentFriendSelected = null;
                    Panel.ToggleSelection(false);
                    SetupCellList(false);

                    int index = CellData.FindIndex(x => x == travelFriendData);
                    Panel.ReloadToIndex(GARRAREXAbstractScrollData.CastToInterface(CellData), index);
                }
                else
                {
                    OpenFriendsApartments(travelFriendData).Forget();
                }

                break;
            }
        }


        // The language button shows only when both the state and the selected entry type allow it;
        // a friend press always hides it.
        Panel.SetLanguageButtonActive(StateData.ShowLanguage() && IsShowingLanguageButton);
    }

    /// <summary>
    /// Deep links are selected first so that Enter acts on them. Other entries go straight to
    /// Enter, which acts on whatever CurrentSelection holds.
    /// </summary>
    private void OnCellDoublePressed(TravelSpotBase data)
    {
        /* for deep links we force this to be a single press + enter approach */
        if (data is TravelDeeplinkData)
        {
            OnCellPressed(data);
        }
        OnEnterPressed();
    }

    private void OnEnterPressed()
    {
        // Enter is ignored while the search field is active or nothing is selected.
        if (CurrentSelection == null || Panel.IsSearchActive())
        {
            return;
        }
        
        /* deeplinks do not care about age verification */
        switch (CurrentSelection)
        {
            case TravelSpotData spotData:
            {
                if (CheckAgeVerificationRequirements(spotData.Data))
                {
                    LogService.Log("Didn't pass age verification check");
                    return;
                }

                // JoinArea is passed in as the confirm action, so a moderated space is joined only
                // if the user accepts the popup. A true result means the popup is showing and this
                // path stops here.
                if (CheckModerationRequirements(spotData.Data, JoinArea))
                {
                    LogService.Log("Scene is moderated");
                    return;
                }

                JoinArea(spotData.Data);
                break;
            }

            case TravelSceneTravelData sceneData:
            {
                if (sceneData.Data == null)
                {
                    LogService.LogError("Scene data is null");
                    return;
                }
                
                if (CheckAgeVerificationRequirements(sceneData.Data.SceneData))
                {
                    LogService.Log("Didn't pass age verification check");
                    return;
                }

                if (CheckModerationRequirements(sceneData.Data.SceneData, JoinArea))
                {
                    LogService.Log("Scene is moderated");
                    return;
                }

                JoinArea(sceneData.Data.SceneData);
                break;
            }
            
            case TravelDeeplinkData deeplinkData:
            {
                // A failed entry check has already shown its own popup. On success the leave
                // intent is recorded, the link is handed to the deep link service, and the travel
                // state is popped.
                if (CheckEntryRequirements(deeplinkData.Data))
                {
                    LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.travel_fashion);
                    Services.DeepLinkingService.ProcessDeepLinkAsync(deeplinkData.Data.Link, true);
                    Services.GameStateManager.PopExact<State_Travel>();
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// Starts verification only for an unverified user while the verification display setting is
    /// on; otherwise the press does nothing.
    /// </summary>
    public static void OnAgeVerifyPressed()
    {
        bool displaySetting = AgeVerificationData.ShouldDisplay();
        if (!Services.User.IsAgeVerified && displaySetting)
        {
            AgeVerificationHandler.DeeplinkStartAgeVerification();
        }
    }
    
    /* favourites */

    private void OnFavouritePressed()
    {
        void ShowFeedback(LocalisationKey key)
        {
            Panel_Overlay.FeedbackData feedbackData = Panel_Overlay.FeedbackData.Create();
            feedbackData.SetText(key.Localise());
            feedbackData.SetSprite(Panel.DetailsPanel.GetSprite("icon_favourite_y"), Color.white);
            feedbackData.SetTransform(null);
            feedbackData.SetAnimationSettings(.25f, 0.25f);
            feedbackData.Display();
        }

        // Favourites apply only in the Friends state and only to plain spot entries.
        // ToggleFavourite reports whether anything changed, and the out value gives the new state
        // for the button and feedback text.
        if (StateData.State == TravelStateData.eTravelState.Friends)
        {
            if (CurrentSelection is TravelSpotData entry)
            {
                if (FavouritesManager.ToggleFavourite(entry.Data.OwnerId, entry.Data.AreaId, out bool isFavourite))
                {
                    Panel.DetailsPanel.SetFavouriteButton(isFavourite);
                    ShowFeedback(isFavourite ? LocalisationKeys.TravelAddFavourite : LocalisationKeys.TravelRemoveFavourite);
                }
            }
        }
    }
    #endregion
    
    #region Navigation Callbacks
    
    /// <summary>
    /// Any in-flight travel web request is cancelled before the owner's back callback runs; leaving
    /// the screen is left to that callback.
    /// </summary>
    private void OnBackPressed()
    {
        if (Services.TravelManager.WebRequestActive)
        {
            Services.TravelManager.CancelCurrentRequest();
        }
        
        StateData.OnBackPressed.AttemptInvoke();
    }

    /// <summary>
    /// Does nothing for a null space. It reports the last search with the joined area, builds join
    /// data with the menu context for the current state, records the travel leave intent and pushes
    /// the traveling state.
    /// </summary>
    private void JoinArea(SpaceInfoDataObject spaceInfo)
    {
        TravelIntentUtils.Context TravelStateToTravelContext(TravelStateData.eTravelState state)
        {
            switch (state)
            {
                case TravelStateData.eTravelState.Social:
                    return TravelIntentUtils.Context.travel_menu_social_spots;
                case TravelStateData.eTravelState.Jobs:
                    return TravelIntentUtils.Context.travel_menu_jobs;
                case TravelStateData.eTravelState.Games:
                    return TravelIntentUtils.Context.travel_menu_games;
                case TravelStateData.eTravelState.MyApartments:
                    return TravelIntentUtils.Context.travel_menu_my_apartments;
                case TravelStateData.eTravelState.Subscription:
                    return TravelIntentUtils.Context.travel_menu_vip;
                case TravelStateData.eTravelState.Friends:
                    return TravelIntentUtils.Context.travel_menu_friends_apartments;
                case TravelStateData.eTravelState.UserSearch:
                    return TravelIntentUtils.Context.travel_menu_search_apartments;
                default:
                    return TravelIntentUtils.Context.unknown;
            }
        }

        if (spaceInfo != null)
        {
            if (!string.IsNullOrWhiteSpace(LastSearch))
            {
                new SpacesTravelSearchUsed(LastSearch, spaceInfo.AreaId, spaceInfo.ScenePath).Send();
            }
            
            // The owner id is sent only when positive; zero or a negative owner is sent as null.
            var spaceJoinData = new State_BeginTraveling.SceneJoinData()
            {
                AreaId = spaceInfo.AreaId,
                OwnerId = spaceInfo.OwnerId > 0 ? spaceInfo.OwnerId.ToString() : null,
                SpaceType = spaceInfo.SpaceType,
                TravelIntentContext = TravelStateToTravelContext(StateData.State),
                ActiveTravelUIState = StateData.State
            };
            
            LogService.Log($"State Travel Spot - AreaID:{spaceInfo.AreaId} SocialTitle:{spaceInfo.SocialTitle} Title:{spaceInfo.Title} NumberOfVisits:{spaceInfo.NumberOfVisits}");
            LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.travel);
            State_BeginTraveling.PushNew(spaceJoinData);
        }
    }
    #endregion
    
    
    #region Section Gating

    /// <summary>
    /// Returns true when the space is restricted and a confirmation popup has been shown; callers
    /// have to stop then. The onEnter action runs only if the user presses Enter in that popup.
    /// </summary>
    public static bool CheckModerationRequirements(SpaceInfoDataObject spaceInfo, Action<SpaceInfoDataObject> onEnter)
    {
        var moderationData = spaceInfo.HeaderData.Moderation;
        if (moderationData != null && moderationData.IsRestricted)
        {
            string localisedString = spaceInfo.HeaderData.Moderation.DescriptionLocalisation();
            PopupData popupData = PopupDataFactory.GetMessage(null, localisedString, LocalisationKeys.Enter,
                () => { onEnter(spaceInfo); }, LocalisationKeys.Cancel, autoDismiss: true);

            popupData.VisualStyle = PopupData.Style.eTheme.White;
            popupData.TopData = null;
            popupData.AutoDismiss = true;
            popupData.PreferedWidth = 900.0f;
            popupData.PreferedHeight = 590.0f;

            PopupController.Show(popupData);

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Confirms age verification state exists and should display.
    /// </summary>
    /// <returns>true when the CTA prompt should be displayed</returns>
    public static bool CheckAgeVerificationRequirements(SpaceInfoDataObject spaceData)
    {
        // The result is true whenever the space is age gated and the user is unverified, whatever
        // the display setting; that setting only picks between a verification prompt and a plain
        // OK message. The denied-access metric is sent first, and the prompt metric records the
        // user's choice when the popup is answered.
        bool hasAgeRestriction = spaceData.HeaderData.Gating.HasAgeGating;
        bool displaySetting = AgeVerificationData.ShouldDisplay();
        bool playerAge = Services.User.IsAgeVerified;

        if (hasAgeRestriction && !playerAge)
        {
            new AgeVerifiedSceneAccess(spaceData, false).Send();
            
            AgeVerificationPrompt metric = new AgeVerificationPrompt(spaceData, LifeClient.EnterSceneTravelRoute);
            if (displaySetting)
            {
                AreaGating.DisplayAgeRestrictedPrompt(() =>
                {
                    metric.SetAction(true).Send();
                    AgeVerificationHandler.DeeplinkStartAgeVerification();
                }, 
                    () => { metric.SetAction(false).Send(); });
            }
            else
            {
                PopupController.ShowMessage(PopupDataFactory.eButtonType.OK,
                    string.Empty,
                    LocalisationKeys.AgeRestrictedArea, 
                    () => { metric.SetAction(false).Send(); });
            }
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// One specific link is checked against fashion availability: when that feature is unavailable
    /// its own popup is shown and false blocks the link. Every other link passes.
    /// </summary>
    private static bool CheckEntryRequirements(DeepLinkTravelGameData data)
    {
        if (data.Link == "avakinlife://fashion")
        {
            FashionManager.Availability availability = FashionManager.IsEnabled();
            if (!availability.Enabled)
            {
                Services.FashionManager.GenerateAvailabilityPopup(availability);
                return false;
            }   
        }
        
        return true;
    }
    
    #endregion

    #region Friends List

    /// <summary>
    /// The previously open friend is marked collapsed, but the rows are rebuilt only after this
    /// friend's apartment details load. On success the row expands, the scroller reloads at the
    /// friend's row, and a frame later the first apartment is selected. When loading fails, nothing
    /// further is done.
    /// </summary>
    private async UniTask OpenFriendsApartments(TravelFriendData data)
    {
        if (CurrentFriendSelected != null)
        {
            CurrentFriendSelected.IsShowing = false;
        }

        CurrentFriendSelected = data;
        if (await data.GetApartmentDetails())
        {
            data.IsShowing = true;
            SetupCellList(false);
            
            int index = CellData.FindIndex(x => x == data);
            Panel.ReloadToIndex(GARRAREXAbstractScrollData.CastToInterface(CellData), index);

            await UniTask.DelayFrame(1);
            
            OnCellPressed(data.GetFirstEntry());
        }
    }

    /// <summary>
    /// A tooltip appears only when the details panel holds moderation data, has a lock button and
    /// produces non-empty tooltip text; each missing piece silently ends the press.
    /// </summary>
    private void OnLockedPressed()
    {
        if (!Panel.DetailsPanel.HasModerationData)
        {
            return;
        }
        
        RectTransform lockButton = Panel.DetailsPanel.LockButtonRect;
        if (lockButton == null)
        {
            return;
        }

        string localisedText = Panel.DetailsPanel.ModerationData.ToolTipLocalisation();
        if (string.IsNullOrEmpty(localisedText))
        {
            return;
        }
        
        Panel_TextTooltip.Spawn(lockButton, Panel, string.Empty, localisedText);
    }

    #endregion
    
    /// <summary>
    /// Only the Social and MyApartments states have a launch placement; the placement is shown
    /// without first checking that it has items.
    /// </summary>
    private void ProcessOnDemandPlacement()
    { 
        switch (StateData.State)
        {
            case TravelStateData.eTravelState.Social:
                Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Travel_Social_Launch, validateHasItems: false);
                break;
            case TravelStateData.eTravelState.MyApartments:
                Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.Travel_Own_Launch, validateHasItems: false);
                break;
        }
    }
   
   
    #region Data Lists

    /// <summary>
    /// Row backgrounds used by OnCellCreated: Blue for quickjoin spots, Grey for everything else.
    /// </summary>
    private static readonly Color Grey = new Color(0.13f, 0.13f, 0.13f);
    private static readonly Color Blue = new Color(0.13f, 0.23f, 0.33f);
    #endregion
}
