using GARRAREX.UI.Components;
using System.Collections.Generic;

namespace Homebrew.Elements
{
	/// <summary>
	/// Has no settings of its own: the GARRAREXHitArea component is returned unchanged, and SetActive
	/// does nothing.
	/// </summary>
	public class GARRAREXHitAreaElement : AbstractHomebrewElement
	{
		public GARRAREXHitAreaElement(string elementID, string parentID, string panelRef, Dictionary<string, object> elementData)
			: base(elementID, typeof(GARRAREXHitArea), parentID, panelRef, elementData)
		{
		}

		protected override void SetupElementData(Dictionary<string, object> elementData)
		{
		}

		public override object PopulateComponent(object componentObject)
		{
			return componentObject;
		}

		public override void SetActive(bool active)
		{
		}
	}
}
