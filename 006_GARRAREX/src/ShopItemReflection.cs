/*
 * Builds the protobuf reflection descriptor for the shop-item message family once and exposes it
 * through a static read-only property. The static constructor decodes an embedded Base64 blob into
 * serialized descriptor bytes. It then hands those bytes, the descriptor it depends on from
 * ColorSettingsReflection, and a tree of generated CLR type infos to
 * FileDescriptor.FromGeneratedCode, and caches the result. The type info tree binds each message
 * class and its parser to its property names, nested enums and nested message types. Because the
 * work sits in a static constructor, the CLR runs it at most once, on first use, before any caller
 * can read Descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
/// <summary>
/// Holds no instance state; its only job is to build and cache the file descriptor that the
/// generated message classes use for reflection.
/// </summary>
public static class ShopItemReflection {

  #region Descriptor
  /// <summary>
  /// Returns the cached descriptor and never rebuilds it. If the static constructor threw, every
  /// access here throws TypeInitializationException instead.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned only by the static constructor, so it stays the same object for the life of the
  /// AppDomain.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Reading ColorSettingsReflection.Descriptor inside this constructor forces that class to
  /// initialise first, so the dependency descriptor exists before this file's descriptor is built
  /// and can resolve cross-file type references.
  /// </summary>
  static ShopItemReflection() {
    // The concatenated chunks form one Base64 string, and the decoded bytes are a serialized file
    // descriptor. The chunks must stay byte-exact and in order: a malformed string makes
    // FromBase64String throw a FormatException, and a valid but altered one produces a descriptor
    // that no longer matches the classes registered below.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg5TaG9wSXRlbS5wcm90bxoTQ29sb3JTZXR0aW5ncy5wcm90byKbCgoIU2hv",
          "cEl0ZW0SCgoCSUQYASABKAkSDwoHQnJhbmRJRBglIAEoCRIlCghDb3N0VHlw",
          "ZRgCIAEoDjITLlNob3BJdGVtLmVDb3N0VHlwZRIMCgRDb3N0GAMgASgFEg0K",
          "BUxldmVsGAQgASgFEhMKC0ZpbGVWZXJzaW9uGAUgASgFEgwKBE5hbWUYBiAB",
          "KAkSEwoLRGVzY3JpcHRpb24YByABKAkSEgoKUHJvZHVjdFVSTBgIIAEoCRIV",
          "CglCcmFuZFRhZ3MYCSADKAVCAhgBEgwKBFRhZ3MYCiADKAUSFAoMSXRlbUV4",
          "Y2x1ZGVzGAsgASgFEhUKDUJ1bmRsZUZvcm1hdHMYJyABKA0SGwoTQXNzZXRC",
          "dW5kbGVNYW5pZmVzdBgpIAEoBRIWCg5CdW5kbGVDb250ZW50cxgMIAEoCRIT",
          "CgtCdW5kbGVJdGVtcxgNIAMoCRISCgpCdW5kbGVOYW1lGA4gASgJEhIKCkJ1",
          "bmRsZVBhdGgYDyABKAUSFwoPQnVuZGxlRXh0ZW5zaW9uGBAgASgFEhEKCUJ1",
          "aWxkSXRlbRgRIAEoCBIRCglCdWlsZFRpbWUYEiABKAUSCwoDTmV3GBMgASgI",
          "Eg4KBkhpZGRlbhgUIAEoCBIPCgdFeGNsdWRlGBUgASgIEhQKDEhhc1RodW1i",
          "bmFpbBgWIAEoCBIMCgRUeXBlGBcgASgFEhAKCENhdGVnb3J5GBggASgFEhMK",
          "C1N1YmNhdGVnb3J5GBkgASgFEhMKC1JlbGVhc2VEYXRlGCggASgFEikKDEF2",
          "YWlsYWJpbGl0eRgqIAEoCzITLkF2YWlsYWJpbGl0eVBhcmFtcxIdCgVSdWxl",
          "cxgkIAMoCzIOLkFjdGlvblJ1bGVTZXQSDgoGSW1hZ2VzGBogAygJEicKD0Z1",
          "cm5pdHVyZVBhcmFtcxgbIAEoCzIOLkZ1cm5pdHVyZURhdGESIQoMUGV0a2lu",
          "UGFyYW1zGBwgASgLMgsuUGV0a2luRGF0YRIdCgpBcmVhUGFyYW1zGB0gASgL",
          "MgkuQXJlYURhdGESJwoPQW5pbWF0aW9uUGFyYW1zGB4gASgLMg4uQW5pbWF0",
          "aW9uRGF0YRIjCgtDb2xvclBhcmFtcxgfIAEoCzIOLkNvbG9yU2V0dGluZ3MS",
          "JQoKVGF0dG9vRGF0YRggIAEoCzIRLkF2YXRhclRhdHRvb0RhdGESJwoOQXZh",
          "dGFySXRlbURhdGEYISABKAsyDy5BdmF0YXJJdGVtRGF0YRIhCg1CYWRnZUl0",
          "ZW1EYXRhGCYgASgLMgouQmFkZ2VEYXRhEhMKC0dvbGVtT2JqZWN0GCIgASgI",
          "EioKDFJlcXVpcmVtZW50cxgjIAEoCzIULkZlYXR1cmVSZXF1aXJlbWVudHMS",
          "FAoMU3Vic2NyaXB0aW9uGCsgASgIEgsKA1ZJUBgsIAEoCBIXCg9EaXNhbGxv",
          "d0dpZnRpbmcYLSABKAgSEAoIRGVlcExpbmsYLiABKAkSDwoHQ2xhc3NpYxgv",
          "IAEoCBIaChJSZVJlbGVhc2VUaW1lc3RhbXAYMCABKAUSFgoOVklQRWFybHlB",
          "Y2Nlc3MYMSABKAgSDwoHUHJvbW90ZRgyIAEoCBIYChBEaXNhbGxvd1B1cmNo",
          "YXNlGDMgASgIEhQKDEhpZGRlblJlYXNvbhg0IAEoCSI2CgllQ29zdFR5cGUS",
          "CAoERlJFRRAAEgkKBUNPSU5TEAESCAoER0VNUxACEgoKBkNST1dOUxADIkIK",
          "EkF2YWlsYWJpbGl0eVBhcmFtcxIWCg5TdGFydFRpbWVzdGFtcBgBIAEoBRIU",
          "CgxFbmRUaW1lc3RhbXAYAiABKAUiJAoPQnJhbmRUYWdzUGFyYW1zEhEKCUJy",
          "YW5kVGFncxgBIAMoBSIaCgpUYWdzUGFyYW1zEgwKBFRhZ3MYASADKAUiKAoR",
          "QnVuZGxlSXRlbXNQYXJhbXMSEwoLQnVuZGxlSXRlbXMYASADKAkiHgoMSW1h",
          "Z2VzUGFyYW1zEg4KBkltYWdlcxgBIAMoCSIsCgtSdWxlc1BhcmFtcxIdCgVS",
          "dWxlcxgBIAMoCzIOLkFjdGlvblJ1bGVTZXQiaQoNQWN0aW9uUnVsZVNldBIm",
          "CgZBY3Rpb24YASABKA4yFi5BY3Rpb25SdWxlU2V0LmVBY3Rpb24SDQoFUnVs",
          "ZXMYAiADKAUiIQoHZUFjdGlvbhIWChJBVkFUQVJfSU5URVJBQ1RJT04QACIu",
          "ChJTaG9wSXRlbUNvbGxlY3Rpb24SGAoFSXRlbXMYASADKAsyCS5TaG9wSXRl",
          "bSIyCg5GZWF0dXJlVmVyc2lvbhIPCgdGZWF0dXJlGAEgASgJEg8KB1ZlcnNp",
          "b24YAiABKAUiOAoTRmVhdHVyZVJlcXVpcmVtZW50cxIhCghGZWF0dXJlcxgB",
          "IAMoCzIPLkZlYXR1cmVWZXJzaW9uIsECCg1GdXJuaXR1cmVEYXRhEhEKCVRy",
          "aWFuZ2xlcxgBIAEoBRItCglDb2xsaWRlcnMYAiADKAsyGi5GdXJuaXR1cmVE",
          "YXRhLkJvdW5kaW5nQm94EhIKClN1cmZhY2VPYmoYAyABKAgSEAoIV2FsbEl0",
          "ZW0YBCABKAgSEQoJRmxvb3JJdGVtGAUgASgIGioKB1ZlY3RvcjMSCQoBWBgB",
          "IAEoAhIJCgFZGAIgASgCEgkKAVoYAyABKAIaiAEKC0JvdW5kaW5nQm94EiYK",
          "BkNlbnRlchgBIAEoCzIWLkZ1cm5pdHVyZURhdGEuVmVjdG9yMxIkCgRTaXpl",
          "GAIgASgLMhYuRnVybml0dXJlRGF0YS5WZWN0b3IzEisKC0V1bGVyQW5nbGVz",
          "GAMgASgLMhYuRnVybml0dXJlRGF0YS5WZWN0b3Iz",
          "IvsBCgpQZXRraW5EYXRhEg4KBlBldGtpbhgBIAEoCRIoCglBdHRlbnRpb24Y",
          "AiABKAsyFS5QZXRraW5EYXRhLkF0dHJpYnV0ZRIoCglBZmZlY3Rpb24YAyAB",
          "KAsyFS5QZXRraW5EYXRhLkF0dHJpYnV0ZRIlCgZIdW5nZXIYBCABKAsyFS5Q",
          "ZXRraW5EYXRhLkF0dHJpYnV0ZRIlCgZUaGlyc3QYBSABKAsyFS5QZXRraW5E",
          "YXRhLkF0dHJpYnV0ZRo7CglBdHRyaWJ1dGUSDQoFUmVnZW4YASABKAUSDQoF",
          "RGVnZW4YAiABKAUSEAoIQ29vbERvd24YAyABKAUifgoIQXJlYURhdGESJwoJ",
          "U3BhY2VUeXBlGAEgASgOMhQuQXJlYURhdGEuZVNwYWNlVHlwZRITCgtBY3Rp",
          "dmVSb29tcxgDIAMoBRIQCghGZWF0dXJlcxgEIAMoCSIiCgplU3BhY2VUeXBl",
          "EggKBFVTRVIQABIKCgZQVUJMSUMQASI3Cg1BbmltYXRpb25EYXRhEiYKDkFu",
          "aW1hdGlvbkl0ZW1zGAEgAygLMg4uQW5pbWF0aW9uSXRlbSIdCg1BbmltYXRp",
          "b25JdGVtEgwKBE5hbWUYASABKAkiWQoOQXZhdGFySXRlbURhdGESEAoIVXNl",
          "V2lkdGgYASABKAgSEQoJVXNlSGVpZ2h0GAIgASgIEhAKCFVzZVNjYWxlGAMg",
          "ASgIEhAKCFVzZUFscGhhGAQgASgIIiEKEEF2YXRhclRhdHRvb0RhdGESDQoF",
          "U2xvdHMYASADKAkiyQEKCUJhZGdlRGF0YRIkCgZMZXZlbHMYASADKAsyFC5C",
          "YWRnZURhdGEuTGV2ZWxEYXRhGpUBCglMZXZlbERhdGESEAoISW1hZ2VVcmwY",
          "ASABKAkSLAoGT2Zmc2V0GAIgASgLMhwuQmFkZ2VEYXRhLkxldmVsRGF0YS5W",
          "ZWN0b3IyEhIKClRleHRDb2xvdXIYAyABKAUSEwoLVGV4dFZpc2libGUYBCAB",
          "KAgaHwoHVmVjdG9yMhIJCgFYGAEgASgCEgkKAVkYAiABKAJCJ1olZ2l0aHVi",
          "LmNvbS9sa3dkL2xrd2QtcHJvdG8tZ28vYXNzZXRkYmIGcHJvdG8z"));
    // In the root GeneratedClrTypeInfo, null means no top-level enums, and the array lists the
    // top-level messages. Each message entry gives its CLR type, parser, property names, oneof
    // names, nested enums and nested message infos, where null means none of that kind. The
    // entries and the property names follow the declaration order in the descriptor bytes. For
    // example, ShopItem carries nested enum eCostType, FurnitureData nests Vector3 and
    // BoundingBox, and BadgeData nests LevelData, which in turn nests Vector2.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::ColorSettingsReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::ShopItem), global::ShopItem.Parser, new[]{ "ID", "BrandID", "CostType", "Cost", "Level", "FileVersion", "Name", "Description", "ProductURL", "BrandTags", "Tags", "ItemExcludes", "BundleFormats", "AssetBundleManifest", "BundleContents", "BundleItems", "BundleName", "BundlePath", "BundleExtension", "BuildItem", "BuildTime", "New", "Hidden", "Exclude", "HasThumbnail", "Type", "Category", "Subcategory", "ReleaseDate", "Availability", "Rules", "Images", "FurnitureParams", "PetkinParams", "AreaParams", "AnimationParams", "ColorParams", "TattooData", "AvatarItemData", "BadgeItemData", "GolemObject", "Requirements", "Subscription", "VIP", "DisallowGifting", "DeepLink", "Classic", "ReReleaseTimestamp", "VIPEarlyAccess", "Promote", "DisallowPurchase", "HiddenReason" }, null, new[]{ typeof(global::ShopItem.Types.eCostType) }, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::AvailabilityParams), global::AvailabilityParams.Parser, new[]{ "StartTimestamp", "EndTimestamp" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BrandTagsParams), global::BrandTagsParams.Parser, new[]{ "BrandTags" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::TagsParams), global::TagsParams.Parser, new[]{ "Tags" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BundleItemsParams), global::BundleItemsParams.Parser, new[]{ "BundleItems" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::ImagesParams), global::ImagesParams.Parser, new[]{ "Images" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::RulesParams), global::RulesParams.Parser, new[]{ "Rules" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::ActionRuleSet), global::ActionRuleSet.Parser, new[]{ "Action", "Rules" }, null, new[]{ typeof(global::ActionRuleSet.Types.eAction) }, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::ShopItemCollection), global::ShopItemCollection.Parser, new[]{ "Items" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FeatureVersion), global::FeatureVersion.Parser, new[]{ "Feature", "Version" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FeatureRequirements), global::FeatureRequirements.Parser, new[]{ "Features" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FurnitureData), global::FurnitureData.Parser, new[]{ "Triangles", "Colliders", "SurfaceObj", "WallItem", "FloorItem" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::FurnitureData.Types.Vector3), global::FurnitureData.Types.Vector3.Parser, new[]{ "X", "Y", "Z" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FurnitureData.Types.BoundingBox), global::FurnitureData.Types.BoundingBox.Parser, new[]{ "Center", "Size", "EulerAngles" }, null, null, null)
          }),
          new pbr::GeneratedClrTypeInfo(typeof(global::PetkinData), global::PetkinData.Parser, new[]{ "Petkin", "Attention", "Affection", "Hunger", "Thirst" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::PetkinData.Types.Attribute), global::PetkinData.Types.Attribute.Parser, new[]{ "Regen", "Degen", "CoolDown" }, null, null, null)
          }),
          new pbr::GeneratedClrTypeInfo(typeof(global::AreaData), global::AreaData.Parser, new[]{ "SpaceType", "ActiveRooms", "Features" }, null, new[]{ typeof(global::AreaData.Types.eSpaceType) }, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::AnimationData), global::AnimationData.Parser, new[]{ "AnimationItems" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::AnimationItem), global::AnimationItem.Parser, new[]{ "Name" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::AvatarItemData), global::AvatarItemData.Parser, new[]{ "UseWidth", "UseHeight", "UseScale", "UseAlpha" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::AvatarTattooData), global::AvatarTattooData.Parser, new[]{ "Slots" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::BadgeData), global::BadgeData.Parser, new[]{ "Levels" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::BadgeData.Types.LevelData), global::BadgeData.Types.LevelData.Parser, new[]{ "ImageUrl", "Offset", "TextColour", "TextVisible" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::BadgeData.Types.LevelData.Types.Vector2), global::BadgeData.Types.LevelData.Types.Vector2.Parser, new[]{ "X", "Y" }, null, null, null)
            })
          })
        }));
  }
  #endregion

}

#endregion Designer generated code
