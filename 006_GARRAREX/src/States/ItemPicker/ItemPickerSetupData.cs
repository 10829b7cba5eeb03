using System;
using System.Collections.Generic;
using Brivator;
using CameraSystem2;
using Cysharp.Threading.Tasks;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using Inventory.Interfaces;

namespace States.ItemPicker
{
	/// <summary>
	/// How a screen opens the item picker (State_ItemPicker takes it as its push argument): which
	/// picker, its first data, the avatar it edits, the camera, and the callbacks for the picker's
	/// presses and checks. A callback left null is not called.
	/// </summary>
	public class ItemPickerSetupData
	{
		public ItemPickerState ItemPickerState = ItemPickerState.Single;
		public SortState Sort = SortState.Id;
		public ItemPickerData InitialData;

		/// <summary>The avatar being edited; when null, PopulateEditableAvakin makes it from AvakinController and ConfigHolder.</summary>
		public EditableAvakin EditableAvakin;
		public AvakinController AvakinController;
		/// <summary>The config the avatar is dressed in; when null, the controller's own.</summary>
		public AvakinConfig ConfigHolder;

		public ICameraBase Camera;
		/// <summary>Snap the camera to the first focus instead of tweening.</summary>
		public bool SnapCamera;
		/// <summary>The picker puts the camera back when it closes.</summary>
		public bool HandleCameraExit = true;
		public bool RequiresDressingRoom = true;
		public bool ShowPlayerCard = true;

		/// <summary>A panel of the caller's to use instead of pushing the picker's own.</summary>
		public Panel_ItemPicker PanelOverride;
		/// <summary>A button of the caller's that acts as the picker's back button.</summary>
		public GARRAREXButton BackButtonOverride;
		public string StartingInfoText;

		public Action OnCameraReady;
		public Action<IItemPickerItem, List<string>> OnItemPressed;
		public Action<AvakinConfig, Action<bool>> OnBackPressed;
		public Action<AvakinConfig, Action<bool>> OnNextPressed;
		public Func<IItemPickerItem, bool> OnItemLockCheck;
		public Func<IItemPickerItem, string> OnItemOverlayCheck;
		public Action<ItemPickerCategory> OnCategoryPressed;
		public Func<ItemPickerCategory, bool> OnCategoryLockCheck;
		public Func<ItemPickerCategory, string> OnCategoryOverlayCheck;
		public Action OnInfoPressed;
		public Action OnExtraReturnAction;
		public Action OnRequireContinueRefresh;
		/// <summary>Hears the avatar PopulateEditableAvakin made.</summary>
		public Action<EditableAvakin> OnPopulateEditableAvakin;

		/// <summary>
		/// Makes EditableAvakin from AvakinController, dressed in ConfigHolder (or the
		/// controller's own when there is none), and hands it to OnPopulateEditableAvakin.
		/// </summary>
		public async UniTask PopulateEditableAvakin()
		{
			AvakinConfig config = ConfigHolder ?? AvakinController?.m_AvakinConfig;
			EditableAvakin = await EditableAvakin.GenerateAsync(AvakinController, config);
			OnPopulateEditableAvakin?.Invoke(EditableAvakin);
		}
	}
}
