/*
 * Keeps one shared instance per type behind a single process-wide locator and tells instances when
 * they can start. RegisterInstance stores the instance and queues it, then AnnounceReadyServices
 * moves each queued instance whose declared dependencies are all registered into the announced set
 * and calls its registration callback outside the lock. Unregistering removes the mapping and
 * drops the instance from both sets. It calls the unregistration callback only for an instance
 * that had been announced. Lookups fall back from the exact type to any registered instance
 * assignable to it.
 */
using System;
using System.Collections.Generic;

namespace GARRAREX
{
    /// <summary>
    /// The registry of the game's shared services, one instance per type. A service that names
    /// services it depends on is told it is registered only once all of them are.
    /// </summary>
    public sealed class ServiceLocator
    {
        private static readonly ServiceLocator s_Instance = new ServiceLocator();

        private readonly object m_Lock = new object();
        private readonly Dictionary<Type, object> m_Services = new Dictionary<Type, object>();
        /// <summary>
        /// Registered instances not yet told they are registered, in the order they were
        /// registered.
        /// </summary>
        private readonly List<object> m_WaitingForDependencies = new List<object>();
        /// <summary>
        /// Instances whose registration callback has been queued; decides whether an unregistration
        /// callback is due.
        /// </summary>
        private readonly HashSet<object> m_Announced = new HashSet<object>();

        public static ServiceLocator Instance => s_Instance;

        /// <summary>
        /// Registers the instance under T; an instance already registered under T is replaced.
        /// </summary>
        public void RegisterInstance<T>(T lInstance) where T : class
        {
            if (lInstance == null)
            {
                LogService.LogWarning("ServiceLocator: RegisterInstance of a null " + typeof(T).Name);
                return;
            }

            lock (m_Lock)
            {
                // Indexer assignment replaces an instance already under the same type instead of
                // throwing as Add would.
                m_Services[typeof(T)] = lInstance;
                m_WaitingForDependencies.Add(lInstance);
            }

            // Runs after every registration because a new service can complete the dependencies of
            // services already waiting.
            AnnounceReadyServices();
        }

        public void UnregisterInstance<T>() where T : class
        {
            object lInstance;
            lock (m_Lock)
            {
                if (!m_Services.TryGetValue(typeof(T), out lInstance))
                {
                    return;
                }
                m_Services.Remove(typeof(T));
            }

            Unregistered(lInstance);
        }

        /// <summary>
        /// Removes the instance under whatever type it was registered.
        /// </summary>
        public void UnregisterInstance<T>(T lInstance) where T : class
        {
            if (lInstance == null)
            {
                return;
            }

            bool lFound = false;
            lock (m_Lock)
            {
                foreach (KeyValuePair<Type, object> lPair in m_Services)
                {
                    // Matched by reference, so an equal but distinct object is not removed.
                    if (ReferenceEquals(lPair.Value, lInstance))
                    {
                        m_Services.Remove(lPair.Key);
                        lFound = true;
                        // Leaving the loop right after Remove means the enumerator is never
                        // advanced over the changed dictionary, which would throw.
                        break;
                    }
                }
            }

            if (lFound)
            {
                Unregistered(lInstance);
            }
        }

        public bool HasService<T>() where T : class
        {
            // Also true for a service registered under a derived or implementing type, through
            // GetInstance's fallback scan.
            return GetInstance<T>() != null;
        }

        /// <summary>
        /// The instance registered under T, else the first registered instance that is a T, else null.
        /// </summary>
        public T GetInstance<T>() where T : class
        {
            lock (m_Lock)
            {
                if (m_Services.TryGetValue(typeof(T), out object lInstance))
                {
                    return lInstance as T;
                }

                // The fallback scan follows the dictionary's enumeration order. When several
                // instances are assignable to T, which one comes back is not tied to registration
                // order.
                foreach (object lService in m_Services.Values)
                {
                    if (lService is T lTyped)
                    {
                        return lTyped;
                    }
                }
            }

            return null;
        }

        private bool IsRegistered(Type lType)
        {
            if (m_Services.ContainsKey(lType))
            {
                return true;
            }

            // A dependency counts as met once some instance is registered for it, even one still
            // waiting on its own dependencies.
            foreach (object lService in m_Services.Values)
            {
                if (lType.IsInstanceOfType(lService))
                {
                    return true;
                }
            }

            return false;
        }

        private void AnnounceReadyServices()
        {
            var lReady = new List<object>();
            lock (m_Lock)
            {
                for (int i = 0; i < m_WaitingForDependencies.Count; ++i)
                {
                    object lService = m_WaitingForDependencies[i];
                    bool lDependenciesMet = true;
                    // A service that does not implement IDependsOnServices, or that returns null,
                    // is ready at once.
                    if (lService is IDependsOnServices lDependent && lDependent.DependsOnServices != null)
                    {
                        foreach (Type lDependency in lDependent.DependsOnServices)
                        {
                            if (!IsRegistered(lDependency))
                            {
                                lDependenciesMet = false;
                                break;
                            }
                        }
                    }

                    if (lDependenciesMet)
                    {
                        lReady.Add(lService);
                        m_Announced.Add(lService);
                        // The post-decrement keeps i on the same slot after removal, so the next
                        // waiting service is not skipped.
                        m_WaitingForDependencies.RemoveAt(i--);
                    }
                }
            }

            // Callbacks run after the lock is released and the waiting list is updated. A callback
            // that registers or unregisters services therefore cannot change the list while it is
            // being walked.
            foreach (object lService in lReady)
            {
                (lService as IOnServiceRegistered)?.OnRegisteredOnServiceLocator(this);
            }
        }

        private void Unregistered(object lInstance)
        {
            bool lWasAnnounced;
            lock (m_Lock)
            {
                m_WaitingForDependencies.Remove(lInstance);
                lWasAnnounced = m_Announced.Remove(lInstance);
            }

            // A service removed while still waiting for its dependencies is dropped without any
            // callback.
            if (lWasAnnounced)
            {
                (lInstance as IOnServiceUnregistered)?.OnUnregisteredFromServiceLocator(this);
            }
        }
    }

    /// <summary>
    /// A service that needs other services before it can start.
    /// </summary>
    public interface IDependsOnServices
    {
        Type[] DependsOnServices { get; }
    }

    /// <summary>
    /// Told when the service is registered and all it depends on is there.
    /// </summary>
    public interface IOnServiceRegistered
    {
        void OnRegisteredOnServiceLocator(ServiceLocator serviceLocator);
    }

    public interface IOnServiceUnregistered
    {
        void OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator);
    }

    /// <summary>
    /// Called each frame by MonoBehaviourEventsService once subscribed.
    /// </summary>
    public interface IOnUpdateListener
    {
        void OnUpdate();
    }

    public interface IOnLateUpdateListener
    {
        void OnLateUpdate();
    }

    public interface IOnFixedUpdateListener
    {
        void OnFixedUpdate();
    }
}
