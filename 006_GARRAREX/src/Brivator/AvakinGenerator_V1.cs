/*
 * Builds avatar meshes, materials and textures for Unity GameObjects by queuing generation
 * requests and running them one at a time in a coroutine that drives a native plugin. Generate
 * cancels earlier queued work for the same GameObject, queues a Request sorted by priority, and
 * ProcessCoroutine hands the front request to GenerateProcess. GenerateProcess loads the needed
 * bundles into a locked LRU cache mirrored into the plugin, runs the plugin's generate task on a
 * thread pool, turns its output into streamed textures and Unity objects, and resolves the
 * request's future with the merged integration data. Preloaded base models put a rig and a
 * "GuessWho" child on a GameObject, which a later generated "Mesh" child replaces. State carried
 * across steps and requests includes the pending-load counter, the temporal texture cache and the
 * last generated GameObject id, and debug panel hooks expose texture-format toggles, logging
 * switches and profiling timings.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;

using UnityEngine;
using UnityEngine.Rendering;

using Valmetix;
using BrunoMikoski.DebugTools;
using Ugc.Core;
using GARRAREX;
using GARRAREX.Async;
using static GARRAREX.Configuration;
using GARRAREX.Containers;
using GARRAREX.Data.Resources;
using GARRAREX.Streaming;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using GARRAREX.Core;
using System.Runtime.InteropServices;
using Material = UnityEngine.Material;

namespace Brivator
{
    /// <summary>
    /// Registered under a debug panel path so its DebuggableField and DebuggableMethod members can
    /// be shown and changed at runtime; the constructor registers each instance and the finalizer
    /// unregisters it.
    /// </summary>
    [DebuggableClass(Path = "Tech/AvakinGenerator_V1")]
    public class AvakinGenerator_V1 : IAvatarGenerator
    {
        #region Variables

        /// <summary>
        /// Entry capacity passed to the LRUCache base of both asset caches, the standard one and
        /// the UGC one.
        /// </summary>
        private const int RESOURCE_CACHE_CAPCITY = 64;

        /// <summary>
        /// Name of the custom cache that every ResourceManager request in this class, including
        /// fallback retries and the three model preloads, is stored under.
        /// </summary>
        private const string ICACHE_NAME = "avakin_asset";

        /// <summary>
        /// Parsed base models filled by the three preload callbacks. Each stays null until its
        /// bundle loads and its first .l3d file parses, and is set back to null when parsing fails;
        /// LoadRig, LoadWho and the two LoD loaders return false while their model is null.
        /// </summary>
        private LockwoodModel m_WhoModelCache      = null;
        private LockwoodModel m_AnimatedLoDCache   = null;
        private LockwoodModel m_StaticLoDCache     = null;

        /// <summary>
        /// Maps shader keys to Shader objects; built once by BuildShaderCache, passed to
        /// CopyToUnity and UpdateMaterials, and indexed directly by the expression shader swap in
        /// GenerateProcess, so a key looked up there must exist or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, Shader> m_ShaderCache;
        /// <summary>
        /// Bundle bytes keyed by cache key and mirrored into the plugin's asset cache by
        /// ResourceCacheSet; every access locks this instance because it is reached both from
        /// resource callbacks and from hand-slot planning.
        /// </summary>
        private readonly AvakinAssetCache m_ResourceCache;
        /// <summary>
        /// Separate cache for UGC resources, mirrored into the plugin's UGC cache by
        /// UgcResourceCacheSet and locked on its own instance.
        /// </summary>
        private readonly AvakinAssetCache m_UgcResourceCache;

        /// <summary>
        /// Process-wide counter shared by all generator instances; each new Request takes the
        /// current value and increments it, giving log lines an increasing id per request.
        /// </summary>
        private static int m_requestSerialNumber = 0;

        /// <summary>
        /// Snapshot of one Generate call that waits in the queue. The previous config string and a
        /// Clone of the next config are stored instead of the caller's references, and
        /// m_AsyncResult is the future handed back to the caller, which the coroutine resolves,
        /// rejects or cancels.
        /// </summary>
        private class Request
        {
            public int m_serialNumber;
            public readonly string UserId;
            public readonly GameObject m_GameObject;
            public readonly string m_UniqueIdentifer;
            public readonly int m_Priority;
            public readonly string m_PrevConfigJson;
            public readonly AvakinConfig m_NextConfigJson;
            private int m_OriginalTextureSize;
            private int m_InternalTextureSize;
            /// <summary>
            /// Scale handed to the generate task as textureMemoryMultiplier.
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
            /// Texture size used for generation, already limited by Generate to m_MaxTextureSize.
            /// </summary>
            public int m_TextureSize => m_InternalTextureSize;

            public readonly Future<AvakinIntegrationData> m_AsyncResult;

            public Request(
                string lUserID,
                GameObject lGameObject,
                int lPriority,
                string lPrevConfigJson,
                AvakinConfig lNextConfigJson,
                int lTextureSize,
                float textureMemoryMultiplier,
                float lMipmapBias,
                AvakinGraphicsManager.ResolutionType resType,
                AvakinIntegrationData lIntegrationData,
                Future<AvakinIntegrationData> lAsyncResult,
                LightProbeUsage llightProbeUsage = LightProbeUsage.BlendProbes,
                int lShininess = 0,
                bool lUseFullPbrTextureSize = false,
                bool lDisableBodyMorphs = true,
                bool lHighResNonPBR = false,
                bool lIsPrimaryAvatar = false)
            {
                // Post-increment: the first request ever made gets 0, the next 1, and so on across
                // all instances.
                m_serialNumber = m_requestSerialNumber++;
                UserId = lUserID;
                m_GameObject = lGameObject;
                // Used as the prefix of generated texture names and streaming keys; a null user id
                // becomes an empty prefix instead of a null.
                m_UniqueIdentifer = lUserID ?? string.Empty;
                m_Priority = lPriority;
                // Empty and null both become null, which GenerateProcess passes on as the previous
                // config; otherwise a separate string instance is kept.
                m_PrevConfigJson = string.IsNullOrEmpty(lPrevConfigJson) ? null : string.Copy(lPrevConfigJson);
                // Keeps the Clone of the caller's config, or null when none was given.
                m_NextConfigJson = lNextConfigJson?.Clone();
                m_OriginalTextureSize = lTextureSize;
                m_InternalTextureSize = lTextureSize;
                m_TextureMemoryMultiplier = textureMemoryMultiplier;
                m_MipmapBias = lMipmapBias;
                m_ResType = resType;
                m_lightProbeUsage = llightProbeUsage;
                m_Shininess = lShininess;
                m_UseFullPbrTextureSize = lUseFullPbrTextureSize;
                m_DisableBodyMorphs = lDisableBodyMorphs;
                m_HighResNonPBR = lHighResNonPBR;
                m_IsPrimaryAvatar = lIsPrimaryAvatar;
                // A missing integration data object is replaced by a fresh one, so GenerateProcess
                // can always read its texture collection and integrate into it.
                m_IntegrationData = lIntegrationData ?? new AvakinIntegrationData();
                m_AsyncResult = lAsyncResult;
            }
        }

        /// <summary>
        /// Texture lookup refilled in each generation with the previous and the new textures and
        /// handed to CopyToUnity, UpdateMaterials and ApplyTexturesToMaterials; the rig and model
        /// loaders clear it before their own CopyToUnity calls.
        /// </summary>
        private readonly Dictionary<string, UnityEngine.Texture2D> m_TemporalTextureCache;

        /// <summary>
        /// Version per "bundle.gender" key, set by InitializeAssetVersionData; while null,
        /// GetAssetFileVersion always returns Globals.AvakinVersion.
        /// </summary>
        private Dictionary<string, int> m_AssetVersionData;
        /// <summary>
        /// Published texture format bits per "bundle.gender" key; when null or lacking a key,
        /// GetAssetAvailableTextureFormats reports all five low bits as available.
        /// </summary>
        private Dictionary<string, uint> m_AssetTextureFormatData;

        /// <summary>
        /// Waiting requests, re-sorted by descending priority after every insert; the coroutine
        /// always takes index 0.
        /// </summary>
        private readonly List<Request> m_RequestQueue;
        /// <summary>
        /// Enumerator created once in the constructor and kept so Shutdown can stop the same
        /// coroutine it started.
        /// </summary>
        private readonly IEnumerator m_Coroutine;

        private readonly AvakinTextureStreamSystem mTextureStreamingSystem = new();
        /// <summary>
        /// Meshes and materials created for base-model children, one entry per owner GameObject, so
        /// they can be destroyed by CleanupWhoMeshMaterials or on Shutdown.
        /// </summary>
        private List<WhoMeshMaterialCacheEntry> m_WhoMeshMaterialCache = new();

        /// <summary>
        /// Upper bound applied to requested texture sizes; static, so the value configured by the
        /// last constructed generator applies to all instances.
        /// </summary>
        private static int m_MaxTextureSize = 1024;

        /// <summary>
        /// Shader property id read before and written after each expression shader swap in
        /// GenerateProcess.
        /// </summary>
        private static readonly int TextureMatrix = Shader.PropertyToID("_TextureMatrix");

        private enum State
        {
            UNINITIALIZED,
            RUNNING,
        }

        /// <summary>
        /// RUNNING from construction; Shutdown moves it to UNINITIALIZED, which turns any further
        /// Shutdown call into a no-op.
        /// </summary>
        private State m_State;
        /// <summary>
        /// Request currently inside GenerateProcess, or null while the coroutine is idle; read by
        /// CancelRequest, CancelAll and HasActiveRequestThatCanBeCancelled.
        /// </summary>
        private Request m_ActiveRequest;
        /// <summary>
        /// Set true once GenerateProcess starts writing textures and Unity objects; from then
        /// HasActiveRequestThatCanBeCancelled returns false for that request, although the later
        /// cancel checks in GenerateProcess still act on a cancel flag.
        /// </summary>
        private bool m_ActiveRequestUnstoppable;

        /// <summary>
        /// Instance id of the GameObject generated last; a request for a different GameObject
        /// clears the plugin's internal cache before its task runs. Set to -1 after failures and
        /// cancellations.
        /// </summary>
        private int m_GeneratePreviousInstanceID;

        private GARRAREX.Telemetry.Timeline m_GenerateTimeline;

        /// <summary>
        /// Outstanding bundle loads of the current request: LoadResources resets it to 0 and adds
        /// one per issued request, LoadResourceCallback subtracts one when a load ends without a
        /// further fallback, and GenerateProcess waits for it to reach 0.
        /// </summary>
        public int m_pendingResourceLoadCount;

        public AvakinTextureStreamSystem TextureStreamingSystem => mTextureStreamingSystem;
        /// <summary>
        /// Rig map built from the base model once WhoLoadCallback parses it; null before then.
        /// </summary>
        public string[] RigMapCache { get; private set; }

        #endregion

        #region Texture streaming



        /// <summary>
        /// Runs Cleanup on every cache entry owned by the given GameObject, destroying the meshes
        /// and materials the rig and model loaders created for it.
        /// </summary>
        public void CleanupWhoMeshMaterials(GameObject whoOwner)
        {
            for (int i = 0; i < m_WhoMeshMaterialCache.Count; ++i)
            {
                if (m_WhoMeshMaterialCache[i].whoOwner == whoOwner)
                {
                    m_WhoMeshMaterialCache[i].Cleanup();
                }
            }
        }

        /// <summary>
        /// Reuses the first entry whose owner compares equal to null, which under Unity's
        /// overloaded equality also matches owners that have been destroyed, and appends only when
        /// no such entry exists, so the list does not grow by one entry per load.
        /// </summary>
        private void CacheWhoMeshMaterials(WhoMeshMaterialCacheEntry entry)
        {
            for (int i = 0; i < m_WhoMeshMaterialCache.Count; ++i)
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
        /// Destroys the meshes and materials of every entry and then empties the list; called from
        /// Shutdown.
        /// </summary>
        private void CleanAllWhoMeshesMaterials()
        {
            for (int i = 0; i < m_WhoMeshMaterialCache.Count; ++i)
            {
                m_WhoMeshMaterialCache[i].Cleanup();
            }
            m_WhoMeshMaterialCache.Clear();
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initialises the native plugin and logs its version before anything else uses it, reads
        /// the texture size cap from configuration, builds the caches and starts ProcessCoroutine
        /// on the AvakinApi service, so requests queued by Generate are picked up on later
        /// coroutine steps.
        /// </summary>
        public AvakinGenerator_V1()
        {
            AvakinUnityPlugin.PluginVersion lVersion;
            AvakinUnityPlugin.GetVersion(out lVersion);
            LogService.Log(ZString.Format("AvakinUnityPlugin Version : {0}.{1}.r{2}", lVersion.Major, lVersion.Minor, lVersion.Revision));
            AvakinUnityPlugin.Initialize();

            // Reset to the default of 1024 on every construction and replaced only when the
            // configuration key exists; for example a configured 512 makes a later 1024 request
            // generate at 512.
            m_MaxTextureSize = 1024;

            int textureSize = m_MaxTextureSize;
            if (Services.Configuration.GetValue("avakin.max_texture_size", out textureSize))
            {
                m_MaxTextureSize = textureSize;
            }

            m_RequestQueue = new List<Request>();

            m_ShaderCache = BuildShaderCache();
            m_ResourceCache = new AvakinAssetCache();
            m_UgcResourceCache = new AvakinAssetCache();
            m_TemporalTextureCache = new Dictionary<string, UnityEngine.Texture2D>();

            m_GenerateTimeline = GARRAREX.Telemetry.TelemetrySystem.Timeline("AvakinGenerator");
            m_GeneratePreviousInstanceID = -1;

            m_Coroutine = ProcessCoroutine();
            Services.AvakinApi.StartCoroutine(m_Coroutine);

            m_ActiveRequest = null;
            m_ActiveRequestUnstoppable = false;

            m_AssetVersionData = null;
            m_AssetTextureFormatData = null;

            m_State = State.RUNNING;
            // Texture memory totals are static, so clearing here drops figures left over from an
            // earlier generator.
            m_totalTextureMemory.Clear();

            DebugPanel.RegisterDebuggable(this);
        }

        /// <summary>
        /// Counterpart of the registration in the constructor; it runs only when the garbage
        /// collector finalizes the instance.
        /// </summary>
        ~AvakinGenerator_V1()
        {
            DebugPanel.UnregisterDebuggable(this);
        }
        /// <summary>
        /// Stores the caller's dictionaries directly and then adds each base item version whose key
        /// is not already present, so entries from lData take precedence over
        /// Globals.BaseItemVersions; those values go through Convert.ToInt32.
        /// </summary>
        public void InitializeAssetVersionData(Dictionary<string, int> lData, Dictionary<string, uint> textureFormatData)
        {
            m_AssetVersionData = lData;
            m_AssetTextureFormatData = textureFormatData;
            if (Globals.BaseItemVersions != null)
            {
                foreach (var entry in Globals.BaseItemVersions)
                {
                    if (!m_AssetVersionData.ContainsKey(entry.Key))
                    {
                        m_AssetVersionData.Add(entry.Key, Convert.ToInt32(entry.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Stops the coroutine, disposes the texture streaming system, destroys cached base-model
        /// meshes and materials and empties the queue and both asset caches; the state check turns
        /// a second call into a no-op.
        /// </summary>
        public void Shutdown()
        {
            if (m_State != State.UNINITIALIZED)
            {
                mTextureStreamingSystem.Dispose();
                Services.AvakinApi.StopCoroutine(m_Coroutine);
                CleanAllWhoMeshesMaterials();
                m_RequestQueue.Clear();
                m_ResourceCache.Clear();
                m_UgcResourceCache.Clear();
                m_State = State.UNINITIALIZED;
                m_totalTextureMemory.Clear();
            }
        }

        #endregion

        #region Requests

        /// <summary>
        /// True when a queued, not yet started request targets this GameObject; the active request
        /// is not considered.
        /// </summary>
        public bool HasPendingRequest(GameObject gameObject)
        {
            return m_RequestQueue.Find(r => r.m_GameObject == gameObject) != null;
        }

        /// <summary>
        /// True only for an active request on this GameObject that has not yet reached the point
        /// where GenerateProcess sets m_ActiveRequestUnstoppable.
        /// </summary>
        public bool HasActiveRequestThatCanBeCancelled(GameObject gameObject)
        {
            return m_ActiveRequest != null && m_ActiveRequest.m_GameObject == gameObject && !m_ActiveRequestUnstoppable;
        }

        /// <summary>
        /// Entry point: replaces queued work for the same GameObject with one new queued request
        /// and returns its future, which is created from lFinishedCallback via Future.Create.
        /// </summary>
        public Future<AvakinIntegrationData> Generate(
            string lUserID,
            GameObject lGameObject,
            int lPriority,
            string lPrevConfigJson,
            AvakinConfig lNextConfigJson,
            int lTextureSize,
            float lDynamicTextureScale,
            float lMipmapBias,
            AvakinGraphicsManager.ResolutionType resType,
            AvakinIntegrationData lCurrentIntegrationData,
            Action<Future<AvakinIntegrationData>> lFinishedCallback,
            LightProbeUsage llightProbeUsage = LightProbeUsage.BlendProbes,
            int lShininess = 0,
            IAvatarGenerator.GenerationFlags flags = IAvatarGenerator.GenerationFlags.BodyMorphs)
        {
            // Cancelling first keeps the queue at no more than one request per GameObject.
            CancelRequest(lGameObject);

            // Sizes outside 0 to 4096 inclusive throw before anything is queued; sizes in range
            // but above m_MaxTextureSize are lowered to it, so with the default cap a request for
            // 2048 generates at 1024.
            if (lTextureSize < 0 || lTextureSize > 4096)
            {
                throw new ArgumentException();
            }
            if (lTextureSize > m_MaxTextureSize)
            {
                lTextureSize = m_MaxTextureSize;
            }


            // Each flag becomes a boolean. Body morphs are opt-in, so disableBodyMorphs is true
            // whenever the BodyMorphs bit is absent, while the other three are true only when
            // their own bit is set; the default flags value therefore enables body morphs.
            bool useFullPbrTextureSize = (flags & IAvatarGenerator.GenerationFlags.UseFullPbrTextureSize) > 0;
            bool disableBodyMorphs = (flags & IAvatarGenerator.GenerationFlags.BodyMorphs) == 0;
            bool highResNonPBR = (flags & IAvatarGenerator.GenerationFlags.HighResNonPBR) > 0;
            bool isPrimaryAvatar = (flags & IAvatarGenerator.GenerationFlags.PrimaryAvatar) > 0;

            Request lRequest = new Request(
                lUserID,
                lGameObject,
                lPriority,
                lPrevConfigJson,
                lNextConfigJson,
                lTextureSize,
                lDynamicTextureScale,
                lMipmapBias,
                resType,
                lCurrentIntegrationData,
                Future<AvakinIntegrationData>.Create(lFinishedCallback),
                llightProbeUsage,
                lShininess,
                useFullPbrTextureSize,
                disableBodyMorphs,
                highResNonPBR,
                isPrimaryAvatar);

            // Queues and returns at once; all work happens later inside the coroutine.
            QueueRequest(lRequest);
            return lRequest.m_AsyncResult;
        }

        /// <summary>
        /// Queued requests for the GameObject are cancelled and removed, stepping the index back
        /// after each removal so the element that shifted into slot i is not skipped. An active
        /// request is only flagged; GenerateProcess acts on the flag at its own checkpoints.
        /// </summary>
        public void CancelRequest(GameObject lGameObject)
        {
            for (int i = 0; i < m_RequestQueue.Count; ++i)
            {
                Request lQueueItem = m_RequestQueue[i];
                if (lQueueItem.m_GameObject == lGameObject)
                {
                    lQueueItem.m_AsyncResult.AttemptCancel();
                    m_RequestQueue.RemoveAt(i);
                    --i;
                }
            }

            if (m_ActiveRequest != null && m_ActiveRequest.m_GameObject == lGameObject)
            {
                m_ActiveRequest.m_AsyncResult.AttemptCancel();
            }
        }

        /// <summary>
        /// Flags every queued request and the active one as cancelled, then empties the queue; the
        /// active request keeps running until GenerateProcess reaches a cancel check.
        /// </summary>
        public void CancelAll()
        {
            for(int i = 0; i < m_RequestQueue.Count; i++)
            {
                m_RequestQueue[i].m_AsyncResult.AttemptCancel();
            }
            if (m_ActiveRequest != null)
            {
                m_ActiveRequest.m_AsyncResult.AttemptCancel();
            }
            m_RequestQueue.Clear();
        }

        /// <summary>
        /// The log line reads the GameObject's name and instance id and the integration data's
        /// texture collection, so it needs a non-null GameObject.
        /// </summary>
        private void QueueRequest(Request lRequest)
        {
            DebugLog(true, "");
            DebugLog(true, "");
            DebugLog(true, $"QueueRequest {lRequest.m_serialNumber} {lRequest.m_ResType} gameObject {lRequest.m_GameObject.name} instance id{lRequest.m_GameObject.GetInstanceID()} user id {lRequest.UserId} {lRequest.m_IntegrationData.m_TextureCollection.m_DynamicTextures.Count} dynamic textures in current integration data");
            m_RequestQueue.Add(lRequest);
            // Re-sorts the whole list on every insert; List.Sort is not stable, so requests with
            // equal priority may not keep their arrival order.
            m_RequestQueue.Sort(SortRequestByPriority);
        }

        /// <summary>
        /// Descending order by priority: queued priorities 1, 5 and 3 become 5, 3, 1.
        /// </summary>
        private static int SortRequestByPriority(Request lA, Request lB)
        {
            return lB.m_Priority - lA.m_Priority;
        }

        #endregion

        #region Logic

        /// <summary>
        /// Maps the shader keys used by model materials to shaders found through the shader
        /// library. Several keys share one shader; the expression keys "eyes", "eyebrows" and
        /// "mouths" and their "pbr_" versions serve the shader swap in GenerateProcess.
        /// </summary>
        private static Dictionary<string, UnityEngine.Shader> BuildShaderCache()
        {
            Dictionary<string, Shader> lReturn = new Dictionary<string, Shader>();

            lReturn.Add("DiffuseTexture", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMerged"));
            lReturn.Add("DiffuseTextureAlpha", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlpha"));
            lReturn.Add("DiffuseTextureAlphaIntensity", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlphaInstensity"));
            lReturn.Add("DiffuseTextureTint", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedTint"));
            lReturn.Add("DiffuseTextureHair", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedHair"));
            lReturn.Add("DiffuseTextureBodyHair", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedBodyHair"));
            lReturn.Add("DiffuseTextureZWriteAlpha", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergedZWriteAlpha"));
            lReturn.Add("HAI_Alpha", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/HAI_Alpha"));
            lReturn.Add("HAI_Cutout", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/HAI_Cutout"));
            lReturn.Add("RayBeam", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/RayBeam"));
            lReturn.Add("HomeFX", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/HomeFX"));
            lReturn.Add("HomeFXSolid", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/HomeFXSolid"));
            lReturn.Add("HAI_Cutout_S0", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/HAI_Cutout_S0"));
            lReturn.Add("PBR", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/PBR"));
            lReturn.Add("SKI", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/SKI"));
            lReturn.Add("SKJ", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/SKI"));
            lReturn.Add("SKM", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/SKM"));
            lReturn.Add("SKS", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/SKS"));
            lReturn.Add("PBR_DiffuseTextureAlpha", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/PBR_CharacterMergedAlpha"));
            lReturn.Add("PBR_DiffuseTextureAlphaIntensity", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/PBR_CharacterMergedAlphaIntensity"));
            
            //added for shiny eyes,eyebrows,mouths
            lReturn.Add("eyes", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlpha"));
            lReturn.Add("eyebrows", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlphaInstensity"));
            lReturn.Add("mouths", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avakin/Render/CharacterMergeAlpha"));
            lReturn.Add("pbr_eyes", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/PBR_Eyes"));
            lReturn.Add("pbr_eyebrows", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/PBR_Expressions"));
            lReturn.Add("pbr_mouths", GARRAREX.Graphics.ShaderLibrary.ValmetixFindShader("Avatar15/PBR_Expressions"));

            // On one specific device model and GPU pairing, the two alpha keys are replaced by
            // variants fetched through GARRAREX.Services.ShaderLibrary.GetShader.
            if (SystemInfo.deviceModel.Equals("Amazon KFTT") && SystemInfo.graphicsDeviceName.Equals("PowerVR SGX 540"))
            {
                lReturn["DiffuseTextureAlpha"] = GARRAREX.Services.ShaderLibrary.GetShader("Avakin/Render/CharacterMergeAlpha_KindleHD7");
                lReturn["DiffuseTextureAlphaIntensity"] = GARRAREX.Services.ShaderLibrary.GetShader("Avakin/Render/CharacterMergeAlphaInstensity_KindleHD7");
            }

            return lReturn;
        }

        /// <summary>
        /// Worker loop that never ends: it waits for a queued request, skips requests already
        /// cancelled or whose GameObject is gone, and steps GenerateProcess by hand. C# does not
        /// allow yield return inside a try block that has a catch clause, so MoveNext runs inside
        /// the try and the yield stays outside; an exception rejects the future if it is still
        /// pending and the loop moves on.
        /// </summary>
        private IEnumerator ProcessCoroutine()
        {
            IDisposable lTimelineEvent = null;
            while (true)
            {
                // Reset at the top of each pass so that cancel calls made while idle see no active
                // request; the previous request's timeline event is closed here too.
                m_ActiveRequest = null;
                m_ActiveRequestUnstoppable = false;
                lTimelineEvent?.Dispose();

                // Polls once per frame while the queue is empty.
                while (m_RequestQueue.Count == 0)
                {
                    yield return null;
                }

                // Removing the request from the queue before running it means a CancelRequest
                // issued during generation reaches it only through m_ActiveRequest.
                Request lRequest = m_ActiveRequest = m_RequestQueue[0];
                m_RequestQueue.RemoveAt(0);

                // continue restarts the loop, which clears the active request again before taking
                // the next one.
                if (lRequest.m_AsyncResult.IsCancelled) continue;

                // A destroyed GameObject compares equal to null in Unity, so a request whose
                // target was destroyed while queued is cancelled here instead of generated.
                if (lRequest.m_GameObject == null)
                {
                    lRequest.m_AsyncResult.AttemptCancel();
                    DebugAssert.Assert(false, "AvakinGenerator Request GameObject no longer exists");
                    continue;
                }

                lTimelineEvent = m_GenerateTimeline.NewEvent("GENERATE", "avakin_id", lRequest.m_GameObject.name);

                IEnumerator lEnumerator = GenerateProcess(lRequest);
                if (lEnumerator != null)
                {
                    while (true)
                    {
                        try
                        {
                            if (!lEnumerator.MoveNext()) break;
                        }
                        catch (Exception e)
                        {
                            LogService.LogError(e.ToString());
                            if (!lRequest.m_AsyncResult.IsDone)
                            {
                                lRequest.m_AsyncResult.Reject(e);
                            }
                            break;
                        }
                        // Passes through whatever GenerateProcess yields, such as null for one
                        // frame or the value from EquipmentManager.UpdateConfig, so its waits
                        // behave the same under this outer coroutine.
                        yield return lEnumerator.Current;
                    }
                }

                // Reached when GenerateProcess ended without resolving, rejecting or cancelling
                // its future.
                if (!lRequest.m_AsyncResult.IsDone)
                {
                    LogService.LogError("AvakinGenerator Coroutine Finished but AsyncResult isn't complete");
                    DebugAssert.Assert(false, "AvakinGenerator Coroutine Finished but AsyncResult isn't complete");
                }
            }
        }

        /// <summary>
        /// Returns HIGH for every user id; the argument is not read.
        /// </summary>
        public AvakinGraphicsManager.ResolutionType DetermineWhatResolutionIsNeeded(string userID)
        {
            return AvakinGraphicsManager.ResolutionType.HIGH;
        }

        /// <summary>
        /// Bits of the avakin.allowed_texture_format_mask setting as tested in GenerateProcess:
        /// BASIS 1, Platform 2 and Uncompressed 4, so the default 0x007 allows all three.
        /// </summary>
        enum AllowedTextureFormats
        {
            BASIS = 0x1,
            Platform = 0x2,
            Uncompressed = 0x4
        }

        /// <summary>
        /// Reads the device format mask from configuration, using 0x001 when the key is absent, and
        /// then ANDs it with the debug toggle mask unless ignoreDebugVUEnable is true. For example,
        /// a configured mask with PVRTC and ETC2 and the ETC2 toggle off keeps only the PVRTC bit.
        /// </summary>
        private static GARRAREX.Configuration.TextureFormatMask GetSupportedTextureFormats(bool ignoreDebugVUEnable = false)
        {
            uint formatMask = 0;

            if (!GARRAREX.Services.Configuration.GetValue("avakin.supported_texture_formats", out formatMask))
            {
                formatMask = 0x001u;
            }

            if (!ignoreDebugVUEnable)
            {
                formatMask &= m_debugVUEnabledTextureFormats;
            }

            return (GARRAREX.Configuration.TextureFormatMask)formatMask;
        }

        /// <summary>
        /// Debug mask applied by GetSupportedTextureFormats; all bits start set, and only the
        /// PVRTC, DXT5 and ETC2 bits are changed by the debug toggles.
        /// </summary>
        private static uint m_debugVUEnabledTextureFormats = 0xFFFFFFFFu;
        /// <summary>
        /// Mask value seen on the previous UpdateTextureCompressionInfo call, compared against to
        /// detect a toggle change.
        /// </summary>
        private static uint m_prevDebugVUEnabledTextureFormats = 0xFFFFFFFFu;
        /// <summary>
        /// When set, the next GenerateProcess drops the previous config and clears the flag again.
        /// </summary>
        public static bool m_forceRebuild = false;

        /// <summary>
        /// Describes a clamped texture for the streaming system and returns what it creates;
        /// discCacheKey becomes the description's Key and textureName its Name, and data is the
        /// buffer the plugin has already filled.
        /// </summary>
        private TextureStream CreateTextureStream(int width, int height, TextureFormat format, NativeArray<Color32> data, string textureName, string discCacheKey, AvakinTextureStreamSystem.TexturePriority priority, float mipmapBias)
        {
            DebugLog(_enableTexturePrint, $"CreateUnityTexture {width}x{height} {discCacheKey} ");

            int textureSizeInBytes = Texture2DExtension.GetSizeInBytes(width, height, format, true);
            // data.Length counts four-byte Color32 elements, so shifting left by 2 converts it to
            // bytes; the assert checks that the size GetSizeInBytes reports for the format with
            // mips fits in the buffer.
            DebugAssert.Assert(textureSizeInBytes <= data.Length << 2);

            const TextureWrapMode wrapMode = TextureWrapMode.Clamp;
            var textureDescription = new AvakinTextureStreamSystem.TextureDescription
            {
                Key = discCacheKey,
                Name = textureName,
                Width = width,
                Height = height,
                Format = format,
                WrapMode = wrapMode,
                Priority = priority,
                Data = data,
                DataSizeInBytes = textureSizeInBytes
            };

            return mTextureStreamingSystem.Create(in textureDescription);
        }

        /// <summary>
        /// Builds a mip-mapped, clamped texture from raw bytes at dataPtr. Apply(false, false)
        /// uploads without recomputing mip levels and keeps the CPU copy readable;
        /// LoadRawTextureData expects dataSizeInBytes to match the size of the format and mip
        /// chain.
        /// </summary>
        private Texture2D CreateTextureWithUnsafeIntPtr(int width, int height, TextureFormat format, System.IntPtr dataPtr, int dataSizeInBytes, string textureName)
        {
            var texture = new Texture2D(width, height, format, true);
            texture.name = textureName;
            texture.wrapMode = TextureWrapMode.Clamp;
            texture.LoadRawTextureData(dataPtr, dataSizeInBytes);
            texture.Apply(false, false);

            return texture;
        }

        /// <summary>
        /// Maps a material name to the texture cache key it uses: fixed names map to fixed keys,
        /// and "dynamic_N" maps to "/GeneratedDynamicTexture_N", e.g. "dynamic_3" to
        /// "/GeneratedDynamicTexture_3". The part after the first underscore goes through
        /// Convert.ToInt32, so a non-numeric part throws FormatException. Other names return an
        /// empty string.
        /// </summary>
        private string TranslateMaterialName(string name)
        {
            switch(name)
            {
            case "Skin":
                return "/GeneratedSkinTexture";
            case "SkinNormal":
                return "/GeneratedSkinTexture_1";
            case "SkinDetail":
                return "/GeneratedSkinTexture_2";
            case "eyes":
                return "/eyes-expression0";
            case "eyebrows":
                return "/eyebrows-expression0";
            case "mouths":
                return "/mouths-expression0";
            default:
                if(name.StartsWith("dynamic_"))
                {
                    string[] split = name.Split('_');
                    int id = Convert.ToInt32(split[1]);
                    return ZString.Format("/GeneratedDynamicTexture_{0}", id);
                }
                break;
            }
            return "";
        }

        /// <summary>
        /// Points existing materials at newly generated textures when the model was not rebuilt.
        /// The main texture is looked up by translated material name, while _SecondTex and
        /// _ThirdTex are swapped for any cached texture whose name equals the current texture's
        /// name. A null array does nothing.
        /// </summary>
        private void ApplyTexturesToMaterials(Material[] materials, Dictionary<string, Texture2D> cache, bool reduced = false)
        {
            if(materials == null)
            {
                return;
            }

            foreach(var material in materials)
            {
                string searchName = TranslateMaterialName(material.name);

                // The main texture changes only when the translated key is present in the cache.
                if (cache.ContainsKey(searchName))
                {
                    Texture2D target = cache[searchName];
                    material.mainTexture = target;
                }

				// Secondary textures are matched by texture name rather than material name,
				// scanning every cache entry and taking the first match.
				if(material.HasProperty("_SecondTex"))
				{
					var secondTex = material.GetTexture("_SecondTex");

					if(secondTex)
					{
						string name = secondTex.name;
						foreach(var e in cache)
						{
							if(e.Value.name == name)
							{
								material.SetTexture("_SecondTex", e.Value);
								break;
							}
						}
					}
				}

				if(material.HasProperty("_ThirdTex"))
				{
					Texture thirdTex = material.GetTexture("_ThirdTex");

					if(thirdTex)
					{
						string name = thirdTex.name;
						foreach(var e in cache)
						{
							if(e.Value.name == name)
							{
								material.SetTexture("_ThirdTex", e.Value);
								break;
							}
						}
					}
				}
            }
        }

        [DebuggableField]
        private string MaterialEditorTest;

        /// <summary>
        /// One generation, run step by step by ProcessCoroutine: update the config, choose texture
        /// formats, load missing bundles, run the plugin task on the thread pool, build skin,
        /// dynamic and expression textures, rebuild the Unity model or update materials, then
        /// integrate into the request's existing data and resolve the future. Progress runs 0 to
        /// 0.5 while loading, then 0.5, 0.75, 0.85 and 0.9. Cancels are checked after loading,
        /// after the task and before integration; the later exits destroy the partial integration
        /// data and set m_GeneratePreviousInstanceID to -1.
        /// </summary>
        private IEnumerator GenerateProcess(Request lRequest)
        {
            // This is used for material editor benchmarking
            Stopwatch stTest = new Stopwatch();
            stTest.Start();
            
            Texture2DExtension.GetSizeInBytes(128, 128, TextureFormat.RGBA32, false);


            DebugLog(true, $"Generate {lRequest.m_serialNumber} {lRequest.m_ResType}. gameObject {lRequest.m_GameObject.name} instance id {lRequest.m_GameObject.GetInstanceID()} config hash {lRequest.m_NextConfigJson.GetHashCode()}");

            // Profile data is static and cleared per generation, so the debug views show only the
            // latest run.
            m_profileData.Clear();
            ulong avakinGenerateStartTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // The config update completes before the config is serialized, so nextJson reflects
            // it.
            yield return EquipmentManager.UpdateConfig(lRequest.m_NextConfigJson);
            string nextJson = lRequest.m_NextConfigJson?.CreateJsonAvakin(true, true);

            ulong startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // Picks the format the plugin transcodes into. Later checks override earlier ones, so
            // the order of preference is ETC2, DXT5, PVRTC, then RGBA32; a mask with both PVRTC
            // and ETC2 set yields ETC2_RGBA8.
            GARRAREX.Configuration.TextureFormatMask supportedTextureFormats = GetSupportedTextureFormats();
            TextureFormat transcodeTextureFormat = TextureFormat.RGBA32;
            if ((supportedTextureFormats & TextureFormatMask.PVRTC) != 0)
            {
                transcodeTextureFormat = TextureFormat.PVRTC_RGBA4;
            }
            if ((supportedTextureFormats & TextureFormatMask.DXT5) != 0)
            {
                transcodeTextureFormat = TextureFormat.DXT5;
            }
            if ((supportedTextureFormats & TextureFormatMask.ETC2) != 0)
            {
                transcodeTextureFormat = TextureFormat.ETC2_RGBA8;
            }

            DebugLog(_enableTexturePrint, "supported formats: " + supportedTextureFormats);

            // When BASIS is supported but no platform format is, the Uncompressed bit is dropped
            // from the formats offered for download.
            if ((supportedTextureFormats & TextureFormatMask.BASIS) > 0 && (supportedTextureFormats & TextureFormatMask.Platform) == 0)
            {
                supportedTextureFormats &= ~TextureFormatMask.Uncompressed;
            }

            int allowedTextureFormatMask;
            // A missing setting allows all three kinds; the two checks below narrow
            // supportedTextureFormats before LoadResources builds its URL list.
            if (!Services.Configuration.GetValue("avakin.allowed_texture_format_mask", out allowedTextureFormatMask)) allowedTextureFormatMask = 0x007; //BASIS + Platform + Uncompressed;

            DebugLog(_enableTexturePrint, "allowed formats: " + allowedTextureFormatMask);

            // Without the BASIS allowance the Uncompressed bit is removed.
            if ((allowedTextureFormatMask & (int)AllowedTextureFormats.BASIS) == 0)
            {
                supportedTextureFormats &= ~TextureFormatMask.Uncompressed;
            }
            // Without the Platform allowance all three platform compression bits are removed.
            if ((allowedTextureFormatMask & (int)AllowedTextureFormats.Platform) == 0)
            {
                supportedTextureFormats &= ~(TextureFormatMask.PVRTC | TextureFormatMask.DXT5 | TextureFormatMask.ETC2);
            }

            AvakinGraphicsManager.ResolutionType resType = lRequest.m_ResType; // always take the request firtst
            AvakinIntegrationData lIntegrationData = new AvakinIntegrationData
            {
                m_AvakinConfigJson = nextJson,
                m_ResolutionType = resType,
            };

            bool textureRebuildRequired;
            List<UniTask<UgcItem>> ugcPreloadTasks;


            // Starts loads for every required bundle that is not yet cached and reports whether
            // dynamic textures are involved; the number of issued loads is in
            // m_pendingResourceLoadCount.
            List<Future<byte[]>> resourceLoadList = LoadResources(lRequest, nextJson, supportedTextureFormats, out textureRebuildRequired, out ugcPreloadTasks);
            lIntegrationData.m_AvakinUsesDynamicTextures = textureRebuildRequired;

            // The wait loop below polls once per frame and sets progress to the finished fraction
            // of issued loads scaled into 0 to 0.5, so 3 of 4 finished gives 0.375. It only runs
            // while loads are pending, so the list it divides by has entries.
            ulong requestWaitStartTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // wait for all the resources to be loaded
            while (m_pendingResourceLoadCount > 0)
            {
                yield return null;

                lRequest.m_AsyncResult.Progress = 0.5f * (resourceLoadList.Count - m_pendingResourceLoadCount) / resourceLoadList.Count;
                // On a cancel, every load not yet done is asked to cancel and the first wait loop
                // ends.
                if (lRequest.m_AsyncResult.IsCancelled)
                {
                    for (int i = 0; i < resourceLoadList.Count; ++i)
                    {
                        if (!resourceLoadList[i].IsDone)
                        {
                            resourceLoadList[i].AttemptCancel();
                        }
                    }
                    break;
                }
            }
            // clean resourceloadlist
            while(m_pendingResourceLoadCount > 0)
            {
                // Even after a cancel, waits until every callback has reported back, so late
                // callbacks of this request cannot decrement the shared counter after the next
                // request's LoadResources has reset it.
                yield return null;

            }

            // A cancel here exits before anything has been created.
            if (lRequest.m_AsyncResult.IsCancelled)
            {
                LogService.Log("Avakin Generator Cancelled while waiting for resources to load");
                yield break;
            }

            // UGC items collected by ExtractRequiredBundles are cached as bundles here; a faulted
            // task is only logged and generation continues.
            if(ugcPreloadTasks.Count > 0)
            {
                var preloadTask = Ugc.UgcAvatar.CacheBundles(ugcPreloadTasks);
                while(preloadTask.Status == UniTaskStatus.Pending)
                {
                    yield return null;
                }

                if(preloadTask.Status == UniTaskStatus.Faulted)
                {
                    LogService.LogError("Avakin Generator failed to cache UGC bundles");
                }
            }

            DebugLog(_enableResourcePrint, "Resources loaded");

            lRequest.m_AsyncResult.Progress = 0.5f;

            m_profileData.loadResources += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            m_profileData.loadResources_RequestWait += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(requestWaitStartTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            string prevJson = lRequest.m_PrevConfigJson;

            // The debug format toggles can set m_forceRebuild; dropping prevJson makes this
            // generation run with no previous config, and the first generation that sees the flag
            // clears it.
            if (m_forceRebuild)
            {
                prevJson = null;
                m_forceRebuild = false;
            }

            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // Hand-slot planning reads bundles through ResourceCacheFetch and can change prevJson
            // through ref; when it returns a plan, its PluginJson replaces nextJson as the task's
            // next config, and the plan is attached to the task.
            var valmetixHands = Valmetix.HandSlots.Plan(
                lRequest.m_NextConfigJson,
                nextJson,
                ref prevJson,
                name => ResourceCacheFetch(name));

            var lGenerateTask = AvakinGenerateTask.Create(
                userId: lRequest.UserId,
                prevAssetFileConfig: prevJson,
                nextAssetFileConfig: valmetixHands?.PluginJson ?? nextJson,
                textureSize: lRequest.m_TextureSize,
                textureMemoryMultiplier: lRequest.m_TextureMemoryMultiplier,
                format: transcodeTextureFormat,
                lRequest.m_Shininess,
                lRequest.m_UseFullPbrTextureSize,
                lRequest.m_DisableBodyMorphs,
                lRequest.m_HighResNonPBR);
            lGenerateTask.ValmetixHands = valmetixHands;

            // A target GameObject other than the last one clears the plugin's internal cache
            // before the task runs; consecutive generations of the same GameObject keep it.
            if (lRequest.m_GameObject.GetInstanceID() != m_GeneratePreviousInstanceID)
            {
                AvakinUnityPlugin.AvakinGenerator_ClearInternalCache();
            }
            m_GeneratePreviousInstanceID = lRequest.m_GameObject.GetInstanceID();

            // The task runs on the UniTask thread pool while this coroutine polls IsDone once per
            // frame.
            lGenerateTask.ExecuteOnUniTaskThreadPool();
            while (!lGenerateTask.IsDone)
            {
                yield return null;
            }

            // Failure rejects the future with the task's exception and sets the previous instance
            // id to -1 before leaving.
            if (!lGenerateTask.IsSuccess)
            {
                LogService.LogError(ZString.Format("AvakinGeneratorTask Failed - {0} - {1}",
                    lGenerateTask.GetFailure().Message,
                    lGenerateTask.GetFailure().StackTrace));

                lRequest.m_AsyncResult.Reject(lGenerateTask.GetFailure());
                m_GeneratePreviousInstanceID = -1;
                yield break;
            }

            m_profileData.generate += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            AvakinGenerationData lGenerationData = lGenerateTask.Get();

            AvakinUpdateFlags lUpdateFlags = lGenerationData.m_UpdateFlags;

            DebugLog(true, "GenerateTask done.  Update flags " + lUpdateFlags);

            lRequest.m_AsyncResult.Progress = 0.75f;

            int cachekeyhash = nextJson.GetHashCode();
            string lGameObjectInstanceID = lRequest.m_GameObject.GetInstanceID().ToString();

            // Last cancel check before anything touches the GameObject: only the still-empty
            // integration data needs destroying.
            if (lRequest.m_AsyncResult.IsCancelled)
            {
                lIntegrationData.Destroy();
                m_GeneratePreviousInstanceID = -1;
                yield break;
            }

            // From here HasActiveRequestThatCanBeCancelled reports false, although the cancel
            // checks further down still act on a cancel flag.
            m_ActiveRequestUnstoppable = true;

            bool pbrSkinEquipped = false;
            // pbrSkinEquipped is true only when shininess is above zero and the config's "skin"
            // slot has a non-empty bundle name; it gates the two extra skin maps below.
            if (Services.QualitySettingsController.AssetShininessLevel > 0)
            {
                AvakinConfigJson configJson = new AvakinConfigJson(nextJson);
                List<ItemDetails> details = configJson.GetDetails();
                for (int i = 0; i < details.Count; ++i)
                {
                    string slotName = details[i].SlotName;
                    ItemDetails dt = details[i];

                    if(slotName.Equals("skin"))
                    {
                        pbrSkinEquipped = (dt.BundleName == "") == false;
                        break;
                    }
                }
            }

            // Streaming names use the user id and disc keys use the GameObject instance id, e.g.
            // user "u1" on instance 42 gives "u1_GeneratedSkinTexture" and "42_skin".
            string lStreamingKey = ZString.Format("{0}_GeneratedSkinTexture", lRequest.m_UniqueIdentifer);
            string lDiscKey = ZString.Format("{0}_skin", lGameObjectInstanceID);
            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) > 0)
            {
                DebugLog(_enableTexturePrint, "UpdateFlags SKIN_TEXTURE");

                int width = 0;
                int height = 0;
                int sidesPerPixel = 0;
                int format = 0;
                AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.SKIN;
                AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out sidesPerPixel, out format);
                TextureFormat unityFormat = AvakinUnityPlugin.LockwoodTextureFormatToUnity(format);

                int textureSizeInBytes = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, sidesPerPixel, format);

                // The plugin reports a byte size and the buffer holds four-byte Color32 elements,
                // so the element count is bytes >> 2, e.g. 4,194,304 bytes become 1,048,576
                // elements. Temp allocation fits because the buffer is filled and passed to
                // CreateTextureStream with no yield in between, and the using block disposes it at
                // the end.
                using (NativeArray<Color32> textureData = new NativeArray<Color32>(textureSizeInBytes >> 2, Allocator.Temp, NativeArrayOptions.ClearMemory))
                {
                    AvakinUnityPlugin.AvakinGenerator_FillTexture(
                        textureType,
                        textureData.GetUnsafeIntPtr(),
                        false, null, true);

                    // Diffuse priority, with the Primary bit added for the primary avatar.
                    var priority = AvakinTextureStreamSystem.TexturePriority.Diffuse;
                    if (lRequest.m_IsPrimaryAvatar)
                    {
                        priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                    }

                    TextureStream skinTexture = this.CreateTextureStream(width, height, unityFormat, textureData, lStreamingKey, lDiscKey, priority, lRequest.m_MipmapBias);
                    DebugLog(EnableIntegratePrint, "Add skin texture to integration " + (skinTexture != null ? skinTexture.UnityTexture.name : "(null)"));
                    lIntegrationData.m_TextureCollection.m_SkinTexture = skinTexture;
                }

                yield return null;
            }
            m_profileData.createSkinTexture += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());



            // The normal and detail skin maps follow the same steps as the diffuse skin with keys
            // suffixed _1 and _2; they are built only when pbrSkinEquipped and still need the
            // SKIN_TEXTURE update flag.
            if (pbrSkinEquipped)
            {
                string lStreamingKey1 = ZString.Format("{0}_GeneratedSkinTexture_{1}", lRequest.m_UniqueIdentifer,1);
                string lDiscKey1 = ZString.Format("{0}_skin_{1}", lGameObjectInstanceID,1);
                startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
                if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) > 0)
                {
                    DebugLog(_enableTexturePrint, "UpdateFlags SKIN_TEXTURE");

                    int width = 0;
                    int height = 0;
                    int sidesPerPixel = 0;
                    int format = 0;
                    AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.SKIN_NORMAL;
                    AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out sidesPerPixel, out format);
                    TextureFormat unityFormat = AvakinUnityPlugin.LockwoodTextureFormatToUnity(format);

                    int textureSizeInBytes = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, sidesPerPixel, format);

                    using (NativeArray<Color32> textureData = new NativeArray<Color32>(textureSizeInBytes >> 2, Allocator.Temp, NativeArrayOptions.ClearMemory))
                    {
                        AvakinUnityPlugin.AvakinGenerator_FillTexture(
                            textureType,
                            textureData.GetUnsafeIntPtr(),
                            false, null, true);

                        var priority = AvakinTextureStreamSystem.TexturePriority.Normal;
                        if (lRequest.m_IsPrimaryAvatar)
                        {
                            priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                        }

                        TextureStream skinTexture = this.CreateTextureStream(width, height, unityFormat, textureData, lStreamingKey1, lDiscKey1, priority, lRequest.m_MipmapBias);
                        DebugLog(EnableIntegratePrint, "Add skin texture to integration " + (skinTexture != null ? skinTexture.UnityTexture.name : "(null)"));
                        lIntegrationData.m_TextureCollection.m_SkinNormalTexture = skinTexture;
                    }

                    yield return null;
                }
                m_profileData.createSkinTexture += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

                string lStreamingKey2 = ZString.Format("{0}_GeneratedSkinTexture_{1}", lRequest.m_UniqueIdentifer, 2);
                string lDiscKey2 = ZString.Format("{0}_skin_{1}", lGameObjectInstanceID, 2);
                startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
                if ((lUpdateFlags & AvakinUpdateFlags.SKIN_TEXTURE) > 0)
                {
                    DebugLog(_enableTexturePrint, "UpdateFlags SKIN_TEXTURE");

                    int width = 0;
                    int height = 0;
                    int sidesPerPixel = 0;
                    int format = 0;
                    AvakinUnityPlugin.TextureType textureType = AvakinUnityPlugin.TextureType.SKIN_DETAIL;
                    AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out sidesPerPixel, out format);
                    TextureFormat unityFormat = AvakinUnityPlugin.LockwoodTextureFormatToUnity(format);

                    int textureSizeInBytes = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, sidesPerPixel, format);

                    using (NativeArray<Color32> textureData = new NativeArray<Color32>(textureSizeInBytes >> 2, Allocator.Temp, NativeArrayOptions.ClearMemory))
                    {
                        AvakinUnityPlugin.AvakinGenerator_FillTexture(
                            textureType,
                            textureData.GetUnsafeIntPtr(),
                            false, null, true);

                        var priority = AvakinTextureStreamSystem.TexturePriority.Normal;
                        if (lRequest.m_IsPrimaryAvatar)
                        {
                            priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                        }

                        TextureStream skinTexture = this.CreateTextureStream(width, height, unityFormat, textureData, lStreamingKey2, lDiscKey2, priority, lRequest.m_MipmapBias);
                        DebugLog(EnableIntegratePrint, "Add skin texture to integration " + (skinTexture != null ? skinTexture.UnityTexture.name : "(null)"));
                        lIntegrationData.m_TextureCollection.m_SkinDetailTexture = skinTexture;
                    }

                    yield return null;
                }
                m_profileData.createSkinTexture += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());
            }


            lRequest.m_AsyncResult.Progress = 0.85f;


            DebugLog(_enableTexturePrint, "UpdateFlags DYNAMIC_TEXTURE");
            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            // The plugin reports how many dynamic textures exist; index i maps to texture type
            // DYNAMIC_0 + i and to names and keys ending in _i.
            int numDynamicTextures = AvakinUnityPlugin.AvakinGenerator_GetNumDynamicTextures();

            // Textures are built only when DYNAMIC_TEXTURES is set; otherwise the loop creates
            // nothing and the new data's dynamic texture list stays empty.
            bool dynamicTextureChanges = (lUpdateFlags & AvakinUpdateFlags.DYNAMIC_TEXTURES) > 0;
            for (int i = 0; i < numDynamicTextures; ++i)
            {
                string lDynamicTextureName = ZString.Format("{0}_GeneratedDynamicTexture_{1}", lRequest.m_UniqueIdentifer, i);
                string lDynamicTextureDynamicCacheKey = ZString.Format("{0}_dynamic_{1}", lGameObjectInstanceID, i);


                if (dynamicTextureChanges)
                {
                    int width = 0;
                    int height = 0;
                    int sidesPerPixel = 0;
                    int format = 0;
                    AvakinUnityPlugin.TextureType textureType = (AvakinUnityPlugin.TextureType)((int)AvakinUnityPlugin.TextureType.DYNAMIC_0 + i);
                    AvakinUnityPlugin.AvakinGenerator_GetTextureDimensions(textureType, out width, out height, out sidesPerPixel, out format);
                    TextureFormat unityFormat = AvakinUnityPlugin.LockwoodTextureFormatToUnity(format);

                    int textureSizeInBytes = AvakinUnityPlugin.AvakinGenerator_GetTextureSizeInBytes(width, height, sidesPerPixel, format);

                    DebugLog(_enableTexturePrint, "Dynamic texture " + i + " is " + width + "x" + height + " " + unityFormat);

                    // TempJob rather than Temp because the buffer has to stay valid across the
                    // frames spent waiting on RenderItemTextures, and Temp allocations last only
                    // within one frame.
                    using (NativeArray<Color32> dynamicTextureData = new NativeArray<Color32>(textureSizeInBytes >> 2, Allocator.TempJob, NativeArrayOptions.ClearMemory))
                    {
                        // The UGC service renders the item textures into the buffer asynchronously
                        // while the coroutine polls the task's status every frame.
                        var getTextureTask = GARRAREX.Services.UgcAvatar.RenderItemTextures(textureType, dynamicTextureData.GetUnsafeIntPtr(), lRequest.UserId);
                        while (getTextureTask.Status == UniTaskStatus.Pending)
                        {
                            yield return null;
                        }

                        // Dynamic textures start with no priority bits and get only Primary when
                        // the request is for the primary avatar.
                        AvakinTextureStreamSystem.TexturePriority priority = 0;
                        if (lRequest.m_IsPrimaryAvatar)
                        {
                            priority |= AvakinTextureStreamSystem.TexturePriority.Primary;
                        }

                        TextureStream dynamicTexture = this.CreateTextureStream(width, height, unityFormat, dynamicTextureData, lDynamicTextureName, lDynamicTextureDynamicCacheKey, priority, lRequest.m_MipmapBias);
                        DebugLog(EnableIntegratePrint, "Add dynamic texture " + i + " to integration " + (dynamicTexture != null ? dynamicTexture.UnityTexture.name : "(null)"));
                        lIntegrationData.m_TextureCollection.m_DynamicTextures.Add(dynamicTexture);
                    }
                }
            }
            m_profileData.createDynamicTextures += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());



            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            // Expression textures are built as plain Texture2D objects straight from the
            // generation data's RGBA32 buffers, not through the streaming system, and their
            // compressed data is stored alongside.
            if ((lUpdateFlags & (AvakinUpdateFlags.EYE_TEXTURE | AvakinUpdateFlags.EYEBROW_TEXTURE | AvakinUpdateFlags.MOUTH_TEXTURE)) > 0)
            {
                if ((lUpdateFlags & AvakinUpdateFlags.EYE_TEXTURE) > 0)
                {
                    // The buffer's capacity is used as the byte count given to LoadRawTextureData.
                    int bufferSize = lGenerationData.m_EyeImage.m_Data.GetCapcity();

                    var lTexture = CreateTextureWithUnsafeIntPtr(
                        lGenerationData.m_EyeImage.m_Width,
                        lGenerationData.m_EyeImage.m_Height,
                        TextureFormat.RGBA32,
                        lGenerationData.m_EyeImage.m_Data.GetPtr(),
                        bufferSize,
                        ZString.Format("{0}_EyeTexture", lRequest.m_UniqueIdentifer));

                    lIntegrationData.m_TextureCollection.m_EyeTexture = lTexture;
                    lIntegrationData.m_EyeCompressedImages = lGenerationData.m_EyeCompressedData;
                }

                if ((lUpdateFlags & AvakinUpdateFlags.EYEBROW_TEXTURE) > 0)
                {
                    int bufferSize = lGenerationData.m_EyebrowImage.m_Data.GetCapcity();

                    var lTexture = CreateTextureWithUnsafeIntPtr(
                        lGenerationData.m_EyebrowImage.m_Width,
                        lGenerationData.m_EyebrowImage.m_Height,
                        TextureFormat.RGBA32,
                        lGenerationData.m_EyebrowImage.m_Data.GetPtr(),
                        bufferSize,
                        ZString.Format("{0}_EyebrowTexture", lRequest.m_UniqueIdentifer));

                    lIntegrationData.m_TextureCollection.m_EyebrowTexture = lTexture;
                    lIntegrationData.m_EyebrowCompressedImages = lGenerationData.m_EyebrowCompressedData;
                }

                if ((lUpdateFlags & AvakinUpdateFlags.MOUTH_TEXTURE) > 0)
                {
                    int bufferSize = lGenerationData.m_MouthImage.m_Data.GetCapcity();

                    var lTexture = CreateTextureWithUnsafeIntPtr(
                        lGenerationData.m_MouthImage.m_Width,
                        lGenerationData.m_MouthImage.m_Height,
                        TextureFormat.RGBA32,
                        lGenerationData.m_MouthImage.m_Data.GetPtr(),
                        bufferSize,
                        ZString.Format("{0}_MouthTexture", lRequest.m_UniqueIdentifer));

                    lIntegrationData.m_TextureCollection.m_MouthTexture = lTexture;
                    lIntegrationData.m_MouthCompressedImages = lGenerationData.m_MouthCompressedData;
                }

                // Yields one frame after the expression textures only when update flags beyond
                // these three are also set, so more work follows.
                if ((lUpdateFlags & ~(AvakinUpdateFlags.EYE_TEXTURE | AvakinUpdateFlags.EYEBROW_TEXTURE | AvakinUpdateFlags.MOUTH_TEXTURE)) > 0)
                {
                    yield return null;
                }
            }
            m_profileData.createExpressionTextures += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());


            lRequest.m_AsyncResult.Progress = 0.90f;

            // Keep 1 extra set of "Live" textures to  stop things disappearing during generate
            m_TemporalTextureCache.Clear();

            // Old textures are added first and new ones second; no yield happens between filling
            // this cache and the CopyToUnity, UpdateMaterials or ApplyTexturesToMaterials call
            // that reads it.
            lRequest.m_IntegrationData.m_TextureCollection.AddToTextureCache(m_TemporalTextureCache);
            lIntegrationData.m_TextureCollection.AddToTextureCache(m_TemporalTextureCache);


            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            // Model work needs the MODEL or MATERIALS flag and a model from the task; otherwise
            // the current materials are only pointed at the new textures.
            if (((lUpdateFlags & (AvakinUpdateFlags.MODEL | AvakinUpdateFlags.MATERIALS)) > 0) && lGenerationData.m_Model != null)
            {
                // Make sure request GameObject still EXISTS
                if ((lUpdateFlags & AvakinUpdateFlags.MODEL) > 0)
                {
                    // The GameObject may have been destroyed during the earlier yields; if so the
                    // partial data is destroyed and the request cancelled.
                    if (lRequest.m_GameObject == null)
                    {
                        lIntegrationData.Destroy();
                        lRequest.m_AsyncResult.AttemptCancel();
                        m_GeneratePreviousInstanceID = -1;
                        yield break;
                    }

                    DebugLog(_enableModelPrint, "UpdateFlags MODEL");

                    for (int i = 0; i < lGenerationData.m_Model.Materials.Length; i++)
                    {
                        DebugLog(_enableModelPrint, $"    material {i}: {lGenerationData.m_Model.Materials[i].name}");
                    }
                    for (int i = 0; i < lGenerationData.m_Model.Meshes.Length; i++)
                    {
                        DebugLog(_enableModelPrint, $"    mesh {i}: {lGenerationData.m_Model.Meshes[i].name}");
                    }

                    // CopyToUnity fills the new object under lMesh with meshes and materials,
                    // binding textures from the temporal cache and shaders from m_ShaderCache.
                    GameObject lMesh = new GameObject();
					Material[] lMaterials;
                    List<Mesh> lMeshList;

                    lGenerationData.m_Model.CopyToUnity(lRequest.m_GameObject.transform, lMesh.transform, m_TemporalTextureCache, m_ShaderCache, out lMaterials, out lMeshList, lRequest.m_lightProbeUsage);

                    // A tint texture added to the cache by the copy is stored in the new texture
                    // collection.
                    if (m_TemporalTextureCache.ContainsKey("_TintColours")) {
                        lIntegrationData.m_TextureCollection.m_TintTexture = m_TemporalTextureCache["_TintColours"];
                    }

                    {
                        // The old generated "Mesh" child and any base-model "GuessWho" child are
                        // destroyed; Object.Destroy is deferred to the end of the frame, and the
                        // new object gets the name "Mesh" only after this lookup, so it is never
                        // the one found.
                        Transform lMeshTransform = lRequest.m_GameObject.transform.Find("Mesh");
                        if (lMeshTransform != null)
                        {
                            UnityEngine.Object.Destroy(lMeshTransform.gameObject);
                        }

                        Transform lWhoTransform = lRequest.m_GameObject.transform.Find("GuessWho");
                        if (lWhoTransform != null)
                        {
                            UnityEngine.Object.Destroy(lWhoTransform.gameObject);
                        }
                    }

                    // The new object is parented with its local transform kept and moved onto the
                    // target's layer together with all its children.
                    lMesh.name = "Mesh";
                    lMesh.transform.SetParent(lRequest.m_GameObject.transform, false);
                    lMesh.ChangeLayerRecursively(lRequest.m_GameObject.layer);

                    lIntegrationData.m_Materials = lMaterials;
                    lIntegrationData.m_Meshes = lMeshList;
                }
                else
                {
                    // Materials-only update: the request's current materials are passed by ref to
                    // UpdateMaterials with the new textures and shaders, and no GameObjects are
                    // created.
                    Material[] lMaterials = lRequest.m_IntegrationData.m_Materials;

                    lGenerationData.m_Model.UpdateMaterials(m_TemporalTextureCache, m_ShaderCache, ref lMaterials);
                }

                // Metadata is taken from the model in both the rebuild and the materials-only
                // branch.
                lIntegrationData.m_MetaData = lGenerationData.m_Model.GetMetaData();

            }
            else
            {
                // No new model or materials: only the texture references on the current materials
                // change.
                ApplyTexturesToMaterials(lRequest.m_IntegrationData.m_Materials, m_TemporalTextureCache);
            }
            m_profileData.createUnityModel += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());


            if ((lUpdateFlags & AvakinUpdateFlags.HEAD_SCALE) > 0)
            {
                lIntegrationData.m_HeadScale = lGenerationData.m_HeadScale;
            }

            // Post-processing targets the newest materials: the new ones when the model was
            // rebuilt, otherwise the request's existing ones.
            Material[] lMaterialsToModify = lIntegrationData.m_Materials == null ? lRequest.m_IntegrationData.m_Materials : lIntegrationData.m_Materials;
            if (lMaterialsToModify != null)
            {
                foreach (var lModifyiedMaterial in lMaterialsToModify)
                {
                    if (lModifyiedMaterial.HasProperty("_Color"))
                    {
                        // Colour is reset to white while keeping the material's own alpha.
                        lModifyiedMaterial.color = new Color(1f, 1f, 1f, lModifyiedMaterial.color.a);
                    }

                    // With shininess enabled, expression materials choose a shader by main texture
                    // width: 128 or less uses the key equal to the material name, wider uses the
                    // "pbr_" key, so a 256-wide "eyes" texture selects "pbr_eyes". _TextureMatrix
                    // is read before the swap and written back after it.
                    if (Services.QualitySettingsController.AssetShininessLevel != 0)
                    {
                        if (lModifyiedMaterial.name == "mouths" || lModifyiedMaterial.name == "eyes" || lModifyiedMaterial.name == "eyebrows")
                        {
                            if (lModifyiedMaterial.mainTexture && lModifyiedMaterial.HasProperty(TextureMatrix))
                            {
                                var def = lModifyiedMaterial.GetMatrix(TextureMatrix);
                                if (lModifyiedMaterial.mainTexture.width <= 128)
                                {
                                    lModifyiedMaterial.shader = m_ShaderCache[lModifyiedMaterial.name];
                                }
                                else
                                {
                                    lModifyiedMaterial.shader = m_ShaderCache["pbr_" + lModifyiedMaterial.name];
                                }
                                lModifyiedMaterial.SetMatrix(TextureMatrix, def);
                            }
                        }
                    }

                }
            }

            // Final guard before touching the request's data: a destroyed GameObject cancels a
            // still-pending future, and any cancel then discards the new data.
            if (!lRequest.m_AsyncResult.IsDone && lRequest.m_GameObject == null)
            {
                DebugAssert.Assert(false, "GameObject was destroyed during Avakin Generation");
                lRequest.m_AsyncResult.AttemptCancel();
            }

            if (lRequest.m_AsyncResult.IsCancelled)
            {
                lIntegrationData.Destroy();
                m_GeneratePreviousInstanceID = -1;
                yield break;
            }

            startTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();
            // Merges the new data into the request's existing integration data according to the
            // update flags; the merged object, not lIntegrationData, resolves the future.
            lRequest.m_IntegrationData.Integrate(lIntegrationData, lUpdateFlags);
            m_profileData.integration += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(startTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            lRequest.m_AsyncResult.Resolve(lRequest.m_IntegrationData);
            // The plugin is told the generation finished only after the future is resolved.
            AvakinUnityPlugin.AvakinGenerator_FinishGenerate();

            m_profileData.avakinGeneration += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(avakinGenerateStartTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            // Prints plugin and C# timings, which are kept in seconds and multiplied by 1000 for
            // milliseconds; loaded bytes are divided by 1024 for kilobytes.
            if (_enableProfilePrint)
            {
                int arraySize = 192;
                AvakinUnityPlugin.AvakinGenerator_ProfileData profileData;
                AvakinUnityPlugin.AvakinGenerator_GetProfileTimes(out profileData, arraySize);

                DebugLog(_enableProfilePrint, ZString.Format("C++ Bundle load {0:F3}ms", profileData.bundleLoad * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Build expressions {0:F3}ms", profileData.buildExpressions * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Texture load {0:F3}ms", profileData.buildExpressions_textureLoad * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ ManipulateTexture {0:F3}ms", profileData.buildExpressions_manipulateTexture * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Generate skin {0:F3}ms", profileData.generateSkin * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache characterbase {0:F3}ms", profileData.generateSkin_cacheCharacterBase * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache textures {0:F3}ms", profileData.generateSkin_cacheTexture * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Draw textures {0:F3}ms", profileData.generateSkin_drawTexture * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Generate dynamic {0:F3}ms", profileData.generateDynamic * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache texture {0:F3}ms", profileData.generateDynamic_cacheTexture * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache model {0:F3}ms", profileData.generateDynamic_cacheModel * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Atlas placement {0:F3}ms", profileData.generateDynamic_atlasPlacement * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Fill dynamic {0:F3}ms", profileData.fillDynamic * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Generate model {0:F3}ms", profileData.generateModel * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache texture {0:F3}ms", profileData.cacheTexture * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Cache bundle {0:F3}ms", profileData.cacheTexture_cacheBundle * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Texture load {0:F3}ms", profileData.cacheTexture_textureLoad * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C++ Total {0:F3}ms", profileData.avakinGeneration * 1000.0));

                DebugLog(_enableProfilePrint, ZString.Format("C# Load resources {0:F3}ms", m_profileData.loadResources * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Cache query {0:F3}ms", m_profileData.loadResources_CacheQuery * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Create Requests {0:F3}ms", m_profileData.loadResources_CreateRequests * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Wait for requests {0:F3}ms", m_profileData.loadResources_RequestWait * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C#     Total loaded {0:F3}KB", m_profileData.loadResources_TotalLoaded / 1024.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Generate {0:F3}ms", m_profileData.generate * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Skin texture {0:F3}ms", m_profileData.createSkinTexture * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Dynamic textures {0:F3}ms", m_profileData.createDynamicTextures * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Expression textures {0:F3}ms", m_profileData.createExpressionTextures * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Async wait {0:F3}ms", m_profileData.asyncWait * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Unity model {0:F3}ms", m_profileData.createUnityModel * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Integration {0:F3}ms", m_profileData.integration * 1000.0));
                DebugLog(_enableProfilePrint, ZString.Format("C# Total {0:F3}ms", m_profileData.avakinGeneration * 1000.0));
            }

            DebugLog(true, "Generate finished\n");

            // The stopwatch spans the whole successful run, including frames spent waiting, and
            // the result is also shown through the MaterialEditorTest debug field.
            stTest.Stop();
            LogService.Log("Material Editor - Time elapsed (milliseconds) for generating avakin : " + stTest.ElapsedMilliseconds.ToString());
            MaterialEditorTest = stTest.ElapsedMilliseconds.ToString();




            yield break;
        }



        /// <summary>
        /// Lists the bundle names a config needs, always starting with "characterbase". Items that
        /// the UGC service accepts through PreloadItem contribute a preload task instead of a name.
        /// Names are cut at the first "__" after index 0, so "top01__v2" becomes "top01", and the
        /// hair bundle gets "_crop" appended when a hat is active. The slots "hair2" and an
        /// empty-bundle "skin" are skipped.
        /// </summary>
        private List<string> ExtractRequiredBundles(AvakinConfigJson avakinConfig, string userId, List<UniTask<UgcItem>> ugcPreloadTasks)
        {
            List<string> bundlesList = new List<string>();

            bundlesList.Add("characterbase");

            // Computed once up front because it changes the hair bundle name inside the loop.
            bool lIsWearingHat = avakinConfig.TryGetDetails("hat").HasActiveItem;

            List<ItemDetails> avakinConfigDetails = avakinConfig.GetDetails();
            // Clears the user's UGC items before the PreloadItem calls below.
            GARRAREX.Services.UgcAvatar.ClearItems(userId);
            foreach (ItemDetails pair in avakinConfigDetails)
            {
                string slotName = pair.SlotName;

                // Hair 2 is not required
                if (slotName.Equals("hair2")) continue;

                // skin is special, this only has item if it is "empty skin" textures, all other items are not in this slot
                if(slotName.Equals("skin") && pair.BundleName == "") continue;

                if (pair.HasActiveItem)
                {
                    string lBundleName = pair.BundleName;
                    // IndexOf gives -1 when absent and 0 when the name starts with "__"; only a
                    // positive index trims.
                    int v = lBundleName.IndexOf("__");
                    if(v > 0)
                    {
                        lBundleName = lBundleName.Substring(0, v);
                    }

                    if (lIsWearingHat && slotName.Equals("hair"))
                    {
                        lBundleName += "_crop";
                    }

                    UniTask<UgcItem> ugcTask;
                    // When the UGC service takes the item, its preload task is collected and no
                    // bundle name is added.
                    if (GARRAREX.Services.UgcAvatar.PreloadItem(pair.ItemId, userId, out ugcTask))
                    {
                        ugcPreloadTasks.Add(ugcTask);
                    }
                    else
                    {
                        bundlesList.Add(lBundleName);
                    }

                }
            }

            return bundlesList;
        }

        /// <summary>
        /// Returns one character per plugin texture format value by indexing the table below;
        /// values 6 and 10, for example, give 'e' and 'b'. LoadResources joins these characters
        /// into the PBR bundle URL. A value outside 0 to 10 throws IndexOutOfRangeException.
        /// </summary>
        public static char GetBundleTextureFormatCharacter(int textureFormat)
        {
            char[] bundleFormats = {
                'w',            //LockwoodTextureFormat::LWTEX_RGBA_8888_WHOLE,
                'w',            //LockwoodTextureFormat::LWTEX_RGB_888,
                'w',            //LockwoodTextureFormat::LWTEX_RGBA_DXT5,
                'w',            //LockwoodTextureFormat::LWTEX_RGBA_4444,
                'd',            //LockwoodTextureFormat::LWTEX_RGBA_PVRTC4,
                'd',            //LockwoodTextureFormat::LWTEX_GRAY_ALPHA_PVRTC4,
                'e',            //LockwoodTextureFormat::LWTEX_RGBA_ETC2,
                'e',            //LockwoodTextureFormat::LWTEX_RGBA_ETC8,
                'a',            //LockwoodTextureFormat::LWTEX_UINT_RGB565_LINEAR,
                'p',            //LockwoodTextureFormat::LWTEX_COMPRESSED_PARTIAL,       
                'b'             //LockwoodTextureFormat::LWTEX_COMPRESSED_BASIS
            };

            return bundleFormats[textureFormat];
        }

        /// <summary>
        /// Builds the directory part of a bundle path from its underscore-separated name: gender,
        /// then the first segment when there are at least two, then the second segment for tattoos
        /// with at least three. For gender "m", "tops_shirt01" gives "m/tops/", "tattoos_arm_x1"
        /// gives "m/tattoos/arm/", and a name without underscores gives "m/".
        /// </summary>
        public static string GenerateBundleDirectoryPath(string bundleName, string gender)
        {
            StringBuilder lUrl = new StringBuilder();
            lUrl.Append(gender).Append("/");

            //removing the _gender is now the caller's responsibility

            string[] bundleNameSplit = bundleName.Split('_');

            if (bundleNameSplit.Length >= 2)
            {
                lUrl.Append(bundleNameSplit[0]).Append("/");

                //tattoos/Xb25
                //tattoos type tattooID

                //decals/shoegrip
                //decals type tattooID



                if (bundleNameSplit.Length >= 3 && bundleNameSplit[0].Equals("tattoos"))
                {
                    lUrl.Append(bundleNameSplit[1]).Append("/");
                }
            }

            return lUrl.ToString();
        }

        /// <summary>
        /// Appends the full bundle name and ".gender" to the directory, e.g.
        /// "m/tops/tops_shirt01.m".
        /// </summary>
        public static string GenerateBundleFilePath(string lBundleName, string gender)
        {
            StringBuilder lUrl = new StringBuilder();

            lUrl.Append(GenerateBundleDirectoryPath(lBundleName, gender));

            lUrl.Append(lBundleName).Append('.').Append(gender);

            return lUrl.ToString();
        }

        /// <summary>
        /// Issues a load for each required bundle missing from the resource cache and returns the
        /// futures. For each bundle it builds a cache key and an ordered list of candidate URLs: a
        /// shop-item URL first when the shop item and plugin pick one, then one URL per wanted
        /// format. The first URL is requested and the rest travel in ResourceRequestInfo as
        /// fallbacks for LoadResourceCallback. usesDynamicTextures is set when UGC items exist or
        /// the plugin knows a slot texture size for a bundle.
        /// </summary>
        private List<Future<byte[]>> LoadResources(Request lRequest, string nextJson, GARRAREX.Configuration.TextureFormatMask supportedTextureFormats, out bool usesDynamicTextures, out List<UniTask<UgcItem>> ugcPreloadTasks)
        {
            // Resets the shared pending counter that the caller then waits on.
            m_pendingResourceLoadCount = 0;

            IResourceManager lResourcesManager = GARRAREX.Services.ResourceManager;
            List<Future<byte[]>> lResourceLoadList = new List<Future<byte[]>>();

            AvakinConfigJson lJson = new AvakinConfigJson(nextJson);


            ugcPreloadTasks = new List<UniTask<UgcItem>>();
            List<string> lResourceLoadRequestList = ExtractRequiredBundles(lJson, lRequest.UserId, ugcPreloadTasks);

            const int MAX_TEXTURE_FORMATS = 3;

            usesDynamicTextures = ugcPreloadTasks.Count > 0;

            // Body morphs add one more bundle named from the lower-cased body shape, e.g. shape
            // "Curvy" gives "bodymorphs_search_curvy", or "bodymorphs_search" when no shape is
            // set.
            if (!lRequest.m_DisableBodyMorphs)
            {
                string shape = lJson.MorphingBody ?? "";
                shape = shape.ToLower();

                if (shape != "")
                {
                    lResourceLoadRequestList.Add("bodymorphs_search_" + shape);
                }
                else
                {
                    lResourceLoadRequestList.Add("bodymorphs_search");
                }
            }

            StringBuilder urlBuilder = new StringBuilder();

            int allowedTextureFormatMask;
            // Unlike GenerateProcess, a missing setting here falls back to the supported format
            // mask itself.
            if (!Services.Configuration.GetValue("avakin.allowed_texture_format_mask", out allowedTextureFormatMask)) allowedTextureFormatMask = (int) supportedTextureFormats;

            ulong cacheQueryStartTime = AvakinUnityPlugin.LockwoodUtil_GetTimer();

            for (int i = 0; i < lResourceLoadRequestList.Count; ++i)
            {
                DebugLog(_enableResourcePrint, "slot " + i + " " + lResourceLoadRequestList[i]);

                urlBuilder.Clear();

                string lBundleName = lResourceLoadRequestList[i];

                // With body morphs disabled, "bodymorphs_" bundles are skipped, and for other
                // bundles the details returned for the "bodymorphs" slot get an empty ItemId and
                // BundleName.
                if (lRequest.m_DisableBodyMorphs)
                {
                    if (lBundleName.StartsWith("bodymorphs_")) continue;
                    else
                    {
                        ItemDetails dt = lRequest.m_NextConfigJson.TryGetDetails("bodymorphs");
                        dt.ItemId = String.Empty;
                        dt.BundleName = String.Empty;
                    }
                }

                // Same directory rule as GenerateBundleDirectoryPath, built inline into
                // urlBuilder.
                urlBuilder.Append(lJson.Gender).Append("/");

                //removing the _gender is now the caller's responsibility
                string[] bundleNameSplit = lBundleName.Split('_');
                String itemIDString = bundleNameSplit.Length >= 1 ? bundleNameSplit[0] : "(unknown)";

                int width = 0, height = 0;
                // A slot texture size known to the plugin for the bundle's first name segment
                // marks the request as using dynamic textures; the width and height are not used
                // further.
                bool textureSizeFound = AvakinUnityPlugin.AvakinGenerator_GetSlotTextureSize(itemIDString, ref width, ref height);
                if (textureSizeFound)
                {
                    usesDynamicTextures = true;
                }

                if (bundleNameSplit.Length >= 2)
                {
                    urlBuilder.Append(bundleNameSplit[0]).Append("/");

                    //tattoos/Xb25
                    //tattoos type tattooID

                    //decals/shoegrip
                    //decals type tattooID

                    if (bundleNameSplit.Length >= 3 && bundleNameSplit[0].Equals("tattoos"))
                    {
                        urlBuilder.Append(bundleNameSplit[1]).Append("/");
                    }
                }

                DebugLog(_enableResourcePrint, "LoadResources for " + lBundleName);

                // Default cache key, e.g. "Avakin/m/tops/tops_shirt01.m"; replaced below by a PBR
                // key when the shop item lists per-map formats.
                string primaryCacheKey = ZString.Format("Avakin/{0}{1}.{2}", urlBuilder, lBundleName, lJson.Gender);

                LoadResourceCallback lCallback = new LoadResourceCallback(lResourcesManager, lResourceLoadList);

                int shininess = lRequest.m_Shininess;
                // Requests that still have fallbacks load as SILENT; one without fallbacks uses
                // CRITIAL, or BLOCK_ON_CONNECTION_ISSUE for body-morph bundles.
                ResourceOptions.Behaviour behaviour = ResourceOptions.Behaviour.SILENT;
                ResourceOptions.Behaviour behaviourUrgent = ResourceOptions.Behaviour.CRITIAL;
                if (lBundleName.StartsWith("bodymorphs_"))
                {
                    behaviourUrgent = ResourceOptions.Behaviour.BLOCK_ON_CONNECTION_ISSUE;
                }

                int version = GetAssetFileVersion(lJson.Gender, lBundleName);
                uint textureFormatsAvailable = GetAssetAvailableTextureFormats(lJson.Gender, lBundleName);
                // Formats worth downloading are those both supported and published for the asset;
                // without format data all five low bits count as published.
                uint wants = (uint) supportedTextureFormats & textureFormatsAvailable;

                // When the plugin reports the item's textures as not compressed, the Uncompressed
                // bit and all three platform bits are removed, leaving only the remaining bits
                // such as BASIS.
                if (!AvakinUnityPlugin.AvakinGenerator_IsItemTextureCompressed(bundleNameSplit[0]))
                {
                    wants &= ~(uint)(GARRAREX.Configuration.TextureFormatMask.Uncompressed | GARRAREX.Configuration.TextureFormatMask.DXT5 | GARRAREX.Configuration.TextureFormatMask.ETC2 | GARRAREX.Configuration.TextureFormatMask.PVRTC);
                }

                DebugLog(_enableResourcePrint, "asset has: " + textureFormatsAvailable);
                DebugLog(_enableResourcePrint, "supported: " + supportedTextureFormats);

                List<string> lowerPriorities = new List<string>();

                String shopItemName = lBundleName;

                // Shop items are looked up without the "_crop" suffix that hair gets under a hat.
                if (shopItemName.Contains("_crop"))
                {
                    shopItemName = shopItemName.Replace("_crop", "");
                }

                ShopItem dynamicShopItem = GARRAREX.Services.Shop.GetItemByBundleNameSync(shopItemName);
                if (dynamicShopItem != null)
                {
                    GARRAREX.Configuration.TextureFormatMask[] supportedFormatLists = new TextureFormatMask[MAX_TEXTURE_FORMATS];

                    int pbrMapCount;
                    // GetTextureFormats fills up to three per-map format masks and reports how
                    // many PBR maps the item has; the plugin then writes one chosen format per map
                    // into lockwoodTextureFormats.
                    int supportedFormatListCount = dynamicShopItem.GetTextureFormats(supportedFormatLists, shininess, out pbrMapCount);
                    int numReqs = 1;

                    int[] lockwoodTextureFormats = new int[numReqs * pbrMapCount];
                    int itemsRetrieved = AvakinUnityPlugin.AvakinGenerator_GetPreferredBundleSpecs((int)GARRAREX.Configuration.TextureFormatMask.BASIS, /* avakin preferred format*/
                                                                    supportedTextureFormats,                                                /* what the game supports*/
                                                                    (GARRAREX.Configuration.TextureFormatMask)allowedTextureFormatMask,         /* What your local settings force*/
                                                                    pbrMapCount,                                                            /* how many PBR textures the item wants to have */
                                                                    supportedFormatLists,                                                   /* what formats each PBR slot would accept, if specifed by the publisher */
                                                                    numReqs,                                                                /* how many mipmaps desired */
                                                                    lockwoodTextureFormats);                                                /* array (length > numReqs*pbrMapCount) of resulting lockwood formats, used to build the path */

                    int totalPbrTexturesRetrieved = numReqs * pbrMapCount;
                    
                    if (itemsRetrieved > 0)
                    {
                        // With no per-map format lists, the first chosen format selects a single
                        // URL suffix; values outside the five cases add no URL.
                        if (supportedFormatListCount == 0)
                        {
                            switch (lockwoodTextureFormats[0])
                            {
                                case (int)AvakinUnityPlugin.LockwoodTextureFormat.LWTEX_COMPRESSED_PARTIAL:
                                    lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_comp.{lJson.Gender}");
                                    break;

                                case (int)AvakinUnityPlugin.LockwoodTextureFormat.LWTEX_RGBA_ETC2:
                                    lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_etc8.{lJson.Gender}");
                                    break;

                                case (int)AvakinUnityPlugin.LockwoodTextureFormat.LWTEX_RGBA_DXT5:
                                    lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_dxt5.{lJson.Gender}");
                                    break;

                                case (int)AvakinUnityPlugin.LockwoodTextureFormat.LWTEX_RGBA_PVRTC4:
                                    lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_pvrtc4.{lJson.Gender}");
                                    break;

                                case (int)AvakinUnityPlugin.LockwoodTextureFormat.LWTEX_RGBA_8888_WHOLE:
                                    lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}.{lJson.Gender}");
                                    break;
                            }
                        }
                        else
                        {
                            // With per-map lists, the chosen formats become a character hash and
                            // the cache key gains "_PBR" plus the list count. For two lists with
                            // format values 6 and 10 the hash is "eb", the key is
                            // "Avakin/m/tops/tops_shirt01_PBR2.m" and the URL ends
                            // "tops_shirt01_2_eb.m".
                            string generateHash = "";
                            for (int hashIndex = 0; hashIndex < totalPbrTexturesRetrieved; ++hashIndex)
                            {
                                generateHash += GetBundleTextureFormatCharacter(lockwoodTextureFormats[hashIndex]);
                            }

                            primaryCacheKey = ZString.Format("Avakin/{0}{1}_PBR{2}.{3}", urlBuilder, lBundleName, supportedFormatListCount, lJson.Gender);
                            string secondaryCacheKey = ZString.Format("{0}{1}{2}_{3}_{4}.{5}", Avakin.CustomAssetURL,
                                urlBuilder, lBundleName, supportedFormatListCount, generateHash, lJson.Gender);
                            lowerPriorities.Add(secondaryCacheKey);
                        }
                    }
                }

                // Cached bundles get no request and do not count as pending; the check uses the
                // PBR key when one was chosen above.
                if (!ResourceCacheContains(primaryCacheKey))
                {
                    {
                        // Candidate order after any shop-item URL is _comp, _etc8, _dxt5, _pvrtc4,
                        // then the plain name, each added only when its format bit is wanted.
                        if((wants & (uint)TextureFormatMask.Uncompressed) != 0)
                        {
                            lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_comp.{lJson.Gender}");
                        }

                        if((wants & (uint)TextureFormatMask.ETC2) != 0)
                        {
                            lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_etc8.{lJson.Gender}");
                        }

                        if((wants & (uint)TextureFormatMask.DXT5) != 0)
                        {
                            lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_dxt5.{lJson.Gender}");
                        }

                        if((wants & (uint)TextureFormatMask.PVRTC) != 0)
                        {
                            lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}_pvrtc4.{lJson.Gender}");
                        }

                        if((wants & (uint)TextureFormatMask.BASIS) != 0)
                        {
                            lowerPriorities.Add($"{Avakin.CustomAssetURL}{urlBuilder}{lBundleName}.{lJson.Gender}");
                        }
                    }

                    if(_enableResourcePrint)
                    {
                        DebugLog(true, "Bundles:");
                        foreach (string file in lowerPriorities)
                        {
                            DebugLog(true, "    " + file);
                        }
                    }
                    
                    

                    // hasFallback is taken before removing the first URL, so it is true when at
                    // least one candidate remains after it; the removed URL is requested now and
                    // the rest of the list becomes the fallback chain.
                    bool hasFallback = lowerPriorities.Count > 1;
                    string lResourceToGet = lowerPriorities[0];
                    lowerPriorities.RemoveAt(0);
                    // The context carries what the callback needs to store the data under the
                    // cache key and to issue a fallback request on its own.
                    ResourceRequestInfo requestContext = new ResourceRequestInfo()
                    {
                        bundleName = primaryCacheKey,
                        version = version,
                        fallbackURLs = lowerPriorities,
                        generator = this,
                        resourceManager = lResourcesManager,
                        resourceLoadList = lResourceLoadList,
                        userId = lRequest.UserId
                    };
                    Future<byte[]> lResourceRequest = lResourcesManager.Get<byte[], ResourceRequestInfo>(
                        lResourceToGet,
                        ResourceOptions.Default().SetVersion(version)
                        .SetBehaviour(hasFallback ? behaviour : behaviourUrgent)
                        .SetAllChannelMask().SetCustomCache(ICACHE_NAME),
                        lCallback.Delegate,
                        requestContext);
                    DebugLog(_enableResourcePrint, "request " + lResourceToGet);
                    // Counted only when a request is actually issued; the callback undoes this
                    // count when the load ends.
                    ++m_pendingResourceLoadCount;
                    lResourceLoadList.Add(lResourceRequest);
                }
            }

            m_profileData.loadResources_CreateRequests += AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(cacheQueryStartTime, AvakinUnityPlugin.LockwoodUtil_GetTimer());

            return lResourceLoadList;
        }

        /// <summary>
        /// Looks up "bundle.type" in the version data; absent data, an absent key or a stored
        /// version of 0 or less all give Globals.AvakinVersion. LoadResources passes the gender as
        /// the type, so keys look like "tops_shirt01.m".
        /// </summary>
        public int GetAssetFileVersion(string lType, string lBundleName)
        {
            int lReturn = Globals.AvakinVersion;

            if (m_AssetVersionData != null)
            {

                int vers;
                if (m_AssetVersionData.TryGetValue(ZString.Format("{0}.{1}", lBundleName, lType), out vers))
                {
                    lReturn = vers > 0 ? vers : Globals.AvakinVersion;
                }
            }

            return lReturn;
        }

        private uint GetAssetAvailableTextureFormats(string lType, string lBundleName)
        {
            uint lReturn = 0b11111;

            string name = ZString.Format("{0}.{1}", lBundleName, lType);

            // TryGetValue sets lReturn to 0 on a miss, which is why the miss path returns the
            // literal default rather than lReturn.
            if (m_AssetTextureFormatData != null && m_AssetTextureFormatData.TryGetValue(name, out lReturn))
            {
                DebugLog(_enableResourcePrint, $"Item {lType} has texture format data {lReturn}");
                return lReturn;
            }

            DebugLog(_enableResourcePrint, $"Item {lType} has no texture format data");
            return 0b11111;
        }

        /// <summary>
        /// The cache accessors all lock the cache instance, so the LRU and the plugin's mirror are
        /// read and changed together.
        /// </summary>
        public bool ResourceCacheContains(String lBundleName)
        {
            lock (m_ResourceCache)
            {
                NativeBuffer lResource = m_ResourceCache.Get(lBundleName);
                return lResource != null;
            }
        }

        /// <summary>
        /// Returns the cached buffer or null; GenerateProcess passes this as the bundle lookup for
        /// hand-slot planning.
        /// </summary>
        public NativeBuffer ResourceCacheFetch(String lBundleName)
        {
            lock (m_ResourceCache)
            {
                return m_ResourceCache.Get(lBundleName);
            }
        }

        /// <summary>
        /// Adds the buffer to the LRU and gives the plugin a pointer and capacity for the same
        /// memory under the same key, so the buffer has to outlive the plugin entry;
        /// AvakinAssetCache disposes it only in OnDelete after removing the plugin entries.
        /// </summary>
        public void ResourceCacheSet(String lBundleName, NativeBuffer lData)
        {
            lock (m_ResourceCache)
            {
                m_ResourceCache.Add(lBundleName, lData);
                AvakinUnityPlugin.AvakinAsset_SetCache(lBundleName, new AvakinUnityPlugin.DataBlock { DataPtr = lData.GetPtr(), DataSize = lData.GetCapcity() });
            }
        }

        /// <summary>
        /// Removes the key from the LRU and from the plugin's cache.
        /// </summary>
        public void ResourceCacheEvict(String lBundleName)
        {
            lock (m_ResourceCache)
            {
                m_ResourceCache.Delete(lBundleName);
                AvakinUnityPlugin.AvakinAsset_RemoveCache(lBundleName);
            }
        }

        /// <summary>
        /// UGC counterpart of ResourceCacheSet, filling the separate UGC cache and the plugin's UGC
        /// mirror under that cache's lock.
        /// </summary>
        public void UgcResourceCacheSet(String resourceName, NativeBuffer resourceData)
        {
            lock(m_UgcResourceCache)
            {
                m_UgcResourceCache.Add(resourceName, resourceData);
                AvakinUnityPlugin.AvakinAsset_SetUgcCache(resourceName, new AvakinUnityPlugin.DataBlock { DataPtr = resourceData.GetPtr(), DataSize = resourceData.GetCapcity() });
            }
        }

        public void UgcResourceCacheEvict(String resourceName)
        {
            lock (m_UgcResourceCache)
            {
                m_UgcResourceCache.Delete(resourceName);
                AvakinUnityPlugin.AvakinAsset_RemoveUgcCache(resourceName);
            }
        }

        /// <summary>
        /// Loads the base model bundle at Globals.WhoVersion under ICACHE_NAME with CRITIAL
        /// behaviour; WhoLoadCallback parses it into m_WhoModelCache and builds the rig map.
        /// </summary>
        public IFuture PreLoadWho()
        {
            IResourceManager lResourcesManager = GARRAREX.Services.ResourceManager;

            string lKey = ZString.Format("{0}who/thewho.who", Avakin.CustomAssetURL);
            return lResourcesManager.Get<byte[]>(lKey, ResourceOptions.Default().SetVersion(Globals.WhoVersion)
                .SetBehaviour(ResourceOptions.Behaviour.CRITIAL).SetAllChannelMask().SetCustomCache(ICACHE_NAME),
                WhoLoadCallback);
        }

        /// <summary>
        /// The static and animated LoD bundles load the same way with behaviour NONE, each parsed
        /// by its own callback.
        /// </summary>
        public IFuture PreLoadStaticLoDModel()
        {
            IResourceManager lResourcesManager = GARRAREX.Services.ResourceManager;
            string lKey = ZString.Format("{0}who/basic.who", Avakin.CustomAssetURL);
            return lResourcesManager.Get<byte[]>(lKey, ResourceOptions.Default().SetVersion(Globals.WhoVersion)
                .SetBehaviour(ResourceOptions.Behaviour.NONE).SetAllChannelMask().SetCustomCache(ICACHE_NAME),
                StaticLodModelLoadCallback);
        }

        public IFuture PreLoadAnimatedLoDModel()
        {
            IResourceManager lResourcesManager = GARRAREX.Services.ResourceManager;
            string lKey = ZString.Format("{0}who/custom.who", Avakin.CustomAssetURL);
            return lResourcesManager.Get<byte[]>(lKey, ResourceOptions.Default().SetVersion(Globals.WhoVersion)
                .SetBehaviour(ResourceOptions.Behaviour.NONE).SetAllChannelMask().SetCustomCache(ICACHE_NAME),
                AnimatedLoDModelLoadCallback);
        }

        /// <summary>
        /// On success, parses the first file with an .l3d extension in the bundle and stops after
        /// it, ignoring other files. A failed parse leaves m_WhoModelCache null and logs an error;
        /// a successful one also builds RigMapCache. A failed download changes nothing.
        /// </summary>
        private void WhoLoadCallback(GARRAREX.Async.Future<byte[]> lResult)
        {
            if (lResult.IsSuccess)
            {
                using (LockwoodBundle lModelBundle = LockwoodBundle.CreateFromMemory(lResult.Get()))
                {
                    for (int i = 0; i < lModelBundle.GetFileCount(); ++i)
                    {
                        LockwoodBundleFile lBundleFilel = lModelBundle.GetFile(i);

                        if (Path.GetExtension(lBundleFilel.Name) != ".l3d")
                        {
                            continue;
                        }

                        using (Stream lStream = new NativeMemoryStream(lBundleFilel.DataPtr, lBundleFilel.Size))
                        {
                            m_WhoModelCache = new LockwoodModel();

                            if (!m_WhoModelCache.LoadModel(lStream))
                            {
                                m_WhoModelCache = null;
                                LogService.LogError("Failed to load who");
                            }
                        }

                        if (m_WhoModelCache != null)
                        {
                            RigMapCache = m_WhoModelCache.GenerateRigMap();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same parsing as WhoLoadCallback, storing into m_StaticLoDCache without building a rig
        /// map.
        /// </summary>
        private void StaticLodModelLoadCallback(GARRAREX.Async.Future<byte[]> lResult)
        {
            if (lResult.IsSuccess)
            {
                using (LockwoodBundle lModelBundle = LockwoodBundle.CreateFromMemory(lResult.Get()))
                {
                    for (int i = 0; i < lModelBundle.GetFileCount(); ++i)
                    {
                        LockwoodBundleFile lBundleFilel = lModelBundle.GetFile(i);

                        if (Path.GetExtension(lBundleFilel.Name) != ".l3d")
                        {
                            continue;
                        }

                        using (Stream lStream = new NativeMemoryStream(lBundleFilel.DataPtr, lBundleFilel.Size))
                        {
                            m_StaticLoDCache = new LockwoodModel();

                            if (!m_StaticLoDCache.LoadModel(lStream))
                            {
                                m_StaticLoDCache = null;
                                LogService.LogError("Failed to load who basic");
                            }
                        }

                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same parsing again, storing into m_AnimatedLoDCache.
        /// </summary>
        private void AnimatedLoDModelLoadCallback(GARRAREX.Async.Future<byte[]> lResult)
        {

            if (lResult.IsSuccess)
            {
                using (LockwoodBundle lModelBundle = LockwoodBundle.CreateFromMemory(lResult.Get()))
                {
                    for (int i = 0; i < lModelBundle.GetFileCount(); ++i)
                    {
                        LockwoodBundleFile lBundleFilel = lModelBundle.GetFile(i);

                        if (Path.GetExtension(lBundleFilel.Name) != ".l3d")
                        {
                            continue;
                        }

                        using (Stream lStream = new NativeMemoryStream(lBundleFilel.DataPtr, lBundleFilel.Size))
                        {
                            m_AnimatedLoDCache = new LockwoodModel();

                            if (!m_AnimatedLoDCache.LoadModel(lStream))
                            {
                                m_AnimatedLoDCache = null;
                                LogService.LogError("Failed to load who basic");
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false while the base model is not loaded. With lUseWhoModel it builds a
        /// "GuessWho" child from the base model unless one exists; otherwise it copies only the rig
        /// onto the GameObject. Unlike LoadWho, an existing "Mesh" child is left in place and the
        /// layer is not changed.
        /// </summary>
        public bool LoadRig(GameObject lGameObject, bool lUseWhoModel = true)
        {
            if (m_WhoModelCache != null)
            {
                if (lUseWhoModel)
                {
                    // Doesnt need doing if we already have a rig equipped
                    Transform lTransform = lGameObject.transform.Find("GuessWho");
                    if (lTransform != null)
                    {
                        return true;
                    }

                    // GenerateProcess refills this shared cache before each use, so clearing it
                    // here does not affect later generations.
                    m_TemporalTextureCache.Clear();

                    GameObject lMesh = new GameObject();
                    Material[] lMaterials;
                    List<Mesh> lMeshes;
                    m_WhoModelCache.CopyToUnity(lGameObject.transform, lMesh.transform, m_TemporalTextureCache, m_ShaderCache, out lMaterials, out lMeshes);

                    // The new meshes and materials are recorded against the GameObject so
                    // CleanupWhoMeshMaterials can destroy them later.
                    CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry { whoOwner = lGameObject, meshes = lMeshes, materials = lMaterials });

                    lMesh.name = "GuessWho";
                    lMesh.transform.SetParent(lGameObject.transform, false);
                    lMesh.transform.LocalReset();
                }
                else
                {
                    m_WhoModelCache.CopyRigToUnity(lGameObject.transform);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the base model on a GameObject: returns true at once if a "GuessWho" child exists,
        /// otherwise destroys any generated "Mesh" child, copies the model into a new "GuessWho"
        /// child on the target's layer and records its meshes and materials. Returns false while
        /// the base model is not loaded.
        /// </summary>
        public bool LoadWho(GameObject lGameObject)
        {
            if (m_WhoModelCache != null)
            {
                // Doesnt need doing if we already have a rig equipped
                Transform lTransform = lGameObject.transform.Find("GuessWho");
                if (lTransform != null)
                {
                    return true;
                }

                {
                    Transform lMeshTransform = lGameObject.transform.Find("Mesh");
                    if (lMeshTransform != null)
                    {
                        UnityEngine.Object.Destroy(lMeshTransform.gameObject);
                    }
                }


                m_TemporalTextureCache.Clear();

                GameObject lMesh = new GameObject();
				Material[] lMaterials;
                List<Mesh> lMeshes;
                m_WhoModelCache.CopyToUnity(lGameObject.transform, lMesh.transform, m_TemporalTextureCache, m_ShaderCache, out lMaterials, out lMeshes);

                CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry { whoOwner = lGameObject, meshes = lMeshes, materials = lMaterials });

                lMesh.name = "GuessWho";
                lMesh.ChangeLayerRecursively(lGameObject.layer);
                lMesh.transform.SetParent(lGameObject.transform, false);
                lMesh.transform.LocalReset();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as LoadWho but with the static LoD model, and the new child keeps the layer of a
        /// freshly created GameObject; it is still named "GuessWho", so GenerateProcess removes it
        /// like the base model.
        /// </summary>
        public bool LoadStaticLoDModel(GameObject lGameObject)
        {
            if (m_StaticLoDCache != null)
            {
                // Doesnt need doing if we already have a rig equipped
                Transform lTransform = lGameObject.transform.Find("GuessWho");
                if (lTransform != null)
                {
                    return true;
                }

                {
                    Transform lMeshTransform = lGameObject.transform.Find("Mesh");
                    if (lMeshTransform != null)
                    {
                        UnityEngine.Object.Destroy(lMeshTransform.gameObject);
                    }
                }


                m_TemporalTextureCache.Clear();

                GameObject lMesh = new GameObject();
                Material[] lMaterials;
                List<Mesh> lMeshes;
                m_StaticLoDCache.CopyToUnity(lGameObject.transform, lMesh.transform, m_TemporalTextureCache, m_ShaderCache, out lMaterials, out lMeshes);

                CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry { whoOwner = lGameObject, meshes = lMeshes, materials = lMaterials });

                lMesh.name = "GuessWho";
                lMesh.transform.SetParent(lGameObject.transform, false);
                lMesh.transform.LocalReset();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as LoadStaticLoDModel with the animated LoD model.
        /// </summary>
        public bool LoadAnimatedLoDModel(GameObject lGameObject)
        {
            if (m_AnimatedLoDCache != null)
            {
                // Doesnt need doing if we already have a rig equipped
                Transform lTransform = lGameObject.transform.Find("GuessWho");
                if (lTransform != null)
                {
                    return true;
                }

                {
                    Transform lMeshTransform = lGameObject.transform.Find("Mesh");
                    if (lMeshTransform != null)
                    {
                        UnityEngine.Object.Destroy(lMeshTransform.gameObject);
                    }
                }


                m_TemporalTextureCache.Clear();

                GameObject lMesh = new GameObject();
                Material[] lMaterials;
                List<Mesh> lMeshes;
                m_AnimatedLoDCache.CopyToUnity(lGameObject.transform, lMesh.transform, m_TemporalTextureCache, m_ShaderCache, out lMaterials, out lMeshes);

                CacheWhoMeshMaterials(new WhoMeshMaterialCacheEntry { whoOwner = lGameObject, meshes = lMeshes, materials = lMaterials });

                lMesh.name = "GuessWho";
                lMesh.transform.SetParent(lGameObject.transform, false);
                lMesh.transform.LocalReset();

                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Running byte totals per texture format, static and shared by all instances; shown by
        /// UpdateTextureCompressionInfo and cleared on construction and on Shutdown.
        /// </summary>
        private static Dictionary<TextureFormat, int> m_totalTextureMemory = new Dictionary<TextureFormat, int>();
        /// <summary>
        /// Adds each amount, or subtracts it when increase is false; a format without an entry is
        /// inserted with the signed amount, so decreasing DXT5 by 1024 with no entry records -1024.
        /// </summary>
        public static void ChangeTotalTextureMemory(Dictionary<TextureFormat, int> amounts, bool increase)
        {
            foreach (var e in amounts)
            {
                TextureFormat format = e.Key;
                int amount = increase ? e.Value : -e.Value;

                if (!m_totalTextureMemory.ContainsKey(format))
                {
                    m_totalTextureMemory.Add(format, amount);
                }
                else
                {
                    m_totalTextureMemory[format] += amount;
                }
            }
        }

        #region Debug

        /// <summary>
        /// Text rebuilt by UpdateTextureCompressionInfo each time before the debug panel reads it.
        /// </summary>
        [MultilineAttribute]
        [DebuggableField(Path = "Texture Compression", OnBeforeGetValueMethodName = "UpdateTextureCompressionInfo")]
        private string m_textureCompressionInfo = "";

        [MultilineAttribute]
        [DebuggableField(Path = "Generation Profiling", OnBeforeGetValueMethodName = "UpdateGenerationProfile")]
        private string m_generationProfiling = "";

        /// <summary>
        /// Debug toggles for the three platform formats; each BeforeGetting method copies the
        /// current mask bit into its field before the panel reads it, and
        /// UpdateTextureCompressionInfo writes the fields back into the mask.
        /// </summary>
        [DebuggableField(OnBeforeGetValueMethodName = "BeforeGettingEnablePVRTC")]
        private bool enablePVRTC = false;

        [DebuggableField(OnBeforeGetValueMethodName = "BeforeGettingEnableDXT5")]
        private bool enableDXT5 = false;

        [DebuggableField(OnBeforeGetValueMethodName = "BeforeGettingEnableETC2")]
        private bool enableETC2 = false;


        /// <summary>
        /// Rebuilds the compression panel text. The mask is compared with its previous value before
        /// the toggles are applied, so a toggle change sets m_forceRebuild on the following refresh
        /// and the next generation then runs without a previous config. The preferred format uses
        /// the same precedence as GenerateProcess, and memory is shown in MB, e.g. 1,048,576 bytes
        /// as 1.000MB.
        /// </summary>
        private void UpdateTextureCompressionInfo()
        {

            var builder = ZString.CreateStringBuilder();

            GetSupportedTextureFormats(true);

            if (m_debugVUEnabledTextureFormats != m_prevDebugVUEnabledTextureFormats)
            {
                m_forceRebuild = true;
            }
            // The three assignments below set or clear only their own bit, leaving every other bit
            // of the mask unchanged.
            m_prevDebugVUEnabledTextureFormats = m_debugVUEnabledTextureFormats;

            // store toggles
            m_debugVUEnabledTextureFormats = enablePVRTC ? (m_debugVUEnabledTextureFormats  | (uint)TextureFormatMask.PVRTC)  : (m_debugVUEnabledTextureFormats & ~(uint)TextureFormatMask.PVRTC);
            m_debugVUEnabledTextureFormats = enableDXT5  ? (m_debugVUEnabledTextureFormats  | (uint)TextureFormatMask.DXT5)   : (m_debugVUEnabledTextureFormats & ~(uint)TextureFormatMask.DXT5);
            m_debugVUEnabledTextureFormats = enableETC2  ? (m_debugVUEnabledTextureFormats  | (uint)TextureFormatMask.ETC2)   : (m_debugVUEnabledTextureFormats & ~(uint)TextureFormatMask.ETC2);

            TextureFormatMask supportedFormat = GetSupportedTextureFormats();
            string lFormat = "RGBA8888";
            if ((supportedFormat & TextureFormatMask.PVRTC) != 0)
            {
                lFormat = "PVRTC";
            }
            if ((supportedFormat & TextureFormatMask.DXT5) != 0)
            {
                lFormat = "DXT5";
            }
            if ((supportedFormat & TextureFormatMask.ETC2) != 0)
            {
                lFormat = "ETC2";
            }
            builder.AppendLine("Preferred texture format: " + lFormat);
            builder.AppendLine();

            int lTotalMemory = 0;
            foreach (var lMemoryEntry in m_totalTextureMemory)
            {
                builder.AppendLine(string.Format("{0} {1:F3}MB", lMemoryEntry.Key, lMemoryEntry.Value / (1024.0f * 1024.0f)));
                lTotalMemory += lMemoryEntry.Value;
            }
            builder.AppendLine();
            builder.AppendLine(string.Format("Total {0:F3}MB", lTotalMemory / (1024.0f * 1024.0f)));

            m_textureCompressionInfo = builder.ToString();
        }

        private void BeforeGettingEnablePVRTC()
        {
            enablePVRTC = ((m_debugVUEnabledTextureFormats & (uint)TextureFormatMask.PVRTC) != 0);
        }
        private void BeforeGettingEnableDXT5()
        {
            enableDXT5 = ((m_debugVUEnabledTextureFormats & (uint)TextureFormatMask.DXT5) != 0);
        }
        private void BeforeGettingEnableETC2()
        {
            enableETC2 = ((m_debugVUEnabledTextureFormats & (uint)TextureFormatMask.ETC2) != 0);
        }

        static Rect _textureCompressionRect;
        static Rect _generationDebugRect;

        private void InitGenerationDebugView()
        {
            _generationDebugRect = new Rect(50, 50, 220, 300);
        }

        static int _debugLogMarker = 0;
        static bool _fullStackTrace = false;

        /// <summary>
        /// Master switch for DebugLog; the per-area flags below only narrow which messages pass
        /// once it is on.
        /// </summary>
        private static bool _debugLogEnabled { get; set; }

        static bool _enableProfilePrint = false;
        static bool _enableResourcePrint = false;
        static bool _enableTexturePrint = false;
        static bool _enableRestorePrint = false;
        public static bool EnableIntegratePrint { get; private set; } = false;
        static bool _enableModelPrint = false;

        /// <summary>
        /// IMGUI window for the logging switches. The Marker button logs a numbered marker, sends
        /// the same number to the plugin and then increments it, so consecutive markers can be
        /// matched between both logs.
        /// </summary>
        private void GenerationDebugWindow(int windowID)
        {
            GUILayout.BeginVertical();

            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label(DebugVU.Version);
                    GUILayout.Button("<", GUILayout.Width(30));
                    GUILayout.Button("X", GUILayout.Width(30));

                    if (GUILayout.Button("Profile"))
                    {
                        InitGenerationProfilingView();
                    }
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
                    DebugLog(true, "");
                    DebugLog(true, "Marker " + _debugLogMarker);
                    DebugLog(true, "");

                    AvakinUnityPlugin.AvakinGenerator_WriteDebugMarker(_debugLogMarker);
                    ++_debugLogMarker;
                }
            }
            GUILayout.EndVertical();


            GUI.DragWindow(_generationDebugRect);
        }

        /// <summary>
        /// Category whose breakdown GenerationProfilingCategoryWindow shows; set by the buttons in
        /// GenerationProfilingWindow.
        /// </summary>
        private static AvakinGenerationProfilingCategory m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.None;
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
            CSRestoreProcess
        }

        static Rect _generationProfilingRect;
        static Rect _generationProfilingCategoryRect;

        /// <summary>
        /// Per-generation C# timings in seconds plus loaded bytes, accumulated with += during
        /// GenerateProcess and in the resource callbacks.
        /// </summary>
        struct GenerationProfileData
        {
            //C++
            public double avakinGeneration;

            //C#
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

            //restore process
            public double restoreProcess;
            public double restoreProcess_RequestTexture;
            public double restoreProcess_RestoreTexture;
            public double restoreProcess_ApplyTextures;

            /// <summary>
            /// Zeros every field; GenerateProcess calls this at the start of each generation.
            /// </summary>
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

        /// <summary>
        /// Static, so the debug output always shows the latest generation from any instance.
        /// </summary>
        static GenerationProfileData m_profileData;

        /// <summary>
        /// Resets the profiling window rectangles and clears the selected category.
        /// </summary>
        private void InitGenerationProfilingView()
        {
            _generationProfilingRect = new Rect(0f, 0f, 220, 53);
            _generationProfilingCategoryRect = new Rect(0f, 0f, 220, 53);
            m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.None;
        }

        private void UpdateGenerationProfile()
        {
        }

        /// <summary>
        /// Lists plugin and C# timings as buttons; clicking one selects its category for the
        /// breakdown window. Plugin timings are fetched again on every draw.
        /// </summary>
        private void GenerationProfilingWindow(int windowID)
        {
            GUILayout.BeginVertical();
            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label(DebugVU.Version);
                    GUILayout.Button("<", GUILayout.Width(30));
                    GUILayout.Button("X", GUILayout.Width(30));
                }
                GUILayout.EndHorizontal();


                int arraySize = 192;
                AvakinUnityPlugin.AvakinGenerator_ProfileData profileData;
                AvakinUnityPlugin.AvakinGenerator_GetProfileTimes(out profileData, arraySize);
                GUILayout.Label("C++");
                if (GUILayout.Button(ZString.Format("Bundle load {0:F3}ms", profileData.bundleLoad * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPBundleLoad;
                }
                if (GUILayout.Button(ZString.Format("Build expressions {0:F3}ms", profileData.buildExpressions * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPBuildExpressions;
                }
                if (GUILayout.Button(ZString.Format("Generate skin {0:F3}ms", profileData.generateSkin * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPGenerateSkin;
                }
                if (GUILayout.Button(ZString.Format("Generate dynamic {0:F3}ms", profileData.generateDynamic * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPGenerateDynamic;
                }
                if (GUILayout.Button(ZString.Format("Fill dynamic {0:F3}ms", profileData.fillDynamic * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPFillDynamic;
                }

                if (GUILayout.Button(ZString.Format("Generate model {0:F3}ms", profileData.generateModel * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPGenerateModel;
                }
                if (GUILayout.Button(ZString.Format("Cache texture {0:F3}ms", profileData.cacheTexture * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CPPCacheTexture;
                }
                GUILayout.Space(2);
                GUILayout.Label(ZString.Format("Total {0:F3}ms", profileData.avakinGeneration * 1000.0));
                GUILayout.Space(4);

                GUILayout.Label("C#");
                if (GUILayout.Button(ZString.Format("Load resources {0:F3}ms", m_profileData.loadResources * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSLoadResources;
                }
                if (GUILayout.Button(ZString.Format("Generate {0:F3}ms", m_profileData.generate * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSGenerate;
                }
                if (GUILayout.Button(ZString.Format("Skin texture {0:F3}ms", m_profileData.createSkinTexture * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSSkinTexture;
                }
                if (GUILayout.Button(ZString.Format("Dynamic textures {0:F3}ms", m_profileData.createDynamicTextures * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSDynamicTextures;
                }
                if (GUILayout.Button(ZString.Format("Expression textures {0:F3}ms", m_profileData.createExpressionTextures * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSExpressionTextures;
                }
                if (GUILayout.Button(ZString.Format("Async wait {0:F3}ms", m_profileData.asyncWait * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSAsyncWait;
                }
                if (GUILayout.Button(ZString.Format("Unity model {0:F3}ms", m_profileData.createUnityModel * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSUnityModel;
                }
                if (GUILayout.Button(ZString.Format("Integration {0:F3}ms", m_profileData.integration * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSIntegration;
                }

                GUILayout.Space(2);

                //restore process
                if (GUILayout.Button(ZString.Format("RestoreProcess {0:F3}ms", m_profileData.restoreProcess * 1000.0), GUILayout.ExpandWidth(true)))
                {
                    m_GenerationProfilingCategory = AvakinGenerationProfilingCategory.CSRestoreProcess;
                }
                GUILayout.Space(2);

                GUILayout.Label(ZString.Format("Total {0:F3}ms", m_profileData.avakinGeneration * 1000.0));
            }
            GUILayout.EndVertical();

            GUI.DragWindow(_generationProfilingRect);
        }

        /// <summary>
        /// Shows the breakdown of the selected category, fetching plugin timings again on every
        /// draw; None shows only the header row.
        /// </summary>
        private void GenerationProfilingCategoryWindow(int windowID)
        {
            GUILayout.BeginVertical();
            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label(DebugVU.Version);
                    GUILayout.Button("<", GUILayout.Width(30));
                    GUILayout.Button("X", GUILayout.Width(30));
                }
                GUILayout.EndHorizontal();

                int arraySize = 192;
                AvakinUnityPlugin.AvakinGenerator_ProfileData profileData;
                AvakinUnityPlugin.AvakinGenerator_GetProfileTimes(out profileData, arraySize);

                switch (m_GenerationProfilingCategory)
                {
                    case AvakinGenerationProfilingCategory.CPPBundleLoad:
                        GUILayout.Label(ZString.Format("Bundle load {0:F3}ms", profileData.bundleLoad * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CPPBuildExpressions:
                        GUILayout.Label(ZString.Format("Build expressions {0:F3}ms", profileData.buildExpressions * 1000.0));
                        GUILayout.Space(2);
                        GUILayout.Label(ZString.Format("Texture load {0:F3}ms", profileData.buildExpressions_textureLoad * 1000.0));
                        GUILayout.Label(ZString.Format("ManipulateTexture {0:F3}ms", profileData.buildExpressions_manipulateTexture * 1000.0));
                        break;
                    case AvakinGenerationProfilingCategory.CPPGenerateSkin:
                        GUILayout.Label(ZString.Format("Generate skin {0:F3}ms", profileData.generateSkin * 1000.0));
                        GUILayout.Space(2);
                        GUILayout.Label(ZString.Format("Cache characterbase {0:F3}ms", profileData.generateSkin_cacheCharacterBase * 1000.0));
                        GUILayout.Label(ZString.Format("Cache textures {0:F3}ms", profileData.generateSkin_cacheTexture * 1000.0));
                        GUILayout.Label(ZString.Format("Draw textures {0:F3}ms", profileData.generateSkin_drawTexture * 1000.0));
                        break;
                    case AvakinGenerationProfilingCategory.CPPGenerateDynamic:
                        GUILayout.Label(ZString.Format("Generate dynamic {0:F3}ms", profileData.generateDynamic * 1000.0));
                        GUILayout.Space(2);
                        GUILayout.Label(ZString.Format("Cache texture {0:F3}ms", profileData.generateDynamic_cacheTexture * 1000.0));
                        GUILayout.Label(ZString.Format("Cache model {0:F3}ms", profileData.generateDynamic_cacheModel * 1000.0));
                        GUILayout.Label(ZString.Format("Atlas placement {0:F3}ms", profileData.generateDynamic_atlasPlacement * 1000.0));
                        break;
                    case AvakinGenerationProfilingCategory.CPPFillDynamic:
                        GUILayout.Label(ZString.Format("Fill dynamic {0:F3}ms", profileData.fillDynamic * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CPPGenerateModel:
                        GUILayout.Label(ZString.Format("Generate model {0:F3}ms", profileData.generateModel * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CPPCacheTexture:
                        GUILayout.Label(ZString.Format("Cache texture {0:F3}ms", profileData.cacheTexture * 1000.0));
                        GUILayout.Space(2);
                        GUILayout.Label(ZString.Format("Cache bundle {0:F3}ms", profileData.cacheTexture_cacheBundle * 1000.0));
                        GUILayout.Label(ZString.Format("Texture load {0:F3}ms", profileData.cacheTexture_textureLoad * 1000.0));
                        break;
                    case AvakinGenerationProfilingCategory.CSLoadResources:
                        GUILayout.Label(ZString.Format("Load resources {0:F3}ms", m_profileData.loadResources * 1000.0));
                        GUILayout.Space(2);
                        GUILayout.Label(ZString.Format("Cache query {0:F3}ms", m_profileData.loadResources_CacheQuery * 1000.0));
                        GUILayout.Label(ZString.Format("Create Requests {0:F3}ms", m_profileData.loadResources_CreateRequests * 1000.0));
                        GUILayout.Label(ZString.Format("Wait for requests {0:F3}ms", m_profileData.loadResources_RequestWait * 1000.0));
                        GUILayout.Label(ZString.Format("Loaded {0:F3}KB", m_profileData.loadResources_TotalLoaded / 1024.0));
                        break;
                    case AvakinGenerationProfilingCategory.CSGenerate:
                        GUILayout.Label(ZString.Format("Generate {0:F3}ms", m_profileData.generate * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSSkinTexture:
                        GUILayout.Label(ZString.Format("Skin texture {0:F3}ms", m_profileData.createSkinTexture * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSDynamicTextures:
                        GUILayout.Label(ZString.Format("Dynamic textures {0:F3}ms", m_profileData.createDynamicTextures * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSExpressionTextures:
                        GUILayout.Label(ZString.Format("Expression textures {0:F3}ms", m_profileData.createExpressionTextures * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSAsyncWait:
                        GUILayout.Label(ZString.Format("Async wait {0:F3}ms", m_profileData.asyncWait * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSUnityModel:
                        GUILayout.Label(ZString.Format("Unity model {0:F3}ms", m_profileData.createUnityModel * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSIntegration:
                        GUILayout.Label(ZString.Format("Integration {0:F3}ms", m_profileData.integration * 1000.0));
                        GUILayout.Space(2);
                        break;
                    case AvakinGenerationProfilingCategory.CSRestoreProcess:
                        GUILayout.Label(ZString.Format("RestoreProcess {0:F3}ms", m_profileData.restoreProcess * 1000.0));
                        GUILayout.Space(2);
                        GUILayout.Label(ZString.Format("Request Texture {0:F3}ms", m_profileData.restoreProcess_RequestTexture * 1000.0));
                        GUILayout.Label(ZString.Format("Restore Texture {0:F3}ms", m_profileData.restoreProcess_RestoreTexture * 1000.0));
                        GUILayout.Label(ZString.Format("Apply Texture {0:F3}ms", m_profileData.restoreProcess_ApplyTextures * 1000.0));
                        break;
                    default:
                        break;
                }
            }
            GUILayout.EndVertical();

            GUI.DragWindow(_generationProfilingCategoryRect);
        }

        /// <summary>
        /// Logs only when both the caller's condition and the master switch are on. With full stack
        /// traces enabled, the first line of the captured trace is dropped and the rest is logged
        /// as a second message.
        /// </summary>
        public static void DebugLog(bool condition, string str)
        {
            if (condition && _debugLogEnabled)
            {
                LogService.Log("=====AvakinGenerator====== " + str);
                if (_fullStackTrace)
                {
                    string[] lines = StackTraceUtility.ExtractStackTrace().Split('\n');
                    LogService.Log(string.Join("\n", lines, 1, lines.Length - 1));
                }
            }
        }

        static ulong _timeStampStart;
        /// <summary>
        /// Sets the start point for the relative time that Timestamp prints.
        /// </summary>
        public static void TimestampReset()
        {
            _timeStampStart = AvakinUnityPlugin.LockwoodUtil_GetTimer();
        }
        /// <summary>
        /// Logs the timer value measured from 0 and the time since TimestampReset, both in
        /// milliseconds.
        /// </summary>
        public static void Timestamp(string label)
        {
            LogService.Log("=====AvakinGenerator====== timestamp: " + label + " @ time " + AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(0, AvakinUnityPlugin.LockwoodUtil_GetTimer()) * 1000.0
            + "  +" + AvakinUnityPlugin.LockwoodUtil_GetTimeBetween(_timeStampStart, AvakinUnityPlugin.LockwoodUtil_GetTimer()) * 1000.0);
        }

        /// <summary>
        /// Debug panel action that asks the plugin to simulate an exception.
        /// </summary>
        [DebuggableMethod]
        public void SimulateException()
        {
            AvakinUnityPlugin.LockwoodUtil_SimulateException();
        }
        #endregion

        #region Helper types

        /// <summary>
        /// LRU of native buffers with capacity RESOURCE_CACHE_CAPCITY, used for both the standard
        /// and the UGC asset caches.
        /// </summary>
        private class AvakinAssetCache : LRUCache<string, NativeBuffer>
        {
            public AvakinAssetCache() : base(RESOURCE_CACHE_CAPCITY)
            {
            }

            /// <summary>
            /// The key is removed from both plugin caches before Dispose, because the plugin was
            /// handed this buffer's pointer.
            /// </summary>
            protected override void OnDelete(string lKey, NativeBuffer lValue)
            {
                base.OnDelete(lKey, lValue);
                AvakinUnityPlugin.AvakinAsset_RemoveCache(lKey);
                AvakinUnityPlugin.AvakinAsset_RemoveUgcCache(lKey);
                lValue.Dispose();
            }
        }

        /// <summary>
        /// Meshes and materials created from a base model for one owner GameObject.
        /// </summary>
        private struct WhoMeshMaterialCacheEntry
        {
            public GameObject whoOwner;
            public List<Mesh> meshes;
            public Material[] materials;

            /// <summary>
            /// Destroys every mesh and material, nulls the references and skips collections that
            /// are already null.
            /// </summary>
            public void Cleanup()
            {
                whoOwner = null;

                if (meshes != null)
                {
                    for (int i = 0; i < meshes.Count; ++i)
                    {
                        UnityEngine.Object.Destroy(meshes[i]);
                        meshes[i] = null;
                    }
                    meshes = null;
                }

                if (materials != null)
                {
                    for (int i = 0; i < materials.Length; ++i)
                    {
                        UnityEngine.Object.Destroy(materials[i]);
                        materials[i] = null;
                    }
                    materials = null;
                }
            }
        }

        /// <summary>
        /// Context sent with each bundle request: the cache key to store under, the remaining
        /// fallback URLs or null when none are left, the version, and the objects needed to issue a
        /// follow-up request.
        /// </summary>
        private class ResourceRequestInfo
        {
            public string bundleName;
            public List<string> fallbackURLs;
            public int version;
            public AvakinGenerator_V1 generator;
            public IResourceManager resourceManager;
            public List<Future<byte[]>> resourceLoadList;
            public string userId;
        }

        /// <summary>
        /// Completion handler for bundle requests; m_requests is the list GenerateProcess watches,
        /// updated here when a fallback request replaces a failed one.
        /// </summary>
        private class LoadResourceCallback
        {
            private IResourceManager m_resourceManager;
            private List<Future<byte[]>> m_requests;

            public LoadResourceCallback(IResourceManager resourceManager, List<Future<byte[]>> requests)
            {
                m_resourceManager = resourceManager;
                m_requests = requests;
            }

            /// <summary>
            /// Handles one finished request: cancelled and failed-without-fallback both decrement
            /// the pending count, success decrements it and stores the bytes, and failure with
            /// fallbacks issues the next URL without decrementing, since the load is still
            /// outstanding.
            /// </summary>
            public void Delegate(Future<byte[], ResourceRequestInfo> request)
            {
                ResourceRequestInfo requestInfo = request.Context;

                if (request.IsCancelled)
                {
                    requestInfo.generator.m_pendingResourceLoadCount -= 1;
                    return;
                }

                if (request.IsSuccess)
                {
                    DebugLog(_enableResourcePrint, "request succeeded: " + requestInfo.bundleName);
                    requestInfo.generator.m_pendingResourceLoadCount--;

                    byte[] lData = request.Get();
                    if (lData != null)
                    {
                        m_profileData.loadResources_TotalLoaded += lData.Length;
                        // The bytes are wrapped in a persistent NativeBuffer and stored under the
                        // cache key, not the URL, so whichever URL succeeds fills the same entry.
                        requestInfo.generator.ResourceCacheSet(requestInfo.bundleName, new NativeBuffer(lData, Allocator.Persistent));
                        return;
                    }

                    LogService.LogWarning(ZString.Format("Failed loading Resource for AvakinGeneration Resource:Get - {0} - ResourceManager Resulted in null value", requestInfo.bundleName));
                    return;
                }

                // A request that is neither cancelled, successful nor failed returns here without
                // changing the count.
                if (!request.IsFailure)
                {
                    return;
                }

                // Takes the next URL off the shared fallback list; the follow-up context reuses
                // that list while entries remain and gets null otherwise, so the final attempt
                // runs with CRITIAL behaviour.
                if (requestInfo.fallbackURLs != null && requestInfo.fallbackURLs.Count > 0)
                {
                    string lFallbackUrl = requestInfo.fallbackURLs[0];
                    requestInfo.fallbackURLs.RemoveAt(0);

                    LoadResourceCallback lCallback = new LoadResourceCallback(requestInfo.resourceManager, requestInfo.resourceLoadList);
                    ResourceRequestInfo lNextInfo = new ResourceRequestInfo()
                    {
                        bundleName = requestInfo.bundleName,
                        version = requestInfo.version,
                        userId = requestInfo.userId
                    };
                    if (requestInfo.fallbackURLs.Count > 0)
                    {
                        lNextInfo.fallbackURLs = requestInfo.fallbackURLs;
                    }
                    lNextInfo.generator = requestInfo.generator;
                    lNextInfo.resourceManager = requestInfo.resourceManager;
                    lNextInfo.resourceLoadList = requestInfo.resourceLoadList;

                    bool hasFallback = requestInfo.fallbackURLs.Count > 0;
                    Future<byte[]> lNextRequest = m_resourceManager.Get<byte[], ResourceRequestInfo>(
                        lFallbackUrl,
                        ResourceOptions.Default().SetVersion(requestInfo.version)
                        .SetBehaviour(hasFallback ? ResourceOptions.Behaviour.SILENT : ResourceOptions.Behaviour.CRITIAL)
                        .SetAllChannelMask().SetCustomCache(ICACHE_NAME),
                        lCallback.Delegate,
                        lNextInfo);
                    DebugLog(_enableResourcePrint, "request failed: try " + lFallbackUrl);
                    // The new future replaces the failed one in the watched list, keeping the
                    // list's length equal to the number of loads issued.
                    m_requests.Add(lNextRequest);
                    m_requests.Remove(request);
                    return;
                }

                // No fallback left: the failure is logged, the load counts as finished and nothing
                // is cached for this key.
                LogService.LogWarning(ZString.Format("Failed loading Resource for AvakinGeneration Resource:Get - {0} - {1}", requestInfo.bundleName, request.GetFailure().Message));
                requestInfo.generator.m_pendingResourceLoadCount -= 1;
            }
        }

        #endregion
    }
}
