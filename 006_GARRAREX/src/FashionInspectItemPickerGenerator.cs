using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using Inventory.Interfaces;
using States.ItemPicker;

/// <summary>
/// Opens another avatar's look (the items it wears) as the item picker's inspect view: just
/// those items, priced as in the shop, tried on the player's own avatar with the first one
/// selected. The caller may set the title before pushing the picker.
/// </summary>
public static class FashionInspectItemPickerGenerator
{
	private const string PICKER_ID = "Avakin";

	public static async UniTask<ItemPickerSetupData> GenerateSetupData(List<IItemPickerItem> items)
	{
		ItemPickerData initialData = new ItemPickerData(PICKER_ID);
		initialData.AddOverrideItems(items);
		initialData.PriceDisplayType = ItemPickerData.PriceDisplay.Shop;
		initialData.TitleState = State_ItemPicker.TitleState.None;
		initialData.Snap = ItemPickerData.SnapType.SelectFirst;
		initialData.IsOneShot = true;

		ItemPickerSetupData setupData = new ItemPickerSetupData
		{
			ItemPickerState = ItemPickerState.Inspect,
			Sort = SortState.None,
			InitialData = initialData,
			// Back closes the picker (its exit shows the top bar again), and the room resumes.
			OnBackPressed = (config, exit) => exit(true),
			AvakinController = Services.LifeClient.LiveAvatar != null ? Services.LifeClient.LiveAvatar.Avakin : null,
			ConfigHolder = Services.User.CurrentConfig.Config.Clone(),
			Camera = Services.CameraManager.GetCamera(Services.CameraManager.GetActiveExclusiveCameraType())
		};
		await setupData.PopulateEditableAvakin();
		return setupData;
	}
}
