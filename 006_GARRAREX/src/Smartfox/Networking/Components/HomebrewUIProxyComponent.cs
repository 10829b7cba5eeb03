using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Homebrew;
using Homebrew.Core;
using Homebrew.Panels;
using Homebrew.Responses;
using GARRAREX;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using static GARRAREX.Services;

namespace Smartfox.Networking.Components;

/// <summary>
/// Homebrew component that hooks actions with Homebrew
/// for control of player UI in the client.
/// </summary>
[NetActorComponent("homebrew_ui_proxy")]
public class HomebrewUIProxyComponent : Norravik.Smartfox.Networking.Components.NetActorComponent
{
    /// <summary>
    /// Called when added to a LifeAction by instantiator
    /// to apply configuration given by the server.
    /// </summary>
    protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
    {
        // On failure the bucket name keeps its initial value and initialization still completes;
        // later actions run with it unchanged.
        if (!lJsonData.GetValidEntry("bucket_name", out _bucketName))
        {
            LogService.LogError("HomebrewUIProxyComponent: no bucket name to initialize.");
        }

        yield break;
    }

    #region Action registration.

    private const string ACTION_TEMPLATE_SINGLE = "add_single_template_definition";
    private const string ACTION_TEMPLATE_DEFINITION = "add_template_definition";
    private const string ACTION_TEMPLATE_DEFINITIONS = "add_template_definitions";
    private const string PUSH_HOMEBREW_PANEL = "push_homebrew_panel";
    private const string CLOSE_PANEL = "close_homebrew_panel";
    private const string BLOCK_PANEL_INTERACTION = "block_panel_interaction";
    private const string PUSH_ACTIONS = "push_actions";
    private const string NOP_ACTION = "nop_action";
    private const string TRIGGER_ACTION_CHAIN = "action_chain";

    private const string UPDATE_BUCKET = "update_bucket";

    private const string ACTION_LOAD_PANEL_LAYOUT = "load_panel_layout";
    private const string ACTION_CLEAR_PANEL_LAYOUT = "clear_panel_layout";

    /// <summary>
    /// Named binding for the bucket name for the homebrew component.
    /// </summary>
    private string _bucketName = "";
    private readonly Dictionary<string, string> _panelBackButtonRefs = new Dictionary<string, string>();


    /// <summary>
    /// Cleanup panels and data when the object is destroized.
    /// </summary>
    private void OnDestroy()
    {
        // Can occur when the scene transitions are in progress.
        if (UIManager != null)
        {
            // Cleanup panels being managed so they don't try to call back.
            foreach (var panelRef in _panelBackButtonRefs.Keys)
            {
                LogService.Log("Homebrew cleaning up panel: " + panelRef);
                // Only panels that got a stored ref are tracked here. A push or load always stores
                // one before creating the panel, so every panel this component created is cleared.
                UIManager.HomebrewManager.ClearPanel(panelRef);
            }

            // Remove the binding for the data bucket.
            UIManager.HomebrewManager.DataBucketController
                .DeregisterBucket(_bucketName);
        }

        // The refs are dropped even when UIManager is gone, in which case the panels and the
        // bucket binding are not cleared.
        _panelBackButtonRefs.Clear();
    }

    /// <summary>
    /// Batch actions for other components to manage when events trigger.
    /// Makes it possible to set up a complex UI with actions that do
    /// things like trigger new Homebrew cards, modify the DataCache,
    /// animate transitions, etc. Any ACTION triggered by the Homebrew system
    /// also works in this action chain.
    /// 
    /// Options:
    /// action_list (array): list of dictionaries with action config
    /// panel_id (string, optional): 
    ///   sets the panel id for the actions if not provided
    /// 
    /// Notes:
    ///  Whether all the actions are complete is not detectable. Some actions
    ///  require a notify() call for completion - you can trigger those by referencing
    ///  the back_response_key or via the RPC method trigger_action.
    /// </summary>
    [NetActionProcessor(PUSH_ACTIONS)]
    private IEnumerator ActionPushActions(ExecutionContext context,
        LifeAction lAction)
    {
        // No panel id or default action ref is given here, so each action takes its panel id from
        // its own params or from the current panel when applied.
        var actionList = PrepareActionList(_bucketName, null,
            null, lAction.m_Params);
        ApplyActionList(actionList, _bucketName);
        yield break;
    }

