// Stand-in for the Unity engine's Playables, Timeline and audio playables (UnityEngine.Playables, UnityEngine.Timeline,
// UnityEngine.Audio): a director plays its asset's playable graph over player-loop time, calling the behaviours' frame callbacks.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing, Delayed }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void SetReferenceValue(PropertyName id, Object value);
    }

    public partial struct PropertyName
    {
        public string name;
        public PropertyName(string name) { this.name = name; }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
    }

    public interface IPropertyCollector { }

    public partial struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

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

    public partial struct FrameData
    {
        public ulong frameId;
        public float deltaTime;
        public float weight;
        public float effectiveWeight;
        public float effectiveSpeed;
        public PlayState effectivePlayState;
    }

    /// <summary>The nodes of a graph; a node's time advances as the director plays.</summary>
    internal sealed class PlayableNode
    {
        public double Time;
        public double Duration = double.MaxValue;
        public PlayableBehaviour Behaviour;
        public AudioClip Clip;
        public PlayableGraph Graph;
    }

    public partial struct PlayableGraph
    {
        internal GraphData m_Data;

        internal sealed class GraphData
        {
            public readonly List<PlayableNode> Nodes = new List<PlayableNode>();
            public IExposedPropertyTable Resolver;
            public string Name;
            public bool Playing;
        }

        public static PlayableGraph Create() => Create(null);
        public static PlayableGraph Create(string name) => new PlayableGraph { m_Data = new GraphData { Name = name } };

        public bool IsValid() => m_Data != null;
        public bool IsPlaying() => m_Data != null && m_Data.Playing;
        public IExposedPropertyTable GetResolver() => m_Data?.Resolver;
        public int GetRootPlayableCount() => m_Data == null || m_Data.Nodes.Count == 0 ? 0 : 1;

        public Playable GetRootPlayable(int index) => m_Data != null && index >= 0 && index < m_Data.Nodes.Count ? new Playable(m_Data.Nodes[index]) : Playable.Null;

        internal Playable Add(PlayableNode node)
        {
            node.Graph = this;
            m_Data?.Nodes.Add(node);
            return new Playable(node);
        }

        public void Destroy() => m_Data = null;
    }

    public partial struct Playable
    {
        internal PlayableNode m_Node;

        internal Playable(PlayableNode node) { m_Node = node; }

        public static Playable Null => new Playable(null);
        public bool IsValid() => m_Node != null;
        public PlayableGraph GetGraph() => m_Node != null ? m_Node.Graph : default;
        public double GetTime() => m_Node != null ? m_Node.Time : 0;
        public void SetTime(double time) { if (m_Node != null) m_Node.Time = time; }
        public double GetDuration() => m_Node != null ? m_Node.Duration : 0;
        public void SetDuration(double duration) { if (m_Node != null) m_Node.Duration = duration; }
    }

    public abstract partial class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public partial struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        Playable m_Playable;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var node = new PlayableNode { Behaviour = new T() };
            var p = new ScriptPlayable<T> { m_Playable = graph.Add(node) };
            node.Behaviour.OnPlayableCreate(p.m_Playable);
            return p;
        }

        public T GetBehaviour() => m_Playable.m_Node?.Behaviour as T;
        public PlayableGraph GetGraph() => m_Playable.GetGraph();
        public double GetTime() => m_Playable.GetTime();
        public void SetDuration(double duration) => m_Playable.SetDuration(duration);
        public static implicit operator Playable(ScriptPlayable<T> p) => p.m_Playable;
    }

    public abstract partial class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration => 0;
    }

    /// <summary>Plays its asset: builds the graph on Play and moves every node's time on with the loop until the duration (None stops, Loop wraps, Hold stays).</summary>
    public partial class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        [SerializeField] PlayableAsset m_PlayableAsset;
        readonly Dictionary<Object, Object> m_Bindings = new Dictionary<Object, Object>();
        readonly Dictionary<string, Object> m_References = new Dictionary<string, Object>();
        PlayableGraph m_Graph;
        int m_Generation;

        public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { m_PlayableAsset = value; } }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double time { get; set; }
        public double initialTime { get; set; }
        public PlayState state { get; private set; } = PlayState.Paused;
        public PlayableGraph playableGraph => m_Graph;
        public double duration => m_PlayableAsset != null ? m_PlayableAsset.duration : 0;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public void SetGenericBinding(Object key, Object value) { if (key != null) m_Bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key != null && m_Bindings.TryGetValue(key, out Object v) ? v : null;
        public void ClearGenericBinding(Object key) { if (key != null) m_Bindings.Remove(key); }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = id.name != null && m_References.TryGetValue(id.name, out _);
            return idValid ? m_References[id.name] : null;
        }

        public void SetReferenceValue(PropertyName id, Object value) { if (id.name != null) m_References[id.name] = value; }

        public void RebuildGraph()
        {
            m_Graph = PlayableGraph.Create(name);
            m_Graph.m_Data.Resolver = this;
            if (m_PlayableAsset != null) m_PlayableAsset.CreatePlayable(m_Graph, gameObject);
        }

        public void Play()
        {
            if (state == PlayState.Playing) return;
            if (!m_Graph.IsValid()) RebuildGraph();
            state = PlayState.Playing;
            m_Graph.m_Data.Playing = true;
            foreach (PlayableNode n in m_Graph.m_Data.Nodes)
            {
                n.Behaviour?.OnGraphStart(new Playable(n));
                n.Behaviour?.OnBehaviourPlay(new Playable(n), new FrameData { effectivePlayState = PlayState.Playing, weight = 1f, effectiveWeight = 1f, effectiveSpeed = 1f });
            }
            played?.Invoke(this);
            int generation = ++m_Generation;
            EngineLoop.AddRunner(LoopPhase.Update, () => generation == m_Generation && Tick());
        }

        public void Play(PlayableAsset asset)
        {
            m_PlayableAsset = asset;
            m_Graph = default;
            Play();
        }

        public void Pause()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            m_Generation++;
            ForEachNode(n => n.Behaviour?.OnBehaviourPause(new Playable(n), new FrameData { effectivePlayState = PlayState.Paused }));
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (state == PlayState.Playing || !m_Graph.IsValid()) return;
            state = PlayState.Playing;
            int generation = ++m_Generation;
            EngineLoop.AddRunner(LoopPhase.Update, () => generation == m_Generation && Tick());
        }

        public void Stop()
        {
            if (!m_Graph.IsValid()) return;
            m_Generation++;
            if (state == PlayState.Playing) ForEachNode(n => n.Behaviour?.OnBehaviourPause(new Playable(n), new FrameData { effectivePlayState = PlayState.Paused }));
            ForEachNode(n => n.Behaviour?.OnGraphStop(new Playable(n)));
            state = PlayState.Paused;
            time = initialTime;
            m_Graph.Destroy();
            stopped?.Invoke(this);
        }

        public void Evaluate() => Step(0f);

        void ForEachNode(Action<PlayableNode> action)
        {
            if (!m_Graph.IsValid()) return;
            foreach (PlayableNode n in m_Graph.m_Data.Nodes.ToArray()) action(n);
        }

        bool Tick()
        {
            if (this == null || !m_Graph.IsValid() || state != PlayState.Playing) return false;
            if (!isActiveAndEnabled) return true;
            float dt = timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            return Step(dt);
        }

        bool Step(float dt)
        {
            time += dt;
            double length = duration > 0 ? duration : LongestNode();
            if (length > 0 && time >= length)
            {
                switch (extrapolationMode)
                {
                    case DirectorWrapMode.Loop: time %= length; break;
                    case DirectorWrapMode.Hold: time = length; break;
                    default:
                        time = length;
                        Frame(dt);
                        Stop();
                        return false;
                }
            }
            Frame(dt);
            return true;
        }

        void Frame(float dt)
        {
            var info = new FrameData { deltaTime = dt, weight = 1f, effectiveWeight = 1f, effectiveSpeed = 1f, effectivePlayState = state, frameId = (ulong)Time.frameCount };
            ForEachNode(n =>
            {
                n.Time = time;
                n.Behaviour?.PrepareFrame(new Playable(n), info);
                n.Behaviour?.ProcessFrame(new Playable(n), info, GetGenericBinding(m_PlayableAsset));
            });
        }

        double LongestNode()
        {
            double longest = 0;
            ForEachNode(n => { if (n.Duration < double.MaxValue) longest = Math.Max(longest, n.Duration); });
            return longest;
        }
    }
}

