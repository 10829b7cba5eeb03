/*
 * Keeps an in-memory cache of user-made material items and the sets of owned and for-sale item
 * IDs, and builds each item from its downloaded config plus a fetched template. Initialise fetches
 * ownership first, loads the items worn in the current outfit, then hands every other item to 32
 * background fetchers that drain one shared queue and set IsInitComplete when done.
 * GetItemInternal is the single path into the cache, and it checks the cache again after each
 * await because many fetchers run at once. RefreshItems re-reads ownership, refetches items, and
 * strips looks and configs holding items the user no longer owns. Per-avatar applied and
 * disposable items go straight from a supplied config into storage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Brivator;
using Ugc.Core;
using UnityEngine;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;
using Cysharp.Text;
using Material = Ugc.Core.Material;
using DominiiItemType = Ugc.Core.ItemType;

namespace Ugc
{
    [ServiceImplementation]
    public class UgcItemController
    {
        /// <summary>
        /// Owned and for-sale sets are replaced with new sets on each ownership fetch rather than
        /// changed in place, so a reference taken before a refresh keeps the old contents.
        /// </summary>
        private HashSet<String> _ownedItemIds = new HashSet<string>();
        private HashSet<String> _forSaleItemIds = new HashSet<string>();
        /// <summary>
        /// Both are created in Initialise, so Destroy and every item lookup need Initialise to have
        /// run first.
        /// </summary>
        private UgcItemStorage _itemStorage;
        private IUgcTemplateController _templateController;

        
        // Config variables
        private static bool _allMaterialsEnabled = true; // Set to false to send to clients the default texture instead of user-defined textures
        /// <summary>
        /// The capacities are read only when Initialise builds the storage, so configuration that
        /// arrives after Initialise does not resize an existing store.
        /// </summary>
        private static int _itemCapacity = 1024;        // Maximum number of UGC items to store
        private static int _disposableCapacity = 16;     // Maximum number of disposable items per Avatar

        public bool IsInitComplete { get; private set; }
        /// <summary>
        /// Fraction from 0 to 1 of the background queue dequeued so far, written by whichever
        /// fetcher dequeued last.
        /// </summary>
        public float InitProgress { get; private set; }
        /// <summary>
        /// While true, each background fetcher waits before taking its next item; fetches already
        /// under way still finish.
        /// </summary>
        public bool PauseUgcItemLoading { get; set; }
        
        /// <summary>
        /// Set by NotifyRefreshRequired and cleared by RefreshItems only after a successful
        /// ownership fetch, so a refresh whose fetch throws is retried on the next call.
        /// </summary>
        private bool _isRefreshRequired;
        
        /// <summary>
        /// Applies the configuration at once if it is already present, otherwise defers it to a
        /// listener that runs ConfigInit the first time the key appears.
        /// </summary>
        static UgcItemController()
        {
            if (Services.Configuration.HasValue("Avacraft"))
            {
                ConfigInit();
            }
            else
            {
                Services.Configuration.AddListener("Avacraft", AvacraftConfigListener);
            }
        }
        
        /// <summary>
        /// Unregisters itself after a successful ConfigInit so the settings are applied once; if it
        /// fires without the key it stays registered for a later change.
        /// </summary>
        private static void AvacraftConfigListener(string key, Configuration.ValueOverrideLevel level)
        {
            if (!Services.Configuration.HasValue("Avacraft"))
            {
                DebugAssert.Message("UgcItemController - Avacraft configuration listener triggered but configuration key not present.");
                return;
            }
            
            ConfigInit();
            Services.Configuration.RemoveListener("Avacraft", AvacraftConfigListener);
        }
        
        /// <summary>
        /// Loads the capacity and material flags, and pushes the template key prefix and refresh
        /// flag to UgcTemplateController. The prefix is only replaced when the entry is valid and
        /// non-empty, and the refresh flag only when GetValidEntry reports success.
        /// </summary>
        private static void ConfigInit()
        {
            // UGC Item Controller
            if (!Services.Configuration.GetValue("Avacraft", out Dictionary<string, object> ugcItemControllerConfig))
            {
                return;
            }
            ugcItemControllerConfig.GetValidEntry("materials_enabled", out _allMaterialsEnabled, true);
            ugcItemControllerConfig.GetValidEntry("item_capacity", out _itemCapacity, 1024);
            ugcItemControllerConfig.GetValidEntry("disposable_capacity", out _disposableCapacity, 16);

            // Ugc Template Controller
            if (ugcItemControllerConfig.GetValidEntry("template_key_prefix", out string templateKeyPrefix, null)
                && !string.IsNullOrEmpty(templateKeyPrefix))
            {
                UgcTemplateController.TemplateKeyPrefix = templateKeyPrefix;
            }

            if (ugcItemControllerConfig.GetValidEntry("template_refresh_disabled", out bool templateRefreshDisabled, false))
            {
                UgcTemplateController.TemplateRefreshDisabled = templateRefreshDisabled;
            }
        }
        /// <summary>
        /// Must run before any other member: it builds the template controller and storage, then
        /// fetches ownership, which returns a map of item ID to eTag for every item to load.
        /// </summary>
        public async UniTask Initialise()
        {
            Core.Utils.Init();

            _templateController = new UgcTemplateController();

            _itemStorage = new UgcItemStorage(_itemCapacity, _disposableCapacity);

            LogService.Log("Fetching UGC items started");

            var (itemEtags, ownedItemIds, forSaleItemIds) = await Ownership.FetchItems(DominiiItemType.Material);
            _ownedItemIds = ownedItemIds;
            _forSaleItemIds = forSaleItemIds;
            
            // Done after the ownership fetch and before any item fetch, since GetItemInternal
            // calls ItemConfig.Get.
            ItemConfig.Init();

            // Outfit items load on the thread pool concurrently; only outfit items that appear in
            // the ownership eTag map are loaded here, so others in the outfit are skipped.
            await UniTask.SwitchToThreadPool();
            
            //fetching items currently in user outfit
            ConfigHolder currentConfig = Services.User.CurrentConfig;
            var initialItemLoad = new List<UniTask<UgcItem>>();
            foreach (ItemDetails item in currentConfig.Outfit.Items)
            {
                if (itemEtags.TryGetValue(item.ItemId, out string eTag))
                {
                    initialItemLoad.Add(GetItemInternal(item.ItemId, eTag).Preserve());
                }
            }
            // Initialise waits only for the outfit items, so the avatar can be shown before the
            // whole catalogue is loaded.
            await UniTask.WhenAll(initialItemLoad);
            
            await UniTask.SwitchToMainThread();
            
            // Not awaited: the call returns at once and IsInitComplete becomes true later. These
            // outfit items are in the map too and are queued again with their eTag, which drops
            // the cached copy and fetches it again.
            ProcessItems(itemEtags); // Start the item loading in the background
            Services.User.UpdateInventoryItems(_ownedItemIds);
        }

        /// <summary>
        /// Builds one queue of ID/eTag pairs and starts 32 ItemFetcher loops on it; each pair is
        /// dequeued by exactly one fetcher, so the fetchers split the work without other locking.
        /// </summary>
        private void ProcessItems(Dictionary<string, string> itemEtags)
        {
            int maxFetches = 32; // Number of concurrent fetchers
            int initialCount = itemEtags.Count;
            // With an empty map the queue starts empty, every fetcher exits at once, and
            // IsInitComplete still turns true through the continuation.
            var idQueue = new ConcurrentQueue<KeyValuePair<string, string>>(itemEtags);
            var itemFetchers = new List<UniTask>(maxFetches);
            for (int i = 0; i < maxFetches; i++)
            {
                var task = new ItemFetcher(this, idQueue, initialCount).Start();
                itemFetchers.Add(task);
            }
            // The continuation runs once all fetchers end, which is what releases RefreshItems
            // callers waiting on IsInitComplete.
            UniTask.WhenAll(itemFetchers).ContinueWith(() =>
            {
                IsInitComplete = true;
                // Pairs dequeued in total; 0 left in the queue gives fetched equal to the starting
                // count.
                var fetchedItems = initialCount - idQueue.Count;
                LogService.Log(ZString.Format("Fetching UGC items finished. Current items: {0}, Fetched items: {1}", initialCount, fetchedItems));
            });
        }

        /// <summary>
        /// One worker loop over the shared queue. The constructor receives the queue's starting
        /// size, stored in _maxFetches, and it is used only to compute progress.
        /// </summary>
        private class ItemFetcher
        {
            private readonly UgcItemController _controller;
            private readonly ConcurrentQueue<KeyValuePair<string, string>> _itemIdQueue;
            /// <summary>
            /// Stored as float so the progress division is not integer division.
            /// </summary>
            private readonly float _maxFetches;

            public ItemFetcher(UgcItemController controller, ConcurrentQueue<KeyValuePair<string, string>> itemIdQueue, int maxFetches)
            {
                _controller = controller;
                _itemIdQueue = itemIdQueue;
                _maxFetches = maxFetches;
            }

            public async UniTask Start()
            {
                await UniTask.SwitchToThreadPool();
                // Count can drop to zero between this check and TryDequeue when another fetcher
                // takes the last pair; TryDequeue then fails and the loop checks Count again.
                while (_itemIdQueue.Count > 0)
                {
                    if (_controller.PauseUgcItemLoading)
                    {
                        await UniTask.WaitWhile(() => _controller.PauseUgcItemLoading);
                        // Other fetchers may have emptied the queue before this one resumed, so it
                        // re-checks before trying to dequeue.
                        if (_itemIdQueue.Count == 0)
                        {
                            break;
                        }
                    }
                    if (_itemIdQueue.TryDequeue(out KeyValuePair<string, string> idEtagPair))
                    {
                        // Progress is the share of the starting count already dequeued: starting
                        // with 200 pairs and 150 left gives (200 - 150) / 200 = 0.25. The loop
                        // only runs with a non-empty queue, so the divisor is not zero.
                        _controller.InitProgress = (_maxFetches - _itemIdQueue.Count) / _maxFetches;

                        string itemId = idEtagPair.Key;
                        if (string.IsNullOrEmpty(itemId))
                        {
                            LogService.LogError("Fetching UGC items fetcher passed null or empty item ID.");
                            continue;
                        }

                        string eTag = idEtagPair.Value;
                        
                        // Items are fetched one at a time within a fetcher; concurrency comes from
                        // the 32 fetchers, not from inside one.
                        await _controller.GetItemInternal(itemId, eTag);
                    }
                }

                LogService.Log("Fetching UGC items fetcher finished.");
                await UniTask.SwitchToMainThread();
            }
        }

        public void Destroy()
        {
            _itemStorage.Destroy();
            _templateController.Destroy();
        }

        /// <summary>
        /// Passes no eTag, so a cached item is returned as is and never refetched.
        /// </summary>
        public async UniTask<UgcItem> GetItem(string itemId)
        {
            return await GetItemInternal(itemId);
        }

        /// <summary>
        /// Returns the cached item, or downloads the config and builds the item; returns null when
        /// the download or extraction fails. A non-empty eTag forces a fresh download even when
        /// cached.
        /// </summary>
        private async UniTask<UgcItem> GetItemInternal(string itemId, string eTag = null)
        {
            LogService.Log(ZString.Format("UGC Item Controller fetching item '{0}'", itemId));

            // Check to see if we already have this item cached
            if (_itemStorage.TryGetItem(itemId, out UgcItem item))
            {
                // Without an eTag there is no way to tell the cached copy is stale, so it is
                // trusted.
                if (String.IsNullOrEmpty(eTag))
                {
                    return item;
                }

                // Remove and refetch item with eTag if provided
                _itemStorage.RemoveItem(item);
            }
            
            // Ownership is read from the current set and passed to the config download.
            bool ownedItem = _ownedItemIds.Contains(itemId);

            // Fetch config file and check for template
            var itemConfig = await ItemConfig.Get(itemId, eTag, ownedItem);

            // Another concurrent call for the same ID may have stored the item during the
            // download; returning that copy keeps a single instance per ID in storage.
            if (_itemStorage.TryGetItem(itemId, out item)) // Check to see if the item was added to the storage while waiting for the server result. Needed here as well so it can be used by other methods.
            {
                return item;
            }
            
            if (itemConfig != null)
            {
                var newItem = await ExtractItem(itemId, itemConfig);

                // Checked again after extraction, which also awaits; the first call to finish wins
                // and later callers get its instance while their own copy is discarded.
                if (_itemStorage.TryGetItem(itemId, out item)) // Check to see if the item was added to the storage while waiting for the server result.
                {
                    return item;
                }

                if (newItem != null) // Extraction could have failed hence return null
                {
                    _itemStorage.AddItem(newItem);
                    return newItem;
                }
            }
            else
            {
                // Failures are only logged; the caller gets null and nothing is stored, so a later
                // call tries again.
                LogService.LogError(ZString.Format("UGC Item Controller - Failed to download item '{0}' from: '{1}'", itemId, Core.Utils.ItemConfigUrl(itemId)));
            }
            return null;
        }

        /// <summary>
        /// Refreshes ownership first, then collects each owned item through the cache in turn. A
        /// failed fetch puts null into the result.
        /// </summary>
        public async UniTask<HashSet<UgcItem>> GetOwnedItems()
        {
            await RefreshItems();
            HashSet<UgcItem> items = new HashSet<UgcItem>();
            foreach (string itemId in _ownedItemIds)
            {
                items.Add(await GetItemInternal(itemId));
            }
            return items;
        }

        /// <summary>
        /// Refreshes first, so the answer reflects the server when a refresh is pending;
        /// HasForSaleItem and HasItem below use the current sets without refreshing.
        /// </summary>
        public async UniTask<bool> HasOwnedItem(string itemId)
        {
            await RefreshItems();
            return _ownedItemIds.Contains(itemId);
        }

        public bool HasForSaleItem(string itemId)
        {
            return _forSaleItemIds.Contains(itemId);
        }

        public bool HasItem(string itemId)
        {
            return _ownedItemIds.Contains(itemId) || _forSaleItemIds.Contains(itemId);
        }

        /// <summary>
        /// Flags a refresh for the current user, and optionally runs it at once. Changes to items
        /// for sale always set the flag, whichever avatar is named.
        /// </summary>
        public async UniTask NotifyRefreshRequired(string avakinId = null, bool forceRefresh = false, bool isPublicItemRefreshRequired = false)
        {
            // The items for sale (the public ones) are fetched with the owned ones, so a change to
            // them flags the same refresh whoever's avakin changed.
            if (isPublicItemRefreshRequired)
            {
                _isRefreshRequired = true;
            }
            // A null ID counts as the current user: null?.Equals gives null, and ?? true turns it
            // into true. Another user's ID leaves the flag alone, and forceRefresh is then
            // ignored.
            if (avakinId?.Equals(Services.User.SouqaID) ?? true)
            {
                _isRefreshRequired = true;
                if (forceRefresh)
                {
                    await RefreshItems();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the life client exists and a refresh was flagged. It waits for
        /// background loading to finish so the refetch does not overlap with the initial fetchers.
        /// </summary>
        public async UniTask RefreshItems()
        {
            if (!Services.Ref.LifeClient.Exists || !_isRefreshRequired)
            {
                return;
            }

            if (!IsInitComplete)
            {
                await UniTask.WaitUntil(() => IsInitComplete);
            }

            await UniTask.SwitchToThreadPool();
            List<UniTask<UgcItem>> tasks = new List<UniTask<UgcItem>>();
            var (itemEtags, ownedItemIds, forSaleItemIds) = await Ownership.FetchItems(DominiiItemType.Material);
            
            _isRefreshRequired = false;
            // The old set is kept so that owned items missing from the new set can be found after
            // the swap.
            HashSet<string> previousOwnedItemIds = _ownedItemIds;
            _ownedItemIds = ownedItemIds;
            _forSaleItemIds = forSaleItemIds;
            // Every item from the ownership response is refetched with its eTag, so each one is
            // downloaded again rather than served from the cache.
            foreach (KeyValuePair<string, string> item in itemEtags)
            {
                var task = GetItemInternal(item.Key, item.Value);
                tasks.Add(task);
            }
            await UniTask.WhenAll(tasks);
            await UniTask.SwitchToMainThread();
            Services.User.UpdateInventoryItems(_ownedItemIds);
            
            var hasRemovedItems = false;
            // RemoveOwnedItem's result says whether the user actually dropped the item; configs
            // are rewritten only when at least one removal happened.
            foreach (var item in previousOwnedItemIds)
            {
                if (!_ownedItemIds.Contains(item) && Services.User.RemoveOwnedItem(item))
                {
                    hasRemovedItems = true;
                }
            }
            if (hasRemovedItems)
            {
                await UpdateConfigs();
            }

            await UniTask.SwitchToMainThread();
        }

        /// <summary>
        /// Strips unowned items from the live avatar config and regenerates the avatar, from the
        /// saved main config and saves it, and deletes every saved look containing an unowned item.
        /// </summary>
        private async UniTask UpdateConfigs()
        {
            // The avatar controller may be missing, for example when the avatar is not spawned;
            // the live config step is then skipped and the rest still runs.
            var controller = Services.LifeClient.GetActionController(Services.User.SouqaID).AvakinController;
            
            if (controller != null && await controller.m_AvakinConfig.RemoveUnownedItems())
            {
                await controller.Regenerate();
            }
            var mainConfig = Services.User.CurrentConfig.Config;
            if (await mainConfig.RemoveUnownedItems())
            {
                await Services.User.UpdateAndSaveConfigsAsync(mainConfig, Services.User.CurrentConfig); // Resave the configs
            }

            // Looks are gathered first and deleted in a second pass, so enumeration of LookConfigs
            // is finished before any DeleteLook call. One unowned item is enough to mark a whole
            // look, hence the break.
            List<OutfitConfig> configsToRemove = new List<OutfitConfig>(Services.User.LookConfigs.Count);
            foreach (var look in Services.User.LookConfigs)
            {
                foreach (var item in look.Items)
                {
                    if (item.HasItem && Core.Utils.IsUgcItem(item.ItemId) && !Services.User.IsItemIdOwned(item.ItemId))
                    {
                        configsToRemove.Add(look);
                        break;
                    }
                }
            }
            foreach (var look in configsToRemove)
            {
                // Each look is removed from the server and its photo deleted before it is dropped
                // from the local list.
                IWebRequest request = WebServices.RemoveObject(WebServices.Type.Look, look.Id);
                await Services.PhotoServiceManager.DeleteImage(look.ImageId);
                await WebRequestExtension.ToUniTask(request);
                Services.User.DeleteLook(look);
            }
        }

        /// <summary>
        /// Builds an item from a config dictionary and its template, returning null when the
        /// template ID or template is missing or the template type is not Material. A missing or
        /// malformed materials entry only logs and still yields an item with no materials.
        /// </summary>
        private async UniTask<UgcItem> ExtractItem(string itemId, IReadOnlyDictionary<string, object> itemConfig)
        {
            if (!(itemConfig.TryGetValue("template_id", out var templateIdObj) && templateIdObj is string templateId))
            {
                LogService.LogError(ZString.Format("UGC Item Controller - Item config '{0}' does not contain templateID", itemId));
                return null; // We need the template ID extract a item so don't proceed if we don't have the ID
            }

            // Fetch Template
            var template = await _templateController.FetchTemplate(templateId);

            if (template == null)
            {
                LogService.LogError(ZString.Format("UGC Item Controller - Item config '{0}' not created as unable to retrieve item template with template ID '{1}'", itemId, templateId));
                return null; // We need the template information to extract the item so don't proceed if we don't have the template
            }

            // Moderated items keep their name with a localised suffix but get no user materials,
            // because loadMaterialData is false for them.
            bool materialsDisabled = false;
            if (itemConfig.TryGetValue("materials_disabled", out var mdVal) && mdVal is bool mdBool)
            {
                materialsDisabled = mdBool;
            }

            var itemName = itemConfig.TryGetValue("name", out var itemNameObj) && itemNameObj is string ? Convert.ToString(itemNameObj) : "Unknown";
            if (materialsDisabled)
            {
                itemName = ZString.Concat(itemName, " (", LocalisationKeys.AvacraftModerated.Localise(), ")");
            }

            // Either the global switch or the per-item flag turns off user textures; the item is
            // then given a single default material.
            var loadMaterialData = _allMaterialsEnabled && !materialsDisabled;

            var materials = new List<Material>();
            if (itemConfig.ContainsKey("materials"))
            {
                Dictionary<string, object> itemMaterials = itemConfig["materials"] as Dictionary<string, object>;
                if (itemMaterials != null)
                {
                    // True until the first slot is handled; only that first slot can fall back to
                    // the default texture, so an item gets at most one default texture.
                    bool defaultTextureUsed = true;
                    // Count matched materials
                    var matchedMaterials = new List<string>();

                    // Generate Material Data
                    foreach (Slot slot in template.Slots)
                    {
                        // With material data off, only the first template slot gets a
                        // default-texture material with UV rectangle 0,0 to 1,1, and the loop
                        // stops there.
                        if (!loadMaterialData)
                        {
                            // Don't pass material data if we shouldn't load it (or if the item is disabled)
                            materials.Add(new Material(slot.ID, ByteData.DefaultTexture(), new float[] { 0.0f, 0.0f, 1.0f, 1.0f }));
                            break;
                        }

                        try
                        {
                            // A template slot missing from the config gets the default texture
                            // only if no earlier slot was handled; later missing slots get
                            // nothing.
                            if (!itemMaterials.ContainsKey(slot.ID))
                            {
                                if (defaultTextureUsed)
                                {
                                    materials.Add(new Material(slot.ID, ByteData.DefaultTexture(), new float[] { 0.0f, 0.0f, 1.0f, 1.0f }));
                                    defaultTextureUsed = false;
                                }
                                continue;
                            }

                            Dictionary<string, object> mat = itemMaterials[slot.ID] as Dictionary<string, object>;
                            if (mat != null)
                            {
                                matchedMaterials.Add(slot.ID);
                                // Texture
                                ByteData texture = null;
                                // All components at -1 serve as the no-tint value for Material.
                                Color color = new Color(-1.0f, -1.0f, -1.0f, -1.0f);
                                if (mat.ContainsKey("texture") && mat["texture"] is string textureString)
                                {
                                    string colorString;
                                    if (mat.ContainsKey("colour_tint") && mat["colour_tint"] is string && (colorString = (mat["colour_tint"] as string)) != null)
                                    {
                                        if (ColorUtility.TryParseHtmlString(colorString, out color))
                                        {
                                            // Pure white is turned into the no-tint value, so a
                                            // white tint behaves the same as no tint.
                                            if (color == new Color(1.0f, 1.0f, 1.0f, 1.0f))
                                            {
                                                color = new Color(-1.0f, -1.0f, -1.0f, -1.0f);
                                            }
                                        }
                                        else
                                        {
                                            LogService.LogError(ZString.Format("Material '{0}' for item '{1}' has invalid colour tint '{2}'", slot.ID, itemId, colorString));
                                        }
                                    }
                                    string texturePath = Core.Utils.MaterialTextureUrl(textureString);
                                    texture = new ByteData(textureString, texturePath);
                                }
                                else
                                {
                                    // With no texture, a tint string gives a plain coloured
                                    // default texture unless the string ends in "00"; such a slot
                                    // and one with no tint string get no texture from this branch.
                                    if (mat.ContainsKey("colour_tint") && mat["colour_tint"] is string && !(mat["colour_tint"] as string).EndsWith("00"))
                                    {
                                        texture = ByteData.DefaultTexture();
                                        string colorString = mat["colour_tint"] as string;

                                        if (!ColorUtility.TryParseHtmlString(colorString, out color))
                                        {
                                            LogService.LogError(ZString.Format("Material '{0}' for item '{1}' has invalid colour tint '{2}'", slot.ID, itemId, colorString));
                                        }
                                    }
                                    else
                                    {
                                        LogService.LogWarning(ZString.Format("Material '{0}' for item '{1}' has no texture", slot.ID, itemId));
                                    }
                                }

                                // Scale
                                float[] scale = null;
                                if (mat.ContainsKey("scale"))
                                {
                                    Dictionary<string, object> s = mat["scale"] as Dictionary<string, object>;
                                    if (s != null)
                                    {
                                        object xObj;
                                        // Missing x or y become 0; a missing or non-dictionary
                                        // scale or translate entry leaves the array null.
                                        // Non-numeric strings make Convert.ToSingle throw
                                        // FormatException, which is caught for the slot below.
                                        float x = s.TryGetValue("x", out xObj) ? Convert.ToSingle(xObj) : 0.0f;
                                        object yObj;
                                        float y = s.TryGetValue("y", out yObj) ? Convert.ToSingle(yObj) : 0.0f;
                                        scale = new float[] { x, y };
                                    }
                                }
                                // Translate
                                float[] translate = null;
                                if (mat.ContainsKey("translate"))
                                {
                                    Dictionary<string, object> t = mat["translate"] as Dictionary<string, object>;
                                    if (t != null)
                                    {
                                        object xObj;
                                        float x = t.TryGetValue("x", out xObj) ? Convert.ToSingle(xObj) : 0.0f;
                                        object yObj;
                                        float y = t.TryGetValue("y", out yObj) ? Convert.ToSingle(yObj) : 0.0f;
                                        translate = new float[] { x, y };
                                    }
                                }
                                // Rotation
                                float rotation = 0.0f;
                                if (mat.TryGetValue("rot", out object rotationObj))
                                {
                                    rotation = Convert.ToSingle(rotationObj);
                                }

                                // Only the first handled slot falls back to the default texture;
                                // later slots without a texture are left out of the item.
                                if (defaultTextureUsed && texture == null) texture = ByteData.DefaultTexture();
                                if (texture != null)
                                {
                                    // Add the material
                                    Material newMaterial = new Material(slot.ID, texture, slot.BlendArea, slot.BlendMask, slot.ProjectionMask, scale, rotation, translate, color, slot.IsDecal);
                                    materials.Add(newMaterial);
                                }
                            }
                            else
                            {
                                LogService.LogError(ZString.Format("UGC Item Controller - item '{0}' has malformed material slot ID '{1}'", itemId, slot.ID));
                            }

                            // Only want to use one texture per item so we use the first valid option
                            defaultTextureUsed = false;
                        }
                        catch (FormatException exc)
                        {
                            LogService.LogError(ZString.Format("UGC Item Controller - item '{0}' has format exception in slot '{1}': {2}", itemId, slot.ID, exc.Message));
                        }
                    }

                    // Check if we are not using / didn't find some materials
                    if (matchedMaterials.Count != itemMaterials.Count)
                    {
                        foreach (string slot in itemMaterials.Keys)
                        {
                            if (!matchedMaterials.Contains(slot))
                            {
                                LogService.LogWarning(ZString.Format("UGC Item Controller - item '{0}' has unrecognised material slot ID '{1}'", itemId, slot));
                            }
                        }
                    }
                }
                else
                {
                    LogService.LogError(ZString.Format("UGC Item Controller - item '{0}' is missing materials", itemId));
                }
            }
            else
            {
                LogService.LogError(ZString.Format("UGC Item Controller - item '{0}' is missing materials", itemId));
            }

            // Only Material templates give an item; any other type yields null, which callers
            // treat as a failed extraction.
            return template.ItemType switch
            {
                DominiiItemType.Material => new UgcOutfitItem(itemId, itemName, materials, template, loadMaterialData),
                _ => null,
            };
        }

        /// <summary>
        /// Non-dictionary values are skipped, and items are extracted and stored one after another.
        /// </summary>
        public async UniTask AddAppliedItems(string avakinId, Dictionary<string, object> itemConfigs)
        {
            foreach (var item in itemConfigs)
            {
                var config = item.Value as Dictionary<string, object>;
                if (config != null)
                {
                    await AddAppliedItem(avakinId, item.Key, config);
                }
            }
        }

        /// <summary>
        /// Builds the item straight from the supplied config with no download or ownership check,
        /// and stores it against the avatar.
        /// </summary>
        private async UniTask AddAppliedItem(string avakinId, string itemId, IReadOnlyDictionary<string, object> itemConfig)
        {
            var item = await ExtractItem(itemId, itemConfig);

            if (item == null)
            {
                LogService.LogError(ZString.Format("UGC Item Controller - failed to add temporary item config '{0}' for '{1}'", itemId, avakinId));
                return;
            }
            _itemStorage.AddAppliedItem(avakinId, item);
        }

        public async UniTask AddDisposableItems(string avakinId, Dictionary<string, object> itemConfigs)
        {
            foreach (var item in itemConfigs)
            {
                var config = item.Value as Dictionary<string, object>;
                if (config != null)
                {
                    await AddDisposableItem(avakinId, item.Key, config);
                }
            }
        }

        /// <summary>
        /// Same as AddAppliedItem but stored as disposable, in storage that was built with the
        /// disposable capacity limit.
        /// </summary>
        public async UniTask AddDisposableItem(string avakinId, string itemId, IReadOnlyDictionary<string, object> itemConfig)
        {
            var item = await ExtractItem(itemId, itemConfig);

            if (item == null)
            {
                LogService.LogError(ZString.Format("UGC Item Controller - failed to add disposable item config '{0}' for '{1}'", itemId, avakinId));
                return;
            }
            _itemStorage.AddDisposableItem(avakinId, item);
        }

        /// <summary>
        /// Drops the temporary storage entries for every item ID in both the config from
        /// GetConfig(true) and the one from GetConfig(false); a null config or an empty ID is
        /// skipped.
        /// </summary>
        public void RemoveTempOutfitItems(string avakinId, Brivator.OutfitStackItem outfitStackItem)
        {
            var permItems = outfitStackItem.GetConfig(true)?.Items;
            if (permItems != null)
            {
                foreach (var item in permItems)
                {
                    if (!string.IsNullOrEmpty(item.ItemId))
                    {
                        _itemStorage.RemoveTempItem(avakinId, item.ItemId);
                    }
                }
            }
            var tempItems = outfitStackItem.GetConfig(false)?.Items;
            if (tempItems == null) return;
            foreach (var item in tempItems)
            {
                if (!string.IsNullOrEmpty(item.ItemId))
                {
                    _itemStorage.RemoveTempItem(avakinId, item.ItemId);
                }
            }
        }

        public void RemoveAllTempItems(string avakinId)
        {
            _itemStorage.RemoveAllTempItems(avakinId);
        }

        public void RemoveTempItem(string avakinId, string itemId)
        {
            _itemStorage.RemoveTempItem(avakinId, itemId);
        }
    }
}
