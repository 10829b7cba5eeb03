/*
 * Collects stateless float, Vector3 and Quaternion helpers for movement code: angle wrapping, fast
 * approximations of exp and atan, quaternion conversions between quaternion and axis-angle forms,
 * half-life dampers and springs, polyline smoothing and closest-point queries. The dampers and
 * springs all turn a half-life into a decay rate through LN2f and HalfLifeToDamping, then use
 * FastNegExp instead of a true exponential. The quaternion springs use QuatToScaledAngleAxis and
 * QuatFromScaledAngleAxis to work on rotation offsets as plain vectors. The Chaikin helpers call
 * ResampleClosedUniform between passes when arc-length spacing is wanted.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MovementSystem
{
    public static class Maths
    {
        /// <summary>
        /// Natural log of 2, so that exp(-LN2f * dt / halfLife) equals 0.5 once dt reaches one
        /// half-life.
        /// </summary>
        const float LN2f = 0.69314718056f;

        /// <summary>
        /// Piecewise linear blend through three values: t = 0.25 gives the midpoint of min and mid,
        /// and t = 0.75 gives the midpoint of mid and max.
        /// </summary>
        public static float Lerp3(float min, float mid, float max, float t)
        {
            if (t <= 0.5f)
            {
                return Mathf.Lerp(min, mid, t * 2.0f);
            }
            return Mathf.Lerp(mid, max, (t - 0.5f) * 2.0f);
        }

        // In place of math.exp, via a quick rational approximation
        public static float FastNegExp(float x)
        {
            // Meant for x >= 0. At x = 0 it returns 1, and at x = ln 2 it returns about 0.4996,
            // close to the exact 0.5.
            return 1.0f / (1.0f + x * (1.0f + x * (0.48f + 0.235f * x)));
        }

        // In place of math.atan, via a quick rational approximation
        public static float FastAtan(float x)
        {
            float z = Mathf.Abs(x);
            // Folds |x| into [0, 1] using atan(z) = pi/2 - atan(1/z), so the polynomial below only
            // has to fit that range.
            float w = z > 1.0f ? 1.0f / z : z;
            float y = (Mathf.PI / 4.0f) * w - w * (w - 1) * (0.2447f + 0.0663f * w);
            // The sign is restored last because atan is odd. For x = 0, y is already 0, so the
            // sign factor has no effect.
            return Mathf.Sign(x) * ((z > 1.0f) ? (Mathf.PI / 2.0f) - y : y);
        }

        // Wraps an angle in radians into [0, 2pi)
        public static float ClampToTwoPi(float radians)
        {
            // C# % keeps the sign of the dividend, so negative input stays negative here. For
            // example, -1 is still -1 and is then shifted up to about 5.28.
            radians %= 2.0f * Mathf.PI;
            return radians >= 0 ? radians : radians + 2.0f * Mathf.PI;
        }

        public static float ClampToPi(float radians)
        {
            // For 4 rad: (4 + pi) % 2pi is about 0.858, and subtracting pi gives about -2.28.
            // Negative input can fall at or below -pi because of %, which the next line corrects.
            radians = (radians + Mathf.PI) % (2 * Mathf.PI) - Mathf.PI;
            return radians > -Mathf.PI ? radians : radians + (2 * Mathf.PI);
        }

        // Wraps an angle in degrees into [-180, 180)
        public static float ClampTo180(float angle)
        {
            // 190 becomes 370 % 360 = 10 and returns -170. -190 becomes -10, then 350, and returns
            // 170.
            angle = (angle + 180) % 360;
            if (angle < 0)
                angle += 360;
            return angle - 180;
        }

        public static float ClampTo360(float angle)
        {
            // -30 % 360 is -30, which the next line lifts to 330.
            angle = angle % 360;
            return angle >= 0 ? angle : angle + 360;
        }
        
        public static float ClampNearZero(float value, float epsilon = 0.005f)
        {
            // Values whose magnitude is below epsilon snap to exactly 0. With the default, 0.004
            // becomes 0 and 0.005 is kept.
            return Mathf.Abs(value) >= epsilon ? value : 0f;
        }
        
        // Polynomial approximation of Slerp, valid between an angle of 0 and pi  
        public static Quaternion QuatSlerpShortestApprox(Quaternion q, Quaternion p, float alpha)
        {
            float cosHalfAngle = Quaternion.Dot(q, p);

            // q and -q are the same rotation. Flipping p when the dot product is negative makes
            // the blend take the shorter arc.
            if (cosHalfAngle < 0.0f)
            {
                p = new Quaternion(-p.x, -p.y, -p.z, -p.w);
            }

            float t = Mathf.Abs(cosHalfAngle);
            // A and B are cubic and quadratic fits in |cos half-angle| that bend alpha so a
            // normalized Lerp follows slerp's constant angular speed more closely. At alpha 0 and
            // 1 the correction term vanishes.
            float A = 1.0904f + t * (-3.2452f + t * (3.55645f - t * 1.43519f));
            float B = 0.848013f + t * (-1.06021f + t * 0.215638f);
            float k = A * (alpha - 0.5f) * (alpha - 0.5f) + B;
            float ophalf = alpha + alpha * (alpha - 0.5f) * (alpha - 1) * k;
            return Quaternion.Lerp(q, p, ophalf);
        }

        // Ensure the rotation is always on the shortest path
        public static Quaternion QuatAbs(Quaternion x)
        {
            // Choosing the representative with w >= 0 keeps the rotation angle at pi or less, so
            // QuatLog later returns the short way round.
            return x.w < 0.0f ? new Quaternion(-x.x, -x.y, -x.z, -x.w) : x;
        }

        // Half Angle Axis -> Quat
        public static Quaternion QuatExp(Vector3 v, float eps = 1e-8f)
        {
            float halfangle = Mathf.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            // Near zero, sin(h)/h tends to 1 and cos(h) to 1, so (v, 1) normalized is the
            // first-order result and avoids dividing by a tiny length.
            if (halfangle < eps)
            {
                return Quaternion.Normalize(new Quaternion(v.x, v.y, v.z, 1.0f));
            }

            float c = Mathf.Cos(halfangle);
            float s = Mathf.Sin(halfangle) / halfangle;
            return new Quaternion(s * v.x, s * v.y, s * v.z, c);
        }

        // Quat -> Half Angle Axis
        public static Vector3 QuatLog(Quaternion q, float eps = 1e-8f)
        {
            float length = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
            if (length < eps)
            {
                // For a tiny vector part, sin(h) is about h, so the vector part already is the
                // half-angle axis.
                return new Vector3(q.x, q.y, q.z);
            }

            // The clamp guards Acos against w drifting slightly past ±1 on quaternions that are
            // only nearly unit length.
            float halfangle = Mathf.Acos(Mathf.Clamp(q.w, -1.0f, 1.0f));
            return halfangle * (new Vector3(q.x, q.y, q.z) / length);
        }

        // Scaled Angle Axis -> Quat
        public static Quaternion QuatFromScaledAngleAxis(Vector3 v, float eps = 1e-8f)
        {
            // A scaled angle-axis vector has length equal to the full angle, so it is halved here
            // to give QuatExp its half-angle input.
            return QuatExp(v / 2.0f, eps);
        }

        // Quat -> Scaled Angle Axis
        public static Vector3 QuatToScaledAngleAxis(Quaternion q, float eps = 1e-8f)
        {
            return 2.0f * QuatLog(q, eps);
        }

        // Efficient quaternion * vector3 multiplication
        public static Vector3 QuatMulVec3(Quaternion q, Vector3 v)
        {
            // Rotates v as v + w*t + q.xyz × t with t = 2(q.xyz × v). This equals q * v only for
            // unit quaternions.
            Vector3 t = 2 * Vector3.Cross(new Vector3(q.x, q.y, q.z), v);
            return v + q.w * t + Vector3.Cross(new Vector3(q.x, q.y, q.z), t);
        }
        
        // Inverse quat multiply -> q^ * p
        public static Quaternion QuatInvMul(Quaternion q, Quaternion p)
        {
            return Quaternion.Inverse(q) * p;
        }
        
        // Normal quat multiply with p being inverted -> q * p^
        public static Quaternion QuatMulInv(Quaternion q, Quaternion p)
        {
            return q * Quaternion.Inverse(p);
        }

        // Angle axis constructor
        public static Quaternion QuatFromAngleAxis(float angle, Vector3 axis)
        {
            // angle is in radians and axis must be unit length, or the result is not a unit
            // quaternion.
            float c = Mathf.Cos(angle / 2);
            float s = Mathf.Sin(angle / 2);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, c);
        }

        // Quat to angle axis, with a fallback for a zero-length axis
        public static void QuatToAngleAxis(Quaternion q, out float angle, out Vector3 axis, float eps = 1e-8f)
        {
            float length = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
            // An identity-like quaternion has no defined axis, so it returns angle 0 about the X
            // axis instead of dividing by zero.
            if (length < eps)
            {
                angle = 0.0f;
                axis = new Vector3(1.0f, 0.0f, 0.0f);
                return;
            }

            angle = 2 * Mathf.Acos(Mathf.Clamp(q.w, -1.0f, 1.0f));
            axis = new Vector3(q.x, q.y, q.z) / length;
        }

        // Checks quaternion is of unit length, returns true if quat is valid
        public static bool IsValidRotation(Quaternion q)
        {
            // Checks the squared norm against 1 with tolerance 0.01, so a squared norm of 1.009
            // passes and 1.011 fails.
            return Mathf.Abs(Quaternion.Dot(q, q) - 1.0f) < 1e-2f;
        }

        // Exponential damper towards a goal, defined by a half-life
        public static float DamperExact(float x, float g, float halfLife, float dt, float eps = 1e-5f)
        {
            // The blend weight is 1 - e^(-ln2·dt/halfLife). With dt equal to halfLife that is
            // about 0.5, so x moves halfway to g. eps keeps a zero half-life from dividing by
            // zero.
            return Mathf.Lerp(x, g, 1.0f - FastNegExp((LN2f * dt) / (halfLife + eps)));
        }

        public static Vector3 DamperExact(Vector3 x, Vector3 g, float halfLife, float dt, float eps = 1e-5f)
        {
            return Vector3.Lerp(x, g, 1.0f - FastNegExp((LN2f * dt) / (halfLife + eps)));
        }

        public static Quaternion DamperExact(Quaternion x, Quaternion g, float halfLife, float dt, float eps = 1e-5f)
        {
            // Uses the same weight as the float version but blends rotations along the shortest
            // arc through the slerp approximation.
            return QuatSlerpShortestApprox(x, g, 1.0f - FastNegExp((LN2f * dt) / (halfLife + eps)));
        }

        // Portion of an adjustment to apply this frame, defined by a half-life
        public static float DampAdjustmentExact(float g, float halfLife, float dt, float eps = 1e-5f)
        {
            // Returns only the fraction of the remaining adjustment g to apply this step. For g =
            // 10 and dt = halfLife, this gives about 5.
            return g * (1.0f - FastNegExp((LN2f * dt) / (halfLife + eps)));
        }

        public static Vector3 DampAdjustmentExact(Vector3 g, float halfLife, float dt, float eps = 1e-5f)
        {
            return g * (1.0f - FastNegExp((LN2f * dt) / (halfLife + eps)));
        }

        public static Quaternion DampAdjustmentExact(Quaternion g, float halfLife, float dt, float eps = 1e-5f)
        {
            // Blending from identity yields the partial rotation to apply this frame, not a new
            // absolute rotation.
            return QuatSlerpShortestApprox(Quaternion.identity, g, 1.0f - FastNegExp((LN2f * dt) / (halfLife + eps)));
        }
        
        // Basic Spring Functions // 
        
        // With a given half-life this function returns the damping
        public static float HalfLifeToDamping(float halfLife, float eps = 1e-5f)
        {
            // For halfLife = 0.5 this gives about 5.545. The springs halve it to get their
            // exponential decay rate y.
            return (4.0f * LN2f) / (halfLife + eps);
        }
        
        // With a given damping this function returns the half-life
        public static float DampingToHalfLife(float damping, float eps = 1e-5f)
        {
            // Uses the same formula as HalfLifeToDamping, because damping = 4ln2/halfLife solves
            // symmetrically for halfLife.
            return (4.0f * LN2f) / (damping + eps);
        }

        // With a given frequency (number of full oscillations per second) this function returns the stiffness (spring force constant)
        public static float FrequencyToStiffness(float frequency)
        {
            // Stiffness is the squared angular frequency (2πf)², so 1 Hz gives about 39.48.
            return Mathf.Pow(2.0f * Mathf.PI * frequency, 2);
        }

        // With a given stiffness (spring force constant) this function returns the frequency (number of full oscillations per second)
        public static float StiffnessToFrequency(float stiffness)
        {
            return Mathf.Sqrt(stiffness) / (2.0f * Mathf.PI);
        }

        public static void SimpleSpringDamperExact(
            ref float current,
            ref float velocity,
            float  target,
            float halfLife,
            float dt)
        {
            // Snapping tiny inputs and outputs to zero stops values from drifting in
            // denormal-sized amounts near rest.
            current = ClampNearZero(current, 1e-4f);
            velocity = ClampNearZero(velocity, 1e-4f);
            target = ClampNearZero(target, 1e-4f);
            
            float damping = HalfLifeToDamping(halfLife, 1e-5f) / 2.0f;
            float offset = current - target;
            // This is a critically damped closed form: x(t) = e^(-y·t)(j0 + j1·t) + target, with
            // j0 = offset and j1 = v + j0·y. The two lines below evaluate it and its derivative at
            // dt.
            float vi = velocity + (offset * damping);
            float exp = FastNegExp(damping * dt);
            current = exp * (offset + vi * dt) + target;
            velocity = exp * (velocity - vi * damping * dt);

            current = ClampNearZero(current, 1e-4f);
            velocity = ClampNearZero(velocity, 1e-4f);
        }
        
        public static void SimpleSpringDamperNoOvershoot(ref float current, ref float velocity, float target, float damping, float deltaTime)
        {
            // The clamp keeps damping inside [1e-4, 10] before it is used as a divisor for b.
            damping = Mathf.Clamp(damping, 1e-4f, 10.0f);

            float x = target - current;
            if (damping <= 0.0002f) { velocity = 0f; current = target; }
            float b = 2.0f / damping;
            float x0 = x;
            float v0 = velocity;
            // damping acts as a time scale. For damping = 0.5, b is 4, so the gap shrinks by
            // e^(-4·dt) each call.
            float y = Mathf.Exp (-b * deltaTime);
            // The new gap depends only on the old gap, so incoming velocity does not change
            // position in this step.
            float outP = x0 * y;
            float outV = (v0 - b * x0) * y;
            velocity = outV;
            current = target - outP;
        }
        
        public static void SimpleSpringDamperExact(
            ref Vector3 current,
            ref Vector3 velocity,
            Vector3  target,
            float halfLife,
            float dt)
        {
            // Same closed-form spring as the float overload, applied per component, but without
            // the near-zero snapping.
            float damping = HalfLifeToDamping(halfLife, 1e-5f) / 2.0f;
            Vector3 offset = current - target;
            Vector3 vi = velocity + (offset * damping);
            float exp = FastNegExp(damping * dt);
            current = exp * (offset + vi * dt) + target;
            velocity = exp * (velocity - vi * damping * dt);
        }
        
        public static void SimpleSpringDamperExact(
            ref Quaternion current,
            ref Vector3 velocity,
            Quaternion target,
            float halfLife,
            float dt)
        {
            float damping = HalfLifeToDamping(halfLife, 1e-5f) / 2.0f;
            // The offset is the rotation from target to current, taken on the short path and
            // expressed as a scaled angle-axis vector so that the vector spring maths applies.
            Vector3 offset = QuatToScaledAngleAxis(QuatAbs(Quaternion.Inverse(target) * current));
            Vector3 vi = velocity + (offset * damping);
            float exp = FastNegExp(damping * dt);
            // The decayed offset is turned back into a rotation and reapplied on the right of
            // target, mirroring how the offset was formed.
            current = QuatFromScaledAngleAxis(exp * (offset + vi * dt)) * target;
            velocity = exp * (velocity - vi * damping * dt);
        }
        
        public static void DecaySpringDamperExact(
            ref float current,
            ref float velocity,
            float halfLife,
            float dt)
        {
            // Behaves like the spring with target zero: current and velocity decay together toward
            // rest.
            float y = HalfLifeToDamping(halfLife, 1e-5f) / 2.0f;
            float j1 = velocity + current * y;
            float eydt = FastNegExp(y * dt);
            current = eydt * (current + j1 * dt);
            velocity = eydt * (velocity - j1 * y * dt);
        }
        
        public static void DecaySpringDamperExact(
            ref Vector3 x,
            ref Vector3 velocity,
            float halfLife,
            float dt)
        {
            float y = HalfLifeToDamping(halfLife, 1e-5f) / 2.0f;
            Vector3 j1 = velocity + x * y;
            float eydt = FastNegExp(y * dt);
            x = eydt * (x + j1 * dt);
            velocity = eydt * (velocity - j1 * y * dt);
        }
        
        public static void DecaySpringDamperExact(
            ref Quaternion x,
            ref Vector3 velocity,
            float halfLife,
            float dt)
        {
            float y = HalfLifeToDamping(halfLife, 1e-5f) / 2.0f;
            // Here the rest state is identity, so the rotation decays toward no rotation.
            Vector3 j0 = QuatToScaledAngleAxis(x);
            Vector3 j1 = velocity + j0 * y;
            float eydt = FastNegExp(y * dt);
            x = QuatFromScaledAngleAxis(eydt * (j0 + j1 * dt));
            velocity = eydt * (velocity - j1 * y * dt);
        }
        
        // Chaikin / Corner Cutting (open polyline) – arbitrary count
        public static List<Vector2> ChaikinSmooth(List<Vector2> points, int iterations)
        {
            for (int it = 0; it < iterations; it++)
            {
                // The first point is kept, and every segment adds points at 1/4 and 3/4, so n
                // points become 2n. This reads points[0], so the list must not be empty when
                // iterations > 0.
                var next = new List<Vector2> { points[0] };
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Vector2 p0 = points[i], p1 = points[i + 1];
                    Vector2 q = 0.75f * p0 + 0.25f * p1;
                    Vector2 r = 0.25f * p0 + 0.75f * p1;
                    next.Add(q);
                    next.Add(r);
                }
                next.Add(points[points.Count - 1]);
                points = next;
            }
            return points;
        }
        
        // Chaikin's corner cutting algorithm for a closed polygon.
        public static List<Vector2> ChaikinSmoothClosed(List<Vector2> pts, int iterations)
        {
            // Works on a copy, so the caller's list is left untouched even with zero iterations.
            var result = new List<Vector2>(pts);
            for (int it = 0; it < iterations; it++)
            {
                int    n   = result.Count;
                var    next = new List<Vector2>(n * 2);
                for (int i = 0; i < n; i++)
                {
                    Vector2 p0 = result[i];
                    // The modulo adds the closing segment from last to first, so each pass doubles
                    // the point count.
                    Vector2 p1 = result[(i + 1) % n];
                    next.Add(0.75f * p0 + 0.25f * p1);
                    next.Add(0.25f * p0 + 0.75f * p1);
                }
                result = next;
            }
            return result;
        }

        // Chaikin with arc-length resampling after each iteration
        public static List<Vector2> ChaikinSmoothClosedArcLength(List<Vector2> pts, int iterations, int resampleCount)
        {
            var result = new List<Vector2>(pts);
            for (int it = 0; it < iterations; it++)
            {
                // Resample to uniform arc-length spacing before applying Chaikin
                int targetCount = resampleCount > 0 ? resampleCount : result.Count;
                result = ResampleClosedUniform(result, targetCount);

                // Apply Chaikin corner-cutting
                int n = result.Count;
                var next = new List<Vector2>(n * 2);
                for (int i = 0; i < n; i++)
                {
                    Vector2 p0 = result[i];
                    Vector2 p1 = result[(i + 1) % n];
                    next.Add(0.75f * p0 + 0.25f * p1);
                    next.Add(0.25f * p0 + 0.75f * p1);
                }
                result = next;
            }
            return result;
        }

        // Resample a closed polygon to have uniform arc-length spacing
        private static List<Vector2> ResampleClosedUniform(List<Vector2> pts, int targetCount)
        {
            int n = pts.Count;

            // Compute cumulative arc lengths
            var cumLength = new float[n + 1];
            cumLength[0] = 0f;
            float totalLength = 0f;
            for (int i = 0; i < n; i++)
            {
                float segLen = (pts[(i + 1) % n] - pts[i]).magnitude;
                totalLength += segLen;
                cumLength[i + 1] = totalLength;
            }

            // A near-zero perimeter cannot be spaced, so a copy is returned instead. This also
            // covers an empty list.
            if (totalLength < 1e-4f) return new List<Vector2>(pts);

            var result = new List<Vector2>(targetCount);
            // Samples are placed at i·step for i below targetCount, so none repeats the start
            // point. For example, a unit square with 8 samples has a step of 0.5, giving corners
            // and edge midpoints.
            float step = totalLength / targetCount;
            int segIdx = 0;

            for (int i = 0; i < targetCount; i++)
            {
                float targetDist = i * step;

                // Find the segment containing targetDist
                while (segIdx < n - 1 && cumLength[segIdx + 1] < targetDist)
                    segIdx++;

                // Interpolate within segment
                float segStart = cumLength[segIdx];
                float segEnd = cumLength[segIdx + 1];
                float segLen = segEnd - segStart;
                float t = segLen > 1e-4f ? (targetDist - segStart) / segLen : 0f;

                Vector2 p0 = pts[segIdx];
                Vector2 p1 = pts[(segIdx + 1) % n];
                result.Add(Vector2.Lerp(p0, p1, t));
            }

            return result;
        }

        // Closest point on a polyline (list of points) given a query point.
        // Returns the closest point; caller can compute distance as needed.
        public static Vector2 ClosestPointOnPolyline(List<Vector2> polyline, Vector2 point, out float minDistSqr)
        {
            Vector2 closest = Vector2.zero;
            // With fewer than two points no segment is tested, so the result is Vector2.zero with
            // minDistSqr left at float.MaxValue.
            minDistSqr      = float.MaxValue;

            for (int i = 0; i < polyline.Count - 1; i++)
            {
                Vector2 a = polyline[i];
                Vector2 b = polyline[i + 1];

                Vector2 c = ClosestPointOnSegment(a, b, point);
                float d = (point - c).sqrMagnitude;
                // The strict comparison keeps the earliest segment when distances tie.
                if (d < minDistSqr)
                {
                    minDistSqr = d;
                    closest    = c;
                }
            }
            return closest;
        }
        
        // Closest point on the segment AB to point P
        public static Vector2 ClosestPointOnSegment(Vector2 a, Vector2 b, Vector2 p)
        {
            Vector2 ab = b - a;
            // Projects p onto the line through a and b as a fraction of ab. Clamping to [0, 1]
            // keeps the result between the endpoints.
            float t = Vector2.Dot(p - a, ab) / ab.sqrMagnitude;
            t = Mathf.Clamp01(t);
            return a + t * ab;
        }
    }
}
