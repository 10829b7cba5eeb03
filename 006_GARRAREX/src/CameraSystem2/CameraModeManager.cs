/*
 * Keeps the camera mode stack and switches between registered mode components. Callers request a
 * push, pop, replace or clean-and-set, and ChangeMode records that as the single pending request.
 * The request is applied at once, unless a tick is running or some enabled mode has not started
 * yet; in that case Tick applies it. ApplyModeChange edits the stack according to the policy and
 * calls OnExit and OnEnter only when the mode actually changes. It also keeps a bounded history
 * and raises OnModeChanged. Per-frame and input calls go only to the current mode.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using zString = Cysharp.Text.ZString;

namespace CameraSystem2
{
    public sealed class CameraModeManager
    {
        //-----------------------------------------------------------------------------
        public enum ModeChangePolicy
        {
            NoChangePending,
            PushMode,           // go to a new mode and add it to the top of the stack
            PopModeAndRestore,  // pop the top mode and restore the mode that was below it in the stack
            ReplaceTopMode      // replace the top mode with a new mode
        }

        #region Vars
        //-----------------------------------------------------------------------------
        [ReadOnly][SerializeField] private eCameraModes m_currentModeType = eCameraModes.endEnum;
        /// <summary>
        /// Target of the pending change; endEnum means none. Tick keeps looping while this is set.
        /// </summary>
        eCameraModes m_wantedModeType = eCameraModes.endEnum;
        [ReadOnly] [SerializeField]  private eCameraModes m_previousModeType = eCameraModes.endEnum;
        private ModeChangePolicy m_modeSwitchType = ModeChangePolicy.NoChangePending;
        /// <summary>
        /// Read only by the ReplaceTopMode branch, where it clears the whole stack instead of
        /// popping just the top.
        /// </summary>
        private bool m_flushStackOnNextReplace;
        /// <summary>
        /// Policy and flush flag of the last applied change, which ChangeMode compares to spot a
        /// repeated request. Before any change is applied, these hold NoChangePending and false as
        /// their defaults.
        /// </summary>
        private ModeChangePolicy m_lastModeSwitchType;
        private bool m_lastFlushStackOnNextReplace;
        /// <summary>
        /// True while Tick applies changes. Requests made from inside OnEnter or OnExit are then
        /// left to Tick's loop instead of being applied re-entrantly.
        /// </summary>
        private bool m_isDoingTick;
        private bool m_storeModeHistory = true;

        private bool m_allModesStarted;
        const int HISTORY_CAPACITY = 16;
        /// <summary>
        /// Registered modes keyed by ModeType; HISTORY_CAPACITY serves here only as the initial
        /// dictionary capacity.
        /// </summary>
        private IDictionary<eCameraModes, ICameraMode> m_modes;
        private Queue<eCameraModes> m_modeHistory;
        private Stack<eCameraModes> m_modeStack;
        #endregion

        #region EventListeners
        public event Action<eCameraModes, ModeChangePolicy, bool> OnModeToldToChange;
        public event Action<ICameraMode> OnModeChanged;
        #endregion
        
        #region GetterSetters
        //-----------------------------------------------------------------------------
        public bool GetModeChangePending { get { return m_modeSwitchType != ModeChangePolicy.NoChangePending; } }
        public eCameraModes GetCurrentModeType { get { return m_currentModeType; } }
        public eCameraModes GetPreviousModeType { get { return m_previousModeType; } }
        public eCameraModes GetWantedModeType { get { return m_wantedModeType; } }

        public bool GetStoreModeHistory { get { return m_storeModeHistory; } set { m_storeModeHistory = value; } }
        #endregion

        public CameraModeManager()
        {
            m_modes = new Dictionary<eCameraModes, ICameraMode>(HISTORY_CAPACITY);
            m_currentModeType = eCameraModes.endEnum;
            m_wantedModeType = eCameraModes.endEnum;
            m_previousModeType = eCameraModes.endEnum;
            m_isDoingTick = false;
            m_storeModeHistory = true;
            m_modeHistory = new Queue<eCameraModes>(HISTORY_CAPACITY);
            m_modeSwitchType = ModeChangePolicy.NoChangePending;
            m_modeStack = new Stack<eCameraModes>(8);
        }

        public void RegisterModeComponent(ICameraMode mode)
        {
            // Dictionary.Add throws if a mode with the same ModeType is already registered.
            m_modes.Add(mode.ModeType, mode);
        }     

        // UI Calls this function to control the camera
        public bool CleanStackAndSetMode(eCameraModes modeName)
        {
            return ChangeMode(modeName, ModeChangePolicy.ReplaceTopMode, true);
        }

        public bool ReplaceCurrentMode(eCameraModes modeType)
        {
            return ChangeMode(modeType, ModeChangePolicy.ReplaceTopMode, false);
        }

        public bool PushMode(eCameraModes modeType)
        {
            return ChangeMode(modeType, ModeChangePolicy.PushMode, false);
        }

        public bool PopMode()
        {
            // The bottom entry is never popped. With fewer than two entries, this call reports
            // success without queuing anything.
            if (m_modeStack.Count < 2)
            {
                return true;
            }

            return ChangeMode(eCameraModes.endEnum, ModeChangePolicy.PopModeAndRestore, false); //must be about to change mode here
        }

        private bool ChangeMode(eCameraModes modeType, ModeChangePolicy modeChangePolicy, bool flushStack)
        {
            // A request that repeats the current mode, with the same policy and flush flag as the
            // last applied change, is handled here without queuing. A push adds another stack
            // entry, and the current mode's OnEnter runs again. Example: calling PushMode(Photo)
            // twice while Photo is current leaves two Photo entries on top.
            if (modeType == m_currentModeType && m_lastModeSwitchType == modeChangePolicy && m_lastFlushStackOnNextReplace == flushStack)
            {
                // Reentrant for replace
                if (modeChangePolicy == ModeChangePolicy.PushMode)
                {
                    m_modeStack.Push(modeType);
                }
                if (m_currentModeType != eCameraModes.endEnum)
                {
                    m_modes[m_currentModeType].OnEnter();
                }
                return true;
            }

            if (modeChangePolicy != ModeChangePolicy.PopModeAndRestore)
            {
                // An unregistered mode is rejected with an error, and no state changes.
                if(modeType != eCameraModes.endEnum && !m_modes.ContainsKey(modeType)) // Nothing is ok
                {
                    GARRAREX.LogService.LogError(zString.Format("CameraModeManager.ChangeMode: {0} Not Found", Enum.GetName(typeof(eCameraModes), modeType)), null);
                    return false;
                }

                if(modeType == eCameraModes.endEnum && m_currentModeType != eCameraModes.endEnum) //call exit on objects enabled and being turned off - because some objects have enabled set to true rather than turning themselves off in their MonoBehaviour OnEnter
                {
                    // The current mode stays current and the stack is untouched; only its OnExit
                    // runs.
                    m_modes[m_currentModeType].OnExit();
                    return false;
                }
            }

            // Only one request is pending at a time, so a second request made before this one is
            // applied overwrites it.
            m_wantedModeType = modeType;
            m_modeSwitchType = modeChangePolicy;
            m_flushStackOnNextReplace = flushStack;

            // Listeners hear about the request before it is applied. Outside a tick, and once all
            // modes have started, it is applied immediately below; otherwise Tick applies it.
            OnModeToldToChange.AttemptInvoke(m_wantedModeType, m_modeSwitchType, m_flushStackOnNextReplace);

            // Do immediately
            if (m_isDoingTick == false && m_allModesStarted)
                ApplyModeChange();

            return true;
        }

        private void ApplyModeChange()
        {
            switch (m_modeSwitchType)
            {
                case ModeChangePolicy.NoChangePending:
                    {
                        GARRAREX.LogService.LogWarning("ApplyModeChange called even while ModeChangePolicy.NoChangePending - pointless", null);
                        return;
                    }

                case ModeChangePolicy.PopModeAndRestore:
                    // Checked again because the stack may have changed between PopMode and this
                    // deferred apply.
                    if (m_modeStack.Count >= 2)
                    {
                        eCameraModes unPoppedCameraMode = m_modeStack.Pop(); // this is the current mode which popping is supposed to exit
                        // Example: the stack holds Orbit then Photo, with Photo current. Photo is
                        // popped and Orbit becomes wanted; below, Photo's OnExit and Orbit's
                        // OnEnter run, leaving only Orbit on the stack.
                        m_wantedModeType = m_modeStack.Peek() /* It's not popped */;
                        if (!m_modes.ContainsKey(m_wantedModeType))
                        {
                            GARRAREX.LogService.LogError(zString.Format("CameraModeManager.ApplyModeChange: {0} Not Found PreviousMode : {1}", m_wantedModeType.ToString(), unPoppedCameraMode.ToString()), null);
                            m_modeSwitchType = ModeChangePolicy.NoChangePending;
                            return;
                        }
                    }
                    else
                    {
                        m_modeSwitchType = ModeChangePolicy.NoChangePending;
                        return;
                    }
                    break;

                case ModeChangePolicy.PushMode:
                    m_modeStack.Push(m_wantedModeType);
                    break;

                case ModeChangePolicy.ReplaceTopMode:
                    // Clean-and-set empties the stack, so the new mode becomes its only entry. A
                    // plain replace swaps just the top entry, or pushes onto an empty stack.
                    if (m_flushStackOnNextReplace)
                    {
                        m_modeStack.Clear();
                    }
                    else if (m_modeStack.Count > 0)
                    {
                        m_modeStack.Pop();
                    }
                    m_modeStack.Push(m_wantedModeType);
                    break;
            }
            
            // Saved for the repeat check in ChangeMode. The pending state is then cleared before
            // any mode callback runs.
            m_lastModeSwitchType = m_modeSwitchType;
            m_lastFlushStackOnNextReplace = m_flushStackOnNextReplace;
            m_modeSwitchType = ModeChangePolicy.NoChangePending;
            m_flushStackOnNextReplace = false;

            if (m_wantedModeType != eCameraModes.endEnum)
            {

                // Re-applying the current mode skips OnExit and OnEnter. It still updates the
                // previous mode and the history, and it still raises OnModeChanged.
                bool sameMode = m_currentModeType == m_wantedModeType;
                if (sameMode == false && m_currentModeType != eCameraModes.endEnum)
                {
                    m_modes[m_currentModeType].OnExit();
                }

                m_previousModeType = m_currentModeType;
                m_currentModeType = m_wantedModeType;
                // Cleared before OnEnter, so a change requested from OnEnter during Tick shows up
                // as a new wanted mode and Tick's loop applies it.
                m_wantedModeType = eCameraModes.endEnum;

                if (m_storeModeHistory)
                {
                    if (m_modeHistory.Count >= HISTORY_CAPACITY)
                    {
                        m_modeHistory.Dequeue();
                    }
                    m_modeHistory.Enqueue(m_currentModeType);
                }

                ICameraMode newMode = m_modes[m_currentModeType];

                if (sameMode == false)
                {
                    newMode.OnEnter();
                }
                
                OnModeChanged.AttemptInvoke(newMode);
            }
        }

        public void Tick(float dt)
        {
            // Nothing is applied until every enabled mode has run Start. This check repeats each
            // tick until it passes and is not made again afterwards.
            if (m_allModesStarted == false)
            {
                m_allModesStarted = CheckAllModesHaveStarted();
                if (m_allModesStarted == false)
                    return;
            }
            
            m_isDoingTick = true;

            // Repeats so that a change requested by a mode callback during this apply is handled
            // within the same tick.
            do
            {
                if (GetModeChangePending && m_allModesStarted)
                {
                    ApplyModeChange();
                }
            }
            while (m_wantedModeType != eCameraModes.endEnum);

            m_isDoingTick = false;
        }

        private bool CheckAllModesHaveStarted()
        {
            foreach (var modePair in m_modes)
            {
                // Disabled modes are not waited for. Because of the cast, each registered mode
                // must be a MonoBehaviour, otherwise an InvalidCastException is thrown.
                if (modePair.Value.HasStartBeenCalled() == false && ((MonoBehaviour)modePair.Value).enabled == true)
                {
                    return false;
                }
            }

            return true;
        }

        public ICameraMode GetCurrentMode()
        {
            // Returns null for an unregistered type, including endEnum unless endEnum was itself
            // registered.
            if (!m_modes.ContainsKey(m_currentModeType))
            {
                return null;
            }
            return m_modes[m_currentModeType];
        }

        public ICameraMode GetMode(eCameraModes modeType)
        {
            if (!m_modes.ContainsKey(modeType))
            {
                return null;
            }
            return m_modes[modeType];
        }

        public void FixedUpdatePhysicsStepTick(float dt)
        {
            if (m_currentModeType != eCameraModes.endEnum) GetCurrentMode().FixedUpdatePhysicsStepTick(dt);
        }

        public void UpdateGameLogicStep(float dt)
        {
            if (m_currentModeType != eCameraModes.endEnum) GetCurrentMode().UpdateGameLogicStep(dt);
        }

        public void LateUpdateGameLogicStep(float dt) 
        {
            if (m_currentModeType != eCameraModes.endEnum) GetCurrentMode().LateUpdateGameLogicStep(dt);
        }

        public void OnMousePress(bool pressed)
        {
            if (m_currentModeType != eCameraModes.endEnum) GetCurrentMode().OnMousePress(pressed);
        }

        public void OnMouseDrag(Vector2 delta)
        {
            if (m_currentModeType != eCameraModes.endEnum) GetCurrentMode().OnMouseDrag(delta);
        }

        public void OnKey(KeyCode key)
        {
            if (m_currentModeType != eCameraModes.endEnum) GetCurrentMode().OnKey(key);
        }

        public void ForwardLookAtAndTripodTransformsToModes(Transform lookAtTransform, Transform followTransform)
        {
            // Every registered mode gets the same look-at and follow targets, not only the current
            // mode.
            foreach (var modePair in m_modes)
            {
                modePair.Value.SetLookAtTransform(lookAtTransform);
                modePair.Value.SetFollowTransform(followTransform);
            }
        }
    } //eo class CameraModeManager
} //eo namespace
