using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using IdT = System.String;
using KeyT = System.Collections.IDictionary;
using ListT = System.Collections.IList;
using MatrixT = UnityEngine.Matrix4x4;
using ModLogT = UnityEngine.Debug;
using NumT = System.Single;
using PropT = System.Reflection.PropertyInfo;
using QuatT = UnityEngine.Quaternion;
using ReflT = System.Reflection.BindingFlags;
using TextT = System.String;
using TypeT = System.Object;
using VecT = UnityEngine.Vector3;
using BoolT = System.Boolean;
using IntT = System.Int32;
using FloatT = System.Single;
using MethodT = System.Reflection.MethodInfo;
using ArrayT = System.Array;
using ActionT = System.Action;

namespace DorroDor {
    public static class ItemPhysics {
        public const TextT Prefix = "JB_Physics_";
        const NumT Tolerance = 0.015f;
        private const ReflT Fields = ReflT.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
        public const TextT OnKey = "valmetix_physics_on";
        public const TextT HairKey = "valmetix_physics_hair";
        public const TextT ClothesKey = "valmetix_physics_clothes";
        public const TextT BreezeKey = "valmetix_physics_breeze";
        public static BoolT Enabled {
            get; set;
        }
        public static BoolT Preview {
            get; private set;
        }
        public static BoolT Active {
            get {
                return Enabled && LocalOn;
            }
        }
        public static NumT Refresh {
            get; private set;
        } = 60.0f;
        public static IntT TuningVersion {
            get; private set;
        }
        public static IntT PlayerRound {
            get; private set;
        }
        private static FloatT nextPlayers;
        private static Dictionary<TextT, ItemTuning> choices = new Dictionary<TextT, ItemTuning>();
        private static IntT appliedVersion;
        private static readonly Dictionary<IdT, VecT> players = new Dictionary<IdT, VecT>();
        private static readonly HashSet<IdT> reportedPlayers = new HashSet<IdT>();
        private static IntT playersFrame = -1;
        private static PropT cameraManager;
        private static MethodT cameraType;
        private static MethodT activeCamera;
        private static MethodT cameraTransform;
        private static BoolT cameraLooked;
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<TypeT, List<Chain>> Plans = new System.Runtime.CompilerServices.ConditionalWeakTable<TypeT, List<Chain>>();
        private static readonly (TextT bone, NumT angle, VecT axis)[][] Poses = {
            new[] { ("spine", 20f, VecT.right), ("l_upperarm", 70f, VecT.forward), ("r_upperarm", -70f, VecT.forward), ("l_thigh", -40f, VecT.right), ("r_thigh", 40f, VecT.right) },
            new[] { ("l_thigh", 40f, VecT.right), ("r_thigh", -40f, VecT.right) },
            new[] { ("l_thigh", -80f, VecT.right), ("r_thigh", -80f, VecT.right), ("l_calf", 80f, VecT.right), ("r_calf", 80f, VecT.right) }
        };

        /// <summary>Who the clothes answer to. A game calls in here with its own camera when there is one; otherwise the camera in view is used, found through the game's camera controller and resolved once.</summary>
        public static Func<Transform> ViewCamera {
            get; set;
        } = () => {
            if (!cameraLooked) {
                cameraLooked = true;
                cameraManager = Type.GetType("Il2CppServices.CameraService.CameraManager, Avakin")?.GetProperty("Instance", ReflT.Public | ReflT.Static);
                Type manager = cameraManager?.PropertyType;
                cameraType = manager?.GetMethod("get_CurrentCameraType", Type.EmptyTypes);
                activeCamera = manager?.GetMethod("GetActiveCameraController", Type.EmptyTypes);
                cameraTransform = activeCamera?.ReturnType.GetMethod("get_CurrentCameraTransform", Type.EmptyTypes);
            }
            TypeT managerInstance = cameraManager?.GetValue(null);
            if (managerInstance is null || cameraType is null || activeCamera is null || cameraTransform is null) {
                return null;
            }
            TextT type = cameraType.Invoke(managerInstance, null)?.ToString();
            if (type != "ThirdPerson" && type != "FirstPerson") {
                return null;
            }
            TypeT controller = activeCamera.Invoke(managerInstance, null);
            return controller is null ? null : cameraTransform.Invoke(controller, null) as Transform;
        };

        /// <summary>The camera whose movement is followed, or null.</summary>
        public static Transform View() {
            try {
                return ViewCamera?.Invoke();
            } catch (Exception) {
                return null;
            }
        }

