/*
 * Reads area records from JSON into the Brivator World AreaData model by sending each JSON
 * property name to a static read handler, found through lookup tables that are built once and
 * shared by all instances. The top-level table accepts both long keys and one- or two-letter keys
 * for the same fields. It routes "header" and "h" to a second table of header handlers.
 * BeforeReadJson ensures non-null data and scratch objects, and each handler writes its field
 * straight into AreaData, except the asset payload, which is kept raw in TempData; AfterReadJson
 * then builds AssetDef from that payload or from the scene path, using header values such as the
 * scene path and file version number.
 */
using GARRAREX.WebService;
using Brivator.AreaSettings;
using System.Collections.Generic;
using Newtonsoft.Json;
using Brivator.World.Data;

namespace Brivator.World.Json
{
    // The protobuf AreaData of the global namespace would otherwise be found first.
    using AreaData = Brivator.World.Data.AreaData;

    public partial class AreaDataConverter : JumpTableJsonConverter<AreaData, AreaDataConverter.TempData>
    {
        /// <summary>
        /// Scratch state for a single read, holding values that can only be interpreted once other
        /// properties are known.
        /// </summary>
        public class TempData
        {
            /// <summary>
            /// Raw "asset" object; it stays null unless that key was read, and that decides which
            /// AreaAssetDef factory AfterReadJson calls.
            /// </summary>
            public Dictionary<string, object> areaDefJson;
        }

        /// <summary>
        /// Static, so it is built lazily once and then shared by every converter instance; its
        /// values are either ReadDelegate handlers or, for the header keys, the header dictionary
        /// itself.
        /// </summary>
        private static Dictionary<string, object> areaDataJumpTable;
        /// <summary>
        /// Handlers for properties nested in the header object; both the "header" and "h" entries
        /// of areaDataJumpTable hold a reference to this same dictionary.
        /// </summary>
        private static Dictionary<string, object> headerDataJumpTable;


        /// <summary>
        /// Builds the tables on first access, so the returned table is populated no matter which
        /// instance asks first.
        /// </summary>
        protected override Dictionary<string, object> JumpTable
        {
            get
            {
                InitAreaDataJumpTable();
                return areaDataJumpTable;
            }
        }

        /// <summary>
        /// Returns true, so Json.NET treats this converter as able to write AreaData as well as
        /// read it.
        /// </summary>
        public override bool CanWrite
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Lazily builds the top-level table once; later calls find it non-null and return without
        /// rebuilding.
        /// </summary>
        private static void InitAreaDataJumpTable()
        {
            if (areaDataJumpTable == null)
            {
                // The header table must exist before the area table is built, because "header" and
                // "h" store a reference to it; building it afterwards would leave both entries
                // null.
                InitHeaderDataJumpTable();

                // Several keys share a handler, e.g. "name" and "n" both reach ReadTitle and
                // "data" and "d" both reach ReadLayoutData; if a payload carries both forms, the
                // one read later overwrites the field. "asset" has no short form, and "ra", "uc"
                // and "id" have no long form.
                areaDataJumpTable = new Dictionary<string, object> {
                    { "data", new ReadDelegate(ReadLayoutData) },
                    { "header", headerDataJumpTable },
                    { "name", new ReadDelegate(ReadTitle) },
                    { "status", new ReadDelegate(ReadAccessLevel) },
                    { "visits", new ReadDelegate(ReadVisits) },
                    { "user_id", new ReadDelegate(ReadOwnerId) },
                    { "asset", new ReadDelegate(ReadAsset) },
                    { "d", new ReadDelegate(ReadLayoutData) },
                    { "h", headerDataJumpTable },
                    { "n", new ReadDelegate(ReadTitle) },
                    { "o", new ReadDelegate(ReadOwnerId) },
                    { "ra", new ReadDelegate(ReadAreaRating) },
                    { "t", new ReadDelegate(ReadAccessLevel) },
                    { "uc", new ReadDelegate(ReadUserCount) },
                    { "v", new ReadDelegate(ReadVisits) },
                    { "id", new ReadDelegate(ReadAreaId) },
                };
            }
        }

