/*
 * Routes Unity's frame, application and destruction callbacks to code that is not itself a
 * MonoBehaviour. Objects implementing the listener interfaces subscribe to one of three lists, and
 * the matching Unity loop method calls each of them once per pass. Pause, focus, quit and destroy
 * callbacks are passed on as C# events. A static quitting flag is set by both Unity quit paths so
 * that it can still be read after this component is gone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
    [ServiceImplementation]
    [DefaultExecutionOrder(-1000)]
    public class MonoBehaviourEventsService : MonoBehaviour
    {
        /// <summary>
        /// Starting capacity 128 keeps early subscriptions from reallocating the list; each list
        /// only ever holds distinct listeners.
        /// </summary>
        private List<IOnUpdateListener> m_onUpdateListeners = new List<IOnUpdateListener>(128);
        private List<IOnLateUpdateListener> m_onLateUpdateListeners = new List<IOnLateUpdateListener>(128);
        private List<IOnFixedUpdateListener> m_onFixedUpdateListeners = new List<IOnFixedUpdateListener>(128);
        
        public event Action<bool> OnApplicationPauseEvent;
        public event Action<bool> OnApplicationFocusEvent;
        public event Action OnApplicationQuitEvent;
        public event Action OnDestroyedEvent;

        /// <summary>
        /// Static so that it outlives the component: code running in its own OnDestroy during
        /// shutdown can still ask IsQuitting.
        /// </summary>
        private static bool isQuitting;
        public static bool IsQuitting => isQuitting;

        void Awake()
        {
            // Cleared whenever a new instance wakes, since the static value would otherwise carry
            // over from an earlier run.
            isQuitting = false;
            Application.quitting += OnApplicationWantsToQuit;
        }
        void OnDestroy()
        {
            // Subscribers hear about the destruction before the quitting hook is removed.
            OnDestroyedEvent?.Invoke();
            Application.quitting -= OnApplicationWantsToQuit;
        }
        void OnApplicationWantsToQuit()
        {
            isQuitting = true;
        }
        void OnApplicationQuit()
        {
            // Set here as well as by Application.quitting, so whichever of the two fires first
            // marks the flag.
            isQuitting = true;
            OnApplicationQuitEvent?.Invoke();
        }
        void OnApplicationPause(bool pauseStatus)
        {
            OnApplicationPauseEvent?.Invoke(pauseStatus);
        }
        void OnApplicationFocus(bool hasFocus)
        {
            OnApplicationFocusEvent?.Invoke(hasFocus);
        }
        
        void Update()
        {
            // Walking backwards lets a listener unsubscribe itself inside its callback without the
            // next listener being skipped; a listener added during the loop lands past the current
            // index and first runs on the next pass.
            for (int i = m_onUpdateListeners.Count - 1; i >= 0; --i)
            {
                m_onUpdateListeners[i].OnUpdate();
            }
        }
        void FixedUpdate()
        {
            for (int i = m_onFixedUpdateListeners.Count - 1; i >= 0; --i)
            {
                m_onFixedUpdateListeners[i].OnFixedUpdate();
            }
        }
        void LateUpdate()
        {
            for (int i = m_onLateUpdateListeners.Count - 1; i >= 0; --i)
            {
                m_onLateUpdateListeners[i].OnLateUpdate();
            }
        }
        public void SubscribeToUpdateLoop(IOnUpdateListener listener)
        {
            // The linear Contains check stops a second subscription from calling the same listener
            // twice per frame.
            if (!m_onUpdateListeners.Contains(listener))
            {
                m_onUpdateListeners.Add(listener);
            }
        }
        public void UnsubscribeFromUpdateLoop(IOnUpdateListener listener)
        {
            // Removing a listener that was never added is a no-op, because List.Remove just
            // returns false.
            m_onUpdateListeners.Remove(listener);
        }
        
        public void SubscribeToLateUpdateLoop(IOnLateUpdateListener listener)
        {
            if (!m_onLateUpdateListeners.Contains(listener))
            {
                m_onLateUpdateListeners.Add(listener);
            }
        }
        public void UnsubscribeFromLateUpdateLoop(IOnLateUpdateListener listener)
        {
            m_onLateUpdateListeners.Remove(listener);
        }
        
        public void SubscribeToFixedUpdateLoop(IOnFixedUpdateListener listener)
        {
            if (!m_onFixedUpdateListeners.Contains(listener))
            {
                m_onFixedUpdateListeners.Add(listener);
            }
        }
        public void UnsubscribeFromFixedUpdateLoop(IOnFixedUpdateListener listener)
        {
            m_onFixedUpdateListeners.Remove(listener);
        }
    }
}
