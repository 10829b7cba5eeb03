using System;
using System.Collections;
using System.Collections.Generic;
using Brivator;
using Cysharp.Threading.Tasks;
using GARRAREX;
using Inventory.Interfaces;
using UnityEngine;

/// <summary>
/// An avakin being edited: the config the player changes, kept apart from the saved one until
/// it is saved.
/// </summary>
public class EditableAvakin
{
	public enum SaveResults
	{
		Success,
		Failure
	}

	/// <summary>The placement controls of a slot, in the order of AvakinBodySetting's limits.</summary>
	public enum DetailType
	{
		X,
		Y,
		Scale,
		Rotation,
		Alpha
	}

	public enum eGender
	{
		female,
		male
	}

	/// <summary>The avakin on screen that shows the edits.</summary>
	public AvakinController Controller { get; private set; }

	/// <summary>The config as saved (or as it came in); edits are compared to it.</summary>
	public AvakinConfig OriginalConfig { get; private set; }

	/// <summary>The config the edits go to.</summary>
	public AvakinConfig ModifiableConfig { get; private set; }

	/// <summary>While an avakin of the other gender previews an item: the edited one, kept aside.</summary>
	private AvakinConfig m_KeptConfig;

	private ConfigHolder m_OriginalHolder;

	private EditableAvakin(AvakinController controller, AvakinConfig config)
	{
		Controller = controller;
		OriginalConfig = config.Clone();
		ModifiableConfig = config.Clone();
	}

	/// <summary>Edits config on controller's avakin and waits until the avakin shows it.</summary>
	public static async UniTask<EditableAvakin> GenerateAsync(AvakinController controller, AvakinConfig config)
	{
		var editable = new EditableAvakin(controller, config);
		await editable.Regenerate();
		return editable;
	}

	/// <summary>Edits the holder's config; saving goes back to the holder.</summary>
	public static async UniTask<EditableAvakin> GenerateAsync(AvakinController controller, ConfigHolder holder)
	{
		EditableAvakin editable = await GenerateAsync(controller, holder.Config);
		editable.SetOriginalHolder(holder);
		return editable;
	}

	/// <summary>As GenerateAsync, without waiting for the avakin.</summary>
	public static EditableAvakin GenerateSync(AvakinController controller, AvakinConfig config)
	{
		var editable = new EditableAvakin(controller, config);
		editable.Regenerate().Forget();
		return editable;
	}

	/// <summary>Shows config on controller's avakin (no editing) and waits until it does.</summary>
	public static async UniTask ChangeAvakinConfig(AvakinController controller, AvakinConfig config)
	{
		controller.ChangeConfig(config.Clone());
		await controller.Regenerate();
	}

	/// <summary>
	/// Shows config on controller's avakin and, with storeConfig, saves it as the holder's config;
	/// false when that save fails.
	/// </summary>
	public static async UniTask<bool> ChangeAvakinConfig(AvakinController controller, AvakinConfig config, bool storeConfig, ConfigHolder holder)
	{
		await ChangeAvakinConfig(controller, config);
		if (!storeConfig)
		{
			return true;
		}
		if (holder == null)
		{
			return false;
		}
		if (config.Equals(holder.Config))
		{
			return true;
		}
		return await Services.User.UpdateAndSaveConfigsAsync(config.Clone(), holder);
	}

	public string AvakinName
	{
		get { return ModifiableConfig.Json.Name; }
		set { ModifiableConfig.Json.Name = value; }
	}

	/// <summary>The saved body's id; empty before the avakin is saved.</summary>
	public string AvakinID => m_OriginalHolder?.Root?.Id ?? string.Empty;

	public bool IsGenderFemale => ModifiableConfig.IsFemale;

	public eGender AvakinGender => IsGenderFemale ? eGender.female : eGender.male;

	/// <summary>The character, "female01" or "male01".</summary>
	public string AvakinGenderString => ModifiableConfig.Gender;

	/// <summary>An avakin of the other gender stands in to preview an item.</summary>
	public bool IsTempAvakin => m_KeptConfig != null;

	public bool IsTempGenderFemale => IsTempAvakin && ModifiableConfig.IsFemale;

	public bool HasUnSavedChanges => !IsTempAvakin && !ModifiableConfig.Equals(OriginalConfig);