        private static void InitHeaderDataJumpTable()
        {
            if (headerDataJumpTable == null)
            {
                // Default Dictionary keys are case-sensitive, so names must match exactly as
                // listed. "AudioLocalFile" and "AudioFile" both fill audioFile, and "max_guests"
                // and "MaxUsers" both fill maxUsers.
                headerDataJumpTable = new Dictionary<string, object> {
                    { "active_rooms", new ReadDelegate(ReadHeaderActiveRooms) },
                    { "AdditionalIconUrls", new ReadDelegate(ReadHeaderAdditionalIconUrls) },
                    { "AudioLocalFile", new ReadDelegate(ReadHeaderAudioFile) },
                    { "AudioFile", new ReadDelegate(ReadHeaderAudioFile) },
                    { "AudioURL", new ReadDelegate(ReadHeaderAudioUrl) },
                    { "Description", new ReadDelegate(ReadHeaderDescription) },
                    { "description_override", new ReadDelegate(ReadHeaderDescriptionOverride) },
                    { "description_override_literal", new ReadDelegate(ReadHeaderDescriptionOverrideLiteral) },
                    { "FTUE", new ReadDelegate(ReadHeaderFtue) },
                    { "IconURL", new ReadDelegate(ReadHeaderIconUrl) },
                    { "image_override_uri", new ReadDelegate(ReadHeaderImageOverrideUri) },
                    { "image_override_uri_template", new ReadDelegate(ReadImageOverrideUriTemplate) },
                    { "LanguagePref", new ReadDelegate(ReadHeaderLanguagePref) },
                    { "max_guests", new ReadDelegate(ReadHeaderMaxUsers) },
                    { "MaxUsers", new ReadDelegate(ReadHeaderMaxUsers) },
                    { "name_override", new ReadDelegate(ReadHeaderNameOverride) },
                    { "name_override_all", new ReadDelegate(ReadNameOverrideAll) },
                    { "name_override_literal", new ReadDelegate(ReadHeaderNameOverrideLiteral) },
                    { "owner_name", new ReadDelegate(ReadHeaderOwnerName) },
                    { "scene", new ReadDelegate(ReadHeaderScene) },
                    { "shop_item_id", new ReadDelegate(ReadHeaderShopItemId) },
                    { "SnapshotUUID", new ReadDelegate(ReadHeaderSnapshopUuid) },
                    { "SpaceCategory", new ReadDelegate(ReadHeaderSpaceCategory) },
                    { "SpaceSubCategory", new ReadDelegate(ReadHeaderSpaceSubCategory) },
                    { "StatusPrompted", new ReadDelegate(ReadHeaderStatusPrompted) },
                    { "tags", new ReadDelegate(ReadHeaderTags) },
                    { "thumbnail_override_uri", new ReadDelegate(ReadHeaderThumbnailOverrideUri) },
                    { "type", new ReadDelegate(ReadHeaderType) },
                    { "version", new ReadDelegate(ReadHeaderVersion) },
                    { "VideoChannelURL", new ReadDelegate(ReadHeaderVideoChannelUrl) },
                    { "VideoIsStaticImage", new ReadDelegate(ReadHeaderVideoIsStaticImage) },
                    { "VideoLoopDelay", new ReadDelegate(ReadHeaderVideoLoopDelay) },
                    { "VideoMasterVolumedB", new ReadDelegate(ReadHeaderVideoMasterVoulmedB) },
                    { "VideoUseSeatingCamera", new ReadDelegate(ReadHeaderVideoUseSeatingCamera) },
                    { "welcomeMessage", new ReadDelegate(ReadHeaderWelcomeMessage) },
                    { "file_version_number", new ReadDelegate(ReadHeaderFileVersionNumber) },
                };
            }
        }

