/*
 * Declares the Core006 test collection and tests the core helpers used by the jobs: typed reads
 * from deserialized JSON dictionaries, localised texts with replacement tokens and buckets,
 * layered configuration values, and coroutine-backed futures. The constructor puts a
 * MonoBehaviourEventsService on a new GameObject and a CoroutineService into ServiceLocator.
 * Dispose unregisters them in reverse order and resets EngineLoop. The future test relies on these
 * services being registered. Other tests use Localisation's static state directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Coroutines;
using GARRAREX.Utils.Extensions;
using JsonFx.Json;
using UnityEngine;
using Xunit;
using Localisation = Brivator.Localisation;

namespace Tests.Core006
{
    /// <summary>
    /// Classes tagged Core006 run one after another, because they share ServiceLocator.Instance,
    /// EngineLoop, Localisation's current language and Globals.CDN_URL_LIVE.
    /// </summary>
    [CollectionDefinition("Core006", DisableParallelization = true)]
    public class Core006Collection
    {
    }

    /// <summary>
    /// The rules of 006's core layers that the jobs rest on: reading server JSON with GetValidEntry,
    /// localised texts with replacements, configuration levels and typed reads, futures that settle.
    /// </summary>
    [Collection("Core006")]
    public class CoreLayerTests : IDisposable
    {
        /// <summary>
        /// The instance is kept so that Dispose can unregister this same object.
        /// </summary>
        private readonly MonoBehaviourEventsService m_Events;

        public CoreLayerTests()
        {
            EngineLoop.Reset();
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

        private enum eRole
        {
            Member,
            Admin
        }

        [Fact]
        public void GetValidEntryConvertsServerJsonAsTheCallersReadIt()
        {
            var data = (Dictionary<string, object>)JsonReader.Deserialize(
                "{\"count\": 3, \"big\": 5000000000, \"scale\": 2, \"ratio\": 0.5, \"id\": \"42\", \"role\": \"admin\"," +
                " \"tags\": [\"a\", \"b\"], \"rows\": [{\"n\": 1}, {\"n\": 2}], \"pos\": [1, 2.5, 3], \"size\": {\"x\": 4, \"y\": 5}," +
                " \"colour\": \"#FF000080\", \"empty\": [], \"none\": null, \"text\": \"abc\"}");

            // The JSON integer 3 is read as a float.
            Assert.True(data.GetValidEntry("count", out float count) && count == 3f);
            // 5000000000 is above int's maximum of 2147483647, so it only fits when it is read as
            // a long.
            Assert.True(data.GetValidEntry("big", out long big) && big == 5000000000L);
            Assert.True(data.GetValidEntry("ratio", out float ratio) && ratio == 0.5f);
            // The entry is the string "42", and the read still converts it to a long.
            Assert.True(data.GetValidEntry(key: "id", out long id) && id == 42L);
            // The lowercase "admin" still maps to eRole.Admin.
            Assert.True(data.GetValidEntry("role", out eRole role) && role == eRole.Admin);
            Assert.True(data.GetValidEntry("tags", out string[] tags));
            Assert.Equal(new[] { "a", "b" }, tags);
            Assert.True(data.GetValidEntry("rows", out Dictionary<string, object>[] rows));
            // Each row stays a dictionary, and n is compared with the int 2.
            Assert.Equal(2, rows[1]["n"]);
            // pos mixes integers and a fraction, and every element comes back as a float.
            Assert.True(data.GetValidFloatArray("pos", out float[] pos));
            Assert.Equal(new[] { 1f, 2.5f, 3f }, pos);
            // An empty JSON array gives true and a zero-length array, not a failure.
            Assert.True(data.GetValidEntry("empty", out int[] empty) && empty.Length == 0);

            Vector3 position = Vector3.zero;
            // The vector is passed by ref, so it is written only when the read succeeds.
            Assert.True(data.GetValidVector3("pos", ref position));
            Assert.Equal(new Vector3(1f, 2.5f, 3f), position);
            Assert.True(data.GetValidVector2("size", out Vector2 size));
            Assert.Equal(new Vector2(4f, 5f), size);
            Assert.True(data.GetValidEntry("colour", out Color colour));
            // The last pair, 80 hex, is alpha 128. The colour is compared as Color32 because
            // 128/255 is about 0.502 as a float.
            Assert.Equal(new Color32(255, 0, 0, 128), (Color32)colour);

            // Missing, null or unconvertible entries give the default and false, and leave a ref
            // vector as it was.
            Assert.False(data.GetValidEntry("missing", out int missing, defaultValue: 7));
            Assert.Equal(7, missing);
            Assert.False(data.GetValidEntry("none", out string none, "fallback"));
            Assert.Equal("fallback", none);
            // "abc" can't become an int, so the given default of -1 comes back.
            Assert.False(data.GetValidEntry("text", out int notNumber, -1));
            Assert.Equal(-1, notNumber);
            Vector3 kept = Vector3.one;
            // tags holds strings, so it gives no vector.
            Assert.False(data.GetValidVector3("tags", ref kept));
            Assert.Equal(Vector3.one, kept);
            // A key that is present but null still counts as not valid.
            Assert.False(data.HasValidKey("none"));
            Assert.Equal(3, data.GetTypedValueOrDefault("count", 0));
            // A missing key returns the default that was passed, here true.
            Assert.True(data.GetTypedValueOrDefault("absent", true));
        }

        [Fact]
        public void LocalisationFillsReplacementsAndFallsBackToTheKey()
        {
            Localisation.InitialLocalisation(Localisation.Language.English);
            // SetTexts loads a key-to-text JSON table directly, so this test needs no download.
            Localisation.SetTexts("{\"FeedDaysLeft\": \"<TIME> days left\", \"Chat_UserLeftGroup\": \"<USERNAME> left\", \"Banned\": \"Banned for <DAYS> days\"}");

            Assert.Equal("3 days left", LocalisationKeys.FeedDaysLeft.LocaliseWithReplacement("<TIME>", "3"));
            Assert.Equal("Ann left", Localisation.GetTextWithReplacements("Chat_UserLeftGroup", new KeyValuePair<string, string>("<USERNAME>", "Ann")));
            Assert.Equal("Ann left", "Chat_UserLeftGroup".LocaliseWithReplacement("<USERNAME>", "Ann"));

            // A replacement added to the table applies to every text until it is removed.
            Localisation.AddReplacement("<DAYS>", "2");
            Assert.Equal("Banned for 2 days", Localisation.GetText("Banned"));
            // Once the token is removed it stays in the text as literal characters.
            Localisation.RemoveReplacement("<DAYS>");
            Assert.Equal("Banned for <DAYS> days", Localisation.GetText("Banned"));

            // A key with no text comes back as itself; a bucket's texts come first until dropped.
            Assert.False(Localisation.IsKeyLocalised("NoSuchKey"));
            Assert.Equal("NoSuchKey", "NoSuchKey".Localise());
            // A bucket is stored under its name ("action_1"), and dropping that name brings the
            // key back to its own text.
            Localisation.AddLocalizationBucket("action_1", new Dictionary<string, string> { { "NoSuchKey", "from the server" } });
            Assert.Equal("from the server", Localisation.GetText("NoSuchKey"));
            Localisation.DropLocalizationBucket("action_1");
            Assert.Equal("NoSuchKey", Localisation.GetText("NoSuchKey"));
        }

        [Fact]
        public void ConfigurationReadsTheHighestLevelAndTypedEntries()
        {
            var configuration = new Configuration();
            var heard = new List<(string, Configuration.ValueOverrideLevel)>();
            // The listener records each (key, level) write to this one key.
            configuration.AddListener("main.cdn_environment", (key, level) => heard.Add((key, level)));

            Assert.True(configuration.LoadJson("{\"main.cdn_environment\": \"live\", \"main\": {\"web\": {\"port\": 5080}}, \"db.content\": null," +
                " \"PowerSaving\": {\"LimitFrameRate\": {\"enabled\": true, \"levels\": 3}}, \"Versions\": {\"News\": 4, \"presence\": false}}",
                Configuration.ValueOverrideLevel.REMOTE_GLOBAL_CONFIG));
            configuration.LoadLaunchParameters(new Dictionary<string, string> { { "main.cdn_environment", "custom" } });
            configuration.Override("main.cdn_environment", Configuration.ValueOverrideLevel.PRE_LOAD, "dev");

            // The launch parameter outranks the remote file; the lower PRE_LOAD value stays hidden.
            Assert.True(configuration.GetValue("main.cdn_environment", out string environment));
            Assert.Equal("custom", environment);
            // The three writes are the remote file, the launch parameter and the PRE_LOAD
            // override. The listener fires for all three, even the hidden PRE_LOAD write, and the
            // second is the launch parameter.
            Assert.Equal(3, heard.Count);
            Assert.Equal(Configuration.ValueOverrideLevel.LAUNCH_PARAMETERS, heard[1].Item2);

            // A dotted key no level holds is read through the nested objects; a remap reads another key.
            Assert.True(configuration.GetValue("main.web.port", out int port) && port == 5080);
            // After the remap, a read of db.port returns the value of main.web.port.
            configuration.Remap("db.port", "main.web.port");
            Assert.True(configuration.GetValue("db.port", out int remapped) && remapped == 5080);
            // A key stored with a null value counts as absent.
            Assert.False(configuration.HasValue("db.content"));

            // Typed reads go through JSON and the class's processor; an override replaces the cached read.
            Assert.True(configuration.GetValue("PowerSaving", out PowerSaving powerSaving));
            Assert.True(powerSaving.LimitFrameRate.Enabled);
            Assert.Equal(3, powerSaving.LimitFrameRate.Levels);
            // SchedulePush isn't in the JSON yet reads true, so that value comes from the Versions
            // type, not the file.
            Assert.True(configuration.GetValue("Versions", out Versions versions) && versions.News == 4 && !versions.presence && versions.SchedulePush);
            // The empty RESTRICTED override hides the remote section, so the typed read below
            // fails.
            configuration.Override("PowerSaving", Configuration.ValueOverrideLevel.RESTRICTED, new Dictionary<string, object>());
            Assert.False(configuration.GetValue("PowerSaving", out PowerSaving withoutSection));
            Assert.False(configuration.AffirmValue("Versions"));
        }

        /// <summary>
        /// Waits one frame, then resolves with "value " plus the argument; with 5 that gives "value
        /// 5".
        /// </summary>
        private static IEnumerator Resolve(UnityCoroutineTaskRetVal<string, int>.Context context)
        {
            yield return null;
            context.Resolve("value " + context.Arg);
        }

        /// <summary>
        /// The exception thrown inside the coroutine becomes the future's failure, keeping its
        /// message.
        /// </summary>
        private static IEnumerator Throw(UnityCoroutineTaskRetVal<string, int>.Context context)
        {
            yield return null;
            throw new InvalidOperationException("boom");
        }

        /// <summary>
        /// Ends without resolving, and the test expects this future to fail with an
        /// InvalidOperationException.
        /// </summary>
        private static IEnumerator Forget(UnityCoroutineTaskRetVal<string, int>.Context context)
        {
            yield return null;
        }

        [Fact]
        public void FuturesSettleOnceAndTheMonitorWaitsForThem()
        {
            Future<string> heard = null;
            // The third argument is a callback that receives the future when it settles; the test
            // checks it is the same instance.
            var resolving = new UnityCoroutineTaskRetVal<string, int>(Resolve, 5, f => heard = f);
            var throwing = new UnityCoroutineTaskRetVal<string, int>(Throw, 0);
            var forgetting = new UnityCoroutineTaskRetVal<string, int>(Forget, 0);
            bool monitored = false;
            // The monitor succeeds once all three futures have settled, including the two that
            // fail.
            Future monitor = FutureMonitor.WaitFor(Condition.CreateFutureCondition(resolving, throwing, forgetting), () => monitored = true);
            // The condition is never true, and with a limit of 0 the wait fails with a
            // TimeoutException.
            Future timeout = FutureMonitor.WaitFor(new Condition(() => false), (Action)null, 0L);

            // Begin only starts the coroutines; they advance as RunUntil pumps engine frames.
            resolving.Begin();
            throwing.Begin();
            forgetting.Begin();
            Assert.True(EngineLoop.RunUntil(() => monitor.IsDone, 20, 0f));

            Assert.True(resolving.IsSuccess);
            Assert.Equal("value 5", resolving.Get());
            Assert.Same(resolving, heard);
            Assert.True(throwing.IsFailure);
            Assert.Equal("boom", throwing.GetFailure().Message);
            Assert.True(forgetting.IsFailure);
            Assert.IsType<InvalidOperationException>(forgetting.GetFailure());
            Assert.True(monitor.IsSuccess && monitored);
            Assert.True(timeout.IsFailure);
            Assert.IsType<TimeoutException>(timeout.GetFailure());

            // A settled future keeps its first result.
            resolving.Resolve("later");
            // Cancelling a settled future also returns false.
            Assert.False(resolving.AttemptCancel());
            Assert.Equal("value 5", resolving.Get());
        }
    }
}
