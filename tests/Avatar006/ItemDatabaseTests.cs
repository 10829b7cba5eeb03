/*
 * Runs the item database load against a stub server started in-process. Setup points the app's
 * storage root at a fresh temporary folder, starts the server on a free port, redirects the live
 * CDN address to the server's /cdn path, and registers each service the load reaches with the
 * service locator. The test starts DatabaseLoader.Load and pumps engine frames until its callback
 * reports, then resolves the default skin through the Shop. Teardown unregisters the same
 * services, destroys their host object, and restores the saved root and live CDN address.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GARRAREX;
using GARRAREX.Data.Resources;
using GARRAREX.Downloading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

namespace Tests.Avatar006
{
    /// <summary>
    /// The item database as the boot loads it: DatabaseLoader fetches the file from the server stand-in's CDN
    /// through the resource manager, the Shop reads it and the loader accepts it only with every default item a
    /// new avakin of either gender starts with.
    /// </summary>
    [Collection("Core006")]
    public class ItemDatabaseTests : IAsyncLifetime
    {
        private WebApplication m_Server;
        private string m_CdnRoot;
        private string m_Root;
        private GameObject m_Services;
        /// <summary>
        /// Holds the services in the reverse of their registration order, so teardown unregisters
        /// the last one registered first.
        /// </summary>
        private object[] m_Registered;

        public async Task InitializeAsync()
        {
            // Reset at both the start and the end of each test in this class.
            EngineLoop.Reset();
            m_Root = Application.root;
            // The Guid's "N" form has no dashes, giving each run its own folder name.
            Application.root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "items-test-" + Guid.NewGuid().ToString("N"));
            // Port 0 lets the system choose a free port, so the address is read back from Urls
            // only after StartAsync.
            m_Server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            await m_Server.StartAsync();
            // Saved here so DisposeAsync can put the live CDN address back.
            m_CdnRoot = Globals.CDN_URL_LIVE;
            Globals.CDNEnvironment = Globals.eCDNEnvironment.Live;
            Globals.CDN_URL_LIVE = m_Server.Urls.First() + "/cdn";

            // The services the database load reaches, as the systems bootstrap and the boot register them.
            var configuration = new Configuration();
            var downloads = new DownloadManager();
            var cache = new GARRAREX.Caching.V1.SharedCache();
            var cache2 = new GARRAREX.Caching.V2.SharedCache();
            var graphics = new AvakinGraphicsManager();
            ServiceLocator.Instance.RegisterInstance(configuration);
            ServiceLocator.Instance.RegisterInstance(downloads);
            ServiceLocator.Instance.RegisterInstance(cache);
            ServiceLocator.Instance.RegisterInstance(cache2);
            ServiceLocator.Instance.RegisterInstance(graphics);
            IResourceManager resources = new GARRAREX.Data.Resources.V2.ResourceManager();
            ServiceLocator.Instance.RegisterInstance(resources);
            m_Services = new GameObject("Services");
            Shop shop = m_Services.AddComponent<Shop>();
            ServiceLocator.Instance.RegisterInstance(shop);
            AvakinApi avakinApi = m_Services.AddComponent<AvakinApi>();
            // Initialize runs on the component before the instance is registered.
            avakinApi.Initialize();
            ServiceLocator.Instance.RegisterInstance(avakinApi);
            // Kept in the reverse of registration order, which the foreach in DisposeAsync relies
            // on.
            m_Registered = new object[] { avakinApi, shop, resources, graphics, cache2, cache, downloads, configuration };
        }

        public async Task DisposeAsync()
        {
            foreach (object service in m_Registered)
            {
                ServiceLocator.Instance.UnregisterInstance(service);
            }
            UnityEngine.Object.DestroyImmediate(m_Services);
            Globals.CDN_URL_LIVE = m_CdnRoot;
            Application.root = m_Root;
            await m_Server.StopAsync();
            EngineLoop.Reset();
        }

        [Fact]
        public void TheServedDatabaseLoadsWithTheDefaultItems()
        {
            bool? loaded = null;
            // The callback sets loaded to true or false; null means no report yet.
            DatabaseLoader.Load(success => loaded = success);
            var clock = Stopwatch.StartNew();
            // Each pass pumps one zero-delta frame and sleeps 1 ms. After 20 s loaded stays null,
            // and Assert.True on a null bool? fails.
            while (loaded == null && clock.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.Frame(0f);
                Thread.Sleep(1);
            }

            Assert.True(loaded);
            Assert.True(DatabaseLoader.IsReady());
            // The default skin is asked for with true; the test expects that lookup to yield a
            // female skin item.
            ShopItem skin = Services.Shop.GetItemByBundleNameSync(Brivator.AvakinConfigJson.GetDefaultItem("skin", true));
            Assert.Equal("skin", skin.SlotName);
            Assert.Equal(ShopItem.eGender.FEMALE, skin.Gender);
        }
    }
}
