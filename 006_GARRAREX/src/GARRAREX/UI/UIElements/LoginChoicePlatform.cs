using System;
using UnityEngine;

namespace GARRAREX.UI.UIElements
{
	/// <summary>
	/// One sign-in button of the login choice panel and the platform name ("Email", "Guest",
	/// "Steam", ...) the "LoginChoiceAll" configuration lists it by.
	/// </summary>
	[Serializable]
	public class LoginChoicePlatform
	{
		public string PlatformName;
		public GameObject PlatformGO;
	}
}
