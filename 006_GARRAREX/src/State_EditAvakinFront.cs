/*
 * Runs the front screen of avatar editing as a state in a state machine. It pushes a panel, wires
 * each panel button to a handler, and keeps one editable avatar built from the user's current
 * config. From there the user cycles, deletes, adds or renames stored configs, retakes a profile
 * picture, or opens an item picker for clothes or animation sets, and each path saves through that
 * shared editable avatar. The attached edit data is shared with other states: its Editable field
 * is set before the create or wardrobe state is pushed, and OnResume reads it back to detect a new
 * avatar or a changed config. OnEnter and OnResume subscribe to item-filter events and OnExit and
 * OnSuspend unsubscribe, so these calls must stay paired, and AttachData must run before OnEnter
 * because entering reads the deeplink location from that data.
 */
using System.Collections.Generic;
using Cysharp.Text;

using GARRAREX;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using Cysharp.Threading.Tasks;

using UnityEngine;
using Inventory.Interfaces;
using States.ItemPicker;

using ItemSetup = States.ItemPicker.ItemPickerSetupData;
using ItemData = ItemPickerData;
using EditData = State_EditAvakin.EditAvakinStateData;
using Metrics = Brivator.Metrics;

/// <summary>
/// A state registered under IdKey; while it is on the state machine it owns the panel, the editable
/// avatar and the selected config index.
/// </summary>
public class State_EditAvakinFront : State
{
    /// <summary>
    /// Assigned to Id in the constructor, so the state machine can find this state by that string.
    /// </summary>
    const string IdKey = "State_EditAvakinFront";

    /// <summary>
    /// Together with RightPanelSize, gives the width the right-hand panel takes, which ResetCamera
    /// turns into a camera screen offset.
    /// </summary>
    const float RightPanelSpacing = 16f;
    const float RightPanelSize = 840f;
    /// <summary>
    /// Multiplies the panel width in pixels to get the offset passed to the camera; ResetCamera
    /// shows the worked value.
    /// </summary>
    const float PixelCameraRatio = 0.0010227272f;

    #region Member Variables ---------------------------------------------------
    /// <summary>
    /// Set by OnEnter, used by every handler, and cleared by OnExit after the panel is popped.
    /// </summary>
    Panel_EditAvakinFront m_Panel = null;
    /// <summary>
    /// Shared edit data from AttachData; it carries the deeplink location and the Editable avatar
    /// handed to the create and wardrobe states.
    /// </summary>
    EditData m_Data = null;

    /// <summary>
    /// Index into Services.User.Configs of the config on show; the panel displays it one-based as
    /// "index+1/count".
    /// </summary>
    int m_CurrentIndex = 0;
    /// <summary>
    /// Working copy of the avatar that the pickers edit and save; OnResume replaces it when a
    /// create state hands back a different one.
    /// </summary>
    EditableAvakin m_EditableAvakin = null;

    /// <summary>
    /// Last item chosen in the animation picker; SaveAnimation and the animation back and next
    /// handlers compare its ID with the original "set" animation.
    /// </summary>
    ShopItem m_LastItemPressed = null;
    #endregion Member Variables

    #region State Methods ------------------------------------------------------
    /// <summary>
    /// Constructor
    /// </summary>
    public State_EditAvakinFront() : base()
    {
        Id = IdKey;
    }

    /// <inheritdoc/>
    public override void AttachData(object obj)
    {
        // Data of any other type is ignored, so a null or wrong object leaves the previous m_Data
        // in place.
        if (obj is EditData data)
        {
            m_Data = data;
        }
    }

