/*
 * Holds the listing and settings data for one area instance: owner, title, description, overrides,
 * audio, video channel, gating and moderation. It is built either from server JSON or as a default
 * apartment. JSON parsing runs CreateMultipleHeaderData over an "areas" array, and
 * CreateHeaderData reads each outer area entry, trying short keys before long ones. It then hands
 * the nested header dictionary to a private overload that fills fields, resolves the shop item,
 * derives active rooms and title, and applies gating and moderation. GatingData pairs required
 * thresholds with pass flags sent by the server, and ModerationData turns a restriction reason
 * into localised text.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Brivator;
using Cysharp.Text;
using GARRAREX.WebService;
using eAreaAccessLevel = GARRAREX.WebService.WebServices.eAreaAccessLevel;
using eAgeRestrictionTier = GARRAREX.WebService.WebServices.eAgeRestrictionTier;

/// <summary>
/// Fields are public and set directly by the factory methods. The parameterless constructor creates
/// the nested GatingData and ModerationData, so every instance built through an object initialiser
/// starts with both.
/// </summary>
public class HeaderData
{
    #region Defaults
    /// <summary>
    /// GetDefaultApartmentData uses these as maxUsers: a Public space type gets 8 and any other
    /// space type gets 6.
    /// </summary>
    public const int default_max_public_area_avakins = 8;
    public const int default_max_user_area_avakins = 6;
    #endregion Defaults
    
    #region Versioning
    public const int min_supported_header_data_version = 1;
    public const int current_header_data_version = 3;
    #endregion Versioning

    #region Variables
    /// <summary>
    /// Kept as a string. CreateHeaderData takes it from "o", or converts a numeric user_id or
    /// owner_id into text. When no area parameters are known, IsSocialSpot treats an empty value as
    /// an area with no owner.
    /// </summary>
    public string ownerId;
    public string ownerName;
    
    // Optional Overrides. Null if there is no override. Avoid direct access.
    public string descriptionOverride;
    /// <summary>
    /// Filled from "name_override" as a localisation key and then replaced by
    /// "name_override_literal" when that key is present, so the literal text wins.
    /// </summary>
    public string nameOverride;
    /// <summary>
    /// Read from "image_override" and stored as given, without localisation.
    /// </summary>
    public string imageOverrideName;

    public string welcomeMessage;
    public string snapshotUuid;

    //category can be either meta-space or an attraction
    public string category;
    public string subCategory;

    // Listing Information
    public string languagePref;
    /// <summary>
    /// Read from "AudioURL"; the local file below comes from "AudioLocalFile".
    /// </summary>
    public string audioURL;
    public string audioFile;
    public string miniGameTypeIconUrl;

    public string[] additionalIconUrls;

    /// <summary>
    /// Taken from "MaxUsers", else from "max_guests", else 0. Default apartments get the
    /// default_max constants only when the shop item has area parameters.
    /// </summary>
    public int maxUsers;

    //scene name if its a native area, but if its an upload then the UID will also be in the scene name
    public string scenePath;

    /// <summary>
    /// Room indices. When the header has no "active_rooms" entry, they are copied from the shop
    /// item's area parameters; with no shop item found, this is an empty array.
    /// </summary>
    public int [] activeRooms;
    
    /// <summary>
    /// Comes from the outer "id" entry, with 0 when missing.
    /// </summary>
    public int areaInstanceId;

    /// <summary>
    /// Read from "v", falling back to "visits".
    /// </summary>
    public int visits;

    /// <summary>
    /// Mapped from the outer status string by StringToAccessLevel, which turns unknown values into
    /// Private.
    /// </summary>
    public eAreaAccessLevel accessLevel;

    public ShopItem shopItem;

    /// <summary>
    /// Read from the outer "reset_to_private" entry, default false.
    /// </summary>
    public bool resetToPrivate;

    public bool accessLevelPrompt;

    /// <summary>
    /// Set true when the header lacked "active_rooms" but a shop item was found.
    /// </summary>
    public bool reuploadAreaData;

    /// <summary>
    /// Read from "trigger_singular_enter".
    /// </summary>
    public string triggerSingularEnter;

    public string processedOwnerName;

    public int headerDataVersion;
    
    public bool ftue;

    /// <summary>
    /// Sets built in this class use OrdinalIgnoreCase. The field stays null when the header has no
    /// "tags", which ContainsTag allows for.
    /// </summary>
    public HashSet<string> tags;

    public string type = string.Empty;

    public string thumbnailOverrideUri = string.Empty;

    public string imageOverrideUri = string.Empty;

    // ---- Video channel info
    public string videoChannelUrl;

    /// <summary>
    /// Gain in decibels. A parsed header missing the key gets 0, while GetDefaultApartmentData sets
    /// -6.
    /// </summary>
    public float videoMasterVolumedB;

    public bool videoIsStaticImage;

    public float videoLoopDelay;

    public bool videoUseSeatingCamera;

    public string nameOverrideAll;

    /// <summary>
    /// Holds the raw "name_override_literal" text. When present, the same value also replaces
    /// nameOverride during parsing.
    /// </summary>
    public string nameOverrideLiteral;

    public string imageOverrideTemplate;

    /// <summary>
    /// Private, so callers reach it through Gating or MinAgeRestriction; MinAgeRestriction creates
    /// it first if it is null.
    /// </summary>
    private GatingData gating;


    public int? fileVersionNumber;
    #endregion Variables

    /// <summary>
    /// Creates the gating and moderation objects so the factory methods can call their setters
    /// without null checks.
    /// </summary>
    public HeaderData()
    {
        gating = new GatingData();
        Moderation = new ModerationData();
    }


    /// <summary>
    /// Creates a copy of the HeaderData object
    /// </summary>
    /// <param name="copy">The HeaderData object to copy</param>
    public HeaderData(HeaderData copy)
    {
        // Arrays and the tags set are references, so the copy shares them with the source:
        // changing an element of activeRooms or adding a tag affects both objects.
        activeRooms = copy.activeRooms;

        audioFile = copy.audioFile;
        audioURL = copy.audioURL;

        category = copy.category;

        // Copies the backing fields directly so the Title and Description fallbacks are not run
        // here. This means a missing title is not filled from shopItem during copying.
        m_Description = copy.m_Description;

        descriptionOverride = copy.descriptionOverride;

        areaInstanceId = copy.areaInstanceId;
        
        imageOverrideName = copy.imageOverrideName;

        languagePref = copy.languagePref;

        maxUsers = copy.maxUsers;

        miniGameTypeIconUrl = copy.miniGameTypeIconUrl;
        
        additionalIconUrls = copy.additionalIconUrls;
        
        nameOverride = copy.nameOverride;

        resetToPrivate = copy.resetToPrivate;

        reuploadAreaData = copy.reuploadAreaData;

        ftue = copy.ftue;

        tags = copy.tags;

        type = copy.type;
        
        thumbnailOverrideUri = copy.thumbnailOverrideUri;

        imageOverrideUri = copy.imageOverrideUri;

        scenePath = copy.scenePath;

        shopItem = copy.shopItem;


        snapshotUuid = copy.snapshotUuid;

        ownerId = copy.ownerId;

        accessLevel = copy.accessLevel;

        accessLevelPrompt = copy.accessLevelPrompt;

        triggerSingularEnter = copy.triggerSingularEnter;

        subCategory = copy.subCategory;

        m_title = copy.m_title;

        ownerName = copy.ownerName;

        headerDataVersion = copy.headerDataVersion;

        visits = copy.visits;

        welcomeMessage = copy.welcomeMessage;
        
        // VideoChannel Properties
        videoChannelUrl = copy.videoChannelUrl;
        videoMasterVolumedB = copy.videoMasterVolumedB;
        videoIsStaticImage = copy.videoIsStaticImage;
        videoLoopDelay = copy.videoLoopDelay;
        videoUseSeatingCamera = copy.videoUseSeatingCamera;

        fileVersionNumber = copy.fileVersionNumber;

        SortingIndex = copy.SortingIndex;

        AudioAdvertsEnabled = copy.AudioAdvertsEnabled;

        // The same ModerationData instance is shared, so a reason set later through either header
        // shows on both.
        Moderation = copy.Moderation;

        // This constructor does not chain to the parameterless one, so gating starts null. Setting
        // MinAgeRestriction creates a fresh GatingData holding only the age tier, with level and
        // subscription thresholds and all pass flags at their defaults. When the source's gating
        // is null, the copy's Gating stays null until MinAgeRestriction is read or written.
        if (copy.Gating != null)
        {
            MinAgeRestriction = copy.MinAgeRestriction;
        }
    }

    /// <summary>
    /// Returns the field as it is, so it can be null on a copy whose source had null gating.
    /// </summary>
    public GatingData Gating
    {
        get { return gating; }
    }

    /// <summary>
    /// Delegates to GatingData, creating one first if needed. Setting the tier through here leaves
    /// the age pass flag alone, whereas SetMinAgeRestrictionTier clears it.
    /// </summary>
    public eAgeRestrictionTier MinAgeRestriction
    {
        get
        {
            if (gating == null) gating = new GatingData();
            return gating.MinAgeRestriction;
        }
        set
        {
            if (gating == null) gating = new GatingData();
            gating.MinAgeRestriction = value;
        }
    }

    // GatingData encapsulates subscription and age related area gating
    public class GatingData
    {
        /// <summary>
        /// Each threshold is nullable but starts at its no-gating value, and no setter here assigns
        /// null. As a result, the null checks in CanPassGating hold and the outcome rests on the
        /// pass flags.
        /// </summary>
        private int? minimumLevel = 0;
        public int MinimumLevel { get { return minimumLevel ?? 0; } }
        /// <summary>
        /// True only for a positive level. SetMinimumLevel(0) leaves this false but still clears
        /// the level pass flag.
        /// </summary>
        public bool HasLevelGating { get { return minimumLevel != null && minimumLevel > 0; } }

        private eSubscriptionTier? minimumSubscriptionTier = eSubscriptionTier.None;
        public eSubscriptionTier MinimumSubscriptionTier { get { return minimumSubscriptionTier ?? eSubscriptionTier.None; } }
        /// <summary>
        /// True only when a tier other than None is stored.
        /// </summary>
        public bool HasSubscriptionGating { get { return (minimumSubscriptionTier != null && minimumSubscriptionTier != eSubscriptionTier.None); } }

        private eAgeRestrictionTier? minAgeRestriction = eAgeRestrictionTier.Everyone;
        public eAgeRestrictionTier MinAgeRestriction
        {
            get { return minAgeRestriction ?? eAgeRestrictionTier.Everyone; }
            set { minAgeRestriction = value; }
        }

        public bool HasAgeGating
        {
            get
            {
                // Relies on enum order: any tier whose underlying value is above Everyone counts
                // as age-gated.
                return minAgeRestriction != null && minAgeRestriction > eAgeRestrictionTier.Everyone;
            }
        }

        /// <summary>
        /// All three start true so an area with no gating passes. Each SetMin call resets its flag
        /// to false until the matching pass setter supplies the server's verdict.
        /// </summary>
        private bool passMinSubscriptionTierGating = true;
        private bool passMinLevelGating = true;
        private bool passAgeRestriction = true;

        /// <summary>
        /// Call this before SetPassMinSubscriptionTierGating, because it resets the subscription
        /// pass flag to false.
        /// </summary>
        public void SetMinSubscriptionTier(eSubscriptionTier minSubscriptionTier)
        {
            minimumSubscriptionTier = minSubscriptionTier;
            passMinSubscriptionTierGating = false;
        }

        public void SetMinimumLevel(int targetMinimumLevel)
        {
            minimumLevel = targetMinimumLevel;
            passMinLevelGating = false;
        }

        public void SetMinAgeRestrictionTier(eAgeRestrictionTier minAgeRestrictedTier)
        {
            minAgeRestriction = minAgeRestrictedTier;
            passAgeRestriction = false;
        }

        public void SetPassMinSubscriptionTierGating(bool pass)
        {
            passMinSubscriptionTierGating = pass;
        }

        /// <summary>
        /// Sets the level pass flag, the counterpart of SetMinimumLevel.
        /// </summary>
        public void SetMinLevelGating(bool pass)
        {
            passMinLevelGating = pass;
        }

        public void SetPassAgeRestriction(bool pass)
        {
            passAgeRestriction = pass;
        }

        /// <summary>
        /// Fails as soon as any pass flag is false. Example: after SetMinimumLevel(10) with no
        /// later SetMinLevelGating(true), this returns false even when the subscription and age
        /// flags are true. With no setter called at all, it returns true.
        /// </summary>
        public bool CanPassGating()
        {
            // If we have subscriptionTier gating but fail to pass it then we fail overall
            if (minimumSubscriptionTier != null && !passMinSubscriptionTierGating) return false;

            // If we have userLevel gating but fail to pass it then we fail overall
            if (minimumLevel != null && !passMinLevelGating) return false;

            // If we have age restriction gating but fail to pass it then we fail overall
            if (minAgeRestriction != null && !passAgeRestriction) return false;

            // Default case is allowed
            return true;
        }
    }

    /// <summary>
    /// The custom title of the header
    /// </summary>
    private string m_title;
    /// <summary>
    /// Both getter and setter replace a missing title with the localised apartment default,
    /// substituting the shop item's name for &lt;area_name&gt;. The getter stores that result in
    /// m_title, so a later shopItem change does not update a default that is already cached.
    /// shopItem must be set whenever m_title is empty.
    /// </summary>
    public string Title
    {
        get
        {
            if (string.IsNullOrEmpty(m_title))
            {
                m_title = LocalisationKeys.ApartmentDefaultTitle.LocaliseWithReplacement("<area_name>", shopItem.Name);
            }
            return m_title;
        }
        set
        {
            if(string.IsNullOrEmpty(value))
            {
                m_title = LocalisationKeys.ApartmentDefaultTitle.LocaliseWithReplacement("<area_name>", shopItem.Name);
            }
            else
            {
                m_title = value;
            }
        }
    }

    /// <summary>
    /// The custom description of the header
    /// </summary>
    private string m_Description;
    /// <summary>
    /// Localised once on first access and reused afterwards, so it holds the language active at
    /// that moment.
    /// </summary>
    private static Lazy<string> default_description = new Lazy<string>(
        () => LocalisationKeys.ComeAndJoin.Localise()
        );

    /// <summary>
    /// Defaults to the largest int, which is also the value when "sorting_index" is absent, so any
    /// explicit index is smaller.
    /// </summary>
    public int SortingIndex = int.MaxValue;

    /// <summary>
    /// Default true, also the value used when "audio_adverts" is absent.
    /// </summary>
    public bool AudioAdvertsEnabled = true;

    /// <summary>
    /// Stores null instead of the default text so that only real custom descriptions are kept.
    /// Example: setting "" or the localised come-and-join text leaves m_Description null and the
    /// getter returns the default; setting "Party tonight" stores and returns it.
    /// </summary>
    public string Description
    {
        get
        {
            return !string.IsNullOrEmpty(m_Description)
                   ? m_Description
                   : default_description.Value;
        }
        set
        {
            // If the value is null, empty or default - remove it (for backwards compatibility).
            if (string.IsNullOrEmpty(value) || string.CompareOrdinal(default_description.Value, value) == 0)
            {
                m_Description = null;
                return;
            }
            m_Description = value;
        }
    }

    #region Readonly Access
    /// <summary>
    /// Checks the override first, then the shop item name, then falls back to an empty string. No
    /// localisation happens here, because nameOverride is translated when parsed.
    /// </summary>
    public string SocialSpotName
    {
        get
        {
            return string.IsNullOrEmpty(nameOverride) ? (shopItem == null ? string.Empty : shopItem.Name) : nameOverride;
        }
    }

    /// <summary>
    /// Same order as SocialSpotName: override, then the shop item description, then an empty
    /// string.
    /// </summary>
    public string SocialSpotDescription
    {
        get
        {
            return string.IsNullOrEmpty(descriptionOverride) ? (shopItem == null ? string.Empty : shopItem.Description) : descriptionOverride;
        }
    }
    #endregion Readonly Access

    /// <summary>
    /// Assigned in the constructors and, when an argument is given, by GetDefaultApartmentData.
    /// </summary>
    public ModerationData Moderation { get; private set; }

    /// <summary>
    /// Returns null without a shop item, and owner must be non-null because its id and location are
    /// read. Builds a private, unvisited apartment header with empty strings instead of nulls for
    /// text fields, an empty case-insensitive tag set, and the default title and description.
    /// </summary>
    public static HeaderData GetDefaultApartmentData(ShopItem shopItem, int areaId, Person owner, ModerationData moderationData = null)
    {
        if (shopItem == null)
        {
            return null;
        }

        var headerData = new HeaderData
            {
                shopItem = shopItem,
                ownerId = owner.SouqaID,
                areaInstanceId = areaId,
                m_title = LocalisationKeys.ApartmentDefaultTitle.LocaliseWithReplacement("<area_name>", shopItem.Name),
                scenePath = shopItem.AreaParams?.AreaPath,
                m_Description = LocalisationKeys.ComeAndJoin.Localise(),
                welcomeMessage = "",
                snapshotUuid = "",
                category = "",
                subCategory = "",
                languagePref = owner.Location,
                audioURL = "",
                audioFile = "",
                accessLevel = eAreaAccessLevel.Private,
                visits = 0,
                resetToPrivate = false,
                accessLevelPrompt = false,
                triggerSingularEnter = "",
                reuploadAreaData = false,
                ftue = false,
                tags = new HashSet<string>(StringComparer.OrdinalIgnoreCase),
                type = string.Empty,
                thumbnailOverrideUri = string.Empty,
                imageOverrideUri = string.Empty
            };

        // Without area parameters, activeRooms stays null and maxUsers stays 0.
        if (shopItem.AreaParams != null)
        {
            // Copies the rooms into a new array so that edits to the header's rooms do not change
            // the shop item's collection.
            headerData.activeRooms = new int[shopItem.AreaParams.ActiveRooms.Count];
            shopItem.AreaParams.ActiveRooms.CopyTo(headerData.activeRooms, 0);

            switch (shopItem.AreaParams.SpaceType)
            {
                case AreaData.Types.eSpaceType.Public:
                    headerData.maxUsers = default_max_public_area_avakins;
                    break;
                default:
                    headerData.maxUsers = default_max_user_area_avakins;
                    break;
            }
        }

        // Initialise template VideoChannel properties 
        headerData.videoChannelUrl = "";
        headerData.videoMasterVolumedB = -6.0f;
        headerData.videoIsStaticImage = false;
        headerData.videoLoopDelay = 0.0f;

        // Otherwise keeps the empty ModerationData from the constructor, which reports no
        // restriction.
        if (moderationData != null)
            headerData.Moderation = moderationData;

        return headerData;
    }

    /// <summary>
    /// Returns an empty list when "areas" cannot be read. Otherwise it builds one header per entry
    /// through CreateHeaderData, keeping the array's order.
    /// </summary>
    public static List<HeaderData> CreateMultipleHeaderData(Dictionary<string, object> rawJsonHeader)
    {
        if (!rawJsonHeader.GetValidEntry("areas", out Dictionary<string, object>[] areas))
        {
            return new List<HeaderData>();
        }

        var headerDatas = new List<HeaderData>(areas.Length);

        for (var i = 0; i < areas.Length; i++)
        {
            headerDatas.Add(CreateHeaderData(areas[i]));    
        }

        return headerDatas;
    }

    #region Creation
    
    /// <summary>
    /// Reads the outer area entry, trying each compact key before its long name: "h"/"header",
    /// "t"/"status" (default "private"), "n"/"name" and "v"/"visits". For the owner it reads "o",
    /// or else a numeric "user_id" or "owner_id". The restriction reason "rr" and
    /// "reset_to_private" each have a single key, and everything is passed to the private overload.
    /// </summary>
    public static HeaderData CreateHeaderData(Dictionary<string, object> areaJson)
    {
        areaJson.GetValidEntry("id", out int instanceId, 0);

        if (!areaJson.GetValidEntry("h", out Dictionary<string, object> headerJson))
        {
            areaJson.GetValidEntry("header", out headerJson);
        }

        if (!areaJson.GetValidEntry("t", out string accessLevel, "private"))
        {
            areaJson.GetValidEntry("status", out accessLevel, "private");
        }

        if (!areaJson.GetValidEntry("n", out string title, string.Empty))
        {
            areaJson.GetValidEntry("name", out title, string.Empty);
        }
            
        if (!areaJson.GetValidEntry("v", out int howManyTimesHasThisDownloaded))
        {
            areaJson.GetValidEntry("visits", out howManyTimesHasThisDownloaded);
        }

        if (!areaJson.GetValidEntry("o", out string ownerId))
        {
            // Numeric ids are turned into strings so ownerId has one type whichever key supplied
            // it. user_id is checked before owner_id.
            if (areaJson.GetValidEntry("user_id", out int userIdValue, 0))
            {
                ownerId = userIdValue.ToString();
            }
            else if (areaJson.GetValidEntry("owner_id", out userIdValue, 0))
            {
                ownerId = userIdValue.ToString();
            }
        }

        areaJson.GetValidEntry("reset_to_private", out bool resetToPrivate, false);
        areaJson.GetValidEntry("rr", out string restrictedReason, null);

        return CreateHeaderData(ownerId, instanceId, headerJson, accessLevel, title, howManyTimesHasThisDownloaded, resetToPrivate, restrictedReason);
    }    
    
    /// <summary>
    /// Fills fields from the nested header dictionary, and some steps depend on earlier ones.
    /// scenePath is read before the shop item lookup by area path, and the shop item is resolved
    /// before active rooms and the title fall back to it.
    /// </summary>
    private static HeaderData CreateHeaderData(string ownerId, int areaId, Dictionary<string, object> headerJson, string accessLevel, string title, int numVisits, bool resetToPrivate, string restrictedReason)
    {
        var areaHeaderData = new HeaderData {visits = numVisits, areaInstanceId = areaId, resetToPrivate = resetToPrivate};

        // The value is a localisation key, and the field stores its translated text.
        if (headerJson.GetValidEntry("name_override", out string tempNameOverride))
        {
            areaHeaderData.nameOverride = Localisation.GetText(tempNameOverride);
        }

        headerJson.GetValidEntry("image_override", out areaHeaderData.imageOverrideName);

        if (headerJson.GetValidEntry("description_override", out string tempDescriptionOverride))
        {
            areaHeaderData.descriptionOverride = Localisation.GetText(tempDescriptionOverride);
        }

        // A literal override, when present, replaces the translated value from name_override; the
        // description literal below works the same way.
        if(headerJson.GetValidEntry("name_override_literal", out string sampleOverride))
        {
            areaHeaderData.nameOverride = sampleOverride;
        }

        if(headerJson.GetValidEntry("description_override_literal", out sampleOverride))
        {
            areaHeaderData.descriptionOverride = sampleOverride;
        }
        
        // An empty value becomes the come-and-join default, which the Description setter then
        // stores as null, so the getter keeps returning the default.
        if (headerJson.GetValidEntry("Description", out string tempDescriptionValue))
        {
            areaHeaderData.Description = (string.IsNullOrEmpty(tempDescriptionValue))
                ? LocalisationKeys.ComeAndJoin.Localise()
                : tempDescriptionValue;
        }

        headerJson.GetValidEntry("WelcomeMessage", out areaHeaderData.welcomeMessage);
        headerJson.GetValidEntry("SnapshotUUID", out areaHeaderData.snapshotUuid);
        headerJson.GetValidEntry("SpaceCategory", out areaHeaderData.category);
        headerJson.GetValidEntry("SpaceSubCategory", out areaHeaderData.subCategory);
        headerJson.GetValidEntry("LanguagePref", out areaHeaderData.languagePref);
        headerJson.GetValidEntry("AudioURL", out areaHeaderData.audioURL);
        headerJson.GetValidEntry("AudioLocalFile", out areaHeaderData.audioFile);
        headerJson.GetValidEntry("IconURL", out areaHeaderData.miniGameTypeIconUrl);
        headerJson.GetValidEntry("AdditionalIconUrls", out areaHeaderData.additionalIconUrls);
        headerJson.GetValidEntry("StatusPrompted", out areaHeaderData.accessLevelPrompt, false);
        headerJson.GetValidEntry("trigger_singular_enter", out areaHeaderData.triggerSingularEnter);

        headerJson.GetValidEntry("owner_name", out areaHeaderData.ownerName);
        areaHeaderData.processedOwnerName = null;

        // Prefers "MaxUsers" and reads "max_guests" only when that is absent; 0 is the value when
        // neither is present.
        if(!headerJson.GetValidEntry("MaxUsers", out areaHeaderData.maxUsers, 0))
        {
	        headerJson.GetValidEntry("max_guests", out areaHeaderData.maxUsers, 0);
        }

        headerJson.GetValidEntry("scene", out areaHeaderData.scenePath);
        
        headerJson.GetValidEntry("version", out areaHeaderData.headerDataVersion);

        headerJson.GetValidEntry("FTUE", out areaHeaderData.ftue, false);

        // Case-insensitive, so entries differing only in case collapse into one. Without "tags",
        // the field stays null.
        if(headerJson.GetValidEntry("tags", out string[] tags))
        {
            areaHeaderData.tags = new HashSet<string>(tags, StringComparer.OrdinalIgnoreCase);
        }

        headerJson.GetValidEntry("type", out areaHeaderData.type);

        headerJson.GetValidEntry("thumbnail_override_uri", out areaHeaderData.thumbnailOverrideUri);

        headerJson.GetValidEntry("file_version_number", out areaHeaderData.fileVersionNumber);

        headerJson.GetValidEntry("sorting_index", out areaHeaderData.SortingIndex, int.MaxValue);

        headerJson.GetValidEntry("audio_adverts", out areaHeaderData.AudioAdvertsEnabled, true);

        // Example: "Public" maps to Public, and an unknown string maps to Private after an error
        // is logged.
        areaHeaderData.accessLevel = StringToAccessLevel(accessLevel);

        areaHeaderData.ownerId = ownerId;

        // Pair the area with its shop item early, by id if given, otherwise by area path
        if (headerJson.GetValidEntry("shop_item_id", out string areaHeaderDataShopItemId))
        {
            // When the id does not resolve, shopItem stays null and only a log line is written;
            // the header is still built and returned here.
            areaHeaderData.shopItem = Services.Shop.GetItemSync(areaHeaderDataShopItemId);
            if (areaHeaderData.shopItem == null)
            {
                LogService.Log($"Apartment by the bundle name: '{areaHeaderData.scenePath}' will be skipped, as no item with \"shop_item_id\": '{areaHeaderDataShopItemId}' has been found");
            }
        }
        else
        {
            // Without an id, the lookup uses scenePath, read earlier from "scene".
            areaHeaderData.shopItem = Services.Shop.GetItemByAreaPathSync(areaHeaderData.scenePath);
        }
        
        // Example: with no "active_rooms" key and a shop item whose area lists rooms 0 and 2,
        // activeRooms becomes [0, 2] and reuploadAreaData becomes true. With no shop item,
        // activeRooms is an empty array and no reupload is flagged.
        if (!headerJson.GetValidEntry("active_rooms", out areaHeaderData.activeRooms))
        {
            if (areaHeaderData.shopItem != null)
            {
                if (areaHeaderData.shopItem.AreaParams != null)
                {
                    areaHeaderData.activeRooms = new int[areaHeaderData.shopItem.AreaParams.ActiveRooms.Count];
                    areaHeaderData.shopItem.AreaParams.ActiveRooms.CopyTo(areaHeaderData.activeRooms, 0);
                }

                // Don't have active rooms have to reupload them
                areaHeaderData.reuploadAreaData = true;
            }
            else
            {
                areaHeaderData.activeRooms = new int[0];
            }
        }

        // A blank name with a known shop item gets the localised default. Otherwise the raw name
        // goes straight into m_title, bypassing the setter, which needs a shop item to build its
        // default.
        if (string.IsNullOrEmpty(title) && areaHeaderData.shopItem != null)
        {
            areaHeaderData.Title = LocalisationKeys.ApartmentDefaultTitle.LocaliseWithReplacement("<area_name>", areaHeaderData.shopItem.Name);
        }
        else
        {
            areaHeaderData.m_title = title;
        }

        #region Video channel values

        // Channel Url
        headerJson.GetValidEntry("VideoChannelURL", out areaHeaderData.videoChannelUrl);
        if (!string.IsNullOrEmpty(areaHeaderData.videoChannelUrl))
        {
            // Check and update the video url
            if (areaHeaderData.videoChannelUrl.StartsWith("http://cdn.example/"))
            {
                areaHeaderData.videoChannelUrl = areaHeaderData.videoChannelUrl.Replace("http://cdn.example/", "cdn://");
            }

            // Use the cdn
            if (areaHeaderData.videoChannelUrl.StartsWith("cdn://"))
            {
                areaHeaderData.videoChannelUrl = Globals.EvaluateCDNUrl(areaHeaderData.videoChannelUrl);
            }
        }

        // Master Volume
        headerJson.GetValidEntry("VideoMasterVolumedB", out areaHeaderData.videoMasterVolumedB, 0.0f);

        // Is Static Image
        headerJson.GetValidEntry("VideoIsStaticImage", out areaHeaderData.videoIsStaticImage, false);

        // Loop Delay
        headerJson.GetValidEntry("VideoLoopDelay", out areaHeaderData.videoLoopDelay, 0.0f);

        // Use Seating Camera
        headerJson.GetValidEntry("VideoUseSeatingCamera", out areaHeaderData.videoUseSeatingCamera, false);
        #endregion Video channel values

        headerJson.GetValidEntry("name_override_all", out areaHeaderData.nameOverrideAll);
        headerJson.GetValidEntry("name_override_literal", out areaHeaderData.nameOverrideLiteral);
        headerJson.GetValidEntry("image_override_uri_template", out areaHeaderData.imageOverrideTemplate);
        headerJson.GetValidEntry("image_override_uri", out areaHeaderData.imageOverrideUri);


        // Each gating block is optional and is applied only when its "level" exists. The threshold
        // is set first, which resets its pass flag, and then "pass" (default false) sets the flag
        // again. So a level with no "pass" value makes CanPassGating return false.
        if (headerJson.GetValidEntry("gating", out Dictionary<string, object> gatingJson))
        {
            if (gatingJson.GetValidEntry("min_subscription", out Dictionary<string, object> subscriptionGatingJson))
            {
                if (subscriptionGatingJson.GetValidEntry("level", out int minimumSubscriptionTier))
                {
                    areaHeaderData.gating.SetMinSubscriptionTier((eSubscriptionTier)minimumSubscriptionTier);

                    subscriptionGatingJson.GetValidEntry("pass", out bool passSubscriptionGating, false);
                    areaHeaderData.gating.SetPassMinSubscriptionTierGating(passSubscriptionGating);
                }
            }

            if (gatingJson.GetValidEntry("min_level", out Dictionary<string, object> minLevelGatingJson))
            {
                if (minLevelGatingJson.GetValidEntry("level", out int minimumLevel))
                {
                    areaHeaderData.gating.SetMinimumLevel(minimumLevel);

                    minLevelGatingJson.GetValidEntry("pass", out bool passSubscriptionGating, false);
                    areaHeaderData.Gating.SetMinLevelGating(passSubscriptionGating);
                }
            }

            if (gatingJson.GetValidEntry("age_restriction", out Dictionary<string, object> ageRestrictionGatingJson))
            {
                if (ageRestrictionGatingJson.GetValidEntry("level", out string minimumAgeRestrictionValue))
                {
                    // Parsed by name, ignoring case, so "Everyone" and "everyone" both match. A
                    // value that cannot be parsed is logged and treated as Everyone with the pass
                    // flag set, so it does not block entry.
                    if (!Enum.TryParse(minimumAgeRestrictionValue, true, out eAgeRestrictionTier minAgeRestrictionTier))
                    {
                        LogService.LogError(ZString.Format("Could not parse minimum age restriction level. Level: {0}", minimumAgeRestrictionValue));
                        areaHeaderData.gating.SetMinAgeRestrictionTier(eAgeRestrictionTier.Everyone);
                        areaHeaderData.Gating.SetPassAgeRestriction(true);
                    }
                    else
                    {
                        areaHeaderData.gating.SetMinAgeRestrictionTier(minAgeRestrictionTier);

                        ageRestrictionGatingJson.GetValidEntry("pass", out bool passAgeRestriction, false);
                        areaHeaderData.Gating.SetPassAgeRestriction(passAgeRestriction);
                    }
                }
            }

        }

        // A missing or empty "rr" leaves the area unrestricted, because SetRestrictedReason
        // ignores empty reasons.
        areaHeaderData.Moderation.SetRestrictedReason(restrictedReason);

        return areaHeaderData;
    }
    
    /// <summary>
    /// Holds one restriction reason, and IsRestricted is true once a non-empty reason is set. The
    /// two text methods return empty text when there is no reason and fixed default texts for the
    /// reason "moderated". For any other reason they look up a per-reason key that falls back to
    /// the default.
    /// </summary>
    public class ModerationData
    {
        private const string LocaToolTipKey = "LockApartment_ToolTip_{0}";
        private const string LocaDescriptionKey = "LockApartment_Description_{0}";
        private const string DefaultReason = "moderated";

        public bool IsRestricted { get { return !string.IsNullOrEmpty(RestrictedReason); } }

        private string RestrictedReason { get; set; }

        /// <summary>
        /// Ignores null or empty input, so a reason that has been set cannot be cleared through
        /// this method.
        /// </summary>
        public void SetRestrictedReason(string reason)
        {
            if (!string.IsNullOrEmpty(reason))
            {
                RestrictedReason = reason;
            }
        }

        public string ToolTipLocalisation()
        {
            if (string.IsNullOrEmpty(RestrictedReason))
                return string.Empty;

            if (RestrictedReason == DefaultReason)
                return LocalisationKeys.LockApartmentToolTipDefault.Localise();

            // Example: the reason "spam" looks up "LockApartment_ToolTip_spam" and uses the
            // default tooltip if that key has no localisation.
            return GetLocalisation(ZString.Format(LocaToolTipKey, RestrictedReason), LocalisationKeys.LockApartmentToolTipDefault);
        }

        public string DescriptionLocalisation()
        {
            if (string.IsNullOrEmpty(RestrictedReason))
                return string.Empty;

            if (RestrictedReason == DefaultReason)
                return LocalisationKeys.LockApartmentMessageDefault.Localise();

            var key = ZString.Format(LocaDescriptionKey, RestrictedReason);
            return GetLocalisation(key, LocalisationKeys.LockApartmentMessageDefault);
        }

        /// <summary>
        /// Checks that the key is localised before fetching its text, so an unknown reason shows
        /// the given default message.
        /// </summary>
        private static string GetLocalisation(string key, LocalisationKey defaultKey)
        {
            if (!Localisation.IsKeyLocalised(key))
                return defaultKey.Localise();

            return Localisation.GetText(key);
        }
    }

    #region Helpers
    /// <summary>
    /// Matching ignores case through ToLower. Example: "Friends_Only" becomes Friends_Only, while
    /// an unknown value such as "hidden" is logged in both spellings and mapped to Private.
    /// </summary>
    public static eAreaAccessLevel StringToAccessLevel(string accessLevel)
    {
        switch (accessLevel.ToLower())
        {
            case "private":
                return eAreaAccessLevel.Private;
            case "public":
                return eAreaAccessLevel.Public;
            case "friends_only":
                return eAreaAccessLevel.Friends_Only;
            default:
                LogService.LogError(ZString.Format("ACCESS LEVEL ERROR FROM HeaderData (default to private) WITH: {0}/{1}", accessLevel, accessLevel.ToLower()));
                return eAreaAccessLevel.Private;
        }
    }

    /// <summary>
    /// Returns false when tags is null. Case handling follows the set's comparer, which ignores
    /// case for sets created in this class.
    /// </summary>
    public bool ContainsTag(string tag)
    {
        return (tags != null) && tags.Contains(tag);
    }

    /// <summary>
    /// With area parameters, this is true only for the Public space type; without them, the area
    /// counts as a social spot when it has no owner id. Example: a header whose shop item was not
    /// found and whose ownerId is empty returns true.
    /// </summary>
    public bool IsSocialSpot()
    {
        if (shopItem != null && shopItem.AreaParams != null)
        {
            return shopItem.AreaParams.SpaceType == AreaData.Types.eSpaceType.Public;
        }
        else
        {
            return string.IsNullOrEmpty(ownerId);
        }
    }
    #endregion Helpers

    #endregion Creation
}
