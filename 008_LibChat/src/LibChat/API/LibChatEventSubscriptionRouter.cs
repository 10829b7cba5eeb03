namespace LibChat.API
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Routes library events to the handlers subscribed to their type. Static, so every part of
    /// the library and the host share one router.
    /// </summary>
    public static class LibChatEventSubscriptionRouter
    {
        private static readonly Dictionary<Type, List<Delegate>> m_Subscribers = new Dictionary<Type, List<Delegate>>();

        public static void Subscribe<T>(Action<T> handler)
        {
            lock (m_Subscribers)
            {
                if (!m_Subscribers.TryGetValue(typeof(T), out var handlers))
                {
                    handlers = new List<Delegate>();
                    m_Subscribers.Add(typeof(T), handlers);
                }

                handlers.Add(handler);
            }
        }

        public static void Unsubscribe<T>(Action<T> handler)
        {
            lock (m_Subscribers)
            {
                if (m_Subscribers.TryGetValue(typeof(T), out var handlers))
                {
                    handlers.Remove(handler);
                }
            }
        }

        /// <summary>
        /// Calls each handler subscribed to the event's own type, in subscription order. A handler
        /// that throws is logged and does not stop the others.
        /// </summary>
        public static void TriggerEvent<T>(T e)
        {
            Delegate[] handlers;
            lock (m_Subscribers)
            {
                if (e == null || !m_Subscribers.TryGetValue(e.GetType(), out var list))
                {
                    return;
                }

                handlers = list.ToArray();
            }

            foreach (var handler in handlers)
            {
                try
                {
                    handler.DynamicInvoke(e);
                }
                catch (Exception exception)
                {
                    Logging.LogStaticMessage(Logging.LogLevel.Error, $"Event handler for {e.GetType().Name} failed: {exception.InnerException?.Message ?? exception.Message}", true);
                }
            }
        }
    }
}