    /// <summary>
    /// Action that does nothing gameplaywise, used to determine an intermediate step.
    /// Usage like other server side actions, so you can use instances on any object.
    /// 
    /// Options
    /// action_ref (string):
    ///  Where to notify for completion.
    /// </summary>
    [NetActionProcessor(NOP_ACTION)]
    private IEnumerator ActionNopAction(ExecutionContext context,
        LifeAction lAction)
    {
        if (!lAction.m_Params.GetValidEntry("action_ref", out string actionRef, ""))
        {
            LogService.LogError("ActionNopAction: requires 'action_ref'.");
            yield break;
        }

        // Simple completion notification.
        Services.LifeClient.NotifyRemote(actionRef);
        yield break;
    }


    /// <summary>
    /// Batch actions for other components to manage when events trigger.
    /// 
    /// Options:
    /// action_list (array): list of dictionaries with action config
    /// panel_id (string, optional): 
    ///   sets the panel id for the actions if not provided
    /// 
    /// Notes: notification is not detectable, in case you need that - use
    /// the back_response_key argument for the binding on the response level.
    /// 
    /// </summary>
    [NetActionProcessor(TRIGGER_ACTION_CHAIN)]
    private IEnumerator ActionTriggerActionChain(ExecutionContext context,
        LifeAction lAction)
    {
        var actionList = PrepareActionList(_bucketName, null,
            null, lAction.m_Params);
        ApplyActionList(actionList, _bucketName);
        yield break;
    }


    /// <summary>
    /// Updates the bucket of data given from the bucket_name.
    /// 
    /// Options:
    /// data (dictionary object): key to value mapping.
    /// </summary>
    [NetActionProcessor(UPDATE_BUCKET)]
    private IEnumerator ActionUpdateBucket(ExecutionContext context,
        LifeAction lAction)
    {
        // No panel id or default action ref is passed here, so the bucket is prepared only by its
        // name.
        var bucket = Utils.PrepareDataBucket(_bucketName, null, null);
        lAction.m_Params.GetValidEntry("data",
            out Dictionary<string, object> data, 
            new Dictionary<string, object>());
        // A missing "data" key and an empty dictionary are treated alike, and the bucket is left
        // unchanged.
        if (data.Count > 0)
        {
            bucket.Merge(data);
            LogService.Log("Homebrew data bucket updated: " + _bucketName);
        }
        else
        {
            LogService.LogError("Homebrew data bucket cannot be updated without 'data' property: " +
                                _bucketName);
        }
        yield break;
    }

    /// <summary>
    /// Collect actions given in the payload of the LifeActions and convert them
    /// to the parameter list that the receiver understands, completing other
    /// data commands while it's at it.
    /// </summary>
    private static List<Dictionary<string, object>> PrepareActionList(string bucketName, string panelID,
        string defaultActionRef, IDictionary<string, object> paramData)
    {
        var actionList = new List<Dictionary<string, object>>();
        var bucket = Utils.PrepareDataBucket(bucketName, panelID, defaultActionRef);
        paramData.GetValidEntry("action_list",
            out Dictionary<string, object>[] actionEntries, new Dictionary<string, object>[]{});
        foreach (var actionEntry in actionEntries)
        {
            // Null entries in action_list are skipped rather than failing the whole list.
            if (actionEntry == null)
            {
                continue;
            }

            // This is the entry itself, not a copy, so the "bucket_name" and "panel_id" keys that
            // ApplyActionList adds later end up in the same dictionaries.
            var builtAction = actionEntry;

            // A missing "action" key throws here, and so does a null value. "merge" entries are
            // merged into the bucket now, while the list is prepared, so their data is in place
            // before any template or layout fetch and before the panel exists; "data" must be a
            // Dictionary<string, object> or the cast throws.
            if (builtAction["action"].ToString() == "merge")
            {
                bucket.Merge((Dictionary<string, object>) builtAction["data"]);
            }
            else
            {
                actionList.Add(builtAction);
            }
        }
        
        return actionList;
    }

