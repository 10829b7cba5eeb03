// Stand-in for the Unity engine (UnityEngine.CoreModule): Time, advanced frame by frame by the player loop.
using System.Diagnostics;

namespace UnityEngine
{
    public partial class Time
    {
        /// <summary>
        /// The clock starts when Time is first used rather than at application start, so
        /// realtimeSinceStartup counts from that first use.
        /// </summary>
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static float s_Time;
        static double s_TimeAsDouble;
        static float s_DeltaTime;
        static float s_UnscaledTime;
        static float s_UnscaledDeltaTime;
        static float s_FixedTime;
        static float s_FixedUnscaledTime;
        static float s_SmoothDeltaTime;
        static int s_FrameCount;
        static bool s_InFixedTimeStep;
        static float s_LevelLoadTime;

        public static float time => s_InFixedTimeStep ? s_FixedTime : s_Time;
        public static double timeAsDouble => s_InFixedTimeStep ? s_FixedTime : s_TimeAsDouble;
        public static float deltaTime => s_InFixedTimeStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static double unscaledTimeAsDouble => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedTime => s_FixedTime;
        public static double fixedTimeAsDouble => s_FixedTime;
        public static float fixedUnscaledTime => s_FixedUnscaledTime;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float maximumParticleDeltaTime { get; set; } = 0.03f;
        public static float smoothDeltaTime => s_SmoothDeltaTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_FrameCount;
        public static int renderedFrameCount => s_FrameCount;
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => s_Time - s_LevelLoadTime;
        public static double timeSinceLevelLoadAsDouble => s_Time - s_LevelLoadTime;
        public static bool inFixedTimeStep => s_InFixedTimeStep;
        /// <summary>
        /// captureFramerate and captureDeltaTime are stored, but Advance never reads them. In
        /// Unity, setting them makes each frame advance by a fixed step regardless of real time.
        /// </summary>
        public static int captureFramerate { get; set; }
        public static float captureDeltaTime { get; set; }

        internal static void Advance(float unscaledDelta)
        {
            if (unscaledDelta < 0f) unscaledDelta = 0f;
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_UnscaledTime += unscaledDelta;
            s_DeltaTime = Mathf.Min(unscaledDelta, maximumDeltaTime) * timeScale;
            s_Time += s_DeltaTime;
            s_TimeAsDouble += s_DeltaTime;
            s_SmoothDeltaTime = s_FrameCount == 1 ? s_DeltaTime : Mathf.Lerp(s_SmoothDeltaTime, s_DeltaTime, 0.2f);
        }

        internal static void BeginFixedStep()
        {
            s_FixedTime += fixedDeltaTime;
            s_FixedUnscaledTime += fixedDeltaTime;
            s_InFixedTimeStep = true;
        }

        internal static void EndFixedStep() { s_InFixedTimeStep = false; }

        internal static void SkipFixedTo(float t) { s_FixedTime = t; }

        internal static void MarkLevelLoad() { s_LevelLoadTime = s_Time; }
    }
}
