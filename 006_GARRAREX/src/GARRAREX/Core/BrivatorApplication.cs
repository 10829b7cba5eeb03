using UnityEngine;

namespace GARRAREX.Core
{
	/// <summary>
	/// The application-wide settings the bootstrap applies once, when it creates this object in Awake:
	/// the game keeps running in the background so its connections are not dropped while it lost focus.
	/// </summary>
	public sealed class BrivatorApplication
	{
		public BrivatorApplication()
		{
			Application.runInBackground = true;
		}
	}
}
