/*
 * Keeps a user's body (root) config, outfit config and the combined config built from them, and
 * syncs them with the web service object store. Create uploads the root first and then an outfit
 * that points at the root's Id, and removes the root again if the outfit fails. Update either
 * batches only the changed parts or, when the upload_split flag is on, sends root then outfit in
 * turn. Each successful create or update ends with CreateNewConfig, so Config is rebuilt from the
 * new Root and Outfit. ValidateConfig repairs items the user may not wear, saves through the user
 * service, and then does not run again until InvalidateConfig clears its flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Inventory;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using UnityEngine;
using LockwoodWebServices = GARRAREX.WebService;
using ObjectStore = GARRAREX.WebService.WebServices.ObjectStore;

public class ConfigHolder
{
	/// <summary>
	/// Leaves Root, Outfit and Config null, so IsValid is false and RootId and OutfitId return
	/// empty strings until configs are set.
	/// </summary>
	public ConfigHolder()
	{
	}
	/// <summary>
	/// Both parts are set first because CreateNewConfig reads Root and Outfit to build Config.
	/// </summary>
	public ConfigHolder(RootConfig root, OutfitConfig outfit)
	{
		this.SetRoot(root);
        this.SetOutfit(outfit);
        this.CreateNewConfig();
    }

    /// <summary>
    /// Runs only for developer accounts. For each sent object of type Outfit or AvakinBody, it logs
    /// the Id and JSON that were sent next to the local Id and decoded JWT payload. Objects of
    /// other types are skipped.
    /// </summary>
    private void LogConfigHolder(IEnumerable<ObjectStore> objects)
    {
        if (!Services.User.DeveloperAccount)
        {
            return;
        }

        foreach (ObjectStore webObject in objects)
        {
            string webServiceId = string.IsNullOrEmpty(webObject.ID) ? "Empty" : webObject.ID;
            string webServiceJson = webObject.Json.GetJsonString();
            string responseJson;
            string responseId;
            switch (webObject.Type)
            {
                case LockwoodWebServices.WebServices.Type.Outfit:
                    responseJson = JWTHandler.DecodePayload(this.Outfit.JWT);
                    responseId = this.Outfit.Id;
                    break;

                case LockwoodWebServices.WebServices.Type.AvakinBody:
                    responseJson = JWTHandler.DecodePayload(this.Root.JWT);
                    responseId = this.Root.Id;
                    break;

                default:
                    continue;
            }

            LogService.Log(ZString.Format("Config Type: {0}", webObject.Type));
            LogService.Log(ZString.Format(" Sent - Id:{0} Json:{1}", webServiceId, webServiceJson));
            LogService.Log(ZString.Format(" Response - Id:{0} Json:{1}", responseId, responseJson));
        }
    }

    /// <summary>
    /// Reads "config_holder.upload_split" from the "AvakinFeatures" configuration dictionary, and
    /// gives false when that dictionary is absent.
    /// </summary>
    private static bool UploadSplit
    {
        get
        {
            bool uploadSplit = false;
            if (Services.Configuration.GetValue<Dictionary<string, object>>("AvakinFeatures", out Dictionary<string, object> avakinFeatures))
            {
                avakinFeatures.GetValidEntry("config_holder.upload_split", out uploadSplit);
            }

            return uploadSplit;
        }
    }

    /// <summary>
    /// Uses the same lookup as UploadSplit with the "config_holder.validate_config" key, so
    /// validation stays off unless the feature dictionary exists and sets the key.
    /// </summary>
    private static bool FeatureValidateConfig
    {
        get
        {
            bool validateConfig = false;
            if (Services.Configuration.GetValue<Dictionary<string, object>>("AvakinFeatures", out Dictionary<string, object> avakinFeatures))
            {
                avakinFeatures.GetValidEntry("config_holder.validate_config", out validateConfig);
            }

            return validateConfig;
        }
    }

    /// <summary>
    /// Returns an empty string instead of failing when no root is set, and UpdateUserEntry treats
    /// that as a missing Id.
    /// </summary>
    public string RootId
	{
		get
		{
			if (this.Root == null)
			{
				return string.Empty;
			}
			return this.Root.Id;
		}
	}

	public string OutfitId
	{
		get
		{
			if (this.Outfit == null)
			{
				return string.Empty;
			}
			return this.Outfit.Id;
		}
	}

	public RootConfig Root { get; private set; }

	public OutfitConfig Outfit { get; private set; }

	public AvakinConfig Config { get; private set; }

	public void SetRoot(RootConfig root)
	{
		this.Root = root;
	}

	public void SetOutfit(OutfitConfig outfit)
	{
		this.Outfit = outfit;
	}

	public void SetConfig(AvakinConfig config)
	{
		this.Config = config;
	}

	/// <summary>
	/// Always takes the sequential root-then-outfit path, whatever the upload_split flag says.
	/// </summary>
	public async UniTask<bool> Create(AvakinConfig config)
	{
		return await this.CreateRootThenOutfit(config);
	}

    private async UniTask<bool> CreateRootThenOutfit(AvakinConfig config)
    {
        // Root is assigned before the request so the failure path can reset it to null, and the
        // outfit later reads Root.Id after this upload.
        this.SetRoot(new RootConfig(config));
        IWebRequest request = WebServices.AddObject(LockwoodWebServices.WebServices.Type.AvakinBody, this.Root.CreateJsonDictionary());
        await request.ToUniTask();

        // The || short-circuits, so OnConfigUploaded reads the response only when the status is
        // Successful. Either failure clears Root and returns false.
        if (request.ResponseStatus != eResponseStatus.Successful || !this.Root.OnConfigUploaded(request))
        {
            string requestError = GetRequestError(request);
            LogService.LogError("Avakin", ZString.Format("Error - Config was not added - Webservice Error: {0} - Status: {1}", requestError, request.StatusCode));
            this.SetRoot(null);
            return false;
        }

        // The outfit is linked to the root through RootId, which is read only after the root
        // upload has been accepted.
        this.SetOutfit(new OutfitConfig(config) { RootId = this.Root.Id });

        request = WebServices.AddObject(LockwoodWebServices.WebServices.Type.Outfit, this.Outfit.CreateJsonDictionary());
        await request.ToUniTask();

        if (request.ResponseStatus != eResponseStatus.Successful || !this.Outfit.OnConfigUploaded(request))
        {
            LogService.LogError("Unsuccessfully in adding a Outfit config");
            this.SetOutfit(null);
            // The root is already stored on the server, so it is removed again and no root is left
            // without an outfit. Root is cleared only after that removal request finishes.
            request = WebServices.RemoveObject(LockwoodWebServices.WebServices.Type.AvakinBody, this.Root.Id);
            await request.ToUniTask();
            this.SetRoot(null);
            return false;
        }

        this.CreateNewConfig();
        return true;
    }

    /// <summary>
    /// Builds a fresh combined config from whatever Root and Outfit hold at this moment, so callers
    /// replace those first.
    /// </summary>
    public void CreateNewConfig()
	{
		RootConfig rootConfig = this.Root;
		OutfitConfig outfitConfig = this.Outfit;
		AvakinConfig value = new AvakinConfig(new AvakinConfigJson(rootConfig, outfitConfig));
		this.SetConfig(value);
	}

	/// <summary>
	/// Builds a candidate root from config, keeps the current server Id, and swaps it in only when
	/// its content or Name differs. It returns true when Root was replaced and must be uploaded.
	/// Update checks that Root exists before calling this.
	/// </summary>
	private bool UpdateRootConfig(AvakinConfig config)
	{
		RootConfig other = new RootConfig(config) { Id = this.Root.Id };
		if (other.IsSameAs(this.Root) && other.Name == this.Root.Name)
		{
			LogService.Log("Avakin", "Root is the same");
			return false;
		}

		LogService.Log("Avakin", "Root is different");

		this.SetRoot(other);
		return true;
	}

	/// <summary>
	/// Works like UpdateRootConfig for the outfit. RootId comes from Root, which keeps the same Id
	/// even when just replaced, so a RootId change on its own also counts as different.
	/// </summary>
	private bool UpdateOutfitConfig(AvakinConfig config)
	{
		OutfitConfig other = new OutfitConfig(config) { Id = this.Outfit.Id, RootId = this.Root.Id };
		if (other.IsSameAs(this.Outfit) && other.RootId == this.Outfit.RootId)
		{
			LogService.Log("Avakin", "Outfit is same don't need to save!");
			return false;
		}

		LogService.Log("Avakin", "Outfit is different");

		this.SetOutfit(other);
		return true;
	}

	/// <summary>
	/// Non-split path: both parts must already exist with Ids, and only the changed parts go into
	/// one UpdateObjects request. False is returned on any error and also when nothing changed, so
	/// false does not always mean a failure.
	/// </summary>
	public async UniTask<bool> Update(AvakinConfig config)
	{
		// With upload_split on, the checks below are skipped and UpdateRootThenOutfit sends both
		// parts, even unchanged ones.
		if (UploadSplit)
		{
			return await this.UpdateRootThenOutfit(config);
		}

		if (this.Root == null || string.IsNullOrEmpty(this.Root.Id))
		{
			LogService.LogError("Avakin", "Error - Update has been called when no root exists. Please use Create");
			return false;
		}

		if (this.Outfit == null || string.IsNullOrEmpty(this.Outfit.Id))
		{
			LogService.LogError("Avakin", "Error - Update has been called when no outfit exists. Please user Create");
			return false;
		}

		// Holds at most two entries, root before outfit. Example: if only the outfit changed, the
		// list holds just the outfit at index 0.
		List<ObjectStore> objects = new List<ObjectStore>(2);

		if (this.UpdateRootConfig(config))
		{
			objects.Add(new ObjectStore(this.Root.Id, LockwoodWebServices.WebServices.Type.AvakinBody, this.Root.CreateJsonDictionary()));
		}
		if (this.UpdateOutfitConfig(config))
		{
			objects.Add(new ObjectStore(this.Outfit.Id, LockwoodWebServices.WebServices.Type.Outfit, this.Outfit.CreateJsonDictionary()));
		}

		if (objects.Count == 0)
		{
			return false;
		}

		IWebRequest request = WebServices.UpdateObjects(objects);
		await request.ToUniTask();

		if (request.ResponseStatus != eResponseStatus.Successful)
		{
			string requestError = GetRequestError(request);
			LogService.LogError("Avakin", ZString.Format("Error - Config was not updated - Webservice Error: {0} - Status: {1}", requestError, request.StatusCode));
			return false;
		}
		bool success = true;

		// i is the object's position in the batched request and is passed to OnConfigUploaded. In
		// the example above the outfit gets index 0.
		for(int i = 0; i < objects.Count; ++i)
		{
			switch (objects[i].Type)
			{
				case LockwoodWebServices.WebServices.Type.Outfit:
					if (!this.Outfit.OnConfigUploaded(request, i))
					{
						success = false;
					}
					break;

				case LockwoodWebServices.WebServices.Type.AvakinBody:
					if (!this.Root.OnConfigUploaded(request, i))
					{
						success = false;
					}
					break;

				// Only root and outfit types are added above, so this branch returns false
				// straight away if any other type appears.
				default:
					LogService.LogError("Avakin", ZString.Format("Error - Config was not updated - incorrect type used: {0}", objects[i].Type));
					return false;
			}
		}

		if (!success)
		{
			LogService.LogError("Avakin", "Error - Config was not updated");
			return false;
		}

		this.LogConfigHolder(objects);
		// Force invalidate config as items may have changed from the server.
		// There is no need to update these from the web as we've just saved them
		// This is only currently needed for developer accounts
		if (Services.User.DeveloperAccount)
		{
			this.Root.ForceSetItems(new List<ItemDetails>());
			this.Root.Initialise(this.Root.Id, this.Root.JWT);
			this.Outfit.ForceSetItems(new List<ItemDetails>());
			this.Outfit.Initialise(this.Outfit.Id, this.Outfit.JWT);
		}

		this.CreateNewConfig();
        return true;
    }

    /// <summary>
    /// Sends root then outfit as separate UpdateObject calls, each built from config with the
    /// existing Id, and judges success by OnConfigUploaded alone. Root is replaced as soon as its
    /// upload is accepted, so a later outfit failure returns false with the new Root, the old
    /// Outfit and the old Config.
    /// </summary>
    private async UniTask<bool> UpdateRootThenOutfit(AvakinConfig config)
    {
        if (this.Root == null || string.IsNullOrEmpty(this.Root.Id))
        {
            return false;
        }
        LogService.Log("Avakin", "Root is not null");
        RootConfig rootConfig = new RootConfig(config) { Id = this.Root.Id };

        IWebRequest request = WebServices.UpdateObject(LockwoodWebServices.WebServices.Type.AvakinBody, rootConfig.CreateJsonDictionary(), rootConfig.Id);
        await request.ToUniTask();

        if (!rootConfig.OnConfigUploaded(request))
        {
            return false;
        }

        this.SetRoot(rootConfig);

        if (this.Root == null)
        {
            LogService.Log("Avakin", "Root was null when trying to update an outfit");
            return false;
        }

        if (this.Outfit == null || string.IsNullOrEmpty(this.Outfit.Id))
        {
            return false;
        }
        OutfitConfig outfitConfig = new OutfitConfig(config) { RootId = this.Root.Id };
        LogService.Log("Avakin", "Outfit is not null");
        outfitConfig.Id = this.Outfit.Id;
        request = WebServices.UpdateObject(LockwoodWebServices.WebServices.Type.Outfit, outfitConfig.CreateJsonDictionary(), outfitConfig.Id);
        await request.ToUniTask();

        if (!outfitConfig.OnConfigUploaded(request))
        {
            return false;
        }

        this.SetOutfit(outfitConfig);
        this.CreateNewConfig();

        return true;
    }

    /// <summary>
    /// Removes both objects in one request, pairing each type with the Id at the same array
    /// position. Root and Outfit are not cleared locally, and the result only reports the server
    /// status.
    /// </summary>
    public async UniTask<bool> Delete()
	{
		LockwoodWebServices.WebServices.Type[] array = new[]
		{
			LockwoodWebServices.WebServices.Type.AvakinBody,
			LockwoodWebServices.WebServices.Type.Outfit
		};
		string[] ids = new[] { this.Root.Id, this.Outfit.Id };

		IWebRequest removeRequest = WebServices.RemoveObjects(array, ids);
		await removeRequest.ToUniTask();

		return removeRequest.ResponseStatus == eResponseStatus.Successful;
	}

	/// <summary>
	/// True only when both parts exist, both pass their gender check and the combined Config has
	/// been built.
	/// </summary>
	public bool IsValid
	{
		get
		{
			RootConfig root = this.Root;
			if (root != null && root.IsValidGender)
			{
				OutfitConfig outfit = this.Outfit;
				if (outfit != null && outfit.IsValidGender)
				{
					return this.Config != null;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Stores {"id": RootId, "outfit": OutfitId} under the "current_avakin" user entry and pushes
	/// it. It logs and returns false when IsValid fails or either Id is empty.
	/// </summary>
	public bool UpdateUserEntry()
	{
		if (this.IsValid)
		{
			if (!string.IsNullOrEmpty(this.RootId) && !string.IsNullOrEmpty(this.OutfitId))
			{
				Dictionary<string, object> value = new Dictionary<string, object>()
				{
					{
						"id",
						this.RootId
					},
					{
						"outfit",
						this.OutfitId
					}
				};
				Services.UserEntry.Set("current_avakin", UserEntryService.Options.Default, value, null);
				Services.UserEntry.Push(null);
				return true;
			}
			LogService.LogError("Avakin", ZString.Format("Attempted to set User Entry to be an empty string # Root : {0} # Outfit : {1}", this.RootId, this.OutfitId));
		}
		else
		{
			LogService.LogError("Avakin", "Attempted to set User Entry with null roots or outfits");
		}
		return false;
	}

	/// <summary>
	/// Returns the first value of the x-norravik-error header, or "empty" when it is absent.
	/// </summary>
	private static string GetRequestError(IWebRequest request)
	{
		string requestError = "empty";
		if (request.ResponseHeaders.TryGetValue("x-norravik-error", out var errorHeader) && errorHeader != null && errorHeader.Count > 0)
		{
			requestError = errorHeader[0];
		}
		return requestError;
	}

	/// <summary>
	/// Set at the end of ValidateConfig and cleared by InvalidateConfig, so validation runs at most
	/// once between invalidations.
	/// </summary>
	private bool Validated { get; set; }

	/// <summary>
	/// Resolves every Root and Outfit item to an equipment item and checks it against body morph
	/// availability, ownership and gender. A failing item is replaced with its slot default, or
	/// removed when no default exists. Changes go into copies rebuilt from Config with the current
	/// Ids, and they are saved only if something changed. Root, Outfit and Config must be set.
	/// </summary>
	public async UniTask ValidateConfig()
	{
		if (this.Validated || !FeatureValidateConfig)
		{
			return;
		}

		bool bodyMorphEnabled;
		bool bodyMorphShowDialogue;
		// The two flags are always opposite, so the body-morph dialog is only wanted when body
		// morphs are off.
		if (Shop.IsBodyMorphFeatureEnabled())
		{
			bodyMorphEnabled = true;
			bodyMorphShowDialogue = false;
		}
		else
		{
			bodyMorphEnabled = false;
			bodyMorphShowDialogue = true;
		}

		ShopItem.eGender gender = (this.Config.IsFemale) ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;
		List<ItemDetails> itemsToValidate = new List<ItemDetails>();
		itemsToValidate.AddRange(this.Root.Items);
		itemsToValidate.AddRange(this.Outfit.Items);

		List<IEquipmentItem> equipItemsToValidate = await ItemManager.GetEquipmentItems(itemsToValidate);

		bool updated = false;
		bool removedBodyMorphItem = false;
		RootConfig newRoot = new RootConfig(this.Config) { Id = this.Root.Id };
		OutfitConfig newOutfit = new OutfitConfig(this.Config) { Id = this.Outfit.Id };

		foreach (IEquipmentItem equipItem in equipItemsToValidate.Where(equipmentItem => equipmentItem != null))
		{
			if (!bodyMorphEnabled && equipItem.SlotName == "bodymorphs" && this.HasNonDefaultBodyMorph(gender, newRoot)) // If body morphs are disabled and we encounter a body morph item
			{
				LogService.LogWarning(ZString.Format("Warning: Validation - item: {0} is a body morph item but body morphs are disabled", equipItem.ID));

				// Only newRoot is edited here, and only when its body morph is not the gender
				// default.
				if (ConfigHolder.UpdateConfigEntry(newRoot, equipItem, gender))
				{
					updated = true;
					removedBodyMorphItem = true;
				}
			}
			else if (!Services.User.IsItemOwned(equipItem, true))
			{
				LogService.LogWarning(ZString.Format("Warning: Validation - User does not own item: {0} with id: {1}", equipItem.Name, equipItem.ID));

				// This will only update the value in the proper item config (either root or outfit)
				if (ConfigHolder.UpdateConfigEntry(newRoot, equipItem, gender) || ConfigHolder.UpdateConfigEntry(newOutfit, equipItem, gender))
				{
					updated = true;
				}
			}
			else if (equipItem.Gender != ShopItem.eGender.ANY && equipItem.Gender != gender)
			{
				// Example: a FEMALE item in a male config is swapped for the male default of its
				// slot. Items of gender ANY always pass this check.
				LogService.LogWarning(ZString.Format("Warning: Validation - item: {0} of gender: {1} in config gendered as {2}", equipItem.ID, equipItem.Gender, gender));
				// This will only update the value in the proper item config (either root or outfit)
				if (ConfigHolder.UpdateConfigEntry(newRoot, equipItem, gender) || ConfigHolder.UpdateConfigEntry(newOutfit, equipItem, gender))
				{
					updated = true;
				}
			}
		}

		// Check skin color here and force color picker if invalid
		if (!EquipmentManager.ValidateSkinColour(this.Config))
		{
			LogService.LogWarning("Warning: Validation - Skin colour is invalid for the current config");
			bool confirmed = false;
			// This loop yields once per frame until the confirm callback runs, so ValidateConfig
			// does not finish until a colour is chosen. The colour goes into newRoot's skin item
			// and forces a save.
			Panel_SkinColourDialogue skinColorDialog = Services.UIManager.Push<Panel_SkinColourDialogue>(null);
			skinColorDialog.Setup(this.Config);
			skinColorDialog.SetConfirmCallback(new Action<Color>(selectedColor =>
			{
				newRoot.GetItem("skin").Color = selectedColor;
				updated = true;
				confirmed = true;
			})
			);

			// Wait for them to select a color
			while (!confirmed)
			{
				await UniTask.Yield();
			}
		}
		
		if (updated)
		{
			LogService.LogWarning(ZString.Format("Warning: updating config: {0} and {1} due to validation issue", newRoot.Id, newOutfit.Id));
			AvakinConfig newConfig = new AvakinConfig(new AvakinConfigJson(newRoot, newOutfit));

			// The save result is only logged, and Validated is set below whether or not the save
			// succeeded.
			bool success = await Services.User.UpdateAndSaveConfigsAsync(newConfig, this);
			LogService.LogWarning(ZString.Format("Warning: updating config: success:{0}", success));

			// The & does not short-circuit, and the result is true only when a body morph was
			// removed and the feature is off. The dialog is then awaited until it closes.
			if (removedBodyMorphItem & bodyMorphShowDialogue)
			{
				Panel_BodyMorphDisabled dialog = Services.UIManager.Push<Panel_BodyMorphDisabled>(null);
				dialog.Setup();

				while (Services.UIManager.IsActive<Panel_BodyMorphDisabled>())
				{
					await UniTask.Yield();
				}
			}
		}

		this.Validated = true;
	}

	public async UniTask InvalidateConfig() // Makes the config invalid so it will get validated next load
	{
		LogService.Log("Invalidating Config");
		// Uses the gender opposite to the config's, so a replaced item receives the other gender's
		// slot default.
		ShopItem.eGender gender = (this.Config.IsFemale) ? ShopItem.eGender.MALE : ShopItem.eGender.FEMALE;
		LogService.Log(string.Format("Invalidating Config: Gender: {0}", gender));

		RootConfig newRoot = new RootConfig(this.Config) { Id = this.Root.Id };
		await replaceRandomPart(newRoot);

		OutfitConfig newOutfit = new OutfitConfig(this.Config) { Id = this.Outfit.Id };
		await replaceRandomPart(newOutfit);

		AvakinConfig newConfig = new AvakinConfig(new AvakinConfigJson(newRoot, newOutfit));
		newConfig.TryGetDetails("skin").Color = new Color(0.5f, 0.5f, 0.5f);

		bool updated = await Services.User.UpdateAndSaveConfigsAsync(newConfig, this);

		LogService.Log(string.Format("Invalidating Config: Saved: {0}", updated));

		// Clearing the flag makes the next ValidateConfig call run its checks again.
		this.Validated = false;

		// Picks one item at random. Random.Range with int bounds excludes the maximum, so with 4
		// items the index is 0 to 3. Only entries that hold an item id are changed. The shop item
		// is used only to match the entry by ID, and UpdateConfigEntry then swaps in the slot
		// default.
		async UniTask replaceRandomPart(BaseConfig localConfig)
		{
			int nRandom = localConfig.Items.Count;
			int randomIndex = UnityEngine.Random.Range(0, nRandom);
			ItemDetails itemDetail = localConfig.Items[randomIndex];
			if (itemDetail.HasItem && !string.IsNullOrEmpty(itemDetail.ItemId))
			{
				ShopItem shopItem = await Services.Shop.GetItem(itemDetail.ItemId);
				if (shopItem != null)
				{
					LogService.Log("Invalidating Config: Replacing item: " + itemDetail.ItemId);
					ConfigHolder.UpdateConfigEntry(localConfig, shopItem, gender);
				}
			}
		}
	}

	/// <summary>
	/// Finds the entry whose ItemId equals equipItem.ID and sets its ItemId and BundleName from the
	/// replacement. With no replacement passed, it uses the slot default for gender, and if no
	/// default exists it removes the entry. It returns true only when an entry was found. A null
	/// config, empty Items, null item or no match returns false, which lets callers try the outfit
	/// after the root.
	/// </summary>
	private static bool UpdateConfigEntry(BaseConfig config, IEquipmentItem equipItem, ShopItem.eGender gender, ShopItem replacementItem = null)
	{
		if (config != null && config.Items is not { Count: 0 })
		{
			if (equipItem is null)
			{
				return false;
			}

			// Attempt to find and get the item in the item details based off equipment item id
			int configItemIndex = config.Items.FindIndex(x => x.ItemId == equipItem.ID);

			if (configItemIndex < 0)
			{
				return false;
			}

			ItemDetails configItem = config.Items[configItemIndex];

			if (replacementItem == null)
			{
				// Example: gender MALE passes false, so the male default for the entry's slot is
				// used.
				replacementItem = AvakinConfigJson.GetDefaultShopItem(configItem.SlotName, gender == ShopItem.eGender.FEMALE);
			}

			// If we can't find a replacement just remove the item. Else replace it.
			if (replacementItem == null)
			{
				config.Items.RemoveAt(configItemIndex);
			}
			else
			{
				configItem.ItemId = replacementItem.ID;
				configItem.BundleName = replacementItem.BundleName;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false when the body morph entry holds no item, and otherwise true when its
	/// BundleName differs from the gender's default name. Example: a female config wearing the
	/// female default gives false.
	/// </summary>
	private bool HasNonDefaultBodyMorph(ShopItem.eGender gender, RootConfig newRoot)
	{
		ItemDetails bodyMorphDetails = newRoot.GetItem("bodymorphs");

		// If we don't have a body morph equipped (none) is the value then return false - no result
		if (bodyMorphDetails is { HasItem: false })
		{
			return false;
		}

		string defaultBodyMorphName = AvakinConfigJson.GetDefaultItem("bodymorphs", gender == ShopItem.eGender.FEMALE);
		return defaultBodyMorphName != bodyMorphDetails.BundleName;
	}
}
