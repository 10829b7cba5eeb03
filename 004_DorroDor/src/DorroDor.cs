/*
 * Animates the bones of an attached item on an avatar. Setup resolves each planned part's bone
 * names against the avatar hierarchy, snaps those bones to their rest pose, enlarges skinned mesh
 * bounds and derives a per-avatar phase offset. LateUpdate then calls Step each frame while any
 * renderer under this object is visible. Step poses every part from its rest pose by a wing flap,
 * spin, sway or bob, and records the largest rotation seen. Nothing moves until Setup completes,
 * and OnDisable puts the rest pose back.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorroDor
{
    public enum Kind
    {
        Hair,
        Cape,
        Skirt,
        Static
    }

    public enum MotionKind
    {
        Wings,
        Spin,
        Sway,
        Bob
    }

    /// <summary>
    /// Runs after components with a lower execution order value.
    /// </summary>
    [DefaultExecutionOrder(10050)]
    public sealed class ItemMotionDriver : MonoBehaviour
    {
        private Transform avatar;
        private List<MotionPart> parts;
        private Transform[][] bones;
        private Renderer[] renderers;
        private float phaseSeed;
        private bool initialized;
        public int Parts { get { return parts != null ? parts.Count : 0; } }
        public int Bones { get; private set; }
        public int Steps { get; private set; }
        public float MaximumAngle { get; private set; }

        public void Setup(Transform root, List<MotionPart> planned)
        {
            avatar = root;
            parts = planned;
            // Keyed by name, so when several transforms share a name the first one found wins. The
            // search includes the root and inactive children.
            Dictionary<string, Transform> graph = new Dictionary<string, Transform>();
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                if (!graph.ContainsKey(t.name)) graph.Add(t.name, t);
            bones = new Transform[parts.Count][];
            int total = 0;
            for (int p = 0; p < parts.Count; p++)
            {
                MotionPart part = parts[p];
                bones[p] = new Transform[part.Names.Length];
                for (int i = 0; i < part.Names.Length; i++)
                {
                    Transform candidate;
                    // A missing name aborts Setup before initialized is set, which leaves the
                    // driver inert.
                    if (!graph.TryGetValue(part.Names[i], out candidate) || candidate == null)
                        throw new InvalidDataException("OwnerBoneMissing:" + part.Names[i]);
                    bones[p][i] = candidate;
                    // Snaps the bone to its rest pose, which Step and OnDisable use as their
                    // baseline.
                    candidate.localPosition = part.LocalPosition[i];
                    candidate.localRotation = part.LocalRotation[i];
                    total++;
                }
            }
            Bones = total;
            // Collects renderers under this component's own object, not under the avatar.
            renderers = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer item in renderers)
            {
                SkinnedMeshRenderer skin = item as SkinnedMeshRenderer;
                // Expand(1.2f) adds 1.2 to the total size, so each extent grows by 0.6. This
                // leaves room for vertices that the moving bones push outward before the mesh is
                // culled.
                if (skin != null) { Bounds bounds = skin.localBounds; bounds.Expand(1.2f); skin.localBounds = bounds; }
            }
            // The low 16 bits of the name hash map onto 0 to 2π, so avatars with different names
            // are offset in time. A masked value of 65535 gives exactly 2π.
            phaseSeed = (root.name.GetHashCode() & 65535) / 65535f * Mathf.PI * 2f;
            initialized = true;
            UnityEngine.Debug.Log("[Motion] parts=" + parts.Count + " bones=" + Bones + " avatar=" + avatar.name);
        }

        private void LateUpdate()
        {
            if (!initialized || avatar == null) return;
            bool visible = false;
            if (renderers != null) foreach (Renderer item in renderers) if (item != null && item.enabled && item.isVisible) visible = true;
            if (!visible) return;
            Step(Time.time + phaseSeed);
        }

        public void Step(float time)
        {
            if (!initialized || parts == null) return;
            Steps++;
            for (int p = 0; p < parts.Count; p++)
            {
                MotionPart part = parts[p];
                MotionRule rule = part.Rule;
                // Clamps the period to at least 0.1 to avoid division by zero. For example, a
                // period of 2 gives omega = π rad/s.
                float period = Mathf.Max(0.1f, rule.Period);
                float omega = Mathf.PI * 2f / period;
                Transform[] xs = bones[p];
                if (rule.Kind == MotionKind.Wings)
                {
                    // Side 0 counts as 1, and a negative side mirrors both the sweep and the roll.
                    float side = part.Side == 0f ? 1f : part.Side;
                    for (int i = 0; i < xs.Length; i++)
                    {
                        Transform bone = xs[i];
                        if (bone == null) continue;
                        // Each bone further down the chain lags by 0.55 rad, so bone 2 trails the
                        // root by 1.1 rad.
                        float phase = time * omega - i * 0.55f;
                        float sine = Mathf.Sin(phase);
                        // The root bone gets the full sweep, and later bones are scaled by Trail.
                        float sweep = i == 0 ? rule.Sweep * sine : rule.Sweep * rule.Trail * sine;
                        float roll = i == 0 ? -side * rule.Roll * sine : -side * rule.Roll * 0.5f * sine;
                        Quaternion delta = Quaternion.Euler(0f, side * sweep, roll);
                        // Composed onto the stored rest rotation rather than the current one, so
                        // the motion never accumulates drift.
                        bone.localRotation = part.LocalRotation[i] * delta;
                        // MaximumAngle only ever grows and is never reset.
                        MaximumAngle = Mathf.Max(MaximumAngle, Quaternion.Angle(part.LocalRotation[i], bone.localRotation));
                    }
                }
                else if (rule.Kind == MotionKind.Spin)
                {
                    Transform bone = xs[0];
                    if (bone == null) continue;
                    // Turns a full circle per period, so with a period of 4 and time 1 the angle
                    // is 90°.
                    float angle = time / period * 360f;
                    bone.localRotation = part.LocalRotation[0] * Quaternion.AngleAxis(angle, rule.Axis);
                    MaximumAngle = Mathf.Max(MaximumAngle, Quaternion.Angle(part.LocalRotation[0], bone.localRotation));
                }
                else if (rule.Kind == MotionKind.Sway)
                {
                    Transform bone = xs[0];
                    if (bone == null) continue;
                    float angle = rule.Sweep * Mathf.Sin(time * omega);
                    bone.localRotation = part.LocalRotation[0] * Quaternion.Euler(0f, 0f, angle);
                    MaximumAngle = Mathf.Max(MaximumAngle, Quaternion.Angle(part.LocalRotation[0], bone.localRotation));
                }
                else if (rule.Kind == MotionKind.Bob)
                {
                    Transform bone = xs[0];
                    if (bone == null) continue;
                    // Offsets along the parent's local up axis by up to ±Bob around the rest
                    // position.
                    bone.localPosition = part.LocalPosition[0] + Vector3.up * (rule.Bob * Mathf.Sin(time * omega));
                }
            }
        }

        private void OnDisable()
        {
            // Restores every resolved bone to its rest pose.
            if (!initialized || parts == null || bones == null) return;
            for (int p = 0; p < parts.Count; p++)
            {
                for (int i = 0; i < bones[p].Length; i++)
                {
                    Transform bone = bones[p][i];
                    if (bone == null) continue;
                    bone.localPosition = parts[p].LocalPosition[i];
                    bone.localRotation = parts[p].LocalRotation[i];
                }
            }
        }
    }
}
