using System;
using System.Text.RegularExpressions;

namespace Brivator.Core
{
	/// <summary>
	/// Client-side checks of what the player types as an email address or password, before it is
	/// sent. The server checks again.
	/// </summary>
	public static class StringValidator
	{
		public enum eValidationFailureType
		{
			None,
			Empty,
			TooLong,
			InvalidFormat,
		}

		/// <summary>
		/// The longest address the checks accept (the limit of a mailbox path).
		/// </summary>
		public const int MaxEmailLength = 254;
		public const int MinPasswordLength = 6;
		public const int MaxPasswordLength = 64;

		// One "@", no spaces, a dot in the domain with something either side of it.
		private static readonly Regex s_EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

		public static bool ValidateEmail(string email)
		{
			return ValidateEmail(email, out _);
		}

		public static bool ValidateEmail(string email, out eValidationFailureType failureType)
		{
			if (string.IsNullOrEmpty(email))
			{
				failureType = eValidationFailureType.Empty;
				return false;
			}

			if (email.Length > MaxEmailLength)
			{
				failureType = eValidationFailureType.TooLong;
				return false;
			}

			if (!s_EmailRegex.IsMatch(email) || email.Contains(".."))
			{
				failureType = eValidationFailureType.InvalidFormat;
				return false;
			}

			failureType = eValidationFailureType.None;
			return true;
		}

		/// <summary>
		/// The default rule: 6 to 64 characters with no white space.
		/// </summary>
		public static bool ValidatePassword(string password)
		{
			if (string.IsNullOrEmpty(password) || password.Length < MinPasswordLength || password.Length > MaxPasswordLength)
			{
				return false;
			}

			foreach (char c in password)
			{
				if (char.IsWhiteSpace(c))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The password matches the configured pattern; an empty pattern falls back to the
		/// default rule, and a pattern that is not a valid expression fails every password.
		/// </summary>
		public static bool ValidatePassword(string password, string regex)
		{
			if (string.IsNullOrEmpty(regex))
			{
				return ValidatePassword(password);
			}

			if (password == null)
			{
				return false;
			}

			try
			{
				return Regex.IsMatch(password, regex, RegexOptions.CultureInvariant, TimeSpan.FromSeconds(1));
			}
			catch (ArgumentException)
			{
				return false;
			}
			catch (RegexMatchTimeoutException)
			{
				return false;
			}
		}
	}
}
