using System;
using System.Collections.Generic;

/// <summary>
/// One category of the item picker, of the kind it was made as.
/// </summary>
public class ItemPickerCategory : ItemPickerCategoryData
{
	public CategoryType CategoryType { get; private set; }

	public ItemPickerCategory(CategoryType categoryType)
	{
		CategoryType = categoryType;
	}
}
