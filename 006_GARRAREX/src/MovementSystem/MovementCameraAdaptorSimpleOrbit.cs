/*
 * Orbits a Unity camera around a subject position using azimuth and altitude in radians plus a
 * distance. On each CameraUpdate, joystick button 3 toggles a lock, and when unlocked and not
 * strafing the azimuth is re-read from where the camera actually is. The right stick then changes
 * azimuth and altitude, shoulder buttons change distance, and the camera is placed on that sphere
 * and aimed at the subject. CameraPredictAzimuth applies the same stick step to a given azimuth
 * without touching any stored state. The camera comes from SetUnityCamera or the serialized field.
 */
namespace MovementSystem
{
    using UnityEngine;

    public sealed class MovementCameraAdaptorSimpleOrbit : MovementCameraAdaptor
    {
        //------------------------------------------------------------------------------------

        public override string GetModeName()
        {
            // Unlocked follows the camera's real position, and locked keeps the stored azimuth.
            if (!m_cameraModeLocked)
            {
                return "CameraMode Simple Orbit: : FOLLOW";
            }

            return "CameraMode Simple Orbit: FIXED";
        }

        //------------------------------------------------------------------------------------

        public override float GetAzimuthRad()
        {
            return m_cameraAzimuthRad;
        }

        public override float CameraPredictAzimuth(float azimuth, Vector3 gamepadStickRight, bool targetStrafe, float deltaTime)
        {
            // The prediction applies only the stick step: it neither toggles the lock nor reads
            // the camera position.
            return Maths.ClampToPi(OrbitCameraUpdateAzimuth(azimuth, gamepadStickRight, targetStrafe, deltaTime));
        }

        public override void SetUnityCamera(Camera unityCamera)
        {
            cameraInst = unityCamera;
        }

        public override void CameraUpdate(Vector3 gamepadStickRight, Vector3 subjectPosition, bool targetStrafe, float deltaTime)
        {
            OrbitCameraUpdate(cameraInst, ref m_cameraAzimuthRad, ref m_cameraAltitudeRad, ref m_cameraDistance, subjectPosition, gamepadStickRight, targetStrafe, deltaTime);
        }

        void OrbitCameraUpdate(Camera cam, ref float cameraAzimuth, ref float cameraAltitude, ref float cameraDistance, Vector3 target, Vector3 gamepadStickRight, bool targetStrafe, float deltaTime)
        {
            // GetKeyDown is true only on the frame the button goes down, so holding it toggles
            // once.
            if (Input.GetKeyDown(KeyCode.JoystickButton3))
            {
                m_cameraModeLocked = !m_cameraModeLocked;
            }

            if (!targetStrafe && !m_cameraModeLocked)
            {
                var vec = cam.transform.position - target;
                // Atan2(x, z) measures the angle from +Z toward +X, matching the rotation of
                // (0,0,d) about up below. For example, a camera at target + (1,0,0) gives π/2,
                // which rebuilds the same position.
                cameraAzimuth = Mathf.Atan2(vec.x, vec.z);
            }

            cameraAzimuth = Maths.ClampToPi(OrbitCameraUpdateAzimuth(cameraAzimuth, gamepadStickRight, targetStrafe, deltaTime));
            cameraAltitude = Maths.ClampToPi(OrbitCameraUpdateAltitude(cameraAltitude, gamepadStickRight, targetStrafe, deltaTime));
            cameraDistance = OrbitCameraUpdateDistance(cameraDistance, deltaTime);

            // For distance 10 and azimuth π, rotating (0,0,10) by 180° about up gives (0,0,-10),
            // behind the target along -Z.
            Vector3 initialPos = Quaternion.AngleAxis(cameraAzimuth * Mathf.Rad2Deg, Vector3.up) * new Vector3(0, 0, cameraDistance);
            // The horizontal axis perpendicular to the offset. The distance clamp of at least 0.1
            // keeps the offset non-zero, so the normalization is well defined.
            Vector3 axis = Vector3.Cross(initialPos, Vector3.up).normalized;
            // In Unity's left-handed rotation, a positive altitude about this axis lifts the
            // camera above the horizontal plane.
            Quaternion rotation = Quaternion.AngleAxis(cameraAltitude * Mathf.Rad2Deg, axis);
            Vector3 newpos = target + (rotation * initialPos);

            cam.transform.position = newpos;
            cam.transform.LookAt(target);
            this.CameraAngle = cameraAzimuth * Mathf.Rad2Deg;
        }

        float OrbitCameraUpdateAzimuth(float azimuth, Vector3 gamepadStickRight, bool targetStrafe, float deltaTime)
        {
            float ret = azimuth;
            // Full stick deflection turns 0.75 rad/s. For example, stick x = 1 with deltaTime 0.02
            // lowers the azimuth by 0.015.
            float ySensitivity = 1.0f * deltaTime;
            float yMin = 0.0f;

            Vector3 gamepadForPitch;
            if (!targetStrafe)
            {
                gamepadForPitch = gamepadStickRight * 0.75f;
            }
            else
            {
                // While strafing, stick input is ignored, so the azimuth holds.
                gamepadForPitch = Vector3.zero;
            }

            ret += ySensitivity * (yMin - gamepadForPitch.x);

            return ret;
        }

        float OrbitCameraUpdateAltitude(float altitude, Vector3 gamepadStickRight, bool targetStrafe, float deltaTime)
        {
            float ret = altitude;
            float xSensitivity = 2.0f * deltaTime;

            Vector3 gamepadForYaw;
            if (!targetStrafe)
            {
                gamepadForYaw = gamepadStickRight * 0.5f;
            }
            else
            {
                gamepadForYaw = Vector3.zero;
            }

            // Altitude stays between 0 and 0.4π (72°). For example, stick z = 1 with deltaTime 0.1
            // adds 2 × 0.1 × 0.5 = 0.1 rad.
            ret = Mathf.Clamp(ret + (xSensitivity * gamepadForYaw.z), 0.0f, Mathf.PI * 0.4f);

            return ret;
        }

        float OrbitCameraUpdateDistance(float distance, float deltaTime)
        {
            // Button 4 zooms out and button 5 zooms in, with button 4 winning when both are held.
            // Distance changes at 10 units per second and is kept between 0.1 and 100.
            float deltaDir = Input.GetKey(KeyCode.JoystickButton4) ? 1.0f : (Input.GetKey(KeyCode.JoystickButton5) ? -1.0f : 0.0f);
            return Mathf.Clamp(distance + 10.0f * deltaTime * deltaDir, 0.1f, 100.0f);
        }

        /// <summary>
        /// The orbit starts behind the target at 35° up and 10 units away, in the locked (FIXED)
        /// mode.
        /// </summary>
        private float m_cameraAzimuthRad = Maths.ClampToPi(Mathf.PI);
        private float m_cameraAltitudeRad = 35.0f * Mathf.Deg2Rad;
        private float m_cameraDistance = 10.0f;
        private bool m_cameraModeLocked = true;

        private float CameraAngle;

        [SerializeField]
        private Camera cameraInst;
    }
}
