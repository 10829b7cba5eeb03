/*
 * Starts the stub server on a port the OS picks, registers a DownloadManager and points the game's
 * live CDN URL at the server's /cdn path, then runs the remote configuration load and two
 * localisation loads. Each load is advanced by running engine frames until it settles.
 * InitializeAsync saves the previous live URL and DisposeAsync puts it back, unregisters the
 * manager and stops the server. Both reset EngineLoop, so no frame work from another test carries
 * over.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Downloading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;
using Localisation = Brivator.Localisation;

namespace Tests.Core006
{
    /// <summary>
    /// The boot's reads from the CDN stand-in: the remote configuration and the language's texts,
    /// fetched through the game's DownloadManager from the server's /cdn files.
    /// </summary>
    [Collection("Core006")]
    public class CdnBootTests : IAsyncLifetime
    {
        private WebApplication m_Server;
        private DownloadManager m_Downloads;
        private string m_CdnRoot;

        public async Task InitializeAsync()
        {
            EngineLoop.Reset();
            // Port 0 lets the OS choose a free HTTP port, and the URL actually bound is read back
            // from m_Server.Urls below.
            m_Server = StubServer.ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0", "--SmartFox:Port=0", "--SmartFox:SslPort=-1" });
            await m_Server.StartAsync();
            m_Downloads = new DownloadManager();
            ServiceLocator.Instance.RegisterInstance(m_Downloads);
            // The previous value is saved before it is overwritten, so DisposeAsync can restore it
            // for later tests in the collection.
            m_CdnRoot = Globals.CDN_URL_LIVE;
            // Selects the Live environment, whose URL is then replaced with the server's /cdn
            // address.
            Globals.CDNEnvironment = Globals.eCDNEnvironment.Live;
            Globals.CDN_URL_LIVE = m_Server.Urls.First() + "/cdn";
        }

        public async Task DisposeAsync()
        {
            Globals.CDN_URL_LIVE = m_CdnRoot;
            ServiceLocator.Instance.UnregisterInstance(m_Downloads);
            ((IOnServiceUnregistered)m_Downloads).OnUnregisteredFromServiceLocator(null);
            await m_Server.StopAsync();
            EngineLoop.Reset();
        }

        /// <summary>
        /// The loads here advance as EngineLoop.Frame runs, so the wait spins zero-delta frames
        /// with a 1 ms sleep instead of awaiting, and gives up after 20 seconds.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < 20)
            {
                EngineLoop.Frame(0f);
                Thread.Sleep(1);
            }
            // done() is checked again after the loop, so a timeout fails with this message rather
            // than passing silently.
            Assert.True(done(), "the load did not finish in time");
        }

        [Fact]
        public void BootReadsTheRemoteConfigurationAndTheTextsOfTheLanguage()
        {
            var configuration = new Configuration();
            UniTask<bool> load = configuration.LoadConfig();
            // Status leaves Pending whether the load succeeds or faults; GetResult then returns
            // the bool or rethrows the fault.
            Pump(() => load.Status != UniTaskStatus.Pending);
            Assert.True(load.GetAwaiter().GetResult());
            Assert.True(configuration.GetValue("main.cdn_environment", out string environment));
            Assert.False(string.IsNullOrEmpty(environment));

            Localisation.InitialLocalisation(Localisation.Language.English);
            IFuture texts = Localisation.Load(Localisation.eLocalisationGroups.Life, Globals.LocalizationVersion);
            Pump(() => texts.IsDone);
            Assert.True(texts.IsSuccess);
            Assert.True(Localisation.IsKeyLocalised("PleaseWait"));
            Assert.NotEqual("PleaseWait", Localisation.GetText("PleaseWait"));

            // A language the CDN has no texts of its own for is served the English ones in their place.
            string english = Localisation.GetText("PleaseWait");
            // The language is switched before Load, so this Load fetches the Korean group.
            Localisation.InitialLocalisation(Localisation.Language.Korean);
            IFuture placeholder = Localisation.Load(Localisation.eLocalisationGroups.Life, Globals.LocalizationVersion);
            Pump(() => placeholder.IsDone);
            Assert.True(placeholder.IsSuccess);
            Assert.Equal(english, Localisation.GetText("PleaseWait"));
            // English is restored so later tests that read texts start from the same language.
            Localisation.InitialLocalisation(Localisation.Language.English);
        }
    }
}