    /// <inheritdoc/>
    protected override void OnEnter()
    {
        // Subscribed here and in OnResume, and unsubscribed in OnExit and OnSuspend; the pairing
        // keeps one handler while active, so each filter start and end pushes and pops the
        // "LoadingEdit" spinner once.
        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += PopSpinner;

        Services.CameraManager.SetFrontendStandardCamera();

        m_Panel = Services.UIManager.Push<Panel_EditAvakinFront>();
        m_Panel.OnBackPressed = OnBackPressed;
        m_Panel.OnEditPressed = OnEditPressed;
        m_Panel.OnAnimationPressed = OnAnimationPressed;
        m_Panel.OnDeletePressed = OnDeletePressed;
        m_Panel.OnLeftPressed = OnLeftPressed;
        m_Panel.OnRightPressed = OnRightPressed;
        m_Panel.OnAddPressed = OnAddPressed;
        m_Panel.OnRenamePressed = OnRenamePressed;
        m_Panel.OnWardrobePressed = OnWardrobePressed;
        m_Panel.OnProfilePicturePressed = OnProfilePicturePressed;
        m_Panel.OnRenameEditFinishedEvent = OnRenameEditFinished;

        // Both registrations are undone in OnExit with the same game object and delegate.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
        Services.UINavigationHandler.RegisterDelegate(m_Panel, m_Panel.HandleUINavigation);

        // Built synchronously from the front-end avatar and the current config, then tied to the
        // current config holder, so later change checks and reverts compare against it.
        m_EditableAvakin = EditableAvakin.GenerateSync(FrontendController.FrontEndAvatar.Avakin, Services.User.CurrentConfig.Config);
        m_EditableAvakin.SetOriginalHolder(Services.User.CurrentConfig);

        // Must run before the count label is built, because the label uses m_CurrentIndex.
        ResetCurrentIndex();

        // Arrows and delete are shown only with more than one avatar; with a single avatar both
        // stay hidden.
        var showArrows = Services.User.AvakinCount > 1;

        m_Panel.ToggleDelete(showArrows);
        m_Panel.ToggleAdd(AddAvakinConfigAvailable());
        m_Panel.UpdateName(m_EditableAvakin.AvakinName);
        // For example, index 0 with three avatars shows "1/3".
        m_Panel.UpdateAvakinCount(ZString.Format("{0}/{1}", m_CurrentIndex + 1, Services.User.AvakinCount));
        m_Panel.ToggleArrows(showArrows, showArrows);
        ResetCamera();

        // A deeplink opens a picker or the wardrobe directly; the launch placement is shown only
        // when no deeplink was handled.
        if (!ProcessDeeplink())
        {
            Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.EditAvakinLaunch);
        }

