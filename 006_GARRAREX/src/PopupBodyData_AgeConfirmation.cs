using System;

/// <summary>
/// Body section of the age confirmation popup: texts above and below the date picker, and the
/// callback given each age the player picks.
/// </summary>
public class PopupBodyData_AgeConfirmation : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_AgeConfirmation);

	public string TopText;
	public string BottomText;
	public Action<int> OnDateUpdatedEvent;
}
