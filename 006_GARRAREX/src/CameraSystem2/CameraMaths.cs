/*
 * Static angle helpers, a perspective projection builder and three damped-value trackers for the
 * camera system. The angle functions rest on Modulo, a floored remainder whose result takes the
 * sign of the divisor, so AngleNormalise yields [0, 360) and AngleNormaliseSigned yields [-180,
 * 180). UpdateUnityCameraProjectionMatrix derives a near-plane frustum from a Unity Camera, shifts
 * it by a pixel offset and writes the resulting matrix back. SmoothFloat, SmoothAngle and
 * SmoothVector3 each hold a current value, a target and a velocity that Update advances with
 * Unity's SmoothDamp family once per call.
 */
using System;
using UnityEngine;

namespace CameraSystem2
{
    public static class CameraMaths
    {
        public static float Modulo(float x, float y)
        {
            if (y == 0)
                return x; // Undefined modulo by zero
            // Floored remainder: Modulo(-30, 360) = -30 - 360 * Floor(-0.083) = -30 + 360 = 330,
            // whereas C#'s % operator would give -30.
            return x - y * Mathf.Floor(x / y);
        }

        public static float AngleNormalise(float angle)
        {
            return Modulo(angle, 360);
        }

        public static float AngleNormaliseSigned(float angle)
        {
            // Shifting by 180 before and after centres the range on zero: 190 gives Modulo(370,
            // 360) - 180 = 10 - 180 = -170, and 180 itself maps to -180.
            return Modulo(angle + 180, 360) - 180;
        }

        public static float AngleBetween(float a, float b)
        {
            // Both inputs are brought into [0, 360), so their difference lies in (-360, 360) and
            // one correction below is enough to reach [-180, 180].
            a = AngleNormalise(a);
            b = AngleNormalise(b);

            // Signed shortest turn from a to b: a = 350, b = 10 gives 10 - 350 = -340, which the
            // next check lifts to +20.
            float angle = b - a;
            if (angle > 180)
                angle -= 360;

            if (angle < -180)
                angle += 360;

            return angle;
        }

        public static float AngleBetweenSigned(float a, float b)
        {
            // The only difference from AngleBetween is that an exact 180 becomes -180.
            return AngleNormaliseSigned(AngleBetween(a, b));
        }

        public static float AngleFromVector(Vector2 vector)
        {
            vector.Normalize();
            // SignedAngle from the vector to +Y is positive when the vector lies clockwise of +Y:
            // (1,0) gives 90 and (-1,0) gives -90.
            return Vector2.SignedAngle(vector, Vector2.up);
        }

        public static float YawFromVector(Vector3 vector)
        {
            vector.Normalize();
            // Projects onto the XZ plane with Z as forward, so (0,0,1) gives 0 and (1,0,0) gives
            // 90, the same sense as Unity's rotation about Y.
            return Vector2.SignedAngle(new Vector2(vector.x, vector.z), Vector2.up);
        }

        public static float PitchFromVector(Vector3 vector)
        {
            vector.Normalize();
            // Builds the 2D vector (-y, horizontal length); because the second component is never
            // negative the result lies in [-90, 90], with straight up giving -90 and straight down
            // +90, matching the sign of Unity's rotation about X.
            return Vector2.SignedAngle(new Vector2(-vector.y, new Vector2(vector.x, vector.z).magnitude), Vector2.up);
        }

        public static float AngleClamp(float angle, float minAngle, float maxAngle)
        {
            // Clamps after normalising to [0, 360), so the limits must be in that range as well:
            // -10 with limits 0..90 becomes 350 and then 90, not 0.
            return Mathf.Clamp(AngleNormalise(angle), minAngle, maxAngle);
        }

        // used for rotatation/yaw/pitch angle clamping
        public static float ClampAngleMinus360To360(float angle, float min, float max)
        {
            // Wraps by one turn at most before clamping: -370 becomes -10, while 800 only becomes
            // 440 before Mathf.Clamp applies the limits.
            if (angle < -360F)
                angle += 360F;
            if (angle > 360F)
                angle -= 360F;
            return Mathf.Clamp(angle, min, max);
        }

