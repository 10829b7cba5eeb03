/*
 * Describes the earn-coins panel read from the "EarnCoinsConfig" item: top bar styling, panel
 * texts and a list of entries. Text getters fall back to fixed localisation keys when a field is
 * null or empty, and colour getters fall back to white. Each EntryConfig parses its Type string
 * into an EarnCoinsType on first use and caches it. IncludeCell gates an entry on platform flags
 * and on the state of the service behind its type, IsEntryVisible applies a second per-type check,
 * and RewardMetric maps the type to a metrics label.
 */
using System;
using System.Collections.Generic;
using Adverts;
using GARRAREX.Reward;
using GARRAREX.Reward.Wheel;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;

namespace GARRAREX.ConfigurationClasses
{
    public class EarnCoinsConfig
    {
        public class TopBarConfig
        {
            const string DefaultText = "TopBarFree";
            public string Icon;
            public string IconColor;
            public string Text;
            public string TextColor;

            /// <summary>
            /// A null or empty hex string yields Color.white; any other value goes through
            /// FromHexString.
            /// </summary>
            public Color GetIconColor => !string.IsNullOrEmpty(IconColor) ? IconColor.FromHexString() : Color.white;
            public Color GetTextColor => !string.IsNullOrEmpty(TextColor) ? TextColor.FromHexString() : Color.white;
            /// <summary>
            /// The chosen key, Text or "TopBarFree" when Text is null or empty, goes through
            /// Localisation.GetText, so the result is localised text, not the raw field.
            /// </summary>
            public string GetText => Localisation.GetText(!string.IsNullOrEmpty(Text) ? Text : DefaultText);
        }

        public class PanelConfig
        {
            /// <summary>
            /// Fallback localisation keys for the three getters below, each used only when the
            /// matching field is null or empty.
            /// </summary>
            public const string DefaultTitle = "FyberCoinsOptionsTitle";
            public const string DefaultWarning = "TapJoyWarningDesc";
            public const string DefaultFanFare = "AdvertFanFareText";

            public string Title;
            public string InfoDescription;
            public string FanFare;
            public string GetTitle => Localisation.GetText(!string.IsNullOrEmpty(Title) ? Title : DefaultTitle);
            /// <summary>
            /// InfoDescription feeds the warning text; an empty InfoDescription falls back to
            /// DefaultWarning.
            /// </summary>
            public string GetWarning => Localisation.GetText(!string.IsNullOrEmpty(InfoDescription) ? InfoDescription : DefaultWarning);
            public string GetFanFare => Localisation.GetText(!string.IsNullOrEmpty(FanFare) ? FanFare : DefaultFanFare);
        }

        public class EntryConfig
        {
            public class UrlConfig
            {
                public string EntryImage;
                public string RewardImage;
                public string Deeplink;
            }

            public class PlatformConfig
            {
                public bool IOS;
                public bool Amazon;
                public bool Android;
            }

            public bool New;
            public int Cost;
            public string Type;
            public string Title;
            public string Description;
            public string DescriptionBottom;
            /// <summary>
            /// Free-form extra settings; "PlacementType" and "Scope" are the keys read by
            /// GetPlacementType and GetRewardWheelScope.
            /// </summary>
            public Dictionary<string, object> ExtraData;
            public UrlConfig Urls;
            public PlatformConfig EnabledPlatforms;
            /// <summary>
            /// Cache for the parsed Type; None means not yet parsed or not parsable.
            /// </summary>
            private EarnCoinsManager.EarnCoinsType enumType = EarnCoinsManager.EarnCoinsType.None;

            /// <summary>
            /// Parses Type lazily. Example: Type "RewardSpinner" is parsed on the first read and
            /// later reads return the cached value. If Type is empty or does not name a member,
            /// None is returned and, because the cache stays None, parsing is tried again on every
            /// read.
            /// </summary>
            public EarnCoinsManager.EarnCoinsType EnumType
            {
                get
                {
                    if (enumType != EarnCoinsManager.EarnCoinsType.None) return enumType;
                    if (string.IsNullOrEmpty(Type)) return EarnCoinsManager.EarnCoinsType.None;
                    if (Enum.TryParse(Type, out EarnCoinsManager.EarnCoinsType typeEnum))
                        EnumType = typeEnum;
                    return enumType;
                }
                private set => enumType = value;
            }

