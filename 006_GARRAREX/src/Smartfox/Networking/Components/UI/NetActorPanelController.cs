/*
 * Runs panel pushes and game-state pushes requested by networked actors, and defers them while the
 * UI shows a panel that counts as blocking. Each request is keyed by a task ref made from the
 * actor id and the action id. If the request is not blocked, it runs at once and is stored as an
 * active task. If it is blocked, it is queued as a pending task, and a polling loop runs the whole
 * queue in order once only ignored panels remain. Pop either destroys the active task, which also
 * notifies the remote close ref, or drops the still-pending request.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cysharp.Threading.Tasks;
using Cysharp.Text;
using Homebrew.Panels;
using GARRAREX;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using Brivator.UI.Panels;
using UnityEngine;

namespace Smartfox.Networking.Components.UI
{
    public class NetActorPanelController
    {
        /// <summary>
        /// Panel types that never count as blocking in CheckBlocking; any other active panel type
        /// defers new requests.
        /// </summary>
        private static readonly HashSet<Type> IgnorePanels = new HashSet<Type>
        {
            typeof(Panel_GameFramework),
            typeof(Panel_MiniGameHolder),
            typeof(Panel_TopBar),
            typeof(Panel_NameTags),
            typeof(Panel_LiveDrawer),
            typeof(Panel_Chat),
            typeof(Panel_ChatBubble),
            typeof(Panel_ContextMenu),
            typeof(Panel_LiveIndicator),
            typeof(Panel_NullIndicator),
            typeof(Panel_Effects),
            typeof(Panel_Notification),
            typeof(Panel_Feed),
            typeof(Panel_VideoRecordingOverlay),
            typeof(Panel_Overlay),
            typeof(Panel_AudioMob),
            typeof(Panel_HomebrewMiniGame),
            typeof(Panel_LoadingScreen),
            typeof(Panel_LoadingTransition)
        };
        
        /// <summary>
        /// Panel types pushed without disabling player movement; every other type pushed through
        /// PushPanelInternal disables it.
        /// </summary>
        private static readonly HashSet<Type> UnlockedMovementPanelTypes = new HashSet<Type>
        {
            typeof(Panel_Notification),
            typeof(Panel_Effects),
            typeof(Panel_MiniGameHolder),
            typeof(Panel_HomebrewMiniGame)
        };

        /// <summary>
        /// A running request that can be torn down; its TaskRef is the key in _activeTasks.
        /// </summary>
        private abstract class ActiveTask
        {
            public readonly string TaskRef;

            protected ActiveTask(string taskRef)
            {
                TaskRef = taskRef;
            }

            public abstract void Destroy();
        }

        /// <summary>
        /// A deferred request; Execute performs it later and returns its active form, or null if it
        /// could not run.
        /// </summary>
        private abstract class PendingTask
        {
            public readonly string TaskRef;

            protected PendingTask(string taskRef)
            {
                TaskRef = taskRef;
            }

            public abstract ActiveTask Execute();
        }

        /// <summary>
        /// Captures every argument of a blocked PushPanel call so that the push can be replayed
        /// with a runtime Type instead of a generic argument.
        /// </summary>
        private class PendingPanel : PendingTask
        {
            private readonly Type _panelType;
            private readonly string _closeRef;
            private readonly Action<Panel> _onPush;
            private readonly string _panelRef;
            private readonly eShowType _showType;
            private readonly eLetterboxStyle _letterboxStyle;

            public PendingPanel(Type panelType, string taskRef, string closeRef, Action<Panel> onPush, string panelRef = null,
                eShowType showType = eShowType.SHOW, eLetterboxStyle letterboxStyle = eLetterboxStyle.NONE) : base(taskRef)
            {
                _panelType = panelType;
                _closeRef = closeRef;
                _onPush = onPush;
                _panelRef = panelRef;
                _showType = showType;
                _letterboxStyle = letterboxStyle;
            }

            /// <summary>
            /// Closes the private generic PushPanelInternal over the stored type through
            /// reflection, because the type is only known at runtime.
            /// </summary>
            public override ActiveTask Execute()
            {
                var methodInfo = typeof(NetActorPanelController).GetMethod("PushPanelInternal",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                if (methodInfo != null)
                {
                    var generic = methodInfo.MakeGenericMethod(_panelType);
                    // The call runs on UIManager.NetActorController rather than on the instance
                    // that queued the task; a null or non-Panel result yields null, so Release
                    // drops the task.
                    if (generic.Invoke(UIManager.NetActorController, new object[] {_panelRef, _showType, _letterboxStyle}) is Panel panel)
                    {
                        _onPush?.Invoke(panel);
                        return new ActivePanel(TaskRef, _closeRef, panel);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Holds a pushed panel and the ref sent to the remote side when the panel is closed.
        /// </summary>
        private class ActivePanel : ActiveTask
        {
            private readonly string _closeRef;
            private readonly Panel _panel;

            public ActivePanel(string taskRef, string closeRef, Panel panel) : base(taskRef)
            {
                _closeRef = closeRef;
                _panel = panel;
            }

            /// <summary>
            /// If the UIManager no longer exists, nothing is popped and no close notification is
            /// sent.
            /// </summary>
            public override void Destroy()
            {
                if (Ref.UIManager.Exists)
                {
                    UIManager.Pop(_panel);
                    Services.LifeClient.NotifyRemote(_closeRef);
                }
            }
        }

        /// <summary>
        /// Captures a blocked PushGameState call so that GameStateManager.Push can be invoked later
        /// for a runtime type.
        /// </summary>
        private class PendingGameState : PendingTask
        {
            private readonly Type _stateType;
            private readonly string _closeRef;
            private readonly object _gameStateConfig;
            private readonly Action _onPush;

            public PendingGameState(Type stateType, string taskRef, string closeRef, object gameStateConfig, Action onPush) : base(
                taskRef)
            {
                _stateType = stateType;
                _closeRef = closeRef;
                _gameStateConfig = gameStateConfig;
                _onPush = onPush;
            }

            /// <summary>
            /// Unlike PendingPanel, this returns an ActiveGameState whenever the Push method is
            /// found, without checking the result of the push.
            /// </summary>
            public override ActiveTask Execute()
            {
                var methodInfo = typeof(GameStateManager).GetMethod("Push",
                    BindingFlags.Instance | BindingFlags.Public);
                if (methodInfo != null)
                {
                    var generic = methodInfo.MakeGenericMethod(_stateType);
                    // Passes the stored config and null as Push's second argument; onPush runs
                    // only after the push call returns.
                    generic.Invoke(Services.GameStateManager, new object[] {_gameStateConfig, null});
                    _onPush?.Invoke();
                    return new ActiveGameState(TaskRef, _closeRef, _stateType);
                }

                return null;
            }
        }

        private class ActiveGameState : ActiveTask
        {
            private readonly string _closeRef;
            private readonly Type _stateType;

            public ActiveGameState(string taskRef, string closeRef, Type stateType) : base(taskRef)
            {
                _closeRef = closeRef;
                _stateType = stateType;
            }

            /// <summary>
            /// Pops this exact state type through reflection; the remote close ref is notified only
            /// when the manager exists and PopExact is found.
            /// </summary>
            public override void Destroy()
            {
                if (Ref.GameStateManager.Exists)
                {
                    var methodInfo = typeof(GameStateManager).GetMethod("PopExact",
                        BindingFlags.Instance | BindingFlags.Public);
                    if (methodInfo != null)
                    {
                        var generic = methodInfo.MakeGenericMethod(_stateType);
                        generic.Invoke(Services.GameStateManager, new object[] {null});
                        Services.LifeClient.NotifyRemote(_closeRef);
                    }
                }
            }
        }

        /// <summary>
        /// Requests waiting for the blocking panels to go away, kept in arrival order so that
        /// Release replays them first-in, first-out.
        /// </summary>
        private readonly List<PendingTask> _pendingTasks = new List<PendingTask>();
        /// <summary>
        /// Running tasks keyed by task ref; a new task with an existing ref replaces the old entry
        /// without destroying it.
        /// </summary>
        private readonly Dictionary<string, ActiveTask> _activeTasks = new Dictionary<string, ActiveTask>();

        /// <summary>
        /// True while a StartMonitoring wait loop is running; it keeps a second loop from starting.
        /// </summary>
        private bool _isMonitoring;

        /// <summary>
        /// Returns true if any active panel type is outside IgnorePanels. As a side effect, when
        /// nothing blocks, it flushes the pending queue through Release, so queued requests run
        /// before the caller's own push.
        /// </summary>
        private bool CheckBlocking(Type requestedType)
        {
            var hitSpecialPanel = false;

            foreach (var activePanel in UIManager.GetAllActiveTypes())
            {
                if (!IgnorePanels.Contains(activePanel))
                {
                    // A request for Panel_Speech while a Panel_Speech is already showing does not
                    // count as blocked; with a null requestedType this branch never matches.
                    if (requestedType == activePanel && activePanel == typeof(Panel_Speech))
                    {
                        hitSpecialPanel = true; //It's just about to close
                        continue;
                    }

                    return true;
                }
            }

            //We've only hit panels we ignore, so release us
            if (!hitSpecialPanel)
            {
                // Release is skipped after a Panel_Speech match, so the pending queue keeps
                // waiting while the new speech panel is pushed at once.
                Release();
            }

            return false;
        }

        /// <summary>
        /// Runs every pending task in order, then empties the queue and ends monitoring.
        /// </summary>
        private void Release()
        {
            foreach (var task in _pendingTasks)
            {
                var activeTask = task.Execute();
                if (activeTask != null)
                {
                    // A task whose Execute returned null is dropped here, so a later Pop finds
                    // neither an active nor a pending entry for it.
                    _activeTasks[activeTask.TaskRef] = activeTask;
                }
            }

            _pendingTasks.Clear();
            _isMonitoring = false;
        }

        /// <summary>
        /// Polls CheckBlocking once per frame until nothing blocks or monitoring is cleared, then
        /// releases the queue.
        /// </summary>
        private async UniTask StartMonitoring()
        {
            if (!_isMonitoring)
            {
                _isMonitoring = true;
                // CheckBlocking(null) itself calls Release when the UI is clear, which sets
                // _isMonitoring to false; ContinueWith then runs Release again on an already empty
                // queue.
                await UniTask.WaitWhile(() => _isMonitoring && CheckBlocking(null))
                    .ContinueWith(Release);
            }
        }

        /// <summary>
        /// Builds the task ref from the actor and action ids, for example netActorId "actor" with
        /// actionId 12 gives "actor_12", then defers to the string overload.
        /// </summary>
        public void PushPanel<T>(int actionId, string netActorId, Action<Panel> onPush = null,
            eShowType ePanelShowType = eShowType.SHOW, eLetterboxStyle _letterboxStyle = eLetterboxStyle.NONE,
            string closeRef = null, string panelRef = null) where T : Panel
        {
            var taskRef = CreateTaskRef(actionId, netActorId);
            PushPanel<T>(taskRef, onPush, ePanelShowType, _letterboxStyle, closeRef, panelRef);
        }

        /// <summary>
        /// closeRef is what the remote side is notified with on Pop; panelRef and the show options
        /// are passed through to UIManager.Push.
        /// </summary>
        public void PushPanel<T>(string taskRef, Action<Panel> onPush = null,
            eShowType showType = eShowType.SHOW, eLetterboxStyle letterboxStyle = eLetterboxStyle.NONE,
            string closeRef = null, string panelRef = null) where T : Panel
        {
            // When blocked, the request is queued and a monitor is started; Forget discards the
            // UniTask so that this call returns immediately.
            if (CheckBlocking(typeof(T)))
            {
                _pendingTasks.Add(new PendingPanel(typeof(T), taskRef, closeRef, onPush, panelRef, showType,
                    letterboxStyle));
                StartMonitoring().Forget();
            }
            else
            {
                // When PushPanelInternal returns null, no active task is stored and onPush is not
                // called.
                var panel = PushPanelInternal<T>(panelRef, showType, letterboxStyle);
                if (panel != null)
                {
                    var activePanel = new ActivePanel(taskRef, closeRef, panel);
                    _activeTasks[activePanel.TaskRef] = activePanel; //Put an active task

                    onPush?.Invoke(panel);
                }
            }
        }

        /// <summary>
        /// Pushes T as a child of the root Panel_GameFramework, ordered by the root's PanelOrder
        /// for T, and marks and registers the result as a net-actor panel.
        /// </summary>
        private Panel PushPanelInternal<T>(string panelRef, eShowType showType, eLetterboxStyle letterboxStyle) where T : Panel
        {
            Panel_GameFramework panelRoot = GetRootNetActorPanel();

            if (panelRoot != null)
            {
                // GetRootNetActorPanel creates the root if it is missing, so the null branch below
                // is reached only if that push also fails.
                var order = panelRoot.PanelOrder<T>();

                var panelRelationships = new PanelRelationships();
                panelRelationships.AddReference(panelRoot, order, false);

                //If we're taking over the panel stack with this one, make sure movement is disabled
                bool shouldDisableMovement = !UnlockedMovementPanelTypes.Contains(typeof(T));

                // Movement stays enabled only for the types listed in UnlockedMovementPanelTypes.
                var testPanel = UIManager.Push<T>(panelRelationships, showType, letterboxStyle, panelRef, shouldDisableMovement);

                if (testPanel != null)
                {
                    testPanel.IsNetActor = true;

                    //Register in the NetActor array
                    panelRoot.RegisterPanel(testPanel);

                    //If it's a full screen panel then block the NUX queue until it's destroyed
                    if (testPanel.IsFullScreen)
                    {
                        // Each full-screen panel adds one Client block to the NUX queue, and its
                        // destroyedEvent removes exactly one, so the count stays balanced per
                        // panel.
                        Services.NUXManager.IncrementBlock(NUXManager.eQueue.Client);
                        testPanel.destroyedEvent += (Panel a) => { Services.NUXManager.DecrementBlock(NUXManager.eQueue.Client); };
                    }
                }

                return testPanel;
            }

            LogService.LogError("Could not push the NetActor panel as the root panel was null.");
            return null;
        }

        /// <summary>
        /// Works like PushPanel, except that T is a State and onCompleteActionRef serves as the
        /// close ref.
        /// </summary>
        public void PushGameState<T>(int actionId, string netActorId, object gameStateConfig, Action onPush = null,
            string onCompleteActionRef = null) where T : State, new()
        {
            var taskRef = CreateTaskRef(actionId, netActorId);
            if (CheckBlocking(typeof(T)))
            {
                _pendingTasks.Add(new PendingGameState(typeof(T), taskRef, onCompleteActionRef, gameStateConfig, onPush));
                StartMonitoring().Forget();
            }
            else
            {
                // The direct path passes only the config, while the deferred path in
                // PendingGameState passes the config plus a null second argument.
                Services.GameStateManager.Push<T>(gameStateConfig);
                var activeState = new ActiveGameState(taskRef, onCompleteActionRef, typeof(T));
                _activeTasks[activeState.TaskRef] = activeState; //Put an active task

                onPush?.Invoke();
            }
        }

        public void Pop(int actionId, string netActorId)
        {
            var taskRef = CreateTaskRef(actionId, netActorId);
            Pop(taskRef);
        }

        /// <summary>
        /// Active tasks are checked first; otherwise only the first pending task with this ref is
        /// removed, and an unknown ref does nothing.
        /// </summary>
        public void Pop(string taskRef)
        {
            if (_activeTasks.TryGetValue(taskRef, out var activeTask))
            {
                activeTask.Destroy();
                _activeTasks.Remove(taskRef);
            }
            else
            {
                var foundIndex = -1;

                for (int i = 0; i < _pendingTasks.Count; i++)
                {
                    if (_pendingTasks[i].TaskRef == taskRef)
                    {
                        foundIndex = i;
                        break;
                    }
                }

                if (foundIndex > -1)
                {
                    _pendingTasks.RemoveAt(foundIndex);
                }
            }
        }

        /// <summary>
        /// Returns the existing Panel_GameFramework, or pushes a new one if none is open.
        /// </summary>
        public Panel_GameFramework GetRootNetActorPanel()
        {
            var panel = UIManager.Get<Panel_GameFramework>();
            if (panel == null)
            {
                //Can't get the root panel - so create it first!
                panel = UIManager.Push<Panel_GameFramework>();
            }

            return panel;
        }

        /// <summary>Pops the task opened for this action, whichever actor opened it.</summary>
        public void RemovePanel(int actionId)
        {
            // With actionId 7 the suffix is "_7", which matches "actor_7" but not "actor_17".
            string suffix = ZString.Concat("_", actionId);
            // The keys are copied first because Pop removes an entry from _activeTasks; only
            // active tasks are searched, and the loop stops after the first match.
            foreach (string taskRef in new List<string>(_activeTasks.Keys))
            {
                if (taskRef.EndsWith(suffix, StringComparison.Ordinal))
                {
                    Pop(taskRef);
                    return;
                }
            }
        }

        /// <summary>The game state on top of the stack.</summary>
        public State GetActiveState()
        {
            return Services.GameStateManager.GetCurrentState<State>();
        }

        /// <summary>
        /// Task refs are netActorId, then an underscore, then actionId; RemovePanel's suffix match
        /// depends on this layout.
        /// </summary>
        private static string CreateTaskRef(int actionId, string netActorId)
        {
            return ZString.Concat(netActorId, "_", actionId);
        }
    }
}
