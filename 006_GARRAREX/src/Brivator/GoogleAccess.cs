using System;
using System.Collections;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Google sign-in (a scene object, used through its static members). There is no Google
	/// sign-in on this platform: authentication leaves the player signed out and gives no details.
	/// </summary>
	public class GoogleAccess : MonoBehaviour
	{
		/// <summary>Set when the server knew no account for the Google sign-in.</summary>
		public static bool GoogleAccountNotFound { get; set; }

		/// <summary>No Google account is signed in on this platform.</summary>
		public static bool IsAuthenticated => false;

		public static IEnumerator GoogleAuthenticationCoroutine()
		{
			LogService.Log("GoogleAccess - no Google account is signed in on this platform.");
			yield break;
		}

		public static bool TryGetLoginDetails(out LoginDetails loginDetails)
		{
			loginDetails = null;
			return IsAuthenticated;
		}

		/// <summary>Asks for the server auth code of the signed-in account; none without a sign-in.</summary>
		public static IEnumerator GetAuthCodeCoroutine(LoginDetails loginDetails)
		{
			yield break;
		}

		/// <summary>Signs out of Google, so that the next sign-in starts afresh.</summary>
		public static void Unauthenticate()
		{
			LogService.Log("GoogleAccess - signed out.");
		}

		public static IEnumerator LinkAccountCoroutine(Action<bool, LoginDetails> callback)
		{
			yield return GoogleAuthenticationCoroutine();
			bool success = TryGetLoginDetails(out LoginDetails loginDetails);
			callback.AttemptInvoke(success, loginDetails);
		}
	}
}