	public void SetOriginalHolder(ConfigHolder holder)
	{
		m_OriginalHolder = holder;
	}

	private UniTask Regenerate()
	{
		Controller.ChangeConfig(ModifiableConfig);
		return Controller.Regenerate();
	}

	/// <summary>Shows every item again and rebuilds the avakin.</summary>
	public void Reset()
	{
		ModifiableConfig.SetState(AvakinConfig.VisibilityState.Reset);
		Regenerate().Forget();
	}

	/// <summary>Starts over from the holder's config, which also becomes the original.</summary>
	public async UniTask Reset(ConfigHolder holder)
	{
		SetOriginalHolder(holder);
		m_KeptConfig = null;
		OriginalConfig = holder.Config.Clone();
		ModifiableConfig = holder.Config.Clone();
		ModifiableConfig.SetState(AvakinConfig.VisibilityState.Reset);
		await Regenerate();
	}

	/// <summary>Sets the edits to config; regenerate shows them at once.</summary>
	public void ChangeAvakin(AvakinConfig config, bool regenerate = true)
	{
		ModifiableConfig = config.Clone();
		if (regenerate)
		{
			Regenerate().Forget();
		}
	}

	/// <summary>Sets the edits to config, shown at the next rebuild.</summary>
	public void UpdateConfig(AvakinConfig config)
	{
		ModifiableConfig = config.Clone();
	}

	/// <summary>Puts the outfit's items in the outfit slots and shows them.</summary>
	public void MergeOutfitOntoThis(OutfitConfig outfit)
	{
		ModifiableConfig.ApplyBaseConfig(outfit, AvakinConfigJson.OutfitSlots);
		Regenerate().Forget();
	}

	/// <summary>Drops the edits; the avakin is rebuilt when force is set or there were edits.</summary>
	public void RevertAvakin(bool force = true)
	{
		bool changed = IsTempAvakin || !ModifiableConfig.Equals(OriginalConfig);
		m_KeptConfig = null;
		ModifiableConfig = OriginalConfig.Clone();
		if (force || changed)
		{
			Regenerate().Forget();
		}
	}

	public void ForceRevert()
	{
		RevertAvakin(true);
	}

	/// <summary>Ends an other-gender preview: the edited avakin comes back.</summary>
	public void RevertTempAvakin()
	{
		if (!IsTempAvakin)
		{
			return;
		}
		ModifiableConfig = m_KeptConfig;
		m_KeptConfig = null;
		Regenerate().Forget();
	}

	/// <summary>Previews with a default avakin of the other gender (or, during one, swaps back).</summary>
	public void SwapGenders()
	{
		if (IsTempAvakin)
		{
			RevertTempAvakin();
			return;
		}
		m_KeptConfig = ModifiableConfig;
		ModifiableConfig = new AvakinConfig(new AvakinConfigJson(m_KeptConfig.IsFemale ? AvakinConfigJson.MALE_CHARACTER : AvakinConfigJson.FEMALE_CHARACTER));
		Regenerate().Forget();
	}

	/// <summary>
	/// Saves the edits through the holder; they become the original. An avakin without a holder (a new one) is created
	/// as a new avatar of the account, which becomes the current one.
	/// </summary>
	public async UniTask<SaveResults> SaveAvakinAsync()
	{
		if (IsTempAvakin)
		{
			return SaveResults.Failure;
		}
		ConfigHolder holder = m_OriginalHolder ?? new ConfigHolder();
		AvakinConfig config = ModifiableConfig.Clone();
		config.SetState(AvakinConfig.VisibilityState.Reset);
		if (!await Services.User.UpdateAndSaveConfigsAsync(config, holder))
		{
			return SaveResults.Failure;
		}
		if (m_OriginalHolder == null)
		{
			m_OriginalHolder = holder;
			Services.User.UpdateCurrentConfig(holder);
		}
		OriginalConfig = config.Clone();
		return SaveResults.Success;
	}

	/// <summary>Equips the item in its slot and saves; show rebuilds the avakin first. callback gets the result.</summary>
	public async UniTask<SaveResults> TryEquipAndSaveAsync(IEquipmentItem item, bool show, Action<SaveResults> callback = null)
	{
		SaveResults result = SaveResults.Failure;
		if (item != null)
		{
			string slot = item.SlotName;
			if (show)
			{
				await Equip(item, slot);
			}
			else
			{
				SetItem(item, slot, true);
			}
			result = await SaveAvakinAsync();
		}
		callback?.Invoke(result);
		return result;
	}

