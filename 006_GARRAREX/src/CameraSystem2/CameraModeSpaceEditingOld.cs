/*
 * Records the room index passed to EnterRoom and holds its own enabled flag, which IsEnabled and
 * SetEnabled read and write. The remaining mode and ICameraModeEditing hooks have empty bodies.
 */
using System;
using UnityEngine;
using Cinemachine;
using Random = System.Random;

namespace CameraSystem2
{
    // 
    // Camera Mode: SpaceEditingOld
    //
    
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeSpaceEditingOld : CameraMode, ICameraModeEditing
    {
		#region Space Editing Old Camera Mode Logic
		
		/////////////////////////////////////////////////////////////
		////            Space Editing Camera Mode Logic          ////
		/////////////////////////////////////////////////////////////
		
        [ReadOnly][SerializeField] private int m_roomIndex;
        /// <summary>
        /// This mode's own flag, separate from any enabled state on the base class, and it starts
        /// as true.
        /// </summary>
        [Header("Mode Vars")][ReadOnly][SerializeField] private bool m_enabled = true;
        
        private CameraModeSpaceEditingOld() : base(eCameraModes.SpaceEditingOld)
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

        /// <summary>
        /// Leaves both the room index and the enabled flag as they were.
        /// </summary>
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
	        // LeaveRoom does not clear this, so the field keeps the last room entered until
	        // another EnterRoom call.
	        m_roomIndex = roomIndex;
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
	        return m_enabled;
        }

        public void SetEnabled(bool yes)
        {
	        m_enabled = yes;
        }

        public void OnToggled()
        {
	        
        }

        public override CameraVirtual GetActiveVirtualCamera()
        {
            return m_virtualCamera;
        }

        public override void OnMousePress(bool pressed)
        {
            
        }

        public override void OnMouseDrag(Vector2 delta)
        {
	        
        }
        #endregion
    }
}