            /// <summary>
            /// Decides whether the entry gets a cell. It returns false when the current platform is
            /// disabled or the type is None, then asks the service behind each type; types with no
            /// case return false.
            /// </summary>
            public bool IncludeCell()
            {
                if (!IsEnabled()) return false;
                if (EnumType == EarnCoinsManager.EarnCoinsType.None) return false;
                switch (EnumType)
                {
                    case EarnCoinsManager.EarnCoinsType.MysteryBox:
                    {
                        var data = MysteryBox.GetConfig();
                        return data != null && data.enabled && data.PlatformEnabled;
                    }
                    case EarnCoinsManager.EarnCoinsType.FyberOfferWall:
                        return Services.Ref.FyberHandler.Exists && global::FyberHandler.IsAvailable();
                    case EarnCoinsManager.EarnCoinsType.TapJoyOfferWall:
                        return Services.Ref.TapjoyHandler.Exists && global::TapjoyHandler.IsAvailable();
                    case EarnCoinsManager.EarnCoinsType.AyetOfferWall:
                        return Services.Ref.AyetHandler.Exists && global::AyetHandler.IsAvailable();
                    case EarnCoinsManager.EarnCoinsType.RewardSpinner:
                    {
                        // Each early return needs one condition: the RewardSpinner item exists,
                        // its earn_coins flag is set, and ExtraData holds a parsable Scope.
                        if (!Services.Configuration.GetValue("RewardSpinner", out RewardSpinner rewardSpinner)) return false;
                        if (!rewardSpinner.earn_coins) return false;
                        if (!GetRewardWheelScope(out eScope scope)) return false;
                        // A wheel config that is present or still loading counts as available, so
                        // no second request is started.
                        if (Services.RewardWheelManager.HasConfig(scope) || Services.RewardWheelManager.IsLoading(scope)) return true;
                        // With no config yet, a request is started with Setup.ProcessWebRequest
                        // attached to its completion, and the cell is included before any data
                        // arrives; a null request excludes the cell.
                        var webRequest = WebService.WebServices.RewardSpinnerConfig(scope);
                        if (webRequest == null) return false;
                        webRequest.OnFinished = Reward.Wheel.Setup.ProcessWebRequest;
                        return true;
                    }
                    case EarnCoinsManager.EarnCoinsType.MoPubVideoOffer:
                        return AdvertManager.IsAdvertAvailable();
                    case EarnCoinsManager.EarnCoinsType.AudioMobOffer:
                        return true;

                    case EarnCoinsManager.EarnCoinsType.VerifyEmail:
                        // Verification and account-link entries are included only while their
                        // challenge is not complete.
                        return ChallengeManager.IsChallengeComplete("avakin_validate_account_email") == false;
                    case EarnCoinsManager.EarnCoinsType.LinkIOS:
                        return ChallengeManager.IsChallengeComplete("avakinlife_LINK_iOS_Reward") == false;
                    case EarnCoinsManager.EarnCoinsType.LinkApple:
                    {
                        ChallengeManager.IsChallengeComplete("avakinlife_LINK_iOS_Reward");
                        return false;
                    }
                    case EarnCoinsManager.EarnCoinsType.LinkGP:
                        return ChallengeManager.IsChallengeComplete("avakinlife_LINK_GP_Reward") == false;
                    case EarnCoinsManager.EarnCoinsType.ReferralInvite:
                        return ReferralManager.IsValid;
                    case EarnCoinsManager.EarnCoinsType.Deeplink:
                        // Deeplink entries need a non-empty link that the deep-link service
                        // accepts.
                        return !string.IsNullOrEmpty(Urls.Deeplink) && Services.DeepLinkingService.IsValidDeepLink(Urls.Deeplink);
                    default:
                        return false;
                }
            }

