// Stand-in for the Unity engine's legacy Animation, ParticleSystem, WebCamTexture and SpriteAtlas: they keep their
// state (what plays, for how long) and nothing moves or is drawn; a web camera never starts here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 2
    }

    public enum AnimationBlendMode
    {
        Blend = 0,
        Additive = 1
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1
    }

    public sealed partial class AnimationState
    {
        internal float m_StartedAt = -1f;

        public AnimationClip clip { get; internal set; }
        public string name { get; set; } = "";
        public bool enabled { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float time
        {
            // Time is derived from Time.time rather than advanced each frame, so a change of speed
            // also rescales time already played: started at 2, now 5 and speed 2 gives 6. Unity
            // applies a new speed only from the change on.
            get { return m_StartedAt < 0f ? 0f : (Time.time - m_StartedAt) * speed; }
            set { m_StartedAt = Time.time - (speed == 0f ? 0f : value / speed); }
        }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        internal bool Playing => enabled && m_StartedAt >= 0f && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }
    }

    /// <summary>Legacy animation: clips by name; playing one marks its state as playing for the clip's length.</summary>
    public sealed partial class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }
        public bool isPlaying => m_States.Any(s => s.Playing);

        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            m_States.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode });
        }
        /// <summary>
        /// firstFrame and lastFrame are ignored and the whole clip is added; Unity adds only that
        /// frame range.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) => AddClip(clip, newName);
        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) => AddClip(clip, newName);
        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);
        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);
        public int GetClipCount() => m_States.Count;
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public bool IsPlaying(string name) => this[name]?.Playing ?? false;

        public bool Play() => clip != null ? Play(clip.name) : m_States.Count > 0 && Play(m_States[0].name);
        public bool Play(PlayMode mode) => Play();
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null && clip != null && clip.name == animation)
            {
                AddClip(clip, animation);
                s = this[animation];
            }
            if (s == null) return false;
            foreach (AnimationState o in m_States)
            {
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) Stop(o);
            }
            s.enabled = true;
            s.weight = 1f;
            s.m_StartedAt = Time.time;
            return true;
        }
        /// <summary>
        /// Fades and blends switch at once at full weight, ignoring fadeLength and targetWeight.
        /// Blend here also stops other states on the same layer, which Unity's Blend does not.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
        public void Blend(string animation) => Play(animation);
        public void Blend(string animation, float targetWeight) => Play(animation);
        public void Blend(string animation, float targetWeight, float fadeLength) => Play(animation);
        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue) => PlayQueued(animation, queue, PlayMode.StopSameLayer);
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState s = this[animation];
            if (s == null) return null;
            // With CompleteOthers while something plays, nothing is queued and the state is
            // returned unplayed; Unity plays a copy once the others end.
            if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
            return s;
        }
        public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => PlayQueued(animation, queue);
        public void Stop()
        {
            foreach (AnimationState s in m_States) Stop(s);
        }
        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) Stop(s);
        }
        static void Stop(AnimationState s)
        {
            s.enabled = false;
            s.m_StartedAt = -1f;
        }
        public void Rewind()
        {
            foreach (AnimationState s in m_States) if (s.enabled) s.time = 0f;
        }
        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.time = 0f;
        }
        /// <summary>
        /// Sample and SyncLayer do nothing, as no pose is applied.
        /// </summary>
        public void Sample() { }
        public void SyncLayer(int layer) { }

        public IEnumerator GetEnumerator() => m_States.ToList().GetEnumerator();
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy = 0,
        Local = 1,
        Shape = 2
    }

    public enum ParticleSystemRenderMode
    {
        Billboard = 0,
        Stretch = 1,
        HorizontalBillboard = 2,
        VerticalBillboard = 3,
        Mesh = 4,
        None = 5
    }

    /// <summary>A particle system keeps its settings and whether it plays (for its duration unless looping); no particle exists.</summary>
    public sealed partial class ParticleSystem : Component
    {
        float m_StartedAt = -1f;
        bool m_Paused;
        readonly MainModule m_Main;

        public ParticleSystem() { m_Main = new MainModule(this); }

        public partial struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constant; constantMax = constant; curve = null; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; curve = null; curveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) { constant = multiplier; constantMin = 0f; constantMax = multiplier; this.curve = curve; curveMultiplier = multiplier; }
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public AnimationCurve curve { get; set; }
            public float curveMultiplier { get; set; }
            public float Evaluate(float time) => curve != null ? curve.Evaluate(time) * curveMultiplier : constant;
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public partial struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) { color = max; colorMin = min; colorMax = max; }
            public Color color { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color Evaluate(float time) => color;
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public sealed partial class MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get; set; } = 5f;
            public bool loop { get; set; } = true;
            public bool prewarm { get; set; }
            public bool playOnAwake { get; set; } = true;
            public MinMaxCurve startDelay { get; set; }
            public MinMaxCurve startLifetime { get; set; } = 5f;
            public MinMaxCurve startSpeed { get; set; } = 5f;
            public MinMaxCurve startSize { get; set; } = 1f;
            public MinMaxCurve startRotation { get; set; }
            public MinMaxGradient startColor { get; set; } = Color.white;
            public MinMaxCurve gravityModifier { get; set; }
            public float simulationSpeed { get; set; } = 1f;
            public bool useUnscaledTime { get; set; }
            public int maxParticles { get; set; } = 1000;
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
            public ParticleSystemScalingMode scalingMode { get; set; }
            public ParticleSystemStopBehavior stopAction { get; set; }
        }

        public partial struct EmissionModule
        {
            internal ParticleSystem m_System;
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            /// <summary>
            /// Setting the multiplier replaces the rate with that constant and drops any curve,
            /// where Unity scales the curve.
            /// </summary>
            public float rateOverTimeMultiplier { get { return m_System.m_RateOverTime.constant; } set { m_System.m_RateOverTime = value; } }
            /// <summary>
            /// The value is kept in the struct itself, so a value set through one emission copy is
            /// gone from the next; Unity's module structs write through to the system.
            /// </summary>
            public MinMaxCurve rateOverDistance { get; set; }
        }

        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_RateOverTime = 10f;

        public MainModule main => m_Main;
        public EmissionModule emission => new EmissionModule { m_System = this };
        /// <summary>
        /// With no particles, playing ends a fixed time after the start: duration 5 plus
        /// startLifetime 5 gives 10 seconds. startDelay is not counted.
        /// </summary>
        public bool isPlaying => !m_Paused && m_StartedAt >= 0f && (m_Main.loop || Time.time - m_StartedAt < m_Main.duration + m_Main.startLifetime.constant);
        public bool isEmitting => isPlaying && (m_Main.loop || Time.time - m_StartedAt < m_Main.duration);
        public bool isStopped => m_StartedAt < 0f;
        public bool isPaused => m_Paused;
        public int particleCount => 0;
        public float time { get { return m_StartedAt < 0f ? 0f : Time.time - m_StartedAt; } set { m_StartedAt = Time.time - value; } }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        [Obsolete] public Color startColor { get { return m_Main.startColor.color; } set { m_Main.startColor = value; } }

        IEnumerable<ParticleSystem> WithChildren(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in WithChildren(withChildren))
            {
                if (p.m_Paused) p.m_Paused = false;
                else if (!p.isPlaying) p.m_StartedAt = Time.time;
            }
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// stopBehavior is ignored, so every stop ends the system at once and IsAlive turns false
        /// even for StopEmitting. In Unity, StopEmitting leaves live particles running out.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in WithChildren(withChildren))
            {
                p.m_StartedAt = -1f;
                p.m_Paused = false;
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in WithChildren(withChildren)) p.m_Paused = true;
        }
        public void Clear() => Clear(true);
        /// <summary>
        /// Clear and Emit do nothing, so particleCount stays 0.
        /// </summary>
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        /// <summary>
        /// restart is ignored: the time is always set to t and the system paused, where Unity with
        /// restart false adds t to the current time.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem p in WithChildren(withChildren))
            {
                p.m_StartedAt = Time.time - t;
                p.m_Paused = true;
            }
        }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => WithChildren(withChildren).Any(p => p.isPlaying);
    }

    public sealed partial class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float sortingFudge { get; set; }
    }

    public enum WebCamKind
    {
        WideAngle = 1,
        Telephoto = 2,
        ColorAndDepth = 3,
        UltraWideAngle = 4
    }

    public partial struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
        public WebCamKind kind { get; internal set; }
    }

    /// <summary>A camera texture; there are no cameras here, so it never plays.</summary>
    public sealed partial class WebCamTexture : Texture
    {
        public WebCamTexture() { }
        public WebCamTexture(string deviceName) { this.deviceName = deviceName; }
        public WebCamTexture(int requestedWidth, int requestedHeight) { this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) : this(requestedWidth, requestedHeight) { this.deviceName = deviceName; }
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) : this(deviceName, requestedWidth, requestedHeight) { this.requestedFPS = requestedFPS; }

        public static WebCamDevice[] devices => new WebCamDevice[0];
        public string deviceName { get; set; } = "";
        public float requestedFPS { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public bool isPlaying => false;
        public bool didUpdateThisFrame => false;
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;
        public void Play() { }
        public void Pause() { }
        public void Stop() { }
        /// <summary>
        /// Pixels are always clear or empty, and the array given to GetPixels32 comes back
        /// unchanged.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.clear;
        public Color[] GetPixels() => new Color[0];
        public Color32[] GetPixels32() => new Color32[0];
        public Color32[] GetPixels32(Color32[] colors) => colors ?? new Color32[0];
    }
}

