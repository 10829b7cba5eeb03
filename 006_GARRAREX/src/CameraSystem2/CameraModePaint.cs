/*
 * Camera mode registered as Paint. Its per-frame steps and mouse handlers have empty bodies, as do
 * its room, look-at, pan and destroy methods, so nothing in this class moves the camera. IsEnabled
 * and SetEnabled read and write the inherited Enabled property.
 */
using GARRAREX;
using UnityEngine;

namespace CameraSystem2
{
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModePaint : CameraMode
    {
        private CameraModePaint() : base(eCameraModes.Paint)
        {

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
        }

        public override void UpdateGameLogicStep(float dt)
        {
        }

        public override void LateUpdateGameLogicStep(float dt)
        {
        }

        public void EnterRoom(int roomIndex)
        {
        }

        public void LeaveRoom(int roomIndex)
        {
        }

        public void LookAtObject(GameObject go)
        {
        }

        public void Pan(Vector2 touchPos)
        {
        }

        public void Destroy()
        {
        }

        public bool IsEnabled()
        {
            // Both accessors go straight to Enabled, with no extra checks or side effects in this
            // class.
            return Enabled;
        }

        public void SetEnabled(bool yes)
        {
            Enabled = yes;
        }

        public void OnToggled()
        {
        }

        public override CameraVirtual GetActiveVirtualCamera()
        {
            // Returns the inherited virtual camera field.
            return m_virtualCamera;
        }

        public override void OnMousePress(bool pressed)
        {
        }

        public override void OnMouseDrag(Vector2 delta)
        {
        }
    }
}