    /// <summary>
    /// Loop over the actions required for this invocation.
    /// </summary>
    private static void ApplyActionList(List<Dictionary<string, object>> actionList,
        string bucketName, string panelID = null)
    {
        foreach (var actionParams in actionList)
        {
            if (actionParams["action"] is not string action)
            {
                LogService.LogError("Homebrew cannot apply action list without action for panel: " + panelID);
                // This stops the rest of the list, not just this entry; actions before it have
                // already been executed.
                return;
            }

            // Try to apply bucket name to the params if not closed over.
            actionParams.TryAdd("bucket_name", bucketName);
            
            if (!actionParams.ContainsKey("panel_id"))
            {
                // With no panel id passed (push_actions, action_chain), the current panel is
                // looked up again for each action rather than once for the list.
                actionParams["panel_id"] = panelID != null ? panelID :
                    // Use the active panel if it wasn't specified initially.
                    UIManager.HomebrewManager.GetCurrentPanelID() as object;
            }
            
            PanelActions.Execute(action, actionParams);
        }
    }

    /// <summary>
    /// Convert server config to homebrew IResponse objects.
    /// </summary>
    private static Dictionary<string, List<IPanelResponse>> FetchResponses(string panelRef,
        IDictionary<string, object> paramData)
    {
        var lPanelPath = Utils.FetchPanelDataPath(panelRef);
        var lResponseMappings = new Dictionary<string, List<IPanelResponse>>();

        if (paramData.GetValidEntry("responses", out Dictionary<string, object> lResponses))
        {
            foreach (var kv in lResponses)
            {
                // Values that are not string arrays reach ExtractAll as null. The whole responses
                // dictionary is passed along with each entry.
                lResponseMappings[kv.Key] = PanelResponse.ExtractAll(panelRef,
                    kv.Value as string[], lResponses, lPanelPath);
            }
        }

        return lResponseMappings;
    }

    /// <summary>
    /// Shared code for the consistent blocking parameters.
    /// </summary>
    private static ICollection<string> PrepareControlLocks(IDictionary<string, object> paramData)
    {
        // Default to empty array.
        if (!paramData.GetValidEntry("control_locks", 
            out string[] controlLockArray, null))
        {
            // A missing or invalid control_locks becomes an empty list, not null, so the HashSet
            // can always be built.
            controlLockArray = Array.Empty<string>();
        }

        // Disable movement unless specified.
        paramData.GetValidEntry("allow_movement", out bool allowMovement);
        // The HashSet drops duplicate lock names. Example: control_locks ["camera", "camera"] with
        // allow_movement absent gives {"camera", "movement"}.
        var locks = new HashSet<string>(controlLockArray);
        // allow_movement defaults to false when absent, so movement is locked unless the server
        // opts out.
        if (!allowMovement)
        {
            locks.Add("movement");
        }

        return locks;
    }

