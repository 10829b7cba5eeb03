/*
 * Runs the dance item picker page of the live drawer as a state that owns a nested state machine.
 * Entering builds an ItemPickerData and a DanceItemPickerDataHolder once from the
 * "DanceItemPicker" configuration, then waits for the static OnItemDataFiltered event before
 * pushing the categories state. Setup fetches the view, binds its callbacks and subscribes to
 * avatar actions, interaction events, drawer movement and the back button. Despawn undoes those
 * subscriptions and closes the sequence panel on exit or suspend. The holder calls back here to
 * show the sequence panel, forward picks and leave the page.
 */
using GARRAREX.ConfigurationClasses;
using GARRAREX;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator.UI.Panels;
using States.ItemPicker;
using System;
using UnityEngine;
using DancePicker = GARRAREX.ConfigurationClasses.DanceItemPicker;

public class LiveDrawerState_DanceItemPicker : StateWithStateMachine
{
    /// <summary>
    /// Serves both as the ItemPickerData key and as the second category route.
    /// </summary>
    private const string IdKey = "MultiTagAnimation";

    private StateData m_StateData;
    private LiveDrawerView_DanceItemPicker m_View;
    private Panel_DanceRoutineSequence m_SequencePanel;
    private ItemPickerData m_ItemPickerData;
    private DanceItemPickerDataHolder m_DataHolder;
    /// <summary>
    /// Set when the filter state is pushed and cleared on return; passed with the search text to an
    /// open filter result state.
    /// </summary>
    private bool m_FiltersOpened = false;

    public override void AttachData(object obj)
    {
        // Any other object is ignored and the previous StateData stays.
        if (obj is StateData)
        {
            m_StateData = obj as StateData;
        }
    }

    protected override void OnEnter()
    {
        base.OnEnter();

        // InitialiseData runs first because Setup writes the view into m_DataHolder, which
        // InitialiseData creates.
        InitialiseData();
        Setup();
    }

    protected override void OnExit()
    {
        Despawn();
        base.OnExit();
    }

    protected override void OnSuspend()
    {
        Despawn();
        base.OnSuspend();
    }

    protected override void OnResume()
    {
        // An empty nested machine means no categories state is showing, so InitialiseData runs
        // again to re-subscribe OnInitialEnter, which Despawn removed, and refresh the holder;
        // otherwise Setup alone rebinds the view.
        if(m_StateMachine.StateCount < 1)
        {
            InitialiseData();
        }
        
        Setup();
        base.OnResume();
    }

    protected override void OnReset()
    {
        base.OnReset();

        // Pop all states in StateMchine
        int lNumStates = m_StateMachine.StateCount;
        for (int i = 0; i < lNumStates; i++)
        {
            m_StateMachine.Pop();
        }
        
        InitialiseData();
        Setup();
    }

