/*
 * Wraps whichever Cinemachine camera component sits on the same GameObject and gives a camera
 * manager one set of calls to drive it. Awake detects the camera type in a fixed order, caches the
 * components it needs and, for a FreeLook, the authored orbit and composer values. It then
 * disables the Cinemachine component, registers with Services.CameraManager and deactivates the
 * GameObject, so later activation goes through OnEnable. FreeLook and POV methods assert on the
 * detected type and cast through SafeCastVirtualToCameraType. Zoom and composer offsets scale the
 * cached authored values rather than the current ones, and InvalidateCamera drops Cinemachine's
 * previous state, and any CameraHits state, so the next update cuts instead of damping.
 */
using Cinemachine;
using GARRAREX;
using static GARRAREX.Services;
using UnityEngine;
using Ref = GARRAREX.Services.Ref;

namespace CameraSystem2
{
    public sealed class CameraVirtual : MonoBehaviour
    {
        /// <summary>
        /// Indexes the three FreeLook rigs in the same order as GetRig(0..2) and m_Orbits; endEnum
        /// equals 3 and serves as the rig count in ResetFreelookComposers.
        /// </summary>
        private enum Rigs
        {
            Top = 0,
            Middle,
            Bottom,
            endEnum
        }

        // Positions the camera at a specific location, rotating rig to point at the attached targets.
        // By default, cameraVirtualSnap auto detects the type of camera, but you can override this.
        public enum eCameraVirtualCameraType
        {
            /// <summary>
            /// DoNothing is what Awake assigns for a plain CinemachineVirtualCamera, and it is the
            /// type the POV accessors and the first case of GetLens and SetLens expect.
            /// </summary>
            DoNothing = 0,
            FreeLook,
            MixingCamera,
            BlendListCamera,
            ClearShot,
            StateDrivenCamera,
            /// <summary>
            /// endEnum is the value left in m_virtualCameraType when Awake finds none of the
            /// recognised Cinemachine components.
            /// </summary>
            endEnum
        }

        /// <summary>
        /// Undefined holds until SetFreelookMode is called. Standard switches the FreeLook to
        /// world-space binding, and Smart switches it to simple follow with world up.
        /// </summary>
        public enum eFreelookMode
        {
            Undefined = 0,
            Standard,
            Smart
        }

        /// <summary>
        /// Set once in Awake by the first component type that matches. Every FreeLook and POV
        /// method asserts on this value before casting the camera.
        /// </summary>
        private eCameraVirtualCameraType m_virtualCameraType = eCameraVirtualCameraType.endEnum;

        private bool m_editComposer = false;       // something to workaround the AnimationClip assigning manual bindings to transformComponents
        [SerializeField] private string m_name;
        public string Name => m_name;

        /// <summary>
        /// Set true in whichever Awake branch finds a camera. Only Snap, the LookAt and Follow
        /// setters and GetLookAtTransform check it; the other methods rely on the assert inside
        /// SafeCastVirtualToCameraType instead.
        /// </summary>
        private bool m_hasCinemachineCameraAttached = false; // Used for avoiding code crashes in cases when we don;t have a cinemachineCamera.
        /// <summary>
        /// The single Cinemachine camera found in Awake, or null if none was found. OnEnable and
        /// OnDisable check for null before toggling it.
        /// </summary>
        private CinemachineVirtualCameraBase m_virtualCamera;
        /// <summary>
        /// Looked up only for a plain CinemachineVirtualCamera. It is null for every other type, or
        /// when that camera's pipeline has no POV aim stage, which is what the asserts in the POV
        /// yaw and pitch accessors guard.
        /// </summary>
        private Cinemachine.CinemachinePOV m_povComponent = null;
        private Cinemachine.CinemachineHardLockToTarget m_povHardLockToTargetComponent = null;

        /// <summary>
        /// Optional sibling component. m_supportsHits caches the null test, so EnableHits,
        /// GetHitsEnabled, GetHitsCollider and both invalidate methods quietly do nothing when it
        /// is missing.
        /// </summary>
        private CameraHits m_cameraHits = null;
        private bool m_supportsHits = false;

        // We have 3 rigs, which allows us to sweep 90+ pitch from an overhead shot to a floor-upwards angle.
        private Cinemachine.CinemachineVirtualCamera[] m_rigs = null;
        /// <summary>
        /// Holds one entry for a plain virtual camera, which is null if it has no composer. For a
        /// FreeLook it holds three entries indexed by Rigs.
        /// </summary>
        private Cinemachine.CinemachineComposer[] m_composers = null;

