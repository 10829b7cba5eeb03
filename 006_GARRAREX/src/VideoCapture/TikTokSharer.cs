using System;

/// <summary>
/// Hands a recorded video (a file path, or a media library asset identifier from
/// TikTokMediaPicker) to the TikTok app. The share goes through TikTok's native SDK on iOS and
/// Android; this build has no such SDK, so every share reports failure with
/// <see cref="ErrorUnavailable"/> at once, on the caller's thread, and the caller shows its
/// failure popup.
/// </summary>
public static class TikTokSharer
{
	/// <summary>The error code passed back when no TikTok SDK is present.</summary>
	public const string ErrorUnavailable = "unavailable";

	/// <summary>The error code passed back for a null or empty media reference.</summary>
	public const string ErrorNoMedia = "no_media";

	/// <summary>False here: no native TikTok SDK is linked into this build.</summary>
	public static bool IsAvailable => false;

	/// <summary>
	/// Shares <paramref name="media"/>; <paramref name="onComplete"/> receives (success, errorCode),
	/// errorCode empty on success. A null callback is allowed.
	/// </summary>
	public static void ShareMedia(string media, Action<bool, string> onComplete)
	{
		string error = string.IsNullOrEmpty(media) ? ErrorNoMedia : ErrorUnavailable;
		onComplete?.Invoke(false, error);
	}
}

/// <summary>
/// The two messages shown after a TikTok share: success, and failure with the share's error
/// code appended to the message. Both are single-button (OK) popups. Localisation keys:
/// "TikTok" (title), "TikTokShareSuccess" and "TikTokShareFailed" (bodies).
/// </summary>
public static class TikTokPopups
{
	public sealed class Message
	{
		private readonly string m_BodyKey;

		public Message(string bodyKey)
		{
			m_BodyKey = bodyKey;
		}

		/// <summary>Shows the popup; a non-empty errorCode is added on its own line, in brackets.</summary>
		public void Show(string errorCode = null)
		{
			string body = Brivator.Localisation.GetText(m_BodyKey);
			if (!string.IsNullOrEmpty(errorCode))
			{
				body += "\n(" + errorCode + ")";
			}
			PopupController.ShowMessage(PopupDataFactory.eButtonType.OK, Brivator.Localisation.GetText("TikTok"), body);
		}
	}

	public static readonly Message DidShareSuccessfully = new Message("TikTokShareSuccess");
	public static readonly Message DidFailToShare = new Message("TikTokShareFailed");
}