    /// <summary>
    /// Display a homebrew panel from the scene bundle.
    /// If IDs for the panel are wrong, it will not show.
    /// </summary>
    [NetActionProcessor(PUSH_HOMEBREW_PANEL)]
    private IEnumerator ActionPushHomebrewPanel(ExecutionContext context,
        LifeAction lAction)
    {
        // Panel id must be provided - could be handled with randoms but
        // now that UI updates work better this could mess them up.
        if (!lAction.m_Params.GetValidEntry("panel_id", out string panelID))
        {
            LogService.LogError("ActionPushHomebrewPanel: requires 'panel_id'.");
            yield break;
        }

        // Back button refs are keyed by this panel ref, which is built from both the bucket name
        // and the panel id.
        var panelRef = Utils.CreatePanelRef(_bucketName, panelID);

        // Set the final back button ref.
        lAction.m_Params.GetValidEntry("panel_action_ref", out string panelActionRef, "");
        // An empty string means the key was absent or empty. panel_action_ref takes precedence
        // over back_button_ref.
        if (panelActionRef == "")
        {
            lAction.m_Params.GetValidEntry("back_button_ref", out panelActionRef, "");
        }
        if (panelActionRef != "")
        {
            _panelBackButtonRefs[panelRef] = panelActionRef;
        }
        // The ref can come from this call or from an earlier push of the same panel ref, so a
        // re-push may leave both keys out. With neither source the panel is not pushed and no one
        // is notified.
        if (!_panelBackButtonRefs.ContainsKey(panelRef))
        {
            LogService.LogError("ActionPushHomebrewPanel: panel action ref must be set - " + panelID);
            yield break;
        }

        // These commands are applied to the panel.
        panelActionRef = _panelBackButtonRefs[panelRef]; // control unlock
        // The stored ref is passed as the default action ref for the bucket, and panel-bound
        // actions are prepared before any fetching, so their "merge" entries apply even if the
        // fetch later fails.
        var actionList = PrepareActionList(_bucketName, 
            panelID, panelActionRef,
            lAction.m_Params);
        
        // Parse and apply templates to the template manager.
        if (lAction.m_Params.GetValidEntry("template_urls", out string[] templateUrlList))
        {
            // loop over the template list to assimilate the response - we can't guarantee
            // the order and it's fairly easy to un-coordinate
            var templateTask = FetchTemplateUrls(templateUrlList);
            while (templateTask.Status == UniTaskStatus.Pending)
            {
                yield return null;
            }
        }
        
        // Parse push command
        var fetchTask = FetchLayout(lAction.m_Params,
            "panel_layout", "panel_url");
        // The coroutine polls the UniTask once per frame until it settles, and only then reads the
        // result. GetResult on a faulted task throws instead of returning an error message.
        while (fetchTask.Status == UniTaskStatus.Pending)
        {
            yield return null;
        }

        var (panelDefinition, errorMessage) = fetchTask.GetAwaiter().GetResult();
        // FetchLayout returns (null, null) when neither the inline key nor the url key is present,
        // so this check passes and the panel is pushed with a null definition.
        if (!string.IsNullOrEmpty(errorMessage))
        {
            LogService.LogError("Homebrew 'push_panel' failed to fetch layout definition.");
            // Failures are reported on the same ref the server would receive on close, so it sees
            // a single completion point either way.
            Services.LifeClient.NotifyRemote(panelActionRef,
                Utils.CreateNotifyServerPayload(null, panelRef, 
                    "Failed to fetch definition for push panel: " + errorMessage));
            yield break;
        }

        var responseMappings = FetchResponses(panelRef, lAction.m_Params);

        // Unlock parameters - defaults to back button ref
        lAction.m_Params.GetValidEntry("back_response_key",
            out string panelBackResponseKey, "");
        var controlLocks = PrepareControlLocks(lAction.m_Params);

        // Don't use these any more - commenting in case of abuse in the future.
        if (lAction.m_Params.ContainsKey("live_scene_only"))
        {
            LogService.LogWarning("Homebrew 'push_panel' no longer supports 'live_scene_only'.");
        }

        if (lAction.m_Params.ContainsKey("hide_current"))
        {
            LogService.LogWarning("Homebrew 'push_panel' no longer supports 'hide_current'.");
        }        

        // Perform the parsing and creation of the panel using the panel manager.
        UIManager.HomebrewManager.PushPanel(panelRef,
            (panel, err) =>
            {
                if (panel == null)
                {
                    // error callback
                    Services.LifeClient.NotifyRemote(panelActionRef,
                        Utils.CreateNotifyServerPayload(null, panelRef, 
                            "Failed to push panel: " + err));
                    LogService.LogError("ActionPushHomebrewPanel: Failed to push panel - " + panelID);
                    return;
                }


                // Use the close again to open up the panel for display.
                ApplyActionList(actionList, _bucketName, panelID);
                panel.HidePanel(false);

                // Don't await for the images to load cause that can take a really long time. 
                // Let the developers wait if they want and apply custom code instead of risking a bad UX.
                panel.WaitForImageLoading(1f).ContinueWith(() =>
                {
                    // Showing waits for WaitForImageLoading in the continuation. The panel stays
                    // hidden until then, while this coroutine has already finished.
                    panel.ShowPanel();
                    LogService.Log("ActionPushHomebrewPanel: Finished pushing panel - " + panelID);
                });
            }, panelDefinition, panelActionRef, responseMappings,
            panelBackResponseKey, controlLocks);
    }

