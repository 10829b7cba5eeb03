using System;
using System.Collections.Generic;

/// <summary>
/// What every item picker category shares: the kinds of category that the category data's "Type"
/// entry names.
/// </summary>
public class ItemPickerCategoryData
{
	public enum CategoryType
	{
		Tag,
		AllTag,
		Item,
		DataItem,
		Multi,
		UGCAvacraft
	}
}
