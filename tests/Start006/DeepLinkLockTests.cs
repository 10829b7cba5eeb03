using UnityEngine;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// The deep-link service's hold during the boot: links wait as the pending link until the front
    /// end unlocks them; a forced link or a link after unlocking never waits.
    /// </summary>
    [Collection("Framework")]
    public class DeepLinkLockTests
    {
        [Fact]
        public void LinksWaitFromBootupUntilUnlocked()
        {
            var service = new GameObject("DeepLinking").AddComponent<DeepLinking.Service>();
            service.BootupSetup();

            service.ProcessDeepLinkAsync("not a link");
            Assert.False(service.IsPendingDeepLinkConsume());

            service.ProcessDeepLinkAsync("avakinlife://shop/category/A");
            Assert.True(service.IsPendingDeepLinkConsume());
            Assert.Equal("avakinlife://shop/category/A", service.DeepLinkURL);

            service.ClearPendingDeepLink();
            service.ProcessDeepLinkAsync("avakinlife://groups/main", true);
            Assert.False(service.IsPendingDeepLinkConsume());

            service.UnLock("front end");
            service.ProcessDeepLinkAsync("avakinlife://chat");
            Assert.False(service.IsPendingDeepLinkConsume());
            Assert.Equal("avakinlife://chat", service.DeepLinkURL);
            Object.DestroyImmediate(service.gameObject);
        }
    }
}
