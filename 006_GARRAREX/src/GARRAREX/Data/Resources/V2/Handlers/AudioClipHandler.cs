using System.Collections.Generic;
using System.IO;

using Cysharp.Threading.Tasks;

using GARRAREX.Caching.V2;
using GARRAREX.Core;

using UnityEngine;
using UnityEngine.Networking;

namespace GARRAREX.Data.Resources.V2.Handlers
{
    /// <summary>
    /// Builds AudioClip resources from WAV bytes; decoding runs synchronously on the calling
    /// thread, so the returned task is already complete.
    /// </summary>
    internal class AudioClipHandler : ResourceHandler
    {
        public override System.Type SupportedType => typeof(AudioClip);
        protected override ICache DefaultCache => m_DefaultBinaryCache;
        private readonly MultiTierCache m_DefaultBinaryCache;

        public override List<ResourcePoolEntry> ActiveResources { get; } = new List<ResourcePoolEntry>();


        internal AudioClipHandler()
        {
            // Shares the "main" cache with BinaryHandler.
            m_DefaultBinaryCache = Services.SharedCache2.GetCache<MultiTierCache>("main");
        }

        public override UniTask BuildResourceAsync(ResourceRequest lResourceRequest)
        {
            byte[] lDataToCache = lResourceRequest.m_RawData;
            AudioClip lAudioClip = null;
            // The stream only wraps the raw bytes and is disposed as soon as LoadWAV returns.
            using (MemoryStream lMemoryStream = new MemoryStream(lDataToCache))
            {
                lAudioClip = BrivatorAudio.LoadWAV(lMemoryStream);
            }
            lResourceRequest.m_Resource = lAudioClip;
            lResourceRequest.m_State = ResourceRequest.State.COMPLETE;

            return UniTask.CompletedTask;
        }


        public override void Fail(ResourceRequest resourceRequest)
        {
            InternalFail<AudioClip>(resourceRequest);
        }

        public override void Unload(object lObject)
        {
            //All resource handlers in current implementation use Assets. Assets by default are a strong reference to a UnityEngine.Object.
            //this call should thus release the object as garbage, if there are no other object references to its internal data struct.

            AudioClip lClip = (AudioClip)lObject;
            // Unity defers Object.Destroy until the end of the current frame.
            Object.Destroy(lClip);
        }
    }
}
