// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are the roots the player registered for
// each name; LoadScene swaps them in on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public enum LocalPhysicsMode
    {
        None = 0,
        Physics2D = 1,
        Physics3D = 2
    }

    [Flags]
    public enum UnloadSceneOptions
    {
        None = 0,
        UnloadAllEmbeddedSceneObjects = 1
    }

    public partial struct LoadSceneParameters
    {
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
        public LoadSceneParameters(LoadSceneMode mode, LocalPhysicsMode physicsMode) { loadSceneMode = mode; localPhysicsMode = physicsMode; }
        public LoadSceneMode loadSceneMode { get; set; }
        public LocalPhysicsMode localPhysicsMode { get; set; }
    }

    public partial struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int handle => m_Handle;
        internal SceneManager.SceneData Data => SceneManager.Get(m_Handle);
        public string name { get { return Data?.Name; } set { if (Data != null) Data.Name = value; } }
        /// <summary>
        /// The path is built from the scene name under "Assets/Scenes/" with a ".unity" ending.
        /// Unity instead reports the real asset path of the scene. An invalid scene gives null
        /// here.
        /// </summary>
        public string path => Data != null ? "Assets/Scenes/" + Data.Name + ".unity" : null;
        public int buildIndex => Data != null ? Data.BuildIndex : -1;
        public bool isLoaded => Data != null && Data.Loaded;
        /// <summary>
        /// This is always false in this stub, whereas Unity reports whether the scene has unsaved
        /// changes.
        /// </summary>
        public bool isDirty => false;
        public bool isSubScene { get; set; }
        public int rootCount => GetRootGameObjects().Length;
        public bool IsValid() => Data != null;

        public GameObject[] GetRootGameObjects() => World.RootsOf(m_Handle);
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene lhs, Scene rhs) => lhs.m_Handle == rhs.m_Handle;
        public static bool operator !=(Scene lhs, Scene rhs) => lhs.m_Handle != rhs.m_Handle;
        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
        public bool Equals(Scene other) => other.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public partial class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        sealed class Pending
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        const int DontDestroyOnLoadHandle = -1;
        static readonly List<string> s_Registered = new List<string>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_NextHandle = 1;
        static int s_Active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() => ResetScenes();

        /// <summary>
        /// The player's registration: the scene of that name (build index = order of registration) is made by
        /// calling build, which creates the scene's roots with their components. Their Awake and OnEnable wait
        /// until the whole scene is built.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!s_Registered.Contains(name)) s_Registered.Add(name);
            s_Builders[name] = build;
        }

        internal static bool IsRegistered(string name) => s_Builders.ContainsKey(name);

        public static IReadOnlyList<string> RegisteredScenes => s_Registered;

        internal static SceneData Get(int handle)
        {
            lock (s_Scenes) return s_Scenes.FirstOrDefault(s => s.Handle == handle);
        }

        internal static int ActiveSceneHandleForNewObjects => s_Active;

        internal static void ResetScenes()
        {
            lock (s_Scenes)
            {
                s_Scenes.Clear();
                s_Pending.Clear();
                s_Scenes.Add(new SceneData { Handle = DontDestroyOnLoadHandle, Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true });
                var first = new SceneData { Handle = s_NextHandle++, Name = "", BuildIndex = -1, Loaded = true };
                s_Scenes.Add(first);
                s_Active = first.Handle;
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go) => World.MoveToScene(go, DontDestroyOnLoadHandle);

        public static int sceneCount
        {
            get { lock (s_Scenes) return s_Scenes.Count(s => s.Handle != DontDestroyOnLoadHandle && s.Loaded); }
        }
        /// <summary>
        /// Both counts include only loaded scenes, so they are always equal. In Unity, sceneCount
        /// also includes scenes that are still loading or unloading.
        /// </summary>
        public static int loadedSceneCount => sceneCount;
        public static int sceneCountInBuildSettings => s_Registered.Count;

        public static Scene GetActiveScene() => new Scene(s_Active);

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            s_Active = scene.handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            lock (s_Scenes)
            {
                SceneData[] list = s_Scenes.Where(s => s.Handle != DontDestroyOnLoadHandle && s.Loaded).ToArray();
                return index >= 0 && index < list.Length ? new Scene(list[index].Handle) : default;
            }
        }

        public static Scene GetSceneByName(string name)
        {
            lock (s_Scenes)
            {
                SceneData d = s_Scenes.FirstOrDefault(s => s.Loaded && s.Name == name && s.Handle != DontDestroyOnLoadHandle);
                return d != null ? new Scene(d.Handle) : default;
            }
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            lock (s_Scenes)
            {
                SceneData d = s_Scenes.FirstOrDefault(s => s.Loaded && s.BuildIndex == buildIndex && buildIndex >= 0);
                return d != null ? new Scene(d.Handle) : default;
            }
        }

        public static Scene GetSceneByPath(string scenePath) => GetSceneByName(System.IO.Path.GetFileNameWithoutExtension(scenePath));

        public static Scene CreateScene(string sceneName)
        {
            var d = new SceneData { Handle = s_NextHandle++, Name = sceneName, BuildIndex = -1, Loaded = true };
            lock (s_Scenes) s_Scenes.Add(d);
            return new Scene(d.Handle);
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null)
            {
                Debug.LogError("Gameobject is not a root in a scene");
                return;
            }
            World.MoveToScene(go, scene.handle);
        }

        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < s_Registered.Count ? s_Registered[buildIndex] : null;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(NameOf(sceneBuildIndex), mode);
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters)
        {
            LoadScene(sceneName, parameters.loadSceneMode);
            // This always returns default, an invalid Scene whose handle 0 matches no scene. Unity
            // returns a handle to the scene being loaded. The load itself is queued for the next
            // frame.
            return default;
        }
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) => LoadSceneAsync(sceneName, parameters.loadSceneMode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(sceneName, mode);

        static AsyncOperation Request(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !s_Builders.ContainsKey(StripPath(sceneName)))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            // Progress jumps to 0.9 as soon as the request is queued. In Unity it rises gradually
            // as the scene loads.
            op.SetProgress(0.9f);
            lock (s_Scenes) s_Pending.Add(new Pending { Name = StripPath(sceneName), Mode = mode, Operation = op });
            return op;
        }

        static string StripPath(string sceneName) => System.IO.Path.GetFileNameWithoutExtension(sceneName);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => UnloadSceneAsync(scene, UnloadSceneOptions.None);
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            if (!scene.IsValid() || !scene.isLoaded) return null;
            // The unload happens inside this call: the roots are destroyed at once and
            // sceneUnloaded fires before the operation is returned. Unity does this work over
            // later frames. The options argument is ignored here.
            Unload(scene.handle);
            var op = new AsyncOperation();
            op.CompleteNextFrame();
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName, UnloadSceneOptions options) => UnloadSceneAsync(GetSceneByName(sceneName), options);

        static void Unload(int handle)
        {
            foreach (GameObject root in World.RootsOf(handle)) EngineLoop.DestroyNow(root);
            SceneData d = Get(handle);
            if (d == null) return;
            d.Loaded = false;
            lock (s_Scenes) s_Scenes.Remove(d);
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        /// <summary>Loads the scenes asked for since the last frame (the loop calls this at the start of each frame).</summary>
        internal static void ProcessPendingLoads()
        {
            Pending[] pending;
            lock (s_Scenes)
            {
                pending = s_Pending.Where(p => p.Operation.allowSceneActivation).ToArray();
                foreach (Pending p in pending) s_Pending.Remove(p);
            }
            foreach (Pending p in pending) Load(p);
        }

        static void Load(Pending p)
        {
            if (p.Mode == LoadSceneMode.Single)
            {
                SceneData[] old;
                lock (s_Scenes) old = s_Scenes.Where(s => s.Handle != DontDestroyOnLoadHandle).ToArray();
                foreach (SceneData s in old) Unload(s.Handle);
            }
            var d = new SceneData { Handle = s_NextHandle++, Name = p.Name, BuildIndex = s_Registered.IndexOf(p.Name), Loaded = true };
            lock (s_Scenes) s_Scenes.Add(d);
            Scene previous = GetActiveScene();
            int previousHandle = s_Active;
            s_Active = d.Handle;
            EngineLoop.BeginDeferredActivation();
            try
            {
                s_Builders[p.Name]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineLoop.EndDeferredActivation();
            }
            if (p.Mode == LoadSceneMode.Additive) s_Active = Get(previousHandle) != null ? previousHandle : d.Handle;
            Time.MarkLevelLoad();
            if (s_Active == d.Handle && previous.handle != d.Handle) activeSceneChanged?.Invoke(previous, new Scene(d.Handle));
            sceneLoaded?.Invoke(new Scene(d.Handle), p.Mode);
            p.Operation.Complete();
        }
    }
}
