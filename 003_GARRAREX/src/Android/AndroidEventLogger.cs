/*
 * Forwards four broadcast events (panel push and pop, state push and pop) to a static Log method
 * of a Java class, passing the event name and its data flattened into one string.
 * RegisterForBroadcastEvents hooks SendEventToAndroid into the Broadcaster, and each delivery is
 * also echoed to LogService.
 */
using System.Collections.Generic;
using System.Text;
using GARRAREX.Tech.Utils;
using GARRAREX.Utils;
using UnityEngine;

namespace GARRAREX.Android
{
    [ServiceImplementation]
    public class AndroidEventLogger 
    {
        private const string EventLoggerClassPath = "com.teltezo.game.events.EventsLogger";
        private const string EventLoggerLogFunction = "Log";
        
        private readonly AndroidJavaClass EventLogger;
        private ServiceReference<Broadcaster> m_broadcasterServiceRef;
        
        /// <summary>
        /// Must run once m_broadcasterServiceRef can resolve its Broadcaster, since each Register
        /// call goes through Reference.
        /// </summary>
        public void RegisterForBroadcastEvents()
        {
            m_broadcasterServiceRef.Reference.Register(SendEventToAndroid, BroadcastEvent.PanelPushed);
            m_broadcasterServiceRef.Reference.Register(SendEventToAndroid, BroadcastEvent.PanelPopped);
            m_broadcasterServiceRef.Reference.Register(SendEventToAndroid, BroadcastEvent.StatePushed);
            m_broadcasterServiceRef.Reference.Register(SendEventToAndroid, BroadcastEvent.StatePopped);
        }
        
        private void SendEventToAndroid(BroadcastEvent e, Dictionary<string, object> data, bool logTime = false)
        {
            LogService.Log("Broadcast", "Did Receive: " + e);
             
            // With logTime set, a missing dictionary is created so the local wall-clock time can
            // be stored under "time"; when the caller passes a dictionary, that dictionary itself
            // gets the entry.
            if(logTime)
            {
                if (data == null)
                    data = new Dictionary<string, object>();
                data["time"] = System.DateTime.Now.ToString("T");
            }
            
            // Builds bracketed key/value text rather than strict JSON, using each value's
            // ToString: {"a": 1, "b": true} becomes "{ [a : 1]  [b : True] }", and null data gives
            // "{}".
            StringBuilder jsonBuilder = new StringBuilder("{", 100);
            if (data != null)
            {
                foreach( var entry in data)
                {
                    jsonBuilder.AppendFormat(" [{0} : {1}] ", entry.Key, entry.Value);
                }
            }
            jsonBuilder.Append("}");
            
            // The null-conditional call skips the Java call when EventLogger holds no class.
            EventLogger?.CallStatic(EventLoggerLogFunction, e.ToString(), jsonBuilder.ToString());
        }
        
    }
}
