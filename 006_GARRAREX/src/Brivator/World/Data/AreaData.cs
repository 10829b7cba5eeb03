/*
 * Plain data record for one area's listing. It holds ownership, display text with several override
 * variants, listing counters, access and moderation flags, media and video settings, and raw JSON
 * text for the header and layout. It has no behavior of its own: the converter registered in
 * GARRAREXConvert fills it, and callers read the public members directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Brivator.World.Json;
using Brivator.AreaSettings;
using GARRAREX.WebService;
using GARRAREX;

namespace Brivator.World.Data
{
    /// <summary>
    /// Listing record for a room, read through GARRAREXConvert with AreaDataConverter registered.
    /// </summary>
    public class AreaData
    {
        public string ownerId;
        public string title;
        public string headerJson;
        public string layoutDataJson;

        /// <summary>
        /// A separate member from layoutDataJson; nothing in this class keeps the parsed dictionary
        /// and the raw text in step.
        /// </summary>
        public Dictionary<string, object> layoutData { get; set; }
        public double rating;
        public int userCount;
        public int visits;
        public long age;
        public List<string> furnitureList;
        public string ownerName;
        public string processedOwnerName;
        public string description;
        public string descriptionOverride;
        public string descriptionOverrideLiteral;
        public string nameOverride;
        public string nameOverrideAll;
        public string nameOverrideLiteral;
        public string imageOverrideName;
        public string imageOverrideUriTemplate;
        public string welcomeMessage;
        public string snapshotUuid;
        public string areaCategory;
        public string areaSubCategory;
        public string languagePref;
        public string audioURL;
        public string audioFile;
        public string miniGameTypeIconUrl;
        public string[] additionalIconUrls;
        public int maxUsers;
        public WebServices.eAreaAccessLevel accessLevel;
        public string shopItemId;
        public ShopItem shopItem;
        public bool resetToPrivate;
        public bool accessLevelStatusPrompt;
        public bool reuploadAreaData;
        public bool ftue;
        /// <summary>
        /// A set, so a tag listed twice is stored once.
        /// </summary>
        public HashSet<string> tags;
        public string type;
        public string thumbnailOverrideUri;
        public string imageOverrideUri;
        public string scenePath;
        public int[] activeRooms;
        /// <summary>
        /// The only member with an initializer: a new instance holds -1 here, while every other
        /// member starts at its type's default.
        /// </summary>
        public int areaId = -1;

        public AreaSettings.AreaAssetDef AssetDef { get; set; }
        public int headerDataVersion;
        public string videoChannelUrl;
        public float videoMasterVolumedB;
        public bool videoIsStaticImage;
        public float videoLoopDelay;
        public bool videoUseSeatingCamera;
        /// <summary>
        /// Nullable, so an absent version can stay null instead of looking like version 0, unlike
        /// the other numeric members.
        /// </summary>
        public int? fileVersionNumber;

        public AreaData() { }
    }

}
