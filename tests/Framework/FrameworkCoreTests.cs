/*
 * Exercises the engine's state machine, telemetry, expression evaluator, RAM cache, hashes, object
 * pool, tree walks and bit helpers through their public calls. The state and telemetry facts touch
 * process-wide state: the service locator's broadcaster, TelemetrySystem's named metrics and
 * setup, and the frames pumped through UnityEngine.EngineLoop. For that reason the class joins the
 * Framework collection, and the facts that register a broadcaster or reconfigure telemetry undo it
 * in a finally block. The two nested State types write every lifecycle hook into one shared static
 * list, which the lifecycle fact clears first and then compares in order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GARRAREX;
using GARRAREX.Caching.V2;
using GARRAREX.Expressions;
using GARRAREX.Tech.ObjectPooling;
using GARRAREX.Tech.Tree;
using GARRAREX.Tech.Utils;
using GARRAREX.Telemetry;
using GARRAREX.Telemetry.Reporters;
using GARRAREX.Utils;
using GARRAREX.Utils.Hashing;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Jobs F4 (RAM tier), F7, F8, F9 and F12 of part 003, through its own classes.
    /// </summary>
    [Collection("Framework")]
    public class FrameworkCoreTests
    {
        private sealed class TrackedState : State
        {
            /// <summary>
            /// Static, so both nested state types append to one ordered log; it outlives each test,
            /// hence the Clear before use.
            /// </summary>
            public static readonly List<string> Calls = new List<string>();

            protected override void OnEnter() => Calls.Add(GetType().Name + ".Enter");
            protected override void OnExit() => Calls.Add(GetType().Name + ".Exit");
            protected override void OnSuspend() => Calls.Add(GetType().Name + ".Suspend");
            protected override void OnResume() => Calls.Add(GetType().Name + ".Resume");
            protected override void OnReset() => Calls.Add(GetType().Name + ".Reset");
            protected override void ActiveUpdate() => Calls.Add(GetType().Name + ".Update");
        }

        private sealed class OtherState : State
        {
            /// <summary>
            /// Writes into TrackedState's list so the hooks of the two states interleave in one
            /// sequence; in this test it is only ever the top state, so it needs no Suspend, Resume
            /// or Reset hooks.
            /// </summary>
            protected override void OnEnter() => TrackedState.Calls.Add("OtherState.Enter");
            protected override void OnExit() => TrackedState.Calls.Add("OtherState.Exit");
            protected override void ActiveUpdate() => TrackedState.Calls.Add("OtherState.Update");
        }

        [Fact]
        public void F07_StateLifecycleRunsOnTheStackAndBroadcasts()
        {
            var broadcaster = new Broadcaster();
            // Registered in the locator so that the push and pop events the asserts below expect
            // arrive at these handlers.
            ServiceLocator.Instance.RegisterInstance(broadcaster);
            var sent = new List<string>();
            broadcaster.Register((e, data, _) => sent.Add("push " + data["state_name"]), BroadcastEvent.StatePushed);
            broadcaster.Register((e, data, _) => sent.Add("pop " + data["state_name"]), BroadcastEvent.StatePopped);
            TrackedState.Calls.Clear();
            try
            {
                var machine = new StateMachine();
                TrackedState first = machine.Push<TrackedState>();
                machine.Push<OtherState>();
                // Only the top state gets ActiveUpdate: the log gains OtherState.Update and no
                // TrackedState.Update, while the covered state reads Suspended.
                machine.Update();
                Assert.Equal(State.InternalState.Suspended, first.Internal);

                // A unique state already on the stack is reset in place, the states above it popped.
                Assert.Same(first, machine.Push<TrackedState>());
                // After the reset the tracked state is on top again, so this update logs
                // TrackedState.Update.
                machine.Update();
                // Terminate exits the remaining state, which adds TrackedState.Exit and the last
                // pop broadcast and leaves its internal state at None.
                machine.Terminate();

                Assert.Equal(new[]
                {
                    "TrackedState.Enter", "TrackedState.Suspend", "OtherState.Enter", "OtherState.Update",
                    "OtherState.Exit", "TrackedState.Resume", "TrackedState.Reset", "TrackedState.Update", "TrackedState.Exit"
                }, TrackedState.Calls);
                // Only two pushes are broadcast: re-pushing the unique state resets it in place
                // and sends no push, while popping OtherState on the way still sends a pop.
                Assert.Equal(new[] { "push TrackedState", "push OtherState", "pop OtherState", "pop TrackedState" }, sent);
                Assert.Equal(State.InternalState.None, first.Internal);
            }
            finally
            {
                // Removes the broadcaster so that later facts in the collection do not reach this
                // test's handlers.
                ServiceLocator.Instance.UnregisterInstance<Broadcaster>();
            }
        }

        [Fact]
        public void F08_TelemetryCountsAndReportsEnabledMetrics()
        {
            // Metrics are looked up by name, and asking again for the same name hands back the
            // same instance, as checked below.
            Counter counter = TelemetrySystem.Counter("Tests.F08.Counter");
            Gauge gauge = TelemetrySystem.Gauge("Tests.F08.Gauge");
            Timeline timeline = TelemetrySystem.Timeline("Tests.F08.Timeline");
            // Increments add up: 3 + 2 gives the single value 5 reported for the counter.
            counter.Increment(3);
            counter.Increment(2);
            gauge.Update(42);
            // Disposing the scoped event records it on the timeline, so together with the plotted
            // one the timeline holds two events.
            using (timeline.NewEvent("load"))
            {
            }
            // An event plotted from 1000 to 1250 is reported with value 250, its end minus its
            // start.
            timeline.PlotEvent("plotted", 1000, 1250, -1, new Timeline.Attribute("url", "x"));
            Assert.Same(counter, TelemetrySystem.Counter("Tests.F08.Counter"));

            var metrics = new Dictionary<MetricKey, Metric>
            {
                { new MetricKey("Tests.F08.Counter", "counter"), counter },
                { new MetricKey("Tests.F08.Gauge", "gauge"), gauge },
                { new MetricKey("Tests.F08.Timeline", "timeline"), timeline }
            };
            Dictionary<string, object> submitted = null;
            // The reporter hands its data to the callback later, not inside Report, so the loop
            // below pumps up to three engine frames until the callback has run.
            new WarehouseReporter(data => submitted = data).Report(metrics);
            for (int i = 0; i < 3 && submitted == null; ++i)
            {
                UnityEngine.EngineLoop.Frame(0f);
            }

            // Rows come in the order the asserts expect: counter, gauge, then timeline. Counters
            // and gauges carry their values as a long array under payload, and the timeline
            // carries a list of event dictionaries.
            var rows = (List<Dictionary<string, object>>)submitted["data"];
            Assert.Equal(new[] { 5L }, (long[])((Dictionary<string, object>)rows[0]["payload"])["values"]);
            Assert.Equal(new[] { 42L }, (long[])((Dictionary<string, object>)rows[1]["payload"])["values"]);
            var events = (List<IDictionary<string, object>>)rows[2]["payload"];
            Assert.Equal(2, events.Count);
            Assert.Contains(events, e => (string)e["category"] == "plotted" && (long)e["value"] == 250L);
            // Reporting took the timeline's events, so nothing is left to take.
            Assert.Empty(timeline.Take());
        }

        private sealed class RecordingReporter : IReporter
        {
            /// <summary>
            /// Holds the counter's value at each report, recorded only while the counter is
            /// enabled, so the list stays empty until setup has enabled it and a report has run.
            /// </summary>
            public readonly List<long> Counts = new List<long>();

            public override void Report(IDictionary<MetricKey, Metric> lMetricCollection)
            {
                foreach (KeyValuePair<MetricKey, Metric> pair in lMetricCollection)
                {
                    if (pair.Key.MeasurementName == "Tests.F08b.Kept" && pair.Value.IsEnabled())
                    {
                        Counts.Add(((Counter)pair.Value).GetValue());
                    }
                }
            }
        }

        [Fact]
        public void F08_SetupFiltersMetricsAndSchedulesTheReporter()
        {
            Counter kept = TelemetrySystem.Counter("Tests.F08b.Kept");
            Gauge otherType = TelemetrySystem.Gauge("Tests.F08b.Gauge");
            Counter otherName = TelemetrySystem.Counter("Elsewhere.F08b");
            var reporter = new RecordingReporter();
            TelemetrySystem.RegisterCustomReporterFactory("recording", _ => reporter);
            try
            {
                // Setup enables only the metrics whose name matches the wildcard filter and whose
                // type is in filter_types, and it schedules the reporter built by the "recording"
                // factory at the given interval. Of the three metrics, only the kept counter
                // passes both filters: the gauge fails the type filter and the other counter fails
                // the name filter.
                TelemetrySystem.Setup(new Dictionary<string, object>
                {
                    { "enabled", true }, { "filters", new[] { "Tests.F08b.*" } }, { "filter_types", new[] { "counter" } },
                    { "reporter", new Dictionary<string, object> { { "type", "recording" }, { "interval", 0.05f } } }
                });
                Assert.True(kept.IsEnabled());
                Assert.False(otherType.IsEnabled());
                Assert.False(otherName.IsEnabled());

                kept.Increment(4);
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // The reporter runs from scheduled engine frames, so frames are pumped with short
                // sleeps until the interval has passed and a report has arrived, giving up after
                // five seconds; if none came, Counts[0] throws.
                while (reporter.Counts.Count == 0 && clock.ElapsedMilliseconds < 5000)
                {
                    UnityEngine.EngineLoop.Frame(0f);
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Equal(4, reporter.Counts[0]);
            }
            finally
            {
                // Restores an unfiltered, enabled setup and clears the engine loop's scheduled
                // work, so neither the recording reporter nor the filters carry over to later
                // facts.
                TelemetrySystem.Setup(new Dictionary<string, object> { { "enabled", true } });
                UnityEngine.EngineLoop.Reset();
            }
        }

        [Fact]
        public void F09_ExpressionEvaluatesOverADictionary()
        {
            var data = new Dictionary<string, object> { { "status", "manager" }, { "age", 28 }, { "name", "Ann" } };
            // Both sides of the and hold: the status matches and age 28 is above 20, so the or is
            // true without the name test.
            Assert.Equal(true, new Expression("status = 'manager' and (age > 20 or name = 'John')").Evaluate(data));
            // age >= 28 is true, so its not is false; the name equals the stored one, so the other
            // side of the or is false too.
            Assert.Equal(false, new Expression("not (age >= 28) or name != 'Ann'").Evaluate(data));
            // Multiplication and division bind tighter, and integer results come back as long: 1 -
            // 2 + 12 - 2 = 9.
            Assert.Equal(9L, new Expression("1 - 2 + 3 * 4 - 4 / 2").Evaluate(data));
            // A minus right after an operator is unary: 2 * (-2) = -4.
            Assert.Equal(-4L, new Expression("2*-2").Evaluate(data));
            // Powers group from the right and give a double: 3^2 = 9, then 2^9 = 512, where
            // grouping from the left would give 64.
            Assert.Equal(512.0, new Expression("2^3^2").Evaluate(data));
            // Parsing happens in the constructor, so an unclosed parenthesis throws there, before
            // any evaluation.
            Assert.Throws<FormatException>(() => new Expression("(1 + 2"));

            // Function calls go to InvokeFunction, which receives the name, the argument
            // expressions and the context and evaluates the arguments itself; any name other than
            // max gives null.
            var context = new EvaluationContext
            {
                InvokeFunction = (name, args, ctx) => name == "max" ? Math.Max((int)args[0].Evaluate(ctx), (int)args[1].Evaluate(ctx)) : null
            };
            Assert.Equal(7, new Expression("max(3, 7)").Evaluate(context));
        }

        [Fact]
        public void F04_RamCacheEvictsLeastRecentlyUsedAndExpires()
        {
            // With room for 25 bytes, two 10-byte entries fit (20 bytes) and a third (30 bytes)
            // does not, which forces one eviction.
            var cache = new RAMCache(new CacheOptions { m_CapcityInBytes = 25 });
            var write = ICache.WriteOptions.Default();
            var read = ICache.ReadOptions.Default().SetMode(ICache.ReadMode.DATA);
            cache.Write(1, write, new byte[10]);
            cache.Write(2, write, new byte[10]);
            // Reading entry 1 makes it the most recently used, which leaves entry 2 as the least
            // recent.
            Assert.Equal(ICache.StatusCode.OK, cache.Read(1, read).Status);
            cache.Write(3, write, new byte[10]);

            // Writing entry 3 evicted entry 2, the least recently used, while entry 1 keeps its 10
            // bytes.
            Assert.Equal(ICache.StatusCode.NOT_FOUND, cache.Read(2, read).Status);
            Assert.Equal(10, cache.Read(1, read).Data.Length);
            Assert.Equal(ICache.StatusCode.OK, cache.Read(3, read).Status);

            // The expiration lies just before now, so the entry reads as EXPIRED unless the read
            // is told to ignore expiration.
            cache.Write(4, write.SetExpiration(UnixTime.Now() - 1), new byte[1]);
            Assert.Equal(ICache.StatusCode.EXPIRED, cache.Read(4, read).Status);
            Assert.Equal(ICache.StatusCode.OK, cache.Read(4, read.SetUseExpiration(false)).Status);
            // A read that expects a CRC the stored data does not have reports CRC_FAILED, even
            // though entry 3 is present.
            Assert.Equal(ICache.StatusCode.CRC_FAILED, cache.Read(3, ICache.ReadOptions.Default().SetCRC(123)).Status);
        }

        [Fact]
        public void F04_Crc32AndMurmur3AreTheStandardOnes()
        {
            // The ASCII digits 1 to 9 give the well-known CRC-32 check value, and empty input
            // gives 0.
            Assert.Equal(0xCBF43926u, Crc32.Compute(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(0u, Crc32.Compute(new byte[0]));
            Assert.Equal(0x248BFA47u, Murmur3.Hash("hello"));
            Assert.Equal(0u, Murmur3.Hash(""));
        }

        [Fact]
        public void F12_PoolsTreesAndBits()
        {
            int created = 0;
            var destroyed = new List<int>();
            // Each created array is one element longer than the one before, so its length tells
            // which creation made it.
            var pool = new ObjectPool<int[]>(new PoolObjectHandler<int[]>
            {
                CreateEvent = () => new int[++created],
                DestroyEvent = a => destroyed.Add(a.Length)
            });
            int[] a = pool.PopOrCreate();
            pool.Push(a);
            // The pushed array comes back from the pool, so the create callback has run only once.
            Assert.Same(a, pool.PopOrCreate());
            Assert.Equal(1, created);
            // The pool is empty now, so this call creates a second array, of length 2; both arrays
            // are out, which gives ActiveCount 2.
            pool.PopOrCreate();
            Assert.Equal(2, pool.ActiveCount);

            var root = new TreeNode<string>("root");
            var left = new TreeNode<string>("left");
            root.AddChild(left);
            root.AddChild(new TreeNode<string>("right"));
            left.AddChild(new TreeNode<string>("leaf"));
            // The breadth-first walk goes level by level; the depth-first walk yields each node
            // after its children, so the leaf comes first and the root last.
            Assert.Equal(new[] { "root", "left", "right", "leaf" }, Walk(root.GetBfsEnumerator()));
            Assert.Equal(new[] { "leaf", "left", "right", "root" }, Walk(root.GetDfsEnumerator()));

            // Bit indices count from 0 at the lowest bit: setting bit 1 of 0b1000 gives 0b1010,
            // and clearing bit 2 of 0b0100 gives 0.
            Assert.Equal(0b1010, BitwiseUtil.SetBit(0b1000, 1, true));
            Assert.True(BitwiseUtil.IsBit1(0b0100, 2));
            Assert.Equal(0, BitwiseUtil.SetBitTo0(0b0100, 2));
        }

        /// <summary>
        /// Drains an enumerator into a list of node values, in the order the enumerator yields
        /// them.
        /// </summary>
        private static List<string> Walk(IEnumerator<TreeNode<string>> walk)
        {
            var names = new List<string>();
            while (walk.MoveNext())
            {
                names.Add(walk.Current.Value);
            }
            return names;
        }
    }
}
