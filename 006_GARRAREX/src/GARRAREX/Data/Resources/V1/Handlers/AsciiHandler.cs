/*
 * Turns a request's raw bytes into a string resource. BuildCoroutine decodes the bytes as ASCII
 * and marks the request COMPLETE in its first step. Complete then hands the string to every
 * waiting future of type string, and Fail rejects them. Lookups use a two-tier cache built over
 * shared app and disk caches.
 */
using System;
using System.Collections;
using GARRAREX.Async;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using System.Text;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    internal class AsciiHandler : ResourceHandler
    {
        private readonly MultiTierCache m_DefaultAsciiCache;

        public override Type SupportedType => typeof(string);
        public override int ChannelCount => 4;

        protected override ICache DefaultCache => this.m_DefaultAsciiCache;
        
        internal AsciiHandler()
        {
            // Both tiers are fetched from the shared registry by name, so entries under those
            // names are shared with any other code that asks for them.
            this.m_DefaultAsciiCache = new MultiTierCache(new MultiTierCache.Options { m_PromoteOnRead = false },
                new ICache[] { Services.SharedCache.GetCache<APPCache>("main_appcache"), Services.SharedCache.GetCache<HDDCache>("main_hddcache") });
        }

        public override IEnumerator BuildCoroutine(ResourceRequest lResourceRequest)
        {
            // No header magic numbers have been defined yet, using the raw bytes as string
            var lRawData = lResourceRequest.m_RawData;
            // Encoding.ASCII turns any byte above 127 into '?', so non-ASCII text does not survive
            // the decode.
            var lString = Encoding.ASCII.GetString(lRawData);
            lResourceRequest.m_Resource = lString;
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            yield break;
        }

        public override void Complete(ref ResourceRequest lResourceRequest)
        {
            lResourceRequest.Complete<string>((string)lResourceRequest.m_Resource);
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<string>(resourceRequest);
        }
    }
}
