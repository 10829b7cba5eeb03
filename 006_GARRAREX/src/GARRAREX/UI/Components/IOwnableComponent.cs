using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A UI component that an element (BaseElement) can own: the owner registers itself as the
	/// component's OwnerComponent, so tests and tools can walk from a component up to its element.
	/// </summary>
	public interface IOwnableComponent
	{
		Component OwnerComponent { get; set; }
	}
}
