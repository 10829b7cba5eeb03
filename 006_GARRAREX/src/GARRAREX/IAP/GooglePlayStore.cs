/*
 * Registers under the title WinRT with UseStandardModule set; Configure only calls the base
 * method, which is empty.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace GARRAREX.IAP
{
    public class GooglePlayStore : CustomStore
    {
        public string ObfuscatedAccountId { get; private set; }

        public GooglePlayStore() : base()
        {
            Title = "WinRT";
            UseStandardModule = true;
        }

        public override void Configure(ConfigurationBuilder builder, StoreFront storeFront)
        {
            base.Configure(builder, storeFront);
        }

        private static string GenerateObfuscatedAccountId()
        {
            return null;
        }
    }
}
