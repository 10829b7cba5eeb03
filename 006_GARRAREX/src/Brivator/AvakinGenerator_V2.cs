using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BrunoMikoski.DebugTools;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JetBrains.Annotations;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using static GARRAREX.Configuration;
using GARRAREX.Containers;
using GARRAREX.Core;
using GARRAREX.Data.Resources;
using GARRAREX.Graphics;
using GARRAREX.Streaming;
using GARRAREX.Telemetry;
using GARRAREX.Utils.Extensions;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using Ugc.Core;
using Object = UnityEngine.Object;
using Material = UnityEngine.Material;
using Valmetix;

namespace Brivator
{
    /// <summary>
    /// Only one request is processed at a time, because ProcessLoopAsync awaits each
    /// GenerateProcessAsync before popping the next one. The queue, the active request and the
    /// caches are instance fields, but the request serial counter, the max texture size, the debug
    /// texture mask, the force-rebuild flag, the profile data and the texture memory totals are
    /// static, so they are shared by every instance.
    /// </summary>
    [DebuggableClass(Path = "Tech/AvakinGenerator_V2")]
    public class AvakinGenerator_V2 : IAvatarGenerator
    {
        private const string LogChannel = "AvakinGenerator_V2";
        /// <summary>
        /// Every bundle of one request has to be resident at the same time while the plugin
        /// generates, which is why GenerateProcessAsync asserts that a request's dependency count
        /// does not exceed this capacity. With more entries, later adds would evict earlier ones
        /// from the LRU before the plugin reads them.
        /// </summary>
        private const int ASSETBUNDLE_CACHE_CAPCITY = 75;
        /// <summary>
        /// This cache only holds data for the duration of one ComposeUgcItemTexture call, which
        /// clears it at the end, so the capacity limits how many UGC textures one composition keeps
        /// alive at once.
        /// </summary>
        private const int UGC_TEXTURE_CACHE_CAPCITY = 8;
        /// <summary>
        /// Passed to ResourceOptions.SetCustomCache for every bundle, preload and who download, so
        /// they all land in the same named cache.
        /// </summary>
        private const string ICACHE_NAME = "avakin_asset";

        /// <summary>
        /// Bits tested against the integer read from "avakin.allowed_texture_format_mask". These
        /// are separate from the TextureFormatMask bits. BASIS=1, Platform=2, Uncompressed=4, so
        /// the default "all allowed" value is 7.
        /// </summary>
        private enum AllowedTextureFormats
        {
            BASIS = (1 << 0),
            Platform = (1 << 1),
            Uncompressed = (1 << 2)
        };

        /// <summary>
        /// Holds everything one Generate call needs, so that later changes by the caller do not
        /// reach a queued request. The previous JSON is copied with String.Copy and the next config
        /// is stored as the result of its Clone call. ProcessLoopAsync and GenerateProcessAsync
        /// read it, GenerateResourceListAsync attaches its dependency future, and m_AsyncResult is
        /// the future the caller holds.
        /// </summary>
        private class Request
        {
            /// <summary>
            /// Taken from the static m_requestSerialNumber, so requests are numbered 0, 1, 2…
            /// across all instances in construction order. In the shown code it only appears in
            /// debug log lines.
            /// </summary>
            public int m_serialNumber;

            public readonly string UserId;
            public readonly GameObject m_GameObject;
            /// <summary>
            /// UserId with null turned into an empty string. Texture names and telemetry events use
            /// it, so a null user never throws during string formatting.
            /// </summary>
            public readonly string m_UniqueIdentifer;
            public readonly int m_Priority;
            /// <summary>
            /// An empty previous config is stored as null. GenerateProcessAsync passes this value
            /// (or null when m_forceRebuild is set) to HandSlots.Plan by ref and then to
            /// AvakinGenerateTask.Create.
            /// </summary>
            public readonly string m_PrevConfigJson;
            public readonly AvakinConfig m_NextConfigJson;

            private int m_OriginalTextureSize;
            private int m_InternalTextureSize;
            /// <summary>
            /// Passed unchanged to AvakinGenerateTask.Create. It comes from Generate's
            /// lDynamicTextureScale argument.
            /// </summary>
            public float m_TextureMemoryMultiplier;
            public readonly float m_MipmapBias;
            public readonly AvakinGraphicsManager.ResolutionType m_ResType;
            public readonly LightProbeUsage m_lightProbeUsage;
            public readonly int m_Shininess;
            public readonly bool m_UseFullPbrTextureSize;
            public readonly bool m_DisableBodyMorphs;
            public readonly bool m_HighResNonPBR;
            public readonly bool m_IsPrimaryAvatar;
            public readonly AvakinIntegrationData m_IntegrationData;
            /// <summary>
            /// The future returned to the caller. CancelRequest/CancelAll call AttemptCancel on it,
            /// GenerateProcessAsync polls IsCancelled and reports Progress, and the request ends
            /// with Resolve, Reject or AttemptCancel.
            /// </summary>
            public readonly Future<AvakinIntegrationData> m_AsyncResult;
            /// <summary>
            /// Set by ProcessLoopAsync the first time this request is the next one in line, so
            /// PreloadResourceListAsync runs at most once per request even if it sits at the head
            /// of the queue through several iterations.
            /// </summary>
            public bool m_hasTriggeredPreload;
            /// <summary>
            /// Assigned by GenerateResourceListAsync before its first await. Because QueueRequest
            /// starts that method before adding the request to the queue, the field is already
            /// non-null when ProcessLoopAsync or PreloadResourceListAsync reads it.
            /// </summary>
            public Future<List<ResourceIdentifier>> m_Dependencies;

            public readonly CancellationTokenSource m_CancellationTokenSource = new();

            /// <summary>
            /// Returns the size after Generate has clamped it to m_MaxTextureSize. This is the
            /// value sent to the plugin task.
            /// </summary>
            public int m_TextureSize
            {
                get { return m_InternalTextureSize; }
            }

            public Request(string lUserID, GameObject lGameObject, int lPriority, string lPrevConfigJson, AvakinConfig lNextConfigJson, int lTextureSize, float textureMemoryMultiplier, float lMipmapBias, AvakinGraphicsManager.ResolutionType resType, AvakinIntegrationData lIntegrationData, Future<AvakinIntegrationData> lAsyncResult, LightProbeUsage llightProbeUsage = LightProbeUsage.BlendProbes, int lShininess = 0, bool lUseFullPbrTextureSize = false, bool lDisableBodyMorphs = true, bool lHighResNonPBR = false, bool lIsPrimaryAvatar = false)
            {
                // The static counter is post-incremented, so the first Request gets 0 and the next
                // one gets 1.
                m_serialNumber = m_requestSerialNumber++;

                UserId = lUserID;
                m_GameObject = lGameObject;
                m_UniqueIdentifer = lUserID ?? String.Empty;
                m_Priority = lPriority;
                m_PrevConfigJson = String.IsNullOrEmpty(lPrevConfigJson) ? null : String.Copy(lPrevConfigJson);
                m_NextConfigJson = lNextConfigJson?.Clone();
                m_OriginalTextureSize = lTextureSize;
                m_InternalTextureSize = lTextureSize;
                m_TextureMemoryMultiplier = textureMemoryMultiplier;
                m_MipmapBias = lMipmapBias;
                m_ResType = resType;
                m_lightProbeUsage  = llightProbeUsage;
                m_Shininess = lShininess;
                m_UseFullPbrTextureSize = lUseFullPbrTextureSize;
                m_DisableBodyMorphs = lDisableBodyMorphs;
                m_HighResNonPBR = lHighResNonPBR;
                m_IsPrimaryAvatar = lIsPrimaryAvatar;

                // A null argument is replaced by a fresh instance. QueueRequest reads
                // m_TextureCollection from it for logging, and GenerateProcessAsync adds its
                // textures to the temporal cache and integrates into it, so neither has to check
                // for null.
                m_IntegrationData = lIntegrationData ?? new AvakinIntegrationData();
                m_AsyncResult = lAsyncResult;
            }
        }

        /// <summary>
        /// An LRU of downloaded bundle bytes keyed by bundle cache key. OnAdd registers each
        /// buffer's pointer and size with the plugin under the same key, so the plugin reads the
        /// bundle straight from native memory. OnDelete unregisters the key before the buffer is
        /// disposed, so the plugin is never left registered with freed memory.
        /// </summary>
        private class AssetBundleCache : LRUCache<string, NativeBuffer>
        {
            public AssetBundleCache() : base(ASSETBUNDLE_CACHE_CAPCITY)
            {
            }

            protected override void OnAdd(string lKey, NativeBuffer lValue)
            {
                base.OnAdd(lKey, lValue);

                var data = new AvakinUnityPlugin.DataBlock();
                data.DataPtr = lValue.GetPtr();
                // The buffer's capacity, not a separate length, is reported as the data size, so
                // the plugin sees the whole allocation.
                data.DataSize = lValue.GetCapcity();

                AvakinUnityPlugin.AvakinAsset_SetCache(lKey, data);
            }

            protected override void OnDelete(string lKey, NativeBuffer lValue)
            {
                base.OnDelete(lKey, lValue);

                // Let the plugin release and Dispose after it has released its reference
                AvakinUnityPlugin.AvakinAsset_RemoveCache(lKey);
                lValue.Dispose();
            }
        }

        /// <summary>
        /// Same registration scheme as AssetBundleCache, but through the plugin's separate UGC
        /// entry points and with room for only 8 textures. ComposeUgcItemTexture fills it during
        /// one composition and clears it afterwards.
        /// </summary>
        private class UserGeneratedContentTextureCache : LRUCache<string, NativeBuffer>
        {
            public UserGeneratedContentTextureCache() : base(UGC_TEXTURE_CACHE_CAPCITY)
            {
            }

            protected override void OnAdd(string lKey, NativeBuffer lValue)
            {
                base.OnAdd(lKey, lValue);

                var data = new AvakinUnityPlugin.DataBlock();
                data.DataPtr = lValue.GetPtr();
                data.DataSize = lValue.GetCapcity();

                AvakinUnityPlugin.AvakinAsset_SetUgcCache(lKey, data);
            }

            protected override void OnDelete(string lKey, NativeBuffer lValue)
            {
                base.OnDelete(lKey, lValue);

                // Let the plugin release and Dispose after it has released its reference
                AvakinUnityPlugin.AvakinAsset_RemoveUgcCache(lKey);
                lValue.Dispose();
            }
        }

        /// <summary>
        /// Records the meshes and materials created when a who or LoD model is copied onto a
        /// GameObject, so they can be destroyed explicitly later. A whoOwner that compares equal to
        /// null, which under Unity's overloaded == includes a destroyed GameObject, marks an entry
        /// that CacheWhoMeshMaterials may overwrite.
        /// </summary>
        private struct WhoMeshMaterialCacheEntry
        {
            public GameObject whoOwner;
            public List<Mesh> meshes;
            public Material[] materials;

            /// <summary>
            /// Destroys each mesh and material with Object.Destroy, which Unity defers to the end
            /// of the frame. It then nulls the list slots and the references. A null list or array
            /// is skipped, so calling it twice is harmless.
            /// </summary>
            public void Cleanup()
            {
                whoOwner = null;
                if (meshes != null)
                {
                    for (int i = 0; i < meshes.Count; i++)
                    {
                        Object.Destroy(meshes[i]);
                        meshes[i] = null;
                    }

                    meshes = null;
                }

                if (materials != null)
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        Object.Destroy(materials[i]);
                        materials[i] = null;
                    }

