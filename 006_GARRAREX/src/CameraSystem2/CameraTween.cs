/*
 * Moves an orbit camera from its current state to a target CameraSetting over a set time, writing
 * interpolated limits into a shared settings object that the parent camera also holds.
 * StartTweenTimeBased captures the start state and arms the tween. UpdateTween must then be called
 * each frame with elapsed time; it advances a 0-to-1 progress value and calls AddDelta to ease
 * every limit pair. Once progress reaches 1 the tween is marked finished, and one more UpdateTween
 * clears any yaw or pitch auto-align flags and returns to idle. StopTween, Snap, ClearTween and
 * CancelPendingYawAlign end or alter a running tween from outside.
 */
using UnityEngine;

namespace CameraSystem2
{
    /// <summary>
    /// This class supports camera tweening. A tween is a movement of the camera from it's settings in one CameraSetting to another
    /// </summary>
    public class CameraTween
    {
        public delegate void TweenMethod(CameraOrbit lCameraController);

        /// <summary>
        /// None means idle. FinishedTween is a one-call cleanup step. Time means a timed tween is
        /// in progress.
        /// </summary>
        public enum eTweenType
        {
            None,
            FinishedTween,
            Time,
        };
        
        // Current settings of camera. This would be the calculated value of the camera if it were tweening
        private CameraSetting m_currentCameraSettings;

        private float m_XRotation;
        private float m_YRotation;

        private bool m_autoAlignYaw;
        private bool m_autoAlignPitch;

        private bool m_forcedToStopAutoAlignYaw;

        /// <summary>
        /// Signed shortest-path yaw change for auto-align, fixed when the tween starts so yaw
        /// limits can slide by it without wrapping the long way round.
        /// </summary>
        private float m_deltaAutoAlignYaw;
        CameraBase m_parentCamera;
        
        // Performs easing in out of tween movement, Function is set to Ease In Out function in constructor.
        public delegate float easeInOut(float start, float end, float value);
        private easeInOut m_EaseInOut;
        private AnimationCurve m_TweenFunction;


        public Transform CurrentLookAtTransform { get { return m_parentCamera.m_Target; } }
        public float CurrentCameraYaw { get { return m_parentCamera.Yaw; } set { m_parentCamera.Yaw = value; } }
        public float CurrentCameraPitch { get { return m_parentCamera.Pitch; } set { m_parentCamera.Pitch = value; } }
        public float CurrentCameraRoll { get { return m_parentCamera.Roll; } set { m_parentCamera.Roll = value; } }

        public float AutoAlignYawTargetAngle { get { return m_XRotation; } set { m_XRotation = value; } }
        public float AutoAlignPitchTargetAngle { get { return m_YRotation; } set { m_YRotation = value; } }
        public bool AutoAlignYaw { get { return m_autoAlignYaw; } }
        public bool AutoAlignPitch { get { return m_autoAlignPitch; } }
        public float BiasYaw { get => m_biasYaw; set => m_biasYaw = value; }

        public bool GetDoingTween { get { return m_Tween != eTweenType.None; } }

        
        // Start is the settings at the start of the lerping, End is the camera settings at the end of the tweening
        private CameraSetting m_startSettings, m_endSettings;
        eTweenType m_Tween;
        public float m_TweenSpeed = 1f;
        public float m_TweenEpsilon = 1f;
        float m_TweenTime;
        float m_TweenDelta;
        public float m_Zoom = 1f;
        private Transform m_startTargetTransform;
        private Transform m_endTargetTransform;

        public CameraSetting TweenTargetCameraSettings { get { return m_endSettings; } set { m_endSettings = value; } }
        public Transform TweenEndTargetTransform { get { return m_endTargetTransform; } set { m_endTargetTransform = value; } }

        /// <summary>
        /// Both start and end begin as clones of the camera's settings, so a tween before any Start
        /// call eases between equal values. The ease-in-out curve maps progress 0 to 0 and 1 to 1.
        /// </summary>
        public CameraTween(CameraBase parentCamera, CameraSetting parentCameraSettings)
        {
            m_parentCamera = parentCamera;
            m_currentCameraSettings = parentCameraSettings;
            m_startSettings = m_parentCamera.CloneCameraSettings();
            m_endSettings = m_parentCamera.CloneCameraSettings();
            m_TweenFunction = AnimationCurve.EaseInOut(0, 0, 1, 1);
            m_EaseInOut = Evaluate;
        }

