/*
 * Exercises the disk, app and layered cache tiers inside a throwaway root folder. The constructor
 * points Application.root at a fresh temp folder, and Dispose restores the old root and deletes
 * that folder. The first test writes through one V2 disk cache and reads through new instances
 * with the same name, covering tag mismatches, unknown keys and a corrupted file, then writes
 * through the V1 facade. The second copies a V1 disk tier's files under the data path and reads
 * them through a shared, promoting multi-tier stack. Await drives the engine loop until a future
 * settles.
 */
using System;
using System.IO;
using System.Text;
using GARRAREX.Async;
using GARRAREX.Containers;
using GARRAREX.Utils.Hashing;
using UnityEngine;
using Xunit;
using V1 = GARRAREX.Caching.V1;
using V2 = GARRAREX.Caching.V2;

namespace Tests.Framework
{
    /// <summary>
    /// Job F4 of part 003: the disk tiers with their manifests, the read-only app tier and the
    /// multi-tier stack, in a temporary folder.
    /// </summary>
    [Collection("Framework")]
    public class CacheTests : IDisposable
    {
        /// <summary>
        /// Captured at construction so Dispose can restore the global root. The Collection
        /// attribute stops xunit from running this class in parallel with others in "Framework",
        /// which matters because the root is global.
        /// </summary>
        private readonly string m_OldRoot = Application.root;
        /// <summary>
        /// xunit creates a new instance per test, and the "N" Guid format (32 hex digits, no
        /// dashes) gives each instance its own folder.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "f04-" + Guid.NewGuid().ToString("N"));

        public CacheTests()
        {
            // Every later read of Application.root in this instance sees the temp folder until
            // Dispose runs.
            Application.root = m_Root;
        }

