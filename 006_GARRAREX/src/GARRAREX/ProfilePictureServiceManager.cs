using System;
using GARRAREX.UI;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The player's profile headshot: uploads a snapshot as his picture (media "profile_headshot")
	/// and, when the server took it, shows it as his picture at once. ServiceStatus tells whether
	/// the headshot upload is offered: not after the server refused one.
	/// </summary>
	[ServiceImplementation]
	public class ProfilePictureServiceManager
	{
		public static class ServiceStatus
		{
			public static bool ProfileHeadShotUpload { get; internal set; } = true;
		}

		/// <summary>The picture shown for a player without one.</summary>
		public Texture2D GetDefaultProfileImage()
		{
			return Services.ProfileImgManager.GetDefaultPicture();
		}

		/// <summary>Uploads the picture (an upload slot, then the PNG put there) as the player's profile headshot.</summary>
		public void UploadProfilePicture(Texture2D picture, Action<bool> callback)
		{
			byte[] png = picture != null ? picture.EncodeToPNG() : null;
			if (png == null || png.Length == 0)
			{
				callback?.Invoke(false);
				return;
			}
			Services.PhotoServiceManager.UploadImage(WebServices.MediaImageType.profile_headshot, picture, (uploaded, imageId) =>
			{
				bool success = uploaded;
				ServiceStatus.ProfileHeadShotUpload = success;
				if (success && Services.Ref.ProfileImgManager.Exists)
				{
					Services.ProfileImgManager.UpdateUserProfile(picture);
				}
				callback?.Invoke(success);
			});
		}
	}
}
