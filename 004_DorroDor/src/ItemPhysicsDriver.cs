/*
 * Drives spring-simulated item strands on an avatar and exposes helpers that re-mark mesh UVs and
 * attach a glow layer. Setup flattens every chain's points into shared per-joint arrays and builds
 * a Solver with the in-chain links plus side links between neighbouring strands of the same item.
 * Each LateUpdate while any renderer is visible runs Tick. Tick rebuilds joint targets from
 * carrier bones, resets on large jumps, and refreshes body capsules and tuning. It then runs fixed
 * substeps toward the new targets and writes the solved positions back onto the bones. AvatarGlow
 * caches its shader lookup, rewrites UVs of selected meshes read by reflection, and attaches an
 * AvatarGlowLayer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace DorroDor
{
    /// <summary>
    /// An order of 10000 makes this LateUpdate run after scripts with lower orders, so carrier
    /// bones are already posed when targets are read.
    /// </summary>
    [DefaultExecutionOrder(10000)]
    public sealed class ItemPhysicsDriver : MonoBehaviour
    {
        /// <summary>
        /// Each entry is start bone, end bone and radius, separated by colons; Setup reads only the
        /// first three fields and skips entries whose two bones are not both found.
        /// </summary>
        static readonly string[] Body =
        {
            "LowerBody:LeftUpperLeg:0.070",  "LowerBody:LeftUpperLeg2:0.070",
            "LowerBody:RightUpperLeg:0.070", "LowerBody:RightUpperLeg2:0.070",
            "LowerBody:Hips:0.100",          "Torso1:Torso_3:0.230",
            "ArmLowerBigLeft:Arm_Left:0.055","ArmLowerBigRight:Arm_Right:0.055",
            "Neck:Head:0.118",               "Torso1:Hood:0.20:0.055",
            "MuzzleBone:Tail_LOD0:0.035",    "Torso_1:Scarf2_LOD0:0.045"
        };

        /// <summary>
        /// Fixed substep length, 1/90 s; Tick runs as many whole substeps as the accumulated time
        /// holds.
        /// </summary>
        const float Frame = 0.011111111f;

        int tuned = -1;
        Vector3 player = Vector3.one; int playerRound = -1;

        public void TakePlayer(Vector3 values, int round) { player = values; playerRound = round; }
        /// <summary>
        /// Pushed values count only while their round matches ItemPhysics.PlayerRound; otherwise
        /// every control axis falls back to 1.
        /// </summary>
        Vector3 Player => playerRound == ItemPhysics.PlayerRound ? player : Vector3.one;

        Transform avatar;
        Transform[] bones;
        Style[] styles;
        float[] fraction;
        int[] chainOf;
        string[] items;
        float[] chainAngle, softness;
        bool[] frozen;
        List<(int, Style)> sideLinks;
        /// <summary>
        /// goal holds this frame's carrier-derived targets; origin holds the solver's stepped
        /// positions at the start of a Tick, the start point for target interpolation.
        /// </summary>
        Vector3[] goal, origin;
        float clock, seed;

        Transform[][] carriers;
        Vector3[][] restLocal;
        Quaternion[][] restRotation;
        float[][] shares;
        Vector3[] localPosition;
        Quaternion[] localRotation, targetRotation;
        /// <summary>
        /// Index of the neighbour used to orient each joint: the next point, or the previous point
        /// for a chain's last point.
        /// </summary>
        int[] after;

        Transform[] roots;
        Quaternion[] lastRotation;
        Vector3 lastRoot;
        Vector3[] lastTarget;
        float lastScale;
        Solver solver;
        Renderer[] renderers;
        Transform[] starts, ends;
        Transform skullBone;
        Vector3 skullA, skullB;
        float skullRadius;
        float[] radii;
        BodyCapsule[] capsules;

        float accumulated;
        float breezeScale = 1f;
        float viewYaw;
        bool viewing;

        public int Steps { get; private set; }
        public int Resets { get; private set; }
        public int Chains { get; private set; }
        public int Bones { get; private set; }
        public int Capsules => capsules?.Length ?? 0;
        public float MaximumMotion { get; private set; }
        bool initialized;
        bool sleeping;

        public void Setup(Transform root, List<Chain> chains)
        {
            avatar = root;
            var named = new Dictionary<string, Transform>();
            // Only the first transform seen for each name is kept, so later duplicates cannot be
            // looked up by name.
            foreach (var transform in root.GetComponentsInChildren<Transform>(true))
                if (!named.ContainsKey(transform.name)) named.Add(transform.name, transform);

            int count = 0;
            foreach (var chain in chains) count += chain.Points.Length;

            bones = new Transform[count];
            carriers = new Transform[count][];
            restLocal = new Vector3[count][];
            restRotation = new Quaternion[count][];
            shares = new float[count][];
            localPosition = new Vector3[count];
            localRotation = new Quaternion[count];
            targetRotation = new Quaternion[count];
            var pinned = new bool[count];
            styles = new Style[count];
            fraction = new float[count];
            chainOf = new int[count];
            goal = new Vector3[count];
            origin = new Vector3[count];
            lastTarget = new Vector3[count];
            after = new int[count];
            items = new string[chains.Count];
            chainAngle = new float[chains.Count];
            softness = new float[chains.Count];
            frozen = new bool[chains.Count];
            sideLinks = new List<(int, Style)>();

            var links = new List<(int, int, float)>();
            var before = new int[count];
            var emitter = new List<Transform>();
            var emitterOf = new int[chains.Count];
            int at = 0;
            for (int chainNumber = 0; chainNumber < chains.Count; chainNumber++)
            {
                var chain = chains[chainNumber];
                items[chainNumber] = chain.Item;
                chainAngle[chainNumber] = chain.Angle;
                // A missing root or carrier name throws KeyNotFoundException from the dictionary
                // indexer, while a missing bone throws InvalidDataException below.
                var heldBy = named[chain.Style.Root];
                if (!emitter.Contains(heldBy)) emitter.Add(heldBy);
                // Despite its name, this records the flat index of the chain's first point, which
                // the side-link pass adds rung indices to.
                emitterOf[chainNumber] = at;
                int g = chain.Points.Length;
                for (int index = 0; index < g; index++)
                {
                    int i = at + index;
                    bones[i] = heldBy.Find(chain.Names[index]);
                    if (bones[i] == null) throw new InvalidDataException("bone " + chain.Names[index]);
                    int supports = chain.Carriers[index].Length;
                    carriers[i] = new Transform[supports];
                    restLocal[i] = new Vector3[supports];
                    restRotation[i] = new Quaternion[supports];
                    shares[i] = chain.Shares[index];
                    for (int s = 0; s < supports; s++)
                    {
                        carriers[i][s] = named[chain.Carriers[index][s]];
                        // Stores the rest point in each carrier's rest space so Targets can carry
                        // it along as the carrier moves.
                        restLocal[i][s] = chain.CarrierRest[index][s].inverse.MultiplyPoint3x4(chain.Points[index]);
                        restRotation[i][s] = Quaternion.Inverse(chain.CarrierRest[index][s].rotation);
                    }
                    localPosition[i] = chain.LocalPosition[index];
                    localRotation[i] = chain.LocalRotation[index];
                    bones[i].localPosition = localPosition[i];
                    bones[i].localRotation = localRotation[i];
                    pinned[i] = index == 0;
                    // Runs from 0 at the root to 1 at the tip; for a four-point chain the points
                    // get 0, 0.333, 0.667 and 1.
                    fraction[i] = (float)index / (g - 1);
                    chainOf[i] = chainNumber;
                    styles[i] = chain.Style;
                    after[i] = index < g - 1 ? i + 1 : i - 1;
                    before[i] = index > 0 ? i - 1 : -1;
                    // Consecutive points are joined with weight 1; the first point is pinned and
                    // has no predecessor.
                    if (index > 0) links.Add((i - 1, i, 1f));
                }
                at += g;
            }

            for (int first = 0; first < chains.Count; first++)
                for (int second = first + 1; second < chains.Count; second++)
                {
                    if (chains[first].Item != chains[second].Item) continue;
                    // Strands of one item are cross-linked only when their angles differ by at
                    // most 1.6 times the first strand's Width in radians, compared on the shortest
                    // arc.
                    if (Mathf.Abs(Mathf.DeltaAngle(chains[first].Angle * Mathf.Rad2Deg, chains[second].Angle * Mathf.Rad2Deg)) * Mathf.Deg2Rad > chains[first].Width * 1.6f) continue;
                    int rungs = Mathf.Min(chains[first].Points.Length, chains[second].Points.Length);
                    for (int index = 1; index < rungs; index++)
                    {
                        // Remembers the link index and style so Controls can refresh that link's
                        // weight from the style on every Tick.
                        sideLinks.Add((links.Count, chains[first].Style));
                        links.Add((emitterOf[first] + index, emitterOf[second] + index, chains[first].Style.Link));
                    }
                }

            roots = emitter.ToArray();
            lastRotation = new Quaternion[roots.Length];
            solver = new Solver(pinned, styles, links, before);
            // Takes the low 16 bits of the name's hash and maps them onto 0..2π as a per-avatar
            // phase for the breeze.
            seed = (root.name.GetHashCode() & 0xffff) / 65535f * Mathf.PI * 2f;

            var starting = new List<Transform>();
            var ending = new List<Transform>();
            var sizes = new List<float>();
            foreach (var item in Body)
            {
                var parts = item.Split(':');
                if (named.TryGetValue(parts[0], out var a) && named.TryGetValue(parts[1], out var b))
                {
                    starting.Add(a); ending.Add(b);
                    sizes.Add(float.Parse(parts[2], CultureInfo.InvariantCulture));
                }
            }
            starts = starting.ToArray(); ends = ending.ToArray(); radii = sizes.ToArray();
            foreach (var chain in chains)
            {
                if (chain.SkullRadius <= 0f) continue;
                // The skull capsule comes from the first chain with a positive radius and exists
                // only if a transform named "head" is found.
                if (named.TryGetValue("head", out var skull))
                {
                    skullBone = skull; skullA = chain.SkullA; skullB = chain.SkullB; skullRadius = chain.SkullRadius;
                    break;
                }
            }
            // One slot per body capsule plus one for the skull when present; Tick fills them in
            // that order.
            capsules = new BodyCapsule[starts.Length + (skullBone != null ? 1 : 0)];
            renderers = GetComponentsInChildren<Renderer>(true);
            Chains = chains.Count;
            Bones = count;
            initialized = true;
            ResetMotion();
            Debug.Log("item physics: " + Chains + " strands, " + Bones + " joints, " + capsules.Length + " colliders on " + avatar.name);
        }

        /// <summary>
        /// Uses the first emitter root's lossy x scale; distances thresholds and capsule radii are
        /// multiplied by it.
        /// </summary>
        float Scale() { return Mathf.Abs(roots[0].lossyScale.x); }

        void Targets()
        {
            for (int i = 0; i < bones.Length; i++)
            {
                Vector3 position = Vector3.zero;
                Vector4 rotation = Vector4.zero;
                // The first carrier's rotation serves as the reference hemisphere for the blend.
                var first = carriers[i][0].rotation * restRotation[i][0];
                for (int c = 0; c < carriers[i].Length; c++)
                {
                    float weight = shares[i][c];
                    position += carriers[i][c].TransformPoint(restLocal[i][c]) * weight;
                    var q = c == 0 ? first : carriers[i][c].rotation * restRotation[i][c];
                    // Flips any quaternion on the opposite hemisphere so that q and -q, which are
                    // the same rotation, do not cancel in the weighted sum.
                    float direction = Quaternion.Dot(first, q) < 0 ? -weight : weight;
                    rotation += new Vector4(q.x, q.y, q.z, q.w) * direction;
                }
                // Normalizing the weighted 4D sum gives an approximate blended rotation; its down
                // axis becomes the solver's per-joint down direction.
                rotation.Normalize();
                goal[i] = position;
                targetRotation[i] = new Quaternion(rotation.x, rotation.y, rotation.z, rotation.w);
                solver.Down[i] = targetRotation[i] * Vector3.down;
            }
        }

        void Controls()
        {
            // Softness and fixed choices are reread only when the tuning version changes.
            if (tuned != ItemPhysics.TuningVersion)
            {
                tuned = ItemPhysics.TuningVersion;
                for (int index = 0; index < items.Length; index++)
                {
                    softness[index] = ItemPhysics.Softness(items[index]);
                    frozen[index] = ItemPhysics.Choice(items[index]) == "fixed";
                }
            }
            var player = Vector3.Scale(Player, ItemPhysics.Local);
            breezeScale = player.z;
            for (int i = 0; i < bones.Length; i++)
            {
                var style = styles[i];
                float side = style.Kind == 0 ? player.x : player.y;
                // Base stiffness is divided by softness and the side control, floored at 0.05,
                // then scaled along the strand; with stiffness 1, softness 1, side 1 and drape
                // 0.5, the root gets 2 and the tip 2 - 1.5 = 0.5, floored at 0.05.
                solver.Stiffness[i] = (style.Stiffness / (softness[chainOf[i]] * Mathf.Max(side, 0.05f))) * Mathf.Max(0.05f, 2f - fraction[i] * (1f + style.Drape));
                // A zero or negative side control, or a chain marked fixed, freezes the joint.
                solver.Frozen[i] = frozen[chainOf[i]] || side <= 0f;
            }
            foreach (var item in sideLinks)
                solver.LinkWeight[item.Item1] = item.Item2.Link;
        }

        void Breeze(float dt)
        {
            clock += dt;
            // Product of two slow sines around 0.55 keeps the gust between 0.1 and 1.
            float gust = 0.55f + 0.45f * Mathf.Sin(clock * 1.1f + seed) * Mathf.Sin(clock * 0.37f + seed * 1.3f);
            float angle = seed + 0.5f * Mathf.Sin(clock * 0.13f);
            var wind = new Vector3(Mathf.Sin(angle), 0f, Mathf.Cos(angle));
            var across = new Vector3(wind.z, 0f, -wind.x);
            for (int i = 0; i < bones.Length; i++)
            {
                float amount = styles[i].Breeze * breezeScale;
                // Adds a sideways ripple travelling down the strand, phase-shifted by the chain's
                // angle; joints whose breeze amount is not positive get no push.
                solver.Push[i] = amount > 0f ? (wind * gust + across * (0.35f * Mathf.Sin(clock * 2.6f - fraction[i] * 3f + chainAngle[chainOf[i]]))) * amount : Vector3.zero;
            }
        }

        void Remember()
        {
            // Snapshot used by Moved to detect teleports and sudden pose changes on the next Tick.
            lastRoot = avatar.position;
            lastScale = Scale();
            for (int i = 0; i < roots.Length; i++) lastRotation[i] = roots[i].rotation;
            Array.Copy(goal, lastTarget, lastTarget.Length);
        }

        public void ResetMotion()
        {
            if (!initialized || avatar == null) return;
            // Snaps the solver to the current targets so the next Tick starts from rest.
            Targets();
            Array.Copy(goal, solver.Target, goal.Length);
            solver.Reset();
            Remember();
            viewing = false; accumulated = 0f;
            Resets++; Apply();
        }

        void LateUpdate()
        {
            if (!initialized) return;
            bool seen = false;
            foreach (var renderer in renderers)
                if (renderer != null && renderer.enabled && renderer.isVisible) seen = true;
            // While nothing is visible no simulation runs; on becoming visible again the motion is
            // reset rather than stepped across the gap.
            if (!seen) { sleeping = true; return; }
            if (sleeping) { sleeping = false; ResetMotion(); }
            ItemPhysics.SharePlayers();
            Tick(Time.deltaTime);
        }

        bool Moved(float scale)
        {
            // Counts as a jump when the avatar moves more than 0.75 scaled units, scale changes by
            // more than 0.02, any root turns more than 75 degrees, a root is destroyed, or any
            // target moves more than 0.5 scaled units.
            if (Vector3.Distance(lastRoot, avatar.position) > 0.75f * scale || Mathf.Abs(lastScale - scale) > 0.02f) return true;
            for (int i = 0; i < roots.Length; i++)
                if (roots[i] == null || Quaternion.Angle(lastRotation[i], roots[i].rotation) > 75f) return true;
            for (int i = 0; i < bones.Length; i++)
                if (Vector3.Distance(lastTarget[i], goal[i]) > 0.5f * scale) return true;
            return false;
        }

        public void Tick(float dt)
        {
            if (!initialized || avatar == null) return;
            if (!ItemPhysics.Active) { ResetMotion(); return; }
            float scale = Scale();
            // Negative or over 0.15 s frame times reset instead of stepping.
            if (dt > 0.15f || dt < 0f) { ResetMotion(); return; }
            Targets();
            // Targets must run first, since Moved compares the new goals with the remembered ones.
            if (Moved(scale)) { ResetMotion(); return; }
            TrackView(ItemPhysics.View());
            for (int i = 0; i < capsules.Length; i++)
                capsules[i] = i < starts.Length
                    ? new BodyCapsule { A = starts[i].position, B = ends[i].position, Radius = (radii[i] + 0.04f) * scale }
                    : new BodyCapsule { A = skullBone.TransformPoint(skullA), B = skullBone.TransformPoint(skullB), Radius = (skullRadius + 0.02f) * scale };
            Controls();
            accumulated += dt;
            // For example, 0.005 left over plus dt 0.03 gives 0.035 / 0.0111 = 3 substeps and
            // leaves about 0.0017 for the next Tick; with zero substeps the solver is not stepped.
            int frames = Mathf.FloorToInt(accumulated / Frame);
            Array.Copy(solver.Stepped, origin, origin.Length);
            for (int frame = 1; frame <= frames; frame++)
            {
                float ratio = (float)frame / frames;
                // Targets move linearly from origin to goal across the substeps; with three
                // substeps the ratios are 1/3, 2/3 and 1.
                for (int i = 0; i < goal.Length; i++) solver.Target[i] = Vector3.LerpUnclamped(origin[i], goal[i], ratio);
                Breeze(Frame);
                solver.Step(Frame, capsules, scale);
                Steps++;
            }
            accumulated -= frames * Frame;
            // Restores the final goals as solver targets so Apply measures against them even when
            // no substep ran.
            Array.Copy(goal, solver.Target, goal.Length);
            Remember();
            Apply();
        }

        void TrackView(Transform viewer)
        {
            if (viewer == null) { viewing = false; return; }
            var direction = Vector3.ProjectOnPlane(viewer.position - avatar.position, Vector3.up);
            // A viewer almost directly above or below the avatar gives no usable yaw, so the
            // previous yaw is kept.
            if (direction.sqrMagnitude < 0.0001f) return;
            float yaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
            float change = Mathf.DeltaAngle(viewYaw, yaw);
            // Rotates solver state about the avatar with the viewer's yaw change, but only after a
            // prior sample and for turns under 45 degrees.
            if (viewing && Mathf.Abs(change) < 45f) solver.Turn(avatar.position, Quaternion.AngleAxis(change, Vector3.up));
            viewYaw = yaw;
            viewing = true;
        }

        public void ForgetMotion() { MaximumMotion = 0f; }

        void Apply()
        {
            var position = solver.Position;
            var target = solver.Target;
            for (int i = 0; i < bones.Length; i++)
            {
                int far = after[i];
                // Both directions point from the lower to the higher index, so the last point,
                // which uses its predecessor, keeps the same sense.
                Vector3 fromGoal = far > i ? target[far] - target[i] : target[i] - target[far];
                Vector3 fromSim = far > i ? position[far] - position[i] : position[i] - position[far];
                bones[i].position = position[i];
                // Tilts the target rotation by the swing from the goal segment to the simulated
                // segment.
                bones[i].rotation = Quaternion.FromToRotation(fromGoal, fromSim) * targetRotation[i];
                // Holds the largest distance between a joint and its target since ForgetMotion
                // last cleared it.
                MaximumMotion = Mathf.Max(MaximumMotion, Vector3.Distance(position[i], target[i]));
            }
        }

        void OnDisable()
        {
            if (!initialized) return;
            for (int i = 0; i < bones.Length; i++)
            {
                if (bones[i] == null) continue;
                // Puts the bones back at the local pose taken from the chains in Setup.
                bones[i].localPosition = localPosition[i];
                bones[i].localRotation = localRotation[i];
            }
        }
    }

    public static class AvatarGlow
    {
        public const string ClothingShader = "Avatar15/PBR";
        public const string GlowShader = "Evtelix/AvatarGlow";
        public static readonly string[] Textures = { "Common/flash", "Common/sparkle_glow", "Common/light4" };
        public static readonly HashSet<string> ScrollItems = new HashSet<string> { "mysts_petals_glow_p", "mysts_petals_glow_k" };
        public const float ScrollMark = 4f;
        public static readonly string[] RainItems = { "wave_rain_p_" };
        public const float RainMark = 8f;
        static Shader shader;
        static bool looked;

        public static Shader Shader()
        {
            // The looked flag caches a failed lookup too, so Find runs at most once.
            if (looked) return shader;
            looked = true;
            var found = UnityEngine.Shader.Find(GlowShader);
            shader = found != null && found.isSupported ? found : null;
            Debug.Log("avatar glow: " + (shader != null ? "ready" : "shader missing"));
            return shader;
        }

        public static void Prepare(object model)
        {
            if (model == null) return;
            try
            {
                var meshes = (System.Array)ItemPhysics.Read(model, "parts");
                if (meshes == null) return;
                foreach (object mesh in meshes)
                {
                    string itemId = ItemPhysics.Item((string)ItemPhysics.Read(mesh, "id"));
                    if (Rains(itemId)) { Mark(mesh, RainMark, RainMark); continue; }
                    if (!ScrollItems.Contains(itemId)) continue;
                    var uvs = (Vector2[])ItemPhysics.Read(mesh, "uvs");
                    var triangles = (int[])ItemPhysics.Read(mesh, "triangles");
                    if (uvs == null || triangles == null || uvs.Length == 0 || triangles.Length < 3) continue;
                    var parent = new int[uvs.Length];
                    // Union-find over vertex indices with path halving; each triangle merges its
                    // three vertices' roots, so connected vertices end up on one island.
                    int Find(int i) { while (parent[i] != i) { parent[i] = parent[parent[i]]; i = parent[i]; } return i; }
                    for (int i = 0; i < parent.Length; i++) parent[i] = i;
                    for (int t = 0; t + 2 < triangles.Length; t += 3)
                    {
                        int a = Find(triangles[t]), b = Find(triangles[t + 1]), c = Find(triangles[t + 2]);
                        parent[b] = a; parent[c] = a;
                    }
                    var islands = new Dictionary<int, List<int>>();
                    for (int i = 0; i < uvs.Length; i++)
                    {
                        int root = Find(i);
                        if (!islands.TryGetValue(root, out var list)) islands.Add(root, list = new List<int>());
                        list.Add(i);
                    }
                    // Only the island containing the last vertex is re-marked.
                    int wind = Find(uvs.Length - 1);
                    // Islands with fewer than four vertices, or with no U span below, are left
                    // unchanged.
                    if (!islands.TryGetValue(wind, out var group) || group.Count < 4) continue;
                    float low = float.MaxValue, high = float.MinValue;
                    foreach (int index in group)
                    {
                        if (uvs[index].x < low) low = uvs[index].x;
                        if (uvs[index].x > high) high = uvs[index].x;
                    }
                    if (high - low <= 1e-4f) continue;
                    var raised = new Vector2[uvs.Length];
                    // Island vertices get (low + 4, high + 4); every other vertex keeps the zero
                    // default of the new array.
                    foreach (int index in group) raised[index] = new Vector2(low + ScrollMark, high + ScrollMark);
                    mesh.GetType().GetField("uvs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)?.SetValue(mesh, raised);
                }
            }
            catch (System.Exception failure) { Debug.LogWarning("item physics: marking attempt errored: " + failure.Message); }
        }

        public static bool Rains(string item)
        {
            if (string.IsNullOrEmpty(item)) return false;
            foreach (string prefix in RainItems)
                if (item.StartsWith(prefix, System.StringComparison.Ordinal)) return true;
            return false;
        }

        static void Mark(object mesh, float low, float high)
        {
            var uvs = (Vector2[])ItemPhysics.Read(mesh, "uvs");
            if (uvs == null || uvs.Length == 0) return;
            var raised = new Vector2[uvs.Length];
            // Every UV becomes (low, high); Prepare passes 8 for both.
            for (int i = 0; i < raised.Length; i++) raised[i] = new Vector2(low, high);
            mesh.GetType().GetField("uvs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)?.SetValue(mesh, raised);
        }

        public static void Attach(Transform meshRoot)
        {
            try
            {
                if (meshRoot == null || Shader() == null) return;
                var layer = meshRoot.GetComponent<AvatarGlowLayer>();
                // An existing layer is reused, so repeated calls refresh instead of adding
                // duplicates.
                if (layer == null) layer = meshRoot.gameObject.AddComponent<AvatarGlowLayer>();
                layer.Refresh();
            }
            catch (System.Exception failure) { Debug.LogWarning("legit mode: skin pass errored: " + failure.Message); }
        }
    }
}