        // -------- local settings --------
        public static BoolT LocalOn {
            get; private set;
        } = true;
        public static VecT Local {
            get; private set;
        } = VecT.one;
        public static void Initialize() {
            Preview = File.Exists(Path.Combine(Application.streamingAssetsPath, "DorroDor.settings"));
            Enabled = Preview;
            if (Preview) {
                ModLogT.Log("[DorroDor] test drive: settings file present, switched on for the whole session");
            }
            LocalOn = PlayerPrefs.GetInt(OnKey, 1) != 0;
            Local = new VecT(Mathf.Clamp(PlayerPrefs.GetFloat(HairKey, 1), 0f, 2f), Mathf.Clamp(PlayerPrefs.GetFloat(ClothesKey, 1), 0f, 2f), Mathf.Clamp(PlayerPrefs.GetFloat(BreezeKey, 1), 0f, 2f));
            ModLogT.Log("[DorroDor] local settings: " + (LocalOn ? "on" : "off") + ", " + Local.ToString());
            TextT path = Path.Combine(Application.streamingAssetsPath, "DorroDor.configuration.json");
            if (File.Exists(path) && Apply(File.ReadAllText(path))) {
                ModLogT.Log("[DorroDor] applied the configuration shipped with the client");
            }
            GameObject holder = new GameObject("DorroDor");
            Object.DontDestroyOnLoad(holder);
            holder.AddComponent<ItemPhysicsLink>();
        }
        public static TextT Text(TypeT value) {
            return value is null || value.GetType().FullName != "System.String" ? null : value.ToString();
        }
        private static TypeT Field(KeyT entry, IdT key) {
            return entry is null || !entry.Contains(key) ? null : entry[key];
        }
        private static NumT Number(TypeT value, NumT fallback = 0.0f) {
            if (value is null || value is bool) {
                return fallback;
            }
            try {
                return Convert.ToSingle(value);
            } catch (Exception) {
                return fallback;
            }
        }
        private static Dictionary<TextT, TypeT> Decode(TextT json) {
            MethodT parse = Type.GetType("Newtonsoft.Json.JsonConvert, Newtonsoft.Json")?.GetMethod("DeserializeObject", new[] { typeof(string), typeof(Type) });
            return Plain(parse?.Invoke(null, new object[] { json, typeof(Dictionary<TextT, TypeT>) })) as Dictionary<TextT, TypeT>;
        }
        // The reader hands nested objects and arrays back as its own tokens; they are read as plain dictionaries and lists.
        private static TypeT Plain(TypeT value) {
            TextT kind = value?.GetType().Name;
            if (value is Dictionary<TextT, TypeT> || kind == "JObject") {
                Dictionary<TextT, TypeT> fields = new Dictionary<TextT, TypeT>();
                foreach (TypeT pair in (IEnumerable)value) {
                    Type entry = pair.GetType();
                    fields[(TextT)(entry.GetProperty("Key") ?? entry.GetProperty("Name")).GetValue(pair)] = Plain(entry.GetProperty("Value").GetValue(pair));
                }
                return fields;
            }
            if (kind == "JArray") {
                List<TypeT> items = new List<TypeT>();
                foreach (TypeT item in (IEnumerable)value) {
                    items.Add(Plain(item));
                }
                return items;
            }
            return kind == "JValue" ? value.GetType().GetProperty("Value").GetValue(value) : value;
        }
        public static TextT Encode(TypeT value) {
            MethodT write = Type.GetType("Newtonsoft.Json.JsonConvert, Newtonsoft.Json")?.GetMethod("SerializeObject", new[] { typeof(object) });
            return Text(write?.Invoke(null, new object[] { value }));
        }

        /// <summary>Applies a delivered configuration; returns whether it was one to apply.</summary>
        public static BoolT Apply(TextT json) {
            if (string.IsNullOrEmpty(json)) {
                return false;
            }
            Dictionary<TextT, TypeT> settings;
            try {
                settings = Decode(json);
            } catch (Exception exception) {
                ModLogT.LogWarning("[DorroDor] the configuration failed to decode: " + exception.Message);
                return false;
            }
            if (settings is null) {
                ModLogT.LogWarning("[DorroDor] the item physics setting could not be read");
                return false;
            }
            return Adopt(settings, json);
        }
        private static BoolT Adopt(Dictionary<TextT, TypeT> settings, TextT json = null) {
            IntT version = (IntT)Number(settings.TryGetValue("version", out TypeT value) ? value : null);
            if (version <= 0 || !settings.TryGetValue("styles", out TypeT list) || !(list is ListT styles)) {
                return false;
            }
            NumT refresh = Number(settings.TryGetValue("refresh", out TypeT rate) ? rate : null);
            if (refresh > 0f) {
                Refresh = Mathf.Clamp(refresh, 2.0f, 600.0f);
            }
            if (settings.TryGetValue("enabled", out TypeT enabled) && enabled is bool on) {
                Enabled = on;
            }
            if (version == appliedVersion) {
                return true;
            }
            TextT text = json ?? "";
            foreach (TypeT entry in styles) {
                KeyT fields = entry as KeyT;
                if (fields != null) {
                    Style style = Style.Named(Text(Field(fields, "style")));
                    NumT length = Number(Field(fields, "lengthFraction"));
                    NumT width = Number(Field(fields, "width"));
                    if (style != null && length > 0f && width > 0f) {
                        style.Set(length, Number(Field(fields, "spacing")), Number(Field(fields, "minSpan")), Number(Field(fields, "points")), Number(Field(fields, "stiffness")), Number(Field(fields, "damping")), Number(Field(fields, "gravity")), width, Number(Field(fields, "breeze")));
                        if (fields.Contains("upper") || text.Contains("\"upper\"")) {
                            style.Upper = Mathf.Clamp01(Number(Field(fields, "upper")));
                        }
                        NumT swing = Number(Field(fields, "swing"));
                        if (swing > 0f) {
                            style.Swing = Mathf.Clamp(swing, 10f, 90f);
                        }
                    }
                }
            }
            Dictionary<TextT, ItemTuning> tunings = new Dictionary<TextT, ItemTuning>();
            if (settings.TryGetValue("items", out TypeT itemList) && itemList is ListT items) {
                foreach (TypeT entry in items) {
                    KeyT fields = entry as KeyT;
                    if (fields != null) {
                        TextT item = Text(Field(fields, "item"));
                        TextT kind = Text(Field(fields, "style"));
                        if (!string.IsNullOrEmpty(item) && (kind == "Auto" || kind == "off" || Style.Named(kind) != null)) {
                            NumT softness = Number(Field(fields, "softness"));
                            tunings[item] = new ItemTuning { item = item, kind = kind, softness = softness > 0f ? Mathf.Clamp(softness, 0.25f, 4f) : 1f };
                        }
                    }
                }
            }
            choices = tunings;
            appliedVersion = version;
            TuningVersion++;
            ModLogT.Log("[DorroDor] adopted the item physics configuration, version " + version.ToString() + ", hair breeze " + Style.Hair.Breeze.ToString() + ", " + tunings.Count.ToString() + " item choices");
            return true;
        }

        /// <summary>Restores every style and forgets all choices.</summary>
        public static void Restore() {
            Style.Restore();
            choices = new Dictionary<TextT, ItemTuning>();
            appliedVersion = 0;
            TuningVersion++;
        }
        public static TextT Choice(IdT item) {
            return !choices.TryGetValue(item, out ItemTuning choice) || choice.kind == "Auto" ? null : choice.kind;
        }
        public static NumT Softness(IdT item) {
            return choices.TryGetValue(item, out ItemTuning choice) ? choice.softness : 1.0f;
        }

