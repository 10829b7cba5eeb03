using System;

/// <summary>
/// A filter that is on or off.
/// </summary>
public class ToggleFilterData : FilterData, ICloneable
{
	public bool Active;

	public ToggleFilterData(string id, string titleKey, string iconPath, bool active, bool localiseTitle = true) : base(id, titleKey, iconPath, localiseTitle)
	{
		Active = active;
	}

	public object Clone()
	{
		return new ToggleFilterData(Id, TitleKey, IconPath, Active, LocaliseTitle);
	}
}