	private void SetItem(IEquipmentItem item, string slot, bool fullUpdate)
	{
		Valmetix.HandSlots.SwapAdjust(ModifiableConfig.TryGetDetails(slot), item.BundleName);
		ItemDetails details = ModifiableConfig.TryGetDetails(slot);
		details.ItemId = item.ID;
		details.BundleName = item.BundleName;
		details.Hidden = false;
		if (fullUpdate)
		{
			details.Color = item.DefaultColor;
		}
	}

	/// <summary>
	/// Puts the item in the slot (fullUpdate also gives it its default colour) and rebuilds the
	/// avakin; onDone runs once it shows.
	/// </summary>
	public IEnumerator Equip(IEquipmentItem item, string slot, bool fullUpdate = true, Action onDone = null)
	{
		if (item != null)
		{
			SetItem(item, slot, fullUpdate);
			UniTask regenerate = Regenerate();
			while (regenerate.Status == UniTaskStatus.Pending)
			{
				yield return null;
			}
		}
		onDone?.Invoke();
	}

	/// <summary>Empties the slot (a slot that must hold something gets its default back).</summary>
	public void Unequip(string slot, bool regenerate)
	{
		if (EAConstants.IsRemovable(slot))
		{
			ModifiableConfig.Json.ItemDetails.Remove(slot);
		}
		else
		{
			ModifiableConfig.RevertToDefault(slot);
		}
		if (regenerate)
		{
			Regenerate().Forget();
		}
	}

	/// <summary>Takes the item out of its slot, if it is there; regenerate shows it.</summary>
	public void RemoveItem(IEquipmentItem item, bool regenerate = false)
	{
		string slot = item.SlotName;
		if (AlreadyEquippedModifiable(item, slot))
		{
			Unequip(slot, regenerate);
		}
	}

	/// <summary>Takes the item out of whatever slot holds it and shows it.</summary>
	public void RemoveCompletely(IEquipmentItem item)
	{
		foreach (ItemDetails details in ModifiableConfig.GetDetails())
		{
			if (details.ItemId == item.ID)
			{
				Unequip(details.SlotName, false);
			}
		}
		Regenerate().Forget();
	}

	public bool AlreadyEquippedOriginal(IInventoryItem item, string slot)
	{
		return item != null && OriginalConfig.TryGetDetails(slot).ItemId == item.ID;
	}

	public bool AlreadyEquippedModifiable(IInventoryItem item, string slot)
	{
		return item != null && ModifiableConfig.TryGetDetails(slot).ItemId == item.ID;
	}

	public void ChangeItemColour(string slot, Color colour)
	{
		ModifiableConfig.TryGetDetails(slot).Color = colour;
		Regenerate().Forget();
	}

	public void SetUnderwear(bool hidden)
	{
		if (ModifiableConfig.Json.HiddenUnderwear != hidden)
		{
			ModifiableConfig.Json.HiddenUnderwear = hidden;
			Regenerate().Forget();
		}
	}

	public void ToggleUnderwear()
	{
		SetUnderwear(!ModifiableConfig.Json.HiddenUnderwear);
	}

	/// <summary>Undresses the avakin so the slot's face or body item can be seen, and shows it.</summary>
	public void ViewFaceItems(string slot)
	{
		ModifiableConfig.SetState(AvakinConfig.VisibilityState.Naked);
		if (ModifiableConfig.Json.ItemDetails.TryGetValue(slot, out ItemDetails details))
		{
			details.Hidden = false;
		}
		Regenerate().Forget();
	}

	public void SetPosition(Vector3 position)
	{
		Controller.transform.localPosition = position;
	}

	/// <summary>Shows the saved config on the player's avakin in the room.</summary>
	public void UpdateSmartFoxLifeData()
	{
		AvakinController live = Services.LifeClient.LiveAvatar?.Avakin;
		if (live == null || live == Controller)
		{
			return;
		}
		live.ChangeConfig(OriginalConfig.Clone());
		live.RegenerateNoWait();
	}
}
