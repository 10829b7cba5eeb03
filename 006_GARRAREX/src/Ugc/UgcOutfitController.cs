/*
 * Manages the outfits one avakin wears through its AvakinController. Outfits come in two kinds:
 * standard ones, and dynamic ones whose items are DynamicItem configs rebuilt when watched data
 * changes. Each outfit id is recorded once with its type and its definition so it can be pushed
 * again later; an id already used as one kind is refused as the other. When an enabled data path
 * is supplied and InitDataWatcher has created a DataWatcher, the push waits for an attribute
 * binding whose changes call ToggleOutfit. Attached items are registered with
 * Services.UgcItemController under this avakin id, and RemoveOutfit and Destroy pop outfits, drop
 * bindings and release those items.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using static GARRAREX.Services;
using Brivator;
using UnityEngine;
using Ugc.Dynamic;

namespace Ugc
{
    public class UgcOutfitController
    {
        private readonly string _avakinId;
        private readonly AvakinController _avakinController;
        /// <summary>
        /// Stays null until InitDataWatcher runs. The methods that add bindings dereference it
        /// without a check, so a valid data path needs the watcher first.
        /// </summary>
        private DataWatcher _dataWatcher;
        public bool IsDataWatcher => _dataWatcher != null;

        /// <summary>
        /// Holds the type each outfit id was first added as. Its keys are the set Destroy pops.
        /// </summary>
        private readonly Dictionary<string, OutfitType> _outfitIds = new Dictionary<string, OutfitType>();
        /// <summary>
        /// Keyed by dynamic item id; each item records its OutfitId so RemoveDynamicItems can find
        /// the items of one outfit.
        /// </summary>
        private readonly Dictionary<string, DynamicItem> _dynamicItems = new Dictionary<string, DynamicItem>();
        /// <summary>
        /// Keeps the stack item and exclusion flag so ToggleOutfit can push the outfit again after
        /// it was popped.
        /// </summary>
        private readonly Dictionary<string, OutfitDefinition> _outfitDefinitions = new Dictionary<string, OutfitDefinition>();
        /// <summary>
        /// Holds the enabled-state binding for each outfit id. The binding's context id is the
        /// outfit id, which OnChange passes to ToggleOutfit.
        /// </summary>
        private readonly Dictionary<string, AttributeBinding> _outfitBindings = new Dictionary<string, AttributeBinding>();

        private const string EnabledAttribute = "enabled";
        private System.Action<string, bool> _notifyEnabled;

        private const string HideUnderwearAttribute = "toggle_underwear";

        /// <summary>
        /// The controller comes from Services.LifeClient and may be null. CheckReady then makes
        /// every command log an error and return.
        /// </summary>
        public UgcOutfitController(string avakinId)
        {
            _avakinId = avakinId;
            _avakinController = Services.LifeClient.GetActionController(_avakinId)?.AvakinController;
        }

        public UgcOutfitController(string avakinId, AvakinController avakinController)
        {
            _avakinId = avakinId;
            _avakinController = avakinController;
        }

        /// <summary>
        /// Temporary items are released first, then all tracked outfits are popped in one call,
        /// then dynamic items and the watcher are destroyed. A controller that is null or has no
        /// outfits skips the pop.
        /// </summary>
        public void Destroy()
        {
            Services.UgcItemController.RemoveAllTempItems(_avakinId);

            if (_avakinController != null && _outfitIds.Count > 0)
            {
                _avakinController.PopOutfits(_outfitIds.Keys);
            }

            _outfitIds.Clear();
            _outfitDefinitions.Clear();
            _outfitBindings.Clear();

            foreach (var dynamicItem in _dynamicItems.Values)
            {
                dynamicItem.Destroy();
            }
            _dynamicItems.Clear();

            _dataWatcher?.Destroy();
        }

        /// <summary>
        /// The command name is used only in the log message.
        /// </summary>
        private bool CheckReady(string command)
        {
            if (_avakinController == null)
            {
                LogService.LogError($"UGC Outfit Controller for player '{_avakinId}' does not have an 'AvakinController'. Cannot complete command '{command}'.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when a binding was created. Callers read that as "do not push now",
        /// leaving the push to the watched value.
        /// </summary>
        private bool TrackOutfitEnabled(string outfitId, string enabledDatapath)
        {
            if(!string.IsNullOrEmpty(enabledDatapath) && Homebrew.Core.Utils.ValidDataPath(enabledDatapath))
            {
                var attributeBinding = new AttributeBinding(enabledDatapath, EnabledAttribute, OnChange, outfitId);
                _dataWatcher.AddAttributeBinding(attributeBinding);
                _outfitBindings[outfitId] = attributeBinding;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only unregisters the binding from the watcher; the dictionary entry remains until
        /// TrackOutfitEnabled overwrites it or RemoveOutfit removes it.
        /// </summary>
        private void RemoveOutfitBinding(string outfitId)
        {
            if (_outfitBindings.TryGetValue(outfitId, out var attributeBinding))
            {
                _dataWatcher.RemoveAttributeBinding(attributeBinding);
            }
        }

        /// <summary>
        /// Ids are collected first because removing entries from _dynamicItems while enumerating it
        /// would throw. Each item's bindings are removed before the item is destroyed.
        /// </summary>
        private void RemoveDynamicItems(string outfitId)
        {
            var itemIds = new List<string>();
            foreach (var kvp in _dynamicItems)
            {
                if (kvp.Value.OutfitId == outfitId)
                {
                    itemIds.Add(kvp.Key);
                }
            }
            foreach (var itemId in itemIds)
            {
                var dynamicItem = _dynamicItems[itemId];
                _dataWatcher.RemoveAttributeBindings(dynamicItem.GetAttributeBindings());
                dynamicItem.Destroy();
                _dynamicItems.Remove(itemId);
            }
        }

        /// <summary>
        /// For an id seen before, the old outfit is popped and its definition replaced. pushOutfit
        /// stays true, so the new outfit is pushed at once and no new enabled binding is made. For
        /// a new id, a binding replaces the push; if the watched entry is already true, the method
        /// waits for the next avakin generation before returning.
        /// </summary>
        private async UniTask PrepareStandardOutfit(string outfitId, OutfitStackItem outfitStackItem, bool applyExclusions, string enabledDatapath)
        {
            if (!CheckReady(nameof(AddOutfit)))
            {
                return;
            }

            // Always push the outfit if we aren't tracking the enabled state data path.
            bool pushOutfit = true;

            // Built before the type check, so a refused id still allocates a definition that is
            // then discarded.
            var outfitDefinition = new OutfitDefinition(outfitStackItem, applyExclusions);

            if (_outfitIds.ContainsKey(outfitId))
            {
                var currentType =_outfitIds[outfitId];
                if(currentType != OutfitType.STANDARD)
                {
                    LogService.LogError($"UGC Outfit ID '{outfitId}' for player '{_avakinId}' has already been used as a dynamic outfit and cannot be added as a standard outfit.");
                    return;
                }

                // Pop this outfit so it can be replaced by the new outfit
                _avakinController.PopOutfit(outfitId, false).Forget();

                // Replace outfit
                _outfitDefinitions[outfitId] = outfitDefinition;
            }
            else
            {
                _outfitIds.Add(outfitId, OutfitType.STANDARD);
                _outfitDefinitions[outfitId] = outfitDefinition;

                // Track enabled when creating an outfit
                pushOutfit = !TrackOutfitEnabled(outfitId, enabledDatapath);
            }

            if(pushOutfit)
            {
                await _avakinController.PushOutfit(outfitId, outfitStackItem, true, applyExclusions);
            }
            else if(Convert.ToBoolean(_dataWatcher.GetEntry(enabledDatapath)))
            {
                // The local handler unsubscribes itself before setting the flag, so it runs only
                // once per call.
                var isFinished = false;

                _avakinController.OnAvakinGenerateCallback += CompleteOutfitLoad;
                // Completes only when the handler fires. The wait has no timeout.
                await UniTask.WaitUntil(() => isFinished);
                void CompleteOutfitLoad()
                {
                    _avakinController.OnAvakinGenerateCallback -= CompleteOutfitLoad;
                    isFinished = true;
                }
            }
        }

        /// <summary>
        /// Items are registered before the stack item is built and pushed, so UgcItemController
        /// already holds them when the outfit loads.
        /// </summary>
        public async UniTask AddOutfit(
            string outfitId, string femaleOutfitJwt, string maleOutfitJwt, int priority, Dictionary<string, object> items,
            bool applyExclusions = true, string enabledDatapath = null
        )
        {
            if (items != null)
            {
                await Services.UgcItemController.AddAppliedItems(_avakinId, items);
            }
            
            var outfitStackItem = new OutfitStackItem(outfitId, femaleOutfitJwt, maleOutfitJwt, priority);
            await PrepareStandardOutfit(outfitId, outfitStackItem, applyExclusions, enabledDatapath);
        }
        public async UniTask AddOutfit(
            string outfitId, Dictionary<string, object> femaleOutfit, Dictionary<string, object> maleOutfit, int priority, Dictionary<string, object> items,
            bool applyExclusions = true, string enabledDatapath = null
        )
        {
            if (items != null)
            {
                await Services.UgcItemController.AddAppliedItems(_avakinId, items);
            }

            var outfitStackItem = new OutfitStackItem(outfitId, femaleOutfit, maleOutfit, priority);
            await PrepareStandardOutfit(outfitId, outfitStackItem, applyExclusions, enabledDatapath);
        }

        public async UniTask AddOutfit(
            string outfitId, IEnumerable<string> femaleItems, IEnumerable<string> maleItems, int priority, Dictionary<string, object> items,
            bool applyExclusions = true, string enabledDatapath = null
        )
        {
            if(items != null)
            {
                await Services.UgcItemController.AddAppliedItems(_avakinId, items);
            }

            string passOutfitId = outfitId;
            // Item ids are turned into a stack item asynchronously before the outfit is prepared.
            var outfitStackItem = await OutfitStackItem.FromItemIds(outfitId, femaleItems, maleItems, priority);
            await PrepareStandardOutfit(passOutfitId, outfitStackItem, applyExclusions, enabledDatapath);
        }

        /// <summary>
        /// Passed to each DynamicItem as its rebuild callback. GetConfig(true) yields a config
        /// whose "id" is the new item and whose "prev_id" is the item it replaces. The new item is
        /// registered as disposable first, and only then swapped into the outfit. An item id not in
        /// _dynamicItems is ignored.
        /// </summary>
        private void RebuildDynamicItem(string itemId, string outfitId)
        {
            if (_dynamicItems.TryGetValue(itemId, out var dynamicItem))
            {
                var newDynamicItemConfig = dynamicItem.GetConfig(true);
                string newDynamicItemId = newDynamicItemConfig["id"] as string;
                Services.UgcItemController.AddDisposableItem(_avakinId, newDynamicItemId, newDynamicItemConfig)
                .ContinueWith(() =>
                {
                    string prevDynamicItemId = newDynamicItemConfig["prev_id"] as string;
                    _avakinController.ReplaceOutfitItem(outfitId, prevDynamicItemId, newDynamicItemId, true, dynamicItem.ApplyExclusions).Forget();
                });
            }
        }

        /// <summary>
        /// Each entry's key must equal the Id of the DynamicItem built from its config. A mismatch
        /// or a non-dictionary value is logged and sets isReady to false, but the remaining entries
        /// are still processed. An existing item under the same id has its bindings removed before
        /// it is replaced.
        /// </summary>
        private async UniTask<bool> PrepareDynamicItems(string outfitId, Dictionary<string, object> items, bool applyExclusions)
        {
            if (!CheckReady(nameof(AddDynamicOutfit)))
            {
                return false;
            }
            if (!IsDataWatcher)
            {
                LogService.LogError($"UGC Outfit ID '{outfitId}' for player '{_avakinId}' cannot be added as dynamic outfit without initialising Data Watcher.");
                return false;
            }

            bool isReady = true;
            var dynamicItems = new Dictionary<string, object>();
            foreach (var kvpItem in items)
            {
                string dynamicItemId = kvpItem.Key;

                if (kvpItem.Value is Dictionary<string, object> itemConfig)
                {
                    var dynamicItem = new DynamicItem(itemConfig, outfitId, RebuildDynamicItem, applyExclusions);

                    // Validate mapping matches.
                    if (dynamicItemId == dynamicItem.Id)
                    {
                        // Remove dynamic item if there is one already injected.
                        if(_dynamicItems.TryGetValue(dynamicItemId, out var existingDynamicItem))
                        {
                            _dataWatcher.RemoveAttributeBindings(existingDynamicItem.GetAttributeBindings());
                        }

                        _dynamicItems[dynamicItemId] = dynamicItem;

                        _dataWatcher.AddAttributeBindings(dynamicItem.GetAttributeBindings());

                        // Initialise the dynamic item by first generating a default config.
                        var initConfig = dynamicItem.GetConfig(false);
                        // Rebuilds are allowed only after the default config produced a string
                        // "id". An item without one stays bound but is not registered as applied.
                        if (initConfig.TryGetValue("id", out var initDynamicItemIdObj))
                        {
                            if (initDynamicItemIdObj is string initDynamicItemId)
                            {
                                dynamicItems.Add(initDynamicItemId, initConfig);
                                dynamicItem.AllowRebuild();
                            }
                        }
                    }
                    else
                    {
                        LogService.LogError($"UGC Outfit ID '{outfitId}' for player '{_avakinId}' cannot be added as dynamic item '{dynamicItemId}' does not match item config ID '{dynamicItem.Id}'.");
                        isReady = false;
                    }
                }
                else
                {
                    LogService.LogError($"UGC Outfit ID '{outfitId}' for player '{_avakinId}' cannot be added as dynamic item '{dynamicItemId}' does not have an item config.");
                    isReady = false;
                }
            }

            // Runs even when isReady is false, so valid items are registered although the caller
            // then skips the outfit.
            await Services.UgcItemController.AddAppliedItems(_avakinId, dynamicItems);
            return isReady;
        }

        /// <summary>
        /// There is no CheckReady here because PrepareDynamicItems has already checked. Unlike the
        /// standard path, a replaced outfit loses its old binding and TrackOutfitEnabled runs on
        /// every call. A tracked outfit is therefore not pushed here, and this path does not wait
        /// for generation.
        /// </summary>
        private async UniTask PrepareDynamicOutfit(string outfitId, OutfitStackItem outfitStackItem, bool applyExclusions, string enabledDatapath)
        {
            var outfitDefinition = new OutfitDefinition(outfitStackItem, applyExclusions);

            if (_outfitIds.ContainsKey(outfitId))
            {
                var currentType = _outfitIds[outfitId];
                if (currentType != OutfitType.DYNAMIC)
                {
                    LogService.LogError($"UGC Outfit ID '{outfitId}' for player '{_avakinId}' has already been used as a standard outfit and cannot be added as a dynamic outfit.");
                    return;
                }

                _avakinController.PopOutfit(outfitId, false).Forget();

                // Replace outfit
                RemoveOutfitBinding(outfitId);
            }
            else
            {
                _outfitIds.Add(outfitId, OutfitType.DYNAMIC);
            }

            _outfitDefinitions[outfitId] = outfitDefinition;

            // Track enabled when creating an outfit
            if (!TrackOutfitEnabled(outfitId, enabledDatapath))
            {
                await _avakinController.PushOutfit(outfitId, outfitStackItem, true, applyExclusions);
            }
        }

        public async UniTask AddDynamicOutfit(
            string outfitId, string femaleOutfitJwt, string maleOutfitJwt, int priority, Dictionary<string, object> items, 
            bool applyExclusions = true, string enabledDatapath = null
        )
        {
            if (!await PrepareDynamicItems(outfitId, items, applyExclusions))
            {
                return;
            }

            var outfitStackItem = new OutfitStackItem(outfitId, femaleOutfitJwt, maleOutfitJwt, priority);
            await PrepareDynamicOutfit(outfitId, outfitStackItem, applyExclusions, enabledDatapath);
        }

        public async UniTask AddDynamicOutfit(
            string outfitId, Dictionary<string, object> femaleOutfit, Dictionary<string, object> maleOutfit, int priority, Dictionary<string, object> items, 
            bool applyExclusions = true, string enabledDatapath = null
        )
        {
            if (!await PrepareDynamicItems(outfitId, items, applyExclusions))
            {
                return;
            }

            var outfitStackItem = new OutfitStackItem(outfitId, femaleOutfit, maleOutfit, priority);
            await PrepareDynamicOutfit(outfitId, outfitStackItem, applyExclusions, enabledDatapath);
        }

        public async UniTask AddDynamicOutfit(
            string outfitId, IEnumerable<string> femaleItems, IEnumerable<string> maleItems, int priority, Dictionary<string, object> items, 
            bool applyExclusions = true, string enabledDatapath = null
        )
        {
            if (!await PrepareDynamicItems(outfitId, items, applyExclusions))
            {
                return;
            }

            string passOutfitId = outfitId;
            var outfitStackItem = await OutfitStackItem.FromItemIds(outfitId, femaleItems, maleItems, priority);
            await PrepareDynamicOutfit(passOutfitId, outfitStackItem, applyExclusions, enabledDatapath);
        }

        /// <summary>
        /// Pops the outfit, releases the temporary items its stack item references, and forgets its
        /// type and definition. The enabled binding and dynamic items are cleaned up only when a
        /// watcher exists, since only then could they have been created. Unknown ids do nothing.
        /// </summary>
        public void RemoveOutfit(string outfitId)
        {
            if (CheckReady(nameof(RemoveOutfit)))
            {
                if (_outfitIds.ContainsKey(outfitId))
                {
                    _avakinController.PopOutfit(outfitId, true).Forget();

                    if (_outfitDefinitions.TryGetValue(outfitId, out var outfitDefinition))
                    {
                        Services.UgcItemController.RemoveTempOutfitItems(_avakinId, outfitDefinition.OutfitStackItem);
                    }

                    _outfitIds.Remove(outfitId);
                    _outfitDefinitions.Remove(outfitId);

                    if(IsDataWatcher)
                    {
                        if (_outfitBindings.TryGetValue(outfitId, out var outfitBinding))
                        {
                            _dataWatcher.RemoveAttributeBinding(outfitBinding);
                            _outfitBindings.Remove(outfitId);
                        }
                        RemoveDynamicItems(outfitId);
                    }
                }
            }
        }

        public void HideUnderwear(bool state)
        {
            if (!CheckReady(nameof(HideUnderwear)))
            {
                return;
            }
            _avakinController.HideUnderwear(state);
        }

        /// <summary>
        /// An empty or invalid path is ignored without logging. A valid path needs InitDataWatcher
        /// to have run.
        /// </summary>
        public void TrackUnderwearHidden(string hideUnderwearDatapath)
        {
            if(!string.IsNullOrEmpty(hideUnderwearDatapath) && Homebrew.Core.Utils.ValidDataPath(hideUnderwearDatapath))
            {
                var attributeBinding = new AttributeBinding(hideUnderwearDatapath, HideUnderwearAttribute, OnUnderwearHidden, HideUnderwearAttribute);
                _dataWatcher.AddAttributeBinding(attributeBinding);
            }
        }

        /// <summary>
        /// Only a bool value under the underwear attribute acts; any other value is ignored.
        /// </summary>
        private void OnUnderwearHidden(DataEvent dataEvent, string avakinId, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            if (attribute == HideUnderwearAttribute && value is bool toggleUnderwear)
            {
                HideUnderwear(toggleUnderwear);
            }
        }

        /// <summary>
        /// The bucket can be set only once. Calling again with the same bucket returns true, and a
        /// different bucket is logged and returns false.
        /// </summary>
        public bool InitDataWatcher(string dataBucket)
        {
            if (_dataWatcher == null)
            {
                _dataWatcher = new DataWatcher(_avakinId, dataBucket);
            }
            else if (!_dataWatcher.IsWatching(dataBucket))
            {
                LogService.LogError($"UGC Outfit Controller for player '{_avakinId}' has already been initialised with data bucket '{_dataWatcher.DataBucketName}'. Ignoring setting to '{dataBucket}'.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// contextId is the outfit id given when the binding was made. Values that are not bool are
        /// ignored.
        /// </summary>
        private void OnChange(
            DataEvent dataEvent, string avakinId, string bucketName, string attribute, string dataPath, string contextId, object value
        )
        {
            if (attribute == EnabledAttribute && value is bool isEnabled)
            {
                ToggleOutfit(contextId, isEnabled);
            }
        }

        /// <summary>
        /// Enabling pushes the stored definition again. Disabling pops the outfit whether or not a
        /// definition exists.
        /// </summary>
        private void ToggleOutfit(string outfitId, bool isEnabled)
        {
            if (isEnabled)
            {
                if (_outfitDefinitions.TryGetValue(outfitId, out var outfitDefinition))
                {
                    _avakinController.PushOutfit(outfitId, outfitDefinition.OutfitStackItem, true, outfitDefinition.ApplyExclusions).Forget();
                }
                else
                {
                    LogService.LogError($"UGC Outfit ID '{outfitId}' for player '{_avakinId}' cannot be toggle as outfit not found.");
                }
            }
            else
            {
                _avakinController.PopOutfit(outfitId, true).Forget();
            }
        }

        /// <summary>
        /// Holds what ToggleOutfit needs to push an outfit again without the original arguments.
        /// </summary>
        private struct OutfitDefinition
        {
            public readonly OutfitStackItem OutfitStackItem;
            public readonly bool ApplyExclusions;

            public OutfitDefinition(OutfitStackItem outfitStackItem, bool applyExclusions)
            {
                OutfitStackItem = outfitStackItem;
                ApplyExclusions = applyExclusions;
            }
        }
    }
}
