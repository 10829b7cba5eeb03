using System;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
	/// <summary>
	/// Builds Unity primitives from "primitive://" URLs, as models and shop proxies name them:
	/// "primitive://cube", "primitive://sphere" and so on (the PrimitiveType names, any case).
	/// </summary>
	public static class PrimitiveExtension
	{
		private const string PRIMITIVE_SCHEME = "primitive://";

		/// <summary>
		/// The primitive the URL names. A URL naming no known primitive gives an empty object
		/// named after the URL, and an error is logged.
		/// </summary>
		public static GameObject CreatePrimitive(this string lURL)
		{
			string lTypeName = lURL.CustomStartsWith(PRIMITIVE_SCHEME) ? lURL.Substring(PRIMITIVE_SCHEME.Length) : lURL;
			lTypeName = lTypeName.Trim('/');
			if (Enum.TryParse(lTypeName, true, out PrimitiveType lType) && Enum.IsDefined(typeof(PrimitiveType), lType))
			{
				return GameObject.CreatePrimitive(lType);
			}

			LogService.LogError("Unknown primitive in url: " + lURL);
			return new GameObject(lURL);
		}

		/// <summary>
		/// The primitive the URL names, made a child of lParent at its origin.
		/// </summary>
		public static GameObject CreatePrimitive(this GameObject lParent, string lURL)
		{
			GameObject lPrimitive = lURL.CreatePrimitive();
			lPrimitive.transform.SetParent(lParent.transform, false);
			return lPrimitive;
		}
	}
}