        /// <remarks> Defined in the XZ plane and (1,0,0) is 0 Degrees and initial rotation direction is clockwise</remarks>
        public static Vector3 VectorXZFromAngle(float angle)
        {
            // A positive angle turns +X toward -Z: 90 gives (0,0,-1), whose YawFromVector result
            // is 180, so the two functions do not share a zero direction.
            return (Quaternion.AngleAxis(angle, Vector3.up) * Vector3.right).normalized;
        }

        public static void UpdateUnityCameraProjectionMatrix(Vector2 centre, Camera camera)
        {
            // Half-height of the near plane from the vertical field of view; the half-width is
            // this times the aspect ratio.
            float h = camera.nearClipPlane * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float l = -h;
            float l2 = l * camera.aspect;
            float r2 = h * camera.aspect;

            float x = centre.x;
            float y = centre.y;

            // centre is a pixel offset: the point straight ahead of the camera ends up centre.x
            // pixels right of and centre.y pixels above the screen centre, while the frustum size
            // and so the field of view stay unchanged.
            camera.projectionMatrix = CalculateProjectionMatrix(l2, r2, l, h, camera.nearClipPlane, camera.farClipPlane,
                x, y);
        }

        private static Matrix4x4 CalculateProjectionMatrix(float left, float right, float bottom, float top, float near,
            float far,
            float xoff,
            float yoff)
        {
            // Each edge moves by the offset times the near-plane size per screen pixel; with
            // Screen.width 1000 and a near-plane width of 0.2, xoff 100 moves both side edges 0.02
            // to the left.
            return CalculatePerspectiveOffCentreMatrix(left - xoff * (right - left) / Screen.width,
                right - xoff * (right - left) / Screen.width, bottom - yoff * (top - bottom) / Screen.height,
                top - yoff * (top - bottom) / Screen.height, near, far);
        }

        private static Matrix4x4 CalculatePerspectiveOffCentreMatrix(float lLeft, float lRight, float lBottom,
            float lTop, float lNear,
            float lFar)
        {
            var Result = Matrix4x4.identity;
            // Off-axis perspective in the OpenGL-style layout Camera.projectionMatrix expects: the
            // near plane maps to depth -1, the far plane to +1, and the bottom row (0, 0, -1, 0)
            // makes w the negated view-space z.
            Result[0, 0] = 2 * lNear / (lRight - lLeft);
            Result[1, 1] = 2 * lNear / (lTop - lBottom);
            Result[0, 2] = (lRight + lLeft) / (lRight - lLeft);
            Result[1, 2] = (lTop + lBottom) / (lTop - lBottom);
            Result[2, 2] = -(lFar + lNear) / (lFar - lNear);
            Result[2, 3] = -2 * lFar * lNear / (lFar - lNear);
            Result[3, 2] = -1;
            Result[3, 3] = 0;

            return Result;
        }

        /// <summary>
        /// Damps along the shortest way round the circle: from 170 toward -170 it moves 20 degrees
        /// through 180 rather than 340 back through 0.
        /// </summary>
        public class SmoothAngle : SmoothFloat
        {
            public SmoothAngle(float current, float target, float time, float maxSpeed)
                : base(current, target, time, maxSpeed)
            {
            }

            public override void Update(float dt)
            {
                if (m_enable)
                    m_current = Mathf.SmoothDampAngle(m_current, m_target, ref m_velocity, m_time, m_maxSpeed, dt);
                else
                {
                    m_current = m_target;
                    m_velocity = 0;
                }
            }

            public override float GetCurrent()
            {
                // Update leaves the stored angle unwrapped, so both getters map it into [-180,
                // 180).
                return CameraMaths.AngleNormaliseSigned(this.m_current);
            }

            public override float GetTarget()
            {
                return CameraMaths.AngleNormaliseSigned(this.m_target);
            }
        };

        /// <summary>
        /// Scalar tracker advanced by Update: with smoothing enabled it eases m_current toward
        /// m_target over roughly m_time seconds, capped at m_maxSpeed per second; with smoothing
        /// disabled it jumps straight to the target.
        /// </summary>
        public class SmoothFloat
        {
            protected float m_current;
            /// <summary>
            /// Every constructor assigns m_time and m_maxSpeed, so these initialiser values of 0.75
            /// and 10 never survive construction.
            /// </summary>
            protected float m_maxSpeed = 10f;
            protected bool m_enable = true;
            protected float m_target;
            protected float m_time = 0.75f;
            protected float m_velocity;