    /// <summary>
    /// Display a homebrew layout from the scene bundle.
    /// If IDs for the panel are wrong, it will not show.
    /// 
    /// Options:
    /// panel_id (string): The ID of the panel to show.
    /// 
    /// panel_layout (dictionary, optional): Initial definition.
    /// panel_url (string, optional): URL to fetch initial definition.
    /// 
    /// control_locks (array, optional): list of string IPlayerControlLock indices.
    /// back_response_key (string, optional): set to override the control lock target.
    /// 
    /// panel_action_ref (string, optional): action to trigger when the panel closes.
    /// back_button_ref (string, optional): can be used instead of panel_action_ref
    /// 
    /// responses (dicitonary, optional): maps response parameter names to value definitions
    ///  e.g. selected_avatar: "@data.avatar.url@"
    /// 
    /// allow_movement (bool, optional): movement is turned off by default
    /// </summary>
    [NetActionProcessor(ACTION_LOAD_PANEL_LAYOUT)]
    private IEnumerator ActionLoadPanelLayout(ExecutionContext context,
        LifeAction lAction)
    {
        // Panel id must be provided - could be handled with randoms but
        // now that UI updates work better this could mess them up.
        if (!lAction.m_Params.GetValidEntry("panel_id", out string panelID))
        {
            LogService.LogError("ActionLoadPanelLayout: requires 'panel_id'.");
            yield break;
        }

        lAction.m_Params.GetValidEntry("panel_action_ref", out string panelActionRef, "");
        if (panelActionRef == "")
        {
            lAction.m_Params.GetValidEntry("back_button_ref", out panelActionRef, "");
        }

        var panelRef = Utils.CreatePanelRef(_bucketName, panelID);
        if (panelActionRef != "")
        {
            _panelBackButtonRefs[panelRef] = panelActionRef;
            LogService.Log("ActionLoadPanelLayout: Load layout back button ref - " + panelActionRef);
        }

        // Final back button ref.
        _panelBackButtonRefs.TryGetValue(panelRef, out panelActionRef);
        // TryGetValue leaves null when no ref was ever stored. An empty ref is never stored, so
        // null is the only sign that none is set.
        if (panelActionRef == null)
        {
            LogService.LogError("ActionLoadPanelLayout: panel action ref must be set - " + panelID);
            yield break;
        }

        var actionList = PrepareActionList(_bucketName,
            panelID, panelActionRef, lAction.m_Params);
        
        if (lAction.m_Params
            .GetValidEntry("template_urls", out string[] templateUrlList))
        {
            // loop over the template list to assimilate the response - we can't guarantee
            // the order and it's fairly easy to un-coordinate
            var templateTask = FetchTemplateUrls(templateUrlList);
            while (templateTask.Status == UniTaskStatus.Pending)
            {
                yield return null;
            }
        }

        var fetchTask = FetchLayout(lAction.m_Params,
            "panel_layout", "panel_url");
        while (fetchTask.Status == UniTaskStatus.Pending)
        {
            yield return null;
        }

        var (panelDefinition, errorMessage) = fetchTask.GetAwaiter().GetResult();
        if (!string.IsNullOrEmpty(errorMessage))
        {
            LogService.LogError("Homebrew 'load_layout' failed to fetch layout definition.");
            Services.LifeClient.NotifyRemote(panelActionRef,
                Utils.CreateNotifyServerPayload(null, panelRef, 
                    "Failed to fetch definition for load layout: " + errorMessage));
            yield break;
        }
        
        var responseMappings = FetchResponses(panelRef, lAction.m_Params);
        
        // Unlocking behaviors.
        lAction.m_Params.GetValidEntry("back_response_key",
            out string panelBackResponseKey, "");
        var controlLocks = PrepareControlLocks(lAction.m_Params);

        if (lAction.m_Params.ContainsKey("live_scene_only"))
        {
            LogService.LogWarning("Homebrew 'load_layout' no longer supports 'live_scene_only'.");
        }        
        
        UIManager.HomebrewManager.PushPanel(panelRef,
            (panel, err) =>
            {
                if (panel != null)
                {
                    // Apply all other actions to the panel.
                    ApplyActionList(actionList, _bucketName, panelID);

                    // Load the panel up as closed to animate it in.
                    UIManager.HomebrewManager.HidePanel(panelRef, false);
                }
                else
                {
                    Services.LifeClient.NotifyRemote(panelActionRef,
                        Utils.CreateNotifyServerPayload(null, panelRef, 
                            "Failed to load layout: " + err));
                    LogService.LogError("ActionLoadPanelLayout: Failed to load layout - " + panelID);
                }
            }, panelDefinition, panelActionRef, responseMappings,
            panelBackResponseKey, controlLocks);
    }

