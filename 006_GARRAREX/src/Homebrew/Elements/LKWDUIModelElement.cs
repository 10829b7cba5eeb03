/*
 * Holds the settings an LKWDUIModel component displays in a Homebrew panel: a resource path, a
 * shop item, an avatar config or a bundle asset, plus placement flags. SetupElementData reads
 * these settings from the element's data. PopulateComponent keeps the component and passes it this
 * element through SetHomebrewValues, and UpdateElement repeats that step after the base update
 * once a component is kept. Data events for ResourcePath, ShopItemID, UserID and BundleAssetURL
 * update the property and call the matching setter on the kept component directly, so
 * PopulateComponent must have run before such an event arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using Homebrew.Core;
using Homebrew.Data;
using Cysharp.Text;

namespace Homebrew.Elements
{
    public class LKWDUIModelElement : AbstractHomebrewElement
    {
        /// <summary>
        /// Starts as true, so only an explicit SpawnAtOrigin entry can turn it off.
        /// </summary>
        public bool SpawnAtOrigin { get; private set; } = true;
        public string ResourcePath { get; private set; }
        public string ShopItemID { get; private set; }
        public ConfigData Config { get; private set; }
        /// <summary>
        /// Set only through a BundleAssetURL data event, because SetupElementData has no case for
        /// it.
        /// </summary>
        public string BundleAssetURL { get; private set; }
        
        public bool IgnoreRectTransform { get; private set; }

        public bool UseRendererScale { get; private set; }

        public bool UseParentRotation { get; private set; }

        /// <summary>
        /// Null until PopulateComponent runs. SetActive and the handled data events use it without
        /// a null check, so they need the component populated first.
        /// </summary>
        private LKWDUIModel _lkwduiModel = null;

        public LKWDUIModelElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData) : base(elementID, typeof(LKWDUIModel), parentID, panelRef, elementData)
        {

        }

        protected override void SetupElementData(Dictionary<string, object> elementData)
        {
            // Only keys present in the data change a property, and absent keys keep their current
            // values. If both UserID and AvakinConfig are present, the one enumerated later
            // overwrites Config.
            foreach (var kvp in elementData)
            {
                switch (kvp.Key)
                {
                    case "ResourcePath":
                        ResourcePath = elementData["ResourcePath"].ToString();
                        break;
                    case "ShopItemID":
                        ShopItemID = elementData["ShopItemID"].ToString();
                        break;
                    case "UserID":
                    {
                        string userId = elementData["UserID"].ToString();
                        // A UserID that is a data path is skipped, leaving Config unchanged. The
                        // current user's own SouqaID becomes a Self config with no ID, and any
                        // other ID becomes a User config that carries it.
                        if (!Homebrew.Core.Utils.ValidDataPath(userId))
                            Config = userId == GARRAREX.Services.User.SouqaID
                                    ? new ConfigData(ConfigData.eConfigType.Self, null)
                                    : new ConfigData(ConfigData.eConfigType.User, userId);
                        break;
                    }
                    case "AvakinConfig":
                    {
                        var configData = elementData["AvakinConfig"].ParseKeyValuePair();
                        Config = new ConfigData(configData);
                        break;
                    }
                    case "SpawnAtOrigin":
                        // Convert.ToBoolean accepts a bool or the strings "True"/"False" in any
                        // case, and throws on any other string.
                        SpawnAtOrigin = Convert.ToBoolean(elementData["SpawnAtOrigin"]);
                        break;
                    case "IgnoreRectTransform":
                        IgnoreRectTransform = Convert.ToBoolean(elementData["IgnoreRectTransform"]);
                        break;
                    case "UseRendererScale":
                        UseRendererScale = Convert.ToBoolean(elementData["UseRendererScale"]);
                        break;
                    case "UseParentRotation":
                        UseParentRotation = Convert.ToBoolean(elementData["UseParentRotation"]);
                        break;
                }
            }
        }

        public override object PopulateComponent(object componentObject)
        {
            _lkwduiModel = (LKWDUIModel)componentObject;
            _lkwduiModel.SetHomebrewValues(this);
            return _lkwduiModel;
        }

        public override void SetActive(bool active)
        {
            _lkwduiModel.gameObject.SetActive(active);
        }

        public override void UpdateElement(Dictionary<string, object> newData)
        {
            // The model re-reads this element only when it has already been populated. Before
            // that, PopulateComponent applies the values.
            base.UpdateElement(newData);

            if (_lkwduiModel != null)
                _lkwduiModel.SetHomebrewValues(this);
        }

        public override void ResetComponent(object componentObject)
        {
            // Works on the component passed in rather than the kept reference, so it does not
            // depend on PopulateComponent having run.
            LKWDUIModel modelTexture = (LKWDUIModel)componentObject;
            modelTexture.ResetComponent();
        }

        /// <summary>
        /// Only the four model attributes are handled here, and every other attribute goes to the
        /// base handler. Convert.ToString turns a null value into an empty string, and empty values
        /// are ignored for ResourcePath, ShopItemID and BundleAssetURL, so the previous value
        /// stays.
        /// </summary>
        protected override void OnDataEvent(DataEvent dataEvent, string panelID, string bucketName, string attribute, string dataPath, string contextId, object value)
        {
            bool callBase = false;
            switch (attribute)
            {
                case "ResourcePath":
                    var resourcePath = Convert.ToString(value);
                    if (!resourcePath.IsNullOrEmpty())
                    {
                        ResourcePath = resourcePath;
                        _lkwduiModel.SetResourcePath(resourcePath, true);
                    }
                    break;
                case "ShopItemID":
                    var shopItemID = Convert.ToString(value);
                    if (!shopItemID.IsNullOrEmpty())
                    {
                        ShopItemID = shopItemID;
                        _lkwduiModel.SetShopItem(shopItemID, true);
                    }
                    break;
                case "UserID":
                    var userID = Convert.ToString(value);
                    if (!string.IsNullOrEmpty(userID))
                    {
                        // Uses the same rule as setup: the current user's ID gives a Self config,
                        // and any other ID gives a User config.
                        Config = userID == User.SouqaID
                                ? new ConfigData(ConfigData.eConfigType.Self, null)
                                : new ConfigData(ConfigData.eConfigType.User, userID);
                        _lkwduiModel.SetConfig(Config, true);
                    }
                    else
                    {
                        // An empty UserID clears the Config property but does not call SetConfig,
                        // so the component keeps whatever config it last received.
                        Config = null;
                    }
                    break;
                case "BundleAssetURL":
                    var bundleAssetURL = Convert.ToString(value);
                    if (!bundleAssetURL.IsNullOrEmpty())
                    {
                        BundleAssetURL = bundleAssetURL;
                        _lkwduiModel.SetBundleAsset(bundleAssetURL);
                    }
                    break;
                default:
                    callBase = true;
                    break;
            }

            if (callBase)
            {
                base.OnDataEvent(dataEvent, panelID, bucketName, attribute, dataPath, contextId, value);
            }
        }
    }
}
