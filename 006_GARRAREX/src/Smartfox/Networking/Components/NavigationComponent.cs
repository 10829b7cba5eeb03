/*
 * Moves a networked actor in response to server navigation actions: teleport, path to a point,
 * path to another actor, follow an actor, and stop following. Each action handler reads its
 * parameters and passes a destination to the shared Path method. Path drives the attached
 * PathfindingController, picks walk or run speed, and waits until the path ends, the action is
 * interrupted or playback fast-forwards. Following has two phases: the follow action only stores a
 * FollowTarget, and Update then re-checks it on a timer and re-plans when the target has moved far
 * enough. State changes are published to listeners through CurrentState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox.Networking;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Pathfinding;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    [Norravik.Smartfox.Networking.NetActorComponent(strIdentifier: "navigation", ultimateEnabledVersion: 1)]
    public class NavigationComponent : Norravik.Smartfox.Networking.Components.NetActorComponent
    {
        /// <summary>
        /// These identifiers route incoming network actions to the matching NetActionProcessor
        /// method below.
        /// </summary>
        private const string ACTION_TELEPORT = "navigation_teleport";
        private const string ACTION_PATH = "navigation_path";
        private const string ACTION_PATH_TARGET = "navigation_path_target";
        private const string ACTION_FOLLOW_TARGET = "navigation_follow_target";
        private const string ACTION_CLEAR_TARGET = "navigation_clear_target";

        /// <summary>
        /// Added in Initialize; every action handler and every follow update goes through this
        /// controller.
        /// </summary>
        private PathfindingController _pathfindingController;
        /// <summary>
        /// Speeds applied by Path: the walk pair is used for short trips, and the run pair once the
        /// distance exceeds the run threshold.
        /// </summary>
        private float _walkSpeed;
        private float _walkTurnSpeed;
        private float _runSpeed;
        private float _runTurnSpeed;
        /// <summary>
        /// Passed to every PathTo call; it stays Interpolate unless the init data carries an
        /// exactness value.
        /// </summary>
        private StartEndModifier.Exactness _navigationExactness = StartEndModifier.Exactness.Interpolate;
        
        private EState _state;
        /// <summary>
        /// Non-null only while a follow action is active; Update polls it each frame, and any Path
        /// call not issued by follow re-planning clears it first.
        /// </summary>
        private FollowTarget _followTarget;

        public EState CurrentState
        {
            get
            {
                return _state;
            }
            
            private set
            {
                // The event fires only on an actual change, so Path setting Walking on consecutive
                // replans notifies listeners once.
                if (_state != value)
                {
                    _state = value;
                    OnStateChanged.AttemptInvoke(_state);
                }
            }
        }

        private event Action<EState> OnStateChanged;
        
        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            lJsonData.GetValidEntry("walkSpeed", out _walkSpeed);
            lJsonData.GetValidEntry("walkTurnSpeed", out _walkTurnSpeed);
            lJsonData.GetValidEntry("runSpeed", out _runSpeed);
            lJsonData.GetValidEntry("runTurnSpeed", out _runTurnSpeed);
            lJsonData.GetValidEntry("default_layer", out bool defaultLayer);
            
            // Exactness arrives as an int and is cast to the enum; when it is absent, the
            // Interpolate default is kept.
            if (lJsonData.GetValidEntry("exactness", out int exactness))
            {
                _navigationExactness = (StartEndModifier.Exactness) exactness;
            }

            // The default-layer flag is applied only after this point, because SetDefaultNavLayer
            // writes to the controller created here.
            _pathfindingController = gameObject.AddComponent<PathfindingController>();
            
            if (defaultLayer)
            {
                SetDefaultNavLayer();
            }
            
            // Nothing is yielded; the method is an iterator only because the overridden signature
            // returns IEnumerator.
            yield break;
        }

        /// <summary>
        /// Pause and resume are forwarded to the controller; the null check covers a pause that
        /// arrives before Initialize has added it.
        /// </summary>
        public override void OnPaused()
        {
            if (_pathfindingController != null)
            {
                _pathfindingController.Pause();
            }
        }

        public override void OnResumed()
        {
            if (_pathfindingController != null)
            {
                _pathfindingController.Resume();
            }
        }

        /// <summary>
        /// Dropping the follow target stops Update from issuing further paths for it.
        /// </summary>
        public void OnDestroy()
        {
            _followTarget = null;
        }

        /// <summary>
        /// Polls the follow target every frame; FollowTarget.Tick limits the actual re-planning to
        /// its update threshold.
        /// </summary>
        public void Update()
        {
            UpdateFollowTarget();
        }

        private void SetDefaultNavLayer()
        {
            _pathfindingController.NavigationTags = 1;
        }

        /// <summary>
        /// With applyCurrentState true, the new listener is invoked at once with the present state,
        /// so it does not have to wait for the next change to sync.
        /// </summary>
        public void AddStateChangeListener(Action<EState> onStateChanged, bool applyCurrentState = true)
        {
            OnStateChanged += onStateChanged;
            
            if (applyCurrentState)
            {
                onStateChanged.Invoke(CurrentState);
            }
        }

        [NetActionProcessor(ACTION_TELEPORT)]
        private IEnumerator ActionTeleport(ExecutionContext a, LifeAction lAction)
        {
            // Origin is optional; without it the actor stays where it is and only rotates.
            if (lAction.m_Origin != null)
            {
                _pathfindingController.TeleportTo(lAction.m_Origin.Value);
            }

            // A missing rotation is filled in with the current one so RotateTo still runs and its
            // callback ends the wait below; this writes the value back into the action object.
            if (lAction.m_EulerRotation == null)
            {
                var eulerRotation = transform.rotation.eulerAngles;
                lAction.m_EulerRotation = eulerRotation;
            }

            bool lNavigationFinished = false;
            _pathfindingController.RotateTo(lAction.m_EulerRotation.Value, callback: (f, b, c) =>
            {
                lNavigationFinished = true;
            });

            // The action completes only when the rotation callback fires.
            yield return new WaitUntil(() => lNavigationFinished);
        }
        
        [NetActionProcessor(ACTION_PATH)]
        private IEnumerator ActionPath(ExecutionContext context, LifeAction lAction)
        {
            if (_pathfindingController == null)
            {
                LogService.LogError("Path Action received on Actor without Pathfinding Controller Component");
                yield break;
            }
            
            if (lAction.m_Params == null)
            {
                LogService.LogError("Path Action received an action without any params");
                yield break;
            }
            
            // The negative default turns running off, because Path only runs when the threshold is
            // at least 0.
            float runDistanceThreshold = -1f;
            if (lAction.m_Params.TryGetValue("rdt", out var rdtValue))
            {
                runDistanceThreshold = Convert.ToSingle(rdtValue);
            }

            // The default stop distance is 1 unit; an actor already that close does not move.
            float stopDistance = 1f;
            if (lAction.m_Params.TryGetValue("stop_distance", out var stopDistanceValue))
            {
                stopDistance = Convert.ToSingle(stopDistanceValue);
            }

            // An empty action_ref means Notify sends nothing back.
            string actionRef = "";
            if (lAction.m_Params.TryGetValue("action_ref", out var actionRefValue))
            {
                actionRef = Convert.ToString(actionRefValue);
            }

            // We can't guarantee that every client is not ahead of the server t, so when we get a navigation we should
            // stop doing what we're doing and fix the state of the actor
            UniTask pathTask = Path(context, lAction.m_Destination, lAction.m_EulerRotation, runDistanceThreshold, stopDistance, actionRef);
            // Bridges the UniTask into the coroutine by polling its status once per frame, so the
            // action processor finishes only when Path does.
            while (pathTask.Status == UniTaskStatus.Pending)
            {
                yield return null;
            }
        }

        [NetActionProcessor(ACTION_PATH_TARGET)]
        private IEnumerator ActionPathTarget(ExecutionContext context, LifeAction lAction)
        {
            if (_pathfindingController == null)
            {
                LogService.LogError("Path Action received on Actor without Pathfinding Controller Component");
                yield break;
            }
            
            if (lAction.m_Params == null)
            {
                LogService.LogError("Path Action received an action without any params");
                yield break;
            }
            
            if (lAction.m_Params.TryGetValue("target", out var targetIdValue))
            {
                string targetId = Convert.ToString(targetIdValue);
                
                string actionRef = "";
                if (lAction.m_Params.TryGetValue("action_ref", out var actionRefValue))
                {

                    actionRef = Convert.ToString(actionRefValue);
                }
                
                // Find Target
                Vector3? target = null;
                if (Services.LifeClient.TryGetActionController(targetId, out var actionController))
                {
                    // Prefers the target's current path destination, so this actor heads to where
                    // the target will end up. Otherwise it uses the target's live position, or
                    // this actor's own position when the target is off scene, which makes Path
                    // finish without moving.
                    target = actionController.Pathfinder.IsPathing ? actionController.Pathfinder.Destination : (actionController.IsOffScene ? transform.position : actionController.Transform.position);
                }
                else if (Services.LifeClient.NetActorSystem.TryGetActor(targetId, out var target_actor))
                {
                    var targetNavigationComponent = target_actor.GetComponent<NavigationComponent>();
                    // Plain net actors get the same preference: the destination if their
                    // navigation component is mid-path, otherwise their transform position.
                    target = targetNavigationComponent != null && targetNavigationComponent._pathfindingController.IsPathing ? targetNavigationComponent._pathfindingController.Destination : target_actor.transform.position;
                }

                // An unresolved id is reported both in the log and back to the caller through
                // action_ref.
                if (target == null)
                {
                    string message = ZString.Concat("NavigationComponent pathing to target failed to find target as avakin or actor: ", targetId);
                    LogService.LogError(message);
                    Notify(actionRef, message);
                    yield break;
                }
                
                float runDistanceThreshold = -1f;
                if (lAction.m_Params.TryGetValue("rdt", out var rdtValue))
                {
                    runDistanceThreshold = Convert.ToSingle(rdtValue);
                }

                float stopDistance = 1f;
                if (lAction.m_Params.TryGetValue("stop_distance", out var stopDistanceValue))
                {
                    stopDistance = Convert.ToSingle(stopDistanceValue);
                }
                
                // We can't guarantee that every client is not ahead of the server t, so when we get a navigation we should
                // stop doing what we're doing and fix the state of the actor
                UniTask pathTask = Path(context, target, null, runDistanceThreshold, stopDistance,  actionRef);
                while (pathTask.Status == UniTaskStatus.Pending)
                {
                    yield return null;
                }
            }
            else
            {
                LogService.LogError("Navigation pathing to target requires 'target'");
            }
        }

        /// <summary>
        /// Clears any follow target unless called from follow re-planning. It skips moving when
        /// already within stopDistance; otherwise it starts PathTo, chooses a speed and awaits
        /// CheckContext. Afterwards, if the path completed and no follow replan started, it applies
        /// the final rotation, notifies the caller and returns to Idling.
        /// </summary>
        private async UniTask Path(ExecutionContext context, Vector3? destination, Vector3? eulerRotation, float runDistanceThreshold, float stopDistance, string actionRef = null, bool clearFollowTarget = true)
        {
            if (clearFollowTarget)
            {
                ClearFollowTarget();
            }
            
            // Starts true so the no-move cases (already within stop distance, or a null
            // destination) still fall through to the rotate/notify step. It also stays true if the
            // wait ends by interruption or fast-forward before the callback fires.
            bool isPathingComplete = true;

            if (destination != null)
            {
                var delta = destination.Value - transform.position;
                var distSqr = delta.sqrMagnitude;

                // Distances are compared squared: with stopDistance 1, a destination 0.8 away
                // gives 0.64, which is not greater than 1, so no path is started.
                if (distSqr > stopDistance * stopDistance)
                {
                    // For a repeat request to the destination already being walked, the running
                    // path is kept and the caller receives a notification carrying a message
                    // instead; the state is left unchanged.
                    if (destination == _pathfindingController.Destination && _pathfindingController.IsPathing)
                    {
                        Notify(actionRef,"NavigationComponent already pathing to destination");
                        return;
                    }

                    bool isPathingFinished = false;
                    // The callback only sets flags, whenever the controller finishes; the
                    // WaitUntil below observes them.
                    _pathfindingController.PathTo(destination.Value, _navigationExactness, stopDistance, (_, isComplete, error) =>
                    {
                        isPathingFinished = true;
                        isPathingComplete = isComplete;

                        if (error != null)
                        {
                            LogService.LogError(ZString.Concat("NavigationComponent failed to path to destination: ", error));
                        }
                    });

                    // Example: with rdt 5 and a destination 6 away, 36 > 25 selects run speed and
                    // Running; rdt -1 always walks.
                    if (runDistanceThreshold >= 0f && distSqr > runDistanceThreshold * runDistanceThreshold)
                    {
                        _pathfindingController.SetSpeed(_runSpeed, _runTurnSpeed);
                        CurrentState = EState.Running;
                    }
                    else
                    {
                        _pathfindingController.SetSpeed(_walkSpeed, _walkTurnSpeed);
                        CurrentState = EState.Walking;
                    }

                    // Ends on normal completion, on interruption (the path is reset) or on
                    // fast-forward (the actor is teleported to the destination); see CheckContext.
                    await UniTask.WaitUntil(() => CheckContext(context, isPathingFinished, destination));
                }
            }

            // Forced follow tick: if it starts a replan, that new Path call owns the final state,
            // so this one skips rotate, notify and idle. A path reported incomplete also skips
            // this step and leaves the state as it is.
            if(isPathingComplete && UpdateFollowTarget(true) == false)
            {
                if (eulerRotation != null)
                {
                    _pathfindingController.RotateTo(eulerRotation.Value);
                }
                
                Notify(actionRef);
                CurrentState = EState.Idling;
            }
        }

        /// <summary>
        /// Reports back to the remote caller identified by actionRef with the current position and
        /// rotation. A null or empty actionRef sends nothing, and success calls pass no error.
        /// </summary>
        private void Notify(string actionRef, string error = null)
        {
            if (!String.IsNullOrEmpty(actionRef))
            {
                Services.LifeClient.NotifyRemote(
                    actionRef, 
                    new Dictionary<string, object>
                    {
                        { "error", error },
                        { "pos", transform.position.ToArray() },
                        { "rot", transform.eulerAngles.ToArray() }
                    }
                );
            }
        }
        
        /// <summary>
        /// WaitUntil predicate, evaluated each frame. On interruption the path stops where it is.
        /// On fast-forward the controller is resumed and reset, and the actor is placed at the
        /// destination at once. Otherwise it waits for the PathTo callback.
        /// </summary>
        private bool CheckContext(ExecutionContext context, bool isPathingFinished, Vector3? destination)
        {
            if (context.IsInterrupted)
            {
                _pathfindingController.Reset();
                return true;
            }
            else if (context.Mode.Value == eNetActionExecutionMode.FASTFORWARD)
            {
                _pathfindingController.Resume();
                _pathfindingController.Reset();

                if (destination != null)
                {
                    _pathfindingController.TeleportTo(destination.Value);
                }

                return true;
            }
            
            return isPathingFinished;
        }

        [NetActionProcessor(ACTION_FOLLOW_TARGET)]
        private IEnumerator ActionFollowTarget(ExecutionContext context, LifeAction lAction)
        {
            if (lAction.m_Params == null)
            {
                LogService.LogError("Path Action received an action without any params");
                yield break;
            }
            
            if (lAction.m_Params.TryGetValue("target", out var targetIdValue))
            {
                string targetId = Convert.ToString(targetIdValue);
                
                string actionRef = "";
                if (lAction.m_Params.TryGetValue("action_ref", out var actionRefValue))
                {
                    actionRef = Convert.ToString(actionRefValue);
                }

                // Find Target
                Transform target = null;
                if (Services.LifeClient.TryGetActionController(targetId, out var actionController))
                {
                    target = actionController.transform;
                }
                else if (Services.LifeClient.NetActorSystem.TryGetActor(targetId, out var target_actor))
                {
                    target = target_actor.transform;
                }
                
                if (target == null)
                {
                    string message = ZString.Concat("NavigationComponent pathing to target failed to find target as avakin or actor: ", targetId);
                    LogService.LogError(message);
                    Notify(actionRef, message);
                    yield break;
                }
                
                float runDistanceThreshold = -1f;
                if (lAction.m_Params.TryGetValue("rdt", out var rdtValue))
                {
                    runDistanceThreshold = Convert.ToSingle(rdtValue);
                }

                float stopDistance = 1f;
                if (lAction.m_Params.TryGetValue("stop_distance", out var stopDistanceValue))
                {
                    stopDistance = Convert.ToSingle(stopDistanceValue);
                }
                
                // Follow-only settings: replan_distance (default 3) is how far the target may
                // drift from the current path destination before a new path is made.
                // update_threshold (default 1) is the number of seconds between checks.
                float replanDistance = 3f;
                if (lAction.m_Params.TryGetValue("replan_distance", out var replanDistanceValue))
                {
                    replanDistance = Convert.ToSingle(replanDistanceValue);
                }
                
                float updateThreshold = 1f;
                if (lAction.m_Params.TryGetValue("update_threshold", out var updateThresholdValue))
                {
                    updateThreshold = Convert.ToSingle(updateThresholdValue);
                }
                
                // Replaces any previous follow target, resetting its path if it is moving. No path
                // starts here: Update issues the first one once Tick fires, and Notify is sent on
                // registration, not on arrival.
                ClearFollowTarget();
                _followTarget = new FollowTarget(context, target, stopDistance, replanDistance, runDistanceThreshold, updateThreshold);
                Notify(actionRef);
            }
            else
            {
                LogService.LogError("Navigation following target requires 'target'");
            }
            yield break;
        }
        
        [NetActionProcessor(ACTION_CLEAR_TARGET)]
        private IEnumerator ActionClearFollowTarget(ExecutionContext context, LifeAction lAction)
        {
            // An explicit clear also returns the actor to Idling, but only if a follow path was
            // running.
            ClearFollowTarget(true);
            yield break;
        }
        
        private void ClearFollowTarget(bool resetState = false)
        {
            if (_followTarget == null)
            {
                return;
            }
            
            // The controller is reset only while it is moving. The state reset is opt-in because
            // Path calls this method just before setting its own state.
            if (_pathfindingController.IsPathing)
            {
                _pathfindingController.Reset();

                if (resetState)
                {
                    CurrentState = EState.Idling;
                }
            }

            _followTarget = null;
        }

        /// <summary>
        /// Returns true only when it has just started a new path toward the target. Every other
        /// outcome returns false, which lets Path fall through to its idle step.
        /// </summary>
        private bool UpdateFollowTarget(bool forceUpdate = false)
        {
            if (_followTarget == null || _followTarget.Tick(forceUpdate) == false)
            {
                return false;
            }

            // Squared distances are rounded before comparing. With stop distance 1, the first
            // check passes only when the target's squared offset from the current destination
            // rounds to 0, roughly within 0.7 units; in that case the existing path is kept.
            var targetPosition = _followTarget.TargetTransform.position;
            
            // Check if path should stop
            if (Math.Round((targetPosition - _pathfindingController.Destination).sqrMagnitude) < _followTarget.StopDistanceSqr)
            {
                return false;
            }

            // Check if we're within stop distance
            if (Math.Round((targetPosition - transform.position).sqrMagnitude) > _followTarget.StopDistanceSqr)
            {
                // Check if we need to replan (taking moving targets into account)
                if (_pathfindingController.IsPathing)
                {
                    // Re-plan margin: with replan distance 3 (squared 9), a target 2.5 from the
                    // destination (6.25, rounded to 6) keeps the path, while one 3.2 away (10.24,
                    // rounded to 10) forces a new one.
                    if (Math.Round((targetPosition - _pathfindingController.Destination).sqrMagnitude) < _followTarget.ReplanDistanceSqr)
                    {
                        return false;
                    }
                }
                else if (_pathfindingController.TargetDestination == targetPosition)
                {
                    // The actor is not moving and is already aimed at this exact position, so no
                    // new path is requested.
                    return false;
                }
                
                // Replan
                _pathfindingController.ForceStopPathing();
                Path(_followTarget.ExecutionContext, targetPosition, null, _followTarget.RunDistanceThreshold, _followTarget.StopDistance,  null, false).Forget();
                return true;
            }

            return false;
        }

        /// <summary>
        /// States published through CurrentState: Path picks Walking or Running by distance and
        /// returns to Idling when done.
        /// </summary>
        public enum EState
        {
            Idling,
            Walking,
            Running
        }

        /// <summary>
        /// Holds the parameters of one follow action plus a timer. The squares are precomputed
        /// because every distance check compares against sqrMagnitude.
        /// </summary>
        private class FollowTarget
        {
            public readonly ExecutionContext ExecutionContext;
            public readonly Transform TargetTransform;
            public readonly float StopDistance;
            public readonly float ReplanDistance;
            public readonly float StopDistanceSqr;
            public readonly float ReplanDistanceSqr;
            public readonly float RunDistanceThreshold;
            
            private float _lastUpdate = 0f;
            private readonly float _updateThreshold;

            public FollowTarget(ExecutionContext executionContext, Transform targetTransform, float stopDistance, float replanDistance, float runDistanceThreshold, float updateThreshold)
            {
                ExecutionContext = executionContext;
                TargetTransform = targetTransform;
                StopDistance = stopDistance;
                ReplanDistance = replanDistance;
                StopDistanceSqr = stopDistance * stopDistance;
                ReplanDistanceSqr = replanDistance * replanDistance;
                RunDistanceThreshold = runDistanceThreshold;

                _updateThreshold = updateThreshold;
            }

            /// <summary>
            /// Adds up frame time and fires once the total exceeds the threshold, then restarts
            /// from 0. With threshold 1 and 0.016 s frames, it fires on the 63rd frame (1.008 s).
            /// forceUpdate fires at once and also resets the timer.
            /// </summary>
            public bool Tick(bool forceUpdate)
            {
                _lastUpdate += Time.deltaTime;
                if (_lastUpdate > _updateThreshold || forceUpdate)
                {
                    _lastUpdate = 0f;
                    return true;
                }
                
                return false;
            }
        }
    }
}
