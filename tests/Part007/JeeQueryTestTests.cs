/*
 * Drives the JeeQueryTest screen through the engine loop and checks what it logs. RunScreen builds
 * the screen, sets its private input JSON and test-command file by reflection, collects log
 * messages while one frame draws and the next runs the click, then unhooks the collector.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests.Part007
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, which matters because they all share
    /// the static EngineLoop.
    /// </summary>
    [Collection("Engine")]
    public class JeeQueryTestTests
    {
        static TextAsset Resource(string name)
        {
            using (var r = new StreamReader(typeof(JeeQueryTest).Assembly.GetManifestResourceStream(name)))
            {
                return new TextAsset(r.ReadToEnd());
            }
        }

        static List<string> RunScreen(TextAsset input, TextAsset tests)
        {
            EngineLoop.Reset();
            var screen = new GameObject("JeeQueryTest").AddComponent<JeeQueryTest>();
            // Single throws if either private field is renamed or missing, so these names must
            // match the component's fields exactly.
            FieldInfo[] fields = typeof(JeeQueryTest).GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            fields.Single(f => f.Name == "m_InputJson").SetValue(screen, input);
            fields.Single(f => f.Name == "m_TestCommandFile").SetValue(screen, tests);
            var log = new List<string>();
            Application.LogCallback collect = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += collect;
            try
            {
                // The first frame draws the IMGUI button so Click can find it; the click only acts
                // on the next frame, hence the second Frame call.
                EngineLoop.Frame(0.02f);
                Assert.Equal("clicked IMGUI \"RUN GOJEE TESTS\" (on the next frame)", PlayerScreen.Click("RUN GOJEE TESTS"));
                EngineLoop.Frame(0.02f);
            }
            finally
            {
                // Unhooked in finally so a failing assert leaves no collector attached for later
                // tests.
                Application.logMessageReceived -= collect;
            }
            return log;
        }

        [Fact]
        public void Q1_ClickingRunLogsEachShippedTestAsPassed()
        {
            List<string> log = RunScreen(Resource("JeeQueryInput.json"), Resource("JeeQueryTests.json"));
            Assert.Equal(10, log.Count(l => l.Contains(" PASSED ")));
            Assert.Contains("<color=cyan>TEST 6 PASSED", log.Single(l => l.Contains("TEST 6 PASSED")));
            Assert.EndsWith("Result: {\"name\":\"Bob\",\"age\":29}</color>", log.Single(l => l.Contains("TEST 6 PASSED")));
        }

        [Fact]
        public void WrongOrNonStringExpectationsFailAndAnEmptyListLogsNothing()
        {
            var input = new TextAsset("{\"a\":{\"b\":[1,2]}}");
            // Test 0 expects the string "3" but gets 2; test 1 expects the number 1, which logs as
            // an empty expectation and fails even though the value is 1.
            List<string> log = RunScreen(input, new TextAsset("{\"tests\":[{\"exp\":\".a.b[1]\",\"result\":\"3\"},{\"exp\":\".a.b[0]\",\"result\":1}]}"));
            Assert.Contains(log, l => l.Contains("TEST 0 FAILED") && l.EndsWith("Expected: 3, Got: 2.</color>"));
            Assert.Contains(log, l => l.Contains("TEST 1 FAILED") && l.EndsWith("Expected: , Got: 1.</color>"));

            Assert.Empty(RunScreen(input, new TextAsset("{\"tests\":[]}")));
        }
    }
}