    /// <summary>
    /// Obsolete, should not be used. Sets the interaction state of a panel.
    /// </summary>
    [NetActionProcessor(BLOCK_PANEL_INTERACTION)]
    private IEnumerator BlockPanelInteraction(ExecutionContext context, LifeAction lAction)
    {
        // panel_id is not required here and defaults to an empty string.
        lAction.m_Params.GetValidEntry("panel_id", out string panelID, "");
        var panelRef = Utils.CreatePanelRef(_bucketName, panelID);
        
        // False only if the user wants it to be! Otherwise
        // we enable it on this call.
        lAction.m_Params.GetValidEntry("interaction_state", out bool interactionState, true);
        UIManager.HomebrewManager.SetPanelInteractionState(panelRef, interactionState);
        yield return null;
    }

    /// <summary>
    /// Remove the panel from the scene and clear its
    /// memory from the server cache (does not call back for unlocking.)
    /// 
    /// 
    /// Options:
    /// panel_id (string, mandatory): panel to clear.
    /// </summary>
    [NetActionProcessor(ACTION_CLEAR_PANEL_LAYOUT)]
    private IEnumerator ActionClearPanelLayout(ExecutionContext context, LifeAction lAction)
    {
        if (!lAction.m_Params.GetValidEntry("panel_id", out string panelID))
        {
            LogService.LogError("ActionClearPanelLayout: requires 'panel_id'.");
            yield break;
        }
        
        var panelRef = Utils.CreatePanelRef(_bucketName, panelID);
        UIManager.HomebrewManager.ClearPanel(panelRef);
        // Dropping the ref means the next push or load of this panel id must supply
        // panel_action_ref or back_button_ref again.
        _panelBackButtonRefs.Remove(panelRef);
        yield return null;
    }

    /// <summary>
    /// Close the homebrew panel.
    /// 
    /// Options:
    /// panel_id (string): Panel to close from the scene.
    /// </summary>
    [NetActionProcessor(CLOSE_PANEL)]
    private IEnumerator ActionClosePanel(ExecutionContext context,
        LifeAction lAction)
    {
        if (!lAction.m_Params.GetValidEntry("panel_id", out string panelID))
        {
            LogService.LogError("ActionClosePanel: requires 'panel_id'.");
            yield break;
        }

        var panelRef = Utils.CreatePanelRef(_bucketName, panelID);
        // The stored ref is kept, so a later push of the same panel id can reuse it.
        UIManager.HomebrewManager.HidePanel(panelRef);
        yield break;
    }

    /// <summary>
    /// Fetch a single template data (url) and store it in this template manager.
    /// 
    /// Options:
    /// template_id (required, string): unique ID of this template.
    /// template_definition (required, dictionary): with cells/rows layout.
    /// </summary>
    [NetActionProcessor(ACTION_TEMPLATE_SINGLE)]
    private IEnumerator ActionAddSingleTemplateDefinition(ExecutionContext context, LifeAction lAction)
    {
        if (!lAction.m_Params.GetValidEntry("template_definition",
            out Dictionary<string, object> templateDefinition))
        {
            LogService.LogError("ActionAddSingleTemplateDefinitions: requires 'template_definition'.");
            yield break;
        }

        if (!lAction.m_Params.GetValidEntry("template_id", out string templateID))
        {
            LogService.LogError("ActionAddSingleTemplateDefinitions: requires 'template_id'.");
            yield break;
        }
        
        // Add this template to the template manager.
        UIManager.HomebrewManager.TemplateManager.AddTemplateData(templateDefinition, templateID);
    }