        /// <summary>
        /// Starts a tween in a certain time
        /// </summary>
        public void StartTweenTimeBased(float time, CameraSetting endSettings, Transform endTransform)
        {
            // The stored transform is read by the overload below as the start target, not the end.
            m_endTargetTransform = endTransform;
            StartTweenTimeBased(time, endSettings);
        }
        public void StartTweenTimeBased(float time, CameraSetting endSettings)
        {
            // A new tween during a running one can only shorten the time. Example: 2 seconds left
            // on the running tween and 3 asked for gives 2. The zero check stops an instant tween
            // from forcing later tweens to be instant too.
            if (GetDoingTween && m_TweenTime != 0)
                time = Mathf.Min(time, m_TweenTime);
            m_parentCamera.ForceRefreshOffset = true;
            m_startSettings = m_parentCamera.CloneCameraSettings();
            m_endSettings = endSettings;
            // Collapsing each start min and max to the current angle makes interpolation begin
            // exactly where the camera points. Yaw is normalised first so the later angle lerp
            // starts from a comparable value.
            m_startSettings.m_MinX = m_startSettings.m_MaxX = CameraMaths.AngleNormalise(CurrentCameraYaw);
            m_startSettings.m_MinY = m_startSettings.m_MaxY = CurrentCameraPitch;
            m_startSettings.m_MinZ = m_startSettings.m_MaxZ = CurrentCameraRoll;
            if (m_endTargetTransform != null)
                m_startTargetTransform = m_endTargetTransform;
            else
                m_startTargetTransform = CurrentLookAtTransform;
            // The end target is always the current look-at transform, so the look-at point only
            // moves when a different start target was stored beforehand.
            m_endTargetTransform = CurrentLookAtTransform;
            m_TweenTime = time;
            m_forcedToStopAutoAlignYaw = false;
            m_Tween = eTweenType.Time;
            m_autoAlignYaw = m_endSettings.ForceYawToAlign;
            m_autoAlignPitch = m_endSettings.ForcePitchToAlign;
            if (m_autoAlignYaw)
                m_deltaAutoAlignYaw = Mathf.DeltaAngle(CurrentCameraYaw, m_endSettings.ForceYawAngle + m_biasYaw);
            else
                m_deltaAutoAlignYaw = 0;
            // For zero time the first UpdateTween applies the end values and marks the tween
            // finished; the second runs the FinishedTween cleanup so the tween is idle on return.
            if (m_TweenTime == 0)
            {
                m_TweenDelta = 1;
                UpdateTween(1);
                UpdateTween(1);
            }
            else
                m_TweenDelta = 0;
        }

        public void StopTween(bool finishMovement)
        {
            // Finishing jumps to the end values through the same two-call sequence as an instant
            // tween. Stopping without finishing leaves the settings at whatever partial values the
            // last update wrote.
            if (finishMovement)
            {
                m_TweenDelta = 1;
                UpdateTween(1f);
                UpdateTween(1f);
                m_parentCamera.ForceRefreshOffset = true;
            }
            else
            {
                m_autoAlignYaw = false;
                m_autoAlignPitch = false;
                m_Tween = eTweenType.None;
            }
        }

        public void ClearTween()
        {
            // Unlike StopTween, auto-align flags and settings are left as they are.
            m_Tween = eTweenType.None;
        }

        public void CancelPendingYawAlign()
        {
            // Widening yaw limits to plus or minus 360 frees yaw. The forced flag then makes
            // AddDelta skip yaw limits for the rest of the tween, so the widened limits stay.
            if (m_autoAlignYaw && m_Tween != eTweenType.None)
            {
                m_currentCameraSettings.m_MaxX = 360;
                m_currentCameraSettings.m_MinX = -360f;
                m_autoAlignYaw = false;
                m_forcedToStopAutoAlignYaw = true;
            }
        }