        // Values passed in at construction time.
        private CinemachineFreeLook.Orbit[] m_originalOrbits = null;
        /// <summary>
        /// The authored ScreenX and ScreenY of each FreeLook rig's composer. It is the baseline
        /// that SetFreelookScreenOffsetPercent multiplies and that ResetFreelookComposers restores,
        /// and it is filled only in the FreeLook branch.
        /// </summary>
        private Vector2[] m_originalComposerScreen = null;
        /// <summary>
        /// Reciprocal of the authored middle orbit radius. SetFreelookZoom uses it to turn a
        /// desired middle-rig distance into one uniform scale; for example, a radius of 5 gives
        /// 0.2.
        /// </summary>
        private float m_oneOverMiddleOrbitRadius = 0.0f;

        // Calculated at construction time for this camera.  We let it 'overshoot' slightly.
        private float m_topRigPitch = 0.0f;
        private float m_bottomRigPitch = 0.0f;

        /// <summary>
        /// Records the last mode applied by SetFreelookMode; GetFreelookMode asserts while it is
        /// still Undefined.
        /// </summary>
        private eFreelookMode m_freelookMode = eFreelookMode.Undefined;

        // We should be able to make our camera rig fit the following extremities.  From 75 degrees looking up, to 45 looking down.
        // From these we should be able to calculate good values to create a complete offset camera system.
        CinemachineFreeLook.Orbit m_topRigMin = new CinemachineFreeLook.Orbit { m_Height = 1.0f, m_Radius = 1.0f };

        CinemachineFreeLook.Orbit m_bottomRigMin = new CinemachineFreeLook.Orbit { m_Height = -0.3f, m_Radius = 0.65f };

