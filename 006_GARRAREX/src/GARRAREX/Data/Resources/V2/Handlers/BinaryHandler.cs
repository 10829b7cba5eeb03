/*
 * Passes a request's downloaded bytes through unchanged as a byte[] resource, using the shared
 * "main" multi-tier cache by default. Building finishes synchronously and marks the request
 * COMPLETE, and failures are reported as byte[] failures.
 */
using System.Collections.Generic;

using Cysharp.Threading.Tasks;


using GARRAREX.Caching.V2;


namespace GARRAREX.Data.Resources.V2.Handlers
{
    internal class BinaryHandler : ResourceHandler
    {
        public override System.Type SupportedType => typeof(byte[]);
        protected override ICache DefaultCache => m_DefaultBinaryCache;
        private readonly MultiTierCache m_DefaultBinaryCache;

        public override List<ResourcePoolEntry> ActiveResources { get; } = new List<ResourcePoolEntry>();

        internal BinaryHandler()
        {
            m_DefaultBinaryCache = Services.SharedCache2.GetCache<MultiTierCache>("main");
        }

        public override UniTask BuildResourceAsync(ResourceRequest lResourceRequest)
        {
            byte[] iDataToCache = lResourceRequest.m_RawData;
            // The resource is the same array as the raw data, with no copy, so changes to one show
            // in the other.
            lResourceRequest.m_Resource = iDataToCache;
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;

            return UniTask.CompletedTask;
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<byte[]>(resourceRequest);
        }
    }
}
