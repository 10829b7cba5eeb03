/*
 * Resource handler that decodes downloaded WAV bytes into a Unity AudioClip and destroys the clip
 * when it is unloaded. Its default cache chains the shared app cache and disk cache, both fetched
 * by name from the shared cache service. The build coroutine does all of its work synchronously
 * and ends on its first step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GARRAREX.Graphics;
using GARRAREX.Graphics.Decoding;
using GARRAREX.Utils;
using GARRAREX.Containers;
using GARRAREX.Async.Tasks;
using GARRAREX.Caching.V1;
using GARRAREX.Core;

namespace GARRAREX.Data.Resources.V1.Handlers
{
    internal class AudioClipHandler : ResourceHandler
    {
        public override Type SupportedType => typeof(AudioClip);
        public override int ChannelCount => 8;

        protected override ICache DefaultCache => m_DefaultBinaryCache;

        private readonly MultiTierCache m_DefaultBinaryCache;

        internal AudioClipHandler()
        {
            // Promotion on read is off, so a hit in one tier is not copied into the other.
            m_DefaultBinaryCache = new MultiTierCache(
                new MultiTierCache.Options() { m_PromoteOnRead = false },
            Services.SharedCache.GetCache<APPCache>("main_appcache"),
            Services.SharedCache.GetCache<HDDCache>("main_hddcache")
                );
        }

        public override IEnumerator BuildCoroutine(ResourceRequest lResourceRequest)
        {
            byte[] lData = lResourceRequest.m_RawData;

            AudioClip lResource = null;
            // The stream only wraps the raw bytes and is disposed as soon as LoadWAV returns.
            using (MemoryStream lStream = new MemoryStream(lData))
            {
                lResource = BrivatorAudio.LoadWAV(lStream);
            }
            lResourceRequest.m_Resource = lResource;

            // Marks the request complete without yielding, so the coroutine ends on its first
            // step.
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;
            yield break;
        }

        public override void Complete(ref ResourceRequest lResourceRequest)
        {
            lResourceRequest.Complete<AudioClip>((AudioClip)lResourceRequest.m_Resource);
        }

        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<AudioClip>(resourceRequest);
        }

        public override void Unload(object lObject)
        {
            // The clip is destroyed outright rather than handed to a pool, as the image handler
            // does with textures.
            UnityEngine.Object.Destroy((AudioClip)lObject);
        }
    }
}
