using System;
using GARRAREX.Snapshot;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>Taking the portrait and uploading it as the player's profile picture.</summary>
	public partial class AutoPortraitTaker
	{
		/// <summary>The radius in pixels of the circle a portrait keeps (the circle inside a 512 x 512 portrait).</summary>
		public const float CircleMaskRadius = 256f;

		/// <summary>
		/// Takes the portrait now and uploads it as the player's profile picture; the callback gets
		/// the portrait once it is uploaded, or null when it could not be taken or uploaded.
		/// </summary>
		public void ForcePhoto(Action<Texture2D> callback)
		{
			Texture2D portrait = CaptureSnapshot.GenerateSnapshot(State_PhotoSnapshot.ePhotoState.Profile, CaptureSnapshot.eCameraPostProcessFX.PPFX_0, CaptureSnapshot.eCameraToUse.World);
			if (portrait == null)
			{
				callback?.Invoke(null);
				return;
			}
			Services.ProfilePictureServiceManager.UploadProfilePicture(portrait, success =>
			{
				if (!success)
				{
					UnityEngine.Object.Destroy(portrait);
				}
				callback?.Invoke(success ? portrait : null);
			});
		}

		/// <summary>Takes a new portrait of the front-end avatar when the player's current avakin has none yet.</summary>
		public void TakeAutoPhoto(LiveAvatarContainer avatar)
		{
			string currentId = Services.User.CurrentConfig?.RootId;
			if (avatar == null || string.IsNullOrEmpty(currentId) || LastPhotoId == currentId)
			{
				return;
			}
			ForcePhoto(portrait =>
			{
				// The portrait uploaded stays: the image manager keeps it as the player's own picture.
				if (portrait != null)
				{
					LastPhotoId = currentId;
				}
			});
		}
	}
}
