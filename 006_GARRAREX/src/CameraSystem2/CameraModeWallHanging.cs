/*
 * Camera mode registered as eCameraModes.WallHanging. Apart from the base CameraMode enter and
 * exit handling, its tick and mouse overrides are empty, and it reports its own m_virtualCamera as
 * the active virtual camera.
 */
using UnityEngine;

namespace CameraSystem2
{
	[RequireComponent(typeof(CameraBase))]
	public sealed class CameraModeWallHanging : CameraMode
	{
		/// <summary>
		/// The constructor is private, and the mode type is fixed by passing WallHanging to the
		/// base.
		/// </summary>
		private CameraModeWallHanging() : base(eCameraModes.WallHanging) { }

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


		public override void ResetMode() { }

		public override void FixedUpdatePhysicsStepTick(float dt) { }

		public override void UpdateGameLogicStep(float dt) { }

		public override void LateUpdateGameLogicStep(float dt) { }

		public override CameraVirtual GetActiveVirtualCamera()
		{
			return m_virtualCamera;
		}

		//
		// Handler for screen input
		//
		public override void OnMousePress(bool pressed) { }

		public override void OnMouseDrag(Vector2 delta) { }
	}
}
