// Stand-in for the Unity engine's Playables and the Timeline package: graphs keep their playables, their times and
// durations, directors their asset, bindings and play state; playing a director runs the graph's behaviours' start
// and stop callbacks. No frame is evaluated.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused = 0,
        Playing = 1,
        Delayed = 2
    }

    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public partial struct FrameData
    {
        public ulong frameId { get; internal set; }
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public float effectiveWeight { get; internal set; }
        public float effectiveSpeed { get; internal set; }
        /// <summary>
        /// These flags and the output are fixed here, since no frame is evaluated; in Unity they
        /// describe the frame being processed.
        /// </summary>
        public bool seekOccurred => false;
        public bool timeLooped => false;
        public bool timeHeld => false;
        public PlayableOutput output => default;
    }

    public interface IPlayable
    {
        PlayableHandle GetHandle();
    }

    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }

    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    public interface IPropertyCollector
    {
        void PushActiveGameObject(GameObject gameObject);
        void PopActiveGameObject();
        void AddFromClip(AnimationClip clip);
        void AddFromName<T>(string name) where T : Component;
        void AddFromName(string name);
    }

    /// <summary>A handle to one playable's data in its graph.</summary>
    public partial struct PlayableHandle
    {
        internal sealed class Data
        {
            public GraphData Graph;
            public double Time;
            public double Duration = double.MaxValue;
            public PlayableBehaviour Behaviour;
            public AudioClip Clip;
            public PlayState State = PlayState.Playing;
            public double Speed = 1d;
        }

        internal Data m_Data;

        public static PlayableHandle Null => default;
        public bool IsValid() => m_Data != null;
    }

    internal sealed class GraphData
    {
        public readonly List<PlayableHandle.Data> Playables = new List<PlayableHandle.Data>();
        public readonly List<PlayableOutput> Outputs = new List<PlayableOutput>();
        public IExposedPropertyTable Resolver;
        public bool Playing;
        public string Name;
    }

    public partial struct Playable : IPlayable, IEquatable<Playable>
    {
        internal PlayableHandle m_Handle;

        internal Playable(PlayableHandle handle) { m_Handle = handle; }

        public static Playable Null => default;

        /// <summary>
        /// The input count is ignored in this stub, and so are SetInputCount and the input weights
        /// below; Unity creates that many input ports and keeps their weights.
        /// </summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0) => new Playable(graph.AddPlayable(null));

        public PlayableHandle GetHandle() => m_Handle;
        public bool IsValid() => m_Handle.IsValid();
        public bool Equals(Playable other) => m_Handle.m_Data == other.m_Handle.m_Data;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_Handle.m_Data?.GetHashCode() ?? 0;
    }

    public static partial class PlayableExtensions
    {
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable => new PlayableGraph { m_Data = playable.GetHandle().m_Data?.Graph };
        public static double GetTime<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().m_Data?.Time ?? 0d;
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { if (playable.GetHandle().m_Data != null) playable.GetHandle().m_Data.Time = value; }
        public static double GetDuration<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().m_Data?.Duration ?? 0d;
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { if (playable.GetHandle().m_Data != null) playable.GetHandle().m_Data.Duration = value; }
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().m_Data?.Speed ?? 0d;
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { if (playable.GetHandle().m_Data != null) playable.GetHandle().m_Data.Speed = value; }
        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().m_Data?.State ?? PlayState.Paused;
        public static void Play<U>(this U playable) where U : struct, IPlayable { if (playable.GetHandle().m_Data != null) playable.GetHandle().m_Data.State = PlayState.Playing; }
        public static void Pause<U>(this U playable) where U : struct, IPlayable { if (playable.GetHandle().m_Data != null) playable.GetHandle().m_Data.State = PlayState.Paused; }
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable => playable.GetHandle().IsValid();
        /// <summary>
        /// This does nothing in this stub, so the playable stays valid and in its graph's list;
        /// Unity destroys the playable.
        /// </summary>
        public static void Destroy<U>(this U playable) where U : struct, IPlayable { }
        /// <summary>
        /// Done is worked out here from time reaching duration; with the default duration of
        /// double.MaxValue, a playable is only done once its duration is set. Unity instead keeps a
        /// done flag that SetDone sets.
        /// </summary>
        public static bool IsDone<U>(this U playable) where U : struct, IPlayable => playable.GetTime() >= playable.GetDuration();
        /// <summary>
        /// Inputs are never connected in this stub: counts are 0, GetInput gives Playable.Null and
        /// weights read as 0, unlike Unity, which reports the connected playables.
        /// </summary>
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => 0;
        public static int GetOutputCount<U>(this U playable) where U : struct, IPlayable => 0;
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable { }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable { }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable => 0f;
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable => Playable.Null;
    }

    public partial struct PlayableGraph
    {
        internal GraphData m_Data;

        public static PlayableGraph Create() => Create(null);
        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new GraphData { Name = name } };

        internal PlayableHandle AddPlayable(PlayableBehaviour behaviour)
        {
            var d = new PlayableHandle.Data { Graph = m_Data, Behaviour = behaviour };
            m_Data?.Playables.Add(d);
            return new PlayableHandle { m_Data = d };
        }

        public bool IsValid() => m_Data != null;
        public bool IsPlaying() => m_Data != null && m_Data.Playing;
        /// <summary>
        /// Always false in this stub; Unity reports whether every playable in the graph is done.
        /// </summary>
        public bool IsDone() => false;
        public string GetEditorName() => m_Data?.Name ?? "";
        public int GetRootPlayableCount() => m_Data?.Playables.Count ?? 0;
        public Playable GetRootPlayable(int index) => m_Data != null && index < m_Data.Playables.Count ? new Playable(new PlayableHandle { m_Data = m_Data.Playables[index] }) : Playable.Null;
        public int GetPlayableCount() => GetRootPlayableCount();
        public int GetOutputCount() => m_Data?.Outputs.Count ?? 0;
        public IExposedPropertyTable GetResolver() => m_Data?.Resolver;
        public void SetResolver(IExposedPropertyTable value) { if (m_Data != null) m_Data.Resolver = value; }
        /// <summary>
        /// Fixed at GameTime, and the setter below ignores its value, unlike Unity, which keeps the
        /// mode that was set.
        /// </summary>
        public DirectorUpdateMode GetTimeUpdateMode() => DirectorUpdateMode.GameTime;
        public void SetTimeUpdateMode(DirectorUpdateMode value) { }

        public void Play()
        {
            if (m_Data == null || m_Data.Playing) return;
            m_Data.Playing = true;
            foreach (PlayableHandle.Data d in m_Data.Playables.ToArray())
            {
                var p = new Playable(new PlayableHandle { m_Data = d });
                d.Behaviour?.OnGraphStart(p);
                d.Behaviour?.OnBehaviourPlay(p, new FrameData { weight = 1f, effectiveWeight = 1f, effectiveSpeed = 1f });
            }
        }

        public void Stop()
        {
            if (m_Data == null || !m_Data.Playing) return;
            m_Data.Playing = false;
            foreach (PlayableHandle.Data d in m_Data.Playables.ToArray())
            {
                var p = new Playable(new PlayableHandle { m_Data = d });
                d.Behaviour?.OnBehaviourPause(p, new FrameData());
                d.Behaviour?.OnGraphStop(p);
            }
        }

        public void Evaluate() => Evaluate(0f);
        /// <summary>
        /// Only each playable's time moves, by deltaTime times its speed; with speed 2 and
        /// deltaTime 0.5 the time grows by 1. Unlike Unity, no PrepareFrame or ProcessFrame
        /// callback is run.
        /// </summary>
        public void Evaluate(float deltaTime)
        {
            if (m_Data == null) return;
            foreach (PlayableHandle.Data d in m_Data.Playables.ToArray()) d.Time += deltaTime * d.Speed;
        }

        /// <summary>
        /// Afterwards m_Data is still set, so IsValid stays true on an empty graph; in Unity a
        /// destroyed graph is no longer valid.
        /// </summary>
        public void Destroy()
        {
            Stop();
            if (m_Data == null) return;
            foreach (PlayableHandle.Data d in m_Data.Playables.ToArray()) d.Behaviour?.OnPlayableDestroy(new Playable(new PlayableHandle { m_Data = d }));
            m_Data.Playables.Clear();
        }
    }

    public partial struct PlayableOutput
    {
        internal Playable m_Source;
        internal string m_Name;

        public static PlayableOutput Null => default;
        public bool IsOutputValid() => m_Name != null;
        public Playable GetSourcePlayable() => m_Source;
    }

    [Serializable]
    public abstract partial class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() => MemberwiseClone();
    }

    public partial struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        PlayableHandle m_Handle;

        public static ScriptPlayable<T> Null => default;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, new T(), inputCount);

        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            // A T that implements IPlayableBehaviour without deriving from PlayableBehaviour still
            // gets OnPlayableCreate, but the handle stores null, so GetBehaviour gives null and
            // the graph's callbacks skip it; Unity keeps any IPlayableBehaviour.
            T behaviour = template as PlayableBehaviour != null ? (T)((PlayableBehaviour)(object)template).Clone() : new T();
            var p = new ScriptPlayable<T> { m_Handle = graph.AddPlayable(behaviour as PlayableBehaviour) };
            behaviour.OnPlayableCreate(p);
            return p;
        }

        public PlayableHandle GetHandle() => m_Handle;
        public T GetBehaviour() => m_Handle.m_Data?.Behaviour as T;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_Handle);
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T> { m_Handle = playable.GetHandle() };
    }

    public interface IPlayableAsset
    {
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        double duration { get; }
    }

    [Serializable]
    public abstract partial class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => 0d;
    }

    public partial struct PropertyName : IEquatable<PropertyName>
    {
        internal string m_Name;
        public PropertyName(string name) { m_Name = name; }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public bool Equals(PropertyName other) => m_Name == other.m_Name;
        public override bool Equals(object obj) => obj is PropertyName p && Equals(p);
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
        public override string ToString() => m_Name ?? "";
        public static bool IsNullOrEmpty(PropertyName prop) => string.IsNullOrEmpty(prop.m_Name);
    }

    [Serializable]
    public partial struct ExposedReference<T> where T : Object
    {
        [SerializeField] public PropertyName exposedName;
        [SerializeField] public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object v = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return v as T;
            }
            return defaultValue as T;
        }
    }

    /// <summary>Plays its asset's graph: the behaviours get their start and stop callbacks; time runs with the loop.</summary>
    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        readonly Dictionary<PropertyName, Object> m_References = new Dictionary<PropertyName, Object>();
        PlayableGraph m_Graph;
        float m_StartedAt = -1f;
        double m_PausedTime;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }
        /// <summary>
        /// Only Playing or Paused is ever reported here, and time runs on Time.time whatever the
        /// update and wrap modes, unlike Unity, which follows both.
        /// </summary>
        public PlayState state => m_StartedAt >= 0f ? PlayState.Playing : PlayState.Paused;
        public DirectorWrapMode extrapolationMode { get; set; }
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double initialTime { get; set; }
        public double duration => playableAsset != null ? playableAsset.duration : 0d;
        public PlayableGraph playableGraph => m_Graph;
        public double time
        {
            get { return m_StartedAt >= 0f ? m_PausedTime + (Time.time - m_StartedAt) : m_PausedTime; }
            set { m_PausedTime = value; if (m_StartedAt >= 0f) m_StartedAt = Time.time; }
        }

        public void RebuildGraph()
        {
            if (m_Graph.IsValid()) m_Graph.Destroy();
            m_Graph = PlayableGraph.Create(name);
            m_Graph.SetResolver(this);
            playableAsset?.CreatePlayable(m_Graph, gameObject);
        }

        public void Play()
        {
            if (!m_Graph.IsValid()) RebuildGraph();
            m_StartedAt = Time.time;
            m_Graph.Play();
            played?.Invoke(this);
        }
        public void Play(PlayableAsset asset)
        {
            playableAsset = asset;
            m_Graph = default;
            Play();
        }
        public void Play(PlayableAsset asset, DirectorWrapMode mode)
        {
            extrapolationMode = mode;
            Play(asset);
        }
        /// <summary>
        /// The graph is left playing in this stub, with no OnBehaviourPause sent, and Resume below
        /// raises no event; Unity pauses the graph as well.
        /// </summary>
        public void Pause()
        {
            m_PausedTime = time;
            m_StartedAt = -1f;
            paused?.Invoke(this);
        }
        public void Resume()
        {
            m_StartedAt = Time.time;
        }
        public void Stop()
        {
            m_StartedAt = -1f;
            m_PausedTime = initialTime;
            if (m_Graph.IsValid()) m_Graph.Destroy();
            m_Graph = default;
            stopped?.Invoke(this);
        }
        /// <summary>
        /// Both evaluate calls do nothing in this stub; Unity evaluates the graph at the director's
        /// current time.
        /// </summary>
        public void Evaluate() { }
        public void DeferredEvaluate() { }

        public void SetGenericBinding(Object key, Object value) => m_Bindings[key] = value;
        public Object GetGenericBinding(Object key) => key != null && m_Bindings.TryGetValue(key, out Object v) ? v : null;
        public void ClearGenericBinding(Object key) => m_Bindings.Remove(key);
        public void SetReferenceValue(PropertyName id, Object value) => m_References[id] = value;
        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = m_References.TryGetValue(id, out Object v);
            return v;
        }
        public void ClearReferenceValue(PropertyName id) => m_References.Remove(id);
    }
}