        float m_biasYaw;


        public void UpdateTween(float dt)
        {
            // Invoke delegate and or move the camera if doing a tween, if not in the centre between the two cameras then move towards that point or interpolate to another tweening camera
            switch (m_Tween)
            {
                case eTweenType.FinishedTween:
                    // Cleanup also runs after a cancelled align, so yaw limits end at plus or
                    // minus 360 and the setting's force flag is turned off.
                    if ((m_forcedToStopAutoAlignYaw || m_autoAlignYaw))
                    {
                        m_currentCameraSettings.m_MaxX = 360;
                        m_currentCameraSettings.m_MinX = -360f;
                        m_currentCameraSettings.ForceYawToAlign = false;
                        m_autoAlignYaw = false;
                    }
                    if (m_autoAlignPitch)
                    {
                        m_currentCameraSettings.ForcePitchToAlign = false;
                        m_autoAlignPitch = false;
                    }
                    m_Tween = eTweenType.None;
                    break;
                case eTweenType.Time:
                    // Angles and look-at position are driven directly only when the start and end
                    // targets differ. Otherwise the camera follows the eased limits alone.
                    if (m_startTargetTransform != m_endTargetTransform)
                    {
                        if (m_TweenDelta < 1f)
                        {
                            // Each angle lerps by the shortest path from its start value to the
                            // midpoint of the end limits, e.g. end yaw limits 0 and 90 give a
                            // target of 45.
                            CurrentCameraYaw = Mathf.LerpAngle(m_startSettings.m_MinX, Mathf.Lerp(m_endSettings.m_MinX, m_endSettings.m_MaxX, 0.5f), m_TweenDelta);
                            CurrentCameraPitch = Mathf.LerpAngle(m_startSettings.m_MinY, Mathf.Lerp(m_endSettings.m_MinY, m_endSettings.m_MaxY, 0.5f), m_TweenDelta);
                            CurrentCameraRoll = Mathf.LerpAngle(m_startSettings.m_MinZ, Mathf.Lerp(m_endSettings.m_MinZ, m_endSettings.m_MaxZ, 0.5f), m_TweenDelta);
                        }
                        else
                        {
                            m_TweenDelta = 1;
                            CurrentCameraYaw = Mathf.Lerp(m_endSettings.m_MinX, m_endSettings.m_MaxX, 0.5f);
                            CurrentCameraPitch = Mathf.Lerp(m_endSettings.m_MinY, m_endSettings.m_MaxY, 0.5f);
                            CurrentCameraRoll = Mathf.Lerp(m_endSettings.m_MinZ, m_endSettings.m_MaxZ, 0.5f);
                        }
                        // Each axis is eased separately between the two target positions, which
                        // are read fresh on every call.
                        CurrentLookAtTransform.position = new Vector3(m_EaseInOut(m_startTargetTransform.position.x, m_endTargetTransform.position.x, m_TweenDelta), m_EaseInOut(m_startTargetTransform.position.y, m_endTargetTransform.position.y, m_TweenDelta), m_EaseInOut(m_startTargetTransform.position.z, m_endTargetTransform.position.z, m_TweenDelta));
                    }
                    // Limits are applied with the current progress before it is checked, so
                    // progress 1 is applied once before the finished state is set.
                    AddDelta(m_TweenDelta);
                    m_parentCamera.CalculateRotationHeightDistance();
                    if (m_TweenDelta >= 1f)
                        m_Tween = eTweenType.FinishedTween;
                    else
                        m_TweenDelta += (1f / m_TweenTime) * (dt);
                    break;
            }
        }
        