            /// <summary>
            /// Zeroes every value including time and speed cap; Initialise or SetTime can set them
            /// afterwards.
            /// </summary>
            public SmoothFloat()
            {
                m_enable = true;
                m_current = 0;
                m_target = 0;
                m_velocity = 0;
                m_time = 0;
                m_maxSpeed = 0;
            }

            public SmoothFloat(float current, float target, float time, float maxSpeed)
            {
                m_enable = true;
                m_current = current;
                m_target = target;
                m_velocity = 0;
                m_time = time;
                m_maxSpeed = maxSpeed;
            }

            public SmoothFloat(float current, float target, float time)
            {
                m_enable = true;
                m_current = current;
                m_target = target;
                m_velocity = 0;
                m_time = time;
                // Without a speed argument the damping has no speed cap.
                m_maxSpeed = float.PositiveInfinity;
            }

            public void Initialise(float current, float target, float time, float maxSpeed)
            {
                m_enable = true;
                m_current = current;
                m_target = target;
                m_velocity = 0;
                m_time = time;
                m_maxSpeed = maxSpeed;
            }

            public void EnableSmoothing(bool yes)
            {
                // Velocity is cleared only when the mode actually changes, so repeating the
                // current setting keeps any momentum.
                if (m_enable != yes)
                {
                    m_velocity = 0;
                    m_enable = yes;
                }
            }

            public void Snap()
            {
                m_current = m_target;
                m_velocity = 0;
            }

            public void Snap(float value)
            {
                // Setting both ends keeps the value still on later Updates.
                m_current = m_target = value;
                m_velocity = 0;
            }

            public virtual void Update(float dt)
            {
                // m_velocity carries over between calls, so dt should be the time since the
                // previous Update.
                if (m_enable)
                    m_current = Mathf.SmoothDamp(m_current, m_target, ref m_velocity, m_time, m_maxSpeed, dt);
                else
                {
                    m_current = m_target;
                    m_velocity = 0f;
                }
            }

            public virtual float GetCurrent() { return (m_current);}

            public virtual float GetTarget() { return (m_target);}

            /// <summary>
            /// Neither setter touches the velocity, so damping continues with its existing
            /// momentum.
            /// </summary>
            public void SetCurrent(float current) {  m_current = current;}
            public void SetTarget(float target) { m_target = target;}

            public bool IsNearTarget(float threshold)
            {
                // Inclusive absolute difference on the raw values: current 9.5, target 10 and
                // threshold 0.5 count as near.
                return Mathf.Abs(m_target - m_current) <= threshold;
            }

            public void SetTime(float time)
            {
                m_time = time;
                // Changing the smoothing time discards the velocity, restarting the ease from
                // rest.
                m_velocity = 0;
            }
        }


        /// <summary>
        /// Vector form of SmoothFloat using Vector3.SmoothDamp; m_target is also a public field, so
        /// writing it directly has the same effect as SetTarget.
        /// </summary>
        public class SmoothVector3
        {
            private Vector3 m_current = Vector3.zero;
            private bool m_enable = true;
            private float m_maxSpeed = 10f;
            public Vector3 m_target = Vector3.zero;
            private float m_time = 0.75f;
            private Vector3 m_velocity = Vector3.zero;

            public SmoothVector3(Vector3 current, Vector3 target, float time, float maxSpeed)
            {
                m_enable = true;
                m_current = current;
                m_target = target;
                m_velocity = Vector3.zero;
                m_time = time;
                m_maxSpeed = maxSpeed;
            }

            public void EnableSmoothing(bool yes)
            {
                if (m_enable != yes)
                {
                    m_velocity = Vector3.zero;
                    m_enable = yes;
                }
            }

            public void Snap()
            {
                m_current = m_target;
                m_velocity = Vector3.zero;
            }

            public void Snap(Vector3 value)
            {
                m_current = m_target = value;
                m_velocity = Vector3.zero;
            }

            public void Update(float dt)
            {
                if (m_enable)
                    m_current = Vector3.SmoothDamp(m_current, m_target, ref m_velocity, m_time, m_maxSpeed, dt);
                else
                {
                    m_current = m_target;
                    m_velocity = Vector3.zero;
                }
            }

            public Vector3 GetCurrent() { return (m_current);}

            public Vector3 GetTarget() { return (m_target);}

            public void SetCurrent(Vector3 current) {  m_current = current;}
            public void SetTarget(Vector3 target) { m_target = target;}
        }
    }
}
