/*
 * Furniture item-viewer camera. On each entry it looks at the anchor set by
 * SetItemPickerAnchorTransform. It then tweens over 0.75 seconds to a fixed framing: pitch 20 to
 * 50, distance 3, height 0, and the camera manager's current furniture screen offset. When the
 * camera base is the frontend type, it also switches to the item-viewer physical camera. Mouse
 * input feeds the movement helpers, which are stepped in the fixed physics tick.
 */
using static GARRAREX.Services;
using UnityEngine;

namespace CameraSystem2
{
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeItemViewerFurniture : CameraMode
    {
        [Header("Mode Vars")]
        const float STARTING_PITCH = 30f;
        private BaseItemPickerData.PickerType m_subMode;
        private CameraSetting m_onEnterCameraSettings;
        /// <summary>
        /// Min and max are equal for distance, height and screen offset, which pins them. Pitch
        /// keeps a 20 to 50 range for the player to orbit within.
        /// </summary>
        private CameraSetting m_furnitureCameraSettings;
        private Transform m_furnitureAnchor;

        private CameraModeItemViewerFurniture() : base(eCameraModes.ItemViewerFurniture)
        {
            m_furnitureCameraSettings = new CameraSetting();
            m_furnitureCameraSettings.ForceYawAngle = 180f;
            m_furnitureCameraSettings.ForceYawToAlign = true;
            m_furnitureCameraSettings.PitchClampsMin = 20f;
            m_furnitureCameraSettings.PitchClampsMax = 50f;
            m_furnitureCameraSettings.MagnitudeClampsMin = 3f;
            m_furnitureCameraSettings.MagnitudeClampsMax = 3f;
            m_furnitureCameraSettings.HeightClampsMin = 0;
            m_furnitureCameraSettings.HeightClampsMax = 0;
            m_furnitureCameraSettings.OffsetScreenXClampsMin = CameraManager.FurnitureCameraOffset;
            m_furnitureCameraSettings.OffsetScreenXClampsMax = CameraManager.FurnitureCameraOffset;
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // Uses whichever anchor was last passed to SetItemPickerAnchorTransform, so that call
            // must come before entering for the view to centre on the item.
            SetLookAtTransform(m_furnitureAnchor);
            m_onEnterCameraSettings = m_cameraBase.CloneCameraSettings();

            // Read again on every entry because the constructor reads it only once. This picks up
            // the camera manager's value at the time of entry.
            m_furnitureCameraSettings.OffsetScreenXClampsMin = CameraManager.FurnitureCameraOffset;
            m_furnitureCameraSettings.OffsetScreenXClampsMax = CameraManager.FurnitureCameraOffset;
            m_cameraBase.StartTweenTimeBased(.75f, m_furnitureCameraSettings);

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
            // Movement is stepped with the physics tick. UpdateGameLogicStep and
            // LateUpdateGameLogicStep do nothing in this mode.
            MovementLateUpdateGameLogicStep(dt);
        }

        public override void UpdateGameLogicStep(float dt)
        {
            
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

        public void SetItemPickerSubMode(BaseItemPickerData.PickerType subMode)
        {
            m_subMode = subMode;
            SelectCorrectUnityCamera();
        }

        public void SetItemPickerAnchorTransform(Transform transform)
        {
            m_furnitureAnchor = transform;
        }

        public override bool GetModeIsImplementedFully()
        {
            return true;
        }

        private void SelectCorrectUnityCamera()
        {
            // Other camera types keep their current physical camera.
            if (m_cameraBase.CameraType == eCameraType.Frontend)
            {
                m_cameraBase.SwapPhysicalCamera("CAM_U_ITEMVIEWER", true);
            }
        }
    } //eo class CameraModeItemViewerFurniture
} //eo namespace
