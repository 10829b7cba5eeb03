using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// One stored part of an avakin (its body or an outfit): the server object's id and token, its
	/// name and character, the items of its slots and its other properties (head scale, body
	/// morph, underwear flag). Its JSON is the config form of AvakinConfigJson.
	/// </summary>
	public class BaseConfig
	{
		public const string KEY_ID = "id";
		public const string KEY_JWT = "jwt";
		public const string KEY_OBJECTS = "objects";

		public string Id { get; set; }
		public string JWT { get; protected set; }
		public string Name { get; set; }

		/// <summary>The character, "female01" or "male01".</summary>
		public string Gender { get; set; }

		public List<ItemDetails> Items { get; private set; } = new List<ItemDetails>();

		/// <summary>Config keys other than the items, kept as read.</summary>
		public Dictionary<string, object> Properties { get; private set; } = new Dictionary<string, object>();

		public BaseConfig()
		{
		}

		/// <summary>The slots of config that this part keeps, with the config's name, character and properties.</summary>
		protected BaseConfig(AvakinConfig config, Func<string, bool> keepsSlot)
		{
			if (config == null)
			{
				return;
			}
			Name = config.Json.Name;
			Gender = config.Gender;
			Properties = config.Json.CreatePropertyDictionary();
			foreach (ItemDetails details in config.GetDetails())
			{
				if (keepsSlot(details.SlotName) && (details.HasItem || details.HasColour))
				{
					ItemDetails copy = details.Clone();
					copy.Hidden = false;
					Items.Add(copy);
				}
			}
		}

		public bool IsFemale => Gender != null && Gender.StartsWith("female", StringComparison.Ordinal);

		public bool IsValidGender => Gender == AvakinConfigJson.FEMALE_CHARACTER || Gender == AvakinConfigJson.MALE_CHARACTER;

		/// <summary>The slot's item; an empty entry is added for a slot the part lacks.</summary>
		public ItemDetails GetItem(string slot)
		{
			ItemDetails details = Items.Find(x => x.SlotName == slot);
			if (details == null)
			{
				details = new ItemDetails(slot);
				Items.Add(details);
			}
			return details;
		}

		public bool RemoveItem(string slot)
		{
			return Items.RemoveAll(x => x.SlotName == slot) > 0;
		}

		public void ForceSetItems(List<ItemDetails> items)
		{
			Items = items.Select(x => x.Clone()).ToList();
		}

		/// <summary>Same character, name and items (slot for slot), whatever their order.</summary>
		public virtual bool IsSameAs(BaseConfig other)
		{
			if (other == null || other.Gender != Gender || other.Items.Count(x => x.HasItem || x.HasColour) != Items.Count(x => x.HasItem || x.HasColour))
			{
				return false;
			}
			foreach (ItemDetails details in Items)
			{
				if ((details.HasItem || details.HasColour) && !details.IsSameAs(other.Items.Find(x => x.SlotName == details.SlotName)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Takes the stored object's id and token, and reads the config the token carries.</summary>
		public void Initialise(string id, string jwt)
		{
			Id = id;
			JWT = jwt;
			if (!string.IsNullOrEmpty(jwt))
			{
				Deserialise(JWTHandler.DecodePayload(jwt));
			}
		}

		public void Deserialise(string json)
		{
			Dictionary<string, object> data = string.IsNullOrEmpty(json) ? null : json.GetJsonData();
			if (data != null)
			{
				Deserialise(data);
			}
		}

		public virtual void Deserialise(Dictionary<string, object> data)
		{
			var config = new AvakinConfigJson(data);
			Name = config.Name;
			Gender = config.Character;
			Properties = config.CreatePropertyDictionary();
			Items = config.GetDetails().Where(x => x.HasItem || x.HasColour).ToList();
		}

		/// <summary>The part as the server stores it.</summary>
		public virtual Dictionary<string, object> CreateJsonDictionary()
		{
			var json = new Dictionary<string, object>
			{
				{ AvakinConfigJson.KEY_VERSION, AvakinConfigJson.VERSION },
				{ AvakinConfigJson.KEY_NAME, Name ?? string.Empty },
				{ AvakinConfigJson.KEY_CHARACTER, Gender }
			};
			foreach (KeyValuePair<string, object> pair in Properties)
			{
				json[pair.Key] = pair.Value;
			}
			json[AvatarBodyPartsDefine.OriginalJsonKey] = Items.Where(x => x.HasItem || x.HasColour).Select(x => (object)x.ToJson(true)).ToList();
			return json;
		}

		/// <summary>
		/// Reads the stored object from a save's reply (index: its place in a batch reply's
		/// "objects"; -1 for a single save): its id and token. False when the reply lacks them.
		/// </summary>
		public bool OnConfigUploaded(IWebRequest request, int index = -1)
		{
			if (request == null || !request.IsSuccess || request.ResponseData == null)
			{
				return false;
			}
			Dictionary<string, object> stored = request.ResponseData;
			if (index >= 0)
			{
				stored = request.ResponseData.TryGetValue(KEY_OBJECTS, out object objects) && objects is IList list && index < list.Count
					? list[index] as Dictionary<string, object>
					: null;
			}
			if (stored == null || !stored.TryGetValue(KEY_ID, out object id) || id == null)
			{
				return false;
			}
			Id = Convert.ToString(id, CultureInfo.InvariantCulture);
			if (stored.TryGetValue(KEY_JWT, out object jwt) && jwt is string token)
			{
				JWT = token;
			}
			return true;
		}
	}
}
