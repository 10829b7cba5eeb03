/*
 * Attaches a networked actor to a bone of an avatar's rig and shows or hides it as the avatar's
 * animation state, swimming flag or animation set changes. Initialize resolves the avatar's action
 * and animation controllers, waits for the attached actor, then makes it follow the bone through a
 * MimicTransform with gender-specific offsets; PostInitialization must run after it to subscribe
 * to events and set the first visibility. Showing pushes an optional animation set and outfit
 * layers onto the avatar and hiding pops them. The outfit enable and disable tasks hand off to
 * each other so the worn outfit ends up matching the hidden flag. AvakinAttachmentRemove
 * unsubscribes, cancels pending checks, pops everything and unlinks the actor.
 */
using Norravik.Smartfox;
using Norravik.Smartfox.Networking;
using Norravik.Smartfox.Networking.Components;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using Brivator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// One instance serves one attachment on one avatar; call Initialize, then PostInitialization,
    /// and AvakinAttachmentRemove to tear down.
    /// </summary>
    public class AvakinAttachmentController
    {
        /// <summary>
        /// Starts empty and is replaced only by a non-empty list from the attachment data; it only
        /// decides whether AnimStateChange is subscribed, while the hide test reads the list from
        /// _currentAttachmentData.
        /// </summary>
        private List<AnimationController.eAnimState> _hideOnAnimStates = new List<AnimationController.eAnimState>();
        private AttachmentData _currentAttachmentData;
        private AnimationController _animationController;
        private ActionController _avakinActionController;
        private NetActor _attachedNetActor;
        /// <summary>
        /// Starts true so the first ShowAttachment gets past its early return, and HideAttachment
        /// does nothing until the attachment has been shown once.
        /// </summary>
        private bool _isHidden = true;
        private MimicTransform _mimicTransform;
        private InteractionComponent _interactionComponent;
        private ModelComponent _modelComponent;
        private ParticleSystemComponent _particleSystemComponent;
        /// <summary>
        /// -1 means no animation set is pushed; any other value is the id PopAnimationSet needs to
        /// remove it.
        /// </summary>
        private int _animSetId = -1;
        /// <summary>
        /// Ids of the outfit layers that were pushed, popped together by DisableOutfit and then
        /// cleared.
        /// </summary>
        private List<string> _outfitIds = new List<string>();

        /// <summary>
        /// True only when Initialize got through every check; PostInitialization does nothing
        /// otherwise.
        /// </summary>
        private bool _isInitialized = false;
        /// <summary>
        /// Set in Initialize's finally block, so it turns true on success, on an early return and
        /// on an exception alike.
        /// </summary>
        private bool _isInitializationComplete = false;
        /// <summary>
        /// A default UniTask is already complete, so the Pending checks in Show/Hide let the first
        /// outfit task start and WhenAll in removal returns at once.
        /// </summary>
        private UniTask _enableOutfitTask = new UniTask();
        private UniTask _disableOutfitTask = new UniTask();
        /// <summary>
        /// The handlers are stored so the same delegate instances can be unsubscribed in
        /// AvakinAttachmentRemove; a fresh lambda there would not match.
        /// </summary>
        private Action<AnimationController.eAnimState> _animStateChangeHandler;
        private Action<bool> _isSwimmingChangedHandler;
        private AnimationController.OnAnimationSetChanged _animSetChangedHandler;
        private Action _avakinGenerateHandler;
        /// <summary>
        /// Gender that selected the current offsets; OnAvakinRegenerated compares against it to
        /// spot a change.
        /// </summary>
        private bool _lastKnownIsFemale;
        /// <summary>
        /// Owns the token of the one pending delayed state check; replaced on each new event and
        /// cancelled on removal.
        /// </summary>
        private CancellationTokenSource _stateChangeCts;
        /// <summary>
        /// Makes the equip animation play only on the first visibility decision after
        /// PostInitialization, whether that decision shows or hides.
        /// </summary>
        private bool firstShow = true;

        /// <summary>
        /// Offsets copied into the MimicTransform data as TranslationOffset and RotationOffset.
        /// </summary>
        public class GenderAttachmentData
        {
            public Vector3 Position;
            public Quaternion Rotation;
        }
        /// <summary>
        /// ActorID names the avatar whose ActionController is looked up, NetActorToAttach is the
        /// actor that follows the bone, and an empty BonePath means the rig's root transform.
        /// </summary>
        public class AttachmentData
        {
            public string ActorID;
            public string BonePath;
            public NetActor NetActorToAttach;
            public GenderAttachmentData MaleAttachmentData;
            public GenderAttachmentData FemaleAttachmentData;
            public MimicTransform.MimicTransformData MimicTransformData;
            public List<AnimationController.eAnimState> HideOnAnimStates;
            public string[] HideOnAnimSets;
            public bool HideOnSwimming;
            public AnimationSetParams AnimationSetParams;
            public OutfitParams OutfitParams;
            public Dictionary<string, object> EquipAnimParams;
        }
        /// <summary>
        /// When ActorUri or BundleKey is empty, AnimationSet is pushed as given; otherwise it is
        /// resolved against the bundle URL of the actor named in ActorUri.
        /// </summary>
        public class AnimationSetParams
        {
            public string Id;
            public string AnimationSet;
            public int Priority;
            public string ActorUri;
            public string BundleKey;
        }
        /// <summary>
        /// Each layer needs a non-empty Id and a nonzero Priority; its outfit is taken from the
        /// first source present, in the order item arrays, outfit dictionaries, JWT strings.
        /// </summary>
        public class OutfitLayerParams
        {
            public string Id;
            public int Priority;
            public string[] MaleItems;
            public string[] FemaleItems;
            public Dictionary<string, object> MaleOutfit;
            public Dictionary<string, object> FemaleOutfit;
            public string MaleOutfitJwt;
            public string FemaleOutfitJwt;
        }
        public class OutfitParams
        {
            public OutfitLayerParams[] OutfitLayers;
            public string TransitionAnimation;
            public bool ApplyExclusions;
            public string SfxUrl;
        }

        /// <summary>
        /// Each failed lookup logs and returns, leaving _isInitialized false; only after all checks
        /// pass are the actor and data stored and the actor placed on the bone.
        /// </summary>
        public async UniTask Initialize(AttachmentData attachmentData)
        {
            _isInitialized = false;
            _isInitializationComplete = false;

            try
            {
                // The lookup after the wait can still return null, which is handled further down
                // once the attached actor has been waited for.
                await Services.LifeClient.WaitForActionController(attachmentData.ActorID, 1.0f);
                _avakinActionController = Services.LifeClient.GetActionController(attachmentData.ActorID);
                // Yields one frame per pass until the actor reports HasInitialized; a null actor
                // skips the loop and is rejected by the check below.
                while (attachmentData.NetActorToAttach != null &&
                       !attachmentData.NetActorToAttach.HasInitialized)
                {
                    await UniTask.Yield();
                }

                if (_avakinActionController == null)
                {
                    LogService.LogWarning(ZString.Format("AvakinAttachmentController: Could not find ActionController for actor {0}", attachmentData.ActorID), null);
                    return;
                }
                _animationController = _avakinActionController.AnimationController;
                if (_animationController == null)
                {
                    LogService.LogWarning(ZString.Format("AvakinAttachmentController: Could not find AnimationController for actor {0}", attachmentData.ActorID), null);
                    return;
                }
                if (attachmentData.NetActorToAttach == null)
                {
                    LogService.LogWarning(ZString.Format("AvakinAttachmentController: No NetActor provided to attach for actor {0}", attachmentData.ActorID), null);
                    return;
                }
                if (attachmentData.MimicTransformData == null)
                {
                    LogService.LogError(ZString.Format("AvakinAttachmentController: MimicTransformData was not provided to attach NetActor for actor {0}", attachmentData.ActorID), null);
                    return;
                }
                _attachedNetActor = attachmentData.NetActorToAttach;
                _currentAttachmentData = attachmentData;
                // A null or empty list keeps the default empty list, which leaves AnimStateChange
                // unsubscribed in PostInitialization.
                if (attachmentData.HideOnAnimStates != null && attachmentData.HideOnAnimStates.Count > 0)
                {
                    _hideOnAnimStates = attachmentData.HideOnAnimStates;
                }
                // Gender is read once here to choose the offsets; later gender changes reach
                // AttachNetActorToAvakinBone through OnAvakinRegenerated.
                _lastKnownIsFemale = _avakinActionController.AvakinController.m_AvakinConfig.IsFemale;
                AttachNetActorToAvakinBone();

                _isInitialized = true;
            }
            finally
            {
                // Runs on every exit path so the wait in PostInitialization ends even when
                // Initialize bailed out or threw.
                _isInitializationComplete = true;
            }
        }

        /// <summary>
        /// Waits for Initialize to finish, then subscribes only to the events its data needs and
        /// makes the first visibility decision. With no hide rules it shows the attachment at once
        /// and plays the Idle equip animation; otherwise it evaluates the current state immediately
        /// rather than after the usual frame delay.
        /// </summary>
        public async UniTask PostInitialization()
        {
            //wait for initialization to complete
            await UniTask.WaitUntil(() => _isInitializationComplete);
            if (!_isInitialized)
            {
                LogService.LogWarning("AvakinAttachmentController: Initialization failed, skipping PostInitialization.", null);
                return;
            }

            if (_animationController == null)
            {
                LogService.LogWarning("AvakinAttachmentController: AnimationController is null in PostInitialization, cannot subscribe to AnimStateChange.", null);
            }

            // Cached once; Show and Hide skip particle control when no ParticleSystemComponent
            // exists among the actor's children.
            _particleSystemComponent = _attachedNetActor.gameObject.GetComponentInChildren<ParticleSystemComponent>();

            // Regeneration is only watched when gender offsets exist, since only they depend on
            // the avatar's gender.
            if (_currentAttachmentData.MaleAttachmentData != null || _currentAttachmentData.FemaleAttachmentData != null)
            {
                _avakinGenerateHandler = OnAvakinRegenerated;
                _avakinActionController.AvakinController.OnAvakinGenerateCallback += _avakinGenerateHandler;
            }

            if (_hideOnAnimStates != null && _hideOnAnimStates.Count > 0)
            {
                // Every event goes through ScheduleStateChanged, so a burst of changes collapses
                // into one evaluation a few frames later.
                _animStateChangeHandler = (a) => ScheduleStateChanged();
                _animationController.AnimStateChange += _animStateChangeHandler;
            }

            if (_currentAttachmentData.HideOnSwimming)
            {
                _isSwimmingChangedHandler = (a) => ScheduleStateChanged();
                _animationController.IsSwimmingChanged += _isSwimmingChangedHandler;
            }

            if (_currentAttachmentData.HideOnAnimSets != null && _currentAttachmentData.HideOnAnimSets.Length > 0)
            {
                _animSetChangedHandler = (_, _) => ScheduleStateChanged();
                _animationController.AnimationSetChanged += _animSetChangedHandler;
            }

            // At least one hide rule is active, so the current state decides whether the
            // attachment appears.
            if (_isSwimmingChangedHandler != null || _animStateChangeHandler != null || _animSetChangedHandler != null)
            {
                OnAvakinStateChanged();
            }
            else
            {
                //if we have no state-based visibility logic, show the attachment immediately on initialization
                ShowAttachment(showEquipAnimation: true, currentAnimState: AnimationController.eAnimState.Idle);
                firstShow = false;
            }
        }

        /// <summary>
        /// Returns at once when the action controller is null, which covers a failed Initialize and
        /// a second call, since the field is cleared at the end.
        /// </summary>
        public async UniTask AvakinAttachmentRemove()
        {
            if (_avakinActionController == null)
                return;

            // Unsubscribe before disabling outfit to prevent
            // re-enabling the outfit via OnAvakinStateChanged
            // after _outfitIds has been cleared.
            if (_animationController != null)
            {
                if (_animStateChangeHandler != null)
                    _animationController.AnimStateChange -= _animStateChangeHandler;
                if (_isSwimmingChangedHandler != null)
                    _animationController.IsSwimmingChanged -= _isSwimmingChangedHandler;
                if (_animSetChangedHandler != null)
                    _animationController.AnimationSetChanged -= _animSetChangedHandler;
            }

            // Cleared after unsubscribing so the handler is not removed twice.
            if (_avakinGenerateHandler != null)
            {
                _avakinActionController.AvakinController.OnAvakinGenerateCallback -= _avakinGenerateHandler;
                _avakinGenerateHandler = null;
            }

            // Stops a pending delayed check from showing the attachment again after teardown has
            // begun.
            _stateChangeCts?.Cancel();
            _stateChangeCts = null;

            DisableAnimationSet();

            // Lets running outfit tasks finish first, so the forced disable below sees every
            // recorded outfit id.
            await UniTask.WhenAll(_disableOutfitTask, _enableOutfitTask);
            // forceDisable stops DisableOutfit from re-enabling outfits even if the attachment is
            // currently visible.
            _disableOutfitTask = DisableOutfit(forceDisable: true);
            await _disableOutfitTask;
            // Clearing the target and disabling the component stops the actor following the bone
            // before it is unlinked.
            if (_mimicTransform != null)
            {
                _mimicTransform.m_Target = null;
                _mimicTransform.enabled = false;
            }
            _avakinActionController.UnlinkActor(_attachedNetActor);
            _avakinActionController = null;
        }

        /// <summary>
        /// Resolves the bone from the root by BonePath and picks offsets by gender, falling back to
        /// the other gender and then to zero offsets. Example: a female avatar with
        /// FemaleAttachmentData null and MaleAttachmentData set uses the male position and
        /// rotation.
        /// </summary>
        private void AttachNetActorToAvakinBone()
        {
            if (_attachedNetActor == null || _avakinActionController == null)
            {
                LogService.LogWarning("AttachNetActorToAvakinBone: Attached NetActor or Avakin ActionController is null, cannot attach to bone.", null);
                return;
            }
            Transform rootTransform = _avakinActionController.GetRootTransform();
            if (rootTransform == null)
            {
                LogService.LogWarning(ZString.Format("AvakinAttachmentController: Could not find root transform for actor {0}", _avakinActionController.SouqaId), null);
                return;
            }
            Transform bone = rootTransform;
            if (!string.IsNullOrEmpty(_currentAttachmentData.BonePath))
            {
                bone = Avakin.FindChildRecursive(rootTransform, _currentAttachmentData.BonePath);
                if (bone == null)
                {
                    LogService.LogWarning(ZString.Format("AvakinAttachmentController: Could not find bone at path {0}", _currentAttachmentData.BonePath), null);
                    return;
                }
            }
            _currentAttachmentData.MimicTransformData.Target = bone;
            GenderAttachmentData genderAttachmentData = _lastKnownIsFemale ? _currentAttachmentData.FemaleAttachmentData : _currentAttachmentData.MaleAttachmentData;
            if (genderAttachmentData == null)
            {
                genderAttachmentData = _lastKnownIsFemale ? _currentAttachmentData.MaleAttachmentData : _currentAttachmentData.FemaleAttachmentData;
            }

            if (genderAttachmentData != null)
            {
                _currentAttachmentData.MimicTransformData.TranslationOffset = genderAttachmentData.Position;
                _currentAttachmentData.MimicTransformData.RotationOffset = genderAttachmentData.Rotation;
            }
            else
            {
                _currentAttachmentData.MimicTransformData.TranslationOffset = Vector3.zero;
                _currentAttachmentData.MimicTransformData.RotationOffset = Quaternion.identity;
                LogService.LogWarning("AvakinAttachmentController: No gender-specific attachment data provided, using zero offsets.", null);
            }

            // The first call links the actor and creates the MimicTransform; later calls from
            // UpdateBone or regeneration only reinitialise the existing component with the new
            // data.
            if (_mimicTransform == null)
            {
                // have to link actor again here to ensure that it gets positioned correctly, 
                // because for some reason it positions to an incorrect location if it was spawned first then put on
                _avakinActionController.LinkActor(_attachedNetActor);
                // Reuses a MimicTransform already on the actor's object instead of adding a second
                // one.
                _mimicTransform = _attachedNetActor.gameObject.GetOrAddComponent<MimicTransform>();

                // initialize the MimicTransform BEFORE we enable the script/component
                _mimicTransform.Initialise(_currentAttachmentData.MimicTransformData);
                _mimicTransform.enabled = true;
            }
            else
            {
                _mimicTransform.Initialise(_currentAttachmentData.MimicTransformData);
            }
        }

        /// <summary>
        /// Pushes at most one animation set, keeping its id in _animSetId for DisableAnimationSet.
        /// Does nothing when no parameters are set or a set is already applied.
        /// </summary>
        private void EnableAnimationSet()
        {
            if (_currentAttachmentData.AnimationSetParams == null)
                return;
            if (_animSetId != -1)
            {
                LogService.LogWarning("AddAnimationSetAsync: An animation set is already applied to this attachment, skipping adding another one.", null);
                return;
            }
            if (_avakinActionController == null || _animationController == null)
            {
                LogService.LogWarning("AddAnimationSetAsync: ActionController or AnimationController is null.", null);
                return;
            }
            if (string.IsNullOrEmpty(_currentAttachmentData.AnimationSetParams.ActorUri) || string.IsNullOrEmpty(_currentAttachmentData.AnimationSetParams.BundleKey))
            {
                //animation set is part of vac bundle
                _animSetId = _animationController.PushAnimationSet(_currentAttachmentData.AnimationSetParams.AnimationSet, _currentAttachmentData.AnimationSetParams.Priority);
                return;
            }
            else
            {
                //animation set is part of a different bundle
                //parse actor_uri and bundle_key
                int pos = _currentAttachmentData.AnimationSetParams.ActorUri.IndexOf("://", StringComparison.Ordinal) + 3;
                string type = _currentAttachmentData.AnimationSetParams.ActorUri.Substring(0, pos);
                if (type != "actor://") //do not support mods right now
                {
                    LogService.LogError(ZString.Format("Uri type '{0}' is not supported", type), null);
                    return;
                }

                string actorId = _currentAttachmentData.AnimationSetParams.ActorUri.Substring(pos);
                NetActor actor = Services.LifeClient.NetActorSystem.GetActor(actorId);
                if (actor == null)
                {
                    LogService.LogError(ZString.Format("Could not find actor with id '{0}'", actorId), null);
                    return;
                }

                string bundleUri = actor.GetResourceURL(_currentAttachmentData.AnimationSetParams.BundleKey);
                if (bundleUri == null)
                {
                    LogService.LogError(ZString.Format("Could not get bundleUri with key '{0}'", _currentAttachmentData.AnimationSetParams.BundleKey), null);
                    return;
                }
                // Joins with a slash, so bundle URL "B" and set "S" give "B/S".
                string animSetPath = String.Join("/", bundleUri, _currentAttachmentData.AnimationSetParams.AnimationSet);
                _animSetId = _animationController.PushAnimationSet(animSetPath, _currentAttachmentData.AnimationSetParams.Priority);
            }
            // Only the bundle branch reaches this log; the vac-bundle branch returned above.
            LogService.Log(ZString.Format("Added animset {0} with id {1} to actor {2}", _currentAttachmentData.AnimationSetParams.AnimationSet, _currentAttachmentData.AnimationSetParams.Id, _avakinActionController.SouqaId), null);
        }

        /// <summary>
        /// Pops by the stored id and resets it to -1 so EnableAnimationSet can push again; with no
        /// set applied it does nothing.
        /// </summary>
        private void DisableAnimationSet()
        {
            if (_animationController != null && _animSetId != -1)
            {
                _animationController.PopAnimationSet(_animSetId);
                _animSetId = -1;
            }
        }

        /// <summary>
        /// Clearing the parameters also stops a later ShowAttachment from pushing the set again.
        /// </summary>
        public void RemoveAnimationSet()
        {
            DisableAnimationSet();
            _currentAttachmentData.AnimationSetParams = null;
        }

        /// <summary>
        /// The component is looked up once and cached; while it is missing, each call looks it up
        /// again and logs a warning.
        /// </summary>
        private void UpdateInteractionComponent(bool enable)
        {
            if (_attachedNetActor == null)
                return;
            if (_interactionComponent == null)
            {
                _interactionComponent = _attachedNetActor.gameObject.GetComponent<InteractionComponent>();
            }
            if (_interactionComponent == null)
            {
                LogService.LogWarning("UpdateInteractionComponent: No InteractionComponent found on attached NetActor.", null);
                return;
            }
            _interactionComponent.SetAllContextualInteractionsEnabled(enable);
        }

        /// <summary>
        /// Same lookup-and-cache pattern as UpdateInteractionComponent, for the model's visibility.
        /// </summary>
        private void UpdateModelVisibility(bool visible)
        {
            if (_attachedNetActor == null)
                return;
            if (_modelComponent == null)
            {
                _modelComponent = _attachedNetActor.gameObject.GetComponent<ModelComponent>();
            }
            if (_modelComponent == null)
            {
                LogService.LogWarning("UpdateModelVisibility: No ModelComponent or MeshGo found on attached NetActor.", null);
                return;
            }
            _modelComponent.SetModelVisibility(visible); //model component takes care of getting MeshGO     
        }

        /// <summary>
        /// Returns when already hidden, so repeated hide events do nothing. A disable is started
        /// only when no outfit task is pending; otherwise a running EnableOutfit sees _isHidden at
        /// its end and disables itself, and a running DisableOutfit does not re-enable.
        /// </summary>
        private void HideAttachment()
        {
            if (_isHidden || _attachedNetActor == null)
                return;
            _isHidden = true;
            UpdateModelVisibility(false);
            if (_particleSystemComponent != null)
            {
                _particleSystemComponent.Stop(stopBehavior: ParticleSystemStopBehavior.StopEmitting);
            }
            DisableAnimationSet();
            if (_enableOutfitTask.Status != UniTaskStatus.Pending && _disableOutfitTask.Status != UniTaskStatus.Pending)
            {
                _disableOutfitTask = DisableOutfit();
            }
            UpdateInteractionComponent(false);
            LogService.Log(ZString.Format("Hid attachment on actor {0} due to anim state {1}", _avakinActionController.SouqaId, _animationController.AnimState), null);
        }

        /// <summary>
        /// Returns when already visible. The equip animation starts before the hidden flag flips.
        /// If a DisableOutfit is pending, it sees _isHidden false at its end and re-enables outfits
        /// itself.
        /// </summary>
        private void ShowAttachment(bool showEquipAnimation, AnimationController.eAnimState currentAnimState = AnimationController.eAnimState.Idle)
        {
            if (!_isHidden || _attachedNetActor == null)
                return;
            if (showEquipAnimation)
            {
                TryPlayEquipAnimation(currentAnimState);
            }
            _isHidden = false;
            UpdateModelVisibility(true);
            if (_particleSystemComponent != null)
            {
                _particleSystemComponent.Play();
            }
            EnableAnimationSet();
            if (_enableOutfitTask.Status != UniTaskStatus.Pending && _disableOutfitTask.Status != UniTaskStatus.Pending)
            {
                _enableOutfitTask = EnableOutfit();
            }
            UpdateInteractionComponent(true);
            LogService.Log(ZString.Format("Showed attachment on actor {0} due to anim state {1}", _avakinActionController.SouqaId, _animationController.AnimState), null);
        }

        /// <summary>
        /// EquipAnimParams is keyed by the anim state's enum name, for example Idle gives "Idle".
        /// Each entry is a dictionary with "name", optional "loop" and "fade" defaulting to false,
        /// and an optional "bundle_key" that switches playback to the bundle path. Nothing plays
        /// when the state's entry or its name cannot be read.
        /// </summary>
        private void TryPlayEquipAnimation(AnimationController.eAnimState currentAnimState)
        {
            if (_currentAttachmentData.EquipAnimParams == null || _currentAttachmentData.EquipAnimParams.Count == 0)
            {
                return;
            }
            string key = currentAnimState.ToString();
            if (_currentAttachmentData.EquipAnimParams.GetValidEntry(key, out Dictionary<string, object> currentStateEquipAnimParams, null) &&
                currentStateEquipAnimParams.GetValidEntry("name", out string equipAnimName))
            {
                currentStateEquipAnimParams.GetValidEntry("loop", out bool equipAnimLoop, false);
                currentStateEquipAnimParams.GetValidEntry("fade", out bool equipAnimFade, false);

                if (currentStateEquipAnimParams.GetValidEntry("bundle_key", out string equipAnimBundleKey))
                {
                    _avakinActionController.ActionAnimationBundleFromParams(currentStateEquipAnimParams, equipAnimLoop, equipAnimFade, equipAnimName);
                }
                else
                {
                    _avakinActionController.AvakinController.PlayAction(equipAnimName, equipAnimLoop, equipAnimFade);
                }
            }
        }

        /// <summary>
        /// Rejects the call only when bonePath is empty and no MimicTransform exists yet; otherwise
        /// stores the path (empty meaning root) and the new data, keeps existing gender offsets for
        /// any null argument, and re-attaches.
        /// </summary>
        public void UpdateBone(string bonePath, MimicTransform.MimicTransformData mimicTransformData, GenderAttachmentData femaleAttachmentData = null, GenderAttachmentData maleAttachmentData = null)
        {
            if (string.IsNullOrEmpty(bonePath) && _mimicTransform == null)
            {
                LogService.LogWarning("UpdateBone: bonePath and MimicTransform is null, cannot update bone.", null);
                return;
            }
            _currentAttachmentData.BonePath = bonePath;
            _currentAttachmentData.MimicTransformData = mimicTransformData;
            if (femaleAttachmentData != null)
            {
                _currentAttachmentData.FemaleAttachmentData = femaleAttachmentData;
            }
            if (maleAttachmentData != null)
            {
                _currentAttachmentData.MaleAttachmentData = maleAttachmentData;
            }
            AttachNetActorToAvakinBone();
        }

        /// <summary>
        /// While hidden, the parameters are only stored and ShowAttachment pushes them later; while
        /// visible, the old set is popped and the new one pushed at once.
        /// </summary>
        public void UpdateAnimationSet(AnimationSetParams animationSetParams)
        {
            _currentAttachmentData.AnimationSetParams = animationSetParams;

            if (_isHidden)
            {
                LogService.Log("UpdateAnimationSet: Attachment is currently hidden, new animation set will be applied when attachment is shown.", null);
                return;
            }

            DisableAnimationSet();
            EnableAnimationSet();
            LogService.Log(ZString.Format("Updated anim set for attachment on actor {0} to anim set {1}", _avakinActionController.SouqaId, animationSetParams.AnimationSet), null);
        }

        /// <summary>
        /// Re-applies offsets only when the gender has changed; other regenerations are ignored.
        /// </summary>
        private void OnAvakinRegenerated()
        {
            bool isNowFemale = _avakinActionController.AvakinController.m_AvakinConfig.IsFemale;
            if (isNowFemale != _lastKnownIsFemale)
            {
                _lastKnownIsFemale = isNowFemale;
                LogService.Log(ZString.Format("AvakinAttachmentController: Gender changed (isFemale={0}) for actor {1}, re-applying attachment offsets.", isNowFemale, _avakinActionController.SouqaId), null);
                AttachNetActorToAvakinBone();
            }
        }

        /// <summary>
        /// Debounces: the previous pending check is cancelled before a new one starts. Example:
        /// three events in one frame leave only the last check running, five frames later.
        /// </summary>
        private void ScheduleStateChanged()
        {
            _stateChangeCts?.Cancel();
            _stateChangeCts = new CancellationTokenSource();
            DelayedOnAvakinStateChanged(_stateChangeCts.Token).Forget();
        }

        private async UniTaskVoid DelayedOnAvakinStateChanged(CancellationToken ct)
        {
            // Waits five Update frames so the animation state has settled; a cancelled token keeps
            // OnAvakinStateChanged from running.
            await UniTask.DelayFrame(5, PlayerLoopTiming.Update, ct);
            if (!ct.IsCancellationRequested)
                OnAvakinStateChanged();
        }

        /// <summary>
        /// Tests swimming first, then the current anim state, then the current anim set, and stops
        /// at the first rule that says hide. Example: HideOnSwimming is set but the avatar is not
        /// swimming, and HideOnAnimStates contains the current state, so the attachment is hidden.
        /// </summary>
        private void OnAvakinStateChanged()
        {
            AnimationController.eAnimState currentAnimState = _animationController.AnimState;
            bool isSwimming = _animationController.IsSwimming;
            string currentAnimSet = _animationController.m_CurrentAnimSet;
            bool shouldHide = false;
            if (_currentAttachmentData.HideOnSwimming)
            {
                shouldHide = isSwimming;
            }
            if (!shouldHide && _currentAttachmentData.HideOnAnimStates != null && _currentAttachmentData.HideOnAnimStates.Count > 0)
            {
                shouldHide = _currentAttachmentData.HideOnAnimStates.Contains(currentAnimState);
            }
            if (!shouldHide && currentAnimSet.IsNotNullOrEmpty() && _currentAttachmentData.HideOnAnimSets != null && _currentAttachmentData.HideOnAnimSets.Length > 0)
            {
                shouldHide = _currentAttachmentData.HideOnAnimSets.Contains(currentAnimSet);
            }
            if (shouldHide)
            {
                HideAttachment();
            }
            else
            {
                ShowAttachment(showEquipAnimation: firstShow, currentAnimState: currentAnimState);
            }
            firstShow = false;
        }

        /// <summary>
        /// Pushes each valid layer, records its id, then regenerates the avatar once and waits for
        /// the callback. If the attachment was hidden in the meantime, it starts a disable so no
        /// outfit stays on a hidden attachment.
        /// </summary>
        private async UniTask EnableOutfit()
        {
            if (_currentAttachmentData.OutfitParams == null)
            {
                return;
            }

            OutfitLayerParams[] outfitLayers = _currentAttachmentData.OutfitParams.OutfitLayers;
            foreach (OutfitLayerParams outfitLayer in outfitLayers)
            {
                // A layer without an Id or with priority 0 is logged as failed and skipped.
                if (!string.IsNullOrEmpty(outfitLayer.Id) && outfitLayer.Priority != 0)
                {
                    bool outfitAdded = false;
                    if ((outfitLayer.MaleItems != null && outfitLayer.MaleItems.Length > 0) || (outfitLayer.FemaleItems != null && outfitLayer.FemaleItems.Length > 0))
                    {
                        UniTask<OutfitStackItem> outfitTask = _avakinActionController.AvakinController.PushOutfit(outfitLayer.Id, outfitLayer.FemaleItems, outfitLayer.MaleItems, outfitLayer.Priority);
                        // The item push is polled frame by frame; only a Succeeded status counts
                        // as added, while a faulted or cancelled push is logged as a failure.
                        while (outfitTask.Status == UniTaskStatus.Pending)
                        {
                            await UniTask.Yield();
                        }
                        outfitAdded = outfitTask.Status == UniTaskStatus.Succeeded;
                    }
                    else if (outfitLayer.MaleOutfit != null || outfitLayer.FemaleOutfit != null)
                    {
                        // Dictionary and JWT pushes are not awaited and count as added straight
                        // away.
                        _avakinActionController.AvakinController.PushOutfit(outfitLayer.Id, outfitLayer.FemaleOutfit, outfitLayer.MaleOutfit, outfitLayer.Priority);
                        outfitAdded = true;
                    }
                    else if (!string.IsNullOrEmpty(outfitLayer.MaleOutfitJwt) || !string.IsNullOrEmpty(outfitLayer.FemaleOutfitJwt))
                    {
                        _avakinActionController.AvakinController.PushOutfit(outfitLayer.Id, outfitLayer.FemaleOutfitJwt, outfitLayer.MaleOutfitJwt, outfitLayer.Priority);
                        outfitAdded = true;
                    }

                    if (outfitAdded)
                    {
                        _outfitIds.Add(outfitLayer.Id);
                        LogService.Log(ZString.Format("Added outfit '{0}'", outfitLayer.Id, outfitLayer.Priority), null);
                    }
                    else
                    {
                        LogService.LogError(ZString.Format("Failed to add outfit {0}", outfitLayer.Id), null);
                    }
                }
                else
                {
                    LogService.LogError(ZString.Format("Failed to add outfit {0}", outfitLayer.Id), null);
                }
            }

            bool regenerated = false;
            // The callback sets the flag, and the loop below yields each frame until it does.
            _avakinActionController.AvakinController.RegenerateNoWait(() => regenerated = true, _currentAttachmentData.OutfitParams.ApplyExclusions);

            while (!regenerated)
            {
                await UniTask.Yield();
            }
            if (_isHidden)
            {
                // Preserve lets this task be awaited here and again by AvakinAttachmentRemove or
                // the Pending checks.
                _disableOutfitTask = DisableOutfit(forceDisable: false).Preserve();
                await _disableOutfitTask;
            }
        }

        /// <summary>
        /// Does nothing when no outfit ids are recorded. Pops all recorded layers in one call,
        /// waits for the callback and clears the ids. If the attachment was shown meanwhile and the
        /// call is not forced, it re-enables outfits so they match the visible state.
        /// </summary>
        private async UniTask DisableOutfit(bool forceDisable = false)
        {
            if (_outfitIds.Count == 0)
                return;
            if (_avakinActionController == null)
            {
                LogService.LogWarning("DisableOutfit: Avakin ActionController is null, cannot disable outfit.", null);
                return;
            }
            bool outfitRemoved = false;
            _avakinActionController.AvakinController.PopOutfits(_outfitIds, true, () => outfitRemoved = true);

            while (!outfitRemoved)
            {
                await UniTask.Yield();
            }

            _outfitIds.Clear();

            if (!_isHidden && !forceDisable)
            {
                // Preserved for the same reason as the disable task in EnableOutfit, since other
                // code may await _enableOutfitTask again.
                _enableOutfitTask = EnableOutfit().Preserve();
                await _enableOutfitTask;
            }
        }
    }
}
