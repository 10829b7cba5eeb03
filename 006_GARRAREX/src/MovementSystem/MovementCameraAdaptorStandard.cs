/*
 * Hands camera control to the shared camera manager's third-person mode instead of moving a camera
 * itself. OnEnable and OnDisable switch that mode's freelook between Smart and Standard, but only
 * when the manager exists and the loaded config enables smartCamera. CameraUpdate pushes scaled
 * right-stick deltas as yaw and pitch into the active exclusive camera, and only while it is in
 * third-person mode. Azimuth is read back from the live Unity camera's yaw, so prediction just
 * returns the current yaw.
 */
namespace MovementSystem
{
    using CameraSystem2;
    using GARRAREX;
    using UnityEngine;

    public sealed class MovementCameraAdaptorStandard : MovementCameraAdaptor
    {
        [Range(5.0f, 20.0f)]
        public float YawSensitivity = 15.0f;
        [Range(5.0f, 20.0f)]
        public float PitchSensitivity = 10.0f;

        //------------------------------------------------------------------------------------

        void OnEnable()
        {

            // FetchMovementConfigPRE must have succeeded before this component is enabled, because
            // GetConfig asserts on it and the result is dereferenced next.
            var config = Movement.Configuration.GetConfig();
            
            
            if (GARRAREX.Services.Ref.CameraManager.Exists && config.smartCamera)
            {
                CameraModeThirdPerson cam = GARRAREX.Services.CameraManager.GetCameraMode<CameraModeThirdPerson>(eCameraType.Live, eCameraModes.ThirdPerson);
                DebugAssert.Assert(cam, "Failed to Get the ThirdPerson mode");
                cam.GetActiveVirtualCamera().SetFreelookMode(CameraVirtual.eFreelookMode.Smart);
            }
        }

        void OnDisable()
        {
            var config = Movement.Configuration.GetConfig();

            if (GARRAREX.Services.Ref.CameraManager.Exists && config.smartCamera)
            {
                CameraModeThirdPerson cam = GARRAREX.Services.CameraManager.GetCameraMode<CameraModeThirdPerson>(eCameraType.Live, eCameraModes.ThirdPerson);
                DebugAssert.Assert(cam, "Failed to Get the ThirdPerson mode");
                cam.GetActiveVirtualCamera().SetFreelookMode(CameraVirtual.eFreelookMode.Standard);
            }
        }

        //------------------------------------------------------------------------------------

        public override string GetModeName()
        {
            return "Not Implemented";
        }

        //------------------------------------------------------------------------------------

        public override float GetAzimuthRad()
        {
            // eulerAngles.y lies in [0, 360), so this gives radians in [0, 2π).
            return cameraInst.transform.eulerAngles.y * Mathf.Deg2Rad;
        }

        public override float CameraPredictAzimuth(float azimuth, Vector3 gamepadStickRight, bool targetStrafe, float deltaTime)
        {
            // All arguments are ignored, so the prediction equals the camera's current yaw.
            return GetAzimuthRad();
        }

        public override void CameraUpdate(Vector3 gamepadStickRight, Vector3 subjectPosition, bool targetStrafe, float deltaTime)
        {
            ICameraBase cam = GARRAREX.Services.CameraManager.GetActiveExclusiveCamera();

            if (cam == null)
            {
                return;
            }

            if (cam.GetCurrentModeType() == eCameraModes.ThirdPerson)
            {
                CameraModeThirdPerson thirdPersonCam = cam.GetMode<CameraModeThirdPerson>(eCameraModes.ThirdPerson);

                // With the stick centred, no input is pushed at all.
                if (gamepadStickRight.magnitude > 0)
                {
                    // Both axes are negated. For example, YawSensitivity 15 with stick x = 1 and
                    // deltaTime 0.02 pushes a yaw delta of -0.3, and stick z = 1 with
                    // PitchSensitivity 10 pushes a pitch delta of -0.2.
                    thirdPersonCam.PushInputYawPitchDelta(YawSensitivity * (0 - gamepadStickRight.x) * deltaTime, (0 - PitchSensitivity) * gamepadStickRight.z * deltaTime);
                }
            }
        }

        public override void SetUnityCamera(Camera unityCamera)
        {
            // The argument is ignored and the manager's live camera is used instead.
            cameraInst = Services.CameraManager.GetLiveCameraUnityCamera();
        }

        //------------------------------------------------------------------------------------

        [SerializeField]
        private Camera cameraInst;
    }
}
