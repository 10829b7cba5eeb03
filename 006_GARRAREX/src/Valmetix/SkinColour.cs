/*
 * Decides whether a picker item counts as skin and, for such items, opens the colour picker set up
 * with the shop's skin colour settings. IsSkin tries three tests in order: the tag name on a
 * ShopItem, the tag's numeric code from the default lookup table, and the equipment slot name.
 */
using AvakinBody;
using Inventory.Interfaces;
using GARRAREX;
using GARRAREX.UI;
using UnityEngine;

namespace Valmetix
{
	/// <summary>
	/// Allows skin catalogue items to open the existing colour picker.
	/// </summary>
	public static class SkinColour
	{
		public const string TagName = "SHOPSUBTYPE_skin_colour", SlotName = "skin";

		public static bool IsSkin(IItemPickerItem item)
		{
			if (item == null) return false;
			if (item is ShopItem read && read.ContainsTag(TagName)) return true;
			// The code is -1 when the table or tag map is missing, or when the tag is absent,
			// which skips the code check.
			int code = ShopItem.DefaultLookupTable?.TagMap?.IndexOf(TagName) ?? -1;
			if (code >= 0 && item.ContainsTag(code)) return true;
			return item is IEquipmentItem equipment && equipment.SlotName == SlotName;
		}

		public static void UpdateSkinButton(SelectableButton btnColour1, IEquipmentItem item)
		{ if (btnColour1 != null && IsSkin(item)) btnColour1.gameObject.SetActive(true); }

		public static bool SetupSkinColourPicker(ItemPickerProperties propertyPanel, ItemPickerItemWindow itemWindow, IItemPickerItem currentItem, EditableAvakin editableAvakin)
		{
			// Returns false without touching the UI, so the caller can take its usual path.
			if (!IsSkin(currentItem) || propertyPanel == null || editableAvakin == null) return false;
			ColorSettings settings = Shop.GetSkinColourSettings();
			propertyPanel.Setup(Brivator.Localisation.GetText(EAConstants.GetLocalisationKey(AvakinEnums.eSlots.skin)), AvakinEnums.eSlots.skin, ItemPickerProperties.State.ColourOne, editableAvakin, settings, settings.DefaultColorAsColor32);
			itemWindow?.SelectModifiableButtons(State_ItemPickerItemBase.ModifiableDetails.Colour1);
			return true;
		}

		/// <summary>
		/// Non-skin items get their own subcategory, and a null item gives null.
		/// </summary>
		public static string GetSlot(IItemPickerItem item) { return IsSkin(item) ? SlotName : item?.GetActualSubcategory(); }
	}
}