                    materials = null;
                }
            }
        }

        /// <summary>
        /// Filled by WhoLoadCallback, AnimatedLoDModelLoadCallback and StaticLodModelLoadCallback
        /// once their downloads succeed and the .l3d model parses. Each stays null otherwise, and
        /// the matching Load method then returns false.
        /// </summary>
        private LockwoodModel m_WhoModelCache;
        private LockwoodModel m_AnimatedLoDCache;
        private LockwoodModel m_StaticLoDCache;

        /// <summary>
        /// Built once by BuildShaderCache and passed to every CopyToUnity/UpdateMaterials call. The
        /// expression shader swap in GenerateProcessAsync indexes it directly, so its key set has
        /// to include "eyes", "eyebrows", "mouths" and their "pbr_" forms.
        /// </summary>
        private readonly Dictionary<string, Shader> m_ShaderCache;
        private readonly AssetBundleCache m_ResourceBundleCache;
        private readonly UserGeneratedContentTextureCache m_UgcResourceCache;

        /// <summary>
        /// A scratch map from name to texture. It is cleared and refilled before each CopyToUnity,
        /// UpdateMaterials or ApplyTexturesToMaterials call, both in generation and in the Load*
        /// methods, so its contents are only meaningful for the call that follows the refill.
        /// </summary>
        private readonly Dictionary<string, Texture2D> m_TemporalTextureCache;

        private readonly AvakinTextureStreamSystem mTextureStreamingSystem = new();
        public AvakinTextureStreamSystem TextureStreamingSystem => mTextureStreamingSystem;

        /// <summary>
        /// Both stay null until InitializeAssetVersionData runs. Until then GetAssetFileVersion
        /// falls back to Globals.AvakinVersion and GetAssetAvailableTextureFormats to its default
        /// mask.
        /// </summary>
        private Dictionary<string, int> m_AssetVersionData;
        private Dictionary<string, uint> m_AssetTextureFormatData;

        /// <summary>
        /// Kept sorted by descending priority after every insert, so index 0 is always the next
        /// request ProcessLoopAsync will pop.
        /// </summary>
        private readonly List<Request> m_RequestQueue;
        private List<WhoMeshMaterialCacheEntry> m_WhoMeshMaterialCache = new();

        private State m_State;
        /// <summary>
        /// Set by ProcessLoopAsync for the request it is currently generating and reset to null at
        /// the start of every iteration. CancelRequest and CancelAll use it to reach a request that
        /// has already left the queue.
        /// </summary>
        private Request m_ActiveRequest;
        /// <summary>
        /// Becomes true in GenerateProcessAsync once the plugin result is in hand and Unity objects
        /// are about to be built. From then on HasActiveRequestThatCanBeCancelled reports false.
        /// CancelRequest does not consult this flag.
        /// </summary>
        private bool m_ActiveRequestUnstoppable;
        /// <summary>
        /// Instance ID of the GameObject the plugin last generated for. When the next request
        /// targets a different GameObject, the plugin's internal cache is cleared first. Failure
        /// and cancel paths set it to -1 so the following generation always clears.
        /// </summary>
        private int m_GeneratePreviousInstanceID;
        private static int m_requestSerialNumber = 0;

        private GARRAREX.Telemetry.Timeline m_GenerateTimeline;

        /// <summary>
        /// Static, reset to 1024 by every constructor and then overridden by
        /// "avakin.max_texture_size" if that key is configured. Generate clamps texture sizes down
        /// to it.
        /// </summary>
        private static int m_MaxTextureSize = 1024;
        
        [MultilineAttribute]
        [DebuggableField(Path = "Texture Compression", OnBeforeGetValueMethodName = nameof(UpdateTextureCompressionInfo))]
        private string m_textureCompressionInfo;
        
        [MultilineAttribute]
        [DebuggableField(Path = "Generation Profiling", OnBeforeGetValueMethodName = nameof(UpdateGenerationProfile))]
        private string m_generationProfiling;

        /// <summary>
        /// These three booleans mirror bits of m_debugVUEnabledTextureFormats for the debug panel.
        /// The BeforeGetting* methods copy the bits into them before the panel reads them, and
        /// UpdateTextureCompressionInfo writes them back into the mask.
        /// </summary>
        [DebuggableField(OnBeforeGetValueMethodName = nameof(BeforeGettingEnablePVRTC))]
        private bool enablePVRTC;

        [DebuggableField(OnBeforeGetValueMethodName = nameof(BeforeGettingEnableDXT5))]
        private bool enableDXT5;
        
        [DebuggableField(OnBeforeGetValueMethodName = nameof(BeforeGettingEnableETC2))]
        private bool enableETC2;
        
        /// <summary>
        /// ANDed into the configured format mask by GetSupportedTextureFormats unless the caller
        /// passes true to skip it. All bits set means the debug panel restricts nothing.
        /// </summary>
        private static uint m_debugVUEnabledTextureFormats = 0xFFFFFFFF;
        /// <summary>
        /// Holds the mask as it was at the previous UpdateTextureCompressionInfo call. A difference
        /// between the two sets m_forceRebuild.
        /// </summary>
        private static uint m_prevDebugVUEnabledTextureFormats = 0xFFFFFFFF;
        /// <summary>
        /// A one-shot flag. GenerateProcessAsync reads it and clears it, and for that single
        /// generation it discards the previous config.
        /// </summary>
        public static bool m_forceRebuild = false;

        /// <summary>
        /// Set from the who model's GenerateRigMap when WhoLoadCallback succeeds. It stays null
        /// until then.
        /// </summary>
        public string[] RigMapCache { get; private set; }
        
        /// <summary>
        /// Its token drives ProcessLoopAsync. Shutdown and the finalizer cancel it, which ends the
        /// loop at its next check or cancellable yield.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource;

        [DebuggableField] private string MaterialEditorTest;

        /// <summary>
        /// Running byte totals per texture format, changed through ChangeTotalTextureMemory and
        /// shown by UpdateTextureCompressionInfo. It is static and is cleared by the constructor
        /// and by Shutdown.
        /// </summary>
        private static Dictionary<UnityEngine.TextureFormat, int> m_totalTextureMemory = new Dictionary<UnityEngine.TextureFormat, int>();

        /// <summary>
        /// The shader property ID is looked up once. The expression shader swap uses it to save and
        /// restore the texture matrix.
        /// </summary>
        private static readonly int TextureMatrix = Shader.PropertyToID("_TextureMatrix");

        /// <summary>
        /// Logs the plugin component versions, initializes the plugin and then builds the queue,
        /// shaders, caches and telemetry. ProcessLoopAsync is started last because an async method
        /// runs synchronously up to its first await, and the loop reads m_RequestQueue.Count
        /// immediately, so every field it touches has to exist before the call.
        /// </summary>
        public AvakinGenerator_V2()
        {
            AvakinUnityPlugin.PluginVersion pluginVersion;
            AvakinUnityPlugin.GetVersion(out pluginVersion);
            LogService.Log(ZString.Format("AvakinUnityPlugin Version : {0}.{1}.r{2}", pluginVersion.Major, pluginVersion.Minor, pluginVersion.Revision));
            LogService.Log(ZString.Format("WebPDecoder Version : {0}", pluginVersion.WebPDecoder));
            LogService.Log(ZString.Format("WebPEncoder Version : {0}", pluginVersion.WebPEncoder));
            LogService.Log(ZString.Format("Snappy Version : {0}", pluginVersion.Snappy));
            LogService.Log(ZString.Format("Zlib Version : {0}", pluginVersion.Zlib));
            
            AvakinUnityPlugin.Initialize();

            // Resetting the static here means a value configured for an earlier instance does not
            // linger. For example, with "avakin.max_texture_size" set to 512, a later Generate
            // asking for 1024 is clamped to 512.
            m_MaxTextureSize = 1024;
            if (GARRAREX.Services.Configuration.GetValue("avakin.max_texture_size", out int maxTextureSize))
            {
                m_MaxTextureSize = maxTextureSize;
            }

            m_RequestQueue = new List<Request>();
            m_ShaderCache = BuildShaderCache();

            m_ResourceBundleCache = new AssetBundleCache();
            m_UgcResourceCache = new UserGeneratedContentTextureCache();

            m_TemporalTextureCache = new Dictionary<string, Texture2D>();

            m_GenerateTimeline = TelemetrySystem.Timeline("AvakinGenerator");

            m_GeneratePreviousInstanceID = -1;
            
            m_ActiveRequest = null;
            m_ActiveRequestUnstoppable = false;

            m_AssetVersionData = null;
            m_AssetTextureFormatData = null;

            m_State = State.RUNNING;
            m_totalTextureMemory.Clear();
            
            // Registering makes the DebuggableField members and SimulateException visible in the
            // debug panel. The finalizer unregisters it.
            DebugPanel.RegisterDebuggable(this);

            mCancellationTokenSource = new CancellationTokenSource();
            ProcessLoopAsync(mCancellationTokenSource.Token).Forget();
        }

        /// <summary>
        /// Cancelling the loop token lets ProcessLoopAsync exit at its next check, and
        /// unregistering removes this instance from the debug panel.
        /// </summary>
        ~AvakinGenerator_V2()
        {
            mCancellationTokenSource.Cancel();
            DebugPanel.UnregisterDebuggable(this);
        }

        /// <summary>
        /// Stores both dictionaries by reference, so the caller's version dictionary gains the
        /// Globals.BaseItemVersions entries. An entry already present in lData wins over the base
        /// item version with the same key. Each added value goes through Convert.ToInt32, so a
        /// value that cannot convert throws here.
        /// </summary>
        public void InitializeAssetVersionData(Dictionary<string, int> lData, Dictionary<string, uint> textureFormatData)
        {
            m_AssetVersionData = lData;
            m_AssetTextureFormatData = textureFormatData;

            if (Globals.BaseItemVersions != null)
            {
                foreach (KeyValuePair<string, object> pair in Globals.BaseItemVersions)
                {
                    if (!m_AssetVersionData.ContainsKey(pair.Key))
                        m_AssetVersionData.Add(pair.Key, Convert.ToInt32(pair.Value));
                }
            }
        }

        /// <summary>
        /// Only runs while the state is RUNNING, so a second call does nothing. It stops the loop,
        /// disposes the texture streaming system, destroys every recorded who mesh and material,
        /// and empties the queue and both bundle caches. Clearing the queue here does not call
        /// AttemptCancel on queued futures, unlike CancelAll.
        /// </summary>
        public void Shutdown()
        {
            if (m_State != State.UNINITIALIZED)
            {
                mCancellationTokenSource.Cancel();
                mTextureStreamingSystem.Dispose();
                
                CleanAllWhoMeshesMaterials();
                
                m_RequestQueue.Clear();
                m_ResourceBundleCache.Clear();
                m_UgcResourceCache.Clear();
                m_State = State.UNINITIALIZED;
                
                m_totalTextureMemory.Clear();
            }
        }

        /// <summary>
        /// Looks only at queued requests. A request that ProcessLoopAsync has already popped is not
        /// counted; HasActiveRequestThatCanBeCancelled covers that one.
        /// </summary>
        public bool HasPendingRequest(GameObject gameObject)
        {
            return m_RequestQueue.Find((r) => r.m_GameObject == gameObject) != null;
        }

        /// <summary>
        /// True only while the GameObject's request is the active one and generation has not yet
        /// reached the point where m_ActiveRequestUnstoppable is set.
        /// </summary>
        public bool HasActiveRequestThatCanBeCancelled(GameObject gameObject)
        {
            return m_ActiveRequest != null && m_ActiveRequest.m_GameObject == gameObject && !m_ActiveRequestUnstoppable;

        }
        
        /// <summary>
        /// The result of GetSupportedTextureFormatConfiguration: the device mask after allowed-mask
        /// filtering, the raw allowed mask, and the format the plugin is told to transcode into.
        /// </summary>
        public struct SupportedTextureFormatConfiguration
        {
            public TextureFormatMask SupportedTextureFormatMask;
            public int AllowedTextureFormatMask;
            public UnityEngine.TextureFormat TranscodeTextureFormat;
        }

        /// <summary>
        /// Cancelling first means a GameObject has at most one queued request, and an in-flight one
        /// is asked to stop. The size check throws ArgumentException for sizes below 0 or above
        /// 4096, and it does so after that cancellation. A size between m_MaxTextureSize and 4096
        /// is clamped, so 2048 with the default max becomes 1024. The BodyMorphs flag is inverted
        /// into m_DisableBodyMorphs: leaving it out of flags disables morphs.
        /// </summary>
        public Future<AvakinIntegrationData> Generate(string lUserID, GameObject lGameObject, int lPriority, string lPrevConfigJson, AvakinConfig lNextConfigJson, int lTextureSize, float lDynamicTextureScale, float lMipmapBias, AvakinGraphicsManager.ResolutionType resType, AvakinIntegrationData lCurrentIntegrationData, Action<Future<AvakinIntegrationData>> lFinishedCallback, LightProbeUsage llightProbeUsage = LightProbeUsage.BlendProbes, int lShininess = 0, IAvatarGenerator.GenerationFlags flags = IAvatarGenerator.GenerationFlags.BodyMorphs)
        {
            // Cancel any request which exists on lGameObject
            CancelRequest(lGameObject);

            if (lTextureSize < 0 || lTextureSize > 4096)
            {
                throw new ArgumentException();
            }

            if (lTextureSize > m_MaxTextureSize)
            {
                lTextureSize = m_MaxTextureSize;
            }

            Request request = new Request(lUserID, lGameObject, lPriority, lPrevConfigJson, lNextConfigJson, lTextureSize, lDynamicTextureScale, lMipmapBias, resType, lCurrentIntegrationData, Future<AvakinIntegrationData>.Create(lFinishedCallback), llightProbeUsage, lShininess, (flags & IAvatarGenerator.GenerationFlags.UseFullPbrTextureSize) > 0, (flags & IAvatarGenerator.GenerationFlags.BodyMorphs) == 0, (flags & IAvatarGenerator.GenerationFlags.HighResNonPBR) > 0, (flags & IAvatarGenerator.GenerationFlags.PrimaryAvatar) > 0);
            QueueRequest(request);

            return request.m_AsyncResult;
        }

        /// <summary>
        /// Removes every queued request for the GameObject. Decrementing i after RemoveAt keeps the
        /// loop from skipping the element that shifts into the freed index. The active request can
        /// only be asked to stop with AttemptCancel, because GenerateProcessAsync holds it; that
        /// method checks IsCancelled at several points.
        /// </summary>
        public void CancelRequest(GameObject lGameObject)
        {
            for (int i = 0; i < m_RequestQueue.Count; ++i)
            {
                Request lRequest = m_RequestQueue[i];
                if (lRequest.m_GameObject == lGameObject)
                {
                    lRequest.m_AsyncResult.AttemptCancel();
                    m_RequestQueue.RemoveAt(i);
                    --i;
                }
            }

            if (m_ActiveRequest != null)
            {
                if (m_ActiveRequest.m_GameObject == lGameObject)
                {
                    m_ActiveRequest.m_AsyncResult.AttemptCancel();
                }
            }
        }

        /// <summary>
        /// Cancels the futures of all queued requests and of the active request, then empties the
        /// queue. The active request keeps running until GenerateProcessAsync sees the
        /// cancellation.
        /// </summary>
        public void CancelAll()
        {
            for (int i = 0; i < m_RequestQueue.Count; ++i)
            {
                Request lRequest = m_RequestQueue[i];
                lRequest.m_AsyncResult.AttemptCancel();
            }

            if (m_ActiveRequest != null)
            {
                m_ActiveRequest.m_AsyncResult.AttemptCancel();
            }

            m_RequestQueue.Clear();
        }

        /// <summary>
        /// Resource list building starts before the request is inserted. GenerateResourceListAsync
        /// assigns m_Dependencies before its first await, so the future exists by the time the
        /// request can be popped. List.Sort is not stable, so requests of equal priority are not
        /// guaranteed to keep arrival order.
        /// </summary>
        private void QueueRequest(Request lRequest)
        {
            DebugLog(true, "");
            DebugLog(true, "");
            DebugLog(true, "QueueRequest " + lRequest.m_serialNumber + " " + lRequest.m_ResType + " gameObject " + lRequest.m_GameObject.name + " instance id" + lRequest.m_GameObject.GetInstanceID() + " user id " + lRequest.UserId + " " + lRequest.m_IntegrationData.m_TextureCollection.m_DynamicTextures.Count + " dynamic textures in current integration data");

            // The format mask is sampled now, at queue time. A debug toggle changed after this
            // point does not affect this request's URL chains.
            StartResourceListAsync(lRequest, GetSupportedTextureFormatConfiguration().SupportedTextureFormatMask).Forget();

            m_RequestQueue.Add(lRequest);
            m_RequestQueue.Sort(SortRequestByPriority);
        }

        /// <summary>
        /// Runs detached because QueueRequest cannot await it. Any exception is logged and rejected
        /// into m_Dependencies, so that future completes instead of staying pending for
        /// GenerateProcessAsync or PreloadResourceListAsync.
        /// </summary>
        private async UniTaskVoid StartResourceListAsync(Request lRequest, TextureFormatMask supportedTextureFormats)
        {
            try
            {
                await GenerateResourceListAsync(lRequest, supportedTextureFormats);
            }
            catch (Exception ex)
            {
                LogService.LogError(LogChannel, ex.ToString());
                lRequest.m_Dependencies.Reject(ex);
            }
        }

        /// <summary>
        /// Sorts higher priority first. For priorities A=5 and B=2 it returns 2-5=-3, so A is
        /// ordered before B.
        /// </summary>
        private static int SortRequestByPriority(Request lA, Request lB)
        {
            return lB.m_Priority - lA.m_Priority;
        }

        /// <summary>
        /// Maps the shader names that plugin materials carry to Unity shaders. Keys can share a
        /// shader: "SKJ" uses the same Avatar15/SKI shader as "SKI", and "eyes" and "mouths" both
        /// use CharacterMergeAlpha. The "pbr_" expression keys are chosen by the width test in
        /// GenerateProcessAsync.
        /// </summary>
        private static Dictionary<string, Shader> BuildShaderCache()
        {
            Dictionary<string, Shader> shaderMap = new Dictionary<string, Shader>
                                                   {
                                                       { "DiffuseTexture", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMerged") },
                                                       { "DiffuseTextureAlpha", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlpha") },
                                                       { "DiffuseTextureAlphaIntensity", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlphaInstensity") },
                                                       { "DiffuseTextureTint", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedTint") },
                                                       { "DiffuseTextureHair", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedHair") },
                                                       { "DiffuseTextureBodyHair", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedBodyHair") },
                                                       { "DiffuseTextureZWriteAlpha", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedZWriteAlpha") },
                                                       { "HAI_Alpha", ShaderLibrary.ValmetixFindShader("Avatar15/HAI_Alpha") },
                                                       { "HAI_Cutout", ShaderLibrary.ValmetixFindShader("Avatar15/HAI_Cutout") },
                                                       { "RayBeam", ShaderLibrary.ValmetixFindShader("Avakin/RayBeam") },
                                                       { "HomeFX", ShaderLibrary.ValmetixFindShader("Avakin/HomeFX") },
                                                       { "HomeFXSolid", ShaderLibrary.ValmetixFindShader("Avakin/HomeFXSolid") },
                                                       { "HAI_Cutout_S0", ShaderLibrary.ValmetixFindShader("Avatar15/HAI_Cutout_S0") },
                                                       { "PBR", ShaderLibrary.ValmetixFindShader("Avatar15/PBR") },
                                                       { "SKI", ShaderLibrary.ValmetixFindShader("Avatar15/SKI") },
                                                       { "SKJ", ShaderLibrary.ValmetixFindShader("Avatar15/SKI") },
                                                       { "SKM", ShaderLibrary.ValmetixFindShader("Avatar15/SKM") },
                                                       { "SKS", ShaderLibrary.ValmetixFindShader("Avatar15/SKS") },

                                                       // PBR
                                                       { "PBR_DiffuseTextureAlpha", ShaderLibrary.ValmetixFindShader("Avatar15/PBR_CharacterMergedAlpha") },
                                                       { "PBR_DiffuseTextureAlphaIntensity", ShaderLibrary.ValmetixFindShader("Avatar15/PBR_CharacterMergedAlphaIntensity") },

                                                       // Expressions
                                                       { "eyes", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlpha") },
                                                       { "eyebrows", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlphaInstensity") },
                                                       { "mouths", ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlpha") },
                                                       { "pbr_eyes", ShaderLibrary.ValmetixFindShader("Avatar15/PBR_Eyes") },
                                                       { "pbr_eyebrows", ShaderLibrary.ValmetixFindShader("Avatar15/PBR_Expressions") },
                                                       { "pbr_mouths", ShaderLibrary.ValmetixFindShader("Avatar15/PBR_Expressions") },
                                                   };

            // One exact pairing of device model and graphics device name gets different shaders
            // for the two alpha entries, fetched through GARRAREX.Services.ShaderLibrary.GetShader
            // rather than ValmetixFindShader. Every other device keeps the map as built above.
            if (SystemInfo.deviceModel.Equals("Amazon KFTT") && SystemInfo.graphicsDeviceName.Equals("PowerVR SGX 540"))
            {
                //Amazon Kindle HD7 & earlier version cannot support BumpSpecIntensity shader, so we use custom ones
                shaderMap["DiffuseTextureAlpha"] = GARRAREX.Services.ShaderLibrary.GetShader("Avakin/Render/CharacterMergeAlpha_KindleHD7");
                shaderMap["DiffuseTextureAlphaIntensity"] = GARRAREX.Services.ShaderLibrary.GetShader("Avakin/Render/CharacterMergeAlphaInstensity_KindleHD7");
            }

            return shaderMap;
        }

        /// <summary>
        /// Each iteration clears the active request, then either yields one frame on an empty queue
        /// or pops the head. Cancelled requests and requests whose GameObject is gone are skipped
        /// with continue, which does not yield, so a run of dead requests drains within one frame.
        /// Any exception, including the OperationCanceledException from a cancelled yield, is
        /// logged and rejects the active request's future if that future is not yet done.
        /// </summary>
        private async UniTaskVoid ProcessLoopAsync(CancellationToken cancellationToken = default)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                m_ActiveRequest = null;
                m_ActiveRequestUnstoppable = false;

                if (m_RequestQueue.Count == 0)
                {
                    await UniTask.Yield();
                }
                else
                {
                    try
                    {
                        // Popping the request off immediately may not be ideal here; we might need to
                        // peek (for threading reasons), but for now it behaves correctly
                        var request = m_ActiveRequest = m_RequestQueue[0];
                        m_RequestQueue.RemoveAt(0);

                        // Ignore cancelled requests
                        if (request.m_AsyncResult.IsCancelled)
                        {
                            continue;
                        }

                        // Unity's overloaded == makes a destroyed GameObject compare equal to
                        // null, so a request whose target was destroyed while it waited in the
                        // queue is cancelled here rather than generated.
                        if (request.m_GameObject == null)
                        {
                            request.m_AsyncResult.AttemptCancel();
                            DebugAssert.Assert(false, "AvakinGenerator Request GameObject no longer exists");
                            continue;
                        }

                        // Not awaited yet: the call runs synchronously up to its first real await.
                        // If the dependency list is already resolved, that means this request's
                        // bundle downloads are already issued when the two late-update yields
                        // below begin.
                        var generateTask = GenerateProcessAsync(request, cancellationToken);

                        // Waiting two frames before preloading keeps the next request's
                        // low-priority pre-cache from competing with this request's own loads as
                        // they start. The loop token passed here makes Shutdown abort the wait.
                        await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);
                        await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate, cancellationToken);

                        // If there is another request in the queue, preload the resources in order
                        if (m_RequestQueue.Count > 0)
                        {
                            var nextRequest = m_RequestQueue[0];
                            if (!nextRequest.m_hasTriggeredPreload)
                            {
                                nextRequest.m_hasTriggeredPreload = true;
                                PreloadResourceListAsync(nextRequest, cancellationToken).Forget();
                            }
                        }

                        // Awaiting here means GenerateProcessAsync calls never overlap. That
                        // protects the shared temporal texture cache, m_GeneratePreviousInstanceID
                        // and the static profile data.
                        await generateTask;
                    }
                    catch (Exception ex)
                    {
                        LogService.LogError(LogChannel, ex.ToString());
                        if (m_ActiveRequest != null && !m_ActiveRequest.m_AsyncResult.IsDone)
                        {
                            m_ActiveRequest.m_AsyncResult.Reject(ex);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns HIGH for every user ID in the shown code.
        /// </summary>
        public AvakinGraphicsManager.ResolutionType DetermineWhatResolutionIsNeeded(string userID)
        {
            return AvakinGraphicsManager.ResolutionType.HIGH;
        }

        /// <summary>
        /// Later checks overwrite earlier ones, so the transcode format goes by precedence ETC2
        /// &gt; DXT5 &gt; PVRTC &gt; RGBA32. A device reporting both PVRTC and ETC2 gets
        /// ETC2_RGBA8. The choice is made from the device mask before the allowed-mask filtering
        /// below, so TranscodeTextureFormat reflects device support only.
        /// </summary>
        public static SupportedTextureFormatConfiguration GetSupportedTextureFormatConfiguration()
        {
            var config = new SupportedTextureFormatConfiguration();
            var supportedTextureFormats = GetSupportedTextureFormats();

            TextureFormat preferredTextureFormat = TextureFormat.RGBA32;
            if ((supportedTextureFormats & TextureFormatMask.PVRTC) != 0)
            {
                preferredTextureFormat = TextureFormat.PVRTC_RGBA4;
            }
            if ((supportedTextureFormats & TextureFormatMask.DXT5) != 0)
            {
                preferredTextureFormat = TextureFormat.DXT5;
            }
            if ((supportedTextureFormats & TextureFormatMask.ETC2) != 0)
            {
                preferredTextureFormat = TextureFormat.ETC2_RGBA8;
            }

            DebugLog(_enableTexturePrint, "supported formats: " +  supportedTextureFormats);

            if ((supportedTextureFormats & TextureFormatMask.BASIS) != 0 && (supportedTextureFormats & TextureFormatMask.Platform) == 0)
            {
                // If the device supports BASIS but does not have a suuported native format, then we can't use any platform transcoded textures
                supportedTextureFormats &= ~(TextureFormatMask.BASIS);
            }

            if (!GARRAREX.Services.Configuration.GetValue("avakin.allowed_texture_format_mask", out int allowedTextureFormatMask))
            {
                // Defaults to all formats allowed
                allowedTextureFormatMask = (int)AllowedTextureFormats.BASIS | (int)AllowedTextureFormats.Platform | (int)AllowedTextureFormats.Uncompressed;
            }

            DebugLog(_enableTexturePrint, "allowed formats: " +  allowedTextureFormatMask);
            // Clearing BASIS or the three platform bits here shrinks the set of URLs
            // GenerateResourceListAsync will add to a chain. The uncompressed bit is never cleared
            // by this method.
            if ((allowedTextureFormatMask & (int)AllowedTextureFormats.BASIS) == 0)
            {
                supportedTextureFormats &= ~(TextureFormatMask.BASIS);
            }

            if ((allowedTextureFormatMask & (int)AllowedTextureFormats.Platform) == 0)
            {
                supportedTextureFormats &= ~(TextureFormatMask.PVRTC | TextureFormatMask.ETC2 | TextureFormatMask.DXT5);
            }

            config.SupportedTextureFormatMask = supportedTextureFormats;
            config.AllowedTextureFormatMask = allowedTextureFormatMask;
            config.TranscodeTextureFormat = preferredTextureFormat;
            return config;
        }

        /// <summary>
        /// Reads the device mask from configuration and then applies the debug panel mask. Passing
        /// true skips the debug mask and returns the configured value unchanged. For example, with
        /// the PVRTC toggle off, a configured mask containing PVRTC comes back without it.
        /// </summary>
        private static TextureFormatMask GetSupportedTextureFormats(bool ignoreDebugVUEnable = false)
        {
            // Get supported texture formats from configuration settings
            uint supportedTextureFormats = 0;
            if (!GARRAREX.Services.Configuration.GetValue("avakin.supported_texture_formats", out supportedTextureFormats))
            {
                // Defaults to RGBA only
                supportedTextureFormats = 1u;
            }

            // Apply debug enabled mask
            if (!ignoreDebugVUEnable)
            {
                supportedTextureFormats &= m_debugVUEnabledTextureFormats;
            }

            return (TextureFormatMask)supportedTextureFormats;
        }
        
        /// <summary>
        /// Computes the byte size of a full mip chain for the format and asserts it fits in the
        /// buffer, which holds four bytes per Color32 element. It then hands the buffer to the
        /// streaming system, keyed by discCacheKey, and returns the TextureStream it creates.
        /// </summary>
        private TextureStream CreateTextureStream(int width,
                                                  int height,
                                                  TextureFormat format,
                                                  NativeArray<Color32> data,
                                                  string textureName,
                                                  string discCacheKey,
                                                  AvakinTextureStreamSystem.TexturePriority priority,
                                                  float mipmapBias)
        {
            DebugLog(_enableTexturePrint, "CreateUnityTexture " + width + "x" + height + " " + discCacheKey + " " );
            var dataSize = Texture2DExtension.GetSizeInBytes(width, height, format, true);
            DebugAssert.Assert(dataSize <= data.Length * 4);
            var desc = new AvakinTextureStreamSystem.TextureDescription()
            {
                Key = discCacheKey,

                Name = textureName,
                Width = width,
                Height = height,
                Format = format,
                WrapMode = TextureWrapMode.Clamp,
                Priority = priority,
                Data = data,
                DataSizeInBytes = dataSize,
            };
            
            return mTextureStreamingSystem.Create(desc);
        }

        /// <summary>
        /// Creates a texture with a mip chain and loads the raw bytes into it. Apply(false, false)
        /// neither regenerates mipmaps nor drops the CPU copy, so the buffer has to contain every
        /// mip level already. GenerateProcessAsync disposes the plugin image right after this call
        /// returns.
        /// </summary>
        private Texture2D CreateTextureWithUnsafeIntPtr(int width, int height, TextureFormat format, IntPtr dataPtr, int dataSizeInBytes, string textureName)
        {
            var newTexture = new Texture2D(width, height, format, true);
            newTexture.name = textureName;
           
            newTexture.wrapMode = TextureWrapMode.Clamp;
            newTexture.LoadRawTextureData(dataPtr, dataSizeInBytes);
            newTexture.Apply(false, false);

            return newTexture;
        }

        /// <summary>
        /// Maps plugin material names to the keys looked up in the cache given to
        /// ApplyTexturesToMaterials. For example, "SkinNormal" becomes "/GeneratedSkinTexture_1"
        /// and "dynamic_3" becomes "/GeneratedDynamicTexture_3"; Convert.ToInt32 turns "dynamic_03"
        /// into the same key. Other names return an empty string.
        /// </summary>
        private string TranslateMaterialName(string name)
        {
            switch (name)
            {
                case "Skin":
                {
                    return "/GeneratedSkinTexture";
                }
                case "SkinNormal":
                {
                    return "/GeneratedSkinTexture_1";
                }
                case "SkinDetail":
                {
                    return "/GeneratedSkinTexture_2";
                }
                case "eyes":
                {
                    return "/eyes-expression0";
                }
                case "eyebrows":
                {
                    return "/eyebrows-expression0";
                }
                case "mouths":
                {
                    return "/mouths-expression0";
                }
                default:
                {
                    if (name.StartsWith("dynamic_"))
                    {
                        // "dynamic_" with nothing after it, or a non-numeric part such as
                        // "dynamic_a", makes Convert.ToInt32 throw FormatException. A name with no
                        // text after "dynamic" at all makes the index [1] throw.
                        var sID = Convert.ToInt32(name.Split('_')[1]);
                        return ZString.Format("/GeneratedDynamicTexture_{0}", sID);
                    }

                    break;
                }
            }

            return "";
        }

        /// <summary>
        /// Used when a generation changed neither the model nor its materials: the new textures are
        /// rebound onto the existing materials. The main texture is found by translated material
        /// name. _SecondTex and _ThirdTex are replaced by the first cached texture whose object
        /// name equals the one currently bound, found by a linear scan. A null array does nothing.
        /// </summary>
        private void ApplyTexturesToMaterials(Material[] materials, Dictionary<string, Texture2D> cache, bool reduced = false)
        {
            if(materials == null)
            {
                return;
            }
            foreach(Material mat in materials)
            {
                string materialName = TranslateMaterialName(mat.name);
                if(cache.ContainsKey(materialName))
                {
                    Texture2D cacheMaterial = cache[materialName];
                    mat.mainTexture = cacheMaterial;
                }

                if (mat.HasProperty("_SecondTex"))
                {
                    var tex = mat.GetTexture("_SecondTex");
                    if (tex)
                    {
                        string name = tex.name;
                        foreach (var pair in cache)
                        {
                            Texture2D item = pair.Value;
                            if (item.name == name)
                            {
                                mat.SetTexture("_SecondTex", item);
                                break;
                            }
                        }
                    }
                }

                if (mat.HasProperty("_ThirdTex"))
                {
                    var tex = mat.GetTexture("_ThirdTex");
                    if (tex)
                    {
                        string name = tex.name;
                        foreach (var pair in cache)
                        {
                            Texture2D item = pair.Value;
                            if (item.name == name)
                            {
                                mat.SetTexture("_ThirdTex", item);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// drawAllItems is true only for the first material blit across all items. A null or empty
        /// list fills gray once. Each item adds its AO texture plus a texture and a blend mask per
        /// material; the cache (capacity 8) drops the least recently used, never the AO or the
        /// material being drawn.
        /// </summary>
        private async UniTask ComposeUgcItemTexture(AvakinUnityPlugin.TextureType textureType, IntPtr textureOutput, string[] itemIdList)
        {
            if (itemIdList == null || itemIdList.Length == 0)
            {
                // Draw a gray texture
                AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, true, null);
                return;
            }

            // drawAllItems spans all items while isFirst below restarts for each item. With two
            // items of two materials each, the blits pass (isFirst, drawAllItems) as (true, true),
            // (false, false), (true, false), (false, false).
            bool drawAllItems = true;
            foreach (var itemId in itemIdList)
            {
                // Items are fetched one at a time in list order. A missing item still gets a fill
                // call, so the output texture is always drawn to for every ID.
                UgcItem ugcItem = await GARRAREX.Services.UgcItemController.GetItem(itemId);
                if (ugcItem == null)
                {
                    // Blit gray if we're missing anything
                    AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, true, ugcItem, drawAllItems);
                    continue;
                }
                // TemplateVariant and its textures are only read after loading has finished.
                await ugcItem.AwaitLoading();

                // Load the AO texture
                var aoTextureData = await ugcItem.TemplateVariant.AoTexture.GetBytes();
                if (aoTextureData != null)
                {
                    // The AO texture goes into the cache before any material texture of the item,
                    // which is what lets the TryGetValue in the loop keep it at the recent end of
                    // the LRU.
                    m_UgcResourceCache.Add(ugcItem.TemplateVariant.AoTexture.Name, new NativeBuffer(aoTextureData, Unity.Collections.Allocator.Persistent));
                }

                if (ugcItem == null || ugcItem.Materials.Count == 0)
                {
                    // Blit gray if we're missing anything
                    AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, true, ugcItem, drawAllItems);
                }
                else
                {
                    // isFirst is true only for an item's first material blit.
                    bool isFirst = true;
                    foreach (var material in ugcItem.Materials)
                    {
                        // Every blit reads the item's AO texture: using it keeps it the most
                        // recent entry, so the materials' own entries never drop it from the cache.
                        m_UgcResourceCache.TryGetValue(ugcItem.TemplateVariant.AoTexture.Name, out _);

                        // Add texture and blend mask to the native cache
                        var textureData = await material.Texture.GetBytes();
                        if (textureData != null)
                        {
                            m_UgcResourceCache.Add(material.Texture.Name, new NativeBuffer(textureData, Unity.Collections.Allocator.Persistent));
                        }

                        var blendMaskData = await material.BlendMask.GetBytes();
                        if (blendMaskData != null)
                        {
                            m_UgcResourceCache.Add(material.BlendMask.Name, new NativeBuffer(blendMaskData, Unity.Collections.Allocator.Persistent));
                        }

                        // Perform the actual blit, which will mark the cached textures as in-use until we clear the cache
                        AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureOutput, isFirst, ugcItem, material, drawAllItems);
                        isFirst = false;
                        drawAllItems = false;
                    }
                }

                // Runs after all of this item's blits, before the next item is fetched.
                ugcItem.Unload();
            }

            // Clear the cache, release our Retain()s so the plugin will properly Dispose of it
            m_UgcResourceCache.Clear();
        }


        /// <summary>
        /// Runs one request end to end. It waits for the dependency list, loads every bundle,
        /// builds the plugin task from the previous and next config JSON, and runs it on the thread
        /// pool. It then creates Unity textures and model objects for each update flag set in the
        /// result, integrates them into the request's existing data and resolves the future.
        /// Cancellation is checked after loading, after the plugin task and before integration;
        /// paths that return early after the plugin stage destroy what they built and reset
        /// m_GeneratePreviousInstanceID.
        /// </summary>
        private async UniTask GenerateProcessAsync(Request lRequest, CancellationToken cancelToken = default)
        {
            // Measures the whole method. The result is logged at the end and stored in
            // MaterialEditorTest for the debug panel.
            System.Diagnostics.Stopwatch testTime = new System.Diagnostics.Stopwatch();
            testTime.Start();

            DebugLog(true, "Generate " + lRequest.m_serialNumber + " " + lRequest.m_ResType + ". gameObject " + lRequest.m_GameObject.name + " instance id " + lRequest.m_GameObject.GetInstanceID() + " config hash " + lRequest.m_NextConfigJson.GetHashCode());
            // The profile data is static and cleared per generation, so the printed values and the
            // profiling windows always describe the most recent generation only.
            m_profileData.Clear();
            ulong avakinGenerateStartTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            ulong startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            IDisposable telemetryEvent = m_GenerateTimeline.NewEvent("GENERATE::LOAD", "avakin_id", lRequest.m_UniqueIdentifer);
            SupportedTextureFormatConfiguration textureFormatConfiguration = GetSupportedTextureFormatConfiguration();
            ulong requestWaitStartTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // Wait on any preloaded config changes from the earlier GenerateResourceListAsync
            if (!lRequest.m_Dependencies.IsDone)
            {
                // This waits for the list that StartResourceListAsync started building at queue
                // time. Usually it is already done when the request reaches the front of the
                // queue.
                await lRequest.m_Dependencies.ToUniTask();
            }

            // Now load all the resources we need
            List<ResourceIdentifier> dependencies = lRequest.m_Dependencies.Get();
            // If more than the cache capacity were loaded, later bundles would evict earlier ones
            // before the plugin runs, and the missing-dependency loop below would report them.
            DebugAssert.Assert(dependencies.Count <= ASSETBUNDLE_CACHE_CAPCITY, $"Too many dependencies generated for a single AvakinGenerator request, {dependencies.Count}");

            // Every chain loads in parallel. When the loop token cancels, the await ends with
            // OperationCanceledException, which ProcessLoopAsync catches.
            await LoadResourceListAsync(dependencies, cancelToken);

            // A request cancelled during loading stops before the plugin is touched. Its loaded
            // bundles stay in the LRU and can serve later requests.
            if (lRequest.m_AsyncResult.IsCancelled)
            {
                telemetryEvent.Dispose();
                return;
            }

            telemetryEvent.Dispose();
            DebugLog(_enableResourcePrint, "Resources loaded");
            // Progress moves through 0.5, 0.75, 0.85 and 0.9 at fixed stages before Resolve.
            lRequest.m_AsyncResult.Progress = 0.5f;
            m_profileData.loadResources += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            m_profileData.loadResources_RequestWait += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(requestWaitStartTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            // Plan asset composition on the main thread
            var avakinConfigJsonPrev = lRequest.m_PrevConfigJson;
            // Consumes the one-shot flag set by the debug panel when the texture format mask
            // changes. The null previous config is passed to HandSlots.Plan and to the generate
            // task, and the flag is cleared so only this one generation is affected.
            if (m_forceRebuild)
            {
                avakinConfigJsonPrev = null;
                m_forceRebuild = false;
            }

            telemetryEvent = m_GenerateTimeline.NewEvent("GENERATE::PLUGIN", "avakin_id", lRequest.m_UniqueIdentifer);
            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // Only reports Standard bundles absent from the cache, through an error log and an
            // assert; generation continues regardless. UGC bundles are stored under their bundle
            // names, not this key, and are not checked here.
            for (int i = 0; i < dependencies.Count; ++i)
            {
                ResourceIdentifier resource = dependencies[i];
                if (resource.Type == ResourceType.Standard)
                {
                    if (!m_ResourceBundleCache.ContainsKey(resource.BundleCacheKey))
                    {
                        LogService.LogError(ZString.Format("AvakinGeneratorProcessAsync - Missing dependencies for {0}, {1}", lRequest.m_GameObject.name, resource.BundleCacheKey));
                        DebugAssert.Assert(false, "Missing dependencies in AvakinGeneratorProcessAsync");
                    }
                }
            }
            // Built with the same arguments GenerateResourceListAsync used, after that method's
            // UpdateConfig and any body-morph clearing have already modified m_NextConfigJson.
            string nextJson = lRequest.m_NextConfigJson.CreateJsonAvakin(true, true);

            // The lookup gives HandSlots.Plan access to cached bundles and returns null for a
            // missing key. Plan takes the previous JSON by ref, so avakinConfigJsonPrev may change
            // before it reaches the task. When Plan returns null, the task gets the plain next
            // JSON.
            var handPlan = Valmetix.HandSlots.Plan(
                                              lRequest.m_NextConfigJson,
                                              nextJson,
                                              ref avakinConfigJsonPrev,
                                              (valmetixKey) =>
                                              {
                                                  return m_ResourceBundleCache.TryGetValue(valmetixKey, out NativeBuffer bytes) ? bytes : null;
                                              });

            var lGenerateTask = AvakinGenerateTask.Create(
                                    lRequest.UserId,
                                    avakinConfigJsonPrev,
                                    handPlan?.PluginJson ?? nextJson,
                                    lRequest.m_TextureSize,
                                    lRequest.m_TextureMemoryMultiplier,
                                    textureFormatConfiguration.TranscodeTextureFormat,
                                    lRequest.m_Shininess,
                                    lRequest.m_UseFullPbrTextureSize,
                                    lRequest.m_DisableBodyMorphs,
                                    lRequest.m_HighResNonPBR);

            lGenerateTask.ValmetixHands = handPlan;

            // The plugin's internal cache is kept across consecutive generations for the same
            // GameObject and cleared when the target changes. A reset to -1 on failure or cancel
            // forces a clear next time.
            if (lRequest.m_GameObject.GetInstanceID() != m_GeneratePreviousInstanceID)
            {
                AvakinUnityPlugin.AvakinGenerator_ClearInternalCache();
            }

            m_GeneratePreviousInstanceID = lRequest.m_GameObject.GetInstanceID();

            // The plugin work runs on the UniTask thread pool and this method resumes once it
            // finishes. Everything after this point creates Unity objects.
            await lGenerateTask.ExecuteOnUniTaskThreadPoolAsync(true);

            // A failed task rejects the caller's future with the task's failure and forgets the
            // previous instance, so the next generation starts with a cleared plugin cache.
            if (!lGenerateTask.IsSuccess)
            {
                LogService.LogError(ZString.Format("AvakinGeneratorTask Failed - {0} - {1}", lGenerateTask.GetFailure().Message, lGenerateTask.GetFailure().StackTrace));
                lRequest.m_AsyncResult.Reject(lGenerateTask.GetFailure());
                telemetryEvent.Dispose();
                m_GeneratePreviousInstanceID = -1;
                return;
            }

            m_profileData.generate += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            telemetryEvent.Dispose();

            AvakinGenerationData lGenerationData = lGenerateTask.Get();
            AvakinUpdateFlags lUpdateFlags = lGenerationData.m_UpdateFlags;

            DebugLog(true, "GenerateTask done.  Update flags " + lUpdateFlags);
            lRequest.m_AsyncResult.Progress = 0.75f;

            // Texture stream cache keys use the GameObject's instance ID, not the user ID. Two
            // GameObjects showing the same user therefore get separate cached textures.
            string lGameObjectInstanceID = lRequest.m_GameObject.GetInstanceID().ToString();

            // A request cancelled while the plugin ran returns before any Unity texture or object
            // is created.
            if (lRequest.m_AsyncResult.IsCancelled)
            {
                m_GeneratePreviousInstanceID = -1;
                return;
            }

            m_ActiveRequestUnstoppable = true;

            // Only checked when the asset shininess level is above 0. It becomes true when the
            // "skin" slot's item has a non-empty bundle name, and then the normal and detail
            // textures below are generated in addition to the skin texture.
            bool pbrSkinEquipped = false;
            if (GARRAREX.Services.QualitySettingsController.AssetShininessLevel > 0)
            {
                AvakinConfigJson lAvakinConfig = new AvakinConfigJson(nextJson);
                List<ItemDetails> lItemDetails = lAvakinConfig.GetDetails();

                for (int i = 0; i < lItemDetails.Count; ++i)
                {
                    ItemDetails itemDetail = lItemDetails[i];
                    if (itemDetail.SlotName.Equals("skin"))
                    {
                        pbrSkinEquipped = itemDetail.BundleName != "";
                        break;
                    }
                }
            }

            // Holds only what this generation produced. Integrate later merges it into the
            // request's existing data according to the update flags, so anything not regenerated
            // keeps its current value there.
            AvakinIntegrationData lIntegrationData = new AvakinIntegrationData
                                                     {
                                                         m_AvakinConfigJson = nextJson,
                                                         m_ResolutionType = lRequest.m_ResType
                                                     };

            // generate skin texture
            using (m_GenerateTimeline.NewEvent("GENERATE::SKIN", "avakin_id", lRequest.m_UniqueIdentifer))
            {
                // The texture name is per user while the cache key is per GameObject instance. For
                // instance 123, the key is "123_skin".
                string skinTextureName = ZString.Format("{0}_GeneratedSkinTexture", lRequest.m_UniqueIdentifer);
                string discCacheKey = ZString.Format("{0}_skin", lGameObjectInstanceID);
                startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

                if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) != 0)
                {
                    DebugLog(_enableTexturePrint, "UpdateFlags SKIN_TEXTURE");

                    AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.SKIN;

                    int width;
                    int height;
                    int valmetixTextureFormat;
                    int mipCount;
                    AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out mipCount, out valmetixTextureFormat);

                    var unityFormat = valmetixTextureFormat.LockwoodTextureFormatToUnity();
                    // The plugin reports the byte size including mips, and the buffer holds four
                    // bytes per Color32, hence the shift by two. A 4,194,304-byte size gives
                    // 1,048,576 elements. A size that is not a multiple of 4 would lose its last 1
                    // to 3 bytes.
                    int size = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, mipCount, valmetixTextureFormat);

                    // A Temp allocation cannot outlive the frame it was made in, so the using
                    // block ends before the yield below.
                    using (var textureData = new NativeArray<Color32>(size >> 2, Unity.Collections.Allocator.Temp))
                    {
                        AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureData.GetUnsafeIntPtr(), false, null);

                        // Streaming priorities are Diffuse for the skin, Normal for the normal and
                        // detail textures and None for the dynamic textures. Each has the Primary
                        // bit added when the request is for the primary avatar.
                        var priority = AvakinTextureStreamSystem.TexturePriority.Diffuse;
                        if (lRequest.m_IsPrimaryAvatar)
                        {
                            priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                        }
                        
                        TextureStream skin = CreateTextureStream(width, height, unityFormat, textureData, skinTextureName, discCacheKey, priority, lRequest.m_MipmapBias);
                        lIntegrationData.m_TextureCollection.m_SkinTexture = skin;
                        DebugLog(EnableIntegratePrint, "Add skin texture to integration " + (skin != null ? skin.UnityTexture.name : "(null)"));
                    }

                    // Yielding after each generated texture spreads the texture work over several
                    // frames.
                    await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
                }

                m_profileData.createSkinTexture += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            }

            // The normal and detail textures need both a PBR skin in the config and the
            // SKIN_TEXTURE update flag; otherwise the request's existing ones are left untouched.
            if (pbrSkinEquipped)
            {
                // generate normal texture
                using (m_GenerateTimeline.NewEvent("GENERATE::SKIN_NORMAL", "avakin_id", lRequest.m_UniqueIdentifer))
                {
                    // The suffix 1 names the normal texture and 2 the detail texture, both in the
                    // texture name and in the per-instance cache key.
                    string skinTextureName = ZString.Format("{0}_GeneratedSkinTexture_{1}", lRequest.m_UniqueIdentifer, 1);
                    string discCacheKey = ZString.Format("{0}_skin_{1}", lGameObjectInstanceID, 1);
                    startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

                    if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) != 0)
                    {
                        DebugLog(_enableTexturePrint, "UpdateFlags SKIN_TEXTURE");

                        AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.SKIN_NORMAL;

                        int width;
                        int height;
                        int valmetixTextureFormat;
                        int mipCount;
                        AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out mipCount, out valmetixTextureFormat);

                        var unityFormat = valmetixTextureFormat.LockwoodTextureFormatToUnity();
                        int size = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, mipCount, valmetixTextureFormat);

                        using (var textureData = new NativeArray<Color32>(size >> 2, Unity.Collections.Allocator.Temp))
                        {
                            AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureData.GetUnsafeIntPtr(), false, null);

                            var priority = AvakinTextureStreamSystem.TexturePriority.Normal;
                            if (lRequest.m_IsPrimaryAvatar)
                            {
                                priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                            }
                            
                            TextureStream skin = CreateTextureStream(width, height, unityFormat, textureData, skinTextureName, discCacheKey, priority, lRequest.m_MipmapBias);
                            lIntegrationData.m_TextureCollection.m_SkinNormalTexture = skin;
                            DebugLog(EnableIntegratePrint, "Add skin texture to integration " + (skin != null ? skin.UnityTexture.name : "(null)"));
                        }

                        await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
                    }

                    m_profileData.createSkinTexture += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
                }

                // generate detail texture
                using (m_GenerateTimeline.NewEvent("GENERATE::SKIN_DETAIL", "avakin_id", lRequest.m_UniqueIdentifer))
                {
                    string skinTextureName = ZString.Format("{0}_GeneratedSkinTexture_{1}", lRequest.m_UniqueIdentifer, 2);
                    string discCacheKey = ZString.Format("{0}_skin_{1}", lGameObjectInstanceID, 2);
                    startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

                    if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) != 0)
                    {
                        DebugLog(_enableTexturePrint, "UpdateFlags SKIN_TEXTURE");

                        AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.SKIN_DETAIL;

                        int width;
                        int height;
                        int valmetixTextureFormat;
                        int mipCount;
                        AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out mipCount, out valmetixTextureFormat);

                        var unityFormat = valmetixTextureFormat.LockwoodTextureFormatToUnity();
                        int size = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, mipCount, valmetixTextureFormat);

                        using (var textureData = new NativeArray<Color32>(size >> 2, Unity.Collections.Allocator.Temp))
                        {
                            AvakinUnityPlugin.AvakinGenerator_FillTexture(textureType, textureData.GetUnsafeIntPtr(), false, null);

                            var priority = AvakinTextureStreamSystem.TexturePriority.Normal;
                            if (lRequest.m_IsPrimaryAvatar)
                            {
                                priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                            }
                            
                            TextureStream skin = CreateTextureStream(width, height, unityFormat, textureData, skinTextureName, discCacheKey, priority, lRequest.m_MipmapBias);
                            DebugLog(EnableIntegratePrint, "Add skin texture to integration " + (skin != null ? skin.UnityTexture.name : "(null)"));
                            lIntegrationData.m_TextureCollection.m_SkinDetailTexture = skin;
                        }

                        await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
                    }

                    m_profileData.createSkinTexture += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
                }
            }

            // This block always gathers UGC item IDs and asks the plugin for the dynamic texture
            // count, but textures are only composed when DYNAMIC_TEXTURES is set.
            lRequest.m_AsyncResult.Progress = 0.85f;
            {
                DebugLog(_enableTexturePrint, "UpdateFlags DYNAMIC_TEXTURE");
                startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

                // Parse the resource list for Ugc items
                var ugcItemIds = new List<string>();
                // Collects the IDs of every UGC resource in the dependency list. Each dynamic
                // texture is composed from all of them, and an empty list gives a gray fill.
                for (int i = 0; i < dependencies.Count; ++i)
                {
                    ResourceIdentifier resource = dependencies[i];
                    if (resource.Type == ResourceType.UserGeneratedContent)
                    {
                        ugcItemIds.Add(resource.ItemId);
                    }
                }

                // generate all dynamic textures
                int numDynamicTextures = AvakinUnityPlugin.AvakinGenerator_GetNumDynamicTextures();
                for (int i = 0; i < numDynamicTextures; ++i)
                {
                    using (m_GenerateTimeline.NewEvent($"GENERATE::DYNAMIC_{i}", "avakin_id", lRequest.m_UniqueIdentifer))
                    {
                        string dynamicTextureName = ZString.Format("{0}_GeneratedDynamicTexture_{1}", lRequest.m_UniqueIdentifer, i);
                        string dynamicCacheKey = ZString.Format("{0}_dynamic_{1}", lGameObjectInstanceID, i);

                        if ((lUpdateFlags & AvakinUpdateFlags.DYNAMIC_TEXTURES) != 0)
                        {
                            // Texture types for dynamic textures follow DYNAMIC_DRAWER_TEXTURE
                            // consecutively, so texture i is that value plus i.
                            AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.DYNAMIC_DRAWER_TEXTURE + i;

                            int width;
                            int height;
                            int valmetixTextureFormat;
                            int mipCount;
                            AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out mipCount, out valmetixTextureFormat);

                            var unityFormat = valmetixTextureFormat.LockwoodTextureFormatToUnity();
                            int size = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, mipCount, valmetixTextureFormat);

                            DebugLog(_enableTexturePrint, "Dynamic texture " + i + " is " + width + "x" + height + " " + unityFormat);

                            // TempJob rather than Temp, because ComposeUgcItemTexture awaits item
                            // loads before the buffer is filled and disposed.
                            using (var dynamicTextureData = new NativeArray<Color32>(size >> 2, Unity.Collections.Allocator.TempJob))
                            {
                                await ComposeUgcItemTexture(textureType, dynamicTextureData.GetUnsafeIntPtr(), ugcItemIds.ToArray());

                                var priority = AvakinTextureStreamSystem.TexturePriority.None;
                                if (lRequest.m_IsPrimaryAvatar)
                                {
                                    priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                                }
                                
                                TextureStream dynamicTexture = CreateTextureStream(width, height, unityFormat, dynamicTextureData, dynamicTextureName, dynamicCacheKey, priority, lRequest.m_MipmapBias);
                                lIntegrationData.m_TextureCollection.m_DynamicTextures.Add(dynamicTexture);
                                DebugLog(EnableIntegratePrint, "Add dynamic texture " + i + " to integration " + (dynamicTexture != null ? dynamicTexture.UnityTexture.name : "(null)"));
                            }
                        }
                    }
                }

                m_profileData.createDynamicTextures += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            }

            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            // Each expression texture is created only when its own flag is set. The uncompressed
            // image is copied into an RGBA32 Texture2D, the compressed images are stored in the
            // integration data, and the plugin image is then disposed.
            if ((lUpdateFlags & (AvakinUpdateFlags.EYE_TEXTURE | AvakinUpdateFlags.EYEBROW_TEXTURE | AvakinUpdateFlags.MOUTH_TEXTURE)) != 0)
            {
                using (m_GenerateTimeline.NewEvent("GENERATE::EXPRESSIONS", "avakin_id", lRequest.m_UniqueIdentifer))
                {
                    // create Eye Unity Texture
                    if ((lUpdateFlags & AvakinUpdateFlags.EYE_TEXTURE) != 0)
                    {
                        if (lGenerationData == null || lGenerationData.m_EyeImage == null || lGenerationData.m_EyeImage.m_Data == null)
                        {
                            LogService.Log("HERE");
                        }

                        int length = lGenerationData.m_EyeImage.m_Data.GetCapcity();
                        // LoadRawTextureData copies the bytes into the texture, which is why the
                        // plugin image can be disposed directly afterwards.
                        lIntegrationData.m_TextureCollection.m_EyeTexture = CreateTextureWithUnsafeIntPtr(lGenerationData.m_EyeImage.m_Width, lGenerationData.m_EyeImage.m_Height, TextureFormat.RGBA32, lGenerationData.m_EyeImage.m_Data.GetPtr(), length, ZString.Format("{0}_EyeTexture", lRequest.m_UniqueIdentifer));
                        lIntegrationData.m_EyeCompressedImages = lGenerationData.m_EyeCompressedData;

                        lGenerationData.m_EyeImage.Dispose();
                    }

                    // create Eyebrow Unity Texture
                    if ((lUpdateFlags & AvakinUpdateFlags.EYEBROW_TEXTURE) != 0)
                    {
                        if (lGenerationData == null || lGenerationData.m_EyebrowImage == null || lGenerationData.m_EyebrowImage.m_Data == null)
                        {
                            LogService.Log("HERE");
                        }

                        int length = lGenerationData.m_EyebrowImage.m_Data.GetCapcity();
                        lIntegrationData.m_TextureCollection.m_EyebrowTexture = CreateTextureWithUnsafeIntPtr(lGenerationData.m_EyebrowImage.m_Width, lGenerationData.m_EyebrowImage.m_Height, TextureFormat.RGBA32, lGenerationData.m_EyebrowImage.m_Data.GetPtr(), length, ZString.Format("{0}_EyebrowTexture", lRequest.m_UniqueIdentifer));
                        lIntegrationData.m_EyebrowCompressedImages = lGenerationData.m_EyebrowCompressedData;

                        lGenerationData.m_EyebrowImage.Dispose();
                    }

                    // create Mouth Unity Texture
                    if ((lUpdateFlags & AvakinUpdateFlags.MOUTH_TEXTURE) != 0)
                    {
                        if (lGenerationData == null || lGenerationData.m_MouthImage == null || lGenerationData.m_MouthImage.m_Data == null)
                        {
                            LogService.Log("HERE");
                        }

                        int length = lGenerationData.m_MouthImage.m_Data.GetCapcity();
                        lIntegrationData.m_TextureCollection.m_MouthTexture = CreateTextureWithUnsafeIntPtr(lGenerationData.m_MouthImage.m_Width, lGenerationData.m_MouthImage.m_Height, TextureFormat.RGBA32, lGenerationData.m_MouthImage.m_Data.GetPtr(), length, ZString.Format("{0}_MouthTexture", lRequest.m_UniqueIdentifer));
                        lIntegrationData.m_MouthCompressedImages = lGenerationData.m_MouthCompressedData;

                        lGenerationData.m_MouthImage.Dispose();
                    }
                    
                    // This yields one frame only when lUpdateFlags has a bit outside
                    // EXPRESSION_TEXTURES. With expression bits only, the method continues in the
                    // same frame.
                    if ((lUpdateFlags & ~AvakinUpdateFlags.EXPRESSION_TEXTURES) != 0)
                    {
                        await UniTask.Yield(PlayerLoopTiming.LastPostLateUpdate);
                    }
                }
            }
            m_profileData.createExpressionTextures += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            // Move current items to cache temporarily
            lRequest.m_AsyncResult.Progress = 0.9f;
            // The cache is rebuilt with the request's current textures first and this generation's
            // textures second, so the model copy or rebinding below sees both.
            m_TemporalTextureCache.Clear();
            lRequest.m_IntegrationData.m_TextureCollection.AddToTextureCache(m_TemporalTextureCache);
            lIntegrationData.m_TextureCollection.AddToTextureCache(m_TemporalTextureCache);

            // generate model
            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            // A model copy or material update needs both a MODEL or MATERIALS flag and a model
            // from the plugin. In every other case the new textures are only rebound onto the
            // existing materials.
            if ((lUpdateFlags & (AvakinUpdateFlags.MODEL | AvakinUpdateFlags.MATERIALS)) != 0 && lGenerationData.m_Model != null)
            {
                if ((lUpdateFlags & AvakinUpdateFlags.MODEL) != 0)
                {
                    // If the GameObject was destroyed by now, the request is cancelled and
                    // everything generated so far is destroyed.
                    if (lRequest.m_GameObject == null)
                    {
                        lRequest.m_AsyncResult.AttemptCancel();
                        lIntegrationData.Destroy();
                        m_GeneratePreviousInstanceID = -1;
                        return;
                    }

                    {
                        DebugLog(_enableModelPrint, "UpdateFlags MODEL");
                        for (int i = 0; i < lGenerationData.m_Model.Materials.Length; i++)
                        {
                            DebugLog(_enableModelPrint, "    material " + i + ": " + lGenerationData.m_Model.Materials[i].name + "shader : " + lGenerationData.m_Model.Materials[i].shaderName);
                        }

                        for (int i = 0; i < lGenerationData.m_Model.Meshes.Length; i++)
                        {
                            DebugLog(_enableModelPrint, "    mesh " + i + ": " + lGenerationData.m_Model.Meshes[i].name);
                        }

                        var go = new GameObject();
                        // Builds the new hierarchy under a detached object, resolving textures
                        // through the temporal cache and shaders through the shader map, and
                        // returns the materials and meshes it created.
                        lGenerationData.m_Model.CopyToUnity(lRequest.m_GameObject.transform, go.transform, m_TemporalTextureCache, m_ShaderCache, out var matts, out var meshes, lRequest.m_lightProbeUsage);

                        // If the cache holds a "_TintColours" texture after the copy, it is
                        // recorded as the tint texture.
                        if (m_TemporalTextureCache.ContainsKey("_TintColours"))
                        {
                            lIntegrationData.m_TextureCollection.m_TintTexture = m_TemporalTextureCache["_TintColours"];
                        }

                        // The old children are looked up before the new object is named "Mesh" and
                        // parented, so Find cannot return the new object. Object.Destroy is
                        // deferred to the end of the frame, so the old and new hierarchies coexist
                        // until then.
                        var tmpMesh = lRequest.m_GameObject.transform.Find("Mesh");
                        if (tmpMesh != null)
                        {
                            Object.Destroy(tmpMesh.gameObject);
                        }

                        var tmpWho = lRequest.m_GameObject.transform.Find("GuessWho");
                        if (tmpWho != null)
                        {
                            Object.Destroy(tmpWho.gameObject);
                        }

                        go.name = "Mesh";
                        go.transform.SetParent(lRequest.m_GameObject.transform, false);
                        // The new mesh hierarchy takes the layer of the avatar GameObject.
                        go.ChangeLayerRecursively(lRequest.m_GameObject.layer);

                        lIntegrationData.m_Materials = matts;
                        lIntegrationData.m_Meshes = meshes;
                    }
                }
                else
                {
                    // A MATERIALS-only update changes the request's existing materials, passed by
                    // ref, instead of building a new hierarchy.
                    var previousMaterials = lRequest.m_IntegrationData.m_Materials;
                    lGenerationData.m_Model.UpdateMaterials(m_TemporalTextureCache, m_ShaderCache, ref previousMaterials);
                }

                lIntegrationData.m_MetaData = lGenerationData.m_Model.GetMetaData();
            }
            else
            {
                ApplyTexturesToMaterials(lRequest.m_IntegrationData.m_Materials, m_TemporalTextureCache);
            }

            m_profileData.createUnityModel += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            // Build the integration data
            // Anything that changed, store that data in integration data.
            // Anything that has not changed, will be null
            if ((lUpdateFlags & AvakinUpdateFlags.HEAD_SCALE) > 0)
            {
                lIntegrationData.m_HeadScale = lGenerationData.m_HeadScale;
            }

            //work around, Due to a bug of background shader in KindleHD7 / KFTT. pre-apply white color for mouth, eye, eyebrow
            var mats = lIntegrationData.m_Materials ?? lRequest.m_IntegrationData.m_Materials;
            if (mats != null)
            {
                foreach (Material mat in mats)
                {
                    if (mat.HasProperty("_Color"))
                    {
                        mat.color = new Color(1f, 1f, 1f, mat.color.a);
                    }
                    if (GARRAREX.Services.QualitySettingsController.AssetShininessLevel != 0)
                    {
                        // The expression shader is chosen by texture width: 128 or narrower uses
                        // the shader keyed by the material name, anything wider the "pbr_" one. An
                        // "eyes" material with a 256-wide texture gets the "pbr_eyes" shader. The
                        // texture matrix is read before the swap and written back afterwards so
                        // the new shader gets the same value.
                        if (mat.name == "mouths" || mat.name == "eyes" || mat.name == "eyebrows")
                        {
                            if (mat.mainTexture && mat.HasProperty(TextureMatrix))
                            {
                                var originMat = mat.GetMatrix(TextureMatrix);
                                if (mat.mainTexture.width <= 128)
                                    mat.shader = m_ShaderCache[mat.name];
                                else
                                    mat.shader = m_ShaderCache["pbr_" + mat.name];
                                mat.SetMatrix(TextureMatrix, originMat);
                            }
                        }
                    }
                }
            }

            // A GameObject destroyed during the awaited stages leads to cancellation. The check
            // that follows then destroys the new data.
            if (!lRequest.m_AsyncResult.IsDone && lRequest.m_GameObject == null)
            {
                DebugAssert.Assert(false, "GameObject was destroyed during Avakin Generation");
                lRequest.m_AsyncResult.AttemptCancel();
            }

            // If the request is dead, kill the resources we generated above
            if (lRequest.m_AsyncResult.IsCancelled)
            {
                lIntegrationData.Destroy();
                m_GeneratePreviousInstanceID = -1;
                return;
            }

            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            // Merges the new data into the request's integration data according to the update
            // flags. The caller receives that same object through Resolve.
            lRequest.m_IntegrationData.Integrate(lIntegrationData, lUpdateFlags);
            m_profileData.integration += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            // Submit integration as a result
            lRequest.m_AsyncResult.Resolve(lRequest.m_IntegrationData);

            // Reached only on the success path; the early returns above do not call
            // FinishGenerate.
            AvakinUnityPlugin.AvakinGenerator_FinishGenerate();
            m_profileData.avakinGeneration += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(avakinGenerateStartTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            // Timer values are in seconds and are multiplied by 1000 for display, so 0.0125 prints
            // as "12.500ms".
            if (_enableProfilePrint)
            {
                const Int32 mask = 192;

                AvakinUnityPlugin.AvakinGenerator_ProfileData profileData;
                AvakinUnityPlugin.AvakinGenerator_GetProfileTimes(out profileData, mask);

                DebugLog(_enableProfilePrint, ZString.Format("C++ Bundle load {0:F3}ms", profileData.bundleLoad * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Build expressions {0:F3}ms", profileData.buildExpressions * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Texture load {0:F3}ms", profileData.buildExpressions_textureLoad * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ ManipulateTexture {0:F3}ms", profileData.buildExpressions_manipulateTexture * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Generate skin {0:F3}ms", profileData.generateSkin * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache characterbase {0:F3}ms", profileData.generateSkin_cacheCharacterBase * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache textures {0:F3}ms", profileData.generateSkin_cacheTexture * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Draw textures {0:F3}ms", profileData.generateSkin_drawTexture * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Generate dynamic {0:F3}ms", profileData.generateDynamic * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache texture {0:F3}ms", profileData.generateDynamic_cacheTexture * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache model {0:F3}ms", profileData.generateDynamic_cacheModel * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Atlas placement {0:F3}ms", profileData.generateDynamic_atlasPlacement * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Fill dynamic {0:F3}ms", profileData.fillDynamic * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Generate model {0:F3}ms", profileData.generateModel * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache texture {0:F3}ms", profileData.cacheTexture * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache bundle {0:F3}ms", profileData.cacheTexture_cacheBundle * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Texture load {0:F3}ms", profileData.cacheTexture_textureLoad * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Total {0:F3}ms", profileData.avakinGeneration * 1000));

                DebugLog(_enableProfilePrint, ZString.Format("C# Load resources {0:F3}ms", m_profileData.loadResources * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Cache query {0:F3}ms", m_profileData.loadResources_CacheQuery * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Create Requests {0:F3}ms", m_profileData.loadResources_CreateRequests * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Wait for requests {0:F3}ms", m_profileData.loadResources_RequestWait * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Total loaded {0:F3}KB", m_profileData.loadResources_TotalLoaded / 1024.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Generate {0:F3}ms", m_profileData.generate * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Skin texture {0:F3}ms", m_profileData.createSkinTexture * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Dynamic textures {0:F3}ms", m_profileData.createDynamicTextures * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Expression textures {0:F3}ms", m_profileData.createExpressionTextures * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Async wait {0:F3}ms", m_profileData.asyncWait * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Unity model {0:F3}ms", m_profileData.createUnityModel * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Integration {0:F3}ms", m_profileData.integration * 1000));
                DebugLog(_enableProfilePrint, ZString.Format("C# Total {0:F3}ms", m_profileData.avakinGeneration * 1000));
            }

            DebugLog(true, "Generate finished\n");
            testTime.Stop();

            LogService.Log("Material Editor - Time elapsed (milliseconds) for generating avakin : " + testTime.ElapsedMilliseconds);
            MaterialEditorTest = testTime.ElapsedMilliseconds.ToString();
        }

        /// <summary>
        /// Static accumulators of C# stage timings in seconds, filled by GenerateProcessAsync and
        /// GenerateResourceListAsync and read by the profile print and the profiling windows.
        /// loadResources_TotalLoaded is shown in kilobytes, as a byte count divided by 1024.
        /// </summary>
        struct GenerationProfileData
        {
            public double avakinGeneration;
            public double loadResources;
            public double loadResources_CacheQuery;
            public double loadResources_CreateRequests;
            public double loadResources_RequestWait;
            public double loadResources_TotalLoaded;
            public double generate;
            public double createSkinTexture;
            public double createDynamicTextures;
            public double createExpressionTextures;
            public double asyncWait;
            public double createUnityModel;
            public double integration;
            public double restoreProcess;
            public double restoreProcess_RequestTexture;
            public double restoreProcess_RestoreTexture;
            public double restoreProcess_ApplyTextures;

            public void Clear()
            {
                loadResources = 0;
                loadResources_CacheQuery = 0;
                loadResources_CreateRequests = 0;
                loadResources_RequestWait = 0;
                loadResources_TotalLoaded = 0;
                avakinGeneration = 0;
                generate = 0;
                createSkinTexture = 0;
                createDynamicTextures = 0;
                createExpressionTextures = 0;
                asyncWait = 0;
                createUnityModel = 0;
                integration = 0;
                restoreProcess = 0;
                restoreProcess_RequestTexture = 0;
                restoreProcess_RestoreTexture = 0;
                restoreProcess_ApplyTextures = 0;
            }
        }

        static GenerationProfileData m_profileData;

        /// <summary>
        /// Standard resources are bundles downloaded through a URL chain and cached under
        /// BundleCacheKey. UserGeneratedContent resources are fetched through UgcItemController by
        /// ItemId.
        /// </summary>
        private enum ResourceType
        {
            Standard,
            UserGeneratedContent,
        }

        /// <summary>
        /// Standard entries use BundleCacheKey, Version and UrlChain; UGC entries use ItemId and
        /// AvakinId. The fields for the other kind are left at their defaults.
        /// </summary>
        private struct ResourceIdentifier
        {
            public ResourceType Type;

            public string BundleCacheKey;
            public int Version;
            public string[] UrlChain;

            public string ItemId;
            public string AvakinId;
        }

        /// <summary>
        /// Always starts with "characterbase", then adds one entry per active item except "hair2"
        /// and a skin without a bundle. A variant tag is cut off, so "top_red__v2" becomes
        /// "top_red"; a name starting with "__" is kept because only an index above 0 is cut. With
        /// a hat active, hair gets "_crop", so "hair_long" becomes "hair_long_crop". UGC items are
        /// listed by item ID instead of bundle name.
        /// </summary>
        private static List<GARRAREX.Containers.Pair<ResourceType, string>> ExtractRequiredBundles(AvakinConfigJson avakinConfig)
        {
            List<GARRAREX.Containers.Pair<ResourceType, string>> requiredBundles = new(16) { new(ResourceType.Standard, "characterbase") };
            bool isHatActive = avakinConfig.TryGetDetails("hat").HasActiveItem;

            List<ItemDetails> lDetails = avakinConfig.GetDetails();
            for (int i = 0; i < lDetails.Count; ++i)
            {
                ItemDetails itemDetail = lDetails[i];

                if (!itemDetail.HasActiveItem)
                {
                    continue;
                }

                string avakinSlot = itemDetail.SlotName;

                if (!avakinSlot.Equals("hair2"))
                {
                    if (avakinSlot.Equals("skin") && itemDetail.BundleName == "") continue; // skip if skin, has no bundle

                    string bundleName = itemDetail.BundleName;

                    // In some cases the character config item still has a variant suffix appended.
                    const string variantTag = "__";
                    int idx = bundleName.IndexOf(variantTag, StringComparison.Ordinal);
                    if (idx > 0)
                    {
                        bundleName = bundleName.Substring(0, idx);
                    }

                    if (isHatActive && avakinSlot.Equals("hair"))
                    {
                        bundleName += "_crop";
                    }

                    var itemBundleName = bundleName;
                    var bundleType = ResourceType.Standard;
                    if (Ugc.Core.Utils.IsUgcItem(itemDetail.ItemId))
                    {
                        bundleType = ResourceType.UserGeneratedContent;
                        itemBundleName = itemDetail.ItemId;
                    }
                    requiredBundles.Add(new(bundleType, itemBundleName));
                }
            }

            return requiredBundles;
        }

        /// <summary>
        /// Standard bundles already in the cache are skipped, and the TryGetValue also refreshes
        /// their LRU recency. Otherwise the URLs are tried in order until one succeeds with data.
        /// For a chain of comp, etc8 and plain URLs where comp fails and etc8 succeeds, the etc8
        /// data is cached and the plain URL is never requested. UGC items are loaded through their
        /// controller and cached under the template bundle's name.
        /// </summary>
        private async UniTask LoadSingleResourceChainAsync(ResourceIdentifier resource, CancellationToken cancellationToken = default)
        {
            switch (resource.Type)
            {
                case ResourceType.Standard:
                {
                    var resourceManager = GARRAREX.Services.ResourceManager;
                    var resourceOptions = ResourceOptions.Default()
                                        .SetVersion(resource.Version)
                                        .SetAllChannelMask()
                                        .SetCustomCache(ICACHE_NAME);

                    if (!m_ResourceBundleCache.TryGetValue(resource.BundleCacheKey, out NativeBuffer _))
                    {
                        for (int i = 0; i < resource.UrlChain.Length && !cancellationToken.IsCancellationRequested; i++)
                        {
                            var url = resource.UrlChain[i];
                            // Every URL except the last is requested with SHOULD|RANDOM, and only
                            // the last fallback with SHOULD|WRITE.
                            resourceOptions.SetBehaviour((i < resource.UrlChain.Length - 1) ?
                                                         (ResourceOptions.Behaviour.SHOULD | ResourceOptions.Behaviour.RANDOM) :
                                                         (ResourceOptions.Behaviour.SHOULD | ResourceOptions.Behaviour.WRITE));
                            var textureRequest = resourceManager.Get<byte[]>(url, resourceOptions);

                            // cancellable await; otherwise we can't properly abort and retry if asked
                            while (!textureRequest.IsDone)
                            {
                                // Cancellation only leaves the wait if AttemptCancel succeeds. A
                                // request that cannot be cancelled is waited out, with the loop
                                // yielding one frame per check.
                                if (cancellationToken.IsCancellationRequested && textureRequest.AttemptCancel())
                                {
                                    break;
                                }

                                await UniTask.Yield(cancellationToken);
                            }

                            // Once the token is cancelled, the rest of the chain is not tried, so
                            // nothing is cached.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                break;
                            }

                            if (textureRequest.IsSuccess)
                            {
                                var bundleAssetData = textureRequest.Get();
                                if (bundleAssetData != null)
                                {
                                    var nativeBuffer = new NativeBuffer(bundleAssetData, Unity.Collections.Allocator.Persistent);
                                    // The first success with data ends the chain. A failed request
                                    // falls through to the next URL.
                                    m_ResourceBundleCache.Add(resource.BundleCacheKey, nativeBuffer);
                                    break;
                                }

                                DebugAssert.Assert(false, "Loaded bundle data is null for " + resource.BundleCacheKey);
                            }

                            if (!textureRequest.IsFailure)
                            {
                                DebugAssert.Assert(false, "Loaded bundle data is null for " + resource.BundleCacheKey);
                            }
                        }
                    }
                    break;
                }
                
                case ResourceType.UserGeneratedContent:
                {
                    UgcItem ugcItem = await GARRAREX.Services.UgcItemController.GetItem(resource.ItemId);

                    // Wait for Load and UgcVariantResource.LoadBundle(), the latter only touches the filesystem
                    ugcItem.Load();
                    await ugcItem.AwaitBundleLoading();

                    byte[] bundleData = await ugcItem.TemplateVariant.Bundle.GetBytes();
                    var nativeBuffer = new NativeBuffer(bundleData, Unity.Collections.Allocator.Persistent);
                    // The cache key is the template bundle's Name, not the item ID, so the
                    // missing-dependency check in GenerateProcessAsync does not cover UGC entries.
                    m_ResourceBundleCache.Add(ugcItem.TemplateVariant.Bundle.Name, nativeBuffer);
                    break;
                }

                default:
                {
                    throw new NotImplementedException("Unknown ResourceType in LoadSingleResourceChainAsync");
                }
            }
        }

        /// <summary>
        /// Builds the PBR format descriptor one character per preferred bundle index. The table has
        /// 11 entries, so an index outside 0..10 throws IndexOutOfRangeException.
        /// </summary>
        public static char GetBundleTextureFormatCharacter(int textureFormat)
        {
            char[] characters = new char[] { 'w', 'w', 'w', 'w', 'd', 'd', 'e', 'e', 'a', 'p', 'b' };
            return characters[textureFormat];
        }

        /// <summary>
        /// Starts with the gender folder. Names with at least one underscore add their first part,
        /// and tattoos with three or more parts also add the second. "tops_blue_1" with "f" gives
        /// "f/tops/", "tattoos_arm_rose" with "m" gives "m/tattoos/arm/", and "characterbase" gives
        /// "f/".
        /// </summary>
        public static string GenerateBundleDirectoryPath(string bundleName, string gender)
        {
            StringBuilder bundleBuilder = new StringBuilder();
            bundleBuilder.Append(gender).Append("/");

            string[] variations = bundleName.Split('_');
            if(variations.Length >= 2)
            {
                bundleBuilder.Append(variations[0]).Append("/");

                if(variations.Length >= 3 && variations[0].Equals("tattoos"))
                {
                    bundleBuilder.Append(variations[1]).Append("/");
                }
            }

            return bundleBuilder.ToString();
        }

        /// <summary>
        /// Appends the bundle name and gender extension to the directory path, so "tops_blue_1"
        /// with "f" gives "f/tops/tops_blue_1.f".
        /// </summary>
        public static string GenerateBundleFilePath(string lBundleName, string gender)
        {
            StringBuilder bundleBuilder = new StringBuilder();
            bundleBuilder.Append(GenerateBundleDirectoryPath(lBundleName, gender));
            bundleBuilder.Append(lBundleName).Append(".").Append(gender);

            return bundleBuilder.ToString();
        }
        
        /// <summary>
        /// Creates the m_Dependencies future before its first await; QueueRequest relies on this
        /// ordering. It refreshes the config through EquipmentManager.UpdateConfig, extracts the
        /// required bundles, and builds one ResourceIdentifier per bundle with a URL chain ordered
        /// by preference. A body morph search bundle is added when morphs are enabled, and the
        /// future is resolved at the end.
        /// </summary>
        private async UniTask GenerateResourceListAsync(Request lRequest, TextureFormatMask supportedTextureFormats)
        {
            // fetch the latest config, which updates the morphing body details of the config with the latest available body morphs and textures from jbe
            List<ResourceIdentifier> resourceRequests = new(16);
            lRequest.m_Dependencies = Future<List<ResourceIdentifier>>.Create();

            var config = lRequest.m_NextConfigJson;
            await EquipmentManager.UpdateConfig(config).ToUniTask(PlayerLoopTiming.Update);
            
            AvakinConfigJson avakinConfig = new AvakinConfigJson(config.CreateJsonAvakin(true, true));

            List<GARRAREX.Containers.Pair<ResourceType, string>> requiredBundles = ExtractRequiredBundles(avakinConfig);
            if(!lRequest.m_DisableBodyMorphs)
            {
                // The morph body name is lower-cased into the bundle name, so "Curvy" requests
                // "bodymorphs_search_curvy". With no morph body, the plain "bodymorphs_search"
                // bundle is requested.
                string smorphBody = (avakinConfig.MorphingBody ?? string.Empty).ToLower();
                if (smorphBody != "")
                {
                    requiredBundles.Add(new (ResourceType.Standard, $"bodymorphs_search_{smorphBody}"));
                }
                else
                {
                    requiredBundles.Add(new (ResourceType.Standard, "bodymorphs_search"));
                }
            }

            // With no configured allowed mask, this method falls back to the device mask it was
            // given, unlike GetSupportedTextureFormatConfiguration, which falls back to all
            // formats allowed.
            if(!GARRAREX.Services.Configuration.GetValue("avakin.allowed_texture_format_mask", out int allowedTextureFormatMask))
            {
                // Defaults to the supported formats
                allowedTextureFormatMask = (int)supportedTextureFormats;
            }

            var avatarShininess = lRequest.m_Shininess;
            
            ulong startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            for (int i = 0; i < requiredBundles.Count; i++)
            {
                DebugLog(_enableResourcePrint, "slot " + i + " " + requiredBundles[i]);
                switch (requiredBundles[i].Item1)
                {
                    case ResourceType.Standard:
                        {
                            string bundleName = requiredBundles[i].Item2;
                            // With morphs disabled, morph bundles are skipped. Each other Standard
                            // bundle clears the ItemId and BundleName of the config's bodymorphs
                            // details; this happens after avakinConfig was built, so it changes
                            // m_NextConfigJson and the JSON GenerateProcessAsync later builds from
                            // it, not this list.
                            if(lRequest.m_DisableBodyMorphs)
                            {
                                if (bundleName.StartsWith("bodymorphs_"))
                                {
                                    continue;
                                }
                                else
                                {
                                    var bodyMorphs = config.TryGetDetails("bodymorphs");
                                    bodyMorphs.ItemId = String.Empty;
                                    bodyMorphs.BundleName = String.Empty;
                                }
                            }

                            // The first underscore-separated part is what the plugin is asked
                            // about in AvakinGenerator_IsItemTextureCompressed.
                            var names = bundleName.Split('_');

                            var directoryPath = GenerateBundleDirectoryPath(bundleName, avakinConfig.Gender);
                            if (_enableResourcePrint)
                            {
                                DebugLog(true, "LoadResources for " + bundleName);
                            }

                            // With gender "f", "tops_blue" gives the key
                            // "Avakin/f/tops/tops_blue.f". The PBR branch below replaces it with a
                            // key containing the resolution.
                            string bundleCacheKey = ZString.Format("Avakin/{0}{1}.{2}", directoryPath, bundleName, avakinConfig.Gender); //SimpleCache uses deterministic filename based on bundle name
                            int version = GetAssetFileVersion(avakinConfig.Gender, bundleName);
                            uint supportedFormats = GetAssetAvailableTextureFormats(avakinConfig.Gender, bundleName);
                            // A format is only offered when both the device and the asset support
                            // it. For items the plugin reports as uncompressed, all four
                            // compressed bits are removed, leaving only the uncompressed URL.
                            uint resourceFormats = (uint)supportedTextureFormats & supportedFormats;
                            if(!AvakinUnityPlugin.AvakinGenerator_IsItemTextureCompressed(names[0]))
                            {
                                resourceFormats &= ~(uint)(TextureFormatMask.BASIS | TextureFormatMask.DXT5 | TextureFormatMask.ETC2 | TextureFormatMask.PVRTC);
                            }

                            DebugLog(_enableResourcePrint, "asset has: " + supportedFormats);
                            DebugLog(_enableResourcePrint, "supported: " + supportedTextureFormats);

                            List<string> bundleList = new List<string>();
                            string asciiBundleName = bundleName;
                            if (asciiBundleName.Contains("_crop"))
                            {
                                asciiBundleName = asciiBundleName.Replace("_crop", "");
                            }
                            // "_crop" is removed from the name before the shop lookup, because the
                            // shop knows the item by its uncropped bundle name. "hair_long_crop"
                            // is looked up as "hair_long".
                            ShopItem asciiItem = GARRAREX.Services.Shop.GetItemByBundleNameSync(asciiBundleName);
                            if(asciiItem != null)
                            {
                                TextureFormatMask[] valmetixSupportedTextureFormats = new TextureFormatMask[3];
                                int variationCount;
                                // GetTextureFormats fills up to three format masks, reports the
                                // variation count and returns the texture resolution for the
                                // avatar's shininess. A resolution of 0 selects the non-PBR
                                // branch.
                                int avatarTexResolution = asciiItem.GetTextureFormats(valmetixSupportedTextureFormats, avatarShininess, out variationCount);

                                int numCompressions = 1;
                                int[] preferredBundleIndices = new int[numCompressions * variationCount];
                                TextureFormatMask allowedTextureFormats = (TextureFormatMask)allowedTextureFormatMask;
                                int numberOfPreferredTextures = AvakinUnityPlugin.AvakinGenerator_GetPreferredBundleSpecs(1, supportedTextureFormats, allowedTextureFormats, variationCount, valmetixSupportedTextureFormats, numCompressions, preferredBundleIndices);
                                if(numberOfPreferredTextures > 0)
                                {
                                    int totalPreferredTexturesCount = numCompressions * variationCount;
                                    if(avatarTexResolution == 0)
                                    {
                                        // Only the first preferred index counts here. 10, 7, 5, 9
                                        // and 1 add the _comp, _etc8, _dxt5, _pvrtc4 and plain
                                        // URLs; 6, 8 and any other value add nothing, leaving the
                                        // chain to the fallbacks below.
                                        switch(preferredBundleIndices[0])
                                        {
                                            case 6: break;
                                            case 8: break;
                                            case 10: bundleList.Add(ZString.Format("{0}{1}{2}_comp.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender)); break;
                                            case 7: bundleList.Add(ZString.Format("{0}{1}{2}_etc8.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender)); break;
                                            case 5: bundleList.Add(ZString.Format("{0}{1}{2}_dxt5.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender)); break;
                                            case 9: bundleList.Add(ZString.Format("{0}{1}{2}_pvrtc4.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender)); break;
                                            case 1: bundleList.Add(ZString.Format("{0}{1}{2}.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender)); break;
                                        }
                                    }
                                    else
                                    {
                                        string formatDesrciptor = "";
                                        for (int i2 = 0; i2 < totalPreferredTexturesCount; i2++)
                                        {
                                            formatDesrciptor += GetBundleTextureFormatCharacter(preferredBundleIndices[i2]);
                                        }
                                        // PBR bundles are cached separately per resolution, under
                                        // "Avakin/{dir}{name}_PBR{res}.{gender}". Their URL is the
                                        // base URL plus directory, name, "_" resolution, "_" the
                                        // descriptor characters and "." gender.
                                        bundleCacheKey = ZString.Format("Avakin/{0}{1}_PBR{2}.{3}", directoryPath, bundleName, avatarTexResolution, avakinConfig.Gender);
                                        string pbrBundleName = ZString.Format("{0}{1}{2}_{3}_{4}.{5}", Avakin.CustomAssetURL, directoryPath, bundleName, avatarTexResolution, formatDesrciptor, avakinConfig.Gender);
                                        bundleList.Add(pbrBundleName);
                                    }
                                }
                            }
                            // Fallbacks are appended in the order BASIS, ETC2, DXT5, PVRTC and
                            // uncompressed, after the shop-preferred URL if there is one.
                            // LoadSingleResourceChainAsync therefore tries the preferred URL
                            // first, and PreloadResourceListAsync only pre-caches index 0.
                            if ((resourceFormats & (uint)TextureFormatMask.BASIS) != 0)
                            {
                                bundleList.Add(ZString.Format("{0}{1}{2}_comp.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender));
                            }
                            if ((resourceFormats & (uint)TextureFormatMask.ETC2) != 0)
                            {
                                bundleList.Add(ZString.Format("{0}{1}{2}_etc8.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender));
                            }
                            if ((resourceFormats & (uint)TextureFormatMask.DXT5) != 0)
                            {
                                bundleList.Add(ZString.Format("{0}{1}{2}_dxt5.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender));
                            }
                            if ((resourceFormats & (uint)TextureFormatMask.PVRTC) != 0)
                            {
                                bundleList.Add(ZString.Format("{0}{1}{2}_pvrtc4.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender));
                            }
                            if ((resourceFormats & 1u) != 0)
                            {
                                bundleList.Add(ZString.Format("{0}{1}{2}.{3}", Avakin.CustomAssetURL, directoryPath, bundleName, avakinConfig.Gender));
                            }

                            if (_enableResourcePrint)
                            {
                                DebugLog(true, "Bundles:");
                                foreach (string bundle in bundleList)
                                {
                                    DebugLog(true, "    " + bundle);
                                }
                            }

                            // An empty bundleList produces an empty chain.
                            // LoadSingleResourceChainAsync then loads nothing, and
                            // PreloadResourceListAsync skips it.
                            ResourceIdentifier resource = new ResourceIdentifier
                            {
                                Type = ResourceType.Standard,
                                BundleCacheKey = bundleCacheKey,
                                Version = version,
                                UrlChain = bundleList.ToArray()
                            };

                            resourceRequests.Add(resource);
                            break;
                        }
                        
                    case ResourceType.UserGeneratedContent:
                    {
                        // UGC resources carry the item ID to load and the requesting user's ID. No
                        // URL chain is built for them.
                        ResourceIdentifier resource = new ResourceIdentifier
                        {
                            Type = ResourceType.UserGeneratedContent,
                            ItemId = requiredBundles[i].Item2,
                            AvakinId = lRequest.UserId,
                        };

                        resourceRequests.Add(resource);
                        break;
                    }

                    default:
                        throw new NotImplementedException("Unknown ResourceType in GenerateResourceList");
                }
            }

            m_profileData.loadResources_CreateRequests += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            // Resolved last. An exception anywhere above reaches StartResourceListAsync, which
            // rejects this future instead.
            lRequest.m_Dependencies.Resolve(resourceRequests);
        }

        /// <summary>
        /// Pre-caches only the first URL of each Standard resource with a non-empty chain, at LOW
        /// priority, without storing anything in the bundle cache. The method does not wait for the
        /// downloads: FutureMonitor disposes the telemetry event once every preload future
        /// completes. Cancellation is checked once, after the dependency list is available.
        /// </summary>
        private async UniTask PreloadResourceListAsync(Request lRequest, CancellationToken cancellationToken = default)
        {
            var preloadTelemetryEvent = m_GenerateTimeline.NewEvent("PRELOAD", "avakin_id", lRequest.m_GameObject.name, null, null, 2);
            
            if (!lRequest.m_Dependencies.IsDone)
            {
                await lRequest.m_Dependencies.ToUniTask();
            }

            List<ResourceIdentifier> resources = lRequest.m_Dependencies.Get();
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            var resourceManager = GARRAREX.Services.ResourceManager;
            var requests = new List<Future>(resources.Count);
            for (int i = 0; i < resources.Count; i++)
            {
                ResourceIdentifier resource = resources[i];
                if (resource.Type == ResourceType.Standard && resource.UrlChain.Length > 0)
                {
                    var resourceOptions = ResourceOptions.Default()
                                          .SetVersion(resource.Version)
                                          .SetAllChannelMask()
                                          .SetCustomCache(ICACHE_NAME)
                                          .SetPriority(ResourceOptions.Priority.LOW);
                    
                    var textureRequest = resourceManager.PreCache<byte[]>(resource.UrlChain[0], resourceOptions);
                    DebugLog(_enableResourcePrint, "preload " + resource.UrlChain[0]);
                    requests.Add(textureRequest);
                }
            }

            IFuture[] preloadFutures = requests.ToArray();
            FutureMonitor.WaitFor(Condition.CreateFutureCondition(preloadFutures), _ => preloadTelemetryEvent.Dispose(), -1L, null, null);
        }

        /// <summary>
        /// Starts every chain at once and waits for all of them. AttachExternalCancellation ends
        /// this wait when the token cancels, while the individual chains stop on their own token
        /// checks.
        /// </summary>
        private async UniTask LoadResourceListAsync(List<ResourceIdentifier> lResourceList, CancellationToken cancellationToken = default)
        {
            UniTask[] requestTasks = new UniTask[lResourceList.Count];
            for (int i = 0; i < lResourceList.Count; i++)
            {
                ResourceIdentifier resource = lResourceList[i];
                var resourceTask = LoadSingleResourceChainAsync(resource, cancellationToken);
                requestTasks[i] = resourceTask;
            }

            await UniTask.WhenAll(requestTasks).AttachExternalCancellation(cancellationToken);
        }

        /// <summary>
        /// Looks up "bundle.gender", such as "tops_blue.f". A missing entry, a value of 0 or below,
        /// or a null dictionary gives Globals.AvakinVersion.
        /// </summary>
        public int GetAssetFileVersion(string lType, string lBundleName)
        {
            int version = Globals.AvakinVersion;

            int bundleFileVersion;
            if(m_AssetVersionData != null && m_AssetVersionData.TryGetValue(lBundleName + "." + lType, out bundleFileVersion))
            {
                version = bundleFileVersion > 0 ? bundleFileVersion : Globals.AvakinVersion;
            }

            return version;
        }

        /// <summary>
        /// Uses the same "bundle.gender" key as GetAssetFileVersion. Without data for the key, or
        /// without the dictionary, the 31u default is returned and device support alone decides.
        /// </summary>
        private uint GetAssetAvailableTextureFormats(string lType, string lBundleName)
        {
            var supportedFormats = 31u;
            var key = ZString.Format("{0}.{1}", lBundleName, lType);
            if (m_AssetTextureFormatData != null && m_AssetTextureFormatData.TryGetValue(key, out supportedFormats))
            {
                DebugLog(_enableResourcePrint, "Item " + lType + " has texture format data " + supportedFormats);
                return supportedFormats;
            }
            else
            {
                DebugLog(_enableResourcePrint, "Item " + lType + " has no texture format data");
                return 31u;
            }
        }

        /// <summary>
        /// Downloads the who bundle with CRITIAL behaviour. WhoLoadCallback parses it into
        /// m_WhoModelCache and the rig map, and the caller can wait on the returned future.
        /// </summary>
        public IFuture PreLoadWho()
        {
            IResourceManager lResourceManager = GARRAREX.Services.ResourceManager;
            string lWhoURL = ZString.Format("{0}who/thewho.who", Avakin.CustomAssetURL);

            return lResourceManager.Get<byte[]>(lWhoURL, ResourceOptions.Default().SetVersion(Globals.WhoVersion).SetBehaviour(ResourceOptions.Behaviour.CRITIAL).SetAllChannelMask().SetCustomCache(ICACHE_NAME), WhoLoadCallback);
        }

        /// <summary>
        /// Downloads the static LoD bundle with behaviour NONE. StaticLodModelLoadCallback parses
        /// it into m_StaticLoDCache.
        /// </summary>
        public IFuture PreLoadStaticLoDModel()
        {
            IResourceManager lResourceManager = GARRAREX.Services.ResourceManager;
            string lLoDURL = ZString.Format("{0}who/basic.who", Avakin.CustomAssetURL);

            return lResourceManager.Get<byte[]>(lLoDURL, ResourceOptions.Default().SetVersion(Globals.WhoVersion).SetBehaviour(ResourceOptions.Behaviour.NONE).SetAllChannelMask().SetCustomCache(ICACHE_NAME), StaticLodModelLoadCallback);
        }

        /// <summary>
        /// Downloads the animated LoD bundle with behaviour NONE. AnimatedLoDModelLoadCallback
        /// parses it into m_AnimatedLoDCache.
        /// </summary>
        public IFuture PreLoadAnimatedLoDModel()
        {
            IResourceManager lResourceManager = GARRAREX.Services.ResourceManager;
            string lLoDURL = ZString.Format("{0}who/custom.who", Avakin.CustomAssetURL);

            return lResourceManager.Get<byte[]>(lLoDURL, ResourceOptions.Default().SetVersion(Globals.WhoVersion).SetBehaviour(ResourceOptions.Behaviour.NONE).SetAllChannelMask().SetCustomCache(ICACHE_NAME), AnimatedLoDModelLoadCallback);
        }

        /// <summary>
        /// Finds the first file with a ".l3d" extension in the bundle and parses it from a stream
        /// over the bundle's native data. Parsing happens inside the bundle's using block, before
        /// the bundle is disposed. A failed parse leaves the cache null and no rig map; a success
        /// also generates RigMapCache. A failed download changes nothing.
        /// </summary>
        private void WhoLoadCallback(Future<byte[]> lResult)
        {
            if (!lResult.IsSuccess)
                return;

            byte[] lWhoData = lResult.Get();

            using (LockwoodBundle whoBundle = LockwoodBundle.CreateFromMemory(lWhoData))
            {
                for (int i = 0; i < whoBundle.GetFileCount(); ++i)
                {
                    LockwoodBundleFile lFile = whoBundle.GetFile(i);
                    if(Path.GetExtension(lFile.Name) == ".l3d")
                    {
                        unsafe
                        {
                            using (Stream ms = new NativeMemoryStream(lFile.DataPtr, lFile.Size))
                            {
                                m_WhoModelCache = new LockwoodModel();
                                if (m_WhoModelCache.LoadModel(ms) == false)
                                {
                                    m_WhoModelCache = null;
                                    LogService.LogError("Failed to load who");
                                }
                            }
                        }

                        if (m_WhoModelCache == null)
                            break;

                        RigMapCache = m_WhoModelCache.GenerateRigMap();

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as WhoLoadCallback for the static LoD model, without a rig map. Only the first
        /// .l3d file is parsed.
        /// </summary>
        private void StaticLodModelLoadCallback(Future<byte[]> lResult)
        {
            if(!lResult.IsSuccess)
                return;

            byte[] lWhoData = lResult.Get();

            using (LockwoodBundle whoBundle = LockwoodBundle.CreateFromMemory(lWhoData))
            {
                for (int i = 0; i < whoBundle.GetFileCount(); ++i)
                {
                    LockwoodBundleFile lFile = whoBundle.GetFile(i);
                    if (Path.GetExtension(lFile.Name) == ".l3d")
                    {
                        unsafe
                        {
                            using (Stream ms = new NativeMemoryStream(lFile.DataPtr, lFile.Size))
                            {
                                m_StaticLoDCache = new LockwoodModel();
                                if (m_StaticLoDCache.LoadModel(ms) == false)
                                {
                                    m_StaticLoDCache = null;
                                    LogService.LogError("Failed to load who basic");
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same flow for the animated LoD model: only the first .l3d file is parsed, and the cache
        /// stays null on failure.
        /// </summary>
        private void AnimatedLoDModelLoadCallback(Future<byte[]> lResult)
        {
            if(!lResult.IsSuccess)
                return;

            byte[] lWhoData = lResult.Get();

            using (LockwoodBundle whoBundle = LockwoodBundle.CreateFromMemory(lWhoData))
            {
                for (int i = 0; i < whoBundle.GetFileCount(); ++i)
                {
                    LockwoodBundleFile lFile = whoBundle.GetFile(i);
                    if (Path.GetExtension(lFile.Name) == ".l3d")
                    {
                        unsafe
                        {
                            using (Stream ms = new NativeMemoryStream(lFile.DataPtr, lFile.Size))
                            {
                                m_AnimatedLoDCache = new LockwoodModel();
                                if (m_AnimatedLoDCache.LoadModel(ms) == false)
                                {
                                    m_AnimatedLoDCache = null;
                                    LogService.LogError("Failed to load who basic");
                                }
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false until the who model is loaded, and true without changes if a "GuessWho"
        /// child already exists. With lUseWhoModel it copies the whole model under a new "GuessWho"
        /// child and records the created meshes and materials; otherwise only the rig is copied.
        /// Unlike LoadWho, it neither removes the "Mesh" child nor sets the layer.
        /// </summary>
        public bool LoadRig(GameObject lGameObject, bool lUseWhoModel = true)
        {
            if(m_WhoModelCache == null)
                return false;

            if(lUseWhoModel)
            {
                Material[] matts;
                List<Mesh> meshes;

                if (lGameObject.transform.Find("GuessWho") != null)
                    return true;

                m_TemporalTextureCache.Clear();
                GameObject go = new GameObject();
                m_WhoModelCache.CopyToUnity(lGameObject.transform, go.transform, m_TemporalTextureCache, m_ShaderCache, out matts, out meshes, LightProbeUsage.BlendProbes);
                CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry()
                                      {
                                          whoOwner = lGameObject,
                                          meshes = meshes,
                                          materials = matts,
                                      });
                go.name = "GuessWho";
                go.transform.SetParent(lGameObject.transform, false);
                go.transform.LocalReset();
            }
            else
            {
                m_WhoModelCache.CopyRigToUnity(lGameObject.transform);
            }

            return true;
        }

        /// <summary>
        /// Returns false until the who model is loaded, and true without changes if a "GuessWho"
        /// child already exists. Otherwise it destroys the current "Mesh" child, copies the who
        /// model under a new "GuessWho" child with the avatar's layer, and records its meshes and
        /// materials for later destruction.
        /// </summary>
        public bool LoadWho(GameObject lGameObject)
        {
            if(m_WhoModelCache == null)
                return false;

            Material[] matts;
            List<Mesh> meshes;

            if (lGameObject.transform.Find("GuessWho") != null)
                return true;

            // delete mesh first
            var mesh = lGameObject.transform.Find("Mesh");
            if(mesh != null)
            {
                Object.Destroy(mesh.gameObject);
            }

            m_TemporalTextureCache.Clear();

            GameObject boneHolder = new GameObject();
            m_WhoModelCache.CopyToUnity(lGameObject.transform, boneHolder.transform, m_TemporalTextureCache, m_ShaderCache, out matts, out meshes, LightProbeUsage.BlendProbes);
            CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry()
                                  {
                                      whoOwner = lGameObject,
                                      meshes = meshes,
                                      materials = matts,
                                  });
            boneHolder.name = "GuessWho";
            boneHolder.ChangeLayerRecursively(lGameObject.layer);
            boneHolder.transform.SetParent(lGameObject.transform, false);
            boneHolder.transform.LocalReset();
            return true;
        }

        /// <summary>
        /// Same as LoadWho but copies the static LoD model and leaves the new child's layer as
        /// created.
        /// </summary>
        public bool LoadStaticLoDModel(GameObject lGameObject)
        {
            if(m_StaticLoDCache == null)
                return false;

            Material[] matts;
            List<Mesh> meshes;

            if(lGameObject.transform.Find("GuessWho") != null)
                return true;

            var mesh = lGameObject.transform.Find("Mesh");
            if(mesh != null)
            {
                Object.Destroy(mesh.gameObject);
            }

            m_TemporalTextureCache.Clear();

            GameObject boneHolder = new GameObject();
            m_StaticLoDCache.CopyToUnity(lGameObject.transform, boneHolder.transform, m_TemporalTextureCache, m_ShaderCache, out matts, out meshes, LightProbeUsage.BlendProbes);
            CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry()
                                  {
                                      whoOwner = lGameObject,
                                      meshes = meshes,
                                      materials = matts,
                                  });
            boneHolder.name = "GuessWho";
            boneHolder.transform.SetParent(lGameObject.transform, false);
            boneHolder.transform.LocalReset();
            return true;
        }

        /// <summary>
        /// Same as LoadWho but copies the animated LoD model and leaves the new child's layer as
        /// created.
        /// </summary>
        public bool LoadAnimatedLoDModel(GameObject lGameObject)
        {
            if(m_AnimatedLoDCache == null)
                return false;

            Material[] matts;
            List<Mesh> meshes;

            if (lGameObject.transform.Find("GuessWho") != null)
                return true;

            var mesh = lGameObject.transform.Find("Mesh");
            if(mesh != null)
            {
                Object.Destroy(mesh.gameObject);
            }

            m_TemporalTextureCache.Clear();

            GameObject boneHolder = new GameObject();
            m_AnimatedLoDCache.CopyToUnity(lGameObject.transform, boneHolder.transform, m_TemporalTextureCache, m_ShaderCache, out matts, out meshes, LightProbeUsage.BlendProbes);
            CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry()
                                  {
                                      whoOwner = lGameObject,
                                      meshes = meshes,
                                      materials = matts,
                                  });
            boneHolder.name = "GuessWho";
            boneHolder.transform.SetParent(lGameObject.transform, false);
            boneHolder.transform.LocalReset();
            return true;
        }

        /// <summary>
        /// Destroys the meshes and materials of every entry recorded for this owner, not just the
        /// first match.
        /// </summary>
        public void CleanupWhoMeshMaterials(GameObject whoOwner)
        {
            for (int i = 0; i < m_WhoMeshMaterialCache.Count; i++)
            {
                if (m_WhoMeshMaterialCache[i].whoOwner == whoOwner)
                {
                    m_WhoMeshMaterialCache[i].Cleanup();
                }
            }
        }

        /// <summary>
        /// Overwrites the first entry whose owner compares equal to null, including an owner
        /// GameObject that has been destroyed, and appends otherwise. The list only grows while all
        /// recorded owners are still alive.
        /// </summary>
        private void CacheWhoMeshMaterials(WhoMeshMaterialCacheEntry entry)
        {
            for (int i = 0; i < m_WhoMeshMaterialCache.Count; i++)
            {
                if (m_WhoMeshMaterialCache[i].whoOwner == null)
                {
                    m_WhoMeshMaterialCache[i] = entry;
                    return;
                }
            }

            m_WhoMeshMaterialCache.Add(entry);
        }

        /// <summary>
        /// Destroys everything recorded and then empties the list. Shutdown calls it.
        /// </summary>
        private void CleanAllWhoMeshesMaterials()
        {
            for (int i = 0; i < m_WhoMeshMaterialCache.Count; i++)
            {
                m_WhoMeshMaterialCache[i].Cleanup();
            }

            m_WhoMeshMaterialCache.Clear();
        }

        /// <summary>
        /// Adds each amount or subtracts it, per format. A format not yet present is inserted with
        /// the signed value, so decreasing 1000 bytes on a new format stores -1000.
        /// </summary>
        public static void ChangeTotalTextureMemory(Dictionary<UnityEngine.TextureFormat, int> amounts, bool increase)
        {
            foreach (var item in amounts)
            {
                var format = item.Key;
                var val = increase ? item.Value : -item.Value;

                if (!m_totalTextureMemory.ContainsKey(format))
                {
                    m_totalTextureMemory.Add(format, val);
                }
                else
                {
                    m_totalTextureMemory[format] += val;
                }
            }
        }
        
        /// <summary>
        /// Runs before the debug panel reads the info text. Change detection happens before the
        /// toggles are applied, so a toggle changed now sets m_forceRebuild on the following call.
        /// Unchecking PVRTC clears its bit in this call; the next call sees the mask differ from
        /// the recorded one and requests a rebuild. The preferred format text uses the same
        /// precedence as GetSupportedTextureFormatConfiguration.
        /// </summary>
        private void UpdateTextureCompressionInfo()
        {
            var prof = ZString.CreateStringBuilder();
            var _ = GetSupportedTextureFormats(true);
            if (m_debugVUEnabledTextureFormats != m_prevDebugVUEnabledTextureFormats)
            {
                m_forceRebuild = true;
            }

            m_prevDebugVUEnabledTextureFormats = m_debugVUEnabledTextureFormats;

            m_debugVUEnabledTextureFormats = enablePVRTC ? m_debugVUEnabledTextureFormats |  (uint)TextureFormatMask.PVRTC : m_debugVUEnabledTextureFormats & ~(uint)TextureFormatMask.PVRTC;
            m_debugVUEnabledTextureFormats = enableDXT5 ? m_debugVUEnabledTextureFormats |  (uint)TextureFormatMask.DXT5 : m_debugVUEnabledTextureFormats & ~(uint)TextureFormatMask.DXT5;
            m_debugVUEnabledTextureFormats = enableETC2 ? m_debugVUEnabledTextureFormats |  (uint)TextureFormatMask.ETC2 : m_debugVUEnabledTextureFormats & ~(uint)TextureFormatMask.ETC2;
            var supportedTextureFormats = GetSupportedTextureFormats();
            string preferredFormatString = "RGBA8888";
            if ((supportedTextureFormats & TextureFormatMask.PVRTC) != 0)
            {
                preferredFormatString = "PVRTC";
            }
            if ((supportedTextureFormats & TextureFormatMask.DXT5) != 0)
            {
                preferredFormatString = "DXT5";
            }
            if ((supportedTextureFormats & TextureFormatMask.ETC2) != 0)
            {
                preferredFormatString = "ETC2";
            }
            prof.AppendLine("Preferred texture format: " + preferredFormatString);
            prof.AppendLine();

            var total = 0;
            foreach (var item in m_totalTextureMemory)
            {
                // Byte totals are divided by 1,048,576, so 3,145,728 bytes show as "3.000MB".
                prof.AppendLine($"{item.Key.ToString()} {item.Value / 1048576f:F3}MB");
                total += item.Value;
            }

            prof.AppendLine();
            prof.AppendLine($"Total {total / 1048576f:F3}MB");

            m_textureCompressionInfo = prof.ToString();
        }

        /// <summary>
        /// Refreshes the toggle from the debug mask so the panel shows the current bit. The DXT5
        /// and ETC2 methods below do the same for their bits.
        /// </summary>
        private void BeforeGettingEnablePVRTC()
        {
            enablePVRTC = (m_debugVUEnabledTextureFormats & (uint)TextureFormatMask.PVRTC) != 0;
        }

        private void BeforeGettingEnableDXT5()
        {
            enableDXT5 = (m_debugVUEnabledTextureFormats & (uint)TextureFormatMask.DXT5) != 0;
        }

        private void BeforeGettingEnableETC2()
        {
            enableETC2 = (m_debugVUEnabledTextureFormats & (uint)TextureFormatMask.ETC2) != 0;
        }

        #region Generation Debug View

        /// <summary>
        /// Switches for the debug view; DebugLog prints nothing unless this one is on.
        /// </summary>
        static bool _debugLogEnabled { get; set; }
        private static Rect _textureCompressionRect;

        private static Rect _generationDebugRect;
        private static int _debugLogMarker;
        private static bool _fullStackTrace;
        private static bool _enableProfilePrint;
        private static bool _enableResourcePrint;
        private static bool _enableTexturePrint;
        private static bool _enableRestorePrint;
        public static bool EnableIntegratePrint { get; private set; }
        private static bool _enableModelPrint;

        private void InitGenerationDebugView()
        {
            _generationDebugRect = new Rect(50, 50, 220, 300);
        }

        /// <summary>
        /// The toggles write straight into the static flags, so they apply to every instance at
        /// once. The Marker button writes the same numbered marker to the C# log and to the plugin,
        /// then increments the number so each marker is unique.
        /// </summary>
        private void GenerationDebugWindow(int windowID)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Label(DebugVU.Version);
            GUILayout.Button("<", GUILayout.Width(30f));
            GUILayout.Button("X", GUILayout.Width(30f));
            if (GUILayout.Button("Profile"))
            {
                InitGenerationProfilingView();
            }
            GUILayout.EndHorizontal();
            _debugLogEnabled = GUILayout.Toggle(_debugLogEnabled, "Debug Log");
            _fullStackTrace = GUILayout.Toggle(_fullStackTrace, "Full stack trace");
            _enableProfilePrint = GUILayout.Toggle(_enableProfilePrint, "Print profile");
            _enableResourcePrint = GUILayout.Toggle(_enableResourcePrint, "Resource debug");
            _enableTexturePrint = GUILayout.Toggle(_enableTexturePrint, "Texture debug");
            _enableRestorePrint = GUILayout.Toggle(_enableRestorePrint, "Restore debug");
            EnableIntegratePrint = GUILayout.Toggle(EnableIntegratePrint, "Integrate debug");
            _enableModelPrint = GUILayout.Toggle(_enableModelPrint, "Model debug");

            if (GUILayout.Button("Marker " + _debugLogMarker))
            {
                DebugLog(true, ""); DebugLog(true, "Marker " + _debugLogMarker); DebugLog(true, "");
                AvakinUnityPlugin.AvakinGenerator_WriteDebugMarker(_debugLogMarker);
                ++_debugLogMarker;
            }
            GUI.DragWindow(_generationDebugRect);
        }

        static Rect _generationProfilingRect;
        static Rect _generationProfilingCategoryRect;

        static AvakinGenerationProfilingCategory m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.None;

        enum AvakinGenerationProfilingCategory
        {
            None,
            CPPBundleLoad,
            CPPBuildExpressions,
            CPPGenerateSkin,
            CPPGenerateDynamic,
            CPPFillDynamic,
            CPPGenerateModel,
            CPPCacheTexture,
            CSLoadResources,
            CSGenerate,
            CSSkinTexture,
            CSDynamicTextures,
            CSExpressionTextures,
            CSAsyncWait,
            CSUnityModel,
            CSIntegration,
            CSRestoreProcess,
        }

        /// <summary>
        /// Resets both window rectangles and clears the selected category, so the category window
        /// shows nothing until a button is pressed.
        /// </summary>
        private void InitGenerationProfilingView()
        {
            _generationProfilingRect = new Rect(0, 0, 220, 53);
            _generationProfilingCategoryRect = new Rect(0, 0, 220, 53);
            m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.None;
        }

        private void UpdateGenerationProfile()
        {
        }

        /// <summary>
        /// Plugin timings are fetched on every draw, while C# timings come from the static profile
        /// data of the last generation. Each button selects the category whose breakdown
        /// GenerationProfilingCategoryWindow shows.
        /// </summary>
        private void GenerationProfilingWindow(int windowID)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Label(DebugVU.Version);
            GUILayout.Button("<", GUILayout.Width(30f));
            GUILayout.Button("X", GUILayout.Width(30f));
            GUILayout.EndHorizontal();

            var mask = 192;

            AvakinUnityPlugin.AvakinGenerator_ProfileData profileData;
            AvakinUnityPlugin.AvakinGenerator_GetProfileTimes(out profileData, mask);

            GUILayout.Label("C++");
            if (GUILayout.Button(ZString.Format("Bundle load {0:F3}ms", profileData.bundleLoad * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPBundleLoad;
            if (GUILayout.Button(ZString.Format("Build expressions {0:F3}ms", profileData.buildExpressions * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPBuildExpressions;
            if (GUILayout.Button(ZString.Format("Generate skin {0:F3}ms", profileData.generateSkin * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPGenerateSkin;
            if (GUILayout.Button(ZString.Format("Generate dynamic {0:F3}ms", profileData.generateDynamic * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPGenerateDynamic;
            if (GUILayout.Button(ZString.Format("Fill dynamic {0:F3}ms", profileData.fillDynamic * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPFillDynamic;
            if (GUILayout.Button(ZString.Format("Generate model {0:F3}ms", profileData.generateModel * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPGenerateModel;
            if (GUILayout.Button(ZString.Format("Cache texture {0:F3}ms", profileData.cacheTexture * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPCacheTexture;

            GUILayout.Space(2);
            GUILayout.Label(ZString.Format("Total {0:F3}ms", profileData.avakinGeneration * 1000));

            GUILayout.Space(4);
            GUILayout.Label("C#");
            if (GUILayout.Button(ZString.Format("Load resources {0:F3}ms", m_profileData.loadResources * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSLoadResources;
            if (GUILayout.Button(ZString.Format("Generate {0:F3}ms", m_profileData.generate * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSGenerate;
            if (GUILayout.Button(ZString.Format("Skin texture {0:F3}ms", m_profileData.createSkinTexture * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSSkinTexture;
            if (GUILayout.Button(ZString.Format("Dynamic textures {0:F3}ms", m_profileData.createDynamicTextures * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSDynamicTextures;
            if (GUILayout.Button(ZString.Format("Expression textures {0:F3}ms", m_profileData.createExpressionTextures * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSExpressionTextures;
            if (GUILayout.Button(ZString.Format("Async wait {0:F3}ms", m_profileData.asyncWait * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSAsyncWait;
            if (GUILayout.Button(ZString.Format("Unity model {0:F3}ms", m_profileData.createUnityModel * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSUnityModel;
            if (GUILayout.Button(ZString.Format("Integration {0:F3}ms", m_profileData.integration * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSIntegration;

            GUILayout.Space(2);
            if (GUILayout.Button(ZString.Format("RestoreProcess {0:F3}ms", m_profileData.restoreProcess * 1000), GUILayout.ExpandWidth(true)))
                m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSRestoreProcess;

            GUILayout.Space(2);
            GUILayout.Label(ZString.Format("Total {0:F3}ms", m_profileData.avakinGeneration * 1000));

            GUI.DragWindow(_generationProfilingRect);
        }

        /// <summary>
        /// Shows the breakdown for the category picked in the profiling window. With None selected,
        /// nothing is drawn between the header and EndVertical.
        /// </summary>
        private void GenerationProfilingCategoryWindow(int windowID)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            GUILayout.Label(DebugVU.Version);
            GUILayout.Button("<", GUILayout.Width(30f));
            GUILayout.Button("X", GUILayout.Width(30f));
            GUILayout.EndHorizontal();

            var mask = 192;

            AvakinUnityPlugin.AvakinGenerator_ProfileData profileData;
            AvakinUnityPlugin.AvakinGenerator_GetProfileTimes(out profileData, mask);

            switch (m_GenerationProfilingCategory)
            {
                case AvakinGenerationProfilingCategory.CPPBundleLoad:
                    GUILayout.Label(ZString.Format("Bundle load {0:F3}ms", profileData.bundleLoad * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CPPBuildExpressions:
                    GUILayout.Label(ZString.Format("Build expressions {0:F3}ms", profileData.buildExpressions * 1000));
                    GUILayout.Space(2);
                    GUILayout.Label(ZString.Format("Texture load {0:F3}ms", profileData.buildExpressions_textureLoad * 1000));
                    GUILayout.Label(ZString.Format("ManipulateTexture {0:F3}ms", profileData.buildExpressions_manipulateTexture * 1000));
                    break;
                case AvakinGenerationProfilingCategory.CPPGenerateSkin:
                    GUILayout.Label(ZString.Format("Generate skin {0:F3}ms", profileData.generateSkin * 1000));
                    GUILayout.Space(2);
                    GUILayout.Label(ZString.Format("Cache characterbase {0:F3}ms", profileData.generateSkin_cacheCharacterBase * 1000));
                    GUILayout.Label(ZString.Format("Cache textures {0:F3}ms", profileData.generateSkin_cacheTexture * 1000));
                    GUILayout.Label(ZString.Format("Draw textures {0:F3}ms", profileData.generateSkin_drawTexture * 1000));
                    break;
                case AvakinGenerationProfilingCategory.CPPGenerateDynamic:
                    GUILayout.Label(ZString.Format("Generate dynamic {0:F3}ms", profileData.generateDynamic * 1000));
                    GUILayout.Space(2);
                    GUILayout.Label(ZString.Format("Cache texture {0:F3}ms", profileData.generateDynamic_cacheTexture * 1000));
                    GUILayout.Label(ZString.Format("Cache model {0:F3}ms", profileData.generateDynamic_cacheModel * 1000));
                    GUILayout.Label(ZString.Format("Atlas placement {0:F3}ms", profileData.generateDynamic_atlasPlacement * 1000));
                    break;
                case AvakinGenerationProfilingCategory.CPPFillDynamic:
                    GUILayout.Label(ZString.Format("Fill dynamic {0:F3}ms", profileData.fillDynamic * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CPPGenerateModel:
                    GUILayout.Label(ZString.Format("Generate model {0:F3}ms", profileData.generateModel * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CPPCacheTexture:
                    GUILayout.Label(ZString.Format("Cache texture {0:F3}ms", profileData.cacheTexture * 1000));
                    GUILayout.Space(2);
                    GUILayout.Label(ZString.Format("Cache bundle {0:F3}ms", profileData.cacheTexture_cacheBundle * 1000));
                    GUILayout.Label(ZString.Format("Texture load {0:F3}ms", profileData.cacheTexture_textureLoad * 1000));
                    break;
                case AvakinGenerationProfilingCategory.CSLoadResources:
                    GUILayout.Label(ZString.Format("Load resources {0:F3}ms", m_profileData.loadResources * 1000));
                    GUILayout.Space(2);
                    GUILayout.Label(ZString.Format("Cache query {0:F3}ms", m_profileData.loadResources_CacheQuery * 1000));
                    GUILayout.Label(ZString.Format("Create Requests {0:F3}ms", m_profileData.loadResources_CreateRequests * 1000));
                    GUILayout.Label(ZString.Format("Wait for requests {0:F3}ms", m_profileData.loadResources_RequestWait * 1000));
                    GUILayout.Label(ZString.Format("Loaded {0:F3}KB", m_profileData.loadResources_TotalLoaded / 1024.0));
                    break;
                case AvakinGenerationProfilingCategory.CSGenerate:
                    GUILayout.Label(ZString.Format("Generate {0:F3}ms", m_profileData.generate * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSSkinTexture:
                    GUILayout.Label(ZString.Format("Skin texture {0:F3}ms", m_profileData.createSkinTexture * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSDynamicTextures:
                    GUILayout.Label(ZString.Format("Dynamic textures {0:F3}ms", m_profileData.createDynamicTextures * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSExpressionTextures:
                    GUILayout.Label(ZString.Format("Expression textures {0:F3}ms", m_profileData.createExpressionTextures * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSAsyncWait:
                    GUILayout.Label(ZString.Format("Async wait {0:F3}ms", m_profileData.asyncWait * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSUnityModel:
                    GUILayout.Label(ZString.Format("Unity model {0:F3}ms", m_profileData.createUnityModel * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSIntegration:
                    GUILayout.Label(ZString.Format("Integration {0:F3}ms", m_profileData.integration * 1000));
                    GUILayout.Space(2);
                    break;
                case AvakinGenerationProfilingCategory.CSRestoreProcess:
                    GUILayout.Label(ZString.Format("RestoreProcess {0:F3}ms", m_profileData.restoreProcess * 1000));
                    GUILayout.Space(2);
                    GUILayout.Label(ZString.Format("Request Texture {0:F3}ms", m_profileData.restoreProcess_RequestTexture * 1000));
                    GUILayout.Label(ZString.Format("Restore Texture {0:F3}ms", m_profileData.restoreProcess_RestoreTexture * 1000));
                    GUILayout.Label(ZString.Format("Apply Texture {0:F3}ms", m_profileData.restoreProcess_ApplyTextures * 1000));
                    break;
            }

            GUILayout.EndVertical();
            GUI.DragWindow(_generationProfilingCategoryRect);
        }

        /// <summary>
        /// Needs both the call-site condition and the global toggle. Arguments are evaluated before
        /// the call, so call sites still build their strings when logging is off. With a full stack
        /// trace, the first line of the extracted trace is dropped.
        /// </summary>
        public static void DebugLog(bool condition, string str)
        {
            if (condition && _debugLogEnabled)
            {
                LogService.Log("=====AvakinGenerator====== " + str);
                if (_fullStackTrace)
                {
                    var arr = StackTraceUtility.ExtractStackTrace().Split('\n');
                    LogService.Log(String.Join("\n", arr, 1, arr.Length - 1));
                }
            }
        }
        
        #endregion // Generation Debug View

        /// <summary>
        /// Marks the start point that Timestamp measures from.
        /// </summary>
        private static ulong _timeStampStart;
        public static void TimestampReset()
        {
            _timeStampStart = AvakinUnityPlugin.LockwoodUtil_GetTimer();
        }

        /// <summary>
        /// Logs two millisecond values: the timer's elapsed time measured from zero and the time
        /// since the last TimestampReset.
        /// </summary>
        public static void Timestamp(string label)
        {
            LogService.Log("=====AvakinGenerator====== timestamp: " + label + " @ time " + (AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(0, AvakinUnityPlugin.LockwoodUtil_GetTimer()) * 1000.0) + "  +" + (AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(_timeStampStart, AvakinUnityPlugin.LockwoodUtil_GetTimer()) * 1000.0));
        }
                
        /// <summary>
        /// Exposed in the debug panel; it asks the plugin to raise its simulated exception.
        /// </summary>
        [DebuggableMethod]
        public void SimulateException()
        {
            AvakinUnityPlugin.LockwoodUtil_SimulateException();
        }

        /// <summary>
        /// RUNNING from construction until Shutdown, which sets UNINITIALIZED and makes later
        /// Shutdown calls do nothing.
        /// </summary>
        private enum State
        {
            UNINITIALIZED,
            RUNNING,
        }
    }
}
