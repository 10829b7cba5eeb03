/*
 * Lets the user search for another user's spaces by name, list the matches in a scroller and
 * travel to one. OnEnter pushes the search panel, hides the top bar, ducks music and ambient audio
 * and wires the panel's callbacks. OnSuspend and OnExit undo these, and OnResume restores them.
 * Each new non-empty search string starts a TravelManager request. The response is sorted, wrapped
 * into cell data and reloaded into the panel, and the first entry is selected, which fills the
 * details panel. CurrentSelection is shared by cell drawing, the details panel and the enter and
 * favourite actions. Enter and double-press pass age and moderation checks before JoinArea pushes
 * the travel state.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using JetBrains.Annotations;
using GARRAREX;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Data;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Travel;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_TravelUserSearch : State
{
    #region Variables

    /// <summary>
    /// Serves as the state Id, as the key for top bar visibility toggles and in the missing-panel
    /// error log.
    /// </summary>
    private const string IdKey = nameof(State_TravelUserSearch);
    /// <summary>
    /// Background colour applied to every cell as it is created.
    /// </summary>
    private static readonly Color Grey = new(0.13f, 0.13f, 0.13f);

    private Panel_TravelUserSearch Panel { get; set; }
    private TravelStateData StateData { get; set; }

    /// <summary>
    /// RawList holds every wrapped result of the latest response. CellData is the filtered copy
    /// handed to the scroller, and OnCellCreated indexes into it.
    /// </summary>
    private List<TravelSpotBase> RawList { get; set; }
    private List<TravelSpotBase> CellData { get; set; }

    /// <summary>
    /// Entry shown in the details panel, compared by reference; cleared on every new or empty
    /// search.
    /// </summary>
    private TravelSpotBase CurrentSelection { get; set; }

    /// <summary>
    /// Last non-empty string sent as a request, used to skip repeating the same search; reset to
    /// empty when the field is cleared.
    /// </summary>
    private string LastSearchedName { get; set; }

    #endregion Variables

    #region State Overrides

    public State_TravelUserSearch()
    {
        Id = IdKey;
    }

    /// <summary>
    /// A null argument keeps the current StateData, while a non-null object of another type sets it
    /// to null through the as cast.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj != null)
        {
            StateData = obj as TravelStateData;
        }
    }

    protected override void OnEnter()
    {
        UIManager.TopBarManager.ToggleVisiblity(Id, false);

        Panel = UIManager.Push<Panel_TravelUserSearch>(null, eShowType.SHOW, eLetterboxStyle.NONE, "", false);

        // Callbacks are assigned after the push because the panel instance only exists once
        // UIManager returns it.
        Panel.OnBackPressed = OnBackPressed;
        Panel.OnCellCreated = OnCellCreated;
        Panel.OnSearchChanged = OnSearchChanged;
        Panel.DetailsPanel.OnEnterAction = OnEnterPressed;
        // Age verification is handled by the static handler on State_TravelSocialSpots rather than
        // by this state.
        Panel.DetailsPanel.OnVerifyAction = State_TravelSocialSpots.OnAgeVerifyPressed;
        Panel.DetailsPanel.OnFavouriteAction = OnFavouritePressed;
        // The platform back action goes to the same handler as the panel's own back button.
        Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);

        // Ducking is keyed on this state and is undone in OnSuspend and OnExit.
        Services.AudioManager.DuckMusicAndAmbient(this);
    }

    protected override void OnExit()
    {
        UIManager.TopBarManager.ToggleVisiblity(Id, true);

        // Panel is only assigned in OnEnter, so the check guards an exit without a pushed panel.
        if (Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject, false);
            UIManager.Pop(Panel, true);
        }

        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }

    protected override void OnResume()
    {
        Panel?.Show(true);
        UIManager.TopBarManager.ToggleVisiblity(Id, false);
        Services.AudioManager.DuckMusicAndAmbient(this);
    }

    /// <summary>
    /// Hides the panel and gives back the top bar and audio while another state runs on top;
    /// OnResume reverses each step.
    /// </summary>
    protected override void OnSuspend()
    {
        Panel?.Hide(false, false);
        UIManager.TopBarManager.ToggleVisiblity(Id, true);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }

    #endregion State Overrides

    #region Enhanced Scroller Functions

    /// <summary>
    /// Replaces RawList with one TravelSpotData per response entry, each wired to the single and
    /// double press handlers, with capacity preset to the response size.
    /// </summary>
    private void GenerateData(List<Assets.Scripts.UI.Data.SpaceInfoDataObject> data)
    {
        RawList = new List<TravelSpotBase>(data.Count);

        foreach (var spaceData in data)
        {
            RawList.Add(new TravelSpotData(spaceData)
            {
                OnPressed = OnCellPressed, OnDoublePressed = OnCellDoublePressed
            });
        }
    }

    /// <summary>
    /// Builds a fresh CellData holding only TravelSpotData entries and logs any other type. On an
    /// empty RawList it returns false before touching CellData, so the previous CellData remains.
    /// Example: 3 raw entries, all TravelSpotData, give 3 cells and a true result.
    /// </summary>
    private bool SetupCellList(bool reloadList)
    {
        if (RawList.Count == 0)
        {
            return false;
        }

        CellData = new List<TravelSpotBase>(RawList.Count);

        foreach (TravelSpotBase rawData in RawList)
        {
            if (rawData is TravelSpotData)
            {
                CellData.Add(rawData);
            }
            else
            {
                LogService.LogWarning(ZString.Format("Unsupported type: {0}", rawData.GetType().Name));
            }
        }

        // Tell the scroller to reload now that we have a new amount of cells
        if (reloadList)
        {
            Panel.Reload(CellData.CastToInterface());
        }

        return CellData.Count > 0;
    }

    /// <summary>
    /// Called by the scroller with an index into CellData. Views that are not SocialSpotCell, or
    /// entries that are not TravelSpotData, are left unchanged.
    /// </summary>
    private void OnCellCreated(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        // get the cell as a custom component
        if (cell is SocialSpotCell socialCell)
        {
            // to increase performance, cache the reference of whether we are a dev or not
            bool devTools = User.DeveloperAccount;

            // ensure we are getting valid data
            if (CellData[index] is TravelSpotData data)
            {
                // some things are cosmetic only
                socialCell.name = data.Id;
                socialCell.Initialise(data);
                socialCell.SetApartmentText(data.Data, devTools);
                socialCell.LoadThumbnail(data.Data);
                // Selection highlight is reapplied here because a cell view can be created again
                // for the same entry, for example when it scrolls back into view.
                socialCell.SetSelected(CurrentSelection != null && CurrentSelection == data);
                socialCell.SetBgColour(Grey);
            }
        }
    }

    #endregion Enhanced Scroller Functions

    #region Details Panel Helpers

    /// <summary>
    /// A null spaceData empties the panel. Otherwise it fills image, text, counts, lock, age,
    /// access and favourite state, then sets the rating twice: once from the current area data and
    /// again when the web rating load calls back.
    /// </summary>
    private void InitialiseDetailPanel(Assets.Scripts.UI.Data.SpaceInfoDataObject spaceData)
    {
        var detailsPanel = Panel.DetailsPanel;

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
        detailsPanel.SetTitle(spaceData.Title);
        detailsPanel.SetDescription(spaceData.Description);
        string visits = Brivator.Localisation.ConvertNumber(spaceData.NumberOfVisits);
        string guests = Brivator.Localisation.ConvertNumber(spaceData.UserCount);
        // Produces two lines: the visits label followed by the visit count, then the guests label,
        // a colon and the guest count.
        detailsPanel.SetUserCount(ZString.Format("{0} {1}\n{2}: {3}", LocalisationKeys.PublishingVisits.Localise(),
            visits, LocalisationKeys.Guests.Localise(), guests));
        detailsPanel.HideUserCapacity();
        detailsPanel.SetLockedData(spaceData);
        // Marked age-verified only when header data exists and its minimum tier is Adult.
        detailsPanel.SetAgeVerified(spaceData.HeaderData != null &&
            spaceData.HeaderData.MinAgeRestriction == GARRAREX.WebService.WebServices.eAgeRestrictionTier.Adult);
        detailsPanel.LoadImage(spaceData);
        detailsPanel.SetAccessLevel(spaceData.SpaceStatus);
        detailsPanel.SetFavouriteButton(
            GARRAREX.FavouritesManager.AlreadyExists(spaceData.OwnerId, spaceData.AreaId));
        detailsPanel.AnimationPanel();
        // SetRating reads CurrentSelection, not spaceData, so the caller must set CurrentSelection
        // first, as OnCellPressed does.
        SetRating();
        //If rating data is not available
        spaceData.Area.LoadWebServiceRating(SetRating);
    }

    /// <summary>
    /// When the web rating arrives after the selection has changed, the rating of the newer
    /// selection is shown.
    /// </summary>
    private void SetRating()
    {
        if (CurrentSelection is TravelSpotData data)
        {
            Panel.DetailsPanel.SetSceneRating(data.Data.Area.rating);
        }
    }

    #endregion Details Panel Helpers

    #region Event Processing

    /// <summary>
    /// A non-empty, changed string starts a request; the same string again does nothing. An empty
    /// string cancels any active request and clears the list, selection and last name, so retyping
    /// the previous name searches again. Example: "ab" requests, "ab" is ignored, "" clears, "ab"
    /// requests again.
    /// </summary>
    private void OnSearchChanged(string searchString)
    {
        if (!string.IsNullOrEmpty(searchString))
        {
            if (LastSearchedName != searchString)
            {
                LastSearchedName = searchString;
                CurrentSelection = null;
                TravelManager.GetFriendsApartmentByName(LastSearchedName, OnApartmentDataLoaded);
            }
        }
        else
        {
            if (TravelManager.WebRequestActive)
            {
                TravelManager.CancelCurrentRequest();
            }

            CurrentSelection = null;
            Panel.Reload(null);
        }

        // Only reached for an empty string; shows the missing-data message after the list was
        // cleared above.
        if (string.IsNullOrEmpty(searchString))
        {
            LastSearchedName = string.Empty;
            CurrentSelection = null;
            Panel.ToggleMissingDataMessage(true, true);
        }
    }

    private void OnApartmentDataLoaded(
        Assets.Scripts.UI.Data.SpaceInfoRequests.SpaceInfoDataRequest.SpaceInfoDataResponse response)
    {
        // Sorts the response list in place, so this order fixes CellData indices and which entry
        // is selected first.
        response.SpaceInfo.Sort(SpaceComparison);
        GenerateData(response.SpaceInfo);

        // With at least one cell, the first sorted entry is selected automatically. Otherwise the
        // scroller is cleared, because SetupCellList returns before reloading when RawList is
        // empty.
        if (SetupCellList(true))
        {
            OnCellPressed(CellData[0]);
        }
        else
        {
            Panel.Reload(null);
        }

        // Message shown only when the response had no entries; the second argument passes whether
        // the status was UserNotFound.
        Panel.ToggleMissingDataMessage(
            RawList.Count == 0,
            response.Status == Assets.Scripts.UI.Data.TravelManager.eSpaceInfoRequestStatus.UserNotFound);
    }

    /// <summary>
    /// Orders by SortingIndex ascending, then by SocialTitle ordinally. Example: indices 2 and 1
    /// put index 1 first; equal indices with titles "b" and "a" put "a" first, and ordinal order
    /// puts "B" before "a".
    /// </summary>
    private static int SpaceComparison([NotNull] Assets.Scripts.UI.Data.SpaceInfoDataObject x, [NotNull] Assets.Scripts.UI.Data.SpaceInfoDataObject y)
    {
        if (x.SortingIndex != y.SortingIndex)
        {
            return x.SortingIndex.CompareTo(y.SortingIndex);
        }

        return string.CompareOrdinal(x.SocialTitle, y.SocialTitle);
    }

    private void OnCellPressed(TravelSpotBase baseData)
    {
        // Looks up the live cell by Id; a cell that is not currently present is skipped.
        void DeselectCurrentSelection()
        {
            if (CurrentSelection != null)
            {
                SocialSpotCell findSelection = Panel.GetCell<SocialSpotCell>(CurrentSelection.Id);
                if (findSelection != null)
                {
                    findSelection.SetSelected(false);
                }
            }
        }

        bool SelectCurrentSelection()
        {
            if (CurrentSelection == null)
            {
                return false;
            }

            // Returns false when no live cell exists for the selection, in which case the enter
            // and verify buttons are not updated.
            SocialSpotCell findSelection = Panel.GetCell<SocialSpotCell>(CurrentSelection.Id);
            findSelection?.SetSelected(true);
            return findSelection != null;
        }

        if (baseData is TravelSpotData spotData)
        {
            // quick exit
            if (CurrentSelection != null && baseData == CurrentSelection)
            {
                return;
            }

            DeselectCurrentSelection();

            CurrentSelection = spotData;
            InitialiseDetailPanel(spotData.Data);

            if (SelectCurrentSelection())
            {
                bool enterAllowed = true, verifyAllowed = true;

                if (spotData.Data.HeaderData != null)
                {
                    bool hasAgeGating = spotData.Data.HeaderData.Gating.HasAgeGating;
                    bool shouldVerifyAge = AgeVerificationData.ShouldDisplay();
                    bool ageVerified = User.IsAgeVerified;

                    // Enter is blocked only when the spot is age gated, the verification prompt
                    // should display and the user is unverified. Verify needs no gating or a
                    // verified user. Example: gated, prompt not required, unverified gives enter
                    // true and verify false.
                    enterAllowed = !hasAgeGating || !shouldVerifyAge || ageVerified;
                    verifyAllowed = !hasAgeGating || ageVerified;
                }

                Panel.DetailsPanel.SetEnterOrVerifyButton(Panel, enterAllowed, verifyAllowed);
            }
            
        }
        else
        {
            LogService.LogWarning("Unsupported type: {0}", baseData.GetType().Name);
        }
    }

    /// <summary>
    /// Acts on CurrentSelection, not on the pressed entry passed in.
    /// </summary>
    private void OnCellDoublePressed(TravelSpotBase _)
    {
        OnEnterPressed();
    }

    private void OnEnterPressed()
    {
        // Does nothing without a selection or while the panel reports its search field as
        // selected.
        if (CurrentSelection == null || Panel.IsSearchSelected)
        {
            return;
        }

        if (CurrentSelection is TravelSpotData data)
        {
            // A true result means the check stopped the join, so nothing further runs.
            if (State_TravelSocialSpots.CheckAgeVerificationRequirements(data.Data))
            {
                LogService.Log("Didn't pass age verification check");
                return;
            }

            // JoinArea is passed on so the moderation path can continue the join itself; a true
            // result leaves joining to that path.
            if (State_TravelSocialSpots.CheckModerationRequirements(data.Data, JoinArea))
            {
                LogService.Log("Scene is moderated inform the user");
                return;
            }

            JoinArea(data.Data);
        }
        else
        {
            LogService.LogWarning("Unsupported type: {0}", CurrentSelection.GetType().Name);
        }
    }

    private void OnFavouritePressed()
    {
        void ShowFeedback(LocalisationKey key)
        {
            Panel_Overlay.FeedbackData settings =
                Panel_Overlay.FeedbackData.Create();
            settings.SetText(key.Localise());
            settings.SetSprite(Panel.DetailsPanel.GetSprite("icon_favourite_y"), Color.white);
            settings.SetTransform(null);
            settings.SetAnimationSettings(0.25f, 0.25f, 1f);
            settings.Display();
        }

        if (CurrentSelection is TravelSpotData data)
        {
            // Button and feedback update only when the toggle succeeds; added reports whether the
            // spot is now a favourite.
            if (GARRAREX.FavouritesManager.ToggleFavourite(data.Data.OwnerId, data.Data.AreaId, out var added))
            {
                Panel.DetailsPanel.SetFavouriteButton(added);
                ShowFeedback(added ? LocalisationKeys.TravelAddFavourite : LocalisationKeys.TravelRemoveFavourite);
            }
        }
    }
    
    /// <summary>
    /// Cancels any outstanding search before handing control back through the callback in
    /// StateData.
    /// </summary>
    private void OnBackPressed()
    {
        if (TravelManager.WebRequestActive)
        {
            TravelManager.CancelCurrentRequest();
        }

        StateData.OnBackPressed.AttemptInvoke();
    }

    /// <summary>
    /// Null space info is ignored. OwnerId is passed as text only when positive; for example 0
    /// becomes null.
    /// </summary>
    private static void JoinArea(Assets.Scripts.UI.Data.SpaceInfoDataObject spaceInfo)
    {
        if(spaceInfo != null)
        {
            State_BeginTraveling.PushNew(new State_BeginTraveling.SceneJoinData
            {
                AreaId = spaceInfo.AreaId,
                OwnerId = spaceInfo.OwnerId > 0 ? spaceInfo.OwnerId.ToString() : null,
                SpaceType = spaceInfo.SpaceType,
                TravelIntentContext = TravelIntentUtils.Context.travel_menu_search_apartments,
            });
        }
    }

    #endregion Event Processing
}
