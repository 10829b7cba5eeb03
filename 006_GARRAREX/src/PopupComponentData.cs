using System;

/// <summary>
/// Base class for popup component data. Stores the type of component as well as
/// titles/messages etc. used by the view.
/// </summary>
public abstract class PopupComponentData
{
	/// <summary>
	/// Null by default. Each data subclass overrides this to name the view that displays it.
	/// </summary>
	public virtual Type GetPrefabType { get { return null; } }
}
