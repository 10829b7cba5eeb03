/*
 * Detects which networked actors are inside one or more sphere or box volumes attached to this
 * object, and reacts when they enter or leave. Initialize reads the volume shapes and settings
 * from JSON. VolumeTracker then polls the physics overlaps every few frames while both enable
 * flags are set. OnEnter and OnExit keep _netActorsInVolume and the per-type counts in
 * _netActorsInfo in step, apply or remove animation sets and outfits on avatars, and fire the
 * node-map triggers. The enable and disable actions, the Unity lifecycle callbacks and destruction
 * all start or stop the tracker through the shared flags and the generation counter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Norravik.Smartfox.Networking;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    [NetActorComponent("volume_trigger", 2)]
    public class VolumeTriggerComponent : Norravik.Smartfox.Networking.Components.NetActorComponent
    {
        private const string ACTION_ENABLE = "volume_enable";
        private const string ACTION_DISABLE = "volume_disable";

        //layer mask for collision detection
        private const int CollisionMask = 0b1_0000_0000;

        /// <summary>
        /// Filled once by Initialize and read by the tracker and the gizmo drawing; the order of
        /// the JSON entries is kept.
        /// </summary>
        private readonly List<Volume> _volumeList = new List<Volume>();

        /// <summary>
        /// Gates the tracker loop. It is set by the data version at startup, by the enable and
        /// disable actions, and cleared on destroy.
        /// </summary>
        private bool _volumesEnabled;
        /// <summary>
        /// Mirrors the Unity enabled state; the tracker loop also stops when this turns false.
        /// </summary>
        private bool _isEnabled;
        /// <summary>
        /// Each new tracker takes the next value. A running loop exits once the value no longer
        /// matches its own, so only the newest loop keeps polling.
        /// </summary>
        private int _trackerGeneration;

        private int _animationSetPriority = -1;
        private string _enterEventRef;
        private string _exitEventRef;
        private string _animationSet;

        private int _outfitPriority = 100;
        private List<string> _outfitFemaleItems;
        private List<string> _outfitMaleItems;
        private string _outfitAnimation = "set_cafegame/minigame_spin01";

        private const int ColliderResultsSize = 32;
        /// <summary>
        /// When the largest overlap count seen comes within this many hits of filling the buffer,
        /// the buffer grows by ColliderResultsSize slots.
        /// </summary>
        private const int ColliderResultsResize = 28;

        private readonly HashSet<INetActor> _netActorsInVolume = new HashSet<INetActor>(8);
        /// <summary>
        /// Keyed by the restricted actor type from NetActorNodeMap, not by actor, so all actors of
        /// one type share a count.
        /// </summary>
        private readonly Dictionary<int, NetActorInfo> _netActorsInfo = new Dictionary<int, NetActorInfo>(8);
        /// <summary>
        /// Keyed by the avatar's SouqaId, so the animation set pushed on enter can be popped on
        /// exit.
        /// </summary>
        private readonly Dictionary<string, int> _avatarAnimationSetIDMap = new Dictionary<string, int>(8);

        private bool _triggerOnStop;

        private const float ScaleFactor = 1f;
        private const int YieldCount = 2;

        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            // Data version 1 starts polling at once. Later versions stay idle until the enable
            // action arrives.
            _volumesEnabled = DataVersion <= 1;

            if (!lJsonData.GetValidEntry("volume_data", out Dictionary<string, object>[] volumeData))
            {
                // Without volume data the method stops here, so _isEnabled stays false and no
                // tracker is started.
                yield break;
            }

            foreach (var newVolumeData in volumeData)
            {
                if (!newVolumeData.GetValidEntry("collision_type", out string collisionType))
                {
                    // A missing or unknown collision type ends the whole initialization. Volumes
                    // parsed before it stay in the list, but the settings below are not read and
                    // no tracker is started.
                    yield break;
                }

                switch (collisionType)
                {
                    case "sphere":
                    {
                        var center = Vector3.zero;
                        if (newVolumeData.TryGetValue("center", out var centerData))
                        {
                            center = LifeClient.GetVector3(centerData);
                        }

                        newVolumeData.GetValidEntry("radius", out float radius);

                        _volumeList.Add(new SphereVolume(center, radius));
                        break;
                    }

                    case "box":
                    {
                        var center = Vector3.zero;
                        if (newVolumeData.TryGetValue("center", out var centerData))
                        {
                            center = LifeClient.GetVector3(centerData);
                        }

                        var half = Vector3.zero;
                        if (newVolumeData.TryGetValue("extents", out var halfData))
                        {
                            half = LifeClient.GetVector3(halfData);
                        }

                        var rotation = Quaternion.identity;
                        if (newVolumeData.TryGetValue("rotation", out object rotationData))
                        {
                            // The JSON rotation is given as Euler angles in degrees and converted
                            // through the quaternion's eulerAngles property.
                            rotation.eulerAngles = LifeClient.GetVector3(rotationData);
                        }

                        _volumeList.Add(new BoxVolume(center, half, rotation));
                        break;
                    }

                    default:
                        yield break;
                }
            }

            lJsonData.GetValidEntry("anim_set", out _animationSet);
            lJsonData.GetValidEntry("anim_set_priority", out _animationSetPriority, 0);
            lJsonData.GetValidEntry("enter_event_ref", out _enterEventRef);
            lJsonData.GetValidEntry("exit_event_ref", out _exitEventRef);

            if (lJsonData.TryGetValue("outfit_female_items", out var outfitFemaleItemData) &&
                outfitFemaleItemData is string[] outfitFemaleItemRef)
            {
                // Outfits are applied only when both the female and male lists are present.
                _outfitFemaleItems = new List<string>(outfitFemaleItemRef);
            }

            if (lJsonData.TryGetValue("outfit_male_items", out var outfitMaleItemData) &&
                outfitMaleItemData is string[] outfitMaleItemRef)
            {
                _outfitMaleItems = new List<string>(outfitMaleItemRef);
            }

            // The current field value is passed as the fallback, so the defaults declared on the
            // fields survive when the key is absent.
            lJsonData.GetValidEntry("outfit_priority", out _outfitPriority, _outfitPriority);
            lJsonData.GetValidEntry("outfit_animation", out _outfitAnimation, _outfitAnimation);

            // When true, the enter event is only sent if the avatar's path destination lies inside
            // the volume it touched.
            lJsonData.GetValidEntry("trigger_on_stop", out _triggerOnStop, false);


            _isEnabled = true;
            if (_volumesEnabled)
            {
                // Forget runs the async loop without awaiting it. The loop ends on its own through
                // the flags and the generation check.
                VolumeTracker().Forget();
            }
        }

        private void OnEnable()
        {
            _isEnabled = true;
            if (_volumesEnabled)
            {
                VolumeTracker().Forget();
            }
        }

        private void OnDisable()
        {
            // Only the flag changes. Tracked actors stay in the set until a later tracker finds
            // them gone, or until destroy or the disable action releases them.
            _isEnabled = false;
        }

        private void OnDestroy()
        {
            // Releasing first runs OnExit for each tracked actor, so outfits, animation sets and
            // exit triggers are undone before the object goes away.
            ReleaseTrackedAvatars();

            _volumesEnabled = false;
        }

        private void ReleaseTrackedAvatars()
        {
            // OnExit removes entries from _netActorsInVolume, so the loop iterates over a copy.
            foreach (var netActor in _netActorsInVolume.ToHashSet())
            {
                OnExit(netActor);
            }
        }

        private async UniTask VolumeTracker()
        {
            var foundSet = new HashSet<INetActor>();
            // The collider buffer is local to each tracker run and starts at 32 slots.
            var collisionResults = new Collider[ColliderResultsSize];
            int maxCollisionCount = 0;
            // Pre-increment makes this run the newest, which makes any earlier loop still awaiting
            // exit at its next check.
            int generation = ++_trackerGeneration;

            // The loop ends when either flag turns false or a newer tracker is started. OnEnable
            // or ActionEnable start a new one.
            while (_volumesEnabled && _isEnabled && generation == _trackerGeneration)
            {
                //skip processing if the client is paused (i.e. throttled)
                if (GARRAREX.Services.LifeClient.NetActorSystem.Mode != NetActorSystem.SystemMode.Active)
                {
                    // While the system is throttled nothing is scanned and no exits are reported;
                    // the loop just waits one frame and checks again.
                    await UniTask.Yield();
                    continue;
                }

                foundSet.Clear();
                foreach (var volume in _volumeList)
                {
                    // Each volume is tested at the object's current position, so the volumes move
                    // with the transform. An actor touching several volumes passes through OnEnter
                    // many times, but only the first call has an effect.
                    int collisionCount = volume.Overlap(transform.position, 1.0f, collisionResults, CollisionMask);
                    for (int i = 0; i < collisionCount; ++i)
                    {
                        Collider collisionResult = collisionResults[i];
                        INetActor collisionComponent = GetValidCollisionComponent(collisionResult);
                        if (collisionComponent != null)
                        {
                            OnEnter(collisionComponent, volume);
                            foundSet.Add(collisionComponent);
                        }
                    }

                    // The peak is kept across scans and is reset only when the buffer grows, so
                    // one crowded scan is enough to trigger growth.
                    if (collisionCount > maxCollisionCount)
                    {
                        maxCollisionCount = collisionCount;
                    }
                }

                // Worked example with 32 slots: a peak of 29 to 32 passes both tests (for 30, 30 %
                // 32 = 30 > 28), the buffer becomes 64 slots and the peak goes back to 0. A peak
                // of 28 or less leaves the buffer as it is.
                if (maxCollisionCount > ColliderResultsResize && (maxCollisionCount == collisionResults.Length ||
                                                                  maxCollisionCount % ColliderResultsSize >
                                                                  ColliderResultsResize))
                {
                    collisionResults = new Collider[collisionResults.Length + ColliderResultsSize];
                    maxCollisionCount = 0;
                }

                //find net actors that are in _netActorsInVolume, but NOT in foundSet
                foreach (var netActor in _netActorsInVolume.ToHashSet()) // wrap the hashset in its own container so we can modify _netActorsInVolume while iterating through
                {
                    // Any tracked actor that no volume reported in this scan has left, so exits
                    // are worked out by difference and never by an event.
                    if (!foundSet.Contains(netActor))
                    {
                        OnExit(netActor);
                    }
                }

                for (int yieldCount = 0; yieldCount < 2; yieldCount++)
                {
                    // The scan runs every second frame. If a flag has turned false, the yields are
                    // skipped and the while condition ends the loop at once.
                    if (_volumesEnabled && _isEnabled)
                    {
                        await UniTask.Yield();
                    }
                }
            }
        }

        private INetActor GetValidCollisionComponent(Collider collisionResult)
        {
            // The collider's own object is checked first, then its parents, so colliders on child
            // objects of an actor still resolve to that actor.
            return collisionResult.GetComponent<INetActor>() ?? collisionResult.GetComponentInParent<INetActor>();
        }


        private void OnEnter(INetActor collisionComponent, Volume volume)
        {
            // HashSet.Add returns false for an actor that is already tracked. This keeps enter
            // effects to one per stay, even though this method is called on every scan.
            if (!_netActorsInVolume.Add(collisionComponent))
            {
                return; // if this net actor is already in our list, then this is a no-op
            }
            
            var actorType = (int)Norravik.Smartfox.Networking.Components.NetActorNodeMap.GetRestrictedTypeFromNetActor(collisionComponent);

            if (!_netActorsInfo.ContainsKey(actorType))
            {
                _netActorsInfo[actorType] = new NetActorInfo();
            }
            
            var netActorInfo = _netActorsInfo[actorType];
            // Holds the most recent actor of this type; the trigger checks below read its type
            // back from here.
            netActorInfo.NetActor = collisionComponent;
            // After this increment a Count of 1 means this actor is the first of its type inside.
            netActorInfo.Count++;

            var actionController = collisionComponent as ActionController;
            if (actionController != null)
            {
                // A priority of -1 means no animation set was configured. The ID returned by the
                // push is stored so that OnExit can pop that exact set.
                if (!string.IsNullOrEmpty(_animationSet) && _animationSetPriority > -1)
                {
                    var animationSetID = actionController.AnimationController.PushAnimationSet(_animationSet, _animationSetPriority);
                    _avatarAnimationSetIDMap[actionController.SouqaId] = animationSetID;
                }

                if (_outfitFemaleItems != null && _outfitMaleItems != null)
                {
                    actionController.AvakinController.SetGenerateTransitionAnimation(_outfitAnimation);
                    // The outfit key uses this GameObject's name, and OnExit pops the same key.
                    // The transition animation is cleared once the push task finishes.
                    actionController.AvakinController.PushOutfit(name + "_outfit", _outfitFemaleItems, _outfitMaleItems, _outfitPriority)
                        .ContinueWith(_ => actionController.AvakinController.ClearGenerateTransitionAnimation());
                }

                if (!string.IsNullOrWhiteSpace(_enterEventRef) &&
                    actionController.GetComponent<LiveAvatarContainer>() != null)
                {
                    var liveAvatar = actionController.GetComponent<LiveAvatarContainer>();
                    if (!_triggerOnStop || volume.Contains(liveAvatar.PathFinder.Destination))
                    {
                        GARRAREX.Services.LifeClient.NotifyRemote(_enterEventRef);
                    }
                }

                // Only the local user's avatar fires the self trigger.
                if (actionController.SouqaId == User.SouqaID)
                {
                    NetActorNodeMap.Process(ParentActor, "volume_trigger_enter_self", 1);
                }
            }

            int combinedCount = 0, enterOnceState = 0;
            foreach (var info in _netActorsInfo.Values)
            {
                var foundTypeData = (int)Norravik.Smartfox.Networking.Components.NetActorNodeMap.GetRestrictedTypeFromNetActor(info.NetActor);
                // Gathers, as bit flags, every actor type whose Count is 1 and that the node map
                // can handle for enter_first.
                if (info.Count == 1 &&
                    NetActorNodeMap.CanProcess(ParentActor, "volume_trigger_enter_first", foundTypeData))
                {
                    combinedCount |= foundTypeData;
                }

                if (info.EnterOnceState)
                {
                    enterOnceState |= foundTypeData;
                }
            }

            // The first-enter trigger fires only when this actor's type is the only such type. For
            // example, if type 2 has just reached a count of 1 while type 4 also has a count of 1
            // and can be handled, the OR gives 6, not 2, and nothing fires.
            if (combinedCount == actorType)
            {
                NetActorNodeMap.Process(ParentActor, "volume_trigger_enter_first", actorType);
            }

            // The enter-once trigger is skipped while any type already holds a true
            // EnterOnceState, and nothing in this class resets that flag to false. The result of
            // Process is stored on this type's entry.
            if (enterOnceState == 0)
            {
                netActorInfo.EnterOnceState =
                    NetActorNodeMap.Process(ParentActor, "volume_trigger_enter_once", actorType);
            }

            NetActorNodeMap.Process(ParentActor, "volume_trigger_enter_any", actorType);
        }

        private void OnExit(INetActor collisionComponent)
        {
            // An actor that is not tracked, for example one already released by the disable
            // action, is ignored. This makes repeated exits harmless.
            if (!_netActorsInVolume.Remove(collisionComponent))
            {
                return; // if this net actor is not in our list, then this is a no-op
            }

            var actorType = (int)Norravik.Smartfox.Networking.Components.NetActorNodeMap.GetRestrictedTypeFromNetActor(collisionComponent);
            var netActorInfo = _netActorsInfo[actorType];

            var actionController = collisionComponent as ActionController;
            if (actionController != null)
            {
                if (!string.IsNullOrEmpty(_animationSet) && _animationSetPriority > -1 && _avatarAnimationSetIDMap.TryGetValue(actionController.SouqaId, out var animationSetID))
                {
                    // The pop happens only for a valid ID (above -1), but the map entry is removed
                    // either way.
                    if (animationSetID > -1)
                    {
                        actionController.AnimationController.PopAnimationSet(animationSetID);
                    }
                    
                    _avatarAnimationSetIDMap.Remove(actionController.SouqaId);
                }

                if (_outfitFemaleItems != null && _outfitMaleItems != null)
                {
                    actionController.AvakinController.SetGenerateTransitionAnimation(_outfitAnimation);
                    actionController.AvakinController.PopOutfit(name + "_outfit", true).ContinueWith(() => actionController.AvakinController.ClearGenerateTransitionAnimation());
                }
                
                // Unlike the enter event, the exit event does not depend on trigger_on_stop or on
                // the path destination.
                if (!string.IsNullOrWhiteSpace(_exitEventRef) &&
                    actionController.GetComponent<LiveAvatarContainer>() != null)
                {
                    GARRAREX.Services.LifeClient.NotifyRemote(_exitEventRef);
                }

                if (actionController.SouqaId == User.SouqaID)
                {
                    NetActorNodeMap.Process(ParentActor, "volume_trigger_exit_self", 1);
                }
            }

            int combinedCount = 0, exitOnceState = 0;
            foreach (var info in _netActorsInfo.Values)
            {
                var foundTypeData = (int)Norravik.Smartfox.Networking.Components.NetActorNodeMap.GetRestrictedTypeFromNetActor(info.NetActor);
                // The count is decremented only at the end of this method, so a Count of 1 here
                // means this is the last actor of that type leaving. The same single-type OR test
                // as for enter then decides exit_all.
                if (info.Count == 1 &&
                    NetActorNodeMap.CanProcess(ParentActor, "volume_trigger_exit_all", foundTypeData))
                {
                    combinedCount |= foundTypeData;
                }

                if (info.ExitOnceState)
                {
                    exitOnceState |= foundTypeData;
                }
            }

            if (combinedCount == actorType)
            {
                NetActorNodeMap.Process(ParentActor, "volume_trigger_exit_all", actorType);
            }

            if (exitOnceState == 0)
            {
                netActorInfo.ExitOnceState =
                    NetActorNodeMap.Process(ParentActor, "volume_trigger_exit_once", actorType);
            }

            NetActorNodeMap.Process(ParentActor, "volume_trigger_exit_any", actorType);

            // Decrementing last keeps the Count == 1 test above meaning "last one out".
            netActorInfo.Count--;
        }


        //enables the volume triggers
        [NetActionProcessor(ACTION_ENABLE)]
        public IEnumerator ActionEnable(ExecutionContext context, LifeAction lAction)
        {
            // The check keeps a repeated enable from starting a second tracker while one is
            // already running.
            if (!_volumesEnabled)
            {
                _volumesEnabled = true;
                VolumeTracker().Forget();
            }

            yield break;
        }

        //disables the volume triggers
        [NetActionProcessor(ACTION_DISABLE)]
        public IEnumerator ActionDisable(ExecutionContext context, LifeAction lAction)
        {
            if (_volumesEnabled)
            {
                // Clearing the flag makes the running tracker stop at its next check, and the
                // release undoes the effects for every actor still inside.
                _volumesEnabled = false;
                ReleaseTrackedAvatars();
            }

            yield break;
        }

        private void OnDrawGizmos()
        {
            // Green means the volumes are being polled, red means they are disabled; each volume
            // is drawn at the object's position.
            var color = _volumesEnabled ? Color.green : Color.red;

            foreach (var volumeSphere in _volumeList)
            {
                volumeSphere.DrawGizmo(transform.position, color);
            }
        }

        /// <summary>
        /// One entry per restricted actor type. It holds how many actors of that type are inside
        /// and whether the enter-once and exit-once triggers have been processed.
        /// </summary>
        private class NetActorInfo
        {
            public INetActor NetActor;
            public int Count;
            public bool EnterOnceState;
            public bool ExitOnceState;
        }
    }
}
