/*
 * Runs Routine objects as Unity coroutines hosted on the MonoBehaviourEventsService behaviour,
 * which it reaches through a static service reference. The public helpers start, restart or stop
 * routines, and they return early while the application is quitting. Whatever owner is passed,
 * each routine is driven by a wrapper enumerator started on that one behaviour, so calling
 * StopAllCoroutines on it ends every routine, which is what unregistering from the service locator
 * does.
 */
using System.Collections;
using UnityEngine;

namespace GARRAREX.Coroutines
{
    public sealed class CoroutineService : IDependsOnServices, IOnServiceRegistered, IOnServiceUnregistered
    {
        private static ServiceReference<MonoBehaviourEventsService> m_monoBehaviourEventsService;
        private static bool m_isAvailable;
        
        #region IDependsOnServices
        /// <summary>
        /// Lists MonoBehaviourEventsService as the only dependency, because every coroutine here is
        /// started on its behaviour.
        /// </summary>
        System.Type[] IDependsOnServices.DependsOnServices { get => new[] { typeof(MonoBehaviourEventsService) }; }
        #endregion
        
        /// <summary>
        /// Does nothing while quitting or when the events service is absent, throws when given no
        /// routine, and starts the routine only when it is not already running.
        /// </summary>
        public static void StartIfNotRunning(ref Routine routine)
        {
            if(MonoBehaviourEventsService.IsQuitting || m_monoBehaviourEventsService.Exists==false)
                return;

            if (routine == null)
                throw new System.NullReferenceException("The target routine is null");
            
            if(!routine.IsRunning)
                StartRoutine_Internal(routine);
        }

        public static void StopAndClear(ref Routine routine)
        {
            if(MonoBehaviourEventsService.IsQuitting || routine == null)
                return;
            
            // Nulling the caller's variable through ref means that a later StartIfNotRunning on
            // the same variable throws instead of reviving the stopped routine.
            routine.Stop();
            routine = null;
        }

        public static void StopAndStart(ref Routine routine, IEnumerator enumerator, MonoBehaviour ownerBehaviour=null)
        {
            if(MonoBehaviourEventsService.IsQuitting)
                return;
            
            StopAndClear(ref routine);
            // The old routine is stopped before the new one starts, so the variable never ends up
            // tracking two live routines.
            routine = StartCoroutine(enumerator, ownerBehaviour);
        }

        public static Routine StartCoroutine(IEnumerator targetEnumerator, MonoBehaviour ownerBehaviour=null)
        {
            if(MonoBehaviourEventsService.IsQuitting)
                return null;

            MonoBehaviour coroutineHolder = m_monoBehaviourEventsService.Reference;
            if (ownerBehaviour != null)
                coroutineHolder = ownerBehaviour;

            // The owner, when given, is only handed to the Routine; StartRoutine_Internal still
            // hosts the coroutine on the service behaviour.
            Routine newRoutine = new Routine(targetEnumerator, coroutineHolder, ownerBehaviour != m_monoBehaviourEventsService.Reference);
            StartRoutine_Internal(newRoutine);

            return newRoutine;
        }

        private static void StartRoutine_Internal(Routine targetRoutine)
        {
            m_monoBehaviourEventsService.Reference.StartCoroutine(RunRoutineEnumerator(targetRoutine));
        }

        /// <summary>
        /// Wraps the routine's enumerator so pausing, stopping and validity are checked before each
        /// step, not only when the inner enumerator yields.
        /// </summary>
        private static IEnumerator RunRoutineEnumerator(Routine routine)
        {
            routine.Start();
            IEnumerator enumerator = routine.Enumerator;

            while (routine.IsRunning && !routine.IsStopped)
            {
                // A paused routine waits one frame per pass without advancing its enumerator.
                if (routine.IsPaused)
                {
                    yield return null;
                }
                else if (enumerator != null && routine.IsValid() && enumerator.MoveNext())
                {
                    yield return enumerator.Current;
                }
                else
                {
                    // A missing, exhausted or invalid enumerator ends the routine, and the loop
                    // condition is then re-checked.
                    routine.Finished();
                }
            }
        }

        public static void StopAllCoroutines()
        {
            if(m_monoBehaviourEventsService.Exists)
                m_monoBehaviourEventsService.Reference.StopAllCoroutines();
        }

        #region IOnServiceRegistered
        void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
        {
            m_isAvailable = true;
        }

        void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
        {
            StopAllCoroutines();
            m_isAvailable = false;
        }
        #endregion
    }
}
