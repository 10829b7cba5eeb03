/*
 * Adds generated joints to a skinned item model and rebinds its meshes to them. Prepare reads the
 * model's node and mesh arrays through ItemPhysics.Read and groups mesh nodes by item name,
 * keeping only items that have a MotionRule. It derives limb chains from vertex positions, appends
 * one joint node per chain point, and rewrites each mesh's bones, bind poses, weights and bounds.
 * The MotionPart list is cached per model, and Attach later hands it to an ItemMotionDriver. Rules
 * come from a static name-keyed table filled by Restore and edited by Set, so a rule must be set
 * before Prepare for it to apply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// Motion settings for one item. The defaults match Wings(). Segments is clamped to 1..4 when
    /// chains are built, and Root names the node that the joints hang from.
    /// </summary>
    public sealed class MotionRule
    {
        public MotionKind Kind;
        public string Root = Q.s(25235, 1);
        public int Segments = 3;
        public float Period = 1.8f;
        public float Sweep = 24f;
        public float Roll = 4f;
        public float Trail = 0.35f;
        public float Bob = 0.04f;
        public Vector3 Axis = Vector3.up;

        public static MotionRule Wings()
        {
            return new MotionRule
            {
                Kind = MotionKind.Wings, Root = Q.s(25235, 1), Segments = 3,
                Period = 1.8f, Sweep = 24f, Roll = 4f, Trail = 0.35f
            };
        }
    }

    /// <summary>
    /// One generated chain. Names, LocalPosition and LocalRotation are parallel arrays in chain
    /// order; the first joint's parent is the group root and each later joint's parent is the joint
    /// before it.
    /// </summary>
    public sealed class MotionPart
    {
        public string Item;
        public MotionRule Rule;
        public float Side;          // -1 / +1 for mirrored wings, 0 for a single member
        public string[] Names;
        public Vector3[] LocalPosition;   // joint positions, parent-relative
        public Quaternion[] LocalRotation; // joint rest orientations, parent-relative
    }

    public static class ItemMotion
    {
        public const string Prefix = "JB_Motion_";

        /// <summary>
        /// Keyed by model reference, so a cached plan lives only as long as its model object.
        /// </summary>
        private static readonly ConditionalWeakTable<object, List<MotionPart>> Plans =
            new ConditionalWeakTable<object, List<MotionPart>>();

        /// <summary>
        /// Item name to rule, shared by For, Set and Restore.
        /// </summary>
        private static readonly Dictionary<string, MotionRule> Rules = new Dictionary<string, MotionRule>();

        static ItemMotion()
        {
            Restore();
        }

        /// <summary>
        /// Working data for one item while planning. Limbs tuples hold the side sign, the world
        /// positions of the chain joints, the x value where weighting starts, and the span length
        /// used to normalise vertex distance.
        /// </summary>
        private sealed class Group
        {
            public readonly string Name;
            public readonly MotionRule Rule;
            public readonly int RootIndex;
            public readonly List<object> Meshes;
            public readonly List<Tuple<float, Vector3[], float, float>> Limbs;

            public Group(string name, MotionRule rule, int rootIndex, List<object> meshes,
                List<Tuple<float, Vector3[], float, float>> limbs)
            {
                Name = name;
                Rule = rule;
                RootIndex = rootIndex;
                Meshes = meshes;
                Limbs = limbs;
            }
        }

        /// <summary>
        /// Discards every rule added with Set and leaves only the two built-in wing entries.
        /// </summary>
        public static void Restore()
        {
            Rules.Clear();
            Rules[Q.s(16275, 190)] = MotionRule.Wings();
            Rules[Q.s(59003, 191)] = MotionRule.Wings();
        }

        /// <summary>
        /// A null rule unregisters the item, and an empty name is ignored.
        /// </summary>
        public static void Set(string item, MotionRule rule)
        {
            if (string.IsNullOrEmpty(item))
            {
                return;
            }

            if (rule == null)
            {
                Rules.Remove(item);
            }
            else
            {
                Rules[item] = rule;
            }
        }

        public static MotionRule For(string item)
        {
            // Names with this suffix never get motion, whatever the table holds.
            if (string.IsNullOrEmpty(item) || item.EndsWith(Q.s(39876, 15), StringComparison.Ordinal))
            {
                return null;
            }

            MotionRule rule;
            return Rules.TryGetValue(item, out rule) ? rule : null;
        }

        public static List<MotionPart> Planned(object model)
        {
            List<MotionPart> plan;
            return model != null && Plans.TryGetValue(model, out plan) ? plan : null;
        }

        /// <summary>
        /// A failure is logged and swallowed, so callers cannot tell it from a model that has no
        /// motion items.
        /// </summary>
        public static void Prepare(object model)
        {
            if (model == null)
            {
                return;
            }

            try
            {
                List<MotionPart> plan = BuildGroups(model);
                // Remove comes first because ConditionalWeakTable.Add throws on an existing key. A
                // null or empty result also drops the earlier plan; a model that already holds
                // generated joints builds null, so preparing it again clears its plan.
                Plans.Remove(model);
                if (plan != null && plan.Count > 0)
                {
                    Plans.Add(model, plan);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(Q.s(2933, 192) + e.Message);
            }
        }

        /// <summary>
        /// Works in stages: index the skeleton, group meshes by item, build chains, append joints,
        /// and then commit. Nothing is written to the model until every group has been planned, so
        /// a throw before the commit leaves the model unchanged.
        /// </summary>
        private static List<MotionPart> BuildGroups(object model)
        {
            Array nodes = (Array)ItemPhysics.Read(model, Q.s(44457, 111));
            Array bindposes = (Array)ItemPhysics.Read(model, Q.s(62498, 112));
            if (nodes == null || bindposes == null || bindposes.Length == 0)
            {
                return null;
            }

            Dictionary<string, int> nodeIndex = new Dictionary<string, int>();
            for (int i = 0; i < bindposes.Length; i++)
            {
                string name = (string)ItemPhysics.Read(bindposes.GetValue(i), Q.s(3799, 22));
                // Generated joints carry this prefix, so finding one means the model was already
                // prepared; returning here avoids adding the chains twice.
                if (name.StartsWith(Q.s(24001, 193), StringComparison.Ordinal))
                {
                    return null;
                }

                // With duplicate node names, the first index wins.
                if (!nodeIndex.ContainsKey(name))
                {
                    nodeIndex.Add(name, i);
                }
            }

            Dictionary<string, List<object>> pieces = new Dictionary<string, List<object>>();
            foreach (object node in nodes)
            {
                string item = ItemPhysics.Item((string)ItemPhysics.Read(node, Q.s(3799, 22)));
                if (For(item) == null)
                {
                    continue;
                }

                List<object> list;
                if (!pieces.TryGetValue(item, out list))
                {
                    pieces.Add(item, list = new List<object>());
                }

                list.Add(node);
            }

            if (pieces.Count == 0)
            {
                return null;
            }

            List<Group> groups = new List<Group>();
            foreach (KeyValuePair<string, List<object>> kv in pieces)
            {
                MotionRule rule = For(kv.Key);
                object mesh = FirstMesh(kv.Value);
                if (mesh == null)
                {
                    continue;
                }

                // The chain origin is the world position of the root node's bind transform.
                int rootIndex = RootIndex(rule.Root, nodeIndex, mesh, bindposes.Length);
                if (rootIndex < 0)
                {
                    continue;
                }

                Matrix4x4 rootWorld = World(bindposes, rootIndex);
                Vector3 origin = rootWorld.GetColumn(3);
                List<Tuple<float, Vector3[], float, float>> limbs = Limbs(rule, mesh, origin);
                if (limbs.Count == 0)
                {
                    continue;
                }

                groups.Add(new Group(kv.Key, rule, rootIndex, kv.Value, limbs));
            }

            if (groups.Count == 0)
            {
                return null;
            }

            // Counts every joint to be added, so the enlarged node array is sized once. For
            // example, 2 wing limbs of 3 joints each add 6 slots after the original nodes.
            int extra = 0;
            foreach (Group g in groups)
            {
                foreach (Tuple<float, Vector3[], float, float> limb in g.Limbs)
                {
                    extra += limb.Item2.Length;
                }
            }

            // The new nodes use the existing element type, created through reflection, including
            // non-public constructors.
            Type nodeType = bindposes.GetType().GetElementType();
            Array newNodes = Array.CreateInstance(nodeType, bindposes.Length + extra);
            Array.Copy(bindposes, newNodes, bindposes.Length);
            int cursor = bindposes.Length;

            List<MotionPart> plan = new List<MotionPart>();
            List<Action> applies = new List<Action>();

            foreach (Group g in groups)
            {
                int firstNew = cursor;
                // Records each limb's first new node index; BindMesh receives this as limbFirst.
                int[] rootParent = new int[g.Limbs.Count];
                for (int li = 0; li < g.Limbs.Count; li++)
                {
                    Tuple<float, Vector3[], float, float> limb = g.Limbs[li];
                    int n = limb.Item2.Length;
                    rootParent[li] = cursor;
                    string[] names = new string[n];
                    Vector3[] localPos = new Vector3[n];
                    Quaternion[] localRot = new Quaternion[n];

                    for (int j = 0; j < n; j++)
                    {
                        // World can walk the chain from here because the previous joint was
                        // already stored in newNodes at cursor - 1.
                        int parentGlobal = j == 0 ? g.RootIndex : cursor - 1;
                        Matrix4x4 parentWorld = World(newNodes, parentGlobal);

                        object node = Activator.CreateInstance(nodeType, true);
                        string side = limb.Item1 < 0f ? Q.s(57970, 196) :
                            (limb.Item1 > 0f ? Q.s(22744, 195) : Q.s(45249, 194));
                        names[j] = Q.s(24001, 193) + g.Name + Q.s(17654, 114) + side + Q.s(17654, 114) + j;

                        // Converts the joint's world position into its parent's space.
                        localPos[j] = parentWorld.inverse.MultiplyPoint3x4(limb.Item2[j]);
                        // The local rotation cancels the parent's world rotation, so each joint
                        // starts with an identity world rotation.
                        localRot[j] = Quaternion.Inverse(parentWorld.rotation);

                        Write(node, Q.s(3799, 22), names[j]);
                        Write(node, Q.s(7872, 109), parentGlobal);
                        Write(node, Q.s(26845, 106), localPos[j]);
                        Write(node, Q.s(50017, 107), localRot[j]);
                        Write(node, Q.s(9396, 108), Vector3.one);

                        newNodes.SetValue(node, cursor++);
                    }

                    plan.Add(new MotionPart
                    {
                        Item = g.Name, Rule = g.Rule, Side = limb.Item1,
                        Names = names, LocalPosition = localPos, LocalRotation = localRot
                    });
                }

                // The new joints are created with identity world rotation, so their bind-pose
                // inverses are mostly the inverse translation to the joint position.
                int count = cursor - firstNew;
                Matrix4x4[] inverses = new Matrix4x4[count];
                for (int i = 0; i < count; i++)
                {
                    inverses[i] = World(newNodes, firstNew + i).inverse;
                }

                Matrix4x4 rootBind = World(newNodes, g.RootIndex);
                Vector3 rootWorldPos = rootBind.GetColumn(3);

                foreach (object mesh in g.Meshes)
                {
                    Action apply = BindMesh(mesh, g.Rule, g.RootIndex, rootBind, rootWorldPos,
                        g.Limbs, firstNew, rootParent, inverses);
                    if (apply != null)
                    {
                        applies.Add(apply);
                    }
                }
            }

            // When no mesh could be rebound, the model keeps its original node array even though
            // groups were planned.
            if (applies.Count == 0)
            {
                return null;
            }

            // The node array is replaced before the mesh writes, so the new bone indices refer to
            // existing nodes.
            Write(model, Q.s(62498, 112), newNodes);
            foreach (Action apply in applies)
            {
                apply();
            }

            return plan;
        }

        /// <summary>
        /// Picks the mesh with vertices that has the smallest depth value; ties go to more
        /// vertices, then to the earlier node. Depths 2 and 1 pick the depth-1 mesh; two depth-1
        /// meshes with 50 and 80 vertices pick the one with 80.
        /// </summary>
        private static object FirstMesh(List<object> nodes)
        {
            object first = null;
            foreach (object node in nodes)
            {
                Vector3[] v = (Vector3[])ItemPhysics.Read(node, Q.s(15056, 25));
                if (v == null || v.Length == 0)
                {
                    continue;
                }

                if (first == null)
                {
                    first = node;
                    continue;
                }

                int depth = (int)ItemPhysics.Read(node, Q.s(54220, 24));
                int best = (int)ItemPhysics.Read(first, Q.s(54220, 24));
                Vector3[] bestV = (Vector3[])ItemPhysics.Read(first, Q.s(15056, 25));
                if (depth < best || (depth == best && v.Length > bestV.Length))
                {
                    first = node;
                }
            }

            return first;
        }

        /// <summary>
        /// Tries three lookups in turn: the rule's root name, then the skeleton node behind the
        /// first vertex's main bone, then the default root name. If all fail it returns index 0.
        /// </summary>
        private static int RootIndex(string root, Dictionary<string, int> nodeIndex, object mesh, int count)
        {
            int idx;
            if (!string.IsNullOrEmpty(root) && nodeIndex.TryGetValue(root, out idx))
            {
                return idx;
            }

            int[] bones = (int[])ItemPhysics.Read(mesh, Q.s(44924, 27));
            BoneWeight[] weights = (BoneWeight[])ItemPhysics.Read(mesh, Q.s(60811, 26));
            if (bones != null && weights != null && bones.Length != 0 && weights.Length != 0)
            {
                int local = weights[0].boneIndex0;
                // The mesh-local bone slot is range-checked against both the bones array and the
                // skeleton size before it is used.
                if (local >= 0 && local < bones.Length && bones[local] >= 0 && bones[local] < count)
                {
                    return bones[local];
                }
            }

            return nodeIndex.TryGetValue(Q.s(25235, 1), out idx) ? idx : 0;
        }

        /// <summary>
        /// Builds chains in world space relative to origin. Wings give one chain per side that has
        /// enough vertices; other kinds give a single joint.
        /// </summary>
        private static List<Tuple<float, Vector3[], float, float>> Limbs(MotionRule rule, object mesh, Vector3 origin)
        {
            List<Tuple<float, Vector3[], float, float>> limbs =
                new List<Tuple<float, Vector3[], float, float>>();
            Vector3[] verts = (Vector3[])ItemPhysics.Read(mesh, Q.s(15056, 25));
            if (verts == null || verts.Length == 0)
            {
                return limbs;
            }

            if (rule.Kind == MotionKind.Wings)
            {
                // Segments outside 1..4 are clamped, so 0 becomes 1 and 6 becomes 4.
                int n = Mathf.Clamp(rule.Segments, 1, 4);
                foreach (float side in new[] { -1f, 1f })
                {
                    List<Vector3> outward = new List<Vector3>();
                    float innermost = float.MaxValue;
                    float outermost = 0f;
                    foreach (Vector3 v in verts)
                    {
                        // Reach is the signed x distance from origin toward this side. Vertices
                        // within 0.001 of the origin plane, or on the other side, are ignored.
                        float reach = (v.x - origin.x) * side;
                        if (reach <= 0.001f)
                        {
                            continue;
                        }

                        outward.Add(v);
                        if (reach < innermost)
                        {
                            innermost = reach;
                        }

                        if (reach > outermost)
                        {
                            outermost = reach;
                        }
                    }

                    // A side with fewer than 3 vertices gets no limb, so one-sided items produce a
                    // single chain.
                    if (outward.Count < 3)
                    {
                        continue;
                    }

                    // Where this side of the wing begins and ends, measured from the geometry.
                    float length = Mathf.Max(0.05f, outermost - innermost);
                    // The root uses vertices in the first 15% of the span and the tip uses those
                    // beyond 80%. With innermost 0.1 and outermost 0.5, length is 0.4, rootT is
                    // 0.16 and tipT is 0.42.
                    float rootT = innermost + length * 0.15f;
                    Vector3 rootSum = Vector3.zero;
                    int rootCount = 0;
                    float tipT = innermost + length * 0.8f;
                    Vector3 tipSum = Vector3.zero;
                    int tipCount = 0;
                    foreach (Vector3 v in outward)
                    {
                        float reach = (v.x - origin.x) * side;
                        if (reach <= rootT)
                        {
                            rootSum += v;
                            rootCount++;
                        }

                        if (reach >= tipT)
                        {
                            tipSum += v;
                            tipCount++;
                        }
                    }

                    Vector3 root = rootCount > 0 ? rootSum / rootCount : outward[0];
                    // The root's x is pinned to the innermost edge, while y and z keep the
                    // averaged values.
                    root.x = origin.x + side * innermost;
                    Vector3 tip = tipCount > 0 ? tipSum / tipCount : root + new Vector3(side * length, 0f, 0f);

                    Vector3[] chain = new Vector3[n];
                    for (int i = 0; i < n; i++)
                    {
                        // t steps by 1/n, so the last joint stops short of the tip. For n = 3 the
                        // joints sit at 0, 1/3 and 2/3 of the way from root to tip.
                        float t = n == 1 ? 0f : (float)i / n;
                        chain[i] = Vector3.Lerp(root, tip, t);
                    }

                    // Item3 is the root's world x and Item4 is the span, with a floor of 0.05;
                    // BindMesh uses both to place vertices along the chain.
                    limbs.Add(new Tuple<float, Vector3[], float, float>(side, chain, root.x, length));
                }

                return limbs;
            }

            // Non-wing kinds put one joint at the centre of the vertex bounding box.
            Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            foreach (Vector3 v in verts)
            {
                lo = Vector3.Min(lo, v);
                hi = Vector3.Max(hi, v);
            }

            Vector3 c = (lo + hi) * 0.5f;
            if (rule.Kind == MotionKind.Sway)
            {
                // A swaying item hangs from its top and sways about that point.
                c.y = hi.y;
            }
            limbs.Add(new Tuple<float, Vector3[], float, float>(0f, new[] { c }, c.x, Mathf.Max(0.05f, hi.x - lo.x)));
            return limbs;
        }

        /// <summary>
        /// Computes new bone lists, poses, weights and bounds for one mesh. It returns a delegate
        /// that writes them, or null when the mesh data is incomplete or no vertex was reassigned.
        /// </summary>
        private static Action BindMesh(object mesh, MotionRule rule, int rootIndex, Matrix4x4 rootBind,
            Vector3 rootWorldPos, List<Tuple<float, Vector3[], float, float>> limbs, int limbBase,
            int[] limbFirst, Matrix4x4[] limbInverse)
        {
            Vector3[] verts = (Vector3[])ItemPhysics.Read(mesh, Q.s(15056, 25));
            BoneWeight[] source = (BoneWeight[])ItemPhysics.Read(mesh, Q.s(60811, 26));
            int[] oldBones = (int[])ItemPhysics.Read(mesh, Q.s(44924, 27));
            Matrix4x4[] oldPoses = (Matrix4x4[])ItemPhysics.Read(mesh, Q.s(13502, 116));
            if (verts == null || source == null || oldBones == null || oldPoses == null ||
                source.Length != verts.Length)
            {
                return null;
            }

            int oldCount = oldBones.Length;
            // Uses the mesh's own bind pose for the root node when it has one; otherwise it falls
            // back to the inverse of the skeleton's root bind.
            Matrix4x4 oldRootInverse = rootBind.inverse;
            for (int i = 0; i < oldCount; i++)
            {
                if (oldBones[i] == rootIndex)
                {
                    oldRootInverse = oldPoses[i];
                    break;
                }
            }

            // This maps mesh bind space into skeleton space. It is identity when the mesh's root
            // pose equals the inverse of rootBind.
            Matrix4x4 oldRootBind = rootBind * oldRootInverse;

            int[] bones = new int[oldCount + limbInverse.Length];
            Array.Copy(oldBones, bones, oldCount);
            Matrix4x4[] poses = new Matrix4x4[bones.Length];
            Array.Copy(oldPoses, poses, oldCount);
            for (int j = 0; j < limbInverse.Length; j++)
            {
                bones[oldCount + j] = limbBase + j;
                // The new bones are appended after the existing ones, in the same order as the new
                // nodes, so mesh bone oldCount + j is node limbBase + j.
                poses[oldCount + j] = limbInverse[j] * oldRootBind;
            }

            // The clone keeps original weights for any vertex that is not reassigned.
            BoneWeight[] weights = (BoneWeight[])source.Clone();
            int touched = 0;
            for (int i = 0; i < verts.Length; i++)
            {
                if (rule.Kind == MotionKind.Wings)
                {
                    // Vertices are split by their x relative to the root's world x. Vertices on a
                    // side with no limb keep their old weights.
                    float side = verts[i].x < rootWorldPos.x ? -1f : 1f;
                    int chosen = -1;
                    for (int k = 0; k < limbs.Count; k++)
                    {
                        if (Mathf.Sign(limbs[k].Item1) == Mathf.Sign(side))
                        {
                            chosen = k;
                            break;
                        }
                    }

                    if (chosen < 0)
                    {
                        continue;
                    }

                    Tuple<float, Vector3[], float, float> limb = limbs[chosen];
                    // Converts the limb's first node index into its slot in the mesh's extended
                    // bone list.
                    int first = oldCount + (limbFirst[chosen] - limbBase);
                    int n = limb.Item2.Length;

                    if (n == 1)
                    {
                        weights[i] = new BoneWeight { boneIndex0 = first, weight0 = 1f };
                    }
                    else
                    {
                        // Distance from the limb start, normalised by its span and scaled to joint
                        // steps, blended between two neighbours. With n = 3, start 0.1 and span
                        // 0.4, x = 0.3 gives t = 1, so all weight goes to joint 1. x = 0.5 gives t
                        // = 2, lo = 1 and w = 1, so all weight goes to joint 2.
                        float t = Mathf.Clamp01(Mathf.Abs(verts[i].x - limb.Item3) / limb.Item4) * (n - 1);
                        int lo = Mathf.Min(Mathf.FloorToInt(t), n - 2);
                        float w = t - lo;
                        weights[i] = new BoneWeight { boneIndex0 = first + lo, weight0 = 1f - w,
                                                      boneIndex1 = first + lo + 1, weight1 = w };
                    }

                    touched++;
                }
                else
                {
                    // For non-wing kinds the single new joint is the first appended bone, so each
                    // vertex follows it rigidly.
                    weights[i] = new BoneWeight { boneIndex0 = oldCount, weight0 = 1f };
                    touched++;
                }
            }

            if (touched == 0)
            {
                return null;
            }

            // Bounds.Expand adds 1.2 to the size on each axis, which is 0.6 past each face.
            Bounds bounds = (Bounds)ItemPhysics.Read(mesh, Q.s(4653, 117));
            bounds.Expand(1.2f);

            return delegate
            {
                Write(mesh, Q.s(44924, 27), bones);
                Write(mesh, Q.s(13502, 116), poses);
                Write(mesh, Q.s(60811, 26), weights);
                Write(mesh, Q.s(4653, 117), bounds);
            };
        }

        /// <summary>
        /// Composes local TRS matrices from the node up through its parents until a negative parent
        /// index. Taking more steps than there are nodes means a parent cycle, and that throws.
        /// </summary>
        private static Matrix4x4 World(Array nodes, int index)
        {
            Matrix4x4 m = Matrix4x4.identity;
            int guard = 0;
            while (index >= 0)
            {
                if (++guard > nodes.Length)
                {
                    throw new InvalidDataException(Q.s(11692, 105));
                }

                object node = nodes.GetValue(index);
                Matrix4x4 local = Matrix4x4.TRS(
                    (Vector3)ItemPhysics.Read(node, Q.s(26845, 106)),
                    (Quaternion)ItemPhysics.Read(node, Q.s(50017, 107)),
                    (Vector3)ItemPhysics.Read(node, Q.s(9396, 108)));
                m = local * m;
                index = (int)ItemPhysics.Read(node, Q.s(7872, 109));
            }

            return m;
        }

        /// <summary>
        /// Sets a public or non-public instance field through reflection; a missing field name
        /// makes GetField return null and the call throw.
        /// </summary>
        private static void Write(object value, string name, object field)
        {
            value.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(value, field);
        }

        /// <summary>
        /// Uses only a plan cached by Prepare and does nothing without one. Errors are logged
        /// rather than thrown.
        /// </summary>
        public static void Attach(object model, Transform avatar, Transform meshRoot)
        {
            if (model == null || avatar == null || meshRoot == null)
            {
                return;
            }

            try
            {
                List<MotionPart> plan = Planned(model);
                if (plan == null || plan.Count == 0)
                {
                    return;
                }

                // Earlier drivers under the avatar are disabled, not removed, so only the new
                // driver stays active.
                foreach (ItemMotionDriver old in avatar.GetComponentsInChildren<ItemMotionDriver>(true))
                {
                    old.enabled = false;
                }

                meshRoot.gameObject.AddComponent<ItemMotionDriver>().Setup(avatar, plan);
            }
            catch (Exception e)
            {
                Debug.LogWarning(Q.s(9350, 197) + e.Message);
            }
        }
    }
}