    private void InitialiseData()
    {
        // Fetch data
        DancePicker lData;
        // Later lines use ?. on lData, so when it is null the folders, suggestions, filters and
        // loca map all receive null.
        Services.Configuration.GetValue("DanceItemPicker", out lData);

        // Need to wait for ID filters to be ready
        BaseItemPickerDataHolder.OnItemDataFiltered += OnInitialEnter;

        // The picker data and the holder are built once and reused across resets and resumes.
        if (m_ItemPickerData == null)
        {
            m_ItemPickerData = new ItemPickerData(IdKey);
            // Any gender string containing "female" picks FEMALE; everything else, including
            // "male", picks MALE.
            m_ItemPickerData.ChangeGender(User.CurrentConfig.Config.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE);
            m_ItemPickerData.AllowLevelLockedItems = true;
            m_ItemPickerData.AddRoute(ItemPickerCategoryData.GetCategory("DancePickerAvakin"));
            m_ItemPickerData.AddRoute(ItemPickerCategoryData.GetCategory(IdKey));
            m_ItemPickerData.OwnershipCheck = BaseItemPickerData.OwnedState.All;
            m_ItemPickerData.AllowHiddenItems = true;
            m_ItemPickerData.IgnoreHiddenForOwnershipCheck = false;
            var lRequiredTags = lData?.item_picker_required_tags;
            // Required tags are set only when the configuration lists some, copied into a new
            // list.
            if (lRequiredTags != null)
                m_ItemPickerData.RequiredTags = new BaseItemPickerData.TagList(new System.Collections.Generic.List<string>(lRequiredTags));
        }

        if (m_DataHolder == null)
        {
            var lActionSequence = new ActionSequence();
            m_DataHolder = new DanceItemPickerDataHolder(lActionSequence, null);
            m_DataHolder.SortStyle = SortState.None;
            m_DataHolder.InitSItemFolders(lData?.item_folders);
            m_DataHolder.InitSuggestions(lData?.suggestion);
            m_DataHolder.InitFilters(lData?.tag_filters);
            m_DataHolder.InitLocaMap(lData?.loca);
            m_DataHolder.m_BaseView = m_View;
            m_DataHolder.m_StateData = m_StateData;
            m_DataHolder.OnDanceElementSelected = OnDanceElementSelected;
            m_DataHolder.OnDanceSequenceSelected = OnDanceSequenceSelected;
            m_DataHolder.ShowDanceSequencePanel = ShowDanceSequencePanel;
            // ExitState leads to OnExitPressed, which raises the state data's back event.
            m_DataHolder.ExitState = OnExitPressed;

            // This will kickstart the initial category push back in OnInitialEnter
            m_DataHolder.AddData(m_ItemPickerData);
        }
        else
        {
            // A holder that already exists keeps its picker data and is told to make it current
            // again.
            m_DataHolder.SetCurrentData();
        }
    }