            /// <summary>
            /// A second per-type check, separate from IncludeCell, so it does not look at platform
            /// flags. Types with no case, and a MysteryBox entry whose config is null, fall through
            /// to true.
            /// </summary>
            public bool IsEntryVisible()
            {
                switch (EnumType)
                {
                    case EarnCoinsManager.EarnCoinsType.MysteryBox:
                    {
                        var data = MysteryBox.GetConfig();
                        if (data != null) return data.NewUser.AllowAdverts();
                        break;
                    }
                    case EarnCoinsManager.EarnCoinsType.RewardSpinner:
                        // Unlike IncludeCell, which accepts a wheel config still loading,
                        // visibility needs the config to be present already.
                        return GetRewardWheelScope(out eScope scope) && Services.RewardWheelManager.HasConfig(scope);
                    case EarnCoinsManager.EarnCoinsType.MoPubVideoOffer:
                        if (Services.AdvertManager.IsInitialised == false) return false;
                        if (!AdvertManager.IsAdvertAvailable()) return false;
                        if (!Services.Configuration.GetValue("AdsAgeGate", out AdsAgeGate ageGateConfig)) return false;
                        // Visible when the age gate is off, or when the user has both been checked
                        // and passed it; a missing AdsAgeGate item hides the entry.
                        return ageGateConfig.Enabled == false || (Services.User.AdsAgeGateChecked && Services.User.AdsAgeGatePassed);
                    case EarnCoinsManager.EarnCoinsType.AudioMobOffer:
                        return Services.EarnCoinsManager.AudioMobShowReward && Services.AudioMobManager.AdRewardFillAvailable;

                    case EarnCoinsManager.EarnCoinsType.TapJoyOfferWall:
                        return Services.Ref.TapjoyHandler.Exists && Services.TapjoyHandler.IsInitialised;
                    case EarnCoinsManager.EarnCoinsType.VerifyEmail:
                        // Needs an email address that is not null or whitespace and the email
                        // challenge still incomplete.
                        return !ChallengeManager.IsChallengeComplete("avakin_validate_account_email") && !Services.User.EmailAddress.IsNullOrWhiteSpace();
                    case EarnCoinsManager.EarnCoinsType.LinkIOS:
                        // Link entries stay visible only while the matching account id is null or
                        // empty.
                        return string.IsNullOrEmpty(Services.User.iTunesID);
                    case EarnCoinsManager.EarnCoinsType.LinkApple:
                        return string.IsNullOrEmpty(Services.User.AppleID);
                    case EarnCoinsManager.EarnCoinsType.LinkGP:
                        return string.IsNullOrEmpty(Services.User.GoogleID);
                }

                return true;
            }

            public bool GetPlacementType(out string placementType)
            {
                // Set first so the out value is defined when ExtraData is null, empty or has no
                // valid "PlacementType" entry.
                placementType = string.Empty;
                return ExtraData != null && ExtraData.Count != 0 && ExtraData.GetValidEntry("PlacementType", out placementType);
            }

            public bool GetRewardWheelScope(out eScope enumScope)
            {
                enumScope = eScope.None;
                // Returns true only when all four checks pass; a Scope text that names no eScope
                // member makes Enum.TryParse fail, and the method returns false.
                return ExtraData != null && ExtraData.Count != 0 && ExtraData.GetValidEntry("Scope", out string scope) && Enum.TryParse(scope, out enumScope);
            }

            /// <summary>
            /// A null EnabledPlatforms disables the entry. On Android the Amazon flag applies to
            /// Amazon builds and the Android flag otherwise; iOS uses IOS; every other platform,
            /// editors and desktop players included, is enabled.
            /// </summary>
            private bool IsEnabled()
            {
                if (EnabledPlatforms == null) return false;
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return Hub.AmazonBuild ? EnabledPlatforms.Amazon : EnabledPlatforms.Android;
                    case RuntimePlatform.IPhonePlayer:
                        return EnabledPlatforms.IOS;
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.LinuxEditor:
                    case RuntimePlatform.WindowsEditor:
                        return true;
                    default:
                        return true;
                }
            }

            /// <summary>
            /// Types without a fixed label use the enum name, so MysteryBox gives "MysteryBox" and
            /// None gives "None".
            /// </summary>
            public string RewardMetric()
            {
                switch (EnumType)
                {
                    case EarnCoinsManager.EarnCoinsType.FyberOfferWall:
                        return "Fyber_OfferWall";
                    case EarnCoinsManager.EarnCoinsType.RewardSpinner:
                        return "Reward_Spinner";
                    case EarnCoinsManager.EarnCoinsType.MoPubVideoOffer:
                        return "MOPUB_VideoOffer";
                    case EarnCoinsManager.EarnCoinsType.AudioMobOffer:
                        return "AudioMob_Offer";

                    case EarnCoinsManager.EarnCoinsType.VerifyEmail:
                        return "LinkEmail";
                    case EarnCoinsManager.EarnCoinsType.LinkIOS:
                        return "Link_iOS";
                    case EarnCoinsManager.EarnCoinsType.LinkApple:
                        return "Link_Apple";
                    case EarnCoinsManager.EarnCoinsType.LinkGP:
                        return "Link_GP";
                    case EarnCoinsManager.EarnCoinsType.ReferralInvite:
                        return "Referral Invite";
                    default:
                        return EnumType.ToString();
                }
            }
        }

        /// <summary>
        /// Returns the configured item, or logs a warning and returns null, so callers get null
        /// when the item is absent.
        /// </summary>
        public static EarnCoinsConfig GetRestrictEntry()
        {
            if (Services.Configuration.GetValue("EarnCoinsConfig", out EarnCoinsConfig config)) return config;
            LogService.LogWarning($"Error: RestrictedEntryKeys.EarnCoins - missing restricted entry");
            return null;
        }

        public TopBarConfig TopBar;
        public PanelConfig Panel;
        public List<EntryConfig> EarnCoinData;
    }
}
