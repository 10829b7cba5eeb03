using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The debug windows' common header: the build they belong to.
	/// </summary>
	public static class DebugVU
	{
		public static string Version => "v" + Application.version;
	}
}
