// Stand-in for the Unity engine (UnityEngine.CoreModule): Resources, TextAsset and blank placeholders for
// missing assets (a component type gives a GameObject with that component, its serialized engine-object
// fields filled with blank children, save those hidden from the inspector, an …Img object with its Image; lists stay empty).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes => m_Bytes;
        public long dataSize => m_Bytes.Length;
        public override string ToString() => text;
    }

    /// <summary>Blank stand-ins for assets the program does not ship (GUIDE: "Missing assets are blank placeholders").</summary>
    public static partial class Placeholder
    {
        const int MaxDepth = 3;

        /// <summary>For a field of an abstract engine type, the kind of object the engine's scenes hold there.</summary>
        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>
        {
            { typeof(TMPro.TMP_Text), typeof(TMPro.TextMeshProUGUI) },
            { typeof(UI.Graphic), typeof(UI.Image) },
            { typeof(UI.MaskableGraphic), typeof(UI.Image) },
            { typeof(UI.Selectable), typeof(UI.Button) },
            { typeof(UI.LayoutGroup), typeof(UI.VerticalLayoutGroup) },
            { typeof(UI.HorizontalOrVerticalLayoutGroup), typeof(UI.VerticalLayoutGroup) },
            { typeof(Renderer), typeof(MeshRenderer) },
            { typeof(Collider), typeof(BoxCollider) },
            { typeof(Texture), typeof(Texture2D) },
        };

        static Type Concrete(Type type) => s_Concrete.TryGetValue(type, out Type c) ? c : type;

        /// <summary>A blank asset of that type: a GameObject (with the component, for a component type), a ScriptableObject or a blank engine object.</summary>
        public static Object Create(Type type, string name)
        {
            if (type != null) type = Concrete(type);
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return GameObject.CreateAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = GameObject.CreateAsset(name);
                Type t = type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) ? null : type;
                Component c = t == null ? go.transform : t == typeof(Transform) ? go.transform : go.AddComponent(t);
                if (c != null) Fill(c, 0);
                return c ?? (Object)go.transform;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                FillFields(so, 0);
                return so;
            }
            if (type == typeof(Sprite))
            {
                Sprite sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
                sprite.name = name;
                return sprite;
            }
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
            if (type == typeof(AudioClip))
            {
                AudioClip clip = AudioClip.Create(name, 0, 1, 44100, false);
                return clip;
            }
            if (type.IsAbstract) return null;
            Object o;
            try
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                o = (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
            o.name = name;
            return o;
        }

        /// <summary>Gives each serialized field of the component that is null what the engine would load: engine objects a blank child or asset, lists empty, strings "".</summary>
        public static void Fill(Component component) => Fill(component, 0);

        static void Fill(Component c, int depth) => FillFields(c, depth);

        static void FillFields(object target, int depth)
        {
            for (Type x = target.GetType(); x != null && x.Assembly != typeof(Object).Assembly; x = x.BaseType)
            {
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    // An object reference hidden from the inspector is one the editor never sets: the code sets it, or it stays empty.
                    if (f.IsDefined(typeof(HideInInspector), true) && typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    if (f.GetValue(target) != null && !(f.GetValue(target) is Object existing && existing == null)) continue;
                    object value = Blank(f.FieldType, f.Name, target as Component, depth);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object Blank(Type type, string fieldName, Component owner, int depth)
        {
            type = Concrete(type);
            if (type == typeof(string)) return "";
            if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Delegate).IsAssignableFrom(type)) return null;
            string name = fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName.TrimStart('_');
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (depth >= MaxDepth) return null;
                if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
                if (owner != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                {
                    var child = new GameObject(name, owner.gameObject.IsLive);
                    child.transform.m_Parent = owner.transform;
                    owner.transform.m_Children.Add(child.transform);
                    if (owner.gameObject.IsLive) World.OnParentChanged(child);
                    if (owner.transform is RectTransform) child.ReplaceTransformWithRect();
                    // An object named as an image (…Img, as a button's hover image) is one: it has the Image its code looks up.
                    if (type == typeof(GameObject)) return name.EndsWith("Img") ? child.AddComponent<UI.Image>().gameObject : child;
                    Component c = typeof(Transform).IsAssignableFrom(type)
                        ? (type == typeof(RectTransform) ? (Component)child.ReplaceTransformWithRect() : child.transform)
                        : child.AddComponent(type);
                    if (c != null) Fill(c, depth + 1);
                    return c;
                }
                return Create(type, name);
            }
            if (type.IsValueType || type.IsInterface || type.IsAbstract) return null;
            if (type.Assembly == typeof(Object).Assembly || type.IsDefined(typeof(SerializableAttribute), false))
            {
                if (depth >= MaxDepth || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                object o = Activator.CreateInstance(type, true);
                if (type.Assembly != typeof(Object).Assembly) FillFields(o, depth + 1);
                return o;
            }
            return null;
        }
    }

    public static partial class Resources
    {
        static readonly List<string> s_Folders = new List<string>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>Adds a folder whose files Resources.Load finds by path without extension (the player adds the parts' data folders).</summary>
        public static void AddFolder(string folder)
        {
            lock (s_Folders)
            {
                if (!s_Folders.Contains(folder)) s_Folders.Add(folder);
            }
        }

        static IEnumerable<string> Folders()
        {
            lock (s_Folders)
            {
                return s_Folders.Concat(new[] { Path.Combine(Application.dataPath, "Resources"), Path.Combine(AppContext.BaseDirectory, "Resources") }).ToArray();
            }
        }

        /// <summary>
        /// Looks up loose files on disk, first in the added folders and then in two Resources
        /// folders, where Unity loads only from assets built into the player. A path matches the
        /// first file in its folder whose name without extension equals the path's last part,
        /// whatever the file's extension.
        /// </summary>
        static string FindFile(string path)
        {
            foreach (string folder in Folders())
            {
                string dir = Path.GetDirectoryName(Path.Combine(folder, path));
                if (!Directory.Exists(dir)) continue;
                string stem = Path.GetFileName(path);
                string hit = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
                if (hit != null) return hit;
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            lock (s_Loaded)
            {
                if (s_Loaded.TryGetValue(key, out Object cached) && cached) return cached;
            }
            Object asset;
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            Type named = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? ComponentNamed(name) : null;
            if (file != null && file.EndsWith(".asset") && systemTypeInstance != typeof(TextAsset))
            {
                asset = LoadAssetFile(file, name);
            }
            else if (file != null && file.EndsWith(".prefab") && systemTypeInstance != typeof(TextAsset))
            {
                GameObject prefab = LoadPrefabFile(file, name);
                asset = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(systemTypeInstance);
            }
            else if (file != null && (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object)))
            {
                asset = new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            else
            {
                // When no file is found, or the file's kind does not fit the requested type, this
                // stub returns a blank placeholder of that type. Unity's Resources.Load returns
                // null for a missing asset.
                asset = Placeholder.Create(named ?? systemTypeInstance, name);
            }
            if (asset is Component c) asset = systemTypeInstance == typeof(GameObject) || named != null ? (Object)c.gameObject : c;
            lock (s_Loaded) s_Loaded[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // Loads at once on the calling thread, and only the completion waits a frame, where
            // Unity loads the asset in the background.
            var request = new ResourceRequest { m_Asset = Load(path, type) };
            request.CompleteNextFrame();
            return request;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            // Only text assets are found here: any other type gives an empty array, where Unity
            // returns every asset of that type in the folder. Each file in the folder, whatever
            // its kind, becomes a TextAsset named without its extension.
            if (systemTypeInstance != typeof(TextAsset) && systemTypeInstance != typeof(Object)) return list.ToArray();
            foreach (string folder in Folders())
            {
                string dir = Path.Combine(folder, path);
                if (!Directory.Exists(dir)) continue;
                foreach (string f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    list.Add(new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) });
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Built-in engine resources are not separate here: the path goes through Load like any
        /// other, so an unknown one gives a placeholder rather than an engine resource.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object => Load<T>(path);
        public static Object GetBuiltinResource(Type type, string path) => Load(path, type);

        /// <summary>
        /// Empty body: the asset stays loaded and cached, so a later Load of the same path and type
        /// returns this same object, where Unity unloads it from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Unloads nothing and only completes next frame, where Unity frees the assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.CompleteNextFrame();
            return op;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfType(type, true);
    }
}
