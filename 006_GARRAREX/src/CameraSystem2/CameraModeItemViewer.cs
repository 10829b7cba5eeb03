/*
 * Item-viewer camera mode. On entry it aligns smoothly to the front of the target and picks the
 * physical camera that matches the camera base's type. While active it orbits with mouse and
 * keyboard input. The mouse-driven movement helper is stepped in FixedUpdatePhysicsStepTick rather
 * than in the late update. The keyboard path uses the same spring-damped yaw as the frontend mode,
 * with no separate movement switch. It runs whenever the camera manager has keyboard input
 * enabled.
 */
using Devices;
using GARRAREX;
using UnityEngine;
using MovementSystem;

namespace CameraSystem2
{
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeItemViewer : CameraMode
    {
        [Header("Mode Vars")]
        [ReadOnly] [SerializeField] private BaseItemPickerData.PickerType m_subMode;
        //------------------------------------------------------
        private CameraSetting m_startingSettings;
        #region KeyboardVars
        //------------------------------------------------------
        private const float CameraKeyboardSensitivity = 0.3f;
        /// <summary>
        /// Speed range given to Maths.Lerp3 with the clamped keyboard orbit sensitivity. The result
        /// is the magnitude of the target yaw speed while a rotate key is held.
        /// </summary>
        public float KeyboardYawBaseSpeedMin = 5; 
        public float KeyboardYawBaseSpeed = 15;   
        public float KeyboardYawBaseSpeedMax = 25;
        //------------------------------------------------------
        [Range(0.05f, 0.5f)]
        public float DampingWhenKeysPressed = 0.1f;     
        [Range(0.05f, 0.5f)]
        public float DampingWhenKeysReleased = 0.175f;
        //------------------------------------------------------
        private float m_targetYaw;
        private float m_currentYaw;
        private float m_velocityYaw;
        private float m_dampingYaw;
        private bool m_keysPressedThisFrame;
        //------------------------------------------------------
        DeviceFuzzyKey m_leftRamperKey;
        DeviceFuzzyKey m_rightRamperKey;
        #endregion

        private CameraModeItemViewer() : base(eCameraModes.ItemViewer)
        {
            m_startingSettings = new CameraSetting();
            m_startingSettings.ForceYawAngle = 180f;
            m_startingSettings.ForceYawToAlign = true;
            m_startingSettings.MagnitudeClampsMin = 2.0f;
            m_startingSettings.MagnitudeClampsMax = 2.0f;
            m_startingSettings.HeightClampsMin = 0.93f;
            m_startingSettings.HeightClampsMax = 0.93f;
            m_startingSettings.OffsetScreenXClampsMin = .5f;
            m_startingSettings.OffsetScreenXClampsMax = .5f;
        }

        protected override void Awake()
        {
            base.Awake();
            m_leftRamperKey = this.gameObject.AddComponent<DeviceFuzzyKey>();
            // The -1 and 1 are the only sign difference between the two keys. KeyboardMovement
            // multiplies Value directly into the target speed.
            m_leftRamperKey.Init(DeviceKeyboardActions.CameraRotateLeft, -1, 0.05f);
            m_rightRamperKey = this.gameObject.AddComponent<DeviceFuzzyKey>();
            m_rightRamperKey.Init(DeviceKeyboardActions.CameraRotateRight, 1f, 0.05f);
        }

        protected override void Start()
        {
            base.Start();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // Need to register these keys if we want them checked in DeviceKeyboard
            GARRAREX.Services.CameraManager.RegisterCameraKey(KeyCode.A);
            GARRAREX.Services.CameraManager.RegisterCameraKey(KeyCode.D);

            // Entry alignment comes from the base class helper; no framing tween is started in
            // this mode.
            SetAlignToFrontOfTargetSmooth();

            SelectCorrectUnityCamera();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void ResetMode()
        {
            
        }

        public override void FixedUpdatePhysicsStepTick(float dt)
        {
            // The movement helper is stepped here with the physics tick's dt, and the late-update
            // hook does nothing in this mode.
            MovementLateUpdateGameLogicStep(dt);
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

        /// <summary>
        /// Reselects the physical camera because the sub-mode can change while the mode is current.
        /// The choice itself is made from the camera base's type.
        /// </summary>
        public void SetItemPickerSubMode(BaseItemPickerData.PickerType subMode)
        {
            m_subMode = subMode;
            SelectCorrectUnityCamera();
        }

        public override bool GetModeIsImplementedFully()
        {
            return true;
        }

        private void SelectCorrectUnityCamera()
        {
            // Only the Frontend and SignUp camera types get a physical camera here. For any other
            // type, the current physical camera is left as it is.
            if (m_cameraBase.CameraType == eCameraType.Frontend)
            {
                m_cameraBase.SwapPhysicalCamera("CAM_U_FRONTEND", true);
            }
            else if (m_cameraBase.CameraType == eCameraType.SignUp)
            {
                m_cameraBase.SwapPhysicalCamera("CAM_U_FRONTEND_SIGNUP", true);
            }
        }

        private void KeyboardMovement()
        {
            float dt = Time.deltaTime;
            float sensitivity = Mathf.Clamp01(LifeSettings.KbdOrbitSensitivityMultiplier);
            m_keysPressedThisFrame = false;

            // Each branch requires the other key not to be pressed, so holding both keys leaves
            // the target at zero. If both branches run, the right key's value wins because it is
            // assigned last.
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

            // The spring output is a rate and is scaled by delta time. Example: a smoothed speed
            // of 15 at 60 frames per second turns the camera by about 0.25 in that frame.
            AdjustCameraYaw(m_currentYaw * dt);
        }
    } //eo class CameraModeItemViewer
} //eo namespace