namespace UnityEngine.Audio
{
    public partial struct AudioClipPlayable : Playables.IPlayable
    {
        Playables.PlayableHandle m_Handle;

        /// <summary>
        /// The looping argument is not kept, and GetLooped always gives false, unlike Unity, which
        /// stores the loop setting on the playable.
        /// </summary>
        public static AudioClipPlayable Create(Playables.PlayableGraph graph, AudioClip clip, bool looping)
        {
            Playables.PlayableHandle h = graph.AddPlayable(null);
            if (h.m_Data != null)
            {
                h.m_Data.Clip = clip;
                h.m_Data.Duration = clip != null ? clip.length : 0d;
            }
            return new AudioClipPlayable { m_Handle = h };
        }

        public Playables.PlayableHandle GetHandle() => m_Handle;
        public AudioClip GetClip() => m_Handle.m_Data?.Clip;
        public void SetClip(AudioClip value) { if (m_Handle.m_Data != null) m_Handle.m_Data.Clip = value; }
        public bool GetLooped() => false;
        public void SetLooped(bool value) { }
        public bool IsPlaying() => m_Handle.m_Data?.Graph?.Playing ?? false;

        public static implicit operator Playables.Playable(AudioClipPlayable playable) => new Playables.Playable(playable.m_Handle);
    }

