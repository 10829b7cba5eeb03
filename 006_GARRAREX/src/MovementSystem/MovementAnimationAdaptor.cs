/*
 * Keeps a smoothed animation speed and a three-value locomotion state for the sibling Movement
 * component. Start builds a table from each state to its virtual Play method, runs the Initialise
 * hook, then tells the Movement's startup coordinator that this component has started.
 * SetTargetSpeed stores a target, and Update moves the current speed toward it every frame with a
 * spring-damper. SetState calls the matching Play method, passing the current speed, only when the
 * state actually changes. Subclasses override Initialise and the Play methods to drive real
 * animation, and read back the eased value through GetCurrentSpeed.
 */
namespace MovementSystem
{
    using System;
    using System.Collections.Generic;
    using GARRAREX;
    using UnityEngine;

    [RequireComponent(typeof(Movement))]
    [DisallowMultipleComponent]
    public class MovementAnimationAdaptor : MonoBehaviour
    {
        public enum States : byte
        {
            Idle = 0,
            Walk,
            Run,
        }

        /// <summary>
        /// Upper bound that only the assertions in SetTargetSpeed and GetCurrentSpeed check; no
        /// code clamps speeds to it.
        /// </summary>
        const float SANITY_SPEED_MAX = 2.0f;

        /// <summary>
        /// Filled in Start, so calling SetState before Start runs would index a null dictionary.
        /// </summary>
        private Dictionary<States, Action<float>> m_stateFunctions;
        private States m_state;

        /// <summary>
        /// Passed as the damping parameter to the spring-damper in Update.
        /// </summary>
        [Range(0.05f, 0.5f)] public float AnimationDampingSpeed = 0.1f;

        private bool m_instant;
        private float m_currentSpeed;

        private float m_targetSpeed;
        /// <summary>
        /// Velocity state for the spring-damper, carried between frames by ref; it is left
        /// unchanged when a snap overwrites the current speed.
        /// </summary>
        private float m_targetSpeedVelocity;

        void Start()
        {
            m_stateFunctions = new Dictionary<States, Action<float>>
            {
                { States.Idle, PlayIdleAnimation },
                { States.Walk, PlayWalkAnimation },
                { States.Run,  PlayRunAnimation  },
            };

            // Runs after the state table exists and before the coordinator is notified, so
            // subclass setup is finished by the time the startup is reported.
            Initialise();

            var movement = GetComponent<Movement>();
            movement.StartupCoordinator.NotifyStarted();
        }

        //------------------------------------------------------------------------------------

        public virtual void Initialise()
        {
        }

        public virtual void PlayIdleAnimation(float targetSpeed)
        {
            m_state = States.Idle;
        }

        public virtual void PlayWalkAnimation(float targetSpeed)
        {
            m_state = States.Idle;
        }

        public virtual void PlayRunAnimation(float targetSpeed)
        {
            m_state = States.Idle;
        }

        public virtual void SetTargetSpeed(float newSpeed, bool snap)
        {
            // NaN fails every comparison, so it would trip the range assertion and then spread
            // through the damper; it is treated as zero instead.
            if (float.IsNaN(newSpeed))
            {
                newSpeed = 0.0f;
            }

            newSpeed = Maths.ClampNearZero(newSpeed);
            DebugAssert.Assert(newSpeed >= 0.0f && newSpeed <= SANITY_SPEED_MAX, "newSpeed : {0}", newSpeed);

            // A snap also copies the value into the current speed, so the next GetCurrentSpeed
            // returns it at once instead of easing toward it.
            if (snap)
            {
                m_currentSpeed = newSpeed;
            }

            m_targetSpeed = newSpeed;
        }

        public virtual float GetCurrentSpeed()
        {
            DebugAssert.Assert(m_currentSpeed >= 0.0f && m_currentSpeed <= SANITY_SPEED_MAX, "CurrentSpeed : {0}", m_currentSpeed);
            return m_currentSpeed;
        }

        //------------------------------------------------------------------------------------

        protected void Update()
        {
            if (m_instant)
            {
                m_currentSpeed = m_targetSpeed;
            }
            else
            {
                // Eases the current speed toward the target by this frame's Time.deltaTime,
                // updating the stored velocity for the next frame.
                Maths.SimpleSpringDamperExact(ref m_currentSpeed, ref m_targetSpeedVelocity, m_targetSpeed, AnimationDampingSpeed, Time.deltaTime);
            }
        }

        /// <summary>
        /// Example: a velocity of 3 against a maximum of 4 gives 0.75, a velocity of 6 gives 1.5
        /// clamped to 1, and a negative velocity clamps to 0.
        /// </summary>
        public static float CalculateNormalisedSpeed(float currentVelocity, float velocityMax)
        {
            DebugAssert.Assert(velocityMax > 0.0f, "velocityMax : {0}", velocityMax);
            return Mathf.Clamp01(currentVelocity / velocityMax);
        }

        //------------------------------------------------------------------------------------

        protected void SetState(States newState)
        {
            // Re-entering the current state does nothing. The field is assigned after the Play
            // call, so it ends as newState whatever the Play method wrote to it.
            if (m_state != newState)
            {
                m_stateFunctions[newState].Invoke(m_currentSpeed);
                m_state = newState;
            }
        }

        public States GetState()
        {
            return m_state;
        }
    }
}
