using System.Collections.Generic;

namespace GARRAREX.Testing
{
	/// <summary>
	/// A snapshot of a UI component's state that a remote test driver reads as a dictionary.
	/// </summary>
	public interface IComponentStatus
	{
		IDictionary<string, object> ToDictionary(bool detailed);
	}
}
