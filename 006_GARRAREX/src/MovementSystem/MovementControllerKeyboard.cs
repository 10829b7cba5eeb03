using UnityEngine;
using GARRAREX;
using GARRAREX.Tech;


namespace MovementSystem
{
    /// <summary>
    /// Builds a smoothed left stick from four keyboard actions: x comes from the rotate keys and y
    /// from the forward and backward keys. The right stick is only ever set to zero, in Init and
    /// OnEnable, so it always reads zero.
    /// </summary>
    public sealed class MovementControllerKeyboard : MovementController
    {
        // This is a new implementation of the keyboard control system for the player's movement.
        // It provides a more natural feel for looking around and moving forward and backward.

        // The following tuning parameters control how the player's movement changes when controlled by the keyboard.
        // The user inputs will be scaled (internally) according to the values here.
        // This is what you should play with if you need to change the how the play moves.
        #region Tuning Parameters
        [Range(0.05f, 0.5f)]
        public float DampingWhenKeysPressed = 0.1f;                             // Might as well expose this one, as I don't seem to get any opinion on it.
        [Range(0.05f, 0.5f)]
        public float DampingWhenKeysReleased = 0.175f;                          // Keeps a nice steady release.
        public float KeyboardYawBaseSpeedMin = 5.0f;                           // Tweek these to adjust speed.
        public float KeyboardYawBaseSpeed = 15.0f;                              // Tweek these to adjust speed.
        public float KeyboardYawBaseSpeedMax = 25.0f;                           // Tweek these to adjust speed.
        public float KeyboardVelocityBaseSpeedMin = 5.0f;                       // Tweek these to adjust speed.
        public float KeyboardVelocityBaseSpeed = 15.0f;                         // Tweek these to adjust speed.
        public float KeyboardVelocityBaseSpeedMax = 25.0f;                      // Tweek these to adjust speed.
        #endregion

        // You should be able to leave these well alone.
        #region Internal State
        private Vector2 m_currentStickLeft;                                     // Those are the final results, you should not need to touch these.
        private Vector2 m_currentStickRight;

        private float m_targetYaw;                                                  // These are the required target values and are non-linear.
        private float m_currentYaw;                                                 // These are the actual results, that are smoothly driven to the required values.
        private float m_velocityYaw;                                                // These are consumed and updated with the above values.
        private float m_dampingYaw;                                                 // This controls the smoothness of the values.
        /// <summary>
        /// Set by ProcessLRKeys on every tick. When it is false, the slower release damping is used
        /// and the target goes back to zero.
        /// </summary>
        private bool m_yawKeysPressedThisFrame;

        private float m_targetVelocity;                                             // These are the required target values and are non-linear.
        private float m_currentVelocity;                                            // These are the actual results, that are smoothly driven to the required values.
        private float m_velocityVelocity;                                           // These are consumed and updated with the above values.
        private float m_dampingVelocity;                                            // This controls the smoothness of the values.
        /// <summary>
        /// Same role as m_yawKeysPressedThisFrame, but for the forward and backward axis.
        /// </summary>
        private bool m_velocityKeysPressedThisFrame;

        private bool m_walkToggle;                                                  // This is the toggle behaviour for walking or running.

        private Devices.DeviceFuzzyKey m_leftRamperKey;                           // Define the left key
        private Devices.DeviceFuzzyKey m_rightRamperKey;                          // Define the right key
        private Devices.DeviceFuzzyKey m_forwardRamperKey;                        // Define the forward key
        private Devices.DeviceFuzzyKey m_backwardsRamperKey;                      // Define the backward key
        #endregion


        /// <summary>
        /// Each call adds four more DeviceFuzzyKey components to this GameObject.
        /// </summary>
        public override void Init()
        {
            m_leftRamperKey = gameObject.AddComponent<Devices.DeviceFuzzyKey>();
            DebugAssert.IsNotNull( m_leftRamperKey, "m_leftRamperKey == null" );
            // Left and backwards pass -1, and right and forwards pass +1. The paired keys
            // therefore drive one axis with opposite signs.
            m_leftRamperKey.Init( Devices.DeviceKeyboardActions.PlayerRotateLeft, -1.0f, 1.35f ); // Both of these keys have the same period of return to a zero value, hence same param for both keys.
            m_rightRamperKey = gameObject.AddComponent<Devices.DeviceFuzzyKey>();
            DebugAssert.IsNotNull( m_rightRamperKey, "m_rightRamperKey == null" );
            m_rightRamperKey.Init( Devices.DeviceKeyboardActions.PlayerRotateRight, 1.0f, 1.35f ); // Both of these keys have the same period of return to a zero value, hence same param for both keys.

            m_forwardRamperKey = gameObject.AddComponent<Devices.DeviceFuzzyKey>();
            DebugAssert.IsNotNull( m_forwardRamperKey, "m_forwardRamperKey == null" );
            m_forwardRamperKey.Init( Devices.DeviceKeyboardActions.PlayerForwards, 1.0f, 1.35f );
            m_backwardsRamperKey = gameObject.AddComponent<Devices.DeviceFuzzyKey>();
            DebugAssert.IsNotNull( m_backwardsRamperKey, "m_backwardsRamperKey == null" );
            m_backwardsRamperKey.Init( Devices.DeviceKeyboardActions.PlayerBackwards, -1.0f, 1.35f );

            m_currentStickLeft = Vector2.zero;
            m_currentStickRight = Vector2.zero;
            m_targetYaw = 0.0f;
            m_currentYaw = 0.0f;
            m_velocityYaw = 0.0f;
            m_dampingYaw = 0.0f;
            m_yawKeysPressedThisFrame = false;
            m_targetVelocity = 0.0f;
            m_currentVelocity = 0.0f;
            m_velocityVelocity = 0.0f;
            m_dampingVelocity = 0.0f;
            m_velocityKeysPressedThisFrame = false;

            // The starting walk mode comes from configuration. OnEnable leaves it alone, so the
            // toggle survives a disable and enable.
            m_walkToggle = Movement.Configuration.GetConfig().defaultToWalk;
        }