        // Removed again in OnExit, so maintenance reverts edits only while this state is entered.
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenance;

        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        // Music and ambient sound are ducked while this screen is entered; OnExit, OnResume and
        // OnSuspend all unduck them.
        Services.AudioManager.DuckMusicAndAmbient(this);
    }

    /// <inheritdoc/>
    protected override void OnExit()
    {
        BaseItemPickerDataHolder.OnItemDataBeginFiltering -= PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered -= PopSpinner;

        // The edit and animation pickers hide the "EditAvakin" top bar; exiting the state shows it
        // again.
        Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);

        // Clearing AvakinBusy is skipped when there is no local user data.
        var localUserData = Services.LifeClient.GetLocalUserData();

        if (localUserData != null)
        {
            localUserData.AvakinBusy = false;
        }

        // Sent on every exit, whether or not a save took place.
        m_EditableAvakin.UpdateSmartFoxLifeData();

        // m_Panel is cleared at the end of this block, so the teardown runs only while a panel
        // exists.
        if (m_Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UINavigationHandler.DeregisterDelegate(m_Panel, m_Panel.HandleUINavigation);
            Services.UIManager.Pop(m_Panel);
            m_Panel = null;
        }

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenance;

        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }

    /// <inheritdoc/>
    protected override void OnResume()
    {
        // Restores the subscriptions that OnSuspend removed.
        BaseItemPickerDataHolder.OnItemDataBeginFiltering += PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered += PopSpinner;

        Services.CameraManager.SetFrontendStandardCamera();

        // Reactivates the avatar's controller object on return from a pushed state.
        m_EditableAvakin.Controller.gameObject.SetActive(true);

        // Back from create
        if (m_Data.Editable != null && m_EditableAvakin != m_Data.Editable)
        {
            m_EditableAvakin = m_Data.Editable;
            m_EditableAvakin.SetOriginalHolder(Services.User.CurrentConfig);

            ResetCurrentIndex();

            // Refreshes every panel element for the new avatar in the same way as OnEnter.
            m_Panel.ToggleDelete(Services.User.Configs.Count > 1);
            m_Panel.ToggleAdd(AddAvakinConfigAvailable());
            m_Panel.UpdateName(m_EditableAvakin.AvakinName);
            m_Panel.UpdateAvakinCount(ZString.Format("{0}/{1}", m_CurrentIndex + 1, Services.User.Configs.Count));
            m_Panel.ToggleArrows(Services.User.Configs.Count > 1, Services.User.Configs.Count > 1);
        }
        // Back from wardrobe - check for config changes
        else if (!m_EditableAvakin.OriginalConfig.Equals(Services.User.CurrentConfig.Config))
        {
            // Reset runs without being awaited, so the panel is shown below before it completes.
            m_EditableAvakin.Reset(Services.User.CurrentConfig).Forget();
        }

        // Shows the panel that OnSuspend hid.
        m_Panel.Show();

        ResetCamera();

        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }

    /// <inheritdoc/>
    protected override void OnSuspend()
    {
        BaseItemPickerDataHolder.OnItemDataBeginFiltering -= PushSpinner;
        BaseItemPickerDataHolder.OnItemDataFiltered -= PopSpinner;

        // The panel is hidden, not popped, so OnResume can show the same panel again.
        m_Panel.Hide(false);

        Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
        Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Scene);
        Services.AudioManager.UnDuckMusicAndAmbient(this);
    }
    #endregion State Methods

    /// <summary>
    /// Handle the maintenance status changed event handler.
    /// </summary>
    /// <param name="state"></param>
    void OnMaintenance(bool state)
    {
        // If maintenance is starting, force revert any unsaved changes
        if (state)
        {
            // Reverts first and then resets, so unsaved edits are dropped before the avatar is
            // rebuilt.
            m_EditableAvakin.RevertAvakin();

            m_EditableAvakin.Reset();
        }
    }

    /// <summary>
    /// Runs a one-shot deeplink from the shared data: Customize, AnimationSets and Wardrobe each
    /// open their screen and return true, while None or any other value returns false.
    /// </summary>
    bool ProcessDeeplink()
    {
        if (m_Data.Location == State_EditAvakin.eLocation.None)
        {
            return false;
        }

        var location = m_Data.Location;
        // Cleared before dispatching, so a later OnEnter with the same data does not repeat the
        // jump.
        m_Data.Location = State_EditAvakin.eLocation.None;

        switch (location)
        {
            case State_EditAvakin.eLocation.Customize: OnEditPressed(); return true;
            case State_EditAvakin.eLocation.AnimationSets: OnAnimationPressed(); return true;
            case State_EditAvakin.eLocation.Wardrobe: OnWardrobePressed(); return true;
        }

        return false;
    }

    #region Helper Functions ---------------------------------------------------
    /// <summary>
    /// Find which config is currently equipped, otherwise default to the first config.
    /// </summary>
    void ResetCurrentIndex()
    {
        // Matches on RootId against the current config; if the current config is third in the
        // list, the index becomes 2.
        m_CurrentIndex = Services.User.Configs.FindIndex(c => c.RootId == Services.User.CurrentConfig.RootId);
        if (m_CurrentIndex == -1)
        {
            m_CurrentIndex = 0;
        }
    }

    /// <summary>
    /// Aims the frontend camera with the "_INVALID" picker focus setting and an offset for the
    /// right panel, then resets the camera anchor.
    /// </summary>
    void ResetCamera()
    {
        var camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend);

        // If no setting has that name, the focus and offset step is skipped, but the anchor is
        // still reset.
        var cameraFocus = EAConstants.ItemPickerSettings.Find(x => x.Name.Equals("_INVALID"));

        if (cameraFocus != null)
        {
            // The screen width cancels out, leaving (840 + 16) × PixelCameraRatio, about 0.8755,
            // at any resolution.
            var customScreenOffset = (Services.UIManager.ScreenSize.x - (Services.UIManager.ScreenSize.x - (RightPanelSize + RightPanelSpacing))) * PixelCameraRatio;
            camera.SetFocusAndScreenOffset(true, cameraFocus, CameraFocusSetting.eFocus.EditAvakinFront, customScreenOffset);
        }

        // The anchor moves to the origin and turns 180 degrees about Y; the cast throws if the
        // anchor is not a Component.
        var anchor = (Component)camera.GetCameraAnchorComponent();
        anchor.transform.position = Vector3.zero;
        anchor.transform.eulerAngles = new Vector3(0f, -180f, 0f);
    }
    #endregion Helper Functions

    #region ItemPickers --------------------------------------------------------
    /// <summary>
    /// Push and pop use the same key, which pairs them.
    /// </summary>
    void PushSpinner() => Services.UIManager.PushSpinner("LoadingEdit");

    void PopSpinner() => Services.UIManager.PopSpinner("LoadingEdit");
    #endregion ItemPickers

    #region Event Handlers -----------------------------------------------------
    void OnBackPressed()
    {
        // Without attached data, a back press does nothing.
        if (m_Data != null)
        {
            m_Data.OnBack.AttemptInvoke();
        }
    }

    /// <summary>
    /// Opens the clothing item picker for the avatar's gender; saves go through
    /// OnEditAvakinNextPressed and exits through OnEditAvakinBackPressed.
    /// </summary>
    void OnEditPressed()
    {
        // Hidden while the picker is up; the back handlers and OnExit show it again.
        Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", false);

        var initialData = new ItemData("TypeAvakin");
        initialData.ChangeGender(m_EditableAvakin.IsGenderFemale ? ShopItem.eGender.Female : ShopItem.eGender.Male);
        // GetCategory makes sure the avatar category has a UGC child before it is used as the
        // route.
        initialData.AddRoute(GetCategory());
        initialData.ExitHasItemChecks = true;
        initialData.NextActionHasItemChecks = true;
        initialData.OwnershipCheck = BaseItemPickerData.OwnedState.All;
        initialData.Snap = ItemPickerData.SnapType.SnapToFirst;
        // With Next controlled from outside, the Save button state comes from the
        // ItemPickerExternalHandler.EnterChanged calls in the callbacks below.
        initialData.NextControlledExternally = true;
        initialData.NextButtonText = Localisation.GetText("Save");
        initialData.NoItemsText = Localisation.GetText("ItemPicker_NoItems");
        initialData.AllowLevelLockedItems = false;
        initialData.AllowHiddenItems = true;
        initialData.IgnoreHiddenForOwnershipCheck = false;
        initialData.IncludeUgcItems = true;

        var setupData = new ItemSetup
        {
            EditableAvakin = m_EditableAvakin,
            ItemPickerState = ItemPickerState.Edit,
            Sort = SortState.OwnedToTop,
            Camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend),
            InitialData = initialData,
            OnItemPressed = OnEditAvakinItemPressed,
            OnRequireContinueRefresh = OnEditRequiresRefresh,
            OnBackPressed = OnEditAvakinBackPressed,
            OnNextPressed = OnEditAvakinNextPressed
        };

        // Tags purchases made inside the picker with the clothing scope.
        Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.EditAvakin_Clothes);

        // The setup data carries the callbacks below, which the picker calls while it is open.
        m_OwningManager.Push<State_ItemPicker>(setupData);
    }

    /// <summary>
    /// Gets the appropriate ItemPickerCategory for the current Avakin
    /// </summary>
    /// <returns>ItemPickerCategory or null</returns>
    private ItemPickerCategory GetCategory()
    {
        //Get the Avakin category
        var avakinCategory = ItemPickerCategoryData.GetCategory("TypeAvakin");

        //Check to see if the category exists
        if (avakinCategory != null)
        {
            //Loop through all child categories
            for (var i = avakinCategory.ChildrenCategories.Count - 1; i >= 0; i--)
            {
                //If the child category already exists, exit without adding another
                if (avakinCategory.ChildrenCategories[i].CategoryType == ItemPickerCategoryData.CategoryType.UGCAvacraft)
                {
                    // Returns early, so the shared category gets at most one UGC child even across
                    // repeated opens.
                    return avakinCategory;
                }
            }
            
            //If the child category doesn't exist, add it
            var ugcCategories = new UgcAvacraftItemPickerCategory();
            avakinCategory.AddChild(ugcCategories);
        }

        // Null when no "TypeAvakin" category is found.
        return avakinCategory;
    }

    /// <summary>
    /// True only for a shop item flagged as a subscription item and not owned; any other item type
    /// returns false.
    /// </summary>
    static bool IsUnownedSubscriptionItem(IItemPickerItem item) => item is ShopItem shopItem && shopItem.Subscription && !shopItem.IsOwned;

    void OnEditAvakinItemPressed(IItemPickerItem item, List<string> ids)
    {
        // Set back to Save on each press, then switched to Get VIP for an unowned subscription
        // item when the user has no subscription.
        ItemPickerExternalHandler.UpdateEnterText(LocalisationKeys.Save.Localise());

        if (!Services.User.IsSubscribed && IsUnownedSubscriptionItem(item))
        {
            ItemPickerExternalHandler.UpdateEnterText(LocalisationKeys.GetVip.Localise());
        }

        // Enables Save only while the avatar has unsaved changes.
        ItemPickerExternalHandler.EnterChanged(m_EditableAvakin.HasUnSavedChanges);
    }

    void OnEditRequiresRefresh()
    {
        ItemPickerExternalHandler.EnterChanged(m_EditableAvakin.HasUnSavedChanges);
    }

    /// <summary>
    /// Leaving with unsaved changes asks first; Yes, or having no changes, reverts the avatar,
    /// reports true and shows the top bar, while No only reports false.
    /// </summary>
    void OnEditAvakinBackPressed(AvakinConfig config, System.Action<bool> action)
    {
        if (m_EditableAvakin.HasUnSavedChanges)
        {
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes,
                Localisation.GetText("Warning"),
                Localisation.GetText("AvakinEditExit"),
                () =>
                {
                    m_EditableAvakin.ForceRevert();
                    action.AttemptInvoke(true);
                    Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
                }, () => action.AttemptInvoke(false)));
        }
        else
        {
            m_EditableAvakin.ForceRevert();
            action.AttemptInvoke(true);
            Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
        }
    }

    /// <summary>
    /// Saves only when there are unsaved changes; otherwise the press does nothing.
    /// </summary>
    void OnEditAvakinNextPressed(AvakinConfig config, System.Action<bool> action)
    {
        if (m_EditableAvakin.HasUnSavedChanges)
        {
            Services.UIManager.PushSpinner("Saving");

            SaveAvakin((result) =>
            {
                Services.UIManager.PopSpinner("Saving");

                // Checked again after the save, so the Save button turns off once the changes are
                // stored.
                ItemPickerExternalHandler.EnterChanged(m_EditableAvakin.HasUnSavedChanges);

                if (result == EditableAvakin.SaveResults.Success)
                {
                    // A successful save counts one "look_change" toward daily tasks and asks the
                    // item picker, if it is still present, to process its equipped items.
                    TaskManager.UpdateDailyTasks("look_change", 1, "", TaskManager.eDuplicateState.None);
                    var itemPickerState = m_OwningManager.GetState<State_ItemPicker>();
                    itemPickerState?.ProcessEquipItems().Forget();
                }
            }).Forget();

            // Counted as soon as the save starts, before its result is known.
            Services.GARRAREXMetrics.IncrementAppMetric(Metrics.UAMetricTypes.StylesSaved);
        }
    }

    /// <summary>
    /// Awaits the save, logs any result other than Success, and passes the result to the callback
    /// in every case; the callback handles the spinner.
    /// </summary>
    async UniTask SaveAvakin(System.Action<EditableAvakin.SaveResults> callback)
    {
        var result = await m_EditableAvakin.SaveAvakinAsync();

        if (result != EditableAvakin.SaveResults.Success)
        {
            LogService.LogError("Problem trying to save modified avakin.");
        }

        callback.AttemptInvoke(result);
    }

    /// <summary>
    /// This overload drops the save result and pops the "Saving" spinner itself before calling
    /// back.
    /// </summary>
    async UniTask SaveAvakin(System.Action callback)
    {
        await m_EditableAvakin.SaveAvakinAsync();

        Services.UIManager.PopSpinner("Saving");

        callback.AttemptInvoke();
    }

    /// <summary>
    /// Opens the item picker on animation sets, first registering a category tree built in code so
    /// the "TypeAnimSet" id exists when the picker data is built.
    /// </summary>
    void OnAnimationPressed()
    {
        Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", false);

        // Add custom category
        var categories = new Dictionary<string, object>()
        {
            ["Categories"] = new Dictionary<string, object>[]
            {
                new Dictionary<string, object>()
                {
                    // The chain runs from TypeAnimSet to AnimSetAnimation to AnimationSet; the
                    // last entry is a data item with no Keys.
                    ["Id"] = "TypeAnimSet",
                    ["Key"] = "Avakin",
                    ["Keys"] = new string[] { "AnimSetAnimation" },
                    ["Type"] = (int)ItemPickerCategoryData.CategoryType.Multi,
                },
                new Dictionary<string, object>()
                {
                    ["Id"] = "AnimSetAnimation",
                    ["Key"] = "animation",
                    ["Keys"] = new string[] { "AnimationSet" },
                    ["Type"] = (int)ItemPickerCategoryData.CategoryType.Item,
                },
                new Dictionary<string, object>()
                {
                    ["Id"] = "AnimationSet",
                    ["Key"] = "set",
                    ["Type"] = (int)ItemPickerCategoryData.CategoryType.DataItem,
                }
            }
        };

        // Inject category for data.
        ItemPickerCategoryData.Deserialise(categories);

        // Built after Deserialise, which registers the "TypeAnimSet" category named here.
        var initialData = new ItemData("TypeAnimSet");
        initialData.ChangeGender(m_EditableAvakin.IsGenderFemale ? ShopItem.eGender.Female : ShopItem.eGender.Male);
        initialData.AddRoute(new MultiItemPickerCategory("Avakin", "animation", new[] { "set" }));
        initialData.OverrideTitle = Localisation.GetText("AvakinEditTitle_Animations");
        initialData.ExitHasItemChecks = true;
        initialData.NextActionHasItemChecks = true;
        initialData.TitleState = State_ItemPicker.TitleState.None;
        // The complement hides every button type except Search.
        initialData.ButtonsToHide = ~ItemData.ButtonTypes.Search;
        initialData.OwnershipCheck = BaseItemPickerData.OwnedState.All;
        initialData.Snap = ItemPickerData.SnapType.EquipFirst;
        initialData.NextControlledExternally = true;
        initialData.NextButtonText = Localisation.GetText("Save");
        initialData.NoItemsText = Localisation.GetText("ItemPicker_NoItems");
        initialData.AllowHiddenItems = true;
        initialData.IgnoreHiddenForOwnershipCheck = false;

        // Save starts disabled until an item press changes the avatar.
        ItemPickerExternalHandler.EnterChanged(false);

        var setupData = new ItemSetup
        {
            EditableAvakin = m_EditableAvakin,
            ItemPickerState = ItemPickerState.Edit,
            Sort = SortState.OwnedToTop,
            Camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend),
            InitialData = initialData,
            OnItemPressed = OnAnimationItemPressed,
            OnBackPressed = OnAnimationBackPressed,
            OnNextPressed = OnAnimationNextPressed
        };

        Services.PurchaseManager.SetMetricData(PurchaseManager.eScope.EditAvakin_AnimationSets);

        m_OwningManager.Push<State_ItemPicker>(setupData);
    }

    void OnAnimationItemPressed(IItemPickerItem item, List<string> ids)
    {
        // Null when the pressed item is not a ShopItem.
        m_LastItemPressed = item as ShopItem;

        ItemPickerExternalHandler.EnterChanged(m_EditableAvakin.HasUnSavedChanges);
    }

    /// <summary>
    /// Either equips the pressed set or clears the slot; both paths end in OnAnimationSaved, which
    /// pops the "Saving" spinner pushed here.
    /// </summary>
    void SaveAnimation()
    {
        Services.UIManager.PushSpinner("Saving");

        if (m_LastItemPressed != null)
        {
            var originalAnimation = m_EditableAvakin.OriginalConfig.TryGetAnimation("set");

            // Equips and saves only when an original set exists and the pressed item differs from
            // it; a null original, or a press on the same item, falls through to the unequip path.
            if (originalAnimation != null && m_LastItemPressed.ID != originalAnimation.ItemId)
            {
                m_EditableAvakin.TryEquipAndSaveAsync(m_LastItemPressed, show: true, OnAnimationSaved).Forget();
                // Returns so the unequip path below does not also run.
                return;
            }
        }

        m_EditableAvakin.Unequip("set", false);

        // This path unequips "set" and saves. When the save finishes, OnAnimationSaved pops the
        // spinner and updates the action bar.
        SaveAvakin(OnAnimationSaved).Forget();
    }

    /// <summary>
    /// Decides whether leaving the animation picker needs a confirm popup, using the last pressed
    /// item and the original "set" animation.
    /// </summary>
    void OnAnimationBackPressed(AvakinConfig config, System.Action<bool> action)
    {
        var originalAnimationDetails = m_EditableAvakin.OriginalConfig.TryGetAnimation("set");

        if (m_LastItemPressed != null)
        {
            // When the selection changed, Yes reverts and exits, while No reports false and
            // replays the pressed item's first animation bundle so the preview matches the
            // selection.
            if (originalAnimationDetails != null && m_LastItemPressed.ID != originalAnimationDetails.ItemId)
            {
                PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes,
                    Localisation.GetText("Warning"),
                    Localisation.GetText("AvakinEditExit"),
                    () =>
                    {
                        m_EditableAvakin.ForceRevert();
                        action.AttemptInvoke(true);
                        Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
                    }, () =>
                    {
                        action.AttemptInvoke(false);
                        
                        // Reads the first entry, so the item must have at least one animation
                        // item.
                        var lastItemId = m_LastItemPressed.AnimationParams.AnimationItems[0].BundleName;
                        
                        m_EditableAvakin.Controller.PlayAction(lastItemId, true, true, eAnimationType.Full);
                    }));
            }
            else
            {
                // If the pressed item matches the original, or there is no original, the picker
                // exits without reverting.
                action.AttemptInvoke(true);
                Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
            }
        }
        else if (originalAnimationDetails != null && string.IsNullOrEmpty(originalAnimationDetails.ItemId))
        {
            // With nothing pressed and an empty original slot, there is nothing to lose, so the
            // picker exits directly.
            action.AttemptInvoke(true);
            Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
        }
        else
        {
            // Every other case asks for confirmation before leaving.
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes,
                Localisation.GetText("Warning"),
                Localisation.GetText("AvakinEditExit"),
                () =>
                {
                    m_EditableAvakin.ForceRevert();
                    action.AttemptInvoke(true);
                    Services.UIManager.TopBarManager.ToggleVisiblity("EditAvakin", true);
                }, () => action.AttemptInvoke(false)));
        }
    }

    /// <summary>
    /// Saves when a set was pressed or the original had a set; with neither, the press does
    /// nothing.
    /// </summary>
    void OnAnimationNextPressed(AvakinConfig config, System.Action<bool> action)
    {
        var originalAnimationDetails = m_EditableAvakin.OriginalConfig.TryGetAnimation("set");

        if (m_LastItemPressed != null || 
            (originalAnimationDetails != null && !string.IsNullOrEmpty(originalAnimationDetails.ItemId)))
        {
            SaveAnimation();
        }
    }

    void OnAnimationSaved(EditableAvakin.SaveResults result)
    {
        // Popped for any result.
        Services.UIManager.PopSpinner("Saving");

        // Update action bar
        ItemPickerExternalHandler.EnterChanged(m_EditableAvakin.HasUnSavedChanges);
    }

    /// <summary>
    /// With one config or none, delete is refused and the buttons are refreshed instead; otherwise
    /// a confirm popup runs DeleteAvakin on Yes.
    /// </summary>
    void OnDeletePressed()
    {
        // Disable delete of last config
        if (Services.User.Configs.Count <= 1)
        {
            m_Panel.ToggleDelete(Services.User.AvakinCount > 1);
            m_Panel.ToggleAdd(AddAvakinConfigAvailable());
            return;
        }

        PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes,
                    Localisation.GetText("Warning"),
                    Localisation.GetText("AreYouSureDeleteAvakin"),
                    DeleteAvakin));
    }

    void DeleteAvakin()
    {
        // X snap is wrong for this view.
        Services.CameraManager.GetActiveExclusiveCamera().GetCurrentMode().SetAlignToFrontOfTargetSmooth();
        DeleteAvakinAsync().Forget();
    }

    async UniTaskVoid DeleteAvakinAsync()
    {
        // Nothing is deleted while the avatar has no controller.
        if (m_EditableAvakin.Controller == null)
        {
            return;
        }

        // Indexes Configs directly, so m_CurrentIndex must be in range; a null entry shows an
        // error popup instead.
        var configToRemove = Services.User.Configs[m_CurrentIndex];
        if (configToRemove == null)
        {
            LogService.LogError($"Error: Unable to delete config at index: {m_CurrentIndex}");
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm,
                LocalisationKeys.Error.Localise(),
                Localisation.GetText("GenericErrorShort")));
            return;
        }

        LogService.Log("DELETING a found config");

        Services.UIManager.PushSpinner("Delete");

        // The backend delete comes first; the local list changes only on success.
        var success = await configToRemove.Delete();

        if (success)
        {
            Services.User.Configs.Remove(configToRemove);
        }
        else
        {
            // We likely have out of sync config with the backend
            LogService.LogError($"Error: Failure to delete config from backend: RootId: {configToRemove.RootId} - OutfitId:");
            // On failure the configs are reloaded from the backend before the error popup appears.
            await Services.User.LoadRootOutfitConfigsAsync();
            PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm,
                LocalisationKeys.Error.Localise(),
                Localisation.GetText("GenericErrorShort")));
        }

        // Picks the previous config, or the first one when index 0 was removed: deleting index 2
        // of 4 moves to index 1, and deleting index 0 moves to the new index 0.
        var newConfig = Services.User.Configs[Mathf.Max(0, m_CurrentIndex - 1)];

        Services.User.ChangeNewConfigId(newConfig);

        // Recomputes the index from the new current config, which UpdateAvakinData then loads.
        ResetCurrentIndex();

        await UpdateAvakinData();

        // Refreshed after the reload, so arrows and delete hide once only one avatar is left.
        m_Panel.ToggleDelete(Services.User.AvakinCount > 1);
        m_Panel.ToggleArrows(Services.User.AvakinCount > 1, Services.User.AvakinCount > 1);
        m_Panel.ToggleAdd(AddAvakinConfigAvailable());

        m_EditableAvakin.UpdateSmartFoxLifeData();

        // Reached only on paths that pushed the spinner; the early returns above never push it.
        Services.UIManager.PopSpinner("Delete");
    }

    void OnLeftPressed()
    {
        // Wraps from the first config to the last; index 0 with three configs goes to 2.
        m_CurrentIndex--;
        if (m_CurrentIndex < 0)
        {
            m_CurrentIndex = Services.User.Configs.Count - 1;
        }

        UpdateAvakinData().Forget();
    }

    void OnRightPressed()
    {
        m_CurrentIndex++;
        // Wraps past the end to 0; with three avatars, index 2 goes to 0.
        if (m_CurrentIndex >= Services.User.AvakinCount)
        {
            m_CurrentIndex = 0;
        }

        UpdateAvakinData().Forget();
    }

    /// <summary>
    /// Validates the chosen config, makes it current, resets the editable avatar to it, then
    /// refreshes the name and the count label; index 1 of 3 shows "2/3".
    /// </summary>
    async UniTask UpdateAvakinData()
    {
        var newConfig = Services.User.Configs[m_CurrentIndex];
        await newConfig.ValidateConfig();

        Services.User.ChangeNewConfigId(newConfig);
        await m_EditableAvakin.Reset(Services.User.CurrentConfig);
        m_Panel.UpdateName(m_EditableAvakin.AvakinName);

        m_Panel.UpdateAvakinCount(ZString.Format("{0}/{1}", m_CurrentIndex + 1, Services.User.AvakinCount));
    }

    void OnAddPressed()
    {
        // Hands the current avatar to the create state; OnResume compares the shared Editable
        // against it on return.
        m_Data.Editable = m_EditableAvakin;
        m_OwningManager.Push<State_EditAvakinCreate>(m_Data);
    }

    void OnRenamePressed()
    {
        // Opens the name field for editing; the outcome arrives in OnRenameEditFinished through
        // the panel event wired in OnEnter.
        m_Panel.SelectInputField(true, false);
    }

    void OnWardrobePressed()
    {
        // The same instance is passed, so on return OnResume takes the config-comparison branch.
        m_Data.Editable = m_EditableAvakin;
        m_OwningManager.Push<State_EditAvakinWardrobe>(m_Data);
    }

    void OnProfilePicturePressed()
    {
        // If the last photo was taken for this config, only an info popup is shown; otherwise the
        // user is asked before TakeProfilePicture runs.
        if (AutoPortraitTaker.LastPhotoId == Services.User.CurrentConfig.RootId)
        {
            PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue,
                string.Empty,
                Localisation.GetText("RetakeProfilePicture"));
            
            return;
        }
        
        PopupController.ShowMessage(PopupDataFactory.eButtonType.NoYes,
            string.Empty,
            Localisation.GetText("UpdateProfilePicture"),
            TakeProfilePicture);
    }

    void TakeProfilePicture()
    {
        Services.UIManager.PushSpinner("Photo");

        // The button stays disabled until the photo callback turns it back on.
        m_Panel.ToggleProfilePic(false);

        // Recorded before the photo is taken.
        AutoPortraitTaker.LastPhotoId = m_EditableAvakin.AvakinID;

        Services.AutoPortraitTaker.ForcePhoto(newPortrait =>
        {
            Services.UIManager.PopSpinner("Photo");
            Services.UIManager.ShowFeedback(Localisation.GetText("Feedback_PhotoProfile"));
            m_Panel.ToggleProfilePic(true);
            // The returned portrait object is destroyed after the feedback is shown.
            Object.Destroy(newPortrait);
        });
    }

    /// <summary>
    /// Handles the name field's availability states: Loading shows a spinner on the panel, Success
    /// saves a changed name, and either failure offers Retry or Cancel; popupData is set only on
    /// failure, so DisplayPopupData shows nothing otherwise.
    /// </summary>
    void OnRenameEditFinished(GARRAREXFilteredInputField.eChangeAvailability state, string text)
    {
        PopupData popupData = null;

        switch (state)
        {
            case GARRAREXFilteredInputField.eChangeAvailability.Loading:
                Services.UIManager.PushSpinner(m_Panel.gameObject);
                break;
            case GARRAREXFilteredInputField.eChangeAvailability.Success:
                // Saves only when the name actually changed; the panel is updated and the field
                // closed either way.
                if (m_EditableAvakin.AvakinName != text)
                {
                    m_EditableAvakin.AvakinName = text;

                    Services.UIManager.PushSpinner("Saving");

                    SaveAvakin(OnSaveAvakin).Forget();
                }

                Services.UIManager.PopSpinner(m_Panel.gameObject);
                m_Panel.UpdateName(text);
                m_Panel.SelectInputField(false, false);
                break;
            case GARRAREXFilteredInputField.eChangeAvailability.Fail:
            case GARRAREXFilteredInputField.eChangeAvailability.RequestFail:
                Services.UIManager.PopSpinner(m_Panel.gameObject);

                // Fail picks the guideline message and RequestFail picks the request message.
                string displayMessage = state == GARRAREXFilteredInputField.eChangeAvailability.Fail
                    ? Localisation.GetText("ChangeAvakinNameGuidelineFail")
                    : Localisation.GetText("ChangeAvakinNameRequestFail");

                popupData = PopupDataFactory.GetMessage(string.Empty,
                    displayMessage,
                    Localisation.GetText("Retry"),
                    OnRetry,
                    LocalisationKeys.Cancel.Localise(),
                    OnCancel,
                    true);
                break;
        }

        DisplayPopupData(popupData);

        return;

        // Applies a shared extra-small white style with no top data or background, and does
        // nothing for null.
        void DisplayPopupData(PopupData popupData2)
        {
            if (popupData2 != null)
            {
                popupData2.TopData = null;
                popupData2.UseBackground = false;
                popupData2.VisualStyle = PopupData.Style.eTheme.White;
                popupData2.SetSizeToExtraSmall();

                PopupController.Show(popupData2);
            }
        }

        void OnCancel()
        {
            // Revert name on failure
            m_Panel.UpdateName(m_EditableAvakin.AvakinName);
            m_Panel.SelectInputField(false, false);
        }

        void OnRetry()
        {
            // Open input for user to retry
            m_Panel.SelectInputField(true, true);
        }

        void OnSaveAvakin(EditableAvakin.SaveResults result)
        {
            // Popped for any result, but the success popup appears only on Success.
            Services.UIManager.PopSpinner("Saving");

            // Inform the user of their changes
            if (result == EditableAvakin.SaveResults.Success)
            {
                DisplayPopupData(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK,
                    string.Empty, 
                    LocalisationKeys.ChangeAvakinNameSuccess.Localise(), 
                    null,
                    null,
                    true));
            }
        }
    }

    /// <summary>
    /// True while the avatar count is below the configured outfit limit; with a limit of 5, four
    /// avatars allow adding and five do not.
    /// </summary>
    static bool AddAvakinConfigAvailable()
    {
        Services.Configuration.GetValue("ObjectLimitEntry", out GARRAREX.ConfigurationClasses.ObjectLimitEntry objectLimitEntry);
        return Services.User.AvakinCount < objectLimitEntry.outfit;
    }
    #endregion Event Handlers
}
