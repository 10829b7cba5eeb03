/*
 * Abstract base for the input sources that feed a Movement. The virtual defaults report no stick,
 * walk or strafe input and do nothing per tick, and Start notifies the Movement's startup
 * coordinator. UpdateUsage sends one usage event the first time either stick leaves zero. It then
 * stays silent until ResetUsage clears the flag, and subclasses supply the actual SendUsage.
 */
namespace MovementSystem
{
    using UnityEngine;

    [RequireComponent(typeof(Movement))]
    [DisallowMultipleComponent]
    public abstract class MovementController : MonoBehaviour
    {
        void Start()
        {
            var movement = GetComponent<Movement>();
            movement.StartupCoordinator.NotifyStarted();
        }

        //------------------------------------------------------------------------------

        public virtual void Init()
        {
        }

        public virtual void TickOncePerFrame(float deltaTime)
        {
        }

        public virtual Vector3 GetStickLeft()
        {
            return Vector3.zero;
        }

        public virtual Vector3 GetStickRight()
        {
            return Vector3.zero;
        }

        public virtual bool GetWalk()
        {
            return false;
        }

        public virtual bool GetStrafe()
        {
            return false;
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public void ResetUsage()
        {
            m_usageSent = false;
        }

        public virtual void UpdateUsage()
        {
            // Send tracking details... do once whilst player is still to prevent spamming
            if (!m_usageSent)
            {
                // Unity's Vector3 equality is approximate, so stick drift smaller than about 1e-5
                // still counts as zero and sends nothing.
                if (GetStickLeft() != Vector3.zero || GetStickRight() != Vector3.zero)
                {
                    SendUsage();
                    // Set only after sending, so exactly one event goes out per ResetUsage.
                    m_usageSent = true;
                }
            }
        }

        protected abstract void SendUsage();

        protected bool m_usageSent;
    }
}