namespace UnityEngine.U2D
{
    /// <summary>An atlas hands out a blank sprite for each name asked.</summary>
    public partial class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

        public static event Action<SpriteAtlas> atlasRegistered;
        public bool isVariant => false;
        public string tag => name;
        public int spriteCount => m_Sprites.Count;
        public bool CanBindTo(Sprite sprite) => sprite != null;
        public Sprite GetSprite(string name)
        {
            // Unity gives null for a name the atlas lacks. Here any name gets a blank 4 by 4
            // sprite, which is cached and made again if the cached one was destroyed.
            if (!m_Sprites.TryGetValue(name, out Sprite s) || !s)
            {
                var t = new Texture2D(4, 4) { name = name };
                m_Sprites[name] = s = Sprite.Create(t, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
                s.name = name;
            }
            return s;
        }
        /// <summary>
        /// Only sprites already asked for by name are listed, and at most as many as the array
        /// holds.
        /// </summary>
        public int GetSprites(Sprite[] sprites)
        {
            Sprite[] all = m_Sprites.Values.ToArray();
            int n = Math.Min(all.Length, sprites.Length);
            Array.Copy(all, sprites, n);
            return n;
        }
        /// <summary>
        /// The name filter is ignored, so every cached sprite is listed.
        /// </summary>
        public int GetSprites(Sprite[] sprites, string name) => GetSprites(sprites);
    }