    /// <summary>
    /// Fetch a single template data (url) and store it in this template manager.
    /// 
    /// Options:
    /// template_url (string): unique ID of this template from remote file.
    /// template_definition (dictionary): with cells/rows layout.
    /// </summary>
    [NetActionProcessor(ACTION_TEMPLATE_DEFINITION)]
    private IEnumerator ActionAddTemplateDefinition(ExecutionContext context, LifeAction lAction)
    {
        // With both keys present, the inline template_definition is used and template_url is
        // ignored.
        if (!lAction.m_Params.ContainsKey("template_definition") && 
            !lAction.m_Params.ContainsKey("template_url"))
        {
            LogService.LogError("ActionAddTemplateDefinition: requires 'template_definition' or 'template_url'.");
            yield break;
        }

        var fetchTask = FetchLayout(lAction.m_Params,
            "template_definition", "template_url");
        while (fetchTask.Status == UniTaskStatus.Pending)
        {
            yield return null;
        }

        var (templateDefinition, errorMessage) = fetchTask.GetAwaiter().GetResult();
        if (!string.IsNullOrEmpty(errorMessage))
        {
            LogService.LogError("Homebrew 'add_template_definition' failed to fetch layout definition: " + errorMessage);
        }
        else
        {
            // A fetched template is added through AddData, the same path used by template_urls;
            // the single-template action instead adds under an explicit template_id.
            UIManager.HomebrewManager.TemplateManager.AddData(templateDefinition);
        }
    }

    /// <summary>
    /// Fetch a collection of templates (url) and store it in this template manager.
    /// 
    /// Options:
    /// template_urls (array, string): path to template templates in
    ///                          the bucket.
    /// template_definitions (array, string): text templates in bucket.
    /// </summary>
    [NetActionProcessor(ACTION_TEMPLATE_DEFINITIONS)]
    private IEnumerator ActionAddTemplateDefinitions(ExecutionContext context, LifeAction lAction)
    {
        // template_definitions takes precedence; template_urls is only read when no inline
        // definitions are given.
        if (lAction.m_Params.ContainsKey("template_definitions"))
        {
            // Server bundles
            lAction.m_Params.GetValidEntry("template_definitions", out string[] jsonDefinitions);
            foreach (var templateDefinition in jsonDefinitions)
            {
                // Add them as bundle templates so any subsequent calls
                // to a CDN template are not overwritten.
                UIManager.HomebrewManager.TemplateManager.AddData(templateDefinition);
            }
        }
        else if (lAction.m_Params.ContainsKey("template_urls"))
        {
            // Server CDN
            lAction.m_Params.GetValidEntry("template_urls", out string[] templateUrlList);
            var templateTask = FetchTemplateUrls(templateUrlList);
            while (templateTask.Status == UniTaskStatus.Pending)
            {
                yield return null;
            }
        }
        else
        {
            LogService.LogError("ActionAddTemplateDefinitions: requires 'template_definitions' or 'template_url'.");
        }
    }

    /// <summary>
    /// Fetch the layout and handle errors.
    /// </summary>
    private static async UniTask<(string, string)> FetchLayout(IDictionary<string, object> payload,
        string layoutKey, string urlKey)
    {
        // An inline definition wins over the URL when both keys are present, and nothing is
        // fetched.
        if (payload.ContainsKey(layoutKey))
        {
            payload.GetValidEntry(layoutKey, out string definition);
            return (definition, null);
        }

        if (payload.ContainsKey(urlKey))
        {
            payload.GetValidEntry(urlKey, out string url);
            
            // Support CDN lookups.
            var (result, error) = await ResourceController.FetchDefinition(url);
            return (result, error);
        }
        
        // Must provide something.
        return (null, null);
    }

    /// <summary>
    /// Fetch URLs and register to the template manager.
    /// </summary>
    private static async UniTask FetchTemplateUrls(string[] templateUrlList)
    {
        // Fetch all the URLs (can fail, such as 404 so don't bother with these presently)
        for (var i = 0; i < templateUrlList.Length; i++)
        {
            // Fetch errors are discarded and empty results skipped, so a failed URL just leaves
            // its template out. The awaits run one after another, so AddData follows the list
            // order.
            var (data, _) = await ResourceController.FetchDefinition(templateUrlList[i]);
            if (!string.IsNullOrEmpty(data))
            {
                // Add them as CDN templates so that their order is respected
                // and they are overwritten in the final map by lookupNumber.
                UIManager.HomebrewManager.TemplateManager.AddData(data);
            }
        }
    }

    #endregion
}
