// Stand-in for UniTask (Cysharp.Threading.Tasks): the player-loop hook. Every continuation that must resume on the
// player loop is queued here, as a runner of the engine stand-in's loop (UnityEngine.EngineLoop) in the phase of its
// PlayerLoopTiming.
using System;
using System.Diagnostics;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public static class PlayerLoopHelper
    {
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        /// <summary>Milliseconds on a monotonic clock.</summary>
        internal static long Now => s_Clock.ElapsedMilliseconds;

        public static int MainThreadId => EngineLoop.MainThreadId;

        /// <summary>True on the thread that runs the player loop.</summary>
        public static bool IsMainThread => EngineLoop.IsMainThread;

        /// <summary>Runs the action each frame at the timing until it returns false.</summary>
        public static void AddAction(PlayerLoopTiming timing, Func<bool> action)
        {
            EngineLoop.AddRunner(ToPhase(timing), action);
        }

        /// <summary>Runs the continuation once, at the next run of the timing.</summary>
        public static void Post(PlayerLoopTiming timing, Action continuation)
        {
            AddAction(timing, () =>
            {
                continuation();
                return false;
            });
        }

        private static LoopPhase ToPhase(PlayerLoopTiming timing)
        {
            switch (timing)
            {
                case PlayerLoopTiming.Initialization:
                case PlayerLoopTiming.LastInitialization:
                case PlayerLoopTiming.EarlyUpdate:
                case PlayerLoopTiming.LastEarlyUpdate:
                    return LoopPhase.Initialization;
                case PlayerLoopTiming.FixedUpdate:
                case PlayerLoopTiming.LastFixedUpdate:
                    return LoopPhase.FixedUpdate;
                case PlayerLoopTiming.PreLateUpdate:
                case PlayerLoopTiming.LastPreLateUpdate:
                case PlayerLoopTiming.PostLateUpdate:
                    return LoopPhase.LateUpdate;
                case PlayerLoopTiming.LastPostLateUpdate:
                    return LoopPhase.EndOfFrame;
                default:
                    return LoopPhase.Update;
            }
        }
    }
}