    public static partial class SpriteAtlasManager
    {
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
    }
}

namespace UnityEngine.Assertions
{
    public partial class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    /// <summary>Failed assertions throw AssertionException, as in a development build with raiseExceptions.</summary>
    public static partial class Assert
    {
        public static bool raiseExceptions = true;

        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(userMessage == null ? message : message + "\n" + userMessage);
        }

        public static void IsTrue(bool condition) => IsTrue(condition, null);
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition) => IsFalse(condition, null);
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Value was True", message); }
        public static void IsNull<T>(T value) where T : class => IsNull(value, null);
        public static void IsNull<T>(T value, string message) where T : class
        {
            if (value is Object o ? o != null : value != null) Fail("Value was not Null", message);
        }
        public static void IsNotNull<T>(T value) where T : class => IsNotNull(value, null);
        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (value is Object o ? o == null : value == null) Fail("Value was Null", message);
        }
        public static void AreEqual<T>(T expected, T actual) => AreEqual(expected, actual, null);
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " Actual: " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual) => AreNotEqual(expected, actual, null);
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal: " + actual, message);
        }
        public static void AreApproximatelyEqual(float expected, float actual) => AreApproximatelyEqual(expected, actual, null, 0.00001f);
        public static void AreApproximatelyEqual(float expected, float actual, string message) => AreApproximatelyEqual(expected, actual, message, 0.00001f);
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) => AreApproximatelyEqual(expected, actual, null, tolerance);
        public static void AreApproximatelyEqual(float expected, float actual, string message, float tolerance)
        {
            if (Math.Abs(expected - actual) > tolerance) Fail("Values are not close enough. Expected: " + expected + " Actual: " + actual, message);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShaderPropertyType
    {
        Color = 0,
        Vector = 1,
        Float = 2,
        Range = 3,
        Texture = 4,
        Int = 5
    }
}
