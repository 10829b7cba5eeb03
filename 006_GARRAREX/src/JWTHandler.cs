using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reads the parts of a JSON Web Token (header.payload.signature, each base64url). It only
/// decodes; the signature is not checked here, the server checks it.
/// </summary>
public static class JWTHandler
{
	/// <summary>
	/// The decoded header and payload (JSON text) and the signature as it stands; a part that is
	/// missing or does not decode is empty.
	/// </summary>
	public static List<string> DecodeAll(string jwt)
	{
		string[] parts = string.IsNullOrEmpty(jwt) ? Array.Empty<string>() : jwt.Split('.');
		return new List<string>
		{
			parts.Length > 0 ? Decode(parts[0]) : string.Empty,
			parts.Length > 1 ? Decode(parts[1]) : string.Empty,
			parts.Length > 2 ? parts[2] : string.Empty
		};
	}

	/// <summary>The token's payload as JSON text; empty when there is none.</summary>
	public static string DecodePayload(string jwt)
	{
		return DecodeAll(jwt)[1];
	}

	private static string Decode(string part)
	{
		string base64 = part.Replace('-', '+').Replace('_', '/');
		switch (base64.Length % 4)
		{
			case 2: base64 += "=="; break;
			case 3: base64 += "="; break;
		}
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
		}
		catch (FormatException)
		{
			return string.Empty;
		}
	}
}
