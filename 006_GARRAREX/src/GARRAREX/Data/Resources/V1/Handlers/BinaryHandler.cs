/*
 * Resource handler for raw byte arrays. Its build step hands the downloaded bytes through
 * unchanged as the resource, and completion or failure is reported typed as byte[]. Caching goes
 * through the shared app and disk caches chained into one cache without read promotion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX.Caching.V1;
using GARRAREX.Containers;
using GARRAREX.Core;
using GARRAREX.Graphics;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Object = UnityEngine.Object;
using StringExtension = GARRAREX.Utils.Extensions.StringExtension;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    internal class BinaryHandler : ResourceHandler
    {
        public override Type SupportedType => typeof(byte[]);
        public override int ChannelCount => 8;

        protected override ICache DefaultCache => m_DefaultBinaryCache;

        private readonly MultiTierCache m_DefaultBinaryCache;

        internal BinaryHandler()
        {
            // These are the same two shared caches the audio handler uses, so entries for both
            // resource types sit in the same stores.
            m_DefaultBinaryCache = new MultiTierCache(
                new MultiTierCache.Options() { m_PromoteOnRead = false },
            Services.SharedCache.GetCache<APPCache>("main_appcache"),
            Services.SharedCache.GetCache<HDDCache>("main_hddcache")
                );
        }

        public override IEnumerator BuildCoroutine(ResourceRequest lResourceRequest)
        {
            //Just pass right through
            byte[] lData = lResourceRequest.m_RawData;
            // The resource is the same array as the raw data, not a copy.
            lResourceRequest.m_Resource = lData;

            // Completes before any yield, so the coroutine finishes on its first step.
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            yield break;
        }

        public override void Complete(ref ResourceRequest lResourceRequest)
        {
            lResourceRequest.Complete<byte[]>((byte[])lResourceRequest.m_Resource);
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<byte[]>(resourceRequest);
        }
    }
}
