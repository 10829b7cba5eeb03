/*
 * Pulls each Cinemachine virtual camera toward its look-at point when a sphere swept from that
 * point toward the camera hits anything on the collision mask, and eases it back out once the path
 * clears. State for each camera is kept in a HitsContext, keyed by the camera's Name. The camera
 * named "MiddleRig" stores its ray in shared fields, and every other camera sweeps along that
 * stored ray using its own distance, so MiddleRig's callback sets the direction the others use.
 * Snap and InvalidateHits reset the easing for all contexts.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

namespace CameraSystem2
{
    public class CameraHits : CinemachineExtension
    {
        // collision handling
        public bool GetCollisionOccurred()
        {
            // Set by a hit on any context, but cleared only on MiddleRig's pass or by
            // InvalidateHits, so it reports hits since MiddleRig was last processed.
            return m_collisionOccurred;
        }

        /// <summary>
        /// Clears each context's easing state and sets its smooth distance to float.MaxValue, so
        /// the next sweep starts again at the full ideal distance.
        /// </summary>
        public void InvalidateHits()
        {
            foreach (KeyValuePair<string, HitsContext> kvp in m_contextDict)
                kvp.Value.InvalidateHits();
            m_collisionOccurred = false;
        }

        protected override void PostPipelineStageCallback(
            CinemachineVirtualCameraBase vcam,
            CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            // Runs only after the Body stage, so later stages of the pipeline see the corrected
            // position.
            if (stage == CinemachineCore.Stage.Body)
            {
                HitsContext context = null;
                string name = vcam.Name;
                // Contexts are created on first use, one per camera name; two cameras with the
                // same Name would share one context.
                if (!m_contextDict.TryGetValue(name, out context))
                {
                    context = new HitsContext(name);
                    m_contextDict.Add(name, context);
                }

                if (m_enableHits && state.HasLookAt)
                {
                    m_previousEnableHits = m_enableHits;
                    Vector3 cameraPos;
                    Vector3 lookat;
                    cameraPos = context.m_correctedPosition = state.CorrectedPosition;
                    lookat = context.m_referenceLookAt = state.ReferenceLookAt;
                    context.m_Ray.origin = lookat;
                    // The current look-at-to-camera distance is the target. For example, a look-at
                    // at (0,1,0) and a camera at (0,1,-4) give 4.
                    context.m_idealOrbitDistance = Vector3.Distance(lookat, cameraPos);
                    if (name == "MiddleRig")
                    {
                        // we always calculate collision from middle rig in case player closes camera since then the hits don't get calculated for 
                        // MiddleRig.
                        context.m_Ray.direction = (cameraPos - lookat).normalized;
                        m_middleRay.direction = context.m_Ray.direction;
                        m_middleRay.origin = context.m_Ray.origin;
                        m_middleReferenceLookAt = context.m_referenceLookAt;
                        m_collisionOccurred = false;
                    }
                    else
                    {
                        // Other rigs reuse MiddleRig's last ray but keep their own distance.
                        // cameraPos becomes the point at that distance along the ray, and the
                        // corrections below are measured from that point.
                        context.m_Ray.direction = m_middleRay.direction;
                        context.m_Ray.origin = m_middleRay.origin;
                        context.m_referenceLookAt = m_middleReferenceLookAt;
                        cameraPos = context.m_Ray.origin + context.m_Ray.direction * context.m_idealOrbitDistance;
                    }

                    // start collision sphere either at ideal camera distance, or if there has been a 
                    // collision before that, then a little before that
                    float startDistance = context.m_collisionOccurred ? Mathf.Min(context.m_idealOrbitDistance, context.m_smoothDistance + m_collisionRadius) : context.m_idealOrbitDistance;
                    // After a collision the sweep length is capped near the eased distance. For
                    // example, ideal 4, smooth 2 and radius 0.1 give a sweep of 2.1, so the camera
                    // can only move outward as easing allows.
                    if (Physics.SphereCast(context.m_Ray, m_collisionRadius, out context.m_Hit, startDistance, m_collisionMask))
                    {
                        // The target point is 0.01 past the sweep distance along the ray. For
                        // example, a hit at 1.5 puts the camera at 1.51.
                        float adjustedDistance = context.m_Hit.distance + 0.01f;
                        context.m_lastCollisionPosition = lookat = context.m_Ray.origin + context.m_Ray.direction * adjustedDistance;
                        // Adding target minus cameraPos to the correction moves the result onto
                        // the target point.
                        state.PositionCorrection += lookat - cameraPos;
                        context.m_lastCollisionDistance = adjustedDistance;
                        context.m_smoothDistance = adjustedDistance;
                        context.m_collisionOccurred = true;
                        // Velocity restarts at zero so the ease outward begins from rest after the
                        // obstacle clears.
                        context.m_smoothVelocity = 0.0F;
                        m_collisionOccurred = true;
                    }
                    else
                    {
                        // No hit, but still easing: SmoothDamp moves toward the ideal distance
                        // with a 0.5 s smooth time, capped at 100 units per second.
                        if (context.m_collisionOccurred)
                        {
                            // we already had a collision, so let transition towards idealOrbitDistance.
                            context.m_smoothDistance = Mathf.SmoothDamp(context.m_smoothDistance, context.m_idealOrbitDistance, ref context.m_smoothVelocity, 0.5f, 100.0f, deltaTime);
                            Vector3 offset = context.m_Ray.origin + context.m_Ray.direction * context.m_smoothDistance;
                            state.PositionCorrection += offset - cameraPos;

                            // The collision state clears only when the eased distance reaches the
                            // ideal. It clears at once if the ideal has shrunk below the eased
                            // distance.
                            if (context.m_smoothDistance >= context.m_idealOrbitDistance)
                                context.m_collisionOccurred = false;
                        }
                        else
                        {
                            // With no hit and no easing, the camera sits at the ideal distance.
                            // For MiddleRig this adds zero correction; for other rigs it puts the
                            // camera on MiddleRig's ray.
                            Vector3 offset = context.m_Ray.origin + context.m_Ray.direction * context.m_idealOrbitDistance;
                            state.PositionCorrection += offset - cameraPos;

                            context.m_smoothDistance = context.m_idealOrbitDistance;
                            context.m_lastCollisionDistance = 0.0f;
                            context.m_smoothVelocity = 0.0F;
                            context.m_collisionOccurred = false;
                        }
                    }
                }
                else
                {

                    // No position correction is applied in this branch. Contexts are reset only
                    // when the flag differs from the value recorded on the previous
                    // pass.
                    if (m_previousEnableHits != m_enableHits)
                        InvalidateHits();
                    Vector3 cameraPos;
                    Vector3 lookat;
                    Vector3 intermediatePosition;
                    // Records the current geometry without sweeping, so the gizmos and Snap work
                    // from up-to-date values while hits are disabled.
                    cameraPos = context.m_correctedPosition = state.CorrectedPosition;
                    lookat = context.m_referenceLookAt = state.ReferenceLookAt;
                    intermediatePosition = context.m_Ray.origin = lookat;
                    context.m_Ray.direction = (cameraPos - intermediatePosition).normalized;
                    context.m_idealOrbitDistance = Vector3.Distance(intermediatePosition, cameraPos);
                    m_previousEnableHits = m_enableHits;
                }
            }
        }


        /// <summary>
        /// Ends any easing at once by setting each context to its last recorded ideal distance. The
        /// next sweep then starts at full length.
        /// </summary>
        public void Snap()
        {

            foreach (KeyValuePair<string, HitsContext> kvp in m_contextDict)
            {
                var context = kvp.Value;
                context.m_smoothDistance = context.m_idealOrbitDistance;
                context.m_smoothVelocity = 0.0f;
                context.m_lastCollisionDistance = 0.0f;
                context.m_collisionOccurred = false;
            }
        }

        /// <summary>
        /// Starts equal to m_enableHits, so the first pass with hits turned off invalidates all
        /// contexts.
        /// </summary>
        bool m_previousEnableHits = true;
        public bool m_enableHits = true;
        /// <summary>
        /// A mask of 0 matches no layers, so no sweep can hit until layers are assigned.
        /// </summary>
        public LayerMask m_collisionMask = 0;
        public float m_collisionRadius = 0.1f;

        bool m_collisionOccurred;


        /// <summary>
        /// Written on MiddleRig's pass and read by the other rigs' passes, which keep the previous
        /// values until MiddleRig runs again.
        /// </summary>
        Ray m_middleRay;
        Vector3 m_middleReferenceLookAt = Vector3.zero;

        /// <summary>
        /// For each context, draws green at the ideal distance when there is no collision. During a
        /// collision it draws blue at the eased distance and red at the last hit. A yellow line
        /// always joins the camera to its look-at.
        /// </summary>
        private void OnDrawGizmos()
        {
            foreach (KeyValuePair<string, HitsContext> kvp in m_contextDict)
            {
                var context = kvp.Value;

                Gizmos.DrawSphere(context.m_Ray.origin, m_collisionRadius);
                if (context.m_collisionOccurred)
                {
                    Gizmos.color = new Color(1, 0, 0, 0.5f);
                    Gizmos.DrawSphere(context.m_Ray.origin, m_collisionRadius);
                    Gizmos.color = Color.blue;
                    Vector3 pos = context.m_Ray.origin + context.m_Ray.direction * context.m_smoothDistance;
                    Gizmos.DrawLine(context.m_Ray.origin, pos);
                    Gizmos.DrawSphere(pos, m_collisionRadius);
                    Gizmos.color = Color.red;
                    pos = context.m_Ray.origin + context.m_Ray.direction * context.m_lastCollisionDistance;
                    Gizmos.DrawSphere(pos, m_collisionRadius);
                    Gizmos.DrawLine(context.m_Ray.origin, pos);
                }
                else
                {
                    Gizmos.color = new Color(0, 1, 0, 0.5f);
                    Gizmos.DrawSphere(context.m_Ray.origin, m_collisionRadius);
                    Gizmos.color = Color.green;
                    Vector3 pos = context.m_Ray.origin + context.m_Ray.direction * context.m_idealOrbitDistance;
                    Gizmos.DrawLine(context.m_Ray.origin, pos);
                    Gizmos.DrawSphere(pos, m_collisionRadius);
                }
                Gizmos.color = Color.yellow;
                Gizmos.DrawLine(context.m_correctedPosition, context.m_referenceLookAt);
            }
        }

        /// <summary>
        /// Holds each camera's sweep ray, distances and easing state between frames.
        /// </summary>
        public class HitsContext
        {
            public HitsContext(string name)
            {
                m_name = name;
            }

            public void InvalidateHits()
            {
                m_collisionOccurred = false;
                m_lastCollisionPosition = Vector3.zero;
                m_lastCollisionDistance = 0.0f;
                // float.MaxValue makes the Mathf.Min in the sweep-length step fall back to the
                // ideal distance.
                m_smoothDistance = float.MaxValue;
                m_smoothVelocity = 0.0f;
            }
            public string m_name;
            public Ray m_Ray;
            public float m_idealOrbitDistance;
            public RaycastHit m_Hit;

            public bool m_collisionOccurred;
            public Vector3 m_lastCollisionPosition = Vector3.zero;
            public float m_lastCollisionDistance;
            public float m_smoothVelocity;
            public float m_smoothDistance = float.MaxValue;

            public Vector3 m_correctedPosition;
            public Vector3 m_referenceLookAt;
        };

        /// <summary>
        /// Initial capacity of 3; the dictionary grows if more camera names appear.
        /// </summary>
        Dictionary<string, HitsContext> m_contextDict = new Dictionary<string, HitsContext>(3);
    }
}
