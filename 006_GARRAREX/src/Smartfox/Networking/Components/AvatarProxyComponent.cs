/*
 * Mirrors server-sent avatar actions onto a local avatar, reached through an ActionController that
 * Init looks up using the "avatar_proxy" id in the component's JSON data. Initialize runs Init
 * from a coroutine. Each method tagged with NetActionProcessor then handles one action name from
 * the constants below. Those handlers record what they change: pushed animation sets, pushed
 * outfit ids, gender swaps tied to outfits, the config before and after a swap, and whether the
 * player was hidden. OnDestroy and the revert or remove actions read these records to undo only
 * what this component applied. Most handlers return early while ActionController is still null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using GARRAREX;
using Cysharp.Text;
using Cysharp.Threading.Tasks;

using UnityEngine;
using Person = Brivator.Person;
using Norravik.Smartfox.Networking;

namespace Smartfox.Networking.Components
{
    /// <summary>
    /// Registered under the same key that Init reads from its JSON data; the numeric argument is
    /// passed as given.
    /// </summary>
    [NetActorComponent("avatar_proxy", 1)]
    public class AvatarProxyComponent : Norravik.Smartfox.Networking.Components.NetActorComponent
    {
        /// <summary>
        /// Set at most once, by Init, and only when the lookup returns a controller. It stays null
        /// before that, or if the lookup fails or times out.
        /// </summary>
        public ActionController ActionController { get; private set; }

        /// <summary>
        /// Maps each server-given animset id to the handle returned by PushAnimationSet, so remove
        /// actions and OnDestroy can pop the matching layer. A server id that is already present is
        /// rejected on add, so each key maps to exactly one pushed layer.
        /// </summary>
        Dictionary<string, int> m_ServerIDToAnimSetID = new Dictionary<string, int>();
        /// <summary>
        /// Ids of outfits pushed successfully by ActionAddOutfit, in the order they were added.
        /// ActionRemoveOutfit removes entries one at a time, and ClearAllOutfits pops whatever is
        /// left when the component is destroyed.
        /// </summary>
        List<string> m_OutfitIds = new List<string>();

        /// <summary>
        /// Action names, each bound to exactly one handler below through its NetActionProcessor
        /// attribute.
        /// </summary>
        const string ACTION_ADD_ANIMATIONSET = "avatar_add_animset";
        const string ACTION_REMOVE_ANIMATIONSET = "avatar_remove_animset";
        const string ACTION_SET_NAMETAG = "avatar_set_nametag";
        const string ACTION_UNSET_NAMETAG = "avatar_unset_nametag";
        const string ACTION_SET_NAMETAG_LABEL_OVERLAY = "avatar_set_nametag_label_overlay";
        const string ACTION_HIDE_NAMETAG = "avatar_hide_nametag";
        const string ACTION_SHOW_NAMETAG = "avatar_show_nametag";
        const string ACTION_ENABLE_INTERACTIONS = "avatar_enable_interactions";
        const string ACTION_DISABLE_INTERACTIONS = "avatar_disable_interactions";
        const string ACTION_CANCEL_INTERACT = "avatar_cancel_interact";
        const string ACTION_HIDE = "avatar_hide";
        const string ACTION_SHOW = "avatar_show";
        const string ACTION_SET_CONFIG = "avatar_set_config";
        const string ACTION_REVERT_CONFIG = "avatar_revert_config";

        const string ACTION_ANIMATION = "avatar_animation";
        const string ACTION_ADD_OUTFIT = "avatar_add_outfit";
        const string ACTION_REMOVE_OUTFIT = "avatar_remove_outfit";
        const string ACTION_SET_CURRENT_CONFIG = "avatar_set_current_config";

        const string ACTION_SIT_ON_RIDE = "avatar_sit_on_ride";
        const string ACTION_EXIT_RIDE = "avatar_exit_ride";

        const string ACTION_PLAY_PARTICLE = "avatar_play_particle";

        /// <summary>
        /// Seconds Init waits for the ActionController lookup before giving up.
        /// </summary>
        const float WAIT_FOR_AVAKIN_TIMEOUT = 8.0f;
        /// <summary>
        /// Seconds the add and remove outfit handlers wait in NORMAL mode for the regeneration
        /// callback before moving on anyway.
        /// </summary>
        const float ADD_OUTFIT_TIMEOUT = 4.0f;
        const float REMOVE_OUTFIT_TIMEOUT = 4.0f;

        /// <summary>
        /// Set by ActionHide and cleared by ActionShow. ActionShow refuses to run unless a hide
        /// came from here first, and OnDestroy re-shows only a player this component hid.
        /// </summary>
        bool _hasHiddenPlayer;
        /// <summary>
        /// Outfit id mapped to the gender the avatar had before that outfit forced a gender change.
        /// On removal, ActionRemoveOutfit looks up the outfit id to decide whether to restore
        /// _originalConfig. Dictionary.Add throws if an id is recorded twice.
        /// </summary>
        Dictionary<string, string> _revertGenderOnRemoveOutfit = new Dictionary<string, string>();
        /// <summary>
        /// Config the avatar had just before the most recent gender change made by this component.
        /// ActionSetConfig and ActionAddOutfit overwrite it on each change. Revert, outfit removal
        /// and OnDestroy restore it and then set it back to null.
        /// </summary>
        AvakinConfig _originalConfig;
        /// <summary>
        /// Config this component last forced on the avatar. OnEnable re-applies it, and every path
        /// that restores _originalConfig clears it.
        /// </summary>
        AvakinConfig _appliedConfig;

        /// <summary>
        /// Bridges the coroutine-based component setup to the async Init by polling once per frame.
        /// The loop ends as soon as the task leaves Pending, whether it succeeded or faulted, and a
        /// fault is not rethrown here.
        /// </summary>
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            var lTask = Init(lJsonData);
            while (lTask.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Reads the target avatar id and awaits its ActionController for up to
        /// WAIT_FOR_AVAKIN_TIMEOUT seconds. If the parameter is missing, it logs an error and
        /// returns, leaving ActionController null, so later handlers fall through their null
        /// checks.
        /// </summary>
        async Cysharp.Threading.Tasks.UniTask Init(Dictionary<string, object> lJsonData)
        {
            string avakinId;
            if (!lJsonData.GetValidEntry("avatar_proxy", out avakinId, null))
            {
                LogService.LogError("AvatarProxyComponent requires 'avatar_proxy' parameter");
                return;
            }

            var actionController = await GARRAREX.Services.LifeClient.AwaitActionController(avakinId, WAIT_FOR_AVAKIN_TIMEOUT);
            // A null result is logged only when Hub.IsDratavanBot is false for the id. Either way
            // ActionController is left null.
            if (actionController != null)
                ActionController = actionController;
            else if (!Brivator.Hub.IsDratavanBot(avakinId))
                LogService.LogError($"AvatarProxyComponent failed to fetch ActionController: {avakinId}");
        }

        /// <summary>
        /// Undoes this component's effects in a fixed order: exit any ride, pop recorded animation
        /// sets and outfits, leave the name tag role, re-show a hidden player, then restore the
        /// saved config. All of it is skipped if Init never found a controller.
        /// </summary>
        void OnDestroy()
        {
            if (ActionController == null)
                return;

            // The exit is passed straight to ActionExitRide rather than queued, so it is issued
            // before the component goes away.
            if (ActionController.InARide)
                ActionController.ActionExitRide(LifeAction.ActionExitRide());

            // Both clears pop only what this component recorded; layers and outfits pushed by
            // other code are left in place.
            ClearAllAnimationSet();
            ClearAllOutfits();

            // The role is keyed by this GameObject's name, matching the SetRole calls in
            // ActionSetNameTag. The call is skipped when the UI manager or the Panel_NameTags
            // panel is gone.
            if (Services.Ref.UIManager.Exists && Services.UIManager.Get<Panel_NameTags>() != null)
                ActionController.NameTag.LeaveRole(name);

            // ensure the effect completes if we destroy before it does
            if (_hasHiddenPlayer && ActionController.AvakinController.Hidden)
                ActionController.AvakinController.Show()
                    .Forget();

            // Restores the saved config and starts regeneration without waiting, because the
            // component is being destroyed and cannot await it.
            if (_originalConfig != null)
            {
                ActionController.AvakinController.ChangeConfig(_originalConfig);
                EditableAvakin.GenerateAsync(ActionController.AvakinController, _originalConfig)
                    .Forget();
                _originalConfig = null;
            }

            _appliedConfig = null;
        }

        /// <summary>
        /// Re-applies the forced config after the component is re-enabled. On the very first enable
        /// _appliedConfig is still null, so this does not touch ActionController before Init has
        /// set it.
        /// </summary>
        protected void OnEnable()
        {
            if (_appliedConfig != null)
            {
                LogService.Log("Avatar proxy enabled, restoring applied config");
                ActionController.AvakinController.ChangeConfig(_appliedConfig);
                EditableAvakin.GenerateAsync(ActionController.AvakinController, _appliedConfig)
                    .Forget();
            }
        }

        /// <summary>
        /// Pushes one animation-set layer per entry in "layers". Each entry needs "id", "priority"
        /// and "anim_set", and incomplete entries are skipped silently. When "actor_uri" and
        /// "bundle_key" are also present, the animation set path is resolved against another
        /// actor's resource URL. Otherwise "anim_set" is pushed as given.
        /// </summary>
        [NetActionProcessor(ACTION_ADD_ANIMATIONSET)]
        IEnumerator ActionAddAnimationSet(ExecutionContext context, LifeAction action)
        {
            if (ActionController == null || !action.m_Params.GetValidEntry("layers", out Dictionary<string, object>[] animSetLayerJson, null))
                yield break;

            for (int i = 0; i < animSetLayerJson.Length; ++i)
            {
                string id;
                int priority;
                string animationSet;
                if (!animSetLayerJson[i].GetValidEntry("id", out id, null) ||
                    !animSetLayerJson[i].GetValidEntry("priority", out priority) ||
                    !animSetLayerJson[i].GetValidEntry("anim_set", out animationSet))
                {
                    continue;
                }

                // A repeated server id is warned about and skipped, so the layer pushed first
                // stays in place and stays mapped.
                if (m_ServerIDToAnimSetID.ContainsKey(id))
                {
                    LogService.LogWarning(ZString.Format("tried to add pre-existing animset {0}{1}{2}{3}", "actor_id", ParentActor.ID,
                        "animset_id", id));
                    continue;
                }

                int animSetId;
                if (animSetLayerJson[i].GetValidEntry("actor_uri", out string uri, null) && animSetLayerJson[i].GetValidEntry("bundle_key", out string key))
                {
                    int schemeEnd = uri.IndexOf("://") + 3;
                    string scheme = uri.Substring(0, schemeEnd);
                    if (scheme != "actor://")
                    {
                        LogService.LogError(ZString.Format("Uri type '{0}' is not supported", scheme));
                        continue;
                    }

                    string uriActorId = uri.Substring(schemeEnd, uri.Length - schemeEnd);
                    var actor = Services.LifeClient.NetActorSystem.GetActor(uriActorId);
                    if (actor == null)
                    {
                        LogService.LogError(ZString.Format("Could not find actor with id '{0}'", uriActorId));
                        continue;
                    }
                    // Waits frame by frame for the referenced actor to initialise, with no time
                    // limit. Later layers in the same action wait behind it.
                    while (!actor.HasInitialized)
                        yield return null;

                    string resourceUri = actor.GetResourceURL(key);
                    if (resourceUri == null)
                    {
                        LogService.LogError(ZString.Format("Could not get bundleUri with key '{0}'", key));
                        continue;
                    }

                    // Joins the resource URL and the animation set name with a slash. For example,
                    // "R" and "walk" become "R/walk".
                    string fullUri = string.Join("/", new string[]{resourceUri, animationSet});
                    animSetId = ActionController.AnimationController.PushAnimationSet(fullUri, priority);
                }
                else
                {
                    animSetId = ActionController.AnimationController.PushAnimationSet(animationSet, priority);
                }

                // The mapping is recorded only after a successful push path, so the map never
                // holds a layer that was not pushed.
                m_ServerIDToAnimSetID.Add(id, animSetId);
                LogService.Log(ZString.Format("added animset {0}{1}{2}{3}", "actor_id", ParentActor.ID, "animset_id", id));
            }
        }

        /// <summary>
        /// Pops each listed layer that this component pushed. Unknown ids are warned about and
        /// skipped without stopping the loop.
        /// </summary>
        [NetActionProcessor(ACTION_REMOVE_ANIMATIONSET)]
        IEnumerator ActionRemoveAnimationSet(ExecutionContext context, LifeAction lAction)
        {
            // server needs the id handed back to remove layer, so we store a mapping in this
            // component. Could be computed on the server if we shared the hashing function
            if (ActionController == null || !lAction.m_Params.GetValidEntry("animset_ids", out string[] ids, null))
                yield break;

            foreach (string id in ids)
            {
                if (!m_ServerIDToAnimSetID.ContainsKey(id))
                {
                    LogService.LogWarning(ZString.Format("tried to remove non-existent animset {0}{1}{2}{3}", "actor_id",
                        ParentActor.ID, "animset_id", id));
                    continue;
                }

                // Pops by the stored handle before dropping the mapping, so the handle is still
                // available for the call.
                ActionController.AnimationController.PopAnimationSet(m_ServerIDToAnimSetID[id]);
                m_ServerIDToAnimSetID.Remove(id);
                LogService.Log(ZString.Format("removed animset {0}{1}{2}{3}", "actor_id", ParentActor.ID, "animset_id", id));
            }
        }

        /// <summary>
        /// Called only from OnDestroy. It pops every recorded layer and empties the map.
        /// </summary>
        void ClearAllAnimationSet()
        {
            foreach (var kvp in m_ServerIDToAnimSetID)
                ActionController.AnimationController.PopAnimationSet(kvp.Value);
            m_ServerIDToAnimSetID.Clear();
        }

        /// <summary>
        /// Forwards the action to the controller unchanged.
        /// </summary>
        [NetActionProcessor(ACTION_ANIMATION)]
        IEnumerator ActionAnimation(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null)
                yield break;

            ActionController.ActionAnimation(lAction);
        }

        [NetActionProcessor(ACTION_SIT_ON_RIDE)]
        IEnumerator ActionSitOnRide(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null)
                yield break;

            // Renames the action to the controller's "sit_on_ride" action and sets ForceUid and
            // m_Critial before queueing it. The exit handler below does the same with "exit_ride".
            lAction.m_Action = "sit_on_ride";
            lAction.ForceUid();
            lAction.m_Critial = true;

            ActionController.QueueAction(lAction);
        }

        [NetActionProcessor(ACTION_EXIT_RIDE)]
        IEnumerator ActionExitRide(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null)
                yield break;

            lAction.m_Action = "exit_ride";
            lAction.ForceUid();
            lAction.m_Critial = true;

            ActionController.QueueAction(lAction);
        }

        /// <summary>
        /// Pushes each outfit layer in one of three formats, checked in this order: item ids, JSON,
        /// then JWT. It records the successful ids and may switch the avatar's gender. It then
        /// regenerates once for all layers and, in NORMAL mode, waits for that regeneration or
        /// ADD_OUTFIT_TIMEOUT.
        /// </summary>
        [NetActionProcessor(ACTION_ADD_OUTFIT)]
        IEnumerator ActionAddOutfit(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null || !lAction.m_Params.GetValidEntry("layers", out Dictionary<string, object>[] layersJson, null))
                yield break;

            // "anim" is optional and is only used as the transition animation for this
            // regeneration.
            lAction.m_Params.GetValidEntry("anim", out string animParam);

            bool lWaitForFinish = false;
            // Actions replayed from persistent state skip the transition animation, here and when
            // it is cleared below.
            if (!lAction.m_ServedFromPersisent)
                ActionController.AvakinController.SetGenerateTransitionAnimation(animParam);

            for (int i = 0; i < layersJson.Length; ++i)
            {
                // Expected parameters
                // "id" - a unique ID given by the server to track this outfit
                // "priority" - ++ precedence over layers

#pragma warning disable CS0612
                // "male_items" - the local/unique ids of the clothes that make up the outfit
                // "female_items" - as above but for females

                // "male_outfit" - a JSON representation of the outfit
                // "female_outfit" - as above but for females
#pragma warning restore CS0612

                // "male_outfit_jwt" - a JWT-encoded [signed] representation of the outfit
                // "female_outfit_jwt" - as above but for females
                if (!layersJson[i].GetValidEntry("id", out string id, null) || !layersJson[i].GetValidEntry("priority", out int priority))
                {
                    LogService.LogError(ZString.Format("Failed to add outfit without 'id' and 'priority' for actor '{0}'", ParentActor.ID));
                    continue;
                }

                bool succeeded = false;
#pragma warning disable CS0612
                // The item-id format is the only one whose push is awaited. A missing male or
                // female list defaults to an empty array. The layer counts as added only if the
                // task ends Succeeded.
                if (layersJson[i].ContainsKey("male_items") || layersJson[i].ContainsKey("female_items"))
                {
                    layersJson[i].GetValidEntry("male_items", out string[] maleOutfitJson, new string[0]);
                    layersJson[i].GetValidEntry("female_items", out string[] femaleOutfitJson, new string[0]);
                    
                    var pushOutfitTask = ActionController.AvakinController.PushOutfit(id, female: femaleOutfitJson, male: maleOutfitJson, priority: priority);
                    while (pushOutfitTask.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending)
                        yield return null;

                    succeeded = pushOutfitTask.Status == Cysharp.Threading.Tasks.UniTaskStatus.Succeeded;
                }
                else
#pragma warning restore CS0612
                if (layersJson[i].ContainsKey("male_outfit") || layersJson[i].ContainsKey("female_outfit"))
                {
                    // The JSON and JWT pushes are not awaited and are counted as successful
                    // straight away. A missing JWT side defaults to an empty string.
                    layersJson[i].GetValidEntry("male_outfit", out Dictionary<string, object> maleOutfitJson, null);
                    layersJson[i].GetValidEntry("female_outfit", out Dictionary<string, object> femaleOutfitJson, null);

                    ActionController.AvakinController.PushOutfit(id, female: femaleOutfitJson, male: maleOutfitJson, priority: priority);
                    succeeded = true;
                }
                else if (layersJson[i].ContainsKey("male_outfit_jwt") || layersJson[i].ContainsKey("female_outfit_jwt"))
                {
                    layersJson[i].GetValidEntry("male_outfit_jwt", out string maleJwt, "");
                    layersJson[i].GetValidEntry("female_outfit_jwt", out string femaleJwt, "");

                    ActionController.AvakinController.PushOutfit(id, female: femaleJwt, male: maleJwt, priority: priority);
                    succeeded = true;
                }

                if (succeeded)
                {
                    m_OutfitIds.Add(id);
                    LogService.Log(ZString.Format("Added outfit '{0}' for actor '{1}'", id, ParentActor.ID));

                    // tricky thing here is that theoretically there could have been multiple outfit
                    // layers that could require the avakin gender to be changed
                    //
                    // we should keep track of all those here
                    if (lAction.m_Params.GetValidEntry("is_female", out bool outfitIsFemale) == true)
                    {
                        AvakinConfig requiredConfig = null;
                        bool isFemale = ActionController.AvakinController.m_AvakinConfig.IsFemale;

                        if (outfitIsFemale && !isFemale)
                            requiredConfig = Person.GetValidGenderConfigOrDefault("female01", true);
                        else if (!outfitIsFemale && isFemale)
                            requiredConfig = Person.GetValidGenderConfigOrDefault("male01", true);

                        if (requiredConfig != null)
                        {
                            string fromGender = isFemale ? "female" : "male";
                            string toGender = outfitIsFemale ? "female" : "male";

                            LogService.Log(ZString.Concat("Changing avakin config gender due to outfit requirement from '", fromGender, "' to '", toGender, "'"));

                            // Dictionary.Add throws if this outfit id already has a revert entry.
                            _revertGenderOnRemoveOutfit.Add(id, fromGender);
                            _appliedConfig = requiredConfig;
                            _originalConfig = ActionController.AvakinController.m_AvakinConfig;
                            ActionController.AvakinController.ChangeConfig(_appliedConfig);
                        }
                    }
                }
                else
                {
                    LogService.LogError(ZString.Format("Failed to add outfit '{0}' for actor '{1}' without setting male or female outfits in items, JSON, or JWT", id, ParentActor.ID));
                }
            }

            // A missing "apply_exclusions" leaves the flag at its default and is passed on as is.
            lAction.m_Params.GetValidEntry("apply_exclusions", out bool applyExclusions);
            // A single regeneration covers every layer pushed above. Its callback marks completion
            // and plays "sfx_url" if one was given.
            ActionController.AvakinController.RegenerateNoWait(() =>
            {
                lWaitForFinish = true;

                if (lAction.m_Params.GetValidEntry("sfx_url", out string sfxParam))
                    Services.SFXManager.HandleAudioUrl(sfxParam);
            }, applyExclusions);

            // The transition animation is cleared right after regeneration is started, not when it
            // finishes.
            if (!lAction.m_ServedFromPersisent)
                ActionController.AvakinController.ClearGenerateTransitionAnimation();

            // Only NORMAL mode waits; other modes return at once. For example, at Time.time 10 the
            // wait ends at the callback or once the time passes 14.
            if (context.Mode.Value == eNetActionExecutionMode.NORMAL)
            {
                float lTimeout = Time.time + ADD_OUTFIT_TIMEOUT;
                yield return new WaitUntil(() => lWaitForFinish || Time.time > lTimeout);
            }
        }

        /// <summary>
        /// Pops the listed outfit layers that this component added, reverting a gender change tied
        /// to any of them. It does one pop call for all matched ids and, in NORMAL mode, waits for
        /// its callback or REMOVE_OUTFIT_TIMEOUT.
        /// </summary>
        [NetActionProcessor(ACTION_REMOVE_OUTFIT)]
        IEnumerator ActionRemoveOutfit(ExecutionContext context, LifeAction lAction)
        {
            if (!lAction.m_Params.GetValidEntry("layer_ids", out string[] layerIds, null))
                yield break;

            lAction.m_Params.GetValidEntry("anim", out string animParam);

            bool lWaitForFinish = false;
            var idsToRemove = new List<string>();
            foreach (var id in layerIds)
            {
                // List.Remove returns false for ids this component never added, so those are left
                // out of the pop.
                if (m_OutfitIds.Remove(id))
                {
                    idsToRemove.Add(id);
                    LogService.Log(ZString.Format("Removed outfit '{0}' for actor '{1}'", id, ParentActor.ID));

                    if (_revertGenderOnRemoveOutfit.TryGetValue(id, out string gender))
                    {
                        // There is only one saved original config. The first tied outfit removed
                        // restores it and sets it to null, so later tied removals only drop their
                        // revert entry.
                        if (_originalConfig != null)
                        {
                            ActionController.AvakinController.ChangeConfig(_originalConfig);
                            EditableAvakin.GenerateAsync(ActionController.AvakinController, _originalConfig)
                                .Forget();

                            LogService.Log("ActionRevertConfig has reverted to current config");
                            _originalConfig = null;
                            _appliedConfig = null;
                        }

                        _revertGenderOnRemoveOutfit.Remove(id);
                    }
                }
            }

            // Transition animation, pop and wait happen only when at least one id matched.
            if (idsToRemove.Count > 0)
            {
                if (!lAction.m_ServedFromPersisent)
                    ActionController.AvakinController.SetGenerateTransitionAnimation(animParam);

                ActionController.AvakinController.PopOutfits(idsToRemove, true, () =>
                {
                    lWaitForFinish = true;

                    if (lAction.m_Params.GetValidEntry("sfx_url", out string sfxParam))
                        Services.SFXManager.HandleAudioUrl(sfxParam);
                });

                if (!lAction.m_ServedFromPersisent)
                    ActionController.AvakinController.ClearGenerateTransitionAnimation();

                if (context.Mode.Value == eNetActionExecutionMode.NORMAL)
                {
                    float lTimeout = Time.time + REMOVE_OUTFIT_TIMEOUT;
                    yield return new WaitUntil(() => lWaitForFinish || Time.time > lTimeout);
                }
            }
            else if (layerIds.Length != 0)
            {
                LogService.LogWarning(ZString.Format("AvatarProxyComponent::ActionRemoveOutfit called with layer id that doesn't exist - {0}", string.Join(",", layerIds)));
            }
        }

        /// <summary>
        /// Called only from OnDestroy. It pops all remaining outfits without a completion callback
        /// and then empties the list either way.
        /// </summary>
        void ClearAllOutfits()
        {
            if (m_OutfitIds.Count > 0)
                ActionController.AvakinController.PopOutfits(m_OutfitIds, true, null);

            m_OutfitIds.Clear();
        }

        /// <summary>
        /// Works on LiveAvatar.Avakin, not on ActionController. It builds a body config from the
        /// current config or "body_jwt", an outfit config from "outfit_items" or "outfit_jwt", or
        /// takes "avakin_jwt" instead. It then applies the result through
        /// EditableAvakin.ChangeAvakinConfig and reports back to "action_ref" through NotifyRemote
        /// with an "error" entry.
        /// </summary>
        [NetActionProcessor(ACTION_SET_CURRENT_CONFIG)]
        IEnumerator ActionSetCurrentConfig(ExecutionContext lContext, LifeAction lAction)
        {
            // start with our current config, and update only what we're given
            var fullConfig = new RootConfig(Services.LifeClient.LiveAvatar.Avakin.m_AvakinConfig);

            if (lAction.m_Params.GetValidEntry("body_jwt", out string bodyJwt))
            {
                // "body_jwt" replaces the whole starting config instead of merging into it.
                fullConfig = new RootConfig();
                string payload = JWTHandler.DecodePayload(bodyJwt);
                fullConfig.Deserialise(payload);
            }

            OutfitConfig outfitConfig = null;
            if (lAction.m_Params.GetValidEntry("outfit_items", out string[] outfitItems))
            {
                // need to infer gender
                bool isFemale = fullConfig?.IsFemale ?? Services.User.CurrentConfig.Config.IsFemale;
                // Polls the item lookup each frame. If it does not succeed, outfitConfig stays
                // null, which leads to the error path below unless "avakin_jwt" is set.
                var outfitTask = OutfitConfig.FromItemIds(outfitItems, isFemale);
                while (outfitTask.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending)
                    yield return null;

                if (outfitTask.Status == Cysharp.Threading.Tasks.UniTaskStatus.Succeeded)
                    outfitConfig = outfitTask.GetAwaiter().GetResult();
            }
            else if (lAction.m_Params.GetValidEntry("outfit_jwt", out string outfitJwt))
            {
                outfitConfig = new OutfitConfig();
                string payload = JWTHandler.DecodePayload(outfitJwt);
                outfitConfig.Deserialise(payload);
            }

            lAction.m_Params.GetValidEntry("action_ref", out string actionRef);
            lAction.m_Params.GetValidEntry("avakin_jwt", out string avakinJwt);
            string error = null;
            // Fails back to the caller when no outfit is available and no "avakin_jwt" is given,
            // then stops.
            if ((fullConfig == null || outfitConfig == null) && string.IsNullOrEmpty(avakinJwt))
            {
                error = "ActionSetCurrentConfig requires 'body_jwt', 'outfit_items' or 'outfit_jwt' or avakin_jwt";
                LogService.LogError(error);
                Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>{
                    { "error", error }
                });
                yield break;
            }

            AvakinConfigJson newAvakinConfig = null;
            // "avakin_jwt" takes precedence over the body and outfit configs built above.
            if (avakinJwt.IsNotNullOrEmpty())
                newAvakinConfig = new AvakinConfigJson(JWTHandler.DecodePayload(avakinJwt));
            else if (fullConfig != null && outfitConfig != null)
                newAvakinConfig = new AvakinConfigJson(fullConfig, outfitConfig);

            var newConfig = new AvakinConfig(newAvakinConfig);

            // "store_config" defaults to true and is passed straight to ChangeAvakinConfig.
            lAction.m_Params.GetValidEntry("store_config", out bool storeConfig, true);

            var editTask =
                EditableAvakin.ChangeAvakinConfig(Services.LifeClient.LiveAvatar.Avakin,
                                                  newConfig,
                                                  storeConfig,
                                                  Services.User.CurrentConfig);

            // Polls the edit each frame. Its boolean result picks which reply is sent.
            while (editTask.Status == Cysharp.Threading.Tasks.UniTaskStatus.Pending)
                yield return null;

            // can't construct avakin config with some data
            // send back error for developer to resolve
            if (!editTask.GetAwaiter().GetResult())
            {
                error = "ActionSetCurrentConfig failed to store outfit or body config";
                LogService.LogError(error);
                Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object> {
                    { "error", error }
                });
            }
            else
            {
                // On success the same "error" key is sent with a null value, so the caller tells
                // success from failure by whether it is null.
                Services.LifeClient.NotifyRemote(actionRef, new Dictionary<string, object>{
                    { "error", error }
                });
            }
        }

        /// <summary>
        /// Applies an optional set of role fields to this avatar's name tag, all keyed by the
        /// GameObject name. A relative "image_url", meaning one without ':', is prefixed with
        /// Globals.BaseDataURL.
        /// </summary>
        [NetActionProcessor(ACTION_SET_NAMETAG)]
        IEnumerator ActionSetNameTag(ExecutionContext context, LifeAction lAction)
        {
            var nametag = ActionController.NameTag;

            lAction.m_Params.GetValidEntry("role_tag", out string tag, null);

            // handling if we get relative url paths to return a full url
            if (lAction.m_Params.GetValidEntry("image_url", out string imageUrl, null) && !imageUrl.Contains(":"))
                imageUrl = Globals.BaseDataURL() + imageUrl;

            lAction.m_Params.GetValidEntry("role_string", out string roleString, null);
            // The role text colour defaults to black and the image colour to white. A parse
            // failure is logged and does not stop the handler.
            var lColor = Color.black;
            if (lAction.m_Params.GetValidEntry("color", out string colorProperty, null))
            {
                if (!colorProperty.TryParseHexString(ref lColor))
                    LogService.LogError("error parsing json color");
            }

            var lImageColor = Color.white;
            if (lAction.m_Params.GetValidEntry("image_color", out string imageColorProperty, null))
            {
                if (!imageColorProperty.TryParseHexString(ref lImageColor))
                    LogService.LogError("error parsing json color");
            }
            lAction.m_Params.GetValidEntry("surround_url", out string surroundUrl, null);

            // SetRole runs only if at least one of the tag, role string, image URL, surround URL
            // or "color" was given. "image_color" alone does not trigger it.
            if (tag.IsNotNullOrEmpty() || roleString.IsNotNullOrEmpty() || imageUrl.IsNotNullOrEmpty() || surroundUrl.IsNotNullOrEmpty() || colorProperty.IsNotNullOrEmpty())
                nametag.SetRole(tag, roleString, imageUrl, surroundUrl, lColor, lImageColor, name);

            // optional background customisation
            if (lAction.m_Params.GetValidEntry("background", out Dictionary<string, object> backgroundProperties, null))
            {
                // Each background part is applied only if its colour parses. The gradient needs
                // both colours to parse and always runs Up. The glow reuses lColor.
                if (backgroundProperties.GetValidEntry("color", out string bgColorProperty, null))
                {
                    if (bgColorProperty.TryParseHexString(ref lColor))
                        nametag.SetBackgroundColour(lColor, name);
                }

                if (backgroundProperties.GetValidEntry("gradient_color_1", out string gradientColorPropertyFrom, null) &&
                    backgroundProperties.GetValidEntry("gradient_color_2", out string gradientColorPropertyTo, null))
                {
                    var fromColor = Color.white;
                    var toColor = Color.white;

                    if (gradientColorPropertyFrom.TryParseHexString(ref fromColor))
                        if (gradientColorPropertyTo.TryParseHexString(ref toColor))
                            nametag.SetBackgroundGradient(fromColor, toColor, LinearGradientMeshEffect.eDirection.Up, name);
                }

                if (backgroundProperties.GetValidEntry("glow_color", out string glowColorProperty, null))
                {
                    if (glowColorProperty.TryParseHexString(ref lColor))
                        nametag.SetBackgroundGlow(lColor, name);
                }
            }

            // Logged on the "SFS" channel, unlike the other handlers here.
            LogService.Log("SFS",
                ZString.Format("setting nametag actor_id: '{0}', nametag_id: '{1}'", ParentActor.ID, tag));
            yield break;
        }

        [NetActionProcessor(ACTION_SET_NAMETAG_LABEL_OVERLAY)]
        IEnumerator ActionSetNameTagLabelOverlay(ExecutionContext context, LifeAction lAction)
        {
            // A missing "role_string" is passed to SetRoleLabelOverlay as null.
            lAction.m_Params.GetValidEntry("role_string", out string roleString, null);

            ActionController.NameTag.SetRoleLabelOverlay(roleString, name);

            LogService.Log(ZString.Format("set nametag label overlay {0}{1}{2}{3}", "actor_id", ParentActor.ID, "role_string", roleString));
            yield break;
        }

        [NetActionProcessor(ACTION_UNSET_NAMETAG)]
        IEnumerator ActionUnsetNameTag(ExecutionContext context, LifeAction lAction)
        {
            // Leaves the role that ActionSetNameTag set under the same GameObject name.
            ActionController.NameTag.LeaveRole(name);

            LogService.Log(ZString.Format("unset nametag {0}{1}", "actor_id", ParentActor.ID));
            yield break;
        }

        [NetActionProcessor(ACTION_HIDE_NAMETAG)]
        IEnumerator ActionHideNameTag(ExecutionContext context, LifeAction lAction)
        {
            // Hides the name tag without clearing its role, so ACTION_SHOW_NAMETAG brings back the
            // same tag.
            ActionController.NameTag.SetActive(false);

            LogService.Log(ZString.Format("hide nametag {0}{1}", "actor_id", ParentActor.ID));
            yield break;
        }

        [NetActionProcessor(ACTION_SHOW_NAMETAG)]
        IEnumerator ActionShowNameTag(ExecutionContext context, LifeAction lAction)
        {
            ActionController.NameTag.SetActive(true);

            LogService.Log(ZString.Format("show nametag {0}{1}", "actor_id", ParentActor.ID));
            yield break;
        }

        [NetActionProcessor(ACTION_ENABLE_INTERACTIONS)]
        IEnumerator ActionEnableInteractions(ExecutionContext context, LifeAction lAction)
        {
            // Sets the controller's AllowInteractions flag; ACTION_DISABLE_INTERACTIONS clears it.
            ActionController.AllowInteractions = true;
            yield break;
        }

        [NetActionProcessor(ACTION_DISABLE_INTERACTIONS)]
        IEnumerator ActionDisableInteractions(ExecutionContext context, LifeAction lAction)
        {
            ActionController.AllowInteractions = false;
            yield break;
        }

        [NetActionProcessor(ACTION_CANCEL_INTERACT)]
        IEnumerator ActionCancelInteract(ExecutionContext context, LifeAction lAction)
        {
            // Does nothing when "cancel_interact_id" is missing or not a valid int.
            if (lAction.m_Params.GetValidEntry("cancel_interact_id", out int actionId))
            {
                // attempt to remove the interaction, if no active/queued interaction can be found - it's already finished
                // or hasn't been processed, if it hasn't been processed, we should wait for the current interaction to finish
                ActionController.CancelInteractionFromActionID(actionId);
            }
            yield break;
        }

        /// <summary>
        /// Hides the player once, ignoring repeat hides. Defaults are force true, effect "Scale",
        /// duration 1 and hide_name_tag true. Invalid particle data aborts the whole hide. The Hide
        /// call is not awaited.
        /// </summary>
        [NetActionProcessor(ACTION_HIDE)]
        IEnumerator ActionHide(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null)
            {
                LogService.LogError("Avatar proxy hide requires action controller");
                yield break;
            }

            if (ActionController.AvakinController.Hidden)
            {
                LogService.Log("Avatar proxy hide ignored for player already hidden");
                yield break;
            }

            lAction.m_Params.GetValidEntry("force", out bool forceHide, true);
            lAction.m_Params.GetValidEntry("effect", out string effect, "Scale");
            lAction.m_Params.GetValidEntry("duration", out float duration, 1f);
            lAction.m_Params.GetValidEntry("ease_type", out string easeType, null);
            lAction.m_Params.GetValidEntry("hide_name_tag", out bool hideNametag, true);

            ParticleManager.ParticleSpawnParams p = null;
            if (lAction.m_Params.GetValidEntry("particle", out Dictionary<string, object> pParams))
            {
                p = ParticleManager.CreateParticleSpawnParams(ActionController.AvakinController.transform, pParams);
                if (p == null)
                {
                    LogService.LogError("Avatar proxy client particle effect invalid particle data");
                    yield break;
                }
            }

            // In FASTFORWARD mode the hide is instant and spawns no particle, so replays do not
            // play the transition.
            if (context.Mode.Value == eNetActionExecutionMode.FASTFORWARD)
            {
                effect = "Instant";
                p = null;
            }

            // The flag is set before Hide starts, so a show or destroy arriving mid-effect still
            // sees the player as hidden.
            _hasHiddenPlayer = true;
            ActionController.AvakinController.Hide(forceHide, effect, duration, easeType, particlePoofParams: p, hideNameTag: hideNametag, giveControlBack: true).Forget();

            LogService.Log("Avatar proxy has hidden the player");
            yield break;
        }

        /// <summary>
        /// Reverses a hide made by this component. It accepts the same effect options, an optional
        /// teleport to "pos" (with "rot"), and a camera snap. The teleport is queued before Show
        /// starts, and FASTFORWARD mode again forces an instant effect with no particle.
        /// </summary>
        [NetActionProcessor(ACTION_SHOW)]
        IEnumerator ActionShow(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null)
            {
                LogService.LogError("Avatar proxy show requires action controller");
                yield break;
            }

            if (!_hasHiddenPlayer)
            {
                LogService.LogError("Avatar proxy show requires player to be already hidden");
                yield break;
            }

            lAction.m_Params.GetValidEntry("effect", out string effect, "Scale");
            lAction.m_Params.GetValidEntry("duration", out float duration, 1f);
            lAction.m_Params.GetValidEntry("ease_type", out string easeType, null);
            lAction.m_Params.GetValidEntry("show_name_tag", out bool showNameTag, true);

            ParticleManager.ParticleSpawnParams p = null;
            if (lAction.m_Params.GetValidEntry("particle", out Dictionary<string, object> pParams))
            {
                p = ParticleManager.CreateParticleSpawnParams(ActionController.AvakinController.transform, pParams);
                if (p == null)
                {
                    LogService.LogError("Avatar proxy client particle effect invalid particle data");
                    yield break;
                }
            }

            if (context.Mode.Value == eNetActionExecutionMode.FASTFORWARD)
            {
                effect = "Instant";
                p = null;
            }

            _hasHiddenPlayer = false;

            // With "snap_camera_behind_player" true, the final camera angle is 0. If "rot" is also
            // given it becomes rot.y; for example, rot (0, 90, 0) gives 90.
            float? finalAngle = null;
            if (lAction.m_Params.GetValidEntry("snap_camera_behind_player", out bool snapCamera) && snapCamera == true)
                finalAngle = 0f;

            if (lAction.m_Params.GetValidVector3("pos", out Vector3 pos))
            {
                var lParams = new Dictionary<string, object>();

                // "force" and "exit_interaction" are copied through unchanged into the teleport
                // params.
                if (lAction.m_Params.TryGetValue("force", out object force))
                    lParams["force"] = force;

                if (lAction.m_Params.TryGetValue("exit_interaction", out object exitInteraction))
                    lParams["exit_interaction"] = exitInteraction;

                // fold in angle, to teleport reposition
                Vector3? angle = null;
                if (lAction.m_Params.GetValidVector3("rot", out Vector3 rot))
                {
                    angle = rot;
                    // Supplying a rotation always forces the teleport, overriding any "force"
                    // value copied above.
                    lParams["force"] = true;

                    if (snapCamera == true)
                        finalAngle = rot.y;
                }

                var teleportAction = LifeAction.Teleport(pos: pos, angle: angle, lParams: lParams);

                // Clears anything queued on the controller so the teleport runs next.
                ActionController.ClearAndQueueAction(teleportAction);
            }

            ActionController.AvakinController.Show(effect, duration, easeType, p, finalAngle, showNameTag, true).Forget();

            LogService.Log("Avatar proxy has shown the player");
        }

        /// <summary>
        /// Swaps the avatar to the default male or female config and saves the previous config for
        /// revert. If "gender" is not valid, it only restores the saved config, without calling
        /// GenerateAsync, and stops.
        /// </summary>
        [NetActionProcessor(ACTION_SET_CONFIG)]
        IEnumerator ActionSetConfig(ExecutionContext context, LifeAction lAction)
        {
            if (ActionController == null)
            {
                LogService.LogError("ActionSetConfig. Action controller is 'null'");
                yield break;
            }

            if (!lAction.m_Params.GetValidEntry("gender", out string gender, "female"))
            {
                if (_originalConfig != null)
                {
                    LogService.Log("ActionSetConfig payload param 'gender' is missing or not a string. Reverting config to last known user config.");
                    ActionController.AvakinController.ChangeConfig(_originalConfig);
                    _originalConfig = null;
                    _appliedConfig = null;
                }
                else
                {
                    LogService.Log("ActionSetConfig payload param 'gender' is missing or not a string. This would revert the config but the last known user config is already equipped.");
                }

                yield break;
            }

            lAction.m_Params.GetValidEntry("use_default", out bool useDefaultOnError, false);

            // Only "male" and "female" are accepted. Asking for the gender the avatar already has
            // returns without changing any state.
            switch (gender)
            {
                case "male":
                {
                    if (!ActionController.AvakinController.m_AvakinConfig.IsFemale)
                    {
                        LogService.Log("ActionSetConfig Avakin config is already set to male.");
                        yield break;
                    }

                    // "use_default" (default false) is passed on to GetValidGenderConfigOrDefault.
                    _appliedConfig = Person.GetValidGenderConfigOrDefault("male01", useDefaultOnError);
                    break;
                }

                case "female":
                {
                    if (ActionController.AvakinController.m_AvakinConfig.IsFemale)
                    {
                        LogService.Log("ActionSetConfig Avakin config is already set to female.");
                        yield break;
                    }

                    _appliedConfig = Person.GetValidGenderConfigOrDefault("female01", useDefaultOnError);
                    break;
                }

                default:
                {
                    LogService.LogError("ActionSetConfig payload param 'gender' is unrecognised. Must be 'male' or 'female'. Param given: " + gender);
                    yield break;
                }
            }

            // we don't currently support multiple avatar proxy config changes - so a device reset is equivalent to
            // reverting to current avatar config
            _originalConfig = ActionController.AvakinController.m_AvakinConfig;

            // Applies the new config, then starts regeneration without waiting for it.
            ActionController.AvakinController.ChangeConfig(_appliedConfig);
            EditableAvakin.GenerateAsync(ActionController.AvakinController, _appliedConfig)
                .Forget();

            LogService.Log(ZString.Format("ActionSetConfig, Avatar proxy has changed config to gender '{0}'", gender));
        }

        /// <summary>
        /// Restores and regenerates the saved config and clears both saved configs. It does nothing
        /// when no change is saved.
        /// </summary>
        [NetActionProcessor(ACTION_REVERT_CONFIG)]
        IEnumerator ActionRevertConfig(ExecutionContext context, LifeAction lAction)
        {
            if (_originalConfig != null)
            {
                ActionController.AvakinController.ChangeConfig(_originalConfig);
                EditableAvakin.GenerateAsync(ActionController.AvakinController, _originalConfig)
                    .Forget();

                LogService.Log("ActionRevertConfig has reverted to current config");
                _originalConfig = null;
                _appliedConfig = null;
            }
            yield break;
        }

        [NetActionProcessor(ACTION_PLAY_PARTICLE)]
        IEnumerator ActionPlayParticle(ExecutionContext context, LifeAction lAction)
        {
            // FASTFORWARD replays skip the particle entirely, before any other check.
            if (context.Mode.Value == eNetActionExecutionMode.FASTFORWARD)
                yield break;

            if (ActionController == null)
            {
                LogService.LogError("Avatar proxy client particle effect requires action controller");
                yield break;
            }

            ParticleManager.ParticleSpawnParams p = null;
            // A missing "particle" and data that CreateParticleSpawnParams rejects both leave p
            // null and end in the same error.
            if (lAction.m_Params.GetValidEntry("particle", out Dictionary<string, object> pParams))
                p = ParticleManager.CreateParticleSpawnParams(ActionController.AvakinController.transform, pParams);

            if (p == null)
            {
                LogService.LogError("Avatar proxy client particle effect missing or invalid particle data");
                yield break;
            }

            // The spawn params are built relative to the avatar's transform, as in the hide and
            // show handlers.
            ParticleManager.Spawn(p);

            LogService.Log("Avatar proxy has played client particle effect: " + p.PrefabName);
            yield break;
        }
    }
}
