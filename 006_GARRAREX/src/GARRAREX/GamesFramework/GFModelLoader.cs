/*
 * Downloads packed model bundles, turns their contents into engine objects under a new GameObject
 * carrying a GFModel, and caches the shared pieces (textures, materials, meshes, animation clips
 * and anim sets) so later loads from the same bundle URL can reuse them. Requests start in
 * LoadFromInventoryItem, LoadFromURL or LoadParticlesFromURL, each of which runs a coroutine task;
 * the coroutine fetches the bytes and hands them to CreateFromMemory or
 * CreateParticleSystemsFromMemory. Every cached reference handed to a model gets Retain called on
 * it, and UnloadUnused later destroys and evicts any entry whose reference count has fallen to
 * zero or below. Cache keys pair the bundle URL with a resource name inside that bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Containers;
using GARRAREX.Core;
using GARRAREX.Data.Resources;
using GARRAREX.Streaming;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
using static GARRAREX.GolemService;
using Inventory;
using Inventory.Interfaces;
using JsonFx.Json;
using UnityEngine;
using Valmetix;
using Object = UnityEngine.Object;

namespace GARRAREX.GamesFramework
{
    /// <summary>
    /// This service loads and instantiates model assets used in our games. eg. Player, item assets.
    /// </summary>
    [ServiceImplementationAttribute]
    public class GFModelLoader
    {
        /// <summary>
        /// Any bundle file ending in this extension is treated as an animation clip; its tags
        /// decide which of the three animation passes in CreateFromMemory loads it.
        /// </summary>
        public const string ANIM_EXT       = ".l3a";
        public const string BUNDLE_EXT     = ".lkwdbundle";
        /// <summary>
        /// A file with this tag becomes a standalone AnimationClipInfo in the custom cache, keyed
        /// by its full file name.
        /// </summary>
        private const string TAG_AVAKIN_ANIMATION = "avakin_animation";
        private const string TAG_AVAKIN_ANIM_SET  = "avakin_anim_set";
        /// <summary>
        /// Appended to each texture key in the particle JSON to form the texture's file name inside
        /// the bundle.
        /// </summary>
        private const string PVR           = ".pvr";

        /// <summary>
        /// Different custom resource types to be stored with GFModelLoader
        /// Used for animation sets and animation clips loaded from bundles
        /// </summary>
        public abstract class GFCustomResource
        {
            public string Name { get; private set; }

            public GFCustomResource(string name)
            {
                Name = name;
            }
        }

        /// <summary>
        /// Groups the clips found under one folder of a bundle; the first constructor argument
        /// becomes Name, and the loader passes the folder name there.
        /// </summary>
        public class AnimationSetInfo : GFCustomResource
        {
            public List<AnimationClipInfo> ClipInfos { get; private set; }

            public AnimationSetInfo(string clipName, List<AnimationClipInfo> clipInfos) 
                : base(clipName)
            {
                this.ClipInfos = clipInfos;
            }

            /// <summary>
            /// Linear scan by clip name that returns the first match, so if a name appears twice
            /// the earlier entry wins.
            /// </summary>
            public bool TryGetClipInfo(string clipName, out AnimationClipInfo clipInfo)
            {
                for(int i = 0; i < this.ClipInfos.Count; i++)
                {
                    if(this.ClipInfos[i].Name == clipName)
                    {
                        clipInfo = this.ClipInfos[i];
                        return true;
                    }
                }

                clipInfo = null;
                return false;
            }
        }
        
        /// <summary>
        /// Wraps one loaded clip; the first constructor argument becomes Name, and the loader
        /// passes the clip's own name or file name there.
        /// </summary>
        public class AnimationClipInfo : GFCustomResource
        {
            public AnimationClip Clip { get; private set; }

            public AnimationClipInfo(string setName, AnimationClip clip)
                : base(setName)
            {
                this.Clip = clip;
            }
        }

        /// <summary>
        /// Engine objects shared across models, keyed by bundle URL plus resource name;
        /// UnloadUnused destroys each value once its reference count reaches zero or below.
        /// </summary>
        private Dictionary<GFResourceIdenifier, GFResourceReference<Object>> m_SharedResourceCache = new Dictionary<GFResourceIdenifier, GFResourceReference<Object>>();
        /// <summary>
        /// Anim sets and standalone clips, kept apart from engine objects because UnloadUnused has
        /// to destroy the clips they wrap instead of the wrapper itself.
        /// </summary>
        private Dictionary<GFResourceIdenifier, GFResourceReference<GFCustomResource>> m_SharedCustomResourceCache = new Dictionary<GFResourceIdenifier, GFResourceReference<GFCustomResource>>();

        /// <summary>
        /// Returns null both when the id is not cached and when the cached value is not a T. The
        /// count is not retained, so the caller does not keep the entry alive.
        /// </summary>
        public T GetCustomResource<T>(GFResourceIdenifier id) where T : GFCustomResource
        {
            GFResourceReference<GFCustomResource> lResourceRef;
            m_SharedCustomResourceCache.TryGetValue(id, out lResourceRef);
            if (lResourceRef != null)
            {
                return lResourceRef.GetValue() as T;
            }

            return null;
        }

        /// <summary>
        /// Chooses which proxy string of the looked-up item LOAD2 resolves; with None the proxy
        /// string stays empty.
        /// </summary>
        public enum ProxyType
        {
            None,
            Shop,
            Edit,
        }

        /// <summary>
        /// Starts LOAD2 right away and returns the same task as a future; the callback is given to
        /// the task together with the item and proxy type.
        /// </summary>
        public Future<Pair<GFModel, GolemItem>> LoadFromInventoryItem(IInventoryItem item, ProxyType lProxyType, System.Action<Future<Pair<GFModel, GolemItem>>> lCallback)
        {
            var lRequestTask = new UnityCoroutineTaskRetVal<Pair<GFModel, GolemItem>, Pair<IInventoryItem, ProxyType>>(LOAD2, 
                new Pair<IInventoryItem, ProxyType>(item, lProxyType), lCallback);
            lRequestTask.Begin();
            return lRequestTask;
        }

        /// <summary>
        /// Coroutine behind LoadFromInventoryItem: it looks the item up, picks a proxy string, and
        /// then loads either a bundle through LoadFromURL or a primitive. Every exit ends in
        /// Resolve or Reject.
        /// </summary>
        private IEnumerator LOAD2(UnityCoroutineTaskRetVal<Pair<GFModel, GolemItem>, Pair<IInventoryItem, ProxyType>>.Context lContext)
        {
            IInventoryItem lItem = lContext.Arg.Item1;
            ProxyType lProxyType = lContext.Arg.Item2;
            
            // Completion is awaited by yielding the future, so the steps after it run on a later
            // frame.
            Future<GolemItem> lLookUp = Services.Golem.LookUp(lItem.ID);
            yield return lLookUp;

            if (lLookUp.IsFailure)
            {
                lContext.Reject(lLookUp.GetFailure());
                yield break;
            }

            // Cancellation is checked only after the lookup finishes; nothing has been created
            // yet, so rejecting is enough.
            if (lContext.IsCancelled)
            {
                lContext.Reject(new Exception("Request was cancelled"));
                yield break;
            }

            GolemItem lGolemItem = lLookUp.Get();
            //Find which 'proxy' we need to download from the GobItem
            string lProxyString = string.Empty;

            switch (lProxyType)
            {
                case ProxyType.Shop:
                {
                    if (!string.IsNullOrEmpty(lGolemItem.ShopProxy))
                        lProxyString = lGolemItem.ShopProxy;
                    else
                    {
                        lContext.Reject(new Exception("Shop proxy has not been specified in the gob!"));
                        yield break;
                    }
                    break;
                }
                case ProxyType.Edit:
                {
                    if (!string.IsNullOrEmpty(lGolemItem.EditProxy))
                        lProxyString = lGolemItem.EditProxy;
                    else
                    {
                        lContext.Reject(new Exception("Edit proxy has not been specified in the gob!"));
                        yield break;
                    }
                    break;
                }
            }

            Pair<string, string> bundlePair = ParseResURL(lProxyString);
            if(bundlePair.Item1 != null)
            {
                //Serialized as res:// -> Perform API Lookup
                string bundleFilename = bundlePair.Item1;
                string targetFilename = bundlePair.Item2;
                
                GolemItemBundle lBundle;
                // The parsed bundle path must match a bundle listed on the item; its URI is then
                // expanded through Globals.EvaluateCDNUrl to get the download address.
                if(lGolemItem.TryGetBundle(bundleFilename, out lBundle))
                {
                    // The parsed model name is passed as the file to use as the primary file
                    // inside the downloaded bundle.
                    Future<GFModel> lLoadRequest = LoadFromURL(targetFilename, global::Globals.EvaluateCDNUrl(lBundle.URI));

                    yield return lLoadRequest;

                    if (lLoadRequest.IsFailure)
                    {
                        lContext.Reject(lLoadRequest.GetFailure());
                    }
                    else if (lContext.IsCancelled)
                    {
                        // The model was built even though the request was cancelled, so its
                        // GameObject is destroyed here to avoid leaving an orphan in the scene.
                        Object.Destroy(lLoadRequest.Get().gameObject);
                        lContext.Reject(new Exception("Request was cancelled"));
                    }
                    else
                    {
                        lContext.Resolve(new Pair<GFModel, GolemItem>(lLoadRequest.Get(), lGolemItem));
                    }
                }
                else
                {
                    lContext.Reject(new Exception("Resource not found"));
                }
            } 
            else if (lProxyString.CustomStartsWith("primitive://"))
            {
                // The primitive's GameObject is created synchronously through the CreatePrimitive
                // extension, then a GFModel is added so callers get the same type as for bundle
                // loads.
                GFModel lGFModel = lProxyString.CreatePrimitive().AddComponent<GFModel>();
                lContext.Resolve(new Pair<GFModel, GolemItem>(lGFModel, lGolemItem));
            }
            else
            {
                lContext.Reject(new Exception("Resource not found"));
            }
        }

        /// <summary>
        /// Starts LOAD at once. When lStartDisabled is true the container is deactivated before any
        /// components are added to it.
        /// </summary>
        public Future<GFModel> LoadFromURL(string lBundleFileName, string lURL, System.Action<Future<GFModel>> lCallback = null, bool lStartDisabled = false)
        {
            UnityCoroutineTaskRetVal<GFModel, Triplet<string, string, bool>> lRequestTask = new UnityCoroutineTaskRetVal<GFModel, Triplet<string, string, bool>>(LOAD, 
                new Triplet<string, string, bool>(lBundleFileName, lURL, lStartDisabled), lCallback);
            lRequestTask.Begin();
            return lRequestTask;
        }
        
        /// <summary>
        /// Starts LOADPARTICLES at once; lVFXSystem names the entry under vfxSystems in the
        /// bundle's JSON to instantiate.
        /// </summary>
        public Future<GFModel> LoadParticlesFromURL(string lBundleFileName, string lURL,  string lVFXSystem, System.Action<Future<GFModel>> lCallback = null)
        {
            UnityCoroutineTaskRetVal<GFModel, Triplet<string, string, string>> lRequestTask = new UnityCoroutineTaskRetVal<GFModel, Triplet<string,string, string>>(LOADPARTICLES,
                new Triplet<string, string, string>(lBundleFileName, lURL, lVFXSystem), lCallback);
            lRequestTask.Begin();
            return lRequestTask;
        }
        
        /// <summary>
        /// Coroutine behind LoadFromURL: it downloads the bundle bytes, builds the model with
        /// CreateFromMemory and releases the bytes afterwards.
        /// </summary>
        private IEnumerator LOAD(UnityCoroutineTaskRetVal<GFModel, Triplet<string, string, bool>>.Context lContext)
        {
            string lBundleFileName = lContext.Arg.Item1;
            string lURL = lContext.Arg.Item2;
            bool lStartDisabled = lContext.Arg.Item3;
                        
            // Fetched at HIGH priority, unlike the particle path, which uses the default options.
            Future<byte[]> lResourceRequest = Services.ResourceManager.Get<byte[]>(lURL,
                ResourceOptions.Default().SetPriority(ResourceOptions.Priority.HIGH));
            yield return lResourceRequest;

            if (lResourceRequest.IsFailure)
            {
                lContext.Reject(lResourceRequest.GetFailure());
                yield break;
            }

            // When cancelled after a successful download, the bytes are unloaded and the coroutine
            // ends without calling Resolve or Reject.
            if (lContext.IsCancelled)
            {
                if (lResourceRequest.IsSuccess)
                    Services.ResourceManager.Unload(lResourceRequest.Get());

                yield break;
            }

            byte[] lData = lResourceRequest.Get();

            // CreateFromMemory runs synchronously within this frame, and the byte array is only
            // read while it runs.
            GFModel lGFModel = CreateFromMemory(lData, lBundleFileName, lURL, lStartDisabled);
            // Once parsing is done the raw bytes are released, because built objects live on in
            // the shared cache and the model.
            Services.ResourceManager.Unload(lData);
            
            // CreateFromMemory returns an empty container rather than null when the primary file
            // is missing, so in that case the task resolves with that container.
            if (lGFModel == null)
                lContext.Reject(new Exception());
            else if (lContext.IsCancelled)
                UnityEngine.Object.Destroy(lGFModel.gameObject);
            else
                lContext.Resolve(lGFModel);
        }
        
        /// <summary>
        /// Same flow as LOAD, but it builds a particle container through
        /// CreateParticleSystemsFromMemory and cannot start disabled.
        /// </summary>
        private IEnumerator LOADPARTICLES(UnityCoroutineTaskRetVal<GFModel, Triplet<string, string, string>>.Context lContext)
        {
            string lBundleFileName = lContext.Arg.Item1;
            string lURL = lContext.Arg.Item2;
            string mVFXSystem = lContext.Arg.Item3;
                        
            // Uses default resource options, so no raised priority applies here.
            Future<byte[]> lResourceRequest = Services.ResourceManager.Get<byte[]>(lURL);
            yield return lResourceRequest;

            if (lResourceRequest.IsFailure)
            {
                lContext.Reject(lResourceRequest.GetFailure());
                yield break;
            }

            if (lContext.IsCancelled)
            {
                if (lResourceRequest.IsSuccess)
                    Services.ResourceManager.Unload(lResourceRequest.Get());

                yield break;
            }

            byte[] lData = lResourceRequest.Get();
            
            GFModel lGFModel = CreateParticleSystemsFromMemory(lData, lBundleFileName, lURL, mVFXSystem);
            Services.ResourceManager.Unload(lData);
            
            if (lGFModel == null)
                lContext.Reject(new Exception());
            else if (lContext.IsCancelled)
                UnityEngine.Object.Destroy(lGFModel.gameObject);
            else
                lContext.Resolve(lGFModel);
        }

        /// <summary>
        /// Reads the primary file as JSON holding textures, materials and vfxSystems sections. It
        /// fills texture and material maps from that file, using the shared cache where it can, and
        /// then asks ParticleManager to build only the named VFX system under the new container.
        /// </summary>
        public GFModel CreateParticleSystemsFromMemory(byte[] lData, string lBundleFilename = null, string lURL = "", string lVFXSystem = "")
        {
            // The container and its GFModel are made before the bundle is opened, so every early
            // return still hands back a GFModel.
            GameObject lGFModelContainer = new GameObject("VFX Collection");
            var lGFModel = lGFModelContainer.AddComponent<GFModel>();
            lGFModel.Initialise(lURL);
            // The bundle is disposed at the end of this block, so every texture must be decoded
            // into its own object before control leaves it.
            using (LockwoodBundle lBundle = LockwoodBundle.CreateFromMemory(lData))
            {
                // With a null file name this picks the file tagged primary with a .l3d extension;
                // otherwise it is looked up by exact name.
                LockwoodBundleFile lPrimaryFile = GetBundleFile(lBundle, lBundleFilename);

                if (lPrimaryFile == null)
                {
                    LogService.LogError( ZString.Format("GFModelLoader::CreateFromMemory - Primary/Target File within bundle could not be found {0}:{1}", lURL, lBundleFilename));
                    return lGFModel;
                }

                using (NativeMemoryStream lNms = new NativeMemoryStream(lPrimaryFile.DataPtr, lPrimaryFile.Size))
                {
                    // The whole primary file is read as text and parsed as one JSON object.
                    string lResJson = new StreamReader(lNms).ReadToEnd();

                    ParticleManager lParticleManager = new ParticleManager();

                    Dictionary<string, object> vfxSystemsEntries;
                    // Only the keys of the textures section are used here; its values are never
                    // read.
                    Dictionary<string,object> rootDict = JsonReader.Deserialize<Dictionary<string,object>>(lResJson);

                    var lTextures = new Dictionary<string, Texture2D>();
                    // For example, a key "smoke" maps to the bundle file "smoke.pvr" and is stored
                    // in lTextures under "smoke", which is the name that material mainTex fields
                    // use.
                    if (rootDict.GetValidEntry("textures", out vfxSystemsEntries, null))
                    {
                        foreach (KeyValuePair<string, object> textureEntry in vfxSystemsEntries)
                        {
                            string textureFileName = textureEntry.Key+PVR;
                            GFResourceIdenifier lTextureResourceID = new GFResourceIdenifier
                            {
                                BundleURL = lURL,
                                ResourceName = textureFileName
                            };

                            GFResourceReference<Object> lTextureResource = null;
                            // A fresh decode happens when the cache lacks the entry or caching is
                            // off; in the second case the new texture replaces the cached entry.
                            if (!m_SharedResourceCache.TryGetValue(lTextureResourceID, out lTextureResource) || !Services.ResourceManager.CachingEnabled)
                            {
                                if (textureFileName == "")
                                {
                                    LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - bundlefile referred in LockwoodModel is empty string - {0}", lURL));
                                    continue;
                                }

                                LockwoodBundleFile lTextureFile = lBundle.FindFile(textureFileName);

                                if (lTextureFile != null)
                                {
                                    using (NativeMemoryStream lTextureStream = new NativeMemoryStream(lTextureFile.DataPtr, lTextureFile.Size))
                                    {
                                        Texture2D lTexture = LockwoodTexture.LoadPVR(lTextureStream);
                                        if (lTexture != null)
                                        {
                                            // A newly decoded texture is registered with this
                                            // model here and counted once more by Retain below, so
                                            // the creating model adds two references.
                                            lTextureResource = new GFResourceReference<Object>(lTexture);
                                            lTextureResource.GetValue().name = ZString.Format("gf_{0}",lTextureResourceID.ToString());
                                            m_SharedResourceCache[lTextureResourceID] = lTextureResource;

                                            lGFModel.RetainGFResource(lTextureResource);
                                        }
                                        else
                                        {
                                            LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - failed to decode pvr from bundle - {0}:{1}", lURL, lBundleFilename));
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - failed to find texture referred in LockwoodModel - {0}:{1}", lURL, lBundleFilename));
                                    continue;
                                }
                            }

                            // Cache hits and new decodes both reach this point; each use adds one
                            // reference count and an entry in the local map passed to the particle
                            // builder.
                            if (lTextureResource != null)
                            {
                                lTextureResource.Retain();
                                lTextures.Add(textureEntry.Key, lTextureResource.GetValue() as Texture2D);
                            }
                            else
                            {
                                LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - fuck lTextureResource is null when it really shouldn't be - {0}:{1}", lURL, lBundleFilename));
                            }
                        }
                    }
                    
                    // Materials are resolved after textures because each one may point to a
                    // texture in lTextures through its mainTex key.
                    var lMaterials = new Dictionary<string, Material>();
                    Dictionary<string,object> materialEntries;
                    
                    if (rootDict.GetValidEntry("materials", out materialEntries, null))
                    {
                        foreach (KeyValuePair<string, object> materialEntryPair in materialEntries)
                        {
                            string lMaterialName = materialEntryPair.Key;
                            GFResourceIdenifier lMaterialResourceID = new GFResourceIdenifier
                            {
                                BundleURL = lURL,
                                ResourceName = lMaterialName
                            };

                            GFResourceReference<Object> lMaterialResource = null;
                            // The cache key is the material's JSON key, so two bundle URLs with
                            // the same material name do not share an entry.
                            if (!m_SharedResourceCache.TryGetValue(lMaterialResourceID, out lMaterialResource) || !Services.ResourceManager.CachingEnabled)
                            {
                                Dictionary<string,object> materialEntry = materialEntryPair.Value as Dictionary<string,object>;
                                string shader;
                                // An entry that is not an object, or that lacks a shader name, is
                                // skipped and gets no cache entry.
                                if(materialEntry == null || !materialEntry.GetValidEntry("shader", out shader, default(string)))
                                    continue;
                                // The shader is found by the name given in the JSON; the material
                                // takes its key as its name.
                                Material lMaterial = new Material(Shader.Find(shader));
                                lMaterial.name = materialEntryPair.Key;
                                
                                string mainTexKey;
                                Texture2D mainTex;
                                // The main texture is set only if mainTex is present and names a
                                // texture that loaded above; otherwise the material keeps its
                                // shader's default.
                                if (materialEntry.GetValidEntry("mainTex", out mainTexKey, default(string)) && lTextures.TryGetValue(mainTexKey, out mainTex))
                                {
                                    lMaterial.SetTexture("_MainTex", mainTex);
                                }

                                if (lMaterial != null)
                                {
                                    lMaterialResource = new GFResourceReference<Object>(lMaterial);
                                    m_SharedResourceCache[lMaterialResourceID] = lMaterialResource;

                                    lGFModel.RetainGFResource(lMaterialResource);
                                }
                            }

                            if (lMaterialResource != null)
                            {
                                lMaterialResource.Retain();
                                lMaterials.Add(lMaterialName, lMaterialResource.GetValue() as Material);
                            }
                        }
                    }

                    // With no system name given, only the textures and materials are loaded and
                    // the container is returned with no particle children.
                    if (lVFXSystem != "")
                    {
                        Dictionary<string, object> vfxSystems;
                        bool hasVFXSysEntries =
                            rootDict.GetValidEntry("vfxSystems", out vfxSystems, null);

                        Dictionary<string, object> vfxSystemDict;
                        //now get the specified vfx system
                        bool hasVFXSystemEntry =
                            vfxSystems.GetValidEntry(lVFXSystem, out vfxSystemDict, null);
                        if (!hasVFXSysEntries || !hasVFXSystemEntry)
                        {
                            //apparently there's no matched vfx system, quit
                            return lGFModel;
                        }

                        // ParticleManager receives the system's JSON entry plus the material and
                        // texture maps built above, to resolve its references.
                        GameObject lVFXSystemObject =
                            lParticleManager.CreateVFXSystem(vfxSystemDict, lVFXSystem, lMaterials, lTextures);

                        if (lVFXSystemObject != null)
                        {
                            // The system is parented at the container's origin; its rotation is
                            // set to identity in world space, not relative to its parent.
                            lVFXSystemObject.transform.parent = lGFModelContainer.transform;
                            lVFXSystemObject.transform.localPosition = Vector3.zero;
                            lVFXSystemObject.transform.rotation = Quaternion.identity;
                        }
                    }
                }
            }

            return lGFModel;
        }

        /// <summary>
        /// Loads the AssetBundle and loads the LockwoodModel. Iterates through LockwoodModel and creates assets to be assigned to the game object.
        /// </summary>
        /// <param name="lData">The bundle data.</param>
        /// <returns>Game object with assets from the LockwoodModel stream.</returns>
        public GFModel CreateFromMemory(byte[] lData, string lBundleFilename = null, string lURL = "", bool lStartDisabled = false)
        {
            // Builds the full model in several ordered passes: anim sets, tagged standalone clips,
            // untagged clips on a legacy Animation component, textures, materials, meshes, and
            // then hierarchy assembly. Textures must come before materials and materials before
            // integration, because each pass reads the maps the earlier ones filled.
            GameObject lGFModelContainer = new GameObject("Model");
            // Deactivating before components are added keeps them from being activated while the
            // model is still half built.
            if (lStartDisabled)
                lGFModelContainer.SetActive(false);
			var lGFModel = lGFModelContainer.AddComponent<GFModel>();
            lGFModel.Initialise(lURL);
			// Data pointers into the bundle are valid only inside this block, so every stream read
			// below has to finish before it ends.
			using (LockwoodBundle lBundle = LockwoodBundle.CreateFromMemory(lData))
            {
                LockwoodModel lLockwoodModel = null;
                var lTextures = new Dictionary<string, Texture2D>();

                // A missing primary file returns the bare container, with no meshes, materials or
                // animations attached.
                LockwoodBundleFile lPrimaryFile = GetBundleFile(lBundle, lBundleFilename);
                if (lPrimaryFile == null)
                {
                    LogService.LogError( ZString.Format("GFModelLoader::CreateFromMemory - Primary/Target File within bundle could not be found {0}:{1}", lURL, lBundleFilename));
                    return lGFModel;
                }
                // The model description must be parsed first, because the texture, material and
                // mesh passes and the legacy rig map all query it.
                using (NativeMemoryStream lNms = new NativeMemoryStream(lPrimaryFile.DataPtr, lPrimaryFile.Size))
                {
                    lLockwoodModel = new LockwoodModel();
                    lLockwoodModel.LoadModel(lNms);
                }

                // First pass: anim files tagged as anim sets are grouped into AnimationSetInfo
                // entries keyed by their parent folder name.
                for (int i = 0; i < lBundle.GetFileCount(); i++)
                {
                    LockwoodBundleFile lBundleFile = lBundle.GetFile(i);

                    if (lBundleFile.Name.EndsWith(ANIM_EXT) && lBundleFile.ContainsTag( TAG_AVAKIN_ANIM_SET))
                    {
                        GFResourceIdenifier id = new GFResourceIdenifier
                        {
                            BundleURL = lURL
                        };

                        // For example, "sets/walk/idle.l3a" gives set name "walk" and clip name
                        // "idle.l3a"; a name with no separator leaves split.Length at 1 and only
                        // logs an error.
                        string[] split = lBundleFile.Name.Split('/', '\\');
                        string lBursiClipName = null;
                        string lBursiSetName = null;
                        if (split.Length > 1)
                        {
                            lBursiSetName = split[split.Length - 2];
                            lBursiClipName = split[split.Length - 1];

                            id.ResourceName = lBursiSetName;        //  The resource name within the bundle
                            GFResourceReference<GFCustomResource> lAnimSetResource = null;
                            // The set entry is keyed by URL and folder name, so clips from other
                            // models in the same bundle add to the same set.
                            if(!m_SharedCustomResourceCache.TryGetValue(id, out lAnimSetResource))
                            {
                                //  This is the first clip of a new anim set that we've encountered 
                                //  while loading this model
                                lAnimSetResource = new GFResourceReference<GFCustomResource>(new AnimationSetInfo(id.ResourceName, new List<AnimationClipInfo>(8)));
                                m_SharedCustomResourceCache[id] = lAnimSetResource;
                            }

                            if(lAnimSetResource != null)
                            {
                                AnimationSetInfo animSet = lAnimSetResource.GetValue() as AnimationSetInfo;

                                AnimationClipInfo clipInfo = null;
                                // A clip is reloaded when the set lacks it or caching is off; with
                                // caching off, the older entry of that name is removed before the
                                // new one is appended.
                                if(!animSet.TryGetClipInfo(lBursiClipName, out clipInfo)
                                    || !Services.ResourceManager.CachingEnabled)
                                {
                                    using (NativeMemoryStream lNms = new NativeMemoryStream(lBundleFile.DataPtr, lBundleFile.Size))
                                    {
                                        // Anim-set and standalone clips are bound through the
                                        // shared rig map cache, unlike legacy clips, which use a
                                        // rig map taken from this model.
                                        AnimationClip clip = LockwoodAnimation.LoadAnimationClip(lNms, Services.AvakinApi.AvakinGenerator.RigMapCache);
                                        clip.name = lBursiClipName;

                                        if(!Services.ResourceManager.CachingEnabled)
                                        {
                                            animSet.ClipInfos.Remove(clipInfo);
                                        }

                                        clipInfo = new AnimationClipInfo(clip.name, clip);
                                        animSet.ClipInfos.Add(clipInfo);
                                    }
                                }

                                if(clipInfo != null)
                                {
                                    // A set holding many clips is retained only once per model:
                                    // the check stops each further clip in the same set from
                                    // adding another reference.
                                    if(!lGFModel.IsGFReferenceRetained(lAnimSetResource)) 
                                    {
                                        lGFModel.RetainGFResource(lAnimSetResource);
                                        lAnimSetResource.Retain();
                                    }
                                }
                                else
                                {
                                    LogService.LogError( ZString.Format("GFModelLoader::CreateFromMemory - failed to find clip info within anim set - \'{0}\'", id.ToString()));
                                }
                            }
                            else
                            {
                                LogService.LogError( ZString.Format("GFModelLoader::CreateFromMemory - failed to find anim set info - \'{0}\'", id.ToString()));
                            }
                        }
                        else
                        {
                            LogService.LogError( ZString.Format("Could not retrieve the anim set name from the bundle file name '{0}'", lBundleFile.Name));
                        }
                    }
                }

                // Second pass: files tagged as standalone animations become AnimationClipInfo
                // entries keyed by their full file name.
                for (int i = 0; i < lBundle.GetFileCount(); i++)
                {
                    LockwoodBundleFile lBundleFile = lBundle.GetFile(i);

                    if (lBundleFile.Name.EndsWith(ANIM_EXT) && lBundleFile.ContainsTag(TAG_AVAKIN_ANIMATION))
                    {
                        GFResourceIdenifier lResourceID = new GFResourceIdenifier
                        {
                            BundleURL = lURL,
                            ResourceName = lBundleFile.Name
                        };

                        GFResourceReference<GFCustomResource> lResource = null;
                        // When caching is off the clip is always rebuilt and replaces the cached
                        // entry.
                        if (!m_SharedCustomResourceCache.TryGetValue(lResourceID, out lResource) || !Services.ResourceManager.CachingEnabled)
                        {
                            using (NativeMemoryStream lNms = new NativeMemoryStream(lBundleFile.DataPtr, lBundleFile.Size))
                            {
                                AnimationClip lClip = LockwoodAnimation.LoadAnimationClip(lNms, Services.AvakinApi.AvakinGenerator.RigMapCache);
                                lClip.name = lBundleFile.Name;

                                lResource = new GFResourceReference<GFCustomResource>(new AnimationClipInfo(lBundleFile.Name, lClip));
                                m_SharedCustomResourceCache[lResourceID] = lResource;
                            }
                        }

                        if (lResource != null)
                        {
                            lGFModel.RetainGFResource(lResource);
                            lResource.Retain();
                        }
                    }
                }

                // Created lazily so a model with no untagged animation files gets no Animation
                // component.
                Animation lLegacyAnimationComponent = null;

                string[] kAnimationClipNames = null;

                // Third pass: animation files with neither tag become legacy clips on an Animation
                // component of the container.
                for (int i = 0; i < lBundle.GetFileCount(); i++)
                {
                    LockwoodBundleFile lBundleFile = lBundle.GetFile(i);

                    // A file carrying both tags passes only the first two passes and is left out
                    // here.
                    if (lBundleFile.Name.EndsWith(ANIM_EXT) && !lBundleFile.ContainsTag(TAG_AVAKIN_ANIMATION) && !lBundleFile.ContainsTag(TAG_AVAKIN_ANIM_SET))
                    {
                        GFResourceIdenifier id = new GFResourceIdenifier
                        {
                            BundleURL = lURL,
                            ResourceName = lBundleFile.Name
                        };

                        GFResourceReference<Object> resource = null;
                        if (!m_SharedResourceCache.TryGetValue(id, out resource) || !Services.ResourceManager.CachingEnabled)
                        {
                            using (NativeMemoryStream lNms = new NativeMemoryStream(lBundleFile.DataPtr, lBundleFile.Size))
                            {
                                // The rig map is generated from the model at most once per call
                                // and only when a legacy clip actually needs loading.
                                if(kAnimationClipNames == null)
                                {
                                    kAnimationClipNames = lLockwoodModel.GenerateRigMap();
                                }

                                Object temp = LockwoodAnimation.LoadAnimationClip(lNms, kAnimationClipNames);
                                temp.name = lBundleFile.Name;

                                resource = new GFResourceReference<Object>(temp);
                                m_SharedResourceCache[id] = resource;
                            }
                        }

                        if (resource != null)
                        {
                            lGFModel.RetainGFResource(resource);
                            resource.Retain();

                            // GetOrAddComponent keeps an existing Animation component on the
                            // container rather than adding a second one.
                            if (lLegacyAnimationComponent == null)
                                lLegacyAnimationComponent = lGFModelContainer.GetOrAddComponent<Animation>();

                            AnimationClip lClip = resource.GetValue() as AnimationClip;
                            lLegacyAnimationComponent.AddClip(lClip, lBundleFile.Name);
                        }
                    }
                }

                // Texture names come from the model's diffuse texture list; each is decoded from
                // the bundle file of the same name.
                using (IEnumerator<string> lTextureNameIter = lLockwoodModel.GetDiffuseTextureNames().GetEnumerator())
                {
                    while (lTextureNameIter.MoveNext())
                    {
                        GFResourceIdenifier lTextureResourceID = new GFResourceIdenifier
                        {
                            BundleURL = lURL,
                            ResourceName = lTextureNameIter.Current
                        };

                        GFResourceReference<Object> lTextureResource = null;
                        // Same cache rule as elsewhere: a miss or disabled caching decodes again
                        // and replaces the stored texture.
                        if (!m_SharedResourceCache.TryGetValue(lTextureResourceID, out lTextureResource) || !Services.ResourceManager.CachingEnabled)
                        {
                            if (lTextureNameIter.Current  == "")
                            {
                                LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - bundlefile referred in LockwoodModel is empty string - {0}", lURL));
                                continue;
                            }

                            LockwoodBundleFile lTextureFile = lBundle.FindFile(lTextureNameIter.Current);

                            if (lTextureFile != null)
                            {
                                using (NativeMemoryStream lTextureStream = new NativeMemoryStream(lTextureFile.DataPtr, lTextureFile.Size))
                                {
                                    Texture2D lTexture = LockwoodTexture.LoadPVR(lTextureStream);
                                    if (lTexture != null)
                                    {
                                        lTextureResource = new GFResourceReference<Object>(lTexture);
                                        lTextureResource.GetValue().name = ZString.Format("gf_{0}",lTextureResourceID.ToString());
                                        m_SharedResourceCache[lTextureResourceID] = lTextureResource;

                                        lGFModel.RetainGFResource(lTextureResource);
                                    }
                                    else
                                    {
                                        LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - failed to decode pvr from bundle - {0}:{1}", lURL, lBundleFilename));
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - failed to find texture referred in LockwoodModel - {0}:{1}", lURL, lBundleFilename));
                                continue;
                            }
                        }

                        // lTextures is keyed by the model's own texture name, which is what
                        // GenerateUnityMaterial looks up; Add throws if the model lists the same
                        // name twice.
                        if (lTextureResource != null)
                        {
                            lTextureResource.Retain();
                            lTextures.Add(lTextureNameIter.Current, lTextureResource.GetValue() as Texture2D);
                        }
                        else
                        {
                            LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - fuck lTextureResource is null when it really shouldn't be - {0}:{1}", lURL, lBundleFilename));
                        }
                    }
                }

                // Materials are generated from the texture map filled above, so a texture that
                // failed to load is simply missing from any material that uses it.
                Dictionary<string, Material> lMaterials = new Dictionary<string, Material>();

                foreach (string lMaterialName in lLockwoodModel.GetMaterialNames())
                {
                    GFResourceIdenifier lMaterialResourceID = new GFResourceIdenifier
                    {
                        BundleURL = lURL,
                        ResourceName = lMaterialName
                    };

                    GFResourceReference<Object> lMaterialResource = null;
                    // A cache hit reuses a material built for an earlier load of the same bundle
                    // URL and name, including the textures it was built with then.
                    if (!m_SharedResourceCache.TryGetValue(lMaterialResourceID, out lMaterialResource) || !Services.ResourceManager.CachingEnabled)
                    {
                        Material lMaterial = lLockwoodModel.GenerateUnityMaterial(lMaterialName, lTextures);
                        if (lMaterial != null)
                        {
                            lMaterialResource = new GFResourceReference<Object>(lMaterial);
                            m_SharedResourceCache[lMaterialResourceID] = lMaterialResource;

                            lGFModel.RetainGFResource(lMaterialResource);
                        }
                        else
                        {
                            LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - lMaterialResource is null when it really shouldn't be - {0}:{1}", lURL, lBundleFilename));
                        }
                    }

                    if (lMaterialResource != null)
                    {
                        lMaterialResource.Retain();
                        lMaterials.Add(lMaterialName, lMaterialResource.GetValue() as Material);
                    }
                }

                // Meshes depend on nothing loaded earlier in this method, but must exist before
                // IntegrateToUnity builds the hierarchy.
                Dictionary<string, Mesh> lMeshes = new Dictionary<string, Mesh>();

                foreach (string lMeshName in lLockwoodModel.GetMeshNames())
                {
                    GFResourceIdenifier lMeshResourceID = new GFResourceIdenifier
                    {
                        BundleURL = lURL,
                        ResourceName = lMeshName
                    };

                    GFResourceReference<Object> lMeshResource = null;
                    if (!m_SharedResourceCache.TryGetValue(lMeshResourceID, out lMeshResource) || !Services.ResourceManager.CachingEnabled)
                    {
                        Mesh lMesh = lLockwoodModel.GenerateUnityMesh(lMeshName);
                        if (lMesh != null)
                        {
                            lMeshResource = new GFResourceReference<Object>(lMesh);
                            m_SharedResourceCache[lMeshResourceID] = lMeshResource;

                            lGFModel.RetainGFResource(lMeshResource);
                        }
                        else
                        {
                            LogService.LogWarning( ZString.Format("GFModelLoader::CreateFromMemory - lMeshResource is null when it really shouldn't be - {0}:{1}", lURL, lBundleFilename));
                        }
                    }

                    if (lMeshResource != null)
                    {
                        lMeshResource.Retain();
                        lMeshes.Add(lMeshName, lMeshResource.GetValue() as Mesh);
                    }
                }

                // Builds the child hierarchy under the container from the three resolved maps; the
                // maps hold only entries that loaded successfully.
                lLockwoodModel.IntegrateToUnity(lGFModelContainer.transform, lTextures, lMaterials, lMeshes);

                // The optional component file is applied after integration because it looks up
                // nodes by name in the finished hierarchy.
                LockwoodBundleFile lResourceFile = GetBundleFile(lBundle, "game_asset_components.json");
                if (lResourceFile != null)
                {
                    using (NativeMemoryStream lNms = new NativeMemoryStream(lResourceFile.DataPtr, lResourceFile.Size))
                    {
                        LoadGameAssetComponents(lNms, lGFModelContainer, lPrimaryFile.Name);
                    }
                }
            }
			
            return lGFModel;
        }

        /// <summary>
        /// Iterates through and destroys all assets that are no longer referenced as well as releasing the resource references.
        /// </summary>
        public void UnloadUnused()
        {
            //  Unloading normal, singleton assets
            {
                // Keys are collected first and removed after the loop, since removing from a
                // Dictionary while enumerating it throws.
                List<GFResourceIdenifier> lResourcesToRemove = new List<GFResourceIdenifier>();

                foreach (var element in m_SharedResourceCache)
                {
                    // A count at or below zero means no model holds the entry any more; the object
                    // is destroyed while the key is still being collected.
                    if (element.Value.GetReferenceCount() <= 0)
                    {
                        lResourcesToRemove.Add(element.Key);
						// Destroying the engine object does not remove it from the cache, so the
						// removal loop below must follow.
						UnityEngine.Object.Destroy(element.Value.GetValue());
					}
                }

                // After this loop, a later load of the same URL and name misses the cache and
                // rebuilds the resource.
                for (int i = 0; i < lResourcesToRemove.Count; ++i)
                {
                    m_SharedResourceCache.Remove(lResourcesToRemove[i]);
                }
            }

            //  Unloading custom assets (anim-sets)
            {
                // Custom entries wrap clips, so destroying them means destroying the clips inside
                // rather than the wrapper.
                List<GFResourceIdenifier> lResourcesToRemove = new List<GFResourceIdenifier>();

                foreach(var element in m_SharedCustomResourceCache)
                {
                    if (element.Value.GetReferenceCount() <= 0)
                    {
                        lResourcesToRemove.Add(element.Key);
                        // A set destroys every clip it holds, including clips appended by later
                        // models from the same bundle.
                        AnimationSetInfo lAnimSet = element.Value.GetValue() as AnimationSetInfo;
                        if (lAnimSet != null)
                        {
                            for (int j = 0; j < lAnimSet.ClipInfos.Count; ++j)
                                UnityEngine.Object.Destroy(lAnimSet.ClipInfos[j].Clip);
                        }
                        AnimationClipInfo lClipInfo = element.Value.GetValue() as AnimationClipInfo;
                        if (lClipInfo != null)
                            UnityEngine.Object.Destroy(lClipInfo.Clip);
                    }
                }

                for(int i = 0; i < lResourcesToRemove.Count; ++i)
                {
                    m_SharedCustomResourceCache.Remove(lResourcesToRemove[i]);
                }
            }
        }

#region load lockwood model helper functions

        /// <summary>
        /// Gets the primary bundle file, or the named file if a name is given.
        /// </summary>
        /// <param name="bundle">The AssetBundle.</param>
        /// <returns>The primary LockwoodBundle file.</returns>
        private static LockwoodBundleFile GetBundleFile(LockwoodBundle bundle, string bundleFileName = null)
        {
            LockwoodBundleFile lPrimaryFile = null;

            // With no name given, only a file tagged primary whose name ends in .l3d is accepted;
            // anything else gives null.
            if (bundleFileName == null)
            {
				// First try to grab a Bursi (Unity Scriptable Object Asset) as
				// the primary file for a bundle
				LockwoodBundleFile lPrimaryFile_Temp = bundle.FindFileByTag("primary");
				// A primary-tagged file without that extension is ignored, so the caller reports a
				// missing primary file.
				if (lPrimaryFile_Temp != null && lPrimaryFile_Temp.Name.EndsWith(".l3d"))
					lPrimaryFile = lPrimaryFile_Temp;
            }
            else
            {
                // A given name is matched exactly against bundle file names, with no check of tag
                // or extension.
                lPrimaryFile = bundle.FindFile(bundleFileName);
            }
            return lPrimaryFile;
        }

        /// <summary>
        /// Converts custom URL format in the form 
        /// res://<Folder name within resources folder (e.g <folder1>/<folder2>)>/<Bundle name>?model=<Model name>
        /// NOTE: Model field is optional
        /// </summary>
        /// <param name="lURL">URL to convert</param>
        /// <returns>The bundle path and the model name</returns>
        public static Pair<string, string> ParseResURL(string lURL)
        {
            if (!lURL.CustomStartsWith("res://"))
                return new Pair<string, string>(null,null);
        
            // The scheme prefix is stripped; what remains up to the first question mark is the
            // bundle path.
            string lTemp = lURL.Substring("res://".Length);
            string lModel = null;
            // Only the first question mark splits path from query; everything after it is searched
            // for model=.
            int lIndexOfURLData = lTemp.IndexOf("?");
            if (lIndexOfURLData != -1)
            {
                // For "props/chair?model=chair.l3d&x=1", lURLData becomes "model=chair.l3d&x=1"
                // and lTemp becomes "props/chair".
                string lURLData = lTemp.Substring(lIndexOfURLData + 1, lTemp.Length - (lIndexOfURLData + 1));
                lTemp = lTemp.Substring(0, lIndexOfURLData);

                //pares param
                int modelIndex = lURLData.IndexOf("model=");
                // The model value starts 6 characters after modelIndex, which skips "model=", and
                // runs to the next ampersand or to the end.
                if (modelIndex != -1)
                {
                    // In the example, the ampersand ends the value, so lModel becomes "chair.l3d";
                    // with no ampersand the rest of the string is taken.
                    int endIndexModel = lURLData.IndexOf("&", modelIndex);
                    lModel = endIndexModel == -1
                        ? lURLData.Substring(modelIndex + 6)
                        : lURLData.Substring(modelIndex + 6, endIndexModel - (modelIndex + 6));

                }
            }

            // Item1 is the bundle path and Item2 is the model name, or null when the query gives
            // none.
            return new Pair<string, string>(lTemp, lModel);
        }

        /// <summary>
        /// Reads the game_asset_components.json file and attaches MaterialScroller or AnimateUVs
        /// components to the named child nodes of the model. Only entries whose model_name matches
        /// this model's primary file are applied.
        /// </summary>
        private void LoadGameAssetComponents(Stream stream, GameObject modelGO, string modelBundleName)
        {
            string jsonString = new StreamReader(stream).ReadToEnd();
            // The cast assumes the top level of the JSON is an object; a missing components array
            // ends the method with no changes.
            var jsonObj = (Dictionary<string, object>)JsonReader.Deserialize(jsonString);
            Dictionary<string, object>[] componentEntries;
            if (!jsonObj.GetValidEntry("components", out componentEntries, default(Dictionary<string, object>[])))
                return;
            
            // Entries are applied in file order, and GetOrAddComponent makes a second entry for
            // the same node and type deserialize into the existing component.
            foreach (Dictionary<string, object> component in componentEntries)
            {
                string model_name;
                component.GetValidEntry("model_name", out model_name, null);
                // Only the text before the first dot is compared, so a primary file "chair.l3d"
                // matches entries whose model_name is "chair".
                if (modelBundleName.Split('.')[0] != model_name)
                    continue;

                string nodeName;
                component.GetValidEntry("node_name", out nodeName, null);
                string comp_name;
                component.GetValidEntry("component_name", out comp_name, null);
                Dictionary<string, object> mpImpulse;
                // An entry without a params object is skipped before the node lookup, so it is
                // never logged as unsupported.
                if (!component.GetValidEntry("params", out mpImpulse, null))
                    continue;

                // Nodes are found by name anywhere under the model; an entry whose node is missing
                // is skipped without any log.
                var modelGOChild = modelGO.FindGameObject(nodeName);
                if (modelGOChild == null)
                    continue;

                // Component names are matched exactly and case-sensitively against the two
                // supported types.
                if (comp_name == "MaterialScroller")
                {
                    var matScroller = modelGOChild.GetOrAddComponent<MaterialScroller>();
                    matScroller.Deserialize(mpImpulse);
                }
                else if (comp_name == "AnimateUVs")
                {
                    var animUVs = modelGOChild.GetOrAddComponent<AnimateUVs>();
                    animUVs.Deserialize(mpImpulse);
                }
                else
                {
                    // An unknown component name is logged, and the loop goes on with the remaining
                    // entries.
                    LogService.LogError( ZString.Format("Component \"{0}\" is not supported", comp_name));
                }
            }
        }
#endregion
    }
}
