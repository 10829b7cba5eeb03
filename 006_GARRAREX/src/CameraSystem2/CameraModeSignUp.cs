/*
 * Fixes pitch, magnitude and height at single values by giving each clamp the same minimum and
 * maximum, and on entry passes those settings to the camera base's SnapTween. Each late update
 * runs the inherited movement step, but only while m_enableCameraMovement is set.
 * EnableCameraMovement can turn that flag off, and ResetMode turns it back on. Mouse press and
 * drag input goes straight to the inherited movement handlers.
 */
using System;
using UnityEngine;
using Cinemachine;
using Random = System.Random;

namespace CameraSystem2
{
    // 
    // Camera Mode: SignUp
    //
    
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeSignUp : CameraMode
    {
		#region Sign Up Camera Mode Logic
	
        /////////////////////////////////////////////////////////////
	    ////                Sign Up Camera Mode Logic            ////
	    /////////////////////////////////////////////////////////////

        [Header("Mode Vars"), ReadOnly]
        [SerializeField] private bool m_enableCameraMovement = true;
        
        /// <summary>
        /// Each min equals its max, so every clamp pins its value: pitch 10, magnitude 1.8 and
        /// height 0.7 whatever the input.
        /// </summary>
        private CameraSetting m_signUpCameraSettings = new CameraSetting
        {
            PitchClampsMin = 10.0f,
            PitchClampsMax = 10.0f,
            MagnitudeClampsMin = 1.8f,
            MagnitudeClampsMax = 1.8f,
            HeightClampsMin = 0.7f,
            HeightClampsMax = 0.7f
        };

        private CameraModeSignUp() : base(eCameraModes.SignUp){}
        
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
            // Runs after base.OnEnter so these fixed settings are applied on top of whatever the
            // base entry step sets.
            m_cameraBase.SnapTween(m_signUpCameraSettings);
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void ResetMode()
        {
            // Brings movement back on, so a mode that was frozen through
            // EnableCameraMovement(false) moves again after a reset.
            m_enableCameraMovement = true;
        }
        
        public override void FixedUpdatePhysicsStepTick(float dt)
        {
            
        }

        public override void UpdateGameLogicStep(float dt)
        {
            
        }
        
        public override void LateUpdateGameLogicStep(float dt)
        {
            // When the flag is off, the movement step is skipped for the whole frame, while mouse
            // input still goes to the movement handlers.
            if (m_enableCameraMovement)
            {
	            MovementLateUpdateGameLogicStep(dt);
            }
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

        public void EnableCameraMovement(bool yes)
        {
            m_enableCameraMovement = yes;
        }

        public override bool GetModeIsImplementedFully()
        {
            return true;
        }
        #endregion
    }
}
