/*
 * Adds hanging physics chains to loose parts of avatar items, such as skirts, capes and static
 * pieces, by rewriting the game's model data through reflection. Prepare runs Plan on a model:
 * Plan finds meshes that some Style wants, cuts each mesh's loose vertices into angular sectors
 * and builds one vertical Chain per sector. It then appends one node per chain point to the
 * model's Nodes array and reskins vertices partly onto those nodes, keeping a new weighting only
 * if three test poses leave the vertex near where the old skin put it. The chains are stored
 * against the model, and Attach later hands them to a new ItemPhysicsDriver on the mesh root.
 * Configuration JSON, server switches, local player preferences and a per-player factor table feed
 * the shared static state, and any change raises TuningVersion. Initialize must run first, and
 * Prepare must run before Attach for the same model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DorroDor {
    public static class ItemPhysics {
        /// <summary>
        /// Every node this code appends has a name starting with this prefix, and Plan returns null
        /// for any model that already holds such a node, so a model is never extended twice.
        /// </summary>
        public const string Prefix = "JB_Physics_";
        /// <summary>
        /// The largest drift, in model units, that a vertex may get from its chain weights before
        /// its looseness is scaled down; in Skin, loose is capped at Tolerance / drift.
        /// </summary>
        const float Tolerance = 0.015f;
        /// <summary>
        /// Read and Write use these flags, so they reach public and non-public instance fields of
        /// the game's objects alike.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// These are the PlayerPrefs keys under which SetLocal saves the user's on switch and three
        /// factors, and from which Initialize reads them back.
        /// </summary>
        public const string OnKey = "valmetix_physics_on";
        public const string HairKey = "valmetix_physics_hair";
        public const string ClothesKey = "valmetix_physics_clothes";
        public const string BreezeKey = "valmetix_physics_breeze";
        /// <summary>
        /// The switch for the whole session. It is set from the settings file at Initialize, from a
        /// configuration's boolean "enabled" field, and by ServerSwitch.
        /// </summary>
        public static bool Enabled {
            get; set;
        }
        /// <summary>
        /// True only when the settings file existed in streaming assets at Initialize; in that case
        /// Enabled starts on as well.
        /// </summary>
        public static bool Preview {
            get; private set;
        }
        /// <summary>
        /// Both switches must be on; otherwise Prepare and Attach stop after the glow and motion
        /// calls.
        /// </summary>
        public static bool Active {
            get {
                return Enabled && LocalOn;
            }
        }
        /// <summary>
        /// Comes from a configuration's "refresh" field, clamped to 2–600. A missing, zero or
        /// negative value keeps the previous one.
        /// </summary>
        public static float Refresh {
            get; private set;
        } = 60.0f;
        /// <summary>
        /// Raised on every change of configuration, switch or local setting, so a reader can
        /// compare it with a value it remembers to know when to reload its tuning.
        /// </summary>
        public static int TuningVersion {
            get; private set;
        }
        /// <summary>
        /// Counts the SharePlayers passes that got past the frame and time guards, including passes
        /// with an empty table; each driver receives it with its row.
        /// </summary>
        public static int PlayerRound {
            get; private set;
        }
        /// <summary>
        /// SharePlayers does nothing before this unscaled time. Players resets it to zero so that a
        /// fresh table goes out on the next call.
        /// </summary>
        private static float nextPlayers;
        /// <summary>
        /// Per-item tunings from the last adopted configuration, keyed by item name. The whole
        /// dictionary is replaced at once, never edited in place.
        /// </summary>
        private static Dictionary<string, ItemTuning> choices = new Dictionary<string, ItemTuning>();
        /// <summary>
        /// The version whose styles and items are in force. Zero means none, since Adopt never
        /// accepts a version at or below zero.
        /// </summary>
        private static int appliedVersion;
        /// <summary>
        /// The latest table from Players: player id to three factors, each clamped to 0–2.
        /// </summary>
        private static readonly Dictionary<string, Vector3> players = new Dictionary<string, Vector3>();
        /// <summary>
        /// Holds "id@driverCount" strings, so each pairing of a player and a driver count is logged
        /// only once.
        /// </summary>
        private static readonly HashSet<string> reportedPlayers = new HashSet<string>();
        /// <summary>
        /// The frame of the last SharePlayers pass, so that extra calls within the same frame
        /// return at once.
        /// </summary>
        private static int playersFrame = -1;
        /// <summary>
        /// Reflection handles for the game's camera controller, resolved once on first use. Any of
        /// them stays null when its type or member cannot be found.
        /// </summary>
        private static PropertyInfo cameraManager;
        private static MethodInfo cameraType;
        private static MethodInfo activeCamera;
        private static MethodInfo cameraTransform;
        private static bool cameraLooked;
        /// <summary>
        /// Chains per model object. The weak table does not keep a model alive, so an entry goes
        /// away when its model is collected.
        /// </summary>
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, List<Chain>> Plans = new System.Runtime.CompilerServices.ConditionalWeakTable<object, List<Chain>>();
        /// <summary>
        /// Three test poses, each a set of named bones turned by an angle in degrees about an axis.
        /// Plan builds node matrices for each pose, and Skin keeps a new weighting only if it holds
        /// up in every one of them.
        /// </summary>
        private static readonly (string bone, float angle, Vector3 axis)[][] Poses = {
            new[] { ("spine", 20f, Vector3.right), ("l_upperarm", 70f, Vector3.forward), ("r_upperarm", -70f, Vector3.forward), ("l_thigh", -40f, Vector3.right), ("r_thigh", 40f, Vector3.right) },
            new[] { ("l_thigh", 40f, Vector3.right), ("r_thigh", -40f, Vector3.right) },
            new[] { ("l_thigh", -80f, Vector3.right), ("r_thigh", -80f, Vector3.right), ("l_calf", 80f, Vector3.right), ("r_calf", 80f, Vector3.right) }
        };

        /// <summary>Who the clothes answer to. A game calls in here with its own camera when there is one; otherwise the camera in view is used, found through the game's camera controller and resolved once.</summary>
        public static Func<Transform> ViewCamera {
            get; set;
        } = () => {
            // The flag is set before the lookup, so a failed lookup is never retried; later calls
            // only invoke the cached handles.
            if (!cameraLooked) {
                cameraLooked = true;
                // Finds the camera manager type by its assembly-qualified name and takes its
                // static Instance property. A null type leaves every later handle null through the
                // ?. chain.
                cameraManager = Type.GetType("Il2CppServices.CameraService.CameraManager, Avakin")?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                Type manager = cameraManager?.PropertyType;
                cameraType = manager?.GetMethod("get_CurrentCameraType", Type.EmptyTypes);
                activeCamera = manager?.GetMethod("GetActiveCameraController", Type.EmptyTypes);
                cameraTransform = activeCamera?.ReturnType.GetMethod("get_CurrentCameraTransform", Type.EmptyTypes);
            }
            // A null manager instance, or any missing handle, yields null, which means there is no
            // camera to follow.
            object managerInstance = cameraManager?.GetValue(null);
            if (managerInstance is null || cameraType is null || activeCamera is null || cameraTransform is null) {
                return null;
            }
            string type = cameraType.Invoke(managerInstance, null)?.ToString();
            // Only the third-person and first-person camera types give a transform. A null type
            // text or any other name gives null.
            if (type != "ThirdPerson" && type != "FirstPerson") {
                return null;
            }
            object controller = activeCamera.Invoke(managerInstance, null);
            return controller is null ? null : cameraTransform.Invoke(controller, null) as Transform;
        };

        /// <summary>The camera whose movement is followed, or null.</summary>
        public static Transform View() {
            // Any exception from the delegate, including one a game has assigned in place of the
            // default, becomes null.
            try {
                return ViewCamera?.Invoke();
            } catch (Exception) {
                return null;
            }
        }

        // -------- local settings --------
        public static bool LocalOn {
            get; private set;
        } = true;
        /// <summary>
        /// The user's factors: x is hair, y clothes and z breeze, each in 0–2. Each defaults to one
        /// when nothing is stored.
        /// </summary>
        public static Vector3 Local {
            get; private set;
        } = Vector3.one;
        /// <summary>
        /// Steps run in order: check for preview, load local preferences, apply the configuration
        /// shipped in streaming assets, then create the persistent holder. Each call creates a new
        /// holder object with its own ItemPhysicsLink.
        /// </summary>
        public static void Initialize() {
            Preview = File.Exists(Path.Combine(Application.streamingAssetsPath, "DorroDor.settings"));
            Enabled = Preview;
            if (Preview) {
                Debug.Log("[DorroDor] test drive: settings file present, switched on for the whole session");
            }
            LocalOn = PlayerPrefs.GetInt(OnKey, 1) != 0;
            // Stored factors are clamped again on load, so a stored value outside 0–2 never
            // reaches Local.
            Local = new Vector3(Mathf.Clamp(PlayerPrefs.GetFloat(HairKey, 1), 0f, 2f), Mathf.Clamp(PlayerPrefs.GetFloat(ClothesKey, 1), 0f, 2f), Mathf.Clamp(PlayerPrefs.GetFloat(BreezeKey, 1), 0f, 2f));
            Debug.Log("[DorroDor] local settings: " + (LocalOn ? "on" : "off") + ", " + Local.ToString());
            string path = Path.Combine(Application.streamingAssetsPath, "DorroDor.configuration.json");
            // A shipped file that is missing, empty or unreadable leaves the defaults in place;
            // Apply logs the reason for the last two.
            if (File.Exists(path) && Apply(File.ReadAllText(path))) {
                Debug.Log("[DorroDor] applied the configuration shipped with the client");
            }
            GameObject holder = new GameObject("DorroDor");
            // DontDestroyOnLoad keeps the holder, and so its ItemPhysicsLink, alive across scene
            // loads.
            Object.DontDestroyOnLoad(holder);
            holder.AddComponent<ItemPhysicsLink>();
        }
        public static string Text(object value) {
            // Returns text only when the runtime type is exactly string. Numbers, booleans and
            // every other value give null rather than being converted.
            return value is null || value.GetType().FullName != "System.String" ? null : value.ToString();
        }
        private static object Field(IDictionary entry, string key) {
            // A null dictionary or a missing key gives null, which Number and Text then turn into
            // their fallback.
            return entry is null || !entry.Contains(key) ? null : entry[key];
        }
        private static float Number(object value, float fallback = 0.0f) {
            // Booleans are refused on purpose, because Convert.ToSingle would turn true into 1.
            // Null gives the fallback, and so does any value Convert cannot turn into a float.
            if (value is null || value is bool) {
                return fallback;
            }
            try {
                return Convert.ToSingle(value);
            } catch (Exception) {
                return fallback;
            }
        }
        private static Dictionary<string, object> Decode(string json) {
            // Finds Newtonsoft.Json by name at run time. When it is not loaded, parse is null, the
            // invoke is skipped and the result is null, which Apply reports as unreadable.
            MethodInfo parse = Type.GetType("Newtonsoft.Json.JsonConvert, Newtonsoft.Json")?.GetMethod("DeserializeObject", new[] { typeof(string), typeof(Type) });
            return Plain(parse?.Invoke(null, new object[] { json, typeof(Dictionary<string, object>) })) as Dictionary<string, object>;
        }
        // The reader hands nested objects and arrays back as its own tokens; they are read as plain dictionaries and lists.
        private static object Plain(object value) {
            string kind = value?.GetType().Name;
            // A plain dictionary and a JObject are both walked as pairs. The key comes from Key
            // for a KeyValuePair or from Name for a JProperty, and each value is converted
            // recursively, so nested objects come out as plain dictionaries at every depth.
            if (value is Dictionary<string, object> || kind == "JObject") {
                Dictionary<string, object> fields = new Dictionary<string, object>();
                foreach (object pair in (IEnumerable)value) {
                    Type entry = pair.GetType();
                    fields[(string)(entry.GetProperty("Key") ?? entry.GetProperty("Name")).GetValue(pair)] = Plain(entry.GetProperty("Value").GetValue(pair));
                }
                return fields;
            }
            if (kind == "JArray") {
                List<object> items = new List<object>();
                foreach (object item in (IEnumerable)value) {
                    items.Add(Plain(item));
                }
                return items;
            }
            // A JValue gives up its underlying value. Anything else, such as a string, number or
            // null, passes through unchanged.
            return kind == "JValue" ? value.GetType().GetProperty("Value").GetValue(value) : value;
        }
        public static string Encode(object value) {
            // Uses the same run-time lookup as Decode. The result is null when the library is
            // missing or does not return a string.
            MethodInfo write = Type.GetType("Newtonsoft.Json.JsonConvert, Newtonsoft.Json")?.GetMethod("SerializeObject", new[] { typeof(object) });
            return Text(write?.Invoke(null, new object[] { value }));
        }

        /// <summary>Applies a delivered configuration; returns whether it was one to apply.</summary>
        public static bool Apply(string json) {
            // Empty input, a decode exception, or a top level that is not an object each returns
            // false before any state changes.
            if (string.IsNullOrEmpty(json)) {
                return false;
            }
            Dictionary<string, object> settings;
            try {
                settings = Decode(json);
            } catch (Exception exception) {
                Debug.LogWarning("[DorroDor] the configuration failed to decode: " + exception.Message);
                return false;
            }
            if (settings is null) {
                Debug.LogWarning("[DorroDor] the item physics setting could not be read");
                return false;
            }
            return Adopt(settings, json);
        }
        /// <summary>
        /// Needs a positive version and a "styles" list, or nothing changes and the result is
        /// false. Refresh and enabled apply on every accepted call, but styles and items apply only
        /// when the version differs from the one in force. For example, with version 3 applied, an
        /// incoming version 3 carrying "enabled": false switches Enabled off and returns true
        /// without touching any style.
        /// </summary>
        private static bool Adopt(Dictionary<string, object> settings, string json = null) {
            // The version goes through Number and is then truncated, so 2.9 counts as 2 and 0.5
            // counts as 0, which is rejected.
            int version = (int)Number(settings.TryGetValue("version", out object value) ? value : null);
            if (version <= 0 || !settings.TryGetValue("styles", out object list) || !(list is IList styles)) {
                return false;
            }
            float refresh = Number(settings.TryGetValue("refresh", out object rate) ? rate : null);
            if (refresh > 0f) {
                Refresh = Mathf.Clamp(refresh, 2.0f, 600.0f);
            }
            if (settings.TryGetValue("enabled", out object enabled) && enabled is bool on) {
                Enabled = on;
            }
            if (version == appliedVersion) {
                return true;
            }
            string text = json ?? "";
            // A style entry needs a known style name and a positive lengthFraction and width; any
            // other entry is skipped without notice. Numeric fields that are missing reach
            // Style.Set as zero.
            foreach (object entry in styles) {
                IDictionary fields = entry as IDictionary;
                if (fields != null) {
                    Style style = Style.Named(Text(Field(fields, "style")));
                    float length = Number(Field(fields, "lengthFraction"));
                    float width = Number(Field(fields, "width"));
                    if (style != null && length > 0f && width > 0f) {
                        style.Set(length, Number(Field(fields, "spacing")), Number(Field(fields, "minSpan")), Number(Field(fields, "points")), Number(Field(fields, "stiffness")), Number(Field(fields, "damping")), Number(Field(fields, "gravity")), width, Number(Field(fields, "breeze")));
                        if (fields.Contains("upper") || text.Contains("\"upper\"")) {
                            style.Upper = Mathf.Clamp01(Number(Field(fields, "upper")));
                        }
                        // Swing is taken only when positive and is clamped to 10–90; otherwise the
                        // style keeps its current swing.
                        float swing = Number(Field(fields, "swing"));
                        if (swing > 0f) {
                            style.Swing = Mathf.Clamp(swing, 10f, 90f);
                        }
                    }
                }
            }
            // An item entry needs a name and a kind of "Auto", "off" or a known style name.
            // Softness defaults to 1 and is otherwise clamped to 0.25–4. When an item name
            // repeats, the last entry wins.
            Dictionary<string, ItemTuning> tunings = new Dictionary<string, ItemTuning>();
            if (settings.TryGetValue("items", out object itemList) && itemList is IList items) {
                foreach (object entry in items) {
                    IDictionary fields = entry as IDictionary;
                    if (fields != null) {
                        string item = Text(Field(fields, "item"));
                        string kind = Text(Field(fields, "style"));
                        if (!string.IsNullOrEmpty(item) && (kind == "Auto" || kind == "off" || Style.Named(kind) != null)) {
                            float softness = Number(Field(fields, "softness"));
                            tunings[item] = new ItemTuning { item = item, kind = kind, softness = softness > 0f ? Mathf.Clamp(softness, 0.25f, 4f) : 1f };
                        }
                    }
                }
            }
            // Choices and the version are replaced only after both lists are read, so Choice and
            // Softness never see half a configuration.
            choices = tunings;
            appliedVersion = version;
            TuningVersion++;
            Debug.Log("[DorroDor] adopted the item physics configuration, version " + version.ToString() + ", hair breeze " + Style.Hair.Breeze.ToString() + ", " + tunings.Count.ToString() + " item choices");
            return true;
        }

        /// <summary>Restores every style and forgets all choices.</summary>
        public static void Restore() {
            Style.Restore();
            choices = new Dictionary<string, ItemTuning>();
            // Setting the version back to zero means any positive version, including the one just
            // dropped, is adopted again in full.
            appliedVersion = 0;
            TuningVersion++;
        }
        public static string Choice(string item) {
            // Gives null for an unknown item and for "Auto", so callers treat both as "decide
            // automatically". Otherwise it gives "off" or a style name.
            return !choices.TryGetValue(item, out ItemTuning choice) || choice.kind == "Auto" ? null : choice.kind;
        }
        public static float Softness(string item) {
            // Gives 1 when the item has no tuning.
            return choices.TryGetValue(item, out ItemTuning choice) ? choice.softness : 1.0f;
        }

        // -------- reports, so the server can shape a naive configuration --------

        /// <summary>What the code has seen, per item: the style it suspects and how many chains it got.</summary>
        private static readonly Dictionary<string, string> seen = new Dictionary<string, string>();
        /// <summary>
        /// The last value sent for each item. Unreported compares seen against it to find entries
        /// that are new or have changed.
        /// </summary>
        private static readonly Dictionary<string, string> reported = new Dictionary<string, string>();
        /// <summary>
        /// Stores "styleName|chainCount"; a later note for the same item overwrites the earlier
        /// one. Within this class, every access to seen and reported happens under the lock on
        /// seen.
        /// </summary>
        public static void Note(string item, Style automatic, int chains) {
            lock (seen) {
                seen[item] = Style.Name(automatic) + "|" + chains.ToString();
            }
        }
        public static string Seen(string item) {
            lock (seen) {
                return seen.TryGetValue(item, out string value) ? value : null;
            }
        }
        /// <summary>
        /// Returns a separate dictionary of entries that were never sent or whose value has changed
        /// since. For example, "hat" sent as "Cape|0" and later noted as "Cape|3" shows up again.
        /// </summary>
        public static Dictionary<string, string> Unreported() {
            Dictionary<string, string> fresh = new Dictionary<string, string>();
            lock (seen) {
                foreach (KeyValuePair<string, string> suspect in seen) {
                    if (!reported.TryGetValue(suspect.Key, out string sent) || sent != suspect.Value) {
                        fresh[suspect.Key] = suspect.Value;
                    }
                }
            }
            return fresh;
        }
        /// <summary>
        /// Records the values that were sent. A note that changed after Unreported built its copy
        /// still differs from what is recorded, so it is reported on the next round.
        /// </summary>
        public static void Reported(Dictionary<string, string> sent) {
            lock (seen) {
                foreach (KeyValuePair<string, string> suspect in sent) {
                    reported[suspect.Key] = suspect.Value;
                }
            }
        }

        // -------- the user's settings --------
        public static void SetLocal(bool on, float hair, float clothes, float breeze) {
            LocalOn = on;
            Local = new Vector3(Mathf.Clamp(hair, 0f, 2f), Mathf.Clamp(clothes, 0f, 2f), Mathf.Clamp(breeze, 0f, 2f));
            PlayerPrefs.SetInt(OnKey, on ? 1 : 0);
            PlayerPrefs.SetFloat(HairKey, Local.x);
            PlayerPrefs.SetFloat(ClothesKey, Local.y);
            PlayerPrefs.SetFloat(BreezeKey, Local.z);
            PlayerPrefs.Save();
            TuningVersion++;
            Debug.Log("[DorroDor] local settings changed: " + (on ? "on" : "off") + ", " + Local.ToString());
        }
        public static void ServerSwitch(string value) {
            // Only the exact texts "true" and "on" switch on; any other text, including null and
            // "True", switches off. TuningVersion rises only when the state actually changes.
            bool on = value == "true" || value == "on";
            if (on == Enabled) {
                return;
            }
            Enabled = on;
            TuningVersion++;
            Debug.Log("[DorroDor] switched " + (on ? "on" : "off"));
        }
        /// <summary>
        /// Replaces the whole table. Rows are split on ';' and fields on ','; the first field is
        /// the id and the next three are factors. A row with fewer than four fields or an empty id
        /// is dropped, and extra fields are ignored. For example, "a,1,0.5,3;b" gives a → (1, 0.5,
        /// 2) and drops b.
        /// </summary>
        public static void Players(string table) {
            players.Clear();
            foreach (string chunk in (table ?? "").Split(';')) {
                string[] row = chunk.Split(',');
                if (row.Length >= 4 && row[0].Length > 0) {
                    players[row[0]] = new Vector3(Factor(row[1]), Factor(row[2]), Factor(row[3]));
                }
            }
            nextPlayers = 0.0f;
            Debug.Log("[DorroDor] players received: " + players.Count.ToString() + " rows");
        }
        private static float Factor(string text) {
            // Unparseable text gives 1. The invariant culture makes "0.5" read the same on every
            // machine, and values are clamped to 0–2.
            return !float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? 1f : Mathf.Clamp(value, 0f, 2f);
        }

        // Gives the newest table to every listed wearer's drivers, at most twice a second.
        public static void SharePlayers() {
            // Two guards: one pass per frame at most, and no pass before nextPlayers, which each
            // pass sets half a second ahead.
            if (playersFrame == UnityEngine.Time.frameCount || UnityEngine.Time.unscaledTime < nextPlayers) {
                return;
            }
            playersFrame = UnityEngine.Time.frameCount;
            nextPlayers = UnityEngine.Time.unscaledTime + 0.5f;
            // The round is raised before the empty check, so rounds keep counting while there is
            // no table.
            PlayerRound++;
            if (players.Count == 0) {
                return;
            }
            // Finds the game's avatar service by name. If it or its GetAvatarById method is
            // missing, the pass ends with no driver updated.
            var avatars = Type.GetType("Il2CppServices.AvatarsService.MainAvatarService, Avakin")?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            MethodInfo byId = avatars?.GetType().GetMethod("GetAvatarById", new[]{ typeof(string) });
            if (byId is null) {
                return;
            }
            foreach (KeyValuePair<string, Vector3> row in players) {
                // The wearer is the closet's RoomBodyView, whose instance is where the drivers are.
                Component closet = byId.Invoke(avatars, new object[]{ row.Key }) as Component;
                // These null checks use Unity's equality, so a destroyed component counts as null
                // and its row is skipped.
                Component body = closet == null ? null : closet.GetType().GetProperty("AvatarInstance", BindingFlags.Instance | BindingFlags.Public)?.GetValue(closet) as Component;
                if (body == null) {
                    continue;
                }
                // Passing true also finds drivers on inactive objects, including drivers that
                // Attach has disabled.
                ItemPhysicsDriver[] drivers = body.GetComponentsInChildren<ItemPhysicsDriver>(true);
                foreach (ItemPhysicsDriver driver in drivers) {
                    driver.TakePlayer(row.Value, PlayerRound);
                }
                if (reportedPlayers.Add(row.Key + "@" + drivers.Length)) {
                    Debug.Log("[DorroDor] shared the neighbourhood with " + row.Key + " at (" + row.Value.ToString() + "), " + drivers.Length + " drivers there");
                }
            }
        }

        // -------- reflection on the game's model data --------
        public static object Read(object target, string name) {
            // GetField gives null for a missing field, so the call then throws a
            // NullReferenceException. Prepare and Attach catch it and log it.
            return target.GetType().GetField(name, Fields).GetValue(target);
        }
        private static void Write(object target, string name, object value) {
            target.GetType().GetField(name, Fields).SetValue(target, value);
        }

        /// <summary>A mesh's item: its name without a trailing numbered level-of-detail suffix.</summary>
        public static string Item(string mesh) {
            // For example, "Skirt_LOD0" gives "Skirt", "Skirt_LODx" stays as it is, and
            // "Skirt_LOD" with nothing after it gives "Skirt" because the digit loop never runs. A
            // name that starts with "_LOD" is kept whole.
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
        public static List<Chain> Planned(object model) {
            // Null when Prepare stored no chains for this model.
            return Plans.TryGetValue(model, out List<Chain> chains) ? chains : null;
        }
        private static Matrix4x4 World(Array nodes, int index) {
            // Multiplies local TRS matrices from the node up to the root, with each parent on the
            // left. A negative parentIndex ends the walk. Taking more steps than there are nodes
            // can only mean a cycle, so it throws.
            Matrix4x4 world = Matrix4x4.identity;
            int steps = 0;
            while (index >= 0) {
                if (++steps > nodes.Length) {
                    throw new InvalidDataException("the node hierarchy loops");
                }
                object node = nodes.GetValue(index);
                world = Matrix4x4.TRS((Vector3)Read(node, "pos"), (Quaternion)Read(node, "rot"), (Vector3)Read(node, "scl")) * world;
                index = (int)Read(node, "parentIndex");
            }
            return world;
        }
        public static float RootWeight(BoneWeight weight, int[] bones, int root) {
            // Adds up the influences whose slot maps to the given node index. For example, weight0
            // 0.6 on the root and weight1 0.4 elsewhere gives 0.6, and a vertex bound only to the
            // root gives 1.
            float total = 0f;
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
        private static void Accumulate(Dictionary<int, float> totals, int node, float weight) {
            // A missing key starts at zero, because TryGetValue leaves total at its default.
            totals.TryGetValue(node, out float total);
            totals[node] = total + weight;
        }
        private static float Angle(Vector3 point, Vector3 centre) {
            // The heading of a point around the centre in the XZ plane, in radians between -π and
            // π: zero lies along +z and positive angles turn toward +x. Height is ignored.
            return Mathf.Atan2(point.x - centre.x, point.z - centre.z);
        }
        private static float Gap(float from, float to) {
            // The unsigned shortest gap between two radian angles, using Unity's wrapping
            // DeltaAngle. For example, 3.0 and -3.0 give about 0.283, not 6.
            return Mathf.Abs(Mathf.DeltaAngle(from * Mathf.Rad2Deg, to * Mathf.Rad2Deg)) * Mathf.Deg2Rad;
        }

        /// <summary>
        /// Glow and motion are always prepared; physics runs only when Active. Errors are logged
        /// rather than thrown, so a model that fails to plan still loads, just without chains.
        /// </summary>
        public static void Prepare(object model) {
            AvatarGlow.Prepare(model);
            ItemMotion.Prepare(model);
            if (!Active) {
                return;
            }
            try {
                List<Chain> List = Plan(model);
                // Derived content gives no plan and keeps the one it was extended with.
                if (List != null) {
                    // ConditionalWeakTable.Add throws on a key that is already present, so the old
                    // entry is removed first.
                    Plans.Remove(model);
                    Plans.Add(model, List);
                }
            } catch (Exception exception) {
                Debug.LogWarning("[DorroDor] " + exception.Message);
            }
        }

        /// <summary>
        /// Returns null for a model that is already extended, has no mesh a style wants, or has no
        /// mesh that gives a line. Otherwise it writes the extended Nodes array and new skinning
        /// into the model and returns all chains in planned order.
        /// </summary>
        static List<Chain> Plan(object model) {
            WorldCache cache = new WorldCache();
            Array meshes = (Array)Read(model, "Bones");
            cache.nodes = (Array)Read(model, "Nodes");
            Array nodes = cache.nodes;
            int Count = nodes.Length;
            string[] names = new string[Count];
            // When names repeat, only the first node with a name goes into indices, so later
            // lookups by name find that node.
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
            foreach (object mesh in meshes) {
                string item = Item((string)Read(mesh, "name"));
                // Candidate and For are separate tests: every candidate is noted for reports, but
                // only meshes with a style are grouped for planning. LOD variants share one group
                // because Item drops the suffix.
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
            foreach (string item in observed) {
                // Every observed item is noted with zero chains first; items that are planned
                // overwrite this with their real count further down.
                Note(item, Style.Automatic(item), 0);
            }
            if (byMesh.Count == 0) {
                return null;
            }
            // World matrices are cached, so each is computed once.
            cache.worlds = new Dictionary<int, Matrix4x4>();
            // cache.worlds has to exist before this point, because cache.At is handed to Shape and
            // to Lines.
            Shape shape = Shape.Of(indices, cache.At);
            Skull skull = Skull.Of(meshes);
            // Node matrices in a few representative poses, so reskinned vertices can be checked against them.
            Matrix4x4[][] posed = new Matrix4x4[Poses.Length][];
            for (int pose = 0; pose < Poses.Length; pose++) {
                // Calls the pose overload of World, which memoizes each node and applies that
                // pose's turns.
                posed[pose] = World(nodes, names, Poses[pose]);
            }
            var planned = new List<(List<object> entries, Style style, int site, Lift lift, List<Chain> chains)>();
            foreach (KeyValuePair<string, List<object>> bone in byMesh) {
                Style style = Style.For(bone.Key);
                // A style whose root node is not in this model is skipped. Without a body shape,
                // only static styles go on.
                if (!indices.TryGetValue(style.Root, out int index)) {
                    continue;
                }
                if (shape is null && style.Kind != Kind.Static) {
                    continue;
                }
                object original = null;
                // Picks the mesh with the lowest UvSet and breaks ties by the larger vertex count;
                // its vertices decide the chains for every mesh in the group. For example, UvSets
                // 1, 0 and 0 with 800 and 1200 vertices pick the second UvSet 0 mesh.
                foreach (object candidate in bone.Value) {
                    Vector3[] found = (Vector3[])Read(candidate, "Vertices");
                    if (original is null || (int)Read(candidate, "UvSet") < (int)Read(original, "UvSet") || (int)Read(candidate, "UvSet") == (int)Read(original, "UvSet") && found.Length > ((Vector3[])Read(original, "Vertices")).Length) {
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
            // The new array has the game's own node element type. Old nodes are copied in order,
            // so every existing index, including the parentIndex of every old node and the bone
            // slots of every mesh, stays valid.
            Array extended = Array.CreateInstance(boneType, Count + points);
            Array.Copy(nodes, extended, Count);
            int appended = Count;
            var final = new List<Chain>();
            var turns = new List<Action>();
            foreach (var entry in planned) {
                // Every new node is parented straight to the style's root node. Its local position
                // brings the world point into root space, and its local rotation cancels the
                // root's world rotation, so at rest each new node sits at its point, aligned with
                // the model's axes.
                Matrix4x4 site = cache.At(entry.site);
                int first = appended;
                for (int line = 0; line < entry.chains.Count; line++) {
                    Chain chain = entry.chains[line];
                    int Count2 = chain.Points.Length;
                    chain.Names = new string[Count2];
                    chain.LocalPosition = new Vector3[Count2];
                    chain.LocalRotation = new Quaternion[Count2];
                    for (int point = 0; point < Count2; point++) {
                        object node = Activator.CreateInstance(boneType, true);
                        chain.Names[point] = Prefix + chain.Item + "_" + line.ToString() + "_" + point.ToString();
                        chain.LocalPosition[point] = site.inverse.MultiplyPoint3x4(chain.Points[point]);
                        chain.LocalRotation[point] = Quaternion.Inverse(site.rotation);
                        Write(node, "name", chain.Names[point]);
                        Write(node, "parentIndex", entry.site);
                        Write(node, "pos", chain.LocalPosition[point]);
                        Write(node, "rot", chain.LocalRotation[point]);
                        Write(node, "scl", Vector3.one);
                        extended.SetValue(node, appended++);
                    }
                    // When a skull was found and the model has a "head" node, the skull capsule is
                    // stored in head-local space on each chain.
                    if (skull != null && indices.TryGetValue("head", out int head)) {
                        (Vector3 a, Vector3 b, float radius) = skull.Capsule();
                        Matrix4x4 inverse = cache.At(head).inverse;
                        chain.SkullA = inverse.MultiplyPoint3x4(a);
                        chain.SkullB = inverse.MultiplyPoint3x4(b);
                        chain.SkullRadius = radius;
                    }
                    final.Add(chain);
                }
                // Bind poses for this entry's new nodes only, indices first through appended - 1,
                // taken from the extended array so the new parents are resolved.
                Matrix4x4[] inverses = new Matrix4x4[appended - first];
                for (int index = 0; index < inverses.Length; index++) {
                    inverses[index] = World(extended, first + index).inverse;
                }
                foreach (object mesh in entry.entries) {
                    // Each mesh in the group, including every LOD, is reskinned onto the same
                    // chains. The writes are only collected here, not yet made.
                    Action turn = Skin(mesh, entry.style, shape, entry.lift, entry.site, site.GetColumn(3), entry.chains, first, inverses, posed);
                    if (turn != null) {
                        turns.Add(turn);
                    }
                }
            }
            // Nodes are replaced before any mesh write runs, so no mesh ever points at a node
            // index beyond the array.
            Write(model, "Nodes", extended);
            foreach (Action turn in turns) {
                turn();
            }
            return final;
        }

        /// <summary>
        /// The counterpart of RootWeight: it spreads every influence not on the root into totals,
        /// scaled by share. With root set to -1, no influence is left out.
        /// </summary>
        private static void Spread(Dictionary<int, float> totals, BoneWeight weight, int[] bones, int root, float share) {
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
        private static List<Chain> Lines(string item, Style style, Shape shape, Lift lift, object mesh, string[] names, int root, Func<int, Matrix4x4> world) {
            List<Chain> lines = new List<Chain>();
            Vector3[] vertices = (Vector3[])Read(mesh, "Vertices");
            BoneWeight[] weights = (BoneWeight[])Read(mesh, "BoneWeights");
            int[] bones = (int[])Read(mesh, "BoneIndices");
            // Missing arrays, or a weight count that differs from the vertex count, give no lines.
            if (vertices == null || weights == null || bones == null || weights.Length != vertices.Length) {
                return lines;
            }
            Vector3 centre = world(root).GetColumn(3);
            float[] loose = new float[vertices.Length];
            List<int> moving = new List<int>();
            // The strict looseness exists only for non-static styles, where Shape.Accept uses it
            // to decide whether the mesh qualifies at all.
            float[] strict = style.Kind == Kind.Static ? null : new float[vertices.Length];
            // Legs are detected only for skirts that have no explicit item choice.
            bool legged = style.Kind == Kind.Skirt && Choice(item) == null && shape.Legged(vertices);
            List<int> strictMoving = new List<int>();
            for (int vertex = 0; vertex < vertices.Length; vertex++) {
                float rooted = RootWeight(weights[vertex], bones, root);
                // Static styles take their looseness from Lift; other styles take it from Shape,
                // multiplied by Shape.Unshod. A vertex counts as moving at 0.25 or more.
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
            // Static styles need at least 30 moving vertices; other styles must pass Shape.Accept.
            if (style.Kind == Kind.Static ? moving.Count < 30 : !shape.Accept(style, vertices, strict, strictMoving)) {
                return lines;
            }
            // For example, with style.Sectors 12, 90 moving vertices give 15, clamped to 12, and
            // 18 give 3, raised to 4. Static styles always use style.Sectors.
            int sectors = style.Kind == Kind.Static ? style.Sectors : Mathf.Clamp(moving.Count / 6, 4, style.Sectors);
            float width = Mathf.PI * 2f / sectors;
            List<int>[] bins = new List<int>[sectors];
            foreach (int vertex in moving) {
                // The angle is shifted by π and divided by the sector width. With 8 sectors, width
                // is π/4 and an angle of 0 falls in sector 4. The clamp catches an angle of
                // exactly π.
                int sector = Mathf.Clamp(Mathf.FloorToInt((Angle(vertices[vertex], centre) + Mathf.PI) / width), 0, sectors - 1);
                (bins[sector] ?? (bins[sector] = new List<int>())).Add(vertex);
            }
            int least = style.Kind == Kind.Static ? 10 : 3;
            // Static styles with no lift leave the root out of the carriers; every other case lets
            // any node carry.
            int skip = style.Kind == Kind.Static && lift == null ? root : -1;
            foreach (List<int> bin in bins) {
                // A bin needs at least the larger of the floor and 3% of all moving vertices. For
                // example, 400 moving vertices need 12 in a non-static bin.
                if (bin == null || bin.Count < Mathf.Max(least, moving.Count * 0.03f)) {
                    continue;
                }
                float top = float.MinValue;
                float bottom = float.MaxValue;
                float sin = 0f;
                float cos = 0f;
                foreach (int vertex in bin) {
                    top = Mathf.Max(top, vertices[vertex].y);
                    bottom = Mathf.Min(bottom, vertices[vertex].y);
                    float angle = Angle(vertices[vertex], centre);
                    sin += Mathf.Sin(angle);
                    // Adding up sines and cosines and taking Atan2 gives a circular mean, so a bin
                    // that straddles ±π averages near π instead of near 0.
                    cos += Mathf.Cos(angle);
                }
                if (top - bottom < style.MinSpan) {
                    continue;
                }
                // A positive Upper pulls the top toward the shoulder for capes or toward the hip
                // for other styles, but only when that height lies above the bin's top.
                if (style.Kind != Kind.Static && style.Upper > 0f) {
                    float upper = style.Kind == Kind.Cape ? shape.Shoulder : shape.Hip.y;
                    if (upper > top) {
                        top = Mathf.Lerp(top, upper, style.Upper);
                    }
                }
                // For example, a span of 0.5 with spacing 0.1 gives round(5) + 1 = 6 points,
                // clamped to between 3 and MaxPoints, with a step of 0.1 between them.
                int count = Mathf.Clamp(Mathf.RoundToInt((top - bottom) / style.Spacing) + 1, 3, style.MaxPoints);
                float step = (top - bottom) / (count - 1);
                Vector3[] points = new Vector3[count];
                bool[] filled = new bool[count];
                string[][] carriers = new string[count][];
                int[][] carrierNodes = new int[count][];
                Matrix4x4[][] carrierRest = new Matrix4x4[count][];
                float[][] shares = new float[count][];
                for (int point = 0; point < count; point++) {
                    float height = top - point * step;
                    Vector3 sum = Vector3.zero;
                    float total = 0f;
                    Dictionary<int, float> totals = new Dictionary<int, float>();
                    foreach (int vertex in bin) {
                        // A tent weight: vertices within one step of the point's height count,
                        // falling linearly to zero. The position also weighs by looseness, but
                        // carrier totals use only the tent weight.
                        float near = Mathf.Max(0f, 1f - Mathf.Abs(vertices[vertex].y - height) / step);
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
                    List<KeyValuePair<int, float>> ranked = new List<KeyValuePair<int, float>>();
                    foreach (KeyValuePair<int, float> pair in totals) {
                        // Only valid node indices with positive totals are ranked. The top four by
                        // weight are kept; with none left, the root carries the point alone.
                        if (pair.Key >= 0 && pair.Key < names.Length && pair.Value > 0f) {
                            ranked.Add(pair);
                        }
                    }
                    ranked.Sort((a, b) => b.Value.CompareTo(a.Value));
                    if (ranked.Count > 4) {
                        ranked.RemoveRange(4, ranked.Count - 4);
                    }
                    if (ranked.Count == 0) {
                        ranked.Add(new KeyValuePair<int, float>(root, 1f));
                    }
                    float sumShares = 0f;
                    foreach (KeyValuePair<int, float> pair in ranked) {
                        sumShares += pair.Value;
                    }
                    carriers[point] = new string[ranked.Count];
                    carrierNodes[point] = new int[ranked.Count];
                    carrierRest[point] = new Matrix4x4[ranked.Count];
                    shares[point] = new float[ranked.Count];
                    for (int carrier = 0; carrier < ranked.Count; carrier++) {
                        carriers[point][carrier] = names[ranked[carrier].Key];
                        carrierNodes[point][carrier] = ranked[carrier].Key;
                        carrierRest[point][carrier] = world(ranked[carrier].Key);
                        // Shares are normalized, so each point's carrier shares add up to 1.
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
                    // A line with no filled point throws; Prepare catches the exception and logs
                    // it, and the model gets no chains.
                    if (below < 0 && above >= count) {
                        throw new InvalidDataException(item + " has a line without points");
                    }
                    if (below < 0) {
                        points[point] = points[above];
                    } else if (above >= count) {
                        points[point] = points[below];
                    } else {
                        // A gap is filled linearly between the nearest filled points. For example,
                        // with points 1 and 4 filled, point 2 takes a third of the way from 1 to
                        // 4.
                        points[point] = Vector3.Lerp(points[below], points[above], (float)(point - below) / (above - below));
                    }
                }
                for (int point = 0; point < count; point++) {
                    // Heights are reset to exact even steps, so each point lies at top − point ×
                    // step whatever its averaged y was; Share depends on that spacing.
                    points[point].y = top - point * step;
                }
                lines.Add(new Chain { Item = item, Style = style, Angle = Mathf.Atan2(sin, cos), Width = width, Top = top, Bottom = bottom, Points = points, Carriers = carriers, CarrierNodes = carrierNodes, CarrierRest = carrierRest, Shares = shares });
            }
            // Lines are sorted by angle, which fixes their order in the node layout and in the
            // names.
            lines.Sort((first, second) => first.Angle.CompareTo(second.Angle));
            return lines;
        }

        /// <summary>
        /// Fills every node's posed world matrix once. The walk's state array memoizes finished
        /// nodes and detects cycles.
        /// </summary>
        private static Matrix4x4[] World(Array nodes, string[] names, (string bone, float angle, Vector3 axis)[] pose) {
            PoseWalk walk = new PoseWalk { nodes = nodes, pose = pose, names = names, result = new Matrix4x4[nodes.Length], state = new byte[nodes.Length] };
            for (int index = 0; index < nodes.Length; index++) {
                Posed(index, ref walk);
            }
            return walk.result;
        }
        /// <summary>
        /// State 0 is unvisited, 1 in progress and 2 done; meeting a node that is in progress means
        /// the hierarchy loops.
        /// </summary>
        private static Matrix4x4 Posed(int index, ref PoseWalk walk) {
            if (walk.state[index] == 2) {
                return walk.result[index];
            }
            if (walk.state[index] == 1) {
                throw new InvalidDataException("the node hierarchy loops");
            }
            walk.state[index] = 1;
            object node = walk.nodes.GetValue(index);
            int parent = (int)Read(node, "parentIndex");
            Matrix4x4 local = Matrix4x4.TRS((Vector3)Read(node, "pos"), (Quaternion)Read(node, "rot"), (Vector3)Read(node, "scl"));
            Matrix4x4 world = parent >= 0 ? Posed(parent, ref walk) * local : local;
            // A turn rotates the node in world space about its own position and keeps its scale.
            // Children pick the turn up because their world matrix starts from the parent's posed
            // result.
            foreach ((string bone, float angle, Vector3 axis) turn in walk.pose) {
                if (turn.bone == walk.names[index]) {
                    world = Matrix4x4.TRS(world.GetColumn(3), Quaternion.AngleAxis(turn.angle, turn.axis) * world.rotation, world.lossyScale);
                }
            }
            walk.result[index] = world;
            walk.state[index] = 2;
            return world;
        }

        /// <summary>Where a chain point's node ends up in a pose, as a blend of its carriers' motion.</summary>
        private static Matrix4x4 Follow(Chain chain, int point, Matrix4x4[] posed) {
            // The position blends each carrier's rest-to-pose transform applied to the rest point,
            // weighted by share. The rotation blends carrier turns as quaternions, each flipped
            // into the first carrier's hemisphere before summing and then normalized. The trailing
            // translation makes the matrix act on rest-space vertices, the way a bone matrix times
            // a bind pose does.
            Vector3 position = Vector3.zero;
            Vector4 sum = Vector4.zero;
            Quaternion reference = posed[chain.CarrierNodes[point][0]].rotation * Quaternion.Inverse(chain.CarrierRest[point][0].rotation);
            for (int carrier = 0; carrier < chain.CarrierNodes[point].Length; carrier++) {
                Matrix4x4 now = posed[chain.CarrierNodes[point][carrier]];
                float share = chain.Shares[point][carrier];
                position += (now * chain.CarrierRest[point][carrier].inverse).MultiplyPoint3x4(chain.Points[point]) * share;
                Quaternion turn = now.rotation * Quaternion.Inverse(chain.CarrierRest[point][carrier].rotation);
                float signed = Quaternion.Dot(reference, turn) < 0f ? -share : share;
                sum += new Vector4(turn.x, turn.y, turn.z, turn.w) * signed;
            }
            sum.Normalize();
            return Matrix4x4.TRS(position, new Quaternion(sum.x, sum.y, sum.z, sum.w), Vector3.one) * Matrix4x4.Translate(-chain.Points[point]);
        }

        /// <summary>Prepares a mesh's new skinning onto the chains; returns the write that installs it, or null when nothing moved.</summary>
        private static Action Skin(object mesh, Style style, Shape shape, Lift lift, int root, Vector3 centre, List<Chain> chains, int first, Matrix4x4[] inverses, Matrix4x4[][] posed) {
            Vector3[] vertices = (Vector3[])Read(mesh, "Vertices");
            BoneWeight[] original = (BoneWeight[])Read(mesh, "BoneWeights");
            int[] slots = (int[])Read(mesh, "BoneIndices");
            Matrix4x4[] binds = (Matrix4x4[])Read(mesh, "Bindposes");
            if (vertices == null || original == null || slots == null || binds == null || original.Length != vertices.Length) {
                return null;
            }
            // The new bone list is the mesh's old slots followed by every new node of this entry
            // in order, with their inverse world matrices as bind poses. So a chain point's slot
            // is slots.Length plus its offset from first.
            int[] bones = new int[slots.Length + inverses.Length];
            Array.Copy(slots, bones, slots.Length);
            Matrix4x4[] bindposes = new Matrix4x4[bones.Length];
            Array.Copy(binds, bindposes, slots.Length);
            for (int added = 0; added < inverses.Length; added++) {
                bones[slots.Length + added] = first + added;
                bindposes[slots.Length + added] = inverses[added];
            }
            // The slot of each chain's first point, matching the order in which Plan appended the
            // nodes.
            int[] starts = new int[chains.Count];
            int next = slots.Length;
            for (int chain = 0; chain < chains.Count; chain++) {
                starts[chain] = next;
                next += chains[chain].Points.Length;
            }
            // For each pose, the Follow matrix of every new slot; both the drift estimate and the
            // fit test read these.
            Matrix4x4[][] following = new Matrix4x4[posed.Length][];
            for (int pose = 0; pose < posed.Length; pose++) {
                following[pose] = new Matrix4x4[inverses.Length];
                for (int chain = 0; chain < chains.Count; chain++) {
                    for (int point = 0; point < chains[chain].Points.Length; point++) {
                        following[pose][starts[chain] - slots.Length + point] = Follow(chains[chain], point, posed[pose]);
                    }
                }
            }
            // Weights are cloned, so the original stays available for every comparison below.
            BoneWeight[] weights = (BoneWeight[])original.Clone();
            bool legged = style.Kind == Kind.Skirt && chains.Count > 0 && Choice(chains[0].Item) == null && shape.Legged(vertices);
            List<KeyValuePair<int, float>> mixed = new List<KeyValuePair<int, float>>(10);
            List<KeyValuePair<int, float>> line = new List<KeyValuePair<int, float>>(4);
            Vector3[] target = new Vector3[posed.Length];
            int changed = 0;
            for (int vertex = 0; vertex < weights.Length; vertex++) {
                float rooted = RootWeight(original[vertex], slots, root);
                float loose = style.Kind == Kind.Static ? Lift.Loose(lift, vertices[vertex], rooted) : shape.Loose(style, vertices[vertex], rooted, legged) * shape.Unshod(original[vertex], slots);
                if (loose < 0.02f) {
                    continue;
                }
                float angle = Angle(vertices[vertex], centre);
                int nearest = -1;
                float nearestGap = float.MaxValue;
                // Finds the chain nearest in angle; a vertex farther than that chain's sector
                // width is left as it is.
                for (int chain = 0; chain < chains.Count; chain++) {
                    float gap = Gap(angle, chains[chain].Angle);
                    if (gap < nearestGap) {
                        nearestGap = gap;
                        nearest = chain;
                    }
                }
                if (nearestGap > chains[nearest].Width) {
                    continue;
                }
                // The neighbour must lie on the same side of the nearest chain as the vertex, so
                // blending only happens toward the vertex.
                float side = Mathf.Sign(Mathf.DeltaAngle(chains[nearest].Angle * Mathf.Rad2Deg, angle * Mathf.Rad2Deg));
                int neighbour = -1;
                float neighbourGap = float.MaxValue;
                for (int chain = 0; chain < chains.Count; chain++) {
                    if (chain != nearest && Mathf.Sign(Mathf.DeltaAngle(chains[nearest].Angle * Mathf.Rad2Deg, chains[chain].Angle * Mathf.Rad2Deg)) == side) {
                        float gap = Gap(chains[nearest].Angle, chains[chain].Angle);
                        if (gap < neighbourGap) {
                            neighbourGap = gap;
                            neighbour = chain;
                        }
                    }
                }
                float blend = 0f;
                // For example, nearestGap 0.2 and neighbourGap 0.8 give blend 0.25, so 75% goes to
                // the nearest chain and 25% to the neighbour. With no close neighbour, looseness
                // fades instead: width 0.8 and gap 0.6 give (0.8 − 0.6) / 0.4 = 0.5.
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
                float drift = 0f;
                for (int pose = 0; pose < posed.Length; pose++) {
                    // The target is where the old weights put the vertex in each pose, and carried
                    // is where the chain alone would put it. Drift is the largest gap between them
                    // over the poses.
                    target[pose] = Skin(weight, vertices[vertex], pose, posed, slots, binds, following);
                    Vector3 carried = Vector3.zero;
                    foreach (KeyValuePair<int, float> entry in line) {
                        carried += following[pose][entry.Key - slots.Length].MultiplyPoint3x4(vertices[vertex]) * entry.Value;
                    }
                    drift = Mathf.Max(drift, Vector3.Distance(target[pose], carried));
                }
                if (drift > 0f) {
                    // For example, a drift of 0.15 with Tolerance 0.015 caps looseness at 0.1.
                    loose = Mathf.Min(loose, Tolerance / drift);
                }
                BoneWeight packed = weight;
                bool fits = false;
                // Up to five tries, halving looseness each time. The old influences are scaled by
                // 1 − loose and the chain influences by loose, packed to four and tested in every
                // pose. If no try fits, the vertex keeps its old weights.
                for (int attempt = 0; attempt < 5 && loose >= 0.02f && !fits; attempt++, loose *= 0.5f) {
                    mixed.Clear();
                    if (weight.weight0 > 0f) {
                        mixed.Add(new KeyValuePair<int, float>(weight.boneIndex0, weight.weight0 * (1f - loose)));
                    }
                    if (weight.weight1 > 0f) {
                        mixed.Add(new KeyValuePair<int, float>(weight.boneIndex1, weight.weight1 * (1f - loose)));
                    }
                    if (weight.weight2 > 0f) {
                        mixed.Add(new KeyValuePair<int, float>(weight.boneIndex2, weight.weight2 * (1f - loose)));
                    }
                    if (weight.weight3 > 0f) {
                        mixed.Add(new KeyValuePair<int, float>(weight.boneIndex3, weight.weight3 * (1f - loose)));
                    }
                    foreach (KeyValuePair<int, float> entry in line) {
                        mixed.Add(new KeyValuePair<int, float>(entry.Key, entry.Value * loose));
                    }
                    packed = Packed(mixed);
                    fits = true;
                    for (int pose = 0; pose < posed.Length && fits; pose++) {
                        if (Vector3.Distance(Skin(packed, vertices[vertex], pose, posed, slots, binds, following), target[pose]) > 0.02025f) {
                            fits = false;
                        }
                    }
                }
                if (fits) {
                    weights[vertex] = packed;
                    changed++;
                }
            }
            // Null when no vertex changed, so a mesh that does not benefit keeps its data
            // untouched.
            if (changed == 0) {
                return null;
            }
            Bounds bounds = (Bounds)Read(mesh, "Bounds");
            // Bounds.Expand adds to the size, so the box grows by 0.8 in each dimension, leaving
            // room for swinging cloth.
            bounds.Expand(0.8f);
            // The write is deferred; Plan runs it only after the extended Nodes array is in place.
            return () => {
                Write(mesh, "BoneIndices", bones);
                Write(mesh, "Bindposes", bindposes);
                Write(mesh, "BoneWeights", weights);
                Write(mesh, "Bounds", bounds);
            };
        }

        private static Vector3 Skin(BoneWeight weight, Vector3 vertex, int pose, Matrix4x4[][] posed, int[] bones, Matrix4x4[] binds, Matrix4x4[][] following) {
            // Slots below the old slot count use the posed bone matrix times its bind pose; higher
            // slots are new chain nodes and use their Follow matrix.
            Vector3 Moved(int slot) {
                if (slot >= bones.Length) {
                    return following[pose][slot - bones.Length].MultiplyPoint3x4(vertex);
                }
                return (posed[pose][bones[slot]] * binds[slot]).MultiplyPoint3x4(vertex);
            }
            Vector3 result = Vector3.zero;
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

        private static BoneWeight Packed(List<KeyValuePair<int, float>> entries) {
            // Sorts from the highest weight down, keeps the top four and renormalizes them. For
            // example, 0.5, 0.3, 0.1, 0.06 and 0.04 keep the first four with a total of 0.96, so
            // the first becomes about 0.521. The list passed in is reordered.
            entries.Sort((a, b) => b.Value.CompareTo(a.Value));
            int used = Mathf.Min(4, entries.Count);
            float total = 0f;
            for (int index = 0; index < used; index++) {
                total += entries[index].Value;
            }
            BoneWeight packed = default(BoneWeight);
            for (int index = 0; index < used; index++) {
                float share = entries[index].Value / total;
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
        private static void Share(List<KeyValuePair<int, float>> entries, Chain chain, int first, float height, float weight) {
            if (weight <= 0f) {
                return;
            }
            int count = chain.Points.Length;
            // For example, top 1, bottom 0, six points and height 0.55 give along = 0.45 × 5 =
            // 2.25, so point 2 gets 0.75 and point 3 gets 0.25. At the bottom, along is 5 and
            // below is capped at 4, so only the last point gets weight; above the top, everything
            // goes to the first point.
            float along = Mathf.Clamp01((chain.Top - height) / (chain.Top - chain.Bottom)) * (count - 1);
            int below = Mathf.Min(Mathf.FloorToInt(along), count - 2);
            float fraction = along - below;
            if (1f - fraction > 0f) {
                entries.Add(new KeyValuePair<int, float>(first + below, weight * (1f - fraction)));
            }
            if (fraction > 0f) {
                entries.Add(new KeyValuePair<int, float>(first + below + 1, weight * fraction));
            }
        }

        /// <summary>
        /// Glow and motion are always attached. With Active set and chains stored for the model,
        /// every existing driver under the avatar, including those on inactive objects, is disabled
        /// before a new driver is added to the mesh root and set up with the chains.
        /// </summary>
        public static void Attach(object model, Transform avatar, Transform meshRoot) {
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
                Debug.LogWarning("[DorroDor] " + exception.Message);
            }
        }

        /// <summary>
        /// Memoizes World per node index over the array in nodes; worlds must be assigned before At
        /// is first called.
        /// </summary>
        private sealed class WorldCache {
            public Dictionary<int, Matrix4x4> worlds;
            public Array nodes;
            internal Matrix4x4 At(int node) {
                if (!worlds.TryGetValue(node, out Matrix4x4 world)) {
                    worlds.Add(node, world = World(nodes, node));
                }
                return world;
            }
        }

        /// <summary>
        /// The working state for one pose walk: state holds each node's visit mark (0, 1 or 2) and
        /// result its posed world matrix, read back once the mark is 2.
        /// </summary>
        private struct PoseWalk {
            public byte[] state;
            public Matrix4x4[] result;
            public Array nodes;
            public (string bone, float angle, Vector3 axis)[] pose;
            public string[] names;
        }
    }
}
