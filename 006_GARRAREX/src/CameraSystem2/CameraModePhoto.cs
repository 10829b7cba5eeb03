/*
 * Photo camera mode with a landscape and a portrait virtual camera, where m_portraitMode picks
 * which one is live. SetPortraitMode flips the two components' enabled flags and m_activeCamera.
 * EnableVirtualCameras sets each camera's GameObject active state from the same flag. Look-at and
 * follow targets go to both cameras, so switching orientation keeps the subject. Leaving the mode
 * asks the camera base to make the next blend immediate.
 */
using GARRAREX;
using UnityEngine;

namespace CameraSystem2
{
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModePhoto : CameraMode
    {
        [Header("Mode Vars")]
        [SerializeField] private CameraVirtual m_photoVirtualCamera;
        [SerializeField] private CameraVirtual m_photoPortraitVirtualCamera;
        /// <summary>
        /// Null until Start sets it to the landscape camera; GetActiveVirtualCamera returns it as
        /// is.
        /// </summary>
        [ReadOnly] [SerializeField] private CameraVirtual m_activeCamera;

        [ReadOnly] [SerializeField] private bool m_portraitMode;

        private CameraModePhoto() : base(eCameraModes.Photo)
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            m_activeCamera = m_photoVirtualCamera;
        }

        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
            // Requests that the next brain blend after this mode be immediate.
            m_cameraBase.SetNextBrainBlendIsImmediate(true);
        }

        public override void ResetMode()
        {
            m_portraitMode = false;
        }

        public override void EnableVirtualCameras(bool yes)
        {
            // Both cameras must be assigned, otherwise neither is toggled. Example: with portrait
            // false and yes true, only the landscape camera's GameObject is activated.
            if (m_photoVirtualCamera && m_photoPortraitVirtualCamera)
            {
                m_photoVirtualCamera.gameObject.SetActive(!m_portraitMode && yes);
                m_photoPortraitVirtualCamera.gameObject.SetActive(m_portraitMode && yes);
            }
        }

		public override void SetLookAtTransform(Transform transform)
		{
			// Uses the same guard as EnableVirtualCameras: if either camera is unassigned, the
			// target is set on neither.
			if (m_photoVirtualCamera && m_photoPortraitVirtualCamera)
			{
				m_photoVirtualCamera.SetLookAtTransform(transform);
				m_photoPortraitVirtualCamera.SetLookAtTransform(transform);
			}
		}

		public override void SetFollowTransform(Transform transform)
		{
            if (m_photoVirtualCamera && m_photoPortraitVirtualCamera)
            {
				m_photoVirtualCamera.SetFollowTransform(transform);
				m_photoPortraitVirtualCamera.SetFollowTransform(transform);
			}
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
            return m_activeCamera;
        }

        public override void OnMousePress(bool pressed)
        {
        }

        public override void OnMouseDrag(Vector2 delta)
        {
        }

        public void SetPortraitMode(bool yes)
        {
            // A call with the current value changes nothing. A real change swaps which camera
            // component is enabled and which one is reported as active.
            if (m_portraitMode != yes)
            {
                m_portraitMode = yes;
                if (!m_portraitMode)
                {
                    m_photoVirtualCamera.enabled = true;
                    m_photoPortraitVirtualCamera.enabled = false;
                    m_activeCamera = m_photoVirtualCamera;
                }
                else
                {
                    m_photoVirtualCamera.enabled = false;
                    m_photoPortraitVirtualCamera.enabled = true;
                    m_activeCamera = m_photoPortraitVirtualCamera;
                }
            }
        }
    }
}
