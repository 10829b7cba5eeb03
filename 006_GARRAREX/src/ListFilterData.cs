/*
 * Filter description that adds, on top of the base filter fields, a child id, a map from element
 * keys to on/off flags, and per-element localisation keys and icon paths.
 */
using System;
using System.Collections.Generic;

public class ListFilterData : FilterData, ICloneable
{
	public string ChildId;
	public Dictionary<string, bool> Elements;
	public List<string> ElementsLoca;
	public List<string> ElementIcons;

	public ListFilterData(string id, string titleKey, string iconPath, string childId, Dictionary<string, bool> elements, List<string> elementsLoca, List<string> elementIcons = null, bool localiseTitle = true) : base(id, titleKey, iconPath, localiseTitle)
	{
		ChildId = childId;
		Elements = elements;
		ElementsLoca = elementsLoca;
		// A missing icon list becomes an empty list, so Clone can copy it.
		ElementIcons = elementIcons ?? new List<string>();
	}

	/// <summary>
	/// The dictionary and lists are copied into new containers, so changing a clone's flags leaves
	/// the original unchanged.
	/// </summary>
	public object Clone()
	{
		return new ListFilterData(Id, TitleKey, IconPath, ChildId, new Dictionary<string, bool>(Elements), new List<string>(ElementsLoca), new List<string>(ElementIcons), LocaliseTitle);
	}
}