namespace UnityEngine.Audio
{
    using UnityEngine.Playables;

    public partial struct AudioClipPlayable
    {
        Playable m_Playable;

        public static AudioClipPlayable Create(PlayableGraph graph, AudioClip clip, bool looping)
        {
            var node = new PlayableNode { Clip = clip, Duration = clip != null ? clip.length : 0 };
            return new AudioClipPlayable { m_Playable = graph.Add(node) };
        }

        public AudioClip GetClip() => m_Playable.m_Node?.Clip;
        public static implicit operator Playable(AudioClipPlayable p) => p.m_Playable;
    }

    public partial struct AudioPlayableOutput
    {
        public AudioSource target { get; private set; }
        public Playable source { get; private set; }
        public string name { get; private set; }

        public static AudioPlayableOutput Create(PlayableGraph graph, string name, AudioSource target) => new AudioPlayableOutput { name = name, target = target };

        public void SetSourcePlayable<T>(T playable) where T : struct
        {
            if (playable is Playable p) source = p;
            else if (playable is AudioClipPlayable a) source = a;
        }

        public void SetTarget(AudioSource value) => target = value;
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
        public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate) : this(clipClass) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    public partial class TimelineClip
    {
        public Object asset { get; set; }
        public string displayName { get; set; }
        public double start { get; set; }
        public double duration { get; set; }
        public double end => start + duration;
        public TrackAsset parentTrack { get; internal set; }
    }

    public abstract partial class TrackAsset : PlayableAsset
    {
        [SerializeField] internal List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => m_Clips;

        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver) { }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;

        public override double duration
        {
            get
            {
                double d = 0;
                foreach (TimelineClip c in m_Clips) d = Math.Max(d, c.end);
                return d;
            }
        }
    }

    public partial class TimelineAsset : PlayableAsset
    {
        [SerializeField] internal List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks;

        public int outputTrackCount => m_Tracks.Count;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            foreach (TrackAsset t in m_Tracks)
            {
                foreach (TimelineClip c in t.m_Clips)
                {
                    if (c.asset is PlayableAsset clipAsset) clipAsset.CreatePlayable(graph, go);
                }
            }
            return graph.GetRootPlayable(0);
        }

        public override double duration
        {
            get
            {
                double d = 0;
                foreach (TrackAsset t in m_Tracks) d = Math.Max(d, t.duration);
                return d;
            }
        }
    }
}