    public partial struct AudioPlayableOutput
    {
        Playables.PlayableOutput m_Output;
        AudioSource m_Target;

        public static AudioPlayableOutput Null => default;

        public static AudioPlayableOutput Create(Playables.PlayableGraph graph, string name, AudioSource target)
        {
            var o = new AudioPlayableOutput { m_Output = new Playables.PlayableOutput { m_Name = name }, m_Target = target };
            graph.m_Data?.Outputs.Add(o.m_Output);
            return o;
        }

        public AudioSource GetTarget() => m_Target;
        public void SetTarget(AudioSource value) { m_Target = value; }
        public void SetSourcePlayable(Playables.Playable value) { m_Output.m_Source = value; }
        public void SetSourcePlayable<V>(V value) where V : struct, Playables.IPlayable => m_Output.m_Source = new Playables.Playable(value.GetHandle());
        /// <summary>
        /// Fixed at false in this stub, with the setter ignoring its value; Unity keeps the
        /// setting.
        /// </summary>
        public bool GetEvaluateOnSeek() => false;
        public void SetEvaluateOnSeek(bool value) { }

        public static implicit operator Playables.PlayableOutput(AudioPlayableOutput output) => output.m_Output;
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public readonly bool allowAutoCreate;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; allowAutoCreate = true; }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate) { inspectedType = clipClass; this.allowAutoCreate = allowAutoCreate; }
    }

    public enum TrackBindingFlags
    {
        None = 0,
        AllowCreateComponent = 1,
        All = 1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public readonly TrackBindingFlags flags;
        public TrackBindingTypeAttribute(Type type) { this.type = type; flags = TrackBindingFlags.All; }
        public TrackBindingTypeAttribute(Type type, TrackBindingFlags flags) { this.type = type; this.flags = flags; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
        public Color color { get; }
    }

    [Serializable]
    public partial class TimelineClip
    {
        public Object asset { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
        public double clipIn { get; set; }
        public string displayName { get; set; } = "";
        public double timeScale { get; set; } = 1d;
        public TrackAsset parentTrack { get; set; }
    }

    [Serializable]
    public abstract partial class TrackAsset : PlayableAsset
    {
        [SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();

        public bool muted { get; set; }
        /// <summary>
        /// Only the track's own flag counts here; in Unity a track is also muted in the hierarchy
        /// when a parent track or group is muted.
        /// </summary>
        public bool mutedInHierarchy => muted;
        public TimelineAsset timelineAsset { get; internal set; }
        public PlayableAsset parent { get; internal set; }
        public double start => m_Clips.Count == 0 ? 0d : m_Clips.Min(c => c.start);
        public double end => m_Clips.Count == 0 ? 0d : m_Clips.Max(c => c.end);
        public override double duration => end - start;
        public bool hasClips => m_Clips.Count > 0;
        public IEnumerable<TimelineClip> GetClips() => m_Clips.ToArray();
        public TimelineClip CreateDefaultClip()
        {
            var c = new TimelineClip { parentTrack = this, start = end, duration = 5d };
            m_Clips.Add(c);
            return c;
        }
        public IEnumerable<PlayableBinding> outputs => new[] { new PlayableBinding { sourceObject = this, streamName = name } };
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Create(graph);
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver) { }
    }

    [Serializable]
    public partial class TimelineAsset : PlayableAsset
    {
        [SerializeField] List<TrackAsset> m_Tracks = new List<TrackAsset>();

        /// <summary>
        /// All tracks are kept in one list, so tracks created with a parent count both as output
        /// and as root tracks, unlike Timeline, which keeps child tracks under their parent.
        /// </summary>
        public int outputTrackCount => m_Tracks.Count;
        public int rootTrackCount => m_Tracks.Count;
        /// <summary>
        /// Duration is always the latest track end, and fixedDuration is stored but never read,
        /// whereas Timeline uses the fixed length when its duration mode asks for it.
        /// </summary>
        public override double duration => m_Tracks.Count == 0 ? 0d : m_Tracks.Max(t => t.end);
        public double fixedDuration { get; set; }
        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks.ToArray();
        public IEnumerable<TrackAsset> GetRootTracks() => m_Tracks.ToArray();
        public TrackAsset GetOutputTrack(int index) => m_Tracks[index];
        public TrackAsset GetRootTrack(int index) => m_Tracks[index];
        public T CreateTrack<T>(string name) where T : TrackAsset, new() => (T)CreateTrack(typeof(T), null, name);
        public TrackAsset CreateTrack(Type type, TrackAsset parent, string name)
        {
            var t = (TrackAsset)CreateInstance(type);
            t.name = name;
            t.timelineAsset = this;
            t.parent = parent != null ? (PlayableAsset)parent : this;
            m_Tracks.Add(t);
            return t;
        }
        public bool DeleteTrack(TrackAsset track) => m_Tracks.Remove(track);
        /// <summary>
        /// Each track adds its own playable, but none is connected to the root, and no mixers are
        /// built, unlike Timeline, which wires track mixers into the root playable.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            Playable root = Playable.Create(graph, m_Tracks.Count);
            foreach (TrackAsset t in m_Tracks) t.CreatePlayable(graph, go);
            return root;
        }
    }
}

namespace UnityEngine.Playables
{
    public partial struct PlayableBinding
    {
        public string streamName { get; set; }
        public Object sourceObject { get; set; }
        public Type outputTargetType { get; set; }
    }
}