        // -------- reports, so the server can shape a naive configuration --------

        /// <summary>What the code has seen, per item: the style it suspects and how many chains it got.</summary>
        private static readonly Dictionary<IdT, IdT> seen = new Dictionary<IdT, IdT>();
        private static readonly Dictionary<IdT, IdT> reported = new Dictionary<IdT, IdT>();
        public static void Note(IdT item, Style automatic, IntT chains) {
            lock (seen) {
                seen[item] = Style.Name(automatic) + "|" + chains.ToString();
            }
        }
        public static IdT Seen(IdT item) {
            lock (seen) {
                return seen.TryGetValue(item, out IdT value) ? value : null;
            }
        }
        public static Dictionary<IdT, IdT> Unreported() {
            Dictionary<IdT, IdT> fresh = new Dictionary<IdT, IdT>();
            lock (seen) {
                foreach (KeyValuePair<IdT, IdT> suspect in seen) {
                    if (!reported.TryGetValue(suspect.Key, out IdT sent) || sent != suspect.Value) {
                        fresh[suspect.Key] = suspect.Value;
                    }
                }
            }
            return fresh;
        }
        public static void Reported(Dictionary<IdT, IdT> sent) {
            lock (seen) {
                foreach (KeyValuePair<IdT, IdT> suspect in sent) {
                    reported[suspect.Key] = suspect.Value;
                }
            }
        }

        // -------- the user's settings --------
        public static void SetLocal(BoolT on, FloatT hair, FloatT clothes, FloatT breeze) {
            LocalOn = on;
            Local = new VecT(Mathf.Clamp(hair, 0f, 2f), Mathf.Clamp(clothes, 0f, 2f), Mathf.Clamp(breeze, 0f, 2f));
            PlayerPrefs.SetInt(OnKey, on ? 1 : 0);
            PlayerPrefs.SetFloat(HairKey, Local.x);
            PlayerPrefs.SetFloat(ClothesKey, Local.y);
            PlayerPrefs.SetFloat(BreezeKey, Local.z);
            PlayerPrefs.Save();
            TuningVersion++;
            ModLogT.Log("[DorroDor] local settings changed: " + (on ? "on" : "off") + ", " + Local.ToString());
        }
        public static void ServerSwitch(TextT value) {
            BoolT on = value == "true" || value == "on";
            if (on == Enabled) {
                return;
            }
            Enabled = on;
            TuningVersion++;
            ModLogT.Log("[DorroDor] switched " + (on ? "on" : "off"));
        }
        public static void Players(TextT table) {
            players.Clear();
            foreach (TextT chunk in (table ?? "").Split(';')) {
                TextT[] row = chunk.Split(',');
                if (row.Length >= 4 && row[0].Length > 0) {
                    players[row[0]] = new VecT(Factor(row[1]), Factor(row[2]), Factor(row[3]));
                }
            }
            nextPlayers = 0.0f;
            ModLogT.Log("[DorroDor] players received: " + players.Count.ToString() + " rows");
        }
        private static NumT Factor(TextT text) {
            return !NumT.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out NumT value) ? 1f : Mathf.Clamp(value, 0f, 2f);
        }

        // Gives the newest table to every listed wearer's drivers, at most twice a second.
        public static void SharePlayers() {
            if (playersFrame == UnityEngine.Time.frameCount || UnityEngine.Time.unscaledTime < nextPlayers) {
                return;
            }
            playersFrame = UnityEngine.Time.frameCount;
            nextPlayers = UnityEngine.Time.unscaledTime + 0.5f;
            PlayerRound++;
            if (players.Count == 0) {
                return;
            }
            var avatars = Type.GetType("Il2CppServices.AvatarsService.MainAvatarService, Avakin")?.GetProperty("Instance", ReflT.Public | ReflT.Static)?.GetValue(null);
            MethodT byId = avatars?.GetType().GetMethod("GetAvatarById", new[]{ typeof(string) });
            if (byId is null) {
                return;
            }
            foreach (KeyValuePair<IdT, VecT> row in players) {
                // The wearer is the closet's RoomBodyView, whose instance is where the drivers are.
                Component closet = byId.Invoke(avatars, new object[]{ row.Key }) as Component;
                Component body = closet == null ? null : closet.GetType().GetProperty("AvatarInstance", ReflT.Instance | ReflT.Public)?.GetValue(closet) as Component;
                if (body == null) {
                    continue;
                }
                ItemPhysicsDriver[] drivers = body.GetComponentsInChildren<ItemPhysicsDriver>(true);
                foreach (ItemPhysicsDriver driver in drivers) {
                    driver.TakePlayer(row.Value, PlayerRound);
                }
                if (reportedPlayers.Add(row.Key + "@" + drivers.Length)) {
                    ModLogT.Log("[DorroDor] shared the neighbourhood with " + row.Key + " at (" + row.Value.ToString() + "), " + drivers.Length + " drivers there");
                }
            }
        }

