/*
 * Orbit camera mode. On each entry it points its virtual camera at the camera base's current
 * look-at target. It then orbits through the shared movement helpers, which take mouse press and
 * drag input and are stepped in the late update.
 */
using UnityEngine;

namespace CameraSystem2
{
	// Orbits around the target
	[RequireComponent(typeof(CameraBase))]
	public sealed class CameraModeOrbit : CameraMode
	{
		private CameraModeOrbit() : base(eCameraModes.Orbit)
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
			// Fetched on every entry, so a target that changed while another mode was current is
			// picked up.
			m_virtualCamera.SetLookAtTransform(m_cameraBase.GetLookAtTransform());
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
			// Unlike the item-viewer modes, movement is stepped here in the late update.
			MovementLateUpdateGameLogicStep(dt);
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

        public override bool GetModeIsImplementedFully()
        {
            return true;
        }
    }
}
