/*
 * Runs the open-apartments travel menu: on enter it pushes a panel, wires the panel's callbacks to
 * handlers here, and loads the Featured list, the Top 20 list when Featured is disabled in config,
 * or a public apartment list when a path was attached. Each category handler sets
 * m_CurrentCategory, usually resets m_CurrentFilter to Rating, shows a spinner and asks
 * TravelManager for data. Its asynchronous callback copies the response into a list for SetData
 * and a panel Initialise method, or shows the error message. Category and filter are shared state
 * that filter, enter, back and join handlers read. Public apartments are paged, and the previous
 * page number is kept so an empty page can be rolled back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using Assets.Scripts.UI.Data;
using Assets.Scripts.UI.Data.SpaceInfoRequests;
using Cysharp.Text;
using JsonFx.Json;
using GARRAREX;
using static GARRAREX.LocalisationKeys;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Travel;
using UnityEngine;
using ApplicationBackHandler = GARRAREX.ApplicationBackHandler;

/// <summary>
/// Extends State_TravelBase, which supplies the selection (m_CurrentSelectedData, ClearSelection),
/// the stored list (SetData, m_Data) and the default back, enter and cell behaviour that the
/// overrides here build on.
/// </summary>
public class State_TravelOpen : State_TravelBase
{
  private const string IdKey = "State_TravelOpen";
  private const int ElementsPerPage = 20;
  private const int Top20Limit = 20;
  /// <summary>
  /// Challenge key that OnJoinScene completes once, after a join from the Top 20 list sorted by
  /// Rating.
  /// </summary>
  private const string AchievementKey = "Life_CreamOfTheCrop";

  /// <summary>
  /// Active list. It picks the scene-enter route in OnEnterPressed, what Back does, which fetch a
  /// filter change repeats, and whether a Top 20 response is still wanted.
  /// </summary>
  private State_TravelOpen.CategoryType m_CurrentCategory = State_TravelOpen.CategoryType.Featured;
  private Panel_TravelOpen m_Panel;
  private Panel_Popup m_Popup;
  /// <summary>
  /// Sort key. Its enum name, taken through ToString, is sent in the Top 20 and public apartment
  /// requests, so renaming a FilterType member changes the request.
  /// </summary>
  private State_TravelOpen.FilterType m_CurrentFilter = State_TravelOpen.FilterType.Rating;
  /// <summary>
  /// Filled by AttachData, which must run before OnEnter because OnEnter reads Featured.Enabled
  /// from it.
  /// </summary>
  private GARRAREX.ConfigurationClasses.Travel.OpenApartments_ m_OpenApartmentsData;
  /// <summary>
  /// Area path of the public apartment list to fetch. If it is non-empty at OnEnter, the state
  /// opens straight on that list instead of Featured.
  /// </summary>
  private string m_PublicApartmentPath = string.Empty;
  private int m_CurrentPageNumber;
  private int m_PreviousPageNumber;
  /// <summary>
  /// int.MaxValue means no last page is known yet. It is lowered only when a page comes back with
  /// NoAreasFound.
  /// </summary>
  private int m_MaxPageNumber = int.MaxValue;

  /// <summary>
  /// Reads the Travel configuration and keeps its OpenApartments block. A string in the travel
  /// data's ExtraData is stored as the public apartment path, so OnEnter deep-links to it. Null
  /// travel data or a non-string ExtraData leaves the path as it was.
  /// </summary>
  public override void AttachData(object obj)
  {
    base.AttachData(obj);
    GARRAREX.ConfigurationClasses.Travel travelConfig;
    Services.Configuration.GetValue<GARRAREX.ConfigurationClasses.Travel>("Travel", out travelConfig);
    this.m_OpenApartmentsData = travelConfig.OpenApartments;
    if (this.m_TravelData == null || !(this.m_TravelData.ExtraData is string extraData))
      return;
    this.m_PublicApartmentPath = extraData;
  }

  public State_TravelOpen() => this.Id = IdKey;

  /// <summary>
  /// Every panel callback is wired before the first fetch starts, so the panel can call back into
  /// this state while the first list is still loading.
  /// </summary>
  protected override void OnEnter()
  {
    this.m_Panel = UIManager.Push<Panel_TravelOpen>(showType: eShowType.SHOW, letterboxStyle: eLetterboxStyle.NONE, panelRef: "");
    this.m_Panel.OnBackPressed = new System.Action(this.OnBackPressed);
    this.m_Panel.OnEnterPressed = new System.Action(this.OnEnterPressed);
    this.m_Panel.OnVerifyAgePressed = new System.Action(this.OnVerifyAgePressed);
    this.m_Panel.OnFeaturedPressed = new System.Action(this.OnFeaturedPressed);
    this.m_Panel.OnTop20Pressed = new System.Action(this.OnTop20Pressed);
    this.m_Panel.OnTop20_18PlusPressed = new System.Action(this.OnTop20_18PlusPressed);
    this.m_Panel.OnFilterPressed = new System.Action<State_TravelOpen.FilterType>(this.OnFilterPressed);
    this.m_Panel.OnPublicPressed = new System.Action(this.OnPublicPressed);
    this.m_Panel.OnHistoryPressed = new System.Action(this.OnHistoryPressed);
    this.m_Panel.OnFavouritesPressed = new System.Action(this.OnFavouritesPressed);
    this.m_Panel.OnQuickJoinPressed = new System.Action(this.OnQuickJoinPressed);
    this.m_Panel.OnCellSelected = s => this.OnCellSelected(s);
    this.m_Panel.OnPageLeftPressed = new System.Action(this.OnPageLeftPressed);
    this.m_Panel.OnPageRightPressed = new System.Action(this.OnPageRightPressed);
    this.m_Panel.OnFavouriteSelected = new System.Action(this.OnFavouriteSelected);
    this.m_Panel.OnFavouriteCellPressed = new Action<TravelInfoDataObject>(this.OnFavouriteCellPressed);
    // With no attached path, the opening list depends on config: Featured when it is enabled,
    // otherwise the Featured tab is switched off and Top 20 is loaded.
    if (string.IsNullOrEmpty(this.m_PublicApartmentPath))
    {
      if (this.m_OpenApartmentsData.Featured.Enabled)
      {
        this.m_Panel.SetActiveCategory(State_TravelOpen.CategoryType.Featured, true);
        this.OnFeaturedPressed();
      }
      else
      {
        this.m_Panel.SetActiveCategory(State_TravelOpen.CategoryType.Featured, false);
        this.OnTop20Pressed();
      }
    }
    else
      this.DeeplinkToPublicItem();
    // The 18+ tab is marked inactive on every entry, whichever list was opened above.
    this.m_Panel.SetActiveCategory(State_TravelOpen.CategoryType.Top20_18Plus, false);
    // The enter button starts in its plain state until OnCellSelected picks a cell with age
    // gating.
    this.m_Panel.SetEnterOrVerifyButton(true, true);
    // Routes the device back action to OnBackPressed, keyed on the panel's gameObject. OnExit
    // deregisters with the same key.
    Services.ApplicationBackHandler.RegisterBackDelegate(this.m_Panel.gameObject, new ApplicationBackHandler.OnBackPressedDelegate(this.OnBackPressed));
    Services.NUXManager.OpenNUX(NUXManager.eActiveProgression.Travel_OpenApartments);
    // Ducking is paired: OnExit and OnSuspend un-duck, and OnResume ducks again.
    Services.AudioManager.DuckMusicAndAmbient(this);
  }

  /// <summary>
  /// The null check lets the state exit cleanly even if OnEnter never created the panel.
  /// </summary>
  protected override void OnExit()
  {
    base.OnExit();
    if (this.m_Panel != null)
    {
      Services.ApplicationBackHandler.DeregisterBackDelegate(this.m_Panel.gameObject);
      UIManager.Pop(this.m_Panel);
    }
    Services.AudioManager.UnDuckMusicAndAmbient(this);
  }

  /// <summary>
  /// Resume and suspend only show or hide the panel. It stays pushed, and its list and page state
  /// are kept.
  /// </summary>
  protected override void OnResume()
  {
    this.m_Panel.Show();
    Services.AudioManager.DuckMusicAndAmbient(this);
  }

  protected override void OnSuspend()
  {
    this.m_Panel.Hide();
    Services.AudioManager.UnDuckMusicAndAmbient(this);
  }

  protected override TravelScrollItem GetCell(TravelInfoDataObject data) => this.m_Panel.GetCell(data);

  /// <summary>
  /// Sends the next public apartment request from offset 0, with no known last page. Called
  /// whenever a new public apartment listing starts: a filter change, picking a public item, or a
  /// deep link.
  /// </summary>
  private void ResetPageNumbers()
  {
    this.m_CurrentPageNumber = 0;
    this.m_PreviousPageNumber = 0;
    this.m_MaxPageNumber = int.MaxValue;
  }

  /// <summary>
  /// Inside a public apartment list, Back returns to the list of public items that was drilled
  /// into, not out of the state.
  /// </summary>
  protected override void OnBackPressed()
  {
    if (this.m_CurrentCategory != State_TravelOpen.CategoryType.PublicApartments)
    {
      base.OnBackPressed();
    }
    else
    {
      this.OnPublicPressed();
    }
  }

  /// <summary>
  /// After the base accepts the selection, sets the enter/verify button from the space's age
  /// gating. Because | binds tighter than ||, the first argument is !gated || (!ShouldDisplay |
  /// verified). Example: gated, ShouldDisplay false, not verified gives (true, false). Gated,
  /// ShouldDisplay true, not verified gives (false, false).
  /// </summary>
  protected override bool OnCellSelected(TravelScrollItem selectedCell)
  {
    bool isSelected = base.OnCellSelected(selectedCell);
    if (!isSelected)
      return false;
    SpaceInfoDataObject spaceInfoDataObject = selectedCell.ItemData.GetAs<SpaceInfoDataObject>();
    if (spaceInfoDataObject != null && spaceInfoDataObject.HeaderData != null)
    {
      bool hasAgeGating = spaceInfoDataObject.HeaderData.Gating.HasAgeGating;
      bool shouldDisplay = AgeVerificationData.ShouldDisplay();
      bool isAgeVerified = User.IsAgeVerified;
      this.m_Panel.SetEnterOrVerifyButton(!hasAgeGating || !shouldDisplay | isAgeVerified, !hasAgeGating | isAgeVerified);
    }
    else
      this.m_Panel.SetEnterOrVerifyButton(true, true);
    // Reached only when the base accepted the selection, so the panel highlights the data the base
    // just stored.
    this.m_Panel.UpdateSelectedCell(this.m_CurrentSelectedData);
    return true;
  }

  /// <summary>
  /// Records which list the scene was entered from, then lets the base do the travel. PublicItems
  /// is the exception: entering drills into that item's public apartment list and returns without
  /// calling the base.
  /// </summary>
  protected override void OnEnterPressed()
  {
    switch (this.m_CurrentCategory)
    {
      case State_TravelOpen.CategoryType.Featured:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Open_Featured;
        break;
      case State_TravelOpen.CategoryType.Top20:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Open_Top20;
        break;
      case State_TravelOpen.CategoryType.Favourite:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Open_Favourites;
        break;
      case State_TravelOpen.CategoryType.PublicItems:
        this.OnPublicApartmentPressed();
        return;
      case State_TravelOpen.CategoryType.PublicApartments:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Open_Public;
        break;
      case State_TravelOpen.CategoryType.History:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Open_History;
        break;
      case State_TravelOpen.CategoryType.Top20_18Plus:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Open_Top20_18Plus;
        break;
      default:
        LifeClient.EnterSceneTravelRoute = LifeClient.eSceneEnterRoute.Unknown;
        break;
    }
    base.OnEnterPressed();
  }

  /// <summary>
  /// Always reports the open-apartments travel menu as the context, whatever the category.
  /// </summary>
  protected override TravelIntentUtils.Context? GetTravelIntentContext()
  {
    TravelIntentUtils.Context? travelIntentContext = new TravelIntentUtils.Context?();
    TravelIntentUtils.Context context = TravelIntentUtils.Context.travel_menu_open_apartments;
    travelIntentContext = new TravelIntentUtils.Context?(context);
    return travelIntentContext;
  }

  /// <summary>
  /// Completes the challenge only for a join from Top20 (not Top20_18Plus) under the Rating filter,
  /// and only if it is not already complete.
  /// </summary>
  protected override void OnJoinScene()
  {
    if (this.m_CurrentCategory != State_TravelOpen.CategoryType.Top20 || this.m_CurrentFilter != State_TravelOpen.FilterType.Rating || Brivator.Hub.IsChallengeComplete(AchievementKey))
      return;
    Brivator.Hub.CompleteChallenge(AchievementKey, false);
  }

  private void OnFeaturedPressed()
  {
    this.ClearSelection();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.Featured;
    this.m_CurrentFilter = State_TravelOpen.FilterType.Rating;
    this.RetrieveFeaturedData();
  }

  /// <summary>
  /// The loading popup opened here must be popped by OnFeaturedLoaded. When the featured_apartments
  /// config value exists, it is URL-decoded and parsed as a JSON array of objects. The existing
  /// list is cleared first so repeat visits do not duplicate entries. Entries whose Deserialise
  /// returns false are skipped. If parsing throws, the error is logged and whatever entries were
  /// added before the throw are kept.
  /// </summary>
  private void RetrieveFeaturedData()
  {
    this.m_Panel.ToggleLoadingSpinner(true);
    this.m_Panel.ToggleMessage(false);
    this.m_Panel.EmptyList();
    this.m_Popup = PopupController.ShowLoading(GARRAREX.LocalisationKeys.PleaseWait.Localise(), GARRAREX.LocalisationKeys.SfsWaitRequestRoomList.Localise());
    if (Services.Configuration.GetValue<string>("featured_apartments", out string featuredJson))
    {
      featuredJson = WebUtility.UrlDecode(featuredJson);
      this.m_OpenApartmentsData.FeaturedApartmentsInfo.Clear();
      LogService.Log("State_TravelOpen", ZString.Format<string>("Featured Apartments JSON blob: {0}", featuredJson));
      try
      {
        foreach (System.Collections.Generic.Dictionary<string, object> d in JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>[]>(featuredJson))
        {
          SceneTravelApartmentData apartmentData = new SceneTravelApartmentData();
          if (apartmentData.Deserialise(d))
            this.m_OpenApartmentsData.FeaturedApartmentsInfo.Add(apartmentData);
        }
      }
      catch (Exception ex)
      {
        LogService.LogError("State_TravelOpen", ZString.Format<string, string>("Featured Apartments JSON ( {0} ) deserialised exception: {1}", featuredJson, ex.ToString()));
      }
    }
    // When the config key is missing, this is the list already present in the configuration block.
    List<SceneTravelApartmentData> fullyFeaturedApartmentsInfo = this.m_OpenApartmentsData.FeaturedApartmentsInfo;
    // The id array has one slot per entry, and a null entry leaves its slot at 0.
    int[] apartmentIds = new int[fullyFeaturedApartmentsInfo.Count];
    for (int index = 0; index < fullyFeaturedApartmentsInfo.Count; ++index)
    {
      SceneTravelApartmentData apartmentData = fullyFeaturedApartmentsInfo[index];
      if (apartmentData != null)
        apartmentIds[index] = apartmentData.Id;
    }
    GARRAREX.Services.TravelManager.GetPublicApartments(new UnityEngine.Events.UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse>(this.OnFeaturedLoaded), apartmentIds);
  }

  /// <summary>
  /// Builds a map from apartment id to its UpdatedBefore cutoff, parsed with the en-GB culture so
  /// slash dates are read day first. Entries whose value is empty or fails to parse are logged and
  /// left out of the map, so their apartments are filtered out below.
  /// </summary>
  private void OnFeaturedLoaded(SpaceInfoDataRequest.SpaceInfoDataResponse response)
  {
    UIManager.Pop(this.m_Popup);
    this.m_Panel.ToggleLoadingSpinner(false);
    Dictionary<int, DateTime> dictionary = new Dictionary<int, DateTime>(this.m_OpenApartmentsData.FeaturedApartmentsInfo.Count);
    CultureInfo provider = new CultureInfo("en-GB");
    string format = "Please use a standard `en-GB` formatted date. ie. \"14 August 2023 15:03:42\" or \"13/4/2023\"";
    foreach (SceneTravelApartmentData apartmentsInfo in this.m_OpenApartmentsData.FeaturedApartmentsInfo)
    {
      if (string.IsNullOrEmpty(apartmentsInfo.UpdatedBefore))
      {
        LogService.LogError(ZString.Format<string>("UpdatedBefore value is null or empty. {0}", format));
      }
      else
      {
        DateTime result;
        if (!DateTime.TryParse(apartmentsInfo.UpdatedBefore, provider, DateTimeStyles.None, out result))
          LogService.LogError(ZString.Format<string, string>("UpdatedBefore value could not be parsed into a DateTime. Value: \"{0}\", {1}", apartmentsInfo.UpdatedBefore, format));
        else
          dictionary.Add(apartmentsInfo.Id, result);
      }
    }
    // Ok and NoFavourites are both handled as success. Unknown switches off the Featured tab and
    // falls back to Top 20, and any other status shows the error message.
    switch (response.Status)
    {
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.Ok:
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.NoFavourites:
        List<TravelInfoDataObject> data = new List<TravelInfoDataObject>();
        foreach (SpaceInfoDataObject travelInfoDataObject in response.SpaceInfo)
        {
          // Keeps a space only if its area has a cutoff and was last updated at or before it. An
          // update exactly at the cutoff is kept.
          if (dictionary.ContainsKey(travelInfoDataObject.AreaId) && travelInfoDataObject.Area.lastUpdated <= dictionary[travelInfoDataObject.AreaId])
            data.Add(travelInfoDataObject);
        }
        this.SetData(data);
        this.m_Panel.InitialiseFeatured(data);
        break;
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.Unknown:
        this.m_Panel.SetActiveCategory(State_TravelOpen.CategoryType.Featured, false);
        this.OnTop20Pressed();
        break;
      default:
        this.OnSFSSceneListFailure();
        break;
    }
  }

  private void OnTop20Pressed()
  {
    this.ClearSelection();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.Top20;
    this.m_CurrentFilter = State_TravelOpen.FilterType.Rating;
    this.RetrieveTop20Data();
  }

  /// <summary>
  /// Fetches up to 20 entries sorted by the current filter. The 18+ variant makes the same call
  /// with the final flag set to true, and both share OnTop20Loaded.
  /// </summary>
  private void RetrieveTop20Data()
  {
    this.m_Panel.ToggleLoadingSpinner(true);
    this.m_Panel.ToggleMessage(false);
    GARRAREX.Services.TravelManager.GetTop20Apartments(new UnityEngine.Events.UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse>(this.OnTop20Loaded), this.m_CurrentFilter.ToString(), 20, false);
  }

  /// <summary>
  /// The spinner is cleared first. A response is then dropped if the user has since switched to a
  /// category other than either Top 20 list, so a late reply cannot overwrite another list.
  /// </summary>
  private void OnTop20Loaded(SpaceInfoDataRequest.SpaceInfoDataResponse response)
  {
    this.m_Panel.ToggleLoadingSpinner(false);
    if (this.m_CurrentCategory != State_TravelOpen.CategoryType.Top20 && this.m_CurrentCategory != State_TravelOpen.CategoryType.Top20_18Plus)
      return;
    this.m_Panel.HideNoFavourites();
    switch (response.Status)
    {
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.Ok:
        List<TravelInfoDataObject> data = new List<TravelInfoDataObject>();
        using (List<SpaceInfoDataObject>.Enumerator enumerator = response.SpaceInfo.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            SpaceInfoDataObject current = enumerator.Current;
            data.Add(current);
          }
        }
        this.SetData(data);
        // The category is passed along because the same callback fills both the normal and the 18+
        // Top 20 lists.
        this.m_Panel.InitialiseTop20(data, this.m_CurrentCategory, this.m_CurrentFilter);
        break;
      default:
        this.OnSFSSceneListFailure();
        break;
    }
  }

  /// <summary>
  /// Refetches only for the lists that take a sort key. For Featured, Favourite, History and
  /// PublicItems the filter is stored and the selection cleared, with no new request. Public
  /// apartments restart at page 0.
  /// </summary>
  private void OnFilterPressed(State_TravelOpen.FilterType type)
  {
    this.ClearSelection();
    this.m_CurrentFilter = type;
    switch (this.m_CurrentCategory)
    {
      case State_TravelOpen.CategoryType.Top20:
        this.RetrieveTop20Data();
        break;
      case State_TravelOpen.CategoryType.PublicApartments:
        this.ResetPageNumbers();
        this.RetrievePublicApartments();
        break;
      case State_TravelOpen.CategoryType.Top20_18Plus:
        this.RetrieveTop20_18PlusData();
        break;
    }
  }

  /// <summary>
  /// The loading popup opened here is popped in OnFavouritesLoaded.
  /// </summary>
  private void OnFavouritesPressed()
  {
    this.ClearSelection();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.Favourite;
    this.m_Panel.ToggleLoadingSpinner(true);
    this.m_Panel.ToggleMessage(false);
    this.m_Panel.EmptyList();
    this.m_Popup = PopupController.ShowLoading(GARRAREX.LocalisationKeys.PleaseWait.Localise(), GARRAREX.LocalisationKeys.SfsWaitRequestRoomList.Localise());
    GARRAREX.Services.TravelManager.GetFavouriteApartments(new UnityEngine.Events.UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse>(this.OnFavouritesLoaded));
  }

  private void OnFavouritesLoaded(SpaceInfoDataRequest.SpaceInfoDataResponse response)
  {
    UIManager.Pop(this.m_Popup);
    this.m_Panel.ToggleLoadingSpinner(false);
    switch (response.Status)
    {
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.Ok:
        List<TravelInfoDataObject> data = new List<TravelInfoDataObject>();
        using (List<SpaceInfoDataObject>.Enumerator enumerator = response.SpaceInfo.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            SpaceInfoDataObject current = enumerator.Current;
            data.Add(current);
          }
        }
        this.SetData(data);
        this.m_Panel.InitialiseFavourites(data);
        break;
      // NoFavourites passes null so the panel can show its empty favourites state rather than an
      // error.
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.NoFavourites:
        this.m_Panel.InitialiseFavourites(null);
        break;
      default:
        this.OnSFSSceneListFailure();
        break;
    }
  }

  /// <summary>
  /// Builds the list synchronously from shop items whose area SpaceType is 0, with no request or
  /// spinner. Each item is wrapped with its shop ID as UID. The panel receives the stored list
  /// after SetData.
  /// </summary>
  private void OnPublicPressed()
  {
    this.m_Panel.ToggleMessage(false);
    this.ClearSelection();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.PublicItems;
    this.m_CurrentFilter = State_TravelOpen.FilterType.Rating;
    List<TravelInfoDataObject> data = new List<TravelInfoDataObject>();
    IEnumerator<ShopItem> itemEnumerator = Services.Shop.GetAreaShopItemEnumerator();
    while (itemEnumerator.MoveNext())
    {
      ShopItem current = itemEnumerator.Current;
      if (current != null && current.AreaParams.SpaceType == 0)
      {
        OpenSpaceInfoDataObject travelInfoDataObject = new OpenSpaceInfoDataObject();
        travelInfoDataObject.SetUID(current.ID);
        travelInfoDataObject.SetAreaShopItem(current);
        data.Add(travelInfoDataObject);
      }
    }
    this.SetData(data);
    this.m_Panel.InitialisePublicItems(this.m_Data);
  }

  /// <summary>
  /// Needs a selected public item. Its shop item's area path becomes the path for the paged
  /// apartment requests.
  /// </summary>
  private void OnPublicApartmentPressed()
  {
    this.ResetPageNumbers();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.PublicApartments;
    this.m_PublicApartmentPath = this.m_CurrentSelectedData.GetAs<OpenSpaceInfoDataObject>().AreaShopItem.AreaParams.AreaPath;
    this.RetrievePublicApartments();
  }

  /// <summary>
  /// Uses the path stored by AttachData.
  /// </summary>
  private void DeeplinkToPublicItem()
  {
    this.ResetPageNumbers();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.PublicApartments;
    this.RetrievePublicApartments();
  }

  /// <summary>
  /// Requests a page of 20 starting at page × 20. For example, page 2 asks for entries from offset
  /// 40.
  /// </summary>
  private void RetrievePublicApartments()
  {
    this.m_Panel.ToggleLoadingSpinner(true);
    this.m_Panel.ToggleMessage(false);
    GARRAREX.Services.TravelManager.GetCustomApartment(new UnityEngine.Events.UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse>(this.OnPublicApartmentsLoaded), this.m_PublicApartmentPath, this.m_CurrentFilter.ToString(), 20, this.m_CurrentPageNumber * 20);
  }

  /// <summary>
  /// On Ok, the page replaces the list, and the panel gets the current page and the known maximum,
  /// which is int.MaxValue until an empty page is hit.
  /// </summary>
  private void OnPublicApartmentsLoaded(SpaceInfoDataRequest.SpaceInfoDataResponse response)
  {
    this.m_Panel.ToggleLoadingSpinner(false);
    switch (response.Status)
    {
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.Ok:
        List<TravelInfoDataObject> data = new List<TravelInfoDataObject>();
        using (List<SpaceInfoDataObject>.Enumerator enumerator = response.SpaceInfo.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            SpaceInfoDataObject current = enumerator.Current;
            data.Add(current);
          }
        }
        this.SetData(data);
        this.m_Panel.InitialisePublicApartments(this.m_Data, this.m_CurrentPageNumber, this.m_MaxPageNumber, this.m_CurrentFilter);
        break;
      // A page past the end returns the numbers to the last good page. Example: from page 2, Right
      // asks for page 3, which is not found, so current and max both become 2. The previous list
      // stays on screen.
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.NoAreasFound:
        FriendShared.DisplayPopup(PopupDataFactory.eButtonType.OK, Brivator.Localisation.GetText("SFSNoAreasFoundError"));
        this.m_CurrentPageNumber = this.m_PreviousPageNumber;
        this.m_MaxPageNumber = this.m_PreviousPageNumber;
        this.m_Panel.TogglePageButtons(true, this.m_CurrentPageNumber, this.m_MaxPageNumber);
        break;
      default:
        this.OnSFSSceneListFailure();
        break;
    }
  }

  /// <summary>
  /// The loading popup opened here is popped in OnHistoryLoaded.
  /// </summary>
  private void OnHistoryPressed()
  {
    this.ClearSelection();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.History;
    this.m_Panel.ToggleLoadingSpinner(true);
    this.m_Panel.ToggleMessage(false);
    this.m_Panel.EmptyList();
    this.m_Popup = PopupController.ShowLoading(GARRAREX.LocalisationKeys.PleaseWait.Localise(), GARRAREX.LocalisationKeys.SfsWaitRequestRoomList.Localise());
    GARRAREX.Services.TravelManager.GetHistoryApartments(new UnityEngine.Events.UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse>(this.OnHistoryLoaded));
  }

  private void OnHistoryLoaded(SpaceInfoDataRequest.SpaceInfoDataResponse response)
  {
    UIManager.Pop(this.m_Popup);
    this.m_Panel.ToggleLoadingSpinner(false);
    switch (response.Status)
    {
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.Ok:
        List<TravelInfoDataObject> data = new List<TravelInfoDataObject>();
        using (List<SpaceInfoDataObject>.Enumerator enumerator = response.SpaceInfo.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            SpaceInfoDataObject current = enumerator.Current;
            data.Add(current);
          }
        }
        this.SetData(data);
        this.m_Panel.InitialiseHistory(data);
        break;
      // NoAreasFound passes null, so an empty history is shown as an empty list, not an error.
      case Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.NoAreasFound:
        this.m_Panel.InitialiseHistory(null);
        break;
      default:
        this.OnSFSSceneListFailure();
        break;
    }
  }

  /// <summary>
  /// Stops at page 0, and records the page it leaves so a failed fetch can restore it.
  /// </summary>
  private void OnPageLeftPressed()
  {
    if (this.m_CurrentPageNumber <= 0)
      return;
    this.m_PreviousPageNumber = this.m_CurrentPageNumber;
    --this.m_CurrentPageNumber;
    this.RetrievePublicApartments();
  }

  /// <summary>
  /// Has no upper check here. The last page is only learned when the request returns NoAreasFound.
  /// </summary>
  private void OnPageRightPressed()
  {
    this.m_PreviousPageNumber = this.m_CurrentPageNumber;
    ++this.m_CurrentPageNumber;
    this.RetrievePublicApartments();
  }

  /// <summary>
  /// Does nothing without a selection. TravelToQuickJoin reads the selection as an
  /// OpenSpaceInfoDataObject to get its area path.
  /// </summary>
  private void OnQuickJoinPressed()
  {
    if (this.m_CurrentSelectedData == null)
      return;
    this.TravelToQuickJoin();
  }

  /// <summary>
  /// Sets the leave-area intention to travel before pushing the travel state with the quick_join
  /// context.
  /// </summary>
  private void TravelToQuickJoin()
  {
    LifeClient.LeaveAreaEvent.Set(LifeClient.LeaveAreaEvent.eIntention.travel);
    State_BeginTraveling.PushNew(new State_BeginTraveling.SceneJoinData()
    {
      AreaPath = this.m_CurrentSelectedData.GetAs<OpenSpaceInfoDataObject>().AreaShopItem.AreaParams.AreaPath,
      TravelIntentContext = new TravelIntentUtils.Context?(TravelIntentUtils.Context.quick_join)
    });
  }

  private void OnFavouriteCellPressed(TravelInfoDataObject data) => this.ToggleFavourite(data);

  private void OnFavouriteSelected() => this.ToggleFavourite(this.m_CurrentSelectedData);

  /// <summary>
  /// Removes the favourite if this owner and area pair already exists, otherwise adds it. It then
  /// refreshes the favourite icon on the matching cell, if that cell is currently built and is a
  /// SceneTravelScrollItem.
  /// </summary>
  private void ToggleFavourite(TravelInfoDataObject travelData)
  {
    if (travelData == null)
      return;
    SpaceInfoDataObject spaceInfoDataObject = travelData.GetAs<SpaceInfoDataObject>();
    if (GARRAREX.FavouritesManager.AlreadyExists(spaceInfoDataObject.OwnerId, spaceInfoDataObject.AreaId))
    {
      GARRAREX.FavouritesManager.DeleteFavourite(spaceInfoDataObject.OwnerId, spaceInfoDataObject.AreaId);
    }
    else
    {
      int ownerId = spaceInfoDataObject.OwnerId;
      int areaId = spaceInfoDataObject.AreaId;
      GARRAREX.FavouritesManager.AddFavourite(ownerId, areaId);
    }
    TravelScrollItem cell = this.m_Panel.GetCell(spaceInfoDataObject);
    if (cell == null)
      return;
    SceneTravelScrollItem sceneItem = cell.GetAs<SceneTravelScrollItem>();
    if (sceneItem == null)
      return;
    sceneItem.DisplayFavouriteIcon();
  }

  /// <summary>
  /// Shared failure path: puts the panel in its error state and shows the localised scene-list
  /// error text.
  /// </summary>
  private void OnSFSSceneListFailure()
  {
    this.m_Panel.InitialiseError();
    this.m_Panel.ToggleMessage(true, Brivator.Localisation.GetText("SFSSceneListError"));
  }

  private void OnTop20_18PlusPressed()
  {
    this.ClearSelection();
    this.m_CurrentCategory = State_TravelOpen.CategoryType.Top20_18Plus;
    this.m_CurrentFilter = State_TravelOpen.FilterType.Rating;
    this.RetrieveTop20_18PlusData();
  }

  private void RetrieveTop20_18PlusData()
  {
    this.m_Panel.ToggleLoadingSpinner(true);
    this.m_Panel.ToggleMessage(false);
    GARRAREX.Services.TravelManager.GetTop20Apartments(new UnityEngine.Events.UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse>(this.OnTop20Loaded), this.m_CurrentFilter.ToString(), 20, true);
  }

  /// <summary>
  /// None has no case in OnEnterPressed, so entering from it sets the Unknown route.
  /// </summary>
  public enum CategoryType
  {
    None,
    Top20,
    Favourite,
    PublicItems,
    PublicApartments,
    History,
    Featured,
    Top20_18Plus,
  }

  /// <summary>
  /// Member names are sent to the server through ToString.
  /// </summary>
  public enum FilterType
  {
    None,
    Recent,
    Rating,
  }
}
