using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// The avakin config as the generator and the server read it: the character (female01 or
	/// male01), name, head scale, body morph, underwear flag and one ItemDetails per slot. It reads
	/// the current form ("FaceDetails") and the older one ("config" bundle list, "colors" and
	/// "&lt;slot&gt;details").
	/// </summary>
	public class AvakinConfigJson
	{
		public const string KEY_VERSION = "version";
		public const string KEY_NAME = "name";
		public const string KEY_CHARACTER = "character";
		public const string KEY_HEADSCALE = "headscale";
		public const string KEY_HIDDEN_UNDERWEAR = "hidden_underwear";
		public const string KEY_MORPHING_BODY = "morphingbody";
		public const string KEY_LEGACY_CONFIG = "config";
		public const string KEY_LEGACY_COLOURS = "colors";
		public const string KEY_LEGACY_COLOUR = "color";
		public const string KEY_LEGACY_DETAILS_SUFFIX = "details";
		public const string VERSION = "1.05";
		public const string FEMALE_CHARACTER = "female01";
		public const string MALE_CHARACTER = "male01";

		/// <summary>The slots an outfit (a look) holds; the rest belong to the body.</summary>
		public static readonly string[] OutfitSlots = new string[]
		{
			"hair", "hair2", "makeup", "contour", "facepaint", "facialhair", "fingernails", "hands",
			"torso", "legs", "feet", "socks", "underwear", "outfit", "hat", "headwear", "glasses",
			"neck", "back", "handacc"
		};

		/// <summary>
		/// The bundles a new avakin of each gender starts with, the same as the game's default
		/// female and male configs.
		/// </summary>
		private static readonly Dictionary<string, string> m_DefaultFemaleItems = new Dictionary<string, string>
		{
			{ "skin", "skin_basiccolourset_female" },
			{ "head", "head_001_oval" },
			{ "ears", "ears_001_basic" },
			{ "eyes", "eyes_003" },
			{ "eyebrows", "eyebrows_002" },
			{ "mouths", "mouths_004" },
			{ "hands", "hands_skin" },
			{ "underwear", "underwear_basic_tint" }
		};

		private static readonly Dictionary<string, string> m_DefaultMaleItems = new Dictionary<string, string>
		{
			{ "head", "head_101_oval" },
			{ "ears", "ears_001_basic" },
			{ "eyes", "eyes_108" },
			{ "eyebrows", "eyebrows_108" },
			{ "mouths", "mouths_108" },
			{ "hands", "hands_skin" },
			{ "underwear", "underwear_boxers_tint" }
		};

		public string Version { get; set; } = VERSION;
		public string Name { get; set; } = string.Empty;
		public string Character { get; set; } = FEMALE_CHARACTER;
		public Vector3 HeadScale { get; set; } = Vector3.one;
		public bool HiddenUnderwear { get; set; }
		public string MorphingBody { get; set; }

		/// <summary>Slot name to its item; one entry per slot.</summary>
		public Dictionary<string, ItemDetails> ItemDetails { get; private set; } = new Dictionary<string, ItemDetails>();

		/// <summary>"female" or "male", the folder and extension of the gender's bundles.</summary>
		public string Gender => IsFemale ? "female" : "male";

		public bool IsFemale => Character != null && Character.StartsWith("female", StringComparison.Ordinal);

		/// <summary>
		/// From config JSON, or from a character name ("female01", "male01"), which gives that
		/// gender's default avakin.
		/// </summary>
		public AvakinConfigJson(string jsonOrCharacter)
		{
			Dictionary<string, object> json = string.IsNullOrEmpty(jsonOrCharacter) || !jsonOrCharacter.TrimStart().StartsWith("{", StringComparison.Ordinal) ? null : jsonOrCharacter.GetJsonData();
			if (json == null)
			{
				SetDefaults(string.IsNullOrEmpty(jsonOrCharacter) ? FEMALE_CHARACTER : jsonOrCharacter);
				return;
			}
			Read(json);
		}

		public AvakinConfigJson(Dictionary<string, object> json)
		{
			Read(json ?? new Dictionary<string, object>());
		}

		/// <summary>The body's slots and properties, then the outfit's over them.</summary>
		public AvakinConfigJson(BaseConfig root, BaseConfig outfit)
		{
			if (root != null)
			{
				Name = root.Name ?? string.Empty;
				Character = root.Gender ?? FEMALE_CHARACTER;
				ReadProperties(root.Properties);
				foreach (ItemDetails details in root.Items)
				{
					ItemDetails[details.SlotName] = details.Clone();
				}
			}
			if (outfit != null)
			{
				if (root == null && !string.IsNullOrEmpty(outfit.Gender))
				{
					Character = outfit.Gender;
				}
				ReadProperties(outfit.Properties);
				foreach (ItemDetails details in outfit.Items)
				{
					ItemDetails[details.SlotName] = details.Clone();
				}
			}
		}

		private AvakinConfigJson()
		{
		}

		private void SetDefaults(string character)
		{
			Character = character;
			Name = IsFemale ? "Female Avakin" : "Male Avakin";
			foreach (KeyValuePair<string, string> pair in IsFemale ? m_DefaultFemaleItems : m_DefaultMaleItems)
			{
				// A default item's id is its bundle's name (as IsDefaultItem reads it), so a new avakin stores its items by id.
				ItemDetails[pair.Key] = new ItemDetails(pair.Key) { ItemId = pair.Value, BundleName = pair.Value };
			}
		}

		private void Read(Dictionary<string, object> json)
		{
			Version = GetString(json, KEY_VERSION) ?? VERSION;
			Name = GetString(json, KEY_NAME) ?? string.Empty;
			Character = GetString(json, KEY_CHARACTER) ?? FEMALE_CHARACTER;
			ReadProperties(json);

			if (json.TryGetValue(AvatarBodyPartsDefine.OriginalJsonKey, out object faceDetails) && faceDetails is IEnumerable entries && !(faceDetails is string))
			{
				foreach (object entry in entries)
				{
					ItemDetails details = global::ItemDetails.FromJson(entry as Dictionary<string, object>);
					if (details != null)
					{
						ItemDetails[details.SlotName] = details;
					}
				}
			}

			// The older form: "a_b|c_d" bundles (slot before the first '_'), a colour list and
			// "<slot>details" placements.
			string legacy = GetString(json, KEY_LEGACY_CONFIG);
			if (!string.IsNullOrEmpty(legacy))
			{
				foreach (string bundle in legacy.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int separator = bundle.IndexOf('_');
					string slot = separator > 0 ? bundle.Substring(0, separator) : bundle;
					TryGetDetails(slot).BundleName = bundle;
				}
			}
			if (json.TryGetValue(KEY_LEGACY_COLOURS, out object colours) && colours is IEnumerable colourList && !(colours is string))
			{
				foreach (object entry in colourList)
				{
					if (entry is Dictionary<string, object> colourEntry && GetString(colourEntry, global::ItemDetails.KEY_SLOT) is string slot
						&& global::ItemDetails.TryParseColour(GetString(colourEntry, KEY_LEGACY_COLOUR), out Color colour))
					{
						TryGetDetails(slot).Color = colour;
					}
				}
			}
			foreach (KeyValuePair<string, object> pair in json)
			{
				if (pair.Key.Length > KEY_LEGACY_DETAILS_SUFFIX.Length && pair.Key.EndsWith(KEY_LEGACY_DETAILS_SUFFIX, StringComparison.Ordinal) && pair.Key != AvatarBodyPartsDefine.OriginalJsonKey
					&& global::ItemDetails.TryParseVector4(pair.Value as string, out Vector4 placement))
				{
					TryGetDetails(pair.Key.Substring(0, pair.Key.Length - KEY_LEGACY_DETAILS_SUFFIX.Length)).SetDetails(placement);
				}
			}
		}

		private void ReadProperties(Dictionary<string, object> json)
		{
			if (json == null)
			{
				return;
			}
			if (global::ItemDetails.TryParseVector4(GetString(json, KEY_HEADSCALE), out Vector4 scale))
			{
				HeadScale = new Vector3(scale.x, scale.y, scale.z);
			}
			if (json.ContainsKey(KEY_HIDDEN_UNDERWEAR))
			{
				HiddenUnderwear = string.Equals(GetString(json, KEY_HIDDEN_UNDERWEAR), "True", StringComparison.OrdinalIgnoreCase);
			}
			if (json.ContainsKey(KEY_MORPHING_BODY))
			{
				MorphingBody = GetString(json, KEY_MORPHING_BODY);
			}
		}

		/// <summary>The properties beyond the items, as the server keeps them.</summary>
		public Dictionary<string, object> CreatePropertyDictionary()
		{
			var json = new Dictionary<string, object>
			{
				{ KEY_HEADSCALE, string.Format(CultureInfo.InvariantCulture, "({0:F3},{1:F3},{2:F3})", HeadScale.x, HeadScale.y, HeadScale.z) },
				{ KEY_HIDDEN_UNDERWEAR, HiddenUnderwear ? "True" : "False" }
			};
			if (!string.IsNullOrEmpty(MorphingBody))
			{
				json[KEY_MORPHING_BODY] = MorphingBody;
			}
			return json;
		}

		private static string GetString(Dictionary<string, object> json, string key)
		{
			return json.TryGetValue(key, out object value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		/// <summary>Every slot's details, in the order they were added.</summary>
		public List<ItemDetails> GetDetails()
		{
			return ItemDetails.Values.ToList();
		}

		/// <summary>The slots that hold a player-made (UGC) item.</summary>
		public List<ItemDetails> GetUgcDetails()
		{
			return ItemDetails.Values.Where(details => details.HasItem && Ugc.Core.Utils.IsUgcItem(details.ItemId)).ToList();
		}

		/// <summary>The slot's details; an empty entry is added for a slot the config lacks.</summary>
		public ItemDetails TryGetDetails(string slot)
		{
			if (!ItemDetails.TryGetValue(slot, out ItemDetails details))
			{
				details = new ItemDetails(slot);
				ItemDetails[slot] = details;
			}
			return details;
		}

		public bool HasDetails(string slot)
		{
			return ItemDetails.ContainsKey(slot);
		}

		/// <summary>
		/// The config as JSON text, in the rows the plugin builds from (ItemDetails.ToJson).
		/// visibleOnly leaves out the items hidden by the visibility state; withDetails writes each
		/// item's placement.
		/// </summary>
		public string CreateJson(bool visibleOnly, bool withDetails)
		{
			return CreateJsonDictionary(visibleOnly, withDetails).GetJsonString();
		}

		private Dictionary<string, object> CreateJsonDictionary(bool visibleOnly, bool withDetails)
		{
			var json = new Dictionary<string, object>
			{
				{ KEY_VERSION, Version },
				{ KEY_NAME, Name },
				{ KEY_CHARACTER, Character }
			};
			foreach (KeyValuePair<string, object> pair in CreatePropertyDictionary())
			{
				json[pair.Key] = pair.Value;
			}
			var details = new List<object>();
			foreach (ItemDetails item in ItemDetails.Values)
			{
				if (visibleOnly && item.Hidden)
				{
					continue;
				}
				if (item.HasItem || item.HasColour)
				{
					details.Add(item.ToJson(withDetails, true));
				}
			}
			json[AvatarBodyPartsDefine.OriginalJsonKey] = details;
			return json;
		}

		public AvakinConfigJson Clone()
		{
			var clone = new AvakinConfigJson
			{
				Version = Version,
				Name = Name,
				Character = Character,
				HeadScale = HeadScale,
				HiddenUnderwear = HiddenUnderwear,
				MorphingBody = MorphingBody
			};
			foreach (KeyValuePair<string, ItemDetails> pair in ItemDetails)
			{
				clone.ItemDetails[pair.Key] = pair.Value.Clone();
			}
			return clone;
		}

		/// <summary>The default bundle of the slot for the gender; null when the slot has none.</summary>
		public static string GetDefaultItem(string slot, bool isFemale)
		{
			if (slot == null)
			{
				return null;
			}
			return (isFemale ? m_DefaultFemaleItems : m_DefaultMaleItems).TryGetValue(slot, out string bundle) ? bundle : null;
		}

		/// <summary>The shop item of the slot's default bundle; null when there is none or the shop lacks it.</summary>
		public static ShopItem GetDefaultShopItem(string slot, bool isFemale)
		{
			string bundle = GetDefaultItem(slot, isFemale);
			return string.IsNullOrEmpty(bundle) ? null : GARRAREX.Services.Shop.GetItemByBundleNameSync(bundle);
		}

		/// <summary>True when the shop database holds every default item of both genders.</summary>
		public static bool ValidateDefaultItems()
		{
			foreach (Dictionary<string, string> defaults in new[] { m_DefaultFemaleItems, m_DefaultMaleItems })
			{
				foreach (string bundle in defaults.Values)
				{
					if (GARRAREX.Services.Shop.GetItemByBundleNameSync(bundle) == null)
					{
						GARRAREX.LogService.LogError("Missing default item: " + bundle);
						return false;
					}
				}
			}
			return true;
		}
	}
}