        /// <summary>
        /// Runs the type checks in order, and the first match wins, so a GameObject carrying both a
        /// CinemachineVirtualCamera and a FreeLook is treated as DoNothing. Only the first two
        /// branches cache extra components; the mixing, blend list, clear shot and state driven
        /// branches store just the camera and its type.
        /// </summary>
        private void Awake()
        {
            // Store the virtual camera.  If it is an unknown type, it is the job of the consumer to pick it up and create it.
            if (GetComponent<CinemachineVirtualCamera>())
            {
                var cvcamComponent = GetComponent<CinemachineVirtualCamera>();
                m_virtualCamera = cvcamComponent;
                CinemachineVirtualCamera focalCamera = (CinemachineVirtualCamera)m_virtualCamera;

                // A plain camera is marked DoNothing, so the POV accessors and the lens methods
                // accept it while every FreeLook method asserts.
                m_virtualCameraType = eCameraVirtualCameraType.DoNothing;

                // Build lookup table for pitch rigs

                m_composers = new CinemachineComposer[1] { focalCamera.GetCinemachineComponent<CinemachineComposer>() };

                // Null unless the camera's aim stage is CinemachinePOV; GetPOVYaw, SetPOVYaw,
                // GetPOVPitch and SetPOVPitch all dereference it after asserting.
                m_povComponent = focalCamera.GetCinemachineComponent<CinemachinePOV>();

                m_povHardLockToTargetComponent = focalCamera.GetCinemachineComponent<CinemachineHardLockToTarget>();

                m_hasCinemachineCameraAttached = true;
            }
            else if (GetComponent<CinemachineFreeLook>() != null)
            {
                var cinemachineFreeLook = GetComponent<CinemachineFreeLook>();

                // Build lookup table for pitch rigs
                m_rigs = new[] { cinemachineFreeLook.GetRig(0), 
                                 cinemachineFreeLook.GetRig(1), 
                                 cinemachineFreeLook.GetRig(2) };

                // Each rig must use a CinemachineComposer as its aim stage, because the next
                // statement reads ScreenX and ScreenY from all three entries.
                m_composers = new[] { m_rigs[(int)Rigs.Top].GetCinemachineComponent<CinemachineComposer>(),
                                      m_rigs[(int)Rigs.Middle].GetCinemachineComponent<CinemachineComposer>(),
                                      m_rigs[(int)Rigs.Bottom].GetCinemachineComponent<CinemachineComposer>() };

                m_originalComposerScreen = new[] { new Vector2(m_composers[0].m_ScreenX, m_composers[0].m_ScreenY),
                                                   new Vector2(m_composers[1].m_ScreenX, m_composers[1].m_ScreenY), 
                                                   new Vector2(m_composers[2].m_ScreenX, m_composers[2].m_ScreenY) };


                // Copies height and radius element by element into a new array, so later zoom
                // changes to m_Orbits cannot alter these baselines. Because SetFreelookZoom always
                // scales from these copies, repeated calls do not compound.
                m_originalOrbits = new CinemachineFreeLook.Orbit[cinemachineFreeLook.m_Orbits.Length];
                for (int i = 0; i < cinemachineFreeLook.m_Orbits.Length; ++i)
                {
                    m_originalOrbits[i].m_Height = cinemachineFreeLook.m_Orbits[i].m_Height;
                    m_originalOrbits[i].m_Radius = cinemachineFreeLook.m_Orbits[i].m_Radius;
                }

                // Requires at least two orbits and a non-zero authored middle radius, since index
                // 1 is read and its radius is inverted.
                m_oneOverMiddleOrbitRadius = 1.0f / m_originalOrbits[(int)Rigs.Middle].m_Radius;

                m_virtualCameraType = eCameraVirtualCameraType.FreeLook;

                m_virtualCamera = cinemachineFreeLook;
                m_hasCinemachineCameraAttached = true;

                // Calculate our rig pitch values

                Vector3 topRigPoint = new Vector3(0.0f, -cinemachineFreeLook.m_Orbits[(int)Rigs.Top].m_Height, cinemachineFreeLook.m_Orbits[(int)Rigs.Top].m_Radius);
                Vector3 middleRigPoint = new Vector3(0.0f, -cinemachineFreeLook.m_Orbits[(int)Rigs.Middle].m_Height, cinemachineFreeLook.m_Orbits[(int)Rigs.Middle].m_Radius);
                Vector3 bottomRigPoint = new Vector3(0.0f, -cinemachineFreeLook.m_Orbits[(int)Rigs.Bottom].m_Height, cinemachineFreeLook.m_Orbits[(int)Rigs.Bottom].m_Radius);

                float topRigPitch = CameraMaths.PitchFromVector(topRigPoint);
                float middleRigPitch = CameraMaths.PitchFromVector(middleRigPoint);
                float bottomRigPitch = CameraMaths.PitchFromVector(bottomRigPoint);

                m_topRigPitch = topRigPitch + middleRigPitch;
                m_bottomRigPitch = bottomRigPitch - middleRigPitch;
            }
            else if (GetComponent<CinemachineMixingCamera>() != null)
            {
                var cinemachineMixingCamera = GetComponent<CinemachineMixingCamera>();

                m_virtualCamera = cinemachineMixingCamera;
                m_virtualCameraType = eCameraVirtualCameraType.MixingCamera;

                m_hasCinemachineCameraAttached = true;
            }
            else if (GetComponent<CinemachineBlendListCamera>() != null)
            {
                var cinemachineBlendListCamera = GetComponent<CinemachineBlendListCamera>();

                m_virtualCamera = cinemachineBlendListCamera;
                m_virtualCameraType = eCameraVirtualCameraType.BlendListCamera;

                m_hasCinemachineCameraAttached = true;
            }
            else if (GetComponent<CinemachineClearShot>() != null)
            {
                var cinemachineClearShotCamera = GetComponent<CinemachineClearShot>();

                m_virtualCamera = cinemachineClearShotCamera;
                m_virtualCameraType = eCameraVirtualCameraType.ClearShot;

                m_hasCinemachineCameraAttached = true;
            }
            else if (GetComponent<CinemachineStateDrivenCamera>() != null)
            {
                var cinemachineStateDrivenCamera = GetComponent<CinemachineStateDrivenCamera>();

                m_virtualCamera = cinemachineStateDrivenCamera;
                m_virtualCameraType = eCameraVirtualCameraType.StateDrivenCamera;

                m_hasCinemachineCameraAttached = true;
            }

            // Hits are looked up for every camera type, including the case where no Cinemachine
            // camera was found.
            m_cameraHits = GetComponent<CameraHits>();
            m_supportsHits = m_cameraHits != null;

            if (m_hasCinemachineCameraAttached == true)
            {
                // The Cinemachine component stays disabled until OnEnable, so a registered but
                // inactive camera does not take part in Cinemachine's camera selection.
                m_virtualCamera.enabled = false;
            }

            // Registration happens while the GameObject is still active. OnDestroy undoes it.
            Services.CameraManager.RegisterVirtualCamera(this);

            // Every camera starts inactive. Activating the GameObject later runs OnEnable, which
            // re-enables the Cinemachine component and resets its state.
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // During teardown the camera manager may already be gone, so unregistering is
            // attempted only while Ref.CameraManager reports that it exists.
            if (Ref.CameraManager.Exists == true)
            {
                Services.CameraManager.UnregisterVirtualCamera(this);
            }
        }

