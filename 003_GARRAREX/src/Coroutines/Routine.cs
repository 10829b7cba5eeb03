using System.Collections;
using UnityEngine;

namespace GARRAREX.Coroutines
{
    /// <summary>
    /// A coroutine run by CoroutineService: it can be paused, resumed and stopped, and it ends
    /// early once its owner behaviour is gone. A coroutine that yields it waits until it has
    /// finished or been stopped.
    /// </summary>
    public sealed class Routine : CustomYieldInstruction
    {
        private readonly IEnumerator m_Enumerator;
        private readonly MonoBehaviour m_Owner;
        private readonly bool m_HasOwner;

        public Routine(IEnumerator lEnumerator, MonoBehaviour lOwner, bool lHasOwner)
        {
            m_Enumerator = lEnumerator;
            m_Owner = lOwner;
            m_HasOwner = lHasOwner;
        }

        public IEnumerator Enumerator => m_Enumerator;

        public bool IsRunning { get; private set; }

        public bool IsPaused { get; private set; }

        public bool IsStopped { get; private set; }

        public bool IsFinished { get; private set; }

        public override bool keepWaiting => !IsFinished && !IsStopped;

        /// <summary>
        /// False once an owner was given and it has been destroyed or disabled.
        /// </summary>
        public bool IsValid()
        {
            return !m_HasOwner || (m_Owner != null && m_Owner.isActiveAndEnabled);
        }

        public void Start()
        {
            IsRunning = true;
            IsStopped = false;
            IsFinished = false;
        }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }

        public void Stop()
        {
            IsStopped = true;
            IsRunning = false;
        }

        public void Finished()
        {
            IsFinished = true;
            IsRunning = false;
        }
    }
}
