/*
 * Drives a tripod GameObject that is parented under the virtual camera and set as its follow
 * target. Public setters only move smoother targets, and LateUpdateGameLogicStep advances every
 * smoother, or jumps it when m_snap is set. In the same step it places and turns the tripod, adds
 * the right/up offset, and copies the tripod pose onto the camera base. A tracked look-at
 * transform switches the angle source from the tripod's own rotation to the direction from the
 * tripod root to the look-at point. m_snap is a one-frame request set by OnEnter, Snap and instant
 * mode. Start must run before tripod-touching calls. The file also holds the SpaceEditing mode,
 * whose room hooks have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using Random = System.Random;

namespace CameraSystem2
{
    //
    // Camera Mode: SimpleCinema
    //

    [RequireComponent(typeof(CameraBase))]
    public class CameraModeSimpleCinema : CameraMode
    {
        #region Simple Cinema Camera Mode Logic

        /////////////////////////////////////////////////////////////
        ////              Simple Cinema Camera Mode Logic        ////
        /////////////////////////////////////////////////////////////

        private const float UNIVERSAL_MOVEMENT_TIME = 0.5f;
        private const float UNIVERSAL_ANGLE_TIME = 0.1f;
        
        // Vars
        private Transform m_lookAtTransform = null;
        /// <summary>
        /// The look-at helper that EnableTrackLookAtViaPosition creates and UntrackLookAt destroys;
        /// transforms passed in from outside are never stored here.
        /// </summary>
        private GameObject m_lookAtObject = null;
        /// <summary>
        /// Created in Start, so any method that reads m_tripod.transform throws if it is called
        /// before Start has run.
        /// </summary>
        private GameObject m_tripod = null;

        /// <summary>
        /// Eases the tripod root, which is the free-mode camera position and, in look-at mode, the
        /// far end of the line toward the look-at point.
        /// </summary>
        private CameraMaths.SmoothVector3 m_tripodRootPositionSmoother = new CameraMaths.SmoothVector3(Vector3.zero, Vector3.zero, UNIVERSAL_MOVEMENT_TIME, 100.0f);
        private CameraMaths.SmoothVector3 m_lookAtPositionSmoother = new CameraMaths.SmoothVector3(Vector3.zero, Vector3.zero, UNIVERSAL_MOVEMENT_TIME, 100.0f);
        /// <summary>
        /// Upper bound on the look-at distance; UpdateLookAtDistance never lets it push the tripod
        /// past the root.
        /// </summary>
        private CameraMaths.SmoothFloat m_distanceSmoother = new CameraMaths.SmoothFloat(0.0f, 10.0f, UNIVERSAL_MOVEMENT_TIME, 10.0f);
        private CameraMaths.SmoothVector3 m_offsetSmoother = new CameraMaths.SmoothVector3(Vector3.zero, Vector3.zero, UNIVERSAL_MOVEMENT_TIME, 100.0f);
        private CameraMaths.SmoothAngle m_smoothRoll = new CameraMaths.SmoothAngle(0.0f, 0.0f, UNIVERSAL_MOVEMENT_TIME, 100.0f);
        private CameraMaths.SmoothAngle m_smoothPitch = new CameraMaths.SmoothAngle(0.0f, 0.0f, UNIVERSAL_MOVEMENT_TIME, 100.0f);
        private CameraMaths.SmoothAngle m_smoothYaw = new CameraMaths.SmoothAngle(0.0f, 0.0f, UNIVERSAL_MOVEMENT_TIME, 100.0f);
        /// <summary>
        /// One-frame jump request: LateUpdateGameLogicStep clears it at the end, after every
        /// smoother and the virtual camera have seen it.
        /// </summary>
        private bool m_snap = false;
        private bool m_instantMode = false; // Instantly applies new transforms/rotations instead of interpolating


        // Construction
        private CameraModeSimpleCinema() : base(eCameraModes.SimpleCinema)
        {
        }
        
        /// <summary>
        /// Lets a subclass reuse this behaviour under its own mode value.
        /// </summary>
        protected CameraModeSimpleCinema(eCameraModes cameraMode) : base(cameraMode)
        {
            
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            
            m_tripod = new GameObject("CameraModeSimpleCinemaTripod");
            // Parenting under the virtual camera object and setting it as the follow target ties
            // the virtual camera to where this mode puts the tripod.
            m_tripod.transform.parent = m_virtualCamera.gameObject.transform;
            m_virtualCamera.SetFollowTransform(m_tripod.transform);
            
            // Snapping the root to the origin keeps both the smoother and the tripod at the same
            // known point before the first update.
            SetTargetTripodPosition(new Vector3(0.0f, 0.0f, 0.0f), true);
        }
        
        public override void OnEnter()
        {
            base.OnEnter();
            // The first late update after entry then jumps straight to the current targets, with
            // no easing from where the previous mode left the camera.
            m_snap = true;
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override void ResetMode()
        {
	        // Dropping the tracked transform sends the next update down the free-tripod path.
	        m_lookAtTransform = null;
				
			m_tripodRootPositionSmoother.Snap(Vector3.zero);
			m_lookAtPositionSmoother.Snap(Vector3.zero);
			// The distance bound goes back to 10, the same value the distance smoother is built
			// with as its target.
			m_distanceSmoother.Snap(10.0f);
			m_offsetSmoother.Snap(Vector3.zero);
			m_smoothRoll.Snap(0.0f);
			m_smoothPitch.Snap(0.0f);
			m_smoothYaw.Snap(0.0f);
			// Clearing both flags here means a reset does not itself force a jump on the next
			// frame.
			m_snap = false;
			m_instantMode = false;
        }

        public override void FixedUpdatePhysicsStepTick(float dt)
        {
            
        }

        public override void UpdateGameLogicStep(float dt)
        {
	        
        }

        public override void LateUpdateGameLogicStep(float dt)
        {
	        // Instant mode renews the snap request every frame, so every smoother jumps to its
	        // target and nothing eases.
	        if (m_instantMode)
	        {
		        m_snap = true;
	        }
	        
            if (m_snap)
            {
                m_tripodRootPositionSmoother.Snap();
            }
            else
            {
                m_tripodRootPositionSmoother.Update(dt);
            }

            // Render Update
            if (m_lookAtTransform)
            {
                UpdateLookAtPosition(dt);
                UpdateLookAtDistance(dt);
            }
            else
            {
                m_tripod.transform.position = m_tripodRootPositionSmoother.GetCurrent();
                UpdateAnglesViaTripod(dt);
            }
        
            // Both paths above have already rewritten the tripod position this frame, so the
            // offset is added once and does not pile up across frames.
            UpdateTripodOffset(dt);
        
            // This has to run before m_snap is cleared, so that a snap request also reaches the
            // virtual camera.
            ReflectTripodToCameraBase();
            m_snap = false;
        }

        private void ReflectTripodToCameraBase()
        {
            Transform tripodTransform = m_tripod.transform;
            m_cameraBase.transform.position = tripodTransform.position;
            m_cameraBase.transform.rotation = tripodTransform.rotation;

            Vector3 angles = tripodTransform.eulerAngles;
            // The NoClamp setters copy the tripod's angles as they are, so clamps set on the
            // camera base are not applied to this mode's rotation.
            m_cameraBase.SetRollNoClamp(angles.z);
            m_cameraBase.SetPitchNoClamp(angles.x);
            m_cameraBase.SetYawNoClamp(angles.y);

            if (m_snap)
            {
	            m_virtualCamera.Snap();
            }
        }

        private void UpdateAnglesViaTripod(float dt)
        {
            // Each call replaces the angle targets with the tripod's current Euler angles. In free
            // mode, targets set through SetRoll, SetPitch or SetYaw are therefore overwritten on
            // the next update.
            Vector3 euler = m_tripod.transform.eulerAngles;
            m_smoothRoll.SetTarget(euler.z);
            // Pitch is signed-normalised and then held within -89 to 89 degrees, the same range
            // used by SetPitch and SetRollPitchYaw.
            m_smoothPitch.SetTarget(Mathf.Clamp(CameraMaths.AngleNormaliseSigned(euler.x), -89.0f, 89.0f));
            m_smoothYaw.SetTarget(CameraMaths.AngleNormaliseSigned(euler.y));

            if (m_snap)
            {
                m_smoothRoll.Snap();
                m_smoothPitch.Snap();
                m_smoothYaw.Snap();
            }
            else
            {
                m_smoothRoll.Update(dt);
                m_smoothPitch.Update(dt);
                m_smoothYaw.Update(dt);
            }
            
            ForwardRPYToVirtualCamera();
        }
        
        private void UpdateTripodOffset(float dt)
        {
            if (m_snap)
            {
                m_offsetSmoother.Snap();
            }
            else
            {
                m_offsetSmoother.Update(dt);
            }
            Vector3 offset = m_offsetSmoother.GetCurrent();
            // Only x (along the tripod's right) and y (along its up) are used. An offset of (2, 1,
            // 5) moves the tripod 2 units right and 1 unit up, and the z of 5 has no effect.
            m_tripod.transform.position += m_tripod.transform.right * offset.x;
            m_tripod.transform.position += m_tripod.transform.up * offset.y;
        }

        private void ForwardRPYToVirtualCamera()
        {
            // Hands the current smoothed angles, rather than the targets, to the virtual camera's
            // POV.
            m_virtualCamera.SetPOVRoll(m_smoothRoll.GetCurrent());
            m_virtualCamera.SetPOVPitch(m_smoothPitch.GetCurrent());
            m_virtualCamera.SetPOVYaw(m_smoothYaw.GetCurrent());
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

        public override bool GetModeIsImplementedFully()
        {
	        return true;
        }

        public override void SetLookAtTransform(Transform transform)
        {
            
        }

        public override Transform GetLookAtTransform()
        {
            return m_lookAtTransform;
        }

        public override void SetFollowTransform(Transform transform)
        {
            
        }

        /// <summary>
        /// With snap, the tripod is moved at once as well as the smoother, so the camera is placed
        /// correctly even before the next late update; without snap, only the target moves.
        /// </summary>
        public void SetTargetTripodPosition(Vector3 position, bool snap)
        {
            if (snap)
            {
                m_tripodRootPositionSmoother.Snap(position);
                m_tripod.transform.position = position;
            }
            else
            {
                m_tripodRootPositionSmoother.SetTarget(position);
            }
        }

        public Vector3 GetCurrentTripodPosition()
        {
            return m_tripodRootPositionSmoother.GetCurrent();
        }

        public Vector3 GetIdealTripodPosition()
        {
            return m_tripodRootPositionSmoother.GetTarget();
        }
        
        public override void SetRoll(float roll)
        {
            m_smoothRoll.SetTarget(CameraMaths.AngleNormaliseSigned(roll));
        }

        public override void SetPitch(float pitch)
        {
            m_smoothPitch.SetTarget(Mathf.Clamp(CameraMaths.AngleNormaliseSigned(pitch), -89.0f, 89.0f));
        }

        public override void SetYaw(float yaw)
        {
            m_smoothYaw.SetTarget(CameraMaths.AngleNormaliseSigned(yaw));
        }

        /// <summary>
        /// The snap path fixes current and target together, while the other path only sets targets
        /// for the update loop to ease toward, using the same normalising and pitch range either
        /// way.
        /// </summary>
        public void SetRollPitchYaw(float roll, float pitch, float yaw, bool snap)
        {
            if (snap)
            {
                m_smoothRoll.Snap(CameraMaths.AngleNormaliseSigned(roll));
                m_smoothPitch.Snap(Mathf.Clamp(CameraMaths.AngleNormaliseSigned(pitch), -89.0f, 89.0f));
                m_smoothYaw.Snap(CameraMaths.AngleNormaliseSigned(yaw));
            }
            else
            {
                m_smoothRoll.SetTarget(CameraMaths.AngleNormaliseSigned(roll));
                m_smoothPitch.SetTarget(Mathf.Clamp(CameraMaths.AngleNormaliseSigned(pitch), -89.0f, 89.0f));
                m_smoothYaw.SetTarget(CameraMaths.AngleNormaliseSigned(yaw));
            }
        }
        
        public Vector3 GetRollPitchYaw()
        {
            // Packed as x = roll, y = pitch, z = yaw, holding the current eased values and not the
            // targets.
            return new Vector3(m_smoothRoll.GetCurrent(), m_smoothPitch.GetCurrent(), m_smoothYaw.GetCurrent());
        }

        public override float GetRoll()
        {
            return m_smoothRoll.GetCurrent();
        }
        
        public override float GetPitch()
        {
            return m_smoothPitch.GetCurrent();
        }

        public override float GetYaw()
        {
            return m_smoothYaw.GetCurrent();
        }

        /// <summary>
        /// The helper object is created on the first call and reused after that. It has no parent,
        /// so position is in world space.
        /// </summary>
        public void EnableTrackLookAtViaPosition(Vector3 position, bool snap)
        {
            if (m_lookAtObject == null)
            {
                GameObject lookAtObject = new GameObject("CameraTrackLookAt");
                lookAtObject.transform.localPosition = Vector3.zero;
                lookAtObject.transform.localEulerAngles = Vector3.zero;
                m_lookAtObject = lookAtObject;
            }
            
            m_lookAtObject.transform.position = position;

            EnableTrackLookAtViaTransform(m_lookAtObject.transform, snap);
        }

        public void EnableTrackLookAtViaTransform(Transform transform, bool snap)
        {
            // Replaces any earlier tracked transform. The helper object from
            // EnableTrackLookAtViaPosition is kept, and is destroyed only by UntrackLookAt.
            m_lookAtTransform = transform;

            if (snap)
            {
                m_lookAtPositionSmoother.Snap(m_lookAtTransform.position);
            }
            else
            {
                Vector3 position = m_lookAtTransform.position;
                m_lookAtPositionSmoother.SetTarget(position);
            }
        }

        public void SetTrackLookAtPosition(Vector3 position)
        {
            // Moves the tracked transform itself, which may be an outside object. It needs
            // tracking to be on, because with none m_lookAtTransform is null and this throws.
            m_lookAtTransform.position = position;
        }
        
        public Vector2 GetTrackLookAtScreenPosition()
        {
            // Projects the smoothed look-at point rather than the raw transform, so the result
            // follows the eased camera view.
            Vector2 screenPosition = m_cameraBase.GetPhysicalCamera().GetUnityCamera().WorldToScreenPoint(m_lookAtPositionSmoother.GetCurrent());
            // Flips y so that it counts down from the top of the screen; with a height of 1080, a
            // projected y of 100 becomes 980.
            screenPosition.y = Screen.height - screenPosition.y;
            return screenPosition;
        }

        public void UntrackLookAt()
        {
            m_lookAtTransform = null;

            if (m_lookAtObject)
            {
                // Only the helper object this mode created is destroyed. An outside transform
                // passed to EnableTrackLookAtViaTransform is simply dropped.
                Destroy(m_lookAtObject);
                m_lookAtObject = null;
            }
        }
        
        private void UpdateLookAtPosition(float dt)
        {
            Vector3 position = m_lookAtTransform.position;
            // The target is refreshed every frame, so a moving look-at transform is followed and
            // the easing comes from this smoother alone.
            m_lookAtPositionSmoother.SetTarget(position);
            if (m_snap)
            {
                m_lookAtPositionSmoother.Snap();
            }
            else
            {
                m_lookAtPositionSmoother.Update(dt);
            }
            
            // Measured from the tripod root and not the distance-capped tripod position, so the
            // angles point at the look-at point from the root.
            Vector3 fromTripodToLookAt = (m_lookAtPositionSmoother.GetCurrent() - m_tripodRootPositionSmoother.GetCurrent());
            
            float yaw = 0.0f;
            float pitch = 0.0f;
            bool hitSphere = false;

            yaw = CameraMaths.YawFromVector(fromTripodToLookAt);
            pitch = CameraMaths.PitchFromVector(fromTripodToLookAt);
            
            // The yaw and pitch smoothers are snapped, so in look-at mode their easing comes only
            // from the look-at position smoother.
            m_smoothYaw.Snap(yaw);
            m_smoothPitch.Snap(pitch);
            if (m_snap)
            {
                m_smoothRoll.Snap();
            }
            else
            {
                m_smoothRoll.Update(dt);
            }

            if (!hitSphere)
            {
                ForwardRPYToVirtualCamera();
                // Uses the roll just forwarded to the virtual camera, so the tripod and the
                // virtual camera agree. ReflectTripodToCameraBase later copies this rotation onto
                // the camera base.
                m_tripod.transform.rotation = Quaternion.Euler(pitch, yaw, m_virtualCamera.GetPOVRoll());
            }
        }
        
        private void UpdateLookAtDistance(float dt)
        {
            if (m_snap)
            {
                m_distanceSmoother.Snap();
            }
            else
            { 
                m_distanceSmoother.Update(dt);
            }
            
            Vector3 lookAt = m_lookAtPositionSmoother.GetCurrent();
            Vector3 tripodRoot = m_tripodRootPositionSmoother.GetCurrent();
            Vector3 direction = tripodRoot - lookAt;
            float directionMagnitude = direction.magnitude;
            
            // Capped at the current gap, so the camera only moves toward the look-at point and
            // never past the root. For example, with a distance of 10 and a gap of 4 the tripod
            // stays at the root. With a distance of 3 it sits 3 units from the look-at point.
            float maxDistance = Mathf.Min(m_distanceSmoother.GetCurrent(), directionMagnitude);
            if (directionMagnitude < maxDistance)
            {
                m_tripod.transform.position = tripodRoot;
                m_distanceSmoother.SetCurrent(directionMagnitude);
            }
            else
            {
                // Places the tripod on the line from the look-at point back toward the root,
                // maxDistance away from the look-at point.
                Vector3 newPosition = lookAt + direction.normalized * maxDistance;
                m_tripod.transform.position = newPosition;
            }
        }
        
        public void SetTargetLookAtDistanceMax(float distance, bool snap)
        {
            // Distances below 1 are raised to 1, so a request of 0.3 gives a bound of 1.
            float dist = Mathf.Max(1.0f, distance);
            if (snap)
            {
                m_distanceSmoother.Snap(dist);
            }
            else
            {
                m_distanceSmoother.SetTarget(dist);
            }
        }
        
        public float GetTargetLookAtDistanceMax()
        {
            // Returns the target bound, which may differ from the eased value currently in use.
            return m_distanceSmoother.GetTarget();
        }
        
        public void SetTargetOffset(Vector3 offset, bool snap)
        {
            if (snap)
            {
                m_offsetSmoother.Snap(offset);
            }
            else
            {
                m_offsetSmoother.SetTarget(offset);
            }
        }
        
        public Vector3 GetTargetOffset()
        {
            return m_offsetSmoother.GetTarget();
        }

        public void EnableInstantMode(bool yes)
        {
	        m_instantMode = yes;
        }

        public override void Snap()
        {
	        // A tracked look-at transform gives the look-at target; the smoothers jump to the
	        // targets they hold.
	        if (m_lookAtTransform)
	        {
		        Vector3 lookAtPosition = m_lookAtTransform.position;
		        m_lookAtPositionSmoother.SetTarget(lookAtPosition);
	        }
	        
	        m_tripodRootPositionSmoother.Snap();
	        m_lookAtPositionSmoother.Snap();
	        m_distanceSmoother.Snap();
	        m_offsetSmoother.Snap();
	        m_smoothRoll.Snap();
	        m_smoothPitch.Snap();
	        m_smoothYaw.Snap();
	        m_snap = true;
        }
        
        public float GetFOV()
        {
	        return m_virtualCamera.GetLens().FieldOfView;
        }

        public void SetFOV(float fov)
        {
	        LensSettings lens = m_virtualCamera.GetLens();
	        // LensSettings is a struct, so the changed copy must be written back through SetLens.
	        // The write is skipped when the field of view is already approximately equal.
	        if (!Mathf.Approximately(lens.FieldOfView, fov))
	        {
		        lens.FieldOfView = fov;
		        m_virtualCamera.SetLens(lens);
	        }
        }
        #endregion
    }
	
    // 
    // Camera Mode: SpaceEditing
    //
    
    [RequireComponent(typeof(CameraBase))]
    public sealed class CameraModeSpaceEditing : CameraMode, ICameraModeEditing
    {
		#region Space Editing Camera Mode Logic
		
		/////////////////////////////////////////////////////////////
		////            Space Editing Camera Mode Logic          ////
		/////////////////////////////////////////////////////////////
		
        [Header("Mode Vars")]
        private Dictionary<int, Vector3> m_spaceEditingCameraPosition;
        private Dictionary<int, Quaternion> m_spaceEditingCameraRotation;
        
        private CameraModeSpaceEditing() : base(eCameraModes.SpaceEditing)
        {
        }
        
        protected override void Awake()
        {
	        base.Awake();
	        // Both maps are built in Awake, so they are empty, not null, by the time Start or any
	        // caller runs.
	        m_spaceEditingCameraPosition = new Dictionary<int, Vector3>();
	        m_spaceEditingCameraRotation = new Dictionary<int, Quaternion>();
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
	        // Reads the base class's Enabled property; this class keeps no enabled flag of its
	        // own.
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
