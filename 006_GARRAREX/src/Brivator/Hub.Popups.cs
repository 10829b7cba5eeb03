using GARRAREX;

namespace Brivator
{
	public static partial class Hub
	{
		/// <summary>Tells the player a newer version is out; Update opens the store. The boot stops behind it.</summary>
		public static void ShowForceUpdatePopup()
		{
			PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, Localisation.GetText("AppUpdateTitle"), Localisation.GetText("ForceUpdateMessage"), OpenHardCodedStoreLink);
		}
	}
}
