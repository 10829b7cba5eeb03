using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// The player's avatars: each a body (RootConfig) with its outfit in a ConfigHolder, the one he
	/// plays as (CurrentConfig, kept in the "current_avakin" user entry) and his saved looks.
	/// They are the server's objects of the AvakinBody, Outfit and Look types.
	/// </summary>
	public partial class User
	{
		const string k_CurrentAvakinEntry = "current_avakin";

		public List<ConfigHolder> Configs { get; } = new List<ConfigHolder>();

		/// <summary>Saved looks: the wardrobe's outfits, the server's objects of the Look type.</summary>
		public List<OutfitConfig> LookConfigs { get; } = new List<OutfitConfig>();

		public int AvakinCount => Configs.Count;

		public ShopItem.eGender CurrentConfigGender => CurrentConfig?.Config != null && CurrentConfig.Config.IsFemale ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;

		/// <summary>Reads every body and outfit of the player and pairs each outfit with its body; then his saved looks.</summary>
		public async UniTask LoadRootOutfitConfigsAsync()
		{
			IWebRequest rootsRequest = await WebServices.GetObjects(WebServices.Type.AvakinBody).ToUniTask();
			IWebRequest outfitsRequest = await WebServices.GetObjects(WebServices.Type.Outfit).ToUniTask();
			IWebRequest looksRequest = await WebServices.GetObjects(WebServices.Type.Look).ToUniTask();
			if (!rootsRequest.IsSuccess || !outfitsRequest.IsSuccess || !looksRequest.IsSuccess)
			{
				LogService.LogError("Avakin", "User: the avatars could not be read: " + rootsRequest.StatusCode + " / " + outfitsRequest.StatusCode + " / " + looksRequest.StatusCode);
				return;
			}

			var roots = new Dictionary<string, RootConfig>();
			foreach (Dictionary<string, object> entry in ReadObjects(rootsRequest))
			{
				var root = new RootConfig();
				if (ReadObject(entry, root))
				{
					roots[root.Id] = root;
				}
			}

			Configs.Clear();
			LookConfigs.Clear();
			foreach (Dictionary<string, object> entry in ReadObjects(outfitsRequest))
			{
				var outfit = new OutfitConfig();
				if (!ReadObject(entry, outfit))
				{
					continue;
				}
				if (!string.IsNullOrEmpty(outfit.RootId) && roots.TryGetValue(outfit.RootId, out RootConfig root))
				{
					roots.Remove(outfit.RootId);
					Configs.Add(new ConfigHolder(root, outfit));
				}
			}
			foreach (Dictionary<string, object> entry in ReadObjects(looksRequest))
			{
				var look = new OutfitConfig();
				if (ReadObject(entry, look))
				{
					LookConfigs.Add(look);
				}
			}
		}

		static IEnumerable<Dictionary<string, object>> ReadObjects(IWebRequest request)
		{
			if (request.ResponseData != null && request.ResponseData.GetValidEntry("objects", out Dictionary<string, object>[] objects))
			{
				return objects;
			}
			return new Dictionary<string, object>[0];
		}

		/// <summary>Fills a body, outfit or look from one stored object: {"id", "type", "data", "jwt"}.</summary>
		static bool ReadObject(Dictionary<string, object> entry, BaseConfig config)
		{
			if (!entry.GetValidEntry("id", out string id) || !entry.GetValidEntry("data", out Dictionary<string, object> data))
			{
				return false;
			}
			config.Deserialise(data);
			entry.GetValidEntry("jwt", out string jwt);
			config.Initialise(id, jwt);
			return true;
		}

		/// <summary>
		/// Picks the avatar the "current_avakin" entry names, else the first one; the entry is
		/// written again when it named none of them.
		/// </summary>
		public async UniTask CheckNewConfigIds()
		{
			if (!Services.UserEntry.TryGetCache(k_CurrentAvakinEntry, out UserEntryService.UserEntry entry))
			{
				await Services.UserEntry.Pull();
				Services.UserEntry.TryGetCache(k_CurrentAvakinEntry, out entry);
			}
			string rootId = null;
			string outfitId = null;
			entry?.ValueAsDocument?.GetValidEntry("id", out rootId);
			entry?.ValueAsDocument?.GetValidEntry("outfit", out outfitId);

			ConfigHolder current = Configs.Find(config => config.RootId == rootId && (string.IsNullOrEmpty(outfitId) || config.OutfitId == outfitId));
			if (current != null)
			{
				CurrentConfig = current;
				return;
			}
			if (Configs.Count > 0)
			{
				ChangeNewConfigId(Configs[0]);
			}
		}

		/// <summary>Makes the avatar the current one and records it in the "current_avakin" entry.</summary>
		public void ChangeNewConfigId(ConfigHolder config)
		{
			if (config == null)
			{
				return;
			}
			CurrentConfig = config;
			config.UpdateUserEntry();
		}

		/// <summary>Takes the avatar as the current one, adding it to the list when it is new.</summary>
		public void UpdateCurrentConfig(ConfigHolder config)
		{
			if (config == null)
			{
				return;
			}
			if (!Configs.Contains(config))
			{
				Configs.Add(config);
			}
			ChangeNewConfigId(config);
		}

		/// <summary>Saves a changed avatar: a holder without a body yet is created on the server, else updated.</summary>
		public async UniTask<bool> UpdateAndSaveConfigsAsync(AvakinConfig config, ConfigHolder holder)
		{
			if (config == null || holder == null)
			{
				return false;
			}
			bool saved = string.IsNullOrEmpty(holder.RootId) ? await holder.Create(config) : await holder.Update(config);
			if (saved && !Configs.Contains(holder))
			{
				Configs.Add(holder);
			}
			return saved;
		}

		public UniTask ValidateCurrentConfig() => CurrentConfig != null ? CurrentConfig.ValidateConfig() : UniTask.CompletedTask;

		public UniTask InvalidateCurrentConfig() => CurrentConfig != null ? CurrentConfig.InvalidateConfig() : UniTask.CompletedTask;

		public List<OutfitConfig> GetLooksForGender(string gender)
		{
			return LookConfigs.FindAll(look => look.IsValidGender && look.Gender == gender);
		}

		public void AddLook(OutfitConfig look)
		{
			if (look != null && !LookConfigs.Contains(look))
			{
				LookConfigs.Add(look);
			}
		}

		/// <summary>Puts the saved look in place of the one with its id.</summary>
		public void UpdateLook(OutfitConfig look)
		{
			int index = LookConfigs.FindIndex(existing => existing.Id == look.Id);
			if (index >= 0)
			{
				LookConfigs[index] = look;
			}
			else
			{
				AddLook(look);
			}
		}

		/// <summary>Forgets the look (its callers have removed it from the server).</summary>
		public void DeleteLook(OutfitConfig look)
		{
			LookConfigs.Remove(look);
		}
	}
}
