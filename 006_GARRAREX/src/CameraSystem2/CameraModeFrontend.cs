/*
 * Drives the frontend camera: it snaps to a fixed framing on Start, tweens back to that framing on
 * each entry, and lets the player orbit with the mouse or two keyboard rotate actions. Keyboard
 * yaw is smoothed: KeyboardMovement sets a signed target speed from the active key, runs a
 * spring-damper over m_currentYaw and m_velocityYaw, and hands the result times delta time to
 * AdjustCameraYaw. m_enableCameraMovement gates the entry tween, the keyboard path and the
 * late-update movement step, and ResetMode switches it back on.
 */
using GARRAREX;
using Devices;
using UnityEngine;
using MovementSystem;

namespace CameraSystem2
{
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeFrontend : CameraMode
    {
        [Header("Mode Vars")]
        [ReadOnly] [SerializeField] private bool m_enableCameraMovement = true; 

        /// <summary>
        /// Fixed framing used by Start and OnEnter: yaw is forced to 180, and min and max clamps
        /// are equal, so distance, height and screen offset are pinned to single values.
        /// </summary>
        private CameraSetting m_startingSettings;

        private const float CameraKeyboardSensitivity = 0.5f;
        /// <summary>
        /// Given to Maths.Lerp3 with the player's keyboard orbit sensitivity clamped to 0..1. The
        /// result is the magnitude of the target yaw speed while a rotate key is held.
        /// </summary>
        public float KeyboardYawBaseSpeedMin = 5;
        public float KeyboardYawBaseSpeed = 15;
        public float KeyboardYawBaseSpeedMax = 25;

        [Range(0.05f, 0.5f)]
        public float DampingWhenKeysPressed = 0.1f;
        [Range(0.05f, 0.5f)]
        public float DampingWhenKeysReleased = 0.175f;
        private float m_targetYaw;
        private float m_currentYaw;
        private float m_velocityYaw;
        private float m_dampingYaw;
        private bool m_keysPressedThisFrame;

        DeviceFuzzyKey m_leftRamperKey;
        DeviceFuzzyKey m_rightRamperKey;


        private CameraModeFrontend() : base(eCameraModes.Frontend)
        {
            m_startingSettings = new CameraSetting();
            m_startingSettings.ForceYawAngle = 180f;
            m_startingSettings.ForceYawToAlign = true;
            m_startingSettings.MagnitudeClampsMin = 2.1f;
            m_startingSettings.MagnitudeClampsMax = 2.1f;
            m_startingSettings.HeightClampsMin = 0.9f;
            m_startingSettings.HeightClampsMax = 0.9f;
            m_startingSettings.OffsetScreenXClampsMin = 0;
            m_startingSettings.OffsetScreenXClampsMax = 0;
        }

        protected override void Awake()
        {
            base.Awake();
            m_leftRamperKey = this.gameObject.AddComponent<DeviceFuzzyKey>();
            // Left is set up with -1 and right with 1. KeyboardMovement multiplies each key's
            // Value straight into the target speed and adds no sign of its own.
            m_leftRamperKey.Init(DeviceKeyboardActions.CameraRotateLeft, -1, 0.05f);
            m_rightRamperKey = this.gameObject.AddComponent<DeviceFuzzyKey>();
            m_rightRamperKey.Init(DeviceKeyboardActions.CameraRotateRight, 1f, 0.05f);
        }


        protected override void Start()
        {
            base.Start();
            m_cameraBase.SnapTween(m_startingSettings);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            
            // Need to register these keys if we want them checked in DeviceKeyboard
            GARRAREX.Services.CameraManager.RegisterCameraKey(KeyCode.A);
            GARRAREX.Services.CameraManager.RegisterCameraKey(KeyCode.D);

            if (m_enableCameraMovement)
            {
                CameraSetting cam = m_cameraBase.TargetCameraSettings;

                // Copies the current target's horizontal screen offset into the framing, so the
                // tween changes yaw, distance and height but keeps the offset in effect. This also
                // rewrites m_startingSettings for later entries.
                m_startingSettings.OffsetScreenXClampsMin = cam.OffsetScreenXClampsMin;
                m_startingSettings.OffsetScreenXClampsMax = cam.OffsetScreenXClampsMax;

                m_cameraBase.StartTweenTimeBased(.75f, m_startingSettings);
            }

            m_cameraBase.SwapPhysicalCamera("CAM_U_FRONTEND", true);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void ResetMode()
        {
            m_enableCameraMovement = true;
        }


        public override void FixedUpdatePhysicsStepTick(float dt)
        {
            
        }

        public override void UpdateGameLogicStep(float dt)
        {
            if (GARRAREX.Services.CameraManager.KeyboardEnabled)
            {
                KeyboardMovement();
            }
        }

        public override void LateUpdateGameLogicStep(float dt)
        {
            // OnMousePress and OnMouseDrag still forward input while this is false. Only this
            // late-update movement step is skipped.
            if(m_enableCameraMovement)
            {
                MovementLateUpdateGameLogicStep(dt);
            }
        }

        public override CameraVirtual GetActiveVirtualCamera()
        {
            return m_virtualCamera;
        }

        public override void OnMousePress(bool pressed)
        {
            MovementOnMousePress(pressed);
        }

        public override void OnMouseDrag(Vector2 delta)
        {
            MovementOnMouseDrag(delta);
        }

        public void EnableCameraMovement(bool yes)
        {
            m_enableCameraMovement = yes;
        }

        public override bool GetModeIsImplementedFully()
        {
            return true;
        }

        private void KeyboardMovement()
        {
            if (m_enableCameraMovement)
            {
                float dt = Time.deltaTime;
                float sensitivity = Mathf.Clamp01(LifeSettings.KbdOrbitSensitivityMultiplier);
                m_keysPressedThisFrame = false;

                // Each branch needs the other key not to be pressed. Holding both keys therefore
                // takes neither branch, and the yaw eases back to zero. If both branches do run,
                // the right key's target wins because it is assigned last.
                if (m_leftRamperKey.Value != 0 && !m_rightRamperKey.Pressed)
                {
                    float yaw = Maths.Lerp3(KeyboardYawBaseSpeedMin, KeyboardYawBaseSpeed, KeyboardYawBaseSpeedMax, sensitivity);
                    m_targetYaw = m_leftRamperKey.Value * yaw;
                    m_dampingYaw = DampingWhenKeysPressed;
                    m_keysPressedThisFrame = true;
                }
                if (m_rightRamperKey.Value != 0 && !m_leftRamperKey.Pressed)
                {
                    float yaw = Maths.Lerp3(KeyboardYawBaseSpeedMin, KeyboardYawBaseSpeed, KeyboardYawBaseSpeedMax, sensitivity);
                    m_targetYaw = m_rightRamperKey.Value * yaw;
                    m_dampingYaw = DampingWhenKeysPressed;
                    m_keysPressedThisFrame = true;
                }

                if (!m_keysPressedThisFrame)
                {
                    m_dampingYaw = DampingWhenKeysReleased;
                    m_targetYaw = 0f;
                }

                Maths.SimpleSpringDamperExact(ref m_currentYaw, ref m_velocityYaw, m_targetYaw, m_dampingYaw, Time.deltaTime);

                // The smoothed value is a rate, so it is scaled by delta time. Example: if Lerp3
                // gives 15 and the left key's Value is -1, the target is -15; once the spring
                // reaches it at 60 frames per second, each frame adds about -0.25 to the yaw.
                AdjustCameraYaw(m_currentYaw * dt);
            }
        }
    }
}
