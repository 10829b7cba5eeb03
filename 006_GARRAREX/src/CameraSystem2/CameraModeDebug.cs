/*
 * Camera mode registered as Debug that adds no behaviour: every per-frame step and input hook is
 * empty, so only the base enter and exit handling runs.
 */
using UnityEngine;

namespace CameraSystem2
{
	public sealed class CameraModeDebug : CameraMode
	{
		private CameraModeDebug() : base(eCameraModes.Debug)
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

		public override CameraVirtual GetActiveVirtualCamera()
		{
			// Always the serialized virtual camera from the base, which may be null.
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