        // -------- reflection on the game's model data --------
        public static TypeT Read(TypeT target, IdT name) {
            return target.GetType().GetField(name, ReflT.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
        }
        private static void Write(TypeT target, IdT name, TypeT value) {
            target.GetType().GetField(name, ReflT.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>A mesh's item: its name without a trailing numbered level-of-detail suffix.</summary>
        public static TextT Item(TextT mesh) {
            int at = mesh.LastIndexOf("_LOD", StringComparison.Ordinal);
            if (at <= 0) {
                return mesh;
            }
            for (int index = at + 4; index < mesh.Length; index++) {
                if (!char.IsDigit(mesh[index])) {
                    return mesh;
                }
            }
            return mesh.Substring(0, at);
        }
        public static List<Chain> Planned(TypeT model) {
            return Plans.TryGetValue(model, out List<Chain> chains) ? chains : null;
        }
        private static MatrixT World(ArrayT nodes, int index) {
            MatrixT world = MatrixT.identity;
            int steps = 0;
            while (index >= 0) {
                if (++steps > nodes.Length) {
                    throw new InvalidDataException("the node hierarchy loops");
                }
                TypeT node = nodes.GetValue(index);
                world = MatrixT.TRS((VecT)Read(node, "pos"), (QuatT)Read(node, "rot"), (VecT)Read(node, "scl")) * world;
                index = (int)Read(node, "parentIndex");
            }
            return world;
        }
        public static NumT RootWeight(BoneWeight weight, int[] bones, int root) {
            NumT total = 0f;
            if (weight.weight0 > 0f && bones[weight.boneIndex0] == root) {
                total += weight.weight0;
            }
            if (weight.weight1 > 0f && bones[weight.boneIndex1] == root) {
                total += weight.weight1;
            }
            if (weight.weight2 > 0f && bones[weight.boneIndex2] == root) {
                total += weight.weight2;
            }
            if (weight.weight3 > 0f && bones[weight.boneIndex3] == root) {
                total += weight.weight3;
            }
            return total;
        }
        private static void Accumulate(Dictionary<int, NumT> totals, int node, NumT weight) {
            totals.TryGetValue(node, out NumT total);
            totals[node] = total + weight;
        }
        private static NumT Angle(VecT point, VecT centre) {
            return Mathf.Atan2(point.x - centre.x, point.z - centre.z);
        }
        private static NumT Gap(NumT from, NumT to) {
            return Mathf.Abs(Mathf.DeltaAngle(from * Mathf.Rad2Deg, to * Mathf.Rad2Deg)) * Mathf.Deg2Rad;
        }

        public static void Prepare(TypeT model) {
            AvatarGlow.Prepare(model);
            ItemMotion.Prepare(model);
            if (!Active) {
                return;
            }
            try {
                List<Chain> List = Plan(model);
                Plans.Remove(model);
                if (List != null) {
                    Plans.Add(model, List);
                }
            } catch (Exception exception) {
                ModLogT.LogWarning("[DorroDor] " + exception.Message);
            }
        }

        static List<Chain> Plan(TypeT model) {
            WorldCache cache = new WorldCache();
            ArrayT meshes = (ArrayT)Read(model, "Bones");
            cache.nodes = (ArrayT)Read(model, "Nodes");
            ArrayT nodes = cache.nodes;
            int Count = nodes.Length;
            string[] names = new string[Count];
            Dictionary<string, int> indices = new Dictionary<string, int>();
            for (int index = 0; index < Count; index++) {
                names[index] = (string)Read(nodes.GetValue(index), "name");
                if (names[index].StartsWith(Prefix, StringComparison.Ordinal)) {
                    return null; // derived content is never processed again
                }
                if (!indices.ContainsKey(names[index])) {
                    indices.Add(names[index], index);
                }
            }
            // Only meshes some style wants are grouped; every candidate is still noted.
            var byMesh = new Dictionary<string, List<object>>();
            var observed = new HashSet<string>();
            foreach (TypeT mesh in meshes) {
                TextT item = Item((string)Read(mesh, "name"));
                if (Style.Candidate(item)) {
                    observed.Add(item);
                }
                if (Style.For(item) is null) {
                    continue;
                }
                if (!byMesh.TryGetValue(item, out List<object> group)) {
                    byMesh.Add(item, group = new List<object>());
                }
                group.Add(mesh);
            }
            foreach (TextT item in observed) {
                Note(item, Style.Automatic(item), 0);
            }
            if (byMesh.Count == 0) {
                return null;
            }
            // World matrices are cached, so each is computed once.
            cache.worlds = new Dictionary<int, MatrixT>();
            Shape shape = Shape.Of(indices, cache.At);
            Skull skull = Skull.Of(meshes);
            // Node matrices in a few representative poses, so reskinned vertices can be checked against them.
            MatrixT[][] posed = new MatrixT[Poses.Length][];
            for (int pose = 0; pose < Poses.Length; pose++) {
                posed[pose] = World(nodes, names, Poses[pose]);
            }
            var planned = new List<(List<object> entries, Style style, IntT site, Lift lift, List<Chain> chains)>();
            foreach (KeyValuePair<string, List<object>> bone in byMesh) {
                Style style = Style.For(bone.Key);
                if (!indices.TryGetValue(style.Root, out int index)) {
                    continue;
                }
                if (shape is null && style.Kind != Kind.Static) {
                    continue;
                }
                object original = null;
                foreach (TypeT candidate in bone.Value) {
                    VecT[] found = (VecT[])Read(candidate, "Vertices");
                    if (original is null || (IntT)Read(candidate, "UvSet") < (IntT)Read(original, "UvSet") || (IntT)Read(candidate, "UvSet") == (IntT)Read(original, "UvSet") && found.Length > ((VecT[])Read(original, "Vertices")).Length) {
                        original = candidate;
                    }
                }
                Lift lift = Lift.Of(style, original, index, skull);
                List<Chain> lines = Lines(bone.Key, style, shape, lift, original, names, index, cache.At);
                Note(bone.Key, Style.Automatic(bone.Key), lines.Count);
                if (lines.Count > 0) {
                    planned.Add((bone.Value, style, index, lift, lines));
                }
            }
            if (planned.Count == 0) {
                return null;
            }
            // Count the new nodes every chain needs.
            int points = 0;
            foreach (var entry in planned) {
                foreach (Chain chain in entry.chains) {
                    points += chain.Points.Length;
                }
            }
            Type boneType = nodes.GetType().GetElementType();
            ArrayT extended = Array.CreateInstance(boneType, Count + points);
            Array.Copy(nodes, extended, Count);
            int appended = Count;
            var final = new List<Chain>();
            var turns = new List<ActionT>();
            foreach (var entry in planned) {
                MatrixT site = cache.At(entry.site);
                int first = appended;
                for (int line = 0; line < entry.chains.Count; line++) {
                    Chain chain = entry.chains[line];
                    int Count2 = chain.Points.Length;
                    chain.Names = new string[Count2];
                    chain.LocalPosition = new VecT[Count2];
                    chain.LocalRotation = new QuatT[Count2];
                    for (int point = 0; point < Count2; point++) {
                        TypeT node = Activator.CreateInstance(boneType, true);
                        chain.Names[point] = Prefix + chain.Item + "_" + line.ToString() + "_" + point.ToString();
                        chain.LocalPosition[point] = site.inverse.MultiplyPoint3x4(chain.Points[point]);
                        chain.LocalRotation[point] = QuatT.Inverse(site.rotation);
                        Write(node, "name", chain.Names[point]);
                        Write(node, "parentIndex", entry.site);
                        Write(node, "pos", chain.LocalPosition[point]);
                        Write(node, "rot", chain.LocalRotation[point]);
                        Write(node, "scl", VecT.one);
                        extended.SetValue(node, appended++);
                    }
                    if (skull != null && indices.TryGetValue("head", out int head)) {
                        (VecT a, VecT b, NumT radius) = skull.Capsule();
                        MatrixT inverse = cache.At(head).inverse;
                        chain.SkullA = inverse.MultiplyPoint3x4(a);
                        chain.SkullB = inverse.MultiplyPoint3x4(b);
                        chain.SkullRadius = radius;
                    }
                    final.Add(chain);
                }
                MatrixT[] inverses = new MatrixT[appended - first];
                for (int index = 0; index < inverses.Length; index++) {
                    inverses[index] = World(extended, first + index).inverse;
                }
                foreach (object mesh in entry.entries) {
                    ActionT turn = Skin(mesh, entry.style, shape, entry.lift, entry.site, site.GetColumn(3), entry.chains, first, inverses, posed);
                    if (turn != null) {
                        turns.Add(turn);
                    }
                }
            }
            Write(model, "Nodes", extended);
            foreach (ActionT turn in turns) {
                turn();
            }
            return final;
        }

        private static void Spread(Dictionary<int, NumT> totals, BoneWeight weight, int[] bones, int root, NumT share) {
            if (weight.weight0 > 0f && bones[weight.boneIndex0] != root) {
                Accumulate(totals, bones[weight.boneIndex0], weight.weight0 * share);
            }
            if (weight.weight1 > 0f && bones[weight.boneIndex1] != root) {
                Accumulate(totals, bones[weight.boneIndex1], weight.weight1 * share);
            }
            if (weight.weight2 > 0f && bones[weight.boneIndex2] != root) {
                Accumulate(totals, bones[weight.boneIndex2], weight.weight2 * share);
            }
            if (weight.weight3 > 0f && bones[weight.boneIndex3] != root) {
                Accumulate(totals, bones[weight.boneIndex3], weight.weight3 * share);
            }
        }

        /// <summary>Cuts the loose part of a mesh into angular sectors and runs one hanging line down each.</summary>
        private static List<Chain> Lines(TextT item, Style style, Shape shape, Lift lift, TypeT mesh, string[] names, int root, Func<int, MatrixT> world) {
            List<Chain> lines = new List<Chain>();
            VecT[] vertices = (VecT[])Read(mesh, "Vertices");
            BoneWeight[] weights = (BoneWeight[])Read(mesh, "BoneWeights");
            int[] bones = (int[])Read(mesh, "BoneIndices");
            if (vertices == null || weights == null || bones == null || weights.Length != vertices.Length) {
                return lines;
            }
            VecT centre = world(root).GetColumn(3);
            NumT[] loose = new NumT[vertices.Length];
            List<int> moving = new List<int>();
            NumT[] strict = style.Kind == Kind.Static ? null : new NumT[vertices.Length];
            BoolT legged = style.Kind == Kind.Skirt && Choice(item) == null && shape.Legged(vertices);
            List<int> strictMoving = new List<int>();
            for (int vertex = 0; vertex < vertices.Length; vertex++) {
                NumT rooted = RootWeight(weights[vertex], bones, root);
                loose[vertex] = style.Kind == Kind.Static ? Lift.Loose(lift, vertices[vertex], rooted) : shape.Loose(style, vertices[vertex], rooted, legged) * shape.Unshod(weights[vertex], bones);
                if (loose[vertex] >= 0.25f) {
                    moving.Add(vertex);
                }
                if (strict != null) {
                    strict[vertex] = shape.Loose(style, vertices[vertex], rooted, 0f, legged) * shape.Unshod(weights[vertex], bones);
                    if (strict[vertex] >= 0.25f) {
                        strictMoving.Add(vertex);
                    }
                }
            }
            if (style.Kind == Kind.Static ? moving.Count < 30 : !shape.Accept(style, vertices, strict, strictMoving)) {
                return lines;
            }
            int sectors = style.Kind == Kind.Static ? style.Sectors : Mathf.Clamp(moving.Count / 6, 4, style.Sectors);
            NumT width = Mathf.PI * 2f / sectors;
            List<int>[] bins = new List<int>[sectors];
            foreach (int vertex in moving) {
                int sector = Mathf.Clamp(Mathf.FloorToInt((Angle(vertices[vertex], centre) + Mathf.PI) / width), 0, sectors - 1);
                (bins[sector] ?? (bins[sector] = new List<int>())).Add(vertex);
            }
            int least = style.Kind == Kind.Static ? 10 : 3;
            int skip = style.Kind == Kind.Static && lift == null ? root : -1;
            foreach (List<int> bin in bins) {
                if (bin == null || bin.Count < Mathf.Max(least, moving.Count * 0.03f)) {
                    continue;
                }
                NumT top = NumT.MinValue;
                NumT bottom = NumT.MaxValue;
                NumT sin = 0f;
                NumT cos = 0f;
                foreach (int vertex in bin) {
                    top = Mathf.Max(top, vertices[vertex].y);
                    bottom = Mathf.Min(bottom, vertices[vertex].y);
                    NumT angle = Angle(vertices[vertex], centre);
                    sin += Mathf.Sin(angle);
                    cos += Mathf.Cos(angle);
                }
                if (top - bottom < style.MinSpan) {
                    continue;
                }
                if (style.Kind != Kind.Static && style.Upper > 0f) {
                    NumT upper = style.Kind == Kind.Cape ? shape.Shoulder : shape.Hip.y;
                    if (upper > top) {
                        top = Mathf.Lerp(top, upper, style.Upper);
                    }
                }
                int count = Mathf.Clamp(Mathf.RoundToInt((top - bottom) / style.Spacing) + 1, 3, style.MaxPoints);
                NumT step = (top - bottom) / (count - 1);
                VecT[] points = new VecT[count];
                BoolT[] filled = new BoolT[count];
                string[][] carriers = new string[count][];
                int[][] carrierNodes = new int[count][];
                MatrixT[][] carrierRest = new MatrixT[count][];
                NumT[][] shares = new NumT[count][];
                for (int point = 0; point < count; point++) {
                    NumT height = top - point * step;
                    VecT sum = VecT.zero;
                    NumT total = 0f;
                    Dictionary<int, NumT> totals = new Dictionary<int, NumT>();
                    foreach (int vertex in bin) {
                        NumT near = Mathf.Max(0f, 1f - Mathf.Abs(vertices[vertex].y - height) / step);
                        if (near <= 0f) {
                            continue;
                        }
                        sum += vertices[vertex] * (near * loose[vertex]);
                        total += near * loose[vertex];
                        Spread(totals, weights[vertex], bones, skip, near);
                    }
                    filled[point] = total > 0f;
                    if (filled[point]) {
                        points[point] = sum / total;
                    }
                    List<KeyValuePair<int, NumT>> ranked = new List<KeyValuePair<int, NumT>>();
                    foreach (KeyValuePair<int, NumT> pair in totals) {
                        if (pair.Key >= 0 && pair.Key < names.Length && pair.Value > 0f) {
                            ranked.Add(pair);
                        }
                    }
                    ranked.Sort((a, b) => b.Value.CompareTo(a.Value));
                    if (ranked.Count > 4) {
                        ranked.RemoveRange(4, ranked.Count - 4);
                    }
                    if (ranked.Count == 0) {
                        ranked.Add(new KeyValuePair<int, NumT>(root, 1f));
                    }
                    NumT sumShares = 0f;
                    foreach (KeyValuePair<int, NumT> pair in ranked) {
                        sumShares += pair.Value;
                    }
                    carriers[point] = new string[ranked.Count];
                    carrierNodes[point] = new int[ranked.Count];
                    carrierRest[point] = new MatrixT[ranked.Count];
                    shares[point] = new NumT[ranked.Count];
                    for (int carrier = 0; carrier < ranked.Count; carrier++) {
                        carriers[point][carrier] = names[ranked[carrier].Key];
                        carrierNodes[point][carrier] = ranked[carrier].Key;
                        carrierRest[point][carrier] = world(ranked[carrier].Key);
                        shares[point][carrier] = ranked[carrier].Value / sumShares;
                    }
                }
                // Points no vertex reached borrow from their nearest filled neighbours.
                for (int point = 0; point < count; point++) {
                    if (filled[point]) {
                        continue;
                    }
                    int below = point - 1;
                    int above = point + 1;
                    while (below >= 0 && !filled[below]) {
                        below--;
                    }
                    while (above < count && !filled[above]) {
                        above++;
                    }
                    if (below < 0 && above >= count) {
                        throw new InvalidDataException(item + " has a line without points");
                    }
                    if (below < 0) {
                        points[point] = points[above];
                    } else if (above >= count) {
                        points[point] = points[below];
                    } else {
                        points[point] = VecT.Lerp(points[below], points[above], (NumT)(point - below) / (above - below));
                    }
                }
                for (int point = 0; point < count; point++) {
                    points[point].y = top - point * step;
                }
                lines.Add(new Chain { Item = item, Style = style, Angle = Mathf.Atan2(sin, cos), Width = width, Top = top, Bottom = bottom, Points = points, Carriers = carriers, CarrierNodes = carrierNodes, CarrierRest = carrierRest, Shares = shares });
            }
            lines.Sort((first, second) => first.Angle.CompareTo(second.Angle));
            return lines;
        }

        private static MatrixT[] World(ArrayT nodes, string[] names, (TextT bone, NumT angle, VecT axis)[] pose) {
            PoseWalk walk = new PoseWalk { nodes = nodes, pose = pose, names = names, result = new MatrixT[nodes.Length], state = new byte[nodes.Length] };
            for (int index = 0; index < nodes.Length; index++) {
                Posed(index, ref walk);
            }
            return walk.result;
        }
        private static MatrixT Posed(int index, ref PoseWalk walk) {
            if (walk.state[index] == 2) {
                return walk.result[index];
            }
            if (walk.state[index] == 1) {
                throw new InvalidDataException("the node hierarchy loops");
            }
            walk.state[index] = 1;
            TypeT node = walk.nodes.GetValue(index);
            int parent = (int)Read(node, "parentIndex");
            MatrixT local = MatrixT.TRS((VecT)Read(node, "pos"), (QuatT)Read(node, "rot"), (VecT)Read(node, "scl"));
            MatrixT world = parent >= 0 ? Posed(parent, ref walk) * local : local;
            foreach ((TextT bone, NumT angle, VecT axis) turn in walk.pose) {
                if (turn.bone == walk.names[index]) {
                    world = MatrixT.TRS(world.GetColumn(3), QuatT.AngleAxis(turn.angle, turn.axis) * world.rotation, world.lossyScale);
                }
            }
            walk.result[index] = world;
            walk.state[index] = 2;
            return world;
        }

        /// <summary>Where a chain point's node ends up in a pose, as a blend of its carriers' motion.</summary>
        private static MatrixT Follow(Chain chain, int point, MatrixT[] posed) {
            VecT position = VecT.zero;
            Vector4 sum = Vector4.zero;
            QuatT reference = posed[chain.CarrierNodes[point][0]].rotation * QuatT.Inverse(chain.CarrierRest[point][0].rotation);
            for (int carrier = 0; carrier < chain.CarrierNodes[point].Length; carrier++) {
                MatrixT now = posed[chain.CarrierNodes[point][carrier]];
                NumT share = chain.Shares[point][carrier];
                position += (now * chain.CarrierRest[point][carrier].inverse).MultiplyPoint3x4(chain.Points[point]) * share;
                QuatT turn = now.rotation * QuatT.Inverse(chain.CarrierRest[point][carrier].rotation);
                NumT signed = QuatT.Dot(reference, turn) < 0f ? -share : share;
                sum += new Vector4(turn.x, turn.y, turn.z, turn.w) * signed;
            }
            sum.Normalize();
            return MatrixT.TRS(position, new QuatT(sum.x, sum.y, sum.z, sum.w), VecT.one) * MatrixT.Translate(-chain.Points[point]);
        }

        /// <summary>Prepares a mesh's new skinning onto the chains; returns the write that installs it, or null when nothing moved.</summary>
        private static ActionT Skin(TypeT mesh, Style style, Shape shape, Lift lift, int root, VecT centre, List<Chain> chains, int first, MatrixT[] inverses, MatrixT[][] posed) {
            VecT[] vertices = (VecT[])Read(mesh, "Vertices");
            BoneWeight[] original = (BoneWeight[])Read(mesh, "BoneWeights");
            int[] slots = (int[])Read(mesh, "BoneIndices");
            MatrixT[] binds = (MatrixT[])Read(mesh, "Bindposes");
            if (vertices == null || original == null || slots == null || binds == null || original.Length != vertices.Length) {
                return null;
            }
            int[] bones = new int[slots.Length + inverses.Length];
            Array.Copy(slots, bones, slots.Length);
            MatrixT[] bindposes = new MatrixT[bones.Length];
            Array.Copy(binds, bindposes, slots.Length);
            for (int added = 0; added < inverses.Length; added++) {
                bones[slots.Length + added] = first + added;
                bindposes[slots.Length + added] = inverses[added];
            }
            int[] starts = new int[chains.Count];
            int next = slots.Length;
            for (int chain = 0; chain < chains.Count; chain++) {
                starts[chain] = next;
                next += chains[chain].Points.Length;
            }
            MatrixT[][] following = new MatrixT[posed.Length][];
            for (int pose = 0; pose < posed.Length; pose++) {
                following[pose] = new MatrixT[inverses.Length];
                for (int chain = 0; chain < chains.Count; chain++) {
                    for (int point = 0; point < chains[chain].Points.Length; point++) {
                        following[pose][starts[chain] - slots.Length + point] = Follow(chains[chain], point, posed[pose]);
                    }
                }
            }
            BoneWeight[] weights = (BoneWeight[])original.Clone();
            BoolT legged = style.Kind == Kind.Skirt && chains.Count > 0 && Choice(chains[0].Item) == null && shape.Legged(vertices);
            List<KeyValuePair<int, NumT>> mixed = new List<KeyValuePair<int, NumT>>(10);
            List<KeyValuePair<int, NumT>> line = new List<KeyValuePair<int, NumT>>(4);
            VecT[] target = new VecT[posed.Length];
            int changed = 0;
            for (int vertex = 0; vertex < weights.Length; vertex++) {
                NumT rooted = RootWeight(original[vertex], slots, root);
                NumT loose = style.Kind == Kind.Static ? Lift.Loose(lift, vertices[vertex], rooted) : shape.Loose(style, vertices[vertex], rooted, legged) * shape.Unshod(original[vertex], slots);
                if (loose < 0.02f) {
                    continue;
                }
                NumT angle = Angle(vertices[vertex], centre);
                int nearest = -1;
                NumT nearestGap = NumT.MaxValue;
                for (int chain = 0; chain < chains.Count; chain++) {
                    NumT gap = Gap(angle, chains[chain].Angle);
                    if (gap < nearestGap) {
                        nearestGap = gap;
                        nearest = chain;
                    }
                }
                if (nearestGap > chains[nearest].Width) {
                    continue;
                }
                NumT side = Mathf.Sign(Mathf.DeltaAngle(chains[nearest].Angle * Mathf.Rad2Deg, angle * Mathf.Rad2Deg));
                int neighbour = -1;
                NumT neighbourGap = NumT.MaxValue;
                for (int chain = 0; chain < chains.Count; chain++) {
                    if (chain != nearest && Mathf.Sign(Mathf.DeltaAngle(chains[nearest].Angle * Mathf.Rad2Deg, chains[chain].Angle * Mathf.Rad2Deg)) == side) {
                        NumT gap = Gap(chains[nearest].Angle, chains[chain].Angle);
                        if (gap < neighbourGap) {
                            neighbourGap = gap;
                            neighbour = chain;
                        }
                    }
                }
                NumT blend = 0f;
                if (neighbour >= 0 && neighbourGap <= chains[nearest].Width * 1.6f) {
                    blend = Mathf.Clamp01(nearestGap / neighbourGap);
                } else {
                    neighbour = -1;
                    loose *= Mathf.Clamp01((chains[nearest].Width - nearestGap) / (chains[nearest].Width * 0.5f));
                    if (loose < 0.02f) {
                        continue;
                    }
                }
                line.Clear();
                Share(line, chains[nearest], starts[nearest], vertices[vertex].y, 1f - blend);
                if (neighbour >= 0) {
                    Share(line, chains[neighbour], starts[neighbour], vertices[vertex].y, blend);
                }
                BoneWeight weight = original[vertex];
                NumT drift = 0f;
                for (int pose = 0; pose < posed.Length; pose++) {
                    target[pose] = Skin(weight, vertices[vertex], pose, posed, slots, binds, following);
                    VecT carried = VecT.zero;
                    foreach (KeyValuePair<int, NumT> entry in line) {
                        carried += following[pose][entry.Key - slots.Length].MultiplyPoint3x4(vertices[vertex]) * entry.Value;
                    }
                    drift = Mathf.Max(drift, VecT.Distance(target[pose], carried));
                }
                if (drift > 0f) {
                    loose = Mathf.Min(loose, Tolerance / drift);
                }
                BoneWeight packed = weight;
                BoolT fits = false;
                for (int attempt = 0; attempt < 5 && loose >= 0.02f && !fits; attempt++, loose *= 0.5f) {
                    mixed.Clear();
                    if (weight.weight0 > 0f) {
                        mixed.Add(new KeyValuePair<int, NumT>(weight.boneIndex0, weight.weight0 * (1f - loose)));
                    }
                    if (weight.weight1 > 0f) {
                        mixed.Add(new KeyValuePair<int, NumT>(weight.boneIndex1, weight.weight1 * (1f - loose)));
                    }
                    if (weight.weight2 > 0f) {
                        mixed.Add(new KeyValuePair<int, NumT>(weight.boneIndex2, weight.weight2 * (1f - loose)));
                    }
                    if (weight.weight3 > 0f) {
                        mixed.Add(new KeyValuePair<int, NumT>(weight.boneIndex3, weight.weight3 * (1f - loose)));
                    }
                    foreach (KeyValuePair<int, NumT> entry in line) {
                        mixed.Add(new KeyValuePair<int, NumT>(entry.Key, entry.Value * loose));
                    }
                    packed = Packed(mixed);
                    fits = true;
                    for (int pose = 0; pose < posed.Length && fits; pose++) {
                        if (VecT.Distance(Skin(packed, vertices[vertex], pose, posed, slots, binds, following), target[pose]) > 0.02025f) {
                            fits = false;
                        }
                    }
                }
                if (fits) {
                    weights[vertex] = packed;
                    changed++;
                }
            }
            if (changed == 0) {
                return null;
            }
            Bounds bounds = (Bounds)Read(mesh, "Bounds");
            bounds.Expand(0.8f);
            return () => {
                Write(mesh, "BoneIndices", bones);
                Write(mesh, "Bindposes", bindposes);
                Write(mesh, "BoneWeights", weights);
                Write(mesh, "Bounds", bounds);
            };
        }

        private static VecT Skin(BoneWeight weight, VecT vertex, int pose, MatrixT[][] posed, int[] bones, MatrixT[] binds, MatrixT[][] following) {
            VecT Moved(int slot) {
                if (slot >= bones.Length) {
                    return following[pose][slot - bones.Length].MultiplyPoint3x4(vertex);
                }
                return (posed[pose][bones[slot]] * binds[slot]).MultiplyPoint3x4(vertex);
            }
            VecT result = VecT.zero;
            if (weight.weight0 > 0f) {
                result += Moved(weight.boneIndex0) * weight.weight0;
            }
            if (weight.weight1 > 0f) {
                result += Moved(weight.boneIndex1) * weight.weight1;
            }
            if (weight.weight2 > 0f) {
                result += Moved(weight.boneIndex2) * weight.weight2;
            }
            if (weight.weight3 > 0f) {
                result += Moved(weight.boneIndex3) * weight.weight3;
            }
            return result;
        }

        private static BoneWeight Packed(List<KeyValuePair<int, NumT>> entries) {
            entries.Sort((a, b) => b.Value.CompareTo(a.Value));
            int used = Mathf.Min(4, entries.Count);
            NumT total = 0f;
            for (int index = 0; index < used; index++) {
                total += entries[index].Value;
            }
            BoneWeight packed = default(BoneWeight);
            for (int index = 0; index < used; index++) {
                NumT share = entries[index].Value / total;
                if (index == 0) {
                    packed.boneIndex0 = entries[index].Key;
                    packed.weight0 = share;
                } else if (index == 1) {
                    packed.boneIndex1 = entries[index].Key;
                    packed.weight1 = share;
                } else if (index == 2) {
                    packed.boneIndex2 = entries[index].Key;
                    packed.weight2 = share;
                } else {
                    packed.boneIndex3 = entries[index].Key;
                    packed.weight3 = share;
                }
            }
            return packed;
        }

        /// <summary>Adds the two chain nodes around a height, split by how far between them it lies.</summary>
        private static void Share(List<KeyValuePair<int, NumT>> entries, Chain chain, int first, NumT height, NumT weight) {
            if (weight <= 0f) {
                return;
            }
            int count = chain.Points.Length;
            NumT along = Mathf.Clamp01((chain.Top - height) / (chain.Top - chain.Bottom)) * (count - 1);
            int below = Mathf.Min(Mathf.FloorToInt(along), count - 2);
            NumT fraction = along - below;
            if (1f - fraction > 0f) {
                entries.Add(new KeyValuePair<int, NumT>(first + below, weight * (1f - fraction)));
            }
            if (fraction > 0f) {
                entries.Add(new KeyValuePair<int, NumT>(first + below + 1, weight * fraction));
            }
        }

        public static void Attach(TypeT model, Transform avatar, Transform meshRoot) {
            AvatarGlow.Attach(meshRoot);
            ItemMotion.Attach(model, avatar, meshRoot);
            if (!Active) {
                return;
            }
            try {
                List<Chain> chains = Planned(model);
                if (chains == null) {
                    return;
                }
                foreach (ItemPhysicsDriver driver in avatar.GetComponentsInChildren<ItemPhysicsDriver>(true)) {
                    driver.enabled = false;
                }
                meshRoot.gameObject.AddComponent<ItemPhysicsDriver>().Setup(avatar, chains);
            } catch (Exception exception) {
                ModLogT.LogWarning("[DorroDor] " + exception.Message);
            }
        }

        private sealed class WorldCache {
            public Dictionary<int, MatrixT> worlds;
            public ArrayT nodes;
            internal MatrixT At(int node) {
                if (!worlds.TryGetValue(node, out MatrixT world)) {
                    worlds.Add(node, world = World(nodes, node));
                }
                return world;
            }
        }

        private struct PoseWalk {
            public byte[] state;
            public MatrixT[] result;
            public ArrayT nodes;
            public (TextT bone, NumT angle, VecT axis)[] pose;
            public string[] names;
        }
    }
}
