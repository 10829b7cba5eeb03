using System;
using GARRAREX.Data.Resources;
using UnityEngine;

namespace GARRAREX.UI
{
	/// <summary>
	/// Small helpers the panels share: colours sent as HTML strings, content images loaded by URL,
	/// and profile pictures named by path.
	/// </summary>
	public static class UIUtils
	{
		/// <summary>
		/// The server variable that holds the start time of a timed activity.
		/// </summary>
		public const string StartTimeKey = "start_time";

		private const string k_ProfileImageScheme = "profileimg://";
		private const string k_ProfileImageSchemeOld = "profile_image://";

		/// <summary>
		/// The colour an HTML string ("#RRGGBB", "#RRGGBBAA" or a colour name) names, or the
		/// default when the string is empty or not a colour.
		/// </summary>
		public static Color GetColourFromHTML(Color defaultColour, string html)
		{
			if (!string.IsNullOrEmpty(html) && ColorUtility.TryParseHtmlString(html, out Color colour))
			{
				return colour;
			}

			return defaultColour;
		}

		/// <summary>
		/// Starts loading a content image from its URL. The image is handed back at once; the
		/// callback gets it once it is loaded or failed. An empty URL gives null and no callback.
		/// </summary>
		public static void LoadContentImageFromURL(out WebPImage image, string url, Action<bool, WebPImage> callback,
			ImageOptions.ColorRange colorRange = ImageOptions.ColorRange.FULL, ImageOptions.Scale scale = ImageOptions.Scale.FULL)
		{
			if (string.IsNullOrEmpty(url))
			{
				image = null;
				return;
			}

			image = new WebPImage(url);
			image.Options.SetColorRangeHint(colorRange);
			image.Options.SetScaleHint(scale);
			image.LoadImage(callback);
		}

		/// <summary>
		/// True when the path names a user's profile picture ("profileimg://USERID", or the old
		/// "profile_image://USERID"); userId is then that id, else empty.
		/// </summary>
		public static bool GetUserIdFromImagePath(out string userId, string imagePath)
		{
			userId = string.Empty;
			if (string.IsNullOrEmpty(imagePath))
			{
				return false;
			}

			string prefix = null;
			if (imagePath.StartsWith(k_ProfileImageScheme, StringComparison.OrdinalIgnoreCase))
			{
				prefix = k_ProfileImageScheme;
			}
			else if (imagePath.StartsWith(k_ProfileImageSchemeOld, StringComparison.OrdinalIgnoreCase))
			{
				prefix = k_ProfileImageSchemeOld;
			}

			if (prefix == null || imagePath.Length == prefix.Length)
			{
				return false;
			}

			userId = imagePath.Substring(prefix.Length).TrimEnd('/');
			return userId.Length > 0;
		}
	}
}
