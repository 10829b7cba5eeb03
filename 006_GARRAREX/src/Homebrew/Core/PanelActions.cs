/*
 * Runs named panel actions, each given as an action string plus a loosely typed payload
 * dictionary, against the homebrew panel manager, its named data buckets, and shared UI such as
 * the chat panel and the loading screen. Execute switches on the action name and hands the
 * untouched payload to one handler, which reads its own keys, logs and returns when a required key
 * is missing, and then finds its target panel. Many handlers build that panel reference through
 * ExtractPanelRef from bucket_name and panel_id, falling back to the current panel or the bare
 * panel_id. Data actions address a bucket by name, rewrite panel-relative paths using panel_id,
 * and several of them register the bucket when it does not yet exist. The only shared state is one
 * callback, set through SetOnActiveStates and called by the set_active_states action.
 */
using Cysharp.Text;
using Homebrew.Components;
using Homebrew.Data;
using Homebrew.Panels;
using Homebrew.Responses;
using JsonFx.Json;
using GARRAREX;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.Core
{
    /// <summary>
    /// Static, so any caller that holds an action name and a payload can run it without an
    /// instance; the only state kept between calls is the set_active_states callback field.
    /// </summary>
    public static class PanelActions
    {
        /// <summary>
        /// Holds a single observer for set_active_states: each SetOnActiveStates call replaces the
        /// previous callback instead of adding another.
        /// </summary>
        private static Action<Dictionary<string, bool>> _onSetActiveStates;

        /// <summary>
        /// The action name must match a case exactly, since a string switch is case-sensitive.
        /// Every call is logged before dispatch, so even "nop" and unknown names leave a trace, and
        /// each handler does its own payload validation.
        /// </summary>
        public static void Execute(string action, IDictionary<string, object> payload)
        {
            LogService.Log($"PanelActions: {action}");
            switch (action)
            {
                case "back":
                    Back();
                    break;
                case "bind_back":
                    BindBack(payload);
                    break;
                case "close":
                    Close(payload);
                    break;
                case "close_all":
                    CloseAll();
                    break;
                case "push_panel":
                    PushPanel(payload);
                    break;
                case "deep_link":
                    DeepLink(payload);
                    break;
                case "play_animation":
                    PlayAnimation(payload);
                    break;
                case "play_kf_animation":
                    PlayKeyFrameAnimation(payload);
                    break;
                case "set_active_states":
                    SetActiveStates(payload);
                    break;
                case "bind":
                    BindElement(payload);
                    break;
                case "bindings":
                    BindElements(payload);
                    break;
                case "bind_responses":
                    BindResponses(payload);
                    break;
                case "merge":
                    MergeData(payload);
                    break;
                case "block_panel_interaction":
                    BlockPanelInteraction(payload);
                    break;
                case "move_element":
                    MoveElement(payload);
                    break;
                case "enable_chat":
                    EnableChat(payload);
                    break;
                case "hide_panel":
                    HidePanel(payload);
                    break;
                case "response_activate":
                    ResponseActivate(payload);
                    break;
                case "loading_screen":
                    LoadingScreen(payload);
                    break;
                case "spinner":
                    Spinner(payload);
                    break;
                case "start_countdown":
                    // The three countdown actions share one handler and differ only in the enum
                    // value passed, so a new countdown command needs a case here and a matching
                    // case in CountdownActions.
                    CountdownActions(payload, CountdownActionType.Start);
                    break;
                case "stop_countdown":
                    CountdownActions(payload, CountdownActionType.Stop);
                    break;
                case "reset_countdown":
                    CountdownActions(payload, CountdownActionType.Reset);
                    break;
                case "data_path_set":
                    DataPathSet(payload);
                    break;
                case "data_path_remove":
                    DataPathRemove(payload);
                    break;
                case "array_add":
                    ArrayAdd(payload);
                    break;
                case "array_insert":
                    ArrayInsert(payload);
                    break;
                case "array_replace":
                    ArrayReplace(payload);
                    break;
                case "array_replace_by_value":
                    ArrayReplaceByValue(payload);
                    break;
                case "array_remove":
                    ArrayRemove(payload);
                    break;
                case "array_remove_by_value":
                    ArrayRemoveByValue(payload);
                    break;
                // Accepted and ignored on purpose, so a payload that carries no work does not fall
                // into the default branch and get logged as an error.
                case "nop":
                    break;
                // Unknown names are only logged as errors; nothing is thrown back to the caller,
                // so a later action in the same sequence still runs.
                default:
                    LogService.LogError(ZString.Format("Homebrew panel action '{0}' not recognised.", action));
                    break;
            }
        }

        /// <summary>
        /// Tells CountdownActions which timer method to call on the HomebrewCountdownUI it finds.
        /// </summary>
        private enum CountdownActionType
        {
            Start,
            Stop,
            Reset
        }

        /// <summary>
        /// Neither key is checked here, so a missing one simply reaches the lookups as its unset
        /// value. The panel must be active (found by panel_id), and the element is then searched
        /// for in the loaded-panel entry for that panel's PanelRef.
        /// </summary>
        private static void CountdownActions(IDictionary<string, object> payload, CountdownActionType actionType)
        {
            payload.GetValidEntry("panel_id", out string panelID);
            payload.GetValidEntry("element_id", out string elementID);

            Panel_HomebrewMiniGame panel = UIManager.HomebrewManager.GetActivePanel(panelID);
            if (panel != null)
            {
                // The active panel is used only to get its PanelRef; the element search goes
                // through the loaded-panel record's References, filtered to HomebrewCountdownUI
                // components with this element id.
                var element = UIManager.HomebrewManager.GetLoadedPanel(panel.PanelRef).References.GetElementOfType<HomebrewCountdownUI>(elementID);
                if (element != null)
                {
                    switch (actionType)
                    {
                        case CountdownActionType.Start:
                            element.StartTimer();
                            break;
                        case CountdownActionType.Stop:
                            element.StopTimer();
                            break;
                        case CountdownActionType.Reset:
                            element.Reset();
                            break;
                        // With the three current enum values this branch is never reached; it only
                        // matters if a value is added to CountdownActionType without a matching
                        // case.
                        default:
                            LogService.LogError(ZString.Format("Homebrew countdown element '{0}' for panel '{1}' does not support action type '{2}'", elementID, panelID, actionType));
                            break;
                    }
                }
                else
                {
                    // Ids starting with "ScrollerCell_" belong to scroller cells, which can be
                    // reused for other rows, so a miss there is logged as information instead of
                    // as an error.
                    if(elementID.StartsWith("ScrollerCell_"))
                    {
                        LogService.Log(ZString.Format("Homebrew countdown element '{0}' for panel '{1}' not found but may have been recycled by scroller", elementID, panelID));
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Homebrew countdown element '{0}' for panel '{1}' not found", elementID, panelID));
                    }
                }
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for CountdownActions", panelID));
            }
        }

        /// <summary>
        /// The flags are checked in a fixed priority: minimise_chat beats hide, and hide beats
        /// active_state; the first one set returns. Only when neither is set does active_state
        /// matter, and then only if a homebrew panel is active. True puts chat one sorting slot
        /// above that panel, so a SortingIDX of 10 gives chat 11. False hands chat back to the UI
        /// manager's own sorting.
        /// </summary>
        public static void EnableChat(IDictionary<string, object> payload)
        {
            payload.GetValidEntry("active_state", out bool activeState);
            payload.GetValidEntry("minimise_chat", out bool minimiseChat);
            payload.GetValidEntry("hide", out bool hide);

            Panel_Chat chatPanel = UIManager.GetActive<Panel_Chat>();

            if (chatPanel == null)
            {
                LogService.LogError("No Chat panel active");
                return;
            }

            // Returning here means a payload with both minimise_chat and hide set only minimises
            // the chat.
            if (minimiseChat)
            {
                chatPanel.ForceMinimizedState();
                return;
            }

            if (hide)
            {
                chatPanel.Hide();
                return;
            }

            // With no active homebrew panel the method ends silently, so active_state has no
            // effect.
            Panel_HomebrewMiniGame homebrewPanel = UIManager.HomebrewManager.GetActivePanel();

            if (homebrewPanel != null)
            {
                if (activeState)
                {
                    chatPanel.SetSortingOrder(homebrewPanel.SortingIDX + 1);
                }
                else
                {
                    UIManager.AddPanelToSorting(chatPanel);
                }
            }
        }

        /// <summary>
        /// Reparents one element under another inside the same active panel, then resets its
        /// position, visibility and anchors. Only panel_id is required; if the panel, the element
        /// or the target is not found, the method returns without logging.
        /// </summary>
        private static void MoveElement(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("panel_id", out string panelID))
            {
                LogService.LogError("Homebrew no panel_id for Move Element");
                return;
            }
            payload.GetValidEntry("element_id", out string elementID);
            payload.GetValidEntry("target_id", out string targetID);
            payload.GetValidEntry("active_state", out bool activeState);

            var panel = UIManager.HomebrewManager.GetActivePanel(panelID);
            if (panel != null)
            {
                var element = panel.References.GetElementOfType<RectTransform>(elementID);
                var target = panel.References.GetElementOfType<RectTransform>(targetID);
                if (element != null && target != null)
                {
                    // SetParent without a second argument keeps the world position, which is why
                    // the anchored position is zeroed and the anchors reset right after, so the
                    // element is placed by its new parent.
                    element.SetParent(target);
                    element.anchoredPosition = Vector2.zero;
                    // The active state comes straight from the payload, so a moved element is
                    // hidden unless active_state is set to true.
                    element.gameObject.SetActive(activeState);
                    element.SetAnchor(AnchorPresets.StretchAll);
                }
            }
        }

        /// <summary>
        /// Passes the bare panel_id, not a bucket-qualified reference, so the manager has to
        /// resolve the panel from its id alone.
        /// </summary>
        private static void BlockPanelInteraction(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("panel_id", out string panelID))
            {
                LogService.LogError("Homebrew no panel_id for Block Panel Interaction");
                return;
            }

            payload.GetValidEntry("block_active", out bool blockActive);
            UIManager.HomebrewManager.SetPanelInteractionState(panelID, blockActive);
        }

        /// <summary>
        /// Merges a dictionary into a named data bucket, or creates the bucket with that dictionary
        /// as its first content when the bucket does not exist yet. data may be a JSON object
        /// string or a dictionary that is already built.
        /// </summary>
        private static void MergeData(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for merge action");
                return;
            }

            payload.GetValidEntry("data", out object rawData);
            // A non-empty string is parsed as JSON, a dictionary is used as is, and anything else,
            // including a missing entry or an empty string, becomes an empty dictionary. For
            // example, a null data merges nothing but still registers the bucket if it is new.
            var data = rawData switch
            {
                string serialized when !string.IsNullOrEmpty(serialized) => JsonReader.Deserialize<Dictionary<string, object>>(serialized),
                Dictionary<string, object> toMerge => toMerge,
                _ => new Dictionary<string, object>()
            };

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket);
            // A new bucket is registered with the incoming data and the method returns, so no
            // Merge call is made on a freshly created bucket.
            if (panelData == null)
            {
                // create new bucket
                UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket, data);
                return;
            }
            panelData.Merge(data);
        }

        /// <summary>
        /// Binds one element to one data address on a loaded panel. All four keys are required and
        /// are checked in order, and only the first one missing is reported. The panel is looked up
        /// among loaded panels by a reference built from bucket_name and panel_id, so it does not
        /// have to be the active panel.
        /// </summary>
        private static void BindElement(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("data_address", out string dataPath))
            {
                LogService.LogError("Homebrew no 'data_address' for Bind Element.");
                return;
            }
            if (!payload.GetValidEntry("element_id", out string id))
            {
                LogService.LogError("Homebrew no 'element_id' for Bind Element.");
                return;
            }
            if (!payload.GetValidEntry("bucket_name", out string bucketName))
            {
                LogService.LogError("Homebrew no 'bucket_name' for Bind Element.");
                return;
            }
            if (!payload.GetValidEntry("panel_id", out string panelID))
            {
                LogService.LogError("Homebrew no 'panel_id' for Bind Element.");
                return;
            }

            string panelRef = Utils.CreatePanelRef(bucketName, panelID);
            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel != null)
            {
                panel.Bind(id, dataPath);
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for Bind Element", panelRef));
            }
        }

        /// <summary>
        /// Same lookup as BindElement, but for many elements at once: bindings maps element id to
        /// data address. A value that is not a string reaches Bind as null through the as-cast, and
        /// it is not filtered or logged here.
        /// </summary>
        private static void BindElements(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bindings", out Dictionary<string, object> bindings))
            {
                LogService.LogError("Homebrew no 'bindings' for Bind Elements.");
                return;
            }
            if (!payload.GetValidEntry("bucket_name", out string bucketName))
            {
                LogService.LogError("Homebrew no 'bucket_name' for Bind Elements.");
                return;
            }
            if (!payload.GetValidEntry("panel_id", out string panelID))
            {
                LogService.LogError("Homebrew no 'panel_id' for Bind Elements.");
                return;
            }

            string panelRef = Utils.CreatePanelRef(bucketName, panelID);
            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel != null)
            {
                // Bindings are applied in the dictionary's enumeration order, one Bind call per
                // element.
                foreach (var pair in bindings)
                    panel.Bind(pair.Key, pair.Value as string);
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for Bind Elements", panelRef));
            }
        }

        /// <summary>
        /// Binds response lists to keys on a loaded panel. Each value must be exactly a string
        /// array; any other type, such as a list or an object array, is passed to BindResponses as
        /// null by the as-cast.
        /// </summary>
        private static void BindResponses(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("responses", out Dictionary<string, object> responses))
            {
                LogService.LogError("Homebrew no 'responses' for Bind Responses.");
                return;
            }
            if (!payload.GetValidEntry("bucket_name", out string bucketName))
            {
                LogService.LogError("Homebrew no 'bucket_name' for Bind Responses.");
                return;
            }
            if (!payload.GetValidEntry("panel_id", out string panelID))
            {
                LogService.LogError("Homebrew no 'panel_id' for Bind Responses.");
                return;
            }

            string panelRef = Utils.CreatePanelRef(bucketName, panelID);
            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel != null)
            {
                foreach (var pair in responses)
                    panel.BindResponses(pair.Key, pair.Value as string[]);
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for Bind Responses", panelRef));
            }
        }

        /// <summary>
        /// Public hook that lets other code observe set_active_states payloads; the last callback
        /// set is the only one called.
        /// </summary>
        public static void SetOnActiveStates(Action<Dictionary<string, bool>> onSetActiveStates)
        {
            _onSetActiveStates = onSetActiveStates;
        }

        /// <summary>
        /// The panel reference comes from ExtractPanelRef, so it may be the current panel, a bare
        /// id or a bucket-qualified ref. FetchPanelID gives the plain id used only in log messages.
        /// element_list may be a JSON string mapping names to booleans, or a dictionary whose
        /// values are checked one by one; any other type aborts before the callback or the panel is
        /// touched.
        /// </summary>
        private static void SetActiveStates(IDictionary<string, object> payload)
        {
            string panelID = ExtractPanelRef(payload, "SetActiveStates");
            string panelIDPlain = Utils.FetchPanelID(panelID);
            if (!payload.GetValidEntry("element_list", out object rawStates))
            {
                LogService.LogError("Homebrew no element_list for SetActiveStates");
                return;
            }
            Dictionary<string, bool> elementStates;
            switch (rawStates)
            {
                case string jsonString:
                    // The typed deserialise turns the string straight into name-to-bool pairs,
                    // with no per-entry check like the dictionary branch below.
                    elementStates = JsonReader.Deserialize<Dictionary<string, bool>>(jsonString);
                    break;
                case Dictionary<string, object> bindings:
                    elementStates = new Dictionary<string, bool>();
                    foreach (var elementState in bindings)
                    {
                        // Entries whose value is not a bool are skipped with an error, so {"btn":
                        // true, "label": "yes"} keeps only btn and still applies it.
                        if(elementState.Value is bool activeState)
                        {
                            elementStates.Add(elementState.Key, activeState);
                        }
                        else
                        {
                            LogService.LogError(ZString.Format("Homebrew set active states element '{0}' not bool state for panel '{1}'", elementState.Key, panelIDPlain));
                        }
                    }
                        
                    break;
                default:
                    LogService.LogError(ZString.Format("Homebrew set active states element list not recognised for panel '{0}'", panelIDPlain));
                    return;
            }

            // The observer is called before the panel lookup, so it sees the parsed states even
            // when the panel is not loaded and the action then fails.
            _onSetActiveStates.AttemptInvoke(elementStates);

            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelID);
            if (panel != null)
            {
                panel.SetElementsActive(elementStates);
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for SetActiveStates", panelID));
            }
        }

        /// <summary>
        /// Both payload reads are optional here. If the element has no AnimationComponent the call
        /// ends silently; the first PlayAnimation argument is passed as null.
        /// </summary>
        private static void PlayAnimation(IDictionary<string, object> payload)
        {
            LogService.Log("Play animation");
            string panelRef = ExtractPanelRef(payload, "PlayAnimation");

            payload.GetValidEntry("sequence_name", out string sequenceName);
            payload.GetValidEntry("element_id", out string elementId);

            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel == null)
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for PlayAnimation", panelRef));
                return;
            }
            var comp = panel.References.GetElementOfType<AnimationComponent>(elementId);
            if (comp != null)
            {
                comp.PlayAnimation(null, sequenceName);
            }
        }

        /// <summary>
        /// Unlike PlayAnimation, both element_id and sequence_name are required and each missing
        /// one is logged. A missing animator component still ends silently.
        /// </summary>
        private static void PlayKeyFrameAnimation(IDictionary<string, object> payload)
        {
            LogService.Log("Play Key Frame Animation");
            string panelRef = ExtractPanelRef(payload, "PlayKeyFrameAnimation");

            if (!payload.GetValidEntry("element_id", out string elementId))
            {
                LogService.LogError("Homebrew no element_id for PlayKeyFrameAnimation");
                return;
            }
            if (!payload.GetValidEntry("sequence_name", out string sequenceName))
            {
                LogService.LogError("Homebrew no sequence_name for PlayKeyFrameAnimation");
                return;
            }

            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel == null)
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for PlayKeyFrameAnimation", panelRef));
                return;
            }
            GARRAREXKeyframeAnimation animator = panel.References.GetElementOfType<GARRAREXKeyframeAnimation>(elementId);
            if (animator != null)
            {
                animator.Play(sequenceName);
            }
        }

        /// <summary>
        /// Closes every homebrew panel before handing the link on. A location without the app's URL
        /// scheme gets that scheme prepended, so "shop/items" becomes the scheme followed by
        /// "shop/items". The async call is not awaited, so Execute returns before the link is
        /// processed.
        /// </summary>
        private static void DeepLink(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("location", out string location))
            {
                LogService.LogError("Homebrew no location for DeepLink");
                return;
            }

            // Panels are cleared even if processing the link later fails, since nothing waits for
            // its result.
            CloseAll();
            if (!location.StartsWith("avakinlife://"))
                location = $"avakinlife://{location}";

            DeepLinkingService.ProcessDeepLinkAsync(location);
        }

        /// <summary>
        /// Calls ClosePanel with no reference, unlike Close, which passes one resolved from the
        /// payload.
        /// </summary>
        private static void Back()
        {
            UIManager.HomebrewManager.ClosePanel();
        }

        private static void CloseAll()
        {
            UIManager.HomebrewManager.ClearAllPanels();
        }

        /// <summary>
        /// action_ref is required, while response_key is optional and passed through as read. Only
        /// active panels are searched, so a panel that is loaded but not active is reported as not
        /// found.
        /// </summary>
        private static void BindBack(IDictionary<string, object> payload)
        {
            string panelRef = ExtractPanelRef(payload, "BindBack");

            if (!payload.GetValidEntry("action_ref", out string backActionRef))
            {
                LogService.LogError("Homebrew no action_ref for BindBack");
                return;
            }

            payload.GetValidEntry("response_key", out string backResponseRef);

            var panel = UIManager.HomebrewManager.GetActivePanel(panelRef);
            if (panel != null)
            {
                panel.SetBackButtonReference(backActionRef, backResponseRef);
                LogService.Log(ZString.Format("Homebrew rebind back button for '{0}' to: {1}", panel.PanelID, backActionRef));
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew rebind back button cannot find panel: {0}", panelRef));
            }
        }

        /// <summary>
        /// Close, PushPanel and HidePanel all go through ExtractPanelRef, so a payload without
        /// panel_id acts on the current panel.
        /// </summary>
        private static void Close(IDictionary<string, object> payload)
        {
            string panelRef = ExtractPanelRef(payload, "Close");
            UIManager.HomebrewManager.ClosePanel(panelRef);
        }

        private static void PushPanel(IDictionary<string, object> payload)
        {
            string panelRef = ExtractPanelRef(payload, "PushPanel");
            UIManager.HomebrewManager.PushPanel(panelRef);
        }

        private static void HidePanel(IDictionary<string, object> payload)
        {
            string panelRef = ExtractPanelRef(payload, "HidePanel");
            UIManager.HomebrewManager.HidePanel(panelRef);
        }

        /// <summary>
        /// responses must be exactly a string array; a missing key and a value of any other type
        /// both end at the same error log. The action name is passed as the source, with the panel
        /// ref resolved by ExtractPanelRef.
        /// </summary>
        private static void ResponseActivate(IDictionary<string, object> payload)
        {
            string panelRef = ExtractPanelRef(payload, "ResponseActivate");

            if (payload.ContainsKey("responses"))
            {
                var responses = payload["responses"] as string[];
                if (responses != null)
                {
                    PanelResponse.ProcessPanelResponse(responses, null, "response_activate", panelRef);
                    return;
                }
            }

            LogService.LogError("Homebrew no 'responses' for 'response_activate'.");
        }

        /// <summary>
        /// is_show and pulse both supply true as the fallback value, so an empty payload shows a
        /// pulsing loading screen. Hiding pops the loading screen panel from the UI manager.
        /// </summary>
        private static void LoadingScreen(IDictionary<string, object> payload)
        {
            payload.GetValidEntry("is_show", out bool isShow, true);
            payload.GetValidEntry("text", out string text);
            payload.GetValidEntry("pulse", out bool pulse, true);

            if (isShow)
            {
                // Both a missing text and an empty text fall back to the localised "Loading"
                // string.
                var textToUse = !string.IsNullOrEmpty(text) ? text : Localisation.GetText("Loading");
                // GetOrPush reuses a loading screen that is already shown, so repeated show
                // actions update its text rather than stacking screens.
                var loadingScreen = Panel_LoadingScreen.GetOrPush(pulse);
                loadingScreen.SetText(textToUse);
            }
            else
            {
                UIManager.Pop<Panel_LoadingScreen>();
            }
        }

        /// <summary>
        /// key falls back to "homebrew_panel", so start and stop actions that both omit key act on
        /// the same spinner entry. is_start has no fallback given, so a payload without it stops
        /// the spinner.
        /// </summary>
        private static void Spinner(IDictionary<string, object> payload)
        {
            string panelRef = ExtractPanelRef(payload, "Spinner");

            payload.GetValidEntry("key", out string key, "homebrew_panel");
            payload.GetValidEntry("is_start", out bool isStart);
            payload.GetValidEntry("text", out string text);

            var panel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);
            if (panel != null)
            {
                if (isStart)
                    panel.PushSpinner(key, text);
                else
                    panel.PopSpinner(key);
            }
            else
            {
                LogService.LogError(ZString.Format("Homebrew cannot find panel {0} for Spinner", panelRef));
            }
        }

        /// <summary>
        /// Returns one of three references: the current panel's ref when panel_id is missing
        /// (information log), the bare panel_id when bucket_name is missing (warning), or a ref
        /// built from both. For example, bucket_name "shop" with panel_id "main" goes through
        /// CreatePanelRef, while panel_id "main" alone is returned as "main".
        /// </summary>
        private static string ExtractPanelRef(IDictionary<string, object> payload, string source)
        {
            if (!payload.GetValidEntry("panel_id", out string panelID))
            {
                LogService.Log(ZString.Format("Homebrew using current panel as no 'panel_id' for {0}", source));
                return UIManager.HomebrewManager.GetCurrentPanelRef();
            }

            if (!payload.GetValidEntry("bucket_name", out string bucketName))
            {
                LogService.LogWarning(ZString.Format("Homebrew using panel_id for panel ref as no 'bucket_name' for {0}", source));
                return panelID;
            }

            return Utils.CreatePanelRef(bucketName, panelID);
        }

        /// <summary>
        /// data must be a dictionary that maps data paths to values. Each key is rewritten by
        /// ReplacePanelDataPath with panel_id before the write, and panel_id may be unset because
        /// it is read without a check. The bucket is created when it is missing.
        /// </summary>
        private static void DataPathSet(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'data_path_set'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!payload.GetValidEntry("data", out object dataObject))
            {
                LogService.LogError("Homebrew no 'data' for 'data_path_set'.");
                return;
            }
            if (!(dataObject is Dictionary<string, object> data))
            {
                LogService.LogError("Homebrew requires dictionary of 'data' for 'data_path_set'.");
                return;
            }

            var dataPaths = new Dictionary<string, object>();
            foreach (var item in data)
            {
                dataPaths.Add(Utils.ReplacePanelDataPath(item.Key, panelID, "data_path_set"), item.Value);
            }

            // Creating the bucket on demand means a set action can be the first thing ever written
            // to a bucket.
            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket) 
                ?? UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket);
            panelData.DataPathSet(dataPaths);
        }

        /// <summary>
        /// data must be a string array of paths, each rewritten with panel_id like the keys in
        /// DataPathSet. Unlike the set action, a missing bucket is not created: the
        /// null-conditional call makes the removal do nothing.
        /// </summary>
        private static void DataPathRemove(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'data_path_remove'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!payload.GetValidEntry("data", out object dataObject))
            {
                LogService.LogError("Homebrew no 'data' for 'data_path_remove'.");
                return;
            }
            if (!(dataObject is string[] data))
            {
                LogService.LogError("Homebrew requires array of 'data' for 'data_path_remove'.");
                return;
            }

            var dataPaths = new List<string>();
            foreach (var path in data)
            {
                dataPaths.Add(Utils.ReplacePanelDataPath(path, panelID, "data_path_remove"));
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket);
            panelData?.DataPathRemove(dataPaths);
        }

        /// <summary>
        /// Appends one value to the array at data_path. bucket_name, data and a valid single array
        /// path are required, and the bucket is created if missing.
        /// </summary>
        private static void ArrayAdd(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'array_add'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!payload.GetValidEntry("data", out object value))
            {
                LogService.LogError("Homebrew no 'data' for 'array_add'.");
                return;
            }
            var dataPath = ExtractArrayDataPath(payload, "array_add", panelID);
            if (dataPath == null)
            {
                return;
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket) 
                ?? UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket);
            panelData.ArrayAdd(dataPath, value);
        }

        /// <summary>
        /// Same checks as ArrayAdd plus a required index, which is handed to ArrayInsert without
        /// range checks here.
        /// </summary>
        private static void ArrayInsert(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'array_insert'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!payload.GetValidEntry("data", out object value))
            {
                LogService.LogError("Homebrew no 'data' for 'array_insert'.");
                return;
            }
            if (!payload.GetValidEntry("index", out int index))
            {
                LogService.LogError("Homebrew no 'index' for 'array_insert'.");
                return;
            }
            var dataPath = ExtractArrayDataPath(payload, "array_insert", panelID);
            if (dataPath == null)
            {
                return;
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket) 
                ?? UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket);
            panelData.ArrayInsert(dataPath, value, index);
        }

        /// <summary>
        /// Unlike the other array writes, the bucket must already exist, so the GetBucket call
        /// further down can be used without a fallback. index and strict_replace are read without
        /// checks and passed on as read.
        /// </summary>
        private static void ArrayReplace(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'array_replace'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!UIManager.HomebrewManager.DataBucketController.HasBucket(bucket))
            {
                LogService.LogError("Homebrew no data bucket exists for 'array_replace'.");
                return;
            }
            if (!payload.GetValidEntry("data", out object value))
            {
                LogService.LogError("Homebrew no 'data' for 'array_replace'.");
                return;
            }
            payload.GetValidEntry("index", out int index);
            payload.GetValidEntry("strict_replace", out bool strictReplace);
            var dataPath = ExtractArrayDataPath(payload, "array_replace", panelID);
            if (dataPath == null)
            {
                return;
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket);
            panelData.ArrayReplace(dataPath, value, index, strictReplace);
        }

        /// <summary>
        /// key and value pick which array elements match, and data is the replacement. only_first
        /// supplies true as its fallback, so by default only the first match is replaced. The
        /// bucket must already exist because of the HasBucket check above.
        /// </summary>
        private static void ArrayReplaceByValue(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'array_replace_by_value'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!UIManager.HomebrewManager.DataBucketController.HasBucket(bucket))
            {
                LogService.LogError("Homebrew no data bucket exists for 'array_replace_by_value'.");
                return;
            }
            if (!payload.GetValidEntry("key", out string key))
            {
                LogService.LogError("Homebrew no 'key' for 'array_replace_by_value'.");
                return;
            }
            if (!payload.GetValidEntry("value", out object testValue))
            {
                LogService.LogError("Homebrew no 'value' for 'array_replace_by_value'.");
                return;
            }
            if (!payload.GetValidEntry("data", out object value))
            {
                LogService.LogError("Homebrew no 'data' for 'array_replace_by_value'.");
                return;
            }
            payload.GetValidEntry("only_first", out bool onlyFirst, true);
            payload.GetValidEntry("strict_replace", out bool strictReplace);
            var dataPath = ExtractArrayDataPath(payload, "array_replace_by_value", panelID);
            if (dataPath == null)
            {
                return;
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket) 
                ?? UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket);
            panelData.ArrayReplaceByValue(dataPath, key, testValue, value, onlyFirst, strictReplace);
        }

        /// <summary>
        /// index is read without a check, so a payload without it passes whatever the unset value
        /// is to ArrayRemove.
        /// </summary>
        private static void ArrayRemove(IDictionary<string, object> payload)
        {
            if (!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'array_remove'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            payload.GetValidEntry("index", out int index);
            var dataPath = ExtractArrayDataPath(payload, "array_remove", panelID);
            if (dataPath == null)
            {
                return;
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket) 
                ?? UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket);
            panelData.ArrayRemove(dataPath, index);
        }

        /// <summary>
        /// Removes the array elements whose key matches value; only_first supplies true as its
        /// fallback, so by default one element is removed. Unlike ArrayReplaceByValue, there is no
        /// check that the bucket exists, and a missing bucket is created.
        /// </summary>
        private static void ArrayRemoveByValue(IDictionary<string, object> payload)
        {
            if(!payload.GetValidEntry("bucket_name", out string bucket))
            {
                LogService.LogError("Homebrew no 'bucket_name' for 'array_remove_by_value'.");
                return;
            }
            payload.GetValidEntry("panel_id", out string panelID);
            if (!payload.GetValidEntry("key", out string key))
            {
                LogService.LogError("Homebrew no 'key' for 'array_remove_by_value'.");
                return;
            }
            if (!payload.GetValidEntry("value", out object testValue))
            {
                LogService.LogError("Homebrew no 'value' for 'array_remove_by_value'.");
                return;
            }
            payload.GetValidEntry("only_first", out bool onlyFirst, true);
            var dataPath = ExtractArrayDataPath(payload, "array_remove_by_value", panelID);
            if (dataPath == null)
            {
                return;
            }

            var panelData = UIManager.HomebrewManager.DataBucketController.GetBucket(bucket) 
                ?? UIManager.HomebrewManager.DataBucketController.RegisterBucket(bucket);
            panelData.ArrayRemoveByValue(dataPath, key, testValue, onlyFirst);
        }

        private static string ExtractArrayDataPath(IDictionary<string, object> payload, string actionName, string panelID)
        {
            if (!payload.GetValidEntry("data_path", out string dataPath))
            {
                LogService.LogError(ZString.Format("Homebrew no 'path' for '{0}'.", actionName));
                return null;
            }
            // multiple: false and arrayOnly: true restrict the path to exactly one array path.
            if (!Utils.ValidDataPath(dataPath, multiple: false, arrayOnly: true))
            {
                LogService.LogError(ZString.Format("Homebrew 'path' for '{0}' is invalid: {1}", actionName, dataPath));
                return null;
            }
            if (panelID == null && dataPath.StartsWith("@panel/"))
            {
                LogService.LogError(ZString.Format("Homebrew no 'panel_id' for '{0}'.", actionName));
            }
            return Utils.CleanDataPath(dataPath, null, panelID, -1);
        }
    }
}