        /// <summary>
        /// Re-enables the Cinemachine component and then invalidates it, so the camera starts from
        /// its current targets rather than damping from whatever state it held when it was last
        /// disabled.
        /// </summary>
        private void OnEnable()
        {
            if (m_virtualCamera != null)
            {
                m_virtualCamera.enabled = true;

                if (m_virtualCameraType == eCameraVirtualCameraType.FreeLook)
                {
                    // Passing all false turns off both automatic yaw and pitch recentring. With
                    // snap false, no axis value is written and the method does not invalidate; the
                    // InvalidateCamera call below does that.
                    SetFreelookRecentre(false, false, false);
                }

                InvalidateCamera();
            }
        }

        private void OnDisable()
        {
            if (m_virtualCamera != null)
            {
                m_virtualCamera.enabled = false;
            }
        }

        /// <summary>
        /// The is-test also accepts subclasses of T. When there is no camera or the type does not
        /// match, it asserts and returns null.
        /// </summary>
        public T GetCinemachineCamera<T>() where T : CinemachineVirtualCameraBase
        {
            if (m_hasCinemachineCameraAttached == true && m_virtualCamera is T)
            {
                return (T)m_virtualCamera;
            }

            DebugAssert.Assert(false, "GetCamera - Cannot cast to type");
            return null;
        }

        // This snaps the camera to world-position newPosition, at the angles specified in the earlier parameters. Use this to setup cameras based on animation frames.
        // Prefer this call over Snap();
        public void Snap(Vector3 newPosition, float roll, float pitch, float yaw)
        {
            if (m_hasCinemachineCameraAttached == false) { return; }

            // Moves the Follow transform in its parent's local space and sets the LookAt
            // transform's world rotation, with Euler order x = pitch, y = yaw, z = roll. Both
            // targets must be assigned beforehand. The parameterless Snap then discards the
            // previous state, so the camera jumps there.
            m_virtualCamera.Follow.localPosition = newPosition;
            m_virtualCamera.LookAt.rotation = Quaternion.Euler(pitch, yaw, roll);

            Snap();
        }

        /// <summary>
        /// Discards Cinemachine's previous state, and any hit state, so the next update places the
        /// camera without damping or blending. It does nothing when no camera was found.
        /// </summary>
        public void Snap()
        {
            if (m_hasCinemachineCameraAttached == false) { return; }

            InvalidateCamera();
        }

        public void SetLookAtTransform(Transform transform)
        {
            if (m_hasCinemachineCameraAttached == false) { return; }

            m_virtualCamera.LookAt = transform;
        }
        
        public Transform GetLookAtTransform()
        {
            // Returns null both when no camera was found and when the camera has no LookAt target.
            if (m_hasCinemachineCameraAttached == false) { return null; }

            return m_virtualCamera.LookAt;
        }

        /// <summary>
        /// Returns this component's own transform, not the camera's Follow or LookAt target.
        /// </summary>
        public Transform GetTripodTransform()
        {
            return transform;
        }
    
        public void SetFollowTransform(Transform transform)
        {
            if (m_hasCinemachineCameraAttached == false) { return; }

            m_virtualCamera.Follow = transform;
        }

        void Update()
        {
        }
    
        /// <summary>
        /// Toggles the CameraHits component's enabled flag; the call is ignored when no CameraHits
        /// is present.
        /// </summary>
        public void EnableHits(bool yes)
        {
            if (m_supportsHits)
            {
                m_cameraHits.enabled = yes;
            }
        }

        public bool GetHitsEnabled()
        {
            if (m_supportsHits == false)
            {
                return false;
            }

            return m_cameraHits.enabled;
        }

        public CameraHits GetHitsCollider()
        {
            if (m_supportsHits == false)
            {
                return null;
            }

            return m_cameraHits;
        }

        public eCameraVirtualCameraType GetVirtualCameraType()
        {
            return m_virtualCameraType;
        }

        // zoomFactor in range 0.0f to 1.0f (ADS, scopes only realy make sense if we are zoomed in).
        // zooms out to middleRigDistanceMax (25)
        // zooms in to middleRigDistanceMin (2)
        // Outputs the current zoom factor that has actually been used by this gun.
        public float SetFreelookZoom(float zoomFactor, float middleRigDistanceMin, float middleRigDistanceMax)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookZoom : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Lerp picks the requested middle-rig distance and the reciprocal turns it into a
            // scale. With min 2, max 25 and zoomFactor 0.5 the distance is 13.5; with an authored
            // middle radius of 5 the scale is 2.7. Mathf.Lerp clamps zoomFactor to 0..1.
            float addDistance = Mathf.Lerp(middleRigDistanceMin, middleRigDistanceMax, zoomFactor) * m_oneOverMiddleOrbitRadius;

