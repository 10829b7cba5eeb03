/*
 * Camera mode registered as Nothing. It does no per-frame work, ignores mouse input, leaves all
 * virtual cameras untouched and reports no active virtual camera.
 */
using UnityEngine;

namespace CameraSystem2
{
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeNothing : CameraMode
    {
        private CameraModeNothing() : base(eCameraModes.Nothing)
        {

        }

        protected override void Awake()
        {
            base.Awake();
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void ResetMode()
        {
            
        }

        /// <summary>
        /// Overridden empty, so switching to this mode never turns any virtual camera on or off.
        /// </summary>
        public override void EnableVirtualCameras(bool yes)
        {
        }

        public override void FixedUpdatePhysicsStepTick(float dt)
        {
        }

        public override void UpdateGameLogicStep(float dt)
        {
        }

        public override void LateUpdateGameLogicStep(float dt)
        {

        }

        public override CameraVirtual GetActiveVirtualCamera()
        {
            // Callers of GetActiveVirtualCamera must handle null while this mode is current.
            return null;
        }

        public override void OnMousePress(bool pressed)
        {
        }

        public override void OnMouseDrag(Vector2 delta)
        {
        }


        public override bool GetModeIsImplementedFully()
        {
            return true;
        }
    }
}
