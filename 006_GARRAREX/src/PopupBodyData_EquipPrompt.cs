using System;

/// <summary>
/// Body section of an 'equip after purchase' prompt.
/// </summary>
public class PopupBodyData_EquipPrompt : PopupComponentData
{
	public override Type GetPrefabType => typeof(PopupBodyView_EquipPrompt);

	public string BodyText;
}
