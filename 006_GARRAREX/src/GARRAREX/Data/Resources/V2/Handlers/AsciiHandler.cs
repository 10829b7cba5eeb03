using System.Collections.Generic;
using System.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Caching.V2;

namespace GARRAREX.Data.Resources.V2.Handlers
{
    #if DOCS_TEMPLATE
    /// <summary>
    /// Use the resource system to load ASCII
    /// </summary>
    #endif
    class AsciiHandler : ResourceHandler
    {
        public override List<ResourcePoolEntry> ActiveResources { get; } = new List<ResourcePoolEntry>();

        private readonly MultiTierCache m_DefaultAsciiCache;

        internal AsciiHandler()
        {
            m_DefaultAsciiCache = Services.SharedCache2.GetCache<MultiTierCache>("main");
        }

        public override System.Type SupportedType => typeof(string);

        protected override ICache DefaultCache => m_DefaultAsciiCache;

        public override UniTask BuildResourceAsync(ResourceRequest lResourceRequest)
        {
            byte[] lData = lResourceRequest.m_RawData;
            var lBuildObject = Encoding.ASCII.GetString(lData);
            lResourceRequest.m_Resource = lBuildObject;
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            return UniTask.CompletedTask;
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<string>(resourceRequest);
        }
    }
}