        public void Dispose()
        {
            Application.root = m_OldRoot;
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Runs the engine loop until the future reports done, then asserts success before Get, so
        /// a stalled or failed future fails the test instead of returning a value.
        /// </summary>
        private static T Await<T>(Future<T> future)
        {
            EngineLoop.RunUntil(() => future.IsDone, 10, 0f);
            Assert.True(future.IsSuccess);
            return future.Get();
        }

        [Fact]
        public void F04_DiskCacheKeepsEntriesAcrossInstancesAndChecksThem()
        {
            byte[] body = Encoding.ASCII.GetBytes("cached body");
            // The ETag keeps its literal quotes, as in an HTTP header, and the CRC is taken over
            // the exact bytes being written.
            var write = V2.ICache.WriteOptions.Default().SetKey("a").SetCRC32(Crc32.Compute(body)).SetETag("\"e1\"");
            // Reads look entries up by this hash of the same string that SetKey received.
            uint hash = V2.ICache.StringHashFunction("a");
            // Writing through a temporary instance and reading through a new one shows that the
            // entry and its metadata persist on disk, not in the writing object.
            Assert.Equal(V2.ICache.StatusCode.OK, new V2.HDDCache("tier").Write(hash, write, body));

            var reopened = new V2.HDDCache("tier");
            // Builds new options for each call, so a tag set for one read is not carried into
            // later reads.
            V2.ICache.ReadOptions Read() => V2.ICache.ReadOptions.Default().SetMode(V2.ICache.ReadMode.DATA);
            V2.ICache.ReadResult result = reopened.Read(hash, Read());
            Assert.Equal(V2.ICache.StatusCode.OK, result.Status);
            Assert.Equal(body, result.Data);
            // A tag that differs from the stored one returns INCORRECT_VERSION instead of data.
            Assert.Equal(V2.ICache.StatusCode.INCORRECT_VERSION, reopened.Read(hash, Read().SetETag("\"e2\"")).Status);
            Assert.Equal(V2.ICache.StatusCode.NOT_FOUND, reopened.Read(V2.ICache.StringHashFunction("b"), Read()).Status);

            // A file that no longer matches its stored CRC fails the read and is dropped.
            File.WriteAllBytes(Path.Combine(reopened.CachePath, hash.ToString("X")), new byte[] { 1, 2 });
            // The file name is the hash in uppercase hex without padding, for example 0x1A2B gives
            // "1A2B". Two bytes replace the body, so the stored CRC no longer matches.
            Assert.Equal(V2.ICache.StatusCode.CRC_FAILED, reopened.Read(hash, Read()).Status);
            // A new instance confirms that the dropped entry is gone from disk, not only from the
            // reopened object.
            Assert.Equal(V2.ICache.StatusCode.NOT_FOUND, new V2.HDDCache("tier").Read(hash, Read()).Status);

            // Through the V1 facade, as the game registers its tiers, a write keeps its tag.
            var legacy = new V2.CacheLegacyFacade(new V2.HDDCache("tier"));
            // The V1 facade takes string keys and returns futures, so each call goes through
            // Await.
            Assert.Equal(V1.ICache.StatusCode.OK, Await(legacy.Write("c", V1.ICache.WriteOptions.Default().SetETag("\"e3\""), body)));
            // Item1 of the returned pair is the status.
            Assert.Equal(V1.ICache.StatusCode.OK, Await(legacy.Read("c", V1.ICache.ReadOptions.Default().SetETag("\"e3\""))).Item1);
        }

        [Fact]
        public void F04_AppTierServesShippedEntriesOnceEnabledAndPromotesThem()
        {
            byte[] body = Encoding.ASCII.GetBytes("shipped");
            var writer = new V1.HDDCache("bundle");
            Assert.Equal(V1.ICache.StatusCode.OK, Await(writer.Write("key", V1.ICache.WriteOptions.Default(), body)));

            // The test relies on the app tier named "bundle" reading its shipped entries from this
            // folder.
            string shipped = Path.Combine(Application.dataPath, "garrarex_cache", "bundle");
            Directory.CreateDirectory(shipped);
            // Every file the writer left in its folder is copied unchanged.
            foreach (string file in Directory.GetFiles(writer.CachePath))
            {
                File.Copy(file, Path.Combine(shipped, Path.GetFileName(file)));
            }

            var ram = new V1.RAMCache(new V1.CacheOptions());
            // With m_PromoteOnRead set, a hit in the app tier is also copied into ram. The later
            // direct read from ram checks this.
            var stack = new V1.MultiTierCache(new V1.MultiTierCache.Options { m_PromoteOnRead = true }, new V1.APPCache("bundle"), ram);
            var shared = new V1.SharedCache();
            Assert.True(shared.RegisterCache("main", stack));
            // A second registration under an existing name is refused and leaves the first cache
            // in place.
            Assert.False(shared.RegisterCache("main", ram));

            V1.ICache.ReadOptions read = V1.ICache.ReadOptions.Default();
            // Before the global flag is set, the app tier does not serve the shipped entry.
            Assert.NotEqual(V1.ICache.StatusCode.OK, Await(shared.GetCache("main").Read("key", read)).Item1);

            shared.SetAppCacheGlobalEnableFlag(true);
            Pair<V1.ICache.StatusCode, byte[]> hit = Await(shared.GetCache<V1.MultiTierCache>("main").Read("key", read));
            Assert.Equal(V1.ICache.StatusCode.OK, hit.Item1);
            Assert.Equal(body, hit.Item2);
            Assert.Equal(body, Await(ram.Read("key", read)).Item2);
            // A stream write whose file cannot be opened reports the failure.
            Assert.Equal((uint) V1.ICache.StatusCode.IO_EXCEPTION, ram.Write("no-such-folder/key", (object) null, body));
            // The app tier is read-only, so a write must not report OK.
            Assert.NotEqual(V1.ICache.StatusCode.OK, Await(new V1.APPCache("bundle").Write("other", V1.ICache.WriteOptions.Default(), body)));
        }
    }
}
