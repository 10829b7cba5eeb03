using System.Collections.Generic;

namespace GARRAREX.Testing
{
	/// <summary>
	/// A component's state as remote tests read it.
	/// </summary>
	public interface IComponentStatus
	{
		IDictionary<string, object> ToDictionary(bool detailed);
	}
}
