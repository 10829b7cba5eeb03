/*
 * Lets server actions drive mini-game UI on the client: opening, updating and closing panels or
 * pushed UI states, and switching chat and HUD controls on or off. ActionOpenPanel picks an opener
 * by panel name, and the opener reports back through callbacks. Panels are stored in _openedPanels
 * and states in _pushedStates, both keyed by the action id, and later close and update actions
 * look entries up by "panel_action_id". Flags record which chat or HUD controls were disabled so
 * OnDestroy can turn them back on and pop anything still registered. Photo mode changes,
 * subscribed in Initialize, are forwarded to open mini-game panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Smartfox.Networking.Components.UI;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    /// <summary>
    /// Registered under the "ui_minigame_proxy" component name; every action handler below runs to
    /// completion in one step and yields nothing.
    /// </summary>
    [NetActorComponent("ui_minigame_proxy")]
    public class UIMiniGameProxyComponent : NetActorComponent
    {
        /// <summary>
        /// Pairs a pushed UI state with the callback that ActionUpdatePanel invokes with the
        /// "settings" dictionary; OnStatePushCallback rejects entries whose StateRef is null.
        /// </summary>
        public class StateNetworkData
        {
            public State                           StateRef;
            public Action<Dictionary<string, object>> UpdateStateDataCallback;
        }
        
        // These states can be pushed/popped using actions.
        private readonly Dictionary<int, StateNetworkData> _pushedStates = new Dictionary<int, StateNetworkData>();

        // These states are opened and then popped once closed by the player.
        private readonly Dictionary<int, Panel> _openedPanels = new Dictionary<int, Panel>();
        
        /// <summary>
        /// These flags are set only when an action disables a control, and an enabling action never
        /// clears them, so OnDestroy runs its restore call whenever a disable happened during this
        /// component's life.
        /// </summary>
        private bool m_hasDisabledChat;
        private bool m_hasDisabledSideButtons;
        private bool m_hasDisabledTopButtons;

        // Action names
        private const string ACTION_UI_OPEN = "open_ui_panel";
        private const string ACTION_UI_CLOSE = "close_ui_panel";
        private const string ACTION_UI_UPDATE = "update_ui_panel";
        private const string ACTION_CHAT_MIN_MAX_ENABLED = "chat_min_max_enabled";
        private const string ACTION_HUD_SIDE_BUTTONS_ENABLED = "hud_side_buttons_enabled";
        private const string ACTION_HUD_TOP_BUTTONS_ENABLED = "hud_top_buttons_enabled";
        
        /// <summary>
        /// The same name is passed to OverrideLiveDrawerVisibility both when an action changes the
        /// drawer and when OnDestroy restores it.
        /// </summary>
        private const string SidebarLockName = "ui_minigame_proxy_component";   
        
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            // Unsubscribed at the end of OnDestroy, so the handler only runs while the component
            // exists.
            PhotoModeHelper.OnPhotoModeStateChange += HandleOnPhotoModeActiveStateChanged;
            yield break;
        }

        /// <summary>
        /// Each id still in either dictionary gets one Pop call before the dictionary is cleared,
        /// then any disabled chat, side or top controls are switched back on.
        /// </summary>
        void OnDestroy()
        {
            // Pop any states that we pushed that weren't popped.
            foreach ( int id in _pushedStates.Keys )
            {
                UIManager.NetActorController.Pop(id, ParentActor.ID);
            }

            _pushedStates.Clear();

            // Close any opened panels that weren't closed.
            foreach ( int panelId in _openedPanels.Keys )
            {
                UIManager.NetActorController.Pop(panelId, ParentActor.ID);
            }

            _openedPanels.Clear();

            if (m_hasDisabledChat)
            {
                // Restores the chat in Maximise mode whatever mode the disabling action chose.
                SetChatMinMaxButtonEnabled(true, Panel_Chat.eChatMode.Maximise);
                m_hasDisabledChat = false;
            }
            if (m_hasDisabledSideButtons)
            {
                GARRAREX.Services.UILiveHUD.OverrideLiveDrawerVisibility(true, SidebarLockName);
                m_hasDisabledSideButtons = false;
            }
            if (m_hasDisabledTopButtons)
            {
                SetHudTopPanelButtonsInteractible(true);
                m_hasDisabledTopButtons = false;
            }
            
            PhotoModeHelper.OnPhotoModeStateChange -= HandleOnPhotoModeActiveStateChanged;
        }

        /// <summary>
        /// Reads the "panel" name and does nothing if it is absent. Dialog-style openers receive
        /// OnPanelAddedCallback and end up in _openedPanels; avatar_builder, minigame_tutorial and
        /// community_goals receive the push and pop callbacks and end up in _pushedStates. Openers
        /// that return a task are started with Forget, so this handler does not wait for them, and
        /// an unknown name only logs an error.
        /// </summary>
        [NetActionProcessor(ACTION_UI_OPEN)]
        IEnumerator ActionOpenPanel(ExecutionContext context, LifeAction lAction)
        {
            if ( lAction.m_Params.GetValidEntry("panel", out string panel) )
            {
                switch (panel)
                {
                    case "contents_table_dialog":
                    {
                        ContentsTableUIDataHelper.OpenContentsTableDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "insufficient_funds_dialog":
                    {
                        UIMinigameProxyPanels.OpenInsufficientFundsDialog(ParentActor.ID, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "award_item_dialog":
                    {
                        UIMinigameProxyPanels.OpenAwardItemDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback).Forget();
                        break;
                    }
                    case "apply_badge_dialog":
                    {
                        UIMinigameProxyPanels.OpenEquipBadgeDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "rewards_overview_dialog":
                    {
                        UIMinigameProxyPanels.OpenRewardsOverviewDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "rewards_claim_dialog":
                    {
                        UIMinigameProxyPanels.OpenRewardsClaimDialog(ParentActor.ID, lAction, OnPanelAddedCallback).Forget();
                        break;
                    }
                    case "scene_entry_requirements_dialog":
                    {
                        UIMinigameProxyPanels.OpenSceneEntryRequirementsDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "shop_item_picker":
                    {
                        ShopItemPickerHandler.ShowPanel(ParentActor.ID, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "avatar_builder":
                    {
                        State_AvatarBuilder.Show(ParentActor.ID, lAction, OnStatePushCallback, OnStatePopCallback).Forget();
                        break;
                    }
                    // Both names share one opener; the received name is passed through so the
                    // opener can tell them apart.
                    case "quiz_tutorial_dialog":
                    case "tutorial_dialog":
                    {
                        UIMinigameProxyPanels.OpenTutorialDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "on_demand":
                    {
                        UIMinigameProxyPanels.OpenOnDemandDialog(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "minigame_tutorial":
                    {
                        UIMinigameProxyPanels.OpenMiniGameTutorial(ParentActor.ID, lAction, OnStatePushCallback, OnStatePopCallback).Forget();
                        break;
                    }
                    case "community_goals":
                    {
                        UIMinigameProxyPanels.OpenCommunityGoalsDialog(ParentActor.ID, lAction, OnStatePushCallback, OnStatePopCallback).Forget();
                        break;
                    }
                    case "qte_slider":
                    {
                        UIMinigameProxyPanels.OpenQuickTimeEventSlider(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    case "countdown_timer":
                    {
                        UIMinigameProxyPanels.OpenCountdownTimer(ParentActor.ID, panel, lAction, OnPanelAddedCallback);
                        break;
                    }
                    default:
                        LogService.LogError($"Failed to open mini game panel '{panel}'. Make sure it is implemented.");
                        break;
                }
            }

            yield break;
        }

        [NetActionProcessor(ACTION_UI_CLOSE)]
        IEnumerator ActionClosePanel(ExecutionContext context, LifeAction lAction)
        {
            // The || short-circuits: an id found in _pushedStates is removed there and
            // _openedPanels is not checked. Pop runs only if an entry was removed, so a repeated
            // close for id 7 pops once and the second call finds nothing and is ignored.
            if ( lAction.m_Params.GetValidEntry("panel_action_id", out int panelID))
            {
                // Check if this is a state that was pushed and try to pop it.
                if (_pushedStates.Remove(panelID) || _openedPanels.Remove(panelID))
                {
                    UIManager.NetActorController.Pop(panelID, ParentActor.ID);    
                }
            }

            yield break;
        }
        
        [NetActionProcessor(ACTION_UI_UPDATE)]
        IEnumerator ActionUpdatePanel(ExecutionContext context, LifeAction lAction)
        {
            // Needs both the id and a "settings" dictionary. One id is checked against both
            // dictionaries, and a panel that is not a Panel_BaseMiniGame gets no update.
            if ( lAction.m_Params.GetValidEntry("panel_action_id", out int panelId) && lAction.m_Params.GetValidEntry("settings", out Dictionary<string, object> data, null) )
            {
                _openedPanels.TryGetValue(panelId, out Panel openedPanel);
                Panel_BaseMiniGame panel = openedPanel as Panel_BaseMiniGame;
                if (panel != null)
                {
                    panel.UpdatePanel(data);
                }
                
                if (_pushedStates.TryGetValue(panelId, out StateNetworkData state))
                {
                    state.UpdateStateDataCallback.AttemptInvoke(data);
                }
            }

            yield break;
        }

        [NetActionProcessor(ACTION_CHAT_MIN_MAX_ENABLED)]
        IEnumerator ActionChatMinMaxButtonEnabled(ExecutionContext context, LifeAction lAction)
        {
            // Runs only when both entries are read. For example, maximised true with
            // min_max_button_enabled false sets m_hasDisabledChat and leaves the chat in Maximise
            // with its min/max button disabled.
            if ( lAction.m_Params.GetValidEntry("maximised", out bool maximise, false) &&
                lAction.m_Params.GetValidEntry("min_max_button_enabled", out bool minMaxButtonEnabled, false) )
            {
                if (!minMaxButtonEnabled)
                {
                    m_hasDisabledChat = true;
                }
                SetChatMinMaxButtonEnabled(minMaxButtonEnabled, maximise ? Panel_Chat.eChatMode.Maximise : Panel_Chat.eChatMode.Minimise);
            }
            yield break;
        }
        
        [NetActionProcessor(ACTION_HUD_SIDE_BUTTONS_ENABLED)]
        IEnumerator ActionSetHudSideButtonsEnabled(ExecutionContext context, LifeAction lAction)
        {
            // A false value hides the live drawer under SidebarLockName and marks it for restoring
            // in OnDestroy.
            if (lAction.m_Params.GetValidEntry("enabled", out bool enabled, false))
            {
                if (!enabled)
                {
                    m_hasDisabledSideButtons = true;
                }
                GARRAREX.Services.UILiveHUD.OverrideLiveDrawerVisibility(enabled, SidebarLockName);
            }
            yield break;
        }

        [NetActionProcessor(ACTION_HUD_TOP_BUTTONS_ENABLED)]
        IEnumerator ActionSetHudTopButtonsEnabled(ExecutionContext context, LifeAction lAction)
        {
            // A false value makes every top bar button non-interactable and marks them for
            // restoring in OnDestroy.
            if (lAction.m_Params.GetValidEntry("enabled", out bool enabled, false))
            {
                if (!enabled)
                {
                    m_hasDisabledTopButtons = true;
                }
                SetHudTopPanelButtonsInteractible(enabled);
            }
            yield break;
        }

        /// <summary>
        /// Called by state openers once a state is pushed. A second push with the same id replaces
        /// the earlier entry.
        /// </summary>
        void OnStatePushCallback(int panelID, StateNetworkData stateData)
        {
            if ( stateData == null || stateData.StateRef == null )
            {
                LogService.LogError("Invalid state reference. When pushing a new state via UIMiniGameProxyComponent make sure the StateRef is set.");
                return;
            }
            
            _pushedStates[panelID] = stateData;
        }

        /// <summary>
        /// Called when a state is popped, so later close or update actions for this id no longer
        /// find it.
        /// </summary>
        void OnStatePopCallback(int panelID, State state)
        {
            _pushedStates?.Remove(panelID);
        }

        /// <summary>
        /// Called by panel openers. A null panel is not registered. The destroyed-event hook means
        /// a panel the player closes is dropped from _openedPanels and popped on the controller.
        /// </summary>
        void OnPanelAddedCallback(int actionID, Panel panel)
        {
            if (panel == null)
            {
                return;
            }
            
            _openedPanels[actionID] = panel;

            panel.destroyedEvent += HandleOnPanelDestroyedEvent;
        }

        /// <summary>
        /// Unsubscribes first, then finds the panel's id by scanning values for the same reference,
        /// with -1 meaning not found. If ActionClosePanel already removed the entry before its Pop,
        /// Remove returns false here and no second Pop is issued.
        /// </summary>
        void HandleOnPanelDestroyedEvent(Panel panel)
        {
            panel.destroyedEvent -= HandleOnPanelDestroyedEvent;
            
            int panelID = -1;
            foreach ( var (key, value) in _openedPanels)
            {
                if (value == panel)
                {
                    panelID = key;
                    break;
                }
            }
            
            if (panelID > -1 && _openedPanels.Remove(panelID))
            {
                UIManager.NetActorController.Pop(panelID, ParentActor.ID);
            }
        }

        /// <summary>
        /// Returns silently when there is no chat system or chat UI, so chat actions and OnDestroy
        /// have no effect in that case.
        /// </summary>
        static void SetChatMinMaxButtonEnabled(bool enabled, Panel_Chat.eChatMode defaultChatMode)
        {
            if(Services.LifeClient.ChatSystem == null || Services.LifeClient.ChatSystem.UI == null)
            {
                return;    
            }
            
            Services.LifeClient.ChatSystem.UI.SetChatMinMaxEnabled(enabled, defaultChatMode);
        }

        static void SetHudTopPanelButtonsInteractible(bool interactible)
        {
            // Applies to every top bar button at once; there is no per-button state to restore.
            UIManager.TopBarManager.ToggleAllInteractability(interactible);
        }

        void HandleOnPhotoModeActiveStateChanged(bool photoModeActive)
        {
            // Passed on as a PhotoMode event; only registered panels are told, not pushed states.
            NotifyPanelsOnGameModeChanges(photoModeActive, Panel_BaseMiniGame.GameModePanelEventTypes.PhotoMode);
        }
        
        void NotifyPanelsOnGameModeChanges(bool modeIsActive, Panel_BaseMiniGame.GameModePanelEventTypes modeType)
        {
            // Panels that are not Panel_BaseMiniGame are skipped.
            foreach (Panel panel in _openedPanels.Values)
            {
                if (panel is Panel_BaseMiniGame miniGameBase)
                {
                    miniGameBase.NotifyGameModeActiveStateChanged(modeIsActive, modeType);
                }
            }
        }
    }
}
