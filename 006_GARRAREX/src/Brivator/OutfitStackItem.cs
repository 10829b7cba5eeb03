/*
 * Holds one outfit entry: an id, a priority and separate female and male outfit configs, with
 * GetConfig choosing one by a gender flag. An entry can be built from JSON dictionaries or from
 * JWT strings whose payloads are deserialised. Static factories can also build both configs from
 * item ids (awaited, female first, then male) or from equipment items. All fields are readonly, so
 * an instance does not change after construction.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Inventory.Interfaces;

namespace Brivator
{
    public class OutfitStackItem
    {
        /// <summary>
        /// Private, so callers go through the static factories, which assemble both configs before
        /// calling it.
        /// </summary>
        private OutfitStackItem(string id, OutfitConfig femaleConfig, OutfitConfig maleConfig, int priority)
        {
            Id = id;
            Priority = priority;
            _femaleConfig = femaleConfig;
            _maleConfig = maleConfig;
        }
        
        /// <summary>
        /// A config is parsed from JSON only when its dictionary has entries. A null dictionary
        /// throws on Count.
        /// </summary>
        public OutfitStackItem(string id, Dictionary<string, object> femaleJson, Dictionary<string, object> maleJson, int priority)
        {
            Id = id;
            Priority = priority;

            if (femaleJson.Count > 0)
            {
                _femaleConfig = OutfitConfig.FromJson(femaleJson);
            }
            else
            {
                OutfitConfig.FromItems(new IEquipmentItem[0], true);
            }

            if (maleJson.Count > 0)
            {
                _maleConfig = OutfitConfig.FromJson(maleJson);
            }
            else
            {
                OutfitConfig.FromItems(new IEquipmentItem[0], false);
            }
        }

        /// <summary>
        /// Each gender is handled on its own. An empty JWT, or one whose decoded payload is empty,
        /// leaves that gender's config null, so GetConfig can return null for it.
        /// </summary>
        public OutfitStackItem(string id, string femaleJWT, string maleJWT, int priority)
        {
            Id = id;
            Priority = priority;

            if (!string.IsNullOrEmpty(femaleJWT))
            {
                string json = JWTHandler.DecodePayload(femaleJWT);
                if (!string.IsNullOrEmpty(json))
                {
                    _femaleConfig = new OutfitConfig();
                    _femaleConfig.Deserialise(json);
                }
            }

            if (!string.IsNullOrEmpty(maleJWT))
            {
                string json = JWTHandler.DecodePayload(maleJWT);
                if (!string.IsNullOrEmpty(json))
                {
                    _maleConfig = new OutfitConfig();
                    _maleConfig.Deserialise(json);
                }  
            }
        }

        /// <summary>
        /// The female config is fully awaited before the male lookup starts, so the two lookups run
        /// one after the other.
        /// </summary>
        public static async UniTask<OutfitStackItem> FromItemIds(string id, IEnumerable<string> femaleItems, IEnumerable<string> maleItems, int priority)
        {
            string localId = id;
            OutfitConfig femaleConfig = await OutfitConfig.FromItemIds(femaleItems, true);
            OutfitConfig maleConfig = await OutfitConfig.FromItemIds(maleItems, false);
            return new OutfitStackItem(localId, femaleConfig, maleConfig, priority);
        }

        /// <summary>
        /// Works like the overload above, but passes item definition dictionaries alongside the ids
        /// to OutfitConfig.FromItemIds.
        /// </summary>
        public static async UniTask<OutfitStackItem> FromItemIds(string id, IEnumerable<string> femaleItems, IEnumerable<Dictionary<string, object>> femaleItemDefs, IEnumerable<string> maleItems, IEnumerable<Dictionary<string, object>> maleItemDefs, int priority)
        {
            string localId = id;
            OutfitConfig femaleConfig = await OutfitConfig.FromItemIds(femaleItems, femaleItemDefs, true);
            OutfitConfig maleConfig = await OutfitConfig.FromItemIds(maleItems, maleItemDefs, false);
            return new OutfitStackItem(localId, femaleConfig, maleConfig, priority);
        }

        /// <summary>
        /// Synchronous counterpart for items already loaded. The flag passed is true for female and
        /// false for male, matching GetConfig.
        /// </summary>
        public static OutfitStackItem FromItems(string id, IEnumerable<IEquipmentItem> femaleItems, IEnumerable<IEquipmentItem> maleItems, int priority)
        {
            OutfitConfig femaleConfig = OutfitConfig.FromItems(femaleItems, true);
            OutfitConfig maleConfig = OutfitConfig.FromItems(maleItems, false);
            return new OutfitStackItem(id, femaleConfig, maleConfig, priority);
        }

        /// <summary>
        /// Returns the stored field as it is, with no fallback to the other gender's config.
        /// </summary>
        public OutfitConfig GetConfig(bool genderIsFemale)
        {
            return genderIsFemale ? _femaleConfig : _maleConfig;
        }

        public readonly string Id;

        private readonly OutfitConfig _femaleConfig;
        private readonly OutfitConfig _maleConfig;

        public readonly int Priority;
    }
}
