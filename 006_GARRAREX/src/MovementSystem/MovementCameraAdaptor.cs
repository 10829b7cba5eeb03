/*
 * Base camera adaptor that a Movement uses to read and drive the camera's azimuth. Start only
 * notifies the Movement's startup coordinator. Every other member is a virtual default that
 * returns zero or a placeholder name, or does nothing, and subclasses override them.
 */
namespace MovementSystem
{
    using GARRAREX;
    using GARRAREX.Utils;
    using CameraSystem2;
    using UnityEngine;

    [RequireComponent(typeof(Movement))]
    [DisallowMultipleComponent]
    public class MovementCameraAdaptor : MonoBehaviour
    {
        void Start()
        {
            var movement = GetComponent<Movement>();
            movement.StartupCoordinator.NotifyStarted();
        }

        //------------------------------------------------------------------------------------

        public virtual string GetModeName()
        {
            return "Not Implemented";
        }

        public virtual float GetAzimuthRad()
        {
            return 0.0f;
        }

        /// <summary>
        /// The default returns 0 for any input and does not pass the given azimuth through.
        /// </summary>
        public virtual float CameraPredictAzimuth(float azimuth, Vector3 gamepadStickRight, bool targetStrafe, float deltaTime)
        {
            return 0.0f;
        }

        public virtual void CameraUpdate(Vector3 gamepadStickRight, Vector3 subjectPosition, bool targetStrafe, float deltaTime)
        {
        }

        public virtual void SetUnityCamera(Camera unityCamera)
        {
        }
    };
}
