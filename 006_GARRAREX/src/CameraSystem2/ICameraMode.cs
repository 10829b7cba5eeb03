/*
 * The contract a camera mode implements: enter, exit and reset it; tick it in fixed, normal and
 * late update steps; feed it mouse, key and scene-hit input; read its virtual camera and audio
 * listener pose; and get or set its follow and look-at targets, distance, height, roll, pitch and
 * yaw.
 */
using UnityEngine;

namespace CameraSystem2
{
    public interface ICameraMode
    {
        eCameraModes ModeType { get; }

        bool GetModeIsImplementedFully();
        void OnEnter();
        void OnExit();
        void ResetMode();

        void FixedUpdatePhysicsStepTick(float dt);
        void UpdateGameLogicStep(float dt);
        void LateUpdateGameLogicStep(float dt);

        CameraVirtual GetActiveVirtualCamera();

        void SignalLatchSpawn();
        void SetSpawn(float yaw, float distance);

        void OnMousePress(bool pressed);
        void OnMouseDrag(Vector2 delta);
        void OnKey(KeyCode key);

        /// <summary>
        /// Both results come back through out parameters, so each implementation must assign
        /// position and orientation on every return path.
        /// </summary>
        void GetListenerPositionAndOrientation(out Vector3 position, out Vector3 orientation);

        void EnableHits(bool yes);
        bool GetCameraHitStatus();
        bool HasStartBeenCalled();

        void SetFarClipPlane(float farClipPlane);
        void SetRootPositionAndFacingAngle(Vector3 rootPosition, float frontAngle);
        void ResetRootPositionAndFacingAngle();

        bool GetInterestedInSceneInteratctionEvents();
        void SetSceneInteractionEvent(GARRAREX.InputHandler.HitData.eHitType hitEventType, Vector3 position);

        void SetAlignToFrontOfTargetSmooth();
        void SnapAlignToFrontOfTarget();
        void SetAlignToRearOfTargetSmooth();
        void SnapAlignToRearOfTarget();
        void SetAlignToAngleSmooth(float targetYaw);

        void SetLookAtTransform(Transform transform);
        void SetFollowTransform(Transform transform);

        void SetDistance(float distance);
        void SetHeight(float height);
        void SetRoll(float roll);
        void SetPitch(float pitch);
        void SetYaw(float yaw);

        /// <summary>
        /// These getters mirror the setters above, in the same order: distance, height, roll,
        /// pitch, yaw.
        /// </summary>
        float GetDistance();
        float GetHeight();
        float GetRoll();
        float GetPitch();
        float GetYaw();
    }
}
