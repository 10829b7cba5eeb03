using System.Collections.Generic;
using GARRAREX;
using States.ItemPicker;

/// <summary>
/// Opens a given list of shop items (a room's furniture, a deep link's items, an edit list) as
/// a shop view of the item picker: just those items, priced as in the shop, under an optional
/// title; with selectFirst the first item starts selected. Back closes it.
/// </summary>
public static class ShopMultiItemViewItemPickerGenerator
{
	private const string PICKER_ID = "ShopMultiItemView";

	public static ItemPickerSetupData GenerateShopData(List<ShopItem> items, string titleKey = null, bool selectFirst = false)
	{
		if (items == null || items.Count == 0)
		{
			return null;
		}

		ItemPickerData initialData = new ItemPickerData(PICKER_ID);
		initialData.AddOverrideItems(items);
		if (!string.IsNullOrEmpty(titleKey))
		{
			initialData.OverrideTitle = Brivator.Localisation.GetText(titleKey);
		}
		initialData.PriceDisplayType = ItemPickerData.PriceDisplay.Shop;
		initialData.Snap = selectFirst ? ItemPickerData.SnapType.SelectFirst : ItemPickerData.SnapType.None;
		initialData.IsOneShot = true;
		// The leave check's Remove takes off only worn items, so a list of anything else (furniture) leaves unchecked.
		initialData.ExitHasItemChecks = items.TrueForAll(item => item.IsEquipment);

		return new ItemPickerSetupData
		{
			InitialData = initialData,
			ItemPickerState = ItemPickerState.Shop,
			Sort = SortState.None,
			// Back closes the picker, and the state that opened it resumes.
			OnBackPressed = (config, exit) => exit(true),
			// The picker edits the player's avakin (its own config), as the inspect picker does.
			AvakinController = Services.LifeClient.LiveAvatar != null ? Services.LifeClient.LiveAvatar.Avakin : null,
			ConfigHolder = Services.User.CurrentConfig.Config.Clone(),
			Camera = Services.CameraManager.GetCamera(Services.CameraManager.GetActiveExclusiveCameraType())
		};
	}
}
