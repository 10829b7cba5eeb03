using System;
using System.Collections;
using Brivator;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace BrivatorHub.Scripts.Social
{
	/// <summary>
	/// Sign in with Apple. There is no Apple sign-in on this platform, so authentication leaves the
	/// player signed out; login details exist only once SetAppleLoginDetails has kept those of an
	/// earlier sign-in (the account-not-found path keeps them for sign-up).
	/// </summary>
	[ServiceImplementation]
	public class AppleAccess
	{
		LoginDetails m_LoginDetails;

		public bool IsAuthenticated => m_LoginDetails != null && !m_LoginDetails.AccessToken.IsNullOrWhiteSpace();

		/// <summary>Asks the platform to sign in; no platform account is signed in here, so it ends at once.</summary>
		public IEnumerator AppleAuthenticationCoroutine(GameObject helperParent)
		{
			LogService.Log("AppleAccess - no Apple account is signed in on this platform.");
			yield break;
		}

		public bool TryGetLoginDetails(out LoginDetails loginDetails)
		{
			loginDetails = IsAuthenticated ? m_LoginDetails : null;
			return loginDetails != null && !loginDetails.Id.IsNullOrWhiteSpace();
		}

		/// <summary>Keeps the details of an Apple sign-in, so that sign-up can use them.</summary>
		public void SetAppleLoginDetails(LoginDetails loginDetails)
		{
			m_LoginDetails = loginDetails;
		}

		public IEnumerator LinkAccountCoroutine(GameObject helperParent, Action<bool, LoginDetails> callback)
		{
			yield return AppleAuthenticationCoroutine(helperParent);
			bool success = TryGetLoginDetails(out LoginDetails loginDetails);
			callback.AttemptInvoke(success, loginDetails);
		}
	}
}
