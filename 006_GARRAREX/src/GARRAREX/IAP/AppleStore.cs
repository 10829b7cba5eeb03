/*
 * Registers under the title AppleAppStore with UseStandardModule set; Configure only calls the
 * base method, which is empty.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace GARRAREX.IAP
{
    public class AppleStore : CustomStore
    {
        public AppleStore() : base()
        {
            Title = "AppleAppStore";
            UseStandardModule = true;
        }

        public override void Configure(ConfigurationBuilder builder, StoreFront storeFront)
        {
            base.Configure(builder, storeFront);
        }
    }
}
