using System;

/// <summary>
/// One filter of a filter page: its id, the title (a localisation key unless LocaliseTitle is
/// off) and its icon. ToggleFilterData and ListFilterData are its kinds.
/// </summary>
public abstract class FilterData
{
	public string Id;
	public string TitleKey;
	public string IconPath;
	public bool LocaliseTitle;

	protected FilterData(string id, string titleKey, string iconPath, bool localiseTitle = true)
	{
		Id = id;
		TitleKey = titleKey;
		IconPath = iconPath;
		LocaliseTitle = localiseTitle;
	}
}