        /// <summary>
        /// Resets the springs so a re-enabled controller starts from rest and does not carry on
        /// with stale velocities. The keys and the walk toggle are not touched.
        /// </summary>
        public void OnEnable()
        {
            m_currentStickLeft = Vector2.zero;
            m_currentStickRight = Vector2.zero;

            m_targetYaw = 0.0f;
            m_currentYaw = 0.0f;
            m_velocityYaw = 0.0f;
            m_dampingYaw = 0.0f;
            m_yawKeysPressedThisFrame = false;

            m_targetVelocity = 0.0f;
            m_currentVelocity = 0.0f;
            m_velocityVelocity = 0.0f;
            m_dampingVelocity = 0.0f;
            m_velocityKeysPressedThisFrame = false;
        }


        public override Vector3 GetStickLeft() => new Vector3( m_currentStickLeft.x, 0.0f, m_currentStickLeft.y );


        public override Vector3 GetStickRight() => new Vector3( m_currentStickRight.x, 0.0f, m_currentStickRight.y );


        /// <summary>
        /// Both axes must be updated before they are combined into the stick.
        /// </summary>
        public override void Tick( float deltaTime )
        {
            ProcessLRKeys( deltaTime );
            ProcessFBKeys( deltaTime );

            m_currentStickLeft = new Vector2( m_currentYaw, m_currentVelocity );
            float matMagnitude = m_currentStickLeft.magnitude;
            // The zero case is kept apart so a zero vector is never normalized.
            if( matMagnitude > 0.0f )
            {
                float t = matMagnitude;
                // Caps the length at 1 so diagonals are not faster. For example, yaw 1 and
                // velocity 1 give length 1.414, which becomes (0.707, 0.707).
                m_currentStickLeft = m_currentStickLeft.normalized * Mathf.Clamp01( t );
            }
            else
            {
                m_currentStickLeft = Vector2.zero;
            }
        }


        /// <summary>
        /// Uses IsOneShot on PlayerRun so that a held key does not keep flipping the walk mode.
        /// </summary>
        public override void TickOncePerFrame( float deltaTime )
        {
            if( Services.DeviceKeyboardInputManager.IsOneShot( Devices.DeviceKeyboardActions.PlayerRun ) )
            {
                m_walkToggle = !m_walkToggle;
            }
        }


        public override bool GetWalk() => m_walkToggle;


        /// <summary>
        /// Reads Space directly rather than through a keyboard action, so remapping actions does
        /// not move strafe.
        /// </summary>
        public override bool GetStrafe() => Input.GetKey( KeyCode.Space );

        #region Internal Methods