            // Every orbit's height and radius is multiplied by the same scale from its authored
            // value, so the middle radius lands on the requested distance while the rig keeps its
            // authored shape. ResetFreelookRigs restores the original values.
            for (int i = 0; i < freeLook.m_Orbits.Length; ++i)
            {
                freeLook.m_Orbits[i].m_Height = m_originalOrbits[i].m_Height * addDistance;
                freeLook.m_Orbits[i].m_Radius = m_originalOrbits[i].m_Radius * addDistance;
            }

            // Returns the scale applied to the authored orbits, 2.7 in the example above, not the
            // zoomFactor or the distance.
            return addDistance;
        }

        public void SetFreelookInputYawPitchDelta(float yawDelta, float pitchDelta)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookZoom : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Sets the input values that Cinemachine's axis states read during their own updates
            // together with the m_MaxSpeed values set by SetFreelookAxisSpeeds. They keep acting
            // until overwritten, so pass 0 to stop movement.
            freeLook.m_XAxis.m_InputAxisValue = yawDelta;
            freeLook.m_YAxis.m_InputAxisValue = pitchDelta;
        }

        public void SetFreelookRecentre(bool yawYes, bool pitchYes, bool snap)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookZoom : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // For each axis the flag enables or disables continuous recentring. With snap true the
            // axis value is written directly: yaw 0 and pitch 0.5, the middle rig. With snap false
            // the axis is recentred over its recentring time. Passing false for an axis only
            // disables it and leaves its value alone.
            freeLook.m_RecenterToTargetHeading.m_enabled = yawYes;

            if (yawYes == true)
            {
                if (snap == true)
                {
                    freeLook.m_XAxis.Value = 0.0f;
                }
                else
                {
                    freeLook.m_RecenterToTargetHeading.RecenterNow();
                }
            }

            freeLook.m_YAxisRecentering.m_enabled = pitchYes;

            if (pitchYes == true)
            {
                if (snap == true)
                {
                    freeLook.m_YAxis.Value = 0.5f;
                }
                else
                {
                    freeLook.m_YAxisRecentering.RecenterNow();
                }
            }

            // The camera is invalidated only after a snap, so a jumped axis value is not damped.
            // The gradual recentre is left to blend.
            if (snap == true)
                InvalidateCamera();
        }

        // This cannot be called in normal operation, because the AnimationClip seems to do an absurd operation - it Assigns m_ScreenX manual bindings rather than
        // assign m_composers[0].m_ScreenX bindings which is what would happen if we used a transform Path. This should never be assigned by bindings - it should
        // always be managed directly via the composer.
        // To reliably test this code, switch m_editComposer to true.
        public void SetFreelookScreenOffsetPercent(float screenX, float screenY)
        {
            // The composer body runs only while m_editComposer is true.
            if (m_editComposer == true)
            {
                DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookScreenOffset : It's not a Freelook camera dude!");

                CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

                // Values are multipliers on the authored screen positions, so (1, 1) restores
                // them. An authored ScreenX of 0.5 with screenX 1.2 gives 0.6.
                m_composers[0].m_ScreenX = m_originalComposerScreen[0].x * screenX;
                m_composers[0].m_ScreenY = m_originalComposerScreen[0].y * screenY;

                m_composers[1].m_ScreenX = m_originalComposerScreen[1].x * screenX;
                m_composers[1].m_ScreenY = m_originalComposerScreen[1].y * screenY;

                m_composers[2].m_ScreenX = m_originalComposerScreen[2].x * screenX;
                m_composers[2].m_ScreenY = m_originalComposerScreen[2].y * screenY;
            }
        }

        // Resets the freelook camera Rigs to their default settings
        public void ResetFreelookRigs()
        {
            // Writes back the orbits copied in Awake, which undoes any SetFreelookZoom scaling.
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "ResetFreelookRig : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            for (int i = 0; i < freeLook.m_Orbits.Length; ++i)
            {
                freeLook.m_Orbits[i].m_Height = m_originalOrbits[i].m_Height;
                freeLook.m_Orbits[i].m_Radius = m_originalOrbits[i].m_Radius;
            }
        }

        // Resets the freelook Composer settings to their default settings
        public void ResetFreelookComposers()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "ResetFreelookComposers : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Loops over exactly three rigs, matching the three composers and baselines built in
            // the FreeLook branch of Awake.
            for (int i = 0; i < (int)Rigs.endEnum; ++i)
            {
                m_composers[i].m_ScreenX = m_originalComposerScreen[i].x;
                m_composers[i].m_ScreenY = m_originalComposerScreen[i].y;
            }
        }

        // Snaps the freelook camera yaw to biasAngle
        public void SetHeadingBiasAngle(float biasAngle)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetHeadingBiasAngle : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Only the bias is written; this method does not invalidate the camera.
            freeLook.m_Heading.m_Bias = biasAngle;
        }

        public void SetYawRelativeClamps(float yawRelativeMin, float yawRelativeMax, bool wrap)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetYawRelativeClamps : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Limits for the yaw axis value. With wrap false the value stops at each limit; with
            // wrap true it runs from one limit round to the other.
            freeLook.m_XAxis.m_MinValue = yawRelativeMin;
            freeLook.m_XAxis.m_MaxValue = yawRelativeMax;
            freeLook.m_XAxis.m_Wrap = wrap;
        }

        public void SetRecentreYawTime(float time)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetRecentreYawTime : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Used by the gradual path of SetFreelookRecentre and by continuous yaw recentring
            // while that is enabled.
            freeLook.m_RecenterToTargetHeading.m_RecenteringTime = time;
        }

        public void SetRecentrePitchTime(float time)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetRecentrePitchTime : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // The pitch counterpart, used by the gradual pitch recentre and continuous pitch
            // recentring.
            freeLook.m_YAxisRecentering.m_RecenteringTime = time;
        }

        // Roll
        public float GetFreelookRoll()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "GetFreelookRoll : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // A FreeLook has no separate roll control here, so roll is the lens Dutch angle.
            return freeLook.m_Lens.Dutch;
        }

        // Yaw
        public float GetFreelookYaw()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "GetFreelookYaw : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Read from the last computed camera state. It reflects the last Cinemachine update,
            // not a value just written by SetFreelookYaw, and eulerAngles.y lies in 0..360.
            return freeLook.State.CorrectedOrientation.eulerAngles.y;
        }

        public void SetFreelookYaw(float yaw)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookYaw : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Writes the yaw axis value after passing it through CameraMaths.AngleNormaliseSigned.
            // This is the axis value, not the world orientation that GetFreelookYaw reads back.
            freeLook.m_XAxis.Value = CameraMaths.AngleNormaliseSigned(yaw);
        }
    
        // Pitch
        public float GetFreelookPitch()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "GetFreelookPitch : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();
            // eulerAngles.x lies in 0..360, so a camera tilted 10 degrees upward reads about 350,
            // not -10.
            return freeLook.State.CorrectedOrientation.eulerAngles.x;
        }

        // Pitch Rig Percentage
        public void SetFreelookPitchPercentage(float pitch)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookPitch : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();
            DebugAssert.Assert(pitch >= 0.0f && pitch <= 1.0f, "SetFreelookPitch : This is not an angle, it's 0.0f for fully BottomRig, 0.5f for fully MiddleRig and 1.0f for fully TopRig.");
            // 0 is fully bottom rig, 0.5 the middle rig and 1 the top rig. Clamp01 keeps the axis
            // in range even when the assert does not stop execution, so 1.3 becomes 1.
            freeLook.m_YAxis.Value = Mathf.Clamp01(pitch);
        }


        public float GetFreelookPitchPercentage()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "GetFreelookPitchPercentage : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();
            return freeLook.m_YAxis.Value;
        }

        public Vector3 GetFreelookForwardVector()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "GetFreelookForwardVector : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();
            // Rotates world forward by the last computed orientation, so the result lags any
            // change made since Cinemachine's last update.
            return freeLook.State.CorrectedOrientation * Vector3.forward;
        }

        public void SetFreelookAxisSpeeds(float yawSpeed, float pitchSpeed)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "SetFreelookAxisSpeeds : It's not a Freelook camera dude!");

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();
            // Maximum speeds that Cinemachine's axis states apply to the input values set by
            // SetFreelookInputYawPitchDelta.
            freeLook.m_XAxis.m_MaxSpeed = yawSpeed;
            freeLook.m_YAxis.m_MaxSpeed = pitchSpeed;
        }

        public void SetFreelookMode(eFreelookMode mode)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook);

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // m_freelookMode is recorded only after the binding switch succeeds. An unknown mode
            // asserts and leaves both the binding and the recorded mode unchanged.
            switch (mode)
            {
                case eFreelookMode.Standard:
                    SwitchToWorldBinding();
                    m_freelookMode = eFreelookMode.Standard;
                    break;
                case eFreelookMode.Smart:
                    SwitchToSimpleFollow();
                    m_freelookMode = eFreelookMode.Smart;
                    break;
                default:
                    DebugAssert.Assert(false, "Unknown mode : {0}", mode.ToString());
                    break;
            }
        }

        private void SwitchToWorldBinding()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook);

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // Flattens the camera's offset from its Follow target onto the XZ plane and measures
            // its signed angle from world back about world up. A camera on the target's +X side
            // gives (1,0,0) and an angle of -90.
            Vector3 heading = freeLook.State.RawPosition - freeLook.Follow.position;
            heading.y = 0.0f;
            float yAxisValue = Vector3.SignedAngle(Vector3.back, heading, Vector3.up);

            // InternalUpdateCameraState with a deltaTime of -1 makes Cinemachine update
            // immediately without damping, so the new binding takes effect before the axis value
            // is written.
            freeLook.m_BindingMode = CinemachineTransposer.BindingMode.WorldSpace;
            freeLook.InternalUpdateCameraState(Vector3.up, -1);

            freeLook.m_XAxis.Value = yAxisValue;

            // Discarding the previous state makes the next regular update start from the new
            // binding instead of blending from the old one.
            freeLook.PreviousStateIsValid = false;
        }

        private void SwitchToSimpleFollow()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook);

            CinemachineFreeLook freeLook = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            // XAxis will be aligned behind the character, ignoring the XAxis value
            freeLook.m_BindingMode = CinemachineTransposer.BindingMode.SimpleFollowWithWorldUp;
            freeLook.InternalUpdateCameraState(Vector3.up, -1);


            // Zeroing the yaw axis places the camera on the default heading behind the target.
            freeLook.m_XAxis.Value = 0.0f;

            freeLook.PreviousStateIsValid = false;
        }

        public eFreelookMode GetFreelookMode()
        {
            // Until SetFreelookMode has run, this asserts and returns Undefined.
            DebugAssert.Assert(m_freelookMode != eFreelookMode.Undefined, "SetFreelookMode looks to have never been called, Mode is Undefined");
            return m_freelookMode;
        }

        // Safe cast a virtual camera
        public T SafeCastVirtualToCameraType<T>() where T : CinemachineVirtualCameraBase
        {
            // The as-cast yields null both when no camera was found and when the camera is not a
            // T. Every caller in this class uses the result without a null test, so each assumes
            // the type check its own assert makes.
            T temp = m_virtualCamera as T;
            if (temp != null) return temp;
            DebugAssert.Assert(false, "SafeCast : cast failed!");
            return null;
        }

        // Sets the far clipping plane distance in the underlying CinemachineVirtualCamera.
        public void SetFarClipPlane(float farClipPlane)
        {
            // LensSettings is a struct, so GetLens returns a copy and the edited copy must be
            // written back through SetLens. Only DoNothing and FreeLook cameras support this.
            var lensSettings = GetLens();
            lensSettings.FarClipPlane = farClipPlane;
            SetLens(lensSettings);
        }

        //Lens Settings
        public LensSettings GetLens()
        {
            switch (m_virtualCameraType)
            {
                case eCameraVirtualCameraType.DoNothing:
                    {
                        CinemachineVirtualCamera virtualCamera = SafeCastVirtualToCameraType<CinemachineVirtualCamera>();
                        return virtualCamera.m_Lens;
                    }
                case eCameraVirtualCameraType.FreeLook:
                    {
                        CinemachineFreeLook freeLookCamera = SafeCastVirtualToCameraType<CinemachineFreeLook>();
                        return freeLookCamera.m_Lens;
                    }
                default:
                    DebugAssert.Assert(false, "GetLens {0} : Add missing type!", m_virtualCameraType.ToString());
                    // Other camera types assert and get a default-constructed LensSettings.
                    return new LensSettings();
            }
        }

        // Sets the lens for this camera
        public bool SetLens(LensSettings lens)
        {
            switch (m_virtualCameraType)
            {
                case eCameraVirtualCameraType.DoNothing:
                    {
                        CinemachineVirtualCamera virtualCamera = SafeCastVirtualToCameraType<CinemachineVirtualCamera>();
                        virtualCamera.m_Lens = lens;
                        return true;
                    }
                case eCameraVirtualCameraType.FreeLook:
                    {
                        CinemachineFreeLook freeLookCamera = SafeCastVirtualToCameraType<CinemachineFreeLook>();
                        freeLookCamera.m_Lens = lens;
                        return true;
                    }
                default:
                    // Other camera types assert and report false, leaving the camera untouched.
                    DebugAssert.Assert(false, "SetLens : Add missing type !"); return false;
            }
        }

        //Invalidate Cameras
        public void InvalidateCamera()
        {
            // Hits are cleared first, then the previous state is discarded so the next update
            // neither damps nor blends. The cast to the base type succeeds for every recognised
            // camera; OnEnable reaches this only when a camera exists.
            if (m_supportsHits == true)
            {
                m_cameraHits.InvalidateHits();
            }

            CinemachineVirtualCameraBase camera = SafeCastVirtualToCameraType<CinemachineVirtualCameraBase>();
            camera.PreviousStateIsValid = false;
        }

        /// <summary>
        /// Clears only the hit state and leaves the Cinemachine camera's damping history in place,
        /// unlike InvalidateCamera.
        /// </summary>
        public void InvalidateHits()
        {
            if (m_supportsHits == true)
            {
                m_cameraHits.InvalidateHits();
            }
        }

        // Get/Set POV
        public float GetPOVRoll()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "GetPOVRoll : It's not a DoNothing camera dude!");

            CinemachineVirtualCamera virtualCamera = SafeCastVirtualToCameraType<CinemachineVirtualCamera>();
            // As with the FreeLook, POV roll is the lens Dutch angle.
            return virtualCamera.m_Lens.Dutch;
        }

        public void SetPOVRoll(float roll)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "SetPOVRoll : It's not a DoNothing camera dude!");

            CinemachineVirtualCamera virtualCamera = SafeCastVirtualToCameraType<CinemachineVirtualCamera>();
            virtualCamera.m_Lens.Dutch = roll;
        }

        public float GetPOVYaw()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "GetPOVYaw : It's not a DoNothing camera dude!");
            DebugAssert.Assert(m_povComponent != null, "GetPOVYaw : No CinemachinePOV component was attached!");

            // Reads the POV aim's horizontal axis, which is only present when the camera's aim
            // stage is CinemachinePOV.
            return m_povComponent.m_HorizontalAxis.Value;
        }

        public void SetPOVYaw(float yaw)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "SetPOVYaw : It's not a DoNothing camera dude!");
            DebugAssert.Assert(m_povComponent != null, "SetPOVYaw : No CinemachinePOV component was attached!");

            m_povComponent.m_HorizontalAxis.Value = yaw;
        }

        public float GetPOVPitch()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "GetPOVPitch : It's not a DoNothing camera dude!");
            DebugAssert.Assert(m_povComponent != null, "GetPOVPitch : No CinemachinePOV component was attached!");

            return m_povComponent.m_VerticalAxis.Value;
        }

        public void SetPOVPitch(float pitch)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "SetPOVPitch : It's not a DoNothing camera dude!");
            DebugAssert.Assert(m_povComponent != null, "SetPOVPitch : No CinemachinePOV component was attached!");

            m_povComponent.m_VerticalAxis.Value = pitch;
        }

        public Vector3 GetPOVTripodPosition()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "GetPOVTripodPosition : It's not a DoNothing camera dude!");

            CinemachineVirtualCamera virtualCamera = SafeCastVirtualToCameraType<CinemachineVirtualCamera>();
            // Reads and writes the Follow transform's world position, so Follow must be assigned;
            // Snap with a position instead writes localPosition.
            return virtualCamera.Follow.position;
        }

        public void SetPOVTripodPosition(Vector3 tripodPosition)
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.DoNothing, "SetPOVTripodPosition : It's not a DoNothing camera dude!");

            CinemachineVirtualCamera virtualCamera = SafeCastVirtualToCameraType<CinemachineVirtualCamera>();
            virtualCamera.Follow.position = tripodPosition;
        }

        // Get YRange
        private float GetFreeLookYRange()
        {
            DebugAssert.Assert(m_virtualCameraType == eCameraVirtualCameraType.FreeLook, "GetFreeLookYRange : It's not a Freelook camera dude!");

            CinemachineFreeLook virtualCamera = SafeCastVirtualToCameraType<CinemachineFreeLook>();

            CinemachineFreeLook.Orbit orbit = virtualCamera.m_Orbits[(int)Rigs.Top];
            Vector3 topTarget = new Vector3(0.0f, orbit.m_Height, orbit.m_Radius);
            orbit = virtualCamera.m_Orbits[(int)Rigs.Bottom];
            Vector3 bottomTarget = new Vector3(0.0f, orbit.m_Height, orbit.m_Radius);

            return Vector3.Angle(topTarget, bottomTarget);
        }
    }
}