        /// <summary>
        /// Keeps any instance passed in, so its existing fields are filled in place rather than
        /// replaced; fresh objects are created only when null, which lets every handler assign
        /// fields without null checks.
        /// </summary>
        protected override void BeforeReadJson(ref AreaData data, ref TempData temp)
        {
            data = data != null ? data : new AreaData();
            temp = temp != null ? temp : new TempData();
        }

        /// <summary>
        /// Runs once properties are read, so scenePath and fileVersionNumber hold whatever the
        /// header supplied, or the AreaData defaults when the header is absent or lacks them.
        /// </summary>
        protected override void AfterReadJson(ref AreaData data, ref TempData temp)
        {
            // With a stored "asset" object the definition is parsed from that JSON; otherwise it
            // is derived from the scene path and file version alone, e.g. a payload with only a
            // header "scene" takes the FromScenePath branch.
            if (temp.areaDefJson != null)
                data.AssetDef = AreaAssetDef.FromJSON(data.scenePath, temp.areaDefJson, data.fileVersionNumber);
            else
                data.AssetDef = AreaAssetDef.FromScenePath(data.scenePath, data.fileVersionNumber);
        }

        private static void ReadTitle(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // Title may be null
            string title = serializer.Deserialize<string>(reader);
            // An empty string and a JSON null both end up as null, so consumers need to test only
            // one case.
            data.title = string.IsNullOrEmpty(title) ? null : title;
        }
        private static void ReadLayoutData(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // Kept as an untyped dictionary; no structure is checked here.
            data.layoutData = serializer.Deserialize<Dictionary<string, object>>(reader);
        }
        /// <summary>
        /// Maps the status text to an access level without regard to case, e.g. "PUBLIC" gives
        /// Public, "Friends_Only" gives Friends_Only, and null, "" or "unlisted" give Private.
        /// </summary>
        private static void ReadAccessLevel(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            string accessLevel = serializer.Deserialize<string>(reader);
            // Null or empty input becomes the empty string, so ToLower is never called on null and
            // the switch falls through to Private.
            string lowerAccessLevel = string.IsNullOrEmpty(accessLevel) ? string.Empty : accessLevel.ToLower();
            switch (lowerAccessLevel)
            {
                case "public":
                    data.accessLevel = WebServices.eAreaAccessLevel.Public;
                    break;
                case "friends_only":
                    data.accessLevel = WebServices.eAreaAccessLevel.Friends_Only;
                    break;
                // Any value other than the two known ones, including a missing or empty status, is
                // treated as Private.
                default:
                    data.accessLevel = WebServices.eAreaAccessLevel.Private;
                    break;
            }
        }
        private static void ReadVisits(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // Stored as an int; the same conversion is used for "visits" and "v".
            data.visits = serializer.Deserialize<int>(reader);
        }
        private static void ReadOwnerId(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var ownerId = serializer.Deserialize<string>(reader);
            data.ownerId = string.IsNullOrEmpty(ownerId) ? null : ownerId;
        }
        private static void ReadAreaRating(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // The rating is read as a double, so fractional values such as 4.5 are kept.
            data.rating = serializer.Deserialize<double>(reader);
        }
        private static void ReadUserCount(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.userCount = serializer.Deserialize<int>(reader);
        }
        private static void ReadAsset(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // We'll populate this after we've read some header data that's required to interpret this payload.
            // For now, just grab the raw JSON.
            temp.areaDefJson = serializer.Deserialize<Dictionary<string, object>>(reader);
        }
        /// <summary>
        /// Read from "id" only, as an int.
        /// </summary>
        private static void ReadAreaId(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.areaId = serializer.Deserialize<int>(reader);
        }
        private static void ReadHeaderActiveRooms(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // Room numbers are stored as the array given, in payload order.
            data.activeRooms = serializer.Deserialize<int[]>(reader);
        }
        private static void ReadHeaderAdditionalIconUrls(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.additionalIconUrls = serializer.Deserialize<string[]>(reader);
        }
        /// <summary>
        /// Shared by "AudioLocalFile" and "AudioFile"; when both appear, the later key's value is
        /// kept.
        /// </summary>
        private static void ReadHeaderAudioFile(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var audioFilePath = serializer.Deserialize<string>(reader);
            data.audioFile = string.IsNullOrEmpty(audioFilePath) ? null : audioFilePath;
        }
        private static void ReadHeaderAudioUrl(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var audioUrl = serializer.Deserialize<string>(reader);
            data.audioURL = string.IsNullOrEmpty(audioUrl) ? null : audioUrl;
        }
        private static void ReadHeaderDescription(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var description = serializer.Deserialize<string>(reader);
            data.description = string.IsNullOrEmpty(description) ? null : description;
        }
        private static void ReadHeaderDescriptionOverride(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var description = serializer.Deserialize<string>(reader);
            data.descriptionOverride = string.IsNullOrEmpty(description) ? null : description;
        }
        private static void ReadHeaderDescriptionOverrideLiteral(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var description = serializer.Deserialize<string>(reader);
            data.descriptionOverride = string.IsNullOrEmpty(description) ? null : description;
        }
        private static void ReadHeaderFtue(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.ftue = serializer.Deserialize<bool>(reader);
        }
        /// <summary>
        /// "IconURL" is stored in miniGameTypeIconUrl, with empty text normalised to null.
        /// </summary>
        private static void ReadHeaderIconUrl(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var iconUrl = serializer.Deserialize<string>(reader);
            data.miniGameTypeIconUrl = string.IsNullOrEmpty(iconUrl) ? null : iconUrl;
        }
        private static void ReadHeaderImageOverrideUri(JsonReader reader, JsonSerializer serializer, string propertyName,
            ref AreaData data, ref TempData temp)
        {
            var imageOverrideUri = serializer.Deserialize<string>(reader);
            data.imageOverrideUri = string.IsNullOrEmpty(imageOverrideUri) ? null : imageOverrideUri;
        }
        private static void ReadImageOverrideUriTemplate(JsonReader reader, JsonSerializer serializer, string propertyName,
            ref AreaData data, ref TempData temp)
        {
            var imageOverrideUri = serializer.Deserialize<string>(reader);
            data.imageOverrideUriTemplate = string.IsNullOrEmpty(imageOverrideUri) ? null : imageOverrideUri;
        }
        private static void ReadHeaderLanguagePref(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var languagePref = serializer.Deserialize<string>(reader);
            data.languagePref = string.IsNullOrEmpty(languagePref) ? null : languagePref;
        }
        /// <summary>
        /// Shared by "max_guests" and "MaxUsers"; the later key read decides maxUsers.
        /// </summary>
        private static void ReadHeaderMaxUsers(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.maxUsers = serializer.Deserialize<int>(reader);
        }
        private static void ReadHeaderNameOverride(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var nameOverride = serializer.Deserialize<string>(reader);
            data.nameOverride = string.IsNullOrEmpty(nameOverride) ? null : nameOverride;
        }
        private static void ReadNameOverrideAll(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var nameOverrideAll = serializer.Deserialize<string>(reader);
            data.nameOverrideAll = string.IsNullOrEmpty(nameOverrideAll) ? null : nameOverrideAll;
        }
        private static void ReadHeaderNameOverrideLiteral(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var nameOverrideLiteral = serializer.Deserialize<string>(reader);
            data.nameOverrideLiteral = string.IsNullOrEmpty(nameOverrideLiteral) ? null : nameOverrideLiteral;
        }
        private static void ReadHeaderOwnerName(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var ownerName = serializer.Deserialize<string>(reader);
            data.ownerName = string.IsNullOrEmpty(ownerName) ? null : ownerName;
        }
        /// <summary>
        /// scenePath is one of the inputs AfterReadJson passes to AreaAssetDef, so an empty or
        /// missing scene reaches it as null.
        /// </summary>
        private static void ReadHeaderScene(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var scenePath = serializer.Deserialize<string>(reader);
            data.scenePath = string.IsNullOrEmpty(scenePath) ? null : scenePath;
        }
        private static void ReadHeaderShopItemId(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var shopItemId = serializer.Deserialize<string>(reader);
            data.shopItemId = string.IsNullOrEmpty(shopItemId) ? null : shopItemId;
        }
        /// <summary>
        /// The snapshot identifier is kept as text and not parsed into a UUID type.
        /// </summary>
        private static void ReadHeaderSnapshopUuid(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var uuid = serializer.Deserialize<string>(reader);
            data.snapshotUuid = string.IsNullOrEmpty(uuid) ? null : uuid;
        }
        private static void ReadHeaderSpaceCategory(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var spaceCategory = serializer.Deserialize<string>(reader);
            data.areaCategory = string.IsNullOrEmpty(spaceCategory) ? null : spaceCategory;
        }
        private static void ReadHeaderSpaceSubCategory(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var spaceSubCategory = serializer.Deserialize<string>(reader);
            data.areaSubCategory = string.IsNullOrEmpty(spaceSubCategory) ? null : spaceSubCategory;
        }
        /// <summary>
        /// "StatusPrompted" fills accessLevelStatusPrompt and does not touch accessLevel itself.
        /// </summary>
        private static void ReadHeaderStatusPrompted(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.accessLevelStatusPrompt = serializer.Deserialize<bool>(reader);
        }
        /// <summary>
        /// A HashSet drops repeated tags, e.g. ["a","a","b"] is stored as two entries, and their
        /// original order is not kept.
        /// </summary>
        private static void ReadHeaderTags(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.tags = serializer.Deserialize<HashSet<string>>(reader);
        }
        private static void ReadHeaderThumbnailOverrideUri(JsonReader reader, JsonSerializer serializer, string propertyName,
            ref AreaData data, ref TempData temp)
        {
            var thumbnailOverrideUri = serializer.Deserialize<string>(reader);
            data.thumbnailOverrideUri = string.IsNullOrEmpty(thumbnailOverrideUri) ? null : thumbnailOverrideUri;
        }
        private static void ReadHeaderType(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var type = serializer.Deserialize<string>(reader);
            data.type = string.IsNullOrEmpty(type) ? null : type;
        }
        /// <summary>
        /// "version" fills headerDataVersion, which is separate from fileVersionNumber, the value
        /// AfterReadJson uses.
        /// </summary>
        private static void ReadHeaderVersion(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.headerDataVersion = serializer.Deserialize<int>(reader);
        }
        private static void ReadHeaderVideoChannelUrl(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var channelUrl = serializer.Deserialize<string>(reader);
            data.videoChannelUrl = string.IsNullOrEmpty(channelUrl) ? null : channelUrl;
        }
        private static void ReadHeaderVideoIsStaticImage(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.videoIsStaticImage = serializer.Deserialize<bool>(reader);
        }
        private static void ReadHeaderVideoLoopDelay(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // Read as a float, so a fractional delay such as 1.5 is preserved.
            data.videoLoopDelay = serializer.Deserialize<float>(reader);
        }
        private static void ReadHeaderVideoMasterVoulmedB(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            // Read as a float, so negative and fractional decibel values are kept as given.
            data.videoMasterVolumedB = serializer.Deserialize<float>(reader);
        }
        private static void ReadHeaderVideoUseSeatingCamera(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.videoUseSeatingCamera = serializer.Deserialize<bool>(reader);
        }
        private static void ReadHeaderWelcomeMessage(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            var message = serializer.Deserialize<string>(reader);
            data.welcomeMessage = string.IsNullOrEmpty(message) ? null : message;
        }
        /// <summary>
        /// fileVersionNumber is passed to whichever AreaAssetDef factory AfterReadJson chooses.
        /// </summary>
        private static void ReadHeaderFileVersionNumber(JsonReader reader, JsonSerializer serializer, string propertyName, ref AreaData data, ref TempData temp)
        {
            data.fileVersionNumber = serializer.Deserialize<int>(reader);
        }
    }
}