        /// <summary>
        /// Picks the yaw target and damping for this tick, then steps the yaw spring once. The
        /// sensitivity is clamped to 0..1 before it is used as the Lerp3 parameter.
        /// </summary>
        private void ProcessLRKeys( float deltaTime )
        {
            float sensitivityMultiplier = Mathf.Clamp01( LifeSettings.KbdOrbitSensitivityMultiplier ); // The sensitivity slider allows for multiplying the base for the keys.

            // We have two keys that act on the same value, but with opposite sign. Only allow one at a time, last one pressed takes control, but always to the fullest extent.
            m_yawKeysPressedThisFrame = false;
            m_targetYaw = 0.0f;
            // Each branch needs the opposite key not to be pressed. If both branches pass in one
            // tick, the right key is written last and wins.
            if( m_leftRamperKey.Value != 0.0f && m_rightRamperKey.Pressed == false )
            {
                float base_speed = Maths.Lerp3( KeyboardYawBaseSpeedMin, KeyboardYawBaseSpeed, KeyboardYawBaseSpeedMax, sensitivityMultiplier );
                m_targetYaw = m_leftRamperKey.Value;
                m_dampingYaw = DampingWhenKeysPressed;
                m_yawKeysPressedThisFrame = true;

                m_rightRamperKey.Reset(); // Makes the key behave as a button after it has reached full extent, therefore frees up the other key to take control.
            }
            if( m_rightRamperKey.Value != 0.0f && m_leftRamperKey.Pressed == false )
            {
                float base_speed = Maths.Lerp3( KeyboardYawBaseSpeedMin, KeyboardYawBaseSpeed, KeyboardYawBaseSpeedMax, sensitivityMultiplier );
                m_targetYaw = m_rightRamperKey.Value;
                m_dampingYaw = DampingWhenKeysPressed;
                m_yawKeysPressedThisFrame = true;

                m_leftRamperKey.Reset(); // Makes the key behave as a button after it has reached full extent, therefore frees up the other key to take control.
            }
            // Release uses its own damping (0.175 by default, against 0.1 while pressed), so
            // letting go eases out more slowly than pressing eases in.
            if( m_yawKeysPressedThisFrame == false )
            {
                // Dampen to zero when keys are released.
                m_dampingYaw = DampingWhenKeysReleased;
                m_targetYaw = 0.0f;
            }
            // All four spring inputs go through ClampNearZero with the same 0.005 threshold before
            // the step.
            m_currentYaw = Maths.ClampNearZero( m_currentYaw, 0.005f );
            m_targetYaw = Maths.ClampNearZero( m_targetYaw, 0.005f );
            m_velocityYaw = Maths.ClampNearZero( m_velocityYaw, 0.005f );
            m_dampingYaw = Maths.ClampNearZero( m_dampingYaw, 0.005f );
            // Updates m_currentYaw and m_velocityYaw in place. Their values carry over between
            // ticks.
            Maths.SimpleSpringDamperNoOvershoot( ref m_currentYaw, ref m_velocityYaw, m_targetYaw, m_dampingYaw, deltaTime );
        }

        /// <summary>
        /// Mirrors ProcessLRKeys for the forward and backward axis. If both branches pass in one
        /// tick, the backwards key is written last and wins.
        /// </summary>
        private void ProcessFBKeys( float deltaTime )
        {
            float sensitivityMultiplier = Mathf.Clamp01( LifeSettings.KbdOrbitSensitivityMultiplier ); // The sensitivity slider allows for multiplying the base for the keys.

            // We have two keys that act on the same value, but with opposite sign. Only allow one at a time, last one pressed takes control, but always to the fullest extent.
            m_velocityKeysPressedThisFrame = false;
            m_targetVelocity = 0.0f;
            if( m_forwardRamperKey.Value != 0.0f && m_backwardsRamperKey.Pressed == false )
            {
                float base_speed = Maths.Lerp3( KeyboardVelocityBaseSpeedMin, KeyboardVelocityBaseSpeed, KeyboardVelocityBaseSpeedMax, sensitivityMultiplier );
                m_targetVelocity = m_forwardRamperKey.Value;
                m_dampingVelocity = DampingWhenKeysPressed;
                m_velocityKeysPressedThisFrame = true;

                m_backwardsRamperKey.Reset(); // Makes the key behave as a button after it has reached full extent, therefore frees up the other key to take control.
            }
            if( m_backwardsRamperKey.Value != 0.0f && m_forwardRamperKey.Pressed == false )
            {
                float base_speed = Maths.Lerp3( KeyboardVelocityBaseSpeedMin, KeyboardVelocityBaseSpeed, KeyboardVelocityBaseSpeedMax, sensitivityMultiplier );
                m_targetVelocity = m_backwardsRamperKey.Value;
                m_dampingVelocity = DampingWhenKeysPressed;
                m_velocityKeysPressedThisFrame = true;

                m_forwardRamperKey.Reset(); // Makes the key behave as a button after it has reached full extent, therefore frees up the other key to take control.
            }
            if( m_velocityKeysPressedThisFrame == false )
            {
                // Dampen to zero when keys are released.
                m_dampingVelocity = DampingWhenKeysReleased;
                m_targetVelocity = 0.0f;
            }
            m_currentVelocity = Maths.ClampNearZero( m_currentVelocity, 0.005f );
            m_targetVelocity = Maths.ClampNearZero( m_targetVelocity, 0.005f );
            m_velocityVelocity = Maths.ClampNearZero( m_velocityVelocity, 0.005f );
            m_dampingVelocity = Maths.ClampNearZero( m_dampingVelocity, 0.005f );
            Maths.SimpleSpringDamperNoOvershoot( ref m_currentVelocity, ref m_velocityVelocity, m_targetVelocity, m_dampingVelocity, deltaTime );
        }


        /// <summary>
        /// Reports "wasd" as the navigation method for this controller.
        /// </summary>
        protected override void SendUsage( )
        {
            Services.LifeClient.AddSceneNavigationMethod( "wasd" );
        }

        #endregion
    }
}
