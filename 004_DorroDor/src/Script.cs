using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DorroDor
{
    /// <summary>A capsule of the body that cloth points are kept out of.</summary>
    public struct BodyCapsule
    {
        public Vector3 A, B;
        public float Radius;

        /// <summary>Distance from the point to the capsule's axis segment.</summary>
        public float Distance(Vector3 point)
        {
            Vector3 span = B - A;
            float along = span.sqrMagnitude > 1e-6f ? Mathf.Clamp01(Vector3.Dot(point - A, span) / span.sqrMagnitude) : 0f;
            return Vector3.Distance(point, A + span * along);
        }

        /// <summary>Where a point sits after being kept out of this shape.</summary>
        public Vector3 Project(Vector3 point, Vector3 fallback, float radius)
        {
            Vector3 span = B - A;
            float along = span.sqrMagnitude > 1e-6f ? Mathf.Clamp01(Vector3.Dot(point - A, span) / span.sqrMagnitude) : 0f;
            Vector3 line = A + span * along;

            Vector3 away = point - line;
            if (away.sqrMagnitude >= radius * radius) return point;

            // On the axis there is no side to push from, so use the fallback point instead.
            if (away.sqrMagnitude < 1e-6f) away = fallback - line;
            if (away.sqrMagnitude < 1e-6f) away = Vector3.back;

            return line + away.normalized * radius;
        }
    }

    /// <summary>
    /// Verlet points linked into chains. Each one keeps a spring to the pose
    /// animation and is then pushed back out of the body it has sunk into.
    /// </summary>
    public sealed class Solver
    {
        public readonly Vector3[] Position;
        /// <summary>Where each node belongs this step.</summary>
        public readonly Vector3[] Target;
        /// <summary>Where each node belonged last step, for working out real motion.</summary>
        public readonly Vector3[] Stepped;

        private readonly Vector3[] previous;
        // Clearance of each node from each capsule, refilled every step.
        private float[] room = new float[0];

        public Solver(bool[] pinned, Style[] styles, List<(int, int, float)> links, int[] parent)
        {
            this.parent = parent;
            int count = pinned.Length;
            Position = new Vector3[count];
            Target = new Vector3[count];
            Stepped = new Vector3[count];
            Down = new Vector3[count];
            Push = new Vector3[count];
            Stiffness = new float[count];
            Frozen = new bool[count];
            previous = new Vector3[count];
            this.pinned = pinned;
            this.styles = styles;
            for (int i = 0; i < count; i++) { Down[i] = Vector3.down; Stiffness[i] = styles[i].Stiffness; }

            linkA = new int[links.Count]; linkB = new int[links.Count];
            linkLength = new float[links.Count]; LinkWeight = new float[links.Count];
            for (int i = 0; i < links.Count; i++) { linkA[i] = links[i].Item1; linkB[i] = links[i].Item2; LinkWeight[i] = links[i].Item3; }
        }

        // Held means the same thing everywhere a decision is made about a node.
        private bool Fixed(int i) { return pinned[i] || Frozen[i]; }

        private readonly bool[] pinned;
        private readonly Style[] styles;
        private readonly int[] linkA, linkB;
        private readonly float[] linkLength;
        private readonly int[] parent;

        /// <summary>The direction each node treats as down; gravity acts on its difference from world down.</summary>
        public readonly Vector3[] Down;
        /// <summary>Extra acceleration on each node, scaled with the body.</summary>
        public readonly Vector3[] Push;
        public readonly float[] Stiffness;
        /// <summary>Nodes held to their target for now.</summary>
        public readonly bool[] Frozen;
        public readonly float[] LinkWeight;

        /// <summary>Rotate the free nodes and their last positions about a pivot.</summary>
        public void Turn(Vector3 pivot, Quaternion rotation)
        {
            for (int i = 0; i < Position.Length; i++)
                if (!Fixed(i)) { Position[i] = pivot + rotation * (Position[i] - pivot); previous[i] = pivot + rotation * (previous[i] - pivot); }
        }

        public void Reset()
        {
            Array.Copy(Target, Position, Target.Length);
            Array.Copy(Target, previous, Target.Length);
            Array.Copy(Target, Stepped, Target.Length);
            for (int i = 0; i < linkA.Length; i++) linkLength[i] = Vector3.Distance(Target[linkA[i]], Target[linkB[i]]);
        }

        public void Step(float dt, BodyCapsule[] capsules, float scale)
        {
            int count = Position.Length;
            if (room.Length != count * capsules.Length) room = new float[count * capsules.Length];
            // Clearance of each target from each capsule, computed once per step.
            for (int i = 0; i < count; i++)
                for (int c = 0; c < capsules.Length; c++)
                    room[i * capsules.Length + c] = Mathf.Max(0f, Mathf.Min(capsules[c].Radius, capsules[c].Distance(Target[i]) - 0.002f));

            // How far the avatar actually moved since last step. A node's own verlet
            // velocity only ever says how long ago it was adjusted, so it cannot say
            // to a node held still that the thing it hangs off moved under it.
            for (int i = 0; i < count; i++)
            {
                Vector3 moved = Target[i] - Stepped[i];
                Stepped[i] = Target[i];

                if (Fixed(i)) { Position[i] = Target[i]; previous[i] = Target[i]; continue; }

                Style style = styles[i];
                // The share of the avatar's motion not carried by inertia moves the node directly.
                Vector3 own = moved * (1f - style.Inertia);
                Vector3 rest = Position[i] + own;

                Vector3 gravity = (Vector3.down - Down[i]) * (style.Gravity * scale);
                Vector3 speed = Push[i] * scale;
                Vector3 strain = (Target[i] - rest) * Stiffness[i];

                Vector3 fresh = style.Inertia * moved;
                Vector3 drift = fresh + (Position[i] - previous[i] - fresh) * Mathf.Exp(-style.Damping * dt);

                // Damping acts on the node's own motion, not the avatar's.
                drift = (drift + own) * Mathf.Exp(-style.Drag * dt) - own;

                Vector3 speeding = gravity + speed + strain;

                previous[i] = rest;
                Position[i] = rest + drift + speeding * (dt * dt);
                Position[i] = Target[i] + Vector3.ClampMagnitude(Position[i] - Target[i], style.Reach * scale);
            }

            for (int iteration = 0; iteration < 12; iteration++)
            {
                for (int i = 0; i < linkA.Length; i++)
                {
                    int a = linkA[i], b = linkB[i];
                    if (Fixed(a) && Fixed(b)) continue;

                    Vector3 span = Position[b] - Position[a];
                    float measured = span.magnitude;
                    if (measured < 1e-6f) continue;

                    Vector3 fix = span * ((1f - linkLength[i] / measured) * LinkWeight[i]);
                    if (Fixed(a)) Position[b] -= fix;
                    else if (Fixed(b)) Position[a] += fix;
                    else { Position[b] -= fix * 0.5f; Position[a] += fix * 0.5f; }
                }

                // Limits act on direction rather than length.
                Limit();

                for (int i = 0; i < count; i++)
                {
                    if (Fixed(i)) continue;
                    for (int c = 0; c < capsules.Length; c++) Position[i] = capsules[c].Project(Position[i], Target[i], room[i * capsules.Length + c]);
                }
            }
        }

        /// <summary>
        /// Fold each node back toward where its chain belongs. A cone holds it
        /// up to its turn-out, and the bend rule also inherits the turn its own
        /// parent just made, so spinning swings the whole chain together.
        /// </summary>
        private void Limit()
        {
            for (int i = 0; i < Position.Length; i++)
            {
                int joint = parent[i];
                if (joint < 0 || Fixed(i)) continue;

                Vector3 to = Target[i] - Target[joint];
                Vector3 from = Position[i] - Position[joint];
                if (to.sqrMagnitude < 1e-7f || from.sqrMagnitude < 1e-7f) continue;

                Vector3 turn = Slack(from, to, styles[i].Swing);
                int above = parent[joint];
                if (above >= 0)
                {
                    Vector3 lead = Target[joint] - Target[above];
                    Vector3 turned = Position[joint] - Position[above];
                    if (lead.sqrMagnitude > 1e-7f && turned.sqrMagnitude > 1e-7f)
                        turn = Slack(turn, Quaternion.FromToRotation(lead, turned) * to, styles[i].Bend);
                }
                Position[i] = Position[joint] + turn;
            }
        }

        private static Vector3 Slack(Vector3 run, Vector3 rest, float allowed)
        {
            float angle = Vector3.Angle(rest, run);
            return angle <= allowed || angle < 0.001f ? run : Vector3.Slerp(rest.normalized * run.magnitude, run, allowed / angle);
        }
    }
}
