// Stand-in for UniTask (Cysharp.Threading.Tasks): the player-loop runner. Every continuation that must resume
// on the player loop is queued here; the engine's player loop (or a test) runs each timing once per frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Cysharp.Threading.Tasks
{
    public static class PlayerLoopHelper
    {
        private static readonly object s_Lock = new object();
        private static readonly List<Func<bool>>[] s_Actions = CreateLists();
        private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static int s_MainThreadId = Thread.CurrentThread.ManagedThreadId;

        /// <summary>Milliseconds on a monotonic clock.</summary>
        internal static long Now => s_Clock.ElapsedMilliseconds;

        public static int MainThreadId => s_MainThreadId;

        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == s_MainThreadId;

        private static List<Func<bool>>[] CreateLists()
        {
            var lists = new List<Func<bool>>[Enum.GetValues(typeof(PlayerLoopTiming)).Length];
            for (int i = 0; i < lists.Length; ++i)
            {
                lists[i] = new List<Func<bool>>();
            }
            return lists;
        }

        /// <summary>The thread that runs the loop counts as the main thread.</summary>
        public static void SetMainThread()
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>Queues an action that runs each frame at the timing until it returns false.</summary>
        public static void AddAction(PlayerLoopTiming timing, Func<bool> action)
        {
            lock (s_Lock)
            {
                s_Actions[(int)timing].Add(action);
            }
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

        /// <summary>
        /// Runs the actions queued for the timing; the player loop calls this once per frame for each timing.
        /// Actions queued while it runs wait for the next call.
        /// </summary>
        public static void Run(PlayerLoopTiming timing)
        {
            List<Func<bool>> list = s_Actions[(int)timing];
            Func<bool>[] current;
            lock (s_Lock)
            {
                current = list.ToArray();
                list.Clear();
            }

            var keep = new List<Func<bool>>();
            foreach (Func<bool> action in current)
            {
                bool again;
                try
                {
                    again = action();
                }
                catch (Exception exception)
                {
                    UniTaskScheduler.PublishUnobservedTaskException(exception);
                    again = false;
                }
                if (again)
                {
                    keep.Add(action);
                }
            }

            if (keep.Count > 0)
            {
                lock (s_Lock)
                {
                    list.InsertRange(0, keep);
                }
            }
        }

        /// <summary>Runs every timing once, in player-loop order: one frame.</summary>
        public static void RunFrame()
        {
            foreach (PlayerLoopTiming timing in Enum.GetValues(typeof(PlayerLoopTiming)))
            {
                Run(timing);
            }
        }
    }
}
