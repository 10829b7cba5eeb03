/*
 * Turns one raw item dictionary into a live config dictionary that holds the id, an optional
 * template id and a "materials" map filled with each DynamicMaterial's config. Template ids and
 * material attributes given as data paths become AttributeBindings in one list, which the owner
 * reads through GetAttributeBindings. Binding callbacks update the config and then call
 * RebuildItem. RebuildItem stays silent until AllowRebuild is called, and after that it passes the
 * item and outfit ids to the notify callback.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Homebrew.Core;
using Homebrew.Data;
using GARRAREX;
using UnityEngine;

namespace Ugc.Dynamic
{
    public class DynamicItem
    {
        public readonly string Id;
        /// <summary>
        /// Suffix counter for GetConfig(true); it is raised after each new id is issued.
        /// </summary>
        private int count;
        public bool ApplyExclusions { get; }
        public string OutfitId => _outfitId;
        private readonly List<AttributeBinding> _attributeBindings = new();
        private readonly Dictionary<string, DynamicMaterial> _materials = new();
        private readonly Dictionary<string, object> _itemConfig = new();
        private readonly string _outfitId;
        private readonly string _templateId;
        private const string TemplateAttribute = "template_id";
        private bool _allowRebuild;
        private Action<string, string> _notifyRebuild;

        public DynamicItem(IReadOnlyDictionary<string, object> item, string outfitId, Action<string, string> notifyRebuild, bool applyExclusions)
        {
            _outfitId = outfitId;
            _notifyRebuild = notifyRebuild;
            ApplyExclusions = applyExclusions;

            Id = "UNKNOWN";
            // Only a string id is taken; otherwise Id stays UNKNOWN and the config has no "id"
            // key, which GetConfig(true) reads with the indexer and so requires.
            if (item.TryGetValue("id", out var itemId) && itemId is string stringId)
            {
                Id = itemId.ToString();
                _itemConfig["id"] = Id;
            }

            // Extract optional template ID
            if (item.TryGetValue(TemplateAttribute, out var itemTemplateId))
            {
                // A template id that is a valid data path is bound and filled in later by
                // OnChange; any other string is stored as it is, and a non-string value is
                // ignored.
                if (itemTemplateId is string dataPathTemplateId)
                {
                    if (Homebrew.Core.Utils.ValidDataPath(dataPathTemplateId))
                    {
                        _attributeBindings.Add(new AttributeBinding(dataPathTemplateId, TemplateAttribute, OnChange, TemplateAttribute));
                    }
                    else
                    {
                        _itemConfig.Add(TemplateAttribute, dataPathTemplateId);
                    }
                }
            }

            var materials = new Dictionary<string, object>();
            // Added before it is filled, and each material puts in its own live config dictionary,
            // so later material changes show through this item's config without rebuilding it.
            _itemConfig.Add("materials", materials);

            if (item.TryGetValue("materials", out var rawMaterials) && rawMaterials is Dictionary<string, object> rawMaterialConfigs)
            {
                foreach (var materialPair in rawMaterialConfigs)
                {
                    var materialId = materialPair.Key;
                    if (materialPair.Value is Dictionary<string, object> rawMaterialConfig)
                    {
                        // The material appends its bindings to this item's list and calls
                        // RebuildItem, so item and material changes share the AllowRebuild gate.
                        var material = new DynamicMaterial(materialId, rawMaterialConfig, Id, _attributeBindings, RebuildItem);
                        _materials.Add(materialId, material);
                        materials.Add(materialId, material.GetConfig());
                    }
                    else
                    {
                        LogService.LogError(
                            ZString.Format("Dynamic Item '{0}' does not have any 'materials' so will not be modified", Id),
                            file: "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Ugc\\Dynamic\\DynamicItem.cs"
                        );
                    }
                }
            }
        }

        public void Destroy()
        {
            // Material callbacks are nulled and the collections cleared while _itemConfig is kept;
            // nulling _notifyRebuild makes any later RebuildItem call notify no one.
            foreach (var material in _materials.Values)
            {
                material.Destroy();
            }

            _materials.Clear();
            _attributeBindings.Clear();
            _notifyRebuild = null;
        }

        private void OnChange(DataEvent dataEvent, string avakinId, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            // A null value removes the template id, after which RebuildItem only logs an error
            // because no template is left.
            if (value == null)
            {
                switch (contextId)
                {
                    case TemplateAttribute:
                        _itemConfig.Remove(TemplateAttribute);
                        break;
                }
            }
            else
            {
                switch (contextId)
                {
                    case TemplateAttribute:
                        // Non-string values and an unchanged template id return here without a
                        // rebuild.
                        if (value is not string valueString || _itemConfig.TryGetValue(TemplateAttribute, out var lastTemplateAttribute) && lastTemplateAttribute.ToString() == valueString) return;
                        _itemConfig[TemplateAttribute] = valueString;
                        break;

                    default:
                        return;
                }
            }

            RebuildItem();
        }

        public Dictionary<string, object> GetConfig(bool newId = false)
        {
            if (newId)
            {
                // Example: Id "hat" with count 0 gives id "hat_0" and prev_id "hat", and the next
                // call gives "hat_1" with prev_id "hat_0". The same dictionary instance is
                // returned every time, so callers edit the item's own config.
                _itemConfig["prev_id"] = _itemConfig["id"];
                _itemConfig["id"] = Id + "_" + count;
                count++;
            }

            return _itemConfig;
        }

        public List<AttributeBinding> GetAttributeBindings()
        {
            return _attributeBindings;
        }

        public void AllowRebuild()
        {
            _allowRebuild = true;
        }

        private void RebuildItem()
        {
            // Changes that arrive before AllowRebuild still update the config but produce no
            // notification.
            if (!_allowRebuild) return;

            if (_itemConfig.ContainsKey(TemplateAttribute))
            {
                _notifyRebuild?.Invoke(Id, _outfitId);
            }
            else
            {
                LogService.LogError(
                    ZString.Format("Dynamic Item '{0}' attempted to build with no template variant ID", Id),
                    file: "C:\\Users\\DevUser\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\Ugc\\Dynamic\\DynamicItem.cs"
                );
            }
        }
    }
}