        /// <summary>
        /// Called for the tween delay on a frame, gets a value through EaseInOut that it assigns to the current settings for the duration of the tween
        /// </summary>
        /// <param name="delta">how far throught the tween is</param>
        private void AddDelta(float delta)
        {

            // Restores the default easing if the delegate is null, so the calls below cannot fail
            // on it.
            if (m_EaseInOut == null)
                m_EaseInOut = Evaluate;
            // Tween the zoom distance, the height, the angle of orbit, the rotation offest, the orbit offset, the height offset
            // Lerp immediately or over time between the camera settings where one value is sent through the easing function and the other recieves it directly,
            // Tween Distance, Height, Offset and Rotation
            if (!(m_autoAlignYaw || m_forcedToStopAutoAlignYaw))
            {
                m_currentCameraSettings.m_MinX = m_EaseInOut(m_startSettings.m_MinX, m_endSettings.m_MinX, delta);
                m_currentCameraSettings.m_MaxX = m_EaseInOut(m_startSettings.m_MaxX, m_endSettings.m_MaxX, delta);
            }
            else if (!m_forcedToStopAutoAlignYaw)
            {
                // Adds the eased share of the fixed delta to the start angle. Example: start 350,
                // delta 20, eased progress 0.5 gives 360. The yaw is then clamped into the moved
                // limits.
                m_currentCameraSettings.m_MinX = m_startSettings.m_MinX + m_EaseInOut(0f, m_deltaAutoAlignYaw, delta);
                m_currentCameraSettings.m_MaxX = m_startSettings.m_MaxX + m_EaseInOut(0f, m_deltaAutoAlignYaw, delta);
                CurrentCameraYaw = CameraMaths.ClampAngleMinus360To360( CurrentCameraYaw, m_currentCameraSettings.m_MinX, m_currentCameraSettings.m_MaxX );    
            }
            // Pitch limits use a plain shortest-path angle lerp without the easing curve, and the
            // current pitch is clamped into them each call.
            m_currentCameraSettings.m_MinY = Mathf.LerpAngle(m_startSettings.m_MinY, m_endSettings.m_MinY, delta);
            m_currentCameraSettings.m_MaxY = Mathf.LerpAngle(m_startSettings.m_MaxY, m_endSettings.m_MaxY, delta);
            CurrentCameraPitch = CameraMaths.ClampAngleMinus360To360(CurrentCameraPitch, m_currentCameraSettings.m_MinY, m_currentCameraSettings.m_MaxY);   

            // Distance, height, offset and roll limits all ease from start to end with the same
            // curve.
            m_currentCameraSettings.MagnitudeClampsMax = m_EaseInOut(m_startSettings.MagnitudeClampsMax, m_endSettings.MagnitudeClampsMax, delta);
            m_currentCameraSettings.MagnitudeClampsMin = m_EaseInOut(m_startSettings.MagnitudeClampsMin, m_endSettings.MagnitudeClampsMin, delta);
            m_currentCameraSettings.HeightClampsMax = m_EaseInOut(m_startSettings.HeightClampsMax, m_endSettings.HeightClampsMax, delta);
            m_currentCameraSettings.HeightClampsMin = m_EaseInOut(m_startSettings.HeightClampsMin, m_endSettings.HeightClampsMin, delta);


            m_currentCameraSettings.m_MaxOffset = m_EaseInOut(m_startSettings.m_MaxOffset, m_endSettings.m_MaxOffset, delta);
            m_currentCameraSettings.m_MinOffset = m_EaseInOut(m_startSettings.m_MinOffset, m_endSettings.m_MinOffset, delta);

            m_currentCameraSettings.m_MaxZ = m_EaseInOut(m_startSettings.m_MaxZ, m_endSettings.m_MaxZ, delta);
            m_currentCameraSettings.m_MinZ = m_EaseInOut(m_startSettings.m_MinZ, m_endSettings.m_MinZ, delta);
        }

        /// <summary>
        /// EaseInOut for smooth aesthetic movement of the camera,
        /// </summary>
        float Evaluate(float lStart, float lEnd, float lValue)
        {
            float lDelta = lEnd - lStart;
            // Scales the curve value by the span and adds the start. Example: start 10, end 20,
            // value 0.5 gives 15, since this curve returns 0.5 at its midpoint.
            return (m_TweenFunction.Evaluate(lValue) * lDelta * 1) + lStart;
        }

        public void Snap()
        {
            if (GetDoingTween)
            {
                // Only progress is set here. The next UpdateTween applies the end values and marks
                // the tween finished, and a further call does the cleanup.
                m_TweenDelta = 1;
            }
        }
    }
}
