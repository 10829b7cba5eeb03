/*
 * Builds an avatar GameObject for a networked actor from JSON start-up data, then changes it in
 * response to server actions: animations, pinning to another actor, animation-set layers, lighting
 * overrides, outfit pushes and whole-config replacement. Initialize uses the local user's current
 * config unless body or outfit data is supplied, in which case it builds a remote-avatar config
 * from item ids or JWT payloads. It creates the avatar and, by default, waits for the creation
 * callback to set HasInitialised. The action coroutines share the controllers, the config holder
 * and the last requested animation, which is replayed after outfit regeneration, config
 * replacement or ResetAvatar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Containers;
using GARRAREX.Tech.Lighting;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.SceneManagement;
using Component = UnityEngine.Component;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Smartfox.Networking.Components
{
    [NetActorComponent("avakin", 1)]
    public class AvakinAssetComponent : NetActorComponent
    {
        /// <summary>
        /// Each constant is the key of one NetActionProcessor method below, so changing a string
        /// changes which server action reaches that method.
        /// </summary>
        private const string ACTION_ANIMATION = "avakin_animation";
        private const string ACTION_BUNDLE_ANIMATION = "avakin_bundle_animation";
        private const string ACTION_ATTACH_TO_ACTOR = "avakin_attach";
        private const string ACTION_DETACH_FROM_ACTOR = "avakin_detach";
        private const string ACTION_ADD_ANIMATIONSET = "avatar_add_animset";
        private const string ACTION_REMOVE_ANIMATIONSET = "avatar_remove_animset";
        private const string ACTION_OVERRIDE_LIGHTING = "avatar_override_lighting";
        private const string ACTION_UPDATE_OUTFIT = "avakin_update_outfit";
        private const string ACTION_REPLACE_CONFIG = "avakin_replace_config";

        /// <summary>
        /// The avatar object created in Initialize; it is parented under this component once
        /// generation finishes and destroyed in OnDestroy.
        /// </summary>
        private GameObject _avakinGo;

        private AvakinController _avakinController;
        private AnimationController _animationController;
        private RendererProbesOverride _rendererProbesOverride;

        /// <summary>
        /// Set from "wait_for_generation" (default true); while true, Initialize does not finish
        /// until OnAvakinCreatedCallback sets HasInitialised.
        /// </summary>
        private bool _waitForGeneration;

        /// <summary>
        /// Maps layer ids sent by the server to the ids returned by PushAnimationSet, because
        /// PopAnimationSet needs the returned id. Duplicate server ids are refused on add, and
        /// every remaining entry is popped in ClearAllAnimationSet.
        /// </summary>
        private readonly Dictionary<string, int> _serverIdToAnimSetId = new Dictionary<string, int>();
        /// <summary>
        /// Ids of outfits that ActionUpdateOutfit pushed successfully, so that a later update can
        /// pop them again.
        /// </summary>
        private readonly HashSet<string> _outfitIds = new HashSet<string>();

        /// <summary>
        /// Created on first use by GetEditableAvakin; a non-null value marks an open edit session,
        /// which ResetAvatar ends and ActionReplaceConfig checks for.
        /// </summary>
        private EditableAvakin _editableAvakin;
        /// <summary>
        /// Assigned only in Initialize, and only when body or outfit data was supplied. It keeps
        /// the body and outfit parts separate so that ActionReplaceConfig can swap one part and
        /// rebuild the combined config.
        /// </summary>
        private ConfigHolder _configHolder;

        /// <summary>
        /// The last animation requested through anim_path or a bundle action; anim_clear sets it to
        /// null, and it is replayed after regeneration or reset.
        /// </summary>
        private AnimParams _animParams;

        public bool HasInitialised { get; private set; }
        /// <summary>
        /// Reads through _configHolder, so it only works when Initialize built a holder from body
        /// or outfit data.
        /// </summary>
        public bool IsFemale => _configHolder.Root.IsFemale;

        protected override IEnumerator Initialize(Dictionary<string, object> jsonData, ExecutionContext context)
        {
            // Defaults used when no body or outfit data is present: the local user's config with
            // front-end quality and generation priority 100.
            var config         = Services.User.CurrentConfig.Config;
            var souqaId        = Services.User.SouqaID;
            var qualitySetting = QualityOptions.FrontEndAvakinSettings;
            var priority       = 100;

            // The third argument of each lookup is the fallback value, so a missing key behaves
            // like an empty list, an empty token or true.
            jsonData.GetValidEntry("body_items", out string[]              bodyItemIds, Array.Empty<string>());
            jsonData.GetValidEntry("body_item_defs", out var               bodyItemDefs, Array.Empty<Dictionary<string, object>>());
            jsonData.GetValidEntry("body_jwt", out var                     bodyJwt,      "");
            jsonData.GetValidEntry("is_female", out var                    isFemale,     true);
            jsonData.GetValidEntry("outfit_items", out string[]            outfitItemIds, Array.Empty<string>());
            jsonData.GetValidEntry("outfit_item_defs", out var             outfitItemDefs, Array.Empty<Dictionary<string, object>>());
            jsonData.GetValidEntry("outfit_jwt", out var                   outfitJwt,      "");
            jsonData.GetValidEntry("wait_for_generation", out _waitForGeneration, true);

            // Any single non-empty source switches to the remote-avatar path. For example, if only
            // outfit_jwt is set, the result is an empty RootConfig plus the decoded outfit.
            if (bodyItemIds.Length > 0 || bodyItemDefs.Length > 0 || !string.IsNullOrEmpty(bodyJwt) || outfitItemIds.Length > 0 || outfitItemDefs.Length > 0 || !string.IsNullOrEmpty(outfitJwt))
            {
                RootConfig rootConfig;
                // Prefer item ids over JWT if provided
                if (bodyItemIds.Length > 0 || bodyItemDefs.Length > 0)
                {
                    // This is a coroutine and cannot await, so the UniTask is polled once per
                    // frame; GetResult then returns the config, or throws the task's exception if
                    // the task failed.
                    var bodyTask = RootConfig.FromItemIds(bodyItemIds, bodyItemDefs, isFemale);
                    while (bodyTask.Status == UniTaskStatus.Pending) yield return null;
                    rootConfig = bodyTask.GetAwaiter().GetResult();
                }
                else
                {
                    // With no item data, the body comes from the JWT payload; it stays a default
                    // RootConfig when bodyJwt is empty as well.
                    rootConfig = new RootConfig();
                    if (!string.IsNullOrEmpty(bodyJwt))
                    {
                        rootConfig.Deserialise(JWTHandler.DecodePayload(bodyJwt));
                    }
                }

                OutfitConfig outfitConfig;
                if (outfitItemIds.Length > 0 || outfitItemDefs.Length > 0)
                {
                    // The outfit uses the gender of the resolved body rather than the is_female
                    // entry, so a body built from a JWT also decides the outfit's gender.
                    var outfitTask = OutfitConfig.FromItemIds(outfitItemIds, outfitItemDefs, rootConfig.IsFemale);
                    while (outfitTask.Status == UniTaskStatus.Pending) yield return null;
                    outfitConfig = outfitTask.GetAwaiter().GetResult();
                }
                else
                {
                    outfitConfig = new OutfitConfig();
                    if (!string.IsNullOrEmpty(outfitJwt))
                    {
                        outfitConfig.Deserialise(JWTHandler.DecodePayload(outfitJwt));
                    }
                }

                _configHolder = new ConfigHolder(rootConfig, outfitConfig);

                // The avatar is built from a clone of the holder's combined config, set to the
                // Reset visibility state. It also gets a fixed souqa id, the quality for other
                // live avatars, and a lower generation priority (25 instead of 100).
                config         = _configHolder.Config.Clone();
                config.SetState(AvakinConfig.VisibilityState.Reset);
                souqaId        = "12521";
                qualitySetting = QualityOptions.LiveAvakinOthers;
                priority       = 25;
            }

            // These entries override whichever defaults were chosen above, so the server can still
            // set quality and priority on either path.
            jsonData.GetValidEntry("quality_settings", out qualitySetting, qualitySetting);
            jsonData.GetValidEntry("effect", out var effect, "Default");
            jsonData.GetValidEntry("generate_priority", out priority, priority);

            // Generation continues after this call returns; progress is reported to
            // OnAvakinCreatedCallback.
            _avakinGo = Avakin.CreateFromConfig(
                AvakinController.eAvatarType.Undefined,
                config: config,
                souqaId: souqaId,
                qualitySettings: qualitySetting,
                effect: effect,
                generatePriority: priority,
                finishedCallback: OnAvakinCreatedCallback,
                debugMode: false,
                goName: "avakin_asset"
            );

            // The controller is switched to RemoteNonPlayer even though the avatar was created
            // with the Undefined type.
            _avakinController = _avakinGo.GetOrAddComponent<AvakinController>().SetControllerType(AvakinController.eAvatarType.RemoteNonPlayer);

            _animationController = _avakinGo.GetOrAddComponent<AnimationController>();
            _animationController.SetAnimationState(AnimationController.eAnimState.Idle, false);

            // Frames pass until the callback reports Finished. With wait_for_generation false,
            // Initialize returns at once, and actions may run while the avatar is still
            // generating.
            while (_waitForGeneration && !HasInitialised)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Only the Finished stage matters here; the avatar is then placed under this component at
        /// local origin before HasInitialised is raised.
        /// </summary>
        private void OnAvakinCreatedCallback(GameObject avakin, AvakinController.eStateProgress progress)
        {
            if (progress == AvakinController.eStateProgress.Finished)
            {
                avakin.transform.parent = transform;
                avakin.transform.LocalReset();

                HasInitialised = true;
            }
        }

        /// <summary>
        /// Generates the editable wrapper once and caches it; later calls return the same instance
        /// until ResetAvatar sets the cache back to null.
        /// </summary>
        public async UniTask<EditableAvakin> GetEditableAvakin()
        {
            if (_editableAvakin == null)
            {
                _editableAvakin = await EditableAvakin.GenerateAsync(_avakinController, _avakinController.m_AvakinConfig);
            }

            return _editableAvakin;
        }

        /// <summary>
        /// Does nothing when no edit session is open. Otherwise it restores the avatar from the
        /// holder's configs, places it back under this transform at local origin, ends the session,
        /// and replays the remembered animation.
        /// </summary>
        public async UniTask ResetAvatar()
        {
            if (_editableAvakin != null)
            {
                await _editableAvakin.Reset(_configHolder);

                _avakinGo.transform.parent = transform;
                _avakinGo.transform.LocalReset();

                _editableAvakin = null;

                if (_animParams != null)
                {
                    await PlayAnimation(_animParams);
                }
            }
        }

        /// <summary>
        /// Animation sets are popped before the avatar is destroyed, so the animation controller
        /// still exists when they are removed.
        /// </summary>
        private void OnDestroy()
        {
            ClearAllAnimationSet();

            if (_avakinGo != null)
            {
                Destroy(_avakinGo);
                _avakinGo = null;
            }
        }

        private void ClearAllAnimationSet()
        {
            // The animation controller is null only when Initialize never reached the point of
            // creating the avatar.
            if (_animationController == null)
            {
                return;
            }

            // The dictionary values are the ids that PushAnimationSet returned, which is what
            // PopAnimationSet expects.
            foreach (var zoneServerId in _serverIdToAnimSetId.Values)
            {
                _animationController.PopAnimationSet(zoneServerId);
            }

            _serverIdToAnimSetId.Clear();
        }

        #region Actions

        /// <summary>
        /// Parameters are checked in a fixed order: anim_clear, then anim_path, then anim_state,
        /// then particle. If both anim_path and anim_state are given, only the path is played.
        /// </summary>
        [NetActionProcessor(ACTION_ANIMATION)]
        private IEnumerator ActionAnimation(ExecutionContext context, LifeAction action)
        {
            if (_avakinController == null)
            {
                GARRAREX.LogService.LogError("Could not play avakin asset animation. AvakinController is 'null'");
                yield break;
            }

            // anim_clear only forgets the remembered request, so later regenerations won't replay
            // it; processing then continues with the checks below.
            if (action.m_Params.GetValidEntry("anim_clear", out bool clearAnims, false) && clearAnims)
            {
                _animParams = null;
            }

            if (action.m_Params.GetValidEntry("anim_path", out string animPath))
            {
                // The request is stored before playing so that a later regeneration or reset can
                // replay it.
                _animParams = new AnimParams(action, animPath);
                // ToCoroutine lets the action wait for PlayAnimation, so the action ends when
                // playback starts or, if wait_for_animation is set, when it finishes.
                yield return PlayAnimation(_animParams).ToCoroutine();
                yield break;
            }

            if (action.m_Params.GetValidEntry("anim_state", out string animState))
            {
                // The name is matched case-insensitively. A state set here is not stored in
                // _animParams and is therefore never replayed.
                var parsedAnimState = (AnimationController.eAnimState) Enum.Parse(typeof(AnimationController.eAnimState), animState, true);
                _animationController.SetAnimationState(parsedAnimState, false);
                yield break;
            }

            // The particle branch is reached only when no animation parameter was present, and it
            // is skipped in fast-forward mode. In fast-forward mode such an action falls through
            // to the error log at the end.
            if (context.Mode.Value != eNetActionExecutionMode.FASTFORWARD)
            {
                ParticleManager.ParticleSpawnParams spawnParams = null;
                if (action.m_Params.GetValidEntry("particle", out Dictionary<string, object> particle, null))
                {
                    // The particle is spawned relative to the avatar's transform.
                    spawnParams = ParticleManager.CreateParticleSpawnParams(_avakinGo.transform, particle);
                }

                if (spawnParams == null)
                {
                    GARRAREX.LogService.LogError("Avatar proxy client particle effect missing or invalid particle data");
                    yield break;
                }

                ParticleManager.Spawn(spawnParams);
                yield break;
            }

            GARRAREX.LogService.LogError("Avakin asset animation action failed. Could not find either a 'anim_path' or 'anim_state' parameter.");
        }

        /// <summary>
        /// Finds the resource URL for bundle_key on the actor named by bundle_actor_uri, optionally
        /// pins the avatar to an anchor on that actor, and then plays the animation file at that
        /// URL.
        /// </summary>
        [NetActionProcessor(ACTION_BUNDLE_ANIMATION)]
        private IEnumerator ActionBundleAnimation(ExecutionContext context, LifeAction action)
        {
            if (_avakinController == null)
            {
                GARRAREX.LogService.LogError("Could not play avakin asset animation. AvakinController is 'null'");
                yield break;
            }

            string animPath = null;

            if (!action.m_Params.GetValidEntry("bundle_anim_name", out string bundleAnimName))
            {
                GARRAREX.LogService.LogError("Bundle avakin asset animation action failed. Could not find 'bundle_anim_name' parameter.");
                yield break;
            }

            if (!action.m_Params.GetValidEntry("bundle_actor_uri", out string actorUri))
            {
                GARRAREX.LogService.LogError(ZString.Format("Bundle avakin asset animation '{0}' action failed. Could not find 'bundle_actor_uri' parameter.", animPath));
                yield break;
            }

            if (!action.m_Params.GetValidEntry("bundle_key", out string bundleKey))
            {
                GARRAREX.LogService.LogError(ZString.Format("Bundle avakin asset animation '{0}' action failed. Could not find 'bundle_key' parameter.", animPath));
                yield break;
            }

            string url = null;

            // The live NetActorSystem is tried first; if it lacks the actor or the URL, the item
            // viewer's system is used instead.
            NetActor NetActor = null;
            var      netActorSystem   = Services.LifeClient.NetActorSystem;
            if (netActorSystem != null)
            {
                NetActor = netActorSystem.GetActor(actorUri);
                if (NetActor != null)
                {
                    url = NetActor.GetResourceURL(bundleKey);
                }
            }

            if (url == null)
            {
                netActorSystem = Services.Main.ItemViewer.NetActorSequencePlayer.NetActorSystem;
                if (netActorSystem == null)
                {
                    GARRAREX.LogService.LogError(ZString.Format("Bundle avakin asset animation '{0}' action failed. Could not find NetActorSystem '{1}'.", animPath, actorUri));
                    yield break;
                }

                // Polls once per frame until the actor appears in the fallback system; there is no
                // timeout, so the action stays pending while the actor is absent.
                while (true)
                {
                    NetActor = netActorSystem.GetActor(actorUri);
                    if (NetActor != null)
                    {
                        break;
                    }

                    yield return null;
                }

                url = NetActor.GetResourceURL(bundleKey);
                if (url == null)
                {
                    GARRAREX.LogService.LogError(ZString.Format("Bundle avakin asset animation '{0}' action failed. Could not find animation url on NetActor '{1}' using bundle key '{2}'.", animPath, actorUri, bundleKey));
                    yield break;
                }
            }

            // Check for anchor URI
            if (action.m_Params.GetValidEntry("anchor_uri", out string anchorUri))
            {
                // Only the last path segment is searched for, deep under the actor's root, and the
                // search repeats each frame until it succeeds. For example, "rig/body/hand" looks
                // for "hand".
                var uriFullPathSplit = anchorUri.Split('/');
                GameObject anchor;
                while (true)
                {
                    anchor = NetActor.GetRootTransform().FindChildDeep(uriFullPathSplit[^1]);
                    if (anchor != null)
                    {
                        break;
                    }

                    yield return null;
                }

                // A MimicTransform is reused or added on the avatar, pointed at the anchor with
                // late update on, and updated once so the avatar moves to the anchor at once
                // instead of on a later frame.
                var mimicTransform = _avakinController.gameObject.GetOrAddComponent<MimicTransform>();
                mimicTransform.m_MimicFlags = 15;
                mimicTransform.m_Target     = anchor.transform;

                mimicTransform.enabled = true;
                mimicTransform.m_LateUpdate = true;
                mimicTransform.Update();
            }

            // A URL U with bundle name "wave" gives "U/wave.l3a"; a name that already ends in
            // ".l3a" gets no second suffix.
            animPath = string.Concat(url, "/", bundleAnimName, bundleAnimName.EndsWith(".l3a") ? "" : ".l3a");

            _animParams = new AnimParams(action, animPath);
            yield return PlayAnimation(_animParams).ToCoroutine();
        }

        /// <summary>
        /// Unlike the bundle action, this method does not wait. The fallback system is used only
        /// when the live system itself is null, not when the actor is missing, and a missing anchor
        /// fails at once.
        /// </summary>
        [NetActionProcessor(ACTION_ATTACH_TO_ACTOR)]
        private IEnumerator ActionAttachToActor(ExecutionContext context, LifeAction action)
        {
            if (!action.m_Params.GetValidEntry("actor_uri", out string actorUri))
            {
                GARRAREX.LogService.LogError("Attach avakin asset to actor failed. Could not find 'bundle_actor_uri' parameter.");
                yield break;
            }

            NetActor NetActor;

            var netActorSystem = Services.LifeClient.NetActorSystem;
            if (netActorSystem != null)
            {
                NetActor = netActorSystem.GetActor(actorUri);
                if (NetActor == null)
                {
                    GARRAREX.LogService.LogError("Attach avakin asset to actor failed. Could not find NetActor: '{0}'.", actorUri);
                    yield break;
                }
            }
            else
            {
                netActorSystem = Services.Main.ItemViewer.NetActorSequencePlayer.NetActorSystem;
                if (netActorSystem == null)
                {
                    GARRAREX.LogService.LogError("Attach avakin asset to actor failed. Could not find any either the regular NetActorSystem or the Item Preview one.");
                    yield break;
                }

                NetActor = netActorSystem.GetActor(actorUri);
                if (NetActor == null)
                {
                    GARRAREX.LogService.LogError(ZString.Format("Attach avakin asset to actor failed. Could not find NetActor '{0}'.", actorUri));
                    yield break;
                }
            }

            // Check for anchor URI
            if (action.m_Params.GetValidEntry("anchor_uri", out string anchorUri))
            {
                var uriFullPathSplit = anchorUri.Split('/');
                var anchor = NetActor.GetRootTransform().FindChildDeep(uriFullPathSplit[^1]);
                if (anchor == null)
                {
                    GARRAREX.LogService.LogError(ZString.Format("Actor attach failed. Could not find anchor uri '{0}' on NetActor '{1}'.", anchorUri, actorUri));
                    yield break;
                }

                // Same pinning setup as the bundle action, so DetachFromActor reverses either one.
                var mimicTransform = _avakinController.gameObject.GetOrAddComponent<MimicTransform>();
                mimicTransform.m_MimicFlags = 15;
                mimicTransform.m_Target     = anchor.transform;

                mimicTransform.enabled      = true;
                mimicTransform.m_LateUpdate = true;

                mimicTransform.Update();
            }
        }

        [NetActionProcessor(ACTION_DETACH_FROM_ACTOR)]
        private IEnumerator ActionDetachFromActor(ExecutionContext context, LifeAction action)
        {
            DetachFromActor();

            yield break;
        }

        /// <summary>
        /// The component is kept but disabled and cleared, so a later attach reuses it through
        /// GetOrAddComponent; this requires _avakinController to be set.
        /// </summary>
        private void DetachFromActor()
        {
            var mimicTransform = _avakinController.gameObject.GetComponent<MimicTransform>();
            if (mimicTransform != null)
            {
                mimicTransform.m_Target     = null;
                mimicTransform.enabled      = false;
                mimicTransform.m_LateUpdate = false;
            }
        }

        private async UniTask PlayAnimation(AnimParams animParams)
        {
            Boxed<eAnimationPlayState> animationState;
            // The returned box is updated by the controller, so polling BoxedValue follows the
            // playback state.
            animationState = _avakinController.PlayAction(animParams.AnimPath, animParams.Loop, animParams.Fade, animParams.AnimType);

            // Speed and seeking are applied only after the clip has left PENDING, because the clip
            // may not be loaded before then.
            while (animationState.BoxedValue == eAnimationPlayState.PENDING)
            {
                await UniTask.Yield();
            }

            _avakinController.SetAnimationSpeed(animParams.Speed);

            // A negative speed starts at the end frame so that the clip plays backwards. For
            // example, speed -1 with a 2-second clip seeks to 2; an unknown length gives 0.
            var endFrame = _avakinController.GetActionAnimationLength(animParams.AnimPath) ?? 0f;
            var jumpTo = animParams.Speed >= 0f ? 0f : endFrame;
            _avakinController.UpdateActionAnimationTime(animParams.AnimPath, jumpTo);

            // Blinking is turned off while the pose is frozen at speed 0.
            _avakinController.BlinkEnabled = !animParams.Frozen;

            // A looping or frozen clip is never waited on, even when wait_for_animation is set.
            if (animParams.WaitForAnimation && !animParams.Loop && !animParams.Frozen)
            {
                while (animationState.BoxedValue != eAnimationPlayState.FINISHED)
                {
                    await UniTask.Yield();
                }
            }
        }

        /// <summary>
        /// A snapshot of an action's playback parameters, kept so the same request can be replayed
        /// later. Defaults are no loop, fade on, speed 1 and no waiting; Frozen means the speed is
        /// exactly 0.
        /// </summary>
        private class AnimParams
        {
            public readonly string            AnimPath;
            public readonly bool              Loop;
            public readonly bool              Fade;
            public readonly float             Speed;
            public readonly bool              Frozen;
            public readonly eAnimationType    AnimType;
            public readonly bool              WaitForAnimation;

            public AnimParams(LifeAction action, string animPath)
            {
                AnimPath = animPath;
                action.m_Params.GetValidEntry("loop", out Loop, false);
                action.m_Params.GetValidEntry("fade", out Fade, true);
                action.m_Params.GetValidEntry("speed", out Speed, 1f);
                if (action.m_Params.GetValidEntry("anim_type", out string animTypeStr))
                {
                    // The name is parsed case-insensitively; when anim_type is absent, AnimType
                    // keeps its default enum value.
                    AnimType = Enum.Parse<eAnimationType>(animTypeStr, true);
                }

                action.m_Params.GetValidEntry("wait_for_animation", out WaitForAnimation, false);

                Frozen = Speed == 0f;
            }
        }

        [NetActionProcessor(ACTION_ADD_ANIMATIONSET)]
        private IEnumerator ActionAddAnimationSet(ExecutionContext context, LifeAction action)
        {
            // The action is ignored without a log when there is no animation controller or no
            // layers array.
            if (_animationController == null || !action.m_Params.GetValidEntry("layers", out Dictionary<string, object>[] layers))
            {
                yield break;
            }

            foreach (var layer in layers)
            {
                // A layer is pushed only when all three lookups succeed; otherwise it is skipped
                // without a log.
                if (layer.GetValidEntry("id", out string serverId) &&
                    layer.GetValidEntry("priority", out int zonePriority, 0) &&
                    layer.GetValidEntry("anim_set", out string animSetPath))
                {
                    // A duplicate server id keeps the set already pushed and only logs a warning.
                    if (_serverIdToAnimSetId.ContainsKey(serverId))
                    {
                        GARRAREX.LogService.LogWarning(ZString.Format("tried to add pre-existing animset - actor_id: {0}, animset_id: {1}", ParentActor.ID, serverId));
                        continue;
                    }

                    var animSetId = _animationController.PushAnimationSet(animSetPath, zonePriority);

                    _serverIdToAnimSetId.Add(serverId, animSetId);

                    GARRAREX.LogService.Log(ZString.Format("added animset - actor_id: {0}, animset_id: {1}", ParentActor.ID, serverId));
                }
            }
        }

        [NetActionProcessor(ACTION_REMOVE_ANIMATIONSET)]
        private IEnumerator ActionRemoveAnimationSet(ExecutionContext context, LifeAction action)
        {
            // Ids are server ids; an id that is not tracked logs a warning and the loop continues,
            // so the other ids are still removed.
            if (_animationController == null || !action.m_Params.GetValidEntry("animset_ids", out string[] setIds))
            {
                yield break;
            }

            foreach (var setId in setIds)
            {
                if (!_serverIdToAnimSetId.TryGetValue(setId, out var animSetId))
                {
                    GARRAREX.LogService.LogWarning(ZString.Format("tried to remove non-existent animset - actor_id: {0}, animset_id: {1}", ParentActor.ID, setId));
                    continue;
                }

                _animationController.PopAnimationSet(animSetId);

                _serverIdToAnimSetId.Remove(setId);

                GARRAREX.LogService.Log(ZString.Format("removed animset - actor_id: {0}, animset_id: {1}", ParentActor.ID, setId));
            }
        }

        [NetActionProcessor(ACTION_OVERRIDE_LIGHTING)]
        private IEnumerator ActionOverrideLighting(ExecutionContext context, LifeAction action)
        {
            // Created on first use with both overrides off, so a partial setup below does not turn
            // on overrides that were never configured.
            if (_rendererProbesOverride == null)
            {
                _rendererProbesOverride = _avakinGo.AddComponent<RendererProbesOverride>();
                _rendererProbesOverride.mLightProbesOverride = false;
                _rendererProbesOverride.mReflectionProbesOverride = false;
            }

            if (!action.m_Params.GetValidEntry("enabled", out bool enabled, false))
            {
                GARRAREX.LogService.LogError("enabled parameter is missing.");
                yield break;
            }

            if (!enabled)
            {
                // Disabling keeps the stored settings, so they are still in place if the override
                // is enabled again later.
                _rendererProbesOverride.enabled = false;
                yield break;
            }

            // Without a reflection_probe entry, the built-in default map from app resources is
            // used.
            if (!action.m_Params.GetValidEntry("reflection_probe", out Dictionary<string, object> reflectionProbe, null))
            {
                reflectionProbe = new Dictionary<string, object>
                {
                    { "url", "app://Lighting/DefaultReflectionMap" }
                };
            }

            Cubemap refCubemap = null;
            if (!reflectionProbe.GetValidEntry("url", out string refUrl, null))
            {
                GARRAREX.LogService.LogError("reflection_probe url is missing.");
                yield break;
            }

            string refResourceString = refUrl;
            var index = refUrl.IndexOf("://");
            if (index > 0)
            {
                refResourceString = refUrl.Substring(index + 3);
            }

            // Waits until an apartment exists and is Idle, then resolves the path relative to its
            // scene root. If the path is not found, no cubemap is set and the reflection flag
            // keeps its earlier value.
            if (refUrl.CustomStartsWith("scene://"))
            {
                while (Services.Apartment == null || Services.Apartment.State != Apartment.eApartmentState.Idle)
                {
                    yield return null;
                }
                
                var sceneRoot = Services.Apartment.sceneRoot;
                if (sceneRoot == null)
                {
                    GARRAREX.LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the apartment scene was null", name));
                    yield break;
                }
                
                var reflectionProbeQueryResult = sceneRoot.transform.Find(refResourceString);
                if (reflectionProbeQueryResult != null)
                {
                    var reflectionProbeComponent = reflectionProbeQueryResult.GetComponent<ReflectionProbe>();
                    refCubemap = reflectionProbeComponent.texture as Cubemap;
                }
            }
            else if (refUrl.CustomStartsWith("app://"))
            {
                var reflectionProbeTask = Resources.LoadAsync<Cubemap>(refResourceString);
                yield return reflectionProbeTask;

                refCubemap = reflectionProbeTask.asset as Cubemap;
            }
            else
            {
                GARRAREX.LogService.LogError(ZString.Format("Could not find reflection probe URL for avakin asset component for '{0}' was not valid from url '{1}'", name, refUrl));
                yield break;
            }
            if (refCubemap != null)
            {
                _rendererProbesOverride.mReflectionProbesOverride = true;
                _rendererProbesOverride.mSpecCubeMap = refCubemap;
            }
            
            // Without a light_probe entry, default ambient and light colours with intensity 1 are
            // used.
            if (!action.m_Params.GetValidEntry("light_probe", out Dictionary<string, object> lightProbe, null))
            {
                lightProbe = new Dictionary<string, object>
                {
                    { "ambient_color", "#808080" },
                    { "light_color", "#EEEEEE" },
                    { "light_intensity", 1f }
                };
            }

            var ambientColor = Color.gray;
            if (lightProbe.GetValidEntry("ambient_color", out string colorStr))
            {
                // A colour that fails to parse is logged, and processing continues with whatever
                // ambientColor holds.
                if (!colorStr.TryParseHexString(ref ambientColor))
                {
                    GARRAREX.LogService.LogError("error parsing json color");
                }
            }

            _rendererProbesOverride.mAmbientColor = ambientColor;

            var lightColor = Color.white;
            if (lightProbe.GetValidEntry("light_color", out colorStr, null))
            {
                if (!colorStr.TryParseHexString(ref lightColor))
                {
                    GARRAREX.LogService.LogError("error parsing json color");
                }
            }

            _rendererProbesOverride.mLightColor = lightColor;

            var lightIntensity = 0f;
            // light_intensity is the only required key; without it the light override and the
            // component are not enabled, although any reflection settings above have already been
            // stored.
            if (lightProbe.GetValidEntry("light_intensity", out lightIntensity))
            {
                _rendererProbesOverride.mLightIntensity = lightIntensity;
                _rendererProbesOverride.mLightProbesOverride = true;

                var probeAnimationMode = RendererProbesOverride.ProbeAnimationMode.Static;
                if (action.m_Params.GetValidEntry("animation_mode", out string animationModeStr))
                {
                    // Mode strings that are not recognised map to Static in ParseProbeMode.
                    probeAnimationMode = ParseProbeMode(animationModeStr);
                }

                if (probeAnimationMode == RendererProbesOverride.ProbeAnimationMode.TransformOverride)
                {
                    if (!action.m_Params.GetValidEntry("probe_transform", out string probeTransformUrl))
                    {
                        GARRAREX.LogService.LogError("probe_transform is missing for animation mode 'transform'.");
                        yield break;
                    }

                    string probeDirTransformResourceString = probeTransformUrl;
                    index = probeTransformUrl.IndexOf("://");
                    if (index > 0)
                    {
                        probeDirTransformResourceString = probeTransformUrl.Substring(index + 3);
                    }

                    Transform probeDirectionTransform = null;
                    if (probeTransformUrl.CustomStartsWith("scene://"))
                    {
                        while (Services.Apartment == null || Services.Apartment.State != Apartment.eApartmentState.Idle)
                        {
                            yield return null;
                        }
                        
                        var sceneRoot = Services.Apartment.sceneRoot;
                        if (sceneRoot == null)
                        {
                            GARRAREX.LogService.LogError(ZString.Format("Could not initialise model component for '{0}' as the apartment scene was null", name));
                            yield break;
                        }
                        
                        var sceneObject = sceneRoot.transform.Find(probeDirTransformResourceString);
                        if (sceneObject != null)
                        {
                            probeDirectionTransform = sceneObject;
                        }
                    }
                    
                    if (probeDirectionTransform == null)
                    {
                        GARRAREX.LogService.LogError(ZString.Format("Could not find probe transform for avakin asset component for '{0}' was not valid from url '{1}'", name, probeTransformUrl));
                        yield break;
                    }

                    _rendererProbesOverride.mProbeDirectionTransform = probeDirectionTransform;
                }
                else
                {
                    // Clears a transform left over from an earlier transform-mode call.
                    _rendererProbesOverride.mProbeDirectionTransform = null;
                }

                _rendererProbesOverride.mProbeAnimationMode = probeAnimationMode;

                // This is the only place the override is enabled, so every earlier exit leaves the
                // component in its previous enabled state.
                _rendererProbesOverride.enabled = true;
            }
            else
            {
                GARRAREX.LogService.LogError("light_intensity is missing.");
            }

            yield break;
        }

        /// <summary>
        /// The match is exact and case-sensitive; "Transform", for example, gives Static.
        /// </summary>
        private static RendererProbesOverride.ProbeAnimationMode ParseProbeMode(string modeStr)
        {
            switch (modeStr)
            {
                case "auto_rotate":
                    return RendererProbesOverride.ProbeAnimationMode.AutoReflectionRotation;
                case "transform":
                    return RendererProbesOverride.ProbeAnimationMode.TransformOverride;
            }

            return RendererProbesOverride.ProbeAnimationMode.Static;
        }
        
        [NetActionProcessor(ACTION_UPDATE_OUTFIT)]
        private IEnumerator ActionUpdateOutfit(ExecutionContext _, LifeAction action)
        {
            var changed = false;
            // remove_existing defaults to true and pops every tracked outfit; remove_outfit is
            // read only when nothing was removed that way.
            action.m_Params.GetValidEntry("remove_existing", out bool removeExisting, true);
            if (removeExisting && _outfitIds.Count > 0)
            {
                _avakinController.PopOutfits(_outfitIds);
                _outfitIds.Clear();
                changed = true;
            }
            else if (action.m_Params.GetValidEntry("remove_outfit", out string removeOutfitId))
            {
                // An untracked id is ignored; a tracked one is popped without waiting for the pop
                // to finish.
                if (_outfitIds.Remove(removeOutfitId))
                {
                    _avakinController.PopOutfit(removeOutfitId).Forget();
                    changed = true;
                }
            }

            // Without an id, every push shares "avakin_update_default" at priority 100.
            action.m_Params.GetValidEntry("id", out string id, "avakin_update_default");
            action.m_Params.GetValidEntry("priority", out int priority, 100);
            
            if (action.m_Params.ContainsKey("item_ids") || action.m_Params.ContainsKey("item_defs"))
            {
                action.m_Params.GetValidEntry("item_ids", out string[] itemIds, Array.Empty<string>());
                action.m_Params.GetValidEntry("item_defs", out Dictionary<string, object>[] itemDefs, Array.Empty<Dictionary<string, object>>());

                // Items go into the female or male argument slots according to the current body's
                // gender.
                var task = IsFemale 
                    ? _avakinController.PushOutfit(id, itemIds, itemDefs, null, null, priority)
                    : _avakinController.PushOutfit(id, null, null, itemIds, itemDefs, priority);
                while (task.Status == UniTaskStatus.Pending)
                {
                    yield return null;
                }

                // Only a successful push records the id, so a failed outfit is never popped later.
                if (task.Status == UniTaskStatus.Succeeded)
                {
                    _outfitIds.Add(id);
                    GARRAREX.LogService.Log(ZString.Format("Added outfit '{0}' for actor '{1}'", id, ParentActor.ID));
                }
                else
                {
                    GARRAREX.LogService.LogError(ZString.Format("Failed to add outfit '{0}' for actor '{1}'", id, ParentActor.ID));
                }
            }
            else if (!changed)
            {
                GARRAREX.LogService.LogError("Failed to add outfit without 'item_ids' or 'item_defs' for actor '" + ParentActor.ID + "'");
                yield break;
            }
            
            action.m_Params.GetValidEntry("apply_exclusions", out bool applyExclusions, true);
            
            // Regenerates once all outfit changes are done, then replays the remembered animation
            // without waiting for it.
            var regenTask = _avakinController.Regenerate(null, applyExclusions);
            while (regenTask.Status == UniTaskStatus.Pending)
            {
                yield return null;
            }

            if (_animParams != null)
            {
                PlayAnimation(_animParams).Forget();
            }
        }
        
        [NetActionProcessor(ACTION_REPLACE_CONFIG)]
        private IEnumerator ActionReplaceConfig(ExecutionContext _, LifeAction action)
        {
            var changed = false;
            // The body is replaced only when the id or def list is non-empty, with is_female
            // defaulting to true.
            if (action.m_Params.ContainsKey("body_item_ids") || action.m_Params.ContainsKey("body_item_defs"))
            {
                action.m_Params.GetValidEntry("is_female", out bool isFemale, true);
                action.m_Params.GetValidEntry("body_item_ids", out string[] bodyItemIds, Array.Empty<string>());
                action.m_Params.GetValidEntry("body_item_defs", out Dictionary<string, object>[] bodyItemDefs, Array.Empty<Dictionary<string, object>>());

                if (bodyItemIds.Length > 0 || bodyItemDefs.Length > 0)
                {
                    var bodyTask = RootConfig.FromItemIds(bodyItemIds, bodyItemDefs, isFemale);
                    while (bodyTask.Status == UniTaskStatus.Pending)
                    {
                        yield return null;
                    }

                    var rootConfig = bodyTask.GetAwaiter().GetResult();
                    
                    _configHolder.SetRoot(rootConfig);

                    changed = true;
                }
            }

            // The outfit is replaced whenever either key is present, even with empty lists. Its
            // gender comes from the current root, so a body swap in the same action counts.
            if (action.m_Params.ContainsKey("outfit_item_ids") || action.m_Params.ContainsKey("outfit_item_defs"))
            {
                action.m_Params.GetValidEntry("outfit_item_ids", out string[] outfitItemIds, Array.Empty<string>());
                action.m_Params.GetValidEntry("outfit_item_defs", out Dictionary<string, object>[] outfitItemDefs, Array.Empty<Dictionary<string, object>>());

                var outfitTask = OutfitConfig.FromItemIds(outfitItemIds, outfitItemDefs, _configHolder.Root.IsFemale);
                while (outfitTask.Status == UniTaskStatus.Pending)
                {
                    yield return null;
                }

                var outfitConfig = outfitTask.GetAwaiter().GetResult();
                
                _configHolder.SetOutfit(outfitConfig);
                
                changed = true;
            }
            
            if (!changed)
            {
                GARRAREX.LogService.LogError("Failed to replace config without 'body_item_ids', 'body_item_defs', 'outfit_item_ids' or 'outfit_item_defs' for actor '" + ParentActor.ID + "'");
                yield break;
            }
            
            // Rebuilds the combined config from the holder's current parts; it is then given to
            // the controller and the avatar is regenerated.
            _configHolder.CreateNewConfig();

            action.m_Params.GetValidEntry("apply_exclusions", out bool applyExclusions, true);
            
            _avakinController.SetConfig(_configHolder.Config, false);
            
            var regenTask = _avakinController.Regenerate(null, applyExclusions);
            while (regenTask.Status == UniTaskStatus.Pending)
            {
                yield return null;
            }

            // An open edit session is reset, and ResetAvatar replays the animation itself;
            // otherwise the animation is replayed here, so it is never started twice.
            if (_editableAvakin != null)
            {
                ResetAvatar().Forget();
            }
            else if (_animParams != null)
            {
                PlayAnimation(_animParams).Forget();
            }
        }
        #endregion
    }
}