    private void Setup()
    {
        // Setup View
        m_View = (m_StateData.ChangeContentViewEvent(typeof(LiveDrawerView_DanceItemPicker)) as LiveDrawerView_DanceItemPicker);
        m_View.Initialise();
        m_View.SetTopOffset(UIManager.IsActive<Panel_TopBar>());
        m_View.OnReturnPressed = OnReturnPressed;
        m_View.OnFilterPressed = OnFilterPressed;
        m_View.OnSearchTextChanged = OnSearchInputChanged;
        
        // Update view
        m_DataHolder.m_BaseView = m_View;

        // Register events
        Services.LifeClient.LiveAvatar.Action.m_ActionPreProcessCallback -= OnActionPreprocess;
        Services.LifeClient.LiveAvatar.Action.m_ActionPostProcessCallback -= OnActionPostprocess;
        Services.LifeClient.LiveAvatar.Action.m_ActionPreProcessCallback += OnActionPreprocess;
        Services.LifeClient.LiveAvatar.Action.m_ActionPostProcessCallback += OnActionPostprocess;
        Services.LifeClient.LiveAvatar.OnInteractionEvent -= OnInteractionEvent;
        Services.LifeClient.LiveAvatar.OnInteractionEvent += OnInteractionEvent;
        Services.UILiveHUD.DrawerController.OnBeginTranslateEvent -= OnSliderTranslate;
        Services.UILiveHUD.DrawerController.OnBeginTranslateEvent += OnSliderTranslate;

        // The back delegate is tied to the live drawer's GameObject and is skipped when no drawer
        // is active; Despawn deregisters it the same way.
        var lLiveDrawer = UIManager.GetActive<Panel_LiveDrawer>();
        if (lLiveDrawer != null)
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(lLiveDrawer.gameObject, OnReturnPressed);
        }
    }

    private void Despawn()
    {
        if (m_SequencePanel != null)
        {
            UIManager.Pop(m_SequencePanel);
            m_SequencePanel = null;
        }

        BaseItemPickerDataHolder.OnItemDataFiltered -= OnInitialEnter;
        Services.LifeClient.LiveAvatar.Action.m_ActionPreProcessCallback -= OnActionPreprocess;
        Services.LifeClient.LiveAvatar.Action.m_ActionPostProcessCallback -= OnActionPostprocess;
        Services.LifeClient.LiveAvatar.OnInteractionEvent -= OnInteractionEvent;
        Services.UILiveHUD.DrawerController.OnBeginTranslateEvent -= OnSliderTranslate;
        
        var lLiveDrawer = UIManager.GetActive<Panel_LiveDrawer>();
        if (lLiveDrawer != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(lLiveDrawer.gameObject);
        }
    }

    private void OnInitialEnter()
    {
        // The ?. skips the push when there is no nested machine; the handler then removes itself,
        // so later filter events push nothing more.
        m_StateMachine?.Push<DanceItemPickerState_Categories>(m_DataHolder, PushState.Additive);
        States.ItemPicker.BaseItemPickerDataHolder.OnItemDataFiltered -= OnInitialEnter;
    }

    private void OnSearchInputChanged(string search)
    {
        // An open filter result state is updated in place; any other current state gets a new
        // filter result state pushed on top with the search text.
        if (m_StateMachine?.GetCurrentState().GetType() == typeof(DanceItemPickerState_FilterResult))
        {
            (m_StateMachine?.GetCurrentState() as DanceItemPickerState_FilterResult).UpdateSearch(search, m_FiltersOpened);
        }
        else
        {
            var lData = new DanceItemPickerState_FilterResult.FilterData(m_DataHolder, null, search);
            m_StateMachine?.Push<DanceItemPickerState_FilterResult>(lData, PushState.Additive);
        }
    }
    
    private void OnFilterPressed()
    {
        m_StateMachine?.Push<DanceItemPickerState_Filter>(m_DataHolder, PushState.Additive);
        m_FiltersOpened = true;
    }

    private void OnExitPressed()
    {
        if (m_StateData != null)
        {
            m_StateData.OnBackPressedEvent.AttemptInvoke();
        }
    }

    private void OnReturnPressed()
    {
        // The holder's return handler runs only when set; the search box and filter flag are
        // cleared either way.
        if (m_DataHolder != null && m_DataHolder.OnReturnPressed != null)
        {
            m_DataHolder.OnReturnPressed();
        }

        m_View.ClearSearch();
        m_FiltersOpened = false;
    }

    private void ToggleCounterPanels(bool lShow)
    {
        Services.UILiveHUD.ForceHideMiniGameHolder(!lShow, this);
    }

    private void OnClearSelection()
    {
        m_DataHolder.OnClearSelection.AttemptInvoke();
    }

    private void OnSliderTranslate(LiveDrawerController.eExpandState expandState)
    {
        if (m_SequencePanel != null)
        {
            // The sequence panel minimises whenever the drawer moves to any state other than
            // Expanded.
            m_SequencePanel.OnMinimise(expandState != LiveDrawerController.eExpandState.Expanded);
        }
    }

    private void ShowDanceSequencePanel(bool lShow)
    {
        if (lShow)
        {
            // At most one panel exists; a second show request leaves the current one untouched.
            if (m_SequencePanel == null)
            {
                m_SequencePanel = UIManager.Push<Panel_DanceRoutineSequence>();
                m_SequencePanel.Setup(m_DataHolder);
                m_SequencePanel.OnSaveEvent = OnSequenceSaveClicked;
                m_SequencePanel.OnItemAdded = OnItemAddedToSequence;
            }
        }
        else
        {
            if (m_SequencePanel != null)
            {
                UIManager.Pop(m_SequencePanel);
                m_SequencePanel = null;
            }
        }
    }

    private void OnDanceElementSelected(DanceItemPickerCellView_Item obj)
    {
        if (m_SequencePanel != null)
        {
            m_SequencePanel.OnElementSelected(obj);
        }
    }

    private void OnDanceSequenceSelected(DanceItemPickerCellView_Item obj)
    {
        if (m_SequencePanel != null)
        {
            m_SequencePanel.OnSequenceSelected(obj);
        }
    }

    private void OnSequenceSaveClicked(ActionSequence sequence)
    {
    }

    private void OnItemAddedToSequence()
    {
        m_DataHolder.OnItemAddedToSequence.AttemptInvoke();
    }

    /// <summary>
    /// With LockAnims off this returns false and changes nothing. With it on, it disables animation
    /// interaction and hides both the Animation and DanceItemPicker pages before returning true.
    /// </summary>
    static public bool IsAnimationLockedState()
    {
        if (!Services.LifeClient.LiveAvatar.Animation.LockAnims)
        {
            return false;
        }

        Services.UILiveHUD.DrawerController.FrontData.SetAnimationInteractable(false);
        Services.UILiveHUD.DrawerController.PopExact(LiveDrawerController.ePage.Animation, LiveDrawerController.eExpandState.Hidden);
        Services.UILiveHUD.DrawerController.PopExact(LiveDrawerController.ePage.DanceItemPicker, LiveDrawerController.eExpandState.Hidden);
        return true;
    }

    private void OnActionPreprocess(LifeAction lAction)
    {
        // Only these action names matter; others pass through. "path" pauses the sequence panel,
        // "stop" closes it, "anim" does nothing, and "shop" or "deeplink" pop the quick shop state
        // from the nested machine.
        switch (lAction.m_Action)
        {
            case "path":
                {
                    if (m_SequencePanel != null)
                    {
                        m_SequencePanel.OnSequencePaused();
                    }

                    return;
                }
            case "stop":
                {
                    if (m_SequencePanel != null)
                    {
                        UIManager.Pop(m_SequencePanel);
                        m_SequencePanel = null;
                    }

                    return;
                }
            case "anim":
                {
                    return;
                }
            case "shop":
            case "deeplink":
                {
                    m_StateMachine.PopExact<State_QuickShop>();
                    break;
                }
        }
    }

    private void OnActionPostprocess(LifeAction lAction)
    {
        switch (lAction.m_Action)
        {
            case "path":
                {
                    string lInterruptValue;
                    // A missing "i" parameter reads as empty. Empty means the path ran
                    // uninterrupted and the sequence resumes; any other value leaves the page.
                    lAction.m_Params.GetValidEntry("i", out lInterruptValue, string.Empty);
                    
                    if (lInterruptValue.Equals(string.Empty))
                    {
                        // Not interrupted
                        if (m_SequencePanel != null)
                        {
                            m_SequencePanel.OnSequenceResumed();
                        }
                    }
                    else
                    {
                        // Interrupted
                        OnExitPressed();
                    }
                }
                break;
        }
    }

    private void OnInteractionEvent(BaseInteractionEvent obj)
    {
        var lType = obj.GetType();
        // Types are compared exactly, so a subclass of one of these events triggers neither
        // branch. Player actions, animations and room travel leave the page; rewards clear the
        // selection.
        if (lType == typeof(PlayerActionInteractionEvent) || lType == typeof(AnimationInteractionEvent) || lType == typeof(RoomTravelInteractionEvent))
        {
            OnExitPressed();
        }
        else if (lType == typeof(RewardInteractionEvent))
        {
            OnClearSelection();
        }
    }

    /// <summary>
    /// Extends the drawer's StateData with an animation-played callback, a play/pause toggle
    /// callback and a flag; AttachData keeps only an object of this type.
    /// </summary>
    public class StateData : LiveDrawerController.StateData
    {
        public Action<AnimationItem> m_OnNewAnimPlayedEvent;
        public Action<AnimationItem, bool> m_OnTogglePlayPauseEvent;
        public bool m_TogglePlayAndPause;
    }
}
