using UnityEngine;

namespace CameraSystem2
{
	/// <summary>
	/// RequireComponent makes Unity add a CameraBase wherever this mode is added.
	/// </summary>
	[RequireComponent(typeof(CameraBase))]
	public sealed class CameraModeUGUI : CameraMode
	{
		/// <summary>
		/// The constructor is private and always passes UGUI, so this component cannot be given
		/// another mode type.
		/// </summary>
		private CameraModeUGUI() : base(eCameraModes.UGUI) { }

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
		}

		//
		// The base class calls these on behalf of us
		//

		public override void OnEnter()
		{
			base.OnEnter();

			// The non-virtual camera does not need enabling/disabling normally
			// however, it is enabled/disabled by the 'CameraManager::EnterUGUICameraMode' methods
			m_virtualCamera.enabled = true;
		}

		public override void OnExit()
		{
			base.OnExit();

			// The non-virtual camera does not need enabling/disabling normally
			// however, it is enabled/disabled by the 'CameraManager::EnterUGUICameraMode' methods
			m_virtualCamera.enabled = false;
		}

		/// <summary>
		/// Ticks and input are ignored, so the virtual camera keeps whatever pose it was given;
		/// this mode only switches it on.
		/// </summary>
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
