/*
 * Delivers BroadcastEvent values, with optional data, to handlers registered per event. Handlers
 * are kept per event in registration order. Send copies the list under the lock and calls each
 * handler outside it, catching and logging anything a handler throws so the remaining handlers
 * still run.
 */
using System;
using System.Collections.Generic;
using GARRAREX.Tech.Utils;

namespace GARRAREX.Tech.Utils
{
    /// <summary>
    /// What a broadcast is about.
    /// </summary>
    public enum BroadcastEvent
    {
        StatePushed,
        StatePopped,
        // The same broadcasts under the names the tutorials listen for (a state sends StatePushed as it enters,
        // StatePopped as it exits).
        StatePush = StatePushed,
        StatePop = StatePopped,
        /// <summary>
        /// OnPopped counts on from StatePop, so it takes the value after StatePopped and collides
        /// with neither alias.
        /// </summary>
        OnPopped,
        OnStatePopEnded,
        PanelPushed,
        PanelPopped,
        UIPanelPush,
        UIPanelPop,
        UserDataLoaded,
        UnitySave,
        ApplicationQuit,
        StateEvent
    }
}

namespace GARRAREX.Utils
{
    public delegate void BroadcastHandler(BroadcastEvent lEvent, Dictionary<string, object> lData, bool lLogTime);

    /// <summary>
    /// Sends events to the handlers registered for them, in the order they registered.
    /// </summary>
    [ServiceImplementation]
    public sealed class Broadcaster
    {
        private readonly object m_Lock = new object();
        private readonly Dictionary<BroadcastEvent, List<BroadcastHandler>> m_Handlers = new Dictionary<BroadcastEvent, List<BroadcastHandler>>();

        public void Register(BroadcastHandler lHandler, BroadcastEvent lEvent)
        {
            lock (m_Lock)
            {
                if (!m_Handlers.TryGetValue(lEvent, out List<BroadcastHandler> lList))
                {
                    m_Handlers[lEvent] = lList = new List<BroadcastHandler>();
                }
                // A handler already registered for this event is not added twice; delegates
                // compare equal when they have the same target and method.
                if (!lList.Contains(lHandler))
                {
                    lList.Add(lHandler);
                }
            }
        }

        public void Unregister(BroadcastHandler lHandler, BroadcastEvent lEvent)
        {
            lock (m_Lock)
            {
                if (m_Handlers.TryGetValue(lEvent, out List<BroadcastHandler> lList))
                {
                    // Removing an unknown handler, or removing from an unknown event, does
                    // nothing; an emptied list stays in the dictionary.
                    lList.Remove(lHandler);
                }
            }
        }

        /// <summary>
        /// Removes the handler from every event.
        /// </summary>
        public void Unregister(BroadcastHandler lHandler)
        {
            lock (m_Lock)
            {
                foreach (List<BroadcastHandler> lList in m_Handlers.Values)
                {
                    lList.Remove(lHandler);
                }
            }
        }

        public void Send(BroadcastEvent lEvent, Dictionary<string, object> lData = null, bool lLogTime = false)
        {
            BroadcastHandler[] lHandlers;
            lock (m_Lock)
            {
                if (!m_Handlers.TryGetValue(lEvent, out List<BroadcastHandler> lList) || lList.Count == 0)
                {
                    return;
                }
                // The copy lets handlers register or unregister during Send without changing the
                // current round, and no handler runs while the lock is held.
                lHandlers = lList.ToArray();
            }

            foreach (BroadcastHandler lHandler in lHandlers)
            {
                try
                {
                    // lData is shared by every handler of this send, and it is null when the
                    // caller passed none.
                    lHandler(lEvent, lData, lLogTime);
                }
                catch (Exception lException)
                {
                    // Only the message and stack trace are logged; the exception does not reach
                    // the sender.
                    LogService.LogError("Broadcaster : " + lEvent + " handler threw an Exception : " + lException.Message + "\n---\n" + lException.StackTrace);
                }
            }
        }

        /// <summary>
        /// Sends StateEvent with the name under "state_name".
        /// </summary>
        public void SendStateEvent(string lStateName)
        {
            Send(BroadcastEvent.StateEvent, new Dictionary<string, object> { { "state_name", lStateName } });
        }
    }
}
