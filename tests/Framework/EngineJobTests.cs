/*
 * Checks coroutine tasks, the update-loop and coroutine services, a fault-injecting cache wrapper,
 * and geometry and swizzle helpers, all driven by EngineLoop frames. The constructor resets the
 * loop and registers a MonoBehaviourEventsService and a CoroutineService with the service locator.
 * Dispose unregisters both and resets again, so each test starts with an empty loop. CountTo and
 * Throw are coroutine bodies for UnityCoroutineTask, and Forever calls its step once per frame
 * until it is stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Caching.V2;
using GARRAREX.Coroutines;
using GARRAREX.Geometry;
using GARRAREX.Utils.Swizzles;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Jobs F3 (cache faults), F6 and F11 of part 003, on the engine stand-in's player loop.
    /// </summary>
    [Collection("Framework")]
    public class EngineJobTests : IDisposable
    {
        /// <summary>
        /// Counts OnUpdate calls, so a test can see how often a subscribed listener is ticked.
        /// </summary>
        private sealed class UpdateCounter : IOnUpdateListener
        {
            public int Updates;

            public void OnUpdate() => ++Updates;
        }

        private readonly MonoBehaviourEventsService m_Events;

        public EngineJobTests()
        {
            EngineLoop.Reset();
            // The events service is a component on a new GameObject and is registered as a service
            // instance.
            m_Events = new GameObject("events").AddComponent<MonoBehaviourEventsService>();
            ServiceLocator.Instance.RegisterInstance(m_Events);
            ServiceLocator.Instance.RegisterInstance(new CoroutineService());
        }

        public void Dispose()
        {
            ServiceLocator.Instance.UnregisterInstance<CoroutineService>();
            ServiceLocator.Instance.UnregisterInstance(m_Events);
            EngineLoop.Reset();
        }

        private static IEnumerator CountTo(UnityCoroutineTask<int, List<int>>.Context context)
        {
            // Arg1 is the count and Arg2 the list that collects numbers, one per frame. With a
            // count of 3, Complete runs on the fourth resumption.
            for (int i = 1; i <= context.Arg1; ++i)
            {
                context.Arg2.Add(i);
                yield return null;
            }
            context.Complete();
        }

        private static IEnumerator Throw(UnityCoroutineTask<int, int>.Context context)
        {
            yield return null;
            // Throws after one frame. The task is expected to end as a failure carrying this
            // exception's message.
            throw new InvalidOperationException("boom");
        }

        [Fact]
        public void F06_CoroutineTasksRunFrameByFrameAndRejectOnThrow()
        {
            var counted = new List<int>();
            Future done = null;
            // The callback receives the finished future, and Assert.Same later shows it is the
            // task itself.
            var task = new UnityCoroutineTask<int, List<int>>(CountTo, 3, counted, f => done = f);
            task.Begin();
            // Two frames are too few for three steps plus completion, and five frames in total are
            // enough.
            EngineLoop.Frames(2, 0f);
            Assert.False(task.IsDone);
            EngineLoop.Frames(3, 0f);
            Assert.True(task.IsSuccess);
            Assert.Same(task, done);
            Assert.Equal(new[] { 1, 2, 3 }, counted);

            var failing = new UnityCoroutineTask<int, int>(Throw, 0, 0);
            failing.Begin();
            EngineLoop.Frames(3, 0f);
            Assert.True(failing.IsFailure);
            Assert.Equal("boom", failing.GetFailure().Message);
        }

        [Fact]
        public void F06_ServicesTickListenersAndStopRoutines()
        {
            var counter = new UpdateCounter();
            m_Events.SubscribeToUpdateLoop(counter);
            // Subscribing the same listener twice still gives one update per frame, so three
            // frames give three updates.
            m_Events.SubscribeToUpdateLoop(counter);
            EngineLoop.Frames(3, 0f);
            Assert.Equal(3, counter.Updates);
            m_Events.UnsubscribeFromUpdateLoop(counter);
            EngineLoop.Frames(1, 0f);
            Assert.Equal(3, counter.Updates);

            int steps = 0;
            Routine routine = CoroutineService.StartCoroutine(Forever(() => ++steps));
            EngineLoop.Frames(3, 0f);
            Assert.True(routine.IsRunning);
            // Stops the routine and sets the variable to null.
            CoroutineService.StopAndClear(ref routine);
            // A snapshot taken after the stop, which further frames must leave unchanged.
            int stopped = steps;
            EngineLoop.Frames(3, 0f);
            Assert.Null(routine);
            Assert.Equal(stopped, steps);
        }

        private static IEnumerator Forever(Action step)
        {
            while (true)
            {
                step();
                yield return null;
            }
        }

        [Fact]
        public void F03_FuzzyCacheFailsEachEntryAtMostOnce()
        {
            // A fixed seed makes the injected faults repeat across runs.
            UnityEngine.Random.InitState(7);
            var cache = new FuzzyCache(new RAMCache());
            var read = ICache.ReadOptions.Default();
            var seen = new HashSet<ICache.StatusCode>();
            for (uint hash = 1; hash <= 40; ++hash)
            {
                // Whatever status the write reports, the next read of the same hash must be OK.
                // seen collects only the write statuses.
                seen.Add(cache.Write(hash, ICache.WriteOptions.Default(), new byte[] { 1 }));
                Assert.Equal(ICache.StatusCode.OK, cache.Read(hash, read).Status);
            }
            // Every write status must be one of these four codes.
            Assert.Subset(new HashSet<ICache.StatusCode> { ICache.StatusCode.OK, ICache.StatusCode.IO_EXCEPTION, ICache.StatusCode.EXPIRED, ICache.StatusCode.NOT_FOUND }, seen);
        }

        [Fact]
        public void F11_PolygonsManifoldEdgesAndSwizzles()
        {
            // The interior point (1,1) is dropped, leaving the four corners as the hull.
            Polygon square = Geometry2d.ConvexHullPolygon(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(1, 1) });
            Assert.Equal(4, square.vertices.Length);
            Assert.True(square.Contains(new Vector2(1, 1.5f)));
            Assert.False(square.Contains(new Vector2(3, 1)));
            Polygon small = Geometry2d.ConvexHullPolygon(new[] { new Vector2(0.5f, 0.5f), new Vector2(1, 0.5f), new Vector2(1, 1) });
            // Containment also works for a whole polygon whose vertices all lie inside.
            Assert.True(square.Contains(small));
            // The two diagonals of the square cross at (1,1).
            Assert.True(Geometry2d.LineIntersectsLine(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));

            // Two triangles sharing the diagonal of a quad: the four outer edges have one face.
            Edge[] manifold = Geometry3d.GetManifoldEdges(4, new[] { 0, 1, 2, 0, 2, 3 });
            Assert.Equal(4, manifold.Length);
            // Edges with only one face are expected to repeat the same index in iFace1 and iFace2.
            Assert.All(manifold, e => Assert.Equal(e.iFace1, e.iFace2));

            // zyx reverses the components of each vector in the list.
            List<Vector3> swizzled = Swizzle.zyx(new List<Vector3> { new Vector3(1, 2, 3) });
            Assert.Equal(new Vector3(3, 2, 1), swizzled[0]);
            // w1y takes w, the literal 1, and y, so (1,2,3,4) gives (4,1,2).
            Assert.Equal(new Vector3(4, 1, 2), new Vector4(1, 2, 3, 4).w1y());
        }
    }
}
